/*
 * Supplies custom painting, drag feedback and state-holding types for the spreadsheet's touch
 * strips and range dragging. SpreadTouchStripRenderer overrides ToolStripRenderer hooks to draw
 * its own border, background, separators and button states, and defers to the base renderer for
 * item types it does not handle. Its static DrawBackgroundImage and ComputeImageBounds place a
 * background image according to a layout mode. RangeDragOutline shows a movable rectangle during a
 * drag, either by inverting screen pixels or by moving a SpreadMouseOverlay child that hands
 * mouse-up back to the active workbook. The snapshot classes hold a sheet's conditional formats
 * and validations with ranges, and CellSpanInfo and ExtendedCellRange carry model and view
 * coordinates.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

/// <summary>
/// Paints strips with flat TouchStripColors fills; each override handles the item types it knows
/// and passes any other item to the base ToolStripRenderer.
/// </summary>
internal class SpreadTouchStripRenderer : ToolStripRenderer
{
    protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
    {
        SpreadTouchStrip container = e.ToolStrip as SpreadTouchStrip;
        if (container != null)
        {
            Graphics g = e.Graphics;
            if (container != null)
            {

                Rectangle rc = new Rectangle(Point.Empty, container.Size);
                using (Pen pen = new Pen(TouchStripColors.BorderColor, 1))
                {
                    // DrawRectangle covers Width+1 by Height+1 pixels, so subtracting 1 keeps the
                    // border inside the strip; a 100x40 strip gets a rectangle from (0,0) to
                    // (99,39).
                    g.DrawRectangle(pen, rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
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
            // A back colour still equal to Control.DefaultBackColor is treated as unset and
            // replaced by the touch theme colour; any colour the caller assigned is kept and also
            // passed on under the background image.
            if (e.ToolStrip.BackColor == Control.DefaultBackColor)
            {
                backColor = TouchStripColors.BackColor;
            }
            else
            {
                backColor = e.ToolStrip.BackColor;
            }

            using (SolidBrush brush = new SolidBrush(backColor))
            {
                e.Graphics.FillRectangle(brush, new Rectangle(Point.Empty, e.ToolStrip.Size));
            }

            // The solid fill is painted first, so an image with transparency, or one smaller than
            // the strip, lies over the chosen colour.
            if (e.ToolStrip.BackgroundImage != null)
            {
                DrawBackgroundImage(e.Graphics, e.ToolStrip.BackgroundImage, backColor, e.ToolStrip.BackgroundImageLayout, e.ToolStrip.ClientRectangle, new Rectangle(Point.Empty, e.ToolStrip.Size), Point.Empty, RightToLeft.No);
            }
            return;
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

            Graphics graphics = e.Graphics;
            Rectangle bounds = new Rectangle(Point.Empty, button.Size);
            // Only unchecked buttons get a background here; for a checked button this override
            // paints nothing.
            if (button.CheckState == CheckState.Unchecked)
            {
                RenderItemInternal(e);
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
            Graphics graphics = e.Graphics;
            Rectangle bounds = new Rectangle(Point.Empty, e.Item.Size);
            // Drop-down buttons share the pressed, selected and custom-colour painting of plain
            // buttons through RenderItemInternal.
            RenderItemInternal(e);
        }
        else
        {
            base.OnRenderDropDownButtonBackground(e);
        }
    }

    protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
    {
        if (e.Item is ToolStripSeparator)
        {
            Rectangle bounds = new Rectangle(Point.Empty, e.Item.Size);
            // The line is inset 3 pixels at each end, with the length floored at 0, and centred
            // across the item; a vertical separator 5 wide and 30 high is drawn at x = 2 from y =
            // 3 to 27.
            if (e.Vertical)
            {
                bounds.Y += 3;
                bounds.Height = Math.Max(0, bounds.Height - 6);
                int middle = bounds.Left + (bounds.Width / 2);
                using (Pen p = new Pen(TouchStripColors.SeparatorColor, 1))
                {
                    e.Graphics.DrawLine(p, middle, bounds.Top, middle, bounds.Bottom);
                }
            }
            else
            {
                bounds.X += 3;
                bounds.Width = Math.Max(0, bounds.Width - 6);
                int middle = bounds.Top + (bounds.Height / 2);
                using (Pen p = new Pen(TouchStripColors.SeparatorColor, 1))
                {
                    e.Graphics.DrawLine(p, bounds.Left, middle, bounds.Right, middle);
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
        // Only touch buttons that show an image are adjusted. The text rectangle moves 10 pixels
        // away from the image: down when the image is above the text, up when it is below. The
        // base renderer then draws the text in the moved rectangle.
        if (e.Item is TouchStripButton && e.Item.Image != null)
        {
            if (e.Item.TextImageRelation == TextImageRelation.ImageAboveText)
            {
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
            // Down arrows are raised by a sixth of their height using integer division, so a
            // 12-pixel arrow box moves up 2 pixels and one under 6 pixels high does not move.
            // Every drop-down item's arrow gets the theme arrow colour.
            if (e.Direction == ArrowDirection.Down)
            {
                e.ArrowRectangle = new Rectangle(e.ArrowRectangle.X, e.ArrowRectangle.Y - (e.ArrowRectangle.Height / 6), e.ArrowRectangle.Width, e.ArrowRectangle.Height);
            }
            e.ArrowColor = TouchStripColors.ArrowColor;
        }

        base.OnRenderArrow(e);
    }

    /// <summary>
    /// Fills the whole bounds with the pressed colour; a zero width or height skips creating the
    /// brush and drawing.
    /// </summary>
    private void RenderPressedGradient(Graphics g, Rectangle bounds)
    {
        if (bounds.Width != 0 && bounds.Height != 0)
        {
            using (Brush b = new SolidBrush(TouchStripColors.PressedBackColor))
            {
                g.FillRectangle(b, bounds);
            }
        }
    }

    /// <summary>
    /// Same as RenderPressedGradient, using the selected-state colour.
    /// </summary>
    private void RenderSelectedGradient(Graphics g, Rectangle bounds)
    {
        if (bounds.Width != 0 && bounds.Height != 0)
        {
            using (Brush b = new SolidBrush(TouchStripColors.SelectedBackColor))
            {
                g.FillRectangle(b, bounds);
            }
        }
    }

    /// <summary>
    /// Paints the image placed by imageLayout, where bounds sets where the image is laid out and
    /// clipRect limits what is painted. Tile repeats the image across clipRect, shifted by offset,
    /// without painting backColor first. Other layouts fill clipRect with backColor and then draw
    /// the image over it. rightToLeft affects only the None layout, and a null Graphics throws
    /// ArgumentNullException before anything is drawn.
    /// </summary>
    internal static void DrawBackgroundImage(Graphics g, Image backgroundImage, Color backColor, ImageLayout imageLayout, Rectangle bounds, Rectangle clipRect, Point offset, RightToLeft rightToLeft)
    {
        if (g == null)
        {
            throw new ArgumentNullException("g");
        }

        ImageAttributes imageAttr = null;
        Rectangle destRectF;

        if (imageLayout == ImageLayout.Tile)
        {
            using (TextureBrush textureBrush = new TextureBrush(backgroundImage, WrapMode.Tile))
            {
                // Translating the brush matrix moves the origin of the tile pattern by offset; an
                // empty offset leaves the pattern anchored at the Graphics origin.
                if (offset != Point.Empty)
                {
                    Matrix transform = textureBrush.Transform;
                    transform.Translate(offset.X, offset.Y);
                    textureBrush.Transform = transform;
                }

                g.FillRectangle(textureBrush, clipRect);
            }
        }
        else
        {
            destRectF = ComputeImageBounds(bounds, backgroundImage, imageLayout);


            // With RightToLeft.Yes and no layout the image is pushed to the right edge of
            // clipRect; a 30-wide image in a 100-wide clip has its X increased by 70.
            if (rightToLeft == RightToLeft.Yes && imageLayout == ImageLayout.None)
            {
                // Mirror the X coordinate.
                destRectF.X += (clipRect.Width - destRectF.Width);
            }
            

            // The back colour goes under every non-tiled layout, so parts of clipRect that the
            // image does not cover still show it.
            using (SolidBrush backBrush = new SolidBrush(backColor))
            {
                g.FillRectangle(backBrush, clipRect);
            }

            // When the laid-out image sticks out of clipRect, each layout is cropped its own way
            // so nothing is drawn outside the clip.
            if (!clipRect.Contains(destRectF))
            {

                // Stretch and Zoom draw the whole image scaled into the visible part of the
                // destination, so cropping squeezes the image rather than cutting it.
                if (imageLayout == ImageLayout.Stretch || imageLayout == ImageLayout.Zoom)
                {
                    destRectF.Intersect(clipRect);
                    g.DrawImage(backgroundImage, destRectF);
                }
                else if (imageLayout == ImageLayout.None)
                {
                    
                    // For None the destination is moved by the clip origin. The visible part is
                    // taken from the image's top-left corner, so the image is cut only on its
                    // right and bottom.
                    destRectF.Offset(clipRect.Location);
                    Rectangle dest1 = destRectF;
                    dest1.Intersect(clipRect);
                    Rectangle src1 = new Rectangle(Point.Empty, dest1.Size);
                    g.DrawImage(backgroundImage, dest1, src1.X, src1.Y, src1.Width, src1.Height, GraphicsUnit.Pixel);
                }
                else
                {
                    // Other layouts, such as Center, take the source from the same offset at which
                    // the destination was cut. For example, dest (-10,-5,120,50) against clip
                    // (0,0,100,40) yields dest (0,0,100,40) and source (10,5,100,40), a 1:1 pixel
                    // crop.
                    Rectangle dest = destRectF;
                    dest.Intersect(clipRect);
                    Rectangle src = new Rectangle(new Point(dest.X - destRectF.X, dest.Y - destRectF.Y), dest.Size);
                    g.DrawImage(backgroundImage, dest, src.X, src.Y, src.Width, src.Height, GraphicsUnit.Pixel);
                }

            }
            else
            {
                // An image that fits inside clipRect is drawn whole into destRectF. The TileFlipXY
                // wrap mode makes scaling sample mirrored pixels past the image edges instead of
                // empty ones, which keeps the outer rows and columns from fading.
                imageAttr = new ImageAttributes();
                imageAttr.SetWrapMode(WrapMode.TileFlipXY);
                g.DrawImage(backgroundImage, destRectF, 0, 0, backgroundImage.Width, backgroundImage.Height, GraphicsUnit.Pixel, imageAttr);
                imageAttr.Dispose();
            }
        }
    }

    /// <summary>
    /// Returns the image rectangle for a layout, starting from bounds; a null image, Tile, or any
    /// unlisted layout returns bounds unchanged. None keeps the location of bounds with the image
    /// size, and Stretch returns bounds as they are.
    /// </summary>
    internal static Rectangle ComputeImageBounds(Rectangle bounds, Image backgroundImage, ImageLayout imageLayout)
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
                // Center uses the image size and centres each axis only where bounds are larger,
                // measured from 0 rather than from bounds.X or bounds.Y. A 50x20 image in 200x100
                // bounds lands at (75,40); on an axis where the image is larger, the bounds
                // coordinate is kept.
                case ImageLayout.Center:
                    {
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
                // Zoom scales by the smaller of the two ratios so the whole image fits, rounding
                // with +0.5 and truncation. A 50x50 image in 200x100 bounds gives ratios 4 and 2,
                // so height 100, width 100 and X = (200-100)/2 = 50. The centring offset is
                // applied only when the bounds origin on that axis is not negative.
                case ImageLayout.Zoom:
                    {
                        Size size2 = backgroundImage.Size;
                        float num = bounds.Width / (float)size2.Width;
                        float num2 = bounds.Height / (float)size2.Height;
                        if (num >= num2)
                        {
                            result.Height = bounds.Height;
                            result.Width = (int)(size2.Width * num2 + 0.5);
                            if (bounds.X >= 0)
                            {
                                result.X = (bounds.Width - result.Width) / 2;
                            }
                            return result;
                        }
                        result.Width = bounds.Width;
                        result.Height = (int)(size2.Height * num + 0.5);
                        if (bounds.Y >= 0)
                        {
                            result.Y = (bounds.Height - result.Height) / 2;
                        }
                        return result;
                    }
            }
        }
        return result;
    }

    /// <summary>
    /// Paints a button background: the item's background image if it has one, then one state fill,
    /// with pressed taking precedence over selected. A custom back colour is painted only when it
    /// differs from the owning strip's colour, so matching items leave the strip background
    /// visible.
    /// </summary>
    private void RenderItemInternal(ToolStripItemRenderEventArgs e)
    {
        Graphics g = e.Graphics;
        ToolStripItem item = e.Item;

        // Common rendering cases
        Rectangle bounds = new Rectangle(Point.Empty, item.Size);
        // While the item is selected, the background image is clipped to the content rectangle
        // instead of the full item.
        Rectangle gradientBounds = item.Selected ? item.ContentRectangle : bounds;

        if (item.BackgroundImage != null)
        {
            DrawBackgroundImage(e.Graphics, item.BackgroundImage, item.BackColor, item.BackgroundImageLayout, bounds, gradientBounds, Point.Empty, RightToLeft.No);
        }

        // The state fills cover the whole item and are drawn after the background image, so they
        // paint over it.
        if (item.Pressed)
        {
            RenderPressedGradient(g, bounds);

        }
        else if (item.Selected)
        {
            RenderSelectedGradient(g, bounds);
        }
        else if (item.Owner != null && item.BackColor != item.Owner.BackColor)
        {
            using (Brush b = new SolidBrush(item.BackColor))
            {
                g.FillRectangle(b, bounds);
            }
        }

    }

}

/// <summary>
/// Drag feedback rectangle whose position is clamped to [minX,maxX] by [minY,maxY] while its size
/// stays fixed. When the OS major version is 6 or above, it moves a SpreadMouseOverlay child of the
/// control. Otherwise it reversibly inverts screen pixels, where each draw must be paired with an
/// erase, so calls go Show, then SetLeft/SetTop, then Hide.
/// </summary>
internal class RangeDragOutline
{

    private Control m_control;
    private int m_left;
    private int m_top;
    private int m_width;
    private int m_height;
    private int m_minX;
    private int m_minY;
    private int m_maxX;
    private int m_maxY;
    private bool m_moved;

    /// <summary>
    /// Compared with the OS major version read in the constructor to choose between the overlay and
    /// the inverted-rectangle drawing.
    /// </summary>
    private const int framework45Version = 6;
    private Control m_reversibleControl;
    private int tag;
    private int oldVersion = -1;

    public RangeDragOutline(Control ctl, int x, int y, int w, int h,
      int minX, int minY, int maxX, int maxY)
    {
        m_control = ctl;
        // Only the starting position is clamped, while width and height are stored as given; x 500
        // with maxX 300 starts at 300.
        m_left = Math.Max(minX, Math.Min(x, maxX));
        m_top = Math.Max(minY, Math.Min(y, maxY));
        m_width = w;
        m_height = h;
        m_minX = minX;
        m_minY = minY;
        m_maxX = maxX;
        m_maxY = maxY;
        m_moved = false;
        // The version is read once, so one outline uses the same drawing method from Show through
        // Hide.
        oldVersion = Environment.OSVersion.Version.Major;
    }

    public RangeDragOutline(Control ctl, int x, int y, int w, int h,
      int minX, int minY, int maxX, int maxY, int tag) : this(ctl, x, y, w, h, minX, minY, maxX, maxY)
    {
        this.tag = tag;
    }

    public int Tag
    {
        get
        {
            return this.tag;
        }
    }

    public int Left
    {
        get
        {
            return m_left;
        }
    }

    public int Top
    {
        get
        {
            return m_top;
        }
    }

    public int Width
    {
        get
        {
            return m_width;
        }
    }

    public int Height
    {
        get
        {
            return m_height;
        }
    }

    public int MinLeft
    {
        get
        {
            return m_minX;
        }
    }

    public int MinTop
    {
        get
        {
            return m_minY;
        }
    }

    public int MaxLeft
    {
        get
        {
            return m_maxX;
        }
    }

    public int MaxTop
    {
        get
        {
            return m_maxY;
        }
    }

    public bool IsMoved
    {
        get
        {
            return m_moved;
        }
    }

    /// <summary>
    /// Converts the outline to screen coordinates and clips it to the client area of the control
    /// and each of its ancestors. FillReversibleRectangle paints directly on the screen, and
    /// painting the same rectangle again restores the pixels.
    /// </summary>
    private void InvertRectangle()
    {
        Rectangle rect = m_control.RectangleToScreen(new Rectangle(m_left, m_top, m_width, m_height));
        for (Control p = m_control; p != null; p = p.Parent)
        {
            rect.Intersect(p.RectangleToScreen(p.ClientRectangle));
        }
        ControlPaint.FillReversibleRectangle(rect, Color.White);
    }

    public void Show()
    {

        if (oldVersion >= framework45Version)
        {
            // The overlay is created and added only on the first Show, placed at the current
            // position and brought in front of the control's other children.
            if (m_reversibleControl == null)
            {
                m_reversibleControl = new SpreadMouseOverlay();
                m_control.Controls.Add(this.m_reversibleControl);
                m_reversibleControl.SetBounds(m_left, m_top, m_width, m_height);

                m_reversibleControl.BringToFront();

                return;
            }
        }
        else
        {
            // Update flushes pending paints before the pixels are inverted, so a repaint that is
            // still queued does not draw over the inversion and put later erases out of step.
            m_control.Update();
            InvertRectangle();
        }
    }

    public void SetLeft(int x)
    {
        // The new X is clamped to [m_minX, m_maxX]; an unchanged value does nothing, so IsMoved
        // stays false unless the position really changes.
        x = Math.Max(m_minX, Math.Min(x, m_maxX));
        if (m_left != x)
        {

            if (oldVersion >= framework45Version)
            {
                m_left = x;
                m_moved = true;

                UpdateOverlay();
                return;
            }
            else
            {
                // The old rectangle is inverted again to erase it before the position changes, and
                // then the new one is inverted; in any other order a stale outline would stay on
                // screen.
                InvertRectangle();
                m_left = x;
                m_moved = true;
                InvertRectangle();
            }
        }
    }

    public void SetTop(int y)
    {
        // Same clamping and erase-then-draw order as SetLeft, on the Y axis.
        y = Math.Max(m_minY, Math.Min(y, m_maxY));
        if (m_top != y)
        {
            if (oldVersion >= framework45Version)
            {
                m_top = y;
                m_moved = true;

                UpdateOverlay();
                return;
            }
            else
            {
                InvertRectangle();
                m_top = y;
                m_moved = true;
                InvertRectangle();
            }
        }
    }

    public void Hide()
    {
        if (oldVersion >= framework45Version)
        {
            if (m_reversibleControl != null)
            {
                // The overlay is removed from the control but the reference is kept, and
                // UpdateOverlay adds it back if the outline is moved again.
                m_control.Controls.Remove(m_reversibleControl);
            }
            return;
        }
        else
        {
            // A final inversion erases the last drawn outline, so in this mode Hide has to match
            // exactly one earlier Show.
            InvertRectangle();
        }
    }

    /// <summary>
    /// Re-adds the overlay if Hide removed it, moves it to the current bounds, and calls Update so
    /// the move repaints at once during the drag. Before Show has created the overlay, this does
    /// nothing.
    /// </summary>
    private void UpdateOverlay()
    {
        if (m_reversibleControl != null)
        {
            if (m_reversibleControl.Parent != m_control)
            {
                m_control.Controls.Add(m_reversibleControl);
            }
            m_reversibleControl.SetBounds(m_left, m_top, m_width, m_height);

            m_control.Update();
        }
    }
}

/// <summary>
/// Black, non-selectable child control used as the drag outline in overlay mode.
/// </summary>
internal class SpreadMouseOverlay : Control
{
    public SpreadMouseOverlay()
    {
        this.SetStyle(ControlStyles.Selectable, false);
        this.BackColor = Color.Black;
    }

    /// <summary>
    /// The overlay lies over the spread control, so a mouse release on it is passed to the active
    /// workbook of the parent spread's root; with any other parent the event stops here.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        RalraNo spread = this.Parent as RalraNo;
        if (spread == null)
            return;
        SpreadView activeWorkbook = spread.GetRootWorkbook().GetActiveWorkbook();

        activeWorkbook.HandleMouseUp(e);
    }
}

/// <summary>
/// Holds a sheet's conditional formats together with two range lists and the sheet's reference
/// style at the time of construction.
/// </summary>
internal class ConditionalFormatSnapshot
{
    private List<FarPoint.Win.Spread.ConditionalFormatting> m_list;
    private SheetView m_sheetView;
    private ReferenceStyle m_style;
    private List<CellRange> m_selections;
    private List<CellRange> m_span;

    public List<FarPoint.Win.Spread.ConditionalFormatting> ConditionalFormats
    {
        get
        {
            return m_list;
        }
    }

    public SheetView Sheet
    {
        get
        {
            return m_sheetView;
        }
    }

    public ReferenceStyle ReferenceMode
    {
        get
        {
            return m_style;
        }
    }

    public List<CellRange> CellRanges
    {
        get
        {
            return m_selections;
        }
    }

    public List<CellRange> SecondaryCellRanges
    {
        get
        {
            return m_span;
        }
    }

    public ConditionalFormatSnapshot(SheetView sheetView, List<CellRange> selections, List<CellRange> span, List<FarPoint.Win.Spread.ConditionalFormatting> list)
    {

        m_sheetView = sheetView;
        // The reference style is read now, so later changes to the sheet's style are not seen
        // through ReferenceMode.
        m_style = sheetView.ReferenceStyle;
        // The range lists are kept by reference, not copied, so later changes the caller makes to
        // them show through CellRanges and SecondaryCellRanges.
        m_selections = selections;
        m_span = span;
        m_list = new List<FarPoint.Win.Spread.ConditionalFormatting>();
        // Each format is stored as returned by CloneInternal(false) rather than as the caller's
        // instance; a null list gives an empty list, never null.
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                m_list.Add(list[i].CloneInternal(false));
            }
        }
    }
}

/// <summary>
/// Like ConditionalFormatSnapshot, and also holds data validations, each passed through
/// DataValidationExtensions.CloneInternal; null inputs give empty lists.
/// </summary>
internal class SheetDataSnapshot
{
    private List<FarPoint.Win.Spread.ConditionalFormatting> m_list;
    private List<GrapeCity.Spreadsheet.DataValidation> m_dataValidations;
    private SheetView m_sheetView;
    private ReferenceStyle m_style;
    private List<CellRange> m_selections;
    private List<CellRange> m_span;

    public List<GrapeCity.Spreadsheet.DataValidation> DataValidations
    {
        get
        {
            return m_dataValidations;
        }
    }

    public List<FarPoint.Win.Spread.ConditionalFormatting> ConditionalFormats
    {
        get
        {
            return m_list;
        }
    }

    public SheetView Sheet
    {
        get
        {
            return m_sheetView;
        }
    }

    public ReferenceStyle ReferenceMode
    {
        get
        {
            return m_style;
        }
    }

    public List<CellRange> CellRanges
    {
        get
        {
            return m_selections;
        }
    }

    public List<CellRange> SecondaryCellRanges
    {
        get
        {
            return m_span;
        }
    }

    public SheetDataSnapshot(SheetView sheetView, List<CellRange> selections, List<CellRange> span, List<FarPoint.Win.Spread.ConditionalFormatting> list, List<GrapeCity.Spreadsheet.DataValidation> dataValidations)
    {

        m_sheetView = sheetView;
        m_style = sheetView.ReferenceStyle;
        m_selections = selections;
        m_span = span;
        m_list = new List<FarPoint.Win.Spread.ConditionalFormatting>();
        m_dataValidations = new List<GrapeCity.Spreadsheet.DataValidation>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                m_list.Add(list[i].CloneInternal(false));
            }
        }
        if (dataValidations != null)
        {
            for (int i = 0, count = dataValidations.Count; i < count; i++)
            {
                m_dataValidations.Add(GrapeCity.Spreadsheet.Win.DataValidationExtensions.CloneInternal(dataValidations[i]));
            }
        }
    }
}

/// <summary>
/// Read-only description of a span: its model rectangle and its view rectangle, plus level, depth,
/// mode and further integers that default to -1 when not given.
/// </summary>
internal class CellSpanInfo
{
    private readonly int column;
    private readonly int row;
    private readonly int columnCount;
    private readonly int rowCount;
    private readonly int viewColumn;
    private readonly int viewRow;
    private readonly int viewColumnCount;
    private readonly int viewRowCount;
    private readonly int level;
    private readonly int depth;
    /// <summary>
    /// Values for Mode; both constructors default it to ModeNone.
    /// </summary>
    public const int ModeNone = 0;
    public const int ModeFirst = 1;
    public const int ModeSecond = 2;
    private readonly int mode;
    private readonly int kind;
    private readonly int option;
    private readonly int priority;
    private readonly int weight;
    private readonly int anchor;
    private readonly int reach;

    /// <summary>
    /// Short form: level takes the column value and depth the row value, mode is 0, and kind,
    /// option, priority, weight, anchor and reach are -1.
    /// </summary>
    internal CellSpanInfo(int column, int row, int columnCount, int rowCount, int viewColumn, int viewRow,
        int viewColumnCount, int viewRowCount) : this(column, row, columnCount, rowCount, viewColumn, viewRow, viewColumnCount, viewRowCount,
        column, row, 0, -1, -1, -1, -1, -1, -1)
    {
    }

    internal CellSpanInfo(int column, int row, int columnCount, int rowCount, int viewColumn, int viewRow,
        int viewColumnCount, int viewRowCount, int level, int depth, int mode = 0, int kind = -1,
        int option = -1, int priority = -1, int weight = -1, int anchor = -1, int reach = -1)
    {
        this.column = column;
        this.row = row;
        this.columnCount = columnCount;
        this.rowCount = rowCount;
        this.viewColumn = viewColumn;
        this.viewRow = viewRow;
        this.viewColumnCount = viewColumnCount;
        this.viewRowCount = viewRowCount;
        this.level = level;
        this.depth = depth;
        this.mode = mode;
        this.kind = kind;
        this.priority = priority;
        this.option = option;
        this.weight = weight;
        this.anchor = anchor;
        this.reach = reach;
    }

    internal int Anchor
    {
        get { return anchor; }
    }

    internal int Reach
    {
        get { return reach; }
    }

    public int Level
    {
        get
        {
            return level;
        }
    }

    public int Depth
    {
        get
        {
            return depth;
        }
    }

    public int Mode
    {
        get
        {
            return mode;
        }
    }

    public int Column
    {
        get
        {
            return column;
        }
    }

    /// <summary>
    /// Inclusive last column: column 2 with count 3 gives 4, and a count of 0 gives column - 1.
    /// </summary>
    internal int LastColumn
    {
        get
        {
            return column + columnCount - 1;
        }
    }

    internal int LastRow
    {
        get
        {
            return row + rowCount - 1;
        }
    }

    public int Row
    {
        get
        {
            return row;
        }
    }

    public int ColumnCount
    {
        get
        {
            return columnCount;
        }
    }

    public int RowCount
    {
        get
        {
            return rowCount;
        }
    }

    public int ViewColumn
    {
        get
        {
            return viewColumn;
        }
    }

    public int ViewRow
    {
        get
        {
            return viewRow;
        }
    }

    /// <summary>
    /// Unlike LastRow, this is one past the end: viewRow 2 with count 3 gives 5.
    /// </summary>
    internal int ViewLastRow
    {
        get
        {
            return this.viewRow + this.viewRowCount;
        }
    }

    internal int ViewLastColumn
    {
        get
        {
            return this.viewColumn + this.viewColumnCount;
        }
    }

    public int ViewColumnCount
    {
        get
        {
            return viewColumnCount;
        }
    }

    public int ViewRowCount
    {
        get
        {
            return viewRowCount;
        }
    }

    /// <summary>
    /// Half-open test: with column 2 and count 3, columns 2 to 4 match and 5 does not; a zero count
    /// never matches.
    /// </summary>
    public bool ContainsCell(int column, int row)
    {
        return (this.column <= column && column < this.column + this.columnCount) &&
        (this.row <= row && row < this.row + this.rowCount);
    }

    /// <summary>
    /// Same half-open test, applied to the view rectangle.
    /// </summary>
    public bool ContainsViewCell(int column, int row)
    {
        return (this.viewColumn <= column && column < this.viewColumn + this.viewColumnCount) &&
        (this.viewRow <= row && row < this.viewRow + this.viewRowCount);
    }

    internal int Kind
    {
        get { return kind; }
    }

    internal int Option
    {
        get { return option; }
    }

    internal int Priority
    {
        get { return priority; }
    }

    internal int Weight
    {
        get { return weight; }
    }
}


/// <summary>
/// CellRange that also carries a view rectangle. The base arguments take row before column, but the
/// view arguments take column before row.
/// </summary>
internal class ExtendedCellRange : CellRange
{
    private int viewColumn;
    private int viewRow;
    private readonly int viewColumnCount;
    private readonly int viewRowCount;

    public ExtendedCellRange(int row, int column, int rowCount, int columnCount, int viewColumn, int viewRow, int viewColumnCount, int viewRowCount) : base(row, column, rowCount, columnCount)
    {
        this.viewColumn = viewColumn;
        this.viewRow = viewRow;
        this.viewColumnCount = viewColumnCount;
        this.viewRowCount = viewRowCount;
    }

    public int ViewColumnCount
    {
        get
        {
            return viewColumnCount;
        }
    }

    public int ViewRowCount
    {
        get
        {
            return viewRowCount;
        }
    }

    public int ViewColumn
    {
        get
        {
            return viewColumn;
        }
    }

    public int ViewRow
    {
        get
        {
            return viewRow;
        }
    }
}
