/*
 * Closing with OK sets DialogResult to true, so ShowDialog reports that the colours held by
 * ViewModel, the XAML DataContext, were accepted.
 */
using System.Windows;
using TeltaVel.Views;
using MahApps.Metro.Controls;

namespace TeltaVel
{
    /// <summary>
    /// Interaction logic for RectangleEditWindow.xaml: picks a rectangle's fill and border colours.
    /// </summary>
    public partial class RectangleEditWindow : MetroWindow
    {
        public RectangleEditWindow()
        {
            InitializeComponent();
            ViewModel = DataContext as RectangleEditWindowVM;
        }

        public RectangleEditWindowVM ViewModel { get; set; }

        private void btnOkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Closing without setting DialogResult makes ShowDialog return false.
        /// </summary>
        private void btnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
