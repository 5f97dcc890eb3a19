/*
 * Turns presses on row and column headers, footers and cells into selections, and widens a
 * whole-row or whole-column selection to the header spans that the span-selection policy calls
 * for. GetColumnSpanRange and GetRowSpanRange compute that range. SelectColumnFromHeader and
 * SelectRowFromHeader write it into the view's own selection model while a modeless form is
 * showing, or into the sheet's model otherwise, and may then move the active cell or set
 * anchorRow2/anchorColumn2. ProcessSelectionGesture handles header presses: it records the anchor,
 * ends any selection in progress through StopAllSelecting, lets TryBeginColumnSelection or
 * TryBeginRowSelection raise the leave-cell event, starts the selection and raises enter-cell.
 * HandleMouseDown follows the same order for cell presses, while UpdateMouseCursor and the panel
 * helpers keep the cursor and auto-hiding popups in step with the pointer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Security;
using System.Security.Permissions;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UI;
using FarPoint.Win.Spread.UI.Rendering;
using System.Drawing.Imaging;
using System.Collections;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0051
namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
	{
        /// <summary>
        /// Returns the column at the far end of a range, measured from the selection anchor: a
        /// range that starts left of the anchor yields its first column, any other range its last.
        /// Example: with anchor column 5, a range over columns 2..4 gives 2, and a range starting
        /// at 5 with 3 columns gives 5 + 3 - 1 = 7.
        /// </summary>
        private int GetSelectionEndColumn(Model.CellRange range, SheetView sheetView)
        {

            var anchorCol = sheetView.SelectionModel.AnchorColumn;
            if (range.Column < anchorCol)
            {
                return range.Column;
            }
            else
            {
                return range.Column + range.ColumnCount - 1;
            }
        }

        /// <summary>
        /// Row form of the same rule: a range above the anchor yields its first row, any other
        /// range its last. Example: with anchor row 3, a range with Row 3 and RowCount 4 gives 3 +
        /// 4 - 1 = 6.
        /// </summary>
        private int GetSelectionEndRow(Model.CellRange range, SheetView sheetView)
        {
            var anchorRow = sheetView.SelectionModel.AnchorRow;
            if (range.Row < anchorRow)
            {
                return range.Row;
            }
            else
            {
                return range.Row + range.RowCount - 1;
            }
        }

        /// <summary>
        /// Works out which columns a press on header or footer cell (row, column) selects, as a
        /// whole-column range with -1 for row and row count. The default is the single clicked
        /// column. Spans only widen it, or IgnoreSpan only replaces its start, when selection
        /// borders are painted and no column view index is set. bFoot switches every lookup from
        /// the column header span model to the footer span model.
        /// </summary>
        private CellRange GetColumnSpanRange(SheetView sheetView, int row, int column, bool bFoot, int ignoreSpanColumn)
        {
            int start = column;
            int columnCount = 1;

            if (PaintSelectionBorder && !sheetView.Models.IsAnyColumnViewIndexSet())
            {
                // With a Single selection policy and an operation mode other than ReadOnly or
                // Normal, the Contained and Intersected branches are skipped and the range stays
                // at the clicked column. IgnoreSpan is not gated by this flag.
                bool runtimeMode = sheetView.EffectiveSelectionPolicy == SelectionPolicy.Single &&
                    sheetView.EffectiveOperationMode != OperationMode.ReadOnly &&
                    sheetView.EffectiveOperationMode != OperationMode.Normal;

                // Contained takes the one span that covers the pressed header cell. A cell with no
                // span keeps the one-column default.
                if (cellSpanPolicy == CellSpanSelectionPolicy.Contained && !runtimeMode)
                {
                    CellRange span = null;
                    if (bFoot)
                    {
                        span = sheetView.Models.FootSpan.Find(row, column);
                    }
                    else
                    {
                        span = sheetView.Models.ColumnHeaderSpan.Find(row, column);
                    }
                    if (span != null)
                    {
                        start = span.Column;
                        columnCount = span.ColumnCount;
                    }

                }
                else if (cellSpanPolicy == CellSpanSelectionPolicy.Intersected && !runtimeMode)
                {
                    // dirty starts as the clicked column across every header or footer row, and
                    // grows as overlapping spans are absorbed into it.
                    CellRange dirty = bFoot ? new CellRange(0, column, sheetView.ColumnFooter.RowCount, 1) : new CellRange(0, column, sheetView.ColumnHeader.RowCount, 1);

                    System.Collections.IEnumerator itr = bFoot ? sheetView.Models.FootSpan.GetEnumerator(-1, -1, -1, -1)
                        : sheetView.Models.ColumnHeaderSpan.GetEnumerator(-1, -1, -1, -1);
                    List<CellRange> spans = new List<CellRange>();
                    while (itr.MoveNext())
                    {
                        CellRange cr = (CellRange)itr.Current;
                        if (cr != null)
                        {
                            // Each span is cloned before it is stretched over all header rows, so
                            // the span model's own ranges stay unchanged. After stretching, any
                            // span in a column band that touches dirty overlaps it, whichever
                            // header row the span sits on.
                            cr = cr.Clone2();
                            cr.Row = 0;
                            cr.RowCount = bFoot ? sheetView.ColumnFooter.RowCount : sheetView.ColumnHeader.RowCount;
                            spans.Add(cr);
                        }
                    }
                    // merge spans which intersects with dirty.
                    int bufCount = spans.Count;
                    // RemoveCovered runs repeatedly until a pass takes no span out of the list, so
                    // chains of spans are followed. Example: dirty at column 4 picks up a span
                    // over 3..4, which makes a span over 2..3 reachable on the next pass. The
                    // result is 2..4, and the pass after that changes nothing, so the loop ends.
                    while (spans.Count > 0)
                    {
                        dirty.RemoveCovered(spans);
                        if (bufCount == spans.Count)
                        {
                            break;
                        }
                        else
                        {
                            bufCount = spans.Count;
                        }
                    }

                    start = dirty.Column;
                    columnCount = dirty.ColumnCount;
                }
                else if (cellSpanPolicy == CellSpanSelectionPolicy.IgnoreSpan)
                {
                    // IgnoreSpan takes the caller's column as the start and keeps a count of 1.
                    start = ignoreSpanColumn;
                }
            }

            // If it exceeds Columncount, cut back.
            if (start + columnCount > sheetView.ColumnCount)
            {
                // Runs for every policy and keeps the range inside the sheet. Example: start 8 and
                // count 4 on a sheet with 10 columns gives a count of 10 - 8 = 2.
                columnCount = sheetView.ColumnCount - start;
            }

            // Row and row count of -1 make this a full-column range, which is what the selection
            // model is given.
            return new CellRange(-1, start, -1, columnCount);
        }

        /// <summary>
        /// Works out which rows a press on row-header column headerColumn at row selects, as a
        /// whole-row range with -1 for column and column count. Spans only apply when selection
        /// borders are painted, the preview row is hidden and no row view index is set. Otherwise
        /// the single clicked row is returned.
        /// </summary>
        private CellRange GetRowSpanRange(SheetView sheetView, int row, int headerColumn, int ignoreSpanRow)
        {
            int start = row;
            int rowCount = 1;

            if (PaintSelectionBorder && !sheetView.PreviewRowInfo.Visible && !sheetView.Models.IsAnyRowViewIndexSet())
            {
                // This flag is true for a Single selection policy, or for the RowMode or
                // MultiSelect operation modes. In any of those cases span widening is skipped. It
                // is not built the same way as the flag in the column version.
                bool runtimeMode = sheetView.EffectiveSelectionPolicy == SelectionPolicy.Single ||
                    sheetView.EffectiveOperationMode == OperationMode.RowMode ||
                    sheetView.EffectiveOperationMode == OperationMode.MultiSelect;

                if (cellSpanPolicy == CellSpanSelectionPolicy.Contained && !runtimeMode)
                {
                    // Contained takes the row span that covers the pressed row-header cell, if
                    // there is one.
                    CellRange span = sheetView.Models.RowSpan.Find(row, headerColumn);
                    if (span != null)
                    {
                        start = span.Row;
                        rowCount = span.RowCount;
                    }
                }
                else if (cellSpanPolicy == CellSpanSelectionPolicy.Intersected && !runtimeMode)
                {
                    // dirty is the clicked row across every row-header column. Each span is
                    // stretched across all those columns below, so any span whose row band touches
                    // this row overlaps dirty.
                    CellRange dirty = new CellRange(row, 0, 1, sheetView.RowHeader.ColumnCount);
                    System.Collections.IEnumerator itr = sheetView.Models.RowSpan.GetEnumerator(-1, -1, -1, -1);
                    List<CellRange> spans = new List<CellRange>();
                    while (itr.MoveNext())
                    {
                        CellRange cr = (CellRange)itr.Current;
                        if (cr != null)
                        {
                            cr = cr.Clone2();
                            cr.Column = 0;
                            cr.ColumnCount = sheetView.RowHeader.ColumnCount;
                            spans.Add(cr);
                        }
                    }
                    // merge spans which intersects with dirty.
                    int bufCount = spans.Count;
                    // The same repeated merge as for columns: absorbing one span can bring
                    // neighbouring spans into reach, and the loop stops after a pass that removes
                    // nothing.
                    while (spans.Count > 0)
                    {
                        dirty.RemoveCovered(spans);
                        if (bufCount == spans.Count)
                        {
                            break;
                        }
                        else
                        {
                            bufCount = spans.Count;
                        }
                    }

                    start = dirty.Row;
                    rowCount = dirty.RowCount;
                }
                else if (cellSpanPolicy == CellSpanSelectionPolicy.IgnoreSpan)
                {
                    // IgnoreSpan takes the caller's row as the start, with a count of 1.
                    start = ignoreSpanRow;
                }

                // If it exceeds Rowcount, cut back.
                if (start + rowCount > sheetView.RowCount)
                {
                    // Here the clamp runs only inside the policy block. Example: start 18 and
                    // count 5 on a sheet with 20 rows gives a count of 2. When the block is
                    // skipped, the one-row default is returned as it is.
                    rowCount = sheetView.RowCount - start;
                }
            }

            // Column and column count of -1 make this a full-row range.
            return new CellRange(start, -1, rowCount, -1);
        }

        /// <summary>
        /// Selects whole columns for a press on a column header or footer, unless an existing
        /// whole-column selection already covers the press while the selection is shift-anchored.
        /// Selection models that can report changes get the span-widened range. Other models get
        /// only the clicked column. Under the Intersected policy the active cell then moves to row
        /// 0 of the range's first column, or that position is held in anchorRow2/anchorColumn2
        /// while a modeless form is showing.
        /// </summary>
        private void SelectColumnFromHeader(SheetView sheetView, int activeRow, int activeColumn, int column, bool bFoot, int ignoreSpanColumn)
        {
            bool selected = false;

            // While a modeless form is showing, the view's own selection model is used instead of
            // the sheet's, here and in every later step.
            FarPoint.Win.Spread.Model.ISheetSelectionModel selModel = 
                this.IsModelessFormShowing ? this.SelectionModel : sheetView.SelectionModel;

            // Only a shift-anchored press with an active column checks for an existing covering
            // selection. Every other press always reselects.
            if (activeColumn != -1 && IsShiftAnchored)
            {
                bool multiHead = cellSpanPolicy != CellSpanSelectionPolicy.IgnoreSpan;
                CellRange spCR = null;
                // If ColumnHaeder is multiple, get range of their ColumnSpan position which intersects with the cell of mouse point.
                if (multiHead && sheetView.ColumnHeader.RowCount > 1)
                {
                    // The span under the pointer comes from the footer or header span model. spCR
                    // then stands for all of its columns across all rows.
                    CellRange span = bFoot ? sheetView.ColumnFooterSpanModel.Find(activeRow, column) : sheetView.ColumnHeaderSpanModel.Find(activeRow, column);
                    if (span != null)
                    {
                        spCR = new CellRange(-1, span.Column, -1, span.ColumnCount);
                    }
                }

                int count = selModel.Count;
                for (int i = 0; i < count; i++)
                {
                    CellRange range = selModel[i];
                    // Without a span, a selection counts as covering when it is whole-column (row
                    // and row count -1) and includes the column. With a span, the selection must
                    // contain the whole span. Example: a selection over columns 2..5 with row -1
                    // contains a span over 3..4.
                    if ((spCR == null && (((range.Column <= column) && (column < (range.Column + range.ColumnCount))) && ((range.Row == -1) && (range.RowCount == -1)))) || ((spCR != null) && (range.Contains(spCR))))
                    {
                        selected = true;
                        break;
                    }
                }
            }
            if (!selected)
            {
                // The range is computed once, then used both for the selection and, under
                // Intersected, for the active cell.
                CellRange cr = GetColumnSpanRange(sheetView, activeRow, column, bFoot, ignoreSpanColumn);

                if (selModel is FarPoint.Win.Spread.Model.INotifySelectionChanged)
                {
                    // 'Selection Changed' occurs before the cell selection processing completes.
                    // So communicate column selections to next mouse move processing,
                    // otherwise column selections might be overwritten by mouse move processing.
                    GrapeCity.Spreadsheet.Reference r;
                    // If a merged cell starting at row 0 of this column runs down to the last row,
                    // the range becomes the union of the merge's columns and the computed range.
                    // Example: range 4..4 and merge 3..5 give col 3 and col2 5, so the range
                    // starts at 3 with 5 - 3 + 1 = 3 columns.
                    if (((GrapeCity.Spreadsheet.LayoutManager)sheetView.Worksheet.Layout).FindMergedCell(0, column, out r) && r.Row2 == sheetView.RowCount - 1)
                    {
                        int col = Math.Min(r.Column, cr.Column);
                        int col2 = Math.Max(r.Column2, cr.Column2);
                        cr = new CellRange(-1, col, -1, col2 - col + 1);
                    }
                    // The model's report of whether the selection changed replaces whatever
                    // selectionChanged held before.
                    selectionChanged = ((INotifySelectionChanged)selModel).SetSelection(-1, cr.Column, -1, cr.ColumnCount);
                }
                else
                {
                    // A model that cannot report changes gets only the clicked column, with no
                    // span widening and no merge check.
                    selModel.SetSelection(-1, column, -1, 1);
                }

                if (cellSpanPolicy == CellSpanSelectionPolicy.Intersected)
                {
                    // With a modeless form showing, the new anchor is only recorded and the active
                    // cell is left alone.
                    if (this.IsModelessFormShowing)
                    {
                        anchorRow2 = 0;
                        anchorColumn2 = cr.Column;
                        return;
                    }
                    sheetView.SetActiveCell(0, cr.Column, false);
                }
            }
        }

        /// <summary>
        /// Returns the whole-column range a header drag at index should work with. The single
        /// column is returned for a group-bar column drag at a valid index, for edit overflow, when
        /// column selection blocks are off, or for the listed select and row operation modes.
        /// Otherwise an already selected column yields the whole-column selection that contains it,
        /// or the single column when the selection is not shift-anchored. The result is null when
        /// there is no sheet, when the column is not selected, or when no containing whole-column
        /// selection is found.
        /// </summary>
        private CellRange GetColumnSelection(int index)
        {
            CellRange cr = null;
            SheetView sv = GetSheetView();
            if (sv == null)
            {
                return null;
            }

            if ((index >= 0 && GroupBarVisible && columnDragging)
                 || EffectiveAllowEditOverflow
                 || (SelectionBlockFlags & SelectionBlockOptions.Columns) == 0
                 || sv.EffectiveOperationMode == OperationMode.RowMode
                 || sv.EffectiveOperationMode == OperationMode.MultiSelect
                 || sv.EffectiveOperationMode == OperationMode.ExtendedSelect
                 || sv.EffectiveOperationMode == OperationMode.SingleSelect)
            {
                cr = new CellRange(-1, index, -1, 1);
            }
            else if (sv.SelectionModel.IsSelected(-1, index))
            {

                CellRange[] selections = sv.GetSelections();
                if (selections != null && IsShiftAnchored)
                {
                    foreach (CellRange temp in selections)
                    {
                        // Only whole-column selections, with Row and RowCount of -1, that span
                        // index qualify. The first match wins.
                        if (temp.Column <= index && index < temp.Column + temp.ColumnCount
                            && temp.Row == -1 && temp.RowCount == -1)
                        {
                            cr = temp;
                            break;
                        }
                    }
                }
                else
                {
                    cr = new CellRange(-1, index, -1, 1);
                }

                // With more than one selection present, the sheet is cut back to just the chosen
                // block.
                if (sv.SelectionModel.Count > 1 && cr != null)
                {
                    sv.ClearSelection();
                    sv.AddSelection(cr.Row, cr.Column, cr.RowCount, cr.ColumnCount);
                }
            }

            return cr;
        }
        
        /// <summary>
        /// Row form of SelectColumnFromHeader. index is the row-header column pressed and row is
        /// the pressed row. The covering check here depends on IsBoxDragging rather than on shift
        /// anchoring.
        /// </summary>
        private void SelectRowFromHeader(SheetView sheetView, int index, int activeRow, int row, int ignoreSpanRow)
        {
            bool selected = false;

            FarPoint.Win.Spread.Model.ISheetSelectionModel selModel =
                this.IsModelessFormShowing ? this.SelectionModel : sheetView.SelectionModel;

            if (activeRow != -1 && IsBoxDragging)
            {
                bool multiHead = cellSpanPolicy != FarPoint.Win.Spread.CellSpanSelectionPolicy.IgnoreSpan;
                CellRange spCR = null;
                // If RowHeader is multiple, get range of their RowSpan position which intersects with the cell of mouse point.
                if (multiHead && sheetView.RowHeader.ColumnCount > 1)
                {
                    // Finds the row-header span under the pointer, then expresses its rows as a
                    // full-row range so it can be compared with the existing selections.
                    CellRange span = sheetView.RowHeaderSpanModel.Find(row, index);
                    if (span != null)
                    {
                        spCR = new CellRange(span.Row, -1, span.RowCount, -1);
                    }
                }

                int count = selModel.Count;
                for (int i = 0; i < count; i++)
                {
                    CellRange range = selModel[i];
                    // A selection covers the press when it is whole-row and includes row, or when
                    // it contains the whole row span.
                    if ((spCR == null && (((range.Row <= row) && (row < (range.Row + range.RowCount))) && ((range.Column == -1) && (range.ColumnCount == -1)))) || ((spCR != null) && range.Contains(spCR)))
                    {
                        selected = true;
                        break;
                    }
                }
            }
            if (!selected)
            {
                CellRange range = GetRowSpanRange(sheetView, row, index, ignoreSpanRow);
                // The range can have a zero row count, for example when the IgnoreSpan start
                // equals the sheet's row count. Nothing is selected then.
                if (range.RowCount != 0 && range.ColumnCount != 0)
                {
                    if (selModel is FarPoint.Win.Spread.Model.INotifySelectionChanged)
                    {
                        GrapeCity.Spreadsheet.Reference r;
                        // If a merged cell starting in column 0 of this row runs across to the
                        // last column, the row range becomes its union with the merge's rows.
                        // Example: range 6..6 and merge 5..7 give rows 5..7, a count of 3.
                        if (((GrapeCity.Spreadsheet.LayoutManager)sheetView.Worksheet.Layout).FindMergedCell(row, 0, out r) && r.Column2 == sheetView.ColumnCount - 1)
                        {
                            int row2 = Math.Min(range.Row, r.Row);
                            int row2_ = Math.Max(range.Row2, r.Row2);
                            range = new CellRange(row2, -1, row2_ - row2 + 1, -1);
                        }
                        // This is ORed into selectionChanged, so a true value set earlier is kept.
                        selectionChanged |= ((INotifySelectionChanged)selModel).SetSelection(range.Row, -1, range.RowCount, -1);
                    }
                    else
                    {
                        // Without change notification, only the pressed row is selected.
                        selModel.SetSelection(row, -1, 1, -1);
                    }

                    // Unlike the column version, every policy except IgnoreSpan moves the active
                    // cell, to column 0 of the range's first row, or records that position while a
                    // modeless form is showing.
                    if (cellSpanPolicy != CellSpanSelectionPolicy.IgnoreSpan)
                    {
                        if (this.IsModelessFormShowing)
                        {
                            anchorRow2 = range.Row;
                            anchorColumn2 = 0;
                            return;
                        }
                        sheetView.SetActiveCell(range.Row, 0, false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the whole-row range a row-header drag at index should use. The choice follows
        /// the view's own OperationMode rather than the sheet's effective mode, and ExtendedSelect
        /// is not among the modes that force a single row. An already selected row yields its
        /// containing whole-row selection while box dragging, otherwise the single row. Null is
        /// returned when there is no sheet, when the row is not selected, or when nothing matches.
        /// </summary>
        private CellRange GetRowSelection(int index)
        {
            CellRange cr = null;
            SheetView sv = GetSheetView();
            if (sv == null)
            {
                return null;
            }

            if (EffectiveAllowEditOverflow
                || this.OperationMode == OperationMode.RowMode
                || this.OperationMode == OperationMode.MultiSelect
                || this.OperationMode == OperationMode.SingleSelect
                || (SelectionBlockFlags & SelectionBlockOptions.Rows) == 0
                )
            {
                cr = new CellRange(index, -1, 1, -1);
            }
            else if (sv.SelectionModel.IsSelected(index, -1))
            {

                CellRange[] selections = sv.GetSelections();
                if (selections != null && IsBoxDragging)
                {
                    foreach (CellRange temp in selections)
                    {
                        // Only whole-row selections, with Column and ColumnCount of -1, that
                        // contain index qualify.
                        if (temp.Column == -1 && temp.ColumnCount == -1
                            && temp.Row <= index && index < temp.Row + temp.RowCount)
                        {
                            cr = temp;
                            break;
                        }
                    }
                }
                else
                {
                    cr = new CellRange(index, -1, 1, -1);
                }

                // Several selections are cut down to the chosen block alone, as in
                // GetColumnSelection.
                if (sv.SelectionModel.Count > 1 && cr != null)
                {
                    sv.ClearSelection();
                    sv.AddSelection(cr.Row, cr.Column, cr.RowCount, cr.ColumnCount);
                }

            }

            return cr;
        }

        /// <summary>
        /// Redraws the comment popup and the bottom panel, each only when it exists and is visible.
        /// </summary>
        private void RefreshScrollPanels()
        {
            AutoHidePopup popup = this.commentPopup;
            if (popup != null && popup.Visible)
            {
                popup.Refresh();
            }
            popup = bottomPanel;
            if (popup != null && popup.Visible)
            {
                popup.Refresh();
            }
        }

        /// <summary>
        /// With force, which is the default, both popups are hidden at once. Otherwise, visible
        /// popups with auto-hide turned on are only scheduled to hide. Pointer movement calls this
        /// path through UpdateMouseCursor.
        /// </summary>
        internal void UpdatePanelState(bool force = true)
        {
            if (force)
            {
                this.commentPopup?.HidePopup();
                this.bottomPanel?.HidePopup();
                return;
            }

            AutoHidePopup popup = this.commentPopup;
            if (popup != null && popup.Visible && popup.AutoHideEnabled)
            {
                popup.ScheduleHide();
            }
            popup = bottomPanel;
            if (popup != null && popup.Visible && popup.AutoHideEnabled)
            {
                popup.ScheduleHide();
            }

        }

        /// <summary>
        /// Chooses the pointer cursor from what lies under the mouse. First comes the special case
        /// of a zero-height first row. Then a row resize handle gives the split cursor and a column
        /// resize handle gives the expand cursor. Any other spot gives the default cursor. Each one
        /// falls back to the matching system cursor when no custom cursor is set.
        /// </summary>
        private void UpdateMouseCursor(MouseEventArgs e)
        {
            SheetView sheetView = GetSheetView();
            if ((sheetView == null))
            {
                return;
            }

            // The tip is hidden when either of the two indexes differs from
            // HitTestHorizontalOffset and the action button is visible.
            if (currentSheetIndex != HitTestHorizontalOffset || currentColumnIndex != HitTestHorizontalOffset)
            {
                if (ActionButton.Visible) { HideTip(); }
            }

            // The false argument only schedules auto-hide for the popups, so they are not closed
            // on every movement.
            UpdatePanelState(false);

            // If the point where the cursor is located is adjacent to the border of the first visible row
            // whose height is zero, turn the cursor so that the row height can be resized.
            if (this.Parent != null)
            {
                // Hidden rows, and zero-height rows that cannot be resized, are skipped. Only the
                // first row that remains is tested. Example: with row 0 hidden and row 1 at zero
                // height but sizeable, row 1 is tested through FindRowResizeAt. If row 1 has
                // height 20, the loop ends with no change.
                for (int i = 0; i < sheetView.RowCount; i++)
                {
                    if (!sheetView.GetRowVisible(i) || (sheetView.GetRowHeight(i) == 0 && !sheetView.GetRowSizeable(i)))
                    {
                        continue;
                    }

                    if (sheetView.GetRowHeight(i) == 0)
                    {
                        if (FindRowResizeAt(0, e.Y) != null)
                        {
                            spreadControl.Cursor = SplitCursor != null ? SplitCursor : Cursors.HSplit;
                            return;
                        }
                    }
                    break; // Only the first visible and resizable row is needed.
                }
            }
            
            // The two handles are looked up separately. When both are hit, the row handle decides
            // the cursor.
            bool hitRow = (FindRowResizeHandleAt(e.Y) != null);
            bool hitColumn = (FindColumnResizeHandle(e.X) != null);

            if (hitRow)
            {
                spreadControl.Cursor = SplitCursor != null ? SplitCursor : Cursors.HSplit;
            }
            else if (hitColumn)
            {
                spreadControl.Cursor = expandCursor != null ? expandCursor : Cursors.VSplit;
            }
            else
            {
                spreadControl.Cursor = defaultCursor != null ? defaultCursor : Cursors.Arrow;
            }

            // The footer corner is invalidated after every cursor update that gets this far.
            InvalidateFooterCorner();
        }

        /// <summary>
        /// Handles a press on a cell. A left press first tries the touch strip. If no strip is
        /// shown and the area is None, Row or Column, the press stops any selection in progress,
        /// refuses cells that cannot take focus, raises leave-cell, starts cell selecting and
        /// raises enter-cell. A right press on the selection follows the same path. A right press
        /// elsewhere skips the style check and afterwards shows the cell strip if the point now
        /// lies on a selection.
        /// </summary>
        private void HandleMouseDown(MouseEventArgs e, int rowViewport, int columnViewport, TouchStripShowingArea showingArea, int row, int column)
        {
            SheetView sheetView = GetSheetView();

            if (e.Button == MouseButtons.Left)
            {
                bool result = ShowTouchStripAt(e.Location, showingArea);
                if (result == false)
                {
                    if (showingArea == TouchStripShowingArea.None
                        || showingArea == TouchStripShowingArea.Row
                        || showingArea == TouchStripShowingArea.Column)
                    {
                        StopAllSelecting();

                        StyleInfo styleInfo = GetCellStyleInfo(sheetView, row, column);
                        // The press is ignored when the cell cannot take focus, or when edit
                        // overflow is in effect and the cell is either locked on a protected sheet
                        // or has no editor.
                        if (!styleInfo.CanFocus || (styleInfo.Locked && sheetView.Protect && EffectiveAllowEditOverflow) || (styleInfo.Editor == null && EffectiveAllowEditOverflow))
                        {
                            return;
                        }

                        // Selection only starts when IsLayoutSuspended is false. StopAllSelecting
                        // reads the same flag as meaning that a cell selection is in progress.
                        if (!IsLayoutSuspended)
                        {
                            bool enterCell = false;

                            // A true result means a leave-cell handler cancelled the move, so no
                            // selection starts and enter-cell is not raised.
                            if (ProcessCellSelectionChange(sheetView, ref row, ref column, ref enterCell))
                            {
                                return;
                            }

                            // Cell selecting starts at the row and column that the leave-cell
                            // handler may have changed through its ref arguments.
                            StartCellSelecting(rowViewport, columnViewport, row, column);

                            if (enterCell)
                            {
                                spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                                return;
                            }

                        }
                    }
                }

            }
            else if (e.Button == MouseButtons.Right)
            {
                if (IsTouchPointOnSelection(e.X, e.Y))
                {
                    bool result = ShowTouchStripAt(e.Location, showingArea);
                    if (result == false)
                    {
                        if (showingArea == TouchStripShowingArea.None
                            || showingArea == TouchStripShowingArea.Row
                            || showingArea == TouchStripShowingArea.Column)
                        {
                            StopAllSelecting();

                            StyleInfo styleInfo = GetCellStyleInfo(sheetView, row, column);
                            if (!styleInfo.CanFocus || (styleInfo.Locked && sheetView.Protect && EffectiveAllowEditOverflow) || (styleInfo.Editor == null && EffectiveAllowEditOverflow))
                            {
                                return;
                            }

                            if (!IsLayoutSuspended)
                            {
                                bool enterCell = false;

                                if (ProcessCellSelectionChange(sheetView, ref row, ref column, ref enterCell))
                                {
                                    return;
                                }

                                StartCellSelecting(rowViewport, columnViewport, row, column);

                                if (enterCell)
                                {
                                    spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                                    return;
                                }
                            }

                        }
                    }
                }
                else if (showingArea == TouchStripShowingArea.None 
                    || showingArea == TouchStripShowingArea.Row
                    || showingArea == TouchStripShowingArea.Column)
                {
                    StopAllSelecting();
                    if (!IsLayoutSuspended)
                    {
                        bool enterCell = false;

                        if (ProcessCellSelectionChange(sheetView, ref row, ref column, ref enterCell))
                        {
                            return;
                        }

                        StartCellSelecting(rowViewport, columnViewport, row, column);

                        if (enterCell)
                        {
                            spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                        }
                    }

                    // The touch strip is shown only after selection has begun, and only if the
                    // press now lies on a selection.
                    if (IsTouchPointOnSelection(e.X, e.Y))
                    {
                        ShowTouchStripAt(e.Location, TouchStripShowingArea.Cell);
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a press moves to another cell and, if so, raises leave-cell. In
        /// ExtendedSelect, MultiSelect and SingleSelect the column is compared with
        /// lastActiveColumn instead of the active column. The handler can change row and column
        /// through ref. The result is true when the handler cancels. Otherwise enterCell is set so
        /// the caller raises enter-cell later.
        /// </summary>
        private bool ProcessCellSelectionChange(FarPoint.Win.Spread.SheetView sheetView, ref int row, ref int column, ref bool enterCell)
        {
            OperationMode operationMode = this.OperationMode;
            bool isSelectMode = (operationMode == OperationMode.ExtendedSelect || operationMode == OperationMode.MultiSelect || operationMode == OperationMode.SingleSelect);
            if ((!isSelectMode && sheetView.ActiveColumnIndex != column) || (isSelectMode && column != lastActiveColumn) || sheetView.ActiveRowIndex != row)
            {
                // lastActiveColumn is updated before the event is raised, so it changes even when
                // the handler cancels.
                lastActiveColumn = column;
                if (spreadControl.RaiseLeaveCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref row, ref column))
                {
                    return true;
                }
                enterCell = true;
            }

            return false;
        }

        /// <summary>
        /// Prepares a column-header press, aiming at the column's first visible row. started
        /// becomes true once the target differs from the active cell, selection blocks are on and
        /// edit overflow is off. In Normal or ReadOnly mode, with column blocks on and Shift not
        /// the only modifier held, leave-cell is raised: a cancel clears started, otherwise true is
        /// returned so the caller raises enter-cell. Every other case returns false.
        /// </summary>
        private bool TryBeginColumnSelection(SheetView sheetView, ref int column, ref bool started)
        {
            int row = FindVisibleRowForward(0, false);

            if (sheetView.RowCount > 0)
            {
                if ((sheetView.ActiveColumnIndex != column) || (sheetView.ActiveRowIndex != row))
                {
                    if (SelectionBlockFlags != SelectionBlockOptions.None && !EffectiveAllowEditOverflow)
                    {
                        started = true;

                        Keys modifierKeys = Control.ModifierKeys;
                        switch (this.OperationMode)
                        {
                            case OperationMode.Normal:
                            case OperationMode.ReadOnly:
                                if ((SelectionBlockFlags & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns && modifierKeys != Keys.Shift)
                                {
                                    started = !spreadControl.RaiseLeaveCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref row, ref column);
                                    return started;
                                }
                                break;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Row form of TryBeginColumnSelection, aiming at the first visible column. It also does
        /// nothing while a modeless form is showing. In ExtendedSelect, MultiSelect, RowMode and
        /// SingleSelect it raises leave-cell with no check on blocks or keys.
        /// </summary>
        private bool TryBeginRowSelection(SheetView sheetView, ref int row, ref bool started)
        {
            int column = GetFirstVisibleColumn();

            if (sheetView.ColumnCount > 0)
            {
                if ((sheetView.ActiveColumnIndex != column) || (sheetView.ActiveRowIndex != row))
                {
                    if (SelectionBlockFlags != SelectionBlockOptions.None && !IsModelessFormShowing && !EffectiveAllowEditOverflow)
                    {
                        started = true;

                        Keys modifierKeys = Control.ModifierKeys;
                        switch (this.OperationMode)
                        {
                            case OperationMode.Normal:
                            case OperationMode.ReadOnly:
                                if ((SelectionBlockFlags & SelectionBlockOptions.Rows) == SelectionBlockOptions.Rows && modifierKeys != Keys.Shift)
                                {
                                    started = !spreadControl.RaiseLeaveCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref row, ref column);
                                    return started;
                                }
                                break;

                            case OperationMode.ExtendedSelect:
                            case OperationMode.MultiSelect:
                            case OperationMode.RowMode:
                            case OperationMode.SingleSelect:
                                started = !spreadControl.RaiseLeaveCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref row, ref column);
                                return started;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Mouse entry point. It passes true for rowSelecting, so the touch strip is always tried
        /// before any selection starts.
        /// </summary>
        internal void ProcessSelectionMouse(System.Drawing.Point location, int viewportIndex, int index, TouchStripShowingArea showingArea, bool rowOrColumn, int mouse, bool header)
        {
            ProcessSelectionGesture(location, viewportIndex, index, showingArea, rowOrColumn, true, mouse, header);
        }
        /// <summary>
        /// Handles a press on a header. rowOrColumn true takes the column-selection path, and false
        /// takes the row path through ForwardRowResize. The mouse value is stored first as the
        /// anchor, or as the cached span row for a column press outside the row header. Three
        /// variants follow. With rowSelecting, a shown touch strip suppresses selection. Otherwise,
        /// when the row or column is already fully selected, the strip is tried first. In the
        /// remaining case selection runs and the strip appears afterwards if the target is then
        /// fully selected.
        /// </summary>
        internal void ProcessSelectionGesture(Point location, int viewportIndex, int index, TouchStripShowingArea showingArea, bool rowOrColumn, bool rowSelecting, int mouse, bool isRowHeader)
        {
            InvalidateHoveredHeader();
            if (rowOrColumn)
            {
                if (isRowHeader)
                {
                    anchorColumn = mouse;
                }
                else
                {
                    this.cachedSpanRow = mouse;
                }
                // cachedSpanValid is set only for a column press that comes from the row header.
                cachedSpanValid = isRowHeader;
            }
            else
            {
                this.anchorRow = mouse;
            }

            SheetView sheetView = GetSheetView();
            if (rowSelecting)
            {
                bool result = ShowTouchStripAt(location, showingArea);
                if (result == false)
                {
                    if (rowOrColumn)
                    {
                        StopAllSelecting();

                        // When row header or column header has the mouse, do not allow 2nd contact of mouse event.
                        if (!isColumnSelecting)
                        {
                            bool started = false;
                            bool enterCell = TryBeginColumnSelection(sheetView, ref index, ref started);
                            // started can be true even when enter-cell is not raised, as in the
                            // select modes of TryBeginColumnSelection, so the two flags are
                            // checked separately.
                            if (started)
                            {
                                StartColumnSelecting(viewportIndex, index);
                            }

                            if (enterCell)
                            {
                                spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                                return;
                            }
                        }
                    }
                    else
                    {
                        StopAllSelecting();

                        // When row header or column header has the mouse, do not allow 2nd contact of mouse event.
                        if (!this.isRowSelecting2)
                        {
                            bool started = false;

                            bool enterCell = TryBeginRowSelection(sheetView, ref index, ref started);
                            // MultiSelect forwards to row handling even when no selection was
                            // started.
                            if (started || this.OperationMode == OperationMode.MultiSelect)
                            {
                                ForwardRowResize(viewportIndex, index);
                            }

                            if (enterCell)
                            {
                                spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                                return;
                            }
                        }
                    }

                }
            }
            else
            {
                // Here the touch strip takes priority only when the row or column at index is
                // already fully selected.
                if (IsRowOrColumnFullySelected(index, !rowOrColumn))
                {
                    bool result = ShowTouchStripAt(location, showingArea);
                    if (result == false)
                    {
                        if (rowOrColumn)
                        {
                            StopAllSelecting();

                            // When row header or column header has the mouse, do not allow 2nd contact of mouse event.
                            if (!isColumnSelecting)
                            {
                                bool started = false;
                                bool enterCell = TryBeginColumnSelection(sheetView, ref index, ref started);
                                if (started)
                                {
                                    StartColumnSelecting(viewportIndex, index);
                                }

                                if (enterCell)
                                {
                                    spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                                    return;
                                }
                            }
                        }
                        else
                        {
                            StopAllSelecting();

                            // When row header or column header has the mouse, do not allow 2nd contact of mouse event.
                            if (!this.isRowSelecting2)
                            {
                                bool started = false;
                                bool enterCell = TryBeginRowSelection(sheetView, ref index, ref started);
                                if (started || this.OperationMode == OperationMode.MultiSelect)
                                {
                                    ForwardRowResize(viewportIndex, index);
                                }

                                if (enterCell)
                                {
                                    spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                                    return;
                                }
                            }
                        }

                    }
                }
                else
                {
                    // If the target was not already fully selected, the selection runs first and
                    // the check is repeated afterwards. This version does not return after raising
                    // enter-cell, so the strip check that follows still runs.
                    if (rowOrColumn)
                    {
                        StopAllSelecting();

                        // When row header or column header has the mouse, do not allow 2nd contact of mouse event.
                        if (!isColumnSelecting)
                        {
                            bool started = false;
                            bool enterCell = TryBeginColumnSelection(sheetView, ref index, ref started);
                            if (started)
                            {
                                StartColumnSelecting(viewportIndex, index);
                            }

                            if (enterCell)
                            {
                                spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                            }
                        }
                    }
                    else
                    {
                        StopAllSelecting();

                        // When row header or column header has the mouse, do not allow 2nd contact of mouse event.
                        if (!this.isRowSelecting2)
                        {
                            bool started = false;
                            bool enterCell = TryBeginRowSelection(sheetView, ref index, ref started);
                            if (started || this.OperationMode == OperationMode.MultiSelect)
                            {
                                ForwardRowResize(viewportIndex, index);
                            }

                            if (enterCell)
                            {
                                spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                            }
                        }
                    }

                    // Selection has just run, so the same index may now count as fully selected
                    // and get its touch strip.
                    if(IsRowOrColumnFullySelected(index, !rowOrColumn))
                    {
                        ShowTouchStripAt(location, showingArea);
                    }
                }
            }
        }

        /// <summary>
        /// Ends every kind of selection that may be in progress: a cell selection when
        /// IsLayoutSuspended is set, then a pending row selection by committing it, then a column
        /// selection. The press handlers call this before starting a new selection, so that two
        /// selections never run at once.
        /// </summary>
        internal void StopAllSelecting()
        {
            if (IsLayoutSuspended)
            {
                this.StopCellSelecting();
            }

            if (this.isRowSelecting2)
            {
                this.CommitSelectionChange();
            }

            if (isColumnSelecting)
            {
                StopColumnSelecting();
            }
        }
    }
}
#pragma warning restore SYSLIB0051
