// Stand-in for the WPF Toolkit's AutoCompleteBox (System.Windows.Controls.Input.Toolkit, not served
// here): a TextBox (template part "Text") whose typing raises Populating, then drops down ItemsSource
// in a list (template part "Selector") to pick from with the mouse or the arrow keys and Enter. Its
// look is in Themes/Generic.xaml.
using System.Collections;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

[assembly: System.Windows.ThemeInfo(System.Windows.ResourceDictionaryLocation.None,
    System.Windows.ResourceDictionaryLocation.SourceAssembly)]

namespace System.Windows.Controls
{
    /// <summary>
    /// The toolkit's PopulatingEventArgs derives from RoutedEventArgs and carries the typed text in
    /// Parameter, while this stub has only Cancel, so a handler here reads the box's Text instead.
    /// </summary>
    public class PopulatingEventArgs : EventArgs
    {
        /// <summary>Set by a handler that fills ItemsSource later and then calls PopulateComplete.</summary>
        public bool Cancel { get; set; }
    }

    public class AutoCompleteBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(AutoCompleteBox),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((AutoCompleteBox)d).ShowText()));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem), typeof(object), typeof(AutoCompleteBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((AutoCompleteBox)d).SelectionChanged?.Invoke(d, new SelectionChangedEventArgs(
                    Selector.SelectionChangedEvent, new[] { e.OldValue }, new[] { e.NewValue }))));

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(AutoCompleteBox));

        private TextBox _text;
        private ListBox _list;
        private Popup _popup;
        private bool _settingText;

        static AutoCompleteBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AutoCompleteBox), new FrameworkPropertyMetadata(typeof(AutoCompleteBox)));
        }

        public event EventHandler<PopulatingEventArgs> Populating;
        public event SelectionChangedEventHandler SelectionChanged;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>The property of an item that gives its text; the item's ToString() when unset.</summary>
        public string ValueMemberPath { get; set; }

        public DataTemplate ItemTemplate { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _text = (TextBox)GetTemplateChild("Text");
            _list = (ListBox)GetTemplateChild("Selector");
            _popup = (Popup)GetTemplateChild("Popup");
            _text.TextChanged += (s, e) =>
            {
                if (_settingText) return;
                SetCurrentValue(TextProperty, _text.Text);
                var args = new PopulatingEventArgs();
                Populating?.Invoke(this, args);
                if (!args.Cancel)
                    PopulateComplete();
            };
            _text.PreviewKeyDown += OnTextKeyDown;
            _list.PreviewMouseLeftButtonUp += (s, e) => Pick();
            ShowText();
        }

        /// <summary>Drops down the current ItemsSource under the text, or closes the list when it is empty.</summary>
        public void PopulateComplete()
        {
            if (_list == null) return;
            if (ItemTemplate != null)
                _list.ItemTemplate = ItemTemplate;
            else
                _list.DisplayMemberPath = ValueMemberPath;
            // The list shows ItemsSource whole, while the toolkit filters the items against the
            // typed text by default (FilterMode StartsWith), so a Populating handler here must
            // narrow ItemsSource itself.
            _list.ItemsSource = ItemsSource;
            _popup.IsOpen = _text.Text.Length > 0 && _list.HasItems;
        }

        private void OnTextKeyDown(object sender, KeyEventArgs e)
        {
            if (!_popup.IsOpen) return;
            if (e.Key == Key.Down && _list.SelectedIndex < _list.Items.Count - 1)
                _list.SelectedIndex++;
            else if (e.Key == Key.Up && _list.SelectedIndex > 0)
                _list.SelectedIndex--;
            else if (e.Key == Key.Enter && _list.SelectedItem != null)
                Pick();
            else if (e.Key == Key.Escape)
                _popup.IsOpen = false;
            else
                return;
            e.Handled = true;
        }

        /// <summary>Takes the list's selected item: it becomes SelectedItem and its text the box's Text.</summary>
        private void Pick()
        {
            var item = _list.SelectedItem;
            if (item == null) return;
            _popup.IsOpen = false;
            // ValueMemberPath is read as one public property of the item's own type, unlike the
            // toolkit, which follows it as a binding path; a dotted path or a missing property
            // gives Text "".
            var text = ValueMemberPath == null ? item.ToString() : item.GetType().GetProperty(ValueMemberPath)?.GetValue(item)?.ToString();
            SetCurrentValue(TextProperty, text ?? "");
            SetCurrentValue(SelectedItemProperty, item);
            _text.CaretIndex = _text.Text.Length;
            _text.Focus();
        }

        private void ShowText()
        {
            if (_text == null || _text.Text == Text) return;
            _settingText = true;
            _text.Text = Text;
            _settingText = false;
        }
    }
}
