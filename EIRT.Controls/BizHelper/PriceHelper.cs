/*
 * String helpers that build multi-line message templates and a format string matching a price
 * step's decimals.
 */
using System.Globalization;
using System.Text;

namespace EIRT.Controls.BizHelper
{
    public static partial class PriceHelper
    {
        /// <summary>以换行连接各项，中间各项后依次加占位符 {0}、{1}…</summary>
        public static string LinkString(this string[] items)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < items.Length; i++)
            {
                sb.Append(i > 0 ? "\r\n" : string.Empty).Append(items[i]);
                // Only middle items get a placeholder, numbered from 0: {"a","b","c","d"} gives
                // "a\r\nb{0}\r\nc{1}\r\nd". One or two items get none, and an empty array gives an
                // empty string.
                if (i > 0 && i < items.Length - 1)
                {
                    sb.Append("{" + (i - 1) + "}");
                }
            }

            return sb.ToString();
        }

        public static string LinkString(string first, params string[] rest)
        {
            string[] items = new string[rest.Length + 1];
            items[0] = first;
            rest.CopyTo(items, 1);
            return items.LinkString();
        }

        /// <summary>按价格步长的小数位数给出格式，如 0.01 -> "0.00"</summary>
        public static string GetDecimalFormat(decimal step)
        {
            string s = step.ToString(CultureInfo.InvariantCulture);
            // Invariant text keeps '.' as the separator. Trailing zeros are trimmed only when a
            // '.' exists: 0.010 becomes "0.01", so n = 4 - 1 - 1 = 2; 10.0 becomes "10.", so n =
            // 0; a plain 10 is left untouched.
            int n = s.Contains(".") ? s.TrimEnd('0').Length - s.IndexOf('.') - 1 : 0;
            return n > 0 ? "0." + new string('0', n) : "0";
        }
    }
}
