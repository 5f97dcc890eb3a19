/*
 * Commits or abandons interactive column and row resizing, fits columns and rows to their content,
 * and turns presses and drags on column headers into sheet selections. StopColumnResizing turns
 * the resize guide's position into a width and applies it to the row header column, to one column
 * or to every whole-column selection range. It does this either directly, raising changed events,
 * or as one ColumnResizeUndoAction when undo is on; the auto-fit methods follow the same split.
 * StartColumnSelecting feeds UpdateColumnSelection, which sets columnSelectionStart and
 * columnSelecting and resets cachedHeight; ContinueColumnSelecting then reads columnSelectionStart
 * and the cached fields on each drag step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        // Methods
        protected void CancelColumnResizing()
        {
            // Abandons a column resize drag without changing any width. The guide is hidden and
            // dropped, so a later StopColumnResizing skips its commit block, and footer
            // invalidation resumes. In permanent edit mode, cell editing starts again at the
            // active cell. Nothing happens without a sheet view.
            SheetView view = this.GetSheetView();
            if (view == null)
            {
                return;
            }
            if (this.columnResizeGuide != null)
            {
                this.columnResizeGuide.Hide();
            }
            this.columnResizeGuide = null;
            this.SkipFooterInvalidation = false;
            if (this.EditModePermanentInternal)
            {
                this.StartCellEditing(null, this.CanEditFormulaAtActiveCell());
            }
        }

        /// <summary>
        /// Row counterpart of CancelColumnResizing, working on ResizeTracker and IsResizing instead
        /// of the column guide. ApplyRowAutoFit calls it when a height change is vetoed or its undo
        /// action reports no change.
        /// </summary>
        protected void CancelRowResizing()
        {
            SheetView view = this.GetSheetView();
            if (view == null)
            {
                return;
            }
            if (this.ResizeTracker != null)
            {
                this.ResizeTracker.Hide();
            }
            this.ResizeTracker = null;
            this.IsResizing = false;
            if (this.EditModePermanentInternal)
            {
                this.StartCellEditing(null, this.CanEditFormulaAtActiveCell());
            }
        }
        /// <summary>
        /// Commits a column resize drag. When the guide was moved, the width comes from its travel:
        /// the distance from MinLeft in left-to-right layout, or to MaxLeft in right-to-left,
        /// divided by ScaleDimensionX and rounded up. For example, 80 pixels of travel at a scale
        /// of 2 gives 40. An activeBlockRow of -2 marks the row header column; any other value
        /// resizes sheet columns. Pane states of the drawing and control containers are cleared
        /// whenever a guide existed, moved or not.
        /// </summary>
        protected void StopColumnResizing()
        {
            // Set by whichever branch actually changes a width; it gates the changed event, the
            // scroll adjustment and the width-zero viewport adjustment below.
            bool changed = false;
            SheetView org = this.GetSheetView();
            if (org == null)
            {
                return;
            }
            if (this.columnResizeGuide != null)
            {
                this.columnResizeGuide.Hide();
                if (this.columnResizeGuide.IsMoved)
                {
                    ArrayList columnExtents = new ArrayList();
                    int width = (int)Math.Ceiling((double)(((this.IsLeftToRight() ? (this.columnResizeGuide.Left - this.columnResizeGuide.MinLeft) : (this.columnResizeGuide.MaxLeft - this.columnResizeGuide.Left)) / this.ScaleDimensionX)));
                    // Sheet columns shown in formula display mode have the drag result halved with
                    // rounding up, so 81 becomes 41; the row header column is never halved.
                    if (this.activeBlockRow != -2)
                    {
                        int num2 = ((Worksheet)org.Worksheet).View.DisplayFormulas ? 2 : 1;
                        width = (int)Math.Ceiling((double)(((double)width) / ((double)num2)));
                    }
                    if (this.activeBlockRow == -2)
                    {
                        // The row header column is compared with its stored width, or with the
                        // active skin's default row header column width, so a drag that ends at
                        // the same width changes nothing.
                        if (org.GetRowHeaderColumnWidthOrDefault(this.resizingColumn, this.spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) != width)
                        {
                            // With undo on, the change goes to the undo manager, whose result
                            // becomes changed. The direct branch sets the header size itself and
                            // records the extent for the changed event.
                            if (this.AllowUndoInternal)
                            {
                                changed = this.UndoManager.PerformUndoAction(new ColumnResizeUndoAction(org, new ColumnWidthChangeExtents[] { new ColumnWidthChangeExtents(this.resizingColumn, this.resizingColumn) }, width, true));
                            }
                            else
                            {
                                org.SetHeaderSize(this.resizingColumn, width);
                                columnExtents.Add(new ColumnWidthChangeExtents(this.resizingColumn, this.resizingColumn));
                                changed = true;
                            }
                        }
                    }
                    else if (!org.SelectionModel.IsSelected(-1, this.resizingColumn))
                    {
                        // With flattened styles, a hidden column is still processed when its
                        // stored width already equals the new one, so the drag is not skipped for
                        // it.
                        if ((org.GetColumnWidth(this.resizingColumn) != width) || (((Styles)(object)this.spreadControl.AsWorkbook().Styles).IsFlattenStyles && !org.GetColumnVisible(this.resizingColumn)))
                        {
                            if (this.AllowUndoInternal)
                            {
                                changed = this.UndoManager.PerformUndoAction(new ColumnResizeUndoAction(org, new ColumnWidthChangeExtents[] { new ColumnWidthChangeExtents(this.resizingColumn, this.resizingColumn) }, width, false));
                            }
                            else
                            {
                                columnExtents.Add(new ColumnWidthChangeExtents(this.resizingColumn, this.resizingColumn));
                                // A column inside a collapsed range group is expanded before its
                                // width is set.
                                if (org.RangeGroupModel.IsCollapsed(resizingColumn, false))
                                {
                                    org.RangeGroupModel.Expands(resizingColumn, false, true);
                                }
                                org.SetColumnWidth(this.resizingColumn, width);
                                changed = true;
                            }
                            // When the resized column lies left of the pane's first visible
                            // column, the pane scrolls back to it. This is skipped for a width of
                            // 0.
                            if ((changed && (width > 0)) && (this.GetViewportLeftColumn(this.activeBlockRow) > this.resizingColumn))
                            {
                                this.SetViewportLeftColumn(this.activeBlockRow, this.resizingColumn, false);
                            }
                        }
                    }
                    else
                    {
                        // Every selected whole-column range (Row == -1) gets the same width; other
                        // ranges are ignored. A Column of -1 starts at 0, and a range that is -1
                        // in both Column and ColumnCount covers all ColumnCount columns.
                        foreach (CellRange range in org.SelectionModel)
                        {
                            if (range.Row == -1)
                            {
                                int column = (range.Column == -1) ? 0 : range.Column;
                                int num5 = ((range.Column == -1) && (range.ColumnCount == -1)) ? org.ColumnCount : range.ColumnCount;
                                columnExtents.Add(new ColumnWidthChangeExtents(column, (column + num5) - 1));
                                // Without undo, the widths are set here with layout suspended
                                // around the loop. Only sizeable columns whose width differs are
                                // touched, while the extents list still names the whole range.
                                if (!this.AllowUndoInternal)
                                {
                                    this.spreadControl.SuspendLayout();
                                    for (int i = column; i < (column + num5); i++)
                                    {
                                        if (org.GetColumnSizeable(i) && (org.GetColumnWidth(i) != width))
                                        {
                                            if (org.RangeGroupModel.IsCollapsed(i, false))
                                            {
                                                org.RangeGroupModel.Expands(i, false, true);
                                            }
                                            org.SetColumnWidth(i, width);
                                            changed = true;
                                        }
                                    }
                                    this.spreadControl.ResumeLayout(true);
                                }
                            }
                        }
                        // With undo on, the loop only gathered extents. They are submitted as one
                        // action with the single width, so one undo restores every range.
                        if (this.AllowUndoInternal)
                        {
                            ColumnWidthChangeExtents[] array = new ColumnWidthChangeExtents[columnExtents.Count];
                            columnExtents.CopyTo(array);
                            changed = this.UndoManager.PerformUndoAction(new ColumnResizeUndoAction(org, array, width, false));
                        }
                        // After setting columns to width 0, the active column pane scrolls back to
                        // the leftmost affected column if its first visible column lies past it.
                        // For example, extents starting at 7 and 3 scroll a pane showing column 10
                        // back to column 3.
                        if (((width == 0) && (columnExtents.Count > 0)) && changed)
                        {
                            int firstColumn = ((ColumnWidthChangeExtents)columnExtents[0]).FirstColumn;
                            for (int j = 0; j < columnExtents.Count; j++)
                            {
                                firstColumn = (firstColumn > ((ColumnWidthChangeExtents)columnExtents[j]).FirstColumn) ? ((ColumnWidthChangeExtents)columnExtents[j]).FirstColumn : firstColumn;
                            }
                            if (this.GetViewportLeftColumn(org.ViewportInfo.ActiveColumnPane) > firstColumn)
                            {
                                this.SetViewportLeftColumn(org.ViewportInfo.ActiveColumnPane, firstColumn, false);
                            }
                        }
                    }
                    // The changed event is raised here only on the direct path; the last argument
                    // tells handlers whether the row header column was sized.
                    if (!this.AllowUndoInternal && (changed && (columnExtents.Count > 0)))
                    {
                        this.Owner.RaiseColumnWidthChanged(this, columnExtents, this.activeBlockRow == -2);
                    }
                    // The root workbook's layout is reset after any moved-guide commit, even if no
                    // width changed.
                    this.GetRootWorkbook().ResetLayout();
                }
                // Shapes and hosted controls drop their cached per-pane state after the commit.
                DrawingSpace.SpreadShapesContainer dc = org.DrawingContainer;
                if (dc != null)
                {
                    dc.ClearPaneStates();
                }
                DrawingSpace.SpreadChildControlContainer cc = org.ControlContainer;
                if (cc != null)
                {
                    cc.ClearViewStates();
                }
            }
            // Clearing the guide ends the drag; footer invalidation resumes as in
            // CancelColumnResizing.
            this.columnResizeGuide = null;
            this.SkipFooterInvalidation = false;
            // Volatile cells are refreshed here only when undo is off.
            if (!this.AllowUndoInternal)
            {
                this.Owner.RefreshVolatileCells();
            }
            // Editing restarts only if GetCellRectangle gives a non-empty rectangle for the active
            // cell in the active panes.
            if (this.EditModePermanentInternal && (this.GetCellRectangle(this.GetActiveRowPaneIndex(), this.GetActiveColumnPaneIndex(), org.ActiveRowIndex, org.ActiveColumnIndex) != Rectangle.Empty))
            {
                this.StartCellEditing(null, this.CanEditFormulaAtActiveCell());
            }
            // HasChanges on the drawing container is cleared whether or not a guide was present.
            DrawingSpace.SpreadShapesContainer container2 = org.DrawingContainer;
            if (container2 != null)
            {
                container2.HasChanges = false;
            }
        }

        /// <summary>
        /// Fits a column to its preferred content width under autoFitColumnOptions. When the column
        /// belongs to a whole-column selection, every such range is fitted, each column to its own
        /// width. Each width is halved with rounding up in formula display mode and then clamped by
        /// ClampColumnWidth. Without undo, each column raises its own ColumnWidthChanging and is
        /// set unless vetoed; with undo, all widths go into one ColumnResizeUndoAction.
        /// </summary>
        private void ApplyColumnAutoFit(int index)
        {
            SheetView view = this.GetSheetView();
            if (view != null)
            {
                PreferredSizeColumnOptions preferredSizeColumnOptions = this.autoFitColumnOptions;
                this.spreadControl.HideTouchStrip();
                List<ColumnWidthChangeExtents> columnExtents = new List<ColumnWidthChangeExtents>();
                bool changed = false;
                bool displayFormulas = ((Worksheet)view.Worksheet).View.DisplayFormulas;
                if (view.IsSelected(-1, index))
                {
                    List<int> list2 = new List<int>();
                    foreach (CellRange range in view.GetSelections())
                    {
                        if (range.Row == -1)
                        {
                            // A Column of -1 means the range spans all columns, so it starts at 0
                            // and counts view.ColumnCount.
                            int column = (range.Column == -1) ? 0 : range.Column;
                            int num3 = (range.Column == -1) ? view.ColumnCount : range.ColumnCount;
                            columnExtents.Add(new ColumnWidthChangeExtents(column, (column + num3) - 1));
                            for (int i = column; i < (column + num3); i++)
                            {
                                int num5 = (int)view.GetPreferredColumnWidthWithOptions(i, preferredSizeColumnOptions, false, -1);
                                if (displayFormulas)
                                {
                                    // Formula display halves the fitted width with rounding up in
                                    // integer arithmetic: (81 + 1) / 2 = 41, and (80 + 1) / 2 =
                                    // 40.
                                    num5 = (num5 + 1) / 2;
                                }
                                num5 = ClampColumnWidth(num5);
                                // On the undo path, widths are collected for every column in
                                // order, sizeable or not, so list2 lines up one-to-one with the
                                // columns named by columnExtents.
                                if (this.AllowUndoInternal)
                                {
                                    list2.Add(num5);
                                }
                                else if (view.GetColumnSizeable(i) && (view.GetColumnWidth(i) != num5))
                                {
                                    // Each column is announced separately. A veto cancels any
                                    // column resize in progress, but the loop goes on to the next
                                    // column.
                                    ArrayList columnsToResize = new ArrayList();
                                    columnsToResize.Add(i);
                                    if (!this.spreadControl.RaiseColumnWidthChanging(this, columnsToResize, num5, false))
                                    {
                                        view.SetColumnWidth(i, num5);
                                        changed = true;
                                    }
                                    else
                                    {
                                        this.CancelColumnResizing();
                                    }
                                }
                            }
                        }
                    }
                    // One undo action carries all extents and their per-column widths. If the undo
                    // manager reports no change, any column resize in progress is cancelled.
                    if (this.AllowUndoInternal && (list2.Count > 0))
                    {
                        changed = this.UndoManager.PerformUndoAction(new ColumnResizeUndoAction(view, columnExtents.ToArray(), list2.ToArray(), false));
                        if (!changed)
                        {
                            this.CancelColumnResizing();
                        }
                    }
                }
                else
                {
                    // Single column: the same preferred width, halving and clamping as the
                    // selection branch.
                    int newSize = (int)view.GetPreferredColumnWidthWithOptions(index, preferredSizeColumnOptions, false, -1);
                    if (displayFormulas)
                    {
                        newSize = (newSize + 1) / 2;
                    }
                    newSize = ClampColumnWidth(newSize);
                    if (this.AllowUndoInternal)
                    {
                        // The column must be sizeable and its width must differ before the action
                        // is submitted.
                        if (view.GetColumnSizeable(index) && (view.GetColumnWidth(index) != newSize))
                        {
                            changed = this.UndoManager.PerformUndoAction(new ColumnResizeUndoAction(view, new ColumnWidthChangeExtents[] { new ColumnWidthChangeExtents(index, index) }, newSize, false));
                        }
                    }
                    else if (view.GetColumnSizeable(index) && (view.GetColumnWidth(index) != newSize))
                    {
                        columnExtents.Add(new ColumnWidthChangeExtents(index, index));
                        // A veto here leaves the width unchanged without calling
                        // CancelColumnResizing.
                        if (!this.spreadControl.RaiseColumnWidthChanging(this, new ArrayList(columnExtents), newSize, false))
                        {
                            view.SetColumnWidth(index, newSize);
                            changed = true;
                        }
                    }
                }
                // ColumnWidthChanged is raised only on the direct path. It lists every range
                // walked, not only the columns whose width was set.
                if (!this.AllowUndoInternal)
                {
                    if (changed)
                    {
                        this.Owner.RaiseColumnWidthChanged(this, new ArrayList(columnExtents), false);
                    }
                }
                if (this.EditModePermanentInternal && (this.GetCellRectangle(this.GetActiveRowPaneIndex(), this.GetActiveColumnPaneIndex(), view.ActiveRowIndex, view.ActiveColumnIndex) != Rectangle.Empty))
                {
                    this.StartCellEditing(null, this.CanEditFormulaAtActiveCell());
                }
            }
        }

        /// <summary>
        /// Limits a width to what the column viewports can show. It walks viewport indexes from -1
        /// through GetColumnViewportCount, adding each viewport's width capped at the request and,
        /// for indexes between 1 and count - 1, the span length at index i - 1. The request is
        /// returned once the running total reaches it, otherwise the total is. For example, with
        /// widths 0, 300 and 0 at -1, 0 and 1, a request of 200 returns 200 and a request of 500
        /// returns 300.
        /// </summary>
        private int ClampColumnWidth(int width)
        {
            SpreadView view = null;
            int num = 0;
            GridLayout2 Axis = null;
            // Viewports are counted and measured on the root workbook view, not on this view.
            view = this.GetRootWorkbook();
            int columnViewportCount = view.GetColumnViewportCount();

            for (int i = -1; i <= columnViewportCount; i++)
            {
                num += Math.Min(view.GetViewportWidth(i, true), width);
                if ((i > 0) && (i < columnViewportCount))
                {
                    // The layout is fetched lazily, only once a gap between viewports has to be
                    // added.
                    if (Axis == null)
                    {
                        Axis = view.GetViewportLayout(true);
                    }
                    num += Axis.GetColumnSpanLength(i - 1);
                }

                if (num >= width)
                {
                    return width;
                }
            }
            return num;
        }

        /// <summary>
        /// Fits a row, or every whole-row selection range containing it, to its preferred height
        /// under autoFitRowOptions. Without the Style legacy flag, heights combine the worksheet's
        /// auto row heights across all columns with the preferred height. With the flag, the
        /// preferred height is floored at a baseline row height. Without the AutoRowHeight legacy
        /// flag, resized rows are also recorded as auto-sized in the LayoutManager.
        /// </summary>
        private void ApplyRowAutoFit(int index)
        {
            SheetView view = this.GetSheetView();
            if (view != null)
            {
                PreferredSizeRowOptions preferredSizeRowOptions = this.autoFitRowOptions;
                int size = -1;
                this.spreadControl.HideTouchStrip();
                bool changed = false;
                int defaultRowHeight;
                // True when the Style legacy flag is clear; this mode uses column styles and
                // GetAutoRowHeights.
                bool workbookStyleParity = ((this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0);
                // With the AutoRowHeight legacy flag set, the baseline is the row axis size at -1;
                // otherwise it depends on the style mode.
                if ((this.spreadControl.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                {
                    if (workbookStyleParity)
                    {
                        // A row with a direct style id of 0 or more starts from 1, otherwise from
                        // the preferred normal font height.
                        defaultRowHeight = view.Worksheet.GetDirectStyleId(index, -1) >= 0 ? 1 : view.Worksheet.GetPreferredNormalFontHeight(false);
                    }
                    else
                    {
                        SpreadWorksheetAxisStorage rowAxis = view.Worksheet.Layout.RowAxis;
                        // With a custom size at -1 on the row axis, the baseline comes from
                        // CalculateAutoRowHeight; otherwise the axis AutoSize is used.
                        if (rowAxis.HasCustomSize(-1))
                        {
                            defaultRowHeight = view.CalculateAutoRowHeight(this.spreadControl, false);
                        }
                        else
                        {
                            defaultRowHeight = rowAxis.AutoSize;
                        }
                    }
                }
                else
                {
                    defaultRowHeight = view.RowAxisModel.GetSize(-1);
                }
                SpreadWorksheet2 worksheet = view.Worksheet;
                int num2 = -1;
                int lastColumn = ((WorksheetBase)worksheet).ColumnCount - 1;
                object configCache = null;
                // In style parity mode, GetMaxRowHeightByColumnStyle scans columns 0 through
                // lastColumn and replaces defaultRowHeight through its out parameter. It also
                // yields num2 and configCache, which every GetAutoRowHeights call below reuses.
                if (workbookStyleParity)
                {
                    num2 = worksheet.GetMaxRowHeightByColumnStyle(0, lastColumn, out defaultRowHeight, out configCache);
                }
                List<int> list = new List<int>();
                List<RowHeightChangeExtents> rowExtents = new List<RowHeightChangeExtents>();
                // A row in a whole-row selection fits every whole-row range (Column == -1). A Row
                // of -1 starts at 0 and counts view.RowCount.
                if (view.IsSelected(index, -1))
                {
                    foreach (CellRange range in view.GetSelections())
                    {
                        if (range.Column == -1)
                        {
                            int row = (range.Row == -1) ? 0 : range.Row;
                            int num6 = (range.Row == -1) ? view.RowCount : range.RowCount;
                            rowExtents.Add(new RowHeightChangeExtents(row, (row + num6) - 1));
                            for (int i = row; i < (row + num6); i++)
                            {
                                // GetAutoRowHeights takes model rows, so the view row is mapped
                                // first, and the first entry of the returned array belongs to this
                                // single row. ComputePreferredRowHeightCore takes the view row,
                                // and the larger of the two heights wins.
                                if (workbookStyleParity)
                                {
                                    size = ((view.Worksheet.GetAutoRowHeights(view.GetModelRowFromViewRow(i), 0, view.GetModelRowFromViewRow(i), lastColumn, num2, defaultRowHeight, configCache))[0]);
                                    size = Math.Max((int)view.ComputePreferredRowHeightCore(i, preferredSizeRowOptions, true, false, false, true), size);
                                }
                                else
                                {
                                    // In legacy style mode the preferred height is never allowed
                                    // below defaultRowHeight; for example, a preferred 12 with a
                                    // baseline of 20 gives 20.
                                    size = Math.Max((int)view.ComputePreferredRowHeightCore(i, preferredSizeRowOptions, true, false, false, false), defaultRowHeight);
                                }
                                // With undo on, the heights are collected and submitted as one
                                // action after the loop, so one undo restores every row.
                                if (AllowUndoInternal) 
                                {
                                    list.Add(size);
                                }
                                else if (view.GetRowSizeable(i) && (view.GetRowHeight(i) != size))
                                {
                                    // Each row is announced separately. A veto cancels any row
                                    // resize in progress and the loop continues.
                                    ArrayList rowsToResize = new ArrayList();
                                    rowsToResize.Add(i);
                                    if (!this.spreadControl.RaiseRowHeightChanging(this, rowsToResize, size, false, false))
                                    {
                                        view.SetRowHeight(i, size);
                                        changed = true;
                                    }
                                    else
                                    {
                                        this.CancelRowResizing();
                                    }
                                }
                                // changed stays true once any row in this pass was set, so every
                                // later row in the pass is recorded as auto-sized too. On the undo
                                // path changed is still false here, and the recording happens
                                // after the action.
                                if (changed && ((this.spreadControl.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0))
                                {
                                    ((LayoutManager)view.Worksheet.LayoutManager).SetAutoRowHeight(i, size);
                                }
                            }
                        }
                    }
                    // If the action reports no change, any row resize in progress is cancelled and
                    // no row is recorded as auto-sized.
                    if (this.AllowUndoInternal && list.Count > 0)
                    {
                        changed = this.UndoManager.PerformUndoAction(new RowResizeUndoAction(view, rowExtents.ToArray(), list.ToArray() , false, false));
                        if (!changed)
                        {
                            CancelRowResizing();
                        }
                        else if ((this.spreadControl.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                        {
                            // The fitted rows are recorded as auto-sized, as the loop does without
                            // undo.
                            int k = 0;
                            // k walks list in the same order the loop filled it, range by range
                            // and row by row, so each row gets its own fitted height.
                            foreach (RowHeightChangeExtents extents in rowExtents)
                            {
                                for (int i = extents.FirstRow; i <= extents.LastRow; i++)
                                {
                                    ((LayoutManager)view.Worksheet.LayoutManager).SetAutoRowHeight(i, list[k++]);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Single row: the same height rules as the selection loop.
                    if (workbookStyleParity)
                    {
                        size = ((view.Worksheet.GetAutoRowHeights(view.GetModelRowFromViewRow(index), 0, view.GetModelRowFromViewRow(index), lastColumn, num2, defaultRowHeight, configCache))[0]);
                        size = Math.Max((int)view.ComputePreferredRowHeightCore(index, preferredSizeRowOptions, true, false, false, true), size);
                    }
                    else
                    {
                        size = Math.Max((int)view.ComputePreferredRowHeightCore(index, preferredSizeRowOptions, true, false, false, false), defaultRowHeight);
                    }
                    if (this.AllowUndoInternal)
                    {
                        // The row must be sizeable and its height must differ before one action is
                        // submitted; the action's result decides whether the row is recorded as
                        // auto-sized below.
                        if (view.GetRowSizeable(index) && (view.GetRowHeight(index) != size))
                        {
                            changed = this.UndoManager.PerformUndoAction(new RowResizeUndoAction(view, new RowHeightChangeExtents[] {new RowHeightChangeExtents(index, index)}, size, false));
                        }
                    }
                    else if (view.GetRowSizeable(index) && (view.GetRowHeight(index) != size))
                    {
                        rowExtents.Add(new RowHeightChangeExtents(index, index));
                        ArrayList rowsToResize = new ArrayList();
                        rowsToResize.Add(index);
                        // A veto leaves the height alone without calling CancelRowResizing.
                        if (!this.spreadControl.RaiseRowHeightChanging(this, rowsToResize, size, false, false))
                        {
                            view.SetRowHeight(index, size);
                            changed = true;
                        }
                    }
                    if (changed && ((this.spreadControl.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0))
                    {
                        ((LayoutManager)view.Worksheet.LayoutManager).SetAutoRowHeight(index, size);
                    }
                }
                // RowHeightChanged is raised only on the direct path and lists every range walked.
                if (!this.AllowUndoInternal)
                {
                    if (changed)
                    {
                        this.Owner.RaiseRowHeightChanged(this, new ArrayList(rowExtents), false, false);
                    }
                }
                if (this.EditModePermanentInternal && (this.GetCellRectangle(this.GetActiveRowPaneIndex(), this.GetActiveColumnPaneIndex(), view.ActiveRowIndex, view.ActiveColumnIndex) != Rectangle.Empty))
                {
                    this.StartCellEditing(null, this.CanEditFormulaAtActiveCell());
                }
            }
        }

        /// <summary>
        /// Begins a column header selection at a column. The row is -1 when IsRowVisibleAvailable
        /// is false, otherwise the first visible row found from 0; it serves as both point row and
        /// mouse row.
        /// </summary>
        protected void StartColumnSelecting(int columnPane, int column)
        {
            SheetView view = this.GetSheetView();
            if (view == null)
            {
                return;
            }
            int row = !view.IsRowVisibleAvailable ? -1 : this.FindVisibleRow(0, false);
            this.UpdateColumnSelection(columnPane, row, column, row, false, column);
        }

        /// <summary>
        /// Applies a press on a column header. In Normal or ReadOnly mode with column blocks
        /// allowed, Shift extends from the anchor, Control or a multi-range tap adds the column,
        /// and a plain press goes to SetColumnSelection. Other operation modes change no selection
        /// but still activate the pane and repaint headers. The active column from before the
        /// press, kept in anchorColumn2 and num5, is where the filter bar and footer repaint
        /// afterwards.
        /// </summary>
        private void UpdateColumnSelection(int columnPane, int pointRow, int pointColumn, int mouseRow, bool checkAlwaysExtendMouse, int column)
        {
            int num4, num5;
            // cachedHeight is reset here; ContinueColumnSelecting sets it while a drag applies
            // ranges.
            this.cachedHeight = -1;
            SheetView view = this.GetSheetView();
            if (view == null)
            {
                return;
            }
            // The whole column from pointRow to the last row must be selectable, otherwise the
            // press is ignored before anything is repainted.
            bool flag = this.CanSelectRange(view, pointRow, pointColumn, view.RowCount - 1, pointColumn);
            if (!flag)
            {
                return;
            }
            this.CancelShapeEditing();
            // While a modeless form is showing, the press is dropped for a view with parentView2
            // set or for a data model without INameSupport.
            if ((this.IsModelessFormShowing) && ((this.parentView2 != null) || !(view.DataModel is INameSupport)))
            {
                return;
            }
            this.selectionChanged = false;
            if (this.IsModelessFormShowing)
            {
                num4 = this.anchorRow4 = this.ModelessActiveRow;
            }
            else
            {
                num4 = this.anchorRow4 = view.ActiveRowIndex;
            }
            if (this.IsModelessFormShowing)
            {
                num5 = this.anchorColumn2 = this.ModelessActiveColumn;
            }
            else
            {
                num5 = this.anchorColumn2 = view.ActiveColumnIndex;
            }
            // A showing modeless form supplies its own selection and active cell, which replace
            // the sheet's throughout this method.
            ISheetSelectionModel selection = this.IsModelessFormShowing ? this.ModelessFormSelections : view.SelectionModel;
            // columnSelecting is true only while the owner holds mouse capture.
            bool flag2 = (this.Owner != null) && this.Owner.Capture;
            Keys modifierKeys = System.Windows.Forms.Control.ModifierKeys;
            // The old selection and focus rectangle are invalidated before they change, so their
            // old area is repainted.
            this.InvalidateSelections(selection);
            this.InvalidateFocusCellRange(this.spreadControl.FocusCellMode);
            switch (this.OperationMode)
            {
                case OperationMode.Normal:
                case OperationMode.ReadOnly:
                    // Column selection requires the Columns flag in SelectionBlockOptionsInternal;
                    // without it, only the pane activation and repaint below happen.
                    if ((this.SelectionBlockOptionsInternal & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns)
                    {
                        this.columnSelecting = flag2;
                        this.columnSelectionStart = columnPane;
                        // Any press other than Shift, Control included, moves the active cell to
                        // the pressed point.
                        if (modifierKeys != Keys.Shift)
                        {
                            if (this.IsModelessFormShowing)
                            {
                                this.ModelessActiveRow = pointRow;
                                this.ModelessActiveColumn = pointColumn;
                            }
                            else
                            {
                                view.SetActiveCell(pointRow, pointColumn, false);
                            }
                        }
                        if (modifierKeys == Keys.Shift)
                        {
                            if (selection is INotifySelectionChanged)
                            {
                                // num7 is the first column of the target and num9 its last painted
                                // column. num8 is the column the selection extends to, num6 the
                                // column count of the initial SetSelection, and flag3 marks an
                                // anchor lying inside the target span.
                                int num6 = 1;
                                int num7 = pointColumn;
                                int num8 = pointColumn;
                                int num9 = pointColumn;
                                bool flag3 = false;
                                int num10 = -1;
                                GridLayout2 Axis = this.GetViewportLayout(true);
                                bool flag4 = this.IsPinnedRowAvailable() || this.IsPinnedColumnAvailable();
                                // With pinned rows or columns, the selection is rebuilt from
                                // scratch, anchored on the active column.
                                if (flag4)
                                {
                                    selection.ClearSelection();
                                    selection.SetAnchor(pointRow, view.ActiveColumnIndex);
                                }
                                // Contained: the span starts at pointColumn. For example,
                                // pointColumn 5 with a painted range of 3 columns gives num9 7; an
                                // anchor at 6 then sets flag3, num8 7 and num6 3, so columns 5
                                // through 7 are selected.
                                if (this.PaintSelectionBorder && (this.cellSpanPolicy == CellSpanSelectionPolicy.Contained))
                                {
                                    CellRange range = this.GetPaintedColumnRange(view, mouseRow, pointColumn, checkAlwaysExtendMouse, column);
                                    if (range != null)
                                    {
                                        num9 = pointColumn + range.ColumnCount - 1;
                                        flag3 = (selection.AnchorColumn > pointColumn) && (selection.AnchorColumn < num9);
                                        if (selection.AnchorColumn < num9)
                                        {
                                            num8 = num9;
                                        }
                                        num6 = range.ColumnCount;
                                    }
                                }
                                else if (this.PaintSelectionBorder && (this.cellSpanPolicy == CellSpanSelectionPolicy.Intersected))
                                {
                                    // Intersected: the span starts at the painted range's own
                                    // first column instead of pointColumn.
                                    CellRange range2 = this.GetPaintedColumnRange(view, mouseRow, pointColumn, checkAlwaysExtendMouse, column);
                                    num7 = range2.Column;
                                    num9 = num7 + range2.ColumnCount - 1;
                                    flag3 = (selection.AnchorColumn > num7) && (selection.AnchorColumn < num9);
                                    if (selection.AnchorColumn < num9)
                                    {
                                        num8 = num9;
                                    }
                                    num6 = range2.ColumnCount;
                                }
                                else if (this.PaintSelectionBorder && (this.cellSpanPolicy == CellSpanSelectionPolicy.IgnoreSpan))
                                {
                                    // IgnoreSpan: flag3 is set only for an anchor right of the
                                    // span; the selection then reaches the anchor and num6 covers
                                    // the distance. For example, a span ending at 4 with an anchor
                                    // at 9 gives num6 6.
                                    CellRange range3 = this.GetPaintedColumnRange(view, mouseRow, pointColumn, checkAlwaysExtendMouse, column);
                                    num7 = range3.Column;
                                    num9 = num7 + range3.ColumnCount - 1;
                                    flag3 = selection.AnchorColumn > num9;
                                    if (selection.AnchorColumn > num9)
                                    {
                                        num8 = selection.AnchorColumn;
                                    }
                                    num6 = Math.Abs(num9 - selection.AnchorColumn) + 1;
                                }
                                // An anchor inside the span is moved to the span start for the
                                // set-and-extend calls, and on that path restored to num10
                                // afterwards.
                                if (flag3)
                                {
                                    num10 = selection.AnchorColumn;
                                    selection.SetAnchor(pointRow, num7);
                                }
                                // Pinned layouts go through TryBuildSelectionRanges. The plain
                                // set-and-extend path is used when nothing is pinned, a modeless
                                // form is showing, or building the ranges fails.
                                if (!flag4 || this.IsModelessFormShowing || !this.TryBuildSelectionRanges(view, -1, selection.AnchorColumn, -1, num8, out var blockList, Axis.ColumnBands, Axis.RowBands))
                                {
                                    this.selectionChanged = ((INotifySelectionChanged)selection).SetSelection(-1, selection.AnchorColumn, -1, num6);
                                    this.selectionChanged |= ((INotifySelectionChanged)selection).ExtendSelection(0, num8);
                                    if (flag3)
                                    {
                                        selection.SetAnchor(pointRow, num10);
                                    }
                                }
                                else
                                {
                                    // ApplySelection receives the last selected range as lead,
                                    // together with the built block list.
                                    CellRange lead = null;
                                    if (selection.Count > 0)
                                    {
                                        lead = selection[selection.Count - 1];
                                    }
                                    ApplySelection(this, view, lead, selection, blockList);
                                    this.selectionChanged = true;
                                }
                            }
                            else
                            {
                                // A selection without change notification gets a plain one-column
                                // set at the anchor, extended to pointColumn, with no span
                                // handling; selectionChanged stays false.
                                selection.SetSelection(-1, selection.AnchorColumn, -1, 1);
                                selection.ExtendSelection(0, pointColumn);
                            }
                        }
                        else if ((modifierKeys == Keys.Control) || (this.IsTouchStatus && this.IsMultiRangeTapMode()))
                        {
                            // isProcessingSelection brackets the add; a true result from
                            // RaiseSelectionChanging vetoes it.
                            this.isProcessingSelection = true;
                            if (!this.Owner.RaiseSelectionChanging(this, new CellRange(-1, pointColumn, -1, 1), -1, pointColumn))
                            {
                                if (selection is INotifySelectionChanged)
                                {
                                    int column2 = pointColumn;
                                    int num12 = 1;
                                    // The added block follows the span policy: Contained keeps
                                    // pointColumn and takes the painted width, while Intersected
                                    // also moves the start to the painted range.
                                    if (this.cellSpanPolicy == CellSpanSelectionPolicy.Contained)
                                    {
                                        CellRange range4 = this.GetPaintedColumnRange(view, mouseRow, pointColumn, checkAlwaysExtendMouse, column);
                                        if (range4 != null)
                                        {
                                            num12 = range4.ColumnCount;
                                        }
                                    }
                                    else if (this.cellSpanPolicy == CellSpanSelectionPolicy.Intersected)
                                    {
                                        CellRange range5 = this.GetPaintedColumnRange(view, mouseRow, pointColumn, checkAlwaysExtendMouse, column);
                                        if (range5 != null)
                                        {
                                            column2 = range5.Column;
                                            num12 = range5.ColumnCount;
                                        }
                                    }
                                    // A merged cell at row 0 that covers pointColumn and reaches
                                    // the last row widens the block to the merge. For example, a
                                    // merge over columns 3 to 6 and a click on 4 give column2 3
                                    // and num12 4.
                                    if (((LayoutManager)view.Worksheet.LayoutManager).FindMergedCell(0, pointColumn, out var reference) && (reference.Row2 == (view.RowCount - 1)))
                                    {
                                        column2 = Math.Min(reference.Column, column2);
                                        int num13 = Math.Max(reference.Column2, (column2 + num12) - 1);
                                        num12 = (num13 - column2) + 1;
                                    }
                                    DefaultSheetSelectionModel model4 = null;
                                    // AddSelectionCore on the default model is used only in Normal
                                    // mode with cell blocks, cell selection unit, multi-range
                                    // policy and a data model without IGroupSupport; otherwise the
                                    // notifying AddSelection is used.
                                    if (((this.OperationMode == OperationMode.Normal) && ((this.SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)) && ((view.SelectionUnitInternal == SelectionUnit.Cell) && (view.SelectionPolicyInternal == SelectionPolicy.MultiRange)))
                                    {
                                        model4 = selection as DefaultSheetSelectionModel;
                                    }
                                    if ((model4 != null) && !(view.Models.Data is IGroupSupport))
                                    {
                                        this.selectionChanged = model4.AddSelectionCore(-1, column2, -1, num12, false);
                                    }
                                    else
                                    {
                                        this.selectionChanged = ((INotifySelectionChanged)selection).AddSelection(-1, column2, -1, num12);
                                    }
                                }
                                else
                                {
                                    selection.AddSelection(-1, pointColumn, -1, 1);
                                }
                            }
                            this.isProcessingSelection = false;
                        }
                        else
                        {
                            // A plain press selects through SetColumnSelection, using the column
                            // clicked at press time.
                            this.SetColumnSelection(view, mouseRow, this.clickedViewColumn, pointColumn, checkAlwaysExtendMouse, column);
                        }
                    }
                    break;

                case OperationMode.RowMode:
                    break;

                case OperationMode.SingleSelect:
                    break;

                case OperationMode.MultiSelect:
                    break;

                case OperationMode.ExtendedSelect:
                    break;
            }
            // The pressed column pane becomes active, with the row pane index taken from the
            // sheet. Both headers then repaint fully, and the filter bar and footer repaint at the
            // active column from before the press.
            this.SetActiveViewportInternal(this.GetActiveRowPaneIndexForSheet(view), columnPane, true);
            this.InvalidateRowHeaderCells(-1, -1, -1, -1);
            this.InvalidateColumnHeaderCells(-1, -1, -1, -1);
            this.InvalidateFilterBar(num5, 1);
            this.InvalidateColumnFooterCells(-1, num5, -1, 1);
        }

        /// <summary>
        /// Extends a column header selection as the pointer moves to (x, y), hit testing in the
        /// pane stored in columnSelectionStart. It works out the target column and returns early
        /// when the target equals cachedWidth from the last step. It widens the target for painted
        /// spans and merged cells, lets selectability checks and SelectionChanging vetoes stop the
        /// step, then extends the selection or applies pinned block ranges. Nothing happens when
        /// the hit test finds no column.
        /// </summary>
        protected void ContinueColumnSelecting(int x, int y)
        {
            SheetView view = this.GetSheetView();
            if (view == null)
            {
                return;
            }
            ColumnSegment column = this.HitTestColumnPane(this.columnSelectionStart, x, true, this.IsTouchStatus && (this.ResizeZeroIndicator == ResizeZeroIndicator.Default));
            // The span under the pointer is looked up for the row first, falling back to
            // GetColumnSpanRange.
            CellSpanInfo section = this.GetColumnSpanRangeForRow(this.columnSelectionStart, x, y);
            if (section == null)
            {
                section = this.GetColumnSpanRange(this.columnSelectionStart, x, y);
            }
            bool isActiveColumnPane = false;
            int extend;
            bool flag2 = false;
            ISheetSelectionModel selection = this.IsModelessFormShowing ? this.ModelessFormSelections : view.SelectionModel;
            if (column != null)
            {
                GridLayout2 Axis = this.GetViewportLayout(true);
                bool flag3 = this.IsPinnedColumnAvailable();
                this.cachedColumnIndex = column.Index;
                // cachedValid decides which lookup runs: FindRowPane stores its origin in
                // cachedHitRow; otherwise FindRowResizePane stores its origin in cachedHitColumn
                // and isActiveColumnPane is set. flag2 records that either lookup found a pane.
                if (this.cachedValid)
                {
                    BandRange endColumnExtents = this.FindRowPane(y);
                    if (endColumnExtents != null)
                    {
                        this.cachedHitRow = endColumnExtents.Origin;
                        flag2 = true;
                    }
                }
                else
                {
                    BandRange startColumnExtents = this.FindRowResizePane(y);
                    if (startColumnExtents != null)
                    {
                        this.cachedHitColumn = startColumnExtents.Origin;
                        flag2 = true;
                    }
                    isActiveColumnPane = true;
                }
                // The target column is a span's Depth. Otherwise, left of the hit column's start
                // and outside a pinned index, it is the smaller of that column and the pane's
                // first visible column; otherwise it is the hit column.
                if (section != null)
                {
                    extend = section.Depth;
                }
                else if ((x < column.Start) && !(flag3 && ContainsPinnedIndex(column.Index, Axis.RowBands)))
                {
                    extend = Math.Min(column.Index, this.GetViewportLeftColumn(this.columnSelectionStart));
                }
                else
                {
                    extend = column.Index;
                }
                // cachedWidth holds the last target, so moves within the same column return
                // without touching the selection.
                if (this.cachedWidth == extend)
                {
                    return;
                }
                this.cachedWidth = extend;
                // Transient selections are removed first; lead is then the last remaining range.
                this.RemoveTransientSelections(view, selection);
                CellRange lead = null;
                if (selection.Count > 0)
                {
                    lead = selection[selection.Count - 1];
                }
                List<CellRange> list = null;
                CellRange rangeAtLead = null;
                if ((this.OperationMode == OperationMode.Normal) || (this.OperationMode == OperationMode.ReadOnly))
                {
                    if (selection is IQuerySelection)
                    {
                        // Painted span adjustment is skipped on touch when no pane was found, and
                        // under IgnoreSpan; otherwise GetRangeEndColumn moves the target to the
                        // painted range's end.
                        if ((!this.IsTouchStatus || flag2) && this.PaintSelectionBorder && (this.CellSpanSelectionPolicy != CellSpanSelectionPolicy.IgnoreSpan))
                        {
                            rangeAtLead = this.GetPaintedColumnRange(view, isActiveColumnPane ? this.cachedHitColumn : this.cachedHitRow, extend, isActiveColumnPane, column.Index);
                            extend = this.GetRangeEndColumn(rangeAtLead, view);
                        }
                        // Pinned columns use TryBuildSelectionRanges from the active column;
                        // otherwise GetExtendedSelection supplies the range for extending to the
                        // target.
                        if (this.IsModelessFormShowing || !flag3 || !this.TryBuildSelectionRanges(view, -1, view.ActiveColumnIndex, -1, extend, out list, Axis.ColumnBands, Axis.RowBands))
                        {
                            rangeAtLead = ((IQuerySelection)selection).GetExtendedSelection(0, extend);
                        }
                        if (rangeAtLead != null)
                        {
                            // A merged cell overlapping that range replaces it, and the target
                            // becomes the merge's last column.
                            Reference reference = ((LayoutManager)view.Worksheet.LayoutManager).FindOverlapMergedCell(rangeAtLead.Row, rangeAtLead.Column, rangeAtLead.Row2, rangeAtLead.Column2);
                            if (!reference.IsEmpty())
                            {
                                rangeAtLead = new CellRange(reference);
                                extend = rangeAtLead.Column2;
                            }
                        }
                    }
                }
                // Every built range must be selectable and pass SelectionChanging; a single range
                // is checked only when it differs from lead. Any failure ends the step before the
                // selection changes.
                if (list != null)
                {
                    foreach (CellRange range5 in list)
                    {
                        if (!this.CanSelectRange(view, range5.Row, range5.Column, range5.Row2, range5.Column2) || this.Owner.RaiseSelectionChanging(this, range5, 0, extend))
                        {
                            return;
                        }
                    }
                }
                else if ((rangeAtLead != null) && !rangeAtLead.Equals(lead))
                {
                    if (!this.CanSelectRange(view, rangeAtLead.Row, rangeAtLead.Column, rangeAtLead.Row2, rangeAtLead.Column2) || this.Owner.RaiseSelectionChanging(this, rangeAtLead, 0, extend))
                    {
                        return;
                    }
                }
                switch (this.OperationMode)
                {
                    case OperationMode.Normal:
                    case OperationMode.ReadOnly:
                        // The selection changes only when no column was clicked (clickedViewColumn
                        // -1) or the target falls outside clickedViewColumn through
                        // clickedViewColumn + columnPaneWidth - 1. For example, clickedViewColumn
                        // 4 with columnPaneWidth 2 leaves targets 4 and 5 alone.
                        if (((this.clickedViewColumn == -1) || (extend < this.clickedViewColumn)) || (extend >= (this.clickedViewColumn + this.columnPaneWidth)))
                        {
                            if (list != null)
                            {
                                // cachedHeight records the selection count before the built ranges
                                // are applied.
                                this.cachedHeight = selection.Count;
                                rangeAtLead = ApplySelection(this, view, lead, selection, list);
                                this.selectionChanged = true;
                            }
                            else if ((rangeAtLead == null) || (this.cellSpanPolicy == CellSpanSelectionPolicy.IgnoreSpan) || ((this.cellSpanPolicy != CellSpanSelectionPolicy.IgnoreSpan) && ((rangeAtLead != null) && !rangeAtLead.Equals(lead))))
                            {
                                // The extension is skipped only when a span policy other than
                                // IgnoreSpan produced a range equal to lead. After a plain
                                // extension, cachedHeight goes back to -1.
                                if (selection is INotifySelectionChanged)
                                {
                                    this.selectionChanged |= ((INotifySelectionChanged)selection).ExtendSelection(0, extend);
                                }
                                else
                                {
                                    selection.ExtendSelection(0, extend);
                                }
                                this.cachedHeight = -1;
                            }
                        }
                        break;

                    case OperationMode.RowMode:
                        break;

                    case OperationMode.SingleSelect:
                        break;

                    case OperationMode.MultiSelect:
                        break;

                    case OperationMode.ExtendedSelect:
                        break;
                }
                // cachedColumnIndex ends on the last column of the lead range when that range is a
                // whole-column range; otherwise it keeps the hit column index set above.
                if (selection.Count > 0)
                {
                    lead = selection[selection.Count - 1];
                }
                if ((lead != null) && (lead.Row == -1))
                {
                    this.cachedColumnIndex = lead.Column + lead.ColumnCount - 1;
                }
            }
        }
    }
}
