// Stand-in for the Extended.Wpf.Toolkit package (Xceed.Wpf.Toolkit, not served here): the Wizard with
// its pages and commands, BusyIndicator and ColorPicker, as TeltaVel uses them, under the toolkit's
// XAML namespace. Their looks are in Themes/Generic.xaml.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Xceed.Wpf.Toolkit
{
    public static class WizardCommands
    {
        public static readonly RoutedCommand NextPage = new RoutedCommand("NextPage", typeof(WizardCommands));
        public static readonly RoutedCommand PreviousPage = new RoutedCommand("PreviousPage", typeof(WizardCommands));
        public static readonly RoutedCommand Finish = new RoutedCommand("Finish", typeof(WizardCommands));
        public static readonly RoutedCommand Cancel = new RoutedCommand("Cancel", typeof(WizardCommands));
    }

    /// <summary>A page of a Wizard. NextPage and PreviousPage, when set, override the page order.</summary>
    public class WizardPage : ContentControl
    {
        public WizardPage NextPage { get; set; }
        public WizardPage PreviousPage { get; set; }
    }

    /// <summary>
    /// Shows one of its WizardPage items at a time, with Back, Next, Finish and Cancel buttons. Finish
    /// is enabled on the last page and raises Finish; Cancel closes the window.
    /// </summary>
    public class Wizard : ItemsControl
    {
        public static readonly DependencyProperty CurrentPageProperty = DependencyProperty.Register(
            nameof(CurrentPage), typeof(WizardPage), typeof(Wizard),
            new PropertyMetadata(null, (d, e) => ((Wizard)d).OnPageChanged()));

        public static readonly DependencyProperty FinishButtonVisibilityProperty = DependencyProperty.Register(
            nameof(FinishButtonVisibility), typeof(Visibility), typeof(Wizard), new PropertyMetadata(Visibility.Visible));

        static Wizard()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Wizard), new FrameworkPropertyMetadata(typeof(Wizard)));
        }

        public Wizard()
        {
            CommandBindings.Add(new CommandBinding(WizardCommands.NextPage,
                (s, e) => CurrentPage = Next(), (s, e) => e.CanExecute = Next() != null));
            CommandBindings.Add(new CommandBinding(WizardCommands.PreviousPage,
                (s, e) => CurrentPage = Previous(), (s, e) => e.CanExecute = Previous() != null));
            // This only raises Finish and leaves the window open, unlike the toolkit's Wizard,
            // which by default also closes its window on Finish.
            CommandBindings.Add(new CommandBinding(WizardCommands.Finish,
                (s, e) => Finish?.Invoke(this, new RoutedEventArgs()), (s, e) => e.CanExecute = Next() == null));
            // This always closes the window and raises no Cancel event, unlike the toolkit, which
            // raises Cancel and closes the window only while CancelButtonClosesWindow is true.
            CommandBindings.Add(new CommandBinding(WizardCommands.Cancel, (s, e) => Window.GetWindow(this)?.Close()));
        }

        public event RoutedEventHandler Finish;
        public event RoutedEventHandler PageChanged;

        public WizardPage CurrentPage
        {
            get { return (WizardPage)GetValue(CurrentPageProperty); }
            set { SetValue(CurrentPageProperty, value); }
        }

        public Visibility FinishButtonVisibility
        {
            get { return (Visibility)GetValue(FinishButtonVisibilityProperty); }
            set { SetValue(FinishButtonVisibilityProperty, value); }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (CurrentPage == null)
                CurrentPage = Items.OfType<WizardPage>().FirstOrDefault();
        }

        private WizardPage Next()
        {
            return CurrentPage?.NextPage ?? Items.OfType<WizardPage>().SkipWhile(p => p != CurrentPage).Skip(1).FirstOrDefault();
        }

        private WizardPage Previous()
        {
            return CurrentPage?.PreviousPage ?? Items.OfType<WizardPage>().TakeWhile(p => p != CurrentPage).LastOrDefault();
        }

        private void OnPageChanged()
        {
            CommandManager.InvalidateRequerySuggested();
            PageChanged?.Invoke(this, new RoutedEventArgs());
        }
    }

    /// <summary>Shows its content, covered by BusyContent and blocked while IsBusy is true.</summary>
    public class BusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            nameof(IsBusy), typeof(bool), typeof(BusyIndicator), new PropertyMetadata(false));

        public static readonly DependencyProperty BusyContentProperty = DependencyProperty.Register(
            nameof(BusyContent), typeof(object), typeof(BusyIndicator), new PropertyMetadata("Please wait..."));

        static BusyIndicator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BusyIndicator), new FrameworkPropertyMetadata(typeof(BusyIndicator)));
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public object BusyContent
        {
            get { return GetValue(BusyContentProperty); }
            set { SetValue(BusyContentProperty, value); }
        }
    }

    /// <summary>A button showing SelectedColor; a click picks another in the system colour dialog.</summary>
    public class ColorPicker : Button
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            nameof(SelectedColor), typeof(Color?), typeof(ColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((ColorPicker)d).OnSelectedColorChanged((Color?)e.NewValue)));

        public ColorPicker()
        {
            Content = new Border { Height = 16, MinWidth = 16 };
        }

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>
        /// This opens the system colour dialog, unlike the toolkit's ColorPicker, which opens a
        /// drop-down of colour palettes.
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();
            var c = SelectedColor ?? Colors.Black;
            using (var dialog = new System.Windows.Forms.ColorDialog
            {
                Color = System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B), FullOpen = true
            })
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    SetCurrentValue(SelectedColorProperty, Color.FromArgb(dialog.Color.A, dialog.Color.R, dialog.Color.G, dialog.Color.B));
            }
        }

        private void OnSelectedColorChanged(Color? newColor)
        {
            ((Border)Content).Background = newColor == null ? null : new SolidColorBrush(newColor.Value);
        }
    }
}
