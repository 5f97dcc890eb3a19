/*
 * Draws menu items for the spread's context menus on top of the professional ToolStrip renderer.
 * It replaces the check mark, submenu arrow, separator, selection background and text layout, and
 * shows images of disabled items in a faded grayscale. Sizes are scaled either by Graphics.DpiX/96
 * or by DPIUtils.ScaleFactor. When a ContextMenuStripEx hides its image margin, OnRenderItemText
 * takes over: it carves an image gutter with SplitImageArea and draws the image itself through
 * OnRenderItemImage. Two shared instances are created on first use, one with the default color
 * table and one with the dark table. The grayscale color matrix is built once and cached in a
 * static field.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread.Controls;

internal sealed class SpreadMenuRenderer : ToolStripProfessionalRenderer
{
    /// <summary>
    /// CheckSize also serves as the horizontal padding around the submenu arrow. CheckSize and
    /// ArrowSize are 96-DPI pixel sizes that are multiplied by DpiX/96 when drawing.
    /// </summary>
    internal const int CheckSize = 8;
    internal const int ArrowSize = 6;
    internal const int PaddingUnit = 2;
    internal const int MiddleLeftAlignment = 16;

    /// <summary>
    /// Filled on the first read of GrayscaleMatrix and shared by every instance.
    /// </summary>
    private static ColorMatrix grayscaleMatrix;
    private static SpreadMenuRenderer defaultInstance;
    private static SpreadMenuRenderer alternateInstance;
    /// <summary>
    /// The same table passed to the base class; text, check-mark and arrow colors are read from it.
    /// </summary>
    private ColorTableBase colorTable;
    public SpreadMenuRenderer(ColorTableBase table) : base(table)
    {
        colorTable = table;
    }

    internal static SpreadMenuRenderer DefaultInstance
    {
        get
        {
#pragma warning disable IDE0031
            if (defaultInstance == null)
            {
                defaultInstance = new SpreadMenuRenderer(SpreadColorTable.DefaultTable);
            }
#pragma warning restore IDE0031
            return defaultInstance;
        }
    }

    internal static SpreadMenuRenderer AlternateInstance
    {
        get
        {
#pragma warning disable IDE0031
            if (alternateInstance == null)
            {
                alternateInstance = new SpreadMenuRenderer(SpreadColorTable.DarkTable);
            }
#pragma warning restore IDE0031
            return alternateInstance;
        }
    }
    /// <summary>
    /// Shrinks the image to fit ImageRectangle and centers it horizontally. A null image draws
    /// nothing.
    /// </summary>
    protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
    {
        if (e.Image == null)
        {
            return;
        }
        Rectangle bounds = e.Item.ContentRectangle;
        Size imageSize = e.Image.Size;
        Rectangle rectangle2 = e.ImageRectangle;
        if (imageSize.Width > rectangle2.Width)
        {
            imageSize.Width = rectangle2.Width;
        }
        if (imageSize.Height > rectangle2.Height)
        {
            imageSize.Height = rectangle2.Height;
        }
        int imageLeft = rectangle2.X + (rectangle2.Width - imageSize.Width) / 2;
        // Control hosts keep ImageRectangle.Y, because OnRenderImageMargin has already centered
        // their y. Other items use (Top + Height - imageHeight) / 2; for example, Top 2, Height 20
        // and a 16-pixel image give y = 3.
        Rectangle r = new Rectangle(e.Item is ToolStripControlHost ? new Point(imageLeft, rectangle2.Y) : new Point(imageLeft, (bounds.Top + bounds.Height - imageSize.Height) / 2), imageSize);
        // Only disabled items get grayscale attributes; for enabled items attr is null, hence the
        // null-conditional Dispose.
        ImageAttributes attr = e.Item.Enabled ? null : CreateGrayscaleAttributes();
        ImageRenderHelper.DrawImage(e, attr, r);
        attr?.Dispose();
    }

    /// <summary>
    /// On a ContextMenuStripEx, draws the image of each control-host item that has one. The y value
    /// is computed relative to the item, so the graphics is translated to the item's top first. For
    /// example, content X 4, margin width 28 and a 16-pixel image give x = 4 + (28 - 4 - 16) / 2 =
    /// 8; a MenuItemHeight of 22 gives y = 3.
    /// </summary>
    protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
    {
        base.OnRenderImageMargin(e);
        ToolStrip toolStrip = e.ToolStrip;
        ContextMenuStripEx menu = toolStrip as ContextMenuStripEx;
        if (menu != null)
        {
            foreach (ToolStripItem item in toolStrip.Items)
            {
                ToolStripControlHost host = item as ToolStripControlHost;
                if (host != null && host.Image != null)
                {
                    Graphics graphics = e.Graphics;
                    Rectangle contentRectangle = item.ContentRectangle;
                    Size imageScalingSize = item.GetCurrentParent().ImageScalingSize;
                    Point loc = item.Bounds.Location;
                    // Graphics.Transform returns a copy, so the saved matrix can be restored and
                    // then disposed. Restoring it keeps the translation from shifting later items.
                    Matrix oldMatrix = graphics.Transform;
                    graphics.TranslateTransform(0, loc.Y);
                    int ih = menu.MenuItemHeight;
                    int x = contentRectangle.X + (e.AffectedBounds.Width - contentRectangle.X - imageScalingSize.Width) / 2;
                    int y = (ih - imageScalingSize.Height) / 2;
                    OnRenderItemImage(new ToolStripItemImageRenderEventArgs(graphics, item, new Rectangle(x, y, imageScalingSize.Width, imageScalingSize.Height)));
                    graphics.Transform = oldMatrix;
                    oldMatrix.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Returns a new object on each call; the caller must dispose it.
    /// </summary>
    internal static ImageAttributes CreateGrayscaleAttributes()
    {
        ImageAttributes result = new ImageAttributes();
        result.ClearColorKey();
        result.SetColorMatrix(GrayscaleMatrix);
        return result;
    }

    /// <summary>
    /// The first matrix sends R, G and B to all three output channels with equal weights per input,
    /// which yields gray, and adds 0.38 to each channel. The second matrix keeps the color columns,
    /// scales alpha by 0.7 and zeroes its last row. An opaque black pixel therefore becomes gray
    /// 0.38 with alpha 0.7.
    /// </summary>
    private static ColorMatrix GrayscaleMatrix
    {
        get
        {
            if (grayscaleMatrix == null)
            {
                float[][] matrix1 = new float[][]{new float[]{0.2125f, 0.2125f, 0.2125f, 0, 0}, new float[]{0.2577f, 0.2577f, 0.2577f, 0, 0}, new float[]{0.0361f, 0.0361f, 0.0361f, 0, 0}, new float[]{0, 0, 0, 1, 0}, new float[]{0.38f, 0.38f, 0.38f, 0, 1}};
                float[][] matrix2 = new float[][]{new float[]{1, 0, 0, 0, 0}, new float[]{0, 1, 0, 0, 0}, new float[]{0, 0, 1, 0, 0}, new float[]{0, 0, 0, 0.7f, 0}, new float[5]};
                grayscaleMatrix = MultiplyMatrices(matrix2, matrix1);
            }
            return grayscaleMatrix;
        }
    }

    /// <summary>
    /// Computes result[r][c] = sum over m of right[r][m] * left[m][c], which is right·left. Under
    /// ColorMatrix's row-vector convention, this applies right first and left second. One column of
    /// left at a time is copied into a scratch array. Both inputs must be 5×5.
    /// </summary>
    private static ColorMatrix MultiplyMatrices(float[][] left, float[][] right)
    {
        const int size = 5;
        float[][] result = new float[size][];
        for (int i = 0; i < size; i++)
        {
            result[i] = new float[size];
        }
        float[] column = new float[size];
        for (int j = 0; j < size; j++)
        {
            for (int k = 0; k < size; k++)
            {
                column[k] = left[k][j];
            }
            for (int rowIndex = 0; rowIndex < size; rowIndex++)
            {
                float[] row = right[rowIndex];
                float sum = 0;
                for (int m = 0; m < size; m++)
                {
                    sum += row[m] * column[m];
                }
                result[rowIndex][j] = sum;
            }
        }
        return new ColorMatrix(result);
    }

    /// <summary>
    /// Fills a check-mark outline instead of drawing the base glyph. At 96 DPI the stroke is 1.75
    /// wide and the mark is 8 high. For an image rectangle with Right 24, Y 0 and Height 20: top =
    /// 6, left = 24 - 8 - 1.75 = 14.25, valley x = 14.25 + 9.75 * 0.4 = 18.15, bottom = 14.
    /// </summary>
    protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
    {
        float scale = e.Graphics.DpiX / 96f;
        float checkMarkWidth = 1.75f * scale;
        int checkMarkHeight = (int)(8 * scale);
        GraphicsPath checkMarkPath = new GraphicsPath();
        Rectangle imageRect = e.ImageRectangle;
        int checkMarkTop = imageRect.Y + (imageRect.Height - checkMarkHeight) / 2;
        float checkMarkLeft = imageRect.Right - checkMarkHeight - checkMarkWidth;
        float checkMarkRight = checkMarkLeft + (checkMarkHeight + checkMarkWidth) * 0.4f;
        float checkMarkBottom = checkMarkTop + checkMarkHeight;
        // The points trace the outer edge down and up to the top right, then come back along the
        // inner edge, offset by the stroke width. Note that checkMarkHeight / 2 is integer
        // division.
        checkMarkPath.AddLines(new PointF[]{new PointF(checkMarkLeft, checkMarkTop + checkMarkHeight / 2), new PointF(checkMarkRight - checkMarkWidth / 2, checkMarkBottom), new PointF(checkMarkRight + checkMarkWidth / 2, checkMarkBottom), new PointF(imageRect.Right, checkMarkTop), new PointF(imageRect.Right - checkMarkWidth, checkMarkTop), new PointF(checkMarkRight, checkMarkBottom - checkMarkWidth), new PointF(checkMarkLeft + checkMarkWidth, checkMarkTop + checkMarkHeight / 2)});
        var graphics = e.Graphics;
        var oldSmoothingMode = graphics.SmoothingMode;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        Color color = e.Item.Enabled ? colorTable.MenuGradientDark : colorTable.MenuGradientLight;
        Brush checkMarkBrush = new SolidBrush(color);
        graphics.FillPath(checkMarkBrush, checkMarkPath);
        checkMarkBrush.Dispose();
        graphics.SmoothingMode = oldSmoothingMode;
    }
    /// <summary>
    /// Spans the owner's full client width at the item's content Y and Height, then trims 1 pixel
    /// from each side; a client width of 200 gives X 1 and width 198.
    /// </summary>
    internal static Rectangle GetItemBounds(ToolStripItem item)
    {
        Rectangle bounds = item.ContentRectangle;
        bounds = new Rectangle(0, bounds.Y, item.Owner.ClientSize.Width, bounds.Height);
        bounds.Inflate(-1, 0);
        return bounds;
    }
    /// <summary>
    /// The gutter is ImageMarginWidth plus four ItemPadding units, which is 16 + 8 = 24 at scale 1.
    /// In left-to-right layout the text start moves past the gutter; in right-to-left the gutter is
    /// trimmed off the width.
    /// </summary>
    internal static Rectangle SplitImageArea(Rectangle bounds, bool rightToLeft, out Rectangle textBounds)
    {
        int imageGutterDefaultWidth = ImageMarginWidth;
        int imageGutterPadding = ItemPadding * 2;
        int gutterWidth = imageGutterDefaultWidth + (imageGutterPadding * 2);
        Rectangle imageRect = (rightToLeft) ? new Rectangle(bounds.Right - gutterWidth, bounds.Y, gutterWidth, bounds.Height) : new Rectangle(bounds.X, bounds.Y, gutterWidth, bounds.Height);
        if (rightToLeft)
        {
            bounds.Width -= gutterWidth;
        }
        else
        {
            bounds.X += gutterWidth;
        }
        textBounds = bounds;
        return imageRect;
    }
    protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
    {
        // Clearing both flags makes & characters render as underlined mnemonics.
        e.TextFormat &= ~(TextFormatFlags.NoPrefix | TextFormatFlags.HidePrefix);
        ToolStripItem item;
        bool rightToLeft;
        item = e.Item;
        rightToLeft = item.RightToLeft == RightToLeft.Yes;
        // Only items without their own ForeColor take the table color, and an empty table color
        // leaves e.TextColor unchanged.
        if (item.ForeColor.IsEmpty)
        {
            Color color = item.Enabled ? colorTable.MenuGradientDark : colorTable.MenuGradientLight;
            if (!color.IsEmpty)
            {
                e.TextColor = color;
            }
        }
        bool hasImage = true;
        Rectangle textRect = e.TextRectangle;

        ContextMenuStripEx menuStrip = e.ToolStrip as ContextMenuStripEx;
        if (menuStrip != null)
        {

            hasImage = menuStrip.ShowImageMargin;
            // With the image margin hidden, the text rectangle is rebuilt from the full item
            // width. Items with an image get a gutter cut out here. Imageless items have their
            // Padding scaled and subtracted instead; for example, Left 25 at scale 1.5 gives 37.5,
            // which rounds to 38.
            if (!hasImage)
            {
                textRect = GetItemBounds(item);
                if (item.Image != null)
                {
                    Rectangle imageRect = SplitImageArea(textRect, rightToLeft, out textRect);
                    OnRenderItemImage(new ToolStripItemImageRenderEventArgs(e.Graphics, item, imageRect));
                }
                else
                {
                    Padding padding = item.Padding;
                    if (DPIUtils.ScaleFactor != 1)
                    {
                        float scale = DPIUtils.ScaleFactor;
                        padding = new Padding((int)Math.Round(padding.Left * scale, MidpointRounding.AwayFromZero),
                                              (int)Math.Round(padding.Top * scale, MidpointRounding.AwayFromZero),
                                              (int)Math.Round(padding.Right * scale, MidpointRounding.AwayFromZero),
                                              (int)Math.Round(padding.Bottom * scale, MidpointRounding.AwayFromZero));
                    }

                    textRect.X += padding.Left;
                    textRect.Width -= padding.Horizontal;
                    textRect.Y += padding.Top;
                    textRect.Height -= padding.Vertical;
                }
            }
        }

        // Uses RootFont from the nearest DropDownMenuItemEx, starting with the item itself and
        // moving up through OwnerItem. If no such item is found, e.TextFont is kept.
        for (ToolStripItem currentItem = item; currentItem != null; currentItem = currentItem.OwnerItem)
        {
            if (currentItem is DropDownMenuItemEx menuItem)
            {
                e.TextFont = menuItem.RootFont;
                break;
            }
        }

        // Only middle alignments are adjusted. Centered text without an image margin gets a width
        // that leaves X on both sides; for example, strip width 200 and X 30 give width 140.
        switch (item.TextAlign)
        {
            case ContentAlignment.MiddleLeft:
            case ContentAlignment.MiddleCenter:
            case ContentAlignment.MiddleRight:
                if (item.TextAlign == ContentAlignment.MiddleCenter && !hasImage)
                {
                    textRect.Width = e.ToolStrip.Width - textRect.X * 2;
                    e.TextFormat |= TextFormatFlags.HorizontalCenter;
                }
                textRect.Height = item.Height - 4;
                e.TextRectangle = textRect;
                break;
        }

        base.OnRenderItemText(e);
    }

    /// <summary>
    /// 16 pixels scaled and rounded away from zero; for example, 1.25 gives 20.
    /// </summary>
    internal static int ImageMarginWidth
    {
        get
        {
            float scale = DPIUtils.ScaleFactor;
            return (int)Math.Round(16 * scale, MidpointRounding.AwayFromZero);
        }
    }

    /// <summary>
    /// At scale 1.25 this is 2.5, which rounds to 3.
    /// </summary>
    internal static int ItemPadding
    {
        get
        {
            float scale = DPIUtils.ScaleFactor;
            return (int)Math.Round(PaddingUnit * scale, MidpointRounding.AwayFromZero);
        }
    }
    /// <summary>
    /// Pads the leading side by the gutter width converted back to unscaled units, plus 1.
    /// OnRenderItemText multiplies Padding by ScaleFactor again. At scale 1: 16 + 8 = 24, so
    /// padding 25. At 1.25: 20 + 12 = 32, 32 / 1.25 = 25.6, which rounds to 26, so padding 27.
    /// </summary>
    internal static void ApplyItemPadding(ToolStripItem item)
    {
        int imageGutterDefaultWidth = ImageMarginWidth;
        int imageGutterPadding = ItemPadding * 2;
        int preferredTextMarginRightOffset = imageGutterDefaultWidth + (imageGutterPadding * 2);
        float dpiScale = DPIUtils.ScaleFactor;
        int padRight = 1 + (int)Math.Round(preferredTextMarginRightOffset / dpiScale, MidpointRounding.AwayFromZero);
        item.Padding = (item.RightToLeft == RightToLeft.Yes) ? new Padding(0, 0, padRight, 0) : new Padding(padRight, 0, 0, 0);
    }
    /// <summary>
    /// Without an image margin, draws a single SeparatorDark line across the item at half its
    /// height; otherwise the base separator is used.
    /// </summary>
    protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
    {
        ContextMenuStripEx strip = e.ToolStrip as ContextMenuStripEx;
        if (strip != null && !strip.ShowImageMargin)
        {
            Color color = base.ColorTable.SeparatorDark;
            Pen pen = new Pen(color);
            Graphics graphics = e.Graphics;
            Size size = e.Item.Size;
            int y = size.Height / 2;
            graphics.DrawLine(pen, 0, y, size.Width - 1, y);
            pen.Dispose();
        }
        else
        {
            base.OnRenderSeparator(e);
        }
    }
    /// <summary>
    /// Draws only for selected items, inset one pixel at the left. When the image margin is hidden,
    /// the menu's Padding is added to the left and removed from the width. Otherwise 1 more pixel
    /// is added and removed; for example, width 200 gives left 2 and width 197.
    /// </summary>
    private void FillSelectedBackground(ToolStripItemRenderEventArgs e, Rectangle bounds)
    {
        ToolStripItem item = e.Item;
        if (item.Selected)
        {
            using (Brush brush = new SolidBrush(ColorTable.MenuItemSelected))
            {
                Size size = bounds.Size;
                size.Width -= 2;
                int left = 1;
                ToolStripDropDownMenu menu = e.ToolStrip as ToolStripDropDownMenu;
                if (menu != null && !menu.ShowImageMargin)
                {
                    Padding padding = menu.Padding;
                    left += padding.Left;
                    size.Width -= padding.Horizontal;
                }
                else
                {
                    left += 1;
                    size.Width -= 1;
                }
#pragma warning disable IDE0037 // 使用推斷的成員名稱
                e.Graphics.FillRectangle(brush, new Rectangle(new Point(left, 0), size));
#pragma warning restore IDE0037
            }
        }
    }

    /// <summary>
    /// An enabled split item, meaning one with a click target and drop-down items, reserves an
    /// arrow zone 2 * 8 + 6 = 22 pixels wide at 96 DPI on the right. If MenuSelectedBorder is
    /// empty, such an item draws no background at all.
    /// </summary>
    protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
    {
        ToolStripItem item = e.Item;
        Graphics graphics = e.Graphics;
        Rectangle bounds = item.Bounds;

        ToolStripDropDownMenu menu = e.ToolStrip as ToolStripDropDownMenu;
        if (menu != null && !menu.ShowImageMargin)
        {
            bounds.Width = Math.Max(0, menu.Width);
        }

        DropDownMenuItemEx menuItem = item as DropDownMenuItemEx;
        if (menuItem != null && menuItem.HasClickTarget && menuItem.HasDropDownItems && menuItem.Enabled)
        {
            Color color = colorTable.MenuSelectedBorder;
            if (!color.IsEmpty)
            {
                float menuScaling = e.Graphics.DpiX / 96.0f;
                int arrowPadding = (int)Math.Round(CheckSize * menuScaling, MidpointRounding.AwayFromZero);
                int arrowWidth = (int)Math.Round(ArrowSize * menuScaling, MidpointRounding.AwayFromZero);
                if (menuItem.Selected)
                {
                    int arrowTotalPadding = arrowPadding * 2 + arrowWidth;
                    Rectangle arrowRect = new Rectangle(bounds.Width - arrowTotalPadding, 0, arrowTotalPadding, bounds.Height);
                    // Hovering the arrow highlights the whole item, and the arrow zone is filled
                    // with the border color while the drop-down is open.
                    if (menuItem.dropArrowHovered)
                    {
                        this.FillSelectedBackground(e, bounds);
                        if (menuItem.HasDropDown && menuItem.DropDown.Visible)
                        {
                            SolidBrush brush = new SolidBrush(color);
                            graphics.FillRectangle(brush, arrowRect);
                            brush.Dispose();
                        }
                    }
                    else
                    {
                        // Graphics.Clip returns a copy, so the saved region is restored and then
                        // disposed. The Exclude clip keeps the highlight off the arrow zone.
                        Region oldClip = graphics.Clip;
                        graphics.SetClip(arrowRect, CombineMode.Exclude);
                        this.FillSelectedBackground(e, bounds);
                        graphics.Clip = oldClip;
                        oldClip.Dispose();
                    }
                }
                else
                {
                    // The item is not selected here, so only the divider line to the left of the
                    // arrow zone appears.
                    this.FillSelectedBackground(e, bounds);
                    Pen submenuBorderPen = new Pen(colorTable.SeparatorDark);
                    int lineStart = item.Width - (arrowPadding * 2 + arrowWidth + 1);
                    e.Graphics.DrawLine(submenuBorderPen, lineStart, arrowPadding, lineStart, bounds.Height - arrowPadding - 1);
                    submenuBorderPen.Dispose();
                }
            }
        }
        else if (!item.IsOnDropDown || item.Enabled)
        {
            this.FillSelectedBackground(e, bounds);
        }
    }
    /// <summary>
    /// Draws the arrow as two lines that meet at arrowRight on the center line. The horizontal
    /// position comes from the owner strip's edge, and the vertical position from ArrowRectangle.
    /// At 96 DPI: lineWidth 1.5 and arrow width 6 - 2 = 4. For a 200-wide strip, arrowRight = 200 -
    /// 8 - 0.75 = 191.25 and arrowLeft = 185.75.
    /// </summary>
    protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
    {
        Color color = e.Item.Enabled ? colorTable.MenuGradientDark : colorTable.MenuGradientLight;
        if (color.IsEmpty)
        {
            color = e.ArrowColor;
        }
        Graphics graphics = e.Graphics;
        SmoothingMode oldSmoothingMode = graphics.SmoothingMode;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        float menuScaling = graphics.DpiX / 96.0f;
        int arrowPadding = (int)Math.Round(CheckSize * menuScaling, MidpointRounding.AwayFromZero);
        float lineWidth = Math.Max(1.5f, menuScaling);
        int arrowWidth = (int)Math.Round(ArrowSize * menuScaling, MidpointRounding.AwayFromZero) - (int)Math.Round(lineWidth, MidpointRounding.AwayFromZero);
        Rectangle arrowRect = e.ArrowRectangle;
        Pen arrowPen = new Pen(color, lineWidth);
        ToolStrip toolStrip = e.Item.Owner;
        float arrowLeft;
        float arrowRight;
        if (e.Item.RightToLeft == RightToLeft.Yes)
        {
            arrowLeft = arrowPadding - lineWidth / 2;
            arrowRight = arrowLeft + arrowWidth - lineWidth;
        }
        else
        {
            arrowRight = toolStrip.Width - arrowPadding - lineWidth / 2;
            arrowLeft = arrowRight - arrowWidth - lineWidth;
        }
        // (Height + 1) / 2 is integer division; a height of 22 gives 11, so arrowTop = Y + 10.5.
        float arrowTop = arrowRect.Y + (arrowRect.Height + 1) / 2 - 0.5f;
        graphics.DrawLine(arrowPen, arrowLeft, arrowTop - arrowWidth, arrowRight, arrowTop);
        graphics.DrawLine(arrowPen, arrowLeft, arrowTop + arrowWidth, arrowRight, arrowTop);
        arrowPen.Dispose();
        graphics.SmoothingMode = oldSmoothingMode;
    }
}
