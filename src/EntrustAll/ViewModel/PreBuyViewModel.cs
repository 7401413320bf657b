/*
 * Keeps a local list of pending buy orders for the Hang business and sends them as entrusts. The
 * list is loaded from the "Buy" pre-list through SpotSaleXmlHelper, grows through SubmitLocal once
 * the form input passes its check, and shrinks through the cancel commands. A single row is sent
 * on a worker task by SubmitSelect. Bulk sending goes through SubmitPre: SubmitAll or
 * SubmitSelectPre first set isSubmitAll and selectCounter, then pass this view model to
 * SingleTradeCore.SendSingleEntrust. SendEntrust reads isSubmitAll to pick which rows to send and
 * GetMsg formats selectCounter, so both fields must be set before that call. RefreshCurrent later
 * drops the rows that are checked and marked as sent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using COM.Model;
using COM.Model.TradeModel;
using COM.TradeCore;
using COM.XmlOperate;
using DB.Database;
using EIRT.Controls.ViewModel;
using Erit.SpotSale.T2;
using Eirt.Trade.HangT2;
using Eirt.Trade.HangCtrl;
using HSUCF.Communication;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using COM.T2;
using EIRT.Controls.BizHelper;

namespace EntrustAll.ViewModel
{
    internal class PreBuyViewModel:HangBuyViewModel
    {
        /// <summary>
        /// Backing field for the busy indicator; it is changed only through VisBusy, which SetBusy
        /// sets.
        /// </summary>
        private Visibility visBusy = Visibility.Collapsed;
        private ObservableCollection<HangPreBuyModel> lstPreBuy;
        private RelayCommand cmdSubmitLocal;
        /// <summary>
        /// Set to false while SubmitLocal runs, so the add action cannot be started again until
        /// validation and the add have finished.
        /// </summary>
        private bool enableLocal = true;
        /// <summary>
        /// Set by SubmitAll and SubmitSelectPre; SendEntrust reads it to choose between sending
        /// every row and sending only the checked rows.
        /// </summary>
        private bool isSubmitAll = true;
        /// <summary>
        /// Number of rows about to be sent; GetMsg formats it into the confirmation text.
        /// </summary>
        private int selectCounter = 0;
        /// <summary>
        /// Reset to true at the start of each SendEntrust and cleared by any failed row.
        /// </summary>
        private bool isAllSuccess=false;
        private UserCommand selectCmd = null;
        private UserCommand cancelCmd = null;
        private RelayCommand<object> submitPreCmd = null;
        public PreBuyViewModel()
        {
            GlobalData.RegesitorUpdateVm(this);
            // Same source that LoadPage reloads; assigned to the field directly, so no change
            // notification is raised here.
            this.lstPreBuy = SpotSaleXmlHelper.GetPreLst("Buy");   
        }
        #region UI属性
        public Visibility VisBusy
        {
            get
            {
                return this.visBusy;
            }
            set
            {
                // Returning early on an equal value keeps PropertyChanged from firing when nothing
                // changed.
                if (this.visBusy == value)
                {
                    return;
                }
                this.visBusy = value;
                OnPropertyChanged("VisBusy");
            }
        }
        public bool EnableLocal
        {
            get
            {
                return this.enableLocal;
            }
            set
            {
                if (this.enableLocal == value)
                {
                    return;
                }
                this.enableLocal = value;
                OnPropertyChanged("EnableLocal");
            }
        }
        public ObservableCollection<HangPreBuyModel> LstPreBuy
        {
            get
            {
                return this.lstPreBuy;
            }
            set
            {
                if (this.lstPreBuy == value)
                {
                    return;
                }
                this.lstPreBuy = value;
                OnPropertyChanged("LstPreBuy");
            }
        }
        public RelayCommand CmdSubmitLocal
        {
            get
            {
                // Created on first access; later reads return the same command instance.
                if (this.cmdSubmitLocal == null)
                {
                    this.cmdSubmitLocal = new RelayCommand(SubmitLocal);
                }
                return this.cmdSubmitLocal;
            }
        }
        public UserCommand SelectCmd
        {
            get
            {
                if (this.selectCmd == null)
                {
                    this.selectCmd = new UserCommand(SelectCancel);
                }
                return this.selectCmd;
            }
        }

        public UserCommand CancelCmd
        {
            get
            {
                if (this.cancelCmd == null)
                {
                    this.cancelCmd = new UserCommand(CancelOrder);
                }
                return this.cancelCmd;
            }
        }
        public RelayCommand<object> SubmitPreCmd
        {
            get
            {
                if (this.submitPreCmd == null)
                {
                    this.submitPreCmd = new RelayCommand<object>(SubmitPre);
                }
                return this.submitPreCmd;
            }
        }
        #endregion


        /// <summary>
        /// The row is removed before the worker task starts, so it cannot be sent twice while a
        /// request is in flight; the removal runs on the calling thread, not on the task.
        /// </summary>
        internal void SubmitSelect(HangPreBuyModel model)
        {
            this.lstPreBuy.Remove(model);
            this.SetBusy(true);
            Task.Factory.StartNew(() =>
            {
                string result;
                string autoFund = model.IsNoName ? "2" : "1";//0 管理资金，不占委托 1 占委托资金 2 根据具体的资金下单并自动分配资金。实际客户不会使用‘2’
                int entrustNo;
                bool isOK = Eirt.Trade.HangT2.T2Func.SubmitHangEntrust(model.TradeAccount, model.StockCode, model.OrderAmount, model.OrderPrice, "1", "1", autoFund, string.Empty, string.Empty, out result, out entrustNo);
                if (!isOK)
                {
                    //未成功的放回列表，可再次提交
                    Application.Current.Dispatcher.Invoke(new Action(() => this.Add2LstInternal(model)));
                }
                // The configured success or failure text is shown with the returned result text on
                // a second line.
                if (HangSettings.DisplayResult)
                {
                    string strMsg;
                    if (isOK)
                    {
                        strMsg = IniOperate.GetDisplaySetting("PreBuy", "EntrustOK", enumBizType.Hang);
                    }
                    else
                    {
                        strMsg=IniOperate.GetDisplaySetting("PreBuy", "EntrustFail", enumBizType.Hang);
                    }
                    MsgHelper.ShowMsg(string.Format("{0}\r\n{1}",strMsg,result));
                }
                // Runs after success and after failure alike, on the worker thread.
                this.ClearData();                
                this.SetBusy(false);
            });
        }

        public override bool CanExport()
        {
            // Export is offered only when the list exists and has at least one row.
            return this.lstPreBuy != null && this.lstPreBuy.Count > 0;
        }
        public override string GetUseFor()
        {
            return "预买入";
        }

        public override bool Export2Excel(string file,out string result)
        {
            return ExcelHelper.GetExprotLst(990000, "dgvHangPreEntrust", this.lstPreBuy, file,out result);
        }

        public override void LoadPage()
        {
            // Assigning through the property raises the LstPreBuy change, so the bound grid shows
            // the reloaded list before the base page loads.
            this.LstPreBuy = SpotSaleXmlHelper.GetPreLst("Buy");
            base.LoadPage();
        }

        public override void SetBusy(bool isBusy)
        {
            if (isBusy)
            {
                this.VisBusy = Visibility.Visible;
            }
            else
            {
                this.VisBusy = Visibility.Collapsed;
            }
        }
        public override string GetMsg()
        {
            // Joins the two configured strings and formats selectCounter into the joined text; for
            // example, with three checked rows the count placed in the message is 3.
            return string.Format(PriceHelper.LinkString(IniOperate.GetDisplaySetting("PreBuy", "SubmitMultyEntrustInfo", enumBizType.Hang),IniOperate.GetDisplaySetting("PreBuy","ConfirmEntrust",enumBizType.Hang)),selectCounter);
        }
        /// <summary>
        /// Each row that is sent gets PreEntrustFlag set from its own outcome, which
        /// RemovePreEntrust later relies on. The result holds only the last failure's text, or
        /// stays empty when nothing failed. For example, with rows A, B and C where only B fails,
        /// the flags become true, false, true, the result is B's text and the method returns false.
        /// If no row is sent, it returns true with an empty result.
        /// </summary>
        public override bool SendEntrust(out string result)
        {
            this.isAllSuccess = true;
            string lastResult = string.Empty;
            string resultTemp;
            if (this.isSubmitAll)
            {
                foreach (HangPreBuyModel model in this.lstPreBuy)
                {
                    string autoFund = model.IsNoName ? "2" : "1";//0 管理资金，不占委托 1 占委托资金 2 根据具体的资金下单并自动分配资金。实际客户不会使用‘2’
                    int entrustNo;
                    this.isOK = Eirt.Trade.HangT2.T2Func.SubmitHangEntrust(model.TradeAccount, model.StockCode, model.OrderAmount, model.OrderPrice, "1", "1", autoFund, string.Empty, string.Empty, out resultTemp, out entrustNo);
                    if (!this.isOK)
                    {
                        lastResult = resultTemp;
                        // A false flag keeps this row in the list when RemovePreEntrust runs.
                        model.PreEntrustFlag = false;
                        this.isAllSuccess = false;
                    }
                    else
                    {
                        model.PreEntrustFlag = true;
                    }
                }
            }
            else
            {
                foreach (HangPreBuyModel model in this.lstPreBuy)
                {
                    if (model.IsCheck)
                    {
                        string autoFund = model.IsNoName ? "2" : "1";//0 管理资金，不占委托 1 占委托资金 2 根据具体的资金下单并自动分配资金。实际客户不会使用‘2’
                        int entrustNo ;
                        this.isOK = Eirt.Trade.HangT2.T2Func.SubmitHangEntrust(model.TradeAccount, model.StockCode, model.OrderAmount, model.OrderPrice, "1", "1", autoFund, string.Empty, string.Empty, out resultTemp, out entrustNo);
                        if (!this.isOK)
                        {
                            lastResult = resultTemp;
                            this.isAllSuccess = false;
                            model.PreEntrustFlag = false;
                        }
                        else
                        {
                            model.PreEntrustFlag = true;
                        }
                    }
                }
            }
            result = lastResult;
            return this.isAllSuccess;
        }        

        public override void RefreshCurrent()
        {
            // Queues the removal on the UI thread, because it changes the bound collection.
            Application.Current.Dispatcher.BeginInvoke(new Action(RemovePreEntrust));
        }

        public override void Refresh()
        {
            SubHQ(false);

            // The balance is queried only when an account is selected.
            if (this.SelectAccount != null)
            {
                this.GetBalance(this.StockCode, this.SelectAccount.TradeAccount);
            }
        }
        public override bool CanGetMore()
        {
            // This list has no further pages to load.
            return false;
        }
        #region 内部方法
        /// <summary>
        /// If validation fails, the message is shown, the add action is enabled again and the list
        /// is left unchanged. If it passes, the row is added, a confirmation is shown and the form
        /// is cleared.
        /// </summary>
        private void SubmitLocal()
        {
            EnableLocal = false;
            string result = string.Empty;
            if(!CheckInputCore.CheckXHTYInput(this, this, ref result))
            {
                HsMessageBox.Show(Application.Current.MainWindow, result, EirtConfig.MsgInfo, MessageBoxButton.OK);
                EnableLocal = true;
                return;
            }
            Add2Lst();
            HsMessageBox.Show(Application.Current.MainWindow, IniOperate.GetDisplaySetting("PreBuy", "AddPreOk", enumBizType.Hang), EirtConfig.MsgInfo, MessageBoxButton.OK);
            EnableLocal = true;
            this.ClearData();
        }
        /// <summary>
        /// Copies the current form fields into a new row. PreEntrustFlag starts false because the
        /// row has not been sent yet. SelectAccount is dereferenced here, so it must not be null.
        /// </summary>
        private void Add2Lst()
        {

            HangPreBuyModel model = new HangPreBuyModel()
            {
                StockCode = this.StockCode,
                StockName = this.StockName,
                OrderAmount = this.Amount,
                OrderPrice=this.Price,
                IsNoName=this.IsNoName,
                PreEntrustFlag=false,
                TradeAccount = this.SelectAccount.TradeAccount,
            };
            this.Add2LstInternal(model);
        }


        private void Add2LstInternal(HangPreBuyModel model)
        {
            // Creates the collection on first use; it is assigned to the field, so no LstPreBuy
            // change is raised.
            if (this.lstPreBuy == null)
            {
                this.lstPreBuy = new ObservableCollection<HangPreBuyModel>();
            }
            this.lstPreBuy.Add(model);
        }

        #region 库存列表
        /// <summary>
        /// 全选反选
        /// </summary>
        /// <param name="obj"></param>
        private void SelectCancel(object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (this.lstPreBuy == null || this.lstPreBuy.Count < 1)
            {
                return;
            }
            // The parameter is converted to a number: 1 checks every row, 0 unchecks every row, 10
            // inverts each row, and any other number does nothing. A value that cannot be
            // converted makes Convert.ToInt32 throw.
            int id = Convert.ToInt32(obj);
            switch (id)
            {
                case 1:
                    //全选
                    this.SelectAll();
                    break;
                case 0:
                    //反选
                    this.UnSelectAll();
                    break;
                case 10:
                    this.ReverseAll();
                    break;
                default:
                    break;
            }
        }
        private void ReverseAll()
        {
            foreach (HangPreBuyModel model in this.lstPreBuy)
            {
                model.IsCheck = !model.IsCheck;
            }
        }
        private void UnSelectAll()
        {
            foreach (HangPreBuyModel model in this.lstPreBuy)
            {
                model.IsCheck = false;
            }
        }
        private void SelectAll()
        {
            foreach (HangPreBuyModel model in this.lstPreBuy)
            {
                model.IsCheck = true;
            }
        }

        private void CancelOrder(object obj)
        {
            // Nothing happens on an empty list. Otherwise a null parameter removes only the
            // checked rows, and any non-null parameter clears the whole list.
            if (this.lstPreBuy == null || this.lstPreBuy.Count < 1)
            {
                return;
            }
            if (obj == null)
            {
                this.RemoveSelect();
            }
            else
            {
                this.RemoveAll();
            }
        }

        private void RemoveSelect()
        {
            // Stepping i back after RemoveAt re-examines the row that shifted into the freed slot.
            // With A and B checked and C not: i=0 removes A, B moves to 0 and is checked again at
            // i=0 and removed, then C at 0 stays.
            for (int i = 0; i < this.lstPreBuy.Count; i++)
            {
                if (this.lstPreBuy[i].IsCheck)
                {
                    this.lstPreBuy.RemoveAt(i);
                    i--;
                }
            }
        }
        private void RemovePreEntrust()
        {
            // A row is removed only if it is both checked and flagged as sent; failed rows and
            // unchecked rows stay. The 200 ms pause after each removal runs on the dispatcher
            // thread, because RefreshCurrent queues this method there.
            for (int i = 0; i < this.lstPreBuy.Count; i++)
            {
                if (this.lstPreBuy[i].IsCheck&&this.lstPreBuy[i].PreEntrustFlag)
                {
                    this.lstPreBuy.RemoveAt(i);
                    System.Threading.Thread.Sleep(200);
                    i--;
                }
            }
        }
        private void RemoveAll()
        {
            this.lstPreBuy.Clear();
        }
        #endregion
        #region 委托提交
        private void SubmitPre(object obj)
        {
            // Nothing is sent from an empty list. Otherwise a null parameter sends only the
            // checked rows, and any non-null parameter sends all of them.
            if (this.lstPreBuy == null || this.lstPreBuy.Count < 1)
            {
                return;
            }
            if (obj == null)
            {
                this.SubmitSelectPre();
            }
            else
            {
                this.SubmitAll();
            }
        }

        /// <summary>
        /// Every row is marked checked so that RemovePreEntrust, which requires IsCheck, can remove
        /// the rows that succeed after a send-all.
        /// </summary>
        private void SubmitAll()
        {
            this.isSubmitAll = true;
            this.selectCounter = this.lstPreBuy.Count;
            foreach (HangPreBuyModel model in this.lstPreBuy)
            {
                model.IsCheck = true;
            }
            SingleTradeCore.SendSingleEntrust(this);
        }
        internal void SubmitSelectPre()
        {
            // Counts the checked rows so that GetMsg can show how many will be sent.
            this.selectCounter = 0;
            foreach (HangPreBuyModel model in this.lstPreBuy)
            {
                if (model.IsCheck)
                {
                    this.selectCounter += 1;
                }
            }
            // With no checked row nothing is sent, and isSubmitAll keeps its previous value.
            if (this.selectCounter < 1)
            {
                return;
            }
            this.isSubmitAll = false;
            SingleTradeCore.SendSingleEntrust(this);
        }
        #endregion

        #endregion 
    }
}
