/*
 * Counterpart of the buy page that builds its DelistEntrustViewModel with false and passes "1" as
 * the second WinHangTrade argument. The constructor binds the quote ladder, order grid and page to
 * view models. A click on a ladder price row forwards that row's index and amount with
 * EirtConfig.PickFlag. The button path converts and validates the typed amount and passes false
 * and 0 instead. Neither path opens the dialog while viewModel.CurStock is null.
 */
using COM.XmlOperate;
using EIRT.Controls.Dialog.View;
using COM.Model;
using HSUCF.WPF.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EIRT.Controls.ViewModel;
using EntrustAll.ViewModel;

namespace EntrustAll.View
{
    /// <summary>
    /// PgDelistSell.xaml 的交互逻辑
    /// </summary>
    public partial class PgDelistSell : Page
    {
        /// <summary>
        /// Supplies the selected stock (CurStock) and the order grid source (VmOrder) used below.
        /// </summary>
        DelistEntrustViewModel viewModel;

        public PgDelistSell()
        {
            InitializeComponent();
            //加载委托设置
            FormatterHelper.DisplayDatagrid(this.dgOrder.Columns, "dgvHangOrder", Erit.SpotSale.T2.T2FuncCons.QueryTodayOrder);
            //设置ViewModel
            viewModel = new DelistEntrustViewModel(false);
            //设置界面
            this.postion.DataContext = FivePostionViewModel.GetInstance();
            this.dgOrder.DataContext = viewModel.VmOrder;
            //设置页面的DataContext
            this.DataContext = viewModel;
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Selecting first means typing overwrites the previous amount.
            this.numAmount.SelectAll();
            this.numAmount.Focus();
        }

        void tbl_Price_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var element = sender as TextBlock;
            if (element == null) return;

            var model = element.DataContext as FivePostionModel;
            if (model == null) return;

            // Here the stock is checked before the amount, so with no stock a zero-amount row
            // returns without refocusing the amount box.
            if (viewModel.CurStock == null) return;
            //如果为0则返回
            if (model.EntrustAmount <= 0)
            {
                this.numAmount.Focus();
                return;
            }
            //下单
            Window win = new WinHangTrade(viewModel.CurStock, "1", 
                EirtConfig.PickFlag, model.EntrustIndex, false, (int)model.EntrustAmount);
            win.Owner = Application.Current.MainWindow;
            win.ShowDialog();
        }

        /// <summary>
        /// 点击挂卖
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ShowDelist_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            //检查输入的正确性
            var amount = this.numAmount.Value.GetValueOrDefault();
            //检查数量是否为0
            var checkAmountZero = amount == Decimal.Zero;
            var intAmount = 0;
            try
            {
                // Truncates toward zero: 5.9 gives 5 and 0.5 gives 0; anything outside Int32 range
                // throws and lands in the catch.
                intAmount = Decimal.ToInt32(amount);
            }
            catch
            {
                // Only a nonzero amount that failed conversion shows the over-limit tip.
                if (!checkAmountZero)
                {
                    string sMsg = IniOperate.GetDisplaySetting("TipBase", "DelistOverLimit", enumBizType.Hang);
                    HsMessageBox.Show(Application.Current.MainWindow, sMsg, EirtConfig.MsgInfo, MessageBoxButton.OK);
                    return;
                }
            }
            // Catches zero, negative and sub-one amounts such as -3 or 0.5, then refocuses the
            // amount box for correction.
            if (intAmount <= 0)
            {
                string sMsg = IniOperate.GetDisplaySetting("TipBase", "DelistGreaterThan0", enumBizType.Hang);
                HsMessageBox.Show(Application.Current.MainWindow, sMsg, EirtConfig.MsgInfo, MessageBoxButton.OK);
                this.numAmount.Focus();
                return;
            }
            // Amount errors take precedence; the missing-stock tip appears only once the amount is
            // valid.
            if (viewModel.CurStock == null)
            {
                string sMsg = IniOperate.GetDisplaySetting("TipBase", "MustSelect1Record", enumBizType.Hang);
                HsMessageBox.Show(Application.Current.MainWindow, sMsg, EirtConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }
            //下单
            Window win = new WinHangTrade(viewModel.CurStock, "1",
                   false, 0, false, intAmount);
            // With the main window as owner, the modal dialog stays above it until closed.
            win.Owner = Application.Current.MainWindow;
            win.ShowDialog();
        }
    }
}
