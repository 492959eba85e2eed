/*
 * Moves currency codes between an available list and a selected list, and on confirm writes the
 * selected codes back to MySettings.Instance.CurrenciesToShow. The two observable collections
 * start as disjoint sets and are bound directly as ItemsSource, so each add and remove shows on
 * screen at once. Closing without the confirm button leaves the settings unchanged.
 */
using TeltaVel.Classes;
using MahApps.Metro.Controls;
using NMoneys;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace TeltaVel
{
    /// <summary>
    /// Logique d'interaction pour CurrencySelectorWindow.xaml
    /// </summary>
    public partial class CurrencySelectorWindow : MetroWindow
    {
        private readonly ObservableCollection<string> _obsSelected;
        private readonly ObservableCollection<string> _obsAvailable;

        public CurrencySelectorWindow()
        {
            InitializeComponent();
            // Every NMoneys currency code not already in CurrenciesToShow, in alphabetical order.
            _obsAvailable = new ObservableCollection<string>(Currency.FindAll().OrderBy(a => a.AlphabeticCode).Select(b => b.AlphabeticCode).Except(MySettings.Instance.CurrenciesToShow).ToList());
            // Selected codes keep the order stored in settings and are not sorted.
            _obsSelected = new ObservableCollection<string>(MySettings.Instance.CurrenciesToShow);

            lstAvailable.DataContext = this;
            lstSelected.DataContext = this;
            lstAvailable.ItemsSource = _obsAvailable;
            lstSelected.ItemsSource = _obsSelected;
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            // SelectedItems is copied to an array first, because removing items from the bound
            // collection changes the selection while it would still be walked.
            string[] codes = new string[lstAvailable.SelectedItems.Count];
            lstAvailable.SelectedItems.CopyTo(codes, 0);
            foreach (string code in codes)
            {
                _obsSelected.Add(code);
            }

            foreach (string code in codes)
            {
                _obsAvailable.Remove(code);
            }
        }

        private void button_Copy_Click(object sender, RoutedEventArgs e)
        {
            string[] codes = new string[lstSelected.SelectedItems.Count];
            lstSelected.SelectedItems.CopyTo(codes, 0);
            foreach (string code in codes)
            {
                // Codes moved back are added at the end, so after this the available list is no
                // longer alphabetical.
                _obsAvailable.Add(code);
            }

            foreach (string code in codes)
            {
                _obsSelected.Remove(code);
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            MySettings.Instance.CurrenciesToShow = _obsSelected.ToList();
            Close();
        }
    }
}
