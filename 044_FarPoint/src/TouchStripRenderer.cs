/*
 * Paints touch strips flat, using TouchStripColors: a one-pixel border, a solid background, item
 * fills chosen by pressed or selected state, inset separator lines, shifted text and recoloured
 * arrows. Each override draws its own way only for the item or strip types it recognises and hands
 * anything else to the base ToolStripRenderer. Background images of both strips and items go
 * through DrawBackgroundImage, which asks GetImageRectangle where the image should land for the
 * chosen ImageLayout and then clips it to the area being painted.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win.Spread;


internal class TouchStripRenderer : ToolStripRenderer
{
    protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
    {
        // Only a SpreadTouchStrip gets the custom border; any other strip keeps the base
        // renderer's border.
        SpreadTouchStrip stsp = e.ToolStrip as SpreadTouchStrip;
        if (stsp != null)
        {
            Graphics g = e.Graphics;
            if (stsp != null)
            {
                Rectangle bounds = new Rectangle(Point.Empty, stsp.Size);
                using (Pen grayPen = new Pen(TouchStripColors._d, 1f))
                {
                    // A one-pixel pen covers both x and x+width, so one pixel is taken off each
                    // size to keep the frame inside the strip: a 100x40 strip is outlined from
                    // (0,0) to (99,39).
                    g.DrawRectangle(grayPen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                }
            }
        }
        else
        {
            base.OnRenderToolStripBorder(e);
        }
    }

    protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
    {
        if (e.ToolStrip != null)
        {
            Color backColor = Color.Empty;
            // A back colour left at the control default is replaced by the touch-strip colour,
            // while one set explicitly is kept and is also passed to DrawBackgroundImage as the
            // fill behind the image.
            if (e.ToolStrip.BackColor == Control.DefaultBackColor)
            {
                backColor = TouchStripColors._c;
            }
            else
            {
                backColor = e.ToolStrip.BackColor;
            }
            using (SolidBrush b = new SolidBrush(backColor))
            {
                e.Graphics.FillRectangle(b, new Rectangle(Point.Empty, e.ToolStrip.Size));
            }
            if (e.ToolStrip.BackgroundImage != null)
            {
                // The image is drawn after the solid fill so it sits on top, laid out against the
                // client rectangle and clipped to the full strip size.
                DrawBackgroundImage(e.Graphics, e.ToolStrip.BackgroundImage, backColor, e.ToolStrip.BackgroundImageLayout, e.ToolStrip.ClientRectangle, new Rectangle(Point.Empty, e.ToolStrip.Size), Point.Empty, RightToLeft.No);
            }
        }
        else
        {
            base.OnRenderToolStripBackground(e);
        }
    }

    protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
    {
        ToolStripButton button = e.Item as ToolStripButton;
        if (button != null)
        {
            // Checked and indeterminate buttons get no background from this renderer at all; only
            // unchecked buttons go through PaintItemBackground.
            if (button.CheckState == CheckState.Unchecked)
            {
                PaintItemBackground(e);
            }
        }
        else
        {
            base.OnRenderButtonBackground(e);
        }
    }

    protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
    {
        if (e.Item is ToolStripDropDownButton)
        {
            PaintItemBackground(e);
        }
        else
        {
            base.OnRenderDropDownButtonBackground(e);
        }
    }

    /// <summary>
    /// A separator is drawn as a single line through its middle, inset 3 pixels from each end.
    /// </summary>
    protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
    {
        if (e.Item is ToolStripSeparator)
        {
            Rectangle bounds = new Rectangle(Point.Empty, e.Item.Size);

            if (e.Vertical)
            {
                bounds.Y += 3;
                // Math.Max stops a separator shorter than 6 pixels from getting a negative length;
                // a 20-pixel-tall vertical separator is drawn from y=3 to y=17 at its horizontal
                // centre.
                bounds.Height = Math.Max(0, bounds.Height - 6);

                int x = bounds.Left + bounds.Width / 2;
                using (Pen p = new Pen(TouchStripColors._e, 1f))
                {
                    e.Graphics.DrawLine(p, x, bounds.Top, x, bounds.Bottom);
                }
            }
            else
            {
                bounds.X += 3;
                bounds.Width = Math.Max(0, bounds.Width - 6);

                int y = bounds.Top + bounds.Height / 2;
                using (Pen p = new Pen(TouchStripColors._e, 1f))
                {
                    e.Graphics.DrawLine(p, bounds.Left, y, bounds.Right, y);
                }
            }
        }
        else
        {
            base.OnRenderSeparator(e);
        }
    }

    protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
    {
        // Only TouchStripButton items that have an image are adjusted, and all text is still drawn
        // by the base renderer below.
        if ((e.Item is TouchStripButton) && e.Item.Image != null)
        {
            if (e.Item.TextImageRelation == TextImageRelation.ImageAboveText)
            {
                // Moving the text 10 pixels down when the image is above it, or 10 up when the
                // image is below, widens the gap between icon and label.
                e.TextRectangle = new Rectangle(e.TextRectangle.X, e.TextRectangle.Y + 10, e.TextRectangle.Width, e.TextRectangle.Height);
            }
            else if (e.Item.TextImageRelation == TextImageRelation.TextAboveImage)
            {
                e.TextRectangle = new Rectangle(e.TextRectangle.X, e.TextRectangle.Y - 10, e.TextRectangle.Width, e.TextRectangle.Height);
            }
        }
        base.OnRenderItemText(e);
    }

    protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
    {
        if (e.Item is ToolStripDropDownItem)
        {
            if (e.Direction == ArrowDirection.Down)
            {
                // Down arrows are raised by a sixth of their height, so a 12-pixel arrow moves up
                // by 2. Every drop-down item's arrow also takes the touch-strip arrow colour.
                e.ArrowRectangle = new Rectangle(e.ArrowRectangle.X, e.ArrowRectangle.Y - (e.ArrowRectangle.Height / 6), e.ArrowRectangle.Width, e.ArrowRectangle.Height);
            }
            e.ArrowColor = TouchStripColors._f;
        }
        base.OnRenderArrow(e);   
    }

    private void FillPressedBackground(Graphics g, Rectangle bounds)
    {
        // A zero width or height means there is nothing to fill, so no brush is created.
        if (bounds.Width == 0 || bounds.Height == 0)
            return;

        using (Brush b = new SolidBrush(TouchStripColors._a))
        {
            g.FillRectangle(b, bounds);
        }
    }

    private void FillSelectedBackground(Graphics g, Rectangle bounds)
    {
        if (bounds.Width == 0 || bounds.Height == 0)
            return;

        using (Brush b = new SolidBrush(TouchStripColors._b))
        {
            g.FillRectangle(b, bounds);
        }
    }

    /// <summary>
    /// Paints an item background in layers: first any background image, then a pressed fill, or
    /// else a selected fill, each of which covers the image and ends the method. If neither
    /// applies, the item's own back colour is filled only when it differs from its owner's, so that
    /// otherwise the strip background painted earlier shows through.
    /// </summary>
    private void PaintItemBackground(ToolStripItemRenderEventArgs e)
    {
        Graphics g = e.Graphics;
        ToolStripItem c = e.Item;

        Rectangle contentRect = new Rectangle(Point.Empty, c.Size);
        // A selected item clips its background image to ContentRectangle; otherwise the image may
        // fill the whole item.
        Rectangle paintBounds = (c.Selected) ? c.ContentRectangle : contentRect;
        if (c.BackgroundImage != null)
        {
            DrawBackgroundImage(e.Graphics, c.BackgroundImage, c.BackColor, c.BackgroundImageLayout, contentRect, paintBounds, Point.Empty, RightToLeft.No);
        }

        if (c.Pressed)
        {
            FillPressedBackground(g, contentRect);
            return;
        }
        if (c.Selected)
        {
            FillSelectedBackground(g, contentRect);
            return;
        }
        if (c.Owner != null)
        {
            if (c.BackColor != c.Owner.BackColor)
            {
                using (Brush b = new SolidBrush(c.BackColor))
                {
                    g.FillRectangle(b, contentRect);
                }
            }
        }
    }

    /// <summary>
    /// Draws an image into clipRect following the layout rule. Tile fills clipRect with a texture
    /// brush shifted by scrollOffset. Every other layout first fills clipRect with backColor and
    /// then places the image at the rectangle from GetImageRectangle. When that rectangle does not
    /// fit inside clipRect, only the overlapping part is drawn. Stretch and Zoom scale the image
    /// into the overlap. None draws the unscaled top-left portion of the image. Center and any
    /// other layout draw the source region that matches the overlap's offset from the placed
    /// rectangle.
    /// </summary>
    internal static void DrawBackgroundImage(Graphics g, Image backgroundImage, Color backColor, ImageLayout backgroundImageLayout, Rectangle bounds, Rectangle clipRect, Point scrollOffset, RightToLeft rightToLeft)
    {
        if (g == null)
        {
            throw new ArgumentNullException("g");
        }
        if (backgroundImageLayout == ImageLayout.Tile)
        {
            using (TextureBrush pb = new TextureBrush(backgroundImage, System.Drawing.Drawing2D.WrapMode.Tile))
            {
                if (scrollOffset != Point.Empty)
                {
                    System.Drawing.Drawing2D.Matrix transform = pb.Transform;
                    transform.Translate((float)scrollOffset.X, (float)scrollOffset.Y);
                    pb.Transform = transform;
                }
                g.FillRectangle(pb, clipRect);
                return;
            }
        }
        Rectangle destRect = TouchStripRenderer.GetImageRectangle(bounds, backgroundImage, backgroundImageLayout);
        if (rightToLeft == RightToLeft.Yes && backgroundImageLayout == ImageLayout.None)
        {
            // For right-to-left with no layout, the image is pushed against the right edge of the
            // clip area.
            destRect.X += clipRect.Width - destRect.Width;
        }
        using (SolidBrush backColorBrush = new SolidBrush(backColor))
        {
            g.FillRectangle(backColorBrush, clipRect);
        }
        if (!clipRect.Contains(destRect))
        {
            if (backgroundImageLayout == ImageLayout.Stretch || backgroundImageLayout == ImageLayout.Zoom)
            {
                destRect.Intersect(clipRect);
                g.DrawImage(backgroundImage, destRect);
                return;
            }
            if (backgroundImageLayout == ImageLayout.None)
            {
                destRect.Offset(clipRect.Location);
                Rectangle rectangle = destRect;
                rectangle.Intersect(clipRect);
                Rectangle rectangle2 = new Rectangle(Point.Empty, rectangle.Size);
                g.DrawImage(backgroundImage, rectangle, rectangle2.X, rectangle2.Y, rectangle2.Width, rectangle2.Height, GraphicsUnit.Pixel);
                return;
            }
            Rectangle rectangle3 = destRect;
            rectangle3.Intersect(clipRect);
            Rectangle rectangle4 = new Rectangle(new Point(rectangle3.X - destRect.X, rectangle3.Y - destRect.Y), rectangle3.Size);
            g.DrawImage(backgroundImage, rectangle3, rectangle4.X, rectangle4.Y, rectangle4.Width, rectangle4.Height, GraphicsUnit.Pixel);
            return;
        }
        using (System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes())
        {
            // TileFlipXY makes GDI+ mirror edge pixels when sampling past the image border while
            // scaling the whole image into destRect.
            imageAttributes.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
            g.DrawImage(backgroundImage, destRect, 0, 0, backgroundImage.Width, backgroundImage.Height, GraphicsUnit.Pixel, imageAttributes);
            imageAttributes.Dispose();
        }
    }

    /// <summary>
    /// Returns where the image should go inside bounds. A null image or Tile layout returns bounds
    /// unchanged, None keeps bounds' position at the image's own size, and Stretch takes bounds'
    /// size.
    /// </summary>
    internal static Rectangle GetImageRectangle(Rectangle bounds, Image backgroundImage, ImageLayout imageLayout)
    {
        Rectangle result = bounds;
        if (backgroundImage != null)
        {
            switch (imageLayout)
            {
                case ImageLayout.None:
                    result.Size = backgroundImage.Size;
                    return result;
                case ImageLayout.Tile:
                    return result;
                case ImageLayout.Center:
                    {
                        // Center example: bounds 100x50 and image 40x20 give X=30 and Y=15. A
                        // dimension where the image is not smaller keeps bounds' coordinate for
                        // that axis.
                        result.Size = backgroundImage.Size;
                        Size size = bounds.Size;
                        if (size.Width > result.Width)
                        {
                            result.X = (size.Width - result.Width) / 2;
                        }
                        if (size.Height > result.Height)
                        {
                            result.Y = (size.Height - result.Height) / 2;
                        }
                        return result;
                    }
                case ImageLayout.Stretch:
                    result.Size = bounds.Size;
                    return result;
                case ImageLayout.Zoom:
                    {
                        Size size2 = backgroundImage.Size;
                        float num = (float)bounds.Width / (float)size2.Width;
                        float num2 = (float)bounds.Height / (float)size2.Height;
                        // Zoom scales by the smaller of the two ratios and centres along the other
                        // axis, rounding by adding 0.5. With bounds 200x100 and a 100x100 image
                        // the ratios are 2 and 1, so the result is 100x100 at X=50.
                        if (num >= num2)
                        {
                            result.Height = bounds.Height;
                            result.Width = (int)((float)size2.Width * num2 + 0.5);
                            if (bounds.X >= 0)
                            {
                                result.X = (bounds.Width - result.Width) / 2;
                            }
                            return result;
                        }
                        result.Width = bounds.Width;
                        result.Height = (int)((float)size2.Height * num + 0.5);
                        if (bounds.Y >= 0)
                        {
                            result.Y = (bounds.Height - result.Height) / 2;
                        }
                        return result;
                    }
                default:
                    return result;
            }
        }
        return result;
    }
}
