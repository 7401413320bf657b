/*
 * Tick-trade list control that sets no DataContext of its own, so it uses the one it inherits from
 * its page. Clicks reuse CtrlFivePostion.RaiseClick, and the close button hides the control before
 * raising Close.
 */
using COM.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EIRT.Controls.View
{
    /// <summary>
    /// 分笔成交：数据来自页面的视图模型（LstTime）
    /// </summary>
    public partial class CtrlTimeEntrust : UserControl
    {
        /// <summary>
        /// 点击价格或数量
        /// </summary>
        public event Action<EntrustParaType, decimal> PriceClick;

        /// <summary>
        /// 关闭
        /// </summary>
        public event Action Close;

        public CtrlTimeEntrust()
        {
            InitializeComponent();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Hidden first, so the control is already gone when the Close handlers run.
            this.Visibility = Visibility.Collapsed;
            if (this.Close != null)
            {
                this.Close();
            }
        }

        private void Price_Click(object sender, MouseButtonEventArgs e)
        {
            CtrlFivePostion.RaiseClick(this.PriceClick, EntrustParaType.Price, sender);
        }

        private void Amount_Click(object sender, MouseButtonEventArgs e)
        {
            CtrlFivePostion.RaiseClick(this.PriceClick, EntrustParaType.Amount, sender);
        }
    }
}
