/*
 * A modal dialog that loads an image into its view model, which comes from the XAML DataContext;
 * when opened with no image, it shows the file picker at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TeltaVel.Classes;
using TeltaVel.Views;
using Microsoft.Win32;
using MahApps.Metro.Controls;

namespace TeltaVel
{
    /// <summary>
    /// Interaction logic for ImageEditWindow.xaml
    /// </summary>
    public partial class ImageEditWindow : MetroWindow
    {
        public ImageEditWindow()
        {
            InitializeComponent();
            ViewModel = DataContext as ImageEditWindowViewModel;

        }
        public ImageEditWindowViewModel ViewModel
        {
            get;
            set;
        }

        /// <summary>
        /// DialogResult is set only when an image exists, so a caller that checks ShowDialog() ==
        /// true gets a non-null image; otherwise ShowDialog returns false.
        /// </summary>
        private void btnOkClick(object sender, RoutedEventArgs e)
        {
            if (ViewModel.Image != null)
            {
                DialogResult = true;
            }
            this.Close();
        }

        private void btnCancelClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Cancelling the picker keeps the current image; a chosen file is loaded as a BitmapImage
        /// from its path URI.
        /// </summary>
        private void btnChangeClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".png";
            dialog.Filter = "Image Files |*.jpg;*.jpeg;*.png;*.gif;*.bmp";

            if (dialog.ShowDialog() == true)
            {

                System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(dialog.FileName));
                ViewModel.Image = bitmapImage;
            }
        }

        /// <summary>
        /// btnChangeClick reads neither argument, so nulls are passed.
        /// </summary>
        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel.Image == null) {
                btnChangeClick(null,null);
            }
        }
    }
}
