/*
 * After the native paint of a non-simple combo box, draws a gray frame around the control and a
 * gray divider to the left of the drop-down arrow.
 */
using System.Drawing;
using System.Windows.Forms;

internal class GrayBorderComboBox : ComboBox
{
    private const int WM_PAINT = 0xf;

    protected override void WndProc(ref Message m)
    {
        base.WndProc(ref m);
        if (m.Msg == WM_PAINT && this.DropDownStyle != ComboBoxStyle.Simple)
        {
            using (Graphics g = Graphics.FromHwnd(this.Handle))
            {
                int arrowWidth = SystemInformation.HorizontalScrollBarArrowWidth;
                g.DrawRectangle(Pens.Gray, 0, 0, this.Width - 1, this.Height - 1);
                // Popup flat style moves the divider one pixel left.
                int offset = this.FlatStyle == FlatStyle.Popup ? 1 : 0;
                g.DrawLine(Pens.Gray, this.Width - arrowWidth - offset, 0, this.Width - arrowWidth - offset, this.Height);
            }
        }
    }
}
