/*
 * Shows an OK message box over the main window from any thread by marshalling to the UI
 * dispatcher; Dispatcher.Invoke is synchronous, so the caller waits until the delegate returns.
 */
using COM.Model;
using HSUCF.WPF.Controls;
using System;
using System.Windows;

namespace EIRT.Controls.BizHelper
{
    /// <summary>
    /// 提示消息
    /// </summary>
    public static class MsgHelper
    {
        /// <summary>
        /// 在界面线程弹出提示
        /// </summary>
        public static void ShowMsg(string msg)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                HsMessageBox.Show(Application.Current.MainWindow, msg, EirtConfig.MsgInfo, MessageBoxButton.OK);
            }));
        }
    }
}
