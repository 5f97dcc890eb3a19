/*
 * Shows a message box on behalf of a component, trying the IUIService from the component's site
 * first, then the component itself as owner window, then an unowned MessageBox. IsInherited
 * reports whether an object carries an InheritanceAttribute whose level is anything other than
 * NotInherited.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

/// <summary>
/// Provides methods for displaying messages
/// </summary>
internal class MessageHelper
{
    public static DialogResult ShowMessage(IComponent owner, string message, string caption)
    {
        return ShowMessageWithButtons(owner, message, caption, MessageBoxButtons.OK);
    }


    public static DialogResult ShowMessageWithButtons(IComponent owner, string message, string caption, MessageBoxButtons buttons)
    {
        // The owner itself must not be null; a component with no site skips straight to the
        // MessageBox paths.
        IUIService uis = null;
        if (owner.Site != null)
            uis = (IUIService)owner.Site.GetService(typeof(IUIService));

        if (uis != null)
            return uis.ShowMessage(message, caption, buttons);

        if (owner is IWin32Window)
            return MessageBox.Show((IWin32Window)owner, message, caption, buttons);

        return MessageBox.Show(message, caption, buttons);
    }

    public static bool IsInherited(object element)
    {
        InheritanceAttribute inheritanceAttribute = (InheritanceAttribute)TypeDescriptor.GetAttributes(element)[typeof(InheritanceAttribute)];
        // An object with no InheritanceAttribute counts as NotInherited, so IsInherited returns
        // false for it.
        InheritanceLevel inheritanceLevel = (inheritanceAttribute != null) ? inheritanceAttribute.InheritanceLevel : InheritanceLevel.NotInherited;
        return (inheritanceLevel != InheritanceLevel.NotInherited);
    }
}
