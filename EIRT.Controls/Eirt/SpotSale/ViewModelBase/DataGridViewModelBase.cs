/*
 * Base for paged grid view models. Derived classes implement the query and the next-page fetch and
 * keep isLast, isMoreGetting and index up to date. The view calls ScrollToEnd when the grid
 * reaches its bottom.
 */
using System.Windows;

namespace Eirt.SpotSale.ViewModelBase
{
    /// <summary>
    /// 分页表格视图模型基类
    /// </summary>
    public abstract class DataGridViewModelBase : HSUCF.WPF.Core.ViewModelBase
    {
        /// <summary>
        /// 已取到最后一页
        /// </summary>
        protected bool isLast;

        /// <summary>
        /// 正在取下一页
        /// </summary>
        protected bool isMoreGetting;

        /// <summary>
        /// 当前页的起始位置
        /// </summary>
        protected int index;

        private Visibility visloading = Visibility.Collapsed;
        /// <summary>
        /// 加载提示
        /// </summary>
        public Visibility Visloading
        {
            get
            {
                return this.visloading;
            }

            set
            {
                // Notifies only on a real change.
                if (this.visloading != value)
                {
                    this.visloading = value;
                    this.OnPropertyChanged("Visloading");
                }
            }
        }

        public abstract bool CanExport();

        /// <summary>
        /// 取下一页
        /// </summary>
        public abstract void GetMore();

        /// <summary>
        /// 刷新当前数据
        /// </summary>
        public abstract void RefreshCurrent();

        /// <summary>
        /// 查询
        /// </summary>
        protected abstract void Query(object obj);

        /// <summary>
        /// 表格滚到底部：还有数据且未在取时取下一页
        /// </summary>
        public void ScrollToEnd()
        {
            // Both flags gate the fetch, so scroll events while a page is loading, or after the
            // last page, do nothing. For this to hold, a derived GetMore has to keep isMoreGetting
            // set while it runs.
            if (!this.isLast && !this.isMoreGetting)
            {
                this.GetMore();
            }
        }
    }
}
