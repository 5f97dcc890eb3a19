/*
 * Lazily builds and caches the layout data a spreadsheet view needs per pane, and uses it to
 * hit-test pointer positions. The data covers the overall pane layout, row and column segment
 * lists, header and cell span lists, and text rotation caches. Per-pane caches are arrays indexed
 * by pane + 1, so pane -1 (the frozen leading area) lands in slot 0 and the trailing frozen pane
 * in the last slot. Each getter builds its entry on first use and returns the stored object
 * afterwards, so a cache is rebuilt only after its field is set back to null. Hit-test methods map
 * x or y positions to segments or bands, redirect them across frozen-pane boundaries, and locate
 * resize handles near segment edges, including hidden rows or columns and right-to-left layout. A
 * static helper turns runs of equal cell text into one-row spans according to each row's merge
 * policy.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread
{
    /// <summary>Provides a component for viewing spreadsheet data.</summary>
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Adds horizontal spans to sheetSpanModel for runs of adjacent cells in the same row whose
        /// text is equal and non-empty. Cells holding image data, and cells already covered by a
        /// span in either the sheet's span model or sheetSpanModel, break a run. Each run of n
        /// equal cells becomes one span of 1 row by n columns. For example, with texts
        /// "A","A","A","B" in columns 0 to 3, a ColumnCount of 4 and policy Always, a span (row, 0,
        /// 1, 3) is added and "B" stays alone.
        /// </summary>
        internal static void MergeIdenticalCells(SheetView sheet, FarPoint.Win.Spread.Model.ISheetSpanModel sheetSpanModel, int startRow, int startColumn, int endRow, int endColumn)
        {
            // Moves startRow up across rows whose policy is neither None nor Always, such as
            // Restricted rows. A Restricted row can only merge under spans of the row above, so
            // those rows must be processed first in this same call.
            while (startRow > 0)
            {
                FarPoint.Win.Spread.Model.MergePolicy mergeP = sheet.RowAxisModel.GetMergePolicy(sheet.GetModelRowFromViewRow(startRow));
                if (mergeP == FarPoint.Win.Spread.Model.MergePolicy.None || mergeP == FarPoint.Win.Spread.Model.MergePolicy.Always)
                    break;
                startRow = startRow - 1;
            }
            // Rows with policy None are skipped entirely; every other policy merges within the
            // row.
            for (int i = startRow; i <= endRow; i++)
            {
                FarPoint.Win.Spread.Model.MergePolicy mergePolicy = sheet.RowAxisModel.GetMergePolicy(sheet.GetModelRowFromViewRow(i));
                if (mergePolicy != FarPoint.Win.Spread.Model.MergePolicy.None)
                {
                    // k is the first column scanned. It stays 0 when the start cell is empty or
                    // holds an image, so the scan then covers the row from column 0.
                    int k = 0;
                    object value = sheet.GetValue(i, startColumn);
                    string text = null;
                    // Image cells yield no text, so they can never seed a leftward extension.
                    if (!(value is IRichValue && FarPoint.Win.Spread.CellType.UniversalCellType.HasImageData((IRichValue)value)))
                        text = sheet.GetText(i, startColumn);
                    if (text != null && text.Length > 0)
                    {
                        // Walks left from startColumn while the neighbouring cell has the same
                        // text. This way a run that began before the requested range is merged as
                        // a whole rather than cut at startColumn.
                        k = startColumn;
                        while (k > 0)
                        {
                            string text2 = sheet.GetText(i, k - 1);
                            if (text2 == null || text2.Length == 0 || !text.Equals(text2))
                                break;
                            // An existing span on the left neighbour ends the walk, so new spans
                            // never overlap old ones.
                            if (i > 0)
                            {
                                CellRange sheetSpanSpan = sheet.SpanModel.Find(i, k - 1);
                                if (sheetSpanSpan == null)
                                {
                                    sheetSpanSpan = sheetSpanModel.Find(i, k - 1);
                                }
                                if (sheetSpanSpan != null)
                                    break;
                            }
                            k--;
                        }
                    }
                    // Every branch assigns runLength before the loop increment runs. Skipped cells
                    // therefore advance j by exactly one, and a merged run advances j past its
                    // last cell.
                    int runLength;
                    for (int j = k; j <= endColumn; j += runLength + 1)
                    {
                        // Spans from the sheet's own model are checked first, then spans collected
                        // in sheetSpanModel, including those added earlier in this call.
                        CellRange sheetSpanSpan3 = sheet.SpanModel.Find(i, j);
                        if (sheetSpanSpan3 == null)
                        {
                            sheetSpanSpan3 = sheetSpanModel.Find(i, j);
                        }
                        if (sheetSpanSpan3 != null)
                        {
                            runLength = 0;
                            continue;
                        }
                        value = sheet.GetValue(i, j);
                        if (value is IRichValue && FarPoint.Win.Spread.CellType.UniversalCellType.HasImageData((IRichValue)value))
                        {
                            runLength = 0;
                            continue;
                        }
                        text = sheet.GetText(i, j);
                        if (text == null || text.Length == 0)
                        {
                            runLength = 0;
                            continue;
                        }
                        // A Restricted row may only merge under a span that already exists in the
                        // row above. If the cell above has none, this cell stays single.
                        if (mergePolicy == FarPoint.Win.Spread.Model.MergePolicy.Restricted && i > 0)
                        {
                            sheetSpanSpan3 = sheetSpanModel.Find(i - 1, j);
                            if (sheetSpanSpan3 == null)
                            {
                                runLength = 0;
                                continue;
                            }
                        }
                        // Counts how many cells to the right match text. The count is bounded by
                        // the sheet's ColumnCount rather than endColumn, so a run may extend past
                        // the requested range.
                        CellRange sheetSpanSpan4 = null;
                        runLength = 0;
                        // For example, from j = 2 with columns 3 and 4 matching and column 5
                        // different, runLength ends at 2.
                        while (j + runLength + 1 < sheet.ColumnCount)
                        {
                            value = sheet.GetValue(i, j + runLength + 1);
                            if (value is IRichValue && FarPoint.Win.Spread.CellType.UniversalCellType.HasImageData((IRichValue)value))
                                break;
                            string text2 = sheet.GetText(i, j + runLength + 1);
                            if (text2 == null || text2.Length == 0 || !text.Equals(text2))
                                break;
                            if (i >= 0)
                            {
                                sheetSpanSpan4 = sheet.SpanModel.Find(i, j + runLength + 1);
                                if (sheetSpanSpan4 == null)
                                {
                                    sheetSpanSpan4 = sheetSpanModel.Find(i, j + runLength + 1);
                                }
                                if (sheetSpanSpan4 != null)
                                    break;
                            }
                            // In a Restricted row the run continues only while the cell above
                            // belongs to the same span as the cell above j. A merged run therefore
                            // never extends past the span of the previous row.
                            if (mergePolicy == FarPoint.Win.Spread.Model.MergePolicy.Restricted && i > 0)
                            {
                                sheetSpanSpan4 = sheetSpanModel.Find(i - 1, j + runLength + 1);
                                if (sheetSpanSpan4 == null || sheetSpanSpan3 == null || !sheetSpanSpan4.Equals(sheetSpanSpan3))
                                    break;
                            }
                            runLength++;
                        }
                        // A runLength of 0 means a single cell, which needs no span.
                        if (runLength > 0)
                        {
                            sheetSpanModel.Add(i, j, 1, runLength + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards its arguments unchanged to MergeIdenticalCells.
        /// </summary>
        internal static void MergeIdenticalCellsInRange(SheetView sheet, FarPoint.Win.Spread.Model.ISheetSpanModel sheetSpanModel, int startRow, int startColumn, int endRow, int endColumn)
        {
            SpreadView.MergeIdenticalCells(sheet, sheetSpanModel, startRow, startColumn, endRow, endColumn);
        }

        /// <summary>
        /// Reports whether the pane layout has already been computed, without building it as
        /// GetRowHeaderPane would.
        /// </summary>
        internal bool HasRowHeaderPane()
        {
            return RootContainer != null;
        }

        /// <summary>
        /// Returns the cached pane layout, computing it from GetCurrentLayout on first use. When
        /// GetCurrentLayout returns null, nothing is stored and the next call tries again. With
        /// refresh set, a new layout also triggers a scroll bar update and realigns the drawing and
        /// notes containers to the new panes. Most per-pane arrays in this class take their sizes
        /// from the returned layout.
        /// </summary>
        internal GridLayout GetRowHeaderPane(bool refresh = true)
        {
            if (RootContainer == null)
            {
                RootContainer = GetCurrentLayout();
                if (RootContainer != null)
                {
                    SheetView sheetView = GetSheetView();

                    // Automatic row header width is recomputed only when IsSheetViewMissing
                    // returns true, RowHeaderAutoWidthMax is non-zero and the row header is
                    // visible with non-Blank auto text.
                    bool isAutoWidth = this.IsSheetViewMissing();
                    if(isAutoWidth && spreadControl.RowHeaderAutoWidthMax != 0 && sheetView != null && (sheetView.EffectiveRowHeaderVisible && sheetView.RowHeaderAutoText != HeaderAutoText.Blank)) 
                        this.UpdateRowHeaderAutoWidth(sheetView, RootContainer);

                    // Callers that pass refresh = false receive the new layout without the scroll
                    // bar and container side effects.
                    if (refresh)
                    {
                        UpdateScrollBars(false, true, true);
                        UpdateScrollBars2(false, true, true);

                        if (sheetView != null) 
                        {
                            if (sheetView.DrawingContainer != null)
                            {
                                sheetView.DrawingContainer.m_cl();
                                // A pane index above the new pane count is pulled back to the last
                                // pane. The container offsets are then taken from that pane's
                                // viewport origin, so drawn objects stay aligned with scrolled
                                // content.
                                if (sheetView.DrawingContainer.RowPane > GetRowPaneCount())
                                    sheetView.DrawingContainer.RowPane = GetRowPaneCount() - 1;
                                if (sheetView.DrawingContainer.ColumnPane > GetColumnPaneCount())
                                    sheetView.DrawingContainer.ColumnPane = GetColumnPaneCount() - 1;
                                sheetView.DrawingContainer.XOffset = GetViewportX(sheetView.DrawingContainer.ColumnPane);
                                sheetView.DrawingContainer.YOffset = GetViewportY(sheetView.DrawingContainer.RowPane);
                                sheetView.RefreshDrawingContainer();
                            }
                            // Notes get the same pane clamp and offset realignment as the drawing
                            // container, without the refresh call.
                            if (sheetView.NotesContainer != null)
                            {
                                if (sheetView.NotesContainer.RowPane > GetRowPaneCount())
                                    sheetView.NotesContainer.RowPane = GetRowPaneCount() - 1;
                                if (sheetView.NotesContainer.ColumnPane > GetColumnPaneCount())
                                    sheetView.NotesContainer.ColumnPane = GetColumnPaneCount() - 1;
                                sheetView.NotesContainer.XOffset = GetViewportX(sheetView.NotesContainer.ColumnPane);
                                sheetView.NotesContainer.YOffset = GetViewportY(sheetView.NotesContainer.RowPane);
                            }
                            if (sheetView.validationNote != null)
                            {
                                sheetView.validationNote.m_a(sheetView);
                            }
                        }
                    }
                }
            }
            return RootContainer;
        }

        /// <summary>
        /// Lazily computes the tab strip layout and keeps it in rowHeaderLayout until that field is
        /// cleared.
        /// </summary>
        internal TabStripLayout GetColumnHeaderPane()
        {
            if (rowHeaderLayout == null)
            {
                rowHeaderLayout = ComputeTabStripLayout();
            }
            return rowHeaderLayout;
        }

        /// <summary>
        /// With create false, returns whatever is cached, possibly null, without building the list.
        /// </summary>
        private SegmentList GetRowSegments(bool create = true)
        {
            if (rowSegments == null && create)
            {
                rowSegments = BuildColumnHeaderBands();
            }
            return rowSegments;
        }

        /// <summary>
        /// Same caching contract as GetRowSegments, with the list built by BuildColumnFooterBands.
        /// </summary>
        private SegmentList GetColumnSegments(bool create = true)
        {
            if (columnSegments == null && create)
            {
                columnSegments = BuildColumnFooterBands();
            }
            return columnSegments;
        }

        /// <summary>
        /// Returns null for a null sheet, so callers must handle a missing painter.
        /// </summary>
        private ColumnRangeScope CreateSheetPainter(SheetView sheet)
        {
            if (sheet != null)
            {
                return new ColumnRangeScope(sheet);
            }
            return null;
        }

        /// <summary>
        /// Caches the painter in pane. While no sheet view exists the field stays null, and
        /// creation is retried on each call.
        /// </summary>
        private ColumnRangeScope GetSheetPainter()
        {
            if (pane == null)
            {
                pane = CreateSheetPainter(GetSheetView());
            }
            return pane;
        }

        /// <summary>
        /// Builds a rotation cache for print or measurement output rather than screen panes. It
        /// returns null when the sheet is null, diagonal lines are disabled, the data model
        /// supports grouping, or no graphics object is available. printGraphics is preferred over
        /// graphics, and PDF output uses the shared measuring graphics instead. A fresh painter is
        /// created rather than reusing the cached one from GetSheetPainter.
        /// </summary>
        private TextRotationCache CreateDiagonalLine(Graphics graphics, Graphics printGraphics, SheetView sheet, SegmentList segments, float scale)
        {
            if (sheet == null || !sheet.EnableDiagonalLine || sheet.DataModel is FarPoint.Win.Spread.Model.IGroupSupport)
            {
                return null;
            }
            var g = printGraphics == null ? graphics : printGraphics;
            if (sheet.PrintInfo.PrintToPdf)
                g = DrawingHelper.MeasureGraphics;
            
            if (g == null)
            {
                return null;
            }

            var cache = TextRotationCache.BuildPrintCache(g, sheet, segments, CreateSheetPainter(sheet), scale, this.IsRightToLeft());

            return cache;
        }
        /// <summary>
        /// Builds the rotation cache for one row pane under the same sheet conditions as
        /// CreateDiagonalLine. It reads diagonalLineRows and RowBands at rowPane + 1, passing null
        /// for whichever array is absent. LayoutSuspended is set for the duration of the build and
        /// cleared afterwards.
        /// </summary>
        private TextRotationCache BuildDiagonalLine(int rowPane)
        {
            SheetView sheet = GetSheetView();
            if (sheet != null && sheet.EnableDiagonalLine && !(sheet.DataModel is FarPoint.Win.Spread.Model.IGroupSupport))
            {
                this.LayoutSuspended = true;
                var cache = TextRotationCache.BuildCache(sheet, diagonalLineRows != null ? this.diagonalLineRows[rowPane + 1] : null, RowBands != null ? RowBands[rowPane + 1] : null, GetRowPane(rowPane), GetSheetPainter(), this.ScaleDimensionX, this.IsRightToLeft());
                this.LayoutSuspended = false;
                return cache;
            }
            return null;
        }

        /// <summary>
        /// The array holds one slot per row pane plus the leading frozen and trailing panes, hence
        /// ColumnCount + 2. A null result from BuildDiagonalLine is stored as null, so it is built
        /// again on the next call.
        /// </summary>
        private TextRotationCache GetDiagonalLine(int rowPane)
        {
            if (DiagonalLines == null)
            {
                DiagonalLines = new TextRotationCache[GetRowHeaderPane().ColumnCount + 2];
            }
            if (DiagonalLines[rowPane + 1] == null)
            {
                DiagonalLines[rowPane + 1] = BuildDiagonalLine(rowPane);
            }
            return DiagonalLines[rowPane + 1];
        }

        /// <summary>
        /// Returns the segment list for a row pane, where rowPane -1 is the frozen top pane and
        /// slot rowPane + 1 holds it. For example, pane -1 uses slot 0, pane 0 uses slot 1, and the
        /// trailing pane, numbered ColumnCount, uses the last slot. With create false, it returns
        /// null instead of allocating or building.
        /// </summary>
        internal SegmentList GetRowPane(int rowPane, bool create = true)
        {
            if (rowPane == 0)
            {
                // Pane 0's list is missing, so activeScrollBarIndex is reset to -1 and gets
                // recomputed along with the list.
                if (paneBlocks == null || paneBlocks[0] == null)
                {
                    this.activeScrollBarIndex = -1;
                }
            }
            if (paneBlocks == null)
            {
                if (create)
                {
                    paneBlocks = new SegmentList[GetRowHeaderPane().ColumnCount + 2];
                }
                else
                {
                    return null;
                }
            }
            // childRowBands is indexed by rowPane directly, without the +1 offset, so it has no
            // slots for the frozen panes.
            if (childRowBands == null)
            {
                this.childRowBands = new SegmentList[GetRowHeaderPane().ColumnCount];
            }
            if (paneBlocks[rowPane + 1] == null)
            {
                if (create)
                {
                    paneBlocks[rowPane + 1] = this.BuildRowBands(rowPane);
                }
                else
                {
                    return null;
                }
            }
            return paneBlocks[rowPane + 1];
        }

        /// <summary>
        /// Returns the child row bands for a scrollable pane. Pane -1 and indexes at or above
        /// GetRowPaneCount give null. When the entry is missing, BuildRowBands is called and its
        /// return value is discarded, and the entry is then read from childRowBands.
        /// </summary>
        private SegmentList GetRowCell(int rowPane)
        {
            if (rowPane < 0 || GetRowPaneCount() <= rowPane)
            {
                return null;
            }
            if (childRowBands == null || childRowBands[rowPane] == null)
            {
                this.BuildRowBands(rowPane);
            }
            return childRowBands[rowPane];
        }

        /// <summary>
        /// Lazily builds the band list used by the column resize handle search, keeping it until
        /// columnSegmentList is cleared.
        /// </summary>
        private AxisBandList GetColumnPanes()
        {
            if (columnSegmentList == null)
            {
                this.columnSegmentList = this.BuildRowHeaderBands();
            }
            return columnSegmentList;
        }

        /// <summary>
        /// Finds the band of the sheet's last column within the given column pane.
        /// </summary>
        internal AxisBand GetColumnSegmentAt(int columnPane)
        {
            return this.GetColumnSegmentInPane(columnPane, GetSheetView().ColumnCount - 1);
        }

        /// <summary>
        /// Finds the segment of the sheet's last row within the given row pane.
        /// </summary>
        internal SheetSegment GetRowSegmentAt(int rowPane)
        {
            return this.GetRowSegmentInPane(rowPane, GetSheetView().RowCount - 1);
        }

        /// <summary>
        /// Column counterpart of GetRowPane: slots are columnPane + 1, and the array size comes
        /// from the layout's RowCount + 2. With create false, it returns null instead of allocating
        /// or building.
        /// </summary>
        internal AxisBandList GetColumnPane(int columnPane, bool create = true)
        {
            if (columnPane == 0)
            {
                // Pane 0's list is missing, so cachedFirstColumn is reset to -1 and gets
                // recomputed along with the list.
                if (columnBandsByPane == null || columnBandsByPane[0] == null)
                {
                    this.cachedFirstColumn = -1;
                }
            }
            if (columnBandsByPane == null)
            {
                if (create)
                {
                    this.columnBandsByPane = new AxisBandList[this.GetRowHeaderPane().RowCount + 2];
                }
                else
                {
                    return null;
                }
            }
            if (columnBandsByPane[columnPane + 1] == null)
            {
                if (create)
                {
                    this.columnBandsByPane[columnPane + 1] = this.BuildColumnSegments(columnPane);
                }
                else
                {
                    return null;
                }
            }
            return columnBandsByPane[columnPane + 1];
        }

        /// <summary>
        /// Per-row-pane span list built by BuildRowHeaderRegions, cached in slot rowPane + 1.
        /// </summary>
        private SpanList2 GetRowHeaderCellPane(int rowPane)
        {
            if (rowCellCache == null)
            {
                rowCellCache = new SpanList2[GetRowHeaderPane().ColumnCount + 2];
            }
            if (rowCellCache[rowPane + 1] == null)
            {
                rowCellCache[rowPane + 1] = BuildRowHeaderRegions(rowPane);
            }
            return rowCellCache[rowPane + 1];
        }

        /// <summary>
        /// Per-column-pane span list built by BuildColumnHeaderRegions, cached in slot columnPane +
        /// 1.
        /// </summary>
        private SpanList2 GetColumnHeaderCellPane(int columnPane)
        {
            if (this.cellRenderers == null)
            {
                this.cellRenderers = new SpanList2[this.GetRowHeaderPane().RowCount + 2];
            }
            if (this.cellRenderers[columnPane + 1] == null)
            {
                this.cellRenderers[columnPane + 1] = this.BuildColumnHeaderRegions(columnPane);
            }
            return this.cellRenderers[columnPane + 1];
        }

        /// <summary>
        /// Per-column-pane span list built by BuildColumnFooterRegions, cached in slot columnPane +
        /// 1.
        /// </summary>
        private SpanList2 GetRowHeaderCellRow(int columnPane)
        {
            if (rowHeaderCellCache == null)
            {
                rowHeaderCellCache = new SpanList2[GetRowHeaderPane().RowCount + 2];
            }
            if (rowHeaderCellCache[columnPane + 1] == null)
            {
                rowHeaderCellCache[columnPane + 1] = BuildColumnFooterRegions(columnPane);
            }
            return rowHeaderCellCache[columnPane + 1];
        }

        /// <summary>
        /// Caches visible paint parts per pair of panes in a 2D array offset by one on each axis.
        /// For example, rowPane -1 with columnPane 0 uses slot [0, 1]. The array is allocated even
        /// when create is false; only the entry itself is left unbuilt.
        /// </summary>
        internal SpanList2 GetCellCache(int rowPane, int columnPane, bool create = true)
        {
            if (cellCache == null)
            {
                cellCache = new SpanList2[GetRowHeaderPane().ColumnCount + 2, GetRowHeaderPane().RowCount + 2];
            }
            if (cellCache[rowPane + 1, columnPane + 1] == null)
            {
                if (create)
                {
                    cellCache[rowPane + 1, columnPane + 1] = BuildVisiblePaintParts(rowPane, columnPane);
                }
                else
                {
                    return null;
                }
            }
            return cellCache[rowPane + 1, columnPane + 1];
        }

        /// <summary>
        /// FindSegment looks a segment up by row index, while GetSegmentAt and GetNearest look it
        /// up by pixel position.
        /// </summary>
        private SheetSegment GetRowSegmentStart(int index)
        {
            return GetRowSegments().FindSegment(index);
        }

        private SheetSegment GetRowHeaderSegmentStart(int index)
        {
            return GetColumnSegments().FindSegment(index);
        }

        /// <summary>
        /// Finds the segment lying at a pixel position in the list from GetRowSegments.
        /// </summary>
        private SheetSegment GetRowSegmentEnd(int position)
        {
            return GetRowSegments().GetSegmentAt(position);
        }

        private SheetSegment GetRowHeaderSegmentEnd(int position)
        {
            return GetColumnSegments().GetSegmentAt(position);
        }

        /// <summary>
        /// Position lookup through GetNearest, for positions that may fall between or outside
        /// segments.
        /// </summary>
        private SheetSegment GetRowSegmentMiddle(int position)
        {
            return GetRowSegments().GetNearest(position);
        }

        private SheetSegment GetRowSegmentInPane(int rowPane, int row)
        {
            return this.GetRowPane(rowPane, true).FindSegment(row);
        }

        /// <summary>
        /// Position lookup restricted to one row pane, building that pane's list if needed.
        /// </summary>
        internal SheetSegment GetRowSegmentByViewport(int rowPane, int y)
        {
            return this.GetRowPane(rowPane, true).GetSegmentAt(y);
        }

        /// <summary>
        /// Non-exact form of FindRowSegmentInternal.
        /// </summary>
        private SheetSegment FindRowSegment(int rowPane, int y, bool checkPanes)
        {
            return FindRowSegmentInternal(rowPane, y, checkPanes, false);
        }

        /// <summary>
        /// With checkPanes, a y that lies past the boundary of rowPane is resolved in the
        /// neighbouring pane. Frozen pane -1 hands over to pane 0 when y is at or below pane 0's
        /// top, or when frozen-row resizing is allowed and pane 0 is scrolled past the frozen rows.
        /// Pane 0 here stands for any scrollable pane, which hands back to pane -1 when y is above
        /// pane 0 and pane 0 shows the first unfrozen row. The trailing pane, numbered
        /// GetRowViewportCount, can defer to the last scrollable pane. Any pane defers to the
        /// trailing pane when y lies below the last scrollable viewport and that viewport already
        /// reaches the trailing rows. Without a redirect, or when it finds nothing, the requested
        /// pane is searched.
        /// </summary>
        private SheetSegment FindRowSegmentInternal(int rowPane, int y, bool checkPanes, bool exact)
        {
            if (checkPanes)
            {
                SheetSegment segment = null;
                int rowViewportCount = GetRowViewportCount();
                SheetView sheetView = GetSheetView();
                int frozenRowCount = sheetView.FrozenRowCount;
                // The trailing-row clause keeps a y below pane 0 out of pane 0 while trailing
                // frozen rows are present, pane 0 reaches them, and their viewport has height.
                if (rowPane == -1
                    && (y >= GetViewportY(0) || allowFrozenRowResize && frozenRowCount < GetViewportTopRow(0))
                    && (sheetView.FrozenTrailingRowCount == 0 || y <= GetViewportY(0) + GetViewportHeight(0, true) || GetViewportBottomRow(0) < sheetView.RowCount - sheetView.FrozenTrailingRowCount || GetViewportHeight(rowViewportCount, true) == 0))
                {
                    segment = this.GetRowPane(0).GetNearestSegment(y, exact);
                }
                else if (rowPane > -1 && y <= GetViewportY(0) && frozenRowCount == GetViewportTopRow(0))
                {
                    segment = this.GetRowPane(-1).GetNearestSegment(y, exact);
                }
                else if (rowPane == GetRowViewportCount()
                    && (y < GetViewportY(rowPane - 1) + GetViewportHeight(rowPane - 1, true) || (y >= GetViewportY(rowPane - 1) + GetViewportHeight(rowPane - 1, true) && GetViewportBottomRow(rowPane - 1) == sheetView.RowCount || allowTrailingRowResize && GetViewportBottomRow(rowPane - 1) < sheetView.RowCount - sheetView.FrozenTrailingRowCount - 1)))
                {
                    segment = this.GetRowPane(rowPane - 1).GetNearestSegment(y, exact);
                }
                else if (GetViewportY(rowViewportCount - 1) + GetViewportHeight(rowViewportCount - 1, true) <= y && sheetView.RowCount - sheetView.FrozenTrailingRowCount - 1 <= GetViewportBottomRow(rowViewportCount - 1))
                {
                    segment = GetRowPane(rowViewportCount).GetNearestSegment(y, exact);
                }
                if (segment != null)
                {
                    return segment;
                }
            }
            return GetRowPane(rowPane).GetNearestSegment(y, exact);
        }

        /// <summary>
        /// Looks up a band by column index in the list from GetColumnPanes.
        /// </summary>
        private AxisBand GetColumnSegmentStart(int index)
        {
            return this.GetColumnPanes().FindByIndex(index);
        }

        private AxisBand GetColumnSegmentEnd(int position)
        {
            return this.GetColumnPanes().FindBandAt(position);
        }

        /// <summary>
        /// Position lookup that falls back to the nearest band when none lies exactly at the
        /// position.
        /// </summary>
        private AxisBand GetColumnSegmentMiddle(int position)
        {
            return this.GetColumnPanes().FindBandOrNearest(position);
        }

        private AxisBand GetColumnSegmentInPane(int columnPane, int column)
        {
            return this.GetColumnPane(columnPane, true).FindByIndex(column);
        }

        /// <summary>
        /// Position lookup restricted to one column pane, building that pane's list if needed.
        /// </summary>
        internal AxisBand GetColumnSegmentByViewport(int columnPane, int x)
        {
            return this.GetColumnPane(columnPane, true).FindBandAt(x);
        }

        /// <summary>
        /// Non-exact form of FindColumnSegmentInternal.
        /// </summary>
        private AxisBand FindColumnSegment(int columnPane, int x, bool checkPanes)
        {
            return FindColumnSegmentInternal(columnPane, x, checkPanes, false);
        }

        /// <summary>
        /// Column counterpart of FindRowSegmentInternal with the same four redirects. In
        /// right-to-left layout each comparison is mirrored, so the right edge of a viewport (X +
        /// Width) plays the role the left edge plays in left-to-right layout. For example, a point
        /// left of pane 0's X + Width lies on the unfrozen side when right to left.
        /// </summary>
        private AxisBand FindColumnSegmentInternal(int columnPane, int x, bool checkPanes, bool exact)
        {
            if (checkPanes)
            {
                bool isRightToLeft = this.IsRightToLeft();
                AxisBand band = null;
                int columnViewportCount = GetColumnViewportCount();
                SheetView sheetView = GetSheetView();
                int frozenColumnCount = sheetView.FrozenColumnCount;
                if (columnPane == -1
                    && ((isRightToLeft ? (x < GetViewportX(0) + GetViewportWidth(0, true)) : (GetViewportX(0) <= x)) || this.allowFrozenColumnResize && frozenColumnCount < GetViewportLeftColumn(0))
                    && (sheetView.FrozenTrailingColumnCount == 0 || ((isRightToLeft ? (GetViewportX(0) < x) : (x <= GetViewportX(0) + GetViewportWidth(0, true))) || GetViewportRightColumn(0) < sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount || GetViewportWidth(columnViewportCount, true) == 0)))
                {
                    band = this.GetColumnPane(0).FindNearestBand(x, exact);
                }
                else if (columnPane > -1 && (isRightToLeft ? (GetViewportX(0) + GetViewportWidth(0, true) <= x) : (x < GetViewportX(0))) && frozenColumnCount == GetViewportLeftColumn(0))
                {
                    band = this.GetColumnPane(-1).FindNearestBand(x, exact);
                }
                else if (columnPane == GetColumnViewportCount()
                    && ((isRightToLeft ? GetViewportX(columnPane - 1) <= x : x < GetViewportX(columnPane - 1) + GetViewportWidth(columnPane - 1, true)) || ((isRightToLeft ? x <= GetViewportX(columnPane - 1) : GetViewportX(columnPane - 1) + GetViewportWidth(columnPane - 1, true) < x) && GetViewportRightColumn(columnPane - 1) == sheetView.ColumnCount || allowTrailingColumnResize && GetViewportRightColumn(columnPane - 1) < sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount - 1)))
                {
                    band = this.GetColumnPane(columnPane - 1).FindNearestBand(x, exact);
                }
                else if ((isRightToLeft ? x < GetViewportX(columnViewportCount - 1) : GetViewportX(columnViewportCount - 1) + GetViewportWidth(columnViewportCount - 1, true) <= x) && sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount - 1 <= GetViewportRightColumn(columnViewportCount - 1))
                {
                    band = this.GetColumnPane(columnViewportCount).FindNearestBand(x, exact);
                }

                if (band != null)
                {
                    return band;
                }
            }
            return this.GetColumnPane(columnPane).FindNearestBand(x, exact);
        }

        /// <summary>
        /// FindFirstSpan and FindFirstSpanInRange look up spans in the cached list of one pane,
        /// building the list if needed.
        /// </summary>
        private CellSpan GetRowHeaderCellStart(int rowPane, int row, int column)
        {
            return this.GetRowHeaderCellPane(rowPane).FindFirstSpan(row, column);
        }

        private CellSpan GetRowHeaderCellEnd(int rowPane, int row, int column)
        {
            return this.GetRowHeaderCellPane(rowPane).FindFirstSpanInRange(row, column);
        }

        private CellSpan GetColumnHeaderCellStart(int columnPane, int row, int column)
        {
            return this.GetColumnHeaderCellPane(columnPane).FindFirstSpan(row, column);
        }

        private CellSpan GetRowHeaderCellRowStart(int columnPane, int row, int column)
        {
            return this.GetRowHeaderCellRow(columnPane).FindFirstSpan(row, column);
        }

        private CellSpan GetColumnHeaderCellEnd(int columnPane, int row, int column)
        {
            return this.GetColumnHeaderCellPane(columnPane).FindFirstSpanInRange(row, column);
        }

        private CellSpan GetRowHeaderCellRowEnd(int columnPane, int row, int column)
        {
            return this.GetRowHeaderCellRow(columnPane).FindFirstSpanInRange(row, column);
        }

        /// <summary>
        /// Cell spans are looked up in the cache of the intersecting row and column pane pair.
        /// </summary>
        private CellSpan GetCellStart(int rowPane, int columnPane, int row, int column)
        {
            return this.GetCellCache(rowPane, columnPane, true).FindFirstSpan(row, column);
        }

        private CellSpan GetCellEnd(int rowPane, int columnPane, int row, int column)
        {
            return this.GetCellCache(rowPane, columnPane, true).FindFirstSpanInRange(row, column);
        }

        /// <summary>
        /// Returns the resizable segment whose trailing edge is near position, from the list built
        /// by GetRowSegments. The zone runs from max(origin, end - RESIZE_HEIGHT) up to end +
        /// RESIZE_HEIGHT. For a margin m, a segment at origin 100 with size 20 accepts 120 - m up
        /// to 119 + m, and a segment smaller than m accepts from its origin. Scanning from last to
        /// first lets the later segment win where zones overlap. HasDesignerBehavior accepts a
        /// segment even when GetColumnHeaderResizable is false.
        /// </summary>
        private SheetSegment FindRowResizeHandle(int position)
        {
            SheetView view = GetSheetView();

            SegmentList list = GetRowSegments();
            for (int i = list.Count - 1; i >= 0; i--)
            {
                SheetSegment ctearea = list[i];
                if (Math.Max(ctearea.Origin, ctearea.Origin + ctearea.Size - RESIZE_HEIGHT) <= position && position < ctearea.Origin + ctearea.Size + RESIZE_HEIGHT && (view.GetColumnHeaderResizable(ctearea.Index) || spreadControl.HasDesignerBehavior))
                {
                    return ctearea;
                }
            }

            return null;
        }

        /// <summary>
        /// Non-biased form of FindRowResizeHandleWithBias.
        /// </summary>
        private SheetSegment FindRowResizeHandleAt(int position)
        {
            return FindRowResizeHandleWithBias(position, false);
        }

        /// <summary>
        /// Searches the list from GetColumnSegments from first to last, around each segment's
        /// leading edge. Without bias, the zone runs from origin - RESIZE_HEIGHT up to origin +
        /// min(RESIZE_HEIGHT, size). With bias, only positions inside the first RESIZE_HEIGHT
        /// pixels after the origin are accepted that the unbiased test would reject, such as the
        /// area past the end of a segment narrower than RESIZE_HEIGHT. Here HasDesignModeBehavior
        /// is checked instead of HasDesignerBehavior.
        /// </summary>
        private SheetSegment FindRowResizeHandleWithBias(int position, bool bias)
        {
            SheetView view = GetSheetView();

            SegmentList list = GetColumnSegments();

            for (int i = 0; i < list.Count; i++)
            {
                SheetSegment ctearea = list[i];

                if (bias)
                {
                    if ((ctearea.Origin - RESIZE_HEIGHT > position || position >= ctearea.Origin + Math.Min(RESIZE_HEIGHT, ctearea.Size) || (!view.GetColumnFooterResizable(ctearea.Index) && !spreadControl.HasDesignerBehavior)) &&
                    (ctearea.Origin <= position && position < ctearea.Origin + RESIZE_HEIGHT) && (view.GetColumnFooterResizable(ctearea.Index) || spreadControl.HasDesignModeBehavior))
                    {
                        return ctearea;
                    }
                }
                else
                {
                    if (ctearea.Origin - RESIZE_HEIGHT <= position && position < ctearea.Origin + Math.Min(RESIZE_HEIGHT, ctearea.Size))
                    {
                        if (view.GetColumnFooterResizable(ctearea.Index) || spreadControl.HasDesignerBehavior)
                            return ctearea;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Scans bands from last to first. Left to right, the zone surrounds a band's trailing edge
        /// exactly as for rows in FindRowResizeHandle. Right to left, it runs from Start -
        /// RESIZE_WIDTH up to min(Start + RESIZE_WIDTH, Start + Size). A band counts only if
        /// GetRowHeaderSizeable is true or designer behavior is on.
        /// </summary>
        private AxisBand FindColumnResizeHandle(int position)
        {
            SheetView view = GetSheetView();

            AxisBandList list = GetColumnPanes();
            for (int i = list.Count - 1; i >= 0; i--)
            {
                AxisBand ctearea = list[i];
                if (this.IsLeftToRight())
                {
                    if (Math.Max(ctearea.Start, ctearea.Start + ctearea.Size - RESIZE_WIDTH) <= position && position < ctearea.Start + ctearea.Size + RESIZE_WIDTH && (view.GetRowHeaderSizeable(ctearea.Index) || spreadControl.HasDesignerBehavior))
                    {
                        return ctearea;
                    }
                }
                else
                {
                    if (ctearea.Start - RESIZE_WIDTH <= position && position < Math.Min(ctearea.Start + RESIZE_WIDTH, ctearea.Start + ctearea.Size) && (view.GetRowHeaderSizeable(ctearea.Index) || spreadControl.HasDesignerBehavior))
                    {
                        return ctearea;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Hit-tests row resize handles without skipping zero-size segments.
        /// </summary>
        private SheetSegment FindRowResizeAt(int rowPane, int y)
        {
            return this.FindRowResizeInternal(rowPane, y, false);
        }

        /// <summary>
        /// Finds the row whose edge near y should be dragged in the given row pane. It first looks
        /// for hidden rows that can be revealed at either end of the visible list, then at ordinary
        /// segment edges, and then, when the pane shows no segments, at the viewport top. With
        /// skipZeroSize set, zero-size segments are ignored only while ResizeZeroIndicator is
        /// Default.
        /// </summary>
        private SheetSegment FindRowResizeInternal(int rowPane, int y, bool skipZeroSize)
        {
            SheetView view = GetSheetView();

            SegmentList list = GetRowPane(rowPane);

            // Touch input widens the hit margin to 5 + HitTestHeight. It also lets non-first
            // segments be grabbed down to their origin, through touchExtension.
            var resizeheight = this.IsTouchStatus ? 5 + this.HitTestHeight : RESIZE_HEIGHT;
            var extendedresizeheight = this.IsTouchStatus ? resizeheight : 0;

            // Hidden rows can only be grabbed when the control uses the Enhanced zero indicator,
            // is not printing and has no Style legacy flag.
            bool rowheadercanexpand = this.spreadControl.ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced && !this.spreadControl.IsPrinting &&((this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0);

            GridLayout rowViewportInfo = this.GetRowHeaderPane();

            int frozenRowCount = view.FrozenRowCount;
            int paneCount = rowViewportInfo.ColumnCount;
            int frozenTrailingRowCount = view.FrozenTrailingRowCount;
            int viewEnd, viewStart;

            // viewStart and viewEnd bound the rows belonging to this pane. Pane -1 covers the
            // frozen rows, or the pinned range from columnOrder. Scrollable panes cover the rows
            // between the frozen and trailing blocks. The trailing pane starts one row before the
            // trailing block.
            if (rowPane == -1)
            {
                if (IsPinnedRowAvailable())
                {
                    viewStart = frozenRowCount > 0 ? 0 : rowViewportInfo.columnOrder[0];
                    viewEnd = rowViewportInfo.columnOrder[rowViewportInfo.columnOrder.Length - 1];
                }
                else
                {
                    viewEnd = Math.Min(view.RowCount, frozenRowCount) - 1;
                    viewStart = 0;
                }
            }
            else if (rowPane < paneCount)
            {
                viewEnd = view.RowCount - frozenTrailingRowCount - 1;
                viewStart = Math.Max(0, frozenRowCount);
            }
            else
            {
                viewEnd = view.RowCount - 1;
                viewStart = Math.Max(0, view.RowCount - frozenTrailingRowCount - 1);
            }

            if (list.Count > 0)
            {
                SheetSegment entry = list[list.Count - 1];
                if (rowheadercanexpand)
                {
                    // Near the end of the last visible segment, hidden sizeable rows after it are
                    // searched up to the next visible row. For example, with row 10 ending at 220
                    // and rows 11 and 12 hidden but sizeable before visible row 13, the segment
                    // (12, 220, 0) is returned. Without such a row, the last segment itself is
                    // returned.
                    if (entry.Index < viewEnd && y >= entry.BodyEnd && IsWithinResizeZone(y, entry.Origin, entry.Size, true))
                    {
                        int actextmin = -1;
                        int nextStart = NextIndexSkippingPinned(entry.Index, frozenRowCount, rowViewportInfo.columnOrder);
                        while (nextStart <= viewEnd)
                        {
                            if (view.GetRowVisible(nextStart))
                                break;

                            if (view.GetRowSizeable(nextStart))
                                actextmin = nextStart;

                            nextStart = NextIndexSkippingPinned(nextStart, frozenRowCount, rowViewportInfo.columnOrder);

                        }
                        if (actextmin != -1)
                            return new SheetSegment(actextmin, entry.Origin + entry.Size, 0);
                        else
                            return entry;
                    }
                    entry = list[0];
                    // Near the top of the first segment, that row is returned if it is itself
                    // hidden and sizeable. Otherwise the nearest sizeable hidden row before it,
                    // down to viewStart, is returned as a zero-size segment at the list's origin.
                    if (entry.Index >= viewStart && IsWithinResizeZone(y, entry.Origin, 0, true))
                    {

                        if (!view.GetRowVisible(entry.Index) && view.GetRowSizeable(entry.Index))
                            return entry;

                        int prevStart = PreviousIndexSkippingPinned(entry.Index, frozenRowCount, rowViewportInfo.columnOrder);
                        while (prevStart >= viewStart)
                        {
                            if (view.GetRowVisible(prevStart))
                                break;

                            if (view.GetRowSizeable(prevStart))
                                return new SheetSegment(prevStart, entry.Origin, 0);

                            prevStart = PreviousIndexSkippingPinned(prevStart, frozenRowCount, rowViewportInfo.columnOrder);
                        }
                    }
                }

                for (int i = list.Count - 1; i >= 0; i--)
                {
                    entry = list[i];
                    if (skipZeroSize == false || this.ResizeZeroIndicator != ResizeZeroIndicator.Default || entry.Size != 0)
                    {
                        // In a child view, a zero-size segment reacts to y within the margin on
                        // both sides of its origin.
                        if (parentView != null && entry.Size == 0 &&
                            entry.Origin - resizeheight <= y && y < entry.Origin + resizeheight)
                        {
                            if (this.IsTouchStatus || view.GetRowSizeable(entry.Index))
                                return entry;
                        }

                        // The first segment gets no touch extension, so its zone never reaches
                        // above the pane's top edge.
                        int touchExtension = (list[0].Origin < entry.Origin) ?
                            extendedresizeheight : 0;

                        int segmentEnd = entry.Origin + entry.Size;
                        if (Math.Max(entry.Origin - touchExtension, segmentEnd - resizeheight) <= y && y < segmentEnd + resizeheight)
                        {
                            if (this.IsTouchStatus || view.GetRowSizeable(entry.Index))
                                return entry;
                        }
                    }
                }
            }
            else if (IsWithinResizeZone(y, GetViewportY(rowPane), 0))
            {
                for (int i = viewEnd; i >= viewStart; i--)
                {
                    if (view.GetRowSizeable(i) && (rowheadercanexpand || view.GetRowVisible(i) || (view.RowAxisModel.GetSize(view.GetModelRowFromViewRow(i)) == 0)))
                    {
                        return new SheetSegment(i, GetViewportY(rowPane), 0);
                    }
                }
            }

            // Repeats the edge scan, and also accepts a segment only if its row is visible, has
            // zero model size, or may be expanded.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                SheetSegment entry = list[i];
                if (skipZeroSize == false || this.ResizeZeroIndicator != ResizeZeroIndicator.Default || entry.Size != 0)
                {
                    if (parentView != null && entry.Size == 0 &&
                        entry.Origin - resizeheight <= y && y < entry.Origin + resizeheight)
                    {
                        if (this.IsTouchStatus || view.GetRowSizeable(entry.Index))
                        {
                            if (rowheadercanexpand || view.GetRowVisible(entry.Index) || view.RowAxisModel.GetSize(view.GetModelRowFromViewRow(entry.Index)) == 0)
                                return entry;
                        }
                    }

                    int touchExtension = (list[0].Origin < entry.Origin) ?
                        extendedresizeheight : 0;

                    int segmentEnd = entry.Origin + entry.Size;
                    if (Math.Max(entry.Origin - touchExtension, segmentEnd - resizeheight) <= y && y < segmentEnd + resizeheight)
                    {
                        if (this.IsTouchStatus || view.GetRowSizeable(entry.Index))
                        {
                            if (rowheadercanexpand || view.GetRowVisible(entry.Index) || view.RowAxisModel.GetSize(view.GetModelRowFromViewRow(entry.Index)) == 0)
                                return entry;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Hit-tests column resize handles without skipping zero-size bands.
        /// </summary>
        private AxisBand FindColumnResizeAt(int columnPane, int x)
        {
            return this.FindColumnResizeInternal(columnPane, x, false);
        }

        /// <summary>
        /// Column counterpart of FindRowResizeInternal. It uses touch margins of 7 + HitTestWidth,
        /// works on the band list for columnPane, and takes the column range from rowOrder. The
        /// trailing-end reveal returns a hidden band only when one is found; otherwise the ordinary
        /// edge scan runs. The leading-end reveal is tried only when the trailing-end zone was not
        /// hit.
        /// </summary>
        private AxisBand FindColumnResizeInternal(int columnPane, int x, bool skipZeroSize)
        {
            SheetView view = GetSheetView();

            AxisBandList list = this.GetColumnPane(columnPane);

            var resizewidth = this.IsTouchStatus ? 7 + this.HitTestWidth : RESIZE_WIDTH;
            var extendedresizewidth = this.IsTouchStatus ? resizewidth : 0;
            // chte, the first band, anchors the touch extension. The trailing-edge zone of the
            // first band never gets the extension.
            AxisBand chte = (list.Count > 0) ?
                list[0] : null;

            bool columnheadercanexpand = this.spreadControl.ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced && !this.spreadControl.IsPrinting &&((this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0);

            GridLayout columnViewportInfo = this.GetRowHeaderPane();

            int frozenColumnCount = view.FrozenColumnCount;
            int paneCount = columnViewportInfo.RowCount;
            int frozenTrailingColumnCount = view.FrozenTrailingColumnCount;
            int viewEnd, viewStart;
            // Same pane ranges as for rows: frozen or pinned columns for pane -1, the unfrozen
            // middle for scrollable panes, and the trailing block plus one column for the trailing
            // pane.
            if (columnPane == -1)
            {
                if (this.IsPinnedColumnAvailable())
                {
                    viewStart = frozenColumnCount > 0 ? 0 : columnViewportInfo.rowOrder[0];
                    viewEnd = columnViewportInfo.rowOrder[columnViewportInfo.rowOrder.Length - 1];
                }
                else
                {
                    viewEnd = Math.Min(view.ColumnCount, frozenColumnCount) - 1;
                    viewStart = 0;
                }
            }
            else if (columnPane < paneCount)
            {
                viewEnd = view.ColumnCount - frozenTrailingColumnCount - 1;
                viewStart = Math.Max(0, frozenColumnCount);
            }
            else
            {
                viewEnd = view.ColumnCount - 1;
                viewStart = Math.Max(0, view.ColumnCount - frozenTrailingColumnCount - 1);
            }
            if (list.Count > 0)
            {
                bool isTwoSided = this.IsLeftToRight();
                AxisBand entry = list[list.Count - 1];
                if (columnheadercanexpand)
                {
                    // Near the end of the last visible band, hidden sizeable columns after it are
                    // searched up to the next visible one. The last of them found is returned as a
                    // zero-size band at that end.
                    if (entry.Index < viewEnd && IsWithinResizeZone(x, entry.Start, entry.Size, isTwoSided))
                    {
                        int actextmin = -1;
                        int nextStart = NextIndexSkippingPinned(entry.Index, frozenColumnCount, columnViewportInfo.rowOrder);
                        while (nextStart <= viewEnd)
                        {
                            if (view.GetColumnVisible(nextStart))
                                break;

                            if (view.GetColumnSizeable(nextStart))
                                actextmin = nextStart;

                            nextStart = NextIndexSkippingPinned(nextStart, frozenColumnCount, columnViewportInfo.rowOrder);

                        }
                        if (actextmin != -1)
                            return new AxisBand(actextmin, entry.Start + entry.Size, 0);
                    }
                    else
                    {
                        entry = list[0];
                        if (entry.Index >= viewStart && IsWithinResizeZone(x, entry.Start, 0, isTwoSided))
                        {

                            if (!view.GetColumnVisible(entry.Index) && view.GetColumnSizeable(entry.Index))
                                return entry;

                            int prevStart = PreviousIndexSkippingPinned(entry.Index, frozenColumnCount, columnViewportInfo.rowOrder);
                            while (prevStart >= viewStart)
                            {
                                if (view.GetColumnVisible(prevStart))
                                    break;

                                if (view.GetColumnSizeable(prevStart))
                                    return new AxisBand(prevStart, entry.Start, 0);

                                prevStart = PreviousIndexSkippingPinned(prevStart, frozenColumnCount, columnViewportInfo.rowOrder);
                            }
                        }
                    }
                }
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    entry = list[i];
                    if (skipZeroSize == false || this.ResizeZeroIndicator != ResizeZeroIndicator.Default || entry.Size != 0)
                    {
                        // Left to right, the zone surrounds each band's end exactly as for rows.
                        if (this.IsLeftToRight())
                        {
                            int touchExtension = (chte.Start < entry.Start) ?
                                extendedresizewidth : 0;

                            int bandEnd = entry.Start + entry.Size;

                            if (Math.Max(entry.Start - touchExtension, bandEnd - resizewidth) <= x && x < bandEnd + resizewidth)
                            {
                                if (this.IsTouchStatus || view.GetColumnSizeable(entry.Index))
                                    return entry;
                            }
                        }
                        else
                        {
                            // Right to left, the zone runs from Start - resizewidth up to the
                            // smaller of Start + resizewidth and the band's end. The end is
                            // widened by the touch extension when the band ends before the first
                            // band does.
                            int touchExtension = 0;

                            int bandEnd = entry.Start + entry.Size;

                            if (entry.Start - resizewidth <= x)
                            {
                                if (x < Math.Min(entry.Start + resizewidth, bandEnd + ((bandEnd < chte.Start + chte.Size) ? extendedresizewidth : touchExtension)))
                                {
                                    if (this.IsTouchStatus || view.GetColumnSizeable(entry.Index))
                                        return entry;
                                }
                            }
                        }
                    }
                }
            }
            else if (IsWithinResizeZone(x, GetViewportX(columnPane), 0, this.IsLeftToRight()))
            {
                for (int i = viewEnd; i >= viewStart; i--)
                {
                    if (view.GetColumnSizeable(i))
                    {
                        if (columnheadercanexpand || view.GetColumnVisible(i) || view.ColumnAxisModel.GetSize(view.GetModelColumnFromViewColumn(i)) == 0)
                        {
                            return new AxisBand(i, GetViewportX(columnPane), 0);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reports whether position lies within a margin of start + size, in the interval [end -
        /// margin, end + margin). The margin comes from the width settings (7 + HitTestWidth for
        /// touch, otherwise RESIZE_WIDTH), also when called for rows. For example, start 100, size
        /// 20 and margin m accept 120 - m up to 119 + m.
        /// </summary>
        private bool IsWithinResizeZone(int position, int start, int size, bool twoSided = true)
        {
            var rectFSpacingExtended = this.IsTouchStatus ? 7 + this.HitTestWidth : RESIZE_WIDTH;

            if (twoSided)
            {
                if (start + size - rectFSpacingExtended <= position && position < start + size + rectFSpacingExtended)
                {
                    return true;
                }

            }
            else
            {
                int end = start + size;
                if (end - rectFSpacingExtended <= position && position < end + rectFSpacingExtended)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
