/*
 * Finishes header-driven column resizes, auto-fits columns and rows to their preferred size, and
 * selects whole columns from the header by mouse or touch. Sizing follows one pattern: a target
 * size is computed, then either wrapped in a single UndoManager action when UndoEnabled is set, or
 * applied directly and reported once through Owner.InvokeColumnsResized or InvokeRowsResized.
 * Auto-fit also raises a changing event that can veto each direct change. Column selection runs
 * through StartColumnSelecting (via SelectColumnRange), ContinueColumnSelecting as the pointer
 * moves, and StopColumnSelecting. Those calls share fields such as startRow, startColumn,
 * selectingColumnPane, lastSelectedColumn, selectionStartIndex and selectionChanged. After most
 * operations, cell editing restarts when EffectiveAllowEditOverflow is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread
{
    #region partial class declarations
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Abandons a row resize. It resets and drops ResizeTracker, clears isResizing, and, when
        /// EffectiveAllowEditOverflow is set, restarts cell editing in the formula mode that
        /// IsFormulaEditing3 reports. AutoFitRow calls it when a height change is vetoed or its
        /// undo action fails.
        /// </summary>
        protected void CancelRowResizing()
        {
            SheetView sheet = GetSheetView();
            // With no sheet nothing is reset, so the tracker and isResizing keep their values.
            if (sheet == null)
            {
                return;
            }
            if (ResizeTracker != null)
            {
                ResizeTracker.Reset();
            }
            ResizeTracker = null;
            isResizing = false;
            if (EffectiveAllowEditOverflow)
            {
                StartCellEditing(null, IsFormulaEditing3());
            }
        }

        /// <summary>
        /// Finishes a drag of a column border. A width is applied only when horizontalGripper
        /// exists and reports ZeroWidthResized. The gripper, isClipboardBusy and the end-of-resize
        /// notice are handled on every path that has a sheet.
        /// </summary>
        protected void StopColumnResizing()
        {
            bool resized = false;
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
            if (horizontalGripper != null)
            {
                horizontalGripper.Reset();
                if (horizontalGripper.ZeroWidthResized)
                {
                    ArrayList columns = new ArrayList();
                    // Converts the dragged extent to an unscaled width, rounding up. Left-to-right
                    // measures from MinimumWidth up to SizingWidth; right-to-left measures from
                    // SizingWidth up to MaximumWidth. Example: SizingWidth 250, MinimumWidth 100
                    // and ScaleDimensionX 2 give 150 / 2 = 75.
                    int width = (int)Math.Ceiling((double)((IsLeftToRight() ? horizontalGripper.SizingWidth - horizontalGripper.MinimumWidth : horizontalGripper.MaximumWidth - horizontalGripper.SizingWidth) / ScaleDimensionX));
                    // For any target other than -2, a sheet that displays formulas divides the
                    // width by 2, rounding up, so the 75 above becomes 38. The -2 target keeps the
                    // full value.
                    if (dragTarget != -2)
                    {
                        int formulaFactor = sheet.Worksheet.View.DisplayFormulas ? 2 : 1;
                        width = (int)Math.Ceiling((double)width / (double)formulaFactor);
                    }
                    // A dragTarget of -2 sizes through the axis calls and compares against the
                    // skin's DefaultRowHeaderColumnWidth as fallback. Its undo action gets true as
                    // the last argument, where the other branches pass false.
                    if (dragTarget == -2)
                    {
                        // When the size already matches, nothing happens: resized stays false and
                        // no event is raised.
                        if (sheet.GetAxisSizeOrDefault(dragColumnIndex, spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth) != width)
                        {
                            if (UndoEnabled)
                            {
                                resized = UndoManager.PerformUndoAction(new ColumnResizeUndoAction(
                                    sheet,
                                    new ColumnWidthChangeExtents[] { new ColumnWidthChangeExtents(dragColumnIndex, dragColumnIndex) },
                                    width,
                                    true));
                            }
                            else
                            {
                                sheet.SetAxisSize(dragColumnIndex, width);
                                // Without undo, the extents are recorded so the resized event
                                // below can list them.
                                columns.Add(new ColumnWidthChangeExtents(dragColumnIndex, dragColumnIndex));
                                resized = true;
                            }
                        }
                    }
                    else if (!sheet.SelectionModel.IsSelected(-1, dragColumnIndex))
                    {
                        // The dragged column is not inside a whole-column selection, so only that
                        // column changes. With flattened workbook styles, a hidden column is still
                        // written even when its width already matches.
                        if (sheet.GetColumnWidth(dragColumnIndex) != width ||
                            ((GrapeCity.Spreadsheet.Styles)spreadControl.AsWorkbook().Styles).IsFlattenStyles && !sheet.GetColumnVisible(dragColumnIndex))
                        {
                            if (UndoEnabled)
                            {
                                resized = UndoManager.PerformUndoAction(new ColumnResizeUndoAction(
                                    sheet,
                                    new ColumnWidthChangeExtents[] { new ColumnWidthChangeExtents(dragColumnIndex, dragColumnIndex) },
                                    width,
                                    false));
                            }
                            else
                            {
                                columns.Add(new ColumnWidthChangeExtents(dragColumnIndex, dragColumnIndex));
                                // When the column sits in a collapsed range group, the group is
                                // expanded before the width is written.
                                if (sheet.RangeGroupModel.IsCollapsed(dragColumnIndex, false))
                                {
                                    sheet.RangeGroupModel.Expands(dragColumnIndex, false, true);
                                }
                                sheet.SetColumnWidth(dragColumnIndex, width);
                                resized = true;
                            }
                            // After a nonzero resize, a viewport whose left column lies past the
                            // dragged column is scrolled back so the dragged column becomes its
                            // left column. A width of 0 leaves the scroll position alone here.
                            if (resized && width > 0 && GetViewportLeftColumn(dragTarget) > dragColumnIndex)
                            {
                                SetViewportLeftColumn(dragTarget, dragColumnIndex, false);
                            }
                        }
                    }
                    else
                    {
                        // The dragged column is inside a selection, so the width goes to every
                        // selected whole column. Only ranges with Row -1 count; plain cell ranges
                        // are skipped.
                        foreach (CellRange sel in sheet.SelectionModel)
                        {
                            if (sel.Row == -1)
                            {
                                int firstColumn = sel.Column == -1 ? 0 : sel.Column;
                                // Column -1 together with ColumnCount -1 means all columns,
                                // starting at 0. Otherwise a range at column 2 with ColumnCount 3
                                // yields extents 2 to 4.
                                int columnCount = (sel.Column == -1) && (sel.ColumnCount == -1) ? sheet.ColumnCount : sel.ColumnCount;
                                columns.Add(new ColumnWidthChangeExtents(firstColumn, firstColumn + columnCount - 1));
                                if (!UndoEnabled)
                                {
                                    // Layout is suspended for the loop and resumed once with a
                                    // layout pass, not once per column. Columns that are not
                                    // sizeable or already have the width are skipped, yet the
                                    // whole range stays in the extents list.
                                    spreadControl.SuspendLayout();
                                    for (int i = firstColumn; i < firstColumn + columnCount; i++)
                                    {
                                        if (sheet.GetColumnSizeable(i) && sheet.GetColumnWidth(i) != width)
                                        {
                                            if (sheet.RangeGroupModel.IsCollapsed(i, false))
                                            {
                                                sheet.RangeGroupModel.Expands(i, false, true);
                                            }
                                            sheet.SetColumnWidth(i, width);
                                            resized = true;
                                        }
                                    }
                                    spreadControl.ResumeLayout(true);
                                }
                            }
                        }
                        // With undo, every selected extent goes into one ColumnResizeUndoAction,
                        // so a single undo step restores them all.
                        if (UndoEnabled)
                        {
                            ColumnWidthChangeExtents[] extentses = new ColumnWidthChangeExtents[columns.Count];
                            columns.CopyTo(extentses);
                            resized = UndoManager.PerformUndoAction(new ColumnResizeUndoAction(sheet, extentses, width, false));
                        }
                        // Need to set for not removing the original pane
                        if (width == 0 && columns.Count > 0 && resized)
                        {
                            // Finds the smallest first column among the extents; for example,
                            // extents 7-9 and 3-4 give 3. The active column pane is then scrolled
                            // back to that column if its left column lies beyond it.
                            int minColumn = ((ColumnWidthChangeExtents)columns[0]).FirstColumn;
                            for (int i = 0; i < columns.Count; i++)
                            {
                                minColumn = minColumn > ((ColumnWidthChangeExtents)columns[i]).FirstColumn
                                                ? ((ColumnWidthChangeExtents)columns[i]).FirstColumn
                                                : minColumn;
                            }
                            if (GetViewportLeftColumn(sheet.ViewportInfo.ActiveColumnPane) > minColumn)
                            {
                                SetViewportLeftColumn(sheet.ViewportInfo.ActiveColumnPane, minColumn, false);
                            }
                        }
                    }
                    if (!UndoEnabled)
                    {
                        // Without undo, the columns-resized event is raised once for the whole
                        // batch, and only if something changed. The last argument passes whether
                        // the -2 target was dragged.
                        if (resized && columns.Count > 0)
                        {
                            Owner.InvokeColumnsResized(this, columns, dragTarget == -2);
                        }
                    }
                    // Reached whenever ZeroWidthResized was set, whether or not any width actually
                    // changed.
                    GetRootWorkbook().ResetLayout();
                }
                // Shapes are repositioned and hosted-control pane states are cleared whenever a
                // gripper existed, even if no width was applied.
                FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer drawingContainer = sheet.DrawingContainer;
                drawingContainer?.UpdateShapePositions();
                var controlContainer = sheet.ControlContainer;
                if (controlContainer != null)
                {
                    controlContainer.ClearPaneStates();
                }
            }
            // The gripper is dropped and isClipboardBusy released on every path that has a sheet.
            horizontalGripper = null;
            isClipboardBusy = false;
            // Without undo, the owner is told the column resize ended; with undo, this method
            // makes no such call.
            if (!UndoEnabled)
            {
                Owner.EndColumnResize();
            }
            // Editing restarts only when GetCellRectangle gives the active cell a non-empty
            // rectangle in the active panes.
            if (EffectiveAllowEditOverflow && (GetCellRectangle(GetActiveRowPane(), GetActiveColumnPane(), sheet.ActiveRowIndex, sheet.ActiveColumnIndex) != Rectangle.Empty))
            {
                StartCellEditing(null, IsFormulaEditing3());
            }
            // needsRefresh is cleared last, after the shape positions were updated above.
            if (sheet.DrawingContainer != null)
            {
                sheet.DrawingContainer.needsRefresh = false;
            }
        }

        /// <summary>
        /// Sizes one column to its preferred width, or every selected whole column when the clicked
        /// column is among them. Each width comes from GetPreferredColumnWidthWithOptions using
        /// PreferredColumnOptions. It is halved when formulas are displayed and then limited by
        /// ClampToViewportWidth.
        /// </summary>
        private void AutoFitColumn(int column)
        {
            SheetView sheet = GetSheetView();
            if (sheet != null)
            {
                PreferredSizeColumnOptions o = PreferredColumnOptions;
                spreadControl.UpdateLayoutState();
                List<ColumnWidthChangeExtents> columns = new List<ColumnWidthChangeExtents>();
                bool resized = false;
                // groupItem holds whether the sheet displays formulas, and it drives the halving
                // below.
                bool groupItem = sheet.Worksheet.View.DisplayFormulas;
                if (sheet.IsSelected(-1, column))
                {
                    // With undo, cols collects one width per column in the same order as the
                    // extents in columns; the undo action receives both arrays together.
                    List<int> cols = new List<int>();
                    CellRange[] selections = sheet.GetSelections();
                    foreach (CellRange sel in selections)
                    {
                        if (sel.Row == -1)
                        {
                            int firstColumn = sel.Column == -1 ? 0 : sel.Column;
                            // Unlike the drag path, Column -1 alone selects all columns here.
                            int columnCount = sel.Column == -1 ? sheet.ColumnCount : sel.ColumnCount;
                            columns.Add(new ColumnWidthChangeExtents(firstColumn, firstColumn + columnCount - 1));
                            for (int i = firstColumn; i < firstColumn + columnCount; i++)
                            {
                                int width1 = (int)sheet.GetPreferredColumnWidthWithOptions(i, o, false, -1);
                                if (groupItem)
                                {
                                    // Halves the width, rounding up: 81 becomes 41 and 80 becomes
                                    // 40.
                                    width1 = (width1 + 1) / 2;
                                }
                                width1 = ClampToViewportWidth(width1);
                                // Under undo, the width of every column is recorded, including
                                // unchanged or non-sizeable ones, so the array follows the extents
                                // column by column.
                                if (UndoEnabled)
                                {
                                    cols.Add(width1);
                                }
                                else if (sheet.GetColumnSizeable(i) && sheet.GetColumnWidth(i) != width1)
                                {
                                    System.Collections.ArrayList colsForEvent = new System.Collections.ArrayList();
                                    colsForEvent.Add(i);
                                    // The changing event can veto each column. A true return
                                    // leaves that column as it is and calls CancelColumnResizing,
                                    // and the loop goes on with the next column.
                                    if (!spreadControl.RaiseColumnWidthChanging(this, colsForEvent, width1, false))
                                    {
                                        sheet.SetColumnWidth(i, width1);
                                        resized = true;
                                    }
                                    else
                                    {
                                        CancelColumnResizing();
                                    }
                                }
                            }
                        }
                    }
                    // One undo action applies all widths. A false result from PerformUndoAction
                    // also calls CancelColumnResizing.
                    if (UndoEnabled && cols.Count > 0)
                    {
                        resized = UndoManager.PerformUndoAction(new ColumnResizeUndoAction(sheet, columns.ToArray(), cols.ToArray(), false));
                        if (!resized)
                        {
                            CancelColumnResizing();
                        }
                    }
                }
                else
                {
                    // Single-column path: with or without undo, only a sizeable column whose width
                    // differs is changed.
                    int width = (int)sheet.GetPreferredColumnWidthWithOptions(column, o, false, -1);
                    if (groupItem)
                    {
                        width = (width + 1) / 2;
                    }
                    width = ClampToViewportWidth(width);
                    if (UndoEnabled)
                    {
                        if (sheet.GetColumnSizeable(column) && sheet.GetColumnWidth(column) != width)
                        {
                            resized = UndoManager.PerformUndoAction(new ColumnResizeUndoAction(
                                sheet,
                                new ColumnWidthChangeExtents[] { new ColumnWidthChangeExtents(column, column) },
                                width,
                                false));
                        }
                    }
                    else if (sheet.GetColumnSizeable(column) && sheet.GetColumnWidth(column) != width)
                    {
                        columns.Add(new ColumnWidthChangeExtents(column, column));
                        // The changing event gets the one-column list. A veto leaves resized
                        // false, so no resized event follows.
                        if (!spreadControl.RaiseColumnWidthChanging(this, new ArrayList(columns), width, false))
                        {
                            sheet.SetColumnWidth(column, width);
                            resized = true;
                        }
                    }
                }
                // Without undo, the resized event is raised with all collected extents; under
                // undo, this method raises none.
                if (!UndoEnabled)
                {
                    if (resized)
                    {
                        Owner.InvokeColumnsResized(this, new ArrayList(columns), false);
                    }
                }
                // As after a drag, editing restarts only when the active cell has a non-empty
                // rectangle.
                if (EffectiveAllowEditOverflow && GetCellRectangle(GetActiveRowPane(), GetActiveColumnPane(), sheet.ActiveRowIndex, sheet.ActiveColumnIndex) != Rectangle.Empty)
                {
                    StartCellEditing(null, IsFormulaEditing3());
                }
            }
        }

        /// <summary>
        /// Limits a preferred width to what the column viewports of the root workbook can show. It
        /// walks viewport indices -1 through GetColumnViewportCount() inclusive. Each viewport adds
        /// its width capped at size, and the row header pane's GetRowSpanSize is added between
        /// inner viewports. As soon as the running total reaches size, size is returned unchanged;
        /// otherwise the total is returned. Example: count 2, size 500, widths 0, 200, 150 and 0,
        /// with a span of 4 at index 1, ends at 354.
        /// </summary>
        private int ClampToViewportWidth(int size)
        {
            SpreadView container = GetRootWorkbook();
            int width = 0;
            GridLayout layout = null;
            // Column splitters scan
            for (int i = -1, count = container.GetColumnViewportCount(); i <= count; i++)
            {
                // Each viewport contributes at most size, so one wide viewport alone can satisfy
                // the limit.
                int size1 = Math.Min(container.GetViewportWidth(i, true), size);
                width += size1;
                if (i > 0 && i < count)
                {
                    if (layout == null)
                    {
                        // The row header pane layout is fetched only when a span between viewports
                        // is first needed.
                        layout = container.GetRowHeaderPane(true);
                    }
                    width += layout.GetRowSpanSize(i - 1);
                }
                if (width >= size)
                {
                    return size;
                }
            }
            return width;
        }

        /// <summary>
        /// Fits one row, or every selected whole row when the given row is among them. With the
        /// Style legacy flag clear (autoStyle), the height comes from the worksheet's
        /// GetAutoRowHeights across all columns and is raised to the measured preferred height.
        /// Otherwise, the measured height is raised to a sheet-wide preferredHeight. Changed rows
        /// are passed to SetAutoRowHeight when the AutoRowHeight legacy flag is clear.
        /// </summary>
        private void AutoFitRow(int row)
        {
            SheetView sheet = GetSheetView();
            if (sheet != null)
            {
                PreferredSizeRowOptions o = PreferredRowOptions;
                int height = -1;
                spreadControl.UpdateLayoutState();
                bool resized = false;
                int preferredHeight;
                var autoStyle = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
                var worksheet = sheet.Worksheet;
                var lastColumn = worksheet.ColumnCount - 1;
                object autoRowHeightStyle = null;
                int maxRowHeight = -1;

                // With the AutoRowHeight legacy flag clear and autoStyle off, the floor is the
                // sheet's computed row height when the row axis has a custom size at index -1,
                // else the axis AutoSize. With the flag set, the floor is the size stored at index
                // -1.
                if ((spreadControl.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                {
                    if (autoStyle)
                    {
                        var styleId = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetDirectStyleId(worksheet, row, -1);
                        preferredHeight = styleId >= 0
                            ? 1
                            : worksheet.GetPreferredNormalFontHeight(false);
                    }
                    else
                    {
                        var axis = worksheet.SpreadLayout.RowAxis;
                        if (axis.HasCustomSize(-1))
                        {
                            preferredHeight = sheet.ComputeRowHeight(spreadControl, false);
                        }
                        else
                        {
                            preferredHeight = axis.AutoSize;
                        }
                    }
                }
                else
                {
                    preferredHeight = sheet.RowAxisModel.GetSize(-1);
                }

                if (autoStyle)
                {
                    // In autoStyle mode, preferredHeight comes from this out argument. The largest
                    // height the column styles give over all columns and the style object also
                    // come from this call, and all three are passed to GetAutoRowHeights for each
                    // row.
                    maxRowHeight = worksheet.GetMaxRowHeightByColumnStyle(0, lastColumn, out preferredHeight, out autoRowHeightStyle);
                }

                List<int> heights = new List<int>();
                List<RowHeightChangeExtents> rows = new List<RowHeightChangeExtents>();
                if (sheet.IsSelected(row, -1))
                {
                    CellRange[] selections = sheet.GetSelections();
                    foreach (CellRange sel in selections)
                    {
                        // Only whole-row selections (Column -1) are fitted; Row -1 means all rows,
                        // starting at 0.
                        if (sel.Column == -1)
                        {
                            int firstRowIndex = sel.Row == -1 ? 0 : sel.Row;
                            int rowCount = sel.Row == -1 ? sheet.RowCount : sel.RowCount;
                            rows.Add(new RowHeightChangeExtents(firstRowIndex, firstRowIndex + rowCount - 1));
                            for (int i = firstRowIndex; i < firstRowIndex + rowCount; i++)
                            {
                                if (autoStyle)
                                {
                                    // GetAutoRowHeights takes model indices, so the view row is
                                    // mapped first. MeasurePreferredRowHeight still takes the view
                                    // index i.
                                    var viewIndex = sheet.GetModelRowFromViewRow(i);
                                    var adjustedHeight = worksheet.GetAutoRowHeights(viewIndex, 0, viewIndex, lastColumn, maxRowHeight, preferredHeight, autoRowHeightStyle);
                                    // Only the first entry is used, since a single row is
                                    // requested.
                                    height = adjustedHeight[0];
                                    height = Math.Max((int)sheet.MeasurePreferredRowHeight(i, o, true, false, false, true), height);
                                }
                                else
                                {
                                    height = Math.Max((int)sheet.MeasurePreferredRowHeight(i, o, true, false, false, false), preferredHeight);
                                }

                                // With undo all heights are collected and applied by one
                                // multi-height action below, so one undo step restores every row.
                                if (UndoEnabled)
                                {
                                    heights.Add(height);
                                }
                                else if (sheet.GetRowSizeable(i) && sheet.GetRowHeight(i) != height)
                                {
                                    ArrayList rowsForEvent = new ArrayList();
                                    rowsForEvent.Add(i);
                                    // A veto from the changing event calls CancelRowResizing for
                                    // that row, and the loop continues with the next row.
                                    if (!spreadControl.RaiseRowHeightChanging(this, rowsForEvent, height, false, false))
                                    {
                                        sheet.SetRowHeight(i, height);
                                        resized = true;
                                    }
                                    else
                                    {
                                        CancelRowResizing();
                                    }
                                }
                                if (resized && (spreadControl.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                                {
                                    sheet.Worksheet.SpreadLayout.SetAutoRowHeight(i, height);
                                }
                            }
                        }
                    }
                    if (UndoEnabled && heights.Count > 0)
                    {
                        // rows and heights line up: heights holds one entry per row of each
                        // extent, in the order the extents were added.
                        resized = UndoManager.PerformUndoAction(new RowResizeUndoAction(sheet, rows.ToArray(), heights.ToArray(), false, false));
                        if (!resized)
                        {
                            // A refused or failed undo action cancels the row resize, and no row
                            // is marked.
                            CancelRowResizing();
                        }
                        else if ((spreadControl.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                        {
                            // The fitted rows are marked automatic, as the loop does without undo.
                            int k = 0;
                            // k walks heights in the order the entries were added. Example:
                            // extents 2-3 and 7-7 with heights 20, 25 and 18 give row 2 → 20, row
                            // 3 → 25 and row 7 → 18.
                            foreach (RowHeightChangeExtents extents in rows)
                            {
                                for (int i = extents.FirstRow; i <= extents.LastRow; i++)
                                {
                                    sheet.Worksheet.SpreadLayout.SetAutoRowHeight(i, heights[k++]);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (autoStyle)
                    {
                        // Single row: the same measurement as the loop, mapped to a model index
                        // for GetAutoRowHeights.
                        var viewIndex = sheet.GetModelRowFromViewRow(row);
                        var adjustedHeight = worksheet.GetAutoRowHeights(viewIndex, 0, viewIndex, lastColumn, maxRowHeight, preferredHeight, autoRowHeightStyle);
                        height = adjustedHeight[0];
                        height = Math.Max((int)sheet.MeasurePreferredRowHeight(row, o, true, false, false, true), height);
                    }
                    else
                    {
                        height = Math.Max((int)sheet.MeasurePreferredRowHeight(row, o, true, false, false, false), preferredHeight);
                    }

                    if (UndoEnabled)
                    {
                        // Only a sizeable row whose height differs gets an undo action; otherwise
                        // resized stays false.
                        if (sheet.GetRowSizeable(row) && sheet.GetRowHeight(row) != height)
                        {
                            resized = UndoManager.PerformUndoAction(new RowResizeUndoAction(
                                sheet,
                                new RowHeightChangeExtents[] { new RowHeightChangeExtents(row, row) },
                                height,
                                false));
                        }
                    }
                    else if (sheet.GetRowSizeable(row) && sheet.GetRowHeight(row) != height)
                    {
                        // The extent is added before the event is raised. A veto leaves resized
                        // false, so no resized event follows.
                        rows.Add(new RowHeightChangeExtents(row, row));
                        ArrayList rowsForEvent = new ArrayList();
                        rowsForEvent.Add(row);

                        if (!spreadControl.RaiseRowHeightChanging(this, rowsForEvent, height, false, false))
                        {
                            sheet.SetRowHeight(row, height);
                            resized = true;
                        }
                    }
                    // Here marking follows either path, undo or not, as long as the row changed.
                    if (resized && (spreadControl.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                    {
                        sheet.Worksheet.SpreadLayout.SetAutoRowHeight(row, height);
                    }
                }
                if (!UndoEnabled)
                {
                    // Without undo, one resized event reports all collected extents.
                    if (resized)
                    {
                        Owner.InvokeRowsResized(this, new ArrayList(rows), false, false);
                    }
                }
                // Editing restarts only when the active cell has a non-empty rectangle.
                if (EffectiveAllowEditOverflow &&
                    GetCellRectangle(GetActiveRowPane(), GetActiveColumnPane(), sheet.ActiveRowIndex, sheet.ActiveColumnIndex) != Rectangle.Empty)
                {
                    StartCellEditing(null, IsFormulaEditing3());
                }
            }
        }

        /// <summary>
        /// Begins selecting a column from its header. The row passed on is the first visible row
        /// found searching forward from 0 when IsRowVisibleAvailable is set, else -1. That row also
        /// serves as rowViewport, selecting is false, and the clicked column doubles as
        /// selectionColumn.
        /// </summary>
        protected void StartColumnSelecting(int columnPane, int column)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
            int row = sheet.IsRowVisibleAvailable ? FindVisibleRowForward(0, false) : -1;
            SelectColumnRange(columnPane, row, column, row, false, column);
        }

        private void SelectColumnRange(int columnPane, int row, int column, int rowViewport, bool selecting, int selectionColumn)
        {
            // Reset on entry, before any early return. StopColumnSelecting then sees a positive
            // value only if ContinueColumnSelecting set one later.
            this.selectionStartIndex = -1;
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
            // The whole column, from row to the last row, must be selectable; otherwise nothing
            // changes, not even the pane.
            if (!IsCellSelectionAllowed(sheet, row, column, sheet.RowCount - 1, column))
            {
                return;
            }
            EndShapeEditing();
            // While a modeless form is showing, selection proceeds only on a view with no
            // parentView whose data model supports INameSupport.
            if (IsModelessFormShowing && (parentView != null || !(sheet.DataModel is INameSupport)))
            {
                return;
            }
            selectionChanged = false;
            int selectionRow, selectionColumn2;
            // startRow and startColumn record where selection began, taken from the modeless
            // anchor or the active cell. StopColumnSelecting later passes them to
            // TryMoveAnchorToSelection.
            if (IsModelessFormShowing)
            {
                selectionRow = startRow = anchorRow2;
                selectionColumn2 = startColumn = anchorColumn2;
            }
            else
            {
                selectionRow = startRow = sheet.ActiveRowIndex;
                selectionColumn2 = startColumn = sheet.ActiveColumnIndex;
            }

            // A modeless form selects into this view's own SelectionModel instead of the sheet's.
            ISheetSelectionModel selModel = IsModelessFormShowing ? SelectionModel : sheet.SelectionModel;
            // isColumnSelecting takes this value below, so it is true only while the owner holds
            // mouse capture.
            bool selectActive = Owner != null && Owner.Capture;
            Keys modifierKeys = Control.ModifierKeys;
            InvalidateSelectionModel(selModel);
            switch (OperationMode)
            {
                case OperationMode.Normal:
                case OperationMode.ReadOnly:
                    // Column selection happens only in Normal and ReadOnly modes, and only when
                    // SelectionBlockFlags includes Columns. Other modes go straight to the pane
                    // update and invalidation at the end.
                    if ((SelectionBlockFlags & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns)
                    {
                        isColumnSelecting = selectActive;
                        selectingColumnPane = columnPane;
                        // Any modifier state other than Shift alone moves the anchor or active
                        // cell to the clicked column. Shift combined with Control does not count
                        // as Shift here.
                        if (modifierKeys != Keys.Shift)
                        {
                            if (IsModelessFormShowing)
                            {
                                anchorRow2 = row;
                                anchorColumn2 = column;
                            }
                            else
                            {
                                sheet.SetActiveCell(row, column, false);
                            }
                        }
                        // Shift extends the selection from the existing anchor column to the
                        // clicked column.
                        if (modifierKeys == Keys.Shift)
                        {
                            if (selModel is INotifySelectionChanged)
                            {
                                int cellSpan = 1;
                                int firstSelectionColumn = column;
                                int lastExtendedColumn = column;
                                int lastSelectionColumn = column;
                                bool selectionExtended = false;
                                int oldAnchorColumn = -1;
                                GridLayout layout = GetRowHeaderPane(true);
                                // With pinned rows or columns, the previous selection is cleared
                                // and the anchor is reset to the active column before expanding.
                                bool frozenViewportAvailable = IsPinnedRowAvailable() || IsPinnedColumnAvailable();
                                if (frozenViewportAvailable)
                                {
                                    selModel.ClearSelection();
                                    selModel.SetAnchor(row, sheet.ActiveColumnIndex);
                                }
                                List<CellRange> createRanges;
                                // Contained: the span unit starting at column widens the end.
                                // Example: column 4 with a 3-column unit gives lastSelectionColumn
                                // 6. An anchor at 5 lies strictly inside, so selectionExtended is
                                // true, lastExtendedColumn is 6 and cellSpan is 3.
                                if (PaintSelectionBorder && cellSpanPolicy == CellSpanSelectionPolicy.Contained)
                                {
                                    CellRange unit = GetColumnSpanRange(sheet, rowViewport, column, selecting, selectionColumn);
                                    if (unit != null)
                                    {
                                        lastSelectionColumn = column + unit.ColumnCount - 1;
                                        selectionExtended = selModel.AnchorColumn > column && selModel.AnchorColumn < lastSelectionColumn;
                                        if (selModel.AnchorColumn < lastSelectionColumn)
                                        {
                                            lastExtendedColumn = lastSelectionColumn;
                                        }
                                        cellSpan = unit.ColumnCount;
                                    }
                                }
                                else if (PaintSelectionBorder && cellSpanPolicy == CellSpanSelectionPolicy.Intersected)
                                {
                                    CellRange unit = GetColumnSpanRange(sheet, rowViewport, column, selecting, selectionColumn);
                                    // Intersected: the unit's own first column becomes
                                    // firstSelectionColumn, and the anchor test runs against that
                                    // start.
                                    firstSelectionColumn = unit.Column;
                                    lastSelectionColumn = firstSelectionColumn + unit.ColumnCount - 1;
                                    selectionExtended = selModel.AnchorColumn > firstSelectionColumn && selModel.AnchorColumn < lastSelectionColumn;
                                    if (selModel.AnchorColumn < lastSelectionColumn)
                                    {
                                        lastExtendedColumn = lastSelectionColumn;
                                    }
                                    cellSpan = unit.ColumnCount;
                                }
                                else if (PaintSelectionBorder && cellSpanPolicy == CellSpanSelectionPolicy.IgnoreSpan)
                                {
                                    // IgnoreSpan: the selection is extended only when the anchor
                                    // lies right of the unit, and cellSpan covers the anchor
                                    // through the unit's end. Example: a unit at column 2 with 2
                                    // columns ends at 3. An anchor at 7 gives lastExtendedColumn 7
                                    // and cellSpan |3 - 7| + 1 = 5.
                                    CellRange unit = GetColumnSpanRange(sheet, rowViewport, column, selecting, selectionColumn);
                                    firstSelectionColumn = unit.Column;
                                    lastSelectionColumn = firstSelectionColumn + unit.ColumnCount - 1;
                                    selectionExtended = selModel.AnchorColumn > lastSelectionColumn;
                                    if (selModel.AnchorColumn > lastSelectionColumn)
                                    {
                                        lastExtendedColumn = selModel.AnchorColumn;
                                    }
                                    cellSpan = Math.Abs(lastSelectionColumn - selModel.AnchorColumn) + 1;
                                }
                                // An anchor inside the unit is moved to the unit's first column so
                                // the range starts there. It is restored only in the non-expanding
                                // branch, after SetSelection and ExtendSelection.
                                if (selectionExtended)
                                {
                                    oldAnchorColumn = selModel.AnchorColumn;
                                    selModel.SetAnchor(row, firstSelectionColumn);
                                }
                                // TryExpandSelection is tried only with pinned rows or columns and
                                // no modeless form. If it is skipped or returns false, the range
                                // is set from the anchor column with cellSpan columns and then
                                // extended to lastExtendedColumn.
                                if (!frozenViewportAvailable ||
                                    IsModelessFormShowing ||
                                    !TryExpandSelection(
                                        sheet, -1, selModel.AnchorColumn, -1, lastExtendedColumn, out createRanges, layout.columnOrder, layout.rowOrder))
                                {
                                    selectionChanged = ((INotifySelectionChanged)selModel).SetSelection(
                                        -1, selModel.AnchorColumn, -1, cellSpan);
                                    selectionChanged |= ((INotifySelectionChanged)selModel).ExtendSelection(0, lastExtendedColumn);
                                    if (selectionExtended)
                                    {
                                        selModel.SetAnchor(row, oldAnchorColumn);
                                    }
                                }
                                else
                                {
                                    CellRange anchorSelection = null;
                                    // The last range in the model is the one replaced by the
                                    // ranges TryExpandSelection produced.
                                    if (selModel.Count > 0)
                                    {
                                        anchorSelection = selModel[selModel.Count - 1];
                                    }
                                    ReplaceActiveSelection(this, sheet, anchorSelection, selModel, createRanges);
                                    selectionChanged = true;
                                }
                            }
                            else
                            {
                                // Models without change notification get a plain one-column range
                                // extended to column, with no span handling.
                                selModel.SetSelection(-1, selModel.AnchorColumn, -1, 1);
                                selModel.ExtendSelection(0, column);
                            }
                        }
                        else if (modifierKeys == Keys.Control ||
                                 (IsTouchStatus && CanAddTouchSelectionRange()))
                        {
                            // Control, or a touch allowed to add a range, adds a new column range.
                            // isModifyingSelection brackets the change, and a true return from
                            // RaiseSelectionChanging skips it.
                            isModifyingSelection = true;
                            if (!Owner.RaiseSelectionChanging(this, new CellRange(-1, column, -1, 1), -1, column))
                            {
                                if (selModel is INotifySelectionChanged)
                                {
                                    int selectionColumn1 = column;
                                    int selectionColumnCount = 1;
                                    // Span policies widen the added range: Contained keeps column
                                    // as the start and takes the unit's width, while Intersected
                                    // takes the unit's start and width.
                                    if (cellSpanPolicy == CellSpanSelectionPolicy.Contained)
                                    {
                                        CellRange unit = GetColumnSpanRange(sheet, rowViewport, column, selecting, selectionColumn);
                                        if (unit != null)
                                        {
                                            selectionColumnCount = unit.ColumnCount;
                                        }
                                    }
                                    else if (cellSpanPolicy == CellSpanSelectionPolicy.Intersected)
                                    {
                                        CellRange unit = GetColumnSpanRange(sheet, rowViewport, column, selecting, selectionColumn);
                                        if (unit != null)
                                        {
                                            selectionColumn1 = unit.Column;
                                            selectionColumnCount = unit.ColumnCount;
                                        }
                                    }

                                    GrapeCity.Spreadsheet.Reference reference;
                                    // A merged cell at row 0 that reaches the last row widens the
                                    // range to cover the merge. Example: selectionColumn1 5 with 1
                                    // column and a merge over columns 3 to 6 gives start 3 and end
                                    // max(6, 5) = 6, so 4 columns.
                                    if (sheet.Worksheet.SpreadLayout.FindMergedCell(0, column, out reference) &&
                                        (reference.Row2 == sheet.RowCount - 1))
                                    {
                                        selectionColumn1 = Math.Min(reference.Column, selectionColumn1);
                                        int mergeEndColumn = Math.Max(reference.Column2, selectionColumn1 + selectionColumnCount - 1);
                                        selectionColumnCount = mergeEndColumn - selectionColumn1 + 1;
                                    }

                                    DefaultSheetSelectionModel selection = null;
                                    // AddSelectionCore is called directly only in Normal mode with
                                    // cell blocks, cell selection unit and MultiRange policy, on a
                                    // DefaultSheetSelectionModel whose data model lacks
                                    // IGroupSupport. Otherwise the notifying AddSelection runs.
                                    if (OperationMode == OperationMode.Normal &&
                                        (SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells &&
                                        sheet.EffectiveSelectionUnit == SelectionUnit.Cell &&
                                        sheet.EffectiveSelectionPolicy == SelectionPolicy.MultiRange)
                                    {
                                        selection = selModel as DefaultSheetSelectionModel;
                                    }
                                    if (selection != null && !(sheet.Models.Data is IGroupSupport))
                                    {
                                        selectionChanged = selection.AddSelectionCore(-1, selectionColumn1, -1, selectionColumnCount, false);
                                    }
                                    else
                                    {
                                        selectionChanged = ((INotifySelectionChanged)selModel).AddSelection(-1, selectionColumn1, -1, selectionColumnCount);
                                    }
                                }
                                else
                                {
                                    selModel.AddSelection(-1, column, -1, 1);
                                }
                            }
                            isModifyingSelection = false;
                        }
                        else
                        {
                            // A plain click hands off to SelectColumnFromHeader together with
                            // RowSplitIndex.
                            SelectColumnFromHeader(sheet, rowViewport, RowSplitIndex, column, selecting, selectionColumn);
                        }
                    }
                    break;
                case OperationMode.RowMode:
                case OperationMode.SingleSelect:
                case OperationMode.MultiSelect:
                case OperationMode.ExtendedSelect:
                    break;
            }
            // In every mode, the active pane is set and all row and column headers are
            // invalidated. The filter bar and footer are invalidated for selectionColumn2, the
            // active column before the click, not the clicked one.
            SetActivePane(GetActiveRowPaneForSheet(sheet), columnPane, true);
            InvalidateRowHeaderCells(-1, -1, -1, -1);
            InvalidateColumnHeaderCells(-1, -1, -1, -1);
            InvalidateFilterBar(selectionColumn2, 1);
            InvalidateColumnFooterCells(-1, selectionColumn2, -1, 1);
        }

        /// <summary>
        /// Extends a column selection as the pointer moves to x, y within selectingColumnPane. It
        /// turns the column under the pointer into rightColumn and lets span and merge rules widen
        /// the result. It then asks the owner whether the change may go ahead, applies it, and
        /// updates activeColumnIndex.
        /// </summary>
        protected void ContinueColumnSelecting(int x, int y)
        {
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return;
            }
            // The last flag passed to FindColumnSegmentInternal is true only for touch input with
            // the default ResizeZeroIndicator.
            AxisBand columnBand = FindColumnSegmentInternal(selectingColumnPane, x, true, IsTouchStatus && ResizeZeroIndicator == ResizeZeroIndicator.Default);
            // A column header cell end under the pointer is used first; the row header cell end is
            // the fallback.
            CellSpan cellSpan = GetColumnHeaderCellEnd(selectingColumnPane, x, y);
            if (cellSpan == null)
            {
                cellSpan = GetRowHeaderCellRowEnd(selectingColumnPane, x, y);
            }
            bool isPaneSizing = false;
            int rightColumn;
            bool viewChanged = false;
            ISheetSelectionModel selModel = IsModelessFormShowing ? SelectionModel : sheet.SelectionModel;
            // With no column band under the pointer, nothing changes.
            if (columnBand != null)
            {
                GridLayout layout = GetRowHeaderPane(true);
                bool pinnedColumns = IsPinnedColumnAvailable();
                activeColumnIndex = columnBand.Index;
                // When cachedSpanValid is set, anchorColumn takes the index of GetRowSegmentEnd at
                // y. Otherwise the index from GetRowHeaderSegmentEnd goes to cachedSpanRow and
                // isPaneSizing is set, which later picks cachedSpanRow and passes true to
                // GetColumnSpanRange.
                if (cachedSpanValid)
                {
                    SheetSegment columnSegment = GetRowSegmentEnd(y);
                    if (columnSegment != null)
                    {
                        anchorColumn = columnSegment.Index;
                        viewChanged = true;
                    }
                }
                else
                {
                    SheetSegment rowSegment = GetRowHeaderSegmentEnd(y);
                    if (rowSegment != null)
                    {
                        cachedSpanRow = rowSegment.Index;
                        viewChanged = true;
                    }

                    isPaneSizing = true;
                }

                if (cellSpan != null)
                {
                    rightColumn = cellSpan.EndIndex;
                }
                else if (x < columnBand.Start && (!pinnedColumns || !IsIndexPinned(columnBand.Index, layout.rowOrder)))
                {
                    // Left of the band's start on an unpinned column, rightColumn becomes the
                    // smaller of the band index and the viewport's left column; for example, band
                    // 8 with left column 5 gives 5.
                    rightColumn = Math.Min(columnBand.Index, GetViewportLeftColumn(selectingColumnPane));
                }
                else
                {
                    rightColumn = columnBand.Index;
                }

                // Repeated moves within the same column return here, so the selection work runs
                // once per change of column.
                if (lastSelectedColumn == rightColumn)
                {
                    return;
                }
                lastSelectedColumn = rightColumn;
                // Stale ranges are removed before the last range is taken as anchorCell for the
                // comparisons below.
                RemoveStaleSelections(sheet, selModel);
                CellRange anchorCell = null;
                if (selModel.Count > 0)
                {
                    anchorCell = selModel[selModel.Count - 1];
                }
                List<CellRange> createRangeList = null;
                CellRange selection = null;
                switch (OperationMode)
                {
                    case OperationMode.Normal:
                    case OperationMode.ReadOnly:
                        if (selModel is IQuerySelection)
                        {
                            // On touch, the span adjustment waits until a segment was found
                            // (viewChanged). rightColumn then becomes the end column that
                            // GetSelectionEndColumn derives from the span.
                            if ((!IsTouchStatus || viewChanged) && PaintSelectionBorder && CellSpanSelectionPolicy != CellSpanSelectionPolicy.None)
                            {
                                selection = GetColumnSpanRange(sheet, isPaneSizing ? cachedSpanRow : anchorColumn, rightColumn, isPaneSizing, columnBand.Index);
                                rightColumn = GetSelectionEndColumn(selection, sheet);
                            }
                            // With pinned columns and no modeless form, TryExpandSelection runs
                            // from the active column. If it does not apply, the model's extended
                            // selection up to rightColumn is computed instead.
                            if (IsModelessFormShowing || !pinnedColumns ||
                                !TryExpandSelection(
                                    sheet, -1, sheet.ActiveColumnIndex, -1, rightColumn, out createRangeList, layout.columnOrder, layout.rowOrder))
                            {
                                selection = ((IQuerySelection)selModel).GetExtendedSelection(0, rightColumn);
                            }
                            if (selection != null)
                            {
                                // A merged area overlapping the computed range replaces it, and
                                // rightColumn moves to that merge's last column.
                                GrapeCity.Spreadsheet.Reference lookupResult = sheet.Worksheet.SpreadLayout.FindOverlapMergedCell(selection.Row, selection.Column, selection.Row2, selection.Column2);
                                if (!lookupResult.IsEmpty())
                                {
                                    selection = new CellRange(lookupResult);
                                    rightColumn = selection.Column2;
                                }
                            }
                        }
                        break;
                    case OperationMode.RowMode:
                    case OperationMode.SingleSelect:
                    case OperationMode.MultiSelect:
                    case OperationMode.ExtendedSelect:
                        break;
                }

                // Every range to be created must be allowed and not vetoed by
                // RaiseSelectionChanging, or the whole move is dropped. Without created ranges,
                // only a selection that differs from the current last range is checked.
                if (createRangeList != null)
                {
                    foreach (CellRange cellRange in createRangeList)
                    {
                        if (!IsCellSelectionAllowed(sheet, cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2) ||
                            Owner.RaiseSelectionChanging(this, cellRange, 0, rightColumn))
                        {
                            return;
                        }
                    }
                }
                else if (selection != null && !selection.Equals(anchorCell))
                {
                    if (!IsCellSelectionAllowed(sheet, selection.Row, selection.Column, selection.Row2, selection.Column2) ||
                        Owner.RaiseSelectionChanging(this, selection, 0, rightColumn))
                    {
                        return;
                    }
                }
                switch (OperationMode)
                {
                    case OperationMode.Normal:
                    case OperationMode.ReadOnly:
                        // Columns from RowSplitIndex through RowSplitIndex + insertMarkerCount - 1
                        // are not applied. Example: RowSplitIndex 5 with insertMarkerCount 2 skips
                        // columns 5 and 6; RowSplitIndex -1 allows all columns.
                        if (RowSplitIndex == -1 || rightColumn < RowSplitIndex || rightColumn >= RowSplitIndex + insertMarkerCount)
                        {
                            if (createRangeList != null)
                            {
                                // selectionStartIndex records how many ranges existed before the
                                // replacement, and StopColumnSelecting removes overlaps when it is
                                // positive.
                                selectionStartIndex = selModel.Count;
                                selection = ReplaceActiveSelection(this, sheet, anchorCell, selModel, createRangeList);
                                selectionChanged = true;
                            }
                            else if (selection == null || cellSpanPolicy == CellSpanSelectionPolicy.None ||
                                     cellSpanPolicy != CellSpanSelectionPolicy.None && selection != null && !selection.Equals(anchorCell))
                            {
                                // Extension runs unless a span policy is active and the computed
                                // selection equals the current last range.
                                if (selModel is INotifySelectionChanged)
                                {
                                    selectionChanged |= ((INotifySelectionChanged)selModel).ExtendSelection(0, rightColumn);
                                }
                                else
                                {
                                    selModel.ExtendSelection(0, rightColumn);
                                }
                                // With the reset to -1, StopColumnSelecting moves the anchor
                                // instead of removing overlaps.
                                selectionStartIndex = -1;
                            }
                        }
                        break;
                    case OperationMode.RowMode:
                    case OperationMode.SingleSelect:
                    case OperationMode.MultiSelect:
                    case OperationMode.ExtendedSelect:
                        break;
                }
                if (selModel.Count > 0)
                {
                    anchorCell = selModel[selModel.Count - 1];
                }
                // For a whole-column range, activeColumnIndex becomes its last column; for
                // example, Column 3 with ColumnCount 4 gives 6.
                if (anchorCell != null && anchorCell.Row == -1)
                {
                    activeColumnIndex = anchorCell.Column + anchorCell.ColumnCount - 1;
                }
            }
        }

        /// <summary>
        /// Ends column selection. isColumnSelecting is cleared before the null check, so it is
        /// reset even without a sheet. Finalizing runs only when FlushPendingSelections returns
        /// false, ranges exist, and selectionChanged was set during the gesture.
        /// </summary>
        protected void StopColumnSelecting()
        {
            SheetView sheet = GetSheetView();
            isColumnSelecting = false;
            if (sheet == null)
            {
                return;
            }
            ISheetSelectionModel selModel = IsModelessFormShowing
                                                ? SelectionModel
                                                : sheet.SelectionModel;
            if (!FlushPendingSelections(selModel, false, true) && selModel != null && selModel.Count > 0 && selectionChanged)
            {
                CellRange selection = selModel[selModel.Count - 1];
                // In multi-range cell mode, on a DefaultSheetSelectionModel without IGroupSupport
                // data, the selection is tidied. A positive selectionStartIndex removes overlapped
                // ranges; otherwise the anchor is moved using startRow and startColumn recorded
                // when selection began.
                if (OperationMode == OperationMode.Normal && ((SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells) && (sheet.EffectiveSelectionUnit == SelectionUnit.Cell) &&
                    (sheet.EffectiveSelectionPolicy == SelectionPolicy.MultiRange))
                {
                    DefaultSheetSelectionModel selection1 = selModel as DefaultSheetSelectionModel;
                    if (selection1 != null && !(sheet.Models.Data is IGroupSupport))
                    {
                        if (!IsModelessFormShowing)
                        {
                            if (selectionStartIndex > 0)
                            {
                                RemoveOverlappedSelections(sheet);
                            }
                            else
                            {
                                TryMoveAnchorToSelection(sheet, startRow, startColumn);
                            }
                            // The active cell after tidying is cached in cachedActiveRow and
                            // cachedActiveColumn.
                            cachedActiveColumn = sheet.ActiveColumnIndex;
                            cachedActiveRow = sheet.ActiveRowIndex;
                        }
                        // The active pane is set from row pane 0 and the pane the selection ran
                        // in.
                        SetActivePane(0, selectingColumnPane, false);
                        // The last range is read again, since the calls above can change the list.
                        if (selModel.Count > 0)
                        {
                            selection = selModel[selModel.Count - 1];
                        }
                    }
                }
                // The owner is told of the active cell change with the final last range, and the
                // column header at that range's first column is invalidated.
                Owner.InvokeActiveCellChanged(this, selection);
                InvalidateColumnHeaderCells(-1, selection.Column, -1, 1);
            }
        }
    }
    #endregion
}
