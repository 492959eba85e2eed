/*
 * Edits template properties through the view model from the XAML DataContext. Its FontsList is
 * filled from the .ttf files in the Templates/Fonts folder under the application base directory.
 * OK closes with a true DialogResult, and Cancel just closes.
 */
using TeltaVel.Views;
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace TeltaVel
{
    /// <summary>
    /// Logique d'interaction pour EditTemplatePropertiesWindow.xaml
    /// </summary>
    public partial class EditTemplatePropertiesWindow : MetroWindow
    {
        public EditTemplatePropertiesVM ViewModel { get; set; }

        public EditTemplatePropertiesWindow()
        {
            InitializeComponent();
            ViewModel = this.DataContext as EditTemplatePropertiesVM;
            PopulateFonts();
        }

        private void PopulateFonts()
        {
            List<string> fonts = new List<string>();
            // Only the top folder is searched, and EnumerateFiles throws if Templates/Fonts does
            // not exist.
            var files = Directory.EnumerateFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates/Fonts"), "*.ttf");
            foreach (string file in files)
            {
                // Files whose path contains .bold. are skipped; for example, Arial.ttf is listed
                // as Arial while Arial.bold.ttf is not listed.
                if (!file.Contains(".bold."))
                {
                    fonts.Add(Path.GetFileNameWithoutExtension(file));
                }
            }

            ViewModel.FontsList = fonts;
        }

        private void btnCancel(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
