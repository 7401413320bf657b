/*
 * Attaches a suggestion popup for security codes to a text box. ShowKeyboardWizard, called from
 * the box's key handler, creates one wizard per box on first use, stores the latest callback and
 * arms the wizard; the TextChanged that follows fills the popup from MarketHelper.LstStock. Enter
 * or a click writes the chosen code into the box and calls the callback, while Escape, or focus
 * leaving both box and list, closes the popup.
 */
using DB.Database;
using EIRT.Controls.BizHelper;
using HSUCF.WPF.Controls;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace EIRT.Controls.ContrlOperate
{
    /// <summary>
    /// 交易界面操作
    /// </summary>
    public static class TradeOperate
    {
        /// <summary>
        /// Holds each box weakly, so a wizard lives as long as its box without keeping the box
        /// alive.
        /// </summary>
        private static readonly ConditionalWeakTable<TextBox, KeyboardWizard> wizards = new ConditionalWeakTable<TextBox, KeyboardWizard>();

        /// <summary>
        /// 键盘精灵：在输入框按键时调用（PreviewKeyDown），按输入的文字在框下列出匹配的证券
        /// </summary>
        /// <param name="box">代码输入框</param>
        /// <param name="key">按下的键</param>
        /// <param name="callBack">选中证券后回传其代码</param>
        /// <param name="text">按键前的文字（列表按按键生效后的文字过滤）</param>
        /// <param name="mode">1 证券代码</param>
        public static void ShowKeyboardWizard(HsTextBox box, Key key, Action<string> callBack, string text, int mode)
        {
            KeyboardWizard wizard = wizards.GetValue(box, b => new KeyboardWizard(b));
            // Replaced on every call, so Select uses the most recent callback.
            wizard.CallBack = callBack;
            wizard.OnKey(key);
        }

        /// <summary>
        /// 一个输入框的精灵弹窗
        /// </summary>
        private class KeyboardWizard
        {
            private readonly TextBox box;
            private readonly ListBox list = new ListBox { MaxHeight = 240 };
            private readonly Popup popup;
            /// <summary>
            /// Set by any key other than Escape or Down and cleared by Select.
            /// </summary>
            private bool isArmed;

            public Action<string> CallBack;

            public KeyboardWizard(TextBox box)
            {
                this.box = box;
                this.popup = new Popup { PlacementTarget = box, Placement = PlacementMode.Bottom, Child = this.list };
                box.TextChanged += (s, e) => this.Filter();
                // Passing true receives Enter even when another handler has already marked it
                // handled.
                box.AddHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(this.Box_PreviewKeyDown), true);
                // Both controls watch focus, because Down moves focus from the box into the list.
                box.LostKeyboardFocus += this.FocusLost;
                this.list.LostKeyboardFocus += this.FocusLost;
                this.list.KeyDown += this.List_KeyDown;
                this.list.MouseLeftButtonUp += this.List_MouseLeftButtonUp;
            }

            public void OnKey(Key key)
            {
                if (key == Key.Escape)
                {
                    this.popup.IsOpen = false;
                }
                else if (key == Key.Down)
                {
                    // Focuses the selected item, or the first one when nothing is selected
                    // (SelectedIndex -1).
                    if (this.popup.IsOpen && this.list.Items.Count > 0)
                    {
                        ((ListBoxItem)this.list.Items[Math.Max(this.list.SelectedIndex, 0)]).Focus();
                    }
                }
                else
                {
                    this.isArmed = true;
                }
            }

            /// <summary>
            /// 按键生效后按文字过滤
            /// </summary>
            private void Filter()
            {
                // Until a key arms the wizard, text changes such as those set by code do not
                // filter.
                if (!this.isArmed)
                {
                    return;
                }

                string text = this.box.Text.Trim();
                this.list.Items.Clear();
                if (text.Length > 0)
                {
                    // Shows at most 20 matches: codes that start with the text, ignoring case, or
                    // names that contain it, with case. Reading LstStock can itself trigger a
                    // securities query when that list is empty.
                    foreach (Stock stock in MarketHelper.LstStock.Where(s => s.ProdCode.StartsWith(text, StringComparison.OrdinalIgnoreCase) || s.ProdName.Contains(text)).Take(20))
                    {
                        this.list.Items.Add(new ListBoxItem { Content = stock.ProdCode + "  " + stock.ProdName, Tag = stock.ProdCode });
                    }
                }

                this.list.SelectedIndex = 0;
                this.list.MinWidth = this.box.ActualWidth;
                // Opens only when there are matches and the box has focus; clearing the text
                // empties the list and closes the popup.
                this.popup.IsOpen = this.list.Items.Count > 0 && this.box.IsKeyboardFocusWithin;
            }

            /// <summary>
            /// 回车（页面已把它当作焦点切换处理）：选中当前项
            /// </summary>
            private void Box_PreviewKeyDown(object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Return && this.popup.IsOpen)
                {
                    // Stops Enter from reaching later handlers only while suggestions are shown.
                    e.Handled = true;
                    this.Select();
                }
            }

            private void List_KeyDown(object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Return)
                {
                    e.Handled = true;
                    this.Select();
                    // Focus returns to the box so typing can continue.
                    this.box.Focus();
                }
                else if (e.Key == Key.Escape)
                {
                    e.Handled = true;
                    this.popup.IsOpen = false;
                    this.box.Focus();
                }
            }

            private void List_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
            {
                // Clicks on the scrollbar or empty space have no enclosing ListBoxItem and are
                // ignored.
                if (ItemsControl.ContainerFromElement(this.list, (DependencyObject)e.OriginalSource) is ListBoxItem)
                {
                    this.Select();
                    this.box.Focus();
                }
            }

            /// <summary>
            /// 焦点离开输入框和列表时关闭
            /// </summary>
            private void FocusLost(object sender, KeyboardFocusChangedEventArgs e)
            {
                // Deferred so the check sees where focus finally landed, such as the list after
                // Down, instead of closing during the move.
                this.box.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (!this.box.IsKeyboardFocusWithin && !this.list.IsKeyboardFocusWithin)
                    {
                        this.popup.IsOpen = false;
                    }
                }));
            }

            /// <summary>
            /// 把选中项的代码填入输入框并回传
            /// </summary>
            private void Select()
            {
                ListBoxItem item = this.list.SelectedItem as ListBoxItem;
                // Closes even when nothing is selected.
                this.popup.IsOpen = false;
                if (item == null)
                {
                    return;
                }

                string code = (string)item.Tag;
                // Disarms before setting Text, whose TextChanged would otherwise rerun Filter and
                // reopen the popup.
                this.isArmed = false;
                this.box.Text = code;
                this.box.CaretIndex = code.Length;
                this.CallBack(code);
            }
        }
    }
}
