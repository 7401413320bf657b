/*
 * Backs a pick-order page. The constructor fills labels from ini text lists and hides optional
 * controls according to GlobalData and EirtConfig flags. It sets up a PickViewModel with EntrustBS
 * "2" and IsFollow true, configures columns for the hold, asset, deal, order and pick-list grids,
 * and binds the first four to view model sources. On load the five-level and time panels are shown
 * or hidden from HangSettings, the code box gets focus and vm.refreshTrans runs. Typing a digit in
 * the price box clears IsFollow, Enter moves focus forward, and the code box can open the keyboard
 * wizard, which calls back into vm.Update.
 */
using COM.XmlOperate;
using COM.Model;
using HSUCF.WPF.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using EntrustAll.ViewModel;
using COM.Interface;

namespace EntrustAll.View
{
    /// <summary>
    /// PgPickSell.xaml 的交互逻辑
    /// </summary>
    public partial class PgPickSell : Page, IUpdataUC
    {
        /// <summary>
        /// Created at field initialization, so it exists before InitContent runs and before any
        /// grid context is taken from it.
        /// </summary>
        PickViewModel vm = new PickViewModel();
        public PgPickSell()
        {
            InitializeComponent();
            
            // Runs before the visibility and width tweaks below; if the ini part list is missing
            // it returns early and the XAML defaults stay.
            this.InitContent();
            //初始化代码
            //班内无名账户：服务器配置使支持无名账户|存在无名账户|隐藏无名账户档位
            if (GlobalData.CanNoName == false)
            {
                // Hidden, unlike Collapsed, keeps the checkbox's layout space.
                this.chkShowName.Visibility = Visibility.Hidden;
            }
            //配置文件指定不显示跟价个数界面
            if (EirtConfig.ShowFollow == false)
            {
                //2-持续跟价数量（1--3）界面不显示
                this.chkFollow.Visibility = Visibility.Collapsed;
                //3-跟价设置和摘单价格共用一个界面
                var binding = new Binding
                {
                    Path = new PropertyPath("ActualWidth"),
                    Source = this.txtCode,
                    Mode = BindingMode.OneWay
                };

                // OneWay binding makes the price box track the code box's actual width as layout
                // changes.
                this.txtPrice.SetBinding(FrameworkElement.WidthProperty, binding);
            }

            this.DataContext = vm;
            // Set after DataContext is assigned; IsFollow starts true and is cleared by
            // TxtPrice_KeyDown.
            vm.EntrustBS = "2";
            vm.IsFollow = true;

            //指定成交表格的列
            FormatterHelper.DisplayDatagrid(this.dgDeal.Columns, "dgvHangDeal", Erit.SpotSale.T2.T2FuncCons.QueryTodayDeal);
            //指定资金表格的列
            FormatterHelper.DisplayDatagrid(this.dgAsset.Columns, "dgvSpotSaleQuery", Erit.SpotSale.T2.T2FuncCons.QueryAsset);
            //指定填充头寸界面的内容
            FormatterHelper.DisplayDatagrid(this.dgHold.Columns, "dgvHangHold", Erit.SpotSale.T2.T2FuncCons.QueryHold);
            //指定委托表格的列
            FormatterHelper.DisplayDatagrid(this.dgOrder.Columns, "dgvHangOrder", Erit.SpotSale.T2.T2FuncCons.QueryTodayOrder);

            // Hold and asset grids share one source, vm.EntrustDg, while deal and order use their
            // own view models.
            this.dgHold.DataContext = vm.EntrustDg;
            this.dgAsset.DataContext = vm.EntrustDg;
            this.dgDeal.DataContext = vm.VmDeal;
            this.dgOrder.DataContext = vm.VmOrder;
            //摘单的挂单列表
            FormatterHelper.DisplayDatagrid(this.dgData.Columns, "dgvHangTradeList", Eirt.Trade.HangT2.T2FuncCons.QueryHangList);
        }

        /// <summary>
        /// 更新交易显示设置
        /// </summary>
        private void UpdateTradeSetting()
        {
            XmlGrobal.OrdRansact["Hang"]["IsShowTimePostion"] = false;
        }
        /// <summary>
        /// 输入时锁定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtPrice_KeyDown(object sender, KeyEventArgs e)
        {
            //锁定
            if (EIRT.Controls.BizHelper.PriceHelper.IsNumberKey(e.Key))
            {
                // Only keys that PriceHelper.IsNumberKey accepts clear it; nothing here sets it
                // back to true.
                vm.IsFollow = false;
            }
        }

        private void InitContent()
        {
            List<Tuple<string, string>> listContent = IniOperate.GetPagePartList(enumBizType.Hang, "Sell");
            if (listContent == null)
            {
                return;
            }

            this.txtCode.LabelContent = IniOperate.GetContentStr(listContent, "Code");
            this.txtName.Text = IniOperate.GetContentStr(listContent, "Name");
            this.cmbAccount.LabelContent = IniOperate.GetContentStr(listContent, "Account");
            // These three labels are fixed strings rather than ini lookups.
            this.txtPrice.LabelContent = "摘单价格：";
            this.txtBalance.Text = IniOperate.GetContentStr(listContent, "CanUseBalance");
            this.txtAmount.LabelContent = "摘单数量：";
            this.txtCanAmount.Text = "最大可摘数量：";
            this.btnAll.Content = IniOperate.GetContentStr(Eirt.Trade.HangCtrl.CNResource.LstEntrustBase, "BtnAmountAll");
            this.btn2.Content = IniOperate.GetContentStr(Eirt.Trade.HangCtrl.CNResource.LstEntrustBase, "BtnAmount2");
            this.btn3.Content = IniOperate.GetContentStr(Eirt.Trade.HangCtrl.CNResource.LstEntrustBase, "BtnAmount3");
            this.btn4.Content = IniOperate.GetContentStr(Eirt.Trade.HangCtrl.CNResource.LstEntrustBase, "BtnAmount4");
            this.btnSubmit.Content = IniOperate.GetContentStr(listContent, "BtnSubmit");
            //用字符串方式获取
            if (Eirt.Trade.HangCtrl.CNResource.LstEntrustBase == null)
            {
                // Leaves the function list box empty and the checkbox text unchanged when the
                // shared list is null.
                return;
            }
            this.lstBoxFunc.Items.Add(IniOperate.GetContentStr(Eirt.Trade.HangCtrl.CNResource.LstEntrustBase, "Hold"));
            this.lstBoxFunc.Items.Add(IniOperate.GetContentStr(Eirt.Trade.HangCtrl.CNResource.LstEntrustBase, "Order"));
            this.lstBoxFunc.Items.Add(IniOperate.GetContentStr(Eirt.Trade.HangCtrl.CNResource.LstEntrustBase, "Asset"));
            this.lstBoxFunc.Items.Add(IniOperate.GetContentStr(Eirt.Trade.HangCtrl.CNResource.LstEntrustBase, "Deal"));
            this.chkShowName.Content = IniOperate.GetContentStr(Eirt.Trade.HangCtrl.CNResource.LstEntrustBase, "NoName");
        }

        private void LoadBase(object sender, RoutedEventArgs e)
        {
            // Update is the public IUpdataUC method; calling it here applies the panel settings on
            // each load.
            Update();
            // Focus comes before SelectAll so that typing a new code replaces the old one.
            this.txtCode.Focus();
            this.txtCode.SelectAll();

            //刷新交易所
            vm.refreshTrans();
        }

        /// <summary>
        /// 更新界面显示
        /// </summary>
        public void Update()
        {
            //五档行情区
            EIRT.Controls.BizHelper.PriceHelper.ShowHide(ctrlPostion, Eirt.Trade.HangCtrl.HangSettings.IsShowFivePostion);
            EIRT.Controls.BizHelper.PriceHelper.ShowHide(ctrlTime, Eirt.Trade.HangCtrl.HangSettings.IsShowTimePostion);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            var focuseElement = e.OriginalSource as UIElement;
            //隐藏名称为回车会勾选
            if (!(focuseElement is Button) 
                && e.Key == Key.Return
                && this.chkShowName.IsKeyboardFocusWithin == false)
            {
                // Marking Handled in this preview stage keeps Enter from reaching the focused
                // control; Buttons and the hide-name checkbox are excluded, so Enter still acts on
                // them.
                e.Handled = true;
                //回车作焦点转移
                focuseElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// 输入键盘精灵
        /// </summary>
        private void ShowKeyboardWizard(object sender, KeyEventArgs e)
        {
            //判断是否允许显示键盘精灵
            if (Eirt.Trade.HangCtrl.HangSettings.IsUseKeyboard)
            {
                // The wizard always works on the code box, whatever raised the key event, and
                // vm.Update is its callback.
                var element = this.txtCode;
                if (element == null)
                    return;
                //刷新表格
                EIRT.Controls.ContrlOperate.TradeOperate.ShowKeyboardWizard(element, e.Key, vm.Update, element.Text, 1);
            }
        }

        private void dgHold_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void chkShowName_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate state also sets IsHideName to
            // false.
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
