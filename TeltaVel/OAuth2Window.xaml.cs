/*
 * Obtains OAuth2 authorisation for sending mail. For Gmail, the constructor opens the Google
 * credentials page in the browser, the user pastes the resulting token into txtToken, and the
 * button exchanges it and saves the settings.
 */
using TeltaVel.Classes;
using System.Windows;
using System.Windows.Controls;

namespace TeltaVel
{
    /// <summary>
    /// Logique d'interaction pour OAuth2Window.xaml
    /// </summary>
    public partial class OAuth2Window : Window
    {
        public MySettings.OAuth2System OAuth2System { get; set; }

        SendMailGMAIL _sendMailGmail;

        public OAuth2Window()
        {
            InitializeComponent();
        }

        public OAuth2Window(MySettings.OAuth2System oAuth2)
            : this()
        {
            OAuth2System = oAuth2;
            // Only Gmail is handled here; for any other value no page opens and _sendMailGmail
            // stays null.
            LaunchSite();
        }

        private void LaunchSite()
        {
            if (OAuth2System == MySettings.OAuth2System.Gmail)
            {
                _sendMailGmail = new SendMailGMAIL();
                System.Diagnostics.Process.Start(_sendMailGmail.GetGoogleCredentialsURL());
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
           if (_sendMailGmail.GMailTokens(txtToken.Text))
            {
                MySettings.Instance.SaveSettings();
                // Setting DialogResult requires the window to have been opened with ShowDialog.
                // When the token check fails, the window stays open for another try.
                this.DialogResult = true;
                this.Close();
            }
        }
    }
}
