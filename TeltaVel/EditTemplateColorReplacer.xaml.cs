/*
 * Lets the user map template colours to replacements. The constructor lists each given colour as
 * an unchanged from/to pair. After the dialog closes, GetColorReplaces collects only the pairs
 * whose target colour differs from the source.
 */
using TeltaVel.Classes;
using TeltaVel.Views;
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Windows;

namespace TeltaVel
{
    /// <summary>
    /// Logique d'interaction pour EditTemplateColorReplacer.xaml
    /// </summary>
    public partial class EditTemplateColorReplacer : MetroWindow
    {
        public EditTemplateColorReplacerVM ViewModel { get; set; }

        public EditTemplateColorReplacer(List<string> colors)
        {
            InitializeComponent();
            ViewModel = DataContext as EditTemplateColorReplacerVM;
            foreach (string c in colors)
            {
                // Colours are compared as "R,G,B" text, so white is left out only when it is
                // written exactly as 255,255,255.
                if (!c.Equals("255,255,255"))
                {
                    ViewModel.Colors.Add(new ColorReplacerModel(c, c));
                }
            }
        }

        public Dictionary<string, string> GetColorReplaces()
        {
            var replaces = new Dictionary<string, string>();
            foreach (var replacerModel in ViewModel.Colors)
            {
                if (!replacerModel.ColorFrom.Equals(replacerModel.ColorTo))
                {
                    // Each source colour may appear only once here, because a repeated ColorFrom
                    // makes Add throw an ArgumentException.
                    replaces.Add(replacerModel.ColorFrom, replacerModel.ColorTo);
                }
            }

            return replaces;
        }

        private void btnOkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void btnCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
