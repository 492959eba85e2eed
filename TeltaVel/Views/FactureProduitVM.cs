using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using NMoneys;
using TeltaVel.Annotations;
using TeltaVel.Classes;

namespace TeltaVel.Views
{
    /// <summary>
    /// View model of the line window. The fields edit Produit itself; the VAT rate is held as
    /// text (TauxTVA) and written onto the line by Save.
    /// </summary>
    public class FactureProduitVM : INotifyPropertyChanged
    {
        private Produit _produit;
        private Currency _currency;
        private string _tauxTVA;

        public FactureProduitVM()
        {
            Produit = new Produit();
            TauxTVA = MySettings.Instance.TauxTVA.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Setting a line shows its own VAT rate.
        /// </summary>
        public Produit Produit
        {
            get => _produit;
            set
            {
                if (Equals(value, _produit)) return;
                _produit = value;
                OnPropertyChanged();
                TauxTVA = value.TauxTVA.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A suggestion picked in the description box: its name and price go onto the line.
        /// </summary>
        public Produit Suggestion
        {
            get => null;
            set
            {
                if (value == null) return;
                Produit.Name = value.Name;
                Produit.Price = value.Price;
                OnPropertyChanged(nameof(Produit));
            }
        }

        public Currency Currency
        {
            get => _currency;
            set
            {
                if (Equals(value, _currency)) return;
                _currency = value;
                OnPropertyChanged();
            }
        }

        public string TauxTVA
        {
            get => _tauxTVA;
            set
            {
                if (value == _tauxTVA) return;
                _tauxTVA = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Writes the VAT rate onto the line; "21,5" and "21.5" both read as 21.5. Text that is no
        /// number leaves the line's rate as it was.
        /// </summary>
        public void Save()
        {
            if (decimal.TryParse(TauxTVA?.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out var taux))
                Produit.TauxTVA = taux;
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
