/*
 * Holds a local list of pre-sell orders, loaded from SpotSaleXmlHelper.GetPreLst("Sell") and
 * edited through bound commands, then sends them to the counter through T2Func.SubmitHangEntrust.
 * One row can be sent at once on a background task with SubmitSelect; sending all rows or the
 * checked rows goes through SingleTradeCore.SendSingleEntrust(this). Before that call, SubmitAll
 * and SubmitSelectPre set selectCounter and isSubmitAll. The GetMsg and SendEntrust overrides then
 * read those fields back. SendEntrust marks each sent row with PreEntrustFlag, and RefreshCurrent
 * later removes the flagged rows on the dispatcher thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using COM.Model;
using COM.Model.TradeModel;
using COM.TradeCore;
using COM.XmlOperate;
using EIRT.Controls.BizHelper;
using Eirt.Trade.HangCtrl;
using Eirt.Trade.HangT2;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;

namespace EntrustAll.ViewModel
{
    /// <summary>
    /// 预卖出
    /// </summary>
    class PreSellViewModel : HangSellViewModel
    {
        public PreSellViewModel()
        {
            GlobalData.RegesitorUpdateVm(this);
            lstPreBuy = SpotSaleXmlHelper.GetPreLst("Sell");
        }
        #region 单笔提交预卖出
        /// <summary>
        /// Sends one row right away, off the UI thread, and shows the busy overlay while it runs.
        /// </summary>
        internal void SubmitSelect(HangPreBuyModel model)
        {
            // The row leaves the list before it is sent, so it vanishes at once; a failed row is
            // appended again at the end rather than at its old position.
            lstPreBuy.Remove(model);

            SetBusy(true);
            Task.Factory.StartNew(() =>
                {
                    string msg;
                    // Passes "2" for IsNoName rows and "1" for the rest; the same choice is
                    // repeated in SendEntrust.
                    var entrustProp = model.IsNoName ? "2" : "1";
                    int orderNo;
                    bool isOK = T2Func.SubmitHangEntrust(model.TradeAccount, model.StockCode, model.OrderAmount, model.OrderPrice, "2", "1", entrustProp, string.Empty, string.Empty, out msg, out orderNo);
                    if (!isOK)
                    {
                        //未成功的放回列表，可再次提交
                        Application.Current.Dispatcher.Invoke(new Action(() => Add2LstInternal(model)));
                    }
                    // When DisplayResult is on, the counter's message is shown after the
                    // configured success or failure text, whichever the result was.
                    if (HangSettings.DisplayResult)
                    {
                        string result;
                        if (isOK)
                        {
                            result = IniOperate.GetDisplaySetting("PreSell", "EntrustOK", enumBizType.XHTY);
                        }
                        else
                        {
                            result = IniOperate.GetDisplaySetting("PreSell", "EntrustFail", enumBizType.XHTY);
                        }
                        MsgHelper.ShowMsg(string.Format("{0}\r\n{1}", result, msg));
                    }

                    // These run on the background task, not the dispatcher thread.
                    ClearData();
                    SetBusy(false);
                });

        }
        #endregion

        #region 预卖出

        /// <summary>
        /// Number of rows to be sent, shown in the confirmation text built by GetMsg.
        /// </summary>
        private int selectCounter;
        /// <summary>
        /// Selects which rows SendEntrust sends: every row when true, only checked rows when false.
        /// </summary>
        private bool isSubmitAll = true;
        private bool isAllSuccess;

        #region 预卖出控件设置

        /// <summary>
        /// Assigned directly by the constructor and Add2LstInternal, which raises no LstPreBuy
        /// change notice.
        /// </summary>
        private ObservableCollection<HangPreBuyModel> lstPreBuy;
        public ObservableCollection<HangPreBuyModel> LstPreBuy
        {
            get { return lstPreBuy; }
            set
            {
                if (lstPreBuy == value)
                {
                    return;
                }
                lstPreBuy = value;
                OnPropertyChanged("LstPreBuy");
            }
        }

        private bool enableLocal = true;
        public bool EnableLocal
        {
            get { return enableLocal; }
            set
            {
                if (enableLocal == value)
                {
                    return;
                }
                enableLocal = value;
                OnPropertyChanged("EnableLocal");
            }
        }

        private Visibility visBusy = Visibility.Collapsed;
        public Visibility VisBusy
        {
            get { return visBusy; }
            set
            {
                if (visBusy == value)
                {
                    return;
                }
                visBusy = value;
                OnPropertyChanged("VisBusy");
            }
        }

        private RelayCommand cmdSubmitLocal;
        public RelayCommand CmdSubmitLocal
        {
            get
            {
                return cmdSubmitLocal ?? (cmdSubmitLocal =
                new RelayCommand(SubmitLocal));
            }
        }

        private UserCommand selectCmd;
        public UserCommand SelectCmd
        {
            get { return selectCmd ?? (selectCmd = new UserCommand(SelectCancel)); }
        }

        private UserCommand cancelCmd;
        public UserCommand CancelCmd
        {
            get { return cancelCmd ?? (cancelCmd = new UserCommand(CancelOrder)); }
        }

        private RelayCommand<object> submitPreCmd;
        public RelayCommand<object> SubmitPreCmd
        {
            get { return submitPreCmd ?? (submitPreCmd = new RelayCommand<object>(SubmitPre)); }
        }

        /// <summary>
        /// Disables the add button until validation and the add finish; both the error path and the
        /// success path turn it back on.
        /// </summary>
        private void SubmitLocal()
        {
            EnableLocal = false;
            string errorMsg = string.Empty;
            if (!CheckInputCore.CheckXHTYInput(this, this, ref errorMsg))//校验输入框数据
            {
                HsMessageBox.Show(Application.Current.MainWindow, errorMsg, EirtConfig.MsgInfo, MessageBoxButton.OK);
                EnableLocal = true;
                return;
            }

            Add2Lst();
            HsMessageBox.Show(Application.Current.MainWindow, IniOperate.GetDisplaySetting("PreSell", "AddPreOk", enumBizType.XHTY), EirtConfig.MsgInfo, MessageBoxButton.OK);
            ClearData();
            EnableLocal = true;
        }

        /// <summary>
        /// Builds a row from the inherited input fields; PreEntrustFlag starts false so
        /// RemovePreEntrust leaves it in place.
        /// </summary>
        void Add2Lst()
        {
            HangPreBuyModel model = new HangPreBuyModel
            {
                StockCode = StockCode,
                StockName = StockName,
                OrderAmount = Amount,
                OrderPrice = Price,
                IsNoName = IsNoName,
                PreEntrustFlag = false,
                TradeAccount = SelectAccount.TradeAccount,
            };
            Add2LstInternal(model);
        }

        void Add2LstInternal(HangPreBuyModel model)
        {
            // Creates the list lazily, so the first add works even when loading gave no list.
            if (lstPreBuy == null)
            {
                lstPreBuy = new ObservableCollection<HangPreBuyModel>();
            }
            lstPreBuy.Add(model);
        }

        void SelectCancel(object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (lstPreBuy == null || lstPreBuy.Count < 1)
            {
                return;
            }

            // The parameter must convert to an integer: 1 checks all rows, 0 unchecks all, 10
            // inverts each row, and any other value does nothing.
            switch (Convert.ToInt32(obj))
            {
                case 1:
                    SelectAll();
                    break;
                case 0:
                    UnSelectAll();
                    break;
                case 10:
                    ReverseAll();
                    break;
            }
        }

        void ReverseAll()
        {
            foreach (var model in lstPreBuy)
            {
                model.IsCheck = !model.IsCheck;
            }
        }

        void UnSelectAll()
        {
            foreach (var model in lstPreBuy)
            {
                model.IsCheck = false;
            }
        }

        void SelectAll()
        {
            foreach (var model in lstPreBuy)
            {
                model.IsCheck = true;
            }
        }

        void CancelOrder(object obj)
        {
            if (lstPreBuy == null || lstPreBuy.Count < 1)
            {
                return;
            }
            // A null parameter removes only the checked rows; any non-null parameter clears the
            // whole list.
            if (obj == null)
            {
                RemoveSelect();
                return;
            }

            RemoveAll();
        }

        void RemoveSelect()
        {
            for (int index = 0; index < lstPreBuy.Count; index++)
            {
                if (lstPreBuy[index].IsCheck)
                {
                    lstPreBuy.RemoveAt(index);
                    // Steps back so the row that slid into this slot is checked too: with rows
                    // [A✓, B✓], removing A at 0 moves B to 0, and index goes to -1 and then back
                    // to 0.
                    index--;
                }
            }
        }

        void RemoveAll()
        {
            lstPreBuy.Clear();
        }

        /// <summary>
        /// As with CancelOrder, null sends the checked rows and any non-null value sends them all.
        /// </summary>
        void SubmitPre(object obj)
        {
            if (lstPreBuy == null || lstPreBuy.Count < 1)
            {
                return;
            }
            if (obj == null)
            {
                SubmitSelectPre();
                return;
            }
            SubmitAll();
        }

        /// <summary>
        /// Checks every row and counts all of them, so GetMsg reports the full list size.
        /// </summary>
        void SubmitAll()
        {
            isSubmitAll = true;
            selectCounter = lstPreBuy.Count;
            foreach (var model in lstPreBuy)
            {
                model.IsCheck = true;
            }
            SingleTradeCore.SendSingleEntrust(this);
        }

        void SubmitSelectPre()
        {
            selectCounter = 0;
            foreach (var model in lstPreBuy)
            {
                if (model.IsCheck)
                {
                    selectCounter++;
                }
            }
            // With no checked rows, nothing is sent and isSubmitAll keeps its previous value.
            if (selectCounter < 1)
            {
                return;
            }

            isSubmitAll = false;
            SingleTradeCore.SendSingleEntrust(this);
        }

        #endregion

        #region 提交

        /// <summary>
        /// 设置是否忙碌
        /// </summary>
        /// <param name="isBusy"></param>
        public override void SetBusy(bool isBusy)
        {
            if (isBusy)
            {
                VisBusy = Visibility.Visible;
            }
            else
            {
                VisBusy = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Fills the selectCounter into the joined text; for example, with three checked rows, {0}
        /// becomes 3.
        /// </summary>
        public override string GetMsg()
        {
            return string.Format(PriceHelper.LinkString(IniOperate.GetDisplaySetting("PreSell", "SubmitMultyEntrustInfo", enumBizType.XHTY),
                 IniOperate.GetDisplaySetting("PreSell", "ConfirmEntrust", enumBizType.XHTY)), selectCounter);
        }

        /// <summary>
        /// Returns true only if every attempted row succeeded. result holds the message of the last
        /// failure, or stays empty when there was none.
        /// </summary>
        public override bool SendEntrust(out string result)
        {
            isAllSuccess = true;

            string msg = string.Empty;
            string resultTemp;
            if (isSubmitAll)
            {
                foreach (var model in lstPreBuy)
                {
                    var entrustProp = model.IsNoName ? "2" : "1";
                    int entrustNo;
                    isOK = T2Func.SubmitHangEntrust(model.TradeAccount, model.StockCode, model.OrderAmount, model.OrderPrice, "2", "1", entrustProp, string.Empty, string.Empty, out resultTemp, out entrustNo);
                    // A failed row keeps PreEntrustFlag false and so stays in the list for another
                    // try.
                    if (!isOK)
                    {
                        msg = resultTemp;
                        isAllSuccess = false;

                        model.PreEntrustFlag = false;
                    }
                    else
                    {
                        model.PreEntrustFlag = true;
                    }
                }
            }
            else
            {
                // Same per-row handling as above, but limited to the checked rows.
                foreach (var model in lstPreBuy)
                {
                    if (model.IsCheck)
                    {
                        var entrustProp = model.IsNoName ? "2" : "1";
                        int entrustNo;
                        isOK = T2Func.SubmitHangEntrust(model.TradeAccount, model.StockCode, model.OrderAmount, model.OrderPrice, "2", "1", entrustProp, string.Empty, string.Empty, out resultTemp, out entrustNo);
                        if (!isOK)
                        {
                            msg = resultTemp;
                            isAllSuccess = false;

                            model.PreEntrustFlag = false;
                        }
                        else
                        {
                            model.PreEntrustFlag = true;
                        }
                    }
                }
            }

            result = msg;
            return isAllSuccess;
        }

        /// <summary>
        /// Queues the removal onto the dispatcher because it changes the bound collection.
        /// </summary>
        public override void RefreshCurrent()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(RemovePreEntrust));
        }

        /// <summary>
        /// Removes every row flagged by SendEntrust, stepping the index back after each removal, as
        /// RemoveSelect does.
        /// </summary>
        void RemovePreEntrust()
        {
            for (int index = 0; index < lstPreBuy.Count; index++)
            {
                if (lstPreBuy[index].PreEntrustFlag)
                {
                    lstPreBuy.RemoveAt(index);
                    // Pauses the dispatcher thread 200 ms for each removed row, so three sent rows
                    // take about 600 ms to clear.
                    System.Threading.Thread.Sleep(200);
                    index--;
                }
            }
        }
        #endregion

        /// <summary>
        /// Calls SubHQ(false) first; the balance is fetched only when an account is selected.
        /// </summary>
        public override void Refresh()
        {
            SubHQ(false);
            if (SelectAccount != null)
            {
                GetBalance(StockCode, SelectAccount.TradeAccount);
            }
        }

        /// <summary>
        /// Reloads through the property setter so bindings see the new collection, then runs the
        /// base page load.
        /// </summary>
        public override void LoadPage()
        {
            LstPreBuy = SpotSaleXmlHelper.GetPreLst("Sell");
            base.LoadPage();
        }

        /// <summary>
        /// Export is offered only when at least one row exists.
        /// </summary>
        public override bool CanExport()
        {
            return (LstPreBuy != null && LstPreBuy.Count > 0);
        }

        public override string GetUseFor()
        {
            return "预卖出";
        }

        /// <summary>
        /// Exports the rows through the grid layout named "dgvHangPreEntrust".
        /// </summary>
        public override bool Export2Excel(string file, out string result)
        {
            return ExcelHelper.GetExprotLst(990000, "dgvHangPreEntrust", LstPreBuy, file, out result);
        }

        #endregion

        /// <summary>
        /// Always false: the list has no further pages to fetch.
        /// </summary>
        public override bool CanGetMore()
        {
            return false;
        }
    }
}
