/*
 * Shows the stored serial and lets the user register a licence. The entered serial is checked
 * through WebAPI.ValidateSerial together with this machine's UUID, and on success it is registered
 * in the settings and the window closes. Entering the literal text free closes the window without
 * any check.
 */
using TeltaVel.Classes;
using MahApps.Metro.Controls;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeltaVel
{
    /// <summary>
    /// Logique d'interaction pour DemoModeWindow.xaml
    /// </summary>
    public partial class DemoModeWindow : MetroWindow
    {
        public DemoModeWindow()
        {
            InitializeComponent();
            this.txtLicence.Text = MySettings.Instance.Serial;
        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            string serial = this.txtLicence.Text;
            if (serial == "free")
            {
                this.Close();
                return;
            }
            // A rejected serial and every exception, including LicenceErrorException, show the
            // same serial error and leave the window open for another try.
            try
            {
                if (await WebAPI.ValidateSerial(serial, MySettings.getUUID()))
                {
                    MessageBox.Show(MyUtils.GetText("txtRegisterOK"));
                    MySettings.Instance.Register(serial, false);
                    this.Close();
                }
                else
                {
                    MessageBox.Show(MyUtils.GetText("txtErrorSerial"));
                }
            }
            catch (LicenceErrorException)
            {
                MessageBox.Show(MyUtils.GetText("txtErrorSerial"));
            }
            catch (Exception)
            {
                MessageBox.Show(MyUtils.GetText("txtErrorSerial"));
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void TextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the ordering page with the system's default handler for web addresses.
            Process.Start("http://www.teltavel.com/order.html");
        }
    }
}
