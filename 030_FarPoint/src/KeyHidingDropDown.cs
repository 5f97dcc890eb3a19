using System.Windows.Forms;

/// <summary>
/// A dropdown that hides itself when the F4 key is pressed.
/// </summary>
internal class KeyHidingDropDown : ToolStripDropDown
{
    /// <summary>
    /// Hides the dropdown on F4; otherwise processes the key as usual.
    /// </summary>
    /// <param name="keyData">The key to process.</param>
    /// <returns>True if the key was processed.</returns>
    protected override bool ProcessDialogKey(Keys keyData)
    {
        // F4 hides the dropdown without reaching the base handler; returning false reports the key
        // as not processed.
        if (keyData == Keys.F4)
        {
            Hide();
            return false;
        }
        return base.ProcessDialogKey(keyData);
    }
}
