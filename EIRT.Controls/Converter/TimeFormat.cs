/*
 * Extension method that reformats a compact 14-digit timestamp string for display and leaves any
 * other input as it is.
 */
using System;
using System.Globalization;

namespace EIRT.Controls.Converter
{
    public static class TimeFormat
    {
        /// <summary>"yyyyMMddHHmmss" -> "yyyy-MM-dd HH:mm:ss"；其他原样返回</summary>
        public static string DealTime(this string time)
        {
            DateTime dt;
            // Parsing is exact and culture-invariant, so a null, shorter or invalid string fails
            // and is returned as given.
            return DateTime.TryParseExact(time, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)
                ? dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : time;
        }
    }
}
