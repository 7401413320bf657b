/*
 * Abstract base for the hang and delist order pages. It holds the order inputs and calls abstract
 * hooks when the code, price or account changes, so derived pages decide what each change loads; a
 * change of market refilters the account list here. Quotes subscribed through HQForTradeHelper
 * come back through UpdatePirce, which moves a following price, refreshes the shared five-level
 * view and grows the tick list. Four bottom grids chosen by DgIndex share three QueryDgViewModel
 * instances and also drive export. SubmitTrade validates the page and hands it to
 * SingleTradeCore.SendSingleEntrust, and the order region supplies the ISendEntrust side of that
 * exchange.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Runtime.CompilerServices;
using COM.Interface;
using COM.Interface.TradeSP;
using COM.Model;
using COM.TradeCore;
using COM.XmlOperate;
using DB.Database;
using EIRT.Controls.BizHelper;
using Eirt.Trade.HangCtrl;
using Erit.SpotSale.T2;
using HSUCF.Communication;
using HSUCF.WPF.Core;
using Hundsun.Framework.H5Common;

namespace EIRT.Controls.ViewModel
{
    /// <summary>
    /// 挂牌/摘牌下单页面的基类：输入、行情、下方四个表格、导出
    /// </summary>
    public abstract class HangEntrustViewModel : ViewModelBase, ISendEntrust, IExport2File, IExport2FileWithName
    {
        /// <summary>
        /// 下方表格（DgIndex 0 持仓、1 委托、2 资金、3 成交）的功能号、表格名、名称键
        /// </summary>
        private static readonly int[] dgFuncNos = { T2FuncCons.QueryHold, T2FuncCons.QueryTodayOrder, T2FuncCons.QueryAsset, T2FuncCons.QueryTodayDeal };
        /// <summary>
        /// dgFuncNos, dgNames and dgKeys are parallel arrays indexed by DgIndex. An entry added or
        /// moved in one must be matched in the other two, and the DgIndex setter bounds the index
        /// by dgFuncNos.Length.
        /// </summary>
        private static readonly string[] dgNames = { "dgvHangHold", "dgvHangOrder", "dgvSpotSaleQuery", "dgvHangDeal" };
        private static readonly string[] dgKeys = { "Hold", "Order", "Asset", "Deal" };

        /// <summary>
        /// Only read in this class, by GetResultStr, to pick the success or failure title.
        /// </summary>
        protected bool isOK;
        /// <summary>
        /// Last trade price, or the previous close before any trade. It is kept for derived pages
        /// and is zeroed together with curStock by ResetUIWhenCodeEmpty.
        /// </summary>
        protected decimal latestPrice;
        protected Stock curStock;

        private List<TradeAccountModel> lstAccount;
        private TradeAccountModel selectAccount;
        private string stockCode;
        private string stockName;
        private int amount;
        private int maxAmount;
        private decimal price;
        private decimal upPrice;
        private decimal downPrice;
        private decimal stepPrice = 0.01m;
        /// <summary>
        /// 1 is also the fallback SetAmountPart uses when StepAmount is not positive.
        /// </summary>
        private int stepAmount = 1;
        private string formatPrice = "0.00";
        private string maketId;
        private bool isLatest;
        private bool lockCode;
        /// <summary>
        /// Starts true, so the price follows the latest quote until a price is clicked.
        /// </summary>
        private bool isFollow = true;
        private bool isNoName;
        private int dgIndex;
        private decimal balance;
        private ObservableCollection<TimeDealModel> lstTime;
        /// <summary>
        /// Price and amount of the last tick added, used to skip pushes that repeat it. Both are
        /// reset whenever the tick list is rebuilt.
        /// </summary>
        private decimal tickPrice;
        private long tickAmount;
        private UserCommand amountCmd;
        private UserCommand submitCmd;

        public HangEntrustViewModel()
        {
            this.EntrustDg = new QueryDgViewModel();
            this.VmOrder = new QueryDgViewModel();
            this.VmDeal = new QueryDgViewModel();
        }

        /// <summary>
        /// 请求把焦点放到价格框
        /// </summary>
        public event Action PriceFocus;

        #region 属性
        public List<TradeAccountModel> LstAccount
        {
            get { return this.lstAccount; }
            set { this.Set(ref this.lstAccount, value); }
        }

        public TradeAccountModel SelectAccount
        {
            get { return this.selectAccount; }
            set
            {
                // Code, price, account and market changes all pass through Set first, so the
                // derived hooks never run for an unchanged value.
                if (this.Set(ref this.selectAccount, value))
                {
                    this.OnSelectAccountChange(value);
                }
            }
        }

        public string StockCode
        {
            get { return this.stockCode; }
            set
            {
                if (this.Set(ref this.stockCode, value))
                {
                    this.OnStockCodeChange(value);
                }
            }
        }

        public string StockName
        {
            get { return this.stockName; }
            set { this.Set(ref this.stockName, value); }
        }

        /// <summary>
        /// 委托数量（手）
        /// </summary>
        public int Amount
        {
            get { return this.amount; }
            set { this.Set(ref this.amount, value); }
        }

        /// <summary>
        /// 最大可委托数量（手）
        /// </summary>
        public int MaxAmount
        {
            get { return this.maxAmount; }
            set { this.Set(ref this.maxAmount, value); }
        }

        public decimal Price
        {
            get { return this.price; }
            set
            {
                // Every real price change reaches OnPriceChange, including changes made by
                // following the latest quote and by clearing.
                if (this.Set(ref this.price, value))
                {
                    this.OnPriceChange(value);
                }
            }
        }

        public decimal UpPrice
        {
            get { return this.upPrice; }
            set { this.Set(ref this.upPrice, value); }
        }

        public decimal DownPrice
        {
            get { return this.downPrice; }
            set { this.Set(ref this.downPrice, value); }
        }

        public decimal StepPrice
        {
            get { return this.stepPrice; }
            set { this.Set(ref this.stepPrice, value); }
        }

        /// <summary>
        /// 数量步长（手）
        /// </summary>
        public int StepAmount
        {
            get { return this.stepAmount; }
            set { this.Set(ref this.stepAmount, value); }
        }

        /// <summary>
        /// 价格显示格式
        /// </summary>
        public string FormatPrice
        {
            get { return this.formatPrice; }
            set { this.Set(ref this.formatPrice, value); }
        }

        /// <summary>
        /// 证券的市场，账号列表随之过滤
        /// </summary>
        public string MaketId
        {
            get { return this.maketId; }
            set
            {
                if (this.Set(ref this.maketId, value))
                {
                    this.OnMarketIdChange(value);
                }
            }
        }

        public bool IsLatest
        {
            get { return this.isLatest; }
            set { this.Set(ref this.isLatest, value); }
        }

        /// <summary>
        /// 锁定代码，不随行情界面切换
        /// </summary>
        public bool LockCode
        {
            get { return this.lockCode; }
            set { this.Set(ref this.lockCode, value); }
        }

        /// <summary>
        /// 价格跟随最新价
        /// </summary>
        public bool IsFollow
        {
            get { return this.isFollow; }
            set { this.Set(ref this.isFollow, value); }
        }

        /// <summary>
        /// 匿名委托
        /// </summary>
        public bool IsNoName
        {
            get { return this.isNoName; }
            set { this.Set(ref this.isNoName, value); }
        }

        /// <summary>
        /// 下方显示的表格：0 持仓、1 委托、2 资金、3 成交（列表无选中时的 -1 不取）
        /// </summary>
        public int DgIndex
        {
            get { return this.dgIndex; }
            set
            {
                // Out-of-range values such as -1 are dropped without notification. Choosing the
                // index already shown does not query again.
                if (value >= 0 && value < dgFuncNos.Length && this.Set(ref this.dgIndex, value))
                {
                    this.OnDgIndexChange(value);
                }
            }
        }

        /// <summary>
        /// 可用资金
        /// </summary>
        public decimal Balance
        {
            get { return this.balance; }
            set { this.Set(ref this.balance, value); }
        }

        /// <summary>
        /// 分笔成交
        /// </summary>
        public ObservableCollection<TimeDealModel> LstTime
        {
            get { return this.lstTime; }
            set { this.Set(ref this.lstTime, value); }
        }

        /// <summary>
        /// 持仓、资金表格
        /// </summary>
        public QueryDgViewModel EntrustDg { get; private set; }

        public QueryDgViewModel VmDeal { get; private set; }

        public QueryDgViewModel VmOrder { get; private set; }

        /// <summary>
        /// 数量按钮：参数 "1".."4" 取最大可委托量的 1/n（按步长取整）
        /// </summary>
        public UserCommand AmountCmd
        {
            // Created on first use and reused after that, so bindings always get the same command.
            get { return this.amountCmd ?? (this.amountCmd = new UserCommand(this.SetAmountPart)); }
        }

        public UserCommand SubmitCmd
        {
            get { return this.submitCmd ?? (this.submitCmd = new UserCommand(this.SubmitTrade)); }
        }
        #endregion

        #region 页面
        public abstract void LoadPage();

        public abstract void UnLoadPage();

        public abstract void RefreshCurrent();

        public virtual void Refresh()
        {
            this.RefreshCurrent();
        }

        public void refreshTrans()
        {
            // Same as Refresh but not virtual, so it always reaches RefreshCurrent.
            this.RefreshCurrent();
        }

        public virtual bool CanGetMore()
        {
            // Pages built on this base load no further rows unless they override this.
            return false;
        }

        public void SetPriceFocus()
        {
            this.PriceFocus?.Invoke();
        }

        /// <summary>
        /// 键盘精灵选中代码
        /// </summary>
        public void Update(string code)
        {
            this.StockCode = code;
        }

        /// <summary>
        /// 点击五档或分笔：价格填入价格（不再跟随），数量填入数量
        /// </summary>
        public void DealClick(EntrustParaType type, decimal value)
        {
            if (type == EntrustParaType.Price)
            {
                // Following is switched off before the price is set; otherwise the next quote in
                // UpdatePirce would overwrite the clicked price.
                this.IsFollow = false;
                this.Price = value;
            }
            else
            {
                // The cast truncates, so 12.7 becomes 12.
                this.Amount = (int)value;
            }
        }

        /// <summary>
        /// 双击持仓行：代码带入
        /// </summary>
        public void DgDoubleClick(object row)
        {
            DataRowView view = row as DataRowView;
            // Only rows whose table has a goods_code column are used. Setting StockCode then runs
            // OnStockCodeChange, just as typed input does.
            if (view != null && view.Row.Table.Columns.Contains("goods_code"))
            {
                this.StockCode = Convert.ToString(view["goods_code"]);
            }
        }

        private void SetAmountPart(object obj)
        {
            int part = Convert.ToInt32(obj);
            // A step of zero or less is treated as 1, so the division below never divides by zero.
            int step = this.StepAmount > 0 ? this.StepAmount : 1;
            // Integer division rounds down twice. Example: MaxAmount 37, part 2 and step 5 give 37
            // / 2 = 18, 18 / 5 = 3 and 3 * 5 = 15 lots.
            this.Amount = this.MaxAmount / part / step * step;
        }
        #endregion

        #region 变化处理
        protected abstract void OnStockCodeChange(string code);

        protected abstract void OnPriceChange(decimal value);

        protected abstract void OnSelectAccountChange(TradeAccountModel model);

        /// <summary>
        /// 账号只列该市场的（市场为空列全部），当前账号不在其中时选第一个
        /// </summary>
        protected void OnMarketIdChange(string marketId)
        {
            List<TradeAccountModel> lst = string.IsNullOrEmpty(marketId) ? GlobalData.LstTradeAccout : GlobalData.GetMarketTradeAccount(marketId);
            this.LstAccount = lst;
            // Accounts are matched by TradeAccount text. Example: with account X selected and X in
            // the new market's list, X stays selected; otherwise the first account is chosen, and
            // an empty list leaves no selection.
            TradeAccountModel keep = this.SelectAccount == null ? null : lst.Find(a => a.TradeAccount == this.SelectAccount.TradeAccount);
            this.SelectAccount = keep ?? (lst.Count > 0 ? lst[0] : null);
        }

        /// <summary>
        /// 查询显示的表格（当前账号；未选账号查全部）
        /// </summary>
        protected void OnDgIndexChange(int index)
        {
            // An empty account is the all-accounts case of QueryGrid.
            string account = this.SelectAccount == null ? string.Empty : this.SelectAccount.TradeAccount;
            this.GetDg(index).Query(dgFuncNos[index], account);
        }

        /// <summary>
        /// 第 index 个表格的数据（持仓与资金共用 EntrustDg）
        /// </summary>
        private QueryDgViewModel GetDg(int index)
        {
            // Indexes 0 and 2 share EntrustDg, so switching between holdings and assets reruns the
            // query and replaces that grid's data.
            return index == 1 ? this.VmOrder : index == 3 ? this.VmDeal : this.EntrustDg;
        }

        /// <summary>
        /// 代码清空：清空证券信息与行情
        /// </summary>
        protected void ResetUIWhenCodeEmpty()
        {
            this.curStock = null;
            this.latestPrice = 0;
            this.StockName = string.Empty;
            this.Amount = 0;
            this.MaxAmount = 0;
            this.Price = 0;
            this.UpPrice = 0;
            this.DownPrice = 0;
            // Clearing the market also resets the account list to all accounts through
            // OnMarketIdChange.
            this.MaketId = string.Empty;
            // Runs last, with StockCode as it stands now, to drop the quote subscription.
            this.SubHQ(true);
        }
        #endregion

        #region 行情
        /// <summary>
        /// 订阅当前代码的行情（代码为空则取消）；isFirst = false 为刷新
        /// </summary>
        protected void SubHQ(bool isFirst)
        {
            HQForTradeHelper.Instance.Subscribe(this.StockCode, isFirst);
        }

        /// <summary>
        /// 收到行情：最新价、跟随价格、五档与分笔
        /// </summary>
        protected void UpdatePirce(SpotData stock, bool isFirst)
        {
            // Before any trade last is 0 and the previous close is used, the same rule the delist
            // page follows.
            this.latestPrice = stock == null ? 0 : (stock.last == 0 ? stock.preClose : stock.last);
            if (this.IsFollow)
            {
                // Assigning Price here runs OnPriceChange whenever the quote moves.
                this.Price = this.latestPrice;
            }

            this.UpdataTimeAndFive(stock, isFirst);
        }

        /// <summary>
        /// 刷新五档；最新成交价或成交量变化时记一笔分笔（isFirst 时重建分笔）
        /// </summary>
        protected void UpdataTimeAndFive(SpotData stock, bool isFirst)
        {
            FivePostionViewModel.GetInstance().UpdataUI(stock, 5);
            // A first update or a missing list starts a new tick list. The last-tick memory is
            // cleared so that the first trade after it is recorded.
            if (isFirst || this.LstTime == null)
            {
                this.LstTime = new ObservableCollection<TimeDealModel>();
                this.tickPrice = 0;
                this.tickAmount = 0;
            }

            // No trade volume, or the same last price and amount as the tick already recorded,
            // adds nothing; two pushes of one trade are therefore kept once.
            if (stock == null || stock.lastAmount <= 0 || (stock.last == this.tickPrice && stock.lastAmount == this.tickAmount))
            {
                return;
            }

            this.tickPrice = stock.last;
            this.tickAmount = stock.lastAmount;
            // The last six digits of the stamp are read as HHmmss. For example, 93015 pads to
            // 093015, becomes 0930:15 after the insert at 4, then 09:30:15. Inserting at 4 first
            // keeps position 2 from shifting.
            string time = (stock.dataTimeStamp % 1000000).ToString("000000").Insert(4, ":").Insert(2, ":");
            this.LstTime.Add(new TimeDealModel { Time = time, Price = stock.last, Amount = stock.lastAmount });
        }

        /// <summary>
        /// 查询账号的可用资金
        /// </summary>
        protected void GetBalance(string code, string account)
        {
            if (!T2Func.QueryBalance(account, this.CallbackBalance))
            {
                // When the request cannot be sent, the balance shows 0 at once; otherwise the
                // callback sets it.
                this.Balance = 0;
            }
        }

        private void CallbackBalance(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // A missing or empty table gives 0; otherwise enable_balance of the first row is used.
            this.Balance = dataTable == null || dataTable.Rows.Count < 1 ? 0 : dataTable.GetColDecimalValue(dataTable.Rows[0], "enable_balance");
        }
        #endregion

        #region 下单
        public abstract bool CheckAmount(ref string result);

        public abstract bool CheckPrice(ref string result);

        /// <summary>
        /// 提交按钮：检查输入，通过后走单笔委托流程
        /// </summary>
        protected virtual void SubmitTrade(object obj)
        {
            string msg = string.Empty;
            // On failure the message is shown and nothing is sent.
            if (!CheckInputCore.CheckXHTYInput(this, this, ref msg))
            {
                MsgHelper.ShowMsg(msg);
                return;
            }

            SingleTradeCore.SendSingleEntrust(this);
        }

        public bool IsShowMsg()
        {
            // Read live from the Hang settings on each call, so a settings change applies to the
            // next order.
            return HangSettings.SumbitEntrustInfo;
        }

        public abstract string GetMsg();

        public abstract bool SendEntrust(out string result);

        public virtual void SetBusy(bool isBusy)
        {
            LoadingHelper.IsBusy = isBusy;
        }

        public bool IsShowResult()
        {
            return HangSettings.DisplayResult;
        }

        /// <summary>
        /// 结果标题（成功/失败）；后台的结果文字由 SingleTradeCore 接在后面
        /// </summary>
        public string GetResultStr()
        {
            // The title text comes from the Hang display settings under PreBuy, keyed EntrustOK or
            // EntrustFail by isOK.
            return IniOperate.GetDisplaySetting("PreBuy", this.isOK ? "EntrustOK" : "EntrustFail", enumBizType.Hang);
        }

        public bool IsClearData()
        {
            // Always true; ClearData decides what is cleared.
            return true;
        }

        /// <summary>
        /// 清除数量，不跟随时清除价格
        /// </summary>
        public void ClearData()
        {
            this.Amount = 0;
            // While following, the price is kept, because the next quote would set it again
            // anyway.
            if (!this.IsFollow)
            {
                this.Price = 0;
            }
        }

        public bool IsRefresh()
        {
            return HangSettings.IsRefresh;
        }
        #endregion

        #region 导出
        /// <summary>
        /// 显示的表格有数据
        /// </summary>
        public virtual bool CanExport()
        {
            DataTable table = this.GetDg(this.DgIndex).Data;
            // Checks whichever grid DgIndex shows, so export is offered only when that grid has
            // rows.
            return table != null && table.Rows.Count > 0;
        }

        public virtual string GetUseFor()
        {
            // dgKeys gives the text key for the name of the grid shown.
            return CNResource.LstEntrustBase.GetContentStr(dgKeys[this.DgIndex]);
        }

        public virtual bool Export2Excel(string file, out string result)
        {
            DataTable table = this.GetDg(this.DgIndex).Data;
            // Exports the table's DefaultView, so any row filter or sort on it carries into the
            // export.
            return ExcelHelper.GetExprotLst(dgFuncNos[this.DgIndex], dgNames[this.DgIndex], table.DefaultView, file, out result);
        }
        #endregion

        /// <summary>
        /// CallerMemberName fills name with the calling property, so setters need not pass it.
        /// </summary>
        private bool Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            // EqualityComparer.Default handles null and value types. A repeated value raises no
            // notification, and Set returns false so callers skip their hooks.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            this.OnPropertyChanged(name);
            return true;
        }
    }
}
