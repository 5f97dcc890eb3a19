/*
 * Tracks and paints two kinds of cell-range overlays on a SpreadView: the clipboard copy/cut
 * marquee (plus formula-reference borders), and the chart data indicator that the user resizes by
 * dragging. Setting IsUICopySelecting goes through SetClipboardCopyState. That method starts or
 * stops the workbook set's clipboard UI, the paint timer and the overlay renderer, and repaints
 * the affected cells. PaintSelectionRanges fills a LayoutState and passes each range to
 * PaintSelectionRange. GetVisibleCellBounds maps a range to a viewport rectangle and decides which
 * of its four edges are visible. For chart indicators, BeginChartIndicatorDrag must run first: it
 * records the grabbed cell and the fixed opposite corner (anchorRow3, anchorColumn), which
 * UpdateChartIndicatorDrag then uses on every pointer move.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Chart;

namespace FarPoint.Win.Spread
{

    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {

        #region Declarations

        #region private

        /// <summary>
        /// Returns the on-screen rectangle of a range in the viewport chosen by viewport_top and
        /// viewport_left. The four out flags tell which of its edges lie inside the visible area.
        /// Flags are first computed in logical column order, swapped for right-to-left, then
        /// corrected at the seams between the -1 viewport and viewport 0. With isDrawGripper the
        /// rectangle is clipped to the viewport and the final thin-rectangle checks are skipped.
        /// </summary>
        Rectangle GetVisibleCellBounds(FarPoint.Win.Spread.Model.CellRange range, int viewport_top, int viewport_left, out bool IsAddTopArrow, out bool IsAddRightArrow, out bool IsAddBottomArrow, out bool IsAddLeftArrow, bool isDrawGripper = false)
        {
            SheetView sheetView = GetSheetView();

            // A -1 Row or Column stands for a whole band, so it starts at 0 and a -1 count runs to
            // the sheet's last index. Example: Row -1, Column 2, ColumnCount 3 on a 100-row sheet
            // gives rows 0..99 and columns 2..4.
            int nRow = range.Row == -1 ? 0 : range.Row;
            int nColumn = range.Column == -1 ? 0 : range.Column;
            int nLastRow = nRow + (range.RowCount == -1 ? sheetView.RowCount - 1 : range.RowCount - 1);
            int nLastColumn = nColumn + (range.ColumnCount == -1 ? sheetView.ColumnCount - 1 : range.ColumnCount - 1);

            // Clamp ranges that run past the sheet: Row 95 with RowCount 10 on 100 rows computes
            // last row 104, which becomes 99.
            nLastRow = Math.Min(sheetView.RowCount - 1, nLastRow);
            nLastColumn = Math.Min(sheetView.ColumnCount - 1, nLastColumn);
            // Only multi-column ranges are trimmed to their first and last visible columns; a
            // single column keeps its index.
            if ((range.Column != -1 && range.ColumnCount > 1 || range.Column == -1 && sheetView.ColumnCount > 1))
            {
                nColumn = FindVisibleStartColumn(nColumn, range);
                nLastColumn = FindVisibleEndColumn(nLastColumn, range);
            }
            // Rows are trimmed the same way, under the same multi-row condition.
            if (((range.Row > -1 && range.RowCount > 1) || (range.Row == -1 && sheetView.RowCount > 1)))
            {
                nRow = FindVisibleStartRow(nRow, range);
                nLastRow = FindVisibleEndRow(nLastRow, range);
            }

            // The pane segments give the first and last row and column laid out in this viewport;
            // a missing or empty pane leaves them at 0.
            RowSegmentList printingRows = GetRowPane(viewport_top, true);
            ColumnSegmentList printingColumns = GetColumnPane(viewport_left, true);
            int nScreenFirstRow = (printingRows != null && printingRows.Count > 0) ? printingRows[0].Origin : 0;
            int nScreenLastRow = (printingRows != null && printingRows.Count > 0) ? printingRows[printingRows.Count - 1].Origin : 0;
            int nScreenFirstCol = (printingColumns != null && printingColumns.Count > 0) ? printingColumns[0].Index : 0;
            int nScreenLastCol = (printingColumns != null && printingColumns.Count > 0) ? printingColumns[printingColumns.Count - 1].Index : 0;

            if ((range.Row > -1 && range.RowCount > 1) || (range.Row == -1 && sheetView.RowCount > 1))
            {
                nRow = FindVisibleStartRow(nRow, range);
            }

            // A nonzero offset means the viewport's first row or column is partly scrolled out, so
            // a range edge on it is not visible.
            int viewportLeftOffset = GetViewportLeftOffset(viewport_left);
            int viewportTopOffset = GetViewportTopOffset(viewport_top);
            bool isPinnedRowAvailable = IsPinnedRowAvailable();
            bool isPinnedColumnAvailable = IsPinnedColumnAvailable();

            #region CheckDraw
            // Top shows when the range starts below the first screen row, or on it while that row
            // is not scrolled by an offset. Right and bottom need the range end at or past the
            // first visible index (or one before it when unscrolled). The end must also be before
            // the last visible index, or on it only when the pane's total extent minus the offset
            // still fits the viewport, meaning that last column or row is not cut off.
            IsAddTopArrow = (nRow > nScreenFirstRow || (nRow == nScreenFirstRow && viewportTopOffset == 0));
            IsAddRightArrow = ((nLastColumn >= nScreenFirstCol || (nLastColumn == nScreenFirstCol - 1 && viewportLeftOffset == 0)) && (nLastColumn < nScreenLastCol || (nLastColumn == nScreenLastCol && (printingColumns.Count > 0 && !(printingColumns[printingColumns.Count - 1].Start + printingColumns[printingColumns.Count - 1].Width - printingColumns[0].Start - viewportLeftOffset > GetViewportWidth(viewport_left, false))))));
            IsAddLeftArrow = (nColumn > nScreenFirstCol || (nColumn == nScreenFirstCol && viewportLeftOffset == 0));
            IsAddBottomArrow = (((nLastRow >= nScreenFirstRow || (nLastRow == nScreenFirstRow - 1 && viewportTopOffset == 0)) && (nLastRow < nScreenLastRow || (nLastRow == nScreenLastRow && (printingRows.Count > 0 && !(printingRows[printingRows.Count - 1].StartPlusCount - printingRows[0].Start - viewportTopOffset > GetViewportHeight(viewport_top, false)))))));

            // rect_o keeps the unclipped rectangle, because the width and height tests further
            // down look at it rather than the clipped copy.
            Rectangle rect_o = GetCellRangeRectangle(range, viewport_top, viewport_left, true, isDrawGripper);
            Rectangle rect = rect_o;
            #endregion
            if (isDrawGripper)
            {
                // In gripper mode the rectangle is clipped to the viewport. In right-to-left
                // layout the viewport is widened by one pixel when the range reaches past its
                // right side, so the intersection keeps the border pixel.
                Rectangle viewRect = GetViewportRectangle(viewport_top, viewport_left, false);

                if (viewRect.Width > 0 && viewRect.Height > 0)
                {
                    if (IsRightToLeftLayout() && viewRect.Right < rect.Right)
                    {
                        viewRect.Width++;
                    }

                    rect.Intersect(viewRect);
                }

            }

            bool isRightToLeft = IsRightToLeftLayout();
            // Everything above is in logical column order; in right-to-left layout the logical
            // right end is drawn on the left, so the two side flags trade places.
            if (isRightToLeft) { bool t = IsAddLeftArrow; IsAddLeftArrow = IsAddRightArrow; IsAddRightArrow = t; }

            #region Frozen and pinned viewports
            Rectangle rectCurrent = rect;
            int viewX = GetViewportX(viewport_left);
            // A range that begins left of or above the viewport origin has that edge off-screen.
            if (viewX > rectCurrent.X) IsAddLeftArrow = false;
            int viewY = GetViewportY(viewport_top);
            if (viewY > rectCurrent.Y) IsAddTopArrow = false;

            #region RTL
            int fcolCnt = sheetView.FrozenColumnCount;
            int frowCnt = sheetView.FrozenRowCount;

            // In right-to-left layout, a rectangle whose X sits at the -1 viewport's X touches the
            // seam. With pinned columns, the edge shows only when viewport 0 has no offset and its
            // first pane column is the first visible column after the frozen count, so the two
            // panes are contiguous.
            if (isRightToLeft)
            {
                if (rectCurrent.X == GetViewportX(-1))
                {
                    if (isPinnedColumnAvailable)
                    {
                        // Without pinned columns the edge survives only in one case. The range
                        // must end on the last visible frozen column, that column must not lie
                        // before the visible column preceding viewport 0's leftmost column, and,
                        // if it is that column, viewport 0 must have no offset.
                        IsAddLeftArrow = (GetViewportLeftOffset(0) == 0 && GetColumnPane(0, true) is ColumnSegmentList columnEntry && columnEntry.Count > 0 && columnEntry.GetSegment(columnEntry[0].Index) is ColumnSegment segment && segment.Index == GetVisibleColumn(fcolCnt, false, true));
                    }
                    else if (fcolCnt == 0 || nLastColumn != FindPreviousVisibleColumn(fcolCnt - 1, false, false) || nLastColumn < FindPreviousVisibleColumn(GetViewportLeftColumn(0) - 1, false, false) || (nLastColumn == FindPreviousVisibleColumn(GetViewportLeftColumn(0) - 1, false, false) && GetViewportLeftOffset(0) != 0))
                        IsAddLeftArrow = false;
                }
                else if (isPinnedColumnAvailable && rectCurrent.Right == GetViewportX(-1))
                {
                    // The pinned-column rule for a rectangle whose right side sits on the -1
                    // viewport's X.
                    IsAddRightArrow = (GetViewportLeftOffset(0) == 0 && GetColumnPane(0, true) is ColumnSegmentList columnEntry && columnEntry.Count > 0 && columnEntry.GetSegment(columnEntry[0].Index) is ColumnSegment segment && segment.Index == GetVisibleColumn(fcolCnt, false, true));
                }
            }
            else
            {
                // Left-to-right mirror of the seam rules, tested against viewport 0's X, with the
                // right edge on the seam.
                if (rectCurrent.Right == GetViewportX(0))
                {
                    if (isPinnedColumnAvailable)
                    {
                        IsAddRightArrow = (GetViewportLeftOffset(0) == 0 && GetColumnPane(0, true) is ColumnSegmentList columnEntry && columnEntry.Count > 0 && columnEntry.GetSegment(columnEntry[0].Index) is ColumnSegment segment && segment.Index == GetVisibleColumn(fcolCnt, false, true));
                    }
                    else if (fcolCnt == 0 || nLastColumn != FindPreviousVisibleColumn(fcolCnt - 1, false, false) || nLastColumn < FindPreviousVisibleColumn(GetViewportLeftColumn(0) - 1, false, false) || (nLastColumn == FindPreviousVisibleColumn(GetViewportLeftColumn(0) - 1, false, false) && GetViewportLeftOffset(0) != 0))
                        IsAddRightArrow = false;
                }
                else if (isPinnedColumnAvailable && rectCurrent.X == GetViewportX(0))
                {
                    // The left edge on viewport 0's X keeps its arrow with pinned columns only
                    // under the same contiguity test.
                    IsAddLeftArrow = (GetViewportLeftOffset(0) == 0 && GetColumnPane(0, true) is ColumnSegmentList columnEntry && columnEntry.Count > 0 && columnEntry.GetSegment(columnEntry[0].Index) is ColumnSegment segment && segment.Index == GetVisibleColumn(fcolCnt, false, true));
                }
            }
            // Rows follow the same seam rules against viewport 0's Y. Pinned rows compare the
            // first pane band's origin with the first visible row after the frozen row count.
            if (rectCurrent.Bottom == GetViewportY(0))
            {
                if (isPinnedRowAvailable)
                {
                    IsAddBottomArrow = (GetViewportTopOffset(0) == 0 && GetRowPane(0, true) is RowSegmentList rows && rows.Count > 0 && rows.GetSegment(rows[0].Origin) is BandRange band && band.Origin == FindVisibleRow(frowCnt, true));
                }
                else
                {
                    // Without pinned rows the bottom edge survives only in one case. The range
                    // must end on the last visible frozen row, that row must not be before the row
                    // preceding viewport 0's top row, and, if it is that row, viewport 0 must have
                    // no offset.
                    if (frowCnt == 0 || nLastRow != FindPreviousVisibleRow(frowCnt - 1, false) || nLastRow < FindPreviousVisibleRow(GetViewportTopRow(0) - 1, false) || (nLastRow == (FindPreviousVisibleRow(GetViewportTopRow(0) - 1, false)) && GetViewportTopOffset(0) != 0))
                        IsAddBottomArrow = false;
                }
            }
            else if (isPinnedRowAvailable && rectCurrent.Y == GetViewportY(0))
            {
                IsAddTopArrow = (GetViewportTopOffset(0) == 0 && GetRowPane(0, true) is RowSegmentList rows && rows.Count > 0 && rows.GetSegment(rows[0].Origin) is BandRange band && band.Origin == FindVisibleRow(frowCnt, true));
            }
            #endregion

            // These two flags only decide whether a range whose unclipped width is at most one
            // pixel gets nudged right. They compare the range with the larger of the frozen column
            // count and activeColumn (mapped through GetVisibleColumn), and with the trailing
            // frozen area.
            bool colHeaderArrow = false;
            bool rowHeaderArrow = false;
            int lastFrozenViewCollIndex = 0;
            if (fcolCnt > 0)
                lastFrozenViewCollIndex = fcolCnt;
            if (lastFrozenViewCollIndex < activeColumn)
                lastFrozenViewCollIndex = activeColumn;
            int lastFrozenModelCollIndex = GetVisibleColumn(lastFrozenViewCollIndex, false, false);

            // The last visible column at or before ColumnCount - 1 - FrozenTrailingColumnCount,
            // clamped at 0. Example: 20 columns with 2 trailing frozen start the search at column
            // 17.
            int firstFrozenColumnIndex = Math.Max(sheetView.ColumnCount - 1 - sheetView.FrozenTrailingColumnCount, 0);
            firstFrozenColumnIndex = FindPreviousVisibleColumn(firstFrozenColumnIndex, false, false);
            colHeaderArrow = ((!isRightToLeft && nColumn <= lastFrozenModelCollIndex) || (isRightToLeft && firstFrozenColumnIndex <= nLastColumn));
            rowHeaderArrow = ((!isRightToLeft && firstFrozenColumnIndex <= nLastColumn) || (isRightToLeft && nColumn <= lastFrozenModelCollIndex));

            // A one-pixel or empty rectangle is shifted by a pixel so it does not sit on the
            // neighbouring cell's border line.
            rect.X += ((rect_o.Width > 1) || colHeaderArrow || rowHeaderArrow) ? 0 : 1;
            rect.Y += rect_o.Height <= 1 ? 1 : 0;
            #endregion

            // A rectangle at most one pixel wide or tall has no leading side to mark, so the left
            // arrow (right in right-to-left) and the top arrow are dropped; gripper drawing keeps
            // them.
            if (!isDrawGripper)
            {
                if (rect.Width <= 1)
                {
                    if (!isRightToLeft)
                    {
                        IsAddLeftArrow = false;
                    }
                    else
                    {
                        IsAddRightArrow = false;
                    }
                }
                if (rect.Height <= 1)
                {
                    IsAddTopArrow = false;
                }

            }
            return rect;
        }

        /// <summary>
        /// With no hosting control this reports true.
        /// </summary>
        internal bool ShowGrippersInEditingStatus
        {
            get
            {
                if (spreadControl == null)
                    return true;
                else
                    return spreadControl.ShowGrippersInEditingStatus;
            }
        }

        /// <summary>
        /// Clipboard marquee state: 0 none, 1 copy, 2 cut. It reads nonzero only when the workbook
        /// set's copying workbook is this control's workbook. The setter routes through
        /// SetClipboardCopyState, so assigning 0 also tears down the UI.
        /// </summary>
        internal byte IsUICopySelecting
        {
            get
            {
                var spreadWorkbook = spreadControl.Workbook;
                var workbookSet = ((GrapeCity.Spreadsheet.WorkbookBase)spreadWorkbook).WorkbookSet;
                var workbook = workbookSet.CopyingWorkbook;
                if (workbook == spreadControl.Workbook)
                    return workbook.IsClipboardCutting ? (byte)2 : (byte)1;
                else
                    return 0;
            }
            set
            {
                SetClipboardCopyState(value);
            }
        }

        /// <summary>
        /// Starts (action 1 or 2) or stops (0) the clipboard marquee for the workbook set. Passing
        /// stSheetView forces the start path to run even when the state already matches, and
        /// supplies the source sheet when no copying workbook exists yet.
        /// </summary>
        internal void SetClipboardCopyState(byte action, SheetView stSheetView = null)
        {
            if (IsUICopySelecting != action || stSheetView != null)
            {
                var spread = spreadControl;
                var spreadWorkbook = spread.Workbook;
                var workbookSet = ((GrapeCity.Spreadsheet.WorkbookBase)spreadWorkbook).WorkbookSet;
                if (action != 0)
                {
                    var workbook = workbookSet.CopyingWorkbook as SpreadWorkbookImpl;
                    SheetView oldSheetView = null;
                    if (workbook != null)
                    {
                        // Only one workbook in the set shows the marquee, so another control's
                        // state is reset first; that assignment re-enters this method with action
                        // 0 on that control.
                        if (workbook.spreadControl != spread)
                            workbook.spreadControl.ActiveView.IsUICopySelecting = 0;
                        // The source sheet view comes from the worksheet of the first copying
                        // range, falling back to the passed sheet or this view's sheet.
                        var ws = ((GrapeCity.Spreadsheet.Workbook)workbook).CopyingRanges[0].Worksheet as SpreadWorksheet2;
                        if (ws != null)
                        {
                            oldSheetView = ws.SheetView;
                        }
                    }
                    if (oldSheetView == null)
                    {
                        oldSheetView = stSheetView ?? GetSheetView();
                    }
                    // The sheet's CopyCellRanges become worksheet references; action != 1 passes
                    // true for a cut (2) and false for a copy.
                    var count = oldSheetView.CopyCellRanges.Length;
                    GrapeCity.Spreadsheet.WorksheetReference[] rs = new GrapeCity.Spreadsheet.WorksheetReference[count];
                    for (var i = 0; i < count; i++)
                    {
                        var range1 = oldSheetView.CopyCellRanges[i];
                        rs[i] = range1.ToWorksheetReference(oldSheetView.Worksheet);
                    }
                    workbookSet.StartClipboardUI(rs, action != 1);
                    // The renderer comes from the skin when it has one, otherwise a new
                    // MarqueeFocusRenderer; it is created once and kept until the state returns to
                    // 0.
                    if (clipboardOverlay == null)
                    {
                        clipboardOverlay = spread.ActiveSkin.UICopyRenderer ?? new MarqueeFocusRenderer();
                    }
                    // Only ranges on the sheet this view currently shows are repainted.
                    if (oldSheetView == GetSheetView() && oldSheetView.CopyCellRanges != null && oldSheetView.CopyCellRanges.Length > 0)
                    {
                        for (var i = 0; i < oldSheetView.CopyCellRanges.Length; i++)
                        {
                            var range = oldSheetView.CopyCellRanges[i];
                            spread.ActiveView.InvalidateCopyRanges(range.Row, range.Column, range.RowCount, range.ColumnCount, true);
                        }
                    }
                    StartPaintTimer();
                }
                else
                {
                    // Stopping halts the paint timer, drops the source sheet's CopyCellRanges,
                    // repaints the old marquee area and releases the overlay.
                    StopPaintTimer();
                    var workbook = workbookSet.CopyingWorkbook;
                    if (workbook.CopyingRanges != null)
                    {
                        var ws = workbook.CopyingRanges[0].Worksheet as SpreadWorksheet2;
                        if (ws != null)
                        {
                            var oldSheetView = ws.SheetView;
                            if (oldSheetView != null)
                                oldSheetView.CopyCellRanges = null;
                        }
                    }
                    var activeSheetView = GetSheetView();
                    if (activeSheetView != null)
                    {
                        // Repainting reads CopyingRanges and runs before StopClipboardUI; only
                        // ranges on the active sheet's worksheet are repainted.
                        if (workbook.CopyingRanges != null && workbook.CopyingRanges[0].Worksheet == activeSheetView.Worksheet)
                        {
                            for (var index = 0; index != workbook.CopyingRanges.Length; index++)
                            {
                                var range = workbook.CopyingRanges[index].Range;
                                InvalidateCopyRanges(range.Row, range.Column, range.RowCount, range.ColumnCount, true);
                            }
                        }
                    }
                    workbookSet.StopClipboardUI();
                    // A skin-supplied renderer belongs to the skin, so only a locally created one
                    // is disposed; the field is cleared either way.
                    if (clipboardOverlay != null)
                    {
                        if (spread.ActiveSkin.UICopyRenderer != clipboardOverlay)
                            clipboardOverlay.Dispose();
                        clipboardOverlay = null;
                    }
                }
            }
        }

        /// <summary>
        /// Repaint CopyingRange
        /// </summary>
        private void InvalidateCopyRanges(int row, int column, int rowCount, int colunmCount, bool isMaster)
        {
            // A master call widens the area by one row and column on each side, because the
            // marquee border is painted partly on neighbouring cells. Example: row 3, rowCount 2
            // becomes row 2, count 3, then count 4 if that is still below RowCount. Index 0 is not
            // widened backwards. Children get the widened values with isMaster false, so they are
            // not widened twice.
            if (isMaster)
            {
                if (row > 0)
                {
                    row--;
                    rowCount++;
                }
                if (column > 0)
                {
                    column--;
                    colunmCount++;
                }
                var workbook = (GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook;
                var range = workbook.CopyingRanges[0];
                var sheetview = ((SpreadWorksheet2)range.Worksheet).SheetView;
                // Without a sheet view for the copying worksheet nothing is invalidated, neither
                // here nor in child workbooks.
                if (sheetview != null)
                {
                    var rc = sheetview.RowCount;
                    if (rowCount < rc)
                    {
                        rowCount++;
                    }

                    rc = sheetview.ColumnCount;
                    if (colunmCount < rc)
                    {
                        colunmCount++;
                    }
                }
                else
                    return;
            }

            InvalidateCells(row, column, rowCount, colunmCount);
            // Every child workbook view repaints the same cell area.
            foreach (SpreadView child in GetChildWorkbooks())
            {
                child.InvalidateCopyRanges(row, column, rowCount, colunmCount, false);
            }
        }

        /// <summary>
        /// Clears the marquee on whichever control owns the copying workbook, which can be a
        /// different control from this one; the reset goes through that view's setter.
        /// </summary>
        internal void ClearCopyingSelection()
        {
            var workbook = ((GrapeCity.Spreadsheet.WorkbookBase)spreadControl.Workbook).WorkbookSet.CopyingWorkbook as SpreadWorkbookImpl;
            if (workbook != null)
            {
                var sv = workbook.spreadControl.ActiveView;
                sv.IsUICopySelecting = 0;
            }
        }

        /// <summary>
        /// True while any workbook in this control's set has an active copy or cut.
        /// </summary>
        internal bool HasCopyingWorkbook()
        {
            return ((GrapeCity.Spreadsheet.WorkbookBase)spreadControl.Workbook).WorkbookSet.CopyingWorkbook != null;
        }

        /// <summary>
        /// Paints the borders of the copied cell ranges or of the ranges referenced while editing a formula.
        /// </summary>
        private void PaintSelectionRanges(Graphics g, int renderViewportTop, int renderViewportLeft, bool isCopyingRanges)
        {
            // LayoutState carries the inputs to PaintSelectionRange by reference. As the fields
            // stand, Flag selects copy mode, RowStart holds the viewport top index and RowEnd the
            // viewport left index.
            LayoutState data = new LayoutState();

            data.Flag = isCopyingRanges;
            data.Owner10 = this;
            data.RowStart = renderViewportTop;
            data.RowEnd = renderViewportLeft;
            data.Graphics = g;
            data.Sheet = GetSheetView();
            // Nothing is painted when there is no sheet or when HasSheetView() reports true.
            if (data.Sheet == null || HasSheetView())
                return;
            // In reference mode nothing is drawn when the default selection is empty and no editor
            // ranges are available. That is the case when the formula editor is absent, is neither
            // read-only nor focused, or has no selected ranges.
            if (!data.Flag && (DefaultSelectionModel == null || DefaultSelectionModel.Count == 0) && (FormulaEditor == null || (!FormulaEditor.IsReadOnlyMode && !spreadControl.ContainsFocus) || (FormulaEditor.SelectedRanges == null || FormulaEditor.SelectedRanges.Length == 0)))
                return;
            // Copy mode paints only on the sheet whose worksheet holds the first copying range,
            // and only when it still has CopyCellRanges.
            if (data.Flag && (data.Sheet.Worksheet != ((GrapeCity.Spreadsheet.WorkbookBase)spreadControl.Workbook).WorkbookSet.CopyingWorkbook.CopyingRanges[0].Worksheet || data.Sheet.CopyCellRanges == null))
                return;

            // As assigned, RowSizes receives the layout's column bands and ColumnSizes its row
            // bands; HasHeader records pinned rows and HasFooter pinned columns.
            GridLayout2 layout = GetViewportLayout(true);
            data.RowSizes = layout.ColumnBands;
            data.ColumnSizes = layout.RowBands;
            data.HasHeader = IsPinnedRowAvailable();
            data.HasFooter = IsPinnedColumnAvailable();

            if (layout != null)
            {
                ColumnSegmentList viewportColumns;
                // For the -1 viewport with pinned columns the column span comes from the pane
                // segments, Left being one past the last pane column. Otherwise Top and Left hold
                // the viewport's first and last columns.
                if (renderViewportLeft == -1 & data.HasFooter && (viewportColumns = GetColumnPane(renderViewportLeft, true)).Count > 0)
                {
                    data.Top = viewportColumns[0].Index;
                    data.Left = viewportColumns[viewportColumns.Count - 1].Index + 1;
                }
                else
                {
                    data.Top = GetViewportLeftColumn(renderViewportLeft);
                    data.Left = GetViewportRightColumn(renderViewportLeft);
                }
                RowSegmentList viewportRows;
                // Rows mirror this: Right gets the first row and Bottom the last, or one past the
                // last pane row for the pinned -1 viewport.
                if (renderViewportTop == -1 & data.HasHeader && (viewportRows = GetRowPane(renderViewportTop, true)).Count > 0)
                {
                    data.Right = viewportRows[0].Origin;
                    data.Bottom = viewportRows[viewportRows.Count - 1].Origin + 1;
                }
                else
                {
                    data.Right = GetViewportTopRow(renderViewportTop);
                    data.Bottom = GetViewportBottomRow(renderViewportTop);
                }
            }
            else
            {
                data.Top = GetViewportLeftColumn(renderViewportLeft);
                data.Left = GetViewportRightColumn(renderViewportLeft);
                data.Right = GetViewportTopRow(renderViewportTop);
                data.Bottom = GetViewportBottomRow(renderViewportTop);
            }

            // The visible area as a CellRange: row Right, column Top, counts from the inclusive
            // spans. Example: columns 2..7 and rows 10..30 give CellRange(10, 2, 21, 6).
            data.Range = new FarPoint.Win.Spread.Model.CellRange(data.Right, data.Top, data.Bottom - data.Right + 1, data.Left - data.Top + 1);

            data.Layout = data.Sheet.Worksheet.LayoutManager;
            //Get the old state
            GraphicsState gs = data.Graphics.Save();

            if (data.Flag)
            {
                if (data.Sheet.CopyCellRanges != null)
                {
                    for (int i = 0; i < data.Sheet.CopyCellRanges.Length; i++)
                    {
                        PaintSelectionRange(data.Sheet.CopyCellRanges[i], ref data);
                    }
                }
            }
            else
            {
                var fe = FormulaEditor;
                if (fe != null)
                {
                    // The editor's References take precedence over SelectedRanges, and empty
                    // references are skipped.
                    if (fe.References != null && fe.References.Count > 0 || fe.SelectedRanges != null && fe.SelectedRanges.Length > 0)
                    {
                        var rangeList = fe.References;
                        if (rangeList != null && rangeList.Count > 0)
                        {
                            for (var i = 0; i < rangeList.Count; i++)
                            {
                                var range = new FarPoint.Win.Spread.Model.CellRange(rangeList[i]);
                                if (!range.IsEmpty())
                                {
                                    PaintSelectionRange(range, ref data);
                                }
                            }
                        }
                        else
                        {
                            var rc = fe.SelectedRanges;
                            for (int i = 0, count = rc.Length; i < count; i++)
                            {
                                var reference = rc[i];
                                // A selected range is drawn only if it belongs to this sheet and
                                // lies in the editor's selection; each is expanded to cell ranges
                                // through Owner.
                                if (reference.BelongsTo(data.Sheet) && fe.IsInSelection(reference))
                                {
                                    var ranges = reference.ToCellRanges(Owner);
                                    if (ranges != null && ranges.Length > 0)
                                    {
                                        foreach (var range in ranges)
                                        {
                                            PaintSelectionRange(range, ref data);
                                        }
                                    }
                                }
                            }
                        }
                        // Returning here means the default selection is not painted on top of the
                        // editor's ranges.
                        g.Restore(gs);
                        return;
                    }
                }
                // Reached when there is no formula editor or it has no ranges; the default
                // selection model is outlined instead.
                foreach (FarPoint.Win.Spread.Model.CellRange r in DefaultSelectionModel)
                {
                    PaintSelectionRange(r, ref data);
                }
            }
            //Restore old state
            g.Restore(gs);
        }

        /// <summary>
        /// With the enhanced shape engine, the chart is derived on every read from the single
        /// selected shape: its chart object's associated object, or null. The setter is then
        /// ignored. Otherwise the chartHost field is read and written.
        /// </summary>
        private object chart
        {
            get
            {
                if (spreadControl.Features.EnhancedShapeEngine)
                {
                    SheetView sheetView = GetSheetView();
                    if (sheetView != null)
                    {
                        GrapeCity.Spreadsheet.Drawing.Shape shape = SpreadWinUIManager.GetSingleSelectedShape(sheetView.Worksheet, false);
                        if (shape != null)
                        {
                            return ((GrapeCity.Spreadsheet.Charts.ChartObject)((GrapeCity.Spreadsheet.Drawing.GraphicFrame)shape).GraphicObject).AssociatedObject;
                        }
                    }
                    return null;
                }
                return chartHost;
            }
            set
            {
                if (!spreadControl.Features.EnhancedShapeEngine)
                {
                    chartHost = value;
                }
            }
        }

        /// <summary>
        /// Does nothing without an active chartContext. The ranges are invalidated first, while
        /// ActiveIndicator is still set. The indicator fields are then cleared, and only afterwards
        /// is the saved indicator destroyed and the deactivated event raised.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void HideChartIndicator()
        {
            if (chartContext != null)
            {
                var _chartindicator = chartContext;
                InvalidateChartRanges(true, true, true);
                chartContext = null;
                ActiveIndicator = null;
                if (!spreadControl.Features.EnhancedShapeEngine)
                    this.chart = null;
                indicatorSource = null;
                _chartindicator.DestoryIndicator(); //destory the old ChartIndicator
                spreadControl.RaiseChartIndicatorDeactivated();
            }
        }
        #endregion

        #endregion

        #region Pointer chart
        /// <summary>
        /// A lazy iterator over ranges of ActiveIndicator, read at enumeration time. Data yields
        /// each series range from an array snapshot, Legend yields SeriesName, Title yields
        /// Category, and any other type yields nothing.
        /// </summary>
        private IEnumerable<SheetCellRange> EnumerateChartDataRanges(ChartDataIndicatorHoveringType ct)
        {
            if (ct == ChartDataIndicatorHoveringType.Data)
            {
                SheetCellRange[] tc = ActiveIndicator.Data.ToArray();
                for (int i = 0; i != tc.Length; i++)
                {
                    yield return tc[i];
                }
            }
            else if (ct == ChartDataIndicatorHoveringType.Legend)
            {
                yield return ActiveIndicator.SeriesName;
            }
            else if (ct == ChartDataIndicatorHoveringType.Title)
            {
                yield return ActiveIndicator.Category;
            }
        }

        /// <summary>
        /// Begins a drag of one indicator range. As the names stand, startX goes into MoveStartRow
        /// and startY into MoveStartColumn. The grabbed cell is hit-tested into ChartAnchorRow and
        /// ChartAnchorColumn, and the corner that stays fixed is stored in anchorRow3 and
        /// anchorColumn. IsChartUpdating is set last.
        /// </summary>
        internal void BeginChartIndicatorDrag(int startX, int startY, int renderX, int renderY, int viewportViewLeft, int viewportViewTop)
        {
            MoveStartRow = startX;
            MoveStartColumn = startY;
            HitTestChartCell(viewportViewLeft, viewportViewTop, startX, startY, out ChartAnchorRow, out ChartAnchorColumn);
            FarPoint.Win.Spread.Model.CellRange range = null;

            // Legend and Title have a single range; for Data the range at ActiveSeriesIndex is
            // chosen.
            if (ChartDataIndicatorType == ChartDataIndicatorHoveringType.Legend || ChartDataIndicatorType == ChartDataIndicatorHoveringType.Title)
            {
                foreach (var x in EnumerateChartDataRanges(ChartDataIndicatorType))
                {
                    range = x;
                    break;
                }
            }
            else
            {
                int i = 0;
                foreach (var x in EnumerateChartDataRanges(ChartDataIndicatorType))
                {
                    if (i == ActiveSeriesIndex)
                    {
                        range = x;
                        break;
                    }
                    i++;
                }
            }

            SheetView sheetView = GetSheetView();
            // A -1 start means a whole band: it starts at 0 and spans the sheet's row or column
            // count.
            int nRow = range.Row == -1 ? 0 : range.Row;
            int nColumn = range.Column == -1 ? 0 : range.Column;
            int lastRow = range.Row == -1 ? sheetView.RowCount : range.RowCount;
            int lastColumn = range.Column == -1 ? sheetView.ColumnCount : range.ColumnCount;

            // The fixed corner is opposite the grabbed edge. Example: rows 4..7 (Row 4, RowCount
            // 4) grabbed at row 4 fix row 7; grabbed at row 6, row 4 stays fixed.
            anchorRow3 = ChartAnchorRow == nRow ? nRow + lastRow - 1 : nRow;
            anchorColumn = ChartAnchorColumn == nColumn ? nColumn + lastColumn - 1 : nColumn;

            IsChartUpdating = true;
        }

        /// <summary>
        /// Reshapes the dragged range on each pointer move. Misses and moves within the same cell
        /// return early. Otherwise it invalidates the old extent, rebuilds the range, raises the
        /// changed event and invalidates the new extent.
        /// </summary>
        internal void UpdateChartIndicatorDrag(int lastX, int lastY)
        {
            int rowColIndex, colColIndex;
            HitTestChartCell(lastX, lastY, MoveStartRow, MoveStartColumn, out rowColIndex, out colColIndex);
            if (rowColIndex == -1 || colColIndex == -1)
                return;
            int diffRow = rowColIndex - ChartAnchorRow;
            int diffColumn = colColIndex - ChartAnchorColumn;
            if (diffRow != 0 || diffColumn != 0)
            {
                ChartAnchorColumn = colColIndex;
                ChartAnchorRow = rowColIndex;
                // A missing series source selects the whole-chart path, which keeps SeriesName,
                // Category and Data aligned; otherwise only one series range changes.
                bool isNullIndicatorRequired = indicatorSource == null || indicatorSource.Series == null;
                bool isIndicatorNameChange = ChartDataIndicatorType == ChartDataIndicatorHoveringType.Legend;
                bool isDataChange = ChartDataIndicatorType == ChartDataIndicatorHoveringType.Data;
                bool isCategoryChange = ChartDataIndicatorType == ChartDataIndicatorHoveringType.Title;
                InvalidateChartRanges(isCategoryChange, isIndicatorNameChange, isDataChange);

                // As named, the RowColIndex pair spans columns and the ColColIndex pair spans rows
                // between the fixed corner and the current cell. Example: anchorColumn 2,
                // anchorRow3 5 and current cell row 9, column 4 give columns 2..4 and rows 5..9.
                int minStartRowColIndex = Math.Min(anchorColumn, colColIndex);
                int maxEndRowColIndex = Math.Max(anchorColumn, colColIndex);
                int minStartColColIndex = Math.Min(anchorRow3, rowColIndex);
                int maxEndColColIndex = Math.Max(anchorRow3, rowColIndex);
                IIndicator indicator = ActiveIndicator;
                if (isNullIndicatorRequired)
                {
                    ChartIndicator chartIndicator = (ChartIndicator)indicator;
                    // The swap status decides which axis series names and categories lie along.
                    bool isSwapRowColumn = SpreadChartExtension.Instance.GetSwapRowColumnStatus((SpreadChart)this.chart);

                    if (isIndicatorNameChange)
                    {
                        // With swap, series names keep their rows, and their columns follow the
                        // drag but never start before the column after Category. Without swap,
                        // columns stay fixed and rows start after Category's rows.
                        if (isSwapRowColumn)
                        {
                            minStartColColIndex = indicator.SeriesName.Row;
                            maxEndColColIndex = indicator.SeriesName.Row + indicator.SeriesName.RowCount - 1;
                            if (indicator.Category != null)
                            {
                                minStartRowColIndex = Math.Max(minStartRowColIndex, indicator.Category.Column + indicator.Category.ColumnCount);
                            }
                        }
                        else
                        {
                            minStartRowColIndex = indicator.SeriesName.Column;
                            maxEndRowColIndex = indicator.SeriesName.Column + indicator.SeriesName.ColumnCount - 1;
                            if (indicator.Category != null)
                            {
                                minStartColColIndex = Math.Max(minStartColColIndex, indicator.Category.Row + indicator.Category.RowCount);
                            }
                        }
                        indicator.SeriesName.Column = minStartRowColIndex;
                        indicator.SeriesName.Row = minStartColColIndex;
                        indicator.SeriesName.ColumnCount = maxEndRowColIndex - minStartRowColIndex + 1;
                        indicator.SeriesName.RowCount = maxEndColColIndex - minStartColColIndex + 1;
                        // Data is kept aligned with the series names along the shared axis; the
                        // old data area is invalidated before it moves, and isDataChange marks it
                        // for the event.
                        if (isSwapRowColumn)
                        {
                            if (chartIndicator.Data.Column != minStartRowColIndex || chartIndicator.Data.ColumnCount != indicator.SeriesName.ColumnCount)
                            {
                                InvalidateChartRanges(false, false, true);
                                chartIndicator.Data.Column = minStartRowColIndex;
                                chartIndicator.Data.ColumnCount = indicator.SeriesName.ColumnCount;
                                isDataChange = true;
                            }
                        }
                        else
                        {
                            if (chartIndicator.Data.Row != minStartColColIndex || chartIndicator.Data.RowCount != indicator.SeriesName.RowCount)
                            {
                                InvalidateChartRanges(false, false, true);
                                chartIndicator.Data.Row = minStartColColIndex;
                                chartIndicator.Data.RowCount = indicator.SeriesName.RowCount;
                                isDataChange = true;
                            }
                        }
                    }
                    else if (isCategoryChange)
                    {
                        // Category mirrors the legend case with the axes exchanged, and the start
                        // stays clear of SeriesName.
                        if (isSwapRowColumn)
                        {
                            minStartRowColIndex = indicator.Category.Column;
                            maxEndRowColIndex = indicator.Category.Column + indicator.Category.ColumnCount - 1;
                            if (indicator.SeriesName != null)
                            {
                                minStartColColIndex = Math.Max(minStartColColIndex, indicator.SeriesName.Row + indicator.SeriesName.RowCount);
                            }
                        }
                        else
                        {
                            minStartColColIndex = indicator.Category.Row;
                            maxEndColColIndex = indicator.Category.Row + indicator.Category.RowCount - 1;
                            if (indicator.SeriesName != null)
                            {
                                minStartRowColIndex = Math.Max(minStartRowColIndex, indicator.SeriesName.Column + indicator.SeriesName.ColumnCount);
                            }
                        }
                        indicator.Category.Column = minStartRowColIndex;
                        indicator.Category.Row = minStartColColIndex;
                        indicator.Category.ColumnCount = maxEndRowColIndex - minStartRowColIndex + 1;
                        indicator.Category.RowCount = maxEndColColIndex - minStartColColIndex + 1;
                        if (isSwapRowColumn)
                        {
                            if (chartIndicator.Data.Row != minStartColColIndex || chartIndicator.Data.RowCount != indicator.Category.RowCount)
                            {
                                InvalidateChartRanges(false, false, true);
                                chartIndicator.Data.Row = minStartColColIndex;
                                chartIndicator.Data.RowCount = indicator.Category.RowCount;
                                isDataChange = true;
                            }
                        }
                        else
                        {
                            if (chartIndicator.Data.Column != minStartRowColIndex || chartIndicator.Data.ColumnCount != indicator.Category.ColumnCount)
                            {
                                InvalidateChartRanges(false, false, true);
                                chartIndicator.Data.Column = minStartRowColIndex;
                                chartIndicator.Data.ColumnCount = indicator.Category.ColumnCount;
                                isDataChange = true;
                            }
                        }
                    }
                    else
                    {
                        // Data is kept clear of the header ranges. Example without swap:
                        // SeriesName in column 0 and Category in row 0, dragged to cell (0, 0),
                        // gives data starting at row 1, column 1.
                        if (isSwapRowColumn)
                        {
                            if (indicator.Category != null)
                            {
                                minStartRowColIndex = Math.Max(indicator.Category.Column + indicator.Category.ColumnCount, minStartRowColIndex);
                            }
                            if (indicator.SeriesName != null)
                            {
                                minStartColColIndex = Math.Max(indicator.SeriesName.Row + indicator.SeriesName.RowCount, minStartColColIndex);
                            }
                        }
                        else
                        {
                            if (indicator.SeriesName != null)
                            {
                                minStartRowColIndex = Math.Max(indicator.SeriesName.Column + indicator.SeriesName.ColumnCount, minStartRowColIndex);
                            }
                            if (indicator.Category != null)
                            {
                                minStartColColIndex = Math.Max(indicator.Category.Row + indicator.Category.RowCount, minStartColColIndex);
                            }
                        }
                        chartIndicator.Data.Column = minStartRowColIndex;
                        chartIndicator.Data.Row = minStartColColIndex;
                        chartIndicator.Data.ColumnCount = maxEndRowColIndex - minStartRowColIndex + 1;
                        chartIndicator.Data.RowCount = maxEndColColIndex - minStartColColIndex + 1;

                        // SeriesName and Category are realigned to the new data extent, each
                        // invalidated before its change and flagged.
                        if (isSwapRowColumn)
                        {
                            if (indicator.SeriesName != null)
                            {
                                if (indicator.SeriesName.Column != minStartRowColIndex || indicator.SeriesName.ColumnCount != chartIndicator.Data.ColumnCount)
                                {
                                    InvalidateChartRanges(false, true, false);
                                    indicator.SeriesName.Column = minStartRowColIndex;
                                    indicator.SeriesName.ColumnCount = maxEndRowColIndex - minStartRowColIndex + 1;
                                    isIndicatorNameChange = true;
                                }
                            }
                            if (indicator.Category != null)
                            {
                                if (indicator.Category.Row != minStartColColIndex || indicator.Category.RowCount != chartIndicator.Data.RowCount)
                                {
                                    InvalidateChartRanges(true, false, false);
                                    indicator.Category.Row = minStartColColIndex;
                                    indicator.Category.RowCount = maxEndColColIndex - minStartColColIndex + 1;
                                    isCategoryChange = true;
                                }
                            }
                        }
                        else
                        {
                            if (indicator.SeriesName != null)
                            {
                                if (indicator.SeriesName.Row != minStartColColIndex || indicator.SeriesName.RowCount != chartIndicator.Data.RowCount)
                                {
                                    InvalidateChartRanges(false, true, false);
                                    indicator.SeriesName.Row = minStartColColIndex;
                                    indicator.SeriesName.RowCount = maxEndColColIndex - minStartColColIndex + 1;
                                    isIndicatorNameChange = true;
                                }
                            }
                            if (indicator.Category != null)
                            {
                                if (indicator.Category.Column != minStartRowColIndex || indicator.Category.ColumnCount != chartIndicator.Data.ColumnCount)
                                {
                                    InvalidateChartRanges(true, false, false);
                                    indicator.Category.Column = minStartRowColIndex;
                                    indicator.Category.ColumnCount = maxEndRowColIndex - minStartRowColIndex + 1;
                                    isCategoryChange = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // On the series path the series type's data row count decides whether the
                    // range is forced into one line.
                    int dataCountPerSery = SpreadChartExtension.Instance.GetDataRowCount(indicatorSource.Series.GetType());
                    // Unless a category is dragged, the range collapses to a single row or column
                    // along its longer span. Example: rows 5..9 and columns 2..4 (row span 4 ≥
                    // column span 2) collapse to column anchorColumn only.
                    if ((dataCountPerSery != -1 || isIndicatorNameChange || isDataChange) && !isCategoryChange)
                    {
                        if (maxEndColColIndex - minStartColColIndex >= maxEndRowColIndex - minStartRowColIndex)
                        {
                            minStartRowColIndex = anchorColumn;
                            maxEndRowColIndex = minStartRowColIndex;
                        }
                        else
                        {
                            minStartColColIndex = anchorRow3;
                            maxEndColColIndex = minStartColColIndex;
                        }
                    }
                    if (isIndicatorNameChange)
                    {

                        indicator.SeriesName.Column = minStartRowColIndex;
                        indicator.SeriesName.Row = minStartColColIndex;
                        // A -1 start keeps its count at -1, preserving whole-band ranges.
                        indicator.SeriesName.ColumnCount = minStartRowColIndex == -1 ? -1 : maxEndRowColIndex - minStartRowColIndex + 1;
                        indicator.SeriesName.RowCount = minStartColColIndex == -1 ? -1 : maxEndColColIndex - minStartColColIndex + 1;
                    }
                    else if (isCategoryChange)
                    {
                        indicator.Category.Column = minStartRowColIndex;
                        indicator.Category.Row = minStartColColIndex;
                        indicator.Category.ColumnCount = minStartRowColIndex == -1 ? -1 : maxEndRowColIndex - minStartRowColIndex + 1;
                        indicator.Category.RowCount = minStartColColIndex == -1 ? -1 : maxEndColColIndex - minStartColColIndex + 1;
                    }
                    else
                    {
                        // Only the data range at ActiveSeriesIndex is rewritten.
                        int i = 0;
                        foreach (var x in indicator.Data)
                        {
                            if (i == ActiveSeriesIndex)
                            {
                                x.Column = minStartRowColIndex;
                                x.Row = minStartColColIndex;
                                x.ColumnCount = minStartRowColIndex == -1 ? -1 : maxEndRowColIndex - minStartRowColIndex + 1;
                                x.RowCount = minStartColColIndex == -1 ? -1 : maxEndColColIndex - minStartColColIndex + 1;
                                if (x.ColumnCount > 1 && x.RowCount > 1)
                                {
                                    if (x.ColumnCount >= x.RowCount)
                                    {
                                        if (x.Row != anchorRow3)
                                        {
                                            x.Row = x.Row + x.RowCount - 1;
                                        }
                                        x.RowCount = 1;
                                    }
                                    else
                                    {
                                        if (x.Column != anchorColumn)
                                        {
                                            x.Column = x.Column + x.ColumnCount - 1;
                                        }
                                        x.ColumnCount = 1;
                                    }
                                }
                                break;
                            }
                            i++;
                        }
                    }
                }

                // Resize is always reported, plus a bit for each part changed, including parts
                // moved by realignment.
                IndicatorChangeType changeType = IndicatorChangeType.Resize;
                if (isCategoryChange)
                {
                    changeType |= IndicatorChangeType.Category;
                }
                if (isIndicatorNameChange)
                {
                    changeType |= IndicatorChangeType.SeriesName;
                }
                if (isDataChange)
                {
                    changeType |= IndicatorChangeType.Data;
                }
                IndicatorChangedEventArgs args = new IndicatorChangedEventArgs(indicator, changeType);
                // Series indicators raise through the control; any other indicator is cast to
                // ChartIndicator.
                if (indicator is SeriesIndicator)
                {
                    ((SeriesIndicator)indicator).RaiseIndicatorChanged(spreadControl, args);
                }
                else
                {
                    ((ChartIndicator)indicator).RaiseIndicatorChanged(args);
                }

                // Invalidates the new extent so the reshaped indicator is painted.
                InvalidateChartRanges(isCategoryChange, isIndicatorNameChange, isDataChange);
            }
        }
        #endregion
    }

}
