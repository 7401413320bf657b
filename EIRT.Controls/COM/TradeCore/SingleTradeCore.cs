/*
 * Runs one order submission: optional confirmation on the UI thread, the send on a thread-pool
 * task, then result handling marshalled back to the UI thread.
 */
using COM.Interface.TradeSP;
using COM.Model;
using HSUCF.WPF.Controls;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace COM.TradeCore
{
    /// <summary>
    /// 单笔委托流程
    /// </summary>
    public static class SingleTradeCore
    {
        /// <summary>
        /// 确认、后台发送、显示结果、清除输入、刷新
        /// </summary>
        public static void SendSingleEntrust(ISendEntrust send)
        {
            // The default button is Yes. Any other answer, including closing the box, cancels
            // before the busy flag is set.
            if (send.IsShowMsg()
                && MessageBoxResult.Yes != HsMessageBox.Show(Application.Current.MainWindow, send.GetMsg(), EirtConfig.MsgInfo, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
            {
                return;
            }

            send.SetBusy(true);
            Task.Factory.StartNew(() =>
            {
                string result;
                // Runs off the UI thread, so SendEntrust must not touch UI elements directly.
                bool isOK = send.SendEntrust(out result);

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (send.IsShowResult())
                    {
                        HsMessageBox.Show(Application.Current.MainWindow, send.GetResultStr() + "\r\n" + result, EirtConfig.MsgInfo, MessageBoxButton.OK);
                    }

                    // Input is cleared only after a successful send, while the refresh runs either
                    // way.
                    if (isOK && send.IsClearData())
                    {
                        send.ClearData();
                    }

                    if (send.IsRefresh())
                    {
                        send.RefreshCurrent();
                    }

                    // The busy flag is cleared last, after the result, clearing and refresh steps.
                    send.SetBusy(false);
                }));
            });
        }
    }
}
