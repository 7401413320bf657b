/*
 * Exposes the hang-trade switches from the loaded XML settings as boolean properties, each read
 * afresh on every access. It also exposes two text lists read from the ini page parts for the hang
 * business.
 */
using System;
using System.Collections.Generic;
using COM.XmlOperate;

namespace Eirt.Trade.HangCtrl
{
    /// <summary>挂牌交易设置（实时读取 XmlGrobal.OrdRansact["Hang"]）</summary>
    public static class HangSettings
    {
        public static bool IsShowFivePostion => Get("IsShowFivePostion");

        public static bool IsShowTimePostion => Get("IsShowTimePostion");

        public static bool IsUseKeyboard => Get("IsUseKeyboard");

        /// <summary>提交前确认</summary>
        public static bool SumbitEntrustInfo => Get("SumbitEntrustInfo");

        /// <summary>提交后刷新</summary>
        public static bool IsRefresh => Get("IsRefresh");

        /// <summary>显示委托结果</summary>
        public static bool DisplayResult => Get("DisplayResult");

        /// <summary>联动行情</summary>
        public static bool IsLinkHq => Get("IsLinkHq");

        public static bool IsCheckMaxAmount => Get("IsCheckMaxAmount");

        public static bool IsCheckPrice => Get("IsCheckPrice");

        private static bool Get(string name)
        {
            Dictionary<string, bool> dic;
            bool v;
            // A missing "Hang" section, a missing key and a false value all read as false, so an
            // absent setting counts as off.
            return XmlGrobal.OrdRansact.TryGetValue("Hang", out dic) && dic.TryGetValue(name, out v) && v;
        }
    }

    /// <summary>挂牌交易的公共文字</summary>
    public static class CNResource
    {
        /// <summary>
        /// Fetched again on each access rather than cached.
        /// </summary>
        public static List<Tuple<string, string>> LstEntrustBase => IniOperate.GetPagePartList(enumBizType.Hang, "EntrustBase");

        public static List<Tuple<string, string>> LstTipBase => IniOperate.GetPagePartList(enumBizType.Hang, "TipBase");
    }
}
