/*
 * Keeps a lazily loaded list of tradable securities: LstStock reloads whenever the list is null or
 * empty, Reload builds a new list from the goods query and swaps it in, and GetStock searches that
 * list by code. GlobalData.Login calls Reload after each login.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using COM.XmlOperate;
using DB.Database;

namespace EIRT.Controls.BizHelper
{
    /// <summary>证券列表（交易服务的商品信息）</summary>
    public static class MarketHelper
    {
        /// <summary>
        /// Reload replaces this reference rather than editing the list.
        /// </summary>
        private static List<Stock> lstStock;

        /// <summary>全部证券；未取到时下次再取</summary>
        public static List<Stock> LstStock
        {
            get
            {
                // An empty result counts as not loaded, so each access queries again until at
                // least one security arrives.
                if (lstStock == null || lstStock.Count == 0)
                {
                    Reload();
                }

                return lstStock;
            }
        }

        /// <summary>按代码取证券，未知时为 null</summary>
        public static Stock GetStock(string code)
        {
            return LstStock.FirstOrDefault(s => s.ProdCode == code);
        }

        internal static void Reload()
        {
            List<Stock> lst = new List<Stock>();
            Erit.SpotSale.T2.T2Func.QueryGoods((msg, dt) =>
            {
                // A null table adds nothing.
                foreach (DataRow row in dt?.Rows.Cast<DataRow>() ?? new DataRow[0])
                {
                    // With isGZ set, shares_per_hand falls back to 1 when it is missing,
                    // unparseable or not above zero; for example 0 gives 1.
                    lst.Add(new Stock
                    {
                        ProdCode = dt.GetColStringValue(row, "goods_code"),
                        ProdName = dt.GetColStringValue(row, "goods_name"),
                        MarketId = dt.GetColStringValue(row, "market_id"),
                        SharesPerHand = dt.GetColIntValue(row, "shares_per_hand", 1, true)
                    });
                }
            });
            lstStock = lst;
        }
    }
}
