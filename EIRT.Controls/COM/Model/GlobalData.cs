/*
 * Process-wide login state: switches read from Settings.xml when the type initializes, the trade
 * accounts returned by Login, and view models registered to receive those accounts. Login opens
 * the connection, builds a new account list, pushes it to every registered view model and then
 * reloads the securities list.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using COM.XmlOperate;
using EIRT.Controls.BizHelper;
using EIRT.Controls.ViewModel;
using HSUCF.Communication;

namespace COM.Model
{
    /// <summary>全局数据：登录账号与全局开关</summary>
    public static class GlobalData
    {
        /// <summary>
        /// Guarded by lock in both RegesitorUpdateVm and Login. Login pushes accounts only to view
        /// models that are already registered.
        /// </summary>
        private static readonly List<HangEntrustViewModel> vms = new List<HangEntrustViewModel>();

        /// <summary>服务器支持无名委托</summary>
        public static bool CanNoName { get; set; } = XmlGrobal.GetBool("GlobalData", "CanNoName");

        /// <summary>默认隐藏客户姓名</summary>
        public static bool IsHideName { get; set; } = XmlGrobal.GetBool("GlobalData", "IsHideName");

        /// <summary>价格须优于对手一档</summary>
        public static bool IsTradeGetOnePrice { get; set; } = XmlGrobal.GetBool("GlobalData", "IsTradeGetOnePrice");

        /// <summary>隐藏对手姓名的第二个字</summary>
        public static bool IsHideSecdName { get; set; } = XmlGrobal.GetBool("GlobalData", "IsHideSecdName");

        /// <summary>登录用户的交易账号</summary>
        public static List<TradeAccountModel> LstTradeAccout { get; private set; } = new List<TradeAccountModel>();

        /// <summary>
        /// Filters by exact MarketId and returns a new list, which is empty when no account
        /// matches.
        /// </summary>
        public static List<TradeAccountModel> GetMarketTradeAccount(string marketId)
        {
            return LstTradeAccout.Where(a => a.MarketId == marketId).ToList();
        }

        /// <summary>登记页面，登录后更新其账号列表</summary>
        public static void RegesitorUpdateVm(HangEntrustViewModel vm)
        {
            lock (vms)
            {
                // Registering the same view model twice has no effect.
                if (!vms.Contains(vm))
                {
                    vms.Add(vm);
                }
            }
        }

        /// <summary>连接交易服务并取得账号</summary>
        public static bool Login(string address)
        {
            T2Connection.Open(address);
            List<TradeAccountModel> lst = new List<TradeAccountModel>();
            bool ok = Erit.SpotSale.T2.T2Func.Login((msg, dt) =>
            {
                if (dt == null)
                {
                    return;
                }

                foreach (DataRow row in dt.Rows)
                {
                    lst.Add(new TradeAccountModel
                    {
                        TradeAccount = dt.GetColStringValue(row, "trade_account"),
                        MarketId = dt.GetColStringValue(row, "market_id")
                    });
                }
            });
            // Replaced rather than cleared, so lists handed out earlier keep their old contents.
            // When the callback gets a null table, the new list is empty.
            LstTradeAccout = lst;
            lock (vms)
            {
                foreach (HangEntrustViewModel vm in vms)
                {
                    // Every registered view model shares this one list instance.
                    vm.LstAccount = lst;
                }
            }

            // Runs after the accounts are in place, whether or not the login succeeded.
            MarketHelper.Reload();
            return ok;
        }
    }
}
