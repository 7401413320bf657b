/*
 * Shared setup and helpers for the tests. The constructor clears the quote stock and logs in
 * before each test. The helpers place, query and count orders and holdings through the T2Func
 * calls, and fail the test with the back-end's message when a call does not succeed. Parallel runs
 * are switched off for the assembly because these tests share static state.
 */
using System.Data;
using System.Linq;
using COM.Model;
using COM.TradeCore;
using DB.Database;
using EIRT.Controls.ViewModel;
using Xunit;
using HangT2 = Eirt.Trade.HangT2.T2Func;
using SpotT2 = Erit.SpotSale.T2.T2Func;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EntrustAll.Tests
{
    /// <summary>Each test starts from a freshly seeded back-end.</summary>
    public abstract class TestBase
    {
        protected TestBase()
        {
            Database.QuoteStock = null;
            Assert.True(GlobalData.Login(EirtConfig.T2Server));
        }

        /// <summary>Account picked in the combo, then the code typed.</summary>
        internal static T Choose<T>(T vm, string account, string code) where T : HangEntrustViewModel
        {
            // The account is picked first because typing a code may narrow LstAccount to that
            // code's market.
            vm.SelectAccount = vm.LstAccount.Find(a => a.TradeAccount == account);
            vm.StockCode = code;
            return vm;
        }

        /// <summary>The submit button's check: null when the input passes, else the reason.</summary>
        internal static string Refusal(HangEntrustViewModel vm)
        {
            string msg = null;
            // msg stays null when CheckXHTYInput passes; otherwise it holds the refusal text.
            return CheckInputCore.CheckXHTYInput(vm, vm, ref msg) ? null : msg;
        }

        internal static int Listing(string account, string code, int amount, decimal price, string bs)
        {
            string result;
            int no;
            // bs is "1" for a buy and "2" for a sell. The out number is the new order's
            // entrust_no.
            Assert.True(HangT2.SubmitHangEntrust(account, code, amount, price, bs, "1", "1", "", "", out result, out no), result);
            return no;
        }

        internal static DataRow[] HangList(string code, string bs, decimal price = 0)
        {
            DataTable table = null;
            // A price of 0 lists every price. The callback must have run before the call returns,
            // as the table is read straight after.
            Assert.True(HangT2.QueryHangList(code, price, bs, 0, 0, 0, (m, t) => table = t));
            return table.Select();
        }

        internal static int Held(string account, string code)
        {
            DataTable table = null;
            Assert.True(SpotT2.QueryGrid(Erit.SpotSale.T2.T2FuncCons.QueryHold, account, (m, t) => table = t));
            // Adds up current_amount over the account's rows for that code.
            return table.Select().Where(r => (string)r["goods_code"] == code).Sum(r => (int)r["current_amount"]);
        }
    }
}
