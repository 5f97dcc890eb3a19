using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

/// <summary>
/// The renderer of the context menus of the control: the professional look of the Windows
/// menus, with the images of disabled items greyed and with hooks that let a menu that hosts
/// controls (a combo box, a text box) move its texts, images and margins in right-to-left
/// layout.
/// </summary>
internal class ImageRenderHelper : ToolStripProfessionalRenderer
{
    /// <summary>Initializes a new instance with the colours of the system.</summary>
    public ImageRenderHelper()
    {
    }

    /// <summary>Initializes a new instance with the colours of <paramref name="colorTable"/>.</summary>
    public ImageRenderHelper(ProfessionalColorTable colorTable)
        : base(colorTable)
    {
    }

    /// <summary>
    /// Moves or narrows the text of an item of a right-to-left menu; the base leaves it as it is.
    /// </summary>
    protected virtual void AdjustTextForRightToLeft(ref ToolStripItemTextRenderEventArgs e)
    {
    }

    /// <summary>
    /// Gets where the image of an item of a right-to-left menu is drawn; the base keeps the
    /// rectangle the menu laid out.
    /// </summary>
    protected virtual Rectangle GetImageRectangleForRightToLeft(ToolStripItemImageRenderEventArgs e)
    {
        return e.ImageRectangle;
    }

    /// <summary>
    /// Gets the bounds of the image margin of a menu; the base keeps the bounds the menu gives.
    /// </summary>
    protected virtual Rectangle AdjustMarginBounds(Rectangle arrowRectangle, ToolStripRenderEventArgs e)
    {
        return arrowRectangle;
    }

    /// <summary>Draws the text of an item, adjusted for right-to-left menus.</summary>
    protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
    {
        if (e.ToolStrip != null && e.ToolStrip.RightToLeft == RightToLeft.Yes)
            AdjustTextForRightToLeft(ref e);
        base.OnRenderItemText(e);
    }

    /// <summary>Draws the image of an item, greyed when the item is disabled.</summary>
    protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
    {
        if (e.Image == null)
            return;
        Rectangle bounds = e.ToolStrip != null && e.ToolStrip.RightToLeft == RightToLeft.Yes ? GetImageRectangleForRightToLeft(e) : e.ImageRectangle;
        if (e.Item.Enabled)
        {
            DrawImage(e, null, bounds);
            return;
        }
        using (ImageAttributes attributes = CreateDisabledAttributes())
            DrawImage(e, attributes, bounds);
    }

    /// <summary>Draws the image margin of a menu within the bounds <see cref="AdjustMarginBounds"/> gives.</summary>
    protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
    {
        Rectangle bounds = AdjustMarginBounds(e.AffectedBounds, e);
        if (bounds == e.AffectedBounds)
        {
            base.OnRenderImageMargin(e);
            return;
        }
        base.OnRenderImageMargin(new ToolStripRenderEventArgs(e.Graphics, e.ToolStrip, bounds, e.BackColor));
    }

    /// <summary>
    /// Draws the image of the item of <paramref name="e"/> into <paramref name="bounds"/>, through
    /// <paramref name="attributes"/> when they are given.
    /// </summary>
    internal static void DrawImage(ToolStripItemImageRenderEventArgs e, ImageAttributes attributes, Rectangle bounds)
    {
        Image image = e.Image;
        if (image == null || bounds.Width <= 0 || bounds.Height <= 0)
            return;
        if (attributes == null)
            e.Graphics.DrawImage(image, bounds);
        else
            e.Graphics.DrawImage(image, bounds, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
    }

    /// <summary>Creates the greyed copy of <paramref name="image"/> that disabled items show (the caller disposes it).</summary>
    internal static Image CreateDisabledImage(Bitmap image)
    {
        if (image == null)
            return null;
        return ToolStripRenderer.CreateDisabledImage(image);
    }

    /// <summary>Creates attributes that draw an image in light greys.</summary>
    private static ImageAttributes CreateDisabledAttributes()
    {
        ColorMatrix matrix = new ColorMatrix(new float[][]
        {
            new float[] { 0.2125f, 0.2125f, 0.2125f, 0, 0 },
            new float[] { 0.2577f, 0.2577f, 0.2577f, 0, 0 },
            new float[] { 0.0361f, 0.0361f, 0.0361f, 0, 0 },
            new float[] { 0, 0, 0, 0.7f, 0 },
            new float[] { 0.38f, 0.38f, 0.38f, 0, 1 },
        });
        ImageAttributes attributes = new ImageAttributes();
        attributes.SetColorMatrix(matrix);
        return attributes;
    }
}
