/*
 * Rebuilds a DataGrid's column collection from the Grids.xml layout for gridName; an unknown name
 * leaves the collection empty.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace COM.XmlOperate
{
    public static partial class FormatterHelper
    {
        /// <summary>按 Grids.xml 生成表格的列：Prop 绑定模型属性，否则绑定 T2 列；IsCheck 为勾选列</summary>
        public static void DisplayDatagrid(ObservableCollection<DataGridColumn> columns, string gridName, int funcNo)
        {
            // Cleared first so repeated calls do not duplicate columns.
            columns.Clear();
            foreach (GridColumn c in GetColumns(gridName))
            {
                if (c.Prop == "IsCheck")
                {
                    // A two-way binding with the PropertyChanged trigger writes each click
                    // straight to the row's IsCheck.
                    columns.Add(new DataGridCheckBoxColumn
                    {
                        Header = c.Header,
                        Binding = new Binding(c.Prop) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged }
                    });
                }
                else
                {
                    // Binds to Prop when it is set, otherwise to the T2 column name, which a
                    // DataRowView resolves as a column.
                    columns.Add(new DataGridTextColumn { Header = c.Header, Binding = new Binding(c.Prop ?? c.T2), IsReadOnly = true });
                }
            }
        }
    }
}
