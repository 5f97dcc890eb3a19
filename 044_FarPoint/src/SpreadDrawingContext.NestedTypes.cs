/*
 * Helper members of SpreadDrawingContext cover several jobs: text measurement and automatic
 * margins through WindowsGraphics, shape-visual creation, bitmap creation at the context's DPI,
 * and four grid sweeps over BlurState data. MeasureTextSize converts the format flags, rotation
 * and bounds into the sign conventions it passes to MeasureText. When printing, it wraps the call
 * in GDI printing mode. Each Relax and Accumulate helper sweeps one sheared line of a grid forward
 * and then backward. The Relax pair lowers Distances toward the nearest blocked cell, and the
 * Accumulate pair adds run-length weights inside masked cells. Their state structs carry the grids
 * between calls.
 */
using System;
using GrapeCity.Drawing;
using GrapeCity.Native;
using Font = GrapeCity.Spreadsheet.Font;

internal sealed partial class SpreadDrawingContext : IDrawingContext
{
    /// <summary>
    /// Returns Size.Empty when there is no native graphics object. If the format bit tested below
    /// is set, rotation is forced to 255; otherwise the angle is negated, except that 255 passes
    /// through unchanged, so 45 becomes -45.
    /// </summary>
    private Size MeasureTextSize(string text, Font font, Size bounds, DrawingTextFormat format = default(DrawingTextFormat), double angle = 0.0, bool ignoreIndent = false, bool wrap = true)
    {
        if (this.windowsGraphics == null)
        {
            return Size.Empty;
        }
        GrapeCity.Spreadsheet.FormatResult value = GrapeCity.Spreadsheet.FormatResult.Create(text);
        WindowsGraphics.TextPaintingData result = WindowsGraphics.TextPaintingData.Empty;
        result.Font = font;
        result.ZoomFactor = ZoomScale;
        result.IgnoreMultipleLinesIndent = ignoreIndent;
        if (((long)format & 36028797018963968L) == 36028797018963968L)
        {
            result.TextRotation = 255;
        }
        else
        {
            result.TextRotation = angle == 255.0 ? (int)angle : -(int)angle;
        }
        // Bit 0x10 selects flow text, which uses flags 0 when wrapping and 16 when not; all other
        // text uses flags 32.
        bool isFlowText = ((long)format & 0x10L) != 0L;
        TextFormatFlags textFormat = (TextFormatFlags)(long)(isFlowText ? (wrap ? 0 : 16) : 32);
        int width = (int)bounds.Width;
        int height = (int)bounds.Height;
        // At ±90 degrees the box is turned: width becomes the negated bounds height, and for flow
        // text height takes the bounds width with its sign. For example, flow bounds 200×50 at 90
        // degrees give width -50 and height 200.
        if (angle is 90.0 or -90.0)
        {
            if (isFlowText)
            {
                height = ((width >= 0) ? ((int)Math.Abs(bounds.Width)) : (-(int)Math.Abs(bounds.Width)));
            }
            width = -(int)Math.Abs(bounds.Height);
        }
        // Positive widths are negated, so non-flow text always passes a width of zero or less.
        if (!isFlowText && width > 0)
        {
            width = -width;
        }
        SizeInt size;
        // When printing, the measurement is bracketed by StartGdiPrinting and StopGdiPrinting.
        if (IsPrinting)
        {
            windowsGraphics.StartGdiPrinting();
            size = windowsGraphics.MeasureText(workbook, ref value, new SizeInt(width, height), ref result, textFormat);
            windowsGraphics.StopGdiPrinting();
        }
        else
        {
            size = windowsGraphics.MeasureText(workbook, ref value, new SizeInt(width, height), ref result, textFormat);
        }
        return new Size(size.Width, size.Height);
    }

    public bool ShouldPaintChildren(IVisualShape shape)
    {
        return true;
    }

    public IVisualShape CreateVisualShape(GrapeCity.Spreadsheet.Drawing.IShape shape, Size size)
    {
        ShapeVisual obj = new ShapeVisual((GrapeCity.Spreadsheet.Drawing.Shape)shape, DpiX);
        ((IVisualShape)obj).Bounds = new Rectangle(default(Point), size);
        return obj;
    }

    /// <summary>
    /// Theme fonts are first resolved to a concrete font. With native graphics, the left and right
    /// margins are the zoomed font's line height times a fixed factor, and the top and bottom
    /// margins are its internal and external leading; a line height of 20 gives side margins of
    /// about 3.96.
    /// </summary>
    public Rectangle GetAutoMargins(Font font)
    {
        if (font.ThemeFont != 0)
        {
            workbook.Theme.GetRenderFont(workbook, ref font);
        }

        if (windowsGraphics != null)
        {
            font.Size = WindowsGraphics.ZoomFontSize(font.Size, ZoomScale);
            WindowsFont windowsFont = windowsGraphics.GetWindowsFont(font, 0, true);
            double horizontalMargin = windowsFont.GetLineHeight() * 0.19791666666666666;
            double internalLeading = windowsFont.GetInternalLeading();
            double externalLeading = windowsFont.GetExternalLeading();
            windowsFont.Dispose();
            return new Rectangle(horizontalMargin, internalLeading, horizontalMargin, externalLeading);
        }
        // Without native graphics, all four margins are the measured height of "Ag" times the same
        // factor.
        float height = (float)MeasureText("Ag", font, new Size(-10000.0, -10000.0)).Height;
        double margin = height * 0.19791666666666666;
        return new Rectangle(margin, margin, margin, margin);
    }

    /// <summary>
    /// The bitmap's resolution is set to the context's DPI values.
    /// </summary>
    private System.Drawing.Bitmap CreateBitmap(int width, int height, System.Drawing.Imaging.PixelFormat format = System.Drawing.Imaging.PixelFormat.Format32bppArgb)
    {
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height);
        bitmap.SetResolution((float)dpiXValue, (float)dpiYValue);
        return bitmap;
    }

    string IDrawingContext.GetAutoNumberFormatText(object value, double width, TextFormat format)
    {
        return NativeGraphics.GetAutoNumberFormatText(value, width);
    }

    public bool SupportOutsetPen()
    {
        return true;
    }

    /// <summary>
    /// Sweeps columns left to right and then right to left along the line whose row is origin +
    /// offsets[column], skipping cells outside the grid. gap starts at MaxGap, resets to 0 at a
    /// blocked cell and grows up to MaxGap. Each cell's distance is lowered to gap/scale. With
    /// MaxGap 5, scale 1 and cells free, blocked, free, free, the forward gaps are 5, 0, 1, 2.
    /// </summary>
    private static void RelaxDistanceShiftedColumns(int[] offsets, int origin, double scale, ref BlurState state)
    {
        int gap = state.MaxGap;
        for (int column = 0; column < state.Columns; column++)
        {
            int row = origin + offsets[column];
            if (row < 0 || row >= state.Rows)
                continue;
            if (state.Blocked[row][column] == 0)
            {
                if (gap < state.MaxGap) gap++;
            }
            else
            {
                gap = 0;
            }
            double distance = gap / scale;
            if (state.Distances[row][column] > distance) state.Distances[row][column] = distance;
        }

        // The backward pass restarts at MaxGap, so cells to the left of a blocked cell also get
        // their distance from it.
        gap = state.MaxGap;
        for (int column = state.Columns - 1; column >= 0; column--)
        {
            int row = origin + offsets[column];
            if (row < 0 || row >= state.Rows)
                continue;
            if (state.Blocked[row][column] == 0)
            {
                if (gap < state.MaxGap) gap++;
            }
            else
            {
                gap = 0;
            }
            double distance = gap / scale;
            if (state.Distances[row][column] > distance) state.Distances[row][column] = distance;
        }
    }

    /// <summary>
    /// Same two-pass relaxation with the roles swapped: it walks rows and uses column origin +
    /// offsets[row].
    /// </summary>
    private static void RelaxDistanceShiftedRows(int[] offsets, int origin, double scale, ref BlurState state)
    {
        int gap = state.MaxGap;
        for (int row = 0; row < state.Rows; row++)
        {
            int column = origin + offsets[row];
            if (column < 0 || column >= state.Columns)
                continue;
            if (state.Blocked[row][column] == 0)
            {
                if (gap < state.MaxGap) gap++;
            }
            else
            {
                gap = 0;
            }
            double distance = gap / scale;
            if (state.Distances[row][column] > distance) state.Distances[row][column] = distance;
        }

        gap = state.MaxGap;
        for (int row = state.Rows - 1; row >= 0; row--)
        {
            int column = origin + offsets[row];
            if (column < 0 || column >= state.Columns)
                continue;
            if (state.Blocked[row][column] == 0)
            {
                if (gap < state.MaxGap) gap++;
            }
            else
            {
                gap = 0;
            }
            double distance = gap / scale;
            if (state.Distances[row][column] > distance) state.Distances[row][column] = distance;
        }
    }

    /// <summary>
    /// Adds a weight to every masked cell along the sheared line. run starts at 0, resets at an
    /// unmasked cell and is capped at MaxRun, and a weight of run/scale is replaced by MaxRun once
    /// it exceeds Threshold. With scale 2, Threshold 1 and three masked cells, the weights are 0,
    /// 0.5 and 1.
    /// </summary>
    private static void AccumulateWeightShiftedColumns(int[] offsets, int origin, double scale, ref BlurState2 state)
    {
        int run = 0;
        for (int column = 0; column < state.Columns; column++)
        {
            int row = origin + offsets[column];
            if (row < 0 || row >= state.Rows)
                continue;
            if (state.Mask[row][column] != 0)
            {
                double weight = run / scale;
                if (weight > state.Threshold) weight = state.MaxRun;
                state.Weights[row][column] += weight;
                if (run < state.MaxRun) run++;
            }
            else
            {
                run = 0;
            }
        }

        // The backward pass adds into the same Weights, so each cell sums contributions counted
        // from both ends of its stretch.
        run = 0;
        for (int column = state.Columns - 1; column >= 0; column--)
        {
            int row = origin + offsets[column];
            if (row < 0 || row >= state.Rows)
                continue;
            if (state.Mask[row][column] != 0)
            {
                double weight = run / scale;
                if (weight > state.Threshold) weight = state.MaxRun;
                state.Weights[row][column] += weight;
                if (run < state.MaxRun) run++;
            }
            else
            {
                run = 0;
            }
        }
    }

    /// <summary>
    /// Row-wise counterpart of AccumulateWeightShiftedColumns, using column origin + offsets[row].
    /// </summary>
    private static void AccumulateWeightShiftedRows(int[] offsets, int origin, double scale, ref BlurState2 state)
    {
        int run = 0;
        for (int row = 0; row < state.Rows; row++)
        {
            int column = origin + offsets[row];
            if (column < 0 || column >= state.Columns)
                continue;
            if (state.Mask[row][column] != 0)
            {
                double weight = run / scale;
                if (weight > state.Threshold) weight = state.MaxRun;
                state.Weights[row][column] += weight;
                if (run < state.MaxRun) run++;
            }
            else
            {
                run = 0;
            }
        }

        run = 0;
        for (int row = state.Rows - 1; row >= 0; row--)
        {
            int column = origin + offsets[row];
            if (column < 0 || column >= state.Columns)
                continue;
            if (state.Mask[row][column] != 0)
            {
                double weight = run / scale;
                if (weight > state.Threshold) weight = state.MaxRun;
                state.Weights[row][column] += weight;
                if (run < state.MaxRun) run++;
            }
            else
            {
                run = 0;
            }
        }
    }

    /// <summary>
    /// CreateFontHandle returns a Windows font for the stored font, with renderMode truncated to
    /// int, obtained through the owner's windowsGraphics.
    /// </summary>
    private sealed class FontProvider
    {
        public SpreadDrawingContext owner;
        public Font font;
        public double renderMode;

        internal IDisposable CreateFontHandle(Font requestedFont, GrapeCity.Spreadsheet.Workbook targetWorkbook, float size, IDisposable previous)
        {
            return owner.windowsGraphics.GetWindowsFont(font, (int)renderMode, true);
        }
    }

    /// <summary>
    /// Grids are indexed [row][column]; a nonzero Blocked cell is an obstacle, and the Relax passes
    /// lower Distances in place.
    /// </summary>
    private struct BlurState
    {
        public int MaxGap;
        public int Rows;
        public uint[][] Blocked;
        public double[][] Distances;
        public int Columns;
    }

    /// <summary>
    /// A nonzero Mask cell receives weight; Weights accumulates across passes and is not cleared by
    /// them.
    /// </summary>
    private struct BlurState2
    {
        public int Rows;
        public uint[][] Mask;
        public double Threshold;
        public int MaxRun;
        public double[][] Weights;
        public int Columns;
    }
}
