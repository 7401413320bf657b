/*
 * Holds the table from a grid query and raises a change notification whenever a different table is
 * assigned. Query remembers the function number and starts the request with Callback as the reply
 * handler. If the request cannot be sent, the cached table for that number and Data are both
 * cleared. Callback files the reply table under the remembered number and publishes it.
 */
using System.Data;
using COM.T2;
using Erit.SpotSale.T2;
using HSUCF.Communication;
using HSUCF.WPF.Core;

namespace EIRT.Controls.ViewModel
{
    /// <summary>
    /// 查询表格（持仓、资金、委托、成交）：显示 T2 应答的表
    /// </summary>
    public class QueryDgViewModel : ViewModelBase
    {
        private DataTable data;
        private int funcNo;

        public DataTable Data
        {
            get { return this.data; }
            set
            {
                // This is a reference comparison, so assigning the same instance again raises no
                // notification.
                if (this.data == value)
                {
                    return;
                }

                this.data = value;
                this.OnPropertyChanged("Data");
            }
        }

        /// <summary>
        /// 按功能号查询账号（空为全部账号）的数据
        /// </summary>
        public void Query(int funcNo, string account)
        {
            this.funcNo = funcNo;
            if (!T2Func.QueryGrid(funcNo, account, this.Callback))
            {
                T2Helper.ChangeCMDDateTable(funcNo, null);
                this.Data = null;
            }
        }

        private void Callback(IT2ESBMessage esbmsg, DataTable dataTable)
        {
            T2Helper.ChangeCMDDateTable(this.funcNo, dataTable);
            this.Data = dataTable;
        }
    }
}
