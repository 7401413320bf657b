/*
 * Turns the selected index into a Visibility, so only the element whose converter parameter
 * matches the index is shown; it converts one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace EIRT.Controls.Converter
{
    /// <summary>
    /// 选中的序号等于参数时显示，否则隐藏（一次只显示一个表格）
    /// </summary>
    public class IndexVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Comparing string forms lets an int 2 match the XAML parameter "2". A null value
            // becomes an empty string, so it matches only an empty or null parameter.
            return System.Convert.ToString(value) == System.Convert.ToString(parameter) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
