/*
 * Code-behind for the invoice editor window, which works on a FactureWindowVM taken from the
 * DataContext. It opens child dialogs for the client, for line items and for the e-mail, passing
 * each the needed state from the view model. Line items can be added, edited, soft-deleted and
 * reordered. The invoice can be saved, previewed, written to PDF, mailed or deleted. Edits mark
 * the view model dirty, and closing the window then asks whether to save.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Ookii.Dialogs.Wpf;
using TeltaVel.Classes;
using TeltaVel.Classes.Exceptions;
using TeltaVel.Views;

namespace TeltaVel
{
    public partial class FactureWindow
    {
        public FactureWindowVM ViewModel { get; set; }

        public FactureWindow()
        {
            InitializeComponent();
            ViewModel = (FactureWindowVM)DataContext;
        }

        public void LoadFacture(Facture f)
        {
            ViewModel.LoadFacture(f);
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            // A new invoice with no client reference opens the client picker as soon as the window
            // content is first drawn.
            if (ViewModel.Facture.RefClient == null)
            {
                pickClient();
            }
        }

        private void ButtonClientPicker(object sender, RoutedEventArgs e)
        {
            // The null event args are not read by ClientNameClick, which only opens the picker.
            ClientNameClick(sender, null);
        }

        private void btnProductAdd(object sender, RoutedEventArgs e)
        {
            var w = new FactureProduitWindow();
            w.Owner = this;

            if (ViewModel.Currency != null)
            {
                // Currency is passed to the line dialog as an NMoneys Currency. The VAT rate is
                // formatted with the invariant culture, so a rate of 20.5 reaches the dialog as
                // "20.5" and never as "20,5".
                w.ViewModel.Currency = NMoneys.Currency.Get(ViewModel.Currency);
            }

            if (ViewModel.Client != null)
            {
                w.ViewModel.TauxTVA = ViewModel.Client.TauxTVA.ToString(CultureInfo.InvariantCulture);
            }

            // A product is added only when the dialog returned true, that is after its Save
            // button. Closing the dialog any other way leaves the list unchanged.
            if (w.ShowDialog() == true)
            {
                ViewModel.Produits.Add(w.ViewModel.Produit);
            }
        }

        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Produit selectedProduit = ViewModel.SelectedProduit;
            var w = new FactureProduitWindow();
            w.Owner = this;

            if (ViewModel.Currency != null)
            {
                w.ViewModel.Currency = NMoneys.Currency.Get(ViewModel.Currency);
            }

            if (ViewModel.Client != null)
            {
                w.ViewModel.TauxTVA = ViewModel.Client.TauxTVA.ToString(CultureInfo.InvariantCulture);
            }

            // With no selection, a double-click acts like the add button.
            if (selectedProduit == null)
            {
                if (w.ShowDialog() == true)
                {
                    ViewModel.Produits.Add(w.ViewModel.Produit);
                }
            }
            else
            {
                // The selected item is handed to the dialog. The dialog result is not checked, and
                // nothing is added to the list in this branch.
                w.ViewModel.Produit = selectedProduit;
                w.ShowDialog();
            }
        }

        private void btnProductDelete(object sender, RoutedEventArgs e)
        {
            if (ViewModel.SelectedProduit == null)
            {
                return;
            }
            // Deletion only sets the Deleted flag. Filter is then run, and the dirty flag makes a
            // later close prompt to save.
            ViewModel.SelectedProduit.Deleted = true;
            ViewModel.Filter();
            ViewModel.isDirty = true;
        }

        private async void ButtonSave(object sender, RoutedEventArgs e)
        {
            // Saving is refused when there is no client or the client has no name.
            if (ViewModel.Client?.Name == null)
            {
                MessageBox.Show("no client !");
                return;
            }

            try
            {
                await ViewModel.Save();
                MessageBox.Show(MyUtils.GetText("msgBoxFacSavedContent"), MyUtils.GetText("msgBoxFacSavedTitle"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch(DuplicateReferenceFactureException)
            {
                MessageBox.Show(MyUtils.GetText("msgBoxDuplicateRefContent"), MyUtils.GetText("msgBoxDuplicateRefTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show(MyUtils.GetText("txtErrorUnknown") + Environment.NewLine + ex.Message);
            }
        }

        private async void PreviewPDF_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The preview is built from GetUpdatedFacture into the file name GeneratePDF
                // returns, then opened with the shell's default program. Process.Start can return
                // null when an already running program takes the file, hence the null check.
                // WaitForExit(0) does not block.
                var fileName = await MyUtils.GeneratePDF(ViewModel.GetUpdatedFacture());

                System.Diagnostics.Process.Start(fileName)?.WaitForExit(0);
            }
            catch (Exception ex)
            {
                MessageBox.Show(MyUtils.GetText("errorCreatingPreview") + Environment.NewLine + ex.Message);
            }
        }

        private void ClientNameClick(object sender, MouseButtonEventArgs e)
        {
            pickClient();
        }

        /// <summary>
        /// Confirming the picker sets both the view model's client and the invoice's client fields.
        /// Cancelling it changes nothing.
        /// </summary>
        private void pickClient()
        {
            var w = new ClientSelector();
            w.Owner = this;

            if (w.ShowDialog() == true)
            {
                ViewModel.Client = w.ViewModel.SelectedClient;
                ViewModel.Facture.SetFromClient(ViewModel.Client);
            }
        }

        /// <summary>
        /// Returns true when the window may close: nothing is dirty, the client has no name (no
        /// prompt is shown), or the answer is No. Cancel returns false.
        /// </summary>
        private async Task<bool> SaveBeforeClose()
        {
            if (ViewModel.isDirty)
            {
                if (!string.IsNullOrWhiteSpace(ViewModel.Client?.Name))
                {
                    var result = MessageBox.Show(MyUtils.GetText("msgBoxUnsavedChangesContent"), MyUtils.GetText("msgBoxUnsavedChangesTitle"), MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes)
                    {
                        // The save runs to its end before ButtonSave returns; a failed one leaves
                        // the invoice dirty, and the window then stays open with the edits.
                        ButtonSave(null, null);
                        return !ViewModel.isDirty;
                    }
                    if (result == MessageBoxResult.Cancel)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private async void ButtonCancel(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private async void ButtonSavePDF(object sender, RoutedEventArgs e)
        {
            var w = new VistaSaveFileDialog
            {
                FileName = MyUtils.GetDocumentType(ViewModel.Facture.Type) + ' ' + ViewModel.Reference + ".pdf",
                DefaultExt = ".pdf",
                Filter = "PDF documents (.pdf)|*.pdf"
            };
            
            // The default folder is used only if it exists on disk.
            if (Directory.Exists(MySettings.Instance.DefaultSaveFolder))
            {
                w.InitialDirectory = MySettings.Instance.DefaultSaveFolder;
            }
            w.OverwritePrompt = true;

            if (w.ShowDialog() == true)
            {
                var filename = w.FileName;
                try
                {
                    await MyUtils.GeneratePDF(ViewModel.GetUpdatedFacture(), filename);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(MyUtils.GetText("txtErrorUnknown") + Environment.NewLine + ex.Message);
                    return;
                }
                // The offer to open the file comes only after generation succeeded, because the
                // error path returns first.
                if (MessageBox.Show(MyUtils.GetText("msgboxOpenPDFContent"), MyUtils.GetText("msgboxOpenPDFTitle"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    System.Diagnostics.Process.Start(filename);
                }
            }
        }

        private async void btnClickEmail(object sender, RoutedEventArgs e)
        {
            var w = new FactureWindowSendMailWindow { Owner = this };
            // The mail window gets the invoice from GetUpdatedFacture, built from the current
            // state of the view model.
            w.LoadFacture(ViewModel.GetUpdatedFacture());
            w.ShowDialog();
        }
        
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(MyUtils.GetText("txtDeleteWarning"), MyUtils.GetText("txtDeleteWarningTitle"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                return;

            // The main grid is reloaded before closing so it stops listing the deleted invoice, and
            // closing does not offer to save it back.
            DB.DeleteFacture(ViewModel.Facture);
            MainWindowDataGrid.ViewModel.LoadFactures();
            ViewModel.isDirty = false;
            Close();
        }

        private void Click_DeleteClient(object sender, MouseButtonEventArgs e)
        {
            // Only the view model's client is cleared. The invoice's client fields are not touched
            // here.
            ViewModel.Client = null;
        }

        private async void MetroWindow_Closing(object sender, CancelEventArgs e)
        {
            // SaveBeforeClose contains no await, so its task is already complete here. Cancel is
            // therefore set before the Closing event returns, which is what keeps the window open.
            if (! await SaveBeforeClose())
            {
                e.Cancel = true;
            }
        }
        
        private void btnProductModify(object sender, RoutedEventArgs e)
        {
            // Reuses the double-click path: edit the selection, or add a new item when nothing is
            // selected.
            ListBox_MouseDoubleClick(sender, null);
        }

        private void btnProductMoveUp(object sender, RoutedEventArgs e)
        {
            if (ViewModel.SelectedProduit == null)
            {
                return;
            }

            var i = ViewModel.Produits.IndexOf(ViewModel.SelectedProduit);
            // The first item cannot move up. For example, an item at index 3 moves to index 2.
            if (i == 0)
            {
                return;
            }

            ViewModel.Produits.Move(i, i - 1);
        }

        private void btnProductMoveDown(object sender, RoutedEventArgs e)
        {
            if (ViewModel.SelectedProduit == null)
            {
                return;
            }

            var i = ViewModel.Produits.IndexOf(ViewModel.SelectedProduit);
            // The last item cannot move down. With 5 items, the one at index 4 stays put.
            if (i == ViewModel.Produits.Count - 1)
            {
                return;
            }

            ViewModel.Produits.Move(i, i + 1);
        }
    }
}
