/*
 * Supplies text margins and bitmaps for a GDI+ drawing context, plus four static line sweeps over
 * pixel grids. At step i, each sweep reads the grid cell whose cross position is origin +
 * offsets[i]. Constant offsets give a straight row or column, and varying offsets give a slanted
 * line. Cells off the grid are skipped. Every sweep runs forward and then backward. The distance
 * sweeps lower DistanceMap.Distances toward a capped count of steps from the nearest occupied
 * cell. The glow sweeps add a capped count of steps into BlurState.Values for occupied cells.
 */
using System.Drawing;

internal sealed partial class GraphicsDrawingContext : GrapeCity.Drawing.IDrawingContext
{
    /// <summary>
    /// Margins come from metrics of the theme-resolved font. With native Windows graphics, the font
    /// size is zoomed first. The first and third rectangle values are then the line height times
    /// 0.19791666…, the second is the internal leading and the fourth is the external leading. For
    /// example, a line height of 24 gives 4.75. Without native graphics, the measured height of
    /// "Ag" is scaled the same way and used for all four values.
    /// </summary>
    public GrapeCity.Drawing.Rectangle GetAutoMargins(GrapeCity.Spreadsheet.Font textFont)
    {
        if (textFont.ThemeFont != GrapeCity.Spreadsheet.ThemeFont.None)
            workbook.Theme.GetRenderFont(workbook, ref textFont);
        if (windowsGraphics != null)
        {
            textFont.Size = GrapeCity.Native.WindowsGraphics.ZoomFontSize(textFont.Size, ZoomScale);
            GrapeCity.Native.WindowsFont font = windowsGraphics.GetWindowsFont(textFont);
            double lineHeight = font.GetLineHeight() * 0.19791666666666666;
            double internalLeading = font.GetInternalLeading();
            double externalLeading = font.GetExternalLeading();
            // The native font is needed only for its metrics, so it is released before returning.
            font.Dispose();
            return new GrapeCity.Drawing.Rectangle(lineHeight, internalLeading, lineHeight, externalLeading);
        }
        else
        {
            float lineHeight = (float)MeasureText("Ag", textFont, new GrapeCity.Drawing.Size(-10000, -10000)).Height;
            var result = lineHeight * 0.19791666666666666;
            return new GrapeCity.Drawing.Rectangle(result, result, result, result);
        }
    }

    /// <summary>
    /// The bitmap's resolution is set to this context's dpiX/dpiY, so sizes derived from its
    /// resolution match the context.
    /// </summary>
    private System.Drawing.Bitmap CreateBitmap(int width, int height, System.Drawing.Imaging.PixelFormat format = System.Drawing.Imaging.PixelFormat.Format32bppArgb)
    {
        System.Drawing.Bitmap tmpRv = new System.Drawing.Bitmap(width, height);
        tmpRv.SetResolution((float)dpiX, (float)dpiY);
        return tmpRv;
    }

    string GrapeCity.Drawing.IDrawingContext.GetAutoNumberFormatText(object value, double width, GrapeCity.Drawing.TextFormat format)
    {
        return NativeGraphics.GetAutoNumberFormatText(value, width);
    }

    public bool SupportOutsetPen()
    {
        return true;
    }

    /// <summary>
    /// At step i the row is origin + offsets[i] and the column is i. The counter j starts at
    /// MaxRunLength, drops to 0 on an occupied cell and grows by one per empty cell up to
    /// MaxRunLength. Each cell keeps the smaller of its stored value and j / scale. For example,
    /// with MaxRunLength 5 and scale 1, the cells empty, occupied, empty, empty get 5, 0, 1, 2
    /// forward and 1, 0, 5, 5 backward, leaving 1, 0, 1, 2.
    /// </summary>
    private static void SweepDistanceX(int[] offsets, int origin, double scale, ref DistanceMap map)
    {
        for (int i = 0, j = map.MaxRunLength; i < map.Columns; i++)
        {
            int x = origin + offsets[i];
            // Off-grid positions are skipped without resetting j, so a count carries across them.
            if (x >= 0 && x < map.Rows)
            {
                if (map.Occupied[x][i] == 0)
                {
                    if (j < map.MaxRunLength)
                        j++;
                }
                else
                    j = 0;
                double value = j / scale;
                // Distances are only ever lowered, so the caller's starting values act as the
                // upper bound.
                if (map.Distances[x][i] > value)
                    map.Distances[x][i] = value;
            }
        }

        // The backward pass catches occupied cells that lie after a cell; without it, each cell
        // would only see the ones before it.
        for (int i = map.Columns - 1, j = map.MaxRunLength; i >= 0; i--)
        {
            int x = origin + offsets[i];
            if (x >= 0 && x < map.Rows)
            {
                if (map.Occupied[x][i] == 0)
                {
                    if (j < map.MaxRunLength)
                        j++;
                }
                else
                    j = 0;
                double value = j / scale;
                if (map.Distances[x][i] > value)
                    map.Distances[x][i] = value;
            }
        }
    }

    /// <summary>
    /// Works like SweepDistanceX with the axes swapped: step i is the row, and origin + offsets[i]
    /// is the column, bounded by Columns.
    /// </summary>
    private static void SweepDistanceY(int[] offsets, int origin, double scale, ref DistanceMap map)
    {
        for (int i = 0, j = map.MaxRunLength; i < map.Rows; i++)
        {
            int x = origin + offsets[i];
            if (x >= 0 && x < map.Columns)
            {
                if (map.Occupied[i][x] == 0)
                {
                    if (j < map.MaxRunLength)
                        j++;
                }
                else
                    j = 0;
                double value = j / scale;
                if (map.Distances[i][x] > value)
                    map.Distances[i][x] = value;
            }
        }

        for (int i = map.Rows - 1, j = map.MaxRunLength; i >= 0; i--)
        {
            int x = origin + offsets[i];
            if (x >= 0 && x < map.Columns)
            {
                if (map.Occupied[i][x] == 0)
                {
                    if (j < map.MaxRunLength)
                        j++;
                }
                else
                    j = 0;
                double value = j / scale;
                if (map.Distances[i][x] > value)
                    map.Distances[i][x] = value;
            }
        }
    }

    /// <summary>
    /// Here j counts occupied cells since the last empty one. It starts at 0 at the grid edge,
    /// resets on every empty cell and stops growing at MaxRun. Each occupied cell adds j / scale,
    /// or MaxRun when that exceeds Limit. For example, with scale 1 and a high Limit, a run of
    /// three occupied cells gets 0, 1, 2 forward and 2, 1, 0 backward, so each cell totals 2.
    /// </summary>
    private static void AccumulateGlowX(int[] offsets, int origin, double scale, ref BlurState state)
    {
        for (int i = 0, j = 0; i < state.Columns; i++)
        {
            int x = origin + offsets[i];
            if (x >= 0 && x < state.Rows)
            {
                if (state.Occupied[x][i] == 0)
                    j = 0;
                else
                {
                    double value = j / scale;
                    if (value > state.Limit)
                        value = state.MaxRun;
                    // Values are added rather than replaced, so totals build up across both passes
                    // and across every sweep that uses the same state.
                    state.Values[x][i] += value;
                    if (j < state.MaxRun)
                        j++;
                }
            }
        }

        for (int i = state.Columns - 1, j = 0; i >= 0; i--)
        {
            int x = origin + offsets[i];
            if (x >= 0 && x < state.Rows)
            {
                if (state.Occupied[x][i] == 0)
                    j = 0;
                else
                {
                    double value = j / scale;
                    if (value > state.Limit)
                        value = state.MaxRun;
                    state.Values[x][i] += value;
                    if (j < state.MaxRun)
                        j++;
                }
            }
        }
    }

    /// <summary>
    /// Column version of AccumulateGlowX: step i is the row, and origin + offsets[i] is the column.
    /// </summary>
    private static void AccumulateGlowY(int[] offsets, int origin, double scale, ref BlurState state)
    {
        for (int i = 0, j = 0; i < state.Rows; i++)
        {
            int x = origin + offsets[i];
            if (x >= 0 && x < state.Columns)
            {
                if (state.Occupied[i][x] == 0)
                    j = 0;
                else
                {
                    double value = j / scale;
                    if (value > state.Limit)
                        value = state.MaxRun;
                    state.Values[i][x] += value;
                    if (j < state.MaxRun)
                        j++;
                }
            }
        }

        for (int i = state.Rows - 1, j = 0; i >= 0; i--)
        {
            int x = origin + offsets[i];
            if (x >= 0 && x < state.Columns)
            {
                if (state.Occupied[i][x] == 0)
                    j = 0;
                else
                {
                    double value = j / scale;
                    if (value > state.Limit)
                        value = state.MaxRun;
                    state.Values[i][x] += value;
                    if (j < state.MaxRun)
                        j++;
                }
            }
        }
    }

    /// <summary>
    /// The jagged arrays are indexed [row][column] within Rows × Columns.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    private struct DistanceMap
    {
        /// <summary>
        /// Caps the step counter, so no distance written exceeds MaxRunLength / scale.
        /// </summary>
        public int MaxRunLength;
        public int Rows;
        /// <summary>
        /// A nonzero entry marks an occupied cell.
        /// </summary>
        public uint[][] Occupied;
        public double[][] Distances;
        public int Columns;
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    private struct BlurState
    {
        public int Rows;
        public uint[][] Occupied;
        /// <summary>
        /// Scaled values above this threshold are replaced by MaxRun before they are added.
        /// </summary>
        public double Limit;
        /// <summary>
        /// Caps the run counter, and is also the value substituted above Limit.
        /// </summary>
        public int MaxRun;
        public double[][] Values;
        public int Columns;
    }
}
