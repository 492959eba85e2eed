/*
 * A modal text editor whose view model comes from the XAML DataContext; callers read its fields
 * after ShowDialog() returns true.
 */
using System.Windows;
using System.Windows.Controls;
using TeltaVel.Classes;
using TeltaVel;
using TeltaVel.Views;
using MahApps.Metro.Controls;

namespace TeltaVel
{
    /// <summary>
    /// Interaction logic for texteditWindow.xaml
    /// </summary>
    public partial class TexteditWindow : MetroWindow
    {
        public TexteditWindow()
        {
            InitializeComponent();
            ViewModel = DataContext as TexteditWindowViewModel;
        }
        public TexteditWindowViewModel ViewModel
        {
            get;
            set;
        }

        private void btnCancel(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Success is reported only for non-null text; with Cancel or null text, ShowDialog returns
        /// false.
        /// </summary>
        private void btnOk(object sender, RoutedEventArgs e)
        {
            if (ViewModel.Text != null)
            {
                DialogResult = true;
            }
            Close();
        }
    }
}
