/*
 * View model for a hang sell order form. It checks the amount and price, submits the sell entrust
 * and keeps the stock data, the sellable maximum and the balance up to date. LoadPage subscribes
 * to quote and latest-price events, and UnLoadPage must remove those same handlers. A stock code,
 * price or account change starts asynchronous T2 queries. Their callbacks fill MaxAmount, the
 * price limits, the step price and minAmount, which CheckAmount and CheckPrice then read before
 * SendEntrust runs.
 */
using System;
using System.Collections.Generic;
using COM.Model;
using COM.XmlOperate;
using DB.Database;
using EIRT.Controls.BizHelper;
using EIRT.Controls.Converter;
using EIRT.Controls.ViewModel;
using Erit.SpotSale.T2;
using HSUCF.Communication;
using Eirt.Trade.HangT2;
using Eirt.Trade.HangCtrl;
using System.Data;
using T2FuncCons = Erit.SpotSale.T2.T2FuncCons;

namespace EntrustAll.ViewModel
{
    class HangSellViewModel : HangEntrustViewModel
    {
        /// <summary>
        /// Format string that GetMsg fills with code, name, account, price and amount; it stays
        /// empty when the ini has no Sell part list for Hang.
        /// </summary>
        private string strInfo;
        private int maxPickAmount;
        /// <summary>
        /// Minimum order amount from the goods-info query (min_limit_amount_h); reset to 0 when
        /// that query fails or returns no rows, so the minimum check passes any positive amount.
        /// </summary>
        private int minAmount;
        public int MaxPickAmount
        {
            get
            {
                return maxPickAmount;
            }
            set
            {
                if (maxPickAmount != value)
                {
                    maxPickAmount = value;
                    OnPropertyChanged("MaxPickAmount");
                }
            }
        }
        public HangSellViewModel()
        {
            GlobalData.RegesitorUpdateVm(this);
            this.LstAccount = GlobalData.LstTradeAccout;
            //初始化成功信息，后面会根据买入卖出处理
            List<Tuple<string, string>> tuList = IniOperate.GetPagePartList(enumBizType.Hang, "Sell");
            // With no ini section the constructor stops here, leaving strInfo empty, so GetMsg
            // returns an empty string.
            if (tuList==null)
            {
                strInfo = string.Empty;
                return;
            }
            strInfo = PriceHelper.LinkString(IniOperate.GetContentStr(tuList, "Way"), IniOperate.GetContentStr(tuList, "Code"), IniOperate.GetContentStr(tuList, "Name"), IniOperate.GetContentStr(tuList, "Account"), IniOperate.GetContentStr(tuList, "Price"), IniOperate.GetContentStr(tuList, "Amount"), IniOperate.GetContentStr(tuList, "ConfirmEntrust"));
        }

        /// <summary>
        /// 检查委托信息
        /// </summary>
        /// <returns></returns>
        public override bool CheckAmount(ref string result)
        {
            // Checks run in order: non-positive, below minimum, then above the sellable maximum,
            // the last only when HangSettings enables it.
            if (this.Amount <= 0)
            {
                result = IniOperate.GetContentStr(CNResource.LstTipBase, "AmountLT0");
                return false;
            }
            if (this.Amount < this.minAmount)
            {
                // Example: Amount 50 with minAmount 100 fails here, and the tip is formatted with
                // 50 and 100.
                result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "AmountLTMin"), this.Amount, this.minAmount);
                return false;
            }
            if (HangSettings.IsCheckMaxAmount)
            {
                // MaxAmount comes from enable_sell_h in CallbackMaxEntrust and is 0 after a failed
                // query, so with this check on, any amount fails until the query succeeds.
                if (this.Amount > base.MaxAmount)
                {
                    result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "AmountGTMax"), MaxAmount);
                    return false;
                }
            }
            return true;
        }

        public override bool CheckPrice(ref string result)
        {
            //价格是否不合法
            if (this.Price <= 0)
            {
                result = IniOperate.GetContentStr(CNResource.LstTipBase, "PriceLT0");
                return false;
            }
            //价格是否 小于跌停或大于涨停 
            if (HangSettings.IsCheckPrice)
            {
                // Example: with DownPrice 9 and UpPrice 11, a price of 12 or 8.5 fails. After a
                // failed goods-info query both limits are 0, so every positive price fails here.
                if (this.Price > this.UpPrice || Price < this.DownPrice)
                {
                    result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "UpDownPriceNotRight"), DownPrice, UpPrice);
                    return false;
                }
                if (GlobalData.IsTradeGetOnePrice)
                {
                    // A sell price below the best buy price from the five-level depth is refused
                    // when this setting is on.
                    decimal onePrice = FivePostionViewModel.GetInstance().GetBuyOnePrice();
                    if (Price < onePrice)
                    {
                        result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "PriceLTBuy1"), onePrice);
                        return false;
                    }
                }
            }
            return true;
        }

        public override bool SendEntrust(out string result)
        {
            string autoFund = this.IsNoName ? "2" : "1";//0 管理资金，不占委托 1 占委托资金 2 根据具体的资金下单并自动分配资金。实际客户不会使用‘2’
            int entrustNo;
            // isOK and result carry the outcome of the submit; the returned entrust number is not
            // used.
            isOK = Eirt.Trade.HangT2.T2Func.SubmitHangEntrust(SelectAccount.TradeAccount, this.StockCode, this.Amount, this.Price, "2", "1", autoFund, string.Empty, string.Empty, out result,out entrustNo);
            return isOK;
        }
        public override string GetMsg()
        {
            return string.Format(this.strInfo,
                this.StockCode,this.StockName,
                this.SelectAccount.TradeAccount,
                this.Price, this.Amount);
        }

        #region 加载加载页面
        //加载页面时调用
        public override void LoadPage()
        {
            // When the view is not on the latest state, the market-id handler is rerun before the
            // latest price is read.
            if (this.IsLatest == false)
            {
                this.OnMarketIdChange(this.MaketId);
            }
            //获取最新价
            this.latestPrice = HQForTradeHelper.Instance.GetLastPx();
            OnDgIndexChange(this.DgIndex);
            if(HangSettings.IsLinkHq)
            {
                // With quote linking on, the stock currently shown in quotes is pushed into
                // StockCode through the same handler the event uses.
                MsgHandle(Database.QuoteStock, null);
            }
            //清空买卖盘
            if (string.IsNullOrEmpty(this.StockCode))
            {
                // With no stock selected, the depth panel is cleared and reset.
                FivePostionViewModel.GetInstance().UpdataUI(null, 5);
                FivePostionViewModel.GetInstance().InitFivePostion(true);
            }
            //订阅买卖盘数字
            SubHQ(true);
            //跟随
            if (IsFollow)
            {
                this.Price = latestPrice;
            }
            //资金账户
            if (this.SelectAccount != null)
            {
                this.GetBalance(this.StockCode, this.SelectAccount.TradeAccount);
                this.GetMaxEntrust(this.StockCode, this.SelectAccount.TradeAccount);
            }
            //接收行情
            Database.OnQuoteStockChangeEvent += new Action<Stock, EventArgs>(this.MsgHandle);
            //订阅最新价
            HQForTradeHelper.Instance.ReciveCurStock += new HQForTradeHelper.OnRecivedHq(this.UpdatePirce);
            //默认隐藏客户姓名
            IsNoName = GlobalData.IsHideName;
        }

        public override void UnLoadPage()
        {
            //接收行情
            Database.OnQuoteStockChangeEvent -= new Action<Stock, EventArgs>(this.MsgHandle);
            //订阅最新价
            HQForTradeHelper.Instance.ReciveCurStock -= new HQForTradeHelper.OnRecivedHq(this.UpdatePirce);
        }
        public override void RefreshCurrent()
        {
            SubHQ(false);
            this.OnDgIndexChange(this.DgIndex);

            // Balance and maximum are requested again for the current stock and account.
            if (this.SelectAccount != null)
            {
                GetBalance(this.StockCode, this.SelectAccount.TradeAccount);
                GetMaxEntrust(this.StockCode, this.SelectAccount.TradeAccount);
            }
        }
        #endregion

        #region 请求数据返回逻辑
        protected override void OnPriceChange(decimal value)
        {
            // The sellable maximum is queried with this.Price, so every price change requests it
            // again.
            if (!string.IsNullOrEmpty(this.StockCode) && SelectAccount != null)
                this.GetMaxEntrust(this.StockCode, this.SelectAccount.TradeAccount);
        }

        protected override void OnSelectAccountChange(TradeAccountModel model)
        {
            if(model!=null)
            {
                // Both queries use the newly chosen account rather than SelectAccount.
                this.GetMaxEntrust(this.StockCode, model.TradeAccount);
                this.GetBalance(this.StockCode, model.TradeAccount);
            }
        }
        protected override void OnStockCodeChange(string code)
        {
            // A new code clears the amount, and also the price unless follow mode keeps it
            // tracking the latest price.
            this.Amount = 0;
            if(!IsFollow)
            {
                this.Price = 0;
            }
            if (string.IsNullOrEmpty(code))
            {
                ResetUIWhenCodeEmpty();
                return;
            }
            if (this.SelectAccount != null)
            {
                this.GetMaxEntrust(code, this.SelectAccount.TradeAccount);
                this.GetBalance(code, this.SelectAccount.TradeAccount);
            }
            this.GetGoodInfo(code);
            // The quote stock is reused only when its code matches; otherwise the stock is looked
            // up through MarketHelper.
            if (Database.QuoteStock == null)
            {
                this.curStock = MarketHelper.GetStock(code);
            }
            else
            {
                this.curStock = Database.QuoteStock.ProdCode == code ? Database.QuoteStock : MarketHelper.GetStock(code);
            }
            SubHQ(true);

        }
        #endregion

        #region 外部触发和数据回调

        /// <summary>
        /// 行情返回数据
        /// </summary>
        /// <param name="value"></param>
        /// <param name="args"></param>
        protected void MsgHandle(Stock value, EventArgs args)
        {
            // Quote events are ignored when linking is off or the code is locked; a null stock
            // clears the code.
            if(!HangSettings.IsLinkHq)
            {
                return;
            }
            if (LockCode)
            {
                return;
            }
            if (value==null)
            {
                this.StockCode = string.Empty;
                return;
            }
            this.StockCode = value.ProdCode;
        }
        private void GetMaxEntrust(string code, string account)
        {
            if(string.IsNullOrEmpty(account))
            {
                return;
            }
            // The query is asynchronous and answered in CallbackMaxEntrust; if it cannot be sent,
            // the cached table is cleared and MaxAmount drops to 0.
            if (!Erit.SpotSale.T2.T2Func.GetMaxEntrust(account, code, this.Price, this.CallbackMaxEntrust, "10"))
            {
                COM.T2.T2Helper.ChangeCMDDateTable(T2FuncCons.GetMaxEntrust, null);
                this.MaxAmount = 0;
            }
        }

        private void CallbackMaxEntrust(HSUCF.Communication.IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
        {
            int maxEntrust = 0;
            COM.T2.T2Helper.ChangeCMDDateTable(T2FuncCons.GetMaxEntrust, dataTable);
            // No rows or no enable_sell_h column leaves the maximum at 0.
            if (dataTable != null && dataTable.Rows.Count > 0 && dataTable.Columns.Contains("enable_sell_h"))
            {
                maxEntrust = Convert.ToInt32(dataTable.Rows[0]["enable_sell_h"]);
            }
            this.MaxAmount = maxEntrust;
        }

        private void GetGoodInfo(string code)
        {
            // If the goods-info request cannot be sent, market id, step price (1), limits and
            // minimum fall back to defaults.
            if (!Erit.SpotSale.T2.T2Func.GetGoodsInfo(code, this.CallbackGoodInfo, "10"))
            {
                this.MaketId = string.Empty;
                COM.T2.T2Helper.ChangeCMDDateTable(T2FuncCons.QueryCanApply, null);
                this.StepPrice = 1M;
                this.UpPrice = 0;
                this.DownPrice = 0;
                this.minAmount = 0;
            }
        }

        private void CallbackGoodInfo(HSUCF.Communication.IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
        {
            // The raw table is stored first, even when it is null or empty.
            COM.T2.T2Helper.ChangeCMDDateTable(T2FuncCons.QueryCanApply, dataTable);
            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                this.MaketId = string.Empty;
                this.StepPrice = 1M;
                this.UpPrice = 0;
                this.DownPrice = 0;
                this.minAmount = 0;
                this.StockName = string.Empty;
                // With no goods row, the name falls back to the current quote stock's name, or to
                // empty.
                this.StockName = Database.QuoteStock == null ? string.Empty : Database.QuoteStock.ProdName;  
                return;
            }
            DataRow row = dataTable.Rows[0];
            this.StockName = FormatterHelper.GetColStringValue(dataTable, row, "goods_name");
            // Step amount and minimum come from the row, with 1 passed as the default.
            this.StepAmount = FormatterHelper.GetColIntValue(dataTable, row, "exchange_unit", 1, isGZ: true);
            this.MaketId = FormatterHelper.GetColStringValue(dataTable, row, "market_id");
            this.StepPrice = Convert.ToDecimal(row["price_step_t"].ToString());
            // The display format for prices is derived from the step price.
            this.FormatPrice = PriceHelper.GetDecimalFormat(this.StepPrice);
            this.UpPrice = Convert.ToDecimal(row["uplimited_price_t"].ToString());
            this.DownPrice = Convert.ToDecimal(row["downlimited_price_t"].ToString());
            this.minAmount = FormatterHelper.GetColIntValue(dataTable, row, "min_limit_amount_h", 1, isGZ: true);     
        }

        #endregion
     
    }
}
