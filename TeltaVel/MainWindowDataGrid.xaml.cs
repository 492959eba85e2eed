/*
 * Main invoice list window. It reads the current selection and filters through a view model taken
 * from its DataContext. It opens child windows to edit, create, clone and list invoices, to pick
 * clients, and for backup, restore, settings and licensing. Each invoice editor opens modeless
 * with this window as owner, and its dirty flag is set only after LoadFacture and Show: true for
 * new or cloned invoices, false for existing ones. Closing this window shuts down the whole
 * application.
 */
using TeltaVel.Classes;
using MahApps.Metro.Controls;
using Squirrel;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeltaVel
{
    /// <summary>
    /// Logique d'interaction pour MainWindowDataGrid.xaml
    /// </summary>
    public partial class MainWindowDataGrid : MetroWindow
    {
        /// <summary>
        /// Static, so other code can reach the list's view model without a window reference. It is
        /// null when the DataContext is not a MainWindowVM, and each new instance of this window
        /// overwrites it.
        /// </summary>
        public static Views.MainWindowVM ViewModel { get; set; }

        public MainWindowDataGrid()
        {
            InitializeComponent();
            // Read after InitializeComponent, which applies any DataContext the XAML declares.
            ViewModel = DataContext as Views.MainWindowVM;
        }

        public void exit()
        {
            // Ends the whole process and closes any invoice editors still open, not just this
            // window.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Opens the selected invoice in an editor and does nothing when no row is selected.
        /// </summary>
        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FactureWindow factureWindow = new FactureWindow();
            factureWindow.Owner = this;

            if (ViewModel.SelectedFacture == null) return;

            factureWindow.LoadFacture(ViewModel.SelectedFacture);

            factureWindow.Show();

            // Cleared only after LoadFacture and Show, so the loaded invoice starts out flagged as
            // unchanged.
            factureWindow.ViewModel.isDirty = false;
        }

        private void MenuItem_Click_New(object sender, RoutedEventArgs e)
        {
            FactureWindow factureWindow = new FactureWindow() { Owner = this };
            factureWindow.LoadFacture(new Facture());
            factureWindow.Show();

            // Flagged dirty because a freshly created invoice has not been saved yet.
            factureWindow.ViewModel.isDirty = true;
        }

        /// <summary>
        /// Same steps as a double-click on a row.
        /// </summary>
        private void MenuItem_Click_Edit(object sender, RoutedEventArgs e)
        {
            FactureWindow factureWindow = new FactureWindow();

            if (ViewModel.SelectedFacture == null) return;

            factureWindow.Owner = this;
            factureWindow.LoadFacture(ViewModel.SelectedFacture);

            factureWindow.Show();
            factureWindow.ViewModel.isDirty = false;
        }

        private void MenuItem_Click_Clone(object sender, RoutedEventArgs e)
        {
            FactureWindow factureWindow = new FactureWindow();
            if (ViewModel.SelectedFacture == null) return;

            // Builds a separate Facture from the selected one through its copy constructor; it
            // gets its own reference number below.
            Facture cloneFacture = new Facture(ViewModel.SelectedFacture);

            factureWindow.Owner = this;
            factureWindow.LoadFacture(cloneFacture);
            // The clone takes the value from FindNextRef instead of keeping the source's
            // reference. InvariantCulture keeps the number free of culture-specific separators or
            // digit grouping.
            factureWindow.ViewModel.Reference = factureWindow.ViewModel.FindNextRef().ToString(CultureInfo.InvariantCulture);
            factureWindow.Show();

            // Marked dirty like a newly created invoice.
            factureWindow.ViewModel.isDirty = true;
        }

        private void MenuItem_Click_FilterClient(object sender, RoutedEventArgs e)
        {
            if (ViewModel.SelectedFacture == null) return;

            // Filters the list to the selected invoice's client by copying its Name into the
            // search query.
            ViewModel.Query = ViewModel.SelectedFacture.Name;
        }

        private void MenuItem_Click_Unpaied(object sender, RoutedEventArgs e)
        {
            // Turns the unpaid-only filter on; the next handler turns it off again.
            ViewModel.ShowUnPaiedOnly = true;
        }

        private void MenuItem_Click_4_Off(object sender, RoutedEventArgs e)
        {
            ViewModel.ShowUnPaiedOnly = false;
        }

        private void Button_Clients(object sender, RoutedEventArgs e)
        {
            ClientSelector clientSelector = new ClientSelector();
            clientSelector.Owner = this;
            // ShowDialog returns a nullable bool, so both false and null stop here without opening
            // the client.
            var result = clientSelector.ShowDialog();

            if (result != true)
                return;


            // Opens the client chosen in the selector in its own modal window.
            var window = new ClientWindow(clientSelector.ViewModel.SelectedClient);
            window.Owner = this;
            window.ShowDialog();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            exit();
        }

        /// <summary>
        /// This and the other typed-creation handlers differ only in the TypeFacture given to the
        /// new Facture. Each opens a dirty, unsaved editor.
        /// </summary>
        private void Click_PF(object sender, RoutedEventArgs e)
        {
            FactureWindow factureWindow = new FactureWindow() { Owner = this };
            factureWindow.LoadFacture(new Facture() { Type = TypeFacture.ProForma });
            factureWindow.Show();
            factureWindow.ViewModel.isDirty = true;
        }

        private void Click_DEVIS(object sender, RoutedEventArgs e)
        {
            FactureWindow factureWindow = new FactureWindow() { Owner = this };
            factureWindow.LoadFacture(new Facture() { Type = TypeFacture.Devis });
            factureWindow.Show();
            factureWindow.ViewModel.isDirty = true;
        }

        private void Click_NC(object sender, RoutedEventArgs e)
        {
            FactureWindow factureWindow = new FactureWindow() { Owner = this };
            factureWindow.LoadFacture(new Facture() { Type = TypeFacture.NoteDeCredit });
            factureWindow.Show();
            factureWindow.ViewModel.isDirty = true;
        }

        private void Click_Fac(object sender, RoutedEventArgs e)
        {
            FactureWindow factureWindow = new FactureWindow() { Owner = this };
            factureWindow.LoadFacture(new Facture() { Type = TypeFacture.Facture });
            factureWindow.Show();
            factureWindow.ViewModel.isDirty = true;
        }

        private void MenuItem_Backup(object sender, RoutedEventArgs e)
        {
            Window window = new BackupWindow();
            window.Owner = this;
            window.ShowDialog();
        }

        private void MenuItem_Restore(object sender, RoutedEventArgs e)
        {
            // Restore opens modeless, unlike Backup, Settings and About, which block this window
            // until they close.
            Window window = new RestoreWindow();
            window.Owner = this;
            window.Show();
        }

        private void MenuItem_Exit(object sender, RoutedEventArgs e)
        {
            exit();
        }

        private void MenuItem_Settings(object sender, RoutedEventArgs e)
        {
            Window window = new OptionsWindow();
            window.Owner = this;
            window.ShowDialog();
        }

        private void MenuItem_About(object sender, RoutedEventArgs e)
        {
            Window window = new AboutWindow();
            window.Owner = this;
            window.ShowDialog();
        }

        private void MenuItem_Help(object sender, RoutedEventArgs e)
        {
            // Opens the online help page with the system's default handler for the address.
            Process.Start("http://www.invoicing-help.example/help.html");
        }

        private void Click_HONORAIRES(object sender, RoutedEventArgs e)
        {
            FactureWindow factureWindow = new FactureWindow() { Owner = this };
            factureWindow.LoadFacture(new Facture() { Type = TypeFacture.Honoraires });
            factureWindow.Show();
            factureWindow.ViewModel.isDirty = true;
        }

        private void MenuItem_Buy(object sender, RoutedEventArgs e)
        {
            Window window = new DemoModeWindow();
            window.Owner = this;
            window.Show();
        }

        /// <summary>
        /// Runs once the window content has first been rendered, so the teaser appears over an
        /// already visible main window, and only when MyUtils.isShowTeaser allows it.
        /// </summary>
        private void MetroWindow_ContentRendered(object sender, EventArgs e)
        {
            if (MyUtils.isShowTeaser())
            {
                Window window = new DemoModeWindow();
                window.Owner = this;
                window.Show();
            }
            
        }

        private void MenuItem_Template(object sender, RoutedEventArgs e)
        {
            // Opened modally but without an Owner, unlike the other child windows.
            MasterTemplateEditorWindow window = new MasterTemplateEditorWindow();
            window.ShowDialog();
        }
    }

}
