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
            _obsSelected = new ObservableCollection<string>(MySettings.Instance.CurrenciesToShow);

            lstAvailable.DataContext = this;
            lstSelected.DataContext = this;
            lstAvailable.ItemsSource = _obsAvailable;
            lstSelected.ItemsSource = _obsSelected;
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            // The selection is copied first because removing items from the bound collection
            // changes SelectedItems while it is being read.
            string[] objs = new string[lstAvailable.SelectedItems.Count];
            lstAvailable.SelectedItems.CopyTo(objs, 0);
            foreach (string obj in objs)
            {
                _obsSelected.Add(obj);
            }

            foreach (string obj in objs)
            {
                _obsAvailable.Remove(obj);
            }
        }

        private void button_Copy_Click(object sender, RoutedEventArgs e)
        {
            string[] objs = new string[lstSelected.SelectedItems.Count];
            lstSelected.SelectedItems.CopyTo(objs, 0);
            // Codes moved back go to the end of the list, so it is no longer alphabetical.
            foreach (string obj in objs)
            {
                _obsAvailable.Add(obj);
            }

            foreach (string obj in objs)
            {
                _obsSelected.Remove(obj);
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Only OK writes the selection back to the settings; closing the window any other way
            // discards the changes.
            MySettings.Instance.CurrenciesToShow = _obsSelected.ToList();
            Close();
        }
    }
}
