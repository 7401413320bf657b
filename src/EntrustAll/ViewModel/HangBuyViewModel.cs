/*
 * Buy-side hang-order entry model: it validates amount and price against limits fetched from the
 * trading back end, then submits the order. When the page loads it syncs with the current quote
 * stock and latest price, and subscribes to quote-stock and price events. UnLoadPage removes both
 * handlers. A stock code, account or price change triggers asynchronous T2 queries whose callbacks
 * fill the price limits, price step, minimum amount and MaxAmount. CheckAmount and CheckPrice read
 * those values. When a query fails or returns no rows, neutral defaults are set instead.
 */
using System;
using COM.Model;
using COM.XmlOperate;
using DB.Database;
using EIRT.Controls.BizHelper;
using EIRT.Controls.Converter;
using EIRT.Controls.ViewModel;
using Eirt.Trade.HangCtrl;
using Eirt.Trade.HangT2;
using System.Data;
using HSUCF.Communication;
using Erit.SpotSale.T2;
using COM.T2;
using T2FuncCons = Erit.SpotSale.T2.T2FuncCons;

namespace EntrustAll.ViewModel
{
    class HangBuyViewModel : HangEntrustViewModel
    {
        /// <summary>
        /// Confirmation template joined from the "Buy" page entries. GetMsg fills its placeholders
        /// in this order: code, name, account, price, amount.
        /// </summary>
        string strInfo;
        /// <summary>
        /// Minimum order amount from the goods-info callback. It is reset to 0 when the lookup
        /// fails or returns no rows, so the minimum check then passes any positive amount.
        /// </summary>
        private int minAmount;

        public HangBuyViewModel()
        {
            GlobalData.RegesitorUpdateVm(this);
            LstAccount = COM.Model.GlobalData.LstTradeAccout;
            var list = IniOperate.GetPagePartList(enumBizType.SpotSale, "Buy");
            // With no "Buy" section the template stays empty, and GetMsg then returns an empty
            // string.
            if (list == null)
            {
                strInfo = string.Empty;
                return;
            }

            strInfo = new[]
                {
                    IniOperate.GetContentStr(list, "Way"),
                    IniOperate.GetContentStr(list, "Code"),
                    IniOperate.GetContentStr(list, "Name"),
                    IniOperate.GetContentStr(list, "Account"),
                    IniOperate.GetContentStr(list, "Price"),
                    IniOperate.GetContentStr(list, "Amount"),
                    IniOperate.GetContentStr(list, "ConfirmEntrust")
                }.LinkString();
        }

        /// <summary>
        /// Checks run in this order: the maximum (only when enabled), then non-positive, then the
        /// minimum. Example: Amount 5, MaxAmount 3, check enabled gives AmountGTMax. Amount 0 with
        /// MaxAmount 0 passes the first test because 0 &gt; 0 is false, so it reports AmountLT0.
        /// </summary>
        public override bool CheckAmount(ref string result)
        {
            if (HangSettings.IsCheckMaxAmount && this.Amount > MaxAmount)
            {
                result = string.Format(CNResource.LstTipBase.GetContentStr("AmountGTMax"), MaxAmount);
                return false;
            }

            if (this.Amount <= 0)
            {
                result = CNResource.LstTipBase.GetContentStr("AmountLT0");
                return false;
            }

            if (this.Amount < minAmount)
            {
                result = string.Format(CNResource.LstTipBase.GetContentStr("AmountLTMin"), Amount, minAmount);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A positive price is always required; the limit band and best-sell tests apply only when
        /// IsCheckPrice is set. Example: band 9.00–11.00 and price 11.50 gives UpDownPriceNotRight.
        /// After a failed goods lookup both limits are 0, so any positive price fails the band
        /// test.
        /// </summary>
        public override bool CheckPrice(ref string result)
        {
            if (this.Price <= 0)
            {
                result = CNResource.LstTipBase.GetContentStr("PriceLT0");
                return false;
            }

            if (HangSettings.IsCheckPrice)
            {
                if (this.Price > UpPrice || this.Price < DownPrice)
                {
                    result = string.Format(CNResource.LstTipBase.GetContentStr("UpDownPriceNotRight"), DownPrice, UpPrice);
                    return false;
                }

                // A buy price may not exceed the current best sell price from the five-level
                // quote.
                if (GlobalData.IsTradeGetOnePrice)
                {
                    var one = FivePostionViewModel.GetInstance().GetSellOnePrice();
                    if (this.Price > one)
                    {
                        result = string.Format(CNResource.LstTipBase.GetContentStr("PriceGTSell1"), one);
                        return false;
                    }
                }
            }
            return true;
        }

        public override bool SendEntrust(out string result)
        {
            // Order property is "2" when the name is hidden and "1" otherwise.
            string entrustProp = IsNoName ? "2":"1";
            
            int entrustNo;
            // The returned order number is not used; isOK and result carry the outcome.
            isOK = Eirt.Trade.HangT2.T2Func.SubmitHangEntrust(this.SelectAccount.TradeAccount, this.StockCode, this.Amount, this.Price,
                "1", "1", entrustProp, string.Empty, string.Empty, out result, out entrustNo);
            return isOK;
        }

        #region 业务处理
        /// <summary>
        /// Quote-stock change handler. It is ignored when quote linking is off or the code is
        /// locked, and a null stock clears the code.
        /// </summary>
        protected void MsgHandle(Stock value, EventArgs args)
        {
            if (!HangSettings.IsLinkHq)
            {
                return;
            }

            if (LockCode)
            {
                return;
            }

            //如果是空的
            if (value == null)
            {
                StockCode = string.Empty;
                return;
            }

            StockCode = value.ProdCode;
        }

        public override string GetMsg()
        {
            return string.Format(strInfo, this.StockCode, this.StockName, this.SelectAccount.TradeAccount, this.Price,
                                 this.Amount);
        }

        /// <summary>
        /// Market data is refreshed once, until IsLatest is set. The latest price is read before
        /// subscribing to updates, and MsgHandle is called directly so the page matches the
        /// currently quoted stock before later events arrive.
        /// </summary>
        public override void LoadPage()
        {
            if (!IsLatest)
            {
                OnMarketIdChange(MaketId);
                IsLatest = true;
            }

            latestPrice = HQForTradeHelper.Instance.GetLastPx();
            HQForTradeHelper.Instance.ReciveCurStock += UpdatePirce;

            OnDgIndexChange(DgIndex);
            MsgHandle(Database.QuoteStock, null);

            SubHQ(true);
            FivePostionViewModel.GetInstance().UpdataUI(null, 5);
            if (string.IsNullOrEmpty(StockCode))
            {
                FivePostionViewModel.GetInstance().InitFivePostion(false);
            }

            // In follow mode the price starts at the latest traded price.
            if (IsFollow)
            {
                this.Price = latestPrice;
            }


            // Balance and max-buyable queries need an account, so nothing is fetched without one.
            if (SelectAccount != null)
            {
                GetBalance(StockCode, SelectAccount.TradeAccount);
                GetMaxEntrust(StockCode, SelectAccount.TradeAccount);
            }

            Database.OnQuoteStockChangeEvent += MsgHandle;

            IsNoName = GlobalData.IsHideName;
        }

        /// <summary>
        /// Removes exactly the two handlers that LoadPage adds.
        /// </summary>
        public override void UnLoadPage()
        {
            Database.OnQuoteStockChangeEvent -= MsgHandle;
            HQForTradeHelper.Instance.ReciveCurStock -= UpdatePirce;
        }

        public override void RefreshCurrent()
        {
            SubHQ(false);
            OnDgIndexChange(DgIndex);
            if (SelectAccount != null)
                GetBalance(StockCode, SelectAccount.TradeAccount);

            SetPriceFocus();
        }

        /// <summary>
        /// The max-buyable quantity depends on price, so it is re-queried whenever the price
        /// changes and both a code and an account are set.
        /// </summary>
        protected override void OnPriceChange(decimal value)
        {
            if(!string.IsNullOrEmpty(this.StockCode)&&SelectAccount!=null)
            GetMaxEntrust(StockCode, SelectAccount.TradeAccount);
        }

        protected override void OnSelectAccountChange(TradeAccountModel model)
        {
            if (model != null)
            {
                GetMaxEntrust(this.StockCode,model.TradeAccount);
                GetBalance(this.StockCode, model.TradeAccount);
            }
        }

        /// <summary>
        /// Amount is always cleared on a new code. Price is kept only in follow mode. An empty code
        /// resets the UI and skips all queries.
        /// </summary>
        protected override void OnStockCodeChange(string code)
        {
            this.Amount = 0;
            if (!IsFollow)
            {
                this.Price = 0;
            }
            if (String.IsNullOrEmpty(code))
            {
                ResetUIWhenCodeEmpty();
                return;
            }

            if (SelectAccount != null)
            {
                GetMaxEntrust(code, SelectAccount.TradeAccount);
                GetBalance(code, SelectAccount.TradeAccount);
            }
            GetGoodInfo(code);
            if (Database.QuoteStock == null)
            {
                curStock = MarketHelper.GetStock(code);
            }
            else
            {
                // Reuses the quoted stock object when its code matches, otherwise looks the stock
                // up by code.
                curStock = Database.QuoteStock.ProdCode == code ? Database.QuoteStock : MarketHelper.GetStock(code);
            }
            SubHQ(true);
        }

        /// <summary>
        /// Stores the result table for the command, then takes enable_buy_h from the first row. A
        /// null or empty table, or a missing column, leaves MaxAmount at 0.
        /// </summary>
        private void CallbackMaxEntrust(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            int max = 0;
            T2Helper.ChangeCMDDateTable(T2FuncCons.GetMaxEntrust, dataTable);

            if (dataTable != null && dataTable.Rows.Count > 0 && dataTable.Columns.Contains("enable_buy_h"))
            {
                max = Convert.ToInt32(dataTable.Rows[0]["enable_buy_h"]);
            }
            MaxAmount = max;
        }

        /// <summary>
        /// Queries only when Price &gt; 0 and the account is non-empty. Otherwise MaxAmount keeps
        /// its previous value.
        /// </summary>
        private void GetMaxEntrust(string code, string account)
        {
            //买价
            if (Price > 0)
            {
                if (account != "" && account != null)
                {
                    // A failed send clears the stored table and sets MaxAmount to 0, so an enabled
                    // max check rejects any positive amount.
                    if (!Erit.SpotSale.T2.T2Func.GetMaxEntrust(account, code, Price, CallbackMaxEntrust, "10"))
                    {
                        T2Helper.ChangeCMDDateTable(T2FuncCons.GetMaxEntrust, null);
                        MaxAmount = 0;
                    }

                }
            }
        }

        /// <summary>
        /// When the request cannot be sent, the market id, price step, limits and minimum are reset
        /// to neutral defaults: step 1, limits 0, minimum 0.
        /// </summary>
        private void GetGoodInfo(string code)
        {
            if (!Erit.SpotSale.T2.T2Func.GetGoodsInfo(code, CallbackGoodInfo, "10"))
            {
                MaketId = string.Empty;
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryCanApply, null);
                StepPrice = 1;
                UpPrice = 0;
                DownPrice = decimal.Zero;
                minAmount = 0;
            }
        }

        private void CallbackGoodInfo(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryCanApply, dataTable);
            // No rows gives the same defaults as a failed send. The name falls back to the quoted
            // stock's name when one exists.
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                MaketId = string.Empty;
                StepPrice = 1;
                UpPrice = 0;
                DownPrice = decimal.Zero;
                minAmount = 0;
                StockName = string.Empty;
                if (Database.QuoteStock != null)
                    StockName = Database.QuoteStock.ProdName;
                return;
            }

            var row = dataTable.Rows[0];
            StockName = FormatterHelper.GetColStringValue(dataTable, row, "goods_name");
            StepAmount = FormatterHelper.GetColIntValue(dataTable, row, "exchange_unit", 1, true);
            MaketId = FormatterHelper.GetColStringValue(dataTable, row, "market_id");
            StepPrice = Convert.ToDecimal(row["price_step_t"].ToString());
            // The display format follows the price step, so prices show as many decimals as the
            // step needs.
            FormatPrice = PriceHelper.GetDecimalFormat(StepPrice);
            UpPrice = Convert.ToDecimal(row["uplimited_price_t"].ToString());
            DownPrice = Convert.ToDecimal(row["downlimited_price_t"].ToString());
            minAmount = FormatterHelper.GetColIntValue(dataTable, row, "min_limit_amount_h", 1, true);
        }

        #endregion
    }
}
