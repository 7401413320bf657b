// Stand-in for the trading back-end behind T2: accounts, holdings, goods, hang orders and deals in memory, seeded from TradeServer.json.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace TradeServer
{
    /// <summary>后台应答：ErrorNo 0 = 成功。</summary>
    public class Answer
    {
        public int ErrorNo { get; set; }
        public string ErrorInfo { get; set; }
        public DataTable Data { get; set; }
    }

    internal class Account
    {
        public string TradeAccount { get; set; }
        public string HolderName { get; set; }
        public string MarketId { get; set; }
        public decimal Balance { get; set; }
        public decimal Frozen { get; set; }
    }

    /// <summary>持仓（手）。</summary>
    internal class Holding
    {
        public string TradeAccount { get; set; }
        public string GoodsCode { get; set; }
        public int Amount { get; set; }
        public int Frozen { get; set; }
    }

    internal class Goods
    {
        public string GoodsCode { get; set; }
        public string GoodsName { get; set; }
        public string MarketId { get; set; }
        public decimal PriceStep { get; set; }
        public decimal UplimitedPrice { get; set; }
        public decimal DownlimitedPrice { get; set; }
        public int ExchangeUnit { get; set; }
        public int MinLimitAmount { get; set; }
        public int SharesPerHand { get; set; }
        public decimal PreClosePrice { get; set; }
    }

    internal class Order
    {
        public int No;
        public DateTime Time;
        public string Account, Code, Bs, HangType, Prop;
        public decimal Price, BusinessValue;
        public int Amount, Business;
        public bool Cancelled;

        public bool IsOpen => !this.Cancelled && this.Business < this.Amount;

        public string Status => this.Cancelled ? "已撤" : this.Business == this.Amount ? "已成" : this.Business > 0 ? "部成" : "已报";
    }

    internal class Deal
    {
        public int No, EntrustNo, Amount;
        public DateTime Time;
        public string Account, Code, Bs;
        public decimal Price;
    }

    /// <summary>后台：功能号分派，状态加锁，变化通知在释放锁之后发出。</summary>
    public static class Backend
    {
        public const int Login = 305001, QueryGoods = 305002, QueryCanApply = 305003, GetMaxEntrust = 305004, QueryBalance = 305005,
            SubmitCancel = 305006, QueryAsset = 305685, QueryHold = 305686, QueryTodayOrder = 305687, QueryTodayDeal = 305688,
            QueryCancelOrder = 305689, SubmitHangEntrust = 306001, QueryHangList = 306002;

        internal static readonly object Sync = new object();
        internal static List<Order> Orders = new List<Order>();
        internal static List<Deal> Deals = new List<Deal>();
        private static List<Account> accounts;
        private static List<Holding> holdings;
        private static List<Goods> goods = new List<Goods>();
        private static int lastNo;

        public static bool IsLoaded => accounts != null;

        private class Seed
        {
            public List<Account> Accounts { get; set; }
            public List<Holding> Holdings { get; set; }
            public List<Goods> Goods { get; set; }
        }

        /// <summary>从数据文件载入全新状态（无委托、无成交）。</summary>
        public static void Load(string path)
        {
            var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(path),
                new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower });
            List<string> codes;
            lock (Sync)
            {
                codes = goods.Select(g => g.GoodsCode).Union(seed.Goods.Select(g => g.GoodsCode)).ToList();
                accounts = seed.Accounts;
                holdings = seed.Holdings;
                goods = seed.Goods;
                Orders = new List<Order>();
                Deals = new List<Deal>();
                lastNo = 0;
            }
            codes.ForEach(QuoteServer.Raise);
        }

        /// <summary>处理一个功能号请求。</summary>
        public static Answer Call(int funcNo, IDictionary<string, object> fields)
        {
            fields = fields ?? new Dictionary<string, object>();
            var changed = new List<string>();
            Answer answer;
            lock (Sync)
            {
                answer = Dispatch(funcNo, fields, changed);
            }
            changed.Distinct().ToList().ForEach(QuoteServer.Raise);
            return answer;
        }

        internal static Goods FindGoods(string code)
        {
            return goods.FirstOrDefault(g => g.GoodsCode == code);
        }

        private static Answer Dispatch(int funcNo, IDictionary<string, object> f, List<string> changed)
        {
            string account = Str(f, "trade_account"), code = Str(f, "goods_code");
            switch (funcNo)
            {
                case Login:
                    return Ok(Table("trade_account", "holder_name", "market_id"), accounts, a => new object[] { a.TradeAccount, a.HolderName, a.MarketId });
                case QueryGoods:
                    return GoodsAnswer(goods);
                case QueryCanApply:
                    return GoodsAnswer(goods.Where(g => g.GoodsCode == code));
                case GetMaxEntrust:
                {
                    Goods g = FindGoods(code);
                    Account a = FindAccount(account);
                    decimal price = Dec(f, "entrust_price");
                    int buy = g == null || a == null ? 0 : MaxBuy(a, price, g.SharesPerHand);
                    return Ok(Table("enable_buy_h:i", "enable_sell_h:i"), new[] { 0 }, x => new object[] { buy, MaxSell(FindHolding(account, code)) });
                }
                case QueryBalance:
                {
                    Account a = FindAccount(account);
                    if (a == null)
                    {
                        return Fail("交易账号不存在");
                    }
                    return Ok(Table("trade_account", "current_balance:d", "enable_balance:d", "frozen_balance:d"), new[] { a }, x => new object[] { x.TradeAccount, x.Balance, Enable(x), x.Frozen });
                }
                case QueryAsset:
                    return Ok(Table("trade_account", "holder_name", "current_balance:d", "enable_balance:d", "frozen_balance:d"),
                        accounts.Where(a => account == "" || a.TradeAccount == account), x => new object[] { x.TradeAccount, x.HolderName, x.Balance, Enable(x), x.Frozen });
                case QueryHold:
                    return Ok(Table("trade_account", "goods_code", "goods_name", "current_amount:i", "enable_amount:i", "frozen_amount:i"),
                        holdings.Where(h => (account == "" || h.TradeAccount == account) && (code == "" || h.GoodsCode == code) && h.Amount > 0),
                        h => new object[] { h.TradeAccount, h.GoodsCode, FindGoods(h.GoodsCode)?.GoodsName, h.Amount, h.Amount - h.Frozen, h.Frozen });
                case QueryTodayOrder:
                    return OrderAnswer(Orders.Where(o => account == "" || o.Account == account));
                case QueryCancelOrder:
                {
                    int start = (int)Dec(f, "start_index"), num = (int)Dec(f, "request_num");
                    var open = Orders.Where(o => o.IsOpen && (code == "" || o.Code == code)).Skip(start);
                    return OrderAnswer(num > 0 ? open.Take(num) : open);
                }
                case QueryTodayDeal:
                    return Ok(Table("business_no:i", "business_time", "entrust_no:i", "trade_account", "goods_code", "goods_name", "entrust_bs", "business_price:d", "business_amount:i"),
                        Deals.Where(d => account == "" || d.Account == account),
                        d => new object[] { d.No, d.Time.ToString("HH:mm:ss"), d.EntrustNo, d.Account, d.Code, FindGoods(d.Code)?.GoodsName, d.Bs, d.Price, d.Amount });
                case QueryHangList:
                    return HangList(code, Dec(f, "entrust_price"), Str(f, "entrust_bs"), (int)Dec(f, "start_time"), (int)Dec(f, "end_time"));
                case SubmitHangEntrust:
                    return Entrust(account, code, (int)Dec(f, "entrust_amount"), Dec(f, "entrust_price"), Str(f, "entrust_bs"), Str(f, "hang_type"),
                        Str(f, "entrust_prop"), Str(f, "target_entrust_no"), Str(f, "target_account"), changed);
                case SubmitCancel:
                    return Cancel(account, Str(f, "entrust_no"), changed);
                default:
                    return Fail("不支持的功能号：" + funcNo);
            }
        }

        private static Answer Entrust(string account, string code, int amount, decimal price, string bs, string hangType, string prop,
            string targetNo, string targetAccount, List<string> changed)
        {
            Account a = FindAccount(account);
            Goods g = FindGoods(code);
            if (a == null)
            {
                return Fail("交易账号不存在");
            }
            if (g == null)
            {
                return Fail("商品代码不存在");
            }
            if (amount <= 0)
            {
                return Fail("委托数量必须大于0");
            }
            int sph = g.SharesPerHand;
            Holding h = FindHolding(account, code);
            var order = new Order { Time = DateTime.Now, Account = account, Code = code, Bs = bs, HangType = hangType, Prop = prop, Price = price, Amount = amount };
            if (hangType == "1")
            {
                if (price < g.DownlimitedPrice || price > g.UplimitedPrice)
                {
                    return Fail("委托价格超出涨跌停范围[" + g.DownlimitedPrice + "，" + g.UplimitedPrice + "]");
                }
                if (amount < g.MinLimitAmount)
                {
                    return Fail("委托数量低于最小挂牌数量" + g.MinLimitAmount + "手");
                }
                if (amount > (bs == "1" ? MaxBuy(a, price, sph) : MaxSell(h)))
                {
                    return Fail(bs == "1" ? "可用资金不足" : "可用持仓不足");
                }
                if (bs == "1")
                {
                    a.Frozen += price * amount * sph;
                }
                else
                {
                    h.Frozen += amount;
                }
                order.No = ++lastNo;
                Orders.Add(order);
                changed.Add(code);
                return Done(order.No, "委托成功，委托编号：" + order.No);
            }
            List<Order> book;
            if (targetNo != "")
            {
                Order t = Orders.FirstOrDefault(o => o.No.ToString() == targetNo && o.HangType == "1" && o.IsOpen && o.Code == code
                    && (targetAccount == "" || o.Account == targetAccount));
                if (t == null)
                {
                    return Fail("挂牌委托不存在或已失效");
                }
                if (t.Bs == bs)
                {
                    return Fail("摘牌方向须与挂牌方向相反");
                }
                if (t.Account == account)
                {
                    return Fail("不能摘本账号的挂牌");
                }
                if (amount > t.Amount - t.Business)
                {
                    return Fail("摘牌数量超过挂牌剩余数量" + (t.Amount - t.Business) + "手");
                }
                book = new List<Order> { t };
                price = t.Price;
            }
            else
            {
                var side = Orders.Where(o => o.HangType == "1" && o.IsOpen && o.Code == code && o.Bs != bs && o.Account != account
                    && (bs == "1" ? o.Price <= price : o.Price >= price));
                book = (bs == "1" ? side.OrderBy(o => o.Price) : side.OrderByDescending(o => o.Price)).ThenBy(o => o.No).ToList();
                if (book.Count == 0)
                {
                    return Fail("没有可摘的挂牌委托");
                }
            }
            if (amount > (bs == "1" ? MaxBuy(a, price, sph) : MaxSell(h)))
            {
                return Fail(bs == "1" ? "可用资金不足" : "可用持仓不足");
            }
            order.No = ++lastNo;
            Orders.Add(order);
            foreach (Order t in book.TakeWhile(t => order.IsOpen))
            {
                Trade(order, t, Math.Min(order.Amount - order.Business, t.Amount - t.Business), sph);
            }
            order.Cancelled = order.IsOpen;
            changed.Add(code);
            return Done(order.No, "委托成功，委托编号：" + order.No + "，成交数量：" + order.Business + "手");
        }

        private static void Trade(Order taker, Order maker, int amount, int sph)
        {
            Order buy = taker.Bs == "1" ? taker : maker, sell = buy == taker ? maker : taker;
            decimal value = maker.Price * amount * sph;
            Account buyer = FindAccount(buy.Account), seller = FindAccount(sell.Account);
            buyer.Balance -= value;
            seller.Balance += value;
            if (buy == maker)
            {
                buyer.Frozen -= value;
            }
            Holding sold = FindHolding(sell.Account, sell.Code);
            sold.Amount -= amount;
            if (sell == maker)
            {
                sold.Frozen -= amount;
            }
            Holding bought = FindHolding(buy.Account, buy.Code);
            if (bought == null)
            {
                holdings.Add(bought = new Holding { TradeAccount = buy.Account, GoodsCode = buy.Code });
            }
            bought.Amount += amount;
            int dealNo = Deals.Count / 2 + 1;
            foreach (Order o in new[] { taker, maker })
            {
                o.Business += amount;
                o.BusinessValue += maker.Price * amount;
                Deals.Add(new Deal { No = dealNo, Time = DateTime.Now, EntrustNo = o.No, Account = o.Account, Code = o.Code, Bs = o.Bs, Price = maker.Price, Amount = amount });
            }
        }

        private static Answer Cancel(string account, string entrustNo, List<string> changed)
        {
            Order o = Orders.FirstOrDefault(x => x.No.ToString() == entrustNo);
            if (o == null || o.Account != account)
            {
                return Fail("本账号无此委托：" + entrustNo);
            }
            if (!o.IsOpen)
            {
                return Fail("委托" + o.Status + "，不能撤单");
            }
            int rest = o.Amount - o.Business;
            if (o.Bs == "1")
            {
                FindAccount(account).Frozen -= o.Price * rest * FindGoods(o.Code).SharesPerHand;
            }
            else
            {
                FindHolding(account, o.Code).Frozen -= rest;
            }
            o.Cancelled = true;
            changed.Add(o.Code);
            return Done(o.No, "撤单成功，委托编号：" + o.No);
        }

        private static Answer HangList(string code, decimal price, string bs, int start, int end)
        {
            var list = Orders.Where(o => o.HangType == "1" && o.IsOpen && (code == "" || o.Code == code) && (bs == "" || o.Bs == bs)
                && (price == 0 || (o.Bs == "2" ? o.Price <= price : o.Price >= price))
                && (start == 0 || int.Parse(o.Time.ToString("HHmmss")) >= start) && (end == 0 || int.Parse(o.Time.ToString("HHmmss")) <= end));
            list = bs == "1" ? list.OrderByDescending(o => o.Price) : list.OrderBy(o => o.Price);
            return Ok(Table("entrust_no:i", "hang_date", "trade_account", "market_id", "goods_code", "goods_name", "holder_name",
                "entrust_price:i", "entrust_amount:i", "business_amount:i"), list, o =>
                {
                    Goods g = FindGoods(o.Code);
                    return new object[] { o.No, o.Time.ToString("yyyyMMddHHmmss"), o.Account, g.MarketId, o.Code, g.GoodsName,
                        o.Prop == "2" ? "" : FindAccount(o.Account).HolderName, (int)Math.Round(o.Price * 100), o.Amount * g.SharesPerHand, o.Business * g.SharesPerHand };
                });
        }

        private static Answer GoodsAnswer(IEnumerable<Goods> list)
        {
            return Ok(Table("goods_code", "goods_name", "market_id", "price_step_t:d", "uplimited_price_t:d", "downlimited_price_t:d",
                "exchange_unit:i", "min_limit_amount_h:i", "shares_per_hand:i", "pre_close_price:d"), list, g => new object[]
                {
                    g.GoodsCode, g.GoodsName, g.MarketId, g.PriceStep, g.UplimitedPrice, g.DownlimitedPrice,
                    g.ExchangeUnit, g.MinLimitAmount, g.SharesPerHand, g.PreClosePrice,
                });
        }

        private static Answer OrderAnswer(IEnumerable<Order> list)
        {
            return Ok(Table("entrust_no:i", "entrust_time", "trade_account", "goods_code", "goods_name", "entrust_bs", "hang_type", "entrust_price:d",
                "entrust_amount:i", "business_amount:i", "business_price:d", "entrust_status", "entrust_way"), list, o => new object[]
                {
                    o.No, o.Time.ToString("HH:mm:ss"), o.Account, o.Code, FindGoods(o.Code).GoodsName, o.Bs, o.HangType, o.Price,
                    o.Amount, o.Business, o.Business == 0 ? 0m : Math.Round(o.BusinessValue / o.Business, 4), o.Status, o.HangType,
                });
        }

        private static Account FindAccount(string account)
        {
            return accounts.FirstOrDefault(a => a.TradeAccount == account);
        }

        private static Holding FindHolding(string account, string code)
        {
            return holdings.FirstOrDefault(h => h.TradeAccount == account && h.GoodsCode == code);
        }

        /// <summary>可用资金按价格能买的手数。</summary>
        private static int MaxBuy(Account a, decimal price, int sharesPerHand)
        {
            return price <= 0 ? 0 : (int)Math.Floor(Enable(a) / (price * sharesPerHand));
        }

        /// <summary>可卖持仓（手）。</summary>
        private static int MaxSell(Holding h)
        {
            return h == null ? 0 : h.Amount - h.Frozen;
        }

        private static decimal Enable(Account a)
        {
            return a.Balance - a.Frozen;
        }

        /// <summary>列定义 "name" 为字符串，"name:d" 为 decimal，"name:i" 为 int。</summary>
        private static DataTable Table(params string[] columns)
        {
            var table = new DataTable();
            foreach (string c in columns)
            {
                string[] p = c.Split(':');
                table.Columns.Add(p[0], p.Length == 1 ? typeof(string) : p[1] == "d" ? typeof(decimal) : typeof(int));
            }
            return table;
        }

        private static Answer Ok<T>(DataTable table, IEnumerable<T> rows, Func<T, object[]> values)
        {
            foreach (T row in rows)
            {
                table.Rows.Add(values(row));
            }
            return new Answer { ErrorInfo = "", Data = table };
        }

        private static Answer Done(int entrustNo, string info)
        {
            Answer answer = Ok(Table("entrust_no:i"), new[] { entrustNo }, n => new object[] { n });
            answer.ErrorInfo = info;
            return answer;
        }

        private static Answer Fail(string info)
        {
            return new Answer { ErrorNo = -1, ErrorInfo = info, Data = new DataTable() };
        }

        private static string Str(IDictionary<string, object> f, string key)
        {
            return f.TryGetValue(key, out object v) && v != null ? Convert.ToString(v, CultureInfo.InvariantCulture).Trim() : "";
        }

        private static decimal Dec(IDictionary<string, object> f, string key)
        {
            return decimal.TryParse(Str(f, key), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal v) ? v : 0;
        }
    }
}
