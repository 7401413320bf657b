// Stand-in for the vendor's HSUCF.WPF.Controls (Hundsun WPF control kit): thin subclasses of the stock WPF controls.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace HSUCF.WPF.Controls
{
    /// <summary>带标签的文本框（标签仅作属性保存）。</summary>
    public class HsTextBox : TextBox
    {
        public object LabelContent { get; set; }
        public Brush LabelFontBrush { get; set; }
    }

    public class HsComboBox : ComboBox
    {
        public object LabelContent { get; set; }
    }

    /// <summary>数值输入框：Value 与 Text 互相同步。</summary>
    public class HsNumericUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(decimal?), typeof(HsNumericUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        private bool syncing;

        public object LabelContent { get; set; }

        public decimal? Value
        {
            get { return (decimal?)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (this.syncing)
            {
                return;
            }
            this.syncing = true;
            this.Value = decimal.TryParse(this.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal v) ? v : (decimal?)null;
            this.syncing = false;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (HsNumericUpDown)d;
            if (box.syncing)
            {
                return;
            }
            box.syncing = true;
            box.Text = ((decimal?)e.NewValue)?.ToString(CultureInfo.InvariantCulture) ?? "";
            box.syncing = false;
        }
    }

    public class HsCheckBox : CheckBox
    {
    }

    public class HsButton : Button
    {
        public Brush BackgroundMouseOverBrush { get; set; }
    }

    public class HsListBox : ListBox
    {
    }

    public class HsDataGrid : DataGrid
    {
        public HsDataGrid()
        {
            this.AutoGenerateColumns = false;
        }
    }

    /// <summary>加载指示：不确定进度条。</summary>
    public class HsProgressRing : ProgressBar
    {
        public HsProgressRing()
        {
            this.IsIndeterminate = true;
        }
    }

    /// <summary>消息框，基于 System.Windows.MessageBox；owner 可为 null。</summary>
    public static class HsMessageBox
    {
        public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button)
        {
            return Show(owner, text, caption, button, MessageBoxImage.None, null);
        }

        public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult? defaultResult)
        {
            MessageBoxResult def = defaultResult ?? MessageBoxResult.None;
            return owner == null
                ? MessageBox.Show(text, caption, button, icon, def)
                : MessageBox.Show(owner, text, caption, button, icon, def);
        }
    }
}
