/*
 * Scrolls viewports so a requested cell becomes visible with a chosen alignment, moves or extends
 * the active cell and the selection, and estimates how many rows or columns fit in a viewport.
 * ShowActiveCell, ShowRow and ShowColumn all lead into ShowCell. ShowCell first walks backward
 * from the target, subtracting scaled row heights or column widths from the viewport size to
 * choose a new top row and left column, and then applies them by index or by pixel offset.
 * SelectCellCore raises leave, selection-changing, selection-changed and enter events around the
 * active-cell change, and its completing paths end by calling ShowCell with Nearest alignment.
 * MoveActiveCell scans for the first or last cell that CanSelectCellDetailed accepts and passes it
 * to SelectCellCore. The Count helpers share one subtract-until-negative budget loop and return at
 * least 1 whenever they get past their early exits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

using FarPoint.Win.Spread.Model;

using System.Security.Permissions;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a control that generates a view of the sheet.
    /// </summary>
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        #region ShowCell
        /// <summary>
        /// Decides whether a drawing shape's text may be edited: the text-editing permission is
        /// resolved first, and worksheet protection can still veto it, so true is returned only
        /// when both checks pass.
        /// </summary>
        internal bool CanEditShapeText(GrapeCity.Spreadsheet.Drawing.Shape shape)
        {
            var canEditText = shape.CanEditText;
            // The shape's own CanEditText wins when it has a value, so an explicit false blocks
            // editing even if the control enables TextEditing in EnhancedShapeBehaviors; only a
            // null value falls back to that control-wide flag.
            var text_editing = (canEditText != null && canEditText.Value) || (canEditText == null && (this.spreadControl.EnhancedShapeBehaviors & EnhancedShapeBehaviors.TextEditing) != 0);
            if (!text_editing)
            {
                return false;
            }

            // LockedText blocks editing only while the shape's worksheet is not unlocked for
            // FormatCells; when IsSheetUnlockedFor reports FormatCells as unlocked, the text lock
            // is ignored.
            if (!IsSheetUnlockedFor(shape.WorksheetDrawing.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.FormatCells) && shape.LockedText)
            {
                return false;
            }

            return true;
        }
        #endregion
        #region Internal Get_Position
        /// <summary>
        /// Translates the view row being edited (editRow) into a model row through
        /// EditingSheetView, so callers get a model index rather than a view position.
        /// </summary>
        internal int EditingRowModelIndex
        {
            get
            {
                return EditingSheetView.GetModelRowFromViewRow(editRow);
            }
        }

        /// <summary>
        /// Column counterpart of EditingRowModelIndex, mapping editColumn from a view index to a
        /// model index through EditingSheetView.
        /// </summary>
        internal int EditingColumnModelIndex
        {
            get
            {
                return EditingSheetView.GetModelColumnFromViewColumn(editColumn);
            }
        }
        #endregion

        #region ShowActiveCell
        /// <summary>
        /// Scrolls the active cell into the view.
        /// </summary>
        /// <param name="verticalPosition">A <see cref="FarPoint.Win.Spread.VerticalPosition" /> enumeration value that specifies the vertical position of active cell in the view.</param>
        /// <param name="horizontalPosition">A <see cref="FarPoint.Win.Spread.HorizontalPosition" /> enumeration value that specifies the horizontal position of active cell in the view.</param>
        public void ShowActiveCell(VerticalPosition verticalPosition, HorizontalPosition horizontalPosition)
        {
            // With no sheet there is nothing to scroll; otherwise the active cell is shown in the
            // row and column panes reported by the active pane indexes, keeping the caller's
            // alignment.
            SheetView sheetView = GetSheetView();
            if (sheetView != null)
            {
                ShowCell(GetActiveRowPaneIndex(), GetActiveColumnPaneIndex(), sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, verticalPosition, horizontalPosition);
            }
        }

        /// <summary>
        /// Scrolls a particular cell into the view.
        /// </summary>
        /// <param name="rowViewportIndex">An integer that specifies the index of the row viewport to position relative to.</param>
        /// <param name="columnViewportIndex">An integer that specifies the index of the column viewport to position relative to.</param>
        /// <param name="row">An integer that specifies the index of the row in the sheet.</param>
        /// <param name="column">An integer that specifies the index of the column in the sheet.</param>
        /// <param name="verticalPosition">A <see cref="FarPoint.Win.Spread.VerticalPosition" /> enumeration value that specifies the vertical position of the cell in the view.</param>
        /// <param name="horizontalPosition">A <see cref="FarPoint.Win.Spread.HorizontalPosition" /> enumeration value that specifies the horizontal position of the cell in the view.</param>
        public void ShowCell(int rowViewportIndex, int columnViewportIndex, int row, int column, VerticalPosition verticalPosition, HorizontalPosition horizontalPosition)
        {
            // Only the pair (-1, -1) is rejected here; a single -1 passes through, and the
            // alignment walk for that axis is then skipped because each walk requires an index
            // other than -1.
            if (row == -1 && column == -1)
            {
                return;
            }
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return;
            }
            // When the worksheet displays formulas, every column width used in this method is
            // doubled; row heights are not affected by this factor.
            int scale = ((Worksheet)sheetView.Worksheet).View.DisplayFormulas ? 2 : 1;
            // The requested indexes are kept because row and column are reused below to hold the
            // proposed new top row and left column; the originals are needed later to detect a
            // request for the current, partly scrolled top row or left column.
            int origColumn = column;
            int origRow = row;
            // Pinned rows and columns are looked up in the viewport layout bands; during the
            // alignment walks they consume no size budget, although the walk still steps past
            // them.
            bool pinnedColumns = this.IsPinnedColumnAvailable();
            bool pinnedRows = this.IsPinnedRowAvailable();
            GridLayout2 layout = GetViewportLayout(true);

            // Current top row and left column, captured before anything scrolls; the Nearest walks
            // stop at them, and the apply phase compares against them to avoid a needless scroll.
            int viewportTopRow = this.GetViewportTopRow(rowViewportIndex);
            int viewportLeftColumn = this.GetViewportLeftColumn(columnViewportIndex);
            // Clamps the target into the range -1 to count - 1; for example, a request for row 250
            // on a 100-row sheet is treated as row 99.
            row = Math.Max(-1, Math.Min(row, sheetView.RowCount - 1));
            column = Math.Max(-1, Math.Min(column, sheetView.ColumnCount - 1));

            // try to make visible the cell according to the desired alignment
            if (columnViewportIndex > -1 && columnViewportIndex < GetActiveSheetColumnPaneCount())
            {
                // Trailing frozen columns never scroll, so when the target lies among them the
                // horizontal alignment is skipped entirely.
                if (sheetView.FrozenTrailingColumnCount <= 0 || column < (sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount))
                {
                    // Left alignment needs no walk, because the target column itself becomes the
                    // new left column; column -1 has no width to align.
                    if (horizontalPosition != HorizontalPosition.Left && column != -1)
                    {
                        if (horizontalPosition == HorizontalPosition.Center)
                        {
                            // implements the centering algorithm
                            int viewWidth = DoubleMath.CeilingRounded((this.GetViewportWidth(columnViewportIndex, true) - DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * scale * this.ScaleDimensionX)) / 2);
                            // The budget starts at half the free width, (viewport width minus
                            // target width) / 2, and each column to the left is subtracted until
                            // the budget goes negative. Example: a viewport of 400 and a target of
                            // 100 give 150; with 60-pixel neighbours the budget goes 90, then 30,
                            // then -30, so the left column ends two columns before the target.
                            while (column > 0)
                            {
                                // Pinned columns, as reported by ContainsPinnedIndex on the
                                // layout, consume no width, but column still decrements past them
                                // below.
                                if (!pinnedColumns || !ContainsPinnedIndex(column - 1, layout.RowBands))
                                {
                                    viewWidth -= DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column - 1) * scale * this.ScaleDimensionX);
                                    if (viewWidth < 0)
                                    {
                                        break;
                                    }
                                }
                                // The decrement happens only after a column has fitted; a break
                                // leaves column at the last fitting position, which becomes the
                                // proposed left column.
                                column--;
                            }
                        }
                        else if (horizontalPosition == HorizontalPosition.Right)
                        {
                            // algorithm to approximate the right alignment
                            int viewWidth = this.GetViewportWidth(columnViewportIndex, false) - DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * scale * this.ScaleDimensionX);
                            // For Right alignment the budget is the whole viewport width (the
                            // false argument) minus the target width, so columns are added on the
                            // left until the target sits at the right edge. Example: 400 - 100 =
                            // 300; 120-pixel neighbours leave 180, then 60, then -60, so two
                            // columns precede the target and it ends at pixel 340 of 400.
                            while (column > 0)
                            {
                                if (!pinnedColumns || !ContainsPinnedIndex(column - 1, layout.RowBands))
                                {
                                    viewWidth -= DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column - 1) * scale * this.ScaleDimensionX);
                                    if (viewWidth < 0)
                                    {
                                        break;
                                    }
                                }
                                column--;
                            }
                        }
                            // for nearest, check to see if we need to adjust the left
                        else if (horizontalPosition == HorizontalPosition.Nearest && column >= viewportLeftColumn)
                        {
                            // Nearest acts only when the target is at or right of the current left
                            // column; a target to its left keeps its own index and so becomes the
                            // new left column. The current left offset is added to the budget, and
                            // the code treats it as the hidden part of the left column.
                            int viewLeftOffset = this.GetViewportLeftOffset(columnViewportIndex);
                            int viewWidth = this.GetViewportWidth(columnViewportIndex, false) - DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * scale * this.ScaleDimensionX) + viewLeftOffset;
                            // The walk never passes the current left column. If the target already
                            // fits without scrolling, column ends equal to viewportLeftColumn and
                            // the apply phase leaves the scroll position alone.
                            while (viewportLeftColumn < column)
                            {
                                if (!pinnedColumns || !ContainsPinnedIndex(column - 1, layout.RowBands))
                                {
                                    viewWidth -= DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column - 1) * scale * this.ScaleDimensionX);
                                    if (viewWidth < 0)
                                    {
                                        // Breaking here makes column the new left column. The
                                        // exception applies when the overflow occurs on the step
                                        // onto the current left column, that column is partly
                                        // scrolled, and the shortfall exceeds its visible part
                                        // (its width minus the offset); dropping that column alone
                                        // is then not enough, so column moves one further right.
                                        if (viewLeftOffset <= 0 || (column - 1) != viewportLeftColumn || viewWidth >= -(DoubleMath.CeilingRounded(sheetView.GetColumnWidth(viewportLeftColumn) * scale * this.ScaleDimensionX) - viewLeftOffset))
                                        {
                                            break;
                                        }
                                        column++;
                                        break;
                                    }
                                }
                                column--;
                            }
                        }
                    }
                }
            }

            // try to make visible the cell according to the desired alignment
            if (rowViewportIndex > -1 && rowViewportIndex < GetActiveSheetRowPaneCount())
            {
                // Rows mirror the column logic: trailing frozen rows never scroll, and Top
                // alignment makes the target the new top row directly without a walk.
                if (sheetView.FrozenTrailingRowCount <= 0 || row < (sheetView.RowCount - sheetView.FrozenTrailingRowCount))
                {
                    if (verticalPosition != VerticalPosition.Top && row != -1)
                    {
                        if (verticalPosition == VerticalPosition.Center)
                        {
                            // implements the centering algorithm
                            int viewHeight = DoubleMath.CeilingRounded((this.GetViewportHeight(rowViewportIndex, true) - DoubleMath.CeilingRounded(sheetView.GetRowHeightWithPreview(row) * this.ScaleDimensionX)) / 2);
                            // Center for rows fills half of (viewport height minus target height)
                            // with rows above the target. Here the target height includes preview,
                            // while the Bottom and Nearest branches use GetRowHeight for the
                            // target and GetRowHeightWithPreview for the rows stepped over.
                            while (row > 0)
                            {
                                // Pinned rows are checked against layout.ColumnBands and consume
                                // no height budget, although row still decrements past them.
                                if (!pinnedRows || !ContainsPinnedIndex(row - 1, layout.ColumnBands))
                                {
                                    viewHeight -= DoubleMath.CeilingRounded(sheetView.GetRowHeightWithPreview(row - 1) * this.ScaleDimensionX);
                                    if (viewHeight < 0)
                                    {
                                        break;
                                    }
                                }
                                row--;
                            }
                        }
                        else if (verticalPosition == VerticalPosition.Bottom)
                        {
                            // algorithm to approximate the bottom alignment
                            int viewHeight = this.GetViewportHeight(rowViewportIndex, false) - DoubleMath.CeilingRounded(sheetView.GetRowHeight(row) * this.ScaleDimensionX);
                            // Bottom alignment spends the whole viewport height, less the target
                            // row, on rows above it, so the target lands at the bottom edge.
                            while (row > 0)
                            {
                                if (!pinnedRows || !ContainsPinnedIndex(row - 1, layout.ColumnBands))
                                {
                                    viewHeight -= DoubleMath.CeilingRounded(sheetView.GetRowHeightWithPreview(row - 1) * this.ScaleDimensionX);
                                    if (viewHeight < 0)
                                    {
                                        break;
                                    }
                                }
                                row--;
                            }
                        }
                            // for nearest, check to see if we need to adjust the top
                        else if (verticalPosition == VerticalPosition.Nearest && row >= viewportTopRow && viewportTopRow != -1)
                        {
                            // Nearest for rows needs a valid current top row (viewportTopRow is
                            // not -1) and a target at or below it; the top offset is added to the
                            // budget as the hidden part of the current top row.
                            int viewTopOffset = this.GetViewportTopOffset(rowViewportIndex);
                            int viewHeight = this.GetViewportHeight(rowViewportIndex, false) - DoubleMath.CeilingRounded(sheetView.GetRowHeight(row) * this.ScaleDimensionX) + viewTopOffset;
                            while (viewportTopRow < row)
                            {
                                if (!pinnedRows || !ContainsPinnedIndex(row - 1, layout.ColumnBands))
                                {
                                    viewHeight -= DoubleMath.CeilingRounded(sheetView.GetRowHeightWithPreview(row - 1) * this.ScaleDimensionX);
                                    // Within ShowCell, only this walk accounts for expanded child
                                    // views: when the row above is expanded, each visible child
                                    // view under it also consumes budget, measured through
                                    // GetChildViewWidth.
                                    if (sheetView.IsRowExpanded(row - 1) && sheetView.ChildRelationCount > 0)
                                    {
                                        for (int i = 0; i < sheetView.ChildRelationCount; i++)
                                        {
                                            SheetView childSheetView = sheetView.GetChildView(row - 1, i);
                                            if (childSheetView != null && sheetView.GetChildVisible(childSheetView))
                                            {
                                                viewHeight -= GetChildViewWidth(childSheetView);
                                            }
                                        }
                                    }
                                    if (viewHeight < 0)
                                    {
                                        // Same exception as for columns: if the shortfall arises
                                        // on the step onto the partly scrolled current top row and
                                        // exceeds that row's visible part, the new top row moves
                                        // one further down.
                                        if (viewTopOffset <= 0 || (row - 1) != viewportTopRow || viewHeight >= -(DoubleMath.CeilingRounded(sheetView.GetRowHeightWithPreview(viewportTopRow) * this.ScaleDimensionX) - viewTopOffset))
                                        {
                                            break;
                                        }
                                        row++;
                                        break;
                                    }
                                }
                                row--;
                            }
                        }
                    }
                }
            }
            // Pane counts are read after the alignment walks; the apply phase uses them to
            // validate the viewport indexes before asking the control for its top row or left
            // column.
            SpreadViewportInfo info = GetCurrentViewportInfo();

            if (rowViewportIndex > -1 && rowViewportIndex < GetActiveSheetRowPaneCount())
            {
                if (sheetView.FrozenTrailingRowCount <= 0 || row < (sheetView.RowCount - sheetView.FrozenTrailingRowCount))
                {
                    // In row-based scroll modes without vertical child relations, the row is
                    // placed through the content layout engine and may scroll by pixels; other
                    // modes, and sheets with child relations, set the top row by index.
                    if ((this.verticalScrollMode == VerticalScrollMode.Row || this.verticalScrollMode == VerticalScrollMode.PixelAndRow) && !HasVerticalChildRelations())
                    {
                        // Top of the target row's bounds from the vertical layout engine, used as
                        // the pixel position when the row has to be scrolled by pixels.
                        int bordersWidthOffset = this.contentVerticalLayoutEngine.GetItemBounds(row).Top;

                        // This case covers a request for the row that is already on top (origRow
                        // matches the control's top row and the alignment kept it) while a
                        // positive top offset shows it is partly scrolled out. Setting the top row
                        // by index would change nothing, so the view scrolls by pixels instead to
                        // bring the row fully in.
                        if (rowViewportIndex >= 0 && rowViewportIndex < info.RowPaneCount && origRow == this.spreadControl.GetViewportTopRow(rowViewportIndex) && row == viewportTopRow && this.GetViewportTopOffset(rowViewportIndex) > 0)
                        {
                            ScrollLayoutCellIntoView(rowViewportIndex, columnViewportIndex, bordersWidthOffset, true, true);
                        }
                        // Do not change scroll position if the row is already visible
                        else if (row != viewportTopRow)
                        {
                            SetViewportTopRow(rowViewportIndex, row, false);
                        }
                    }
                    else if (row != viewportTopRow)
                    {
                        // In the remaining modes the proposed top row is passed through
                        // FindVisibleRow before it is applied.
                        row = FindVisibleRow(row, false);
                        SetViewportTopRow(rowViewportIndex, row, false);
                    }
                }
            }
            if (columnViewportIndex > -1 && columnViewportIndex < GetActiveSheetColumnPaneCount())
            {
                if (sheetView.FrozenTrailingColumnCount <= 0 || column < (sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount))
                {
                    // Columns follow the same split: column-based scroll modes without horizontal
                    // child relations on one side, all other cases on the other.
                    if ((this.horizontalScrollMode == HorizontalScrollMode.Column || this.horizontalScrollMode == HorizontalScrollMode.PixelAndColumn) && !HasHorizontalChildRelations())
                    {
                        int bordersWidthOffset = this.contentHorizonLayoutEngine.GetItemBounds(column).Left;

                        // Pixel scroll for a request on the current left column while it is partly
                        // scrolled; ScrollLayoutCellIntoView gets false as its fourth argument
                        // here, where the row branch passes true.
                        if (columnViewportIndex >= 0 && columnViewportIndex < info.ColumnPaneCount && origColumn == this.spreadControl.GetViewportLeftColumn(columnViewportIndex) && column == viewportLeftColumn && this.GetViewportLeftOffset(columnViewportIndex) > 0)
                        {
                            ScrollLayoutCellIntoView(rowViewportIndex, columnViewportIndex, bordersWidthOffset, false, true);
                        }
                        // Do not change scroll position if the column is already visible
                        else if (column != viewportLeftColumn)
                        {
                            SetViewportLeftColumn(columnViewportIndex, column, false);
                        }
                    }
                    else if (column != viewportLeftColumn)
                    {
                        // In the remaining modes the proposed left column is passed through
                        // GetVisibleColumn before it is applied.
                        column = GetVisibleColumn(column, false, false);
                        SetViewportLeftColumn(columnViewportIndex, column, false);
                    }
                }
            }
        }
        #endregion
        #region ShowRow,ShowColumn,GetPageSize,GetColumnPageSize,GetPartialPageSize

        #region ShowRow
        /// <summary>
        /// Scrolls a specified row into the view.
        /// </summary>
        /// <param name="rowViewportIndex">The index of the viewport based on the row headers and sheet rows.</param>
        /// <param name="row">The index of the row in the sheet view data model.</param>
        /// <param name="verticalPosition">One of the <see cref="FarPoint.Win.Spread.VerticalPosition" /> values.</param>
        public void ShowRow(int rowViewportIndex, int row, VerticalPosition verticalPosition)
        {
            // The column argument is viewport 0's current left column with Left alignment, so the
            // horizontal walk is skipped and the column scroll position normally stays as it is.
            int leftViewportColumn = this.GetViewportLeftColumn(0);
            // Use index 0 instead of rowViewportIndex because it is the only viewport containing all of the columns.
            ShowCell(rowViewportIndex, 0, row, leftViewportColumn, verticalPosition, HorizontalPosition.Left);
        }
        #endregion
        #region ShowColumn
        /// <summary>
        /// Scrolls a specified column into the view.
        /// </summary>
        /// <param name="columnViewportIndex">The index of the viewport based on the column headers and sheet columns.</param>
        /// <param name="column">The index of the column in the sheet.</param>
        /// <param name="horizontalPosition">One of the <see cref="FarPoint.Win.Spread.HorizontalPosition" /> values.</param>
        public void ShowColumn(int columnViewportIndex, int column, HorizontalPosition horizontalPosition)
        {
            // Mirror of ShowRow: passing row viewport 0's top row with Top alignment skips the
            // vertical walk and normally leaves the vertical position unchanged.
            int topViewportRow = this.GetViewportTopRow(0);
            // Use row viewport index 0 because it is the only viewport containing all of the rows.
            ShowCell(0, columnViewportIndex, topViewportRow, column, VerticalPosition.Top, horizontalPosition);
        }
        #endregion
        #region Save For 2012
        /// <summary>
        /// Row count with no extra height; see CountVisibleRowsWithPadding.
        /// </summary>
        private int CountVisibleRows(int rowViewportIndex, int row)
        {
            return this.CountVisibleRowsWithPadding(rowViewportIndex, row, 0);
        }

        /// <summary>
        /// Counts how many rows fit in the row viewport starting at row, filling downward first and
        /// then upward with any space left over; extraHeight enlarges the budget beyond the
        /// viewport height. Returns 0 without a sheet, for a negative row, or when
        /// IsRowVisibleAvailable is false; otherwise it returns at least 1, even when the first row
        /// alone is taller than the viewport.
        /// </summary>
        private int CountVisibleRowsWithPadding(int rowViewportIndex, int row, int extraHeight)
        {
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null || row < 0)
            {
                return 0;
            }

            if (!sheetView.IsRowVisibleAvailable)
            {
                return 0;
            }

            int height = this.GetViewportHeight(rowViewportIndex, true) + extraHeight;
            int count = 0;

            int startRow = row;
            // For a row pane index below the active pane count, trailing frozen rows are excluded
            // from the range; a higher index counts through to the last row.
            int endRow = (rowViewportIndex < this.GetActiveSheetRowPaneCount()) ? (sheetView.RowCount - sheetView.FrozenTrailingRowCount) : sheetView.RowCount;
            while (row < endRow)
            {
                // A row is counted only if both its own height and the heights of its visible
                // expanded child views fit; a row that overflows on either check ends the walk
                // uncounted.
                height -= DoubleMath.CeilingRounded(sheetView.GetRowHeightWithPreview(row) * this.ScaleDimensionX);
                if (height < 0)
                {
                    break;
                }
                if (sheetView.IsRowExpanded(row))
                {
                    for (int i = 0; i < sheetView.ChildRelationCount; i++)
                    {
                        SheetView childSheetView = sheetView.FindChildView(row, i);
                        if (childSheetView != null && sheetView.GetChildVisible(childSheetView))
                        {
                            height -= GetChildViewWidth(childSheetView);
                        }
                    }
                }

                if (height < 0)
                {
                    break;
                }
                row++;
                count++;
            }
            // The upward fill runs only while the space left is strictly positive, so a budget of
            // exactly 0 stops here. Example: viewport 100, 30-pixel rows, starting at row 5 on a
            // 7-row sheet: rows 5 and 6 leave 40, row 4 leaves 10, and row 3 overflows, so 3 is
            // returned.
            if (height > 0)
            {
                row = startRow - 1;
                while (row >= 0)
                {
                    height -= DoubleMath.CeilingRounded(sheetView.GetRowHeightWithPreview(row) * this.ScaleDimensionX);
                    if (height < 0)
                    {
                        break;
                    }
                    if (sheetView.IsRowExpanded(row))
                    {
                        for (int i = 0; i < sheetView.ChildRelationCount; i++)
                        {
                            SheetView childSheetView = sheetView.FindChildView(row, i);
                            if (childSheetView != null && sheetView.GetChildVisible(childSheetView))
                            {
                                height -= GetChildViewWidth(childSheetView);
                            }
                        }
                    }

                    if (height < 0)
                    {
                        break;
                    }
                    row--;
                    count++;
                }
            }
            return Math.Max(1, count);
        }

        /// <summary>
        /// Forward-only variant of the row count for an arbitrary sheet, sized by
        /// GetSheetViewportHeight for that sheet, with no upward fill and no visibility check.
        /// Returns 0 for a null sheet, otherwise at least 1.
        /// </summary>
        private int CountVisibleRowsInSheet(SheetView sheet, int rowViewportIndex, int row)
        {
            if (sheet == null)
            {
                return 0;
            }

            int height = this.GetSheetViewportHeight(sheet, rowViewportIndex);
            int count = 0;

            int endRow = (rowViewportIndex < this.GetActiveSheetRowPaneCount()) ? (sheet.RowCount - sheet.FrozenTrailingRowCount) : sheet.RowCount;
            while (row < endRow)
            {
                height -= DoubleMath.CeilingRounded(sheet.GetRowHeightWithPreview(row) * this.ScaleDimensionX);
                if (height < 0)
                {
                    break;
                }
                if (sheet.IsRowExpanded(row))
                {
                    for (int i = 0; i < sheet.ChildRelationCount; i++)
                    {
                        SheetView childSheetView = sheet.FindChildView(row, i);
                        if (childSheetView != null && sheet.GetChildVisible(childSheetView))
                        {
                            height -= GetChildViewWidth(childSheetView);
                        }
                    }
                }
                if (height < 0)
                {
                    break;
                }
                row++;
                count++;
            }
            return Math.Max(1, count);
        }

        /// <summary>
        /// Counts the rows that fit when walking upward from row (clamped to the last row) toward
        /// row 0, including the starting row; child views, frozen rows and pinned rows are not
        /// considered. Example: a 100-pixel viewport and 40-pixel rows leave 60, then 20, then -20,
        /// so 2 is returned.
        /// </summary>
        private int CountRowsBeforeRow(int rowViewportIndex, int row)
        {
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return 0;
            }
            
            int height = this.GetViewportHeight(rowViewportIndex, true);
            int count = 0;
            int current = Math.Min(row, sheetView.RowCount - 1);
            while (current >= 0)
            {
                height -= DoubleMath.CeilingRounded(sheetView.GetRowHeightWithPreview(current) * this.ScaleDimensionX);
                if (height < 0)
                {
                    break;
                }
                current--;
                count++;
            }
            return Math.Max(1, count);
        }
        /// <summary>
        /// Counts the columns that fit when walking leftward from column (clamped to the last
        /// column), never going below the activeColumn field, or below 0 if that field is negative.
        /// Widths are not doubled for formula display here.
        /// </summary>
        private int CountVisibleColumnsBackward(int columnViewportIndex, int column)
        {
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return 0;
            }
            int width = this.GetViewportWidth(columnViewportIndex, true);
            int count = 0;
            int current = Math.Min(column, sheetView.ColumnCount - 1);
            int firstColumn = Math.Max(0, this.activeColumn);
            while (current >= firstColumn)
            {
                width -= DoubleMath.CeilingRounded(sheetView.GetColumnWidth(current) * this.ScaleDimensionX);
                if (width < 0)
                {
                    break;
                }
                current--;
                count++;
            }
            return Math.Max(1, count);
        }

        /// <summary>
        /// Column count with no extra width; see CountVisibleColumnsWithPadding.
        /// </summary>
        private int CountVisibleColumns(int columnViewportIndex, int column)
        {
            return this.CountVisibleColumnsWithPadding(columnViewportIndex, column, 0);
        }

        /// <summary>
        /// Counts the columns that fit in the column viewport, first rightward from column and then
        /// leftward with the leftover width. A start left of the activeColumn field is raised to
        /// it. Unlike the other counters here, widths are doubled when formulas are displayed.
        /// </summary>
        private int CountVisibleColumnsWithPadding(int columnViewportIndex, int column, int extraWidth)
        {
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return 0;
            }
            if (column < this.activeColumn)
            {
                column = this.activeColumn;
            }
            int width = this.GetViewportWidth(columnViewportIndex, true) + extraWidth;
            int count = 0;
            int startColumn = column;
            int frozenColumnCount = sheetView.FrozenColumnCount;
            // Trailing frozen columns are excluded for pane indexes below the active pane count; a
            // higher index counts through to the last column.
            int endColumn = (columnViewportIndex < this.GetActiveSheetColumnPaneCount()) ? (sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount) : sheetView.ColumnCount;
            float factor = this.ScaleDimensionX;
            if (((Worksheet)sheetView.Worksheet).View.DisplayFormulas)
                factor *= 2;
            while (column < endColumn)
            {
                width -= DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * factor);
                if (width < 0)
                {
                    break;
                }
                column++;
                count++;
            }
            column = startColumn - 1;
            // The leftward fill stops before the frozen leading columns, so they are never
            // counted, and it runs only while the width left is strictly positive.
            if (width > 0)
            {
                while (column >= frozenColumnCount)
                {
                    width -= DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * factor);
                    if (width < 0)
                    {
                        break;
                    }
                    column--;
                    count++;
                }
            }
            return Math.Max(1, count);
        }
        /// <summary>
        /// Forward-only column count for an arbitrary sheet using GetSheetViewportWidth, with no
        /// leftward fill and no formula doubling. Returns 0 for a null sheet, otherwise at least 1.
        /// </summary>
        private int CountColumnsInSheet(SheetView sheet, int columnViewportIndex, int column)
        {
            if (sheet == null)
            {
                return 0;
            }
            int width = this.GetSheetViewportWidth(sheet, columnViewportIndex);
            int count = 0;
            int endColumn = (columnViewportIndex < this.GetActiveSheetColumnPaneCount()) ? (sheet.ColumnCount - sheet.FrozenTrailingColumnCount) : sheet.ColumnCount;
            while (column < endColumn)
            {
                width -= DoubleMath.CeilingRounded(sheet.GetColumnWidth(column) * this.ScaleDimensionX);
                if (width < 0)
                {
                    break;
                }
                column++;
                count++;
            }
            return Math.Max(1, count);
        }
        /// <summary>
        /// Counts the rows that fit above an exclusive end row, walking upward to the first
        /// non-frozen row; visible child views of expanded rows consume height too, and row is
        /// first clamped to RowCount. Example: end row 50, 2 frozen rows, a 90-pixel viewport and
        /// 30-pixel rows: rows 49, 48 and 47 use exactly 90 (0 still counts as a fit), row 46
        /// overflows, so 3 is returned.
        /// </summary>
        private int CountRowsFromBottom(int rowViewportIndex, int row)
        {
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return 0;
            }
            int height = this.GetViewportHeight(rowViewportIndex, true);
            int count = 0;
            if (row > sheetView.RowCount)
            {
                row = sheetView.RowCount;
            }
            int frozenRowCount = sheetView.FrozenRowCount;
            // row is an exclusive bound, so the walk starts on the row above it.
            row--;
            while (frozenRowCount <= row)
            {
                height -= DoubleMath.CeilingRounded(sheetView.GetRowHeightWithPreview(row) * this.ScaleDimensionX);
                if (height < 0)
                {
                    break;
                }
                if (sheetView.IsRowExpanded(row))
                {
                    for (int i = 0; i < sheetView.ChildRelationCount; i++)
                    {
                        SheetView childSheetView = sheetView.FindChildView(row, i);
                        if (childSheetView != null && sheetView.GetChildVisible(childSheetView))
                        {
                            height -= GetChildViewWidth(childSheetView);
                        }
                    }
                }
                if (height < 0)
                {
                    break;
                }
                row--;
                count++;
            }
            return Math.Max(1, count);
        }
        /// <summary>
        /// Column counterpart of CountRowsFromBottom with an exclusive end column, stopping at the
        /// frozen leading columns; child views are not considered.
        /// </summary>
        private int CountColumnsFromRight(int columnViewportIndex, int column)
        {
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return 0;
            }
            int width = this.GetViewportWidth(columnViewportIndex, true);
            int count = 0;
            if (column > sheetView.ColumnCount)
            {
                column = sheetView.ColumnCount;
            }
            int frozenColumnCount = sheetView.FrozenColumnCount;
            column--;
            while (frozenColumnCount <= column)
            {
                width -= DoubleMath.CeilingRounded(sheetView.GetColumnWidth(column) * this.ScaleDimensionX);
                if (width < 0)
                {
                    break;
                }
                column--;
                count++;
            }
            return Math.Max(1, count);
        }
        #endregion
        #region SelectViewport
        /// <summary>
        /// Moves the active cell or extends the selection with selection updates enabled.
        /// </summary>
        private void SelectCell(int row, int column, bool extend)
        {
            this.SelectCellCore(row, column, extend, true);
        }

        /// <summary>
        /// Either extends the selection toward (row, column) or moves the active cell there,
        /// raising the control's events; the paths that complete scroll the result into view with
        /// Nearest alignment. With changeSelection false, the active cell can move without the
        /// selection being replaced.
        /// </summary>
        private void SelectCellCore(int row, int column, bool extend, bool changeSelection)
        {
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return;
            }
            // left holds the active row pane index and top holds the active column pane index;
            // they are passed to ShowCell in that order.
            int left = this.GetActiveRowPaneIndex();
            int top = this.GetActiveColumnPaneIndex();
            // Pinned indexes after the frozen area decide below whether TryBuildSelectionRanges is
            // attempted.
            int[] pinnedRows = sheetView.GetPinnedIndexesAfterFrozen(true);
            int[] pinnedColumns = sheetView.GetPinnedIndexesAfterFrozen(false);
            bool hasPinnedRows = pinnedRows.Length != 0;
            bool hasPinnedColumns = pinnedColumns.Length != 0;
            // Clamps row and column to the last row and column; the lower bound is 0 when row (or
            // column) visibility is available, otherwise -1 is allowed.
            row = Math.Max(sheetView.IsRowVisibleAvailable ? 0 : -1, Math.Min(row, sheetView.RowCount - 1));
            column = Math.Max(sheetView.IsColumnVisibleAvailable ? 0 : -1, Math.Min(column, sheetView.ColumnCount - 1));
            if (extend)
            {
                // When the operation mode is Normal or ReadOnly and no SelectionBlockOptions are
                // set, this path does not change the selection at all: it only scrolls the current
                // lead cell into view and returns.
                bool selectionBlocked = (sheetView.OperationModeInternal != OperationMode.Normal && sheetView.OperationModeInternal != OperationMode.ReadOnly) || this.spreadControl.SelectionBlockOptions != 0;
                CellRange cellRange;
                if (!selectionBlocked)
                {
                    ShowCell(left, top, sheetView.SelectionModel.LeadRow, sheetView.SelectionModel.LeadColumn, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                    return;
                }
                // Fallback range: the newest selection range, or the active cell as a 1x1 range
                // when nothing is selected.
                if (sheetView.SelectionModel.Count == 0)
                {
                    cellRange = new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
                }
                else
                {
                    cellRange = sheetView.SelectionModel[sheetView.SelectionModel.Count - 1];
                }
                List<CellRange> internalList = null;
                if (sheetView.SelectionModel is IQuerySelection)
                {
                    // With touch status or a painted selection border, in Normal or ReadOnly mode,
                    // ExtendSelectionAnchor may rewrite row and column before the extended range
                    // is computed.
                    if (IsTouchStatus || this.spreadControl.PaintSelectionBorder)
                    {
                        if (this.OperationMode == OperationMode.Normal || this.OperationMode == OperationMode.ReadOnly)
                            ExtendSelectionAnchor(ref row, ref column, false);
                    }
                    CellRange innerCellRange = null;
                    // Multi-range building is attempted only when pinned rows or columns exist,
                    // and internalList comes from that attempt. Without pinned indexes, or when
                    // the attempt fails, the range from GetExtendedSelection replaces the fallback
                    // unless it is null.
                    if ((!hasPinnedColumns && !hasPinnedRows) || !TryBuildSelectionRanges(sheetView, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, row, column, out internalList, pinnedRows, pinnedColumns))
                    {
                        if (sheetView.SelectionModel is IQuerySelection)
                        {
                            innerCellRange = ((IQuerySelection)sheetView.SelectionModel).GetExtendedSelection(row, column);
                        }
                        cellRange = innerCellRange != null ? innerCellRange : cellRange;
                    }
                }
                // In Normal or ReadOnly mode, if the range kind's flag is absent from
                // SelectionBlockOptionsInternal, the selection is not extended and only the lead
                // cell is scrolled into view. The kinds are cells, whole rows (Column -1), whole
                // columns (Row -1) and the whole sheet (both -1).
                if (sheetView.OperationModeInternal == OperationMode.Normal || sheetView.OperationModeInternal == OperationMode.ReadOnly)
                {
                    if (cellRange.Row >= 0 && cellRange.Column >= 0 && ((this.SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) != SelectionBlockOptions.Cells) ||
                        (cellRange.Row >= 0 && cellRange.Column == -1 && (this.SelectionBlockOptionsInternal & SelectionBlockOptions.Rows) != SelectionBlockOptions.Rows) ||
                        (cellRange.Row == -1 && cellRange.Column >= 0 && (this.SelectionBlockOptionsInternal & SelectionBlockOptions.Columns) != SelectionBlockOptions.Columns) ||
                        (cellRange.Row == -1 && cellRange.Column == -1 && (this.SelectionBlockOptionsInternal & SelectionBlockOptions.Sheet) != SelectionBlockOptions.Sheet))
                    {
                        ShowCell(left, top, sheetView.SelectionModel.LeadRow, sheetView.SelectionModel.LeadColumn, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                        return;
                    }
                }
                // If the range cannot be selected, nothing is changed or scrolled.
                if (!CanSelectRange(sheetView, cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2))
                    return;
                // RaiseSelectionChanging returning true is handled as a cancel, as in the other
                // branches. In the multi-range case one cancel among the ranges is enough to skip
                // the update, leaving selectionValid true; when it ends false, no handler
                // cancelled and the ranges are applied.
                bool selectionValid = true;
                if (internalList != null)
                {
                    selectionValid = false;
                    foreach (CellRange range in internalList)
                    {
                        if (Owner.RaiseSelectionChanging(this, range, row, column))
                        {
                            selectionValid = true;
                            break;
                        }
                    }
                    if (selectionValid == false)
                    {
                        // Applying rebuilds the selection from scratch: clear it, apply every
                        // range with no old range, set the anchor to the active cell and the lead
                        // to the target when the model is a DefaultSheetSelectionModel, then raise
                        // SelectionChanged once per range.
                        sheetView.SelectionModel.ClearSelection();
                        CellRange oldRange = null;
                        ApplySelection(this, sheetView, oldRange, sheetView.SelectionModel, internalList);

                        DefaultSheetSelectionModel model = sheetView.SelectionModel as DefaultSheetSelectionModel;
                        if (model != null)
                        {
                            model.SetAnchorAndLead(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, row, column);
                        }
                        foreach (CellRange range in internalList)
                        {
                            Owner.RaiseSelectionChanged(this, range);
                        }
                    }
                }
                else
                {
                    // Single range: if no handler cancels, the selection is extended to (row,
                    // column). If one cancels, selectionValid stays true and cellRange is re-read
                    // from the model, so the SelectionChanged raised below reports the unchanged
                    // selection; the event is raised in both cases.
                    if (!Owner.RaiseSelectionChanging(this, cellRange, row, column))
                    {
                        sheetView.SelectionModel.ExtendSelection(row, column);
                        selectionValid = false;
                    }
                    if (selectionValid)//Reset
                    {
                        if (sheetView.SelectionModel.Count == 0)
                        {
                            cellRange = new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
                        }
                        else
                        {
                            cellRange = sheetView.SelectionModel[sheetView.SelectionModel.Count - 1];
                        }
                    }
                    Owner.RaiseSelectionChanged(this, cellRange);
                }
                // The lead cell is shown last, after the selection model has been updated.
                ShowCell(left, top, sheetView.SelectionModel.LeadRow, sheetView.SelectionModel.LeadColumn, VerticalPosition.Nearest, HorizontalPosition.Nearest);
            }
            else
            {
                int oldRow = sheetView.ActiveRowIndex;
                int oldColumn = sheetView.ActiveColumnIndex;
                // RaiseLeaveCell may rewrite row and column through ref; a true result cancels the
                // move and nothing else happens.
                if (!this.spreadControl.RaiseLeaveCell(this, oldRow, oldColumn, ref row, ref column))
                {
                    // The selection is replaced only when changeSelection is true and either the
                    // operation mode is not Normal or ReadOnly, or SelectionBlockOptions is set.
                    bool selectionChanges = changeSelection && ((sheetView.OperationModeInternal != OperationMode.Normal && sheetView.OperationModeInternal != OperationMode.ReadOnly) || this.spreadControl.SelectionBlockOptions != 0);
                    CellRange newRange = null;
                    if (selectionChanges)
                    {
                        if (sheetView.OperationModeInternal == OperationMode.RowMode || sheetView.OperationModeInternal == OperationMode.SingleSelect || sheetView.OperationModeInternal == OperationMode.ExtendedSelect)
                        {
                            // Row-based modes select the whole target row (column -1, column count
                            // -1); if that row is already selected, no range is built and no
                            // changing event is raised.
                            if (!sheetView.SelectionModel.IsSelected(row, -1))
                            {
                                newRange = new CellRange(row, -1, 1, -1);
                                if (Owner.RaiseSelectionChanging(this, newRange, newRange.Row, newRange.Column))
                                {
                                    return;
                                }
                            }
                        }
                        else if (sheetView.OperationModeInternal == OperationMode.Normal || sheetView.OperationModeInternal == OperationMode.ReadOnly)
                        {
                            // In Normal or ReadOnly mode the selection is set to the target cell's
                            // preview range before SelectionChanging is raised, so handlers see
                            // the new range in the model; a cancel returns here.
                            newRange = new CellRange(row, column, 1, 1);
                            CellRange rightCell = sheetView.GetPreviewRange(newRange);

                            sheetView.SelectionModel.SetSelection(rightCell.Row, rightCell.Column, rightCell.RowCount, rightCell.ColumnCount);
                            if (Owner.RaiseSelectionChanging(this, newRange, newRange.Row, newRange.Column))
                            {
                                return;
                            }
                        }
                    }
                    // sameRowSpan and sameColumnSpan are saved here and restored in the finally
                    // block, so the values set below apply only during this move.
                    bool savedSameRowSpan = sheetView.sameRowSpan;
                    bool savedSameColumnSpan = sheetView.sameColumnSpan;
                    bool columnSpanMatches = false;
                    bool rowSpanMatches = false;
                    bool inSingleRow = true;
                    bool inSingleColumn = true;
                    // Each selection range is tested for lying inside the target row or the target
                    // column, and the loop stops at the first range that does neither. The flags
                    // keep the result for the range last examined and stay true when the selection
                    // is empty.
                    for (int k = 0; k < sheetView.SelectionModel.Count; k++)
                    {
                        CellRange selectedRange = sheetView.SelectionModel[k];
                        inSingleRow = selectedRange.Column != -1 && selectedRange.Row == row && selectedRange.RowCount == 1;
                        inSingleColumn = selectedRange.Row != -1 && selectedRange.Column == column && selectedRange.ColumnCount == 1;
                        if (!inSingleRow && !inSingleColumn)
                        {
                            break;
                        }
                    }
                    // The spans of the old and new active cells are compared only when both cells
                    // lie inside the sheet and the single-row or single-column test passed.
                    if (row >= 0 && column >= 0 && oldRow >= 0 && oldColumn >= 0 && sheetView.RowCount > oldRow && sheetView.ColumnCount > oldColumn && (inSingleRow || inSingleColumn))
                    {
                        Cell cell = sheetView.Cells[oldRow, oldColumn];
                        Cell cell2 = sheetView.Cells[row, column];
                        columnSpanMatches = (cell.ColumnSpan == cell2.ColumnSpan);
                        rowSpanMatches = (cell.RowSpan == cell2.RowSpan);
                    }
                    try
                    {
                        // MarkInvalidated pairs with FlushPendingInvalidations in the finally
                        // block, so the flush and the flag restore run even if an event handler
                        // throws.
                        MarkInvalidated();
                        // The column flag is true only for a move within the same column with
                        // matching column spans, and the row flag only for a move within the same
                        // row with matching row spans.
                        sheetView.sameColumnSpan = (inSingleColumn && columnSpanMatches && column == oldColumn);
                        sheetView.sameRowSpan = (inSingleRow && rowSpanMatches && row == oldRow);
                        sheetView.SetActiveCell(row, column, false);
                        // The old active row's header cells and the old column's header and footer
                        // cells are invalidated so they are redrawn after the move.
                        this.InvalidateRowHeaderCells(oldRow, -1, 1, -1);
                        this.InvalidateColumnHeaderCells(-1, oldColumn, -1, 1);
                        this.InvalidateColumnFooterCells(-1, oldColumn, -1, 1);
                        // After the active cell moves, the selection is set again (the preview
                        // range in Normal or ReadOnly mode, the whole row otherwise), and
                        // SelectionChanged then reports the newest range.
                        if (selectionChanges)
                        {
                            if (sheetView.OperationModeInternal == OperationMode.Normal || sheetView.OperationModeInternal == OperationMode.ReadOnly)
                            {
                                CellRange rightCell = sheetView.GetPreviewRange(new CellRange(row, column, 1, 1));
                                sheetView.SelectionModel.SetSelection(rightCell.Row, rightCell.Column, rightCell.RowCount, rightCell.ColumnCount);
                            }
                            else
                            {
                                sheetView.SelectionModel.SetSelection(row, -1, 1, -1);
                            }
                        }
                        if (selectionChanges)
                        {
                            Owner.RaiseSelectionChanged(this, sheetView.SelectionModel[sheetView.SelectionModel.Count - 1]);
                        }
                        // Pane indexes are re-read because the active cell may now belong to a
                        // different pane than before the move.
                        left = this.GetActiveRowPaneIndex();
                        top = this.GetActiveColumnPaneIndex();
                        ShowCell(left, top, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, VerticalPosition.Nearest, HorizontalPosition.Nearest);
                        // EnterCell is raised only after the new active cell has been scrolled
                        // into view.
                        this.spreadControl.RaiseEnterCell(this, row, column);
                    }
                    finally
                    {
                        FlushPendingInvalidations(true);
                        sheetView.sameRowSpan = savedSameRowSpan;
                        sheetView.sameColumnSpan = savedSameColumnSpan;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards with useOriginalRow and useOriginalColumn false, so the size checks apply to
        /// the span anchor cell.
        /// </summary>
        private bool CanSelectCell(SheetView sheet, int row, int column, bool checkRowHeight, bool checkColumnWidth, bool checkEditable)
        {
            return this.CanSelectCellDetailed(sheet, row, column, checkRowHeight, checkColumnWidth, checkEditable, false, false);
        }

        /// <summary>
        /// A cell is selectable when its range passes CanSelectRange, its row and column are not
        /// zero-sized (when asked), it meets the permanent-edit rules on protected sheets, and its
        /// style extend data allows focus. Without row or column reordering, a cell inside a span
        /// is replaced by the span's anchor; useOriginalRow and useOriginalColumn then test the
        /// requested row or column size instead.
        /// </summary>
        private bool CanSelectCellDetailed(SheetView sheet, int row, int column, bool checkRowHeight, bool checkColumnWidth, bool checkEditable, bool useOriginalRow, bool useOriginalColumn)
        {
            int originalRow = row;
            int originalColumn = column;
            CellRange cellRange = null;
            bool reordered = sheet.Models.IsAnyColumnViewIndexSet() || sheet.Models.IsAnyRowViewIndexSet();
            if (!reordered)
            {
                if (row >= 0 && column >= 0)
                {
                    cellRange = sheet.SpanModel.Find(row, column);
                }
                if (cellRange != null)
                {
                    row = cellRange.Row;
                    column = cellRange.Column;
                }
            }
            // The style is read for the anchor cell when a span was found.
            StyleFormat style = sheet.GetStyleFormat(row, column, false);
            StyleExtendData extendData = GrapeCity.Spreadsheet.Win.StyleUtils.GetExtendData(ref style) as StyleExtendData;
            if (this.CanSelectRange(sheet, row, column, row, column))
            {
                if (!checkRowHeight || (useOriginalRow ? (sheet.GetRowHeight(originalRow) != 0) : (sheet.GetRowHeight(row) != 0)))
                {
                    if (!checkColumnWidth || (useOriginalColumn ? (sheet.GetColumnWidth(originalColumn) != 0) : (sheet.GetColumnWidth(column) != 0)))
                    {
                        // Only when EditModePermanentInternal is on and the sheet is protected
                        // must the cell be unlocked and have an editor: either from its extend
                        // data or, when there is no extend data, only while the Style legacy
                        // behavior is off.
                        if (!this.EditModePermanentInternal || !sheet.Protect || (!CellPainter.IsLocked(ref style, ((Workbook)this.spreadControl.Workbook).Styles.IsFlattenStyles) && ((extendData == null && ((this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0 ? UniversalCellType.Instance : null) != null) || extendData.Editor != null)))
                        {
                            // No extend data means no further restriction; otherwise the cell must
                            // be focusable, and with checkEditable it must also be a tab stop.
                            return extendData == null || ((!checkEditable || extendData.TabStop) && extendData.CanFocus);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Moves the active cell to the first (toFirst) or last selectable cell, scanning row by
        /// row from the matching corner. Nothing happens if the sheet is missing, no visible row or
        /// column exists, no selectable cell is found, or the found cell is already active.
        /// </summary>
        private void MoveActiveCell(bool toFirst)
        {
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return;
            }
            bool reordered = sheetView.Models.IsAnyRowViewIndexSet() || sheetView.Models.IsAnyColumnViewIndexSet();
            int row;
            int column;
            bool found = false;
            int oldRow = sheetView.ActiveRowIndex;
            int oldColumn = sheetView.ActiveColumnIndex;
            // The forward scan starts at the first visible row and the cached left column; the
            // backward scan starts at the last visible row and column.
            int firstRow = this.GetFirstVisibleRow();
            int firstColumn = this.GetCachedLeftColumn();
            int lastRow = this.FindPreviousVisibleRow(sheetView.RowCount - 1, false);
            int lastColumn = this.FindPreviousVisibleColumn(sheetView.ColumnCount - 1, false, false);
            if (toFirst)
            {
                row = firstRow;
                column = firstColumn;
            }
            else
            {
                row = lastRow;
                column = lastColumn;
            }
            if (row == -1 || column == -1)
            {
                return;
            }
            if (toFirst)
            {
                // Forward scan: try each column of the current row, then reset to the first column
                // and advance to the next row, skipping zero-height rows but never past lastRow.
                // The size checks use the scanned cell rather than a span anchor.
                while (!found && row <= lastRow)
                {
                    found = this.CanSelectCellDetailed(sheetView, row, column, true, true, false, true, true);
                    while (!found && column < lastColumn)
                    {
                        column++;
                        found = this.CanSelectCellDetailed(sheetView, row, column, true, true, false, true, true);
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
                // The backward scan mirrors the forward one, moving right to left and upward,
                // never above firstRow.
                while (!found && row >= firstRow)
                {
                    found = this.CanSelectCellDetailed(sheetView, row, column, true, true, false, true, true);
                    while (!found && column > firstColumn)
                    {
                        column--;
                        found = this.CanSelectCellDetailed(sheetView, row, column, true, true, false, true, true);
                    }
                    if (!found)
                    {
                        column = lastColumn;
                        do
                        {
                            row--;
                        }
                        while (sheetView.GetRowHeight(row) == 0 && row > firstRow);
                    }
                }
            }
            // Without reordering, the result is mapped to its span anchor so that the anchor
            // becomes the active cell.
            if (found && !reordered)
            {
                CellRange cellRange = sheetView.SpanModel.Find(row, column);
                if (cellRange != null)
                {
                    row = cellRange.Row;
                    column = cellRange.Column;
                }
            }
            // Landing on the cell that is already active counts as not found.
            found = ((oldRow != row || oldColumn != column) && found);
            if (found)
            {
                // Cell editing and filter-bar editing must both end successfully first; if either
                // refuses, the move is abandoned.
                if (!this.StopCellEditing())
                {
                    return;
                }
                if (!this.StopFilterBarEditing())
                {
                    return;
                }
                // In row mode with permanent edit mode, a target outside the restricted range
                // aborts the move.
                if (this.IsRowMode() && this.EditModePermanentInternal && this.IsBeyondRestrictedRange(sheetView, row, column))
                {
                    return;
                }
                if (!Owner.ContainsFocus)
                {
                    Owner.Focus();
                }
                int left = this.GetActiveRowPaneIndex();
                int top = this.GetActiveColumnPaneIndex();
                // When row or column visibility is unavailable, the selection is cleared instead
                // (except in MultiSelect mode) and the active cell is not moved.
                if (!sheetView.IsColumnVisibleAvailable || !sheetView.IsRowVisibleAvailable)
                {
                    if (this.OperationMode != OperationMode.MultiSelect)
                    {
                        sheetView.ClearSelection();
                    }
                }
                else
                {
                    // In MultiSelect mode changeSelection is false, so the existing selection is
                    // kept while the active cell moves.
                    this.SelectCellCore(row, column, false, this.OperationMode != OperationMode.MultiSelect);
                }
                int newLeft = this.GetActiveRowPaneIndex();
                int newTop = this.GetActiveColumnPaneIndex();
                // If the move makes an active pane index go from 0 to -1, that axis of viewport 0
                // is reset to its origin.
                if (left == 0 && newLeft == -1)
                {
                    this.SetViewportTopRow(0, 0, false);
                }
                if (top == 0 && newTop == -1)
                {
                    this.SetViewportLeftColumn(0, 0, false);
                }
                // On a row change, scroll bars are disposed for each view that GetParentViewAt
                // returns across the childViews indexes.
                if (oldRow != row)
                {
                    for (int j = 0; j < this.childViews.Count; j++)
                    {
                        SpreadView spreadView = this.GetParentViewAt(j);
                        if (spreadView != null)
                        {
                            spreadView.DisposeScrollBars();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the five-argument MoveActiveCell overload with both trailing flags false.
        /// </summary>
        private void SelectCellWithFlags(int row, int column, bool extend)
        {
            this.MoveActiveCell(row, column, extend, false, false);
        }
        #endregion
        #endregion
    }
}
