/*
 * Shows the about window: it takes its view model from the XAML DataContext, exposes it through
 * the static VM field and fills in the entry assembly's version.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using TeltaVel.Views;
using MahApps.Metro.Controls;

namespace TeltaVel
{
  /// <summary>
  /// Interaction logic for AboutWindow.xaml
  /// </summary>
  public partial class AboutWindow : MetroWindow
  {
    public static AboutWindowVM VM = null;
    
    public AboutWindow()
    {
      InitializeComponent();

      VM = this.DataContext as AboutWindowVM;

      var ver = Assembly.GetEntryAssembly().GetName().Version;
      VM.Version = ver.ToString();

    }

    private void OnCloseExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      this.Close();
    }
  }
}
