using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.Common;

/// <summary>
/// Message boxes of the grid's dialogs, and the licence-expiry question the sheet collection asks
/// before it removes a sheet or destroys its designer component.
/// </summary>
internal static class MessageBoxHelper
{
    /// <summary>
    /// Shows a message with an OK button in front of owner.
    /// </summary>
    internal static DialogResult Show(IWin32Window owner, string text, string caption)
    {
        return Show(owner, text, caption, MessageBoxButtons.OK);
    }

    /// <summary>
    /// Shows a message with the given buttons in front of owner and returns the button chosen.
    /// </summary>
    internal static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
    {
        return MessageBox.Show(owner, text, caption, buttons);
    }

    /// <summary>
    /// Tells whether the licence of the grid has expired (product or trial expired). The design-time
    /// licence is asked when the component sits in a designer, the run-time licence otherwise. No
    /// licence at all is not an expired one.
    /// </summary>
    internal static bool IsLicenseExpired(IComponent component)
    {
        bool designTime = component != null && component.Site != null && component.Site.DesignMode;
        LicenseData<SpreadProduct> data = designTime
            ? GcLicenseManager<SpreadProduct>.DesignTimeLicense
            : GcLicenseManager<SpreadProduct>.RunTimeLicense;
        return data.State == ActivationState.ProductExpired || data.State == ActivationState.TrialExpired;
    }
}
