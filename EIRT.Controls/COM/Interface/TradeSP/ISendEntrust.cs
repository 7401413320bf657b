/*
 * Steps of one order submission, called by SingleTradeCore in this order: confirmation text, busy
 * flag and background send, then result display, input clearing and refresh on the UI thread.
 */
namespace COM.Interface.TradeSP
{
    /// <summary>单笔委托的发送流程（SingleTradeCore 调用）</summary>
    public interface ISendEntrust
    {
        bool IsShowMsg();

        string GetMsg();

        bool SendEntrust(out string result);

        void SetBusy(bool isBusy);

        bool IsShowResult();

        string GetResultStr();

        bool IsClearData();

        void ClearData();

        bool IsRefresh();

        void RefreshCurrent();
    }
}
