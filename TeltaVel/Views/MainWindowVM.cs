/*
 * Loads every document from DB into Factures and narrows what the bound view shows without
 * removing anything from the collection. Changing Query or ShowUnPaiedOnly re-runs Filter.
 * LoadFactures, which the constructor also calls, builds a new collection and filters again,
 * because a new collection gets its own default view with no filter on it.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using TeltaVel.Annotations;
using TeltaVel.Classes;

namespace TeltaVel.Views
{
    /// <summary>
    /// View model of the main window: every document, newest first, shown through a filter on
    /// Query (customer name or reference) and on ShowUnPaiedOnly.
    /// </summary>
    public class MainWindowVM : INotifyPropertyChanged
    {
        private ObservableCollection<Facture> _factures;
        private Facture _selectedFacture;
        private string _query;
        private bool _showUnPaiedOnly;

        public ObservableCollection<Facture> Factures
        {
            get => _factures;
            set
            {
                if (Equals(value, _factures)) return;
                _factures = value;
                OnPropertyChanged();
            }
        }

        public Facture SelectedFacture
        {
            get => _selectedFacture;
            set
            {
                if (Equals(value, _selectedFacture)) return;
                _selectedFacture = value;
                OnPropertyChanged();
            }
        }

        public string Query
        {
            get => _query;
            set
            {
                if (value == _query) return;
                _query = value;
                OnPropertyChanged();
                Filter();
            }
        }

        public bool ShowUnPaiedOnly
        {
            get => _showUnPaiedOnly;
            set
            {
                if (value == _showUnPaiedOnly) return;
                _showUnPaiedOnly = value;
                OnPropertyChanged();
                Filter();
            }
        }

        public MainWindowVM()
        {
            LoadFactures();
        }

        /// <summary>
        /// Reads the documents again (DB.GetFactures gives them newest first) and applies the
        /// current filter to the new list.
        /// </summary>
        public void LoadFactures()
        {
            Factures = new ObservableCollection<Facture>(DB.GetFactures());
            Filter();
        }

        public void Filter()
        {
            var view = CollectionViewSource.GetDefaultView(Factures);
            if (view == null) return;
            // The query is trimmed and lowered once here, and the lambda keeps that value; a later
            // change to Query calls Filter again to take in the new text.
            var q = Query?.Trim().ToLower();
            // Assigning Filter makes the view check every item again at once.
            view.Filter = o =>
            {
                var f = (Facture)o;
                // The paid check comes first: with ShowUnPaiedOnly on, a paid document stays
                // hidden even when its name or reference matches.
                if (ShowUnPaiedOnly && f.Payed) return false;
                // An empty or blank query lets through every document that passed the paid check.
                // Otherwise a case-insensitive substring of the name or the reference is enough,
                // so "dup" matches "Dupont", and a null name or reference counts as empty.
                return string.IsNullOrEmpty(q)
                       || (f.Name ?? "").ToLower().Contains(q)
                       || (f.RefFacture ?? "").ToLower().Contains(q);
            };
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
