/*
 * Asks for a password to protect or unprotect the structure of a RalraNo control, choosing the
 * wording from IsProtectedStructure when it is built. OnAccept reads that flag again and calls
 * SetProtect with the typed text. A new non-empty password must be typed a second time in a nested
 * InputTextDialog built by ConfirmPassword, while this form is hidden by zero opacity. A wrong or
 * unconfirmed password leaves the dialog open with focus back in the text box, and success raises
 * a full UI update and closes with OK.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using FarPoint.Win.Spread;

internal class SheetPasswordDialog : InputTextDialog
{
    ComponentResourceManager _resources;
    RalraNo _spread;
    IContainer components;

    /// <summary>
    /// The resources must be loaded before the title and label are chosen, and only the unprotect
    /// prompt switches to the compact layout.
    /// </summary>
    internal SheetPasswordDialog(RalraNo inSpread) : base(true)
    {
        _spread = inSpread;
        InitializeComponent();
        UseSystemPasswordChar = true;
        _resources = new ComponentResourceManager(typeof(SheetPasswordDialog));
        bool isProtedtedStructure = inSpread.IsProtectedStructure;
        CultureInfo ci = CultureInfo.CurrentCulture;
        if (isProtedtedStructure)
        {
            // Unprotect case
            Title = _resources.GetString("Unprotected.Title", ci);
            Label = _resources.GetString("Unprotected.PasswordLabel", ci);
            SetCompactLayout();
        }
        else
        {
            // Protect case
            Title = _resources.GetString("Protected.Title", ci);
            Label = _resources.GetString("Protected.PasswordLabel", ci);
        }
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        SetTextboxFocus();
    }

    protected override void OnAccept()
    {
        // The flag is read again here rather than kept from construction, so the action matches
        // the control's state at the moment OK is pressed.
        bool isProtectedStructure = _spread.IsProtectedStructure;

        if (isProtectedStructure)
        {
            // unprotect
            if (!_spread.SetProtect(false, Text))
            {
                MessageBox.Show(_resources.GetString("Unprotected.WrongPassword", CultureInfo.CurrentCulture),
                    _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                SetTextboxFocus();
                return;
            }
        }
        else
        {
            // protect
            string input = Text;
            // An empty password skips the confirmation and protects with that text as given.
            if (!string.IsNullOrEmpty(input))
            {
                // does input1 match input2
                // if good input1 is the valid password
                Opacity = 0;
                bool good = ConfirmPassword(input);
                if (!good)
                {
                    Opacity = 1;
                    SetTextboxFocus();
                    return;
                }
            }
            _spread.SetProtect(true, input);
        }

        var uiManager = this._spread.AsWorkbook().WorkbookSet.UIManager as SpreadWinUIManager;

        uiManager?.RaiseStateChanged(GrapeCity.Spreadsheet.UI.StateEventArgs.GetFullUpdateEventArgs(default(GrapeCity.Spreadsheet.UI.StateType)));

        DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// string.Equals here is ordinal and case-sensitive. A mismatch warns before returning false,
    /// while cancelling the confirmation returns false with no message.
    /// </summary>
    bool ConfirmPassword(string input1)
    {
        // does input1 match input2
        // Create a subdlg and have the user enter the password again.
        bool good = false;
        using (InputTextDialog dlg = new InputTextDialog(true))
        {
            dlg.UseSystemPasswordChar = true;
            CultureInfo ci = CultureInfo.CurrentCulture;
            dlg.Title = _resources.GetString("ProtectedConfirm.Title", ci);
            dlg.Label = _resources.GetString("ProtectedConfirm.PasswordLabel", ci);
            dlg.Text = "";
            dlg.SetTextboxFocus();
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                // Compare string
                if (input1.Equals(dlg.Text))
                {
                    good = true;
                }
                else
                {
                    // Error
                    MessageBox.Show(_resources.GetString("ProtectedConfirm.WrongPassword", ci),
                        _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                // user cancels
                good = false;
            }
        }

        return good;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();

        // SheetPasswordDialog
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
    }
}
