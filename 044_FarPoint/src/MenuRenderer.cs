/*
 * Renders menus with MenuColorTable2. Disabled items get no background, and their images are drawn
 * through BaseMenuRenderer.CreateDisabledImage. Checked items get a filled box with a rounded
 * border and a tick drawn from two lines instead of the base check rendering.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MenuRenderer : ToolStripProfessionalRenderer
{
    public MenuRenderer()
        : base(new MenuColorTable2())
    {
    }

    protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
    {
        // Disabled items skip the base background rendering, so they show no highlight.
        if (e.Item.Enabled)
            base.OnRenderMenuItemBackground(e);
    }

    protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
    {
        if (e.Image == null)
            return;

        if (e.Item.Enabled)
        {
            // Images are drawn unscaled into ImageRectangle, so they keep their pixel size.
            e.Graphics.DrawImageUnscaled(e.Image, e.ImageRectangle);
        }
        else
        {
            if (e.Image != null)
            {
                // The cast requires the image to be a Bitmap, and the grayed copy is disposed
                // right after drawing.
                using (Image disabledImage = BaseMenuRenderer.CreateDisabledImage((Bitmap)e.Image))
                {
                    e.Graphics.DrawImageUnscaled(disabledImage, e.ImageRectangle);
                }
            }
        }
    }

    protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
    {
        // The check box extends 2 pixels past the image area on each side and spans the item
        // height minus 1 pixel at the top and at the bottom.
        Rectangle r = new Rectangle(e.ImageRectangle.Left - 2, 1, e.ImageRectangle.Width + 4, e.Item.Height - 2);
        Graphics g = e.Graphics;

        Color c = e.Item.Selected ? ColorTable.CheckSelectedBackground : ColorTable.CheckBackground;
        // Pressed takes precedence over selected, so a pressed item uses CheckPressedBackground.
        c = e.Item.Pressed ? ColorTable.CheckPressedBackground : c;

        using (Brush b = new SolidBrush(c))
        {
            e.Graphics.FillRectangle(b, r);
        }

        using (Pen border = new Pen(ColorTable.ButtonSelectedBorder))
        {
            Rectangle rect = r;
            rect.Width--;
            rect.Height--;

            // The graphics state is saved before anti-aliasing is switched on and restored
            // afterwards, so later drawing keeps the caller's smoothing mode.
            GraphicsState state = e.Graphics.Save();
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (GraphicsPath path = DrawingHelpers.CreateRoundedRectanglePath(rect, 2, 2, 2, 2))
            {
                e.Graphics.DrawPath(border, path);
            }
            using (Pen pen = new Pen(Color.FromArgb(50, 51, 118), 1.5f))
            {
                // The tick is two strokes at fixed pixel offsets from the box corner, and the
                // second, longer stroke is slightly thicker.
                e.Graphics.DrawLine(pen, rect.X + 6, rect.Y + 9, rect.X + 8, rect.Y + 14);
                pen.Width = 1.75f;
                e.Graphics.DrawLine(pen, rect.X + 8, rect.Y + 14, rect.X + 12.5f, rect.Y + 4);
            }
            e.Graphics.Restore(state);
        }
    }
}
