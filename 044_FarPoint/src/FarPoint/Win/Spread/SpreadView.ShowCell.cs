/*
 * Scrolls viewports so that a chosen cell appears at a requested place, counts how many rows or
 * columns fit in a viewport from a starting index, and moves the active cell while raising the
 * leave, enter and selection events. ShowCell first walks backward from the target row and column,
 * subtracting scaled sizes from the viewport extent, to find which index should become the
 * viewport's top row or left column. It then applies those indexes, by pixel position in smooth or
 * extended scroll modes and by index otherwise. ActivateCell changes or extends the selection and
 * then calls ShowCell on the active panes. MoveActiveCell scans the sheet with
 * IsCellEditableWithStyle to find the next or previous editable cell, then hands it to
 * ActivateCell.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using Workbook = GrapeCity.Spreadsheet.Workbook;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        #region External APIs

        /// <summary>
        /// Scrolls the view so that a particular cell is displayed.
        /// </summary>
        /// <param name="rowViewportIndex">The row viewport index of the view.</param>
        /// <param name="columnViewportIndex">The column viewport index of the view.</param>
        /// <param name="row">The row of the cell to scroll to.</param>
        /// <param name="column">The column of the cell to scroll to.</param>
        /// <param name="verticalPosition">The vertical position of the cell within the view.</param>
        /// <param name="horizontalPosition">The horizontal position of the cell within the view.</param>
        public void ShowCell(int rowViewportIndex, int columnViewportIndex, int row, int column, VerticalPosition verticalPosition, HorizontalPosition horizontalPosition)
        {
            // Only when both indexes are -1 is there nothing to show. If just one is -1, the
            // method goes on, and that axis keeps -1 and is skipped by the position branches
            // below.
            if (row == -1 && column == -1)
            {
                return;
            }
            SheetView sv = GetSheetView();
            if (sv == null)
            {
                return;
            }

            // While formulas are displayed, every column width in the horizontal walks is counted
            // twice; for example, a width of 64 at scale 1 uses 128 pixels. Row heights are never
            // multiplied by this factor.
            int maxFactor = ((Worksheet)sv.Worksheet).View.DisplayFormulas ? 2 : 1;

            // The requested indexes are saved before clamping and adjustment. Later they are
            // compared with the control's current viewport top row and left column, to spot a
            // viewport that is already on the target but only partly scrolled.
            int oldColumnViewportLeftColumn = column;
            int oldRowViewportTopRow = row;
            // When pinned rows or columns exist, the walks below skip pinned indexes, so their
            // sizes are not subtracted from the space budget.
            bool columnHeaderVisible = IsPinnedColumnAvailable();
            bool rowHeaderVisible = IsPinnedRowAvailable();
            // The columnOrder and rowOrder of this pane are the orders that IsIndexPinned checks
            // against.
            GridLayout rowHeaderPane = GetRowHeaderPane(true);
            int viewportTopRow = GetViewportTopRow(rowViewportIndex);
            int viewportLeftColumn = GetViewportLeftColumn(columnViewportIndex);
            // Clamps to the range -1 to count-1. For example, row 500 on a 100-row sheet becomes
            // 99, and any negative row becomes -1.
            row = Math.Max(-1, Math.Min(row, sv.RowCount - 1));
            column = Math.Max(-1, Math.Min(column, sv.ColumnCount - 1));
            // The horizontal adjustment runs only for a valid column pane index. A column inside
            // the frozen trailing block keeps its requested index.
            if (columnViewportIndex > -1 && columnViewportIndex < GetColumnPaneCount())
            {
                if (sv.FrozenTrailingColumnCount <= 0 || column < sv.ColumnCount - sv.FrozenTrailingColumnCount)
                {
                    // Left needs no walk, because the target column itself becomes the left
                    // column. A column of -1 is also left as it is.
                    if (horizontalPosition != HorizontalPosition.Left && column != -1)
                    {
                        if (horizontalPosition == HorizontalPosition.Center)
                        {
                            // For Center, the budget is half the width left over beside the
                            // target. Trace: viewport 500 and target width 100 give 200. Preceding
                            // widths of 80 reduce it to 120, then 40, then -40, where the walk
                            // breaks. That leaves the left column two before the target.
                            int offset = DoubleMath.CeilToInt((GetViewportWidth(columnViewportIndex, true) - DoubleMath.CeilToInt(sv.GetColumnWidth(column) * maxFactor * ScaleDimensionX)) / 2);
                            // A pinned neighbour is skipped with continue, but the loop still
                            // decrements column. So the walk passes over the pinned index without
                            // spending its width.
                            for (; 0 < column; column--)
                            {
                                if (columnHeaderVisible && IsIndexPinned(column - 1, rowHeaderPane.columnOrder))
                                {
                                    continue;
                                }
                                offset -= DoubleMath.CeilToInt(sv.GetColumnWidth(column - 1) * maxFactor * ScaleDimensionX);
                                if (offset < 0)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // For Right, the budget starts as the viewport width minus the
                            // target's width. The walk then finds the leftmost column that still
                            // lets the target end at the right edge.
                            if (horizontalPosition == HorizontalPosition.Right)
                            {
                                int offset = GetViewportWidth(columnViewportIndex, false) - DoubleMath.CeilToInt(sv.GetColumnWidth(column) * maxFactor * ScaleDimensionX);
                                for (; 0 < column; column--)
                                {
                                    if (columnHeaderVisible && IsIndexPinned(column - 1, rowHeaderPane.columnOrder))
                                    {
                                        continue;
                                    }
                                    offset -= DoubleMath.CeilToInt(sv.GetColumnWidth(column - 1) * maxFactor * ScaleDimensionX);
                                    if (offset < 0)
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Nearest only walks when the target is at or right of the current
                                // left column. A target further left stays as it is and becomes
                                // the new left column. The walk also stops at the current left
                                // column, so a target that already fits produces that same column
                                // and no scroll.
                                if (horizontalPosition == HorizontalPosition.Nearest && column >= viewportLeftColumn)
                                {
                                    // The current viewport's left offset is added to the budget,
                                    // while the current left column's full width is still
                                    // subtracted during the walk.
                                    int leftOffset = GetViewportLeftOffset(columnViewportIndex);
                                    int offset = GetViewportWidth(columnViewportIndex, false) - DoubleMath.CeilToInt(sv.GetColumnWidth(column) * maxFactor * ScaleDimensionX) + leftOffset;
                                    for (; viewportLeftColumn < column; column--)
                                    {
                                        if (columnHeaderVisible && IsIndexPinned(column - 1, rowHeaderPane.columnOrder))
                                        {
                                            continue;
                                        }
                                        offset -= DoubleMath.CeilToInt(sv.GetColumnWidth(column - 1) * maxFactor * ScaleDimensionX);
                                        if (offset < 0)
                                        {
                                            // This applies when the overflow came from subtracting
                                            // the current left column itself, and it went past
                                            // that column's width minus leftOffset. In that case
                                            // column, which then equals left+1, is raised to
                                            // left+2. Example: width 100, leftOffset 30, offset
                                            // -80 < -70 gives left+2, while an offset of -50 gives
                                            // left+1.
                                            if (leftOffset > 0 && column - 1 == viewportLeftColumn && offset < -(DoubleMath.CeilToInt(sv.GetColumnWidth(viewportLeftColumn) * maxFactor * ScaleDimensionX) - leftOffset))
                                            {
                                                column++;
                                                break;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The vertical pass mirrors the horizontal one. Rows are measured with
            // GetRowHeightWithPreview, except the target row's own height in Bottom and Nearest,
            // and no formula factor applies.
            if (rowViewportIndex > -1 && rowViewportIndex < GetRowPaneCount())
            {
                if (sv.FrozenTrailingRowCount <= 0 || row < sv.RowCount - sv.FrozenTrailingRowCount)
                {
                    if (verticalPosition != VerticalPosition.Top && row != -1)
                    {
                        if (verticalPosition == VerticalPosition.Center)
                        {
                            // For Center, the budget is half of the height left over after the
                            // target row, and the preceding rows are subtracted until it goes
                            // negative.
                            int offset = DoubleMath.CeilToInt((GetViewportHeight(rowViewportIndex, true) - DoubleMath.CeilToInt(sv.GetRowHeightWithPreview(row) * ScaleDimensionX)) / 2);
                            for (; 0 < row; row--)
                            {
                                if (rowHeaderVisible && IsIndexPinned(row - 1, rowHeaderPane.rowOrder))
                                {
                                    continue;
                                }
                                offset -= DoubleMath.CeilToInt(sv.GetRowHeightWithPreview(row - 1) * ScaleDimensionX);
                                if (offset < 0)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (verticalPosition == VerticalPosition.Bottom)
                            {
                                // For Bottom, the budget starts with the target's plain row height
                                // subtracted, and each row above it is subtracted with its preview
                                // height.
                                int offset = GetViewportHeight(rowViewportIndex, false) - DoubleMath.CeilToInt(sv.GetRowHeight(row) * ScaleDimensionX);
                                for (; 0 < row; row--)
                                {
                                    if (rowHeaderVisible && IsIndexPinned(row - 1, rowHeaderPane.rowOrder))
                                    {
                                        continue;
                                    }
                                    offset -= DoubleMath.CeilToInt(sv.GetRowHeightWithPreview(row - 1) * ScaleDimensionX);
                                    if (offset < 0)
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // For Nearest, the viewport must also have a top row other than
                                // -1. Targets above the current top row stay as they are and
                                // become the new top row.
                                if (verticalPosition == VerticalPosition.Nearest && row >= viewportTopRow && viewportTopRow != -1)
                                {
                                    // The top offset of the partly scrolled current top row is
                                    // added to the budget, as in the column case.
                                    int topOffset = GetViewportTopOffset(rowViewportIndex);
                                    int offset = GetViewportHeight(rowViewportIndex, false) - DoubleMath.CeilToInt(sv.GetRowHeight(row) * ScaleDimensionX) + topOffset;

                                    for (; viewportTopRow < row; row--)
                                    {
                                        if (rowHeaderVisible && IsIndexPinned(row - 1, rowHeaderPane.rowOrder))
                                        {
                                            continue;
                                        }
                                        offset -= DoubleMath.CeilToInt(sv.GetRowHeightWithPreview(row - 1) * ScaleDimensionX);
                                        // When the row above is expanded and the sheet has child
                                        // relations, each visible child view of that row also
                                        // costs what MeasureViewWidth returns for it. So expanded
                                        // rows consume more vertical space.
                                        if (sv.IsRowExpanded(row - 1) && sv.ChildRelationCount > 0)
                                        {
                                            for (int k = 0; k < sv.ChildRelationCount; k++)
                                            {
                                                SheetView childview = sv.GetChildView(row - 1, k);
                                                if (childview != null && sv.GetChildVisible(childview))
                                                {
                                                    offset -= MeasureViewWidth(childview);
                                                }
                                            }
                                        }

                                        if (offset < 0)
                                        {
                                            // This is the same correction as for columns. When the
                                            // overflow came from the current top row and exceeded
                                            // its height minus topOffset, row moves from top+1 to
                                            // top+2.
                                            if (topOffset > 0 && row - 1 == viewportTopRow && offset < -(DoubleMath.CeilToInt(sv.GetRowHeightWithPreview(viewportTopRow) * ScaleDimensionX) - topOffset))
                                            {
                                                row++;
                                                break;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // This supplies the pane counts that bound the pixel-scroll checks below.
            SpreadViewportInfo viewportInfo = GetActiveViewportInfo();

            // The second phase applies the computed row. Rows inside the frozen trailing block are
            // not scrolled to.
            if (rowViewportIndex > -1 && rowViewportIndex < GetRowPaneCount())
            {
                if (sv.FrozenTrailingRowCount <= 0 || row < sv.RowCount - sv.FrozenTrailingRowCount)
                {
                    // In smooth or extended vertical scroll modes without child relations, the
                    // layout engine's pixel bounds are used. Other modes set the top row by index.
                    if ((verticalScrollMode == VerticalScrollMode.Smooth || verticalScrollMode == VerticalScrollMode.Extended) && !HasVerticalChildRelations())
                    {
                        int rowTopPos = contentVerticalLayoutEngine.GetItemBounds(row).Top;
                        // The requested row may already be the control's top row and map to this
                        // viewport's top row while the viewport is partly scrolled. The index
                        // would then not change, so the row's top pixel is passed to
                        // ScrollTouchSelectionIntoView instead.
                        if (0 <= rowViewportIndex && rowViewportIndex < viewportInfo.RowPaneCount && oldRowViewportTopRow == spreadControl.GetViewportTopRow(rowViewportIndex) && row == viewportTopRow && GetViewportTopOffset(rowViewportIndex) > 0)
                        {
                            ScrollTouchSelectionIntoView(rowViewportIndex, columnViewportIndex, rowTopPos, true, true);
                        }
                        else if (row != viewportTopRow)
                        {
                            // The top row is set only when it differs, so a target that already
                            // fits causes no scroll.
                            SetViewportTopRow(rowViewportIndex, row, false);
                        }
                    }
                    else
                    {
                        if (row != viewportTopRow)
                        {
                            // In index scrolling, the row is first moved forward to a visible row,
                            // and only that row is made the top row.
                            row = FindVisibleRowForward(row, false);
                            SetViewportTopRow(rowViewportIndex, row, false);
                        }
                    }
                }
            }
            // Columns are applied the same way. Index scrolling first maps the column through
            // GetVisibleColumnIndex.
            if (columnViewportIndex > -1 && columnViewportIndex < GetColumnPaneCount())
            {
                if (sv.FrozenTrailingColumnCount <= 0 || column < sv.ColumnCount - sv.FrozenTrailingColumnCount)
                {
                    if ((horizontalScrollMode == HorizontalScrollMode.Smooth || horizontalScrollMode == HorizontalScrollMode.Extended) && !HasHorizontalChildRelations())
                    {
                        int colLeftPos = contentHorizonLayoutEngine.GetItemBounds(column).Left;
                        if (0 <= columnViewportIndex && columnViewportIndex < viewportInfo.ColumnPaneCount && oldColumnViewportLeftColumn == spreadControl.GetViewportLeftColumn(columnViewportIndex) && column == viewportLeftColumn && GetViewportLeftOffset(columnViewportIndex) > 0)
                        {
                            ScrollTouchSelectionIntoView(rowViewportIndex, columnViewportIndex, colLeftPos, false, true);
                            return;
                        }
                        else if (column != viewportLeftColumn)
                        {
                            SetViewportLeftColumn(columnViewportIndex, column, false);
                            return;
                        }
                    }
                    else
                    {
                        if (column != viewportLeftColumn)
                        {
                            column = GetVisibleColumnIndex(column, false, false);
                            SetViewportLeftColumn(columnViewportIndex, column, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Jumps to a particular row in the view.
        /// </summary>
        /// <param name="rowViewportIndex">The row viewport index of the view.</param>
        /// <param name="row">The row to scroll to.</param>
        /// <param name="verticalPosition">The vertical position of the row within the view.</param>
        public void ShowRow(int rowViewportIndex, int row, VerticalPosition verticalPosition)
        {
            // ShowRow passes the current left column of column pane 0 with Left, so the horizontal
            // walk keeps that column. Only a partly scrolled viewport in smooth mode can still
            // move horizontally.
            int noSplitViewport = GetViewportLeftColumn(0);
            ShowCell(rowViewportIndex, 0, row, noSplitViewport, verticalPosition, HorizontalPosition.Left);
        }

        /// <summary>
        /// Jumps to a particular column in the view.
        /// </summary>
        /// <param name="columnViewportIndex">The column viewport index of the view.</param>
        /// <param name="column">The column to scroll to.</param>
        /// <param name="horizontalPosition">The horizontal position of the column within the view.</param>
        public void ShowColumn(int columnViewportIndex, int column, HorizontalPosition horizontalPosition)
        {
            // ShowColumn passes the current top row of row pane 0 with Top, so the vertical pass
            // keeps that row and mainly the column scrolls.
            int noSplitViewport = GetViewportTopRow(0);
            ShowCell(0, columnViewportIndex, noSplitViewport, column, VerticalPosition.Top, horizontalPosition);
        }

        #endregion

        #region internal APIs
        /// <summary>
        /// Counts the rows fitting from startRow with no extra height added to the viewport.
        /// </summary>
        private int GetVisibleRowCount(int viewportIndex, int startRow)
        {
            return GetRowsFittingInViewport(viewportIndex, startRow, 0);
        }

        /// <summary>
        /// Walks forward from startRow, subtracting scaled row heights and the extents of expanded
        /// child views, and counts every row that fits completely. If space is left once the
        /// scrollable rows run out, it fills backward from startRow-1. Example: height 100, rows of
        /// 30, two rows left: forward leaves 40, one row back leaves 10, the next overflows, so the
        /// result is 3.
        /// </summary>
        private int GetRowsFittingInViewport(int viewportIndex, int startRow, int extraHeight)
        {
            SheetView sheetView = GetSheetView();
            // A missing sheet, a negative start or no visible rows returns 0. Every other path
            // returns at least 1.
            if (sheetView == null || startRow < 0)
            {
                return 0;
            }
            if (!sheetView.IsRowVisibleAvailable)
            {
                return 0;
            }
            int vh = GetViewportHeight(viewportIndex, true) + extraHeight;
            int count = 0;
            int virtualStart = startRow;
            // For a pane index below the row pane count, the frozen trailing rows are excluded
            // from the forward walk. Other indexes walk all rows.
            int virtualRowCount = viewportIndex < GetRowPaneCount() ? sheetView.RowCount - sheetView.FrozenTrailingRowCount : sheetView.RowCount;
            while (startRow < virtualRowCount)
            {
                vh -= DoubleMath.CeilToInt(sheetView.GetRowHeightWithPreview(startRow) * ScaleDimensionX);
                if (vh < 0)
                {
                    break;
                }
                if (sheetView.IsRowExpanded(startRow))
                {
                    int count2 = sheetView.ChildRelationCount;
                    for (int i = 0; i < count2; i++)
                    {
                        SheetView view = sheetView.FindChildView(startRow, i);
                        if (view != null && sheetView.GetChildVisible(view))
                        {
                            vh -= MeasureViewWidth(view);
                        }
                    }
                }
                if (vh < 0)
                {
                    break;
                }
                startRow++;
                count++;
            }
            // The backward fill runs only on a positive remainder. An exact fit of 0 adds no rows
            // above.
            if (vh > 0)
            {
                startRow = virtualStart - 1;
                while (startRow >= 0)
                {
                    vh -= DoubleMath.CeilToInt(sheetView.GetRowHeightWithPreview(startRow) * ScaleDimensionX);
                    if (vh < 0)
                    {
                        break;
                    }
                    if (sheetView.IsRowExpanded(startRow))
                    {
                        int count2 = sheetView.ChildRelationCount;
                        for (int i = 0; i < count2; i++)
                        {
                            SheetView view = sheetView.FindChildView(startRow, i);
                            if (view != null && sheetView.GetChildVisible(view))
                            {
                                vh -= MeasureViewWidth(view);
                            }
                        }
                    }
                    if (vh < 0)
                    {
                        break;
                    }
                    startRow--;
                    count++;
                }
            }
            // This is at least 1, so a single row taller than the viewport still counts as one
            // visible row.
            return Math.Max(1, count);
        }

        /// <summary>
        /// Does a forward-only count for the given view, using that view's own viewport height. It
        /// has no backward fill and no check for visible rows. A null view returns 0, and any other
        /// input returns at least 1.
        /// </summary>
        private int CountRowsFittingInSheet(SheetView view, int viewportIndex, int startRow)
        {
            if (view == null)
            {
                return 0;
            }
            int height = GetRowViewportHeightFor(view, viewportIndex);
            int count = 0;
            int virtualRowCount = viewportIndex < GetRowPaneCount() ? view.RowCount - view.FrozenTrailingRowCount : view.RowCount;
            while (startRow < virtualRowCount)
            {
                height -= DoubleMath.CeilToInt(view.GetRowHeightWithPreview(startRow) * ScaleDimensionX);
                if (height < 0)
                {
                    break;
                }
                if (view.IsRowExpanded(startRow))
                {
                    int count2 = view.ChildRelationCount;
                    for (int i = 0; i < count2; i++)
                    {
                        SheetView view2 = view.FindChildView(startRow, i);
                        if (view2 != null && view.GetChildVisible(view2))
                        {
                            height -= MeasureViewWidth(view2);
                        }
                    }
                }
                if (height < 0)
                {
                    break;
                }
                startRow++;
                count++;
            }
            return Math.Max(1, count);
        }

        /// <summary>
        /// Counts rows backward from viewportTopRow inclusive, clamped to the last row, down to row
        /// 0. Frozen rows and child views are not considered, and the result is at least 1.
        /// </summary>
        private int CountRowsAbove(int viewportIndex, int viewportTopRow)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return 0;
            }
            int vh = GetViewportHeight(viewportIndex, true);
            int count = 0;
            int row = Math.Min(viewportTopRow, sheetView.RowCount - 1);
            while (row >= 0)
            {
                vh -= DoubleMath.CeilToInt(sheetView.GetRowHeightWithPreview(row) * ScaleDimensionX);
                if (vh < 0)
                {
                    break;
                }
                row--;
                count++;
            }
            return Math.Max(1, count);
        }
        /// <summary>
        /// Counts columns backward from viewportLeftColumn inclusive down to MinColumnIndex,
        /// floored at 0. Widths are not doubled for formula display here, and the result is at
        /// least 1.
        /// </summary>
        private int CountColumnsAbove(int viewportIndex, int viewportLeftColumn)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return 0;
            }
            int vw = GetViewportWidth(viewportIndex, true);
            int count = 0;
            int column = Math.Min(viewportLeftColumn, sheetView.ColumnCount - 1);
            int temp2 = Math.Max(0, MinColumnIndex);
            while (column >= temp2)
            {
                vw -= DoubleMath.CeilToInt(sheetView.GetColumnWidth(column) * ScaleDimensionX);
                if (vw < 0)
                {
                    break;
                }
                column--;
                count++;
            }
            return Math.Max(1, count);
        }
        private int GetVisibleColumnCount(int viewportIndex, int startColumn)
        {
            // Counts the columns fitting from startColumn with no extra width added to the
            // viewport.
            return GetColumnsFittingInViewport(viewportIndex, startColumn, 0);
        }

        /// <summary>
        /// Walks columns forward, and then backward from startColumn-1 while any space remains. The
        /// backward fill stops at FrozenColumnCount, so leading frozen columns are never added. A
        /// start below MinColumnIndex is raised to it first.
        /// </summary>
        private int GetColumnsFittingInViewport(int viewportIndex, int startColumn, int extraWidth)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return 0;
            }
            if (startColumn < MinColumnIndex)
            {
                startColumn = MinColumnIndex;
            }
            int vw = GetViewportWidth(viewportIndex, true) + extraWidth;
            int count = 0;
            int virtualStart = startColumn;
            int frozenColumnCount = sheetView.FrozenColumnCount;
            int virtualColumnCount = viewportIndex < GetColumnPaneCount() ? sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount : sheetView.ColumnCount;
            float scaleX = ScaleDimensionX;
            // Displayed formulas double every width in this count, matching the factor ShowCell
            // uses.
            if (((Worksheet)sheetView.Worksheet).View.DisplayFormulas)
            {
                scaleX *= 2;
            }
            while (startColumn < virtualColumnCount)
            {
                vw -= DoubleMath.CeilToInt(sheetView.GetColumnWidth(startColumn) * scaleX);
                if (vw < 0)
                {
                    break;
                }
                startColumn++;
                count++;
            }
            // startColumn is reset before the check, so the backward walk always begins just left
            // of the original start.
            startColumn = virtualStart - 1;
            if (vw > 0)
            {
                while (frozenColumnCount <= startColumn)
                {
                    vw -= DoubleMath.CeilToInt(sheetView.GetColumnWidth(startColumn) * scaleX);
                    if (vw < 0)
                    {
                        break;
                    }
                    startColumn--;
                    count++;
                }
            }
            return Math.Max(1, count);
        }

        /// <summary>
        /// Does a forward-only column count for the given view and its viewport width, without
        /// formula doubling. A null view returns 0, and any other input returns at least 1.
        /// </summary>
        private int CountColumnsFittingInSheet(SheetView view, int viewportIndex, int startColumn)
        {
            if (view == null)
            {
                return 0;
            }
            int width = GetColumnViewportWidthFor(view, viewportIndex);
            int count = 0;
            int virtualColumnCount = viewportIndex < GetColumnPaneCount() ? view.ColumnCount - view.FrozenTrailingColumnCount : view.ColumnCount;
            while (startColumn < virtualColumnCount)
            {
                width -= DoubleMath.CeilToInt(view.GetColumnWidth(startColumn) * ScaleDimensionX);
                if (width < 0)
                {
                    break;
                }
                startColumn++;
                count++;
            }
            return Math.Max(1, count);
        }

        /// <summary>
        /// endRow is exclusive. After clamping to RowCount it is decremented, and rows are counted
        /// backward while they fit, stopping at FrozenRowCount. Example: endRow 10, two frozen
        /// rows, rows of 20 and height 100: rows 9 to 5 fit exactly, row 4 overflows, so the result
        /// is 5.
        /// </summary>
        private int CountRowsBackwardInViewport(int viewportIndex, int endRow)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return 0;
            }
            int vh = GetViewportHeight(viewportIndex, true);
            int count = 0;
            if (endRow > sheetView.RowCount)
            {
                endRow = sheetView.RowCount;
            }
            int frozenRowCount = sheetView.FrozenRowCount;
            endRow--;
            while (frozenRowCount <= endRow)
            {
                vh -= DoubleMath.CeilToInt(sheetView.GetRowHeightWithPreview(endRow) * ScaleDimensionX);
                if (vh < 0)
                {
                    break;
                }
                if (sheetView.IsRowExpanded(endRow))
                {
                    int count2 = sheetView.ChildRelationCount;
                    for (int i = 0; i < count2; i++)
                    {
                        SheetView view = sheetView.FindChildView(endRow, i);
                        if (view != null && sheetView.GetChildVisible(view))
                        {
                            vh -= MeasureViewWidth(view);
                        }
                    }
                }
                if (vh < 0)
                {
                    break;
                }
                endRow--;
                count++;
            }
            return Math.Max(1, count);
        }

        /// <summary>
        /// Does the column version of the backward count, with an exclusive end and a stop at
        /// FrozenColumnCount. It ignores child views and formula doubling, and the result is at
        /// least 1.
        /// </summary>
        private int CountColumnsBackwardInViewport(int viewportIndex, int endColumn)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return 0;
            }
            int vw = GetViewportWidth(viewportIndex, true);
            int count = 0;
            if (endColumn > sheetView.ColumnCount)
            {
                endColumn = sheetView.ColumnCount;
            }
            endColumn--;
            while (sheetView.FrozenColumnCount <= endColumn)
            {
                vw -= DoubleMath.CeilToInt(sheetView.GetColumnWidth(endColumn) * ScaleDimensionX);
                if (vw < 0)
                {
                    break;
                }
                endColumn--;
                count++;
            }
            return Math.Max(1, count);
        }

        private void ActivateCellAndScroll(int row, int column, bool autoScroll)
        {
            // Always lets selection block options apply.
            ActivateCell(row, column, autoScroll, true);
        }
        /// <summary>
        /// With autoScroll, the selection is extended from the active cell toward row and column,
        /// and the view scrolls to the lead cell without moving the active cell. Without it,
        /// RaiseLeaveCell may change the target by ref or cancel everything. The active cell is
        /// then moved, the selection reset, and the view scrolled before EnterCell is raised.
        /// </summary>
        private void ActivateCell(int row, int column, bool autoScroll, bool handleSelectionBlockOption)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return;
            }
            int rowPane = GetActiveRowPane();
            int columnPane = GetActiveColumnPane();
            // These pinned row and column indexes decide whether TryExpandSelection is used, so
            // that selections can span pinned areas.
            int[] rowindexes = sheetView.GetPinnedAxisIndexes(true);
            int[] colindexes = sheetView.GetPinnedAxisIndexes(false);
            bool hasRows = rowindexes.Length != 0;
            bool hasCols = colindexes.Length != 0;
            // Clamps to the sheet. The lower bound is 0 when visible rows or columns exist and -1
            // otherwise, so row -5 becomes 0 on a sheet with visible rows.
            row = Math.Max(sheetView.IsRowVisibleAvailable ? 0 : -1, Math.Min(row, sheetView.RowCount - 1));
            column = Math.Max(sheetView.IsColumnVisibleAvailable ? 0 : -1, Math.Min(column, sheetView.ColumnCount - 1));
            if (autoScroll)
            {
                // The selection is handled only outside Normal and ReadOnly modes, or when the
                // selection block options are not the default. Otherwise the view just scrolls to
                // the lead cell.
                bool handleSelection = (sheetView.EffectiveOperationMode != OperationMode.Normal && sheetView.EffectiveOperationMode != OperationMode.ReadOnly) || spreadControl.SelectionBlockOptions != SelectionBlockOptions.Default;
                if (!handleSelection)
                {
                    this.ShowCell(rowPane, columnPane, sheetView.SelectionModel.LeadRow, sheetView.SelectionModel.LeadColumn, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                }
                else
                {
                    CellRange selectionRangeForShowCell;
                    // Before any extension, the shown range defaults to the last selection range,
                    // or to the 1x1 active cell when nothing is selected.
                    if (sheetView.SelectionModel.Count == 0)
                    {
                        selectionRangeForShowCell = new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
                    }
                    else
                    {
                        selectionRangeForShowCell = sheetView.SelectionModel[sheetView.SelectionModel.Count - 1];
                    }

                    List<CellRange> skippedRanges = null;
                    if (sheetView.SelectionModel is IQuerySelection)
                    {
                        if (IsTouchStatus || spreadControl.PaintSelectionBorder)
                        {
                            if (this.OperationMode == OperationMode.Normal || this.OperationMode == OperationMode.ReadOnly)
                            {
                                // In touch mode, or when selection borders are painted, Normal and
                                // ReadOnly modes may narrow the target row and column through
                                // these ref arguments.
                                this.ClampExtendedSelection(ref row, ref column, false);
                            }
                        }
                        CellRange range = null;
                        // When pinned indexes exist and TryExpandSelection succeeds, it yields
                        // skippedRanges and range stays null, so the default range is kept.
                        // Otherwise the model computes the extended selection.
                        if ((hasCols || hasRows) && TryExpandSelection(sheetView, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, row, column,
                            out skippedRanges, rowindexes, colindexes))
                        {
                            // Do nothing.
                        }
                        else if (sheetView.SelectionModel is IQuerySelection)
                        {
                            range = ((IQuerySelection)sheetView.SelectionModel).GetExtendedSelection(row, column);
                        }
                        selectionRangeForShowCell = (range != null) ? range : selectionRangeForShowCell;
                    }

                    if (sheetView.EffectiveOperationMode == OperationMode.Normal || sheetView.EffectiveOperationMode == OperationMode.ReadOnly)
                    {
                        // Row -1 marks whole columns, column -1 marks whole rows, and both -1
                        // marks the sheet. If that kind of block is not enabled in
                        // SelectionBlockFlags, the selection is left alone and the view only
                        // scrolls to the lead cell.
                        if ((selectionRangeForShowCell.Row >= 0 && selectionRangeForShowCell.Column >= 0 && (SelectionBlockFlags & SelectionBlockOptions.Cells) != SelectionBlockOptions.Cells) ||
                            (selectionRangeForShowCell.Row >= 0 && selectionRangeForShowCell.Column == -1 && (SelectionBlockFlags & SelectionBlockOptions.Rows) != SelectionBlockOptions.Rows) ||
                            (selectionRangeForShowCell.Row == -1 && selectionRangeForShowCell.Column >= 0 && (SelectionBlockFlags & SelectionBlockOptions.Columns) != SelectionBlockOptions.Columns) ||
                            (selectionRangeForShowCell.Row == -1 && selectionRangeForShowCell.Column == -1 && (SelectionBlockFlags & SelectionBlockOptions.Sheet) != SelectionBlockOptions.Sheet))
                        {
                            this.ShowCell(rowPane, columnPane, sheetView.SelectionModel.LeadRow, sheetView.SelectionModel.LeadColumn, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                            return;
                        }
                    }

                    // A range that may not be selected ends the method with no selection change
                    // and no scroll.
                    if (!IsCellSelectionAllowed(sheetView, selectionRangeForShowCell.Row, selectionRangeForShowCell.Column, selectionRangeForShowCell.Row2, selectionRangeForShowCell.Column2))
                    {
                        return;
                    }

                    // Here isTrivial ends up true when the change was cancelled or did not happen.
                    // With skippedRanges, any cancelled SelectionChanging stops the replacement.
                    // Otherwise the selection is cleared and rebuilt from those ranges, the anchor
                    // and lead are set, and SelectionChanged is raised once for each range.
                    bool isTrivial = true;
                    if (skippedRanges != null)
                    {
                        isTrivial = false;
                        foreach (CellRange item in skippedRanges)
                        {
                            if (Owner.RaiseSelectionChanging(this, item, row, column))
                            {
                                isTrivial = true;
                                break;
                            }
                        }
                        if (!isTrivial)
                        {
                            sheetView.SelectionModel.ClearSelection();
                            CellRange currentSelection = null;
                            ReplaceActiveSelection(this, sheetView, currentSelection, sheetView.SelectionModel, skippedRanges);
                            DefaultSheetSelectionModel dsm = sheetView.SelectionModel as DefaultSheetSelectionModel;
                            if (dsm != null)
                            {
                                dsm.SetAnchorAndLead(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, row, column);
                            }
                            foreach (CellRange range in skippedRanges)
                            {
                                Owner.RaiseSelectionChanged(this, range);
                            }
                        }
                    }
                    else
                    {
                        // Without skipped ranges, an uncancelled change extends the selection. A
                        // cancel keeps the selection and re-reads the last range for the event.
                        // SelectionChanged is raised in both cases.
                        if (!Owner.RaiseSelectionChanging(this, selectionRangeForShowCell, row, column))
                        {
                            sheetView.SelectionModel.ExtendSelection(row, column);
                            isTrivial = false;
                        }
                        if (isTrivial)
                        {
                            if (sheetView.SelectionModel.Count == 0)
                            {
                                selectionRangeForShowCell = new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
                            }
                            else
                            {
                                selectionRangeForShowCell = sheetView.SelectionModel[sheetView.SelectionModel.Count - 1];
                            }
                        }
                        Owner.RaiseSelectionChanged(this, selectionRangeForShowCell);
                    }
                    // Scrolls to the lead cell of the selection as it now stands.
                    this.ShowCell(rowPane, columnPane, sheetView.SelectionModel.LeadRow, sheetView.SelectionModel.LeadColumn, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                }
            }
            else
            {
                int oldActiveRow = sheetView.ActiveRowIndex;
                int oldActiveColumn = sheetView.ActiveColumnIndex;
                // A true result from RaiseLeaveCell cancels the move, and nothing below runs.
                if (!spreadControl.RaiseLeaveCell(this, oldActiveRow, oldActiveColumn, ref row, ref column))
                {
                    // This is the same test as the autoScroll path, but callers can switch it off
                    // with handleSelectionBlockOption, as MoveActiveCell does in MultiSelect mode.
                    bool handleSelection = handleSelectionBlockOption && ((sheetView.EffectiveOperationMode != OperationMode.Normal && sheetView.EffectiveOperationMode != OperationMode.ReadOnly) || spreadControl.SelectionBlockOptions != SelectionBlockOptions.Default);
                    CellRange selectionBlock = null;
                    if (handleSelection)
                    {
                        // In row-based modes, a row that is not yet selected is offered as a
                        // whole-row block, with column -1 and column count -1. A cancel returns
                        // before the active cell moves.
                        if (sheetView.EffectiveOperationMode == OperationMode.RowMode || sheetView.EffectiveOperationMode == OperationMode.SingleSelect || sheetView.EffectiveOperationMode == OperationMode.ExtendedSelect)
                        {
                            if (!sheetView.SelectionModel.IsSelected(row, -1))
                            {
                                selectionBlock = new CellRange(row, -1, 1, -1);
                                if (Owner.RaiseSelectionChanging(this, selectionBlock, selectionBlock.Row, selectionBlock.Column))
                                {
                                    return;
                                }
                            }
                        }
                        else if (sheetView.EffectiveOperationMode == OperationMode.Normal || sheetView.EffectiveOperationMode == OperationMode.ReadOnly)
                        {
                            // In Normal and ReadOnly modes, the selection is set to the
                            // preview-resolved range of the cell before SelectionChanging is
                            // raised. A cancel therefore returns with that selection in place but
                            // with the active cell unchanged.
                            selectionBlock = new CellRange(row, column, 1, 1);
                            CellRange cr = sheetView.ResolvePreviewRange(selectionBlock);
                            sheetView.SelectionModel.SetSelection(cr.Row, cr.Column, cr.RowCount, cr.ColumnCount);
                            if (Owner.RaiseSelectionChanging(this, selectionBlock, selectionBlock.Row, selectionBlock.Column))
                            {
                                return;
                            }
                        }
                    }
                    // Both sheet flags are saved here and restored in the finally block, whatever
                    // happens during activation.
                    bool tryUpdateViewPortTop = sheetView.IsUpdateSuspended;
                    bool tryUpdateViewPortFirst = sheetView.isRedrawing;
                    bool isInSameCol = false;
                    bool isInSameRow = false;
                    bool isInSingleRow = true;
                    bool isInSingleCol = true;
                    // Checks whether the selection ranges lie on a single row equal to row, or on
                    // a single column equal to column. The loop stops at the first range that is
                    // neither, so the flags reflect the last range examined. With no ranges, both
                    // flags stay true.
                    for (int i = 0, count = sheetView.SelectionModel.Count; i < count; i++)
                    {
                        CellRange item = sheetView.SelectionModel[i];
                        isInSingleRow = item.Column != -1 && item.Row == row && item.RowCount == 1;
                        isInSingleCol = item.Row != -1 && item.Column == column && item.ColumnCount == 1;
                        if (!isInSingleRow && !isInSingleCol)
                        {
                            break;
                        }
                    }
                    // Only when both the old and new active cells are valid are their span counts
                    // compared. Equal row or column spans count as staying in the same row or
                    // column.
                    if (row >= 0 && column >= 0 && oldActiveRow >= 0 && oldActiveColumn >= 0
                        && sheetView.RowCount > oldActiveRow && sheetView.ColumnCount > oldActiveColumn && ((isInSingleRow || isInSingleCol)))
                    {
                        Cell oldActiveCell = sheetView.Cells[oldActiveRow, oldActiveColumn];
                        Cell cell = sheetView.Cells[row, column];
                        isInSameCol = oldActiveCell.ColumnSpan == cell.ColumnSpan;
                        isInSameRow = oldActiveCell.RowSpan == cell.RowSpan;
                    }
                    try
                    {
                        this.MarkPendingRepaint();
                        // For the duration of SetActiveCell, these sheet flags are set when the
                        // move stays within the same single column or row with matching spans.
                        sheetView.isRedrawing = isInSingleCol && isInSameCol && column == oldActiveColumn;
                        sheetView.IsUpdateSuspended = isInSingleRow && isInSameRow && row == oldActiveRow;
                        sheetView.SetActiveCell(row, column, false);
                        // Invalidates the old active cell's row header, column header and column
                        // footer, so their highlight is repainted.
                        InvalidateRowHeaderCells(oldActiveRow, -1, 1, -1);
                        InvalidateColumnHeaderCells(-1, oldActiveColumn, -1, 1);
                        InvalidateColumnFooterCells(-1, oldActiveColumn, -1, 1);
                        // The selection is reset to the new cell, as a preview-resolved range in
                        // Normal and ReadOnly modes or as the whole row otherwise.
                        // SelectionChanged then reports the last range.
                        if (handleSelection)
                        {
                            if (sheetView.EffectiveOperationMode == OperationMode.Normal || sheetView.EffectiveOperationMode == OperationMode.ReadOnly)
                            {
                                CellRange cr = sheetView.ResolvePreviewRange(new CellRange(row, column, 1, 1));
                                sheetView.SelectionModel.SetSelection(cr.Row, cr.Column, cr.RowCount, cr.ColumnCount);
                            }
                            else
                            {
                                sheetView.SelectionModel.SetSelection(row, -1, 1, -1);
                            }
                        }
                        if (handleSelection)
                        {
                            Owner.RaiseSelectionChanged(this, sheetView.SelectionModel[sheetView.SelectionModel.Count - 1]);
                        }
                        // The active panes are read again after activation, and ShowCell scrolls
                        // within them before EnterCell is raised.
                        rowPane = GetActiveRowPane();
                        columnPane = GetActiveColumnPane();
                        this.ShowCell(rowPane, columnPane, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                        spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                    }
                    finally
                    {
                        // Repaints are flushed and both flags restored even if an event handler
                        // throws.
                        this.FlushPendingRepaint(true);
                        sheetView.IsUpdateSuspended = tryUpdateViewPortTop;
                        sheetView.isRedrawing = tryUpdateViewPortFirst;
                    }
                }
            }
        }

        private bool IsCellEditableAt(SheetView sheetView, int row, int column, bool checkRowHeight, bool checkColumnWidth, bool includeReadOnlyCell)
        {
            // Checks editability with the span anchor's own height and width, because both
            // intactness flags are passed as false.
            return IsCellEditableWithStyle(sheetView, row, column, checkRowHeight, checkColumnWidth, includeReadOnlyCell, false, false);
        }
        /// <summary>
        /// Maps a spanned cell to its anchor, but only when no row or column view index is set. It
        /// then requires the cell to be selectable, its row height and column width to be nonzero,
        /// and it must pass the protection test. The final answer comes from the cell's extended
        /// style info.
        /// </summary>
        private bool IsCellEditableWithStyle(SheetView sheetView, int row, int column, bool checkRowHeight, bool checkColumnWidth, bool includeReadOnlyCell, bool checkRowHeightIntactness, bool checkColumnWidthIntactness)
        {
            int curRow = row;
            int curColumn = column;
            CellRange cellrange = null;
            bool hasViewIndex = sheetView.Models.IsAnyColumnViewIndexSet() || sheetView.Models.IsAnyRowViewIndexSet();
            if (!hasViewIndex)
            {
                if (row >= 0 && column >= 0)
                {
                    cellrange = sheetView.SpanModel.Find(row, column);
                }
                if (cellrange != null)
                {
                    row = cellrange.Row;
                    column = cellrange.Column;
                }
            }
            GrapeCity.Spreadsheet.StyleFormat spfmt = sheetView.GetCellStyleFormat(row, column, false);
            CellStyleInfo arg = GrapeCity.Spreadsheet.Win.StyleUtils.GetExtendData(ref spfmt) as CellStyleInfo;
            if (IsCellSelectionAllowed(sheetView, row, column, row, column))
            {
                // The intactness flags choose whether the height and width are read at the
                // requested cell or at the span anchor. Zero hides a row or column and rejects the
                // cell.
                if (!checkRowHeight || (checkRowHeightIntactness ? sheetView.GetRowHeight(curRow) != 0 : sheetView.GetRowHeight(row) != 0))
                {
                    if (!checkColumnWidth || (checkColumnWidthIntactness ? sheetView.GetColumnWidth(curColumn) != 0 : sheetView.GetColumnWidth(column) != 0))
                    {
                        // This passes when edit overflow is off or the sheet is unprotected.
                        // Otherwise the cell must be unlocked and have an editor: the style's
                        // Editor, or UniversalCellType when there is no extended style info and
                        // the Style legacy behavior is off.
                        if (!EffectiveAllowEditOverflow || !sheetView.Protect ||
                            (!StyleBridge.IsLocked(ref spfmt, ((Workbook)spreadControl.Workbook).Styles.IsFlattenStyles) &&
                            (arg == null ? ((spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0 ? UniversalCellType.Instance : null) != null : arg.Editor != null)))
                        {
                            // A cell without extended style info counts as editable. Otherwise it
                            // must allow focus, and when includeReadOnlyCell is set it must also
                            // be a tab stop.
                            return (arg == null) || ((!includeReadOnlyCell || arg.TabStop) && arg.CanFocus);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Scans row by row, left to right from the first visible cell when forward is true, or
        /// right to left from the last visible cell otherwise. It stops at the first editable cell
        /// and makes it the active cell, unless that cell is the current active cell.
        /// </summary>
        private void MoveActiveCell(bool forward)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return;
            }
            bool hasViewIndex = sheetView.Models.IsAnyRowViewIndexSet() || sheetView.Models.IsAnyColumnViewIndexSet();
            int row;
            int column;
            bool found = false;
            int activeRow = sheetView.ActiveRowIndex;
            int activeCol = sheetView.ActiveColumnIndex;
            int firstRow = GetFirstVisibleRow();
            int firstColumn = GetFirstVisibleColumn();
            int lastRow = FindVisibleRowBackward(sheetView.RowCount - 1, false);
            int lastColumn = FindVisibleColumnBackward(sheetView.ColumnCount - 1, false, false);
            if (forward)
            {
                row = firstRow;
                column = firstColumn;
            }
            else
            {
                row = lastRow;
                column = lastColumn;
            }
            // A sheet with no visible row or column has no cell to move to.
            if (row == -1 || column == -1)
            {
                return;
            }
            if (forward)
            {
                // Each row is scanned across all its columns before moving on. The do-while steps
                // at least one row and skips rows of zero height, but it never skips past lastRow,
                // where the outer loop condition then ends the scan.
                while (!found && row <= lastRow)
                {
                    found = IsCellEditableWithStyle(sheetView, row, column, true, true, false, true, true);
                    while (!found && column < lastColumn)
                    {
                        column++;
                        found = IsCellEditableWithStyle(sheetView, row, column, true, true, false, true, true);
                    }
                    if (!found)
                    {
                        column = firstColumn;
                        do
                        {
                            row++;
                        }
                        while (sheetView.GetRowHeight(row) == 0 && row < lastRow);
                    }
                }
            }
            else
            {
                while (!found && row >= firstRow)
                {
                    found = IsCellEditableWithStyle(sheetView, row, column, true, true, false, true, true);
                    while (!found && column > firstColumn)
                    {
                        column--;
                        found = IsCellEditableWithStyle(sheetView, row, column, true, true, false, true, true);
                    }
                    if (!found)
                    {
                        column = lastColumn;
                        do
                        {
                            // This mirrors the forward scan, stepping upward and stopping at
                            // firstRow.
                            row--;
                        }
                        while (sheetView.GetRowHeight(row) == 0 && row > firstRow);
                    }
                }
            }
            // A found cell inside a span is replaced by the span's anchor, unless view indexes are
            // set.
            if (found && !hasViewIndex)
            {
                CellRange cell = sheetView.SpanModel.Find(row, column);
                if (cell != null)
                {
                    row = cell.Row;
                    column = cell.Column;
                }
            }
            // Landing on the current active cell counts as not found, so nothing is stopped,
            // focused or activated.
            found &= activeRow != row || activeCol != column;
            if (found)
            {
                // An active cell editor or filter bar editor that refuses to stop ends the move
                // without changes.
                if (!StopCellEditing())
                {
                    return;
                }
                if (!StopFilterBarEditing())
                {
                    return;
                }
                // In row mode with edit overflow allowed, a target with overflow cells cancels the
                // move.
                if (IsRowModeActive() && EffectiveAllowEditOverflow && HasOverflowCells(sheetView, row, column))
                {
                    return;
                }

                if (!Owner.ContainsFocus)
                {
                    Owner.Focus();
                }
                int oldRowPane = GetActiveRowPane();
                int oldColumnPane = GetActiveColumnPane();
                // Without visible rows or columns, the selection is cleared (except in
                // MultiSelect) and the active cell is not moved. Otherwise ActivateCell runs
                // without autoScroll, and selection block handling is disabled in MultiSelect.
                if (!sheetView.IsColumnVisibleAvailable || !sheetView.IsRowVisibleAvailable)
                {
                    if (OperationMode != OperationMode.MultiSelect)
                    {
                        sheetView.ClearSelection();
                    }
                }
                else
                {
                    ActivateCell(row, column, false, !(OperationMode == OperationMode.MultiSelect));
                }

                int newRowPane = GetActiveRowPane();
                int newColumnPane = GetActiveColumnPane();
                // If the active pane changed from 0 to -1 during activation, pane 0 is scrolled
                // back to row 0 or column 0.
                if (oldRowPane == 0 && newRowPane == -1)
                {
                    SetViewportTopRow(0, 0, false);
                }
                if (oldColumnPane == 0 && newColumnPane == -1)
                {
                    SetViewportLeftColumn(0, 0, false);
                }
                // When the active row changed, each child SpreadView that exists detaches its
                // scroll bars.
                if (activeRow != row)
                {
                    for (int i = 0; i < childViews.Count; i++)
                    {
                        SpreadView view = GetChildSpreadView(i);
                        if (view != null)
                        {
                            view.DetachScrollBars();
                        }
                    }
                }
            }
        }

        private void ScrollToCell(int row, int column, bool extend)
        {
            // Forwards with both option flags false.
            ScrollToCellWithOptions(row, column, extend, false, false);
        }

        private void ScrollToCellWithOptions(int row, int column, bool extend, bool optionA, bool optionB)
        {
            // Hands the work to the seven-argument MoveActiveCell overload, passing true for its
            // last two arguments.
            MoveActiveCell(row, column, extend, optionA, optionB, true, true);
        }

        #endregion
    }
}
