/*
 * A trade account paired with its market. ToString returns the account number, which list controls
 * display for it.
 */
namespace COM.Model
{
    /// <summary>交易账号</summary>
    public class TradeAccountModel
    {
        public string TradeAccount { get; set; }

        public string MarketId { get; set; }

        public override string ToString()
        {
            return this.TradeAccount;
        }
    }

    /// <summary>点击行情时带入的参数类型</summary>
    public enum EntrustParaType
    {
        Price,
        Amount
    }
}
