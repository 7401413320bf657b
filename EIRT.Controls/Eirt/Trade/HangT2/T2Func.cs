/*
 * Hang-trade requests over T2. SubmitHangEntrust sends synchronously and unpacks the reply into a
 * success flag, the server text and the new order number. QueryHangList goes through
 * T2Helper.Query and passes the reply table to a callback.
 */
using System.Collections.Generic;
using System.Data;
using COM.T2;
using COM.XmlOperate;
using HSUCF.Communication;

namespace Eirt.Trade.HangT2
{
    /// <summary>挂牌交易功能号</summary>
    public static class T2FuncCons
    {
        public const int SubmitHangEntrust = 306001;
        public const int QueryHangList = 306002;
    }

    /// <summary>挂牌交易请求</summary>
    public static class T2Func
    {
        /// <summary>挂牌（hangType "1"）或摘牌（"2"）；result 为服务端说明，entrustNo 为委托编号</summary>
        public static bool SubmitHangEntrust(string account, string code, int amount, decimal price, string bs, string hangType, string entrustProp,
            string targetEntrustNo, string targetAccount, out string result, out int entrustNo)
        {
            IT2ESBMessage msg = T2Connection.Send(T2FuncCons.SubmitHangEntrust, new Dictionary<string, object>
            {
                { "trade_account", account }, { "goods_code", code }, { "entrust_amount", amount }, { "entrust_price", price },
                { "entrust_bs", bs }, { "hang_type", hangType }, { "entrust_prop", entrustProp },
                { "target_entrust_no", targetEntrustNo }, { "target_account", targetAccount }
            });
            DataTable dt = msg?.Data;
            // The order number comes from the entrust_no column of the first reply row, and is 0
            // when there is no reply, no table or no rows.
            entrustNo = dt != null && dt.Rows.Count > 0 ? dt.GetColIntValue(dt.Rows[0], "entrust_no", 0, false) : 0;
            // With no reply, the not-connected text shared with the spot-trade T2Func is returned.
            // Success needs a reply whose ErrorNo is 0.
            result = msg == null ? Erit.SpotSale.T2.T2Func.NotConnected : msg.ErrorInfo;
            return msg != null && msg.ErrorNo == 0;
        }

        /// <summary>查可摘的挂牌单（bs 为挂牌单的方向，时间为 0 不限）</summary>
        public static bool QueryHangList(string code, decimal price, string bs, int flag, int startTime, int endTime, OnReceivedDataTableDelegate callback)
        {
            // A null code is sent as an empty string; price, side and the two times are sent as
            // given.
            return T2Helper.Query(T2FuncCons.QueryHangList, new Dictionary<string, object>
            {
                { "goods_code", code ?? string.Empty }, { "entrust_price", price }, { "entrust_bs", bs },
                { "start_time", startTime }, { "end_time", endTime }
            }, callback);
        }
    }
}
