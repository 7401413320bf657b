/*
 * Spot-trade requests over T2, one method per function number in T2FuncCons. Every method except
 * SubmitCancel goes through T2Helper.Query with a parameter dictionary and hands the reply table
 * to the caller's callback. SubmitCancel sends synchronously and returns the server text through
 * an out parameter.
 */
using System.Collections.Generic;
using COM.T2;
using HSUCF.Communication;

namespace Erit.SpotSale.T2
{
    /// <summary>现货交易功能号</summary>
    public static class T2FuncCons
    {
        /// <summary>
        /// Request function numbers on the T2 service; HangEntrustViewModel maps QueryHold,
        /// QueryTodayOrder, QueryAsset and QueryTodayDeal to its bottom grids.
        /// </summary>
        public const int Login = 305001;
        public const int QueryGoods = 305002;
        public const int QueryCanApply = 305003;
        public const int GetMaxEntrust = 305004;
        public const int QueryBalance = 305005;
        public const int SubmitCancel = 305006;
        public const int QueryAsset = 305685;
        public const int QueryHold = 305686;
        public const int QueryTodayOrder = 305687;
        public const int QueryTodayDeal = 305688;
        public const int QueryCancelOrder = 305689;
    }

    /// <summary>现货交易请求；无法发送时返回 false，应答同步回调（出错时表为 null）</summary>
    public static class T2Func
    {
        /// <summary>最大可买/可卖（手）</summary>
        public static bool GetMaxEntrust(string account, string code, decimal price, OnReceivedDataTableDelegate callback, string flag)
        {
            return T2Helper.Query(T2FuncCons.GetMaxEntrust, new Dictionary<string, object>
            {
                { "trade_account", account }, { "goods_code", code ?? string.Empty }, { "entrust_price", price }
            }, callback);
        }

        /// <summary>商品信息</summary>
        public static bool GetGoodsInfo(string code, OnReceivedDataTableDelegate callback, string flag)
        {
            return T2Helper.Query(T2FuncCons.QueryCanApply, new Dictionary<string, object> { { "goods_code", code ?? string.Empty } }, callback);
        }

        /// <summary>可撤委托，从 start 起取一页</summary>
        public static bool QueryCancelByCode(OnReceivedDataTableDelegate callback, string code, string flag, int start)
        {
            // start_index is where the page begins and request_num is the fixed page size
            // T2Data.OnceQueryAmount.
            return T2Helper.Query(T2FuncCons.QueryCancelOrder, new Dictionary<string, object>
            {
                { "goods_code", code ?? string.Empty }, { "start_index", start }, { "request_num", T2Data.OnceQueryAmount }
            }, callback);
        }

        /// <summary>撤单</summary>
        public static bool SubmitCancel(string account, string orderNo, out string result)
        {
            IT2ESBMessage msg = T2Connection.Send(T2FuncCons.SubmitCancel, new Dictionary<string, object>
            {
                { "trade_account", account }, { "entrust_no", orderNo }
            });
            // No reply is reported with NotConnected. Otherwise the server's error text is
            // returned, on success as well as on failure.
            result = msg == null ? NotConnected : msg.ErrorInfo;
            return msg != null && msg.ErrorNo == 0;
        }

        public static bool QueryBalance(string account, OnReceivedDataTableDelegate callback)
        {
            return T2Helper.Query(T2FuncCons.QueryBalance, new Dictionary<string, object> { { "trade_account", account } }, callback);
        }

        /// <summary>持仓、资金、当日委托、当日成交（account 为空时查全部账号）</summary>
        public static bool QueryGrid(int funcNo, string account, OnReceivedDataTableDelegate callback)
        {
            // funcNo picks which grid is queried. A null account is sent empty, which is the case
            // the summary describes as querying all accounts.
            return T2Helper.Query(funcNo, new Dictionary<string, object> { { "trade_account", account ?? string.Empty } }, callback);
        }

        public static bool Login(OnReceivedDataTableDelegate callback)
        {
            // Login and QueryGoods send no parameters.
            return T2Helper.Query(T2FuncCons.Login, new Dictionary<string, object>(), callback);
        }

        public static bool QueryGoods(OnReceivedDataTableDelegate callback)
        {
            return T2Helper.Query(T2FuncCons.QueryGoods, new Dictionary<string, object>(), callback);
        }

        /// <summary>
        /// Internal so that the hang-trade T2Func reuses the same not-connected text.
        /// </summary>
        internal const string NotConnected = "交易服务未连接";
    }
}
