/*
 * Code-behind for the dialog that edits one invoice line. It takes its view model from the
 * DataContext set in the XAML. When the setting is on, it fills the label box's autocomplete list
 * from a product search. On save it asks the view model to save, then sets a true dialog result so
 * the calling window can read the product back.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TeltaVel.Classes;
using TeltaVel.Views;
using NMoneys;

namespace TeltaVel
{
    public partial class FactureProduitWindow
    {
        public FactureProduitVM ViewModel { get; set; }

        public FactureProduitWindow()
        {
            InitializeComponent();
            ViewModel = DataContext as FactureProduitVM;

            if (MySettings.Instance.UseAutoComplete)
            {
                Libelle.Populating += Libelle_OnPopulating;
            }
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            ViewModel.Save();
            // Setting DialogResult closes the dialog and makes the caller's ShowDialog return
            // true. Closing any other way returns false or null.
            DialogResult = true;
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Libelle_OnPopulating(object sender, PopulatingEventArgs e)
        {
            var abox = sender as AutoCompleteBox;
            // Matches are grouped by name and price, and only the first of each group is kept. For
            // example, three stored rows "Vis" at 2.00 and one "Vis" at 2.50 give two suggestions.
            var suggestions = DB.SearchProduits(abox.Text)
                .GroupBy(a => new
                {
                    a.Name,
                    a.Price
                })
                .Select(b => b.FirstOrDefault());

            abox.ItemsSource = suggestions;
            // PopulateComplete tells the AutoCompleteBox the new ItemsSource is ready to show.
            abox.PopulateComplete();
        }

        private void Libelle_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = false;
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Libelle.Focus();
        }
    }
}
