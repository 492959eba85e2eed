/*
 * Code-behind for a free-mode notice window: the buy button opens the order page in the default
 * browser through the shell, and the continue button just closes the window.
 */
using System.Windows;

namespace TeltaVel
{
    /// <summary>
    /// Logique d'interaction pour FreeModeWindow.xaml
    /// </summary>
    public partial class FreeModeWindow
    {
        public FreeModeWindow()
        {
            InitializeComponent();
        }

        private void btnBuy(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.teltavel.com/order.html"));
        }

        private void btnContinue(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
