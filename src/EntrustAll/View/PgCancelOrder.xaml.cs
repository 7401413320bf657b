/*
 * Page for cancelling orders: it lays out the grid columns from saved settings for the
 * cancel-order query, binds to a HangCancelOrder model and hands user actions to it. Update
 * refreshes the current data, a double-click passes the selected row, and both the More button and
 * scrolling to the bottom ask for the next page.
 */
using System.Windows.Controls;
using System.Windows.Input;
using COM.Interface;
using COM.XmlOperate;
using EntrustAll.ViewModel;
using Erit.SpotSale.T2;

namespace EntrustAll.View
{
    /// <summary>
    /// PgCancelOrder.xaml 的交互逻辑：撤单
    /// </summary>
    public partial class PgCancelOrder : Page, IUpdataUC
    {
        HangCancelOrder vm = new HangCancelOrder();

        public PgCancelOrder()
        {
            InitializeComponent();
            FormatterHelper.DisplayDatagrid(this.dgCancel.Columns, "dgvHangCancelOrder", T2FuncCons.QueryCancelOrder);
            this.DataContext = vm;
        }

        public void Update()
        {
            vm.RefreshCurrent();
        }

        //双击撤单
        private void dgCancel_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            vm.MouseDoubleClick(this.dgCancel.SelectedItem);
        }

        //取更多（首页不出滚动条时也能取下一页）
        private void btnMore_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            vm.ScrollToEnd();
        }

        //表格滚动到底部时取更多
        private void dgCancel_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The load fires only on a downward scroll that reaches the end, e.g. offset 300 +
            // viewport 200 >= extent 500; upward moves and size changes (VerticalChange <= 0) are
            // ignored.
            if (e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight)
            {
                vm.ScrollToEnd();
            }
        }
    }
}
