/*
 * Row model for the list of hang orders shown when delisting. Only IsCheck raises change
 * notification, and after it does it calls the owner back through SetAmountEnabled so the delist
 * amount can be recomputed; the other members are plain data.
 */
using System;
using HSUCF.WPF.Core;

namespace EIRT.Controls.Dialog.Model
{
    /// <summary>
    /// 挂牌列表的一行（摘牌用）
    /// </summary>
    public class HangTradeModel : ViewModelBase
    {
        private bool isCheck;

        /// <summary>
        /// 勾选变化时调用（重算摘牌数量）
        /// </summary>
        public Action SetAmountEnabled;

        public bool IsCheck
        {
            get { return this.isCheck; }
            set
            {
                // Assigning the same value returns early, so the callback fires only on a real
                // toggle.
                if (this.isCheck == value)
                {
                    return;
                }

                this.isCheck = value;
                // Notifying before invoking the callback means the owner already sees the new
                // state when it recounts.
                this.OnPropertyChanged("IsCheck");
                this.SetAmountEnabled?.Invoke();
            }
        }

        public string EntrustNO { get; set; }

        /// <summary>
        /// 被摘挂单的委托编号
        /// </summary>
        public string TargetOrderNo { get; set; }

        /// <summary>
        /// 挂牌方名称
        /// </summary>
        public string TargetName { get; set; }

        public string TradeAccount { get; set; }

        public string HangDate { get; set; }

        public string StockCode { get; set; }

        public string StockName { get; set; }

        public string MarketID { get; set; }

        /// <summary>
        /// 剩余挂牌数量（手）
        /// </summary>
        public int HangAmount { get; set; }

        public int DelistAmount { get; set; }

        public decimal HangPrice { get; set; }
    }
}
