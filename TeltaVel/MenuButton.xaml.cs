/*
 * A Button subclass with three string dependency properties for text, icon markup and icon color.
 * All three default to null and can be set or bound from XAML.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TeltaVel
{
    /// <summary>
    /// Logique d'interaction pour MenuButton.xaml
    /// </summary>
    public partial class MenuButton : Button
    {
        /// <summary>
        /// XAML setters and bindings call SetValue directly and bypass this wrapper, so logic added
        /// to get or set would not run for them.
        /// </summary>
        public String ButtonText
        {
            get { return (String)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }

        /// <summary>
        /// nameof keeps the registered name equal to the wrapper property's name, which WPF relies
        /// on to match the two.
        /// </summary>
        public static readonly DependencyProperty ButtonTextProperty =
            DependencyProperty.Register(nameof(ButtonText), typeof(String), typeof(MenuButton), new PropertyMetadata(null));

        public String iconXAML
        {
            get { return (String)GetValue(iconXAMLProperty); }
            set { SetValue(iconXAMLProperty, value); }
        }

        public static readonly DependencyProperty iconXAMLProperty =
            DependencyProperty.Register(nameof(iconXAML), typeof(String), typeof(MenuButton), new PropertyMetadata(null));

        public String iconColor
        {
            get { return (String)GetValue(iconColorProperty); }
            set { SetValue(iconColorProperty, value); }
        }

        public static readonly DependencyProperty iconColorProperty =
            DependencyProperty.Register(nameof(iconColor), typeof(String), typeof(MenuButton), new PropertyMetadata(null));


        public MenuButton()
        {
            InitializeComponent();
        }
    }
}
