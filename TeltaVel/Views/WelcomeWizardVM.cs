/*
 * Holds bindable state for the welcome wizard pages: the data folder, default PDF folder, serial
 * and its validation result, VAT rate, template id, final-page status text and language. Setters
 * skip equal values and otherwise raise PropertyChanged, named through CallerMemberName.
 * WelcomeWizard fills these properties from saved settings and reads them back when it finishes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TeltaVel.Annotations;
using System.Windows.Controls;

namespace TeltaVel.Views
{
    public class WelcomeWizardVM : INotifyPropertyChanged
    {
        #region Publics properties
        public ComboBox EnglishSelector { get; set; }

        private string lang;

        private string _dbPath;

        public string DBPath
        {
            get { return _dbPath; }
            set
            {
                if (value == _dbPath) return;
                _dbPath = value;
                OnPropertyChanged();
            }
        }

        private string _defaultPDFPath;

        public string DefaultPDFPath
        {
            get => _defaultPDFPath;
            set
            {
                if (value == _defaultPDFPath) return;
                _defaultPDFPath = value;
                OnPropertyChanged();
            }
        }


        private string _serial;

        public string Serial
        {
            get => _serial;
            set
            {
                if (value == _serial) return;
                _serial = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This is null before any validation attempt. It becomes true once the server check
        /// returns and false when a licence error is raised.
        /// </summary>
        private bool? _serialValid;

        public bool? SerialValid
        {
            get => _serialValid;
            set
            {
                if (value == _serialValid) return;
                _serialValid = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This plain property raises no notification. WelcomeWizard sets it to the inverse of the
        /// server's validation answer and passes it to Register.
        /// </summary>
        public bool SerialIsDemo { get; set; }



        private double _tauxTVA;

        public double TauxTVA
        {
            get => _tauxTVA;
            set
            {
                // Double.Equals treats NaN as equal to NaN, so setting NaN again raises no
                // notification.
                if (value.Equals(_tauxTVA)) return;
                _tauxTVA = value;
                OnPropertyChanged();
            }
        }

        private int _templateId;
        public int TemplateId { 
            get => _templateId; 
            set {
                if (value == _templateId) return;
                _templateId = value;
                OnPropertyChanged();
            } }

        private string _LastPageStatus; 
        public string LastPageStatus { 
            get => _LastPageStatus;
            set
            {
                if (value == _LastPageStatus) return;
                _LastPageStatus = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Holds a culture name, for example "fr-FR", taken from the Tag of the item chosen in the
        /// wizard's language list.
        /// </summary>
        public string Lang
        {
            get => lang;
            set
            {
                if (value == lang) return;
                lang = value;
                OnPropertyChanged();
            }
        }
        #endregion

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

    }
}
