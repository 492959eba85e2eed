using MahApps.Metro.Controls;
using TeltaVel.Views;

namespace TeltaVel.UserControls
{
    /// <summary>
    /// The window ClientSelectorWindow derives from: View is the client list's view model, its
    /// DataContext.
    /// </summary>
    public class ClientSelectorWindowBase : MetroWindow
    {
        public virtual ClientSelectorVM View => DataContext as ClientSelectorVM;
    }
}
