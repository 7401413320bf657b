/*
 * View model for the delist page. It follows the security chosen on the quote screen through
 * Database's static event and keeps an H5Quote subscription for that security. Each push refreshes
 * the shared five-level view, the latest price, the limits, the change percentage and the day's
 * orders, filtered to this page's side. ShowQuote puts this page's quote back into the shared
 * five-level view when the page is shown again.
 */
using System;
using DB.Database;
using Erit.SpotSale.T2;
using HSUCF.WPF.Core;
using Hundsun.Framework.H5Common;

namespace EIRT.Controls.ViewModel
{
    /// <summary>
    /// 摘牌页（点五档下单）：行情界面选中的证券、其行情与当日委托
    /// </summary>
    public class DelistEntrustViewModel : ViewModelBase
    {
        private readonly bool isBuy;
        /// <summary>
        /// The same delegate instance is passed to both Subscribe and Unsubscribe.
        /// </summary>
        private readonly Action<SpotData> handler;

        /// <param name="isBuy">买入页（委托表只列买入委托），否则卖出页</param>
        public DelistEntrustViewModel(bool isBuy)
        {
            this.isBuy = isBuy;
            this.handler = this.UpdateQuote;
            this.VmOrder = new QueryDgViewModel();
            Database.OnQuoteStockChangeEvent += this.OnQuoteStockChange;
            // Runs the handler once with the current selection, so a page created after a
            // selection starts with that security.
            this.OnQuoteStockChange(Database.QuoteStock, EventArgs.Empty);
        }

        /// <summary>
        /// 当日委托
        /// </summary>
        public QueryDgViewModel VmOrder { get; private set; }

        /// <summary>
        /// 当前行情证券（跟随行情界面选择的证券）
        /// </summary>
        public Stock CurStock { get; private set; }

        public decimal LatestPrice { get; private set; }

        /// <summary>
        /// 涨跌幅，如 +1.23%
        /// </summary>
        public string UpDownPer { get; private set; }

        public decimal UpPrice { get; private set; }

        public decimal DownPrice { get; private set; }

        private void OnQuoteStockChange(Stock stock, EventArgs args)
        {
            if (this.CurStock != null)
            {
                H5Quote.Unsubscribe(this.CurStock.ProdCode, this.handler);
            }

            this.CurStock = stock;
            // Clears the display before the new quote arrives; for a null stock this cleared state
            // is the final one.
            this.UpdateQuote(null);
            if (stock != null)
            {
                H5Quote.Subscribe(stock.ProdCode, this.handler);
            }
        }

        /// <summary>
        /// 页面重新显示：五档与其它页面共用，换回当前证券的行情（未选证券则不动）
        /// </summary>
        public void ShowQuote()
        {
            if (this.CurStock != null)
            {
                this.UpdateQuote(H5Quote.GetSnapshot(this.CurStock.ProdCode));
            }
        }

        /// <summary>
        /// 行情推送（委托或成交有变化）：五档、价格与委托表
        /// </summary>
        private void UpdateQuote(SpotData data)
        {
            FivePostionViewModel.GetInstance().UpdataUI(data, 5);
            // With no trade yet (last is 0), the previous close is used as the latest price.
            this.LatestPrice = data == null ? 0 : (data.last == 0 ? data.preClose : data.last);
            this.UpPrice = data == null ? 0 : data.upLimit;
            this.DownPrice = data == null ? 0 : data.downLimit;
            // Example: latest 10.5 and previous close 10 give 0.05, shown as "+5.00%". A zero
            // previous close leaves the text empty instead of dividing by zero.
            this.UpDownPer = data == null || data.preClose == 0 ? string.Empty
                : ((this.LatestPrice - data.preClose) / data.preClose).ToString("+0.00%;-0.00%;0.00%");
            // A null name tells bindings that every property changed, which covers the four values
            // set above.
            this.OnPropertyChanged(null);
            this.VmOrder.Query(T2FuncCons.QueryTodayOrder, string.Empty);
            if (this.VmOrder.Data != null)
            {
                // The filter applies only when the query has already left a table. The buy page
                // keeps entrust_bs '1' and the sell page keeps '2'.
                this.VmOrder.Data.DefaultView.RowFilter = "entrust_bs = '" + (this.isBuy ? "1" : "2") + "'";
            }
        }
    }
}
