/*
 * Paints menu check images without an image margin. The margin hook draws nothing. The check hook
 * moves the image rectangle, lets the base renderer paint with that rectangle but no image, and
 * then draws the item's image itself, greyed when the item is disabled.
 */
using FarPoint.Commands;
using FarPoint.Win.Spread;
using FarPoint.Win;

internal class CheckImageRenderer : System.Windows.Forms.ToolStripProfessionalRenderer
{
	public CheckImageRenderer()
		: base()
	{
	}

	protected override void OnRenderImageMargin(System.Windows.Forms.ToolStripRenderEventArgs e)
	{
	}

	protected override void OnRenderItemCheck(System.Windows.Forms.ToolStripItemImageRenderEventArgs e)
	{
		var rectangle = e.ImageRectangle;

		// calc point from which we need to start drawing image
		int newx = 2 * e.Item.ContentRectangle.Left;
		int newy = 2 * e.Item.ContentRectangle.Top;
		if (newx > rectangle.X) rectangle.X = newx;
		if (newy > rectangle.Y) rectangle.Y = newy;

		// get the icon image
		var i = e.Image;

		if ((rectangle != System.Drawing.Rectangle.Empty) && (i != null))
		{
			bool disabledImage = false;
			if (!e.Item.Enabled)
			{
				i = System.Windows.Forms.ToolStripRenderer.CreateDisabledImage(i);
				disabledImage = true;
			}
			base.OnRenderItemCheck(new System.Windows.Forms.ToolStripItemImageRenderEventArgs(e.Graphics, e.Item, null, rectangle));
			e.Graphics.DrawImage(i, rectangle, new System.Drawing.Rectangle(System.Drawing.Point.Empty, i.Size), System.Drawing.GraphicsUnit.Pixel);

			if (disabledImage)
			{
				// Only the greyed copy made here is disposed; the item's own image is left alone.
				i.Dispose();
			}
		}
	}
}
