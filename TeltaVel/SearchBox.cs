using System.Windows.Controls;

namespace TeltaVel
{
    /// <summary>
    /// The search field of the client selector: a TextBox, so Focus() puts the caret in it. Its
    /// text is bound to the view model's Query in ClientSelector.xaml.
    /// </summary>
    public class SearchBox : TextBox
    {
    }
}
