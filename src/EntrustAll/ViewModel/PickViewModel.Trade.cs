/*
 * Adds the pick-order commands to the view model: command objects are created lazily and cached
 * for submit and refresh, and a batch entry refuses to submit while the client is locked.
 */
using System.Windows;
using COM.Model;
using EIRT.Controls.BizHelper;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;

namespace EntrustAll.ViewModel
{
	internal partial class PickViewModel
	{
		/// <summary>
		/// 摘单提交
		/// </summary>
		public UserCommand SubmitTradeCmd
		{
			get
			{
				// Created on first access and then reused, so every binding gets the same command.
				if (submitTradeCmd == null)
				{
					submitTradeCmd = new UserCommand(SubmitTrade);
				}
				return submitTradeCmd;
			}
		}

		/// <summary>
		/// 刷新
		/// </summary>
		public RelayCommand RefreshCmd
		{
			get
			{
				if (refreshCmd == null)
				{
					refreshCmd = new RelayCommand(RefreshCurrent);
				}
				return refreshCmd;
			}
		}

		/// <summary>
		/// 批量摘单：锁屏时不执行
		/// </summary>
		private void MultiTrade(object obj)
		{
			// When the screen is locked, a message box titled with EirtConfig.MsgInfo is shown and
			// nothing is submitted.
			if (LoadingHelper.IsLock)
			{
				HsMessageBox.Show(Application.Current.MainWindow, "锁屏状态不能执行摘单", EirtConfig.MsgInfo, MessageBoxButton.OK);
				return;
			}
			SubmitTrade(obj);
		}
	}
}
