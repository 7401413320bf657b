// Stand-in for the vendor's Hundsun.Framework.H5Common (H5 quote client): snapshots and subscriptions over TradeServer's quote stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TradeServer;

namespace Hundsun.Framework.H5Common
{
    /// <summary>档位：价格与数量（手）。</summary>
    public class PriceInfo
    {
        public decimal Price { get; set; }
        public long Amount { get; set; }
    }

    /// <summary>行情快照；offerInfos/bidInfos 各五档。</summary>
    public class SpotData
    {
        public string code;
        public long dataTimeStamp;
        public decimal last;
        public decimal preClose;
        public decimal upLimit;
        public decimal downLimit;
        public long lastAmount;
        public PriceInfo[] offerInfos;
        public PriceInfo[] bidInfos;
    }

    public static class H5Quote
    {
        private static readonly object Sync = new object();
        private static readonly Dictionary<string, List<Action<SpotData>>> Subscribers = new Dictionary<string, List<Action<SpotData>>>();

        static H5Quote()
        {
            QuoteServer.Changed += Publish;
        }

        /// <summary>取快照；未知代码返回 null。</summary>
        public static SpotData GetSnapshot(string code)
        {
            Quote q = QuoteServer.GetSnapshot(code);
            if (q == null)
            {
                return null;
            }
            return new SpotData
            {
                code = q.Code, dataTimeStamp = q.Time, last = q.Last, preClose = q.PreClose, upLimit = q.UpLimit,
                downLimit = q.DownLimit, lastAmount = q.LastAmount,
                offerInfos = q.Offers.Select(l => new PriceInfo { Price = l.Price, Amount = l.Amount }).ToArray(),
                bidInfos = q.Bids.Select(l => new PriceInfo { Price = l.Price, Amount = l.Amount }).ToArray(),
            };
        }

        /// <summary>
        /// 订阅：先推送一次快照，之后该代码委托或成交变化时再推送。
        /// 在界面线程上订阅时，首个快照如真实行情服务器一样在本次调用返回之后送达；没有界面线程（如测试）时立即送回。
        /// </summary>
        public static void Subscribe(string code, Action<SpotData> onData)
        {
            lock (Sync)
            {
                if (!Subscribers.TryGetValue(code, out var list))
                {
                    Subscribers[code] = list = new List<Action<SpotData>>();
                }
                list.Add(onData);
            }
            SynchronizationContext ui = SynchronizationContext.Current;
            if (ui != null && ui.GetType().Name == "DispatcherSynchronizationContext")
            {
                ui.Post(state => SendFirst(code, onData), null);
                return;
            }
            SendFirst(code, onData);
        }

        private static void SendFirst(string code, Action<SpotData> onData)
        {
            lock (Sync)
            {
                // 送达前已取消订阅的不再推送
                if (!Subscribers.TryGetValue(code, out var list) || !list.Contains(onData))
                {
                    return;
                }
            }
            SpotData data = GetSnapshot(code);
            if (data != null)
            {
                onData(data);
            }
        }

        public static void Unsubscribe(string code, Action<SpotData> onData)
        {
            lock (Sync)
            {
                if (Subscribers.TryGetValue(code, out var list))
                {
                    list.Remove(onData);
                }
            }
        }

        private static void Publish(string code)
        {
            Action<SpotData>[] targets;
            lock (Sync)
            {
                if (!Subscribers.TryGetValue(code, out var list) || list.Count == 0)
                {
                    return;
                }
                targets = list.ToArray();
            }
            SpotData data = GetSnapshot(code);
            if (data == null)
            {
                return;
            }
            foreach (var onData in targets)
            {
                onData(data);
            }
        }
    }
}
