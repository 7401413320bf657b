/*
 * Loads the Grids.xml column layouts once, on first use, and reads typed values from response
 * rows. GetValue returns null for a null row, a blank or unknown column, or DBNull, and the typed
 * getters turn that null into an empty string, 0 or a default.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace COM.XmlOperate
{
    /// <summary>表格列设置（Config/Grids.xml）与应答取值</summary>
    public static partial class FormatterHelper
    {
        /// <summary>
        /// Maps grid name to columns; built once by GetColumns and not reloaded afterwards.
        /// </summary>
        private static Dictionary<string, List<GridColumn>> grids;

        /// <summary>属性名 -> T2 列名</summary>
        public static Dictionary<string, string> GetT2OutParaDic(int funcNo, string gridName, List<string> props)
        {
            List<GridColumn> cols = GetColumns(gridName);
            // Each property maps to the T2 name of the first column with that Prop, or to an empty
            // string when none matches. A repeated property name makes ToDictionary throw.
            return props.ToDictionary(p => p, p => cols.FirstOrDefault(c => c.Prop == p)?.T2 ?? string.Empty);
        }

        public static string GetColStringValue(this DataTable dt, DataRow row, string col)
        {
            object v = GetValue(dt, row, col);
            // Invariant formatting writes a decimal as 1.5 whatever the locale.
            return v == null ? string.Empty : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        public static decimal GetColDecimalValue(this DataTable dt, DataRow row, string col)
        {
            decimal d;
            return TryDecimal(GetValue(dt, row, col), out d) ? d : 0M;
        }

        /// <summary>取整数；缺失或无法读取时取默认值，isGZ 时 &lt;=0 也取默认值</summary>
        public static int GetColIntValue(this DataTable dt, DataRow row, string col, int defaultValue, bool isGZ)
        {
            decimal d;
            // Parses through decimal and then truncates, so "100.7" gives 100. With isGZ, values
            // such as 0 or -5 give defaultValue.
            if (!TryDecimal(GetValue(dt, row, col), out d) || (isGZ && d <= 0))
            {
                return defaultValue;
            }

            return (int)d;
        }

        /// <summary>表格的列（没有配置时为空）</summary>
        internal static List<GridColumn> GetColumns(string gridName)
        {
            if (grids == null)
            {
                // Grid names must be present and unique, or ToDictionary throws.
                grids = XElement.Load(XmlGrobal.ConfigFile("Grids.xml")).Elements("Grid").ToDictionary(
                    g => (string)g.Attribute("Name"),
                    g => g.Elements("Col").Select(c => new GridColumn
                    {
                        Header = (string)c.Attribute("Header"),
                        Prop = (string)c.Attribute("Prop"),
                        T2 = (string)c.Attribute("T2")
                    }).ToList());
            }

            List<GridColumn> cols;
            // Returns the cached list itself, so callers must copy it before changing it. A null
            // name looks up the empty key.
            return grids.TryGetValue(gridName ?? string.Empty, out cols) ? cols : new List<GridColumn>();
        }

        private static object GetValue(DataTable dt, DataRow row, string col)
        {
            if (row == null || string.IsNullOrEmpty(col) || !dt.Columns.Contains(col) || row[col] == DBNull.Value)
            {
                return null;
            }

            return row[col];
        }

        private static bool TryDecimal(object v, out decimal d)
        {
            // A null value becomes an empty string and fails to parse. NumberStyles.Any also
            // accepts thousands separators and exponents.
            return decimal.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out d);
        }

        internal class GridColumn
        {
            public string Header;
            public string Prop;
            public string T2;
        }
    }
}
