using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

class DesignTimeHelper
{
    public static DialogResult ShowDesignMessage(IComponent component, string text, string caption)
    {
        return ShowDesignMessage(component, text, caption, MessageBoxButtons.OK);
    }

    /// <summary>
    /// The designer's UI service is preferred, so the message box is parented and styled like the
    /// designer. Without it, the component's window is used as the owner if it is one, and an
    /// unowned box otherwise.
    /// </summary>
    public static DialogResult ShowDesignMessage(IComponent component, string text, string caption, MessageBoxButtons buttons)
    {
        IUIService uiService = null;
        if (component.Site != null)
        {
            uiService = (IUIService)component.Site.GetService(typeof(IUIService));
        }
        if (uiService != null)
        {
            return uiService.ShowMessage(text, caption, buttons);
        }
        else if (component is IWin32Window)
        {
            return MessageBox.Show((IWin32Window)component, text, caption, buttons);
        }
        else
        {
            return MessageBox.Show(text, caption, buttons);
        }
    }

    public static bool IsInherited(object value)
    {
        // A component with no inheritance attribute counts as not inherited.
        InheritanceAttribute attribute = (InheritanceAttribute)
            TypeDescriptor.GetAttributes(value)[typeof(InheritanceAttribute)];
        InheritanceLevel level = attribute != null ? attribute.InheritanceLevel : InheritanceLevel.NotInherited;
        return level != InheritanceLevel.NotInherited;
    }
}
