/*
 * Code-behind for a pre-order sell page. It loads labels from the "Sell" INI section, applies the
 * same flag-driven checkbox hiding and grid column setup as the buy page, and binds to a
 * PreSellViewModel. The time and five-level controls both send price clicks to the view model.
 * Closing the time control turns its display setting off. Enter advances focus, typed digits in
 * the price box turn follow mode off, and grid double-clicks forward the selected row to the view
 * model. Update toggles the quote panels from HangSettings on load and through IUpdataUC.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using COM.Interface;
using COM.Model;
using COM.Model.TradeModel;
using COM.XmlOperate;
using EIRT.Controls;
using EIRT.Controls.BizHelper;
using ContrlOperate = EIRT.Controls.ContrlOperate;
using Eirt.Trade.HangCtrl;

namespace EntrustAll.View
{
/// <summary>
/// PgPreSell.xaml 的交互逻辑
/// </summary>
public partial class PgPreSell : Page, IUpdataUC
{

    /// <summary>
    /// ViewModel
    /// </summary>
    EntrustAll.ViewModel.PreSellViewModel vm;

    public PgPreSell()
	{
        InitializeComponent();

        // If the "Sell" section is missing, every label keeps its XAML text; unlike the buy page,
        // no label brush is set here.
        InitContent();

        if (!GlobalData.CanNoName)
        {
            chkShowName.Visibility = System.Windows.Visibility.Hidden;
        }

        if (!EirtConfig.ShowFollow)
        {
            // Collapsed removes the follow checkbox from layout, and the price box width then
            // follows the code box's ActualWidth one way.
            chkFollow.Visibility = System.Windows.Visibility.Collapsed;

            Binding lableBind = new Binding()
            {
                Path = new PropertyPath("ActualWidth"),
                Source = txtCode,
                Mode = BindingMode.OneWay
            };

            txtPrice.SetBinding(FrameworkElement.WidthProperty, lableBind);
        }        

        FormatterHelper.DisplayDatagrid(dgPreSell.Columns, "dgvHangPreEntrust", 990000);

        FormatterHelper.DisplayDatagrid(dgHold.Columns, "dgvHangHold", Erit.SpotSale.T2.T2FuncCons.QueryHold);

        vm = new EntrustAll.ViewModel.PreSellViewModel();
        this.DataContext = vm;
        // The hold grid binds to vm.EntrustDg, not to the page-level view model.
        dgHold.DataContext = vm.EntrustDg;

        // Both quote controls route price clicks into the same vm.DealClick.
        ctrlTime.PriceClick += vm.DealClick;
        ctrlTime.Close += this.UpdateTradeSetting;

        ctrlPostion.PriceClick += vm.DealClick;

        txtPrice.KeyDown += TxtPrice_KeyDown;
	}

    void UpdateTradeSetting()
    {
        // Writes false to the IsShowTimePostion entry under the GlobalVar.Hang key of the order
        // settings.
        XmlGrobal.OrdRansact[GlobalVar.Hang]["IsShowTimePostion"] = false;
    }

    void TxtPrice_KeyDown(object sender, KeyEventArgs e)
    {
        if (PriceHelper.IsNumberKey(e.Key))
        {
            // Only number keys clear follow mode; other keys leave it unchanged.
            vm.IsFollow = false;
        }
    }

	void InitContent()
    {
        List<Tuple<string, string>> lst = IniOperate.GetPagePartList(enumBizType.EntrustAll, "Sell");

        if (lst == null)
            return;

        txtCode.LabelContent = IniOperate.GetContentStr(lst, GlobalVar.Code);

        txtName.Text = IniOperate.GetContentStr(lst, GlobalVar.Name);

        cmbAccount.LabelContent = IniOperate.GetContentStr(lst, GlobalVar.Account);

        txtPrice.LabelContent = IniOperate.GetContentStr(lst, GlobalVar.Price);

        txtBalance.Text = IniOperate.GetContentStr(lst, GlobalVar.CanUseBalance);

        txtAmount.LabelContent = IniOperate.GetContentStr(lst, GlobalVar.Amount);

        txtCanAmount.Text = IniOperate.GetContentStr(lst, GlobalVar.CanEntrustAmount);

        // The amount buttons and the anonymous checkbox use the shared CNResource.LstEntrustBase
        // list rather than the page's section.
        btnAll.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, GlobalVar.BtnAmountAll);

        btn2.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, GlobalVar.BtnAmount2);

        btn3.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, GlobalVar.BtnAmount3);

        btn4.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, GlobalVar.BtnAmount4);

        btnSubmit.Content = IniOperate.GetContentStr(lst, GlobalVar.BtnSubmit);

        chkShowName.Content = IniOperate.GetContentStr(CNResource.LstEntrustBase, GlobalVar.NoName);
    }

	void LoadBase(object sender, RoutedEventArgs e)
    {
        // Applies the panel visibility first, then focuses the code box and selects its text so
        // the first typed code replaces the old one.
        Update();

        this.txtCode.Focus();
        txtCode.SelectAll();
    }

    /// <summary>
    /// 当窗体处于激活状态下更新函数
    /// </summary>
    public void Update()
    {
        PriceHelper.ShowHide(ctrlPostion, HangSettings.IsShowFivePostion);
        PriceHelper.ShowHide(ctrlTime, HangSettings.IsShowTimePostion);
    }

    void ShowKeyboardWizard(object sender, KeyEventArgs e)
    {
        if (HangSettings.IsUseKeyboard)
        {
            // This acts only when the keyboard wizard setting is on. The wizard receives the code
            // box, the key, vm.Update as its callback, the current text and the value 1.
            ContrlOperate.TradeOperate.ShowKeyboardWizard
                (txtCode, e.Key, vm.Update, txtCode.Text, 1);
        }
    }

    /// <summary>
    /// TAB 键和Enter处理
    /// </summary>
    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        base.OnPreviewKeyDown(e);
        UIElement elem = e.OriginalSource as UIElement;

        // Enter on a button or inside the anonymous checkbox passes through unchanged. Elsewhere
        // it is consumed and focus moves to the next element.
        if (!(elem is Button) && e.Key == Key.Return && !chkShowName.IsKeyboardFocusWithin)
        {
            e.Handled = true;
            elem.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }

    private void dgPreSell_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (vm == null)
            return;

        var SelectModel = dgPreSell.SelectedItem;
        // Sell rows are also expected as HangPreBuyModel; null or other row types are ignored
        // before vm.SubmitSelect.
        if (SelectModel == null || !(SelectModel is HangPreBuyModel))
        {
            return;
        }

        HangPreBuyModel model = SelectModel as HangPreBuyModel;
        if (model == null)
        {
            return;
        }

        vm.SubmitSelect(model);
    }

    private void dgHold_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        try
        {
            // Exceptions from DgDoubleClick are swallowed, and Handled then stays false.
            vm.DgDoubleClick(dgHold.SelectedItem);
            e.Handled = true;
        }
        catch
        { }        
    }
}
}
