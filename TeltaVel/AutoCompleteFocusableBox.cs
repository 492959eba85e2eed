/*
 * Adds focus support to the auto-complete box by focusing its templated "Text" box, and does
 * nothing before the template is applied.
 */
using System.Windows;
using System.Windows.Controls;

namespace TeltaVel
{
  //auto complete that supports focus
  public class AutoCompleteFocusableBox : AutoCompleteBox
  {
    public void Focus()
    {
      var txt = GetTemplateChild("Text") as TextBox;

      if(txt==null)
        return;

      txt.TabIndex = 0;

      txt.Focus();
    }
  }
}
