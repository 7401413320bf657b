/*
 * Code-behind for a page where the user picks orders from a list in a buy or sell direction. The
 * constructor sets the labels for that direction, applies column and visibility settings, binds
 * the page to a PickViewModel and subscribes to its focus requests. The view model then moves
 * focus by calling setCurFoucus or raising PriceFocus. Keyboard handlers make Enter advance focus
 * between inputs, make Enter on a grid row toggle that row's IsCheck, and make Left jump to the
 * submit button, whose highlight is undone using the brush captured at construction.
 */
using COM.Interface;
using COM.Model;
using COM.TradeCore;
using COM.XmlOperate;
using EIRT.Controls;
using EIRT.Controls.ContrlOperate;
using EIRT.Controls.Dialog.Model;
using EIRT.Controls.BizHelper;
using EntrustAll.ViewModel;
using Eirt.Trade.HangCtrl;
using Eirt.Trade.HangT2;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using EIRT.Controls.Dialog;

namespace EntrustAll.View
{
    /// <summary>
    /// PgPickBuy.xaml 的交互逻辑
    /// </summary>
    public partial class PgPickBuy : Page, IUpdataUC
    {
        /// <summary>
        /// The view model serves as the DataContext and as the source of the focus callbacks the
        /// constructor subscribes to.
        /// </summary>
        PickViewModel vm = new PickViewModel();
        SolidColorBrush brush;
        public PgPickBuy(string entrustBs)
        {
            InitializeComponent();
            // Captures the submit button's original background so BtnSubmit_LostFocus can restore
            // it after the focus highlight has replaced it.
            brush = (SolidColorBrush)btnSubmit.Background;
            InitBuyContent(entrustBs);
            //XML设置名称列显示和隐藏
            COM.XmlOperate.FormatterHelper.DisplayDatagrid(dgData.Columns, "dgvHangTradeList", T2FuncCons.QueryHangList);
            // Visibility.Hidden keeps the checkbox's layout space, unlike the Collapsed used for
            // chkFollow below.
            if (!GlobalData.CanNoName)
            {
                this.chkShowName.Visibility = Visibility.Hidden;
            }
            if (!COM.Model.EirtConfig.ShowFollow)
            {
                chkFollow.Visibility = Visibility.Collapsed;
                //跟踪隐藏了，价格与标尺对齐
                Binding bd = new Binding { Path = new PropertyPath("ActualWidth"), Source = txtCode, Mode = BindingMode.OneWay };
                txtPrice.SetBinding(WidthProperty, bd);
            }
            DataContext = vm;
            //设置焦点
            this.vm.setCurFoucus += new SetCurFoucusDelegate(setCurFoucus);
            vm.PriceFocus += () => txtPrice.Focus();
            vm.SetPriceFocus();
            //设置摘单的方向
            vm.EntrustBS = entrustBs;
            txtPrice.KeyDown += TxtPrice_KeyDown;
        }

        void UpdateTradeSetting()
        {
            // Writes false into the global XML trade settings under Hang/IsShowTimePostion.
            COM.XmlOperate.XmlGrobal.OrdRansact["Hang"]["IsShowTimePostion"] = false;
        }

        private void TxtPrice_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void InitBuyContent(string bs)
        {
            // "1" applies the buy colour and the buy labels, ending with "买入" on the submit
            // button, and "2" applies the sell ones; any other value leaves the labels from the
            // XAML.
            if (bs == "1")
            {
                txtCode.LabelFontBrush = Application.Current.Resources["ssBuyColor"] as SolidColorBrush;
                txtDelistAmount.Text = "卖方挂单：";
                txtCanAmount.Text = "可买数量：";
                txtEnabledAmount.Text = "最大可摘数量：";
                txtAmount.LabelContent = "摘单数量：";
                btnSubmit.Content = "买入";
            }
            else if (bs == "2")
            {
                txtCode.LabelFontBrush = Application.Current.Resources["ssSellColor"] as SolidColorBrush;
                txtDelistAmount.Text = "买方挂单：";
                txtAmount.LabelContent = "摘单数量：";
                txtCanAmount.Text = "可卖数量：";
                txtEnabledAmount.Text = "最大可摘数量：";
                btnSubmit.Content = "卖出";
            }
            // If the INI page list is null, the method returns here, so the hard-coded price label
            // and the amount-button and checkbox texts below are skipped too.
            List<Tuple<string, string>> listContent = IniOperate.GetPagePartList(COM.XmlOperate.enumBizType.Hszr, "Buy");
            if (listContent == null)
            {
                return;
            }
            this.txtCode.LabelContent = IniOperate.GetContentStr(listContent, "Code");
            this.txtName.Text = IniOperate.GetContentStr(listContent, "Name");
            this.cmbAccount.LabelContent = IniOperate.GetContentStr(listContent, "Account");
            this.txtPrice.LabelContent = "摘单价格：";
            this.txtBalance.Text = IniOperate.GetContentStr(listContent, "CanUseBalance");
            this.btnAll.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmountAll");

            this.btn2.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmount2");

            this.btn3.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmount3");

            this.btn4.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "BtnAmount4");

            // This null check covers only the checkbox text; the four button lookups above already
            // read LstEntrustBase.
            if (CNResource.LstEntrustBase == null)
            {
                return;
            }
            chkShowName.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, "NoName");
        }

        /// <summary>
        /// 载入基础信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadBase(object sender, RoutedEventArgs e)
        {
            // Refreshes the quote panels, puts the caret in the code box with its text selected so
            // typing replaces it, then asks the view model to refresh.
            Update();
            txtCode.Focus();
            txtCode.SelectAll();

            this.vm.refreshTrans();
        }

        /// <summary>
        /// 更新UI
        /// </summary>
        public void Update()
        {
            // Shows or hides the five-level panel and the time panel from the current HangSettings
            // flags.
            PriceHelper.ShowHide(this.ctrlPostion, HangSettings.IsShowFivePostion);
            PriceHelper.ShowHide(this.ctrlTime, HangSettings.IsShowTimePostion);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            UIElement element = e.OriginalSource as UIElement;
            // Enter on anything but a Button is handled here and moves focus to the next control,
            // so Buttons still respond to Enter normally.
            if (element is Button == false && e.Key == Key.Return)
            {
                // While focus is inside chkShowName, Enter is not intercepted and reaches the
                // checkbox.
                if (!chkShowName.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

            }
        }

        private void ShowKeyboardWizard(object sender, KeyEventArgs e)
        {
            if (HangSettings.IsUseKeyboard)
            {
                // Only when keyboard wizard use is enabled; vm.Update is passed as the callback
                // along with the current code text.
                TradeOperate.ShowKeyboardWizard(this.txtCode, e.Key, this.vm.Update, this.txtCode.Text, 1);
            }
        }

        private void dgHold_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }



        private void DgData_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void DgData_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        private void DgData_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter toggles IsCheck on the selected HangTradeModel, and with no selection it does
            // nothing.
            if (e.Key == Key.Return)
            {
                if (dgData.SelectedItem == null)
                {
                    return;
                }

                HangTradeModel model = (HangTradeModel)dgData.SelectedItem;
                if (model != null)
                {
                    if (model.IsCheck)
                    {
                        model.IsCheck = false;
                    }
                    else
                    {
                        model.IsCheck = true;
                    }
                }

            }
        }

        private void DgData_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// "1" focuses the grid's first row and its cell at column index 1 when the grid has items,
        /// "2" focuses the submit button, and other values do nothing; exceptions are logged, not
        /// rethrown.
        /// </summary>
        public void setCurFoucus(string type)
        {
            try
            {
                if (type == "1")
                {
                    if (this.dgData.Items != null && this.dgData.Items.Count > 0)
                    {
                        this.dgData.Focus();
                        this.dgData.SelectedIndex = 0;
                        // The row container can be null if it has not been generated yet, in which
                        // case no cell is focused.
                        DataGridRow row = DatagridOperate.GetRow(dgData, 0);
                        if (row != null)
                        {
                            row.IsSelected = true;
                            dgData.ScrollIntoView(row);
                            DataGridCellsPresenter dataPresent = GetVisualChild<DataGridCellsPresenter>(row);
                            DataGridCell cell = (DataGridCell)dataPresent.ItemContainerGenerator.ContainerFromIndex(1);

                            // A cell that is not yet realized returns null, so column 1 is
                            // scrolled into view and the lookup is repeated.
                            if (cell == null)
                            {
                                dgData.ScrollIntoView(row, dgData.Columns[1]);
                                cell = (DataGridCell)dataPresent.ItemContainerGenerator.ContainerFromIndex(1);
                            }
                            cell.Focus();
                        }
                    }
                }
                else if (type == "2")
                {
                    this.btnSubmit.Focus();
                }
            }
            catch (Exception ex)
            {
                UcfContext.LogException(ex, null);
            }
        }

        /// <summary>
        /// Depth-first search that returns the first descendant of type T in child order, or
        /// default(T) when there is none.
        /// </summary>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // For example, for a row whose first child has no T inside it, the loop moves on to
            // the second child and returns the first T found in that subtree.
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        private void Page_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left)
            {
                btnSubmit.Focus();
                // The hover brush is set here as well as in BtnSubmit_GotFocus, so the highlight
                // appears even if the button already had focus.
                btnSubmit.Background = btnSubmit.BackgroundMouseOverBrush;
            }
        }

        private void PnlDelist_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left)
            {
                this.btnSubmit.Focus();
            }
        }

        private void BtnSubmit_GotFocus(object sender, RoutedEventArgs e)
        {
            btnSubmit.Background = btnSubmit.BackgroundMouseOverBrush;
            btnSubmit.Foreground = Brushes.White;
        }

        private void BtnSubmit_LostFocus(object sender, RoutedEventArgs e)
        {
            // Restores the background saved in the constructor; the foreground goes back to black.
            btnSubmit.Background = brush;
            btnSubmit.Foreground = Brushes.Black;
        }

        private void chkShowName_Click(object sender, RoutedEventArgs e)
        {
            // A null (indeterminate) IsChecked counts as unchecked, so IsHideName becomes false.
            if (chkShowName.IsChecked == true)
            {
                GlobalData.IsHideName = true;
            }
            else
            {
                GlobalData.IsHideName = false;
            }
        }
    }
}
