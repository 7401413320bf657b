/*
 * Exercises the shared code around the listing screens: page texts and confirmation messages, a
 * DataTable helper, listing, querying and cancelling orders, persisted pre-order lists, CSV
 * export, quote delivery through a synchronization context, settings and login. Each test relies
 * on TestBase to log in again first. Tests that touch process-wide state (the quote helper, the
 * current synchronization context, the settings dictionary) restore it in finally blocks, because
 * every test in the assembly shares that state.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using COM.Model;
using COM.Model.TradeModel;
using COM.XmlOperate;
using EIRT.Controls.BizHelper;
using Eirt.Trade.HangCtrl;
using EntrustAll.ViewModel;
using Xunit;
using HangT2 = Eirt.Trade.HangT2.T2Func;
using SpotT2 = Erit.SpotSale.T2.T2Func;

namespace EntrustAll.Tests
{
    public class CoreTests : TestBase
    {
        [Fact]
        public void Texts_and_sell_confirmation()
        {
            var page = IniOperate.GetPagePartList(enumBizType.Hang, "Buy");
            Assert.Equal("代码：", page.GetContentStr("Code"));
            // A known part with an unknown key gives an empty string. An unknown part gives null
            // from GetPagePartList but an empty string from GetDisplaySetting.
            Assert.Equal("", page.GetContentStr("NoSuchKey"));
            Assert.Null(IniOperate.GetPagePartList(enumBizType.Hang, "NoSuchPart"));
            Assert.Equal("", IniOperate.GetDisplaySetting("NoSuchPart", "Code", enumBizType.Hang));
            Assert.Equal("撤单成功！", IniOperate.GetDisplaySetting("CancelOrder", "EntrustOK", enumBizType.Hang));

            // The confirmation text has one field per line, joined with CRLF, and ends with the
            // question line.
            var vm = Choose(new HangSellViewModel(), "10010001", "600001");
            vm.Price = 5.60m;
            vm.Amount = 20;
            Assert.Equal(new[] { "委托方式：挂牌卖出", "代码：600001", "名称：白糖现货", "交易账号：10010001", "委托价格：5.60", "委托数量：20", "确认要提交该委托吗？" },
                vm.GetMsg().Split("\r\n"));
        }

        [Fact]
        public void GetColIntValue_defaults()
        {
            var t = new DataTable();
            t.Columns.Add("text");
            t.Columns.Add("n", typeof(int));
            DataRow row = t.Rows.Add("abc", 0);
            // The last argument makes non-positive values count as missing: with it false a stored
            // 0 comes back as 0, and with it true both 0 and -3 fall back to the default 7 while
            // 12 passes. A missing column or non-numeric text also gives the default.
            Assert.Equal(7, t.GetColIntValue(row, "missing", 7, false));
            Assert.Equal(7, t.GetColIntValue(row, "text", 7, false));
            Assert.Equal(7, t.GetColIntValue(row, "n", 7, true));
            Assert.Equal(0, t.GetColIntValue(row, "n", 7, false));
            row["n"] = -3;
            Assert.Equal(7, t.GetColIntValue(row, "n", 7, true));
            row["n"] = 12;
            Assert.Equal(12, t.GetColIntValue(row, "n", 7, true));
        }

        [Fact]
        public void Listed_order_round_trip_and_cancel()
        {
            int no = Listing("10010002", "600001", 5, 5.50m, "2");
            DataRow row = Assert.Single(HangList("600001", "2"));
            // Values come back scaled: price 5.50 is stored as 550 and amount 5 as 5000, with
            // nothing dealt yet.
            Assert.Equal(new object[] { no, "10010002", "1", "李娜", 550, 5000, 0 },
                new[] { "entrust_no", "trade_account", "market_id", "holder_name", "entrust_price", "entrust_amount", "business_amount" }.Select(c => row[c]));
            // A non-zero price filters on the exact price, so 5.50 matches and 5.49 does not.
            Assert.Single(HangList("600001", "2", 5.50m));
            Assert.Empty(HangList("600001", "2", 5.49m));
            Assert.Empty(HangList("600001", "1"));

            DataTable open = null;
            // The callback must have run by the time the call returns, since open is read at once.
            Assert.True(SpotT2.QueryCancelByCode((m, t) => open = t, "600001", "10", 0));
            Assert.Equal(no, Assert.Single(open.Select())["entrust_no"]);

            string result;
            // Only the placing account may cancel. A repeat cancel fails, and its message says the
            // order is already cancelled.
            Assert.False(SpotT2.SubmitCancel("10010001", no.ToString(), out result));
            Assert.True(SpotT2.SubmitCancel("10010002", no.ToString(), out result), result);
            Assert.Empty(HangList("600001", "2"));
            Assert.False(SpotT2.SubmitCancel("10010002", no.ToString(), out result));
            Assert.Contains("已撤", result);
        }

        [Fact]
        public void Back_end_refusal_reaches_caller()
        {
            string result;
            int no;
            // 6.17 is above the 6.16 upper limit that JobTests asserts for this code. The back-end
            // refuses it, and the order number stays 0.
            Assert.False(HangT2.SubmitHangEntrust("10010001", "600001", 1, 6.17m, "1", "1", "1", "", "", out result, out no));
            Assert.Contains("涨跌停", result);
            Assert.Equal(0, no);
            // 10010001 holds 50 of this code (see the export test), so selling 51 is refused with
            // the holding message unchanged.
            Assert.False(HangT2.SubmitHangEntrust("10010001", "600001", 51, 5.60m, "2", "1", "1", "", "", out result, out no));
            Assert.Equal("可用持仓不足", result);
            Assert.Empty(HangList("", ""));
        }

        [Fact]
        public void Pre_order_list_survives_reload()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            SpotSaleXmlHelper.Reset(dir);
            var lst = SpotSaleXmlHelper.GetPreLst("Buy");
            // GetPreLst hands out one cached collection per list name until the next Reset.
            Assert.Same(lst, SpotSaleXmlHelper.GetPreLst("Buy"));
            lst.Add(new HangPreBuyModel { StockCode = "600001", StockName = "白糖现货", TradeAccount = "10010001", OrderAmount = 3, OrderPrice = 5.55m, IsNoName = true });

            // Nothing is saved explicitly, yet the added item must come back after Reset in a new
            // collection, with PreEntrustFlag still false.
            var back = Reload(dir);
            Assert.NotSame(lst, back);
            HangPreBuyModel m = Assert.Single(back);
            Assert.Equal(("600001", "白糖现货", "10010001", 3, 5.55m, true, false),
                (m.StockCode, m.StockName, m.TradeAccount, m.OrderAmount, m.OrderPrice, m.IsNoName, m.PreEntrustFlag));
            // Changing a property, on a reloaded item and on one added after a reload, must also
            // reach the store.
            m.PreEntrustFlag = true;
            back = Reload(dir);
            Assert.True(Assert.Single(back).PreEntrustFlag);
            back.Add(new HangPreBuyModel { StockCode = "600002" });
            back[1].PreEntrustFlag = true;
            Assert.Equal(new[] { true, true }, Reload(dir).Select(x => x.PreEntrustFlag));
            Assert.Empty(SpotSaleXmlHelper.GetPreLst("Sell"));
        }

        /// <summary>
        /// Points the helper at dir again and reads the Buy list anew, as a restart would.
        /// </summary>
        private static System.Collections.ObjectModel.ObservableCollection<HangPreBuyModel> Reload(string dir)
        {
            SpotSaleXmlHelper.Reset(dir);
            return SpotSaleXmlHelper.GetPreLst("Buy");
        }

        [Fact]
        public void Export_writes_header_and_rows()
        {
            string dir = Directory.CreateTempSubdirectory().FullName, file = Path.Combine(dir, "a.csv"), result;
            var vm = Choose(new HangSellViewModel(), "10010001", "600001");
            vm.refreshTrans();
            Choose(new HangBuyViewModel(), "10010002", "600001").refreshTrans(); // another page querying holdings must not change what this page exports
            Assert.True(vm.CanExport());
            Assert.Equal("持仓", vm.GetUseFor());
            Assert.True(vm.Export2Excel(file, out result), result);
            Assert.Equal(new[] { "交易账号,代码,名称,当前数量,可用数量,冻结数量", "10010001,600001,白糖现货,50,50,0", "10010001,600002,棉花现货,20,20,0" },
                File.ReadAllLines(file));

            var pre = new[] { new HangPreBuyModel { IsCheck = true, StockCode = "600002", StockName = "棉花,现货", TradeAccount = "10010003", OrderAmount = 4, OrderPrice = 15.20m } };
            Assert.True(ExcelHelper.GetExprotLst(990000, "dgvHangPreEntrust", pre, file, out result), result);
            Assert.Equal(new[] { "代码,名称,交易账号,委托价格,委托数量", "600002,\"棉花,现货\",10010003,15.20,4" }, File.ReadAllLines(file));

            // A file in a directory that does not exist makes the export return false with a
            // message rather than throw.
            Assert.False(ExcelHelper.GetExprotLst(990000, "dgvHangPreEntrust", pre, Path.Combine(dir, "missing", "b.csv"), out result));
            Assert.NotEmpty(result);
        }

        [Fact]
        public void Quote_queued_for_previous_code_is_dropped()
        {
            var ui = new QueueContext();
            var got = new List<(string, bool)>();
            HQForTradeHelper.OnRecivedHq onHq = (s, first) => got.Add((s?.code, first));
            SynchronizationContext old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(ui);
            HQForTradeHelper.Instance.ReciveCurStock += onHq;
            try
            {
                HQForTradeHelper.Instance.Subscribe("600001");
                // The listing's quote is posted to the queue context. The subscription then moves
                // to 600003 before Run drains the queue.
                var worker = new Thread(() => Listing("10010002", "600001", 5, 5.50m, "2")); // its quote waits for the UI thread
                worker.Start();
                worker.Join();
                HQForTradeHelper.Instance.Subscribe("600003");
                ui.Run();
                // The queued 600001 quote is dropped on delivery because the subscription changed.
                // Only the first snapshot of each subscription arrives, and the last price is
                // 600003's.
                Assert.Equal(new[] { ("600001", true), ("600003", true) }, got);
                Assert.Equal(2.45m, HQForTradeHelper.Instance.GetLastPx());
            }
            finally
            {
                HQForTradeHelper.Instance.ReciveCurStock -= onHq;
                HQForTradeHelper.Instance.Subscribe(null);
                SynchronizationContext.SetSynchronizationContext(old);
            }
        }

        /// <summary>
        /// Queues posted callbacks instead of running them, so the test decides when the UI thread
        /// catches up. Send keeps the base behaviour of running inline.
        /// </summary>
        private class QueueContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback, object)> posted = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));

            public void Run()
            {
                // The count is checked on every pass, so callbacks posted during draining run in
                // the same call.
                while (posted.Count > 0)
                {
                    var (d, state) = posted.Dequeue();
                    d(state);
                }
            }
        }

        [Fact]
        public void HangSettings_reads_page_written_setting()
        {
            // A value written to the shared OrdRansact dictionary shows up at once. The finally
            // restores the default for later tests.
            Assert.True(HangSettings.IsShowTimePostion);
            try
            {
                XmlGrobal.OrdRansact["Hang"]["IsShowTimePostion"] = false;
                Assert.False(HangSettings.IsShowTimePostion);
            }
            finally
            {
                XmlGrobal.OrdRansact["Hang"]["IsShowTimePostion"] = true;
            }
        }

        [Fact]
        public void Login_hands_accounts_to_registered_view_models()
        {
            // Typing 700001 narrows the list to one account. Logging in again must replace it with
            // the same global instance holding all four accounts.
            var vm = Choose(new HangSellViewModel(), "20010001", "700001");
            Assert.Single(vm.LstAccount);
            Assert.True(GlobalData.Login(EirtConfig.T2Server));
            Assert.Same(GlobalData.LstTradeAccout, vm.LstAccount);
            // An account's string form is its trade account, so each entry reads like 10010001:1
            // with the market id appended.
            Assert.Equal(new[] { "10010001:1", "10010002:1", "10010003:1", "20010001:2" }, vm.LstAccount.Select(a => a + ":" + a.MarketId));
        }
    }
}
