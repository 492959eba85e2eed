/*
 * Provides the searchable client list behind the client selector. LoadClients replaces Clients
 * with a new collection built from DB.GetClients, and it runs once at construction and again
 * whenever the window reloads. Setting Query applies a filter to the default collection view,
 * which is the view the bound list displays.
 */
using TeltaVel.Classes;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using TeltaVel.Annotations;

namespace TeltaVel.Views
{
    public class ClientSelectorVM : INotifyPropertyChanged
    {

        private Client _selectedClient;
        private string _query;
        private ObservableCollection<Client> _clients;

        public ObservableCollection<Client> Clients
        {
            get => _clients;
            set
            {
                // The collection is compared with Equals, so each LoadClients assignment is a new
                // object and always raises the notification.
                if (Equals(value, _clients)) return;
                _clients = value;
                OnPropertyChanged("Clients");
            }
        }

        public Client SelectedClient
        {
            get => _selectedClient;
            set
            {
                if (Equals(value, _selectedClient)) return;
                _selectedClient = value;
                OnPropertyChanged("SelectedClient");
            }
        }

        public string Query
        {
            get => _query;
            set
            {
                if (value == _query) return;
                _query = value;
                OnPropertyChanged("Query");
                Filter();
            }
        }

        /// <summary>
        /// Matching is a case-insensitive substring test on Name, refClient or Tva's text. For
        /// example, Query "du" keeps a client named "Dupont", and an empty Query keeps every
        /// client.
        /// </summary>
        public void Filter()
        {
            // GetDefaultView returns the view shared by controls bound to Clients, so filtering it
            // changes what the list shows.
            var view = CollectionViewSource.GetDefaultView(Clients);
            if (view != null)
                view.Filter += obj => (obj as Client).Name.ToLower().Contains(Query.ToLower())
                                      || (obj as Client).refClient.ToLower().Contains(Query.ToLower())
                                      || (obj as Client).Tva.ToString().ToLower().Contains(Query.ToLower());
        }

        public ClientSelectorVM()
        {
            LoadClients();
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void LoadClients()
        {
            Clients = new ObservableCollection<Client>(DB.GetClients().Values);
        }

    }
}
