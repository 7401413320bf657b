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
        private readonly Action<SpotData> handler;
        private Stock curStock;
        private decimal latestPrice;
        private string upDownPer = string.Empty;
        private decimal upPrice;
        private decimal downPrice;

        /// <param name="isBuy">买入页（委托表只列买入委托），否则卖出页</param>
        public DelistEntrustViewModel(bool isBuy)
        {
            this.isBuy = isBuy;
            this.handler = this.UpdateQuote;
            this.VmOrder = new QueryDgViewModel();
            Database.OnQuoteStockChangeEvent += this.OnQuoteStockChange;
            this.OnQuoteStockChange(Database.QuoteStock, EventArgs.Empty);
        }

        /// <summary>
        /// 当日委托
        /// </summary>
        public QueryDgViewModel VmOrder { get; private set; }

        public Stock CurStock
        {
            get { return this.curStock; }
            set
            {
                if (this.curStock == value)
                {
                    return;
                }

                this.curStock = value;
                this.OnPropertyChanged("CurStock");
            }
        }

        public decimal LatestPrice
        {
            get { return this.latestPrice; }
            set
            {
                if (this.latestPrice == value)
                {
                    return;
                }

                this.latestPrice = value;
                this.OnPropertyChanged("LatestPrice");
            }
        }

        /// <summary>
        /// 涨跌幅，如 "+1.23%"
        /// </summary>
        public string UpDownPer
        {
            get { return this.upDownPer; }
            set
            {
                if (this.upDownPer == value)
                {
                    return;
                }

                this.upDownPer = value;
                this.OnPropertyChanged("UpDownPer");
            }
        }

        public decimal UpPrice
        {
            get { return this.upPrice; }
            set
            {
                if (this.upPrice == value)
                {
                    return;
                }

                this.upPrice = value;
                this.OnPropertyChanged("UpPrice");
            }
        }

        public decimal DownPrice
        {
            get { return this.downPrice; }
            set
            {
                if (this.downPrice == value)
                {
                    return;
                }

                this.downPrice = value;
                this.OnPropertyChanged("DownPrice");
            }
        }

        /// <summary>
        /// 行情界面换了证券：改订阅
        /// </summary>
        private void OnQuoteStockChange(Stock stock, EventArgs args)
        {
            if (this.CurStock != null)
            {
                H5Quote.Unsubscribe(this.CurStock.ProdCode, this.handler);
            }

            this.CurStock = stock;
            this.UpdateQuote(null);
            if (stock != null)
            {
                H5Quote.Subscribe(stock.ProdCode, this.handler);
            }
        }

        /// <summary>
        /// 行情推送（委托或成交有变化）：五档、价格与委托表
        /// </summary>
        private void UpdateQuote(SpotData data)
        {
            FivePostionViewModel.GetInstance().UpdataUI(data, 5);
            this.LatestPrice = data == null ? 0 : (data.last == 0 ? data.preClose : data.last);
            this.UpPrice = data == null ? 0 : data.upLimit;
            this.DownPrice = data == null ? 0 : data.downLimit;
            this.UpDownPer = data == null || data.preClose == 0 ? string.Empty
                : ((this.LatestPrice - data.preClose) / data.preClose).ToString("+0.00%;-0.00%;0.00%");
            this.VmOrder.Query(T2FuncCons.QueryTodayOrder, string.Empty);
            if (this.VmOrder.Data != null)
            {
                this.VmOrder.Data.DefaultView.RowFilter = "entrust_bs = '" + (this.isBuy ? "1" : "2") + "'";
            }
        }
    }
}
