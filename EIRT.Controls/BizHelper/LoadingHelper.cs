namespace EIRT.Controls.BizHelper
{
    /// <summary>
    /// 客户端的忙碌与锁屏状态
    /// </summary>
    public static class LoadingHelper
    {
        /// <summary>
        /// 正在批量处理
        /// </summary>
        public static bool IsBusy { get; set; }

        /// <summary>
        /// 客户端锁屏（锁屏时不能下单）
        /// </summary>
        public static bool IsLock { get; set; }
    }
}
