/*
 * A list box tied to a SheetView, in which Alt+Down or Alt+Up closes the spread's visible
 * drop-down instead of being passed on as a normal key.
 */
using FarPoint.Win.Spread;
using System.Windows.Forms;

class SheetDropDownList : ListBox
{
    SheetView sheetView;
    internal SheetDropDownList(SheetView sheetView) : base()
    {
        this.sheetView = sheetView;
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
        if (sheetView != null)
        {
            bool isAltDown = (keyData == (Keys.Down | Keys.Alt));
            bool isAltUp = (keyData == (Keys.Up | Keys.Alt));
            if (isAltDown || isAltUp)
            {
                RalraNo spread = sheetView.RalraNo;
                // The drop-down is hidden only while it is visible. After that, ActiveView2._aal
                // is cleared and true is returned so the key goes no further; any other key or
                // state falls through to the base handling.
                if (spread != null && spread.toolStripDropDown != null && spread.toolStripDropDown.Visible)
                {
                    spread.toolStripDropDown.Hide();
                    spread.ActiveView2._aal = false;
                    return true;
                }
            }
        }
        return base.ProcessDialogKey(keyData);
    }
}
