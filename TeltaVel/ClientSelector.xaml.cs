/*
 * Lets the user pick a client in a dialog. Both the button and a double-click close it with a true
 * DialogResult, but only when the view model holds a selected client. A view model already set as
 * DataContext by the XAML is reused; otherwise one is created and set as DataContext. Creating a
 * client in a nested ClientWindow reloads the list and selects that new client.
 */
using TeltaVel.Views;
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeltaVel
{
    /// <summary>
    /// Logique d'interaction pour ClientSelector.xaml
    /// </summary>
    public partial class ClientSelector : MetroWindow
    {
        public ClientSelectorVM ViewModel { get; set; }

        public ClientSelector()
        {
            InitializeComponent();
            // This test runs after InitializeComponent so that a DataContext set in the XAML is
            // found and kept.
            if (DataContext != null)
            {
                ViewModel = DataContext as ClientSelectorVM;
            }
            else
            {
                ViewModel = new ClientSelectorVM();
                DataContext = ViewModel;
            }
        }

        private void OnCloseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.SelectedClient != null)
            {
                DialogResult = true;
                Close();
            }
        }

        private void btnNewClient(object sender, RoutedEventArgs e)
        {
            var cw = new ClientWindow { Owner = this };
            bool? result = cw.ShowDialog();

            if (result == true)
            {
                ViewModel.LoadClients();
                // The list is reloaded first so that it contains the new client before that client
                // becomes the selection.
                ViewModel.SelectedClient = cw.ViewModel.Client;
            }
        }

        private void lstBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            lstBox.ScrollIntoView(lstBox.SelectedItem);
        }

        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel.SelectedClient != null)
            {
                DialogResult = true;
                Close();
            }
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Box.Focus();
        }
    }
}
