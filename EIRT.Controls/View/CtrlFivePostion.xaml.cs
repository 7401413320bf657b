/*
 * Five-level quote control bound to the shared FivePostionViewModel, so every instance shows the
 * same book. Mouse clicks on a price or an amount cell go to the page through PriceClick, with the
 * cell's Tag as the value.
 */
using COM.Model;
using EIRT.Controls.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EIRT.Controls.View
{
    /// <summary>
    /// 五档行情：卖五至卖一在上，买一至买五在下
    /// </summary>
    public partial class CtrlFivePostion : UserControl
    {
        /// <summary>
        /// 点击价格或数量
        /// </summary>
        public event Action<EntrustParaType, decimal> PriceClick;

        public CtrlFivePostion()
        {
            InitializeComponent();
            this.DataContext = FivePostionViewModel.GetInstance();
        }

        private void Price_Click(object sender, MouseButtonEventArgs e)
        {
            RaiseClick(this.PriceClick, EntrustParaType.Price, sender);
        }

        private void Amount_Click(object sender, MouseButtonEventArgs e)
        {
            RaiseClick(this.PriceClick, EntrustParaType.Amount, sender);
        }

        /// <summary>
        /// Shared with CtrlTimeEntrust. The sender must be a FrameworkElement and its Tag must
        /// convert to decimal. Nothing is raised when no handler is attached or the Tag is null.
        /// </summary>
        internal static void RaiseClick(Action<EntrustParaType, decimal> priceClick, EntrustParaType type, object sender)
        {
            object value = ((FrameworkElement)sender).Tag;
            if (priceClick != null && value != null)
            {
                priceClick(type, Convert.ToDecimal(value));
            }
        }
    }
}
