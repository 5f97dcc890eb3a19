/*
 * Paints a spreadsheet view onto a GDI+ Graphics in a fixed order, so each later layer draws over
 * the earlier ones. PaintView is the entry point and returns at once when layout is suspended, the
 * view is disposing or the selection is dirty. With no sheet it paints only the title, and for a
 * chart sheet it paints the titles and the chart. Otherwise it paints group and range-group areas,
 * headers, footers, cells pane by pane, extra border-engine passes, frozen lines, splitter and
 * tab-strip chrome, selection overlays and the auto-fill indicator. GetPageBreakPositions and
 * CanDrawPageBreaks supply per-pane page-break lists to the shared cell painter, and a negated
 * entry marks a break found while soft breaks were reported. The frozen-line helpers draw the
 * separators, and IsActiveCellInView with GetActiveRowViewIndex decides whether cached regions are
 * dropped and overlays drawn for nested views.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView
	{
        /// <summary>
        /// Runs as one pass over shared state: a single SpreadCellPainter is reused by every stage
        /// and re-targeted through SetRenderContext, so each stage must set its context before it
        /// paints. OutOfMemoryException and other ArgumentExceptions show the low-memory message,
        /// and ArgumentOutOfRangeException is swallowed. Any other exception is swallowed too, with
        /// a red message drawn only while layout is suspended. The native graphics wrapper is
        /// disposed on every exit.
        /// </summary>
        internal void PaintView(Graphics a)
        {
            // Returning here leaves the surface untouched; nothing is drawn or invalidated while
            // layout is suspended or the view is disposing.
            if (this.LayoutSuspended || this.isDisposing)
                return;
            // A null sheet view is valid and leads to the title-only branch further down.
            SheetView sheetView = GetSheetView();
            bool flag = false;
            if (sheetView != null)
            {
                // A dirty selection returns before any drawing or cache change, so this paint call
                // does nothing at all.
                if (sheetView.IsSelectionDirty)
                    return;
                // flag is true only for chart sheets. It picks the chart branch, turns off the
                // border-engine passes and skips the cached-region cleanup below.
                flag = ((ISheet)sheetView.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet;
            }
            // Only a top-level view (no parentView2) whose active cell is in view drops cached
            // regions. A rectangle is dropped only when it lies wholly inside the clip bounds; one
            // that is partly outside stays cached.
            if (!flag && this.parentView2 == null && this.IsActiveCellInView())
            {
                RectangleF clipBounds = a.ClipBounds;
                // Keys are gathered first and removed in a second loop, so the collection is not
                // changed while its Keys are being enumerated.
                List<Rectangle> rectangleList = new List<Rectangle>();
                foreach (Rectangle rectangle in this.cachedRegions.Keys)
                {
                    if (clipBounds.Contains((RectangleF)rectangle))
                        rectangleList.Add(rectangle);
                }
                foreach (Rectangle key in rectangleList)
                    this.cachedRegions.Remove(key);
            }
            // This wraps the same Graphics for the cell painter. The finally block disposes it
            // even when painting throws.
            GrapeCity.Native.WindowsGraphics windowsGraphics = new SpreadWindowGraphics(a, 0);
            try
            {
                if (sheetView == null)
                {
                    if (TitleInfo.Visible)
                        PaintTitle(a, false);
                }
                else
                {
                    // The fourth argument is true only when the sheet's scale mode is
                    // ZoomDpiSupport. RightToLeft and ActiveView are set once here, while
                    // SheetSubType and the page-break lists change per pass.
                    SpreadCellPainter painter = new SpreadCellPainter(windowsGraphics, a, sheetView, sheetView.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);
                    painter.RightToLeft = IsRightToLeftLayout();
                    painter.ActiveView = this;
                    // This gates every BorderLayoutEngine pass, and it is true only for non-chart
                    // sheets whose control reports enhanced borders.
                    bool useVirtualization = !flag && this.spreadControl.UsesEnhancedBorders();
                    // The engines are created lazily inside the first header passes and reused by
                    // the gridline-free passes later. Both kinds of pass run only under
                    // useVirtualization, so the later passes use engines the earlier ones created.
                    BorderLayoutEngine columnHeaderEngine = null;
                    BorderLayoutEngine columnFooterEngine = null;
                    BorderLayoutEngine rowHeaderEngine = null;
                    bool isRightToLeft = IsRightToLeftLayout();
                    // Every pane loop below runs its index from -1 through ColumnCount or RowCount
                    // inclusive, so it visits Count + 2 pane positions. For example, ColumnCount 1
                    // visits -1, 0 and 1.
                    GridLayout2 viewportMetrics = GetViewportLayout(true);
                    // Chart sheets paint the titles and then the chart only. No headers, cells or
                    // frozen lines are drawn, but the chrome section below still runs unless
                    // header painting is disabled.
                    if (flag)
                    {
                        if (TitleInfo.Visible)
                            PaintTitle(a, false);
                        if (SubTitleVisible)
                            PaintTitle(a, true);
                        PaintChartSheet(painter);
                    }
                    else
                    {
                        // Backgrounds and decorations come before the header cells, so the header
                        // passes paint on top of them.
                        if (GroupBarVisible)
                            this.PaintGroupBar(a);
                        if (!this.headerPaintingDisabled)
                        {
                            this.PaintRangeGroupCorner(a);
                            this.PaintRangeGroupLevelBoxes(a, true);
                            this.PaintRangeGroupLevelBoxes(a, false);
                        }
                        if (TitleInfo.Visible)
                            PaintTitle(a, false);
                        if (SubTitleVisible)
                            PaintTitle(a, true);
                        // One call fills the backgrounds of all three header kinds, combined as
                        // flags, before the border-engine passes draw gridlines over them.
                        if (useVirtualization)
                            PaintHeaderBackgrounds(a, WorksheetSubType.ColumnHeader | WorksheetSubType.RowHeader | WorksheetSubType.ColumnFooter);
                        PaintSheetCorner(a, 1f);
                        PaintFilterBarHeader(a);
                        if (ColumnFooterVisible)
                            PaintFooterCorner(a, 1f);
                        // spreadViewportInfo is read only later, for the pane counts used by the
                        // final border-engine cell pass.
                        SpreadViewportInfo spreadViewportInfo = GetCurrentViewportInfo();
                        if (useVirtualization)
                        {
                            // First column-header engine pass, with gridlines on. StartPainting
                            // and StopPainting bracket each pane. A second pass further down
                            // repaints these panes without gridlines and adds the selection
                            // header.
                            for (int gripCell = -1; gripCell <= viewportMetrics.ColumnCount; ++gripCell)
                            {
                                if (rowHeaderEngine == null)
                                    columnHeaderEngine = new BorderLayoutEngine((Worksheet)sheetView.Worksheet.ColumnHeader, 1.0, false, sheetView.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
                                columnHeaderEngine.StartPainting();
                                columnHeaderEngine.PaintGridlines = true;
                                SetRenderContext(painter, WorksheetSubType.ColumnHeader, 0, gripCell, columnHeaderEngine);
                                PaintHeaderRenderer(painter, false, true, true);
                                columnHeaderEngine.StopPainting();
                            }
                            // Same gridline pass for column footers, using one lazily created
                            // footer engine across all column panes.
                            for (int gripCell = -1; gripCell <= viewportMetrics.ColumnCount; ++gripCell)
                            {
                                if (columnFooterEngine == null)
                                    columnFooterEngine = new BorderLayoutEngine((Worksheet)sheetView.Worksheet.ColumnFooter, 1.0, false, sheetView.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
                                columnFooterEngine.StartPainting();
                                columnFooterEngine.PaintGridlines = true;
                                SetRenderContext(painter, WorksheetSubType.ColumnFooter, 0, gripCell, columnFooterEngine);
                                PaintHeaderRenderer(painter, false, true, true);
                                columnFooterEngine.StopPainting();
                            }
                        }
                        // Per column pane, in order: range groups (unless disabled), filter bar,
                        // column headers, then the footer at scale 1.
                        for (int gripCell = -1; gripCell <= viewportMetrics.ColumnCount; ++gripCell)
                        {
                            if (!this.headerPaintingDisabled)
                                this.PaintRangeGroups(a, gripCell, false);
                            this.PaintFilterBar(a, gripCell);
                            this.PaintColumnHeaders(painter, gripCell);
                            this.PaintColumnFooter(painter, gripCell, 1f);
                        }
                        if (!this.headerPaintingDisabled)
                            this.PaintRowRangeGroupArea(a);
                        // The layout caches are created on the first paint, sized from the row and
                        // column counts at that time, and are not re-created here on later paints.
                        if (sheetView != null)
                        {
                            if (this.rowLayoutCache == null)
                                this.rowLayoutCache = new global::SparseArray2(sheetView.RowCount);
                            if (this.columnLayoutCache == null)
                                this.columnLayoutCache = new global::SparseArray2(sheetView.ColumnCount);
                        }
                        // cellRange and flag25..flag28 describe a drop or insert marker. flag25
                        // and flag27 come from the column-group-bar branch, flag26 and flag28 from
                        // the selection branch. They go in that order to
                        // fallbackFocusIndicatorRenderer.Paint.
                        bool flag24 = false;
                        Model.CellRange cellRange = null;
                        bool flag25 = false;
                        bool flag26 = false;
                        bool flag27 = false;
                        bool flag28 = false;
                        // The marker is computed only when move markers are not being drawn, one
                        // of the two modes is active and a fallback renderer exists.
                        if (!this.drawMoveMarkers && (this.columnGroupBar || this.columnIndicatorActive) && (this.fallbackFocusIndicatorRenderer != null))
                        {
                            if (this.columnGroupBar)
                            {
                                // The marker shows only when the target lies outside the dragged
                                // block. With clickedViewColumn 5, columnPaneWidth 2 and
                                // left-to-right layout, the block test is target < 5 or target >=
                                // 8. Target 9 gives 8 with flag27, and target 3 gives 3 with
                                // flag25. In right-to-left layout the bound is 7 and the XOR swaps
                                // which side uses the +1 offset.
                                if (this.dropTargetColumn > -2 && (this.dropTargetColumn < this.clickedViewColumn || this.dropTargetColumn >= this.clickedViewColumn + this.columnPaneWidth + (!isRightToLeft ? 1 : 0)))
                                {
                                    int row = -1;
                                    if (isRightToLeft ^ this.dropTargetColumn > this.clickedViewColumn)
                                    {
                                        row = this.dropTargetColumn + (!isRightToLeft ? -1 : 1);
                                        flag27 = true;
                                    }
                                    else
                                    {
                                        row = this.dropTargetColumn;
                                        flag25 = true;
                                    }
                                    // The computed index goes in the constructor's second argument
                                    // with a count of 1. The selection branch below puts its index
                                    // in the first argument instead.
                                    cellRange = new Model.CellRange(-1, row, -1, 1);
                                }
                            }
                            else if (this.columnSelectionIndex > -1)
                            {
                                // Example: with anchorRow 4 and columnViewportCount 2, the marker
                                // appears only for an index below 4 or at least 7. Index 8 gives
                                // col 7 with flag28, and index 2 gives col 2 with flag26.
                                if (this.columnSelectionIndex < this.anchorRow || this.columnSelectionIndex >= this.anchorRow + this.columnViewportCount + 1)
                                {
                                    int col = -1;
                                    if (this.columnSelectionIndex > this.anchorRow)
                                    {
                                        col = this.columnSelectionIndex - 1;
                                        flag28 = true;
                                    }
                                    else
                                    {
                                        col = this.columnSelectionIndex;
                                        flag26 = true;
                                    }
                                    cellRange = new Model.CellRange(col, -1, 1, -1);
                                }
                            }
                            // Every branch that builds cellRange also sets one of the four flags,
                            // so flag24 is true exactly when a marker range exists.
                            flag24 = cellRange != (Model.CellRange)null && (flag25 || flag26 || flag27 || flag28);
                        }
                        // The X scale is passed for both axes to PaintCellAt below.
                        float scaleFactor = this.ScaleDimensionX;
                        if (useVirtualization)
                        {
                            // Row-header gridline pass. The row-header engine is created here and
                            // reused by the second row-header pass later.
                            for (int gripCell = -1; gripCell <= viewportMetrics.RowCount; ++gripCell)
                            {
                                if (rowHeaderEngine == null)
                                    rowHeaderEngine = new BorderLayoutEngine((Worksheet)sheetView.Worksheet.RowHeader, 1.0, false, sheetView.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
                                rowHeaderEngine.StartPainting();
                                rowHeaderEngine.PaintGridlines = true;
                                SetRenderContext(painter, WorksheetSubType.RowHeader, gripCell, 0, rowHeaderEngine);
                                PaintHeaderRenderer(painter, false, true, true);
                                rowHeaderEngine.StopPainting();
                            }
                        }
                        List<int>[] rowPageBreaks = null;
                        List<int>[] columnPageBreaks = null;
                        // Page-break lists are built only when CanDrawPageBreaks allows it.
                        // Otherwise the painter's PageBreakRows and PageBreakColumns are left
                        // unassigned in this loop.
                        if (this.CanDrawPageBreaks())
                        {
                            rowPageBreaks = this.GetPageBreakPositions(true);
                            columnPageBreaks = this.GetPageBreakPositions(false);
                        }
                        // The page-break arrays are indexed with pane + 1 because panes start at
                        // -1. A slot is null for a pane with no segments.
                        for (int gripCell = -1; gripCell <= viewportMetrics.RowCount; ++gripCell)
                        {
                            if (!this.headerPaintingDisabled)
                                this.PaintRangeGroups(a, gripCell, true);
                            this.PaintRowHeaders(painter, gripCell, 1f);
                            if (rowPageBreaks != null)
                                painter.PageBreakRows = rowPageBreaks[gripCell + 1];
                            // Despite its name, row here is the column pane index; it pairs with
                            // gripCell, the row pane, for each cell block.
                            for (int row = -1; row <= viewportMetrics.ColumnCount; ++row)
                            {
                                if (columnPageBreaks != null)
                                    painter.PageBreakColumns = columnPageBreaks[row + 1];
                                this.PaintCellAt(painter, gripCell, row, scaleFactor, scaleFactor, true);
                                if (flag24)
                                {
                                    Rectangle overflowBounds = Rectangle.Empty;
                                    // The marker range's bounds are computed for this pane pair.
                                    // An empty result means the range is not in this pane, so
                                    // nothing is drawn here.
                                    Rectangle rectangle2 = this.GetCellRangeBounds(cellRange, gripCell, row, ref overflowBounds, true);
                                    if (rectangle2 != Rectangle.Empty)
                                    {
                                        int topOffset = this.GetViewportTopOffset(gripCell);
                                        // In group-bar mode the top moves down by the pane's top
                                        // offset and the height shrinks by the same amount, so the
                                        // bottom edge stays put. For example, Y 20, height 100 and
                                        // offset 5 become Y 25, height 95, with the bottom still
                                        // at 120.
                                        if (this.columnGroupBar)
                                        {
                                            rectangle2.Y = rectangle2.Y + topOffset;
                                            rectangle2.Height = rectangle2.Height - topOffset;
                                        }
                                        this.fallbackFocusIndicatorRenderer.Paint(a, rectangle2.X, rectangle2.Y, rectangle2.Width, rectangle2.Height, flag25, flag26, flag27, flag28);
                                    }
                                }
                            }
                        }
                        // Second column-header pass with gridlines off. It skips panes with no
                        // segments and adds the column selection header. It depends on
                        // columnHeaderEngine from the first pass; il is assigned only for the
                        // Count test.
                        if (useVirtualization)
                        {
                            ColumnSegmentList il = null;
                            for (int gripCell = -1; gripCell <= viewportMetrics.ColumnCount; ++gripCell)
                            {
                                if ((il = this.GetColumnPane(gripCell, true)).Count > 0)
                                {
                                    columnHeaderEngine.StartPainting();
                                    columnHeaderEngine.PaintGridlines = false;
                                    this.SetRenderContext(painter, WorksheetSubType.ColumnHeader, 0, gripCell, columnHeaderEngine);
                                    this.PaintHeaderRenderer(painter, false, true, false);
                                    this.PaintColumnSelectionHeader(painter, gripCell);
                                    columnHeaderEngine.StopPainting();
                                }
                            }
                        }
                        // Second row-header pass, mirroring the column pass, again skipping empty
                        // panes.
                        if (useVirtualization)
                        {
                            RowSegmentList il1 = null;
                            for (int i = -1; i <= viewportMetrics.RowCount; ++i)
                            {
                                if ((il1 = this.GetRowPane(i, true)).Count > 0)
                                {
                                    rowHeaderEngine.StartPainting();
                                    rowHeaderEngine.PaintGridlines = false;
                                    this.SetRenderContext(painter, WorksheetSubType.RowHeader, i, 0, rowHeaderEngine);
                                    this.PaintHeaderRenderer(painter, false, true, false);
                                    this.PaintRowSelectionHeader(painter, i);
                                    rowHeaderEngine.StopPainting();
                                }
                            }
                            // Body border pass: every non-empty row-pane and column-pane pair gets
                            // its own engine from GetBorderLayoutEngine, with gridlines off.
                            for (int c = -1; c <= viewportMetrics.RowCount; ++c)
                            {
                                RowSegmentList il2 = this.GetRowPane(c, true);
                                if (il2.Count > 0)
                                {
                                    for (int gripCell = -1; gripCell <= viewportMetrics.ColumnCount; ++gripCell)
                                    {
                                        ColumnSegmentList il3 = this.GetColumnPane(gripCell, true);
                                        if (il3.Count > 0)
                                        {
                                            BorderLayoutEngine paneEngine = this.GetBorderLayoutEngine(sheetView, c, gripCell);
                                            paneEngine.PaintGridlines = false;
                                            this.SetRenderContext(painter, WorksheetSubType.None, c, gripCell, paneEngine);
                                            paneEngine.StartPainting();
                                            this.PaintHeaderRenderer(painter, false, true, false);
                                            paneEngine.StopPainting();
                                        }
                                    }
                                }
                            }
                            // Second column-footer pass without gridlines, over non-empty column
                            // panes only.
                            ColumnSegmentList il = null;
                            for (int gripCell = -1; gripCell <= viewportMetrics.ColumnCount; ++gripCell)
                            {
                                if ((il = this.GetColumnPane(gripCell, true)).Count > 0)
                                {
                                    columnFooterEngine.StartPainting();
                                    columnFooterEngine.PaintGridlines = false;
                                    this.SetRenderContext(painter, WorksheetSubType.ColumnFooter, 0, gripCell, columnFooterEngine);
                                    this.PaintHeaderRenderer(painter, false, true, false);
                                    this.PaintColumnSelectionHeader(painter, gripCell);
                                    columnFooterEngine.StopPainting();
                                }
                            }
                            // Final engine pass over every pane pair, empty ones included.
                            // GetSelectionBounds fills the four bounds from the pane counts, and
                            // PaintSheet then paints within them.
                            int rowPaneCount = spreadViewportInfo.RowPaneCount;
                            int columnPaneCount = spreadViewportInfo.ColumnPaneCount;
                            painter.SheetSubType = WorksheetSubType.None;
                            for (int i = -1; i <= viewportMetrics.RowCount; ++i)
                            {
                                for (int c = -1; c <= viewportMetrics.ColumnCount; ++c)
                                {
                                    BorderLayoutEngine cellEngine = this.GetBorderLayoutEngine(sheetView, i, c);
                                    this.SetRenderContext(painter, WorksheetSubType.None, i, c, cellEngine);
                                    cellEngine.StartPainting();
                                    // All four bounds start at zero because they are passed by
                                    // ref, which C# requires to be definitely assigned.
                                    int num1 = 0;
                                    int leftBoundary;
                                    int topBoundary;
                                    int width;
                                    int height = num1;
                                    width = num1;
                                    topBoundary = num1;
                                    leftBoundary = num1;
                                    this.GetSelectionBounds(painter, rowPaneCount, columnPaneCount, ref leftBoundary, ref topBoundary, ref width, ref height);
                                    this.PaintSheet(painter, true, leftBoundary, topBoundary, width, height, scaleFactor);
                                    cellEngine.StopPainting();
                                }
                            }
                        }
                        // A brush exists only when a frozen-line colour is defined. With no colour
                        // but a thickness above 1, the helpers paint only a gray band. The brush
                        // is shared by reference across up to four lines and disposed once here.
                        GrapeCity.Spreadsheet.Color frozenLineColor = ((Worksheet)sheetView.Worksheet).Options.FrozenLineColor;
                        int frozenLineThickness = ((Worksheet)sheetView.Worksheet).Options.FrozenLineThickness;
                        System.Drawing.Brush b = frozenLineColor.IsNoDefinedColor() ? (System.Drawing.Brush)null : (System.Drawing.Brush)new System.Drawing.SolidBrush(frozenLineColor.ToDrawingColor((Workbook)sheetView.Worksheet.Workbook));
                        if (b != null || frozenLineThickness > 1)
                        {
                            if (sheetView.FrozenRowCount > 0)
                                this.PaintTopFrozenLine(a, ref b, frozenLineThickness, false);
                            if (sheetView.FrozenTrailingRowCount > 0)
                                this.PaintTopFrozenLine(a, ref b, frozenLineThickness, true);
                            if (sheetView.FrozenColumnCount > 0)
                                this.PaintLeftFrozenLine(a, ref b, frozenLineThickness, false);
                            if (sheetView.FrozenTrailingColumnCount > 0)
                                this.PaintLeftFrozenLine(a, ref b, frozenLineThickness, true);
                            if (b != null)
                                b.Dispose();
                        }
                    }
                    // Chrome section, which runs for grid and chart sheets alike unless header
                    // painting is disabled. num5 is the group bar height, or 0 when the bar is
                    // hidden; it is subtracted so fills start below the group bar and the split
                    // area.
                    if (!this.headerPaintingDisabled)
                    {
                        int num5 = !this.GroupBarVisible ? 0 : this.GroupBarHeight;
                        GridLayout2 v1 = GetViewportLayout(true);
                        // The fill colour comes from the flat renderer's BackColor, otherwise the
                        // tab strip's BackColor when it is set, otherwise SystemColors.Control.
                        // Save and Restore undo the clip intersection so later chrome is not
                        // clipped.
                        if (v1.RowHeaderWidth > GetVerticalScrollBarWidth())
                        {
                            GraphicsState savedState = a.Save();
                            a.IntersectClip(new Rectangle(v1.RowHeaderX, viewportMetrics.ViewportY + num5 + viewportMetrics.SplitHeight, v1.RowHeaderWidth, v1.RowHeaderY - num5 - viewportMetrics.SplitHeight));
                            System.Drawing.Color color = SystemColors.Control;
                            FlatInterfaceRenderer flatRenderer = InterfaceRenderer as FlatInterfaceRenderer;
                            if (flatRenderer != null)
                                color = flatRenderer.BackColor;
                            else if (Owner.TabStrip.BackColor != System.Drawing.Color.Empty)
                                color = Owner.TabStrip.BackColor;
                            System.Drawing.Brush brush = (System.Drawing.Brush)new System.Drawing.SolidBrush(color);
                            a.FillRectangle(brush, v1.RowHeaderX, viewportMetrics.ViewportY + num5 + viewportMetrics.SplitHeight, v1.RowHeaderWidth, v1.RowHeaderY - num5 - viewportMetrics.SplitHeight);
                            brush.Dispose();
                            a.Restore(savedState);
                        }
                        if (v1.RowHeaderHeight > GetHorizontalScrollBarHeight())
                        {
                            GraphicsState savedState = a.Save();
                            int x;
                            int width;
                            // In right-to-left layout the band runs from the right edge of the
                            // scroll box to BodyX, extended by BodyWidth when tabs are on top. In
                            // left-to-right layout it runs from BodyX (or from 0 with tabs on top)
                            // to RowHeaderX.
                            if (isRightToLeft)
                            {
                                x = v1.RowHeaderX + v1.RowHeaderWidth;
                                width = v1.BodyX - x;
                                if (this.tabPlacement == TabStripPlacement.Top)
                                    width = width + v1.BodyWidth;
                            }
                            else
                            {
                                x = this.tabPlacement != TabStripPlacement.Top ? v1.BodyX : 0;
                                width = v1.RowHeaderX - x;
                            }
                            a.IntersectClip(new Rectangle(x, v1.RowHeaderY, width, v1.RowHeaderHeight));
                            System.Drawing.Color color = SystemColors.Control;
                            FlatInterfaceRenderer flatRenderer = InterfaceRenderer as FlatInterfaceRenderer;
                            if (flatRenderer != null)
                                color = flatRenderer.BackColor;
                            else if (Owner.TabStrip.BackColor != System.Drawing.Color.Empty)
                                color = Owner.TabStrip.BackColor;
                            System.Drawing.Brush brush = (System.Drawing.Brush)new System.Drawing.SolidBrush(color);
                            // The fill starts one pixel below the clip's top, so the separator
                            // line drawn later at RowHeaderY sits on unfilled space.
                            a.FillRectangle(brush, x, v1.RowHeaderY + 1, width, v1.RowHeaderHeight);
                            brush.Dispose();
                            a.Restore(savedState);
                        }
                        // One split box per column group along the bottom strip, and one per row
                        // group along the side.
                        for (int index = 0; index < viewportMetrics.ColumnCount; ++index)
                            this.DrawSplitBox(a, viewportMetrics.GetColumnGroupStart(index), viewportMetrics.RowHeaderY, viewportMetrics.GetColumnGroupLength(index), viewportMetrics.RowHeaderHeight);
                        for (int index = 0; index < viewportMetrics.RowCount; ++index)
                            this.DrawSplitBox(a, viewportMetrics.RowHeaderX, viewportMetrics.GetRowGroupStart(index), viewportMetrics.RowHeaderWidth, viewportMetrics.GetRowGroupLength(index));
                        // With a tab-strip renderer, the resize box is drawn only for a non-zero
                        // strip height and when the policy is Always, or AsNeeded with more than
                        // one sheet view. The extra skin strip sits left of the frozen area in
                        // right-to-left layout and right of it otherwise.
                        if (InterfaceRenderer is global::ITabStripRenderer)
                        {
                            if (viewportMetrics.RowHeaderHeight > 0 && (this.TabStripPolicyInternal == TabStripPolicy.Always || this.TabStripPolicyInternal == TabStripPolicy.AsNeeded && this.sheetViews.Count > 1))
                                ((global::ITabStripRenderer)InterfaceRenderer).PaintTabstripResizeBox(a, viewportMetrics.FrozenX, viewportMetrics.RowHeaderY, viewportMetrics.FrozenWidth, viewportMetrics.RowHeaderHeight);
                            if (this.spreadControl.ActiveSkin.TabStripExtraWidth > 0 && viewportMetrics.FrozenWidth > 0)
                            {
                                if (isRightToLeft)
                                    ((global::ITabStripRenderer)InterfaceRenderer).PaintTabStripBackground(a, viewportMetrics.FrozenX - this.spreadControl.ActiveSkin.TabStripExtraWidth, viewportMetrics.RowHeaderY, this.spreadControl.ActiveSkin.TabStripExtraWidth, viewportMetrics.RowHeaderHeight, this.tabPlacement);
                                else
                                    ((global::ITabStripRenderer)InterfaceRenderer).PaintTabStripBackground(a, viewportMetrics.FrozenX + viewportMetrics.FrozenWidth, viewportMetrics.RowHeaderY, this.spreadControl.ActiveSkin.TabStripExtraWidth, viewportMetrics.RowHeaderHeight, this.tabPlacement);
                            }
                        }
                        else
                            this.DrawSplitBox(a, viewportMetrics.FrozenX, viewportMetrics.RowHeaderY, viewportMetrics.FrozenWidth, viewportMetrics.RowHeaderHeight);
                        this.DrawScrollBoxBackground(a, viewportMetrics.RowHeaderX, viewportMetrics.RowHeaderY, viewportMetrics.RowHeaderWidth, viewportMetrics.RowHeaderHeight);
                        // Vertical separator from the top of pane -1 to the bottom of the last
                        // pane, plus one pixel. For example, a start of 30 and an end of 230 give
                        // y 30 and height 201. A visible column header moves it to y 29 with
                        // height 202.
                        if (v1.RowHeaderWidth > GetVerticalScrollBarWidth())
                        {
                            GraphicsState savedState = a.Save();
                            int num6 = v1.GetRowStart(-1);
                            int num7 = v1.GetRowStart(v1.RowCount) + v1.GetRowSize(v1.RowCount);
                            int y = num6;
                            int height1 = num7 - num6 + 1;
                            if (sheetView.ColumnHeader.Visible)
                            {
                                --y;
                                ++height1;
                            }
                            int x = v1.RowHeaderX;
                            // In right-to-left layout the line sits on the far edge of the
                            // scroll-box column.
                            if (isRightToLeft)
                                x += v1.RowHeaderWidth;
                            a.IntersectClip(new Rectangle(x, y, v1.RowHeaderWidth, height1));
                            System.Drawing.Color systemColor = SystemColors.ControlDark;
                            FlatInterfaceRenderer flatRenderer = InterfaceRenderer as FlatInterfaceRenderer;
                            if (flatRenderer != null)
                                systemColor = flatRenderer.BorderColor;
                            System.Drawing.Pen pen = new System.Drawing.Pen(systemColor, 1f);
                            a.DrawLine(pen, x, y, x, y + height1);
                            a.Restore(savedState);
                        }
                        // Horizontal separator along the top of the same band that was filled
                        // above, using the same x and width rules.
                        if (v1.RowHeaderHeight > GetHorizontalScrollBarHeight())
                        {
                            GraphicsState savedState = a.Save();
                            int num8;
                            int x2;
                            if (isRightToLeft)
                            {
                                x2 = v1.RowHeaderX + v1.RowHeaderWidth;
                                num8 = v1.BodyX - x2;
                                if (this.tabPlacement == TabStripPlacement.Top)
                                    num8 = num8 + v1.BodyWidth;
                            }
                            else
                            {
                                x2 = this.tabPlacement != TabStripPlacement.Top ? v1.BodyX : 0;
                                num8 = v1.RowHeaderX - x2;
                            }
                            a.IntersectClip(new Rectangle(x2, v1.RowHeaderY, num8, v1.RowHeaderHeight));
                            System.Drawing.Color systemColor = SystemColors.ControlDark;
                            FlatInterfaceRenderer flatRenderer = InterfaceRenderer as FlatInterfaceRenderer;
                            if (flatRenderer != null)
                                systemColor = flatRenderer.BorderColor;
                            System.Drawing.Pen pen = new System.Drawing.Pen(systemColor, 1f);
                            a.DrawLine(pen, x2, v1.RowHeaderY, x2 + num8, v1.RowHeaderY);
                            a.Restore(savedState);
                        }
                        // Draws RowCount - 1 horizontal split bars, a crossover where each meets
                        // one of the ColumnCount - 1 vertical bars, then the vertical bars. With 2
                        // row panes and 2 column panes that is one bar of each kind and one
                        // crossover.
                        for (int index = 0; index < viewportMetrics.RowCount - 1; ++index)
                        {
                            this.DrawSplitBarBorder(a, viewportMetrics.ViewportX, viewportMetrics.GetRowSpanStart(index), viewportMetrics.ViewportWidth, viewportMetrics.GetRowSpanLength(index));
                            for (int j = 0; j < viewportMetrics.ColumnCount - 1; ++j)
                                this.DrawSplitBarCrossover(a, viewportMetrics.GetColumnSpanStart(j), viewportMetrics.GetRowSpanStart(index), viewportMetrics.GetColumnSpanLength(j), viewportMetrics.GetRowSpanLength(index));
                        }
                        for (int index = 0; index < viewportMetrics.ColumnCount - 1; ++index)
                            this.DrawSplitBarBorder(a, viewportMetrics.GetColumnSpanStart(index), viewportMetrics.ViewportY + num5 + viewportMetrics.SplitHeight, viewportMetrics.GetColumnSpanLength(index), viewportMetrics.ViewportHeight - num5 - viewportMetrics.SplitHeight);
                        this.PaintTabStrip(a);
                    }
                    // Overlays are drawn through the active workbook view after all other layers,
                    // so they sit on top. As with the cache cleanup, this applies only to a
                    // top-level view whose active cell is visible.
                    if (this.parentView2 == null && this.IsActiveCellInView())
                    {
                        SpreadView workbook = this.GetActiveWorkbook();
                        workbook.PaintTouchGrippers(a);
                        workbook.PaintTableDropDownButton(a);
                        workbook.PaintValidationNote(a);
                        workbook.PaintSelectionBorders(a);
                    }
                    SpreadView activeWorkbook = this.GetActiveWorkbook();
                    // The auto-fill indicator is drawn only while restoreFocusPending is set and
                    // the indicator is not suspended.
                    if (activeWorkbook.spreadControl.restoreFocusPending && !activeWorkbook.spreadControl.autoFillIndicatorSuspended)
                    {
                        FillDirection direction;
                        int endRow;
                        int endColumn;
                        Rectangle fillRectangle = activeWorkbook.CalculateAutoFillIndicatorBounds(false, out direction, out endRow, out endColumn);
                        if (fillRectangle != Rectangle.Empty)
                        {
                            Rectangle rect = new Rectangle(viewportMetrics.ViewportX, viewportMetrics.ViewportY, viewportMetrics.ViewportX + viewportMetrics.ViewportWidth - viewportMetrics.RowHeaderWidth, viewportMetrics.ViewportY + viewportMetrics.ViewportHeight - viewportMetrics.RowHeaderHeight);
                            Region clip1;
                            using (Region region = new Region(rect))
                            {
                                // The existing clip is kept and reassigned after the image is
                                // drawn, so the temporary viewport region does not outlive this
                                // block.
                                clip1 = a.Clip;
                                a.Clip = region;
                                using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 2f))
                                {
                                    using (System.Drawing.Image image = this.GetAutoFillIndicatorImage(direction))
                                        a.DrawImage(image, fillRectangle);
                                }
                            }
                            a.Clip = clip1;
                        }
                    }
                }
            }
            catch (System.OutOfMemoryException)
            {
                // GDI+ reports many drawing failures as OutOfMemoryException. Catching it here
                // shows the low-memory message instead of letting the paint throw.
                this.PaintLowMemoryMessage(a);
            }
            catch (System.ArgumentOutOfRangeException)
            {
            }
            catch (System.ArgumentException)
            {
                // ArgumentOutOfRangeException derives from ArgumentException and is caught by the
                // earlier clause, so only other argument errors reach this handler.
                this.PaintLowMemoryMessage(a);
            }
            catch
            {
                // Any other exception is swallowed. Only while layout is suspended is a message
                // drawn, centred in clipBounds: a 400x300 area and 100x20 text put it at (150,
                // 140).
                if (this.LayoutSuspended)
                {
                    string text = global::SpreadResources.ResourceStrings2.GetString("LayoutSuspended");
                    SizeF sizeF = a.MeasureString(text, Control.DefaultFont);
                    Point point = new Point((int)(this.clipBounds.Width - sizeF.Width) / 2, (int)(this.clipBounds.Height - sizeF.Height) / 2);
                    SolidBrush solidBrush = new SolidBrush(System.Drawing.Color.Red);
                    // The clip is reset so the message is not hidden by whatever clip was active
                    // when the exception occurred.
                    a.ResetClip();
                    a.DrawString(text, Control.DefaultFont, (System.Drawing.Brush)solidBrush, (PointF)point);
                    ((System.Drawing.Brush)solidBrush).Dispose();
                }
            }
            finally
            {
                windowsGraphics.Dispose();
            }
        }

        /// <summary>
        /// Returns Count + 2 slots, with pane p stored at p + 1 and null for panes without
        /// segments. Each list holds the pixel position of every page break falling inside that
        /// pane. A position is negated when the layout manager reported soft breaks for the call
        /// that produced it.
        /// </summary>
        private List<int>[] GetPageBreakPositions(bool isRows)
        {
            var viewportMetrics = this.GetViewportLayout(true);
            List<int>[] mInPageBreak = new List<int>[isRows ? viewportMetrics.RowCount + 2 : viewportMetrics.ColumnCount + 2];
            SheetView worksheetView = GetSheetView();
            LayoutManager layoutManager = worksheetView.Worksheet.LayoutManager;
            PrintInfo printInfo = worksheetView.PrintInfo;
            // A print zoom of 0 falls back to the sheet's own zoom factor.
            double num1 = printInfo.ZoomFactor != 0 ? (double)printInfo.ZoomFactor : worksheetView.ZoomFactor;
            RectangleF printDimension = this.spreadControl.GetPrintRectangle(worksheetView);
            bool hasSoftBreaks = false;

            if (isRows)
            {
                float height = printDimension.Height;
                for (int x = -1; x <= viewportMetrics.RowCount; ++x)
                {
                    var rangeList = this.GetRowPane(x, true);
                    if (rangeList.Count > 0)
                    {
                        List<int> list = new List<int>();
                        int startRow = rangeList[0].Origin;
                        int endRow = rangeList[rangeList.Count - 1].Origin;

                        // Breaks are walked from index 0 with the printable height. Breaks before
                        // the pane's first row are skipped, but the walk continues until a break
                        // is negative or past the pane's last row.
                        int pageBreak = layoutManager.GetNextPageBreak(0, height, num1, true, out hasSoftBreaks);
                        while (pageBreak >= 0 && pageBreak <= endRow)
                        {
                            if (pageBreak >= startRow)
                            {
                                var znRowInfo2 = rangeList.GetSegment(pageBreak);
                                // A break inside the range with no matching segment ends the walk
                                // for this whole pane, not just this break.
                                if (znRowInfo2 == null)
                                    break;

								var index = znRowInfo2.Start;
								// DrawPageBreakLines draws a negative entry as a solid line at its
								// absolute value, and a non-negative entry as a dashed line.
								if (hasSoftBreaks)
								{
									index = -index;
								}
								list.Add(index);
							}
                            pageBreak = layoutManager.GetNextPageBreak(pageBreak, height, num1, true, out hasSoftBreaks);
                        }
                        mInPageBreak[x + 1] = list;
                    }
                }
            }
            else
            {
                float width = printDimension.Width;
                // Column breaks double the zoom value when the worksheet displays formulas; row
                // breaks are never doubled.
                if (((Worksheet)worksheetView.Worksheet).View.DisplayFormulas)
                    num1 *= 2.0;
                bool isRightToLeft = IsRightToLeftLayout();
                for (int y = -1; y <= viewportMetrics.ColumnCount; ++y)
                {
                    var columnList = this.GetColumnPane(y, true);
                    if (columnList.Count > 0)
                    {
                        List<int> list = new List<int>();
                        int startColumn = columnList[0].Index;
                        int endColumn = columnList[columnList.Count - 1].Index;

                        int pageBreak = layoutManager.GetNextPageBreak(0, width, num1, false, out hasSoftBreaks);
                        while (pageBreak >= 0 && pageBreak <= endColumn)
                        {
                            if (pageBreak >= startColumn)
                            {
                                var colInfo2 = columnList.GetSegment(pageBreak);
                                if (colInfo2 == null)
                                    break;

								// In right-to-left layout the segment's End is recorded instead of
								// its Start.
								var index = isRightToLeft ? colInfo2.End : colInfo2.Start;
                                if (hasSoftBreaks)
                                {
                                    index = -index;
                                }
                                list.Add(index);
                            }
                            pageBreak = layoutManager.GetNextPageBreak(pageBreak, width, num1, false, out hasSoftBreaks);
                        }
                        mInPageBreak[y + 1] = list;
                    }
                }
            }
            return mInPageBreak;
        }

        /// <summary>
        /// Returns true only when IsSheetViewMissing is true, Excel-compatible printing is on, no
        /// best-fit option is set, page breaks are displayed and fit-to-pages is off. Pinned
        /// indexes after the frozen area on either axis also force false.
        /// </summary>
        private bool CanDrawPageBreaks()
        {
            SheetView worksheetView = this.GetSheetView();
            PrintInfo pageInfo = worksheetView.PrintInfo;
            bool flag = this.IsSheetViewMissing() && this.spreadControl.Features.ExcelCompatiblePrinting && (!pageInfo.BestFitCols && !pageInfo.useBestFitCols && !worksheetView.PrintInfo.BestFitRows) && (((IWorksheet)worksheetView.Worksheet).DisplayPageBreaks && !((Worksheet)worksheetView.Worksheet).PageSetup.FitToPages);
            if (flag && (worksheetView.GetPinnedIndexesAfterFrozen(true).Length != 0 || worksheetView.GetPinnedIndexesAfterFrozen(false).Length != 0))
                flag = false;
            return flag;
        }

        /// <summary>
        /// intList1 gives horizontal lines across the pane width, and intList2 gives vertical lines
        /// across its height. It returns early when both lists are null or empty, or when
        /// IsSheetViewMissing returns false. With a print area set, the clip is narrowed to it and
        /// restored at the end.
        /// </summary>
        private void DrawPageBreakLines(Graphics a, int viewIndex, int gripCell, List<int> intList1, List<int> intList2)
        {
            if ((intList1 == null || intList1.Count == 0) && (intList2 == null || intList2.Count == 0) || !this.IsSheetViewMissing())
                return;

            int viewportX = this.GetViewportX(gripCell);
            int viewportY = this.GetViewportY(viewIndex);
            int viewportWidth = this.GetViewportWidth(gripCell, false);
            int viewportHeight = this.GetViewportHeight(viewIndex, false);
            SheetView worksheetView = this.GetSheetView();
            var referencePrintArea = ((Worksheet)worksheetView.Worksheet).PageSetup.PrintArea;
            Region region = (Region)null;
            // The previous clip is saved only when a print area exists, so the final restore
            // happens only in that case.
            if (!referencePrintArea.IsEmpty())
            {
                region = a.Clip;
                a.IntersectClip(this.GetCellRangeRectangle(new Model.CellRange(referencePrintArea), viewIndex, gripCell, true, false));
            }
            // An empty clip, such as a print area outside this pane, skips all drawing.
            if (!a.ClipBounds.IsEmpty)
            {
                System.Drawing.Brush brush = (System.Drawing.Brush)new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(158, 158, 158));
                System.Drawing.Pen pen1 = new System.Drawing.Pen(brush);
                System.Drawing.Pen pen2 = new System.Drawing.Pen(brush);
                // Custom dash lengths scale with pen width. At width 1 the pattern is a 4.5-pixel
                // dash and a 1.5-pixel gap, phased by the pane's left offset.
                pen2.DashStyle = DashStyle.Custom;
                pen2.DashPattern = new float[2]
                {
          4.5f,
          1.5f
                };
                pen2.DashOffset = (float)this.GetViewportLeftOffset(gripCell);
                if (intList1 != null && intList1.Count > 0)
                {
                    for (int index = 0; index < intList1.Count; ++index)
                    {
                        int num = intList1[index];
                        if (num < 0)
                            a.DrawLine(pen1, viewportX, -num, viewportX + viewportWidth, -num);
                        else
                            a.DrawLine(pen2, viewportX, num, viewportX + viewportWidth, num);
                    }
                }
                if (intList2 != null && intList2.Count > 0)
                {
                    var index1 = 0;
                    // For the vertical lines the dash phase switches to the row pane's top offset.
                    pen2.DashOffset = (float)this.GetViewportTopOffset(viewIndex);
                    for (; index1 < intList2.Count; ++index1)
                    {
                        int num = intList2[index1];
                        if (num < 0)
                            a.DrawLine(pen1, -num, viewportY, -num, viewportY + viewportHeight);
                        else
                            a.DrawLine(pen2, num, viewportY, num, viewportY + viewportHeight);
                    }
                }
                brush.Dispose();
                pen1.Dispose();
                pen2.Dispose();
            }
            if (region == null)
                return;
            a.Clip = region;
        }

        /// <summary>
        /// A leading line ends at the header's bottom edge: HeaderY 40, HeaderHeight 60 and
        /// thickness 2 give y 98, covering rows 98 and 99. A trailing line starts one pixel above
        /// FooterY. The line spans the full viewport width.
        /// </summary>
        private void PaintTopFrozenLine(System.Drawing.Graphics a, ref System.Drawing.Brush b, int height, bool isTrailing)
        {
            var viewportMetrics = this.GetViewportLayout(true);
            int y;
            if (isTrailing)
                y = viewportMetrics.FooterY - 1;
            else
                y = viewportMetrics.HeaderY + viewportMetrics.HeaderHeight - height;
            int x = viewportMetrics.ViewportX;
            int width = viewportMetrics.ViewportWidth;
            if (b != null)
            {
                // For a brush that is not fully opaque solid colour, the gray area is painted
                // first so the colour blends over gray.
                if (!(b is SolidBrush) || ((SolidBrush)b).Color.A != byte.MaxValue)
                    this.PaintGrayArea(a, x, y, width, height);
                a.FillRectangle(b, new Rectangle(x, y, width, height));
            }
            else
            {
                // With no colour, a thickness of 1 draws nothing. A thicker line gets gray below
                // its first pixel row: thickness 3 leaves row y and fills y+1 and y+2.
                if (height <= 1)
                    return;
                this.PaintGrayArea(a, x, y + 1, width, height - 1);
            }
        }

        /// <summary>
        /// Height runs from ViewportY to the bottom of the scroll area. In right-to-left layout a
        /// leading line starts at HeaderX and a trailing one ends at the footer's far edge plus
        /// one. In left-to-right layout a leading line ends at the header's right edge and a
        /// trailing one starts one pixel left of FooterX.
        /// </summary>
        private void PaintLeftFrozenLine(System.Drawing.Graphics a, ref System.Drawing.Brush b, int width, bool isTrailing)
        {
            GridLayout2 viewportMetrics = this.GetViewportLayout(true);
            int y = viewportMetrics.ViewportY;
            int height = viewportMetrics.ScrollY + viewportMetrics.ScrollHeight - y;
            int x;
            if (IsRightToLeftLayout())
            {
                if (isTrailing)
                    x = viewportMetrics.FooterX + viewportMetrics.FooterWidth - width + 1;
                else
                    x = viewportMetrics.HeaderX;
            }
            else if (isTrailing)
                x = viewportMetrics.FooterX - 1;
            else
                x = viewportMetrics.HeaderX + viewportMetrics.HeaderWidth - width;
            if (b != null)
            {
                if (!(b is SolidBrush) || ((SolidBrush)b).Color.A != byte.MaxValue)
                    this.PaintGrayArea(a, x, y, width, height);
                a.FillRectangle(b, new Rectangle(x, y, width, height));
            }
            else
            {
                // With no colour, the gray band skips one edge column: the rightmost in
                // right-to-left layout, the leftmost otherwise. A width of 1 draws nothing.
                if (width <= 1)
                    return;
                if (IsRightToLeftLayout())
                    this.PaintGrayArea(a, x, y, width - 1, height);
                else
                    this.PaintGrayArea(a, x + 1, y, width - 1, height);
            }
        }

        /// <summary>
        /// Returns true when the active sheet is not nested (index -1). Otherwise it returns true
        /// only if the parent row is found in a root row pane.
        /// </summary>
        private bool IsActiveCellInView()
        {
            int parentParentRowIndex = this.GetActiveRowViewIndex();
            bool flag = true;
            if (parentParentRowIndex != -1)
            {
                flag = false;
                SpreadView rootWorkbook = this.GetRootWorkbook();
                GridLayout2 viewportMetrics = rootWorkbook.GetViewportLayout(true);
                // Row panes are searched from -1 through the trailing pane at RowCount. The row
                // counts as visible only if it starts before the end of its pane.
                for (int c = -1; c <= viewportMetrics.RowCount; ++c)
                {
                    RowSegmentList rowRangeList = rootWorkbook.GetRowPane(c, true);
                    // A pane is considered only when the row lies between the Origin of its first
                    // and last segment. The first such pane decides the result, because both
                    // outcomes break out of the loop.
                    if (rowRangeList != null && rowRangeList.Count > 0 && parentParentRowIndex >= rowRangeList[0].Origin && parentParentRowIndex <= rowRangeList[rowRangeList.Count - 1].Origin)
                    {
                        BandRange rowInfo = null;
                        for (int index = 0; index < rowRangeList.Count; ++index)
                        {
                            if (rowRangeList[index].Origin == parentParentRowIndex)
                            {
                                rowInfo = rowRangeList[index];
                                break;
                            }
                        }
                        if (rowInfo != null)
                        {
                            int num1 = viewportMetrics.GetRowStart(c);
                            int num2 = viewportMetrics.GetRowSize(c);
                            if (rowInfo.Start >= num1 + num2)
                                break;
                            flag = true;
                            break;
                        }
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Walks up the parent chain from the active sheet view. For root, then child, then
        /// grandchild, it steps from the grandchild to the child and returns
        /// root.GetViewRowFromModelRow(child.ParentRowIndex). A view with no parent yields -1.
        /// </summary>
        private int GetActiveRowViewIndex()
        {
            SheetView sheetView = this.GetActiveWorkbook().GetSheetView();
            if (sheetView != null && sheetView.Parent != null)
            {
                for (; sheetView.Parent != null; sheetView = sheetView.Parent)
                {
                    if (sheetView.Parent.Parent == null)
                        return sheetView.Parent.GetViewRowFromModelRow(sheetView.ParentRowIndex);
                }
            }
            return -1;
        }
	}
}
