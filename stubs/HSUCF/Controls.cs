// Stand-in for the vendor's HSUCF.WPF.Controls (Hundsun WPF control kit): thin subclasses of the stock WPF controls.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace HSUCF.WPF.Controls
{
    /// <summary>框前带标签（LabelContent，颜色 LabelFontBrush）的文本框，样式见 Themes/Generic.xaml。</summary>
    public class HsTextBox : TextBox
    {
        public static readonly DependencyProperty LabelContentProperty = DependencyProperty.Register("LabelContent", typeof(object), typeof(HsTextBox));
        public static readonly DependencyProperty LabelFontBrushProperty = DependencyProperty.Register("LabelFontBrush", typeof(Brush), typeof(HsTextBox), new PropertyMetadata(Brushes.Black));

        static HsTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsTextBox), new FrameworkPropertyMetadata(typeof(HsTextBox)));
        }

        public object LabelContent
        {
            get { return this.GetValue(LabelContentProperty); }
            set { this.SetValue(LabelContentProperty, value); }
        }

        public Brush LabelFontBrush
        {
            get { return (Brush)this.GetValue(LabelFontBrushProperty); }
            set { this.SetValue(LabelFontBrushProperty, value); }
        }
    }

    public class HsComboBox : ComboBox
    {
        public static readonly DependencyProperty LabelContentProperty = DependencyProperty.Register("LabelContent", typeof(object), typeof(HsComboBox));

        static HsComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsComboBox), new FrameworkPropertyMetadata(typeof(HsComboBox)));
        }

        public object LabelContent
        {
            get { return this.GetValue(LabelContentProperty); }
            set { this.SetValue(LabelContentProperty, value); }
        }
    }

    /// <summary>数值输入框：Value 变化即显示；输入的文字在回车或离开输入框时提交为 Value。</summary>
    public class HsNumericUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(decimal?), typeof(HsNumericUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty LabelContentProperty = DependencyProperty.Register("LabelContent", typeof(object), typeof(HsNumericUpDown));

        static HsNumericUpDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsNumericUpDown), new FrameworkPropertyMetadata(typeof(HsNumericUpDown)));
        }

        public object LabelContent
        {
            get { return this.GetValue(LabelContentProperty); }
            set { this.SetValue(LabelContentProperty, value); }
        }

        public decimal? Value
        {
            get { return (decimal?)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.Commit();
            }
            base.OnKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            this.Commit();
        }

        private void Commit()
        {
            this.Value = decimal.TryParse(this.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal v) ? v : (decimal?)null;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((HsNumericUpDown)d).Text = ((decimal?)e.NewValue)?.ToString(CultureInfo.InvariantCulture) ?? "";
        }
    }

    public class HsCheckBox : CheckBox
    {
    }

    public class HsButton : Button
    {
        public Brush BackgroundMouseOverBrush { get; set; } = Brushes.SteelBlue;
    }

    public class HsListBox : ListBox
    {
    }

    public class HsDataGrid : DataGrid
    {
        public HsDataGrid()
        {
            this.AutoGenerateColumns = false;
            this.CanUserAddRows = false;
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
