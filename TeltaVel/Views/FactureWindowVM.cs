using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Data;
using TeltaVel.Annotations;
using TeltaVel.Classes;
using TeltaVel.Classes.Exceptions;

namespace TeltaVel.Views
{
    /// <summary>
    /// View model of the document window. The edited values (reference, currency code, date,
    /// paid flag, lines) are written back onto Facture by GetUpdatedFacture; any change of them
    /// sets isDirty.
    /// </summary>
    public class FactureWindowVM : INotifyPropertyChanged
    {
        private Facture _facture;
        private Client _client;
        private string _currency;
        private ObservableCollection<Produit> _produits;
        private Produit _selectedProduit;
        private string _reference;
        private bool _isDirty;

        public Facture Facture
        {
            get => _facture;
            set
            {
                if (Equals(value, _facture)) return;
                _facture = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Picking a customer also takes its currency for the document.
        /// </summary>
        public Client Client
        {
            get => _client;
            set
            {
                if (Equals(value, _client)) return;
                _client = value;
                OnPropertyChanged();
                if (value?.Currency != null)
                    Currency = value.Currency.AlphabeticCode;
                isDirty = true;
            }
        }

        /// <summary>
        /// The document's currency as its code, e.g. "EUR".
        /// </summary>
        public string Currency
        {
            get => _currency;
            set
            {
                if (value == _currency) return;
                _currency = value;
                OnPropertyChanged();
                isDirty = true;
            }
        }

        /// <summary>
        /// The codes the settings offer, with the document's own when it is not among them.
        /// </summary>
        public IList<string> Currencies
        {
            get
            {
                var l = new List<string>(MySettings.Instance.CurrenciesToShow);
                if (Currency != null && !l.Contains(Currency)) l.Add(Currency);
                return l;
            }
        }

        public ObservableCollection<Produit> Produits
        {
            get => _produits;
            set
            {
                if (Equals(value, _produits)) return;
                _produits = value;
                OnPropertyChanged();
            }
        }

        public Produit SelectedProduit
        {
            get => _selectedProduit;
            set
            {
                if (Equals(value, _selectedProduit)) return;
                _selectedProduit = value;
                OnPropertyChanged();
            }
        }

        public string Reference
        {
            get => _reference;
            set
            {
                if (value == _reference) return;
                _reference = value;
                OnPropertyChanged();
                isDirty = true;
            }
        }

        public DateTime Date
        {
            get => Facture?.Date ?? DateTime.Today;
            set
            {
                if (value == Facture.Date) return;
                Facture.Date = value;
                OnPropertyChanged();
                isDirty = true;
            }
        }

        public bool Payed
        {
            get => Facture?.Payed ?? false;
            set
            {
                if (value == Facture.Payed) return;
                Facture.Payed = value;
                OnPropertyChanged();
                isDirty = true;
            }
        }

        public bool isDirty
        {
            get => _isDirty;
            set
            {
                if (value == _isDirty) return;
                _isDirty = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Shows the document: a new one (no reference yet) gets the next reference of its type;
        /// its customer is read back by reference, or made from the document's own copy of it.
        /// </summary>
        public void LoadFacture(Facture f)
        {
            Facture = f;
            Client = f.RefClient == null ? null : DB.GetClientByRef(f.RefClient);
            if (Client == null && f.Name != null)
            {
                Client = new Client
                {
                    Name = f.Name,
                    Address = f.Address,
                    AddressCountry = f.AddressCountry,
                    Tva = f.NumTva,
                    refClient = f.RefClient,
                    TauxTVA = f.TauxTVA,
                    Currency = f.Currency
                };
            }
            Currency = f.Currency?.AlphabeticCode ?? Currency ?? MySettings.Instance.CurrenciesToShow.FirstOrDefault();
            OnPropertyChanged(nameof(Currencies));
            Reference = string.IsNullOrWhiteSpace(f.RefFacture) ? FindNextRef() : f.RefFacture;
            OnPropertyChanged(nameof(Date));
            OnPropertyChanged(nameof(Payed));

            Produits = new ObservableCollection<Produit>(f.Produits ?? new List<Produit>());
            Produits.CollectionChanged += (s, e) =>
            {
                isDirty = true;
                foreach (Produit p in e.NewItems ?? new Produit[0])
                    p.PropertyChanged += (o, a) => isDirty = true;
            };
            foreach (var p in Produits)
                p.PropertyChanged += (o, a) => isDirty = true;
            Filter();
        }

        /// <summary>
        /// Hides the lines marked deleted; they stay in Produits so that Save removes them from
        /// the database.
        /// </summary>
        public void Filter()
        {
            var view = CollectionViewSource.GetDefaultView(Produits);
            if (view != null)
                view.Filter = o => !((Produit)o).Deleted;
        }

        public string FindNextRef()
        {
            return DB.GetNextFactureRef(Facture.Type);
        }

        /// <summary>
        /// The document with the window's values, as it is printed and sent: deleted lines left
        /// out.
        /// </summary>
        public Facture GetUpdatedFacture()
        {
            Facture.RefFacture = Reference?.Trim();
            if (Currency != null)
                Facture.Currency = NMoneys.Currency.Get(Currency);
            Facture.Produits = Produits.Where(p => !p.Deleted).ToList();
            return Facture;
        }

        /// <summary>
        /// Stores the document with all its lines (the deleted ones are removed from the database),
        /// then reloads the main list. Another document with the same reference stops it.
        /// </summary>
        public Task Save()
        {
            var f = GetUpdatedFacture();
            if (DB.SearchFacturesByRef(f.RefFacture).Any(o => o.Id != f.Id))
                throw new DuplicateReferenceFactureException(f.RefFacture);

            f.Produits = Produits.ToList();
            DB.saveFacture(f);
            isDirty = false;
            MainWindowDataGrid.ViewModel?.LoadFactures();
            return Task.CompletedTask;
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
