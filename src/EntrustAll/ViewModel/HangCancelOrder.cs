/*
 * Backs a grid of orders that can be cancelled. It loads them for the current product code one
 * page at a time through T2Func, turns each result table into CancelModel rows, and cancels orders
 * in four ways: a double-clicked row, the checked rows, rows of one entrust way, or every row.
 * Query and RefreshCurrent start again at index 0 and replace LstApply, while GetMore moves index
 * on by one page and appends rows. Batch cancels run on a background task over a copy of LstApply
 * and call CancelOneOrder for each order. CancelOneOrder and the batch loops share the fields
 * isAllSuccess and str, and a failure blocks the task until the UI thread asks whether to go on.
 */
using COM.Interface;
using COM.Interface.TradeSP;
using COM.Model;
using COM.T2;
using COM.TradeCore;
using COM.XmlOperate;
using EIRT.Controls.BizHelper;
using Erit.SpotSale.T2;
using Eirt.SpotSale.ViewModelBase;
using Eirt.Trade.HangCtrl;
using EntrustAll.Model;
using HSUCF.Communication;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace EntrustAll.ViewModel
{
    public class HangCancelOrder : DataGridViewModelBase, IDoubleClick, ISendEntrust, IExport2FileWithName, IExport2File
    {
        private string prodCode;
        /// <summary>
        /// 产品代码
        /// </summary>
        public string ProdCode
        {
            get
            {
                return prodCode;
            }

            // The setter raises PropertyChanged on every assignment, even when the value is
            // unchanged, so a binding refresh happens each time the code is set.
            set
            {
                if (ProdCode != value)
                {
                    prodCode = value;
                }

                OnPropertyChanged("ProdCode");
            }
        }


        /// <summary>
        /// 导出撤单数据
        /// </summary>
        /// <param name="file">导出文件全路径</param>
        public bool Export2Excel(string file, out string result)
        {
            // Hands the current rows to ExcelHelper with the cancel-query function key and the
            // grid name "dgvHangCancelOrder", which are the same keys DealDt uses for its column
            // map; any message comes back through result.
            return ExcelHelper.GetExprotLst(T2FuncCons.QueryCancelOrder, "dgvHangCancelOrder", LstApply, file, out result);
        }

        public string GetUseFor()
        {
            return "撤单";
        }

        public override bool CanExport()
        {
            // Export is allowed only after a query has produced at least one row; a null list,
            // which empty or failed queries leave behind, disables it.
            return LstApply != null && LstApply.Count > 0;
        }

        /// <summary>
        /// Fetches the next page. index is moved forward before sending so the request starts after
        /// the rows already loaded; with a page size of 50, a list holding rows 0–49 asks from 50.
        /// </summary>
        public override void GetMore()
        {
            isMoreGetting = true;
            index += T2Data.OnceQueryAmount;
            this.Visloading = Visibility.Visible;
            // A false return means the request was not sent. The step is then undone (index back
            // to 50 → 0 in the example above) and isLast is cleared so another GetMore can try the
            // same page.
            if (!T2Func.QueryCancelByCode(new OnReceivedDataTableDelegate(CallbackMore), ProdCode, "10", this.index))
            {
                this.index -= T2Data.OnceQueryAmount;
                this.isLast = false;
                this.isMoreGetting = false;
                this.Visloading = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Completes a GetMore request. An empty or null table ends paging; otherwise rows are
        /// appended to the existing list rather than replacing it.
        /// </summary>
        private void CallbackMore(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            // Passes the received table, or null, to T2Helper under the cancel-query key before
            // any check, matching what CallbackQuery does for the first page.
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryCancelOrder, dataTable);

            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                this.isLast = true;
                this.isMoreGetting = false;
                this.Visloading = Visibility.Collapsed;
                return;
            }

            // A short page marks the end: with a page size of 50, 30 rows sets isLast, while
            // exactly 50 leaves paging open, and the next call may then return nothing.
            if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
            {
                this.isLast = true;
            }
            else
            {
                this.isLast = false;
            }

            ObservableCollection<CancelModel> tmp = DealDt(dataTable);
            if (tmp != null && LstApply != null)
            {
                // The list is captured now, so rows go into the collection that was current when
                // the page arrived even if LstApply is replaced before the dispatcher runs.
                // Additions are made on the UI thread because the bound ObservableCollection
                // raises change events to the grid.
                ObservableCollection<CancelModel> srcLst = this.LstApply;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (var info in tmp)
                    {
                        srcLst.Add(info);
                    }

                    // The loading indicator and isMoreGetting are cleared only after the rows have
                    // been added on the UI thread, so a new GetMore cannot start while the append
                    // is still queued.
                    this.Visloading = Visibility.Collapsed;
                    this.isMoreGetting = false;
                }));
            }
            else
            {
                this.Visloading = Visibility.Collapsed;
                this.isMoreGetting = false;
            }
        }

        public override void RefreshCurrent()
        {
            QueryData();
        }

        protected override void Query(object obj)
        {
            QueryData();
        }

        /// <summary>
        /// Starts a fresh query for ProdCode from row 0. The result replaces LstApply in
        /// CallbackQuery instead of being appended.
        /// </summary>
        private void QueryData()
        {
            this.Visloading = Visibility.Visible;
            this.index = 0;
            // If the request cannot be sent, the grid is emptied and T2Helper receives null, the
            // same state an empty result produces.
            if (!T2Func.QueryCancelByCode(new OnReceivedDataTableDelegate(CallbackQuery), ProdCode, "10", 0))
            {
                this.Visloading = Visibility.Collapsed;
                T2Helper.ChangeCMDDateTable(T2FuncCons.QueryCancelOrder, null);
                LstApply = null;
            }
        }

        /// <summary>
        /// Completes the first-page query. An empty result sets LstApply to null rather than to an
        /// empty collection, which is what CanExport and the cancel commands test for.
        /// </summary>
        private void CallbackQuery(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            T2Helper.ChangeCMDDateTable(T2FuncCons.QueryCancelOrder, dataTable);

            if (dataTable == null || dataTable.Rows.Count < 1)
            {
                LstApply = null;
                this.isLast = true;
                this.Visloading = Visibility.Collapsed;
                return;
            }

            // Same end-of-data rule as CallbackMore: fewer rows than one page means no further
            // page is requested.
            if (dataTable.Rows.Count < T2Data.OnceQueryAmount)
            {
                this.isLast = true;
            }
            else
            {
                this.isLast = false;
            }

            LstApply = DealDt(dataTable);
            this.Visloading = Visibility.Collapsed;
        }

        /// <summary>
        /// Map from the ten logical field names to the column names for grid "dgvHangCancelOrder".
        /// It is built on first use and reused for every later page.
        /// </summary>
        private Dictionary<string, string> dic;
        /// <summary>
        /// Turns a result table into unchecked CancelModel rows. A null table gives an empty
        /// collection, never null.
        /// </summary>
        private ObservableCollection<CancelModel> DealDt(DataTable dt)
        {
            ObservableCollection<CancelModel> srcLst = new ObservableCollection<CancelModel>();
            if (dt != null)
            {
                if (dic == null)
                {
                    // Each key listed here is read with the dictionary indexer below, so a key
                    // missing from the returned map would throw KeyNotFoundException while rows
                    // are converted.
                    dic = FormatterHelper.GetT2OutParaDic(T2FuncCons.QueryCancelOrder, "dgvHangCancelOrder", new List<string> { "OrderNo", "OrderStatus", "StockCode", "StockName", "OrderPrice", "OrderAmount", "DealPrice", "DealAmount", "TradeAccount", "EntrustWay" });
                }

                foreach (DataRow row in dt.Rows)
                {
                    CancelModel model = new CancelModel();
                    model.IsCheck = false;
                    model.OrderNo = FormatterHelper.GetColStringValue(dt, row, dic["OrderNo"]);
                    model.OrderStatus = FormatterHelper.GetColStringValue(dt, row, dic["OrderStatus"]);
                    model.StockCode = FormatterHelper.GetColStringValue(dt, row, dic["StockCode"]);
                    model.StockName = FormatterHelper.GetColStringValue(dt, row, dic["StockName"]);
                    model.OrderPrice = FormatterHelper.GetColDecimalValue(dt, row, dic["OrderPrice"]);
                    model.OrderAmount = FormatterHelper.GetColIntValue(dt, row, dic["OrderAmount"], 0, false);
                    model.DealPrice = FormatterHelper.GetColDecimalValue(dt, row, dic["DealPrice"]);
                    model.DealAmount = FormatterHelper.GetColIntValue(dt, row, dic["DealAmount"], 0, false);
                    model.TradeAccount = FormatterHelper.GetColStringValue(dt, row, dic["TradeAccount"]);
                    model.EntrustWay = FormatterHelper.GetColStringValue(dt, row, dic["EntrustWay"]);
                    srcLst.Add(model);
                }
            }

            return srcLst;
        }

        private CancelModel clickModel;
        /// <summary>
        /// Entry point for cancelling one order. The row is kept in clickModel because GetMsg,
        /// SendEntrust and the other ISendEntrust members below read it rather than taking a
        /// parameter. Anything that is not a CancelModel is ignored.
        /// </summary>
        public void MouseDoubleClick(object obj)
        {
            this.clickModel = obj as CancelModel;
            if (this.clickModel == null)
            {
                return;
            }

            SingleTradeCore.SendSingleEntrust(this);
        }

        public bool IsShowMsg()
        {
            return HangSettings.SumbitEntrustInfo;
        }

        /// <summary>
        /// Builds the confirmation text for the double-clicked row. The eight configured pieces are
        /// joined into one composite format, and its arguments are, in order: account, order
        /// number, code, name, order price and order amount.
        /// </summary>
        public string GetMsg()
        {
            List<Tuple<string, string>> list = IniOperate.GetPagePartList(enumBizType.Hang, "CancelOrder");
            // Without a configured "CancelOrder" section the message is empty instead of failing.
            if (list == null)
            {
                return string.Empty;
            }

            string format = PriceHelper.LinkString(new string[]
            {
                IniOperate.GetContentStr(list, "Way"),
                IniOperate.GetContentStr(list, "Account"),
                IniOperate.GetContentStr(list, "OrderNo"),
                IniOperate.GetContentStr(list, "Code"),
                IniOperate.GetContentStr(list, "Name"),
                IniOperate.GetContentStr(list, "OrderPrice"),
                IniOperate.GetContentStr(list, "OrderAmount"),
                IniOperate.GetContentStr(list, "ConfirmEntrust")
            });

            return string.Format(format,
                    this.clickModel.TradeAccount,
                    this.clickModel.OrderNo,
                    this.clickModel.StockCode,
                    this.clickModel.StockName,
                    this.clickModel.OrderPrice,
                    this.clickModel.OrderAmount);
        }

        /// <summary>
        /// Result of the last SendEntrust, kept so GetResultStr can pick the success or failure
        /// text afterwards.
        /// </summary>
        private bool isOK;
        public bool SendEntrust(out string result)
        {
            // Cancels only the order stored by MouseDoubleClick. The server's message is returned
            // through result.
            this.isOK = T2Func.SubmitCancel(this.clickModel.TradeAccount, this.clickModel.OrderNo, out result);
            return this.isOK;
        }

        public void SetBusy(bool isBusy)
        {
            this.Visloading = isBusy ? Visibility.Visible : Visibility.Collapsed;
        }

        public bool IsShowResult()
        {
            return HangSettings.DisplayResult;
        }

        /// <summary>
        /// Chooses between the configured EntrustOK and EntrustFail texts based on the last
        /// SendEntrust.
        /// </summary>
        public string GetResultStr()
        {
            if (!this.isOK)
            {
                return IniOperate.GetDisplaySetting("CancelOrder", "EntrustFail", enumBizType.Hang);
            }
            else
            {
                return IniOperate.GetDisplaySetting("CancelOrder", "EntrustOK", enumBizType.Hang);
            }
        }

        public bool IsClearData()
        {
            return false;
        }

        public void ClearData()
        {
        }

        /// <summary>
        /// Exposes the same refresh setting that CancelOrder checks after a batch.
        /// </summary>
        public bool IsRefresh()
        {
            return HangSettings.IsRefresh;
        }

        /// <summary>
        /// Cancels the checked rows. First it counts them and keeps the last checked one for the
        /// single-row confirmation. One selected row shows the detailed confirmation only when
        /// HangSettings.SumbitEntrustInfo is set, and several rows always ask with a count.
        /// </summary>
        private void CancelOrder(object obj)
        {
            #region whether the button can be used
            if (this.LstApply == null || this.LstApply.Count < 1)
            {
                return;
            }

            // Example: rows A, B, C with A and C checked give counter 2 and submitModel C, so the
            // multi-row prompt is shown with 2.
            int counter = 0;
            CancelModel submitModel = null;
            foreach (CancelModel model in this.LstApply)
            {
                if (model.IsCheck)
                {
                    counter++;
                    submitModel = model;
                }
            }

            if (submitModel == null)
            {
                HSUCF.WPF.Controls.HsMessageBox.Show(Application.Current.MainWindow, EirtConfig.NotSelect, EirtConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }
            #endregion

            #region msg for operate
            if (counter < 1)
            {
                HSUCF.WPF.Controls.HsMessageBox.Show(Application.Current.MainWindow, EirtConfig.NotSelect, EirtConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }
            else if (counter == 1)
            {
                if (HangSettings.SumbitEntrustInfo)
                {
                    string formatstr;
                    List<Tuple<string, string>> list = IniOperate.GetPagePartList(enumBizType.Hang, "CancelOrder");
                    if (list == null)
                    {
                        formatstr = string.Empty;
                    }
                    else
                    {
                        // Same format assembly as GetMsg, filled from the checked row instead of
                        // the double-clicked one.
                        formatstr = PriceHelper.LinkString(new string[]
                        {
                            IniOperate.GetContentStr(list, "Way"),
                            IniOperate.GetContentStr(list, "Account"),
                            IniOperate.GetContentStr(list, "OrderNo"),
                            IniOperate.GetContentStr(list, "Code"),
                            IniOperate.GetContentStr(list, "Name"),
                            IniOperate.GetContentStr(list, "OrderPrice"),
                            IniOperate.GetContentStr(list, "OrderAmount"),
                            IniOperate.GetContentStr(list, "ConfirmEntrust")
                        });
                    }

                    string str = string.Format(formatstr,
                           submitModel.TradeAccount,
                           submitModel.OrderNo,
                           submitModel.StockCode,
                           submitModel.StockName,
                           submitModel.OrderPrice,
                           submitModel.OrderAmount);

                    if (MessageBoxResult.Yes != HSUCF.WPF.Controls.HsMessageBox.Show(Application.Current.MainWindow, str, EirtConfig.MsgInfo, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes))
                    {
                        return;
                    }
                }
            }
            else
            {
                string str = string.Format(IniOperate.GetDisplaySetting("CancelOrder", "SelectMulty", enumBizType.Hang), counter);
                if (MessageBoxResult.Yes != HSUCF.WPF.Controls.HsMessageBox.Show(Application.Current.MainWindow, str, EirtConfig.MsgInfo, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes))
                {
                    return;
                }
            }
            #endregion

            // Reset before the task so any failure inside CancelOneOrder can clear it. The loop
            // copies LstApply so a refresh or appended page cannot change the collection while it
            // is enumerated.
            this.isAllSuccess = true;
            Task.Factory.StartNew(() =>
            {
                foreach (CancelModel model in new List<CancelModel>(this.LstApply))
                {
                    // IsCheck is read again on the worker thread, so the rows cancelled are the
                    // ones checked when the loop reaches them.
                    if (model.IsCheck)
                    {
                        // A false return means a cancel failed and the user chose not to continue,
                        // which stops the remaining rows.
                        if (!CancelOneOrder(model))
                        {
                            break;
                        }
                    }
                }

                // Success text is shown only when no cancel failed. After a failure the user has
                // already seen the error dialog, even if they chose to continue.
                if (this.isAllSuccess)
                {
                    if (counter > 1)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(
                        () =>
                        {
                            HSUCF.WPF.Controls.HsMessageBox.Show(
                                Application.Current.MainWindow,
                                IniOperate.GetDisplaySetting("CancelOrder", "CancelAllOK", enumBizType.Hang),
                                EirtConfig.MsgInfo,
                                MessageBoxButton.OK);
                        }));
                    }
                    else
                    {
                        Application.Current.Dispatcher.Invoke(new Action(
                        () =>
                        {
                            // For one row, str here is the shared field that CancelOneOrder filled
                            // with the server message from the last SubmitCancel, appended under
                            // the configured CancelOk text.
                            HSUCF.WPF.Controls.HsMessageBox.Show(
                                Application.Current.MainWindow,
                                IniOperate.GetDisplaySetting("CancelOrder", "CancelOk", enumBizType.Hang) + "\r\n" + str,
                                EirtConfig.MsgInfo,
                                MessageBoxButton.OK);
                        }));
                    }
                }

                // Runs after the loop whether or not it stopped early. The refresh then reloads
                // page one, which drops rows that are no longer pending.
                LoadingHelper.IsBusy = false;
                if (HangSettings.IsRefresh)
                {
                    this.RefreshCurrent();
                }
            });
        }

        /// <summary>
        /// Shared between the batch loops and CancelOneOrder. isAllSuccess records whether any
        /// cancel in the current batch failed, and str holds the message from the most recent
        /// SubmitCancel.
        /// </summary>
        bool isAllSuccess = true;
        string str = string.Empty;
        /// <summary>
        /// Static, so all instances share it. The worker thread waits on it until the failure
        /// dialog, run on the UI thread, has recorded the user's answer.
        /// </summary>
        static AutoResetEvent areWork = new AutoResetEvent(false);
        /// <summary>
        /// Cancels one order on the worker thread and returns whether the batch should go on.
        /// Success returns true at once. On failure it shows the fail text, the server message and
        /// a continue prompt, and returns true only if the user answers Yes.
        /// </summary>
        private bool CancelOneOrder(CancelModel model)
        {
            bool isContinue = false;
            if (!T2Func.SubmitCancel(model.TradeAccount, model.OrderNo, out str))
            {
                this.isAllSuccess = false;
                Application.Current.Dispatcher.Invoke(new Action(
                () =>
                {
                    string formatstr = IniOperate.GetDisplaySetting("CancelOrder", "EntrustFail", enumBizType.Hang);
                    string msg = formatstr + "\r\n" + str + "\r\n" + IniOperate.GetDisplaySetting("CancelOrder", "IsContinue", enumBizType.Hang);
                    if (MessageBoxResult.Yes == HSUCF.WPF.Controls.HsMessageBox.Show(Application.Current.MainWindow, msg, EirtConfig.MsgInfo, MessageBoxButton.YesNo))
                    {
                        isContinue = true;
                    }

                    // Dispatcher.Invoke runs this lambda synchronously, so Set normally happens
                    // before WaitOne. The AutoResetEvent stays signalled until WaitOne consumes
                    // it, and isContinue is read only after that.
                    areWork.Set();
                }));

                areWork.WaitOne();

                return isContinue;
            }

            return true;
        }

        /// <summary>
        /// Cancels every loaded order whose EntrustWay equals the command parameter. There is no
        /// confirmation prompt, and the grid is always refreshed afterwards. A null or empty
        /// parameter does nothing.
        /// </summary>
        private void CancelPropOrder(object obj)
        {
            if (obj == null || obj.ToString() == string.Empty)
            {
                return;
            }

            if (this.LstApply == null || this.LstApply.Count < 1)
            {
                return;
            }

            int counter = 0;
            string way = obj.ToString();
            foreach (CancelModel model in this.LstApply)
            {
                if (model.EntrustWay == way)
                {
                    counter++;
                }
            }

            if (counter < 1)
            {
                // When no row matches, the way value itself is the key for the message shown, so
                // each way needs its own entry in the "CancelOrder" settings.
                string msg = IniOperate.GetDisplaySetting("CancelOrder", way, enumBizType.Hang);
                HSUCF.WPF.Controls.HsMessageBox.Show(Application.Current.MainWindow, msg, EirtConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            LoadingHelper.IsBusy = true;
            this.isAllSuccess = true;
            Task.Factory.StartNew(() =>
            {
                // Same snapshot-and-stop rule as CancelOrder, filtered by entrust way instead of
                // the check box.
                foreach (CancelModel model in new List<CancelModel>(this.LstApply))
                {
                    if (model.EntrustWay == way)
                    {
                        if (!CancelOneOrder(model))
                        {
                            break;
                        }
                    }
                }

                if (this.isAllSuccess)
                {
                    Application.Current.Dispatcher.Invoke(new Action(
                    () =>
                    {
                        HSUCF.WPF.Controls.HsMessageBox.Show(Application.Current.MainWindow, IniOperate.GetDisplaySetting("CancelOrder", "CancelAllOK", enumBizType.Hang), EirtConfig.MsgInfo, MessageBoxButton.OK);
                    }));
                }

                LoadingHelper.IsBusy = false;
                RefreshCurrent();
            });
        }

        /// <summary>
        /// Cancels every loaded row regardless of IsCheck or entrust way, without a confirmation
        /// prompt, then refreshes unconditionally. Only rows already paged in are included.
        /// </summary>
        private void CancelAll(object obj)
        {
            if (this.LstApply == null || this.LstApply.Count < 1)
            {
                return;
            }

            LoadingHelper.IsBusy = true;
            this.isAllSuccess = true;
            Task.Factory.StartNew(() =>
            {
                foreach (CancelModel model in new List<CancelModel>(this.LstApply))
                {
                    // Stops at the first failure the user declines to continue past, so later rows
                    // keep their orders.
                    if (!CancelOneOrder(model))
                    {
                        break;
                    }
                }

                if (this.isAllSuccess)
                {
                    Application.Current.Dispatcher.Invoke(new Action(
                    () =>
                    {
                        HSUCF.WPF.Controls.HsMessageBox.Show(Application.Current.MainWindow, IniOperate.GetDisplaySetting("CancelOrder", "CancelAllOK", enumBizType.Hang), EirtConfig.MsgInfo, MessageBoxButton.OK);
                    }));
                }

                LoadingHelper.IsBusy = false;
                RefreshCurrent();
            });
        }

        /// <summary>
        /// Each command is created on first access and cached, so bindings always receive the same
        /// instance.
        /// </summary>
        UserCommand selectCmd;
        /// <summary>
        /// Bound to the select, unselect and reverse buttons. The parameter selects the mode in
        /// SelectCancel.
        /// </summary>
        public UserCommand SelectCmd
        {
            get
            {
                if (this.selectCmd == null)
                {
                    this.selectCmd = new UserCommand(new Action<object>(this.SelectCancel));
                }

                return this.selectCmd;
            }
        }

        UserCommand cancelCmd;
        public UserCommand CancelCmd
        {
            get
            {
                if (this.cancelCmd == null)
                {
                    this.cancelCmd = new UserCommand(new Action<object>(this.CancelOrder));
                }

                return this.cancelCmd;
            }
        }

        UserCommand cancelPropCmd;
        public UserCommand CancelPropCmd
        {
            get
            {
                if (this.cancelPropCmd == null)
                {
                    this.cancelPropCmd = new UserCommand(new Action<object>(this.CancelPropOrder));
                }

                return this.cancelPropCmd;
            }
        }

        UserCommand cancelAllCmd;
        public UserCommand CancelAllCmd
        {
            get
            {
                if (this.cancelAllCmd == null)
                {
                    this.cancelAllCmd = new UserCommand(new Action<object>(this.CancelAll));
                }

                return this.cancelAllCmd;
            }
        }

        UserCommand queryCmd;
        public UserCommand QueryCmd
        {
            get
            {
                if (this.queryCmd == null)
                {
                    this.queryCmd = new UserCommand(new Action<object>(this.Query));
                }

                return this.queryCmd;
            }
        }

        /// <summary>
        /// 批量操作
        /// </summary>
        /// <param name="obj">0 全不选；1 全选；10 反选</param>
        private void SelectCancel(object obj)
        {
            // Convert.ToInt32 turns a numeric string or number into the mode; a parameter that is
            // not numeric throws FormatException. Codes other than 0, 1 and 10 are ignored.
            if (obj == null)
            {
                return;
            }

            if (this.LstApply == null || this.LstApply.Count < 1)
            {
                return;
            }

            switch (Convert.ToInt32(obj))
            {
                case 1://全选
                    SelectAll();
                    break;
                case 0://全不选
                    UnSelectAll();
                    break;
                case 10://反选
                    ReverseAll();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 全不选
        /// </summary>
        private void UnSelectAll()
        {
            foreach (CancelModel model in this.LstApply)
            {
                model.IsCheck = false;
            }
        }

        /// <summary>
        /// 反选
        /// </summary>
        private void ReverseAll()
        {
            foreach (CancelModel model in this.LstApply)
            {
                // Flips each row, so with A checked and B unchecked the result is A unchecked and
                // B checked.
                model.IsCheck = !model.IsCheck;
            }
        }

        /// <summary>
        /// 全选
        /// </summary>
        private void SelectAll()
        {
            foreach (CancelModel model in this.LstApply)
            {
                model.IsCheck = true;
            }
        }

        /// <summary>
        /// Rows currently bound to the grid. It is null when nothing is loaded, which every command
        /// and CanExport tests for before use.
        /// </summary>
        private ObservableCollection<CancelModel> lstApply;
        public ObservableCollection<CancelModel> LstApply
        {
            get
            {
                return this.lstApply;
            }

            // Change notification fires only when a different collection is assigned, so rows
            // appended by CallbackMore reach the grid through the collection's own events.
            set
            {
                if (this.lstApply != value)
                {
                    this.lstApply = value;
                    this.OnPropertyChanged("LstApply");
                }
            }
        }
    }
}
