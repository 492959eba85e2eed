namespace TeltaVel.Classes
{
    /// <summary>
    /// One line of a document. Discount is a whole percentage taken off the line, and TauxTVA the
    /// line's own VAT rate in percent. A line marked Deleted counts in no total and is removed from
    /// the database at the next save.
    /// </summary>
    public class Produit
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public decimal Qty { get; set; }
        public decimal Price { get; set; }
        public int Discount { get; set; }
        public decimal TauxTVA { get; set; }
        public bool Deleted { get; set; }

        /// <summary>
        /// The net amount after the discount: 3 at 10.00 with 10% off gives 27.00.
        /// </summary>
        public decimal TotalHTVA => Qty * Price * (100 - Discount) / 100;

        public decimal TotalTVA => TotalHTVA * TauxTVA / 100;
    }
}
