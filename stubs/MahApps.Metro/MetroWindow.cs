// Stand-in for the MahApps.Metro package (not served here): MetroWindow, the window class TeltaVel's
// windows derive from, as a plain WPF Window, and the XAML namespace their XAML names it by.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
