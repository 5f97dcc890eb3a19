/*
 * Manages the row and column panes (viewports) of a SpreadView: it scrolls a row pane to a new top
 * row and offset, adds and removes panes on any sheet, and draws split bars, crossovers and split
 * boxes. ScrollViewportRow first clamps the requested top row according to the scroll mode. It
 * then stops pending edits, stores the new position in the SpreadViewportInfo of the active sheet,
 * and repaints by moving window pixels where it can and invalidating elsewhere. AddViewport and
 * RemoveViewport rebuild the per-pane arrays of a SpreadViewportInfo with one more or one fewer
 * entry, and reset layout and scroll bars only when that sheet is the active one. The drawing
 * helpers fall back to system colors when no InterfaceRenderer is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// SpreadViewを表します。
    /// </summary>
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// 指定した行ビューポートの先頭行と上端オフセットを設定します。
        /// </summary>
        /// <param name="rowPane">行ビューポート。</param>
        /// <param name="topRow">先頭行。</param>
        /// <param name="topOffset">上端オフセット。</param>
        /// <param name="skipFilterBarStop">フィルタバーの編集終了を行わない場合はtrue。</param>
        /// <param name="skipCellEditStop">セルの編集終了を行わない場合はtrue。</param>
        /// <param name="force">変更がなくても更新する場合はtrue。</param>
        /// <param name="allowHeaderPane">ヘッダのビューポート(-1)を許可する場合はtrue。</param>
        private void ScrollViewportRow(int rowPane, int topRow, int topOffset, bool skipFilterBarStop, bool skipCellEditStop, bool force, bool allowHeaderPane = false)
        {
            // The flag is set to true only around the ResetLayout call near the end of this
            // method, when the row header is auto-sized, so any scroll requested while that reset
            // runs returns here without doing anything.
            if (isAdjustingRowHeaderWidth)
            {
                return;
            }
            // An open tool strip drop-down of the control is closed before anything else, even if
            // the call later returns without scrolling.
            if ((object)spreadControl != null && (object)spreadControl.toolStripDropDown != null)
                spreadControl.toolStripDropDown.Close();
            // The drag-fill menu is invalidated and its origin cleared on every call that gets
            // this far, including calls that stop at the checks below.
            InvalidateDragFillMenu();
            dragFillOrigin = Point.Empty;
            SheetView activeSheet = GetSheetView();
            // Pane -1 is the header pane and is accepted only when allowHeaderPane is true; with
            // the default false, rowPane -1 returns here, and any index below -1 always does. A
            // missing sheet view also ends the call.
            if (activeSheet == null || rowPane < (allowHeaderPane ? -1 : 0))
            {
                return;
            }
            // The editor overlay is updated and the cell edit ended before the pane index is
            // checked against the pane count, so these two calls run even for an index that turns
            // out to be out of range.
            UpdateEditorOverlay(activeSheet, false, false);
            EndCellEdit();
            SpreadViewportInfo viewport = GetCurrentViewportInfo();
            bool isChartsheet = activeSheet.Worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet;
            // An index at or past RowPaneCount names no pane; with two row panes only 0 and 1 (and
            // -1 when allowed) get past this check.
            if (rowPane >= viewport.RowPaneCount)
            {
                return;
            }
            int oldTopRow = viewport.GetTopRow(rowPane);
            // For a sheet that is not a chart sheet and whose row visibility is not available, the
            // call ends whenever the current top row is within RowCount.
            if (!isChartsheet && !activeSheet.IsRowVisibleAvailable && (oldTopRow <= activeSheet.RowCount))
            {
                return;
            }
            if (InputState != null && InputState.IsVisible)
                InputState.HideFilterList();
            // rowScrolling selects row-unit scrolling, where the requested row is clamped against
            // row counts. In the other mode the target is turned into a pixel position through
            // contentVerticalLayoutEngine and mapped back to a row and an in-row offset.
            bool rowScrolling = HasVerticalChildRelations() || activeSheet.IsChartsheet;
            // changed starts true when forced or when the top row differs; an offset-only
            // difference is added just below, and only in some modes.
            bool changed = force || (oldTopRow != topRow);
            // An offset change counts only for the frozen pane, in pixel mode, or on a chart
            // sheet. In row mode a new topOffset with the same row does not count as a change.
            if (rowPane == frozenRowPane || !rowScrolling || activeSheet.IsChartsheet)
            {
                changed |= topOffset != GetViewportTopOffset(rowPane);
            }
            if (changed)
            {
                if (deferInvalidate)
                {
                    // Deferred invalidations are flushed before the stored position changes.
                    FlushPendingInvalidations(true);
                }
                // activeView is the workbook's active spread view, which may be another view than
                // this one; its filter bar and cell edit are also stopped below.
                SpreadView activeView = GetRootWorkbook().activeSpreadView;
                int newTopRow;
                // In the Middle overflow mode the row is only capped at the last row, with no
                // lower bound and no scroll bar limit; RowCount 100 and topRow 150 give 99.
                if (overflowMode == SpreadView.Alignment2.Middle)
                {
                    newTopRow = Math.Min(activeSheet.RowCount - 1, topRow);
                }
                else
                {
                    // minimumRow is the first row a content pane may start at: 0 when
                    // HasSheetView() is true, otherwise FrozenRowCount.
                    int minimumRow = HasSheetView() ? 0 : activeSheet.FrozenRowCount;
                    if (rowScrolling)
                    {
                        if (rowPane >= 0)
                        {
                            int maximumRow;
                            if (verticalScrollBars != null)
                            {
                                // The largest top a scroll bar can reach is Maximum - LargeChange
                                // + 1; Maximum 120 with LargeChange 21 gives 100. If the target
                                // lies beyond that and ScrollBarShowMax is off, the layout maximum
                                // from GetRowScrollMaximumFor is used instead.
                                maximumRow = verticalScrollBars[rowPane].Maximum - verticalScrollBars[rowPane].LargeChange + 1;
                                if (topRow > maximumRow && !ScrollBarShowMax)
                                {
                                    maximumRow = GetRowScrollMaximumFor(rowPane, true);
                                }
                            }
                            else
                            {
                                // Without scroll bars the maximum comes from the layout alone.
                                maximumRow = GetRowScrollMaximumFor(rowPane, true);
                            }
                            // While layout is suspended only the lower bound applies. With
                            // minimumRow 2 and maximum 100, topRow 1 gives 2 and topRow 150 gives
                            // 100, or 150 when suspended.
                            newTopRow = LayoutSuspended ? Math.Max(minimumRow, topRow) : Math.Max(minimumRow, Math.Min(topRow, maximumRow));
                        }
                        else
                        {
                            // For the header pane the row is capped below the first scrollable
                            // row; minimumRow 3 gives at most 2.
                            newTopRow = Math.Min(topRow, minimumRow - 1);
                        }
                    }
                    else
                    {
                        // A target above the scrollable rows drops the offset. A content pane
                        // snaps to minimumRow, while the header pane keeps the requested row.
                        if (topRow < minimumRow)
                        {
                            topOffset = 0;
                            newTopRow = rowPane >= 0 ? minimumRow : topRow;
                        }
                        else
                        {
                            // Pixel mode: the target becomes the pixel top of the row plus the
                            // non-negative offset, capped at the pane's scroll maximum. Row 10
                            // starting at 200 px with offset 15 gives 215, unless the maximum is
                            // smaller.
                            topOffset = Math.Max(topOffset, 0);
                            newTopRow = Math.Max(0, Math.Min(topRow, activeSheet.RowCount - 1));
                            int position = Math.Min(contentVerticalLayoutEngine.GetItemBounds(newTopRow).Top + topOffset, GetRowScrollMaximumFor(rowPane, true));
                            int remainder;
                            if (minimumRow > 0)
                            {
                                // With frozen rows the position may not go above the pixel top of
                                // the first unfrozen row.
                                int frozenBottom = contentVerticalLayoutEngine.GetItemBounds(minimumRow).Top;
                                position = Math.Max(frozenBottom, position);
                            }
                            // The pixel position is mapped back to a row; remainder receives how
                            // far into that row the position falls.
                            newTopRow = contentVerticalLayoutEngine.FindIndexWithSize(position, out remainder);
                            // If the position falls exactly on a row edge, the search found a row
                            // other than the one asked for, and the aligned lookup at that
                            // position returns the requested row, then the requested row is kept.
                            if (remainder == 0 && newTopRow != topRow && contentVerticalLayoutEngine.FindIndexAligned(position, false) == topRow)
                            {
                                newTopRow = topRow;
                            }
                            // If the found row is at or before the requested row, the offset
                            // becomes the remainder; otherwise the offset is capped by the
                            // remainder. Found row 10 with remainder 15, for a request of row 10,
                            // gives offset 15.
                            topOffset = topRow >= newTopRow ? remainder : Math.Min(topOffset, remainder);
                            // A result inside the frozen rows is pushed back to minimumRow with no
                            // offset.
                            if (newTopRow < minimumRow)
                            {
                                newTopRow = minimumRow;
                                topOffset = 0;
                            }
                        }
                        // Only in pixel mode does topRow take the clamped row here; in the Middle
                        // and row-scrolling branches it still holds the requested value for the
                        // code below.
                        topRow = newTopRow;
                    }
                }
                // When IsSheetViewMissing() is true, an annotation resize or pan in progress is
                // ended before the rows move.
                if (IsSheetViewMissing())
                {
                    if (spreadControl.AnnotationHandler.IsTracking)
                    {
                        spreadControl.AnnotationHandler.EndResize();
                    }
                    else if (spreadControl.AnnotationHandler.IsPanning)
                    {
                        spreadControl.AnnotationHandler.EndPanning();
                    }
                }
                // Filter bar editing is stopped only when the row or offset really moves. If this
                // view or the active view refuses to stop editing, the scroll is abandoned with
                // nothing stored.
                if (oldTopRow != newTopRow || viewport.GetTopOffset(rowPane) != topOffset)
                {
                    if (!skipFilterBarStop)
                    {
                        if (FilterBarEditMode && !StopFilterBarEditing())
                        {
                            return;
                        }
                        if ((object)activeView != (object)this && activeView != null && activeView.FilterBarEditMode && !activeView.StopFilterBarEditing())
                        {
                            return;
                        }
                    }
                }
                // The active view's cell edit must stop as well, unless a formula editor exists,
                // edit mode is permanent or skipCellEditStop is set; a refusal abandons the
                // scroll.
                if ((object)formulaEditor == null && !EditModePermanentInternal && activeView != null && !skipCellEditStop && !activeView.StopCellEditing())
                {
                    return;
                }
                // An active hosted child control is deactivated before the rows move.
                if ((object)spreadControl != null && (object)spreadControl.ActiveChildControl != null && (object)spreadControl.ActiveSheet != null && spreadControl.ActiveSheet.ControlContainer != null)
                {
                    spreadControl.ActiveSheet.ControlContainer.DeactivateChildControl(null);
                }
                // The stored top row is read again after the filter and edit calls, and the jump
                // size below is measured from this value.
                oldTopRow = viewport.GetTopRow(rowPane);
                SpreadChildControlContainer controlContainer = activeSheet.ControlContainer;
                // A jump of more than one row clears the child controls' view states and the
                // drawing container's pane states, while a one-row step keeps them; 10 to 11 keeps
                // them and 10 to 13 clears them.
                if (controlContainer != null && Math.Abs(topRow - oldTopRow) > 1)
                {
                    controlContainer.ClearViewStates();
                }
                SpreadShapesContainer drawingContainer = activeSheet.DrawingContainer;
                if ((object)drawingContainer != null && Math.Abs(topRow - oldTopRow) > 1)
                {
                    drawingContainer.ClearPaneStates();
                }
                // When a data validation prompt note exists, the cells under its rectangle are
                // invalidated, if GetCellRange finds a range for it.
                if ((object)activeSheet.dataValidationNote != null && (object)activeSheet.dataValidationNote.PromptText != null)
                {
                    if (Math.Abs(topRow - (activeSheet.ActiveRowIndex - oldTopRow)) > -1 || (object)activeSheet.ValidationsInternal != null && activeSheet.ValidationsInternal.IsScrolled)
                    {
                        CellRange noteRange = activeSheet.dataValidationNote.GetCellRange(activeSheet.dataValidationNote.Rectangle, true);
                        if (noteRange != null)
                        {
                            InvalidateCells(noteRange.Row, noteRange.Column, noteRange.RowCount, noteRange.ColumnCount);
                        }
                    }
                }
                // With layout suspended only the stored position changes: no scroll bars, repaint,
                // event or child view work follows. TopOffset is indexed from 0, so the header
                // pane -1 does not store an offset.
                if (LayoutSuspended)
                {
                    viewport.SetTopRow(rowPane, newTopRow);
                    if (rowPane >= 0)
                    {
                        viewport.TopOffset[rowPane] = topOffset;
                    }
                    viewport.UpdatedViewportVirtualY(activeSheet);
                }
                else
                {
                    // originalOffset and lastBandOrigin are taken before the position changes and
                    // are passed to InvalidateRowRange at the end. rowBandLists is indexed by
                    // rowPane + 1, so the header pane -1 uses entry 0.
                    int previousOffset = 0;
                    int originalOffset = GetViewportTopOffset(rowPane);
                    int lastBandOrigin = -1;
                    if (isVirtualRowMode && rowBandLists != null && (object)rowBandLists[rowPane + 1] != null && rowBandLists[rowPane + 1].Count > 0)
                    {
                        BandRange lastBand = rowBandLists[rowPane + 1][rowBandLists[rowPane + 1].Count - 1];
                        lastBandOrigin = lastBand.Origin;
                    }
                    // In pixel mode, the frozen pane or a chart sheet, a call that leaves both row
                    // and offset as they are ends here unless forced. previousOffset keeps the old
                    // offset for the scroll delta and the header-width check below.
                    if (rowPane == frozenRowPane || !rowScrolling || activeSheet.IsChartsheet)
                    {
                        if (!force && viewport.GetTopRow(rowPane) == newTopRow && topOffset == GetViewportTopOffset(rowPane))
                        {
                            return;
                        }
                        previousOffset = GetViewportTopOffset(rowPane);
                        SetViewportTopOffsetInternal(rowPane, topOffset);
                    }
                    else
                    {
                        // In row mode only a row change matters, and the offset is set to 0.
                        if (viewport.GetTopRow(rowPane) == newTopRow)
                        {
                            return;
                        }
                        topOffset = 0;
                    }
                    // previousTopRow is the row before the new one is stored; the scroll
                    // direction, the row header repaint and the top-change event all compare
                    // against it.
                    int previousTopRow = viewport.GetTopRow(rowPane);
                    viewport.SetTopRow(rowPane, newTopRow);
                    // Moving the header pane resets the whole layout, and moving pane 0 clears
                    // activeScrollBarIndex2.
                    if (rowPane == -1)
                    {
                        ResetLayout();
                    }
                    if (rowPane == 0)
                    {
                        activeScrollBarIndex2 = -1;
                    }
                    viewport.UpdatedViewportVirtualY(activeSheet);
                    // With a parent view, a zero-width row header and an unchanged offset, the
                    // call stops once the new row is stored and the layout fetched.
                    GridLayout2 layout = GetViewportLayout(true);
                    if (Parent != null && layout.RowHeaderWidth == 0 && previousOffset == topOffset)
                    {
                        return;
                    }
                    // topRow is read back from the viewport, so it now holds the row actually
                    // stored. topBand is the band segment found for that row in the pane's band
                    // list, or null when there is no list.
                    topRow = viewport.GetTopRow(rowPane);
                    BandRange topBand = null;
                    if (rowBandLists != null && (object)rowBandLists[rowPane + 1] != null)
                    {
                        topBand = rowBandLists[rowPane + 1].GetSegment(topRow);
                    }
                    // Outside the column group bar and column indicator modes, the header and
                    // footer cells over each selected column range are invalidated and the row
                    // layout is reset with both flags false. Otherwise the reset gets both flags
                    // true.
                    if (!columnGroupBar && !columnIndicatorActive)
                    {
                        CellRange[] selections = activeSheet.GetSelections();
                        for (int selectionIndex = 0; selectionIndex < selections.Length; selectionIndex++)
                        {
                            InvalidateColumnHeaderCells(-1, selections[selectionIndex].Column, -1, selections[selectionIndex].ColumnCount);
                            InvalidateColumnFooterCells(-1, selections[selectionIndex].Column, -1, selections[selectionIndex].ColumnCount);
                        }
                        ResetRowLayoutCore(false, false);
                    }
                    else
                    {
                        ResetRowLayoutCore(true, true);
                    }
                    // The pane's vertical scroll bar is moved to match the new position; on a
                    // chart sheet its value is derived from the offset through ValueToPosition.
                    if (rowPane >= 0 && verticalScrollBars != null)
                    {
                        SpreadVScrollBar scrollBar = verticalScrollBars[rowPane];
                        if (isChartsheet)
                        {
                            scrollBar.Value = scrollBar.ValueToPosition(topOffset);
                        }
                        else
                        {
                            // In pixel mode the scroll bar maximum is a pixel value, so FindIndex
                            // turns it into a row before capping. In row mode it is used as a row
                            // count directly.
                            int maximumValue = scrollBar.Maximum - scrollBar.LargeChange + 1;
                            if (!rowScrolling)
                            {
                                topRow = Math.Max(0, Math.Min(topRow, contentVerticalLayoutEngine.FindIndex(maximumValue)));
                            }
                            else
                            {
                                topRow = Math.Max(0, Math.Min(topRow, maximumValue));
                            }
                            // With ScrollBarShowMax in pixel mode, Maximum is widened to the
                            // bottom of the content whenever it differs from the reachable top.
                            if (maximumValue != scrollBar.Maximum && ScrollBarShowMax && !rowScrolling)
                            {
                                scrollBar.Maximum = contentVerticalLayoutEngine.GetContentBounds().Bottom;
                            }
                            if (rowScrolling)
                            {
                                // Row mode: the scroll bar value is the row index itself, clamped
                                // into [Minimum, Maximum]. Minimum 0, Maximum 50 and row 60 set
                                // the value to 50.
                                topRow = Math.Max(Math.Min(topRow, scrollBar.Maximum), scrollBar.Minimum);
                                if (scrollBar.Minimum <= topRow && topRow <= scrollBar.Maximum)
                                {
                                    scrollBar.Value = topRow;
                                }
                            }
                            else
                            {
                                // Pixel mode: the value is the pixel top of the new row plus the
                                // pane offset, at least 0 and at most Maximum - LargeChange + 1. A
                                // row top of 300, offset 8, Maximum 1000 and LargeChange 200 give
                                // 308.
                                int scrollValue = Math.Min(scrollBar.Maximum - scrollBar.LargeChange + 1, Math.Max(0, contentVerticalLayoutEngine.GetItemBounds(newTopRow).Top + GetViewportTopOffset(rowPane)));
                                if (scrollBar.Minimum <= scrollValue && scrollValue <= scrollBar.Maximum)
                                {
                                    scrollBar.Value = scrollValue;
                                }
                                // topRow is then raised to at least the row found at the scroll
                                // bar's Minimum.
                                int firstRow = contentVerticalLayoutEngine.FindIndexAligned(scrollBar.Minimum, false);
                                topRow = Math.Max(topRow, firstRow);
                            }
                        }
                    }
                    // Moving window pixels is tried only when there is no column group bar or
                    // indicator, no background image and no frozen trailing rows or columns. Any
                    // of these leads to invalidating the whole Bounds.
                    if (!columnGroupBar && !columnIndicatorActive && (object)spreadControl.BackgroundImage == null && activeSheet.FrozenTrailingRowCount == 0 && activeSheet.FrozenTrailingColumnCount == 0)
                    {
                        GridLayout2 scrollLayout = GetViewportLayout(true);
                        // The result of GetRowPane is not kept. If the cached pane holds any
                        // non-null segment, the whole Bounds is invalidated instead of moving
                        // pixels.
                        GetRowPane(rowPane, true);
                        bool hasCachedSegments = false;
                        RowSegmentList cachedPane = GetCachedRowPane(rowPane);
                        int paneLeft, paneWidth, paneTop, paneHeight;
                        if ((object)cachedPane != null)
                        {
                            for (int segmentIndex = 0; segmentIndex < cachedPane.Count; segmentIndex++)
                            {
                                if (cachedPane[segmentIndex] != null)
                                {
                                    hasCachedSegments = true;
                                    break;
                                }
                            }
                        }
                        if (!hasCachedSegments)
                        {
                            int rowStart = scrollLayout.GetRowStart(rowPane);
                            int rowSize = scrollLayout.GetRowSize(rowPane);
                            GetViewportLayout(true);
                            // Scrolling down: the delta is the pane top minus the new band's start
                            // plus offset. A rowStart of 40 and a band start of 340 with offset 0
                            // give -300.
                            if (topRow > previousTopRow)
                            {
                                if (topBand != null)
                                {
                                    int scrollDelta = rowStart - (topBand.Start + topOffset);
                                    int scrollLeft = IsLeftToRight() ? scrollLayout.ColumnBandLeft : scrollLayout.LeftEdge;
                                    int scrollWidth = scrollLayout.ColumnBandWidth + scrollLayout.ContentWidth;
                                    // The same rectangle is passed to ScrollWindow on the control
                                    // handle as both the scroll area and the clip area.
                                    Rectangle scrollRect = new Rectangle(scrollLeft, rowStart, scrollLeft + scrollWidth, rowStart + rowSize);
                                    ScrollWindow(spreadControl.Handle, 0, scrollDelta, ref scrollRect, ref scrollRect);
                                    // Each column index from -1 through ColumnCount is then moved
                                    // by the same delta over its own strip of the pane.
                                    for (int column = -1; column <= scrollLayout.ColumnCount; column++)
                                    {
                                        scrollLeft = scrollLayout.GetColumnStart(column);
                                        scrollWidth = scrollLayout.GetColumnSize(column);
                                        scrollRect = new Rectangle(scrollLeft, rowStart, scrollLeft + scrollWidth, rowStart + rowSize);
                                        ScrollWindow(spreadControl.Handle, 0, scrollDelta, ref scrollRect, ref scrollRect);
                                    }
                                    // After the pixel move, chart ranges and the active cell area
                                    // are invalidated so they are painted again at the new
                                    // position.
                                    InvalidateChartRanges(true, true, true);
                                    InvalidateActiveCellArea();
                                    if (spreadControl.UsesEnhancedBorders() && activeSheet.FrozenTrailingRowCount > 0)
                                    {
                                        int trailingRow = activeSheet.RowCount - activeSheet.FrozenTrailingRowCount;
                                        InvalidateCells(trailingRow, -1, 1, -1);
                                        if (activeSheet.RowHeaderVisibleInternal)
                                        {
                                            InvalidateRowHeaderCells(trailingRow, -1, 1, -1);
                                        }
                                    }
                                }
                                else
                                {
                                    // Without a band for the new top row the whole view is
                                    // invalidated.
                                    spreadControl.Invalidate(Bounds);
                                }
                            }
                            else
                            {
                                // Scrolling up: the band of the previous top row is looked up, and
                                // the delta is its start minus the pane top less the old offset. A
                                // band start of 340, rowStart 40 and previousOffset 0 give 300.
                                topBand = GetRowPaneSegment(rowPane, previousTopRow);
                                if (topBand != null)
                                {
                                    int scrollDelta = topBand.Start - (rowStart - previousOffset);
                                    int scrollLeft = IsLeftToRight() ? scrollLayout.ColumnBandLeft : scrollLayout.LeftEdge;
                                    int scrollWidth = scrollLayout.ColumnBandWidth + scrollLayout.ContentWidth;
                                    Rectangle scrollRect = new Rectangle(scrollLeft, rowStart, scrollLeft + scrollWidth, rowStart + rowSize);
                                    ScrollWindow(spreadControl.Handle, 0, scrollDelta, ref scrollRect, ref scrollRect);
                                    for (int column = -1; column <= scrollLayout.ColumnCount; column++)
                                    {
                                        scrollLeft = scrollLayout.GetColumnStart(column);
                                        scrollWidth = scrollLayout.GetColumnSize(column);
                                        scrollRect = new Rectangle(scrollLeft, rowStart, scrollLeft + scrollWidth, rowStart + rowSize);
                                        ScrollWindow(spreadControl.Handle, 0, scrollDelta, ref scrollRect, ref scrollRect);
                                    }
                                    InvalidateChartRanges(true, true, true);
                                    InvalidateActiveCellArea();
                                    if (spreadControl.UsesEnhancedBorders() && activeSheet.FrozenTrailingRowCount > 0)
                                    {
                                        int trailingRow = activeSheet.RowCount - activeSheet.FrozenTrailingRowCount;
                                        InvalidateCells(trailingRow, -1, 1, -1);
                                        if (activeSheet.RowHeaderVisibleInternal)
                                        {
                                            InvalidateRowHeaderCells(trailingRow, -1, 1, -1);
                                        }
                                    }
                                }
                                else if (isChartsheet)
                                {
                                    // On a chart sheet with no band, only this pane's horizontal
                                    // strip is invalidated, across the full width of Bounds.
                                    Rectangle paneRect = GetViewportRectangle(rowPane, 0, true);
                                    spreadControl.Invalidate(new Rectangle(Bounds.X, paneRect.Y, Bounds.Width, paneRect.Height));
                                }
                                else
                                {
                                    spreadControl.Invalidate(Bounds);
                                }
                            }
                        }
                        else
                        {
                            spreadControl.Invalidate(Bounds);
                        }
                        // The pane rectangle is measured from the scroll layout and invalidated
                        // again while a row resize is in progress.
                        paneLeft = IsLeftToRight() ? scrollLayout.ColumnBandLeft : scrollLayout.LeftEdge;
                        paneWidth = scrollLayout.ColumnBandWidth + scrollLayout.ContentWidth;
                        paneTop = scrollLayout.GetRowStart(rowPane);
                        paneHeight = scrollLayout.GetRowSize(rowPane);
                        if (IsRowResizing)
                        {
                            Invalidate(new Rectangle(paneLeft, paneTop, paneLeft + paneWidth, paneTop + paneHeight));
                        }
                    }
                    else
                    {
                        spreadControl.Invalidate(Bounds);
                    }
                    // In any pixel vertical or horizontal scroll mode, or the Middle overflow
                    // mode, the selection bounds are invalidated as well.
                    if (VerticalScrollbarMode == VerticalScrollMode.PixelEnhanced || VerticalScrollbarMode == VerticalScrollMode.Pixel || VerticalScrollbarMode == VerticalScrollMode.PixelAndRow
                        || HorizontalScrollbarMode == HorizontalScrollMode.PixelEnhanced || HorizontalScrollbarMode == HorizontalScrollMode.Pixel || HorizontalScrollbarMode == HorizontalScrollMode.PixelAndColumn
                        || overflowMode == SpreadView.Alignment2.Middle)
                    {
                        InvalidateSelectionBounds();
                    }
                    // In virtual row mode the old top row, the last band origin and the original
                    // offset are used to invalidate the rows that changed.
                    if (isVirtualRowMode)
                    {
                        InvalidateRowRange(rowPane, previousTopRow, lastBandOrigin, originalOffset);
                    }
                    // Shapes, selection, sheet layout, cell edit, editor overlay and validation
                    // ranges are then refreshed for the new position, with the overlay updated
                    // after the edit has ended.
                    InvalidateShapesInView(-2, rowPane, true);
                    RefreshSelection(false);
                    RefreshSheetLayout();
                    EndCellEdit();
                    UpdateEditorOverlay(activeSheet, true, true);
                    if ((object)activeSheet.ValidationsInternal != null)
                    {
                        activeSheet.ValidationsInternal.InvalidateRange();
                    }
                    // The top row is read back through GetViewportTopRow. Only a real change
                    // invalidates row headers and raises the top-change event.
                    int currentTopRow = GetViewportTopRow(rowPane);
                    if (previousTopRow != currentTopRow)
                    {
                        // Moving up invalidates every header row between the two tops, so going
                        // from 20 to 15 covers rows 15 to 19. Moving down invalidates only the new
                        // top row's header.
                        if (previousTopRow > currentTopRow)
                        {
                            InvalidateRowHeaderCells(currentTopRow, -1, previousTopRow - currentTopRow, -1);
                        }
                        else
                        {
                            InvalidateRowHeaderCells(currentTopRow, -1, 1, -1);
                        }
                        // For pane 0, when the active cell is in a table with a visible header
                        // row, the code checks whether the top crosses into or out of the table's
                        // data rows. A top counts as inside when it is strictly after the first
                        // data row, before the range end, and visible.
                        if (changed && rowPane == 0)
                        {
                            TableView table = activeSheet.GetTable(activeSheet.ActiveRowIndex, activeSheet.ActiveColumnIndex);
                            if (table != null && table.HeaderRowVisible)
                            {
                                bool previousInTable = table.DataRange.Row < previousTopRow && table.DataRange.Row + table.DataRange.RowCount > previousTopRow && activeSheet.Rows[previousTopRow].Visible;
                                bool currentInTable = table.DataRange.Row < topRow && table.DataRange.Row + table.DataRange.RowCount > topRow && activeSheet.Rows[topRow].Visible;
                                // Exactly one of the two tops being inside counts as a crossing.
                                // With data rows starting at 5 with 10 rows, moving the top from 4
                                // to 6 crosses. The cell and table range caches are then cleared,
                                // and the table's column headers are invalidated with
                                // sameColumnSpan off, which is restored right after.
                                if (previousInTable ^ currentInTable)
                                {
                                    publicStateByCellKey.Clear();
                                    rangeInfoByTableRange.Clear();
                                    bool oldSameColumnSpan = activeSheet.sameColumnSpan;
                                    activeSheet.sameColumnSpan = false;
                                    InvalidateColumnHeaderCells(-1, table.DataRange.Column, -1, table.DataRange.ColumnCount);
                                    activeSheet.sameColumnSpan = oldSameColumnSpan;
                                }
                            }
                        }
                        // The event receives the old and new top rows and the pane index, after
                        // all invalidation for the move is queued.
                        spreadControl.RaiseTopChange(this, previousTopRow, currentTopRow, rowPane);
                    }
                    // Each child view entry gets its layout caches reset and its scroll bars
                    // disposed.
                    for (int childIndex = 0; childIndex < childViews.Count; childIndex++)
                    {
                        SpreadView childView = GetParentViewAt(childIndex);
                        if (childView != null)
                        {
                            childView.ResetLayoutCaches(false, false);
                            childView.DisposeScrollBars();
                        }
                    }
                    // With the custom layout enabled, ink notation is refreshed when this pane is
                    // the ink row viewport.
                    if (isCustomLayoutEnabled && GetInkRowViewport() == rowPane)
                    {
                        RefreshInkNotation();
                    }
                    ReleasePendingFormulaRanges();
                }
            }
            // The steps from here on run for every call that passed the early checks, whether or
            // not the position changed. The drawing container receives the pane, the top row, the
            // bottom row and the offset.
            if ((activeSheet.NotesContainer != null))
            {
                activeSheet.NotesContainer.UpdateLayout();
            }
            if (activeSheet.DrawingContainer != null)
            {
                activeSheet.DrawingContainer.RowPane = rowPane;
                activeSheet.DrawingContainer.TopRow = topRow;
                activeSheet.DrawingContainer.BottomRow = this.GetViewportBottomRow(rowPane);
                activeSheet.DrawingContainer.TopOffset = topOffset;
            }
            // When column filters or hidden rows are present, the whole view is invalidated.
            if ((((columnFilterList!=null) && (columnFilterList.Count > 0)) || (hiddenRows!=null) && (hiddenRows.Count > 0)))
            {
                Invalidate();
            }

            SpreadShapesContainer shapeContainer = activeSheet.DrawingContainer;
            if (shapeContainer != null)
            {
                shapeContainer.HasChanges = false;
            }
            // invalidated records whether a full repaint was requested below, so that the
            // touch-mode repaint for each column pane can be skipped.
            bool invalidated = false;

            if (changed)
            {
                GridLayout2 oColumnViewport = this.viewportLayout;
                if (oColumnViewport != null)
                {
                    int iWidth;
                    int iAutoWidth;
                    // The flag is raised only when the row header is visible,
                    // RowHeaderAutoWidthMax and RowHeaderAutoText are nonzero, and
                    // TryAutoSizeRowHeader succeeds for the content width. It stays up during
                    // ResetLayout, so a scroll requested there returns at the start of this
                    // method.
                    this.isAdjustingRowHeaderWidth = (((activeSheet.RowHeaderVisibleInternal && (this.spreadControl.RowHeaderAutoWidthMax != 0)) && ((((int)activeSheet.RowHeaderAutoText) != 0) && (TryAutoSizeRowHeader(activeSheet, oColumnViewport.ContentWidth, out iAutoWidth, out iWidth)))));
                    if (this.isAdjustingRowHeaderWidth)
                    {
                        ResetLayout();
                        this.isAdjustingRowHeaderWidth = false;
                    }
                    else
                    {
                        // Otherwise, when the last row pane is scrolled while frozen trailing rows
                        // do not stick to the edge, the whole view is invalidated.
                        if (((rowPane == (oColumnViewport.RowCount - 1)) && (activeSheet.FrozenTrailingRowCount > 0)) && !activeSheet.IsTrailingRowStickToEdge())
                        {
                            this.Invalidate();
                            invalidated = true;
                        }
                    }
                }
            }
            // The cached viewport info is cleared so later reads see the position stored here.
            this.ClearViewportInfoCache();

            if (activeSpreadView != null)
                activeSpreadView.UpdateEditorBounds2(activeSpreadView.Parent != null && activeSpreadView.hasChildViews, true);

            // A negative offset invalidates the whole control.
            if (topOffset < 0)
            {
                this.spreadControl.Invalidate();
                invalidated = true;
            }
            //タッチモードでビューポートの先頭行が変更された場合にトラッキングを更新します。
            if (!invalidated && IsTouchStatus && (spreadControl.AnnotationHandler != null))
            {
                // In touch mode, and only when no full repaint was requested, the annotation
                // handler repaints objects for this row pane in each column pane, starting at
                // index -1.
                for (int i = -1; i < GetActiveSheetColumnPaneCount(); i++)
                {
                    spreadControl.AnnotationHandler.PaintObjectAt(this, rowPane, i, activeSheet.Worksheet);
                }
            }
        }

        #region ViewportTopRow

        /// <summary>
        /// Sets the top row of a row pane of any sheet. The active sheet goes through the
        /// three-argument overload. For other sheets the value is only stored, raised to at least
        /// FrozenRowCount, and the virtual Y is updated, with no repaint; value 1 with 3 frozen
        /// rows stores 3.
        /// </summary>
        public void SetViewportTopRow(int sheetIndex, int rowViewportIndex, int value)
        {
            if (sheetIndex < 0 || sheetIndex >= Sheets.Count)
            {
            // The message adds the last valid index to a resource string; with 4 sheets it ends in
            // 3.
            throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1).ToString());
            }
            SheetView sheetView = sheetViews[sheetIndex];
            // When row visibility is not available, the call returns without changing anything and
            // without checking the pane index.
            if (!sheetView.IsRowVisibleAvailable)
            {
                return;
            }
            if (sheetView == GetSheetView())
            {
                this.SetViewportTopRow(rowViewportIndex, value, false);
            }
            else
            {
                SpreadViewportInfo viewport = GetViewportInfo(sheetView);
                if ((rowViewportIndex < 0) || (rowViewportIndex >= viewport.RowPaneCount))
                {
                    // For a sheet that is not active, the pane index is checked against that
                    // sheet's own pane count.
                    throw new ArgumentOutOfRangeException("rowViewportIndex", rowViewportIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (viewport.RowPaneCount - 1).ToString());
                }
                viewport.TopRow[rowViewportIndex] = Math.Max(sheetView.FrozenRowCount, value);
                viewport.UpdatedViewportVirtualY(sheetView);
            }
        }

        #endregion ViewportTopRow

        /// <summary>
        /// An unchanged or out-of-range value is ignored. With 3 sheet views, -1 or 3 leave the tab
        /// index as it is; an accepted value invalidates the sheet layout.
        /// </summary>
        [DefaultValue(0)]
        public int LeftTab
        {
            get
            {
                return this.leftTab;
            }
            set
            {
                if ((this.leftTab != value) && ((0 <= value) && (value < this.sheetViews.Count)))
                {
                    this.leftTab = value;
                    this.InvalidateSheetLayout();
                }
            }
        }

        /// <summary>
        /// アクティブシートのビューポートを追加します。
        /// </summary>
        /// <param name="rowViewportIndex">行ビューポート。</param>
        /// <param name="columnViewportIndex">列ビューポート。</param>
        public void AddViewport(int rowViewportIndex, int columnViewportIndex)
        {
            // The field activeSheetIndex is set to 0 for the duration of the inner call and
            // restored afterwards.
            var iOldValue = activeSheetIndex;
            activeSheetIndex = 0;
            AddViewport(this.ActiveSheetIndex, rowViewportIndex, columnViewportIndex);
            activeSheetIndex = iOldValue;
        }

        /// <summary>
        /// Inserts a row pane at rowViewportIndex and/or a column pane at columnViewportIndex. An
        /// index from 0 up to the current count is accepted, and the count itself appends at the
        /// end; any other index leaves that direction unchanged. A chart sheet returns before any
        /// change.
        /// </summary>
        public void AddViewport(int sheetIndex, int rowViewportIndex, int columnViewportIndex)
        {
            if ((sheetIndex < 0) || (sheetIndex >= Sheets.Count))
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1).ToString());
            }
            SheetView sheetView = this.GetSheetViewAt(sheetIndex);
            if (sheetView.IsChartsheet)
            {
                return;
            }
            SpreadViewportInfo viewport = GetViewportInfo(sheetView);
            // When zoomToFit is true, every pane's offset is set to the chart sheet offset instead
            // of being copied from the old arrays.
            bool zoomToFit = sheetView.IsChartsheet && sheetView.Worksheet.View.ZoomToFit;
            int chartLeftOffset = sheetView.RalraNo.ChartsheetOffsetX;
            int chartTopOffset = sheetView.RalraNo.ChartsheetOffsetY;
            if ((0 <= rowViewportIndex) && (rowViewportIndex <= viewport.RowPaneCount))
            {
                int[] oldPreferredHeight = viewport.PreferredHeight;
                int[] oldTopRow = viewport.TopRow;
                double[] oldVirtualY = viewport.VirtualY;
                // The active pane index is increased when the insertion is at or before it, so it
                // keeps pointing at the same pane; inserting at 0 while pane 1 is active makes
                // pane 2 active.
                if (rowViewportIndex <= viewport.ActiveRowPane)
                {
                    viewport.ActiveRowPane++;
                }
                // The count is raised first and new arrays of the new size replace the old ones;
                // the old arrays stay in locals for the copy.
                viewport.RowPaneCount++;
                viewport.PreferredHeight = new int[viewport.RowPaneCount];
                viewport.TopRow = new int[viewport.RowPaneCount];
                viewport.VirtualY = new double[viewport.RowPaneCount];
                int[] oldTopOffset = viewport.TopOffset;
                viewport.TopOffset = new int[viewport.RowPaneCount];
                // Entries before the insertion point keep their index.
                for (int i = 0; i < rowViewportIndex; i++)
                {
                    viewport.PreferredHeight[i] = oldPreferredHeight[i];
                    viewport.TopRow[i] = oldTopRow[i];
                    viewport.VirtualY[i] = oldVirtualY[i];
                    if (zoomToFit)
                    {
                        viewport.TopOffset[i] = chartTopOffset;
                    }
                    else
                    {
                        viewport.TopOffset[i] = oldTopOffset[i];
                    }
                }
                // Entries from the insertion point on move up by one, reading from index - 1.
                int index = rowViewportIndex + 1;
                while (index < viewport.RowPaneCount)
                {
                    viewport.PreferredHeight[index] = oldPreferredHeight[index - 1];
                    viewport.TopRow[index] = oldTopRow[index - 1];
                    viewport.VirtualY[index] = oldVirtualY[index - 1];
                    if (zoomToFit)
                    {
                        viewport.TopOffset[index] = chartTopOffset;
                    }
                    else
                    {
                        viewport.TopOffset[index] = oldTopOffset[index - 1];
                    }
                    index++;
                }
                // The new pane gets PreferredHeight -1, starts at the first unfrozen row and has
                // offset 0, or the chart offset. Inserting at 1 into panes [a, b] gives [a, new,
                // b].
                viewport.PreferredHeight[rowViewportIndex] = -1;
                viewport.TopRow[rowViewportIndex] = sheetView.FrozenRowCount;
                if (zoomToFit)
                    viewport.TopOffset[rowViewportIndex] = chartTopOffset;
                else
                    viewport.TopOffset[rowViewportIndex] = 0;
                // The virtual Y positions are recomputed from the rebuilt arrays.
                viewport.UpdatedViewportVirtualY(sheetView);
            }
            // Column panes follow the same steps: the active index shifts, the arrays are rebuilt,
            // and the new pane starts at FrozenColumnCount with PreferredWidth -1.
            if ((0 <= columnViewportIndex) && (columnViewportIndex <= viewport.ColumnPaneCount))
            {
                int[] oldPreferredWidth = viewport.PreferredWidth;
                int[] oldLeftColumn = viewport.LeftColumn;
                int[] oldLeftOffset = viewport.LeftOffset;
                double[] oldVirtualX = viewport.VirtualX;
                if (columnViewportIndex <= viewport.ActiveColumnPane)
                {
                    viewport.ActiveColumnPane++;
                }
                viewport.ColumnPaneCount++;
                viewport.PreferredWidth = new int[viewport.ColumnPaneCount];
                viewport.LeftColumn = new int[viewport.ColumnPaneCount];
                viewport.VirtualX = new double[viewport.ColumnPaneCount];
                viewport.LeftOffset = new int[viewport.ColumnPaneCount];
                for (int j = 0; j < columnViewportIndex; j++)
                {
                    viewport.PreferredWidth[j] = oldPreferredWidth[j];
                    viewport.LeftColumn[j] = oldLeftColumn[j];
                    viewport.VirtualX[j] = oldVirtualX[j];
                    if (zoomToFit)
                    {
                        viewport.LeftOffset[j] = chartLeftOffset;
                    }
                    else
                    {
                        viewport.LeftOffset[j] = oldLeftOffset[j];
                    }
                }
                for (int k = columnViewportIndex + 1; k < viewport.ColumnPaneCount; k++)
                {
                    viewport.PreferredWidth[k] = oldPreferredWidth[k - 1];
                    viewport.LeftColumn[k] = oldLeftColumn[k - 1];
                    viewport.VirtualX[k] = oldVirtualX[k - 1];
                    if (zoomToFit)
                    {
                        viewport.LeftOffset[k] = chartLeftOffset;
                    }
                    else
                    {
                        viewport.LeftOffset[k] = oldLeftOffset[k - 1];
                    }
                }
                viewport.PreferredWidth[columnViewportIndex] = -1;
                viewport.LeftColumn[columnViewportIndex] = sheetView.FrozenColumnCount;
                if (zoomToFit)
                    viewport.LeftOffset[columnViewportIndex] = chartLeftOffset;
                else
                    viewport.LeftOffset[columnViewportIndex] = 0;
                viewport.UpdatedViewportVirtualX(sheetView);
            }
            // Layout, both scroll bar sets and the drawing surface are refreshed only when the
            // changed sheet is the active one.
            if (sheetIndex == ActiveSheetIndex)
            {
                ResetLayout();
                RefreshHorizontalScrollBars();
                RefreshVerticalScrollBars();
                spreadControl.FindDrawingSurface()?.RefreshLayout(false);
            }
        }

        /// <summary>
        /// 既存のシートのビューポートを全て削除します。
        /// </summary>
        internal void RemoveAllViewports()
        {
            // Each call passes -1 for the other direction, which leaves that direction untouched,
            // and RemoveViewport never removes the last pane of a direction.
            if (this.activeSheet >= 0)
            {
            // RalraNoとSVでデフォルトのビューポートの持ち方が異なるので、SVに合わせて削除する。
                for (int j = this.GetRowViewportCount(); j > 0; j--)
                {
                this.RemoveViewport(j, -1);
                }
                for (int i = this.GetColumnViewportCount(); i > 0; i--)
                {
                this.RemoveViewport(-1, i);
                }
            }
        }

        /// <summary>
        /// 既存のビューポートを全て削除します。
        /// </summary>
        internal void RemoveSheetViewports(int sheetIndex)
        {
            // The sheet index is checked here, so an invalid index does nothing instead of
            // reaching the exception in RemoveViewport.
            if ((0 <= sheetIndex) && (sheetIndex < this.sheetViews.Count))
            {
                // RalraNoとSVでデフォルトのビューポートの持ち方が異なるので、SVに合わせて削除する。
                for (int j = this.GetRowViewportCount(sheetIndex); j > 0; j--)
                {
                    this.RemoveViewport(sheetIndex, j, -1);
                }
                for (int i = GetColumnViewportCount(sheetIndex); i > 0; i--)
                {
                    this.RemoveViewport(sheetIndex, -1, i);
                }
            }
        }

        /// <summary>
        /// アクティブシートのビューポートを削除します。
        /// </summary>
        /// <param name="rowViewportIndex">行ビューポート。</param>
        /// <param name="columnViewportIndex">列ビューポート。</param>
        public void RemoveViewport(int rowViewportIndex, int columnViewportIndex)
        {
            // Passes the activeSheet field as the sheet index of the three-argument overload.
            this.RemoveViewport(this.activeSheet, rowViewportIndex, columnViewportIndex);
        }

        /// <summary>
        /// Removes a row pane and/or a column pane of a sheet; an index of -1 (or out of range)
        /// leaves that direction as it is, and the last pane in a direction is never removed.
        /// The counterpart of AddViewport: the panes after the index move down by one.
        /// </summary>
        public void RemoveViewport(int sheetIndex, int rowViewportIndex, int columnViewportIndex)
        {
            if ((sheetIndex < 0) || (sheetIndex >= Sheets.Count))
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex8") + (Sheets.Count - 1).ToString());
            }
            SheetView sheetView = this.GetSheetViewAt(sheetIndex);
            SpreadViewportInfo viewport = GetViewportInfo(sheetView);
            // When zoomToFit is true, each remaining pane's offset is set to the chart sheet
            // offset instead of the copied value.
            bool zoomToFit = sheetView.IsChartsheet && sheetView.Worksheet.View.ZoomToFit;
            int chartLeftOffset = sheetView.RalraNo.ChartsheetOffsetX;
            int chartTopOffset = sheetView.RalraNo.ChartsheetOffsetY;
            // Removal needs a valid index and at least two panes; with one row pane, or with index
            // -1, the row arrays stay as they are.
            if ((0 <= rowViewportIndex) && (rowViewportIndex < viewport.RowPaneCount) && (1 < viewport.RowPaneCount))
            {
                int[] oldPreferredHeight = viewport.PreferredHeight;
                int[] oldTopRow = viewport.TopRow;
                double[] oldVirtualY = viewport.VirtualY;
                int[] oldTopOffset = viewport.TopOffset;
                // The active pane moves down with the panes after it, but never below 0.
                if (rowViewportIndex <= viewport.ActiveRowPane && 0 < viewport.ActiveRowPane)
                {
                    viewport.ActiveRowPane--;
                }
                // The count is lowered first, so the copy loop fills exactly the remaining panes.
                viewport.RowPaneCount--;
                viewport.PreferredHeight = new int[viewport.RowPaneCount];
                viewport.TopRow = new int[viewport.RowPaneCount];
                viewport.VirtualY = new double[viewport.RowPaneCount];
                viewport.TopOffset = new int[viewport.RowPaneCount];
                for (int i = 0; i < viewport.RowPaneCount; i++)
                {
                    // Entries before the index stay, entries after it shift down by one.
                    int from = i < rowViewportIndex ? i : i + 1;
                    viewport.PreferredHeight[i] = oldPreferredHeight[from];
                    viewport.TopRow[i] = oldTopRow[from];
                    viewport.VirtualY[i] = oldVirtualY[from];
                    viewport.TopOffset[i] = zoomToFit ? chartTopOffset : oldTopOffset[from];
                }
            }
            // Column panes follow the same rules as row panes, including the active index and the
            // last-pane guard.
            if ((0 <= columnViewportIndex) && (columnViewportIndex < viewport.ColumnPaneCount) && (1 < viewport.ColumnPaneCount))
            {
                int[] oldPreferredWidth = viewport.PreferredWidth;
                int[] oldLeftColumn = viewport.LeftColumn;
                double[] oldVirtualX = viewport.VirtualX;
                int[] oldLeftOffset = viewport.LeftOffset;
                if (columnViewportIndex <= viewport.ActiveColumnPane && 0 < viewport.ActiveColumnPane)
                {
                    viewport.ActiveColumnPane--;
                }
                viewport.ColumnPaneCount--;
                viewport.PreferredWidth = new int[viewport.ColumnPaneCount];
                viewport.LeftColumn = new int[viewport.ColumnPaneCount];
                viewport.VirtualX = new double[viewport.ColumnPaneCount];
                viewport.LeftOffset = new int[viewport.ColumnPaneCount];
                for (int j = 0; j < viewport.ColumnPaneCount; j++)
                {
                    int from = j < columnViewportIndex ? j : j + 1;
                    viewport.PreferredWidth[j] = oldPreferredWidth[from];
                    viewport.LeftColumn[j] = oldLeftColumn[from];
                    viewport.VirtualX[j] = oldVirtualX[from];
                    viewport.LeftOffset[j] = zoomToFit ? chartLeftOffset : oldLeftOffset[from];
                }
            }
            // Only the active sheet needs its child views, layout and scroll bars brought in line.
            if (sheetIndex == ActiveSheetIndex)
            {
                // Child views shown in the removed pane are dropped; walking backwards keeps
                // RemoveAt from skipping the entry after a removed one.
                for (int i = childViews.Count - 1; i >= 0; i--)
                {
                    object[] entry = (object[])childViews[i];
                    // Each entry is an object array holding the view, the row pane index and the
                    // column pane index. An entry is removed only when both indexes equal the
                    // call's arguments, so a call with -1 for one direction matches only entries
                    // stored with -1 there.
                    if (rowViewportIndex == (int)entry[1] && columnViewportIndex == (int)entry[2])
                    {
                        childViews.RemoveAt(i);
                        ((SpreadView)entry[0]).DetachViews();
                    }
                }
                // Layout, scroll bars and the drawing surface are refreshed after the child views
                // are detached.
                ResetLayout();
                RefreshHorizontalScrollBars();
                RefreshVerticalScrollBars();
                spreadControl.FindDrawingSurface()?.RefreshLayout(false);
            }
        }

        /// <summary>
        /// Draws a split bar.
        /// </summary>
        /// <param name="g">A drawing surface.</param>
        /// <param name="x">The horizontal coordinate value of the upper-left split bar corner.</param>
        /// <param name="y">The vertical coordinate value of the upper-left split bar corner.</param>
        /// <param name="width">The split bar width.</param>
        /// <param name="height">The split bar height.</param>
        private void DrawSplitBarBorder(System.Drawing.Graphics g, int x, int y, int width, int height)
        {
            // The bar's rectangle is excluded from VisibleRegion when any part of it is visible.
            Rectangle rectangle = new System.Drawing.Rectangle(x, y, width, height);
            if (VisibleRegion.IsVisible(rectangle))
            {
                VisibleRegion.Exclude(rectangle);
            }
            if (this.InterfaceRenderer != null)
            {
                InterfaceRenderer.PaintSplitBar(g, x, y, width, height);
            }
            else if ((width > 0) && (height > 0))
            {
                // Without a renderer the bar is drawn as a raised edge: light top and left lines,
                // dark bottom and right lines, and the control color inside. A width of 6 fills 4
                // pixels inside; a zero or negative size draws nothing.
                g.DrawLine(System.Drawing.SystemPens.ControlLightLight, x, y, (x + width) - 1, y);
                g.DrawLine(System.Drawing.SystemPens.ControlLightLight, x, y, x, (y + height) - 1);
                g.DrawLine(System.Drawing.SystemPens.ControlDark, x, (y + height) - 1, (x + width) - 1, (y + height) - 1);
                g.DrawLine(System.Drawing.SystemPens.ControlDark, (x + width) - 1, y, (x + width) - 1, (y + height) - 1);
                g.FillRectangle(System.Drawing.SystemBrushes.Control, x + 1, y + 1, width - 2, height - 2);
            }
        }

        /// <summary>
        /// Draws a split bar crossover.
        /// </summary>
        /// <param name="g">A drawing surface.</param>
        /// <param name="x">The horizontal coordinate value of the upper-left corner of the split bar crossover.</param>
        /// <param name="y">The vertical coordinate value of the upper-left corner of the split bar crossover.</param>
        /// <param name="width">The split bar crossover width.</param>
        /// <param name="height">The split bar crossover height.</param>
        private void DrawSplitBarCrossover(System.Drawing.Graphics g, int x, int y, int width, int height)
        {
            // A renderer, when set, draws the crossover regardless of size.
            if (this.InterfaceRenderer != null)
            {
                InterfaceRenderer.PaintSplitBarCrossover(g, x, y, width, height);
            }
            else if ((width > 0) && (height > 0))
            {
                // The area is filled with the control color, and then one-pixel dots are set in
                // the corners: light at top-left, top-right and bottom-left, dark at bottom-right.
                g.FillRectangle(System.Drawing.SystemBrushes.Control, x, y, width, height);
                g.FillRectangle(System.Drawing.SystemBrushes.ControlLightLight, x, y, 1, 1);
                g.FillRectangle(System.Drawing.SystemBrushes.ControlLightLight, (x + width) - 1, y, 1, 1);
                g.FillRectangle(System.Drawing.SystemBrushes.ControlLightLight, x, (y + height) - 1, 1, 1);
                g.FillRectangle(System.Drawing.SystemBrushes.ControlDark, (x + width) - 1, (y + height) - 1, 1, 1);
            }
        }

        /// <summary>
        /// Draws a split box.
        /// </summary>
        /// <param name="g">A drawing surface.</param>
        /// <param name="x">The horizontal coordinate value of the upper-left split bar corner.</param>
        /// <param name="y">The vertical coordinate value of the upper-left split bar corner.</param>
        /// <param name="width">The split box width.</param>
        /// <param name="height">The split box height.</param>
        private void DrawSplitBox(System.Drawing.Graphics g, int x, int y, int width, int height)
        {
            // A renderer handles the box only for a positive size; with a zero size nothing is
            // drawn at all.
            if ((this.InterfaceRenderer != null) && (width > 0) && (height > 0))
            {
                InterfaceRenderer.PaintSplitBox(g, x, y, width, height);

                return;
            }
            if ((width > 0) && (height > 0))
            {
                SheetView sheetView = this.GetSheetView();
                // The sheet's VisualStyles overrides the view default unless the sheet value is
                // Auto.
                VisualStyles myVisualStyles = this.defaultVisualStyles;
                if (sheetView != null && sheetView.VisualStyles != VisualStyles.Auto)
                {
                    myVisualStyles = sheetView.VisualStyles;
                }

                Rectangle rectangle = new Rectangle(x, y, width, height);
                
                // Without a control the box is drawn as enabled.
                bool enabled = this.spreadControl?.Enabled ?? true;
                bool useVisualStyles = false;

                // The device capability is read through the HDC, which is released right away
                // because the Graphics object cannot draw while its HDC is held.
                IntPtr hdc = g.GetHdc();
                bool IsTrueColor = VisualStyle.GetDeviceCaps(hdc, 2) == 1;
                g.ReleaseHdc(hdc);

                if (IsTrueColor)
                {
                    useVisualStyles = VisualStyle.UseVisualStyles(System.Windows.Forms.Application.VisualStyleState, myVisualStyles);
                }

                // A box taller than wide uses the horizontal thumb element, otherwise the vertical
                // one, in the disabled state when the control is disabled. An element that is not
                // defined falls back to the plain drawing below.
                if (useVisualStyles && IsTrueColor)
                {
                    System.Windows.Forms.VisualStyles.VisualStyleElement element;
                    if (height > width)
                    {
                        element = enabled ? System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Normal : System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Disabled;
                    }
                    else
                    {
                        element = enabled ? System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ThumbButtonVertical.Normal : System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ThumbButtonVertical.Disabled;
                    }

                    if (System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsElementDefined(element))
                    {
                        FpVisualStyleRenderer renderer = new FpVisualStyleRenderer(element);
                        renderer.DrawBackground(g, rectangle);
                    }
                    else
                    {
                        useVisualStyles = false;
                    }

                }
                else
                {
                    // Otherwise the themed path needs the Win32NT platform at or above the version
                    // constant, and visual styles not set to Off.
                    PlatformID osPlatform = Environment.OSVersion.Platform;
                    Version osVersion = Environment.OSVersion.Version;
                    Version winVersion = new Version("5.1.2600.0");

                    if ((osVersion >= winVersion) && (osPlatform == PlatformID.Win32NT) && ((myVisualStyles != VisualStyles.Off)))
                    {
                        IntPtr hTheme = IntPtr.Zero;
                        // The scroll bar theme is opened once and kept in tabButtonTheme for later
                        // calls; an inactive theme or a zero handle falls back to the plain
                        // drawing.
                        if (tabButtonTheme == null)
                        {
                            tabButtonTheme = new VisualStyleTheme("Scrollbar");
                        }
                        useVisualStyles = tabButtonTheme.IsThemeActive;
                        if (useVisualStyles)
                        {
                            hTheme = tabButtonTheme.hTheme;
                            if (hTheme.Equals(IntPtr.Zero))
                            {
                                useVisualStyles = false;
                            }
                        }
                        if (useVisualStyles)
                        {
                            VisualStyle.RECT pRect, cRect;
                            // The DPI scale is truncated to an integer, so 144 DPI gives 1 and 192
                            // gives 2; both the part rectangle and the clip rectangle are
                            // multiplied by it.
                            int DpiX = (int)(g.DpiX / 96.0f);
                            int DpiY = (int)(g.DpiY / 96.0f);

                            pRect.left = x;
                            pRect.top = y;
                            pRect.bottom = y + height;
                            pRect.right = x + width;

                            cRect.left = Convert.ToInt32(g.ClipBounds.X);
                            cRect.top = Convert.ToInt32(g.ClipBounds.Y);
                            cRect.bottom = Convert.ToInt32(g.ClipBounds.Bottom);
                            cRect.right = Convert.ToInt32(g.ClipBounds.Right);

                            // The HDC is held only for DrawThemeBackground and released right
                            // after.
                            IntPtr myHdc = g.GetHdc();
                            pRect.left *= DpiX;
                            pRect.top *= DpiY;
                            pRect.bottom *= DpiY;
                            pRect.right *= DpiX;
                            cRect.left *= DpiX;
                            cRect.top *= DpiY;
                            cRect.bottom *= DpiY;
                            cRect.right *= DpiX;

                            // The part number follows the same height-versus-width test as the
                            // element choice above, and the state number follows enabled.
                            if (height > width)
                            {
                                VisualStyle.DrawThemeBackground(hTheme, myHdc, 2, enabled ? 1 : 4, ref pRect, ref cRect);
                            }
                            else
                            {
                                VisualStyle.DrawThemeBackground(hTheme, myHdc, 3, enabled ? 1 : 4, ref pRect, ref cRect);
                            }
                            g.ReleaseHdc(myHdc);
                        }
                    }

                }
                // The plain raised drawing runs whenever no visual style path drew the box.
                if ((width > 0) && (height > 0) && (!useVisualStyles))
                {
                    g.DrawLine(System.Drawing.SystemPens.ControlLightLight, x, y, (x + width) - 1, y);
                    g.DrawLine(System.Drawing.SystemPens.ControlLightLight, x, y, x, (y + height) - 1);
                    g.DrawLine(System.Drawing.SystemPens.ControlDark, x, (y + height) - 1, (x + width) - 1, (y + height) - 1);
                    g.DrawLine(System.Drawing.SystemPens.ControlDark, (x + width) - 1, y, (x + width) - 1, (y + height) - 1);
                    g.FillRectangle(System.Drawing.SystemBrushes.Control, x + 1, y + 1, width - 2, height - 2);
                }
            }
        }

        /// <summary>
        /// 行と列のメトリックが占める範囲を求めます。
        /// </summary>
        /// <param name="rows">行のメトリック情報が格納されるリスト。</param>
        /// <param name="columns">列のメトリック情報が格納されるリスト。</param>
        /// <param name="result">計算に使用するRectangle構造体</param>
        /// <returns>取得した範囲。</returns>
        private Rectangle ComputeVisibleBounds(RowSegmentList rows, ColumnSegmentList columns, Rectangle result)
        {
            // A null or empty row or column list gives Rectangle.Empty.
            if ((rows == null) || (columns == null) || (rows.Count == 0) || (columns.Count == 0))
            {
                return Rectangle.Empty;
            }
            int index = 0;
            int lastIndex = columns.Count - 1;

            // In a right-to-left layout the last column is where the area starts and the first
            // column is where it ends.
            if (IsRightToLeftLayout())
            {
                index = columns.Count - 1;
                lastIndex = 0;
            }
            // The origin comes from the first row and the chosen column. Height and Width are only
            // shrunk, never grown, so the area ends at the last row (start + count + trailing) or
            // at the end column. With Y 20, Height 500 and a last row ending at 300, Height
            // becomes 280.
            result.X = columns[index].Start;
            result.Y = rows[0].Start;
            BandRange lastRow = rows[rows.Count - 1];
            if ((lastRow.Start + lastRow.Count) + lastRow.Trailing < (result.Y + result.Height))
            {
                result.Height = ((lastRow.Start + lastRow.Count) + lastRow.Trailing) - result.Y;
            }
            ColumnSegment lastColumn = columns[lastIndex];
            if ((lastColumn.Start + lastColumn.Width) < (result.X + result.Width))
            {
                result.Width = (lastColumn.Start + lastColumn.Width) - result.X;
            }
            return result;
        }
    }
}
