/*
 * Builds the tabbed shell: each page sits in a Frame inside a tab, with the page itself kept in
 * the tab's Tag so that selection changes can reach its view model. Switching tabs unloads the
 * previous page's model, then loads, updates and shows quotes for the new one, each as its types
 * allow. The stock box publishes the chosen stock with snapshot prices to Database.QuoteStock.
 * Export writes the current page's data to a CSV file.
 */
using System.Windows;
using System.Windows.Controls;
using COM.Interface;
using COM.Model;
using DB.Database;
using EIRT.Controls.BizHelper;
using EIRT.Controls.ViewModel;
using EntrustAll.View;
using Hundsun.Framework.H5Common;
using HSUCF.WPF.Controls;
using Microsoft.Win32;

namespace EntrustAll.Start
{
    /// <summary>
    /// 主窗口：每个页面一个标签页，行情商品选择，导出
    /// </summary>
    public partial class MainWindow : Window
    {
        private Page curPage;

        public MainWindow()
        {
            InitializeComponent();
            this.AddPage("挂牌买入", new PgEntrustBuy());
            this.AddPage("挂牌卖出", new PgEntrustSell());
            this.AddPage("摘单买入", new PgPickBuy("1"));
            this.AddPage("摘单卖出（简版）", new PgPickBuy("2"));
            this.AddPage("摘单卖出", new PgPickSell());
            this.AddPage("摘牌买入", new PgDelistBuy());
            this.AddPage("摘牌卖出", new PgDelistSell());
            this.AddPage("预买入", new PgPreBuy());
            this.AddPage("预卖出", new PgPreSell());
            this.AddPage("撤单", new PgCancelOrder());
            this.cmbStock.ItemsSource = MarketHelper.LstStock;
        }

        private void AddPage(string header, Page page)
        {
            // Content holds the Frame, so Tag keeps a direct reference to the page for later
            // casts.
            this.tabPages.Items.Add(new TabItem { Header = header, Content = new Frame { Content = page }, Tag = page });
        }

        //切换标签页：离开的页面卸载，显示的页面加载
        private void tabPages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so grids and combo boxes inside the
            // pages would also arrive here; only the tab control's own changes are handled.
            if (e.OriginalSource != this.tabPages)
            {
                return;
            }

            (this.curPage?.DataContext as HangEntrustViewModel)?.UnLoadPage();
            // curPage is replaced only after the old model's UnLoadPage has run, so the unload
            // always reaches the page being left.
            this.curPage = (this.tabPages.SelectedItem as TabItem)?.Tag as Page;
            (this.curPage?.DataContext as HangEntrustViewModel)?.LoadPage();
            (this.curPage as IUpdataUC)?.Update();
            (this.curPage?.DataContext as DelistEntrustViewModel)?.ShowQuote();
        }

        //行情界面选择商品，联动的页面跟随
        private void cmbStock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Stock stock = this.cmbStock.SelectedItem as Stock;
            // With no selection, or when no snapshot is returned, the prices are left as they
            // were.
            SpotData spot = stock == null ? null : H5Quote.GetSnapshot(stock.ProdCode);
            if (spot != null)
            {
                // The first entries of the offer and bid lists become the sell and buy prices.
                stock.SellPic = spot.offerInfos[0].Price;
                stock.BuyPic = spot.bidInfos[0].Price;
            }

            // This runs even when stock is null, so clearing the selection also clears the quote
            // stock.
            Database.QuoteStock = stock;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            IExport2File export = this.curPage?.DataContext as IExport2File;
            if (export == null || !export.CanExport())
            {
                HsMessageBox.Show(this, "当前页面没有可导出的数据", EirtConfig.MsgInfo, MessageBoxButton.OK);
                return;
            }

            IExport2FileWithName named = export as IExport2FileWithName;
            // The exporter's GetUseFor text is used as the suggested file name when it provides
            // one; otherwise a default name is offered.
            SaveFileDialog dialog = new SaveFileDialog { Filter = "CSV|*.csv", FileName = named == null ? "导出" : named.GetUseFor() };
            if (dialog.ShowDialog(this) != true)
            {
                return;
            }

            string result;
            // The result text is shown whatever the outcome of the export.
            export.Export2Excel(dialog.FileName, out result);
            HsMessageBox.Show(this, result, EirtConfig.MsgInfo, MessageBoxButton.OK);
        }
    }
}
