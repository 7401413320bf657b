/*
 * Code-behind for the sell-order page, built like the buy page. The constructor fills labels from
 * the Sell ini page part, hides optional controls, makes a HangSellViewModel the DataContext and
 * connects the quote panels, price box and four grids to it. Unlike the buy page, it sets no label
 * brush and wires no price-focus event. LoadBase reapplies panel visibility, focuses the code box
 * and triggers a view-model refresh.
 */
using COM.Interface;
using COM.Model;
using COM.TradeCore;
using COM.XmlOperate;
using Eirt.Trade.HangCtrl;
using EIRT.Controls.ContrlOperate;
using EIRT.Controls.BizHelper;
using EIRT.Controls.View;
using EntrustAll.ViewModel;
using Erit.SpotSale.T2;
using HSUCF.WPF.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace EntrustAll.View
{
    /// <summary>
    /// PgEntrustSell.xaml 的交互逻辑
    /// </summary>
    public partial class PgEntrustSell : Page, IUpdataUC
    {
        /// <summary>
        /// The one view model for this page; the grids below are bound to its EntrustDg, VmDeal and
        /// VmOrder members.
        /// </summary>
        HangSellViewModel vm = new HangSellViewModel();

        public PgEntrustSell()
        {
            InitializeComponent();
            InitContent();

            if (!GlobalData.CanNoName) chkShowName.Visibility = Visibility.Collapsed;
            // When following is not offered, the checkbox stays Hidden so it keeps its slot, and
            // the price box width tracks the code box through a OneWay ActualWidth binding.
            if (!EirtConfig.ShowFollow)
            {
                chkFollow.Visibility = Visibility.Hidden;
                Binding binding = new Binding("ActualWidth") { Source = txtCode, Mode = BindingMode.OneWay };
                txtPrice.SetBinding(HsNumericUpDown.WidthProperty, binding);
            }
            // No PriceFocus handler is attached here, so the view model cannot move focus into the
            // price box on this page.
            this.DataContext = vm;

            // Clicks on either quote panel go to vm.DealClick with the price kind and value.
            // Closing the time panel only records the setting.
            ctrlTime.PriceClick += new Action<EntrustParaType, decimal>(vm.DealClick);
            ctrlTime.Close += UpdateTradeSetting;
            ctrlPostion.PriceClick += new Action<EntrustParaType, decimal>(vm.DealClick);

            txtPrice.KeyDown += TxtPrice_KeyDown;

            FormatterHelper.DisplayDatagrid(dgDeal.Columns, "dgvHangDeal", T2FuncCons.QueryTodayDeal);
            FormatterHelper.DisplayDatagrid(dgAsset.Columns, "dgvSpotSaleQuery", T2FuncCons.QueryAsset);
            FormatterHelper.DisplayDatagrid(dgHold.Columns, "dgvHangHold", T2FuncCons.QueryHold);
            FormatterHelper.DisplayDatagrid(dgOrder.Columns, "dgvHangOrder", T2FuncCons.QueryTodayOrder);

            // The hold and asset grids share one EntrustDg data context, while deals and orders
            // each have a separate view model.
            dgHold.DataContext = vm.EntrustDg;
            dgAsset.DataContext = vm.EntrustDg;
            dgDeal.DataContext = vm.VmDeal;
            dgOrder.DataContext = vm.VmOrder;
        }

        //用户关闭了卖出快捷
        private void UpdateTradeSetting()
        {
            // Writes the same Hang IsShowTimePostion key as the buy page; ctrlTime is not hidden
            // by this method.
            XmlGrobal.OrdRansact["Hang"]["IsShowTimePostion"] = false;
        }

        //边动就不跟随了
        private void TxtPrice_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys that PriceHelper.IsNumberKey accepts stop price following; other keys leave
            // IsFollow as it was.
            if (PriceHelper.IsNumberKey(e.Key)) vm.IsFollow = false;
        }

        #region 切换到本面板时，界面操作

        private void InitContent()
        {
            var page = IniOperate.GetPagePartList(enumBizType.Hang, "Sell");
            // A missing Sell page part leaves all labels at their XAML defaults and the function
            // list empty.
            if (page == null) return;

            txtCode.LabelContent = IniOperate.GetContentStr(page, "Code");
            txtName.Text = IniOperate.GetContentStr(page, "Name");
            cmbAccount.LabelContent = IniOperate.GetContentStr(page, "Account");
            txtPrice.LabelContent = IniOperate.GetContentStr(page, "Price");
            txtBalance.Text = IniOperate.GetContentStr(page, "CanUseBalance");
            txtAmount.LabelContent = IniOperate.GetContentStr(page, "Amount");
            txtCanAmount.Text = IniOperate.GetContentStr(page, "CanEntrustAmount");
            // Quantity button captions are read from the shared entrust resources, not from the
            // Sell page part.
            btnAll.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmountAll");
            btn2.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmount2");
            btn3.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmount3");
            btn4.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmount4");
            btnSubmit.Content = IniOperate.GetContentStr(page, "BtnSubmit");

            // hslistbox
            if (CNResource.LstEntrustBase == null) return;
            // Reached only when the shared resource list is non-null. The four entries are
            // appended in Hold, Order, Asset, Deal order.
            lstBoxFunc.Items.Add(IniOperate.GetContentStr(CNResource.LstEntrustBase, "Hold"));
            lstBoxFunc.Items.Add(IniOperate.GetContentStr(CNResource.LstEntrustBase, "Order"));
            lstBoxFunc.Items.Add(IniOperate.GetContentStr(CNResource.LstEntrustBase, "Asset"));
            lstBoxFunc.Items.Add(IniOperate.GetContentStr(CNResource.LstEntrustBase, "Deal"));
            chkShowName.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "NoName");
        }
        #endregion

        #region 加载 & 刷新

        /// <summary>
        /// Visibility is reapplied before focusing the code box. Selecting its text lets a new code
        /// overwrite the old one.
        /// </summary>
        void LoadBase(object sender, RoutedEventArgs e)
        {
            Update();
            txtCode.Focus(); txtCode.SelectAll();
            vm.refreshTrans();
        }

        public void Update()
        {
            PriceHelper.ShowHide(ctrlPostion, HangSettings.IsShowFivePostion);
            PriceHelper.ShowHide(ctrlTime, HangSettings.IsShowTimePostion);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            UIElement uie = e.OriginalSource as UIElement;
            // Turns Enter into move-to-next-control for everything except buttons and the name
            // checkbox, and marks the key handled so it goes no further.
            if (!(uie is Button) && e.Key == Key.Return && !chkShowName.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                uie.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                return;
            }
        }

        // 启用软键盘操作
        private void ShowKeyboardWizard(object sender, KeyEventArgs e)
        {
            // The soft keyboard opens only when HangSettings.IsUseKeyboard is set, with vm.Update
            // as the callback.
            if (HangSettings.IsUseKeyboard)
                TradeOperate.ShowKeyboardWizard(txtCode, e.Key, vm.Update, txtCode.Text, 1);
        }

        private void dgHold_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Handled is set before the view-model call, so the double-click counts as handled
                // even if DgDoubleClick throws and the catch swallows it.
                e.Handled = true;
                vm.DgDoubleClick(dgHold.SelectedItem);
            }
            catch
            { return; }
        }
        private void chkShowName_Click(object sender, RoutedEventArgs e)
        {
            // An unchecked or indeterminate checkbox both clear IsHideName, since only true sets
            // it.
            if (chkShowName.IsChecked == true)
            {
                GlobalData.IsHideName = true;
                return;
            }
            GlobalData.IsHideName = false;
        }
        #endregion
    }
}
