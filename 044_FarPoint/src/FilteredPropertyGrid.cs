/*
 * A property grid that drops message 0x127 when bit 2 of its wParam is set.
 */
using System.Windows.Forms;

internal class FilteredPropertyGrid : PropertyGrid
{
    protected override void WndProc(ref Message m)
    {
        if (m.Msg == 0x127)
        {
            int wParam = m.WParam.ToInt32();
            if ((wParam & 2) > 0)
            {
                return;
            }
        }
        base.WndProc(ref m);
    }
}
