/*
 * Builds the automatic row-wise merge spans for runs of equal cell text. It also lazily builds and
 * caches the per-viewport layout objects that painting and mouse handling read: the viewport grid,
 * row and column segment lists, span and overflow caches, and diagonal-line contexts. Each
 * per-viewport cache is an array sized to the viewport count plus two and indexed with the
 * viewport index plus one, so index -1 reaches the leading frozen pane and an index equal to the
 * count reaches the trailing one. Hit-test methods turn a pixel coordinate into a pane and then
 * search that pane's segments. The resize hit tests add a tolerance zone around segment edges.
 */
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System;
using System.Drawing;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        /// <summary>
        /// Adds one-row spans to spanModel for runs of adjacent cells in a row that show the same
        /// non-empty text. It covers rows from a widened startRow through endRow and columns up to
        /// and past endColumn. Cells that already belong to a span in either the sheet's SpanModel
        /// or spanModel are left alone, and so are cells whose value carries image data. Spans are
        /// added directly to spanModel, so later rows in the same call see the spans added for
        /// earlier rows.
        /// </summary>
        internal static void MergeRowSpans(SheetView sheetView, ISheetSpanModel spanModel, int startRow, int column, int endRow, int endColumn)
        {
            // Holds the text of the cell that starts the run being built; it is reused both for
            // the left walk and for the forward scan.
            string text;
            // Moves startRow up past rows whose merge policy is neither None nor Always, stopping
            // at the first such row or at row 0. A run of restricted rows is then re-merged from
            // its top, which matters because a restricted row looks at the spans of the row above
            // it.
            for (; startRow > 0; startRow--)
            {
                // Merge policy is stored by model row, so the view row is converted before the
                // lookup.
                MergePolicy policy = sheetView.RowAxisModel.GetMergePolicy(sheetView.GetModelRowFromViewRow(startRow));
                if (policy == MergePolicy.None || policy == MergePolicy.Always)
                {
                    break;
                }
            }
            // Processes every row in the widened range; rows with policy None get no spans.
            for (int r = startRow; r <= endRow; r++)
            {
                MergePolicy rowPolicy = sheetView.RowAxisModel.GetMergePolicy(sheetView.GetModelRowFromViewRow(r));
                if (rowPolicy != MergePolicy.None)
                {
                    // The scan start defaults to column 0. It stays 0 when the cell at the given
                    // column has image data or no text, so the whole row up to endColumn is
                    // scanned in that case.
                    int startCellColumIndex2 = 0;

                    // Before any text comparison, the cell at the given column is checked for a
                    // rich value carrying image data; such cells never join a text merge.
                    object val0 = sheetView.GetValue(r, column);
                    IRichValue rv;
                    bool hasCellTypeValue = false;
                    if (val0 != null)
                    {
                        rv = val0 as IRichValue;
                        if (rv != null && UniversalCellType.HasImageData(rv))
                        {
                            hasCellTypeValue = true;
                        }
                    }
                    if (!hasCellTypeValue)
                    {
                        // GetText returns the displayed text, so cells merge when their shown text
                        // matches, whatever their underlying values are.
                        text = sheetView.GetText(r, column);

                        // Walks left from the given column while the neighbouring cell has the
                        // same text, so that a run which began before the column is merged from
                        // its real start. For example, with texts A, A, A, B in columns 0 to 3 and
                        // column 2, the walk passes columns 1 and 0 and the scan starts at column
                        // 0.
                        if (text != null && text.Length > 0)
                        {
                            startCellColumIndex2 = column;
                            for (; startCellColumIndex2 > 0; startCellColumIndex2--)
                            {
                                string otherColText = sheetView.GetText(r, startCellColumIndex2 - 1);
                                // The comparison uses string.Equals, which is ordinal and
                                // case-sensitive, so "a" and "A" do not merge.
                                if (otherColText == null || otherColText.Length == 0 || !text.Equals(otherColText))
                                {
                                    break;
                                }
                                // A left neighbour that is already inside a span, in either the
                                // sheet's span model or the one being filled, ends the walk so the
                                // new span does not overlap it.
                                if (r > 0)
                                {
                                    CellRange range1 = sheetView.SpanModel.Find(r, startCellColumIndex2 - 1);
                                    if (range1 == null)
                                    {
                                        range1 = spanModel.Find(r, startCellColumIndex2 - 1);
                                    }
                                    if (range1 != null)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Holds how many extra columns the current run covers; the outer loop advances
                    // by this count plus one, so merged columns are not scanned again.
                    int spanCellColumnCount = 0;

                    // The loop bound checks only the start column against endColumn; the inner
                    // loop below can still extend a run past endColumn.
                    for (; startCellColumIndex2 <= endColumn; startCellColumIndex2 += spanCellColumnCount + 1)
                    {
                        CellRange range = sheetView.SpanModel.Find(r, startCellColumIndex2);
                        if (range == null)
                        {
                            range = spanModel.Find(r, startCellColumIndex2);
                        }
                        // Cells already covered by a span are skipped one column at a time, with
                        // the extra count reset so the advance is exactly one.
                        if (range != null)
                        {
                            spanCellColumnCount = 0;
                            continue;
                        }

                        // Image-bearing cells and empty cells cannot start a run; each case resets
                        // the count and moves on by one column.
                        val0 = sheetView.GetValue(r, startCellColumIndex2);
                        if (val0 != null)
                        {
                            rv = val0 as IRichValue;
                            if (rv != null && UniversalCellType.HasImageData(rv))
                            {
                                spanCellColumnCount = 0;
                                continue;
                            }
                        }
                        text = sheetView.GetText(r, startCellColumIndex2);
                        if (text == null || text.Length == 0)
                        {
                            spanCellColumnCount = 0;
                            continue;
                        }

                        // Under the Restricted policy, a cell in a row below the first may start a
                        // run only when the cell above it is already covered by a span in
                        // spanModel. That span is kept in range so the following columns can be
                        // compared against it.
                        if (rowPolicy == MergePolicy.Restricted && r > 0)
                        {
                            range = spanModel.Find(r - 1, startCellColumIndex2);
                            if (range == null)
                            {
                                spanCellColumnCount = 0;
                                continue;
                            }
                        }
                        CellRange range2 = null;
                        // Extends the run to the right while the next cell exists (bounded by
                        // ColumnCount), has no image data, shows the same non-empty text and is
                        // not already spanned. spanCellColumnCount ends as the number of extra
                        // columns taken.
                        for (spanCellColumnCount = 0; startCellColumIndex2 + spanCellColumnCount + 1 < sheetView.ColumnCount; spanCellColumnCount++)
                        {
                            val0 = sheetView.GetValue(r, startCellColumIndex2 + spanCellColumnCount + 1);
                            if (val0 != null)
                            {
                                rv = val0 as IRichValue;
                                if (rv != null && UniversalCellType.HasImageData(rv))
                                {
                                    break;
                                }
                            }

                            string otherColText = sheetView.GetText(r, startCellColumIndex2 + spanCellColumnCount + 1);
                            if (otherColText == null || otherColText.Length == 0 || !(text.Equals(otherColText)))
                            {
                                break;
                            }
                            if (r >= 0)
                            {
                                // A neighbour found in either span model stops the run, so new
                                // spans never overlap existing ones.
                                range2 = sheetView.SpanModel.Find(r, startCellColumIndex2 + spanCellColumnCount + 1);
                                if (range2 == null)
                                {
                                    range2 = spanModel.Find(r, startCellColumIndex2 + spanCellColumnCount + 1);
                                }
                                if (range2 != null)
                                {
                                    break;
                                }
                            }
                            // For Restricted rows below the first, each further column also needs
                            // the cell above it to lie in the same span as the cell above the
                            // run's start. The run therefore never grows wider than the merge in
                            // the row above.
                            if (rowPolicy == MergePolicy.Restricted && r > 0)
                            {
                                range2 = spanModel.Find(r - 1, startCellColumIndex2 + spanCellColumnCount + 1);
                                if (range2 == null || range == null || !range2.Equals(range))
                                {
                                    break;
                                }
                            }
                        }
                        // Only runs of two or more columns become spans. In the A, A, A, B example
                        // the count reaches 2, so a span of 1 row by 3 columns is added at column
                        // 0, and the scan resumes at column 3.
                        if (spanCellColumnCount > 0)
                        {
                            spanModel.Add(r, startCellColumIndex2, 1, spanCellColumnCount + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards straight to MergeRowSpans with the same arguments, so the spans are added
        /// before this method returns.
        /// </summary>
        internal static void MergeRowSpansDeferred(SheetView sheetView, ISheetSpanModel spanModel, int startRow, int column, int endRow, int endColumn)
        {
            MergeRowSpans(sheetView, spanModel, startRow, column, endRow, endColumn);
        }

        /// <summary>
        /// Reports whether the grid layout already exists, without building it the way
        /// GetViewportLayout does.
        /// </summary>
        internal bool IsViewportLayoutCreated()
        {
            return viewportLayout != null;
        }

        /// <summary>
        /// Returns the cached viewport grid layout, building it on first request. Most per-viewport
        /// arrays in this file are sized from its RowCount and ColumnCount, so it must exist before
        /// them. The follow-up work below runs only when the layout is newly built, never on later
        /// calls that find it cached.
        /// </summary>
        internal GridLayout2 GetViewportLayout(bool updateLayout = true)
        {
            if (viewportLayout == null)
            {
                viewportLayout = GetGridLineSet();
                if (viewportLayout != null)
                {
                    SheetView sheetView = GetSheetView();
                    // Row header width is recalculated from the new layout only when the sheet
                    // view is flagged missing, a maximum automatic width is set, and the row
                    // header is visible with non-blank automatic text.
                    if (IsSheetViewMissing() && spreadControl.RowHeaderAutoWidthMax != 0 && sheetView != null && sheetView.RowHeaderVisibleInternal && sheetView.RowHeaderAutoText != HeaderAutoText.Blank)
                    {
                        UpdateRowHeaderWidth(sheetView, viewportLayout);
                    }
                    // With updateLayout false, only the layout object is built; scroll bars and
                    // the drawing and notes containers are left untouched.
                    if (updateLayout)
                    {
                        // Scroll bars are applied before the container offsets below are read from
                        // GetViewportX and GetViewportY.
                        ApplyHorizontalScrollBars(false, true, true);
                        UpdateScrollBars(false, true, true);
                        if (sheetView != null)
                        {
                            if (sheetView.DrawingContainer != null)
                            {
                                // Pane states of the drawing container are cleared, and a pane
                                // index above the current pane count is moved to the count minus
                                // one before its origin is taken from that pane. For example, with
                                // 2 row panes and RowPane 3, RowPane becomes 1.
                                sheetView.DrawingContainer.ClearPaneStates();
                                if (sheetView.DrawingContainer.RowPane > GetActiveSheetRowPaneCount())
                                {
                                    sheetView.DrawingContainer.RowPane = GetActiveSheetRowPaneCount() - 1;
                                }
                                if (sheetView.DrawingContainer.ColumnPane > GetActiveSheetColumnPaneCount())
                                {
                                    sheetView.DrawingContainer.ColumnPane = GetActiveSheetColumnPaneCount() - 1;
                                }
                                // The container's offsets are copied from the origin of the pane
                                // it is assigned to, and the container is then refreshed.
                                sheetView.DrawingContainer.XOffset = GetViewportX(sheetView.DrawingContainer.ColumnPane);
                                sheetView.DrawingContainer.YOffset = GetViewportY(sheetView.DrawingContainer.RowPane);
                                sheetView.RefreshDrawingContainer();
                            }
                            // The notes container gets the same pane-index clamping and offset
                            // copy as the drawing container, but no pane-state clearing or
                            // refresh.
                            if (sheetView.NotesContainer != null)
                            {
                                if (sheetView.NotesContainer.RowPane > GetActiveSheetRowPaneCount())
                                {
                                    sheetView.NotesContainer.RowPane = GetActiveSheetRowPaneCount() - 1;
                                }
                                if (sheetView.NotesContainer.ColumnPane > GetActiveSheetColumnPaneCount())
                                {
                                    sheetView.NotesContainer.ColumnPane = GetActiveSheetColumnPaneCount() - 1;
                                }
                                sheetView.NotesContainer.XOffset = GetViewportX(sheetView.NotesContainer.ColumnPane);
                                sheetView.NotesContainer.YOffset = GetViewportY(sheetView.NotesContainer.RowPane);
                            }
                            // The data validation note is re-initialised against the sheet view
                            // whenever the layout is rebuilt.
                            if (sheetView.dataValidationNote != null)
                            {
                                sheetView.dataValidationNote.Initialize(sheetView);
                            }
                        }
                    }
                }
            }
            return viewportLayout;
        }

        /// <summary>
        /// Builds the sheet tab arrangement on first request and returns the cached object
        /// afterwards.
        /// </summary>
        internal TabLayoutMap GetDrawingLayer()
        {
            if (activeWindowless == null)
            {
                activeWindowless = ArrangeSheetTabs();
            }
            return activeWindowless;
        }

        /// <summary>
        /// With create false, this returns whatever is cached, possibly null, and never builds the
        /// list.
        /// </summary>
        private RowSegmentList GetRowPanes(bool create = true)
        {
            if (create && rowPanes == null)
            {
                rowPanes = GetColumnHeaderRegions();
            }
            return rowPanes;
        }

        /// <summary>
        /// Same lazy pattern as GetRowPanes, for the list built by GetColumnFooterRegions; the
        /// resize-handle search near the end of this file reads it.
        /// </summary>
        private RowSegmentList GetRowResizePanes(bool create = true)
        {
            if (create && rowResizePanes == null)
            {
                rowResizePanes = GetColumnFooterRegions();
            }
            return rowResizePanes;
        }

        /// <summary>
        /// Returns a new metrics object for a non-null sheet view, or null; it is not cached here.
        /// </summary>
        private CachedAxisScope CreateSheetMetrics(SheetView sheetView)
        {
            if (sheetView != null)
            {
                return new CachedAxisScope(sheetView);
            }
            return null;
        }

        /// <summary>
        /// Caches the metrics for the current sheet view. While GetSheetView returns null, the
        /// field stays null and creation is tried again on the next call.
        /// </summary>
        private CachedAxisScope GetSheetMetrics()
        {
            if (sheetMetrics == null)
            {
                sheetMetrics = CreateSheetMetrics(GetSheetView());
            }
            return sheetMetrics;
        }

        /// <summary>
        /// Returns null when there is no sheet view, diagonal lines are disabled, or the data model
        /// supports grouping. Otherwise it builds a diagonal-line context for the given segment
        /// list and horizontal scale.
        /// </summary>
        private CellRenderContext CreateDiagonalLine(Graphics gr, Graphics rgr, SheetView sheetView, RowSegmentList map, float xScale)
        {
            if (sheetView == null || !sheetView.EnableDiagonalLine || sheetView.DataModel is IGroupSupport)
            {
                return null;
            }

            // The second graphics argument takes precedence when it is supplied.
            Graphics g = (rgr == null) ? gr : rgr;

            // When printing to PDF, the shared measuring graphics replaces both arguments.
            if (sheetView.PrintInfo.PrintToPdf)
            {
                g = GraphicsRenderer.MeasureGraphics;
            }

            // With no usable graphics object the context cannot be built, so null is returned.
            if (g == null)
            {
                return null;
            }

            // A fresh metrics object is created for this call rather than the cached one from
            // GetSheetMetrics.
            CellRenderContext diagonalLineMap = CellRenderContext.CreateDiagonalLineMap(g, sheetView, map,
                CreateSheetMetrics(sheetView), xScale, IsRightToLeftLayout());

            return diagonalLineMap;
        }

        /// <summary>
        /// Builds the diagonal-line context for one row viewport, under the same enable and
        /// grouping conditions as CreateDiagonalLine. It uses the cached sheet metrics and the
        /// current horizontal scale.
        /// </summary>
        private CellRenderContext CreateDiagonalLineForRow(int rowViewportIndex)
        {
            SheetView sheetView = GetSheetView();

            if (sheetView != null && sheetView.EnableDiagonalLine && !(sheetView.DataModel is IGroupSupport))
            {
                // LayoutSuspended is set for the duration of the build and cleared afterwards. The
                // optional per-row arrays use the same plus-one indexing as the other per-viewport
                // caches.
                LayoutSuspended = true;
                CellRenderContext diagonalLineMap = CellRenderContext.CreateDiagonalLineMap(sheetView, diagonalRowLines != null ? diagonalRowLines[rowViewportIndex + 1] : null, RowPrintInfos != null ? RowPrintInfos[rowViewportIndex + 1] : null, GetRowPane(rowViewportIndex, true), GetSheetMetrics(), ScaleDimensionX, IsRightToLeftLayout());
                LayoutSuspended = false;
                return diagonalLineMap;
            }
            return null;
        }

        /// <summary>
        /// Per-row-viewport cache of diagonal-line contexts, sized to the row viewport count plus
        /// two. A null result is stored as null, so it is rebuilt on each call until a context is
        /// produced.
        /// </summary>
        private CellRenderContext GetDiagonalLine(int rowViewportIndex)
        {
            if (diagonalLines == null)
            {
                diagonalLines = new CellRenderContext[GetViewportLayout(true).RowCount + 2];
            }
            if (diagonalLines[rowViewportIndex + 1] == null)
            {
                diagonalLines[rowViewportIndex + 1] = CreateDiagonalLineForRow(rowViewportIndex);
            }
            return diagonalLines[rowViewportIndex + 1];
        }

        /// <summary>
        /// Returns the row segment list for a row viewport. Index -1 is stored in slot 0 and index
        /// RowCount in the last slot; with 2 row viewports the array has 4 slots and index 1 uses
        /// slot 2. With updateLayout false, a missing array or entry yields null instead of being
        /// built.
        /// </summary>
        internal RowSegmentList GetRowPane(int rowViewportIndex, bool updateLayout = true)
        {
            // When pane 0 is requested and the leading slot has not been built yet,
            // activeScrollBarIndex2 is reset to -1. This check reads slot 0, the slot used by
            // index -1.
            if (rowViewportIndex == 0)
            {
                if (rowBandLists == null || rowBandLists[0] == null)
                {
                    this.activeScrollBarIndex2 = -1;
                }
            }
            if (rowBandLists == null)
            {
                if (updateLayout)
                {
                    rowBandLists = new RowSegmentList[GetViewportLayout(true).RowCount + 2];
                }
                else
                {
                    return null;
                }
            }
            // The bands array is sized to the row viewport count without the plus-two margin and
            // is indexed directly by viewport index; GetCachedRowPane reads it.
            if (this.bands == null)
            {
                this.bands = new RowSegmentList[GetViewportLayout(true).RowCount];
            }
            if (rowBandLists[rowViewportIndex + 1] == null)
            {
                if (updateLayout)
                {
                    rowBandLists[rowViewportIndex + 1] = GetRowRegions(rowViewportIndex);
                }
                else
                {
                    return null;
                }
            }
            return rowBandLists[rowViewportIndex + 1];
        }

        /// <summary>
        /// Returns null for an index outside 0 up to the active row pane count. If bands or its
        /// entry is missing, GetRowRegions is called for its side effects and its return value is
        /// discarded; the method then reads bands at that index.
        /// </summary>
        private RowSegmentList GetCachedRowPane(int rowViewportIndex)
        {
            if (rowViewportIndex < 0 || GetActiveSheetRowPaneCount() <= rowViewportIndex)
            {
                return null;
            }
            if (this.bands == null || this.bands[rowViewportIndex] == null)
            {
                GetRowRegions(rowViewportIndex);
            }
            return this.bands[rowViewportIndex];
        }

        /// <summary>
        /// Builds the column segment list once from GetRowHeaderRegions and returns the cached list
        /// afterwards.
        /// </summary>
        private ColumnSegmentList GetColumnPanes()
        {
            if (columnBands == null)
            {
                columnBands = GetRowHeaderRegions();
            }
            return columnBands;
        }

        /// <summary>
        /// Looks up, in the given column viewport's segment list, the segment for the sheet's last
        /// column index.
        /// </summary>
        internal ColumnSegment GetColumnPaneSpan(int columnViewportIndex)
        {
            return GetColumnPaneSegment(columnViewportIndex, GetSheetView().ColumnCount - 1);
        }

        /// <summary>
        /// Row counterpart of GetColumnPaneSpan: looks up the sheet's last row index in the given
        /// row viewport's segment list.
        /// </summary>
        internal BandRange GetRowPaneSpan(int rowViewportIndex)
        {
            return GetRowPaneSegment(rowViewportIndex, GetSheetView().RowCount - 1);
        }

        /// <summary>
        /// Column counterpart of GetRowPane, with the same plus-one indexing: -1 is the leading
        /// frozen pane and the column viewport count is the trailing one. With updateLayout false,
        /// null is returned instead of building.
        /// </summary>
        internal ColumnSegmentList GetColumnPane(int columnViewportIndex, bool updateLayout = true)
        {
            // When pane 0 is requested and the leading slot is still empty, activeScrollBarIndex
            // is reset to -1.
            if (columnViewportIndex == 0)
            {
                if (bandRanges == null || bandRanges[0] == null)
                {
                    activeScrollBarIndex = -1;
                }
            }
            if (bandRanges == null)
            {
                if (updateLayout)
                {
                    bandRanges = new ColumnSegmentList[GetViewportLayout(true).ColumnCount + 2];
                }
                else
                {
                    return null;
                }
            }
            if (bandRanges[columnViewportIndex + 1] == null)
            {
                if (updateLayout)
                {
                    bandRanges[columnViewportIndex + 1] = BuildColumnSegments(columnViewportIndex);
                }
                else
                {
                    return null;
                }
            }
            return bandRanges[columnViewportIndex + 1];
        }

        /// <summary>
        /// Caches per row viewport the cell layout built by BuildRowHeaderCells, using the plus-one
        /// indexing.
        /// </summary>
        private CellLayout GetRowSpanCache(int rowViewportIndex)
        {
            if (headerPanes == null)
            {
                headerPanes = new CellLayout[GetViewportLayout(true).RowCount + 2];
            }
            if (headerPanes[rowViewportIndex + 1] == null)
            {
                headerPanes[rowViewportIndex + 1] = BuildRowHeaderCells(rowViewportIndex);
            }
            return headerPanes[rowViewportIndex + 1];
        }

        /// <summary>
        /// Caches per column viewport the cell layout built by BuildColumnHeaderCells, using the
        /// plus-one indexing.
        /// </summary>
        private CellLayout GetColumnSpanCacheForRow(int columnViewportIndex)
        {
            if (cellLayoutGrids == null)
            {
                cellLayoutGrids = new CellLayout[GetViewportLayout(true).ColumnCount + 2];
            }
            if (cellLayoutGrids[columnViewportIndex + 1] == null)
            {
                cellLayoutGrids[columnViewportIndex + 1] = BuildColumnHeaderCells(columnViewportIndex);
            }
            return cellLayoutGrids[columnViewportIndex + 1];
        }

        /// <summary>
        /// Caches per column viewport the cell layout built by BuildColumnFooterCells, in the array
        /// named columnSpanCachesByRow.
        /// </summary>
        private CellLayout GetColumnSpanCache(int columnViewportIndex)
        {
            if (columnSpanCachesByRow == null)
            {
                columnSpanCachesByRow = new CellLayout[GetViewportLayout(true).ColumnCount + 2];
            }
            if (columnSpanCachesByRow[columnViewportIndex + 1] == null)
            {
                columnSpanCachesByRow[columnViewportIndex + 1] = BuildColumnFooterCells(columnViewportIndex);
            }
            return columnSpanCachesByRow[columnViewportIndex + 1];
        }

        /// <summary>
        /// Two-dimensional cache of cell overflow layouts, one per row and column viewport pair.
        /// Both indices are shifted by one, so the frozen panes at -1 and at each count have cells.
        /// With updateLayout false, a missing entry yields null.
        /// </summary>
        internal CellLayout GetSpanCache(int rowViewportIndex, int columnViewportIndex, bool updateLayout = true)
        {
            if (spanCacheGrid == null)
            {
                spanCacheGrid = new CellLayout[GetViewportLayout(true).RowCount + 2, GetViewportLayout(true).ColumnCount + 2];
            }
            if (spanCacheGrid[rowViewportIndex + 1, columnViewportIndex + 1] == null)
            {
                if (updateLayout)
                {
                    spanCacheGrid[rowViewportIndex + 1, columnViewportIndex + 1] = ComputeCellOverflowLayout(rowViewportIndex, columnViewportIndex);
                }
                else
                {
                    return null;
                }
            }
            return spanCacheGrid[rowViewportIndex + 1, columnViewportIndex + 1];
        }

        /// <summary>
        /// GetRowPaneByIndex and FindRowPaneById both call GetSegment, while FindRowPane calls
        /// FindSegment on the same lazily built list.
        /// </summary>
        private BandRange GetRowPaneByIndex(int index)
        {
            return GetRowPanes(true).GetSegment(index);
        }

        private BandRange GetRowResizePaneByIndex(int index)
        {
            return GetRowResizePanes(true).GetSegment(index);
        }

        private BandRange FindRowPane(int index)
        {
            return GetRowPanes(true).FindSegment(index);
        }

        private BandRange FindRowResizePane(int index)
        {
            return GetRowResizePanes(true).FindSegment(index);
        }

        private BandRange FindRowPaneById(int index)
        {
            return GetRowPanes(true).GetSegment(index);
        }

        /// <summary>
        /// Each of these helpers goes through GetRowPane with updateLayout true, so the pane's
        /// segment list is built if needed before the lookup.
        /// </summary>
        private BandRange GetRowPaneSegment(int rowViewportIndex, int index)
        {
            return GetRowPane(rowViewportIndex, true).GetSegment(index);
        }

        internal BandRange FindRowPaneSegment(int rowViewportIndex, int index)
        {
            return GetRowPane(rowViewportIndex, true).FindSegment(index);
        }

        /// <summary>
        /// Non-exact hit test on a row pane; adjust allows the hit to be moved to a neighbouring
        /// frozen pane.
        /// </summary>
        private BandRange GetRowHitPane(int rowViewportIndex, int y, bool adjust)
        {
            return HitTestRowPane(rowViewportIndex, y, adjust, false);
        }

        /// <summary>
        /// With adjust set, a y coordinate is tested against the first of four pane choices whose
        /// condition holds. The first is pane 0 when coming from the leading frozen pane. The
        /// second is the leading pane when coming from a scrolling pane with y above viewport 0 and
        /// no rows scrolled off. The third is the last scrolling pane when coming from the trailing
        /// pane. The fourth is the trailing pane. If no case applies or the chosen pane returns
        /// null, the requested pane is hit-tested as given.
        /// </summary>
        private BandRange HitTestRowPane(int rowViewportIndex, int y, bool adjust, bool exact)
        {
            if (adjust)
            {
                BandRange result = null;
                int count = GetRowViewportCount();
                SheetView sheetView = GetSheetView();
                int frozenRowCount = sheetView.FrozenRowCount;
                // From the leading frozen pane (-1), y counts as pane 0 when it is at or below
                // viewport 0's top, or when leading rows are frozen and viewport 0 has scrolled
                // past them. No trailing frozen rows may exist unless y lies within viewport 0's
                // height, viewport 0 ends before the trailing rows, or the trailing pane has zero
                // height.
                if (rowViewportIndex == -1
                    && (y >= GetViewportY(0) || leadingRowsFrozen && frozenRowCount < GetViewportTopRow(0))
                    && (sheetView.FrozenTrailingRowCount == 0
                        || y <= GetViewportY(0) + GetViewportHeight(0, true)
                        || GetViewportBottomRow(0) < sheetView.RowCount - sheetView.FrozenTrailingRowCount
                        || GetViewportHeight(count, true) == 0))
                {
                    result = GetRowPane(0, true).HitTest(y, exact);
                }
                else if (rowViewportIndex > -1 && y <= GetViewportY(0) && frozenRowCount == GetViewportTopRow(0))
                {
                    // From a scrolling pane, a point at or above viewport 0's top goes to the
                    // leading frozen pane only when viewport 0 starts right after the frozen rows,
                    // with nothing scrolled off between them.
                    result = GetRowPane(-1, true).HitTest(y, exact);
                }
                else if (rowViewportIndex == GetRowViewportCount()
                    && (y < GetViewportY(rowViewportIndex - 1) + GetViewportHeight(rowViewportIndex - 1, true)
                        || (y >= GetViewportY(rowViewportIndex - 1) + GetViewportHeight(rowViewportIndex - 1, true) && GetViewportBottomRow(rowViewportIndex - 1) == sheetView.RowCount
                            || trailingRowsFrozen && GetViewportBottomRow(rowViewportIndex - 1) < sheetView.RowCount - sheetView.FrozenTrailingRowCount - 1)))
                {
                    result = GetRowPane(rowViewportIndex - 1, true).HitTest(y, exact);
                }
                else if (GetViewportY(count - 1) + GetViewportHeight(count - 1, true) <= y && sheetView.RowCount - sheetView.FrozenTrailingRowCount - 1 <= GetViewportBottomRow(count - 1))
                {
                    result = GetRowPane(count, true).HitTest(y, exact);
                }
                if (result != null)
                {
                    return result;
                }
            }
            return GetRowPane(rowViewportIndex, true).HitTest(y, exact);
        }

        private ColumnSegment GetColumnPaneByIndex(int index)
        {
            return GetColumnPanes().GetSegment(index);
        }

        private ColumnSegment FindColumnPane(int index)
        {
            return GetColumnPanes().FindSegment(index);
        }

        private ColumnSegment FindColumnPaneById(int index)
        {
            return GetColumnPanes().GetSegment(index);
        }

        private ColumnSegment GetColumnPaneSegment(int columnViewportIndex, int index)
        {
            return GetColumnPane(columnViewportIndex, true).GetSegment(index);
        }

        internal ColumnSegment FindColumnPaneSegment(int columnViewportIndex, int index)
        {
            return GetColumnPane(columnViewportIndex, true).FindSegment(index);
        }

        private ColumnSegment GetColumnHitPane(int columnViewportIndex, int x, bool adjust)
        {
            return HitTestColumnPane(columnViewportIndex, x, adjust, false);
        }

        /// <summary>
        /// Column counterpart of HitTestRowPane, with the same four redirection cases. Each
        /// comparison is mirrored for right-to-left layout, where a viewport's leading edge is at X
        /// plus Width instead of X.
        /// </summary>
        private ColumnSegment HitTestColumnPane(int columnViewportIndex, int x, bool adjust, bool exact)
        {
            if (adjust)
            {
                bool rightToLeft = IsRightToLeftLayout();
                ColumnSegment result = null;
                int count = GetColumnViewportCount();
                SheetView sheetView = GetSheetView();
                int frozenColumnCount = sheetView.FrozenColumnCount;
                if (columnViewportIndex == -1
                    && ((rightToLeft ? x < GetViewportX(0) + GetViewportWidth(0, true) : GetViewportX(0) <= x) || leadingColumnsFrozen && frozenColumnCount < GetViewportLeftColumn(0))
                    && (sheetView.FrozenTrailingColumnCount == 0
                        || ((rightToLeft ? GetViewportX(0) < x : x <= GetViewportX(0) + GetViewportWidth(0, true))
                            || GetViewportRightColumn(0) < sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount
                            || GetViewportWidth(count, true) == 0)))
                {
                    result = GetColumnPane(0, true).HitTest(x, exact);
                }
                else if (columnViewportIndex > -1
                    && (rightToLeft ? GetViewportX(0) + GetViewportWidth(0, true) <= x : x < GetViewportX(0))
                    && frozenColumnCount == GetViewportLeftColumn(0))
                {
                    result = GetColumnPane(-1, true).HitTest(x, exact);
                }
                else if (columnViewportIndex == GetColumnViewportCount()
                    && ((rightToLeft ? GetViewportX(columnViewportIndex - 1) <= x : x < GetViewportX(columnViewportIndex - 1) + GetViewportWidth(columnViewportIndex - 1, true))
                        || ((rightToLeft ? x <= GetViewportX(columnViewportIndex - 1) : GetViewportX(columnViewportIndex - 1) + GetViewportWidth(columnViewportIndex - 1, true) < x) && GetViewportRightColumn(columnViewportIndex - 1) == sheetView.ColumnCount
                            || trailingColumnsFrozen && GetViewportRightColumn(columnViewportIndex - 1) < sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount - 1)))
                {
                    result = GetColumnPane(columnViewportIndex - 1, true).HitTest(x, exact);
                }
                else if ((rightToLeft ? x < GetViewportX(count - 1) : GetViewportX(count - 1) + GetViewportWidth(count - 1, true) <= x)
                    && sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount - 1 <= GetViewportRightColumn(count - 1))
                {
                    result = GetColumnPane(count, true).HitTest(x, exact);
                }
                if (result != null)
                {
                    return result;
                }
            }
            return GetColumnPane(columnViewportIndex, true).HitTest(x, exact);
        }

        /// <summary>
        /// These helpers route a row and column lookup to the matching cached layout: row header,
        /// column header, column footer or cell overflow. GetSpan and GetSpanRange are called on
        /// whichever cache is selected.
        /// </summary>
        private CellSpanInfo GetRowSpanSegment(int rowViewportIndex, int row, int column)
        {
            return GetRowSpanCache(rowViewportIndex).GetSpan(row, column);
        }

        private CellSpanInfo GetRowSpanRange(int rowViewportIndex, int row, int column)
        {
            return GetRowSpanCache(rowViewportIndex).GetSpanRange(row, column);
        }

        private CellSpanInfo GetColumnSpanSegmentForRow(int columnViewportIndex, int row, int column)
        {
            return GetColumnSpanCacheForRow(columnViewportIndex).GetSpan(row, column);
        }

        private CellSpanInfo GetColumnSpanSegment(int columnViewportIndex, int row, int column)
        {
            return GetColumnSpanCache(columnViewportIndex).GetSpan(row, column);
        }

        private CellSpanInfo GetColumnSpanRangeForRow(int columnViewportIndex, int row, int column)
        {
            return GetColumnSpanCacheForRow(columnViewportIndex).GetSpanRange(row, column);
        }

        private CellSpanInfo GetColumnSpanRange(int columnViewportIndex, int row, int column)
        {
            return GetColumnSpanCache(columnViewportIndex).GetSpanRange(row, column);
        }

        private CellSpanInfo GetSpanSegment(int rowViewportIndex, int columnViewportIndex, int row, int column)
        {
            return GetSpanCache(rowViewportIndex, columnViewportIndex, true).GetSpan(row, column);
        }

        private CellSpanInfo GetSpanRange(int rowViewportIndex, int columnViewportIndex, int row, int column)
        {
            return GetSpanCache(rowViewportIndex, columnViewportIndex, true).GetSpanRange(row, column);
        }

        /// <summary>
        /// Searches the lazily built row list from last to first, so where two zones overlap the
        /// later band wins. A band matches from max(Start, Start + Count - RESIZE_HEIGHT) up to but
        /// excluding Start + Count + RESIZE_HEIGHT. For example, a band at 20 with count 18 matches
        /// y from 38 - RESIZE_HEIGHT, never above 20, up to 38 + RESIZE_HEIGHT.
        /// </summary>
        private BandRange FindRowResizeHandle(int y)
        {
            SheetView sheetView = GetSheetView();
            RowSegmentList panes = GetRowPanes(true);
            for (int i = panes.Count - 1; i >= 0; i--)
            {
                BandRange band = panes[i];
                if (Math.Max(band.Start, band.Start + band.Count - RESIZE_HEIGHT) <= y && y < band.Start + band.Count + RESIZE_HEIGHT)
                {
                    // A match is returned only if the band's origin row is sizeable or designer
                    // behaviour is on; otherwise the search continues with earlier bands.
                    if (sheetView.GetColumnHeaderSizeable(band.Origin) || this.spreadControl.IsDesignerBehaviorEnabled)
                    {
                        return band;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Tests the top-edge zone of each band in the resize list, without the inRange variant.
        /// </summary>
        private BandRange FindRowResizeHandleAt(int y)
        {
            return FindRowResizeHandleInRange(y, false);
        }

        /// <summary>
        /// Scans the bands first to last around their top edges. The plain test matches y from
        /// Start - RESIZE_HEIGHT up to Start + min(RESIZE_HEIGHT, Count), so a short band's zone
        /// does not reach past its own end.
        /// </summary>
        private BandRange FindRowResizeHandleInRange(int y, bool inRange)
        {
            SheetView sheetView = GetSheetView();
            RowSegmentList panes = GetRowResizePanes(true);
            for (int i = 0; i < panes.Count; i++)
            {
                BandRange band = panes[i];
                if (inRange)
                {
                    // With inRange set, a band matches only when y lies in [Start, Start +
                    // RESIZE_HEIGHT) and the plain test's position or sizeable check fails for it.
                    // The third clause then needs the footer row to be sizeable or the design
                    // behaviour flag to be set.
                    if ((band.Start - RESIZE_HEIGHT > y || y >= band.Start + Math.Min(RESIZE_HEIGHT, band.Count) || !sheetView.GetColumnFooterSizeable(band.Origin) && !this.spreadControl.IsDesignerBehaviorEnabled)
                        && (band.Start <= y && y < band.Start + RESIZE_HEIGHT)
                        && (sheetView.GetColumnFooterSizeable(band.Origin) || this.spreadControl.IsDesignBehaviorEnabled))
                    {
                        return band;
                    }
                }
                else if (band.Start - RESIZE_HEIGHT <= y && y < band.Start + Math.Min(RESIZE_HEIGHT, band.Count))
                {
                    if (sheetView.GetColumnFooterSizeable(band.Origin) || this.spreadControl.IsDesignerBehaviorEnabled)
                    {
                        return band;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches column segments from last to first. In left-to-right layout the zone surrounds
        /// the segment's right edge, Start + Width, and is clipped at Start. In right-to-left
        /// layout it runs from Start - RESIZE_WIDTH to the smaller of Start + RESIZE_WIDTH and the
        /// segment's end.
        /// </summary>
        private ColumnSegment FindColumnResizeHandle(int x)
        {
            SheetView sheetView = GetSheetView();
            ColumnSegmentList panes = GetColumnPanes();
            for (int i = panes.Count - 1; i >= 0; i--)
            {
                ColumnSegment segment = panes[i];
                if (IsLeftToRight())
                {
                    if (Math.Max(segment.Start, segment.Start + segment.Width - RESIZE_WIDTH) <= x && x < segment.Start + segment.Width + RESIZE_WIDTH && (sheetView.GetRowHeaderColumnResizable(segment.Index) || this.spreadControl.IsDesignerBehaviorEnabled))
                    {
                        return segment;
                    }
                }
                else if (segment.Start - RESIZE_WIDTH <= x && x < Math.Min(segment.Start + RESIZE_WIDTH, segment.Start + segment.Width))
                {
                    if (sheetView.GetRowHeaderColumnResizable(segment.Index) || this.spreadControl.IsDesignerBehaviorEnabled)
                    {
                        return segment;
                    }
                }
            }
            return null;
        }

        private BandRange HitTestRowResize(int rowViewportIndex, int y)
        {
            return HitTestRowResizeInPane(rowViewportIndex, y, false);
        }

        /// <summary>
        /// Finds the row whose bottom edge, or hidden neighbour, lies under y in one row viewport.
        /// Touch mode widens the tolerance to 5 + HitTestHeight and also extends zones upward for
        /// every band after the first. The enhanced zero-size mode is used only when it is
        /// selected, not printing, and legacy style behaviour is off.
        /// </summary>
        private BandRange HitTestRowResizeInPane(int rowViewportIndex, int y, bool skipZeroSize)
        {
            SheetView sheetView = GetSheetView();
            RowSegmentList panes = GetRowPane(rowViewportIndex, true);
            int tolerance = IsTouchStatus ? 5 + HitTestHeight : RESIZE_HEIGHT;
            int leadingTolerance = IsTouchStatus ? tolerance : 0;
            bool enhanced = this.spreadControl.ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced && !this.spreadControl.IsPrinting && (this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            GridLayout2 layout = GetViewportLayout(true);
            int frozenRowCount = sheetView.FrozenRowCount;
            int rowViewportCount = layout.RowCount;
            int frozenTrailingRowCount = sheetView.FrozenTrailingRowCount;
            int lastRow, firstRow;
            // Sets the row range the pane may reach. The leading pane uses either the pinned
            // bounds from the layout or rows 0 to min(RowCount, FrozenRowCount) - 1. Scrolling
            // panes use the rows between the frozen leading and trailing rows. The trailing pane
            // runs from the row before the trailing frozen rows to the last row.
            if (rowViewportIndex == -1)
            {
                if (IsPinnedRowAvailable())
                {
                    firstRow = frozenRowCount > 0 ? 0 : layout.ColumnBands[0];
                    lastRow = layout.ColumnBands[layout.ColumnBands.Length - 1];
                }
                else
                {
                    lastRow = Math.Min(sheetView.RowCount, frozenRowCount) - 1;
                    firstRow = 0;
                }
            }
            else if (rowViewportIndex < rowViewportCount)
            {
                lastRow = sheetView.RowCount - frozenTrailingRowCount - 1;
                firstRow = Math.Max(0, frozenRowCount);
            }
            else
            {
                lastRow = sheetView.RowCount - 1;
                firstRow = Math.Max(0, sheetView.RowCount - frozenTrailingRowCount - 1);
            }
            if (panes.Count > 0)
            {
                BandRange band = panes[panes.Count - 1];
                if (enhanced)
                {
                    // Enhanced mode, near the last band's bottom edge: the rows after it are
                    // walked until a visible one, and the last hidden sizeable row met is returned
                    // as a zero-height band at that edge. If there is none, the last band itself
                    // is returned even without a sizeable check.
                    if (band.Origin < lastRow && y >= band.StartPlusCount && IsWithinResizeRange(y, band.Start, band.Count, true))
                    {
                        int hiddenRow = -1;
                        // NextNonPinnedIndex and PreviousNonPinnedIndex step through row indices
                        // using the frozen count and the layout's ColumnBands, so the walk goes
                        // past the indices those helpers skip.
                        int row = NextNonPinnedIndex(band.Origin, frozenRowCount, layout.ColumnBands);
                        while (row <= lastRow)
                        {
                            if (sheetView.GetRowVisible(row))
                            {
                                break;
                            }
                            if (sheetView.GetRowSizeable(row))
                            {
                                hiddenRow = row;
                            }
                            row = NextNonPinnedIndex(row, frozenRowCount, layout.ColumnBands);
                        }
                        if (hiddenRow != -1)
                        {
                            return new BandRange(hiddenRow, band.Start + band.Count, 0);
                        }
                        return band;
                    }
                    // Enhanced mode, at the first band's top edge: a hidden sizeable first row is
                    // returned as it is. Otherwise the rows before it are walked back to firstRow
                    // until a visible one, and the first hidden sizeable row found is returned as
                    // a zero-height band at that edge.
                    band = panes[0];
                    if (band.Origin >= firstRow && IsWithinResizeRange(y, band.Start, 0, true))
                    {
                        if (!sheetView.GetRowVisible(band.Origin) && sheetView.GetRowSizeable(band.Origin))
                        {
                            return band;
                        }
                        int row = PreviousNonPinnedIndex(band.Origin, frozenRowCount, layout.ColumnBands);
                        while (row >= firstRow)
                        {
                            if (sheetView.GetRowVisible(row))
                            {
                                break;
                            }
                            if (sheetView.GetRowSizeable(row))
                            {
                                return new BandRange(row, band.Start, 0);
                            }
                            row = PreviousNonPinnedIndex(row, frozenRowCount, layout.ColumnBands);
                        }
                    }
                }
                // General edge test from the last band to the first. With skipZeroSize set and the
                // Default indicator, zero-height bands are skipped. For a band at 100 with count
                // 20, without touch, y matches from max(100, 120 - RESIZE_HEIGHT) up to 120 +
                // RESIZE_HEIGHT.
                for (int i = panes.Count - 1; i >= 0; i--)
                {
                    band = panes[i];
                    if (!skipZeroSize || this.ResizeZeroIndicator != FarPoint.Win.Spread.ResizeZeroIndicator.Default || band.Count != 0)
                    {
                        // When parentView2 is set, a zero-height band also matches within the
                        // tolerance on either side of its start.
                        if (parentView2 != null && band.Count == 0 && band.Start - tolerance <= y && y < band.Start + tolerance)
                        {
                            // In touch mode a band matches without checking that its row is
                            // sizeable.
                            if (IsTouchStatus || sheetView.GetRowSizeable(band.Origin))
                            {
                                return band;
                            }
                        }
                        if (Math.Max(band.Start - (panes[0].Start < band.Start ? leadingTolerance : 0), band.Start + band.Count - tolerance) <= y && y < band.Start + band.Count + tolerance)
                        {
                            if (IsTouchStatus || sheetView.GetRowSizeable(band.Origin))
                            {
                                return band;
                            }
                        }
                    }
                }
            }
            else if (IsWithinResizeRange(y, GetViewportY(rowViewportIndex), 0, true))
            {
                for (int row = lastRow; row >= firstRow; row--)
                {
                    if (sheetView.GetRowSizeable(row))
                    {
                        if (enhanced || sheetView.GetRowVisible(row) || sheetView.RowAxisModel.GetSize(sheetView.GetModelRowFromViewRow(row)) == 0)
                        {
                            return new BandRange(row, GetViewportY(rowViewportIndex), 0);
                        }
                    }
                }
            }
            return null;
        }

        private ColumnSegment HitTestColumnResize(int columnViewportIndex, int x)
        {
            return HitTestColumnResizeInPane(columnViewportIndex, x, false);
        }

        /// <summary>
        /// Column counterpart of HitTestRowResizeInPane, with a touch tolerance of 7 + HitTestWidth
        /// and the range bounds taken from the layout's RowBands. In the enhanced branch, a match
        /// near the last segment's edge without a hidden column falls through to the general loop
        /// rather than returning the segment. The first-segment check runs only when that edge test
        /// fails.
        /// </summary>
        private ColumnSegment HitTestColumnResizeInPane(int columnViewportIndex, int x, bool skipZeroSize)
        {
            SheetView sheetView = GetSheetView();
            ColumnSegmentList panes = GetColumnPane(columnViewportIndex, true);
            int tolerance = IsTouchStatus ? 7 + HitTestWidth : RESIZE_WIDTH;
            int leadingTolerance = IsTouchStatus ? tolerance : 0;
            // The first segment is kept so the leading-tolerance tests in the loop can compare
            // each segment against it.
            ColumnSegment first = panes.Count > 0 ? panes[0] : null;
            bool enhanced = this.spreadControl.ResizeZeroIndicator == FarPoint.Win.Spread.ResizeZeroIndicator.Enhanced && !this.spreadControl.IsPrinting && (this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            GridLayout2 layout = GetViewportLayout(true);
            int frozenColumnCount = sheetView.FrozenColumnCount;
            int columnViewportCount = layout.ColumnCount;
            int frozenTrailingColumnCount = sheetView.FrozenTrailingColumnCount;
            int lastColumn, firstColumn;
            // The column range per pane follows the same three cases as the row version: the
            // leading frozen or pinned columns, the scrolling columns between the frozen ones, or
            // the trailing frozen columns.
            if (columnViewportIndex == -1)
            {
                if (IsPinnedColumnAvailable())
                {
                    firstColumn = frozenColumnCount > 0 ? 0 : layout.RowBands[0];
                    lastColumn = layout.RowBands[layout.RowBands.Length - 1];
                }
                else
                {
                    lastColumn = Math.Min(sheetView.ColumnCount, frozenColumnCount) - 1;
                    firstColumn = 0;
                }
            }
            else if (columnViewportIndex < columnViewportCount)
            {
                lastColumn = sheetView.ColumnCount - frozenTrailingColumnCount - 1;
                firstColumn = Math.Max(0, frozenColumnCount);
            }
            else
            {
                lastColumn = sheetView.ColumnCount - 1;
                firstColumn = Math.Max(0, sheetView.ColumnCount - frozenTrailingColumnCount - 1);
            }
            if (panes.Count > 0)
            {
                bool leftToRight = IsLeftToRight();
                ColumnSegment segment = panes[panes.Count - 1];
                if (enhanced)
                {
                    // Walks the columns after the last visible segment up to lastColumn, and
                    // returns the last hidden sizeable one as a zero-width segment at that
                    // segment's end.
                    if (segment.Index < lastColumn && IsWithinResizeRange(x, segment.Start, segment.Width, leftToRight))
                    {
                        int hiddenColumn = -1;
                        int col = NextNonPinnedIndex(segment.Index, frozenColumnCount, layout.RowBands);
                        while (col <= lastColumn)
                        {
                            if (sheetView.GetColumnVisible(col))
                            {
                                break;
                            }
                            if (sheetView.GetColumnSizeable(col))
                            {
                                hiddenColumn = col;
                            }
                            col = NextNonPinnedIndex(col, frozenColumnCount, layout.RowBands);
                        }
                        if (hiddenColumn != -1)
                        {
                            return new ColumnSegment(hiddenColumn, segment.Start + segment.Width, 0);
                        }
                    }
                    else
                    {
                        // Near the first segment's edge, a hidden sizeable first column is
                        // returned as it is. Otherwise earlier columns are walked back until a
                        // visible one, and the first hidden sizeable column is returned as a
                        // zero-width segment at that segment's start.
                        segment = panes[0];
                        if (segment.Index >= firstColumn && IsWithinResizeRange(x, segment.Start, 0, leftToRight))
                        {
                            if (!sheetView.GetColumnVisible(segment.Index) && sheetView.GetColumnSizeable(segment.Index))
                            {
                                return segment;
                            }
                            int col = PreviousNonPinnedIndex(segment.Index, frozenColumnCount, layout.RowBands);
                            while (col >= firstColumn)
                            {
                                if (sheetView.GetColumnVisible(col))
                                {
                                    break;
                                }
                                if (sheetView.GetColumnSizeable(col))
                                {
                                    return new ColumnSegment(col, segment.Start, 0);
                                }
                                col = PreviousNonPinnedIndex(col, frozenColumnCount, layout.RowBands);
                            }
                        }
                    }
                }
                for (int i = panes.Count - 1; i >= 0; i--)
                {
                    segment = panes[i];
                    if (!skipZeroSize || this.ResizeZeroIndicator != FarPoint.Win.Spread.ResizeZeroIndicator.Default || segment.Width != 0)
                    {
                        // Left-to-right zones surround the right edge, as in the row version. In
                        // touch mode, every segment starting after the first one also extends its
                        // zone back to its own Start.
                        if (IsLeftToRight())
                        {
                            if (Math.Max(segment.Start - (first.Start < segment.Start ? leadingTolerance : 0), segment.Start + segment.Width - tolerance) <= x && x < segment.Start + segment.Width + tolerance && (IsTouchStatus || sheetView.GetColumnSizeable(segment.Index)))
                            {
                                return segment;
                            }
                        }
                        else
                        {
                            // Right-to-left zones surround Start and end at the smaller of Start +
                            // tolerance and the segment's end. In touch mode, segments that end
                            // before the first segment's end get the leading tolerance added
                            // beyond their end.
                            int end = segment.Start + segment.Width;
                            if (segment.Start - tolerance <= x)
                            {
                                if (x < Math.Min(segment.Start + tolerance, end + (end < first.Start + first.Width ? leadingTolerance : 0)))
                                {
                                    if (IsTouchStatus || sheetView.GetColumnSizeable(segment.Index))
                                    {
                                        return segment;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (IsWithinResizeRange(x, GetViewportX(columnViewportIndex), 0, IsLeftToRight()))
            {
                for (int col = lastColumn; col >= firstColumn; col--)
                {
                    if (sheetView.GetColumnSizeable(col))
                    {
                        if (enhanced || sheetView.GetColumnVisible(col) || sheetView.ColumnAxisModel.GetSize(sheetView.GetModelColumnFromViewColumn(col)) == 0)
                        {
                            return new ColumnSegment(col, GetViewportX(columnViewportIndex), 0);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Tests whether position lies in the half-open zone [start + size - tolerance, start +
        /// size + tolerance). Tolerance is RESIZE_WIDTH, or 7 + HitTestWidth in touch mode, for
        /// rows as well as columns. Both layout branches measure around start + size. For example,
        /// start 50, size 0 and tolerance 4 give [46, 54).
        /// </summary>
        private bool IsWithinResizeRange(int position, int start, int size, bool leftToRight = true)
        {
            int tolerance = IsTouchStatus ? 7 + HitTestWidth : RESIZE_WIDTH;
            if (leftToRight)
            {
                if (start + size - tolerance <= position && position < start + size + tolerance)
                {
                    return true;
                }
            }
            else
            {
                int end = start + size;
                if (end - tolerance <= position && position < end + tolerance)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
