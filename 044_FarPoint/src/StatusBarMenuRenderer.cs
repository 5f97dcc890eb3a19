/*
 * Draws menu item text vertically centred across the item's full height and clears HidePrefix so
 * mnemonic underlines are drawn, then hands off to the base renderer.
 */
using System.Drawing;
using System.Windows.Forms;

internal class StatusBarMenuRenderer : ToolStripProfessionalRenderer
{
    protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
    {
        e.TextFormat |= TextFormatFlags.VerticalCenter;
        e.TextRectangle = new Rectangle(e.TextRectangle.Location, new Size(e.TextRectangle.Width, e.Item.Height));
        e.TextFormat &= ~TextFormatFlags.HidePrefix;
        base.OnRenderItemText(e);
    }
}
