using System;
using GrapeCity.Spreadsheet.Printing;
using Rectangle = GrapeCity.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.UI
{
    public partial class BorderLayoutEngine
    {
        // Weight of each style when a cell's edge meets its neighbour's opposite edge: the heavier line is shown.
        private static readonly int[] StyleWeight =
        {
            0, // None
            6, // Thin
            11, // Medium
            5, // Dashed
            2, // Dotted
            12, // Thick
            13, // Double
            1, // Hair
            10, // MediumDashed
            4, // DashDot
            9, // MediumDashDot
            3, // DashDotDot
            8, // MediumDashDotDot
            7, // SlantedDashDot
            0, // MultipleValues
        };

        private static readonly BorderLineData Solid1 = new BorderLineData(1, null, null);

        /// <summary>How a line of <paramref name="line"/>'s style is stroked.</summary>
        public static BorderLineData GetBorderLineData(BorderLine line)
        {
            switch (line.Style)
            {
                case BorderLineStyle.Medium: return new BorderLineData(2, null, null);
                case BorderLineStyle.Thick: return new BorderLineData(3, null, null);
                case BorderLineStyle.Hair: return new BorderLineData(1, new double[] { 1, 1 }, null);
                case BorderLineStyle.Dotted: return new BorderLineData(1, new double[] { 2, 2 }, null);
                case BorderLineStyle.Dashed: return new BorderLineData(1, new double[] { 3, 1 }, null);
                case BorderLineStyle.DashDot: return new BorderLineData(1, new double[] { 9, 3, 3, 3 }, null);
                case BorderLineStyle.DashDotDot: return new BorderLineData(1, new double[] { 9, 3, 3, 3, 3, 3 }, null);
                // Medium dashes are the thin ones at twice the width (patterns count in pen widths).
                case BorderLineStyle.MediumDashed: return new BorderLineData(2, new double[] { 4.5, 1.5 }, null);
                case BorderLineStyle.MediumDashDot: return new BorderLineData(2, new double[] { 4.5, 1.5, 1.5, 1.5 }, null);
                case BorderLineStyle.MediumDashDotDot: return new BorderLineData(2, new double[] { 4.5, 1.5, 1.5, 1.5, 1.5, 1.5 }, null);
                // Two one-pixel strokes whose dashes are one pixel apart, so each dash leans.
                case BorderLineStyle.SlantedDashDot: return new BorderLineData(1, new double[] { 10, 1, 2, 1 }, new double[] { 11, 1, 1, 1 });
                default: return Solid1;
            }
        }

        /// <summary>True for a style that draws no line of its own (the grid line shows instead).</summary>
        public static bool IsEmptyOrNoLine(BorderLineStyle style) => style == BorderLineStyle.None || style == BorderLineStyle.MultipleValues;

        /// <summary>
        /// Lays out the six edges of cell (<paramref name="row"/>, <paramref name="column"/>) painted in <paramref name="cell"/>
        /// (device pixels, left/top/right/bottom), each shared edge resolved against the neighbour within the rows and columns
        /// <paramref name="rangeStartRow"/>..<paramref name="rangeEndColumn"/> (hidden ones skipped through the navigator).
        /// Edges inside a merged block are <see cref="CellBorderData.Empty"/>; edges with no line are the grid line,
        /// <see cref="CellBorderData.Default"/>.
        /// </summary>
        public CellBorderInfo GetBorderLayout(Rectangle cell, Rectangle clip, Worksheet sheet, int startRow, int startColumn,
            int endRow, int endColumn, int row, int column, bool rightToLeft, int rangeStartRow, int rangeStartColumn, int rangeEndRow,
            int rangeEndColumn, float dpiX, float dpiY, IMergeCellSupport merge, IWorksheetNavigator navigator)
        {
            var info = new CellBorderInfo();
            var merged = Reference.Empty;
            if (merge != null && merge.FindMergedCell(sheet, row, column, out var m, out _))
                merged = m;
            bool inMerge = !merged.IsEmpty() && !merged.IsSingleCell;
            int top = inMerge ? merged.Row : row, left = inMerge ? merged.Column : column;
            int bottom = inMerge ? merged.Row2 : row, right = inMerge ? merged.Column2 : column;

            var own = sheet.GetStyleFormat(row, column, true).Border;
            double gapX = Math.Max(1, Math.Round(dpiX / 96)), gapY = Math.Max(1, Math.Round(dpiY / 96));

            // An edge inside the merged block is not painted; an outer one comes from the cell of the block on that side.
            info.Top = inMerge && row > top ? CellBorderData.Empty
                : Horizontal(cell, cell.Y, Resolve(own.Top, Neighbour(sheet, navigator, top, column, -1, 0, rangeStartRow, rangeStartColumn, rangeEndRow, rangeEndColumn), b => b.Bottom), own.Extended, gapY);
            info.Bottom = inMerge && row < bottom ? CellBorderData.Empty
                : Horizontal(cell, cell.Bottom, Resolve(own.Bottom, Neighbour(sheet, navigator, bottom, column, 1, 0, rangeStartRow, rangeStartColumn, rangeEndRow, rangeEndColumn), b => b.Top), own.Extended, gapY);
            // Right to left, the cell's left edge is on the right of its rectangle.
            var leftLine = inMerge && column > left ? (BorderLine?)null
                : Resolve(own.Left, Neighbour(sheet, navigator, row, left, 0, -1, rangeStartRow, rangeStartColumn, rangeEndRow, rangeEndColumn), b => b.Right);
            var rightLine = inMerge && column < right ? (BorderLine?)null
                : Resolve(own.Right, Neighbour(sheet, navigator, row, right, 0, 1, rangeStartRow, rangeStartColumn, rangeEndRow, rangeEndColumn), b => b.Left);
            info.Left = leftLine == null ? CellBorderData.Empty : Vertical(cell, rightToLeft ? cell.Right : cell.X, leftLine.Value, own.Extended, gapX);
            info.Right = rightLine == null ? CellBorderData.Empty : Vertical(cell, rightToLeft ? cell.X : cell.Right, rightLine.Value, own.Extended, gapX);
            info.DiagonalDown = Diagonal(cell, clip, own.DiagonalDown ? own.Diagonal : BorderLine.Empty, own.Extended, rightToLeft, true);
            info.DiagonalUp = Diagonal(cell, clip, own.DiagonalUp ? own.Diagonal : BorderLine.Empty, own.Extended, rightToLeft, false);
            return info;
        }

        // The border of the next shown cell in a direction, or null past the range or the sheet.
        private static Border? Neighbour(Worksheet sheet, IWorksheetNavigator navigator, int row, int column, int dr, int dc,
            int rangeStartRow, int rangeStartColumn, int rangeEndRow, int rangeEndColumn)
        {
            int r = row, c = column;
            if (dr != 0)
                r = navigator != null ? (dr > 0 ? navigator.NextRow(sheet, row) : navigator.PreviousRow(sheet, row)) : row + dr;
            else
                c = navigator != null ? (dc > 0 ? navigator.NextColumn(sheet, column) : navigator.PreviousColumn(sheet, column)) : column + dc;
            if (r < 0 || c < 0 || r >= sheet.RowCount || c >= sheet.ColumnCount || r < rangeStartRow || r > rangeEndRow || c < rangeStartColumn || c > rangeEndColumn)
                return null;
            return sheet.GetStyleFormat(r, c, true).Border;
        }

        // The line shown on an edge the cell shares with a neighbour: the heavier of both; the cell's own when equal.
        private static BorderLine Resolve(BorderLine own, Border? neighbour, Func<Border, BorderLine> opposite)
        {
            if (neighbour == null) return own;
            var other = opposite(neighbour.Value);
            if (!other.HasSetting() || IsEmptyOrNoLine(other.Style)) return own;
            if (!own.HasSetting() || IsEmptyOrNoLine(own.Style)) return other;
            return StyleWeight[(int)other.Style] > StyleWeight[(int)own.Style] ? other : own;
        }

        // A horizontal edge on the pixel row y - 0.5 (the grid line's row), from one pixel left of the cell to its right.
        private static CellBorderData Horizontal(Rectangle cell, double y, BorderLine line, object extend, double gap)
        {
            if (!line.HasSetting() || IsEmptyOrNoLine(line.Style))
                return extend == null ? CellBorderData.Default : Line(line, extend, new[] { cell.X - 1, cell.Right - 1 }, new[] { y - 0.5, y - 0.5 }, null);
            var data = GetBorderLineData(line);
            double x1 = cell.X - 1, x2 = cell.Right - 1, c = y - 0.5;
            // Thick lines reach half their width past the ends, so the corners with the crossing lines are filled.
            double reach = Math.Floor(Thickness(line.Style, gap) / 2);
            x1 -= reach;
            x2 += reach;
            if (line.Style == BorderLineStyle.Double)
                return Line(line, extend, new[] { x1, x2, x1, x2, x1, x2 }, new[] { c - gap, c - gap, c, c, c + gap, c + gap }, null);
            if (line.Style == BorderLineStyle.SlantedDashDot)
                return Line(line, extend, new[] { x1, x2, x1, x2 }, new[] { c - 0.5, c - 0.5, c + 0.5, c + 0.5 }, new[] { Offset(x1, data.FarDash), Offset(x1 + 1, data.MiddleDash) });
            return Line(line, extend, new[] { x1, x2 }, new[] { c, c }, new[] { Offset(x1, data.MiddleDash, data.DrawingThickness) });
        }

        // A vertical edge on the pixel column x - 0.5, from the cell's top to its last pixel row.
        private static CellBorderData Vertical(Rectangle cell, double x, BorderLine line, object extend, double gap)
        {
            if (!line.HasSetting() || IsEmptyOrNoLine(line.Style))
                return extend == null ? CellBorderData.Default : Line(line, extend, new[] { x - 0.5, x - 0.5 }, new[] { cell.Y, cell.Bottom - 1 }, null);
            var data = GetBorderLineData(line);
            double y1 = cell.Y, y2 = cell.Bottom - 1, c = x - 0.5;
            double reach = Math.Floor(Thickness(line.Style, gap) / 2);
            y1 -= reach;
            y2 += reach;
            if (line.Style == BorderLineStyle.Double)
                return Line(line, extend, new[] { c - gap, c - gap, c, c, c + gap, c + gap }, new[] { y1, y2, y1, y2, y1, y2 }, null);
            if (line.Style == BorderLineStyle.SlantedDashDot)
                return Line(line, extend, new[] { c - 0.5, c - 0.5, c + 0.5, c + 0.5 }, new[] { y1, y2, y1, y2 }, new[] { Offset(y1, data.FarDash), Offset(y1 + 1, data.MiddleDash) });
            return Line(line, extend, new[] { c, c }, new[] { y1, y2 }, new[] { Offset(y1, data.MiddleDash, data.DrawingThickness) });
        }

        // A diagonal corner to corner, clipped to the cell inside the clip rectangle; nothing when the cell has none.
        private static CellBorderData Diagonal(Rectangle cell, Rectangle clip, BorderLine line, object extend, bool rightToLeft, bool down)
        {
            if (!line.HasSetting() || IsEmptyOrNoLine(line.Style))
                return CellBorderData.Empty;
            var data = GetBorderLineData(line);
            // Right to left the cell is mirrored: the line from the top left runs from the top right.
            bool fromTopLeft = down != rightToLeft;
            double[] xs = { cell.X, cell.Right };
            double[] ys = fromTopLeft ? new[] { cell.Y, cell.Bottom } : new[] { cell.Bottom, cell.Y };
            var result = Line(line, extend, xs, ys, line.Style == BorderLineStyle.SlantedDashDot
                ? new[] { 0.0, 1.0 } : new[] { 0.0 });
            if (line.Style == BorderLineStyle.SlantedDashDot)
            {
                result.XData = new[] { xs[0], xs[1], xs[0] + 1, xs[1] + 1 };
                result.YData = new[] { ys[0], ys[1], ys[0], ys[1] };
            }
            double cl = Math.Max(cell.X, clip.X), cr = Math.Min(cell.Right, clip.Right);
            double ct = Math.Max(cell.Y, clip.Y), cb = Math.Min(cell.Bottom, clip.Bottom);
            result.ClipOffsetXData = new[] { cl, cr };
            result.ClipOffsetYData = new[] { ct, cb };
            return result;
        }

        private static CellBorderData Line(BorderLine line, object extend, double[] x, double[] y, double[] dashOffsets)
            => new CellBorderData { BorderLine = line, Extend = extend, XData = x, YData = y, StrokeDashOffsets = dashOffsets };

        // The width a line takes across: a double line is two strokes with a gap.
        private static double Thickness(BorderLineStyle style, double gap)
            => style == BorderLineStyle.Double ? 2 * gap + 1 : style == BorderLineStyle.SlantedDashDot ? 2 : GetBorderLineData(new BorderLine(style, Color.Empty)).DrawingThickness;

        // The offset that makes a dash pattern run on from the sheet's origin rather than from the start of each line.
        private static double Offset(double start, double[] pattern, double penWidth = 1)
        {
            if (pattern == null) return 0;
            double period = 0;
            foreach (var d in pattern) period += d;
            double units = start / penWidth;
            double r = units % period;
            return r < 0 ? r + period : r;
        }
    }
}
