using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TeltaVel.Classes
{
    /// <summary>
    /// One line of a document. Discount is a whole percentage taken off the line, and TauxTVA the
    /// line's own VAT rate in percent. A line marked Deleted counts in no total and is removed from
    /// the database at the next save. A change is announced, so a line edited in its window shows
    /// at once in the document's list.
    /// </summary>
    public class Produit : INotifyPropertyChanged
    {
        private string _name;
        private decimal _qty, _price, _tauxTVA;
        private int _discount;

        public long Id { get; set; }
        public string Name { get => _name; set => Set(ref _name, value); }
        public decimal Qty { get => _qty; set => Set(ref _qty, value); }
        public decimal Price { get => _price; set => Set(ref _price, value); }
        public int Discount { get => _discount; set => Set(ref _discount, value); }
        public decimal TauxTVA { get => _tauxTVA; set => Set(ref _tauxTVA, value); }
        public bool Deleted { get; set; }

        /// <summary>
        /// The net amount after the discount: 3 at 10.00 with 10% off gives 27.00.
        /// </summary>
        public decimal TotalHTVA => Qty * Price * (100 - Discount) / 100;

        public decimal TotalTVA => TotalHTVA * TauxTVA / 100;

        public event PropertyChangedEventHandler PropertyChanged;

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TotalHTVA)));
        }
    }
}
