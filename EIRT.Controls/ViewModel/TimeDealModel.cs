namespace EIRT.Controls.ViewModel
{
    /// <summary>
    /// 分笔成交的一笔
    /// </summary>
    public class TimeDealModel
    {
        /// <summary>
        /// 时间 HH:mm:ss
        /// </summary>
        public string Time { get; set; }

        /// <summary>
        /// Deal price of this tick, paired with Amount in lots.
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 成交量（手）
        /// </summary>
        public long Amount { get; set; }
    }
}
