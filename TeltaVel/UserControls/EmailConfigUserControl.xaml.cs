using System.Windows;
using System.Windows.Controls;
using TeltaVel.Views;

namespace TeltaVel.UserControls
{
    /// <summary>
    /// Interaction logic for EmailConfigUserControl.xaml: the mail account fields, shared by the
    /// wizard and the settings window.
    /// </summary>
    public partial class EmailConfigUserControl : UserControl
    {
        public EmailConfigUserControl()
        {
            InitializeComponent();
            // A PasswordBox has no bindable password, so it follows MailPassword from here.
            getViewModel().PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(EmailConfigUserControlVM.MailPassword) && txtPassword.Password != getViewModel().MailPassword)
                    txtPassword.Password = getViewModel().MailPassword ?? "";
            };
        }

        public EmailConfigUserControlVM getViewModel()
        {
            return DataContext as EmailConfigUserControlVM;
        }

        private void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            getViewModel().MailPassword = txtPassword.Password;
        }
    }
}
