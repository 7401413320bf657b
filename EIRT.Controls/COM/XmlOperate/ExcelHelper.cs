/*
 * Exports grid data as a CSV text file. Columns come from the Grids.xml layout without the IsCheck
 * checkbox column, and rows come from the given list or from the last cached response table. Each
 * cell is read by T2 column name for data rows or by reflection for model objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using COM.T2;

namespace COM.XmlOperate
{
    /// <summary>导出表格数据为 CSV（Excel 可打开）</summary>
    public static class ExcelHelper
    {
        /// <summary>按表格的列导出 list（为 null 时导出该功能号最近的应答）</summary>
        public static bool GetExprotLst(int funcNo, string gridName, IEnumerable list, string file, out string result)
        {
            List<FormatterHelper.GridColumn> cols = FormatterHelper.GetColumns(gridName).Where(c => c.Prop != "IsCheck").ToList();
            // A null list falls back to the cached table for funcNo. An empty list is not an error
            // and produces a header-only file.
            list = list ?? T2Helper.GetCMDDateTable(funcNo)?.DefaultView;
            if (cols.Count == 0 || list == null)
            {
                result = cols.Count == 0 ? "没有表格设置：" + gridName : "没有可导出的数据";
                return false;
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Join(",", cols.Select(c => Csv(c.Header))));
            foreach (object item in list)
            {
                // DataRow and DataRowView items are read by the T2 column name; any other item is
                // read through the property named by Prop.
                DataRow row = item as DataRow ?? (item as DataRowView)?.Row;
                sb.AppendLine(string.Join(",", cols.Select(c => Csv(row != null ? row.Table.GetColStringValue(row, c.T2) : Prop(item, c.Prop)))));
            }

            try
            {
                // UTF8Encoding(true) writes a byte order mark.
                File.WriteAllText(file, sb.ToString(), new UTF8Encoding(true));
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }

            result = "导出成功：" + file;
            return true;
        }

        /// <summary>
        /// Returns an empty string when prop is null, the property does not exist or its value is
        /// null.
        /// </summary>
        private static string Prop(object item, string prop)
        {
            object v = prop == null ? null : item?.GetType().GetProperty(prop)?.GetValue(item);
            return Convert.ToString(v, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        private static string Csv(string s)
        {
            s = s ?? string.Empty;
            // Quotes only when needed and doubles inner quotes, so a"b,c becomes "a""b,c".
            return s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? s : "\"" + s.Replace("\"", "\"\"") + "\"";
        }
    }
}
