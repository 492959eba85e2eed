using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using TeltaVel.Views;

namespace TeltaVel.UserControls
{
    /// <summary>
    /// Interaction logic for CompanyInfoUserControl.xaml: the company details and logo, shared by
    /// the wizard and CompanyInfoWindow.
    /// </summary>
    public partial class CompanyInfoUserControl : UserControl
    {
        public CompanyInfoUserControl()
        {
            InitializeComponent();
            ViewModel = DataContext as CompanyInfoUserControlVM;
        }

        public CompanyInfoUserControlVM ViewModel { get; set; }

        /// <summary>
        /// The chosen image file's bytes become the logo as they are.
        /// </summary>
        private void btnLogoClick(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "Image Files |*.png;*.jpg;*.jpeg" };
            if (dialog.ShowDialog() == true)
            {
                ViewModel.Image = File.ReadAllBytes(dialog.FileName);
            }
        }
    }
}
