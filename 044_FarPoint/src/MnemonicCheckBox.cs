using System.Windows.Forms;

/// <summary>
/// Checkbox that moves the focus to the next control when its mnemonic is pressed while it is checked.
/// </summary>
internal class MnemonicCheckBox : CheckBox
{
    /// <summary>
    /// Only handles the case where the box is already checked, has focus and the key matches its
    /// access key; any other case goes to the base behaviour, which toggles the box.
    /// </summary>
    protected override bool ProcessMnemonic(char charCode)
    {
        if (Checked && Focused && Control.IsMnemonic(charCode, Text))
        {
            Control next = FindForm().GetNextControl(this, true);
            if (next != null)
                next.Focus();
            // Returning false reports the mnemonic as not processed, even though focus may already
            // have moved on.
            return false;
        }
        return base.ProcessMnemonic(charCode);
    }
}
