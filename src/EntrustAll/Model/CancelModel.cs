using HSUCF.WPF.Core;

namespace EntrustAll.Model
{
    /// <summary>
    /// Only IsCheck raises change notifications; the other properties are plain auto-properties, so
    /// later edits to them are not pushed to bound views.
    /// </summary>
    public class CancelModel : ViewModelBase
    {
        /// <summary>
        /// 是否选中
        /// </summary>
        private bool isCheck;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsCheck
        {
            get { return isCheck; }
            set
            {
                // Returning on an unchanged value means redundant sets raise no change
                // notification.
                if (isCheck == value)
                {
                    return;
                }

                isCheck = value;
                // This string must match the property name exactly; renaming IsCheck without
                // updating it silently breaks notification.
                OnPropertyChanged("IsCheck");
            }
        }

        /// <summary>
        /// 交易账号
        /// </summary>
        public string TradeAccount { get; set; }

        /// <summary>
        /// 委托编号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 委托时间
        /// </summary>
        public string OrderTime { get; set; }

        /// <summary>
        /// 委托状态
        /// </summary>
        public string OrderStatus { get; set; }

        /// <summary>
        /// 代码
        /// </summary>
        public string StockCode { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string StockName { get; set; }

        /// <summary>
        /// 委托价格
        /// </summary>
        public decimal OrderPrice { get; set; }

        /// <summary>
        /// 委托数量
        /// </summary>
        public int OrderAmount { get; set; }

        /// <summary>
        /// 成交价格
        /// </summary>
        public decimal DealPrice { get; set; }

        /// <summary>
        /// 成交数量
        /// </summary>
        public int DealAmount { get; set; }

        /// <summary>
        /// 委托属性
        /// </summary>
        public string EntrustProp { get; set; }

        /// <summary>
        /// 委托方式
        /// </summary>
        public string EntrustWay { get; set; }
    }
}
