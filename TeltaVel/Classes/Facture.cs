using NMoneys;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TeltaVel.Classes
{
    /// <summary>
    /// A document of any TypeFacture with its lines. The customer's details are copied onto it, so
    /// it keeps them when the customer changes. The totals leave deleted lines out.
    /// </summary>
    public class Facture
    {
        public long Id { get; set; }
        public string RefFacture { get; set; }
        public TypeFacture Type { get; set; }
        public DateTime Date { get; set; } = DateTime.Today;
        public bool Payed { get; set; }
        public string RefClient { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string AddressCountry { get; set; }
        public TVA NumTva { get; set; } = new TVA("");
        public decimal TauxTVA { get; set; }
        public Currency Currency { get; set; } = Currency.Get("EUR");
        public List<Produit> Produits { get; set; } = new List<Produit>();

        public Facture()
        {
        }

        /// <summary>
        /// A new, unsaved and unpaid document dated today, with the type, reference, customer,
        /// currency and lines of f. The lines are copies, so saving it leaves f's lines alone.
        /// </summary>
        public Facture(Facture f)
        {
            RefFacture = f.RefFacture;
            Type = f.Type;
            TauxTVA = f.TauxTVA;
            Currency = f.Currency;
            RefClient = f.RefClient;
            Name = f.Name;
            Address = f.Address;
            AddressCountry = f.AddressCountry;
            NumTva = f.NumTva;
            Produits = f.Produits.Where(p => !p.Deleted).Select(p => new Produit
            {
                Name = p.Name,
                Qty = p.Qty,
                Price = p.Price,
                Discount = p.Discount,
                TauxTVA = p.TauxTVA
            }).ToList();
        }

        public decimal TotalHTVA => Produits.Where(p => !p.Deleted).Sum(p => p.TotalHTVA);

        public decimal TotalTVA => Produits.Where(p => !p.Deleted).Sum(p => p.TotalTVA);

        public decimal Total => TotalHTVA + TotalTVA;

        /// <summary>
        /// Copies the customer's reference, name, address, VAT number, VAT rate and currency.
        /// </summary>
        public void SetFromClient(Client c)
        {
            RefClient = c.refClient;
            Name = c.Name;
            Address = c.Address;
            AddressCountry = c.AddressCountry;
            NumTva = c.Tva;
            TauxTVA = c.TauxTVA;
            Currency = c.Currency;
        }
    }
}
