/*
 * Finds the container of a DataGrid row, realizing it first when virtualization has not created it
 * yet.
 */
using System.Windows.Controls;

namespace EIRT.Controls.ContrlOperate
{
    /// <summary>
    /// 表格操作
    /// </summary>
    public static class DatagridOperate
    {
        /// <summary>
        /// 取第 index 行（未生成时先滚动到该行）
        /// </summary>
        public static DataGridRow GetRow(DataGrid grid, int index)
        {
            DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            // Layout and scrolling generate the container. If it is still not there, null is
            // returned, and an index outside Items throws.
            if (row == null)
            {
                grid.UpdateLayout();
                grid.ScrollIntoView(grid.Items[index]);
                row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            }

            return row;
        }
    }
}
