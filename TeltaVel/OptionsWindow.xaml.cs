using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using MahApps.Metro.Controls;
using MimeKit;
using Ookii.Dialogs.Wpf;
using TeltaVel.Classes;
using TeltaVel.Views;
using WPFLocalizeExtension.Engine;

namespace TeltaVel
{
    /// <summary>
    /// Interaction logic for OptionsWindow.xaml: the settings the program stores. Save writes the
    /// general and e-mail values through MySettings.SaveSettings; the currency, company and
    /// template windows, the Gmail sign-in and the erasing of data act at once.
    /// </summary>
    public partial class OptionsWindow : MetroWindow
    {
        private readonly OptionsWindowVM _view;

        public OptionsWindow()
        {
            InitializeComponent();
            _view = DataContext as OptionsWindowVM;
            _view.Load(MySettings.Instance);

            EmailConfig.getViewModel().Load(MySettings.Instance);
        }

        private void btnBrowsePDFClick(object sender, RoutedEventArgs e)
        {
            var dialog = new VistaFolderBrowserDialog { SelectedPath = _view.DefaultSaveFolder, ShowNewFolderButton = true };
            if (dialog.ShowDialog() == true)
            {
                _view.DefaultSaveFolder = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Stores the window's values; a new language applies to the open windows at once.
        /// </summary>
        private void btnSaveClick(object sender, RoutedEventArgs e)
        {
            _view.Save(MySettings.Instance);
            EmailConfig.getViewModel().Save(MySettings.Instance);
            MySettings.Instance.SaveSettings();

            LocalizeDictionary.Instance.Culture = CultureInfo.GetCultureInfo(MySettings.Instance.Language);
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// A pasted code that Google accepts switches the mail to Gmail (OAuth2Window stores the
        /// tokens).
        /// </summary>
        private void btnGmailClick(object sender, RoutedEventArgs e)
        {
            var window = new OAuth2Window(MySettings.OAuth2System.Gmail) { Owner = this };
            if (window.ShowDialog() == true)
            {
                EmailConfig.getViewModel().EmailAuthentificationType = (int)MySettings.OAuth2System.Gmail;
            }
        }

        /// <summary>
        /// Sends a test message from the sender address to itself with the account as shown,
        /// through Gmail or the SMTP server.
        /// </summary>
        private void btnTestMailClick(object sender, RoutedEventArgs e)
        {
            var mail = EmailConfig.getViewModel();
            try
            {
                if (mail.EmailAuthentificationType == (int)MySettings.OAuth2System.Gmail)
                {
                    new SendMailGMAIL().SendGmailTest(mail.MailFrom);
                }
                else
                {
                    var message = new MimeMessage();
                    message.From.Add(MailboxAddress.Parse(mail.MailFrom));
                    message.To.Add(MailboxAddress.Parse(mail.MailFrom));
                    message.Subject = MyUtils.GetText("txtEmailTestEmailTitle");
                    message.Body = new TextPart("plain") { Text = MyUtils.GetText("txtEmailTestEmailContent") };
                    MyUtils.SendSmtp(message, mail.MailServer, mail.MailServerPort, mail.MailServerSsl, mail.MailUsername, mail.MailPassword);
                }
                MessageBox.Show(MyUtils.GetText("txtEmailTestMessage"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(MyUtils.GetText("txtErrorEmailCannotConnect") + "\n" + ex.Message);
            }
        }

        private void btnCurrenciesClick(object sender, RoutedEventArgs e)
        {
            new CurrencySelectorWindow { Owner = this }.ShowDialog();
        }

        private void btnCompanyClick(object sender, RoutedEventArgs e)
        {
            var window = new CompanyInfoWindow { Owner = this };
            window.uc.ViewModel.Load(MySettings.Instance.MyCompany);
            window.ShowDialog();
        }

        /// <summary>
        /// As after the wizard: an accepted template is stored in the settings, then exported and
        /// installed off the UI thread.
        /// </summary>
        private async void btnTemplateClick(object sender, RoutedEventArgs e)
        {
            var editTemplateWindow = new EditTemplateWindow { Owner = this };
            editTemplateWindow.templater.load(MySettings.Instance.MyTemplateJSON);
            if (editTemplateWindow.ShowDialog() == true)
            {
                MySettings.Instance.MyTemplateJSON = editTemplateWindow.templater.save();
                MySettings.Instance.SaveSettings();
                await Task.Run(() =>
                {
                    editTemplateWindow.templater.export();
                });
            }
        }

        /// <summary>
        /// Erases the data ticked, once confirmed. Erased settings are read again from the emptied
        /// table and the window closes without saving over them.
        /// </summary>
        private void btnEraseClick(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(MyUtils.GetText("msgBoxResetData"), MyUtils.GetText("txtDeleteWarningTitle"),
                    MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                return;

            if (_view.ResetFactures) DB.resetFactures();
            if (_view.ResetProduits) DB.resetProduits();
            if (_view.ResetCustomers) DB.resetCustomers();
            MainWindowDataGrid.ViewModel?.LoadFactures();
            if (_view.ResetSettings)
            {
                DB.resetSettings();
                MySettings.LoadSettings();
                Close();
            }
        }
    }
}
