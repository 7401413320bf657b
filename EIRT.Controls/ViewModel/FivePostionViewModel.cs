/*
 * Single shared five-level order book model. The private constructor builds five sell rows ordered
 * from sell five down to sell one, and five buy rows from buy one to buy five. UpdataUI copies a
 * quote snapshot into those rows, and the best prices are read back from the rows next to the
 * spread. Pages and dialogs all reach it through GetInstance, so whichever caller updated it last
 * decides what every view shows.
 */
using System.Collections.ObjectModel;
using Hundsun.Framework.H5Common;
using HSUCF.WPF.Core;

namespace EIRT.Controls.ViewModel
{
    /// <summary>
    /// 五档行情（各页面共用一个）
    /// </summary>
    public class FivePostionViewModel : ViewModelBase
    {
        private static readonly string[] levelNames = { "一", "二", "三", "四", "五" };
        private static readonly FivePostionViewModel instance = new FivePostionViewModel();

        private FivePostionViewModel()
        {
            this.LstSell = new ObservableCollection<FivePostionModel>();
            this.LstBuy = new ObservableCollection<FivePostionModel>();
            for (int i = 0; i < 5; i++)
            {
                // i = 0 puts sell five (EntrustIndex 5) at the top and buy one (EntrustIndex 1)
                // first in the buy list. Index 4 of LstSell and index 0 of LstBuy are therefore
                // the best levels.
                this.LstSell.Add(new FivePostionModel { Name = "卖" + levelNames[4 - i], EntrustIndex = 5 - i });
                this.LstBuy.Add(new FivePostionModel { Name = "买" + levelNames[i], EntrustIndex = i + 1 });
            }
        }

        public static FivePostionViewModel GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// 卖盘：0 = 卖五 … 4 = 卖一
        /// </summary>
        public ObservableCollection<FivePostionModel> LstSell { get; private set; }

        /// <summary>
        /// 买盘：0 = 买一 … 4 = 买五
        /// </summary>
        public ObservableCollection<FivePostionModel> LstBuy { get; private set; }

        public decimal GetBuyOnePrice()
        {
            return this.LstBuy[0].Price;
        }

        public decimal GetSellOnePrice()
        {
            return this.LstSell[4].Price;
        }

        /// <summary>
        /// 用快照刷新前 levels 档，其余档与 stock 为空时清零
        /// </summary>
        public void UpdataUI(SpotData stock, int levels)
        {
            for (int i = 0; i < 5; i++)
            {
                // offerInfos[i] fills sell level i + 1 counted from the spread, so offerInfos[0]
                // goes to LstSell[4] (sell one) while bidInfos[0] goes to LstBuy[0] (buy one).
                SetLevel(this.LstSell[4 - i], stock == null ? null : stock.offerInfos, i, levels);
                SetLevel(this.LstBuy[i], stock == null ? null : stock.bidInfos, i, levels);
            }
        }

        /// <summary>
        /// 清空五档（isSell：页面方向，卖出页为 true）
        /// </summary>
        public void InitFivePostion(bool isSell)
        {
            // No snapshot and zero levels clears every row on both sides.
            this.UpdataUI(null, 0);
        }

        private static void SetLevel(FivePostionModel model, PriceInfo[] infos, int index, int levels)
        {
            // A level is blanked when there is no array, when it lies at or beyond levels, or when
            // the array is shorter. For example, levels 3 clears levels four and five.
            PriceInfo info = infos != null && index < levels && index < infos.Length ? infos[index] : null;
            model.Price = info == null ? 0 : info.Price;
            model.EntrustAmount = info == null ? 0 : info.Amount;
        }
    }

    /// <summary>
    /// 五档的一档
    /// </summary>
    public class FivePostionModel : ViewModelBase
    {
        private decimal price;
        private long entrustAmount;

        /// <summary>
        /// 档位名称（卖一…）
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 档位（1..5）
        /// </summary>
        public int EntrustIndex { get; set; }

        public decimal Price
        {
            get { return this.price; }
            set
            {
                // Unchanged values are skipped, so a push that repeats a level raises no change.
                if (this.price == value)
                {
                    return;
                }

                this.price = value;
                this.OnPropertyChanged("Price");
            }
        }

        /// <summary>
        /// 委托量（手）
        /// </summary>
        public long EntrustAmount
        {
            get { return this.entrustAmount; }
            set
            {
                if (this.entrustAmount == value)
                {
                    return;
                }

                this.entrustAmount = value;
                this.OnPropertyChanged("EntrustAmount");
            }
        }
    }
}
