using NMoneys;

namespace TeltaVel.Classes
{
    /// <summary>
    /// A customer. A new one has no VAT number and is billed in euros until told otherwise.
    /// </summary>
    public class Client
    {
        public long Id { get; set; }
        public string refClient { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string AddressCountry { get; set; }
        public TVA Tva { get; set; } = new TVA("");
        public string Tel { get; set; }
        public string Email { get; set; }
        public decimal TauxTVA { get; set; }
        public Currency Currency { get; set; } = Currency.Get("EUR");
    }
}
