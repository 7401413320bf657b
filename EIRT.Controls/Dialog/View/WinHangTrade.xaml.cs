/*
 * Dialog that places a delist order against the side of the book the user clicked. The constructor
 * turns the hang side into the order's own direction and fills the account list for the stock's
 * market. It takes the price from the clicked level of the shared five-level view model, or else
 * from that model's best price on the same side. OK submits through the hang T2 request with hang
 * type "2" and closes the dialog only when the server reports success.
 */
using COM.Model;
using DB.Database;
using EIRT.Controls.ViewModel;
using Eirt.Trade.HangT2;
using HSUCF.WPF.Controls;
using System.Linq;
using System.Windows;

namespace EIRT.Controls.Dialog.View
{
    /// <summary>
    /// 摘牌下单
    /// </summary>
    public partial class WinHangTrade : Window
    {
        private Stock stock;
        private string entrustBs;
        private bool isNoName;

        /// <param name="stock">证券</param>
        /// <param name="bs">被摘挂单的方向："2" 摘卖方挂单（买入），"1" 摘买方挂单（卖出）</param>
        /// <param name="pickFlag">是否取点击档位的价格</param>
        /// <param name="entrustIndex">点击的档位（1..5）</param>
        /// <param name="isNoName">是否匿名摘牌</param>
        /// <param name="amount">摘牌数量（手）</param>
        public WinHangTrade(Stock stock, string bs, bool pickFlag, int entrustIndex, bool isNoName, int amount)
        {
            InitializeComponent();
            this.stock = stock;
            this.isNoName = isNoName;
            // Taking a sell-side hang order ("2") means buying ("1"), and taking a buy-side order
            // means selling.
            this.entrustBs = bs == "2" ? "1" : "2";
            this.Title = bs == "2" ? "摘牌买入" : "摘牌卖出";
            this.txtStock.Text = stock.ProdCode + " " + stock.ProdName;
            this.cmbAccount.ItemsSource = GlobalData.GetMarketTradeAccount(stock.MarketId);
            this.cmbAccount.SelectedIndex = 0;

            FivePostionViewModel five = FivePostionViewModel.GetInstance();
            decimal price;
            if (pickFlag)
            {
                // bs "2" reads the sell side. A level index that is not found gives price 0.
                FivePostionModel level = (bs == "2" ? five.LstSell : five.LstBuy).FirstOrDefault(m => m.EntrustIndex == entrustIndex);
                price = level == null ? 0 : level.Price;
            }
            else
            {
                price = bs == "2" ? five.GetSellOnePrice() : five.GetBuyOnePrice();
            }

            this.txtPrice.Text = price.ToString();
            this.txtAmount.Text = amount.ToString();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            TradeAccountModel account = this.cmbAccount.SelectedItem as TradeAccountModel;
            decimal price;
            int amount;
            // TryParse leaves 0 when the text does not parse.
            decimal.TryParse(this.txtPrice.Text, out price);
            int.TryParse(this.txtAmount.Text, out amount);
            string result;
            int entrustNo;
            // Without a selected account an empty account is sent. The entrust property is "2"
            // when this dialog or the global setting asks for anonymity, else "1", and no target
            // order or target account is given.
            bool isOK = T2Func.SubmitHangEntrust(account == null ? string.Empty : account.TradeAccount, this.stock.ProdCode, amount, price,
                this.entrustBs, "2", this.isNoName || GlobalData.IsHideName ? "2" : "1", string.Empty, string.Empty, out result, out entrustNo);
            // The server text is shown both on success and on failure.
            HsMessageBox.Show(this, result, EirtConfig.MsgInfo, MessageBoxButton.OK);
            if (isOK)
            {
                this.Close();
            }
        }
    }
}
