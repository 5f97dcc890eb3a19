/*
 * Provides drawing support for the grid's WinForms UI. It builds rounded-rectangle paths, converts
 * float rectangles to GrapeCity Rect values, and lazily loads an icon font from an embedded
 * resource. MenuItemRenderer draws ToolStrip menus using the colors in MenuColorTable, which it
 * passes to its base constructor, and draws its check box with the shared rounded-path helper.
 * WindowsVersionChecks caches OS version tests. MarqueeFocusRenderer draws a dashed focus border
 * whose dash offsets come from the base class's step counter, so the dashes appear to march as
 * that counter changes.
 */
using GrapeCity.Drawing;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Rectangle = System.Drawing.Rectangle;
using Image = System.Drawing.Image;
using Brush = System.Drawing.Brush;
using Pen = System.Drawing.Pen;

internal static class DrawingHelpers
{
    /// <summary>
    /// Cache for the loaded font family; it stays null until EmbeddedFontFamily is first read.
    /// </summary>
    private static FontFamily embeddedFontFamily;

    /// <summary>
    /// Traces the outline clockwise from the top-left corner. Each corner with radius r gets a
    /// quarter arc inside a 2r square, and a zero radius skips the arc so the two edges meet at a
    /// sharp corner. For bounds (0,0,10,10) with all radii 2, the first arc sits in (0,0,4,4) from
    /// 180° to 270°, and the top edge then runs from x=2 to x=8.
    /// </summary>
    internal static GraphicsPath CreateRoundedRectPath(RectangleF bounds, float topLeftRadius, float topRightRadius, float bottomRightRadius, float bottomLeftRadius)
    {
        GraphicsPath path = new GraphicsPath();
        var left = bounds.Left;
        var top = bounds.Top;
        var width = bounds.Width;
        var height = bounds.Height;

        if (topLeftRadius > 0)
            path.AddArc(left, top, topLeftRadius * 2, topLeftRadius * 2, 180f, 90f);

        // The top edge joins the end of the top-left arc to the start of the top-right arc; the
        // other edges below do the same for their corners.
        path.AddLine(left + (topLeftRadius), top, left + (width - (topRightRadius)), top);

        if (topRightRadius > 0)
            path.AddArc(left + (width - (topRightRadius * 2)), top, topRightRadius * 2, topRightRadius * 2, 270f, 90f);

        path.AddLine(left + width, top + (topRightRadius), left + width, top + (height - (bottomRightRadius)));

        if (bottomRightRadius > 0)
            path.AddArc(((left + width) - (bottomRightRadius * 2)), ((top + height) - (bottomRightRadius * 2)), bottomRightRadius * 2, bottomRightRadius * 2, 0, 90f);

        path.AddLine(((left + width) - (bottomRightRadius)), (top + height), (left + (bottomLeftRadius)), (top + height));

        if (bottomLeftRadius > 0)
            path.AddArc(left, ((top + height) - (bottomLeftRadius * 2)), bottomLeftRadius * 2, bottomLeftRadius * 2, 90f, 90f);

        path.AddLine(left, ((top + height) - (bottomLeftRadius)), left, (top + (topLeftRadius)));

        // Closing the figure joins the left edge back to the first arc, so the path can be filled
        // as well as stroked.
        path.CloseFigure();
        return path;
    }

    /// <summary>
    /// Rounds the left, top, right and bottom edges separately, away from zero, instead of rounding
    /// the size. For X=0.5 and Width=2, X becomes 1 and Right (2.5) becomes 3. An empty input maps
    /// to Rect.Empty.
    /// </summary>
    public static Rect ToGrapeCityRect(this RectangleF rect)
    {
        return rect.IsEmpty ? Rect.Empty : new Rect(
            (int)Math.Round((double)rect.X, MidpointRounding.AwayFromZero),
            (int)Math.Round((double)rect.Y, MidpointRounding.AwayFromZero),
            (int)Math.Round((double)rect.Right, MidpointRounding.AwayFromZero),
            (int)Math.Round((double)rect.Bottom, MidpointRounding.AwayFromZero));
    }

    /// <summary>
    /// The local copy is read once, so the field is only written when it is still null. Later reads
    /// return the cached family without touching the resource again.
    /// </summary>
    public static FontFamily EmbeddedFontFamily
    {
        get
        {
            var family = embeddedFontFamily;
            if (family == null)
            {
                PrivateFontCollection fonts = new PrivateFontCollection();
                // The resource is located through the assembly that holds
                // FarPoint.Win.Spread.RalraNo, so the resource name must match that assembly's
                // manifest.
                Stream stream = typeof(FarPoint.Win.Spread.RalraNo).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.SpreadWinIcons.ttf");
                byte[] data = new byte[stream.Length];
                stream.Read(data, 0, (int)stream.Length);
                stream.Close();
                // AddMemoryFont takes a pointer, so the font bytes are copied into an unmanaged
                // block first.
                IntPtr memory = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(byte)) * data.Length);
                Marshal.Copy(data, 0, memory, data.Length);
                fonts.AddMemoryFont(memory, data.Length);
                // Only the first family in the collection is used.
                embeddedFontFamily = family = fonts.Families[0];
            }
            return family;
        }
    }
}

internal class MenuItemRenderer : ToolStripProfessionalRenderer
{
    /// <summary>
    /// Because the base renderer receives a MenuColorTable, every ColorTable property read below
    /// returns one of that table's colors.
    /// </summary>
    public MenuItemRenderer() : base(new MenuColorTable())
    {
    }

    /// <summary>
    /// Disabled items skip background painting, so they get no hover highlight.
    /// </summary>
    protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
    {
        if (e.Item.Enabled)
            base.OnRenderMenuItemBackground(e);
    }

    /// <summary>
    /// Enabled images are drawn unscaled. Disabled ones are replaced by a greyed copy from
    /// ImageRenderHelper, which is disposed right after drawing. The Bitmap cast requires the item
    /// image to be a Bitmap.
    /// </summary>
    protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
    {
        if (e.Image == null)
            return;

        if (e.Item.Enabled)
        {
            e.Graphics.DrawImageUnscaled(e.Image, e.ImageRectangle);
            return;
        }
        if(e.Image!= null)
        {
            using (Image disabledImage = ImageRenderHelper.CreateDisabledImage((Bitmap)e.Image))
            {
                e.Graphics.DrawImageUnscaled(disabledImage, e.ImageRectangle);
            }
        }
    }

    protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
    {
        // Widens the image rectangle by 2 pixels on each side and spans the item height minus a
        // 1-pixel margin. For ImageRectangle.Left 4, Width 16 and item height 22, the result is
        // (2,1,20,20).
        var checkBounds = new Rectangle(e.ImageRectangle.Left - 2, 1, e.ImageRectangle.Width + 4, e.Item.Height - 2);
        Graphics graphics = e.Graphics;
        Color backColor = e.Item.Selected ? this.ColorTable.CheckSelectedBackground : this.ColorTable.CheckBackground;
        // Pressed takes precedence over selected. With MenuColorTable, all three check colors are
        // the same.
        backColor = e.Item.Pressed ? this.ColorTable.CheckPressedBackground : backColor;

        using (Brush backBrush = new SolidBrush(backColor))
        {
            e.Graphics.FillRectangle(backBrush, checkBounds);
        }
        using (Pen borderPen = new Pen(this.ColorTable.ButtonSelectedBorder))
        {
            // Shrinking the rectangle by one pixel keeps the right and bottom border strokes
            // inside the filled area.
            checkBounds.Width--;
            checkBounds.Height--;
            // The graphics state is saved so that anti-aliasing is undone by Restore and does not
            // affect later item rendering.
            GraphicsState state = e.Graphics.Save();
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (GraphicsPath borderPath = DrawingHelpers.CreateRoundedRectPath(checkBounds, 2, 2, 2, 2))
            {
                e.Graphics.DrawPath(borderPen, borderPath);
            }
            using (Pen checkPen = new Pen(Color.FromArgb(50, 51, 118), 1.5f))
            {
                // Two strokes relative to the check bounds form the tick: a short downward stroke,
                // then a longer, slightly thicker upward stroke.
                e.Graphics.DrawLine(checkPen, checkBounds.X + 6, checkBounds.Y + 9, checkBounds.X + 8, checkBounds.Y + 14);
                checkPen.Width = 1.75f;
                e.Graphics.DrawLine(checkPen, checkBounds.X + 8, checkBounds.Y + 14, checkBounds.X + 12.5f, checkBounds.Y + 4);
            }
            e.Graphics.Restore(state);
        }
    }
}

/// <summary>
/// Overrides only the colors the menus need. All three image-margin gradient stops use one color,
/// so the margin is drawn flat.
/// </summary>
internal class MenuColorTable : ProfessionalColorTable
{
    public override System.Drawing.Color MenuBorder => this.menuBorderColor;
    public override System.Drawing.Color MenuItemBorder => this.menuItemBorderColor;
    public override System.Drawing.Color MenuItemSelected => this.menuItemSelectedColor;
    public override System.Drawing.Color SeparatorDark => this.separatorDarkColor;
    public override System.Drawing.Color ImageMarginGradientBegin => this.imageMarginColor;
    public override System.Drawing.Color ImageMarginGradientMiddle => this.imageMarginColor;
    public override System.Drawing.Color ImageMarginGradientEnd => this.imageMarginColor;
    public override System.Drawing.Color ButtonCheckedHighlightBorder => checkedHighlightBorderColor;
    public override System.Drawing.Color CheckBackground => this.checkBackgroundColor;
    public override System.Drawing.Color CheckSelectedBackground => this.checkBackgroundColor;
    public override System.Drawing.Color CheckPressedBackground => this.checkBackgroundColor;
    public override System.Drawing.Color ButtonSelectedBorder => this.selectedBorderColor;

    private Color menuBorderColor =  System.Drawing.Color.FromArgb(101, 147, 207);
    private Color menuItemBorderColor = Color.FromArgb(255, 189, 105);
    private Color menuItemSelectedColor = Color.FromArgb(255, 231, 162);
    private Color separatorDarkColor = Color.FromArgb(154, 198, 255);
    private Color imageMarginColor = Color.FromArgb(233, 238, 238);
    private Color checkedHighlightBorderColor = Color.FromArgb(242, 149, 54);
    private Color checkBackgroundColor = Color.FromArgb(255, 227, 149);
    private Color selectedBorderColor = Color.FromArgb(242, 149, 54);
}

internal static class WindowsVersionChecks
{
    /// <summary>
    /// Each nullable stays unset until its property is first read; after that, the cached result is
    /// returned without querying the OS again.
    /// </summary>
    private static Nullable<bool> isWindows8OrLater;
    private static Nullable<bool> isWindows7OrLater;
    private static Nullable<bool> isWindowsVistaOrLater;
    //Win8 and above
    public static bool IsWindows8OrLater
    {
        get
        {
            if(!isWindows8OrLater.HasValue)
            {
                if (System.Environment.OSVersion.Version >= new Version(6, 2))
                {
                    isWindows8OrLater = true;
                }
                else
                {
                    isWindows8OrLater = false;
                }
            }
            return isWindows8OrLater.Value;

        }
        
    }
    //Win7 and above
    public static bool IsWindows7OrLater
    {
        get
        {
            if (isWindows7OrLater == null)
            {
                if (System.Environment.OSVersion.Version >= new Version(6, 1))
                {
                    isWindows7OrLater = true;
                }
                else
                {
                    isWindows7OrLater = false;
                }
            }
            return isWindows7OrLater.Value;

        }

    }
    //Vista and above
    public static bool IsWindowsVistaOrLater
    {
        get
        {
            if (isWindowsVistaOrLater == null)
            {
                // Compares only the major version, so any 6.x or higher version counts.
                if (System.Environment.OSVersion.Version.Major >= 6)
                {
                    isWindowsVistaOrLater = true;
                }
                else
                {
                    isWindowsVistaOrLater = false;
                }
            }
            return isWindowsVistaOrLater.Value;

        }

    }
}
internal class MarqueeFocusRenderer : FarPoint.Win.Spread.MarqueeFocusIndicatorRenderer
{
    /// <summary>
    /// Sum of the dash pattern entries. It stays 0 for a null pattern, which makes ComputeDashPhase
    /// fall back to a period of 3.
    /// </summary>
    private float dashPatternLength;

    /// <summary>
    /// Default marquee: black, thickness 2, a 2-on/2-off dash pattern, and the given matrix passed
    /// through to the base class.
    /// </summary>
    public MarqueeFocusRenderer() : base(Color.Black, 2, new float[] { 2, 2 }, new Matrix(1, 1, 1, 0, 0, 0))
    {
    }

    internal MarqueeFocusRenderer(Color color, int thickness, float[] dashPattern, Matrix transform) : base(color, thickness, dashPattern, transform)
    {
        if (dashPattern != null)
        {
            float total = 0f;
            for (int index = 0; index < dashPattern.Length; index++)
            {
                total += dashPattern[index];
            }
            this.dashPatternLength = total;
        }
    }

    /// <summary>
    /// The phase counts down through one dash period as Position grows. With pattern {2,2} (length
    /// 4) and Position 5, the result is 4 - 1 = 3. With no pattern, Position 5 gives 3 - 2 = 1.
    /// </summary>
    internal override float ComputeDashPhase() => (this.dashPatternLength == 0f) ? (3f - (base.Position % 3)) : (this.dashPatternLength - ((float)(base.Position % this.dashPatternLength)));


    /// <summary>
    /// Returns early for an empty area. The step counter is reduced modulo each side length, so
    /// vertical edges use a height-based dash offset and horizontal edges a width-based one. For
    /// step 7 and width 5, the remainder is 2, giving a horizontal offset of 3. Each edge is
    /// painted first with clearPen, then with the dashed pen on top.
    /// </summary>
    public override void Paint(Graphics graphics, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
    {
        if (width <= 0 || height <= 0)
            return;
        int remainder;
        Math.DivRem(base.step, width, out remainder);
        int horizontalOffset = width - remainder;

        Math.DivRem(base.step, height, out remainder);
        int verticalOffset = height - remainder;
        if (width > 0 && height > 0)
        {
            // The line width is clamped to both the thickness and the smaller side. With thickness
            // 2, halfWidth is 1, so the left line lands at x and the right line at x + width - 1.
            int lineWidth = Math.Min(base.Thickness, Math.Min(width, height));
            int halfWidth = lineWidth / 2;
            base.p1.DashOffset = verticalOffset;
            if (left)
            {
                graphics.DrawLine(base.clearPen, x + halfWidth - 1, y, x + halfWidth - 1, y + height - 1);
                graphics.DrawLine(base.p1, x + halfWidth - 1, y, x + halfWidth - 1, y + height - 1);
            }
            if (right)
            {
                graphics.DrawLine(base.clearPen, x + width - halfWidth, y, x + width - halfWidth, y + height - 1);
                graphics.DrawLine(base.p1, x + width - halfWidth, y, x + width - halfWidth, y + height - 1);
            }
            // The offset is switched before the top and bottom edges because their dashes cycle
            // along the width.
            base.p1.DashOffset = horizontalOffset;
            if (top)
            {
                graphics.DrawLine(base.clearPen, x, y + halfWidth - 1, x + width, y + halfWidth - 1);
                graphics.DrawLine(base.p1, x, y + halfWidth - 1, x + width, y + halfWidth - 1);
            }
            if (bottom)
            {
                // The bottom line is offset by the full line width rather than half of it.
                graphics.DrawLine(base.clearPen, x, y + height - lineWidth, x + width, y + height - lineWidth);
                graphics.DrawLine(base.p1, x, y + height - lineWidth, x + width, y + height - lineWidth);
            }
        }
    }
}
