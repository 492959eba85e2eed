// Stands in for the NMoneys package (not served): the currencies and amounts that the program uses,
// computed from .NET's own culture and region data.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace NMoneys
{
    /// <summary>
    /// An ISO 4217 currency as the regions that use it describe it: its code, its symbol and its number
    /// of decimals.
    /// </summary>
    public sealed class Currency
    {
        static readonly Dictionary<string, Currency> All = Load();

        public string AlphabeticCode { get; }
        internal string Symbol { get; }
        internal int Decimals { get; }

        Currency(string code, string symbol, int decimals)
        {
            AlphabeticCode = code;
            Symbol = symbol;
            Decimals = decimals;
        }

        /// <summary>
        /// Throws for a code that no region uses.
        /// </summary>
        public static Currency Get(string code)
        {
            return All[code];
        }

        public static IEnumerable<Currency> FindAll()
        {
            return All.Values;
        }

        static Dictionary<string, Currency> Load()
        {
            var all = new Dictionary<string, Currency>();
            foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                RegionInfo region;
                try
                {
                    region = new RegionInfo(culture.Name);
                }
                catch (ArgumentException)
                {
                    continue;
                }
                var code = region.ISOCurrencySymbol;
                if (code.Length == 3 && !all.ContainsKey(code))
                {
                    all.Add(code, new Currency(code, region.CurrencySymbol, culture.NumberFormat.CurrencyDecimalDigits));
                }
            }
            return all;
        }
    }

    /// <summary>
    /// An amount in a currency.
    /// </summary>
    public struct Money
    {
        readonly decimal _amount;
        readonly Currency _currency;

        public Money(decimal amount, Currency currency)
        {
            _amount = amount;
            _currency = currency;
        }

        /// <summary>
        /// The amount written the current culture's way with the currency's symbol and its number of
        /// decimals, e.g. "€1,234.50" in English, "1 234,50 €" in French.
        /// </summary>
        public override string ToString()
        {
            var format = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            format.CurrencySymbol = _currency.Symbol;
            format.CurrencyDecimalDigits = _currency.Decimals;
            return _amount.ToString("C", format);
        }
    }
}
