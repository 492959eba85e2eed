using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using TeltaVel.Annotations;
using TeltaVel.Classes;
using TeltaVel.VatCheck;

namespace TeltaVel.Views
{
    /// <summary>
    /// View model of the customer windows. Address, country, reference, phone and e-mail are
    /// edited on Client itself; the name (which decides CanSave), the VAT number, the VAT rate and
    /// the currency code are held here and written onto the customer by GetUpdatedClient.
    /// </summary>
    public class ClientWindowVM : INotifyPropertyChanged
    {
        private Client _client;
        private string _name;
        private string _tva;
        private double _tauxTVA;
        private string _currency;
        private bool _canSave = true;

        public ClientWindowVM()
        {
            Client = new Client();
        }

        /// <summary>
        /// Setting a customer shows its values; null starts a new one.
        /// </summary>
        public Client Client
        {
            get => _client;
            set
            {
                _client = value ?? new Client();
                OnPropertyChanged();
                Name = _client.Name;
                Tva = _client.Tva?.ToString();
                if (value != null)
                    TauxTVA = (double)_client.TauxTVA;
                Currency = _client.Currency?.AlphabeticCode ?? MySettings.Instance.CurrenciesToShow.FirstOrDefault();
                OnPropertyChanged(nameof(Currencies));
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (value == _name) return;
                _name = value;
                OnPropertyChanged();
                CanSave = isValid();
            }
        }

        public string Tva
        {
            get => _tva;
            set
            {
                if (value == _tva) return;
                _tva = value;
                OnPropertyChanged();
            }
        }

        public double TauxTVA
        {
            get => _tauxTVA;
            set
            {
                if (value.Equals(_tauxTVA)) return;
                _tauxTVA = value;
                OnPropertyChanged();
            }
        }

        public string Currency
        {
            get => _currency;
            set
            {
                if (value == _currency) return;
                _currency = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The codes the settings offer, with the customer's own when it is not among them.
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

        public bool CanSave
        {
            get => _canSave;
            set
            {
                if (value == _canSave) return;
                _canSave = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A customer needs a name.
        /// </summary>
        public bool isValid()
        {
            return !string.IsNullOrWhiteSpace(Name);
        }

        /// <summary>
        /// Asks the VIES service about the VAT number (two-letter country code, then the number).
        /// A valid number fills in the name and address the service knows; an invalid one, or a
        /// failed call, is told in a message.
        /// </summary>
        public async Task CheckVat()
        {
            string country = Tva.Substring(0, 2).ToUpperInvariant();
            string number = Tva.Substring(2);
            bool valid = false;
            string name = null, address = null;
            try
            {
                await Task.Run(() =>
                {
                    var viesClient = new checkVatPortTypeClient();
                    viesClient.checkVat(ref country, ref number, out valid, out name, out address);
                    viesClient.Close();
                });
            }
            catch (Exception)
            {
                MessageBox.Show(MyUtils.GetText("dgVIESError"));
                return;
            }

            if (!valid)
            {
                MessageBox.Show(MyUtils.GetText("errorNumTVAInvalid"));
                return;
            }

            if (!string.IsNullOrWhiteSpace(name) && name != "---")
                Name = name.Trim();
            if (!string.IsNullOrWhiteSpace(address) && address != "---")
                Client.Address = address.Trim();
            OnPropertyChanged(nameof(Client));
        }

        /// <summary>
        /// The customer with the window's values; one without a reference gets the next free one.
        /// </summary>
        public Client GetUpdatedClient()
        {
            Client.Name = Name;
            Client.Tva = new TVA(Tva ?? "");
            Client.TauxTVA = (decimal)TauxTVA;
            if (Currency != null)
                Client.Currency = NMoneys.Currency.Get(Currency);
            if (string.IsNullOrWhiteSpace(Client.refClient))
                Client.refClient = DB.GetNextClientRef();
            return Client;
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
