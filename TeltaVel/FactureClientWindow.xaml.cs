/*
 * Edits a client through a ClientWindowVM taken from the XAML DataContext. The client can be
 * replaced by one picked in ClientSelector, which opens with this window's client preset as its
 * selection. Save closes with a true DialogResult only when the view model reports the client
 * valid. A separate button saves the client to the database after checking for clashes by
 * reference and by name.
 */
using TeltaVel.Classes;
using TeltaVel.Views;
using MahApps.Metro.Controls;
using System.Windows;

namespace TeltaVel
{
    /// <summary>
    /// Logique d'interaction pour FactureClientWindow.xaml
    /// </summary>
    public partial class FactureClientWindow : MetroWindow
    {
        public ClientWindowVM ViewModel { get; set; }

        public FactureClientWindow()
        {
            InitializeComponent();
            ViewModel = DataContext as ClientWindowVM;
        }

        public FactureClientWindow(Client c) : this()
        {
            setClient(c);
        }

        public void setClient(Client c)
        {
            ViewModel.Client = c;
        }

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            var clientSelector = new ClientSelector();
            // Presetting SelectedClient makes the selector open on the client already shown here.
            clientSelector.ViewModel.SelectedClient = ViewModel.Client;
            bool? result = clientSelector.ShowDialog();

            if (result == true)
            {
                //load client
                ViewModel.Client = clientSelector.ViewModel.SelectedClient;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // An invalid client does nothing here, so the dialog stays open for correction.
            if (!ViewModel.isValid())
                return;

            DialogResult = true;
            Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Looks up existing clients by reference and by name, and overwrites or adds to one only
        /// after the user confirms. When neither lookup finds a client, it is saved as a new one.
        /// </summary>
        private void btnSaveClient_Click(object sender, RoutedEventArgs e)
        {
            Client c = ViewModel.GetUpdatedClient();
            Client clientWithSameRef = DB.GetClientByRef(c.refClient);
            Client clientWithSameName = DB.GetClientByName(c.Name);

            // Both lookups found the same record, so the client matches on both reference and name
            // and a single overwrite prompt is enough.
            if (clientWithSameName != null && clientWithSameRef != null && (clientWithSameName.Id == clientWithSameRef.Id))
            {
                if (MessageBox.Show(MyUtils.GetText("dgClientOverwrite"), MyUtils.GetText("dgClientOverwriteTitle"),
                                MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                {
                    c.Id = clientWithSameRef.Id;
                    DB.SaveClient(c);
                    MessageBox.Show(MyUtils.GetText("dgClientSaved"));
                }
            }
            else
            if (clientWithSameRef != null)
            {
                // This branch is also reached when the name matches a different client than the
                // reference does; the reference match wins, and its name is shown in the prompt.
                if (MessageBox.Show(string.Format(MyUtils.GetText("dgClientRefOverwrite"), clientWithSameRef.Name), MyUtils.GetText("dgClientRefOverwriteTitle"),
                                    MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                {
                    c.Id = clientWithSameRef.Id;
                    DB.SaveClient(c);
                    MessageBox.Show(MyUtils.GetText("dgClientSaved"));
                }
            }
            else if (clientWithSameName != null)
            {
                if (MessageBox.Show(MyUtils.GetText("dgClientSameName"), MyUtils.GetText("dgClientSameNameTitle"),
            MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                {
                    // Unlike the reference cases, the Id is not replaced here, so c is saved with
                    // whatever Id GetUpdatedClient gave it.
                    DB.SaveClient(c);
                    MessageBox.Show(MyUtils.GetText("dgClientSaved"));
                }
            }
            else
            {
                DB.SaveClient(c);
                MessageBox.Show(MyUtils.GetText("dgClientSaved"));
            }
        }

        private void btnVatCheck_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.Tva == null)
                return;

            // Here spaces and dots are stripped before the five-character minimum is tested, so
            // "12 34 5" passes as 12345.
            ViewModel.Tva = ViewModel.Tva.Replace(" ", "").Replace(".", "");
            if (ViewModel.Tva.Length < 5)
                return;

            ViewModel.CheckVat();
        }
    }
}
