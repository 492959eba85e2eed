/*
 * Code-behind for the window that sends an invoice by e-mail. LoadFacture must run before the
 * window is shown. It fills the subject and message from the configured templates with
 * placeholders replaced, and the recipient from the client's stored e-mail. The send button sends
 * on a background task and closes the window only when sending succeeded.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TeltaVel.Classes;
using TeltaVel.Views;

namespace TeltaVel
{
    /// <summary>
    /// Logique d'interaction pour FactureWindowSendMailWindow.xaml
    /// </summary>
    public partial class FactureWindowSendMailWindow
    {
        FactureWindowSendMailWindowVM _view;
        Facture Facture;

        public FactureWindowSendMailWindow()
        {
            InitializeComponent();
            _view = DataContext as FactureWindowSendMailWindowVM;
        }
        
        public void LoadFacture(Facture f)
        {
            Facture = f;

            var subject = MySettings.Instance.MailSubject;
            var message = MySettings.Instance.MailMessage;

            subject =  ProcessText(subject, f);
            message = ProcessText(message, f);

            _view.Subject = subject;
            _view.Message = message;
            
            // The client is looked up by the invoice's RefClient.
            var c = DB.GetClientByRef(f.RefClient);
            _view.SendTo = c.Email;
        }

        internal static string ProcessText(string template, Facture f)
        {
            // Placeholders are replaced literally and case-sensitively, and unknown ones stay as
            // they are. For example, "{{TYPE}} {{REF}}" with reference "F001" becomes the document
            // type text followed by " F001".
            return template
                    .Replace("{{TYPE}}", MyUtils.GetDocumentType(f.Type))
                    .Replace("{{REF}}", f.RefFacture)
                    .Replace("{{CLIENT}}", f.Name)
                    .Replace("{{DATE}}", f.Date.ToShortDateString())
                    ;
        }
        
        private async void btnSendClick(object sender, RoutedEventArgs e)
        {
            bool sent = false;
            // The send runs off the UI thread; sent is only read after the await completes.
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    _view.isBusy = true;
                    // If SendEmail throws, sent stays false, a generic error is shown, and the
                    // window stays open. isBusy is reset after the try/catch in both cases.
                    MyUtils.SendEmail(Facture, _view.SendTo, _view.Subject, _view.Message);                    
                    MessageBox.Show("OK");
                    sent = true;
                }
                catch (Exception)
                {
                    MessageBox.Show(MyUtils.GetText("txtErrorUnknown"));
                }
                _view.isBusy = false;
            });

            if (sent)
            {
                Close();
            }
        }
    }
}
