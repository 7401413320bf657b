/*
 * Validates an order form in a fixed order and stops at the first failure, leaving its reason in
 * msg.
 */
using EIRT.Controls.ViewModel;

namespace COM.TradeCore
{
    /// <summary>
    /// 下单输入检查
    /// </summary>
    public static class CheckInputCore
    {
        /// <summary>
        /// 检查代码、账号，再由 check 检查价格和数量；不通过时 msg 为原因
        /// </summary>
        public static bool CheckXHTYInput(HangEntrustViewModel input, HangEntrustViewModel check, ref string msg)
        {
            if (string.IsNullOrEmpty(input.StockCode))
            {
                msg = "请输入证券代码";
                return false;
            }

            if (input.SelectAccount == null)
            {
                msg = "请选择交易账号";
                return false;
            }

            // Code and account come from input, while price and amount come from check. && skips
            // the amount check when the price check fails.
            return check.CheckPrice(ref msg) && check.CheckAmount(ref msg);
        }
    }
}
