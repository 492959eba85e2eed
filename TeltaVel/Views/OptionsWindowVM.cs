/*
 * Mirrors part of MySettings for OptionsWindow: Load copies ten values from a MySettings into the
 * properties and Save copies them back, so edits stay local until Save. Unlike the other view
 * models here, each setter raises PropertyChanged on every assignment, even when the value is
 * unchanged. The four Reset flags are plain auto-properties, and neither Load nor Save touches
 * them.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TeltaVel.Annotations;
using TeltaVel.Classes;

namespace TeltaVel.Views
{
    /// <summary>
    /// The settings edited in OptionsWindow, other than the mail account (EmailConfigUserControl),
    /// and the data chosen for erasing. Load copies them from MySettings, Save back into it.
    /// </summary>
    public class OptionsWindowVM : INotifyPropertyChanged
    {
        private string _defaultSaveFolder;
        private double _tauxTVA;
        private bool _useAutoComplete;
        private string _language;
        private bool _useAPI;
        private int _apiPort;
        private string _mailSubject;
        private string _mailMessage;
        private string _mailCarbonCopy;
        private bool _mailCarbonCopyEnable;

        /// <summary>
        /// These setters have no equality check, so assigning the same value still notifies, and
        /// each Load call raises ten events.
        /// </summary>
        public string DefaultSaveFolder { get => _defaultSaveFolder; set { _defaultSaveFolder = value; OnPropertyChanged(); } }
        public double TauxTVA { get => _tauxTVA; set { _tauxTVA = value; OnPropertyChanged(); } }
        public bool UseAutoComplete { get => _useAutoComplete; set { _useAutoComplete = value; OnPropertyChanged(); } }
        public string Language { get => _language; set { _language = value; OnPropertyChanged(); } }
        public bool UseAPI { get => _useAPI; set { _useAPI = value; OnPropertyChanged(); } }
        public int APIPort { get => _apiPort; set { _apiPort = value; OnPropertyChanged(); } }
        public string MailSubject { get => _mailSubject; set { _mailSubject = value; OnPropertyChanged(); } }
        public string MailMessage { get => _mailMessage; set { _mailMessage = value; OnPropertyChanged(); } }
        public string MailCarbonCopy { get => _mailCarbonCopy; set { _mailCarbonCopy = value; OnPropertyChanged(); } }
        public bool MailCarbonCopyEnable { get => _mailCarbonCopyEnable; set { _mailCarbonCopyEnable = value; OnPropertyChanged(); } }

        /// <summary>
        /// These raise no PropertyChanged, so a value set from code after the window has bound them
        /// does not show in the UI; values set from the UI still arrive through two-way binding.
        /// </summary>
        public bool ResetSettings { get; set; }
        public bool ResetFactures { get; set; }
        public bool ResetProduits { get; set; }
        public bool ResetCustomers { get; set; }

        /// <summary>
        /// The properties get the current values of s, so later changes to s do not show here until
        /// Load runs again.
        /// </summary>
        public void Load(MySettings s)
        {
            DefaultSaveFolder = s.DefaultSaveFolder;
            TauxTVA = s.TauxTVA;
            UseAutoComplete = s.UseAutoComplete;
            Language = s.Language;
            UseAPI = s.UseAPI;
            APIPort = s.APIPort;
            MailSubject = s.MailSubject;
            MailMessage = s.MailMessage;
            MailCarbonCopy = s.MailCarbonCopy;
            MailCarbonCopyEnable = s.MailCarbonCopyEnable;
        }

        /// <summary>
        /// Overwrites the ten matching fields of s with the current values; the Reset flags are not
        /// written.
        /// </summary>
        public void Save(MySettings s)
        {
            s.DefaultSaveFolder = DefaultSaveFolder;
            s.TauxTVA = TauxTVA;
            s.UseAutoComplete = UseAutoComplete;
            s.Language = Language;
            s.UseAPI = UseAPI;
            s.APIPort = APIPort;
            s.MailSubject = MailSubject;
            s.MailMessage = MailMessage;
            s.MailCarbonCopy = MailCarbonCopy;
            s.MailCarbonCopyEnable = MailCarbonCopyEnable;
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
