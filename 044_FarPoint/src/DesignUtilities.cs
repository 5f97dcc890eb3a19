/*
 * Routes design-time messages and tells whether a component is inherited. ShowMessage prefers the
 * IUIService from the component's site, so the designer host shows the box. Without that service,
 * the component becomes the owner window when it is an IWin32Window; otherwise an ownerless
 * MessageBox is shown. IsInherited reads the component's InheritanceAttribute through
 * TypeDescriptor.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Chart;

using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Security;
using System.Security.Permissions;
using System.Security.AccessControl;

internal class DesignUtilities
{
    static internal System.Windows.Forms.DialogResult ShowMessage(System.ComponentModel.IComponent comp, string text, string title)
    {
        // Defaults to a single OK button.
        return ShowMessage(comp,text,title, MessageBoxButtons.OK);
    }

    static internal System.Windows.Forms.DialogResult ShowMessage(System.ComponentModel.IComponent comp, string text, string title, MessageBoxButtons style)
    {
        IUIService uiService = null;
        if (comp.Site != null)
        {
            uiService = (IUIService)comp.Site.GetService(typeof(IUIService));
        }

        if (uiService != null)
        {
            return uiService.ShowMessage(text, title, style);
        }
        else if (comp is IWin32Window)
        {
            return MessageBox.Show((IWin32Window)comp, text, title, style);
        }
        else
        {
            return MessageBox.Show(text, title, style);
        }
    }

    //Is the object inehrited from some super class
    static internal bool IsInherited( Object o)
    {
        InheritanceAttribute inheritanceAttribute = (InheritanceAttribute)TypeDescriptor.GetAttributes(o)[typeof(InheritanceAttribute)];
        // A missing attribute counts as NotInherited, so only the Inherited or InheritedReadOnly
        // levels yield true.
        InheritanceLevel shadowInheritLevel = (inheritanceAttribute != null ? inheritanceAttribute.InheritanceLevel: InheritanceLevel.NotInherited);
        return (shadowInheritLevel != InheritanceLevel.NotInherited);
    }
}
