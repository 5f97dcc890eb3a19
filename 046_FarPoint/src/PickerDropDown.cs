/*
 * A picker drop-down that closes on F4 and returns false, reporting the key as unhandled; every
 * other dialog key goes through the normal handling.
 */
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;

internal class PickerDropDown : ToolStripDropDown
{
    protected override bool ProcessDialogKey(Keys a)
    {
        if (a == Keys.F4)
        {
            Hide();
            return false;
        }

        return base.ProcessDialogKey(a);
    }
}
