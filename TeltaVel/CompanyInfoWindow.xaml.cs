/*
 * Takes the company details returned by Save() on the view model of the uc element and stores them
 * as MySettings.Instance.MyCompany. It then calls SaveSettings and closes the dialog with a true
 * DialogResult.
 */
using TeltaVel.Classes;
using MahApps.Metro.Controls;
using System.Windows;

namespace TeltaVel
{
    /// <summary>
    /// Logique d'interaction pour CompanyInfoWindow.xaml
    /// </summary>
    public partial class CompanyInfoWindow : MetroWindow
    {
        public CompanyInfoWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            TeltaVel.Server.TemplateMaker.MyCompanyInfoModel info = uc.ViewModel.Save();
            MySettings.Instance.MyCompany = info;
            MySettings.Instance.SaveSettings();
            DialogResult = true;
            Close();
        }

        private void uc_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
