/*
 * One locally saved pre-entered order row. Only IsCheck and PreEntrustFlag raise change
 * notifications, and only when the value actually changes; the other properties are plain
 * auto-properties.
 */
using HSUCF.WPF.Core;

namespace COM.Model.TradeModel
{
    /// <summary>预埋委托</summary>
    public class HangPreBuyModel : ViewModelBase
    {
        private bool isCheck;
        private bool preEntrustFlag;

        public bool IsCheck
        {
            get
            {
                return this.isCheck;
            }

            set
            {
                // The equality guard avoids a notification, and through SpotSaleXmlHelper a file
                // rewrite, when the same value is set again.
                if (this.isCheck != value)
                {
                    this.isCheck = value;
                    this.OnPropertyChanged("IsCheck");
                }
            }
        }

        /// <summary>
        /// Setting this or the following plain properties raises no notification, so changing them
        /// alone does not trigger SpotSaleXmlHelper's save.
        /// </summary>
        public string StockCode { get; set; }

        public string StockName { get; set; }

        public string TradeAccount { get; set; }

        /// <summary>委托数量（手）</summary>
        public int OrderAmount { get; set; }

        public decimal OrderPrice { get; set; }

        /// <summary>匿名委托</summary>
        public bool IsNoName { get; set; }

        /// <summary>已成功提交</summary>
        public bool PreEntrustFlag
        {
            get
            {
                return this.preEntrustFlag;
            }

            set
            {
                if (this.preEntrustFlag != value)
                {
                    this.preEntrustFlag = value;
                    this.OnPropertyChanged("PreEntrustFlag");
                }
            }
        }
    }
}
