/*
 * Provides two Windows Forms color controls: a palette of hexagons (a white center and 126 colored
 * swatches in six rings, plus a white-to-black strip of 17 swatches) and a picker that shows and
 * edits a fill brush. The palette lays out its swatches when it is resized and finds the swatch
 * under the mouse or an arrow-key move from each swatch's cached bounds. It keeps its one selected
 * index in step with the swatches' IsSelected flags and raises ColorChanged with the picked color
 * in the event arguments. Ring colors come from each ring's lightness and each swatch's angle
 * around the center, converted from HSL to RGB. The brush picker maps its brush to a spreadsheet
 * color for its base picker, paints a preview of the brush, and passes the result of a
 * fill-effects dialog back to the base picker.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.Dialogs;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;

internal sealed class HexagonalColorPalette : Control
{
    /// <summary>
    /// Vertical distance between the centers of adjacent hexagon rows, as a fraction of the swatch
    /// size; 0.824 is the factor used in rowSteps and in the grayscale strip's row offset.
    /// </summary>
    private const float HexagonRowRatio = 0.824f;
    /// <summary>
    /// Index 0 is the center and ring r takes 6r consecutive entries starting at 1 + 3r(r-1), so
    /// rings 1 to 6 fill 1 to 126; 127 is the large white swatch, 128 to 142 the grays and 143 the
    /// large black swatch.
    /// </summary>
    private HexagonalColorPalette.ColorSwatch[] swatches;
    /// <summary>
    /// X step per swatch for each side of a ring; with rowSteps it gives the directions down-left,
    /// left, up-left, up-right, right and down-right, in that order.
    /// </summary>
    private float[] columnSteps;
    private float[] rowSteps;
    /// <summary>
    /// Rings counted including the center; it also sets the divisor in GetSwatchSize and the
    /// lightness gradient.
    /// </summary>
    private int ringCount;
    /// <summary>
    /// -1 means nothing is selected; otherwise this is the one swatch whose IsSelected flag is set.
    /// </summary>
    private int selectedIndex;
    /// <summary>
    /// Set by a left press and cleared by any button release; while set, mouse moves keep changing
    /// the selection.
    /// </summary>
    private bool isTracking;
    private QueryValueHandler colorChanged;

    public event QueryValueHandler ColorChanged
    {
        // Adds the handler without a lock: it combines against the delegate it last read and
        // retries if another thread replaced the field in between, so concurrent subscriptions are
        // not lost.
        add
        {
            QueryValueHandler previous;
            QueryValueHandler current = this.colorChanged;
            do
            {
                previous = current;
                QueryValueHandler combined = (QueryValueHandler) Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange<QueryValueHandler>(ref this.colorChanged, combined, previous);
            }
            while (current != previous);
        }
        // Same retry loop as add, removing instead of combining.
        remove
        {
            QueryValueHandler previous;
            QueryValueHandler current = this.colorChanged;
            do
            {
                previous = current;
                QueryValueHandler remaining = (QueryValueHandler) Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange<QueryValueHandler>(ref this.colorChanged, remaining, previous);
            }
            while (current != previous);
        }
    }

    public Color SelectedColor
    {
        get
        {
            if (this.selectedIndex < 0)
            {
                return Color.Empty;
            }
            return this.swatches[this.selectedIndex].FillColor;
        }
        set
        {
            // Setting the current color does nothing. Otherwise the old flag is cleared and the
            // first swatch whose FillColor equals value is selected; Color.Equals also compares
            // named-color state, so Color.White does not match the FromArgb white swatches. Unlike
            // a click, this neither invalidates nor raises ColorChanged.
            if (!this.SelectedColor.Equals(value))
            {
                HexagonalColorPalette.ColorSwatch[] allSwatches = this.swatches;
                if (this.selectedIndex >= 0)
                {
                    allSwatches[this.selectedIndex].IsSelected = false;
                }
                for (int i = 0; i < allSwatches.Length; i++)
                {
                    if (allSwatches[i].FillColor.Equals(value))
                    {
                        this.selectedIndex = i;
                        allSwatches[i].IsSelected = true;
                        return;
                    }
                }
                // No swatch has that color, so nothing stays selected.
                this.selectedIndex = -1;
            }
        }
    }

    public HexagonalColorPalette()
    {
        // User painting with double buffering and ResizeRedraw repaints the whole palette after
        // each resize, and Selectable lets the control take focus for arrow keys.
        base.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.UserMouse | ControlStyles.Selectable | ControlStyles.StandardClick | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        // Every slot gets its own ColorSwatch, so no entry is null; positions and colors come
        // later from LayoutSwatches.
        this.swatches = new HexagonalColorPalette.ColorSwatch[0x93];
        for (int i = 0; i < this.swatches.Length; i++)
        {
            this.swatches[i] = new HexagonalColorPalette.ColorSwatch();
        }
        this.columnSteps = new float[] { -0.5f, -1f, -0.5f, 0.5f, 1f, 0.5f };
        this.rowSteps = new float[] { 0.824f, 0f, -0.824f, -0.824f, 0f, 0.824f };
        this.ringCount = 7;
        this.selectedIndex = -1;
    }

    /// <summary>
    /// Moves the selection flag and repaints only the old and new swatches, whose bounds are
    /// inflated enough to include the selection outline. Passing the current index does nothing; -1
    /// only clears.
    /// </summary>
    private void SetSelectedIndex(int index)
    {
        if (index != this.selectedIndex)
        {
            if (this.selectedIndex >= 0)
            {
                this.swatches[this.selectedIndex].IsSelected = false;
                base.Invalidate(this.swatches[this.selectedIndex].Bounds);
            }
            this.selectedIndex = index;
            if (index >= 0)
            {
                this.swatches[index].IsSelected = true;
                base.Invalidate(this.swatches[index].Bounds);
            }
        }
    }

    /// <summary>
    /// Among the swatches whose bounds contain the point, returns the one whose bounds center is
    /// closest, or -1 if none. Inflated bounds of neighbors overlap, so a point near an edge can
    /// hit two; distance picks one, and a tie keeps the lower index.
    /// </summary>
    private int HitTest(int x, int y)
    {
        int result = -1;
        double nearest = 1.7976931348623157E+308;
        foreach (HexagonalColorPalette.ColorSwatch swatch in this.swatches)
        {
            Rectangle bounds = swatch.Bounds;
            if (bounds.Contains(x, y))
            {
                double distance = this.DistanceSquared((bounds.X) + (bounds.Width / 2.0), (bounds.Y) + (bounds.Height / 2.0), x, y);
                if (distance < nearest)
                {
                    nearest = distance;
                    // IndexOf finds this instance's position because each slot holds a distinct
                    // ColorSwatch object.
                    result = Array.IndexOf<HexagonalColorPalette.ColorSwatch>(this.swatches, swatch);
                }
            }
        }
        return result;
    }

    private double DistanceSquared(double centerX, double centerY, int x, int y)
    {
        centerX -= x;
        centerY -= y;
        return ((centerX * centerX) + (centerY * centerY));
    }

    /// <summary>
    /// Divides the extent by 2 x ringCount (14), then drops an odd result to the even number below
    /// so that size/2 halves it exactly in the hexagon math. For example 215 / 14 = 15, which
    /// becomes 14.
    /// </summary>
    private int GetSwatchSize(int extent)
    {
        int size = extent / (2 * this.ringCount);
        if ((int) Math.Floor(size / 2.0) * 2 < size)
        {
            size--;
        }
        return size;
    }

    /// <summary>
    /// Places the grayscale strip from swatches[index] on: a large white hexagon 2.4 times the
    /// swatch size on the left, 15 grays zig-zagging between an upper row at area.Bottom and a
    /// lower row half a swatch right and 0.824 sizes down, and a large black hexagon after the
    /// upper row.
    /// </summary>
    private void LayoutGrayscale(Rectangle area, int size, int index)
    {
        int x;
        int y;
        // Left x of a run of seven swatch widths centered in area.
        int startX = ((area.Width - (7 * size)) / 2) + area.X;
        int upperX = startX;
        int lowerX = startX + (size / 2);
        int upperY = area.Bottom;
        int lowerY = upperY + ((int) Math.Round((double) (size * 0.824), MidpointRounding.AwayFromZero));
        int largeSize = (int) Math.Round((double) (size * 2.4), MidpointRounding.AwayFromZero);
        int largeY = (lowerY + (size / 2)) - (largeSize / 2);
        // FromArgb(-1) sets all four ARGB bytes to 0xFF, which is opaque white.
        this.swatches[index].FillColor = Color.FromArgb(-1);
        this.swatches[index].SetHexagon(startX - (size + (largeSize / 2)), largeY, largeSize);
        index++;
        for (int i = 1; i <= 15; i++)
        {
            // Darkens in sixteenths of 255: i = 1 gives 255 - 16 = 239, i = 8 gives 255 - 128 =
            // 127 (127.5 rounds away from zero), i = 15 gives 255 - 239 = 16.
            int level = 0xff - ((int) Math.Round((double) ((255.0 * i) / 16.0), MidpointRounding.AwayFromZero));
            this.swatches[index].FillColor = Color.FromArgb(level, level, level);
            // Odd steps go to the upper row and even steps to the lower row, so the 15 grays take
            // 8 upper and 7 lower positions in alternation.
            if ((i & 1) != 0)
            {
                x = upperX;
                y = upperY;
                upperX += size;
            }
            else
            {
                x = lowerX;
                y = lowerY;
                lowerX += size;
            }
            this.swatches[index].SetHexagon(x, y, size);
            index++;
        }
        // Opaque black; upperX is now just past the last upper gray, so the large black swatch
        // sits to its right.
        this.swatches[index].FillColor = Color.FromArgb(-16777216);
        this.swatches[index].SetHexagon((upperX + (largeSize / 2)), largeY, largeSize);
    }

    /// <summary>
    /// Centers the largest square in the client area by shrinking the longer side; 300 x 200
    /// becomes 200 x 200 at X + 50. An odd difference leaves one pixel extra, since the halved
    /// inflate amount truncates.
    /// </summary>
    private Rectangle GetSquareBounds()
    {
        Rectangle clientRectangle = base.ClientRectangle;
        if (clientRectangle.Height < clientRectangle.Width)
        {
            clientRectangle.Inflate(-(clientRectangle.Width - clientRectangle.Height) / 2, 0);
        }
        else
        {
            clientRectangle.Inflate(0, -(clientRectangle.Height - clientRectangle.Width) / 2);
        }
        return clientRectangle;
    }

    /// <summary>
    /// Recomputes the palette's positions and colors from the current size: the center swatch, then
    /// each ring walked from its rightmost swatch through six sides, then the grayscale strip at
    /// the next free index.
    /// </summary>
    private void LayoutSwatches()
    {
        Rectangle rect = this.GetSquareBounds();
        int size = this.GetSwatchSize(Math.Min(rect.Height, rect.Width));
        int centerX = rect.Left + (rect.Width / 2);
        // The hexagon center is raised by one swatch size to make room for the grayscale strip
        // below.
        int centerY = (rect.Top + (rect.Height / 2)) - size;
        this.swatches[0].FillColor = Color.FromArgb(-1);
        this.swatches[0].SetHexagon(centerX, centerY, size);
        int index = 1;
        // Ring r starts size x r right of the center and takes r steps along each of the six
        // sides, assigning 6r consecutive indices: 1 to 6 for ring 1, 91 to 126 for ring 6.
        for (int ring = 1; ring < this.ringCount; ring++)
        {
            float y = centerY;
            float x = centerX + (size * ring);
            for (int side = 0; side < (this.ringCount - 1); side++)
            {
                // Steps are truncated to whole pixels once per side and accumulated by the walk,
                // so rounding error adds up along a side.
                int stepY = (int) (size * this.rowSteps[side]);
                int stepX = (int) (size * this.columnSteps[side]);
                for (int step = 0; step < ring; step++)
                {
                    // Lightness is 0.936 x (7 - r) / 7 + 0.12, falling from about 0.92 on ring 1
                    // to about 0.25 on ring 6.
                    double lightness = ((0.936 * (this.ringCount - ring)) / this.ringCount) + 0.12;
                    // Hue follows the swatch's angle around the hexagon center, so hue changes
                    // around a ring while lightness changes across rings.
                    float hue = GetHue(x - centerX, y - centerY);
                    this.swatches[index].SetHexagon(x, y, size);
                    this.swatches[index].FillColor = HslToColor(hue, lightness, 1.0);
                    y += stepY;
                    x += stepX;
                    index++;
                }
            }
        }
        // Moves the area up by 1.5 sizes so that its Bottom, where LayoutGrayscale puts the upper
        // gray row, lies 1.5 sizes above the square's lower edge.
        rect.Y -= size + (size / 2);
        this.LayoutGrayscale(rect, size, index);
    }

    /// <summary>
    /// A left press selects and reports the swatch under the cursor and starts tracking, so later
    /// moves drag the selection.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (e.Button == MouseButtons.Left)
        {
            this.SelectAt(e.X, e.Y);
            this.isTracking = true;
        }
    }

    /// <summary>
    /// A miss returns -1, which SelectIndex ignores, so the selection stays where it was.
    /// </summary>
    private void SelectAt(int x, int y)
    {
        this.SelectIndex(this.HitTest(x, y));
    }

    /// <summary>
    /// Raises ColorChanged even when index is already selected; SetSelectedIndex then does nothing,
    /// but the event still goes out with the swatch color in Result.
    /// </summary>
    private void SelectIndex(int index)
    {
        if (index >= 0)
        {
            this.SetSelectedIndex(index);
            QueryValueEventArgs args = new QueryValueEventArgs(null);
            args.Result = this.swatches[index].FillColor;
            // Copying the field first means a handler removed on another thread after this read
            // cannot leave a null delegate to call.
            QueryValueHandler handler = this.colorChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }

    /// <summary>
    /// Maps a row and column of a virtual grid to swatch bounds, or Rectangle.Empty outside it.
    /// Rows 0 to 12 cover the hexagon top to bottom with 7 + rowOffset columns, rowOffset rising
    /// from 0 to 6 at the middle row and falling back; row 6 column 6 is the center swatch. Rows 13
    /// and 14 are the grayscale strip.
    /// </summary>
    internal Rectangle GetSwatchBounds(int row, int column)
    {
        int count = 7;
        if ((row == (count - 1)) && (column == (count - 1)))
        {
            return this.swatches[0].Bounds;
        }
        // Column 0 is the large white swatch; from column 1, row 13 (13 % 3 = 1) gives 128, 130
        // and so on, and row 14 (14 % 3 = 2) gives 129, 131 and so on, matching LayoutGrayscale's
        // upper and lower rows.
        if ((row > 12) && (row < 15))
        {
            if (column == 0)
            {
                return this.swatches[0x7f].Bounds;
            }
            if ((column < 0) || (column >= (9 + (row % 2))))
            {
                return Rectangle.Empty;
            }
            return this.swatches[0x7f + ((row % 3) + ((column - 1) * 2))].Bounds;
        }
        int rowCount = (2 * count) - 1;
        if ((row < 0) || (row >= rowCount))
        {
            return Rectangle.Empty;
        }
        int rowOffset = (row > (count - 1)) ? (row - (((row - count) + 1) * 2)) : row;
        int columnCount = count + rowOffset;
        if ((column < 0) || (column >= columnCount))
        {
            return Rectangle.Empty;
        }
        // edgeDistance is how far the cell is from the hexagon's border; it fixes the ring (6 -
        // edgeDistance), and index starts at that ring's first entry. Row 12, column 0: rowOffset
        // 0, edgeDistance 0, ring 6, first index 91.
        int edgeDistance = Math.Min((column > (columnCount / 2)) ? ((columnCount - column) - 1) : column, rowOffset);
        int ring = 6 - edgeDistance;
        int index = 1 + (6 * ((ring * (ring - 1)) / 2));
        int sideLength = 6 - edgeDistance;
        // The branches add the position along the ring walk that starts at the rightmost cell,
        // lower half first. Row 12 column 0 takes the first branch: 91 + 12 + (6 - 12) + 6 = 103,
        // the lower-left corner reached after the down-left and left sides.
        if (row >= (rowCount / 2))
        {
            if (column <= edgeDistance)
            {
                index += (sideLength * 2) + ((sideLength - row) + (rowCount / 2));
            }
            else if (column >= ((columnCount - edgeDistance) - 1))
            {
                index += row - (rowCount / 2);
            }
            else
            {
                index += sideLength + ((columnCount - edgeDistance) - (column + 1));
            }
        }
        else if (column <= edgeDistance)
        {
            index += (sideLength * 3) + ((rowCount / 2) - row);
        }
        else if (column >= (columnCount - edgeDistance))
        {
            index += (sideLength * 5) + ((rowCount / 2) - row);
        }
        else
        {
            index += (sideLength * 4) + (column - edgeDistance);
        }
        return this.swatches[index].Bounds;
    }

    /// <summary>
    /// Leaving during a drag clears the highlight without raising ColorChanged; isTracking stays
    /// set, so a later move inside the palette selects again.
    /// </summary>
    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        if (this.isTracking)
        {
            this.SetSelectedIndex(-1);
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (this.isTracking)
        {
            this.SelectAt(e.X, e.Y);
        }
    }

    /// <summary>
    /// Any button release ends tracking.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        this.isTracking = false;
    }

    /// <summary>
    /// Clears to transparent, draws every swatch, then redraws the selected one last so that
    /// neighbors painted after it cannot cover its outline.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics graphics = e.Graphics;
        using (SolidBrush brush = new SolidBrush(Color.Transparent))
        {
            graphics.FillRectangle(brush, base.ClientRectangle);
        }
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        foreach (HexagonalColorPalette.ColorSwatch swatch in this.swatches)
        {
            swatch.Draw(graphics);
        }
        if (this.selectedIndex >= 0)
        {
            this.swatches[this.selectedIndex].Draw(graphics);
        }
        base.OnPaint(e);
    }

    /// <summary>
    /// Layout happens only here, so swatch positions follow the control's size; with ResizeRedraw
    /// set, the whole control repaints afterwards.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
        this.LayoutSwatches();
        base.OnResize(e);
    }

    /// <summary>
    /// Returns the swatch an arrow key moves to, or -1. For a hexagon swatch it offsets the
    /// selected center by one swatch sideways or by half a swatch across and 0.8 sizes up or down,
    /// and takes the first swatch whose bounds contain that point. If that finds nothing, or the
    /// selection is in the grayscale strip, the index rules below apply.
    /// </summary>
    private int GetNeighborIndex(Keys key)
    {
        int index = this.selectedIndex;
        if (index < 0)
        {
            return -1;
        }
        if (index < 0x7f)
        {
            Rectangle clientRectangle = base.ClientRectangle;
            // Same size as LayoutSwatches computes, because the square's shorter side equals the
            // client area's shorter side.
            int size = this.GetSwatchSize(Math.Min(clientRectangle.Height, clientRectangle.Width));
            clientRectangle = this.swatches[index].Bounds;
            Point pt = new Point(clientRectangle.X + (clientRectangle.Width / 2), clientRectangle.Y + (clientRectangle.Height / 2));
            bool moved = true;
            switch (key)
            {
                case Keys.Up:
                    // Up moves up-left and Down moves down-right, about one hexagon row each.
                    pt.Offset(-size / 2, -((int) Math.Round((double) (size * 0.8), MidpointRounding.AwayFromZero)));
                    break;

                case Keys.Down:
                    pt.Offset(size / 2, (int) Math.Round((double) (size * 0.8), MidpointRounding.AwayFromZero));
                    break;

                case Keys.Left:
                    pt.X -= size;
                    break;

                case Keys.Right:
                    pt.X += size;
                    break;

                default:
                    moved = false;
                    break;
            }
            if (moved)
            {
                // Inflated bounds overlap, so the lowest index containing the point wins, unlike
                // HitTest's nearest-center choice.
                for (int i = 0; i < this.swatches.Length; i++)
                {
                    if (this.swatches[i].Bounds.Contains(pt))
                    {
                        return i;
                    }
                }
            }
        }
        // In the grayscale strip Left/Up step back and Right/Down step forward through 127 to 143.
        // Swatch 97, where the outer ring's walk turns from the down-left side to the left side,
        // links to and from the large white swatch 127. Any other hexagon swatch without a
        // neighbor gets -1.
        switch (key)
        {
            case Keys.Left:
            case Keys.Up:
                if (index > 0x7f)
                {
                    return (index - 1);
                }
                if (index == 0x7f)
                {
                    return 0x61;
                }
                break;

            case Keys.Right:
            case Keys.Down:
                if (index == 0x61)
                {
                    return 0x7f;
                }
                if ((index >= 0x7f) && (index < (0x7f + 16)))
                {
                    return (index + 1);
                }
                break;
        }
        return -1;
    }

    /// <summary>
    /// Arrow keys without Alt move the selection and raise ColorChanged, and are reported as
    /// handled even when there is no neighbor, so they are not passed on to the base dialog-key
    /// handling.
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData)
    {
        if ((keyData & Keys.Alt) == Keys.None)
        {
            // Drops Shift and Control so modified arrows act like plain ones.
            keyData &= Keys.KeyCode;
            switch (keyData)
            {
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                    this.SelectIndex(this.GetNeighborIndex(keyData));
                    return true;
            }
        }
        return base.ProcessDialogKey(keyData);
    }

    /// <summary>
    /// Converts the offset from the center to degrees with y growing downward, rotates by -60 and
    /// wraps into (-180, 180]. A swatch directly right of center gets -60 and one directly below
    /// gets 30.
    /// </summary>
    private static float GetHue(float x, float y)
    {
        float hue = (float) ((Math.Atan2((double) y, (double) x) * 180.0) / 3.1415926535897931);
        hue -= 60f;
        if (hue <= -180f)
        {
            hue += 360f;
        }
        return hue;
    }

    /// <summary>
    /// One 0-255 channel: wraps the hue by one turn, ramps from low to high over 0-60 degrees,
    /// stays high to 180, ramps down to 240 and stays low beyond; the result is truncated, not
    /// rounded.
    /// </summary>
    private static int HueToRgbComponent(float low, float high, float hue)
    {
        if (hue > 360f)
        {
            hue -= 360f;
        }
        else if (hue < 0f)
        {
            hue += 360f;
        }
        if (hue < 60f)
        {
            low += ((high - low) * hue) / 60f;
        }
        else if (hue < 180f)
        {
            low = high;
        }
        else if (hue < 240f)
        {
            low += ((high - low) * (240f - hue)) / 60f;
        }
        return (int) (low * 255f);
    }

    /// <summary>
    /// HSL to RGB with red, green and blue sampled 120 degrees apart. With saturation 1, lightness
    /// 0.9223 gives high 1 and low 0.8446, so channels run from 215 to 255; hue -60 samples red at
    /// 60 (high), green at 300 (low) and blue at 180 (high).
    /// </summary>
    private static Color HslToColor(double hue, double lightness, double saturation)
    {
        int red;
        int green;
        int blue;
        if (saturation == 0.0)
        {
            blue = green = red = (int) (lightness * 255.0);
        }
        else
        {
            float high;
            if (lightness <= 0.5)
            {
                high = (float) (lightness + (lightness * saturation));
            }
            else
            {
                high = (float) ((lightness + saturation) - (lightness * saturation));
            }
            float low = (float) (2.0 * lightness) - high;
            red = HueToRgbComponent(low, high, (float) (hue + 120.0));
            green = HueToRgbComponent(low, high, (float) hue);
            blue = HueToRgbComponent(low, high, (float) (hue - 120.0));
        }
        return Color.FromArgb(red, green, blue);
    }

    /// <summary>
    /// One hexagon: its six corner points, the rectangle used for hit testing and invalidation, its
    /// fill color and whether to draw the selection outline.
    /// </summary>
    private sealed class ColorSwatch
    {
        private Rectangle bounds;
        private Color fillColor = Color.Empty;
        private bool isSelected;
        private Point[] corners;

        public ColorSwatch()
        {
            this.bounds = Rectangle.Empty;
            this.corners = new Point[6];
        }

        /// <summary>
        /// Fills the polygon and, when selected, traces it with a 2-pixel black pen and then a
        /// 1-pixel white pen, leaving a white line along the middle of a black one; the caller's
        /// smoothing mode is restored afterwards.
        /// </summary>
        public void Draw(Graphics graphics)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddPolygon(this.corners);
                path.CloseAllFigures();
                using (SolidBrush brush = new SolidBrush(this.fillColor))
                {
                    graphics.FillPath(brush, path);
                }
                if (this.isSelected)
                {
                    SmoothingMode smoothingMode = graphics.SmoothingMode;
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    Pen pen = new Pen(Color.Black, 2f);
                    try
                    {
                        graphics.DrawPath(pen, path);
                    }
                    finally
                    {
                        if (pen != null)
                        {
                            pen.Dispose();
                        }
                    }
                    Pen pen2 = new Pen(Color.White, 1f);
                    try
                    {
                        graphics.DrawPath(pen2, path);
                    }
                    finally
                    {
                        if (pen2 != null)
                        {
                            pen2.Dispose();
                        }
                    }
                    graphics.SmoothingMode = smoothingMode;
                }
            }
        }

        /// <summary>
        /// Builds a hexagon centered at (x, y), size wide, with points size/2 above and below the
        /// center and vertical sides of length size / sqrt(3). Corners run clockwise from the upper
        /// left; the upper three move up one pixel and the lower three down one, making the shape
        /// two pixels taller. Bounds are the polygon's rounded box grown by 2 pixels on each side.
        /// </summary>
        public void SetHexagon(float x, float y, int size)
        {
            float side = (size) * 0.5773503f;
            this.corners[0] = new Point((int) Math.Floor((double) (x - (size / 2))), ((int) Math.Floor((double) (y - (side / 2f)))) - 1);
            this.corners[1] = new Point((int) Math.Floor((double) x), ((int) Math.Floor((double) (y - (size / 2)))) - 1);
            this.corners[2] = new Point((int) Math.Floor((double) (x + (size / 2))), ((int) Math.Floor((double) (y - (side / 2f)))) - 1);
            this.corners[3] = new Point((int) Math.Floor((double) (x + (size / 2))), ((int) Math.Floor((double) (y + (side / 2f)))) + 1);
            this.corners[4] = new Point((int) Math.Floor((double) x), ((int) Math.Floor((double) (y + (size / 2)))) + 1);
            this.corners[5] = new Point((int) Math.Floor((double) (x - (size / 2))), ((int) Math.Floor((double) (y + (side / 2f)))) + 1);
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddPolygon(this.corners);
                this.bounds = Rectangle.Round(path.GetBounds());
                this.bounds.Inflate(2, 2);
            }
        }

        public Rectangle Bounds
        {
            get
            {
                return this.bounds;
            }
        }

        public Color FillColor
        {
            get
            {
                return this.fillColor;
            }
            set
            {
                this.fillColor = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                this.isSelected = value;
            }
        }
    }
}

/// <summary>
/// Color picker whose value is a fill brush: a solid brush appears as its converted color in the
/// base picker, and any brush can be previewed and edited through the fill-effects dialog.
/// </summary>
internal class BrushColorPicker : ColorPicker
{
    private GrapeCity.Drawing.Brush fillBrush;
    private GrapeCity.Spreadsheet.Color themeColor;
    private GrapeCity.Spreadsheet.Color indexedColor;
    private bool allowTransparency;

    public GrapeCity.Drawing.Brush FillBrush
    {
        get
        {
            return this.fillBrush;
        }
        set
        {
            this.ApplyBrush(value, true);
        }
    }

    /// <summary>
    /// Stores the brush and sets the base color from it: Brush.Empty maps to indexed color -4142, a
    /// solid brush to its color converted by the workbook's color manager, and any other brush to
    /// Color.Empty. The color joins the recent list only if addToRecent is set, the dropdown
    /// reports no defined selected color and the new color is defined.
    /// </summary>
    internal void ApplyBrush(GrapeCity.Drawing.Brush brush, bool addToRecent)
    {
        this.fillBrush = brush;
        GrapeCity.Spreadsheet.Color color = GrapeCity.Spreadsheet.Color.Empty;
        if (this.fillBrush == GrapeCity.Drawing.Brush.Empty)
        {
            color = GrapeCity.Spreadsheet.Color.FromIndexedColor(-4142);
        }
        else if (this.fillBrush is GrapeCity.Drawing.SolidColorBrush)
        {
            color = base._workbook.WorkbookSet.ColorManager.ToColor(base._workbook, ((GrapeCity.Drawing.SolidColorBrush) this.fillBrush).Color);
        }
        base.Color = color;
        if ((addToRecent && base.GetSelectedColorInDropDown().IsNoDefinedColor()) && !color.IsNoDefinedColor())
        {
            base.AddRecentSelectedColor(color);
        }
        base.Invalidate();
    }

    /// <summary>
    /// Defaults for the indexed and theme colors handed to the fill-effects dialog.
    /// </summary>
    public BrushColorPicker()
    {
        this.IndexedColor = GrapeCity.Spreadsheet.Color.FromIndexedColor(0x39);
        this.ThemeColor = GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.Black);
    }

    public GrapeCity.Spreadsheet.Color ThemeColor
    {
        get
        {
            return this.themeColor;
        }
        set
        {
            this.themeColor = value;
        }
    }

    public GrapeCity.Spreadsheet.Color IndexedColor
    {
        get
        {
            return this.indexedColor;
        }
        set
        {
            this.indexedColor = value;
        }
    }

    public bool AllowTransparency
    {
        get
        {
            return this.allowTransparency;
        }
        set
        {
            this.allowTransparency = value;
        }
    }

    /// <summary>
    /// Black unless AllowTransparency is set, then white; passed to CreateBrush when painting the
    /// preview.
    /// </summary>
    private System.Drawing.Color ContrastColor
    {
        get
        {
            if (!this.AllowTransparency)
            {
                return System.Drawing.Color.Black;
            }
            return System.Drawing.Color.White;
        }
    }

    /// <summary>
    /// A null brush paints nothing and Brush.Empty uses the base painting. Otherwise the area
    /// shrinks by 2 pixels horizontally and 3 vertically on each side and one more on the right and
    /// bottom, because DrawRectangle covers width + 1 by height + 1 pixels: 40 x 20 becomes 35 x 13
    /// and the outline spans 36 x 14. If CreateBrush returns null, only the outline is drawn.
    /// </summary>
    protected override void OnPaintValue(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds)
    {
        if (this.fillBrush != null)
        {
            if (this.fillBrush == GrapeCity.Drawing.Brush.Empty)
            {
                base.OnPaintValue(graphics, bounds);
            }
            else
            {
                bounds.Inflate(-2, -3);
                bounds.Width--;
                bounds.Height--;
                System.Drawing.Brush brush = GraphicsDrawingContext.CreateBrush(base._workbook, this.fillBrush, bounds, null, true, this.ContrastColor, null);
                if (brush != null)
                {
                    graphics.FillRectangle(brush, bounds);
                    brush.Dispose();
                }
                graphics.DrawRectangle(System.Drawing.Pens.Black, bounds);
            }
        }
    }

    /// <summary>
    /// Opens the fill-effects dialog with the current brush, both colors and the transparency flag;
    /// only OK passes the dialog's brush to OnColorSelected, and Cancel passes nothing on.
    /// </summary>
    protected override void OnEffects()
    {
        base.OnEffects();
        FillEffectForm effectForm = (FillEffectForm) BuiltInDialogs.FillEffects(base._workbook, this.fillBrush, this.IndexedColor, this.ThemeColor, this.AllowTransparency);
        if (effectForm.ShowDialog(base.FindForm()) == DialogResult.OK)
        {
            base.OnColorSelected(effectForm.ResultBrush);
        }
    }
}
