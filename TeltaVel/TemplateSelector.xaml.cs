using System.Windows;
using MahApps.Metro.Controls;

namespace TeltaVel
{
    /// <summary>
    /// Interaction logic for TemplateSelector.xaml: a dialog around TemplateSelectorUserControl;
    /// the caller reads uc.ViewModel.SelectedTemplate after a true result.
    /// </summary>
    public partial class TemplateSelector : MetroWindow
    {
        public TemplateSelector()
        {
            InitializeComponent();
        }

        private void btnOkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
