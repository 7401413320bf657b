/*
 * UI-side price helpers: a key filter for numeric input and a visibility toggle.
 */
using System.Windows;
using System.Windows.Input;

namespace EIRT.Controls.BizHelper
{
    /// <summary>
    /// 价格辅助（界面部分）
    /// </summary>
    public static partial class PriceHelper
    {
        /// <summary>
        /// 是否数字键或小数点
        /// </summary>
        public static bool IsNumberKey(Key key)
        {
            // Accepts top-row and keypad digits plus both decimal-point keys; minus, comma and
            // every other key return false.
            return (key >= Key.D0 && key <= Key.D9) || (key >= Key.NumPad0 && key <= Key.NumPad9) || key == Key.Decimal || key == Key.OemPeriod;
        }

        /// <summary>
        /// 显示或隐藏控件
        /// </summary>
        public static void ShowHide(UIElement element, bool isShow)
        {
            // Uses Collapsed rather than Hidden, so a hidden element also gives up its layout
            // space.
            element.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
