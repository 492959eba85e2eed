/*
 * Provides a dialog for picking a client, backed by a ClientSelectorVM. Its own DialogResult
 * property carries the chosen client, or null when cancelled. The New and Edit buttons open
 * ClientWindow, and after a save they reload the list and reselect the saved client.
 */
using TeltaVel.Classes;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TeltaVel.Views;

namespace TeltaVel.UserControls
{
    /// <summary>
    /// Interaction logic for ClientSelectorWindow.xaml
    /// </summary>
    public partial class ClientSelectorWindow
    {
        /// <summary>
        /// "new" hides Window's bool result, which is never set here, so callers read the chosen
        /// client from this property after the window closes.
        /// </summary>
        public new Client DialogResult { get; set; }

        public ClientSelectorWindow()
        {
            InitializeComponent();
            DataContext = View;
            lstClients.Focus();
        }

        /// <summary>
        /// While DataContext is not a ClientSelectorVM, each read builds a fresh one that loads the
        /// clients again. The constructor stores it in DataContext once, so later reads reuse it.
        /// </summary>
        public sealed override ClientSelectorVM View => DataContext as ClientSelectorVM ?? new ClientSelectorVM();

        private void BtnNewClientClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The form is kept 10 units shorter than the main window.
            var form = new ClientWindow { Owner = Window.GetWindow(this), MaxHeight = Application.Current.MainWindow.ActualHeight-10};

            if (form.ShowDialog() == true)
            {
                // Reloading creates new Client objects, so the saved client is found again by id.
                View.LoadClients();
                lstClients.SelectedItem =
                    View.Clients.First(c => c.Id == form.ViewModel.Client.Id);
            }
        }

        public void extract_DialogResult()
        {
            DialogResult = View.SelectedClient;
            Close();
        }

        private void BtnAnnulerClick(object sender, RoutedEventArgs e)
        {
            DialogResult = null;
            Close();
        }
        private void updateClientSelection(object sender, MouseButtonEventArgs e)
        {
            extract_DialogResult();
        }

        private void BtnEditClientClick(object sender, RoutedEventArgs e)
        {
            if (View.SelectedClient != null)
            {
                // The form edits a copy fetched from DB, so cancelling leaves the listed object
                // untouched.
                var copy = DB.GetClient(View.SelectedClient.Id);
                ClientWindow form = new ClientWindow(copy) { Owner = GetWindow(this), MaxHeight = Application.Current.MainWindow.ActualHeight - 10 };
                form.Style =  FindResource("CustomMetroWindow") as Style;

                if (form.ShowDialog() == true)
                {
                    View.LoadClients();
                    // The list reload replaces every Client object, so the edited client is found
                    // again by id.
                    lstClients.SelectedItem = View.Clients.First(c => c.Id == form.ViewModel.Client.Id);
                }
            }
        }
    }
}
