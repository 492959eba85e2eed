/*
 * Edits a client in a dialog. The constructor takes the view model from the XAML DataContext,
 * turns saving off and copies the VAT rate from settings, and the Client overload then loads an
 * existing client into it. Saving writes the view model's updated client to the database, may show
 * a demo-limit notice, and closes with a true DialogResult.
 */
using TeltaVel.Classes;
using TeltaVel.Views;
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;

namespace TeltaVel
{
    /// <summary>
    /// Logique d'interaction pour ClientWindow.xaml
    /// </summary>
    public partial class ClientWindow : MetroWindow
    {
        public ClientWindowVM ViewModel { get; set; }

        public ClientWindow()
        {
            InitializeComponent();
            ViewModel = DataContext as ClientWindowVM;
            ViewModel.CanSave = false;
            ViewModel.TauxTVA = MySettings.Instance.TauxTVA;
        }

        public ClientWindow(Client client) : this()
        {
            ViewModel.Client = client;
        }

        private void CheckVat(object sender, RoutedEventArgs e)
        {
            if (ViewModel.Tva == null)
                return;

            // VAT numbers shorter than five characters are not checked, and the length is tested
            // before spaces and dots are stripped.
            if (ViewModel.Tva.Length < 5)
                return;

            ViewModel.Tva = ViewModel.Tva.Replace(" ", "").Replace(".", "");
            ViewModel.CheckVat();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Client c = ViewModel.GetUpdatedClient();
            DB.SaveClient(c);
            ViewModel.Client = c;
            if (MyUtils.isShowTeaser())
            {
                MessageBox.Show(MyUtils.GetText("msgDemoLimit"), "", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            DialogResult = true;
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
