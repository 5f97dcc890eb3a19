/*
 * Builds and refreshes per-row layout caches for cells whose text is drawn at a custom angle. A
 * fresh build scans the rows of a RowSegmentList and can reuse the rows it shares with an earlier
 * cache, while DrawDiagonalLines rescans only a requested block of rows and columns. For each row,
 * ScanRow finds runs of adjacent rotated cells and AddColumnSpanLayout stores each run in the span
 * index. BuildColumnRuns then derives the segment index from that row's span entries. Each path
 * that changes a row's span entries also rebuilds its segment entries, and a row whose height
 * comes out as 0 gets neither.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

using Gc = GrapeCity.Spreadsheet;

// Taken from 044_FarPoint/src/uo.cs (TextRotationCache), under the names 046 gives it and its parts
// (SpanIndex, ColumnSpanEntry, ColumnSpanLayout, ColumnSegmentLayout, RowSegmentList, CachedAxisScope).
/// <summary>
/// Caches, per row, the column runs covered by text drawn at a custom rotation angle (the cells
/// whose slanted text and borders reach into their neighbours), and the neighbouring columns that
/// need extra painting because of it.
/// </summary>
internal class CellRenderContext
{
    /// <summary>
    /// Keyed by view row; each entry spans the columns a run of adjacent custom-angle cells starts
    /// in, with its min and max touched columns, and holds one ColumnSpanLayout.
    /// </summary>
    private SpanIndex<ColumnSpanLayout> spanLayouts = new SpanIndex<ColumnSpanLayout>();
    /// <summary>
    /// Keyed by view row; each entry covers a single neighbour column (start and end are its
    /// Index), with the first and last columns the neighbouring slant reaches as its min and max.
    /// </summary>
    private SpanIndex<ColumnSegmentLayout> segmentLayouts = new SpanIndex<ColumnSegmentLayout>();

    /// <summary>
    /// Only span entries count here. Build copies rows from an earlier cache only when that cache
    /// reports true.
    /// </summary>
    public bool HasLayout
    {
        get { return spanLayouts != null && spanLayouts.HasEntries; }
    }

    public SpanIndex<ColumnSegmentLayout> SegmentLayouts
    {
        get { return segmentLayouts; }
    }

    public SpanIndex<ColumnSpanLayout> SpanLayouts
    {
        get { return spanLayouts; }
    }

    /// <summary>
    /// Refreshes the cache for a block of rows and columns without painting anything. A negative
    /// start or count stands for every row in the segments, or every model column.
    /// </summary>
    public static void DrawDiagonalLines(CellRenderContext cache, SheetView sheet, RowSegmentList rows, int row, int column, int rowCount, int columnCount, float zoom, CachedAxisScope scope, bool rightToLeft)
    {
        if (cache == null || sheet == null || rows == null || sheet.ColumnCount <= 0 || rows.Count <= 0)
            return;

        ISheetDataModel model = sheet.DataModel;
        int segmentCount = rows.Count;
        int firstRow = rows[0].Origin;
        int lastRow = rows[rows.Count - 1].Origin;
        int rowEnd = row + rowCount - 1;
        if (row < 0 || rowCount < 0)
        {
            row = rows[0].Origin;
            rowEnd = rows[rows.Count - 1].Origin;
        }
        // Clamps the rows to the segments and the model. Example: segment origins 10 to 40 and a
        // request for row 35, count 20, give rowEnd 54, which is cut back to rows 35 to 40.
        firstRow = Math.Max(row, firstRow);
        lastRow = Math.Min(lastRow, rowEnd);
        lastRow = Math.Min(lastRow, model.RowCount - 1);
        if (lastRow < firstRow)
            return;

        IOptimizedEnumerationSupport2 enumeration = model as IOptimizedEnumerationSupport2;
        int columnEnd = column + columnCount - 1;
        if (column < 0 || columnCount < 0)
        {
            column = 0;
            columnEnd = model.ColumnCount - 1;
        }
        columnEnd = Math.Min(columnEnd, model.ColumnCount - 1);
        columnCount = columnEnd - column + 1;
        // A request covering every model column takes the full-width path; narrower requests take
        // the per-row path below.
        bool allColumns = column == 0 && columnCount == model.ColumnCount;
        int rowHeight = 0;

        if (allColumns)
        {
            // The full-width path clears every row in range before scanning only the non-empty
            // ones, so a row that has become empty stays cleared.
            for (int r = firstRow; r <= lastRow; r++)
            {
                cache.SpanLayouts.RemoveRow(r);
                cache.SegmentLayouts.RemoveRow(r);
            }
            int viewRow = firstRow - 1;
            int modelRow = viewRow;
            while ((viewRow = NextNonEmptyRow(sheet, viewRow, ref modelRow, model, enumeration, lastRow)) > -1)
            {
                rowHeight = FindRowHeight(rows, viewRow, 0, segmentCount - 1);
                // A start of -1 makes column 0 the first one examined, because the column search
                // begins after the column it is given. Append is true because the row was just
                // emptied.
                if (ScanRow(null, sheet, cache, -1, viewRow, modelRow, enumeration, model, rowHeight, zoom, columnEnd, false, true, scope, rightToLeft))
                {
                    BuildColumnRuns(null, sheet, cache.SpanLayouts.GetSpans(viewRow), cache.SegmentLayouts, viewRow, zoom, model.ColumnCount - 1, false, scope, rightToLeft);
                }
            }
            return;
        }

        for (int r = firstRow; r <= lastRow; r++)
        {
            rowHeight = FindRowHeight(rows, r, 0, segmentCount - 1);
            // A height of 0 means the row is not a segment origin, so its cached entries are
            // dropped.
            if (rowHeight <= 0)
            {
                cache.SpanLayouts.RemoveRow(r);
                cache.SegmentLayouts.RemoveRow(r);
                continue;
            }

            int modelRow = sheet.GetModelRowFromViewRow(r);
            // The search is widened by one column on each side, so runs that touch the requested
            // columns are rescanned with them.
            List<ColumnSpanEntry<ColumnSpanLayout>> entries = cache.SpanLayouts.GetOverlappingSpans(r, column - 1, columnCount + 2);
            if (entries != null)
            {
                cache.SpanLayouts.RemoveRange(r, entries[0], entries.Count);
                cache.SegmentLayouts.RemoveRow(r);
                // The rescan covers the requested columns and the whole of every removed run.
                // Example: columns 5 to 6 and runs starting at 3 and ending at 8 give a scan from
                // 3 to 8, started at column 2. Append is false, so each run is stored with Set.
                int startColumn = Math.Min(column, entries[0].SpanStart);
                int endColumn = Math.Max(columnEnd, entries[entries.Count - 1].SpanEnd);
                ScanRow(null, sheet, cache, startColumn - 1, r, modelRow, enumeration, model, rowHeight, zoom, endColumn, false, false, scope, rightToLeft);
                BuildColumnRuns(null, sheet, cache.SpanLayouts.GetSpans(r), cache.SegmentLayouts, r, zoom, model.ColumnCount - 1, false, scope, rightToLeft);
            }
            else if (ScanRow(null, sheet, cache, column - 1, r, modelRow, enumeration, model, rowHeight, zoom, columnEnd, false, false, scope, rightToLeft))
            {
                // Segment entries are rebuilt only when a new run was found; otherwise the row
                // keeps what it had.
                cache.SegmentLayouts.RemoveRow(r);
                BuildColumnRuns(null, sheet, cache.SpanLayouts.GetSpans(r), cache.SegmentLayouts, r, zoom, model.ColumnCount - 1, false, scope, rightToLeft);
            }
        }
    }

    /// <summary>
    /// Rows that the previous segments share with the new ones are copied from the previous cache
    /// instead of being scanned again.
    /// </summary>
    public static CellRenderContext CreateDiagonalLineMap(SheetView sheet, CellRenderContext previous, RowSegmentList previousRows, RowSegmentList rows, CachedAxisScope scope, float zoom, bool rightToLeft)
    {
        CellRenderContext cache = new CellRenderContext();
        Build(null, sheet, cache, previous, rows, previousRows, scope, zoom, rightToLeft);
        return cache;
    }

    /// <summary>
    /// With a graphics object and best-fit print columns turned on, widths come from the preferred
    /// print widths.
    /// </summary>
    public static CellRenderContext CreateDiagonalLineMap(Graphics graphics, SheetView sheet, RowSegmentList rows, CachedAxisScope scope, float zoom, bool rightToLeft)
    {
        CellRenderContext cache = new CellRenderContext();
        Build(graphics, sheet, cache, null, rows, null, scope, zoom, rightToLeft);
        return cache;
    }

    /// <summary>
    /// True when the renderer resolved for the cell's format can draw oriented text. The neighbour
    /// columns of a run are only given segment entries when this holds.
    /// </summary>
    private static bool SupportsTextOrientation(SheetView sheet, int row, int column)
    {
        Gc.StyleFormat style = sheet.GetStyleFormat(row, column);
        RalraNo spread = sheet.RalraNo;
        IRenderer renderer = CellPainter.ResolveRenderer(ref style, spread.LegacyBehaviors, spread.ActiveSkin.Renderer, null, false, false);
        return renderer is ITextOrientationSupport2;
    }

    /// <summary>
    /// Decides whether a cell starts or continues a run. When it does, this sets angle in degrees
    /// and sets hasBackColor from whether the format has a fill.
    /// </summary>
    private static bool IsRotatedCell(SheetView sheet, int row, int column, int rowHeight, ref double angle, ref bool hasBackColor)
    {
        // Cells with no text, cells inside a span and cells in a merging column never count.
        if (string.IsNullOrEmpty(sheet.GetText(row, column)) || sheet.GetSpanCell(row, column) != null || sheet.Columns[column].MergePolicy != MergePolicy.None)
            return false;

        Gc.StyleFormat style = sheet.GetStyleFormat(row, column);
        RalraNo spread = sheet.RalraNo;
        IRenderer renderer = CellPainter.ResolveRenderer(ref style, spread.LegacyBehaviors, spread.ActiveSkin.Renderer, null, false, false);
        TextOrientation orientation = TextOrientation.TextHorizontal;
        if (renderer is ITextOrientationSupport2)
        {
            UniversalCellType universal = renderer as UniversalCellType;
            if (universal != null)
            {
                // Universal cell types take the worksheet text rotation. Example: a rotation of
                // 135 gives a custom angle of 90 - 135 = -45.
                CellPainter.ConvertTextRotation(style.Alignment.TextRotation, ref orientation, ref angle);
            }
            else
            {
                ITextOrientationSupport support = (ITextOrientationSupport)renderer;
                orientation = support.TextOrientation;
                if (orientation == TextOrientation.TextRotateCustom)
                    angle = support.TextRotationAngle;
            }
            // GetBorder returns null when the format sets no border side, so such a cell never
            // counts, whatever its angle.
            if (orientation == TextOrientation.TextRotateCustom && angle != 0d && CellPainter.GetBorder(ref style, sheet.Worksheet.Workbook, true) is IBorderRotationSupport)
            {
                hasBackColor = !style.Fill.IsEmpty();
                return true;
            }
        }
        return false;
    }

    private static double ToRadians(double degrees)
    {
        return Math.PI * degrees / 180d;
    }

    /// <summary>
    /// Print layout rounds the preferred print width; screen layout uses the scaled width.
    /// </summary>
    private static int GetColumnWidth(SheetView sheet, float zoom, int column, Graphics graphics, bool forPrint, CachedAxisScope scope)
    {
        if (forPrint)
            return (int)Math.Round(sheet.GetPreferredPrintColumnWidth(graphics, column));
        return GetScaledColumnWidth(sheet, column, scope, zoom);
    }

    private static int GetScaledColumnWidth(SheetView sheet, int column, CachedAxisScope scope, float zoom)
    {
        if (scope != null)
            return scope.GetColumnBounds(column).Width;
        // Example: a width of 64 at zoom 1.25 gives 80.
        return (int)Math.Round(sheet.GetColumnWidth(column) * zoom);
    }

    /// <summary>
    /// Starting at a rotated cell, walks right through consecutive rotated or zero-width columns.
    /// For each visible rotated cell it records the angle in radians, the start column, the signed
    /// horizontal reach of the slant, the fill flag, and the column and position where the slant
    /// ends. It then appends a closing entry for the first column after the run and stores the run
    /// under the row, keyed from its first to its last rotated column. Returns whether a run was
    /// stored and leaves column after the run.
    /// </summary>
    private static bool AddColumnSpanLayout(Graphics graphics, SheetView sheet, CellRenderContext cache, int row, ref int column, int rowHeight, float zoom, bool forPrint, int lastColumn, bool append, CachedAxisScope scope, bool rightToLeft, double angle, bool hasBackColor, int columnWidth)
    {
        bool added = false;
        int runCount = 0;
        int minColumn = column;
        int maxColumn = column;
        List<int> endColumns = new List<int>();
        List<int> startColumns = new List<int>();
        List<int> endWidths = new List<int>();
        List<int> offsets = new List<int>();
        List<double> angles = new List<double>();
        List<bool> flags = new List<bool>();
        int lastSheetColumn = sheet.ColumnCount - 1;
        bool useScope = scope != null && !forPrint;
        int remainder = 0;
        int width;

        do
        {
            if (columnWidth > 0)
            {
                // The angle is converted in place, so each cell needs its own degrees value from
                // IsRotatedCell.
                angle = ToRadians(angle);
                // This is the horizontal distance the slant covers over the row height. Example:
                // height 20 at 45 degrees gives 20, at 60 degrees gives 11, and a negative angle
                // gives a leftward reach.
                int offset = (int)(rowHeight / Math.Tan(angle));
                angles.Add(angle);
                startColumns.Add(column);
                offsets.Add(rightToLeft ? -offset : offset);
                flags.Add(hasBackColor);
                int endColumn = column;
                if (useScope)
                {
                    // With a column scope, the reach becomes an absolute x position, and the scope
                    // gives the column at that position and the offset within it.
                    Rectangle bounds = scope.GetColumnBounds(column);
                    offset += bounds.X;
                    if (offset <= 0)
                    {
                        endColumn = 0;
                    }
                    else
                    {
                        endColumn = scope.GetColumnAndOffset(offset, out offset);
                        if (endColumn > lastSheetColumn)
                        {
                            endColumn = lastSheetColumn;
                            bounds = scope.GetColumnBounds(endColumn);
                            offset += bounds.Width;
                        }
                    }
                }
                else if (offset < 0)
                {
                    // A leftward walk adds widths until the position is back inside a column.
                    // Example: -20 with a 64-wide column to the left ends in that column at 44.
                    while (offset < 0 && endColumn > 0)
                    {
                        endColumn--;
                        offset += GetColumnWidth(sheet, zoom, endColumn, graphics, forPrint, scope);
                    }
                }
                else
                {
                    int currentWidth = 0;
                    // A rightward walk subtracts whole widths. Example: 100 with 64-wide columns
                    // ends one column on, at 36; a reach of 20 stays in the cell's own column.
                    while (endColumn < lastSheetColumn && offset - (currentWidth = GetColumnWidth(sheet, zoom, endColumn, graphics, forPrint, scope)) >= 0)
                    {
                        offset -= currentWidth;
                        endColumn++;
                    }
                }
                // The offset is measured from the end column's left edge, and remainder keeps it
                // for the closing entry.
                remainder = offset;
                // Right-to-left layouts measure the same point from the column's other edge.
                if (rightToLeft)
                    offset = GetColumnWidth(sheet, zoom, endColumn, graphics, forPrint, scope) - offset;
                endColumns.Add(endColumn);
                endWidths.Add(offset);
                minColumn = Math.Min(minColumn, endColumn);
                maxColumn = Math.Max(column, Math.Max(maxColumn, endColumn));
                runCount++;
            }
            column = column + 1;
            if (column > lastColumn)
                break;
            // A zero-width column keeps the run going but is not recorded, because its columnWidth
            // stays 0.
            width = GetScaledColumnWidth(sheet, column, scope, zoom);
            columnWidth = width;
        } while (width == 0 || IsRotatedCell(sheet, row, column, rowHeight, ref angle, ref hasBackColor));

        if (runCount > 0)
        {
            // The closing entry copies the last offset and fill flag and starts at the first
            // column past the run.
            runCount++;
            angles.Add(angle);
            startColumns.Add(column);
            flags.Add(flags[flags.Count - 1]);
            offsets.Add(offsets[offsets.Count - 1]);
            int lastOffset = remainder;
            int lastEnd = endColumns[endColumns.Count - 1];
            // The closing end point is the last rotated cell's end position moved on by that
            // cell's width. Example: a remainder of 20 and a 64-wide cell give 84, which walks one
            // more 64-wide column and ends at 20.
            lastOffset += GetColumnWidth(sheet, zoom, startColumns[startColumns.Count - 2], graphics, forPrint, scope);
            if (lastOffset > 0)
            {
                int currentWidth = 0;
                while (lastEnd < lastSheetColumn && lastOffset - (currentWidth = GetColumnWidth(sheet, zoom, lastEnd, graphics, forPrint, scope)) >= 0)
                {
                    lastOffset -= currentWidth;
                    lastEnd++;
                }
            }
            if (rightToLeft)
                lastOffset = GetColumnWidth(sheet, zoom, lastEnd, graphics, forPrint, scope) - lastOffset;
            endColumns.Add(lastEnd);
            endWidths.Add(lastOffset);
            maxColumn = Math.Max(maxColumn, lastEnd);
            // The touched range is capped at the sheet's last column.
            maxColumn = Math.Min(maxColumn, lastSheetColumn);
            ColumnSpanLayout run = new ColumnSpanLayout(runCount, startColumns.ToArray(), endColumns.ToArray(), endWidths.ToArray(), offsets.ToArray(), angles.ToArray(), flags.ToArray());
            // startColumns[runCount - 2] is the last rotated column, since the final slot holds
            // the closing entry.
            if (append)
                cache.SpanLayouts.Append(row, startColumns[0], startColumns[runCount - 2], minColumn, maxColumn, run);
            else
                cache.SpanLayouts.Set(row, startColumns[0], startColumns[runCount - 2], minColumn, maxColumn, run);
            added = true;
        }
        return added;
    }

    private static bool ScanRow(Graphics graphics, SheetView sheet, CellRenderContext cache, int column, int row, int modelRow, IOptimizedEnumerationSupport2 enumeration, ISheetDataModel model, int rowHeight, float zoom, int lastColumn, bool forPrint, bool append, CachedAxisScope scope, bool rightToLeft)
    {
        bool found = false;
        // Rows with a merge policy and rows of zero height yield no runs.
        if (rowHeight > 0 && sheet.Rows[row].MergePolicy == MergePolicy.None)
        {
            while ((column = NextNonEmptyColumn(sheet, row, column, modelRow, model, enumeration, lastColumn)) > -1)
            {
                double angle = 0d;
                bool hasBackColor = false;
                int columnWidth = 0;
                if (IsRotatedCell(sheet, row, column, rowHeight, ref angle, ref hasBackColor) && (columnWidth = GetScaledColumnWidth(sheet, column, scope, zoom)) > 0)
                {
                    // AddColumnSpanLayout advances column past the run, so the next search starts after
                    // it.
                    found |= AddColumnSpanLayout(graphics, sheet, cache, row, ref column, rowHeight, zoom, forPrint, lastColumn, append, scope, rightToLeft, angle, hasBackColor, columnWidth);
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Derives the segment entries of a row from its span entries, taken in order. When a run's
    /// first offset is positive (negative right-to-left), the nearest visible column before it gets
    /// a segment. When the closing offset is negative (positive right-to-left), the column after
    /// the run gets one. In both cases the segment column's renderer must support text orientation.
    /// </summary>
    private static void BuildColumnRuns(Graphics graphics, SheetView sheet, List<ColumnSpanEntry<ColumnSpanLayout>> entries, SpanIndex<ColumnSegmentLayout> segmentLayouts, int row, float zoom, int lastColumn, bool forPrint, CachedAxisScope scope, bool rightToLeft)
    {
        if (entries == null)
            return;

        int count = entries.Count;
        ColumnSegmentLayout current = null;
        List<ColumnSegmentLayout> runs = new List<ColumnSegmentLayout>();
        List<int> firstColumns = new List<int>();
        List<int> lastColumns = new List<int>();
        int last = -1;
        int first = -1;

        for (int index = 0; index < count; index++)
        {
            ColumnSpanLayout run = entries[index].Layout;
            int runCount = run.Count;
            // current still holds the trailing segment of the previous run, so a column lying
            // between two runs can receive both sides' data.
            bool merge = current != null;
            if (!rightToLeft && run.Offsets[0] > 0 || rightToLeft && run.Offsets[0] < 0)
            {
                int previousColumn = run.Starts[0] - 1;
                // Hidden columns before the run are skipped, so the segment lands on the nearest
                // visible one.
                while (previousColumn >= 0 && sheet.GetColumnWidth(previousColumn) == 0)
                    previousColumn--;
                if (previousColumn >= 0 && SupportsTextOrientation(sheet, row, previousColumn))
                {
                    // A new segment is made unless the previous run's trailing segment already
                    // sits at that column, in which case that segment is reused.
                    if (current == null || current.Index + 1 <= previousColumn)
                    {
                        merge = false;
                        first = previousColumn;
                        current = new ColumnSegmentLayout(previousColumn, GetColumnWidth(sheet, zoom, previousColumn, graphics, forPrint, scope), 0);
                    }
                }
                else
                {
                    // Without a suitable neighbour, no leading segment is made for this run.
                    current = null;
                }
                if (current != null)
                {
                    // The shift is applied only when the run's first cell has a fill.
                    if (run.Flags[0])
                        current.SetShift(GetLeadingShift(run, sheet, zoom, ref last, graphics, forPrint, scope, rightToLeft));
                    current.TrailingOffset = run.Offsets[0];
                    current.TrailingWidth = run.Positions[0];
                    last = run.Ends[0];
                    if (merge)
                    {
                        // For a shared column, the existing entry's last touched column is moved
                        // to this run's end instead of adding a second entry.
                        lastColumns[lastColumns.Count - 1] = last;
                    }
                    else
                    {
                        runs.Add(current);
                        firstColumns.Add(first);
                        lastColumns.Add(last);
                    }
                }
            }

            // Everything is reset here, so only a trailing segment made below carries over into
            // the next run.
            current = null;
            last = -1;
            first = -1;
            if (!rightToLeft && run.Offsets[runCount - 1] < 0 || rightToLeft && run.Offsets[runCount - 1] > 0)
            {
                int endColumn = run.Starts[runCount - 1];
                // The closing column must lie within the last column and support oriented text.
                if (endColumn <= lastColumn && SupportsTextOrientation(sheet, row, endColumn))
                {
                    last = endColumn;
                    current = new ColumnSegmentLayout(endColumn, GetColumnWidth(sheet, zoom, endColumn, graphics, forPrint, scope), run.Flags[runCount - 1] ? GetTrailingPadding(run, sheet, zoom, ref first, graphics, forPrint, scope, rightToLeft) : 0);
                    current.LeadingOffset = run.Offsets[runCount - 1];
                    current.LeadingWidth = run.Positions[runCount - 1];
                    first = run.Ends[runCount - 1];
                    runs.Add(current);
                    firstColumns.Add(first);
                    lastColumns.Add(last);
                }
            }
        }

        count = runs.Count;
        for (int index = 0; index < count; index++)
        {
            // Each segment is stored under its own column, with the columns its slants reach as
            // min and max.
            segmentLayouts.Append(row, runs[index].Index, runs[index].Index, firstColumns[index], lastColumns[index], runs[index]);
        }
    }

    /// <summary>
    /// Sums the widths of the run's last filled cells, walking back from the last rotated entry
    /// while the offsets lean left (right right-to-left). Example: two such 64-wide cells give -128
    /// left-to-right and 128 right-to-left.
    /// </summary>
    private static int GetTrailingPadding(ColumnSpanLayout run, SheetView sheet, float zoom, ref int column, Graphics graphics, bool forPrint, CachedAxisScope scope, bool rightToLeft)
    {
        int padding = 0;
        int count = run.Count;
        for (int index = count - 2; index >= 0 && run.Flags[index] && (!rightToLeft && run.Offsets[index] < 0 || rightToLeft && run.Offsets[index] > 0); index--)
        {
            column = run.Starts[index];
            padding -= GetColumnWidth(sheet, zoom, column, graphics, forPrint, scope);
        }
        return rightToLeft ? -padding : padding;
    }

    /// <summary>
    /// Sums the widths of the run's first filled cells while their offsets lean right (left
    /// right-to-left). Example: two 64-wide cells give 128 left-to-right and -128 right-to-left.
    /// </summary>
    private static int GetLeadingShift(ColumnSpanLayout run, SheetView sheet, float zoom, ref int column, Graphics graphics, bool forPrint, CachedAxisScope scope, bool rightToLeft)
    {
        int shift = 0;
        int count = run.Count;
        for (int index = 0; index < count - 1 && run.Flags[index] && (!rightToLeft && run.Offsets[index] > 0 || rightToLeft && run.Offsets[index] < 0); index++)
        {
            column = run.Starts[index];
            shift += GetColumnWidth(sheet, zoom, column, graphics, forPrint, scope);
        }
        return rightToLeft ? -shift : shift;
    }

    /// <summary>
    /// Returns the next view column after column, up to lastColumn, whose model value is not null;
    /// returns -1 when there is none.
    /// </summary>
    private static int NextNonEmptyColumn(SheetView sheet, int row, int column, int modelRow, ISheetDataModel model, IOptimizedEnumerationSupport2 enumeration, int lastColumn)
    {
        // When view columns are reordered, each view column must be mapped to its model column
        // before its value is read.
        if (sheet.Models.IsAnyColumnViewIndexSet())
        {
            for (int next = column + 1; next <= lastColumn; next++)
            {
                if (model.GetValue(modelRow, sheet.GetModelColumnFromViewColumn(next)) != null)
                    return next;
            }
        }
        else
        {
            if (enumeration != null)
            {
                // The model's own enumeration is used directly when columns are not reordered; any
                // result past lastColumn counts as none.
                column = enumeration.NextNonEmptyColumnInRow(modelRow, column);
                if (column > lastColumn)
                    return -1;
                return column;
            }
            for (int next = column + 1; next <= lastColumn; next++)
            {
                if (model.GetValue(modelRow, next) != null)
                    return next;
            }
        }
        return -1;
    }

    /// <summary>
    /// Group rows and group footer rows are not scanned for rotated text.
    /// </summary>
    private static bool IsGroupRow(ISheetDataModel model, int row)
    {
        IGroupSupport groupSupport = model as IGroupSupport;
        IGroupFooterSupport footerSupport = model as IGroupFooterSupport;
        if (groupSupport != null && groupSupport.IsGroup(row))
            return true;
        if (footerSupport != null && footerSupport.IsGroupFooter(row))
            return true;
        return false;
    }

    /// <summary>
    /// Returns the next used, non-group view row after row, up to lastRow, and sets modelRow to
    /// match; returns -1 when there is none.
    /// </summary>
    private static int NextNonEmptyRow(SheetView sheet, int row, ref int modelRow, ISheetDataModel model, IOptimizedEnumerationSupport2 enumeration, int lastRow)
    {
        if (sheet.Models.IsAnyRowViewIndexSet())
        {
            for (int next = row + 1; next <= lastRow; next++)
            {
                modelRow = sheet.GetModelRowFromViewRow(next);
                if (model.IsRowUsed(modelRow) && !IsGroupRow(model, modelRow))
                    return next;
            }
        }
        else
        {
            if (enumeration != null)
            {
                row = enumeration.NextNonEmptyRow(row);
                if (row > lastRow || row == -1)
                    return -1;
                // Group rows found by the enumeration are passed over before the range check.
                while (IsGroupRow(model, row))
                    row = enumeration.NextNonEmptyRow(row);
                if (row > lastRow)
                    return -1;
                modelRow = row;
                return row;
            }
            for (int next = row + 1; next <= lastRow; next++)
            {
                if (model.IsRowUsed(next) && !IsGroupRow(model, next))
                {
                    modelRow = next;
                    return next;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Fills cache for the rows of the segments, taking rows the previous segments also covered
    /// from previous, and scanning the rest with append set.
    /// </summary>
    private static void Build(Graphics graphics, SheetView sheet, CellRenderContext cache, CellRenderContext previous, RowSegmentList rows, RowSegmentList previousRows, CachedAxisScope scope, float zoom, bool rightToLeft)
    {
        int segmentCount = rows.Count;
        if (segmentCount <= 0 || sheet.ColumnCount <= 0)
            return;

        ISheetDataModel model = sheet.DataModel;
        IOptimizedEnumerationSupport2 enumeration = model as IOptimizedEnumerationSupport2;
        int firstRow = rows[0].Origin;
        int lastRow = rows[rows.Count - 1].Origin;
        lastRow = Math.Min(lastRow, model.RowCount - 1);
        if (firstRow > lastRow)
            return;

        int previousCount = 0;
        int skipFirst = 0;
        int skipLast = -1;
        if (previousRows != null && (previousCount = previousRows.Count) > 0)
        {
            int previousFirst = previousRows[0].Origin;
            int previousLast = previousRows[previousCount - 1].Origin;
            if (firstRow <= previousLast && previousFirst <= lastRow)
            {
                // Example: old rows 10 to 30 and new rows 20 to 40 overlap on 20 to 30, so only 31
                // to 40 are scanned. New rows 15 to 25 lie inside the old range, so nothing is
                // scanned.
                int overlapFirst = Math.Max(firstRow, previousFirst);
                int overlapLast = Math.Min(lastRow, previousLast);
                if (previous != null && previous.HasLayout)
                {
                    for (int r = overlapFirst; r <= overlapLast; r++)
                    {
                        // Entry lists are handed over as they are, for span and segment entries
                        // alike.
                        List<ColumnSpanEntry<ColumnSpanLayout>> rowEntries = previous.SpanLayouts.GetSpans(r);
                        if (rowEntries != null)
                            cache.SpanLayouts.SetSpans(r, rowEntries);
                        List<ColumnSpanEntry<ColumnSegmentLayout>> columnEntries = previous.SegmentLayouts.GetSpans(r);
                        if (columnEntries != null)
                            cache.SegmentLayouts.SetSpans(r, columnEntries);
                    }
                }
                // Only the rows outside the overlap are rescanned; if the new rows extend past the
                // old range on both sides, the overlap is skipped during the scan.
                if (overlapFirst > firstRow && overlapLast < lastRow)
                {
                    skipFirst = overlapFirst;
                    skipLast = overlapLast;
                }
                else if (overlapFirst > firstRow)
                    lastRow = overlapFirst - 1;
                else
                    firstRow = overlapLast + 1;
            }
        }

        if (firstRow <= lastRow)
        {
            int viewRow = firstRow - 1;
            int lastColumn = model.ColumnCount - 1;
            int rowHeight = 0;
            // Print widths are used only when a graphics object is given and best-fit print
            // columns are turned on.
            bool forPrint = graphics != null && (sheet.PrintInfo.useBestFitCols || sheet.PrintInfo.BestFitCols);
            int modelRow = viewRow;
            while ((viewRow = NextNonEmptyRow(sheet, viewRow, ref modelRow, model, enumeration, lastRow)) > -1)
            {
                // Jumping to skipLast makes the next search start just past the copied rows.
                if (viewRow >= skipFirst && viewRow <= skipLast)
                {
                    viewRow = skipLast;
                    continue;
                }
                rowHeight = FindRowHeight(rows, viewRow, 0, segmentCount - 1);
                if (ScanRow(graphics, sheet, cache, -1, viewRow, modelRow, enumeration, model, rowHeight, zoom, lastColumn, forPrint, true, scope, rightToLeft))
                {
                    BuildColumnRuns(graphics, sheet, cache.SpanLayouts.GetSpans(viewRow), cache.SegmentLayouts, viewRow, zoom, lastColumn, forPrint, scope, rightToLeft);
                }
            }
        }
    }

    /// <summary>
    /// Returns the Count of the segment whose Origin equals row, which is used as that row's
    /// height, or 0 when no segment starts there. The binary search assumes origins ascend.
    /// </summary>
    private static int FindRowHeight(RowSegmentList rows, int row, int low, int high)
    {
        // The ends are checked first, so rows outside the segments return 0 at once.
        if (rows[low].Origin > row)
            return 0;
        if (rows[low].Origin == row)
            return rows[low].Count;
        if (rows[high].Origin < row)
            return 0;
        if (rows[high].Origin == row)
            return rows[high].Count;
        while (low <= high)
        {
            int middle = (high + low) / 2;
            if (rows[middle].Origin == row)
                return rows[middle].Count;
            if (rows[middle].Origin > row)
                high = middle - 1;
            else
                low = middle + 1;
        }
        return 0;
    }
}

