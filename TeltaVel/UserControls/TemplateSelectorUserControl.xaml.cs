using System.Windows.Controls;
using TeltaVel.Views;

namespace TeltaVel.UserControls
{
    /// <summary>
    /// Interaction logic for TemplateSelectorUserControl.xaml: picks one of the factory templates.
    /// </summary>
    public partial class TemplateSelectorUserControl : UserControl
    {
        public TemplateSelectorUserControl()
        {
            InitializeComponent();
            ViewModel = DataContext as TemplateSelectorUserControlVM;
        }

        public TemplateSelectorUserControlVM ViewModel { get; set; }
    }
}
