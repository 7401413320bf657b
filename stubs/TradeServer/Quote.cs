// Stand-in for the H5 quote server: five-level snapshots computed from TradeServer's open listed orders and deals.
using System;
using System.Linq;

namespace TradeServer
{
    /// <summary>一档：价格（元）与数量（手）。</summary>
    public class QuoteLevel
    {
        public decimal Price { get; set; }
        public long Amount { get; set; }
    }

    /// <summary>行情快照；Offers 卖档价格升序，Bids 买档价格降序，各五档。</summary>
    public class Quote
    {
        public string Code { get; set; }
        public long Time { get; set; }
        public decimal Last { get; set; }
        public decimal PreClose { get; set; }
        public decimal UpLimit { get; set; }
        public decimal DownLimit { get; set; }
        public long LastAmount { get; set; }
        public QuoteLevel[] Offers { get; set; }
        public QuoteLevel[] Bids { get; set; }
    }

    public static class QuoteServer
    {
        /// <summary>某代码的挂牌委托或成交变化（后台释放锁之后触发）。</summary>
        public static event Action<string> Changed;

        /// <summary>快照；未知代码返回 null。</summary>
        public static Quote GetSnapshot(string code)
        {
            lock (Backend.Sync)
            {
                Goods g = Backend.FindGoods(code);
                if (g == null)
                {
                    return null;
                }
                var listed = Backend.Orders.Where(o => o.IsOpen && o.HangType == "1" && o.Code == code).ToList();
                Deal last = Backend.Deals.LastOrDefault(d => d.Code == code);
                return new Quote
                {
                    Code = code,
                    Time = long.Parse(DateTime.Now.ToString("yyyyMMddHHmmss")),
                    Last = last?.Price ?? g.PreClosePrice,
                    LastAmount = last?.Amount ?? 0,
                    PreClose = g.PreClosePrice,
                    UpLimit = g.UplimitedPrice,
                    DownLimit = g.DownlimitedPrice,
                    Offers = Levels(listed.Where(o => o.Bs == "2").OrderBy(o => o.Price)),
                    Bids = Levels(listed.Where(o => o.Bs == "1").OrderByDescending(o => o.Price)),
                };
            }
        }

        private static QuoteLevel[] Levels(IOrderedEnumerable<Order> side)
        {
            var levels = side.GroupBy(o => o.Price).Take(5)
                .Select(p => new QuoteLevel { Price = p.Key, Amount = p.Sum(o => o.Amount - o.Business) }).ToList();
            while (levels.Count < 5)
            {
                levels.Add(new QuoteLevel());
            }
            return levels.ToArray();
        }

        internal static void Raise(string code)
        {
            Changed?.Invoke(code);
        }
    }
}
