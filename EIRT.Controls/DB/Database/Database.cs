/*
 * Holds the security selected on the quote screen as shared static state and notifies subscribers
 * each time it is assigned. Stock carries that security's code, name, market, lot size and best
 * bid and ask.
 */
using System;

namespace DB.Database
{
    /// <summary>行情界面选中的证券</summary>
    public static class Database
    {
        private static Stock quoteStock;

        public static event Action<Stock, EventArgs> OnQuoteStockChangeEvent;

        public static Stock QuoteStock
        {
            get
            {
                return quoteStock;
            }

            set
            {
                quoteStock = value;
                // Raised on every assignment, even when the same stock or a null is assigned
                // again, so handlers must cope with repeats and with null.
                OnQuoteStockChangeEvent?.Invoke(value, EventArgs.Empty);
            }
        }
    }

    /// <summary>证券信息</summary>
    public class Stock
    {
        public string ProdCode { get; set; }

        public string ProdName { get; set; }

        public string MarketId { get; set; }

        /// <summary>每手数量</summary>
        public int SharesPerHand { get; set; }

        /// <summary>卖一价</summary>
        public decimal SellPic { get; set; }

        /// <summary>买一价</summary>
        public decimal BuyPic { get; set; }
    }
}
