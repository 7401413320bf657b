/*
 * Takes the listing, pick and delist view models through the submit check and the back-end. It
 * asserts the exact refusal texts, the maximum amounts, and the orders, holdings and five-level
 * quotes that result. Every test starts from the state TestBase logs in to, so figures such as the
 * 50 of 600001 held by 10010001 are the same in each.
 */
using DB.Database;
using EIRT.Controls.BizHelper;
using EIRT.Controls.ViewModel;
using EntrustAll.ViewModel;
using Xunit;

namespace EntrustAll.Tests
{
    public class JobTests : TestBase
    {
        [Fact]
        public void List_buy()
        {
            var vm = new HangBuyViewModel();
            // With no code typed, the check stops at the code prompt.
            Assert.Equal("请输入证券代码", Refusal(vm));
            Choose(vm, "10010001", "600002");
            vm.Price = 15.20m;
            vm.Amount = 1;
            // 600002's minimum order amount is 2, so 1 is refused.
            Assert.Equal("委托数量1小于最小委托数量2。", Refusal(vm));

            vm.StockCode = "600001";
            Assert.Equal(("白糖现货", 6.16m, 5.04m, "1"), (vm.StockName, vm.UpPrice, vm.DownPrice, vm.MaketId));
            vm.Price = 5.60m;
            // MaxAmount is worked out for the current price: 178 at 5.60 for this account.
            Assert.Equal(178, vm.MaxAmount);
            vm.Amount = 0;
            Assert.Equal("委托数量必须大于0。", Refusal(vm));
            vm.Amount = 179;
            Assert.Equal("委托数量不能大于最大可委托数量178。", Refusal(vm));
            foreach (decimal bad in new[] { 6.17m, 5.03m })
            {
                vm.Price = bad;
                Assert.Equal("委托价格必须在跌停价5.04与涨停价6.16之间。", Refusal(vm));
            }

            // A zero price gets its own message, not the range one.
            vm.Price = 0;
            Assert.Equal("委托价格必须大于0。", Refusal(vm));

            vm.Price = 5.60m;
            vm.Amount = 10;
            Assert.Null(Refusal(vm));
            string r;
            Assert.True(vm.SendEntrust(out r), r);
            var row = Assert.Single(HangList("600001", "1"));
            // Price is stored times 100 and amount times 1000: 5.60 becomes 560 and 10 becomes
            // 10000.
            Assert.Equal(("10010001", 560, 10000), (row["trade_account"], row["entrust_price"], row["entrust_amount"]));
        }

        [Fact]
        public void List_sell_freezes_holding()
        {
            var vm = Choose(new HangSellViewModel(), "10010001", "600001");
            vm.Price = 5.80m;
            // For a sell the maximum equals the 50 held.
            Assert.Equal(50, vm.MaxAmount);
            vm.Amount = 51;
            Assert.Equal("委托数量不能大于最大可委托数量50。", Refusal(vm));
            vm.Price = 6.20m;
            Assert.Equal("委托价格必须在跌停价5.04与涨停价6.16之间。", Refusal(vm));

            vm.Price = 5.80m;
            vm.Amount = 20;
            Assert.Null(Refusal(vm));
            string r;
            Assert.True(vm.SendEntrust(out r), r);
            var row = Assert.Single(HangList("600001", "2"));
            Assert.Equal(("10010001", 580, 20000), (row["trade_account"], row["entrust_price"], row["entrust_amount"]));
            // After RefreshCurrent the 20 frozen by the listing leave 30 available.
            vm.RefreshCurrent();
            Assert.Equal(30, vm.MaxAmount);
        }

        [Fact]
        public void Pick_buy_takes_other_accounts_listing()
        {
            Listing("10010002", "600001", 10, 5.50m, "2");
            var vm = Choose(new PickViewModel { EntrustBS = "1" }, "10010001", "600001");
            vm.Price = 5.50m;
            Assert.Equal(181, vm.MaxAmount);
            vm.Amount = 182;
            Assert.Equal("委托数量不能大于最大可委托数量181。", Refusal(vm));
            vm.Price = 6.20m;
            Assert.Equal("委托价格必须在跌停价5.04与涨停价6.16之间。", Refusal(vm));

            vm.Price = 5.50m;
            vm.Amount = 10;
            Assert.Null(Refusal(vm));
            string r;
            Assert.True(vm.SendEntrust(out r), r);
            // The pick takes the whole listing: the buyer goes from 50 to 60, the seller's current
            // amount ends at 20, and no listing is left.
            Assert.Equal((60, 20), (Held("10010001", "600001"), Held("10010002", "600001")));
            Assert.Empty(HangList("600001", "2"));
            vm.SelectAccount = vm.LstAccount.Find(a => a.TradeAccount == "10010003");
            Assert.Equal("10010003", vm.SelectAccount.TradeAccount);
        }

        [Fact]
        public void Amount_buttons_take_parts_in_steps()
        {
            var vm = Choose(new HangSellViewModel(), "10010001", "600001");
            Assert.Equal(50, vm.MaxAmount);
            // Each part divides MaxAmount and rounds down: 50/2 = 25, 50/3 = 16, 50/4 = 12.
            foreach (var (part, amount) in new[] { ("2", 25), ("3", 16), ("4", 12) })
            {
                vm.AmountCmd.Execute(part);
                Assert.Equal(amount, vm.Amount);
            }

            // With a step of 5 the share is also rounded down to the step, so 16 becomes 15.
            vm.StepAmount = 5;
            vm.AmountCmd.Execute("3");
            Assert.Equal(15, vm.Amount);
        }

        [Fact]
        public void Code_market_restricts_accounts()
        {
            var vm = Choose(new HangBuyViewModel(), "10010003", "600001");
            Assert.Equal(3, vm.LstAccount.Count);
            Assert.Equal("10010003", vm.SelectAccount.TradeAccount);
            // 700001 is offered only to 20010001, and the selection moves to it because 10010003
            // is no longer in the list.
            vm.StockCode = "700001";
            Assert.Equal("20010001", Assert.Single(vm.LstAccount).TradeAccount);
            Assert.Equal("20010001", vm.SelectAccount.TradeAccount);
        }

        [Fact]
        public void Delist_follows_quote_stock_with_five_levels()
        {
            Listing("10010002", "600001", 5, 5.50m, "2");
            Listing("10010001", "600001", 2, 5.50m, "2");
            Listing("10010002", "600001", 3, 5.55m, "2");
            Listing("10010003", "600001", 2, 5.40m, "1");
            Stock stock = MarketHelper.GetStock("600001");
            // The delist view model and the shared five-level instance follow Database.QuoteStock,
            // not a code typed on the page.
            Database.QuoteStock = stock;
            var vm = new DelistEntrustViewModel(true);
            var five = FivePostionViewModel.GetInstance();
            Assert.Same(stock, vm.CurStock);
            Assert.Equal((5.60m, 6.16m, 5.04m), (vm.LatestPrice, vm.UpPrice, vm.DownPrice));
            // LstSell keeps the best offer at index 4: 5.50 with 5 + 2 = 7, then 5.55 with 3, and
            // empty levels have price 0. LstBuy keeps the best bid at index 0.
            Assert.Equal((5.50m, 7L, 5.55m, 3L, 0m), (five.LstSell[4].Price, five.LstSell[4].EntrustAmount, five.LstSell[3].Price, five.LstSell[3].EntrustAmount, five.LstSell[2].Price));
            Assert.Equal((5.40m, 2L, 0m), (five.LstBuy[0].Price, five.LstBuy[0].EntrustAmount, five.LstBuy[1].Price));
            Assert.Single(vm.VmOrder.Data.DefaultView);

            // A lower offer updates the levels without any call from the test, moving 5.50 to
            // index 3.
            Listing("10010001", "600001", 4, 5.45m, "2");
            Assert.Equal((5.45m, 4L, 5.50m), (five.LstSell[4].Price, five.LstSell[4].EntrustAmount, five.LstSell[3].Price));
            five.UpdataUI(null, 5); // another tab showed its own goods in the shared levels
            // ShowQuote must write this page's goods back into the shared levels.
            vm.ShowQuote();
            Assert.Equal((5.45m, 4L), (five.LstSell[4].Price, five.LstSell[4].EntrustAmount));

            // After the switch, a 600001 listing must leave this page alone: it shows 600003 with
            // empty levels. Clearing QuoteStock leaves no current stock.
            Database.QuoteStock = MarketHelper.GetStock("600003");
            Listing("10010001", "600001", 1, 5.44m, "2");
            Assert.Equal("600003", vm.CurStock.ProdCode);
            Assert.Equal((2.45m, 0m, 0m), (vm.LatestPrice, five.LstSell[4].Price, five.LstBuy[0].Price));
            Database.QuoteStock = null;
            Assert.Null(vm.CurStock);
        }
    }
}
