/*
 * Holds the mail account fields for two-way binding, and each setter notifies only on a real
 * change. Load fills every field from a MySettings instance, the control edits them, and Save
 * copies them all back, so nothing reaches MySettings before Save runs. The authentication kind is
 * kept as an int and cast to and from the enum only in Load and Save.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TeltaVel.Annotations;
using TeltaVel.Classes;

namespace TeltaVel.Views
{
    /// <summary>
    /// The mail account settings edited by EmailConfigUserControl. EmailAuthentificationType is
    /// the MySettings.OAuth2System value as an int (plain SMTP or Gmail). Load copies them from
    /// MySettings, Save back into it.
    /// </summary>
    public class EmailConfigUserControlVM : INotifyPropertyChanged
    {
        private int _emailAuthentificationType;
        private string _mailServer;
        /// <summary>
        /// A new instance shows 587 before Load runs; Load then replaces it with the stored port,
        /// whatever that is.
        /// </summary>
        private int _mailServerPort = 587;
        private bool _mailServerSsl;
        private string _mailUsername;
        private string _mailPassword;
        private string _mailFrom;
        private bool _mailUseExternalApp;

        /// <summary>
        /// Holds the enum's underlying value, as produced by the (int) cast in Load.
        /// </summary>
        public int EmailAuthentificationType
        {
            get => _emailAuthentificationType;
            set
            {
                if (value == _emailAuthentificationType) return;
                _emailAuthentificationType = value;
                OnPropertyChanged();
            }
        }

        public string MailServer
        {
            get => _mailServer;
            set
            {
                if (value == _mailServer) return;
                _mailServer = value;
                OnPropertyChanged();
            }
        }

        public int MailServerPort
        {
            get => _mailServerPort;
            set
            {
                if (value == _mailServerPort) return;
                _mailServerPort = value;
                OnPropertyChanged();
            }
        }

        public bool MailServerSsl
        {
            get => _mailServerSsl;
            set
            {
                if (value == _mailServerSsl) return;
                _mailServerSsl = value;
                OnPropertyChanged();
            }
        }

        public string MailUsername
        {
            get => _mailUsername;
            set
            {
                if (value == _mailUsername) return;
                _mailUsername = value;
                OnPropertyChanged();
            }
        }

        public string MailPassword
        {
            get => _mailPassword;
            set
            {
                if (value == _mailPassword) return;
                _mailPassword = value;
                OnPropertyChanged();
            }
        }

        public string MailFrom
        {
            get => _mailFrom;
            set
            {
                if (value == _mailFrom) return;
                _mailFrom = value;
                OnPropertyChanged();
            }
        }

        public bool MailUseExternalApp
        {
            get => _mailUseExternalApp;
            set
            {
                if (value == _mailUseExternalApp) return;
                _mailUseExternalApp = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each assignment goes through its property setter, so only fields that differ from the
        /// current values raise PropertyChanged.
        /// </summary>
        public void Load(MySettings s)
        {
            EmailAuthentificationType = (int)s.MailOAuth2System;
            MailServer = s.MailServer;
            MailServerPort = s.MailServerPort;
            MailServerSsl = s.MailServerSsl;
            MailUsername = s.MailUsername;
            MailPassword = s.MailPassword;
            MailFrom = s.MailFrom;
            MailUseExternalApp = s.MailUseExternalApp;
        }

        /// <summary>
        /// Writes all eight fields into s whether changed or not, so afterwards s matches what the
        /// control shows.
        /// </summary>
        public void Save(MySettings s)
        {
            // Casts the int back to the enum, the inverse of the cast in Load.
            s.MailOAuth2System = (MySettings.OAuth2System)EmailAuthentificationType;
            s.MailServer = MailServer;
            s.MailServerPort = MailServerPort;
            s.MailServerSsl = MailServerSsl;
            s.MailUsername = MailUsername;
            s.MailPassword = MailPassword;
            s.MailFrom = MailFrom;
            s.MailUseExternalApp = MailUseExternalApp;
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
