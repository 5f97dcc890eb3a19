using System;
using System.Collections.Generic;

namespace FarPoint.Win.Spread {
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Chart;

    public partial class SpreadView {

        /// <summary>
        /// In SingleSelect mode with nothing selected, MoveActiveRowBy gets a delta of 0 instead of
        /// 1. In every other case it gets a delta of 1.
        /// </summary>
        private void MoveToNextRow(){
            SheetView sheetView = GetSheetView();
            // The row move runs between MarkInvalidated and FlushPendingInvalidations(false). Keep
            // the two calls paired around any new move logic added here.
            MarkInvalidated();
            if (sheetView != null && (sheetView.OperationModeInternal == OperationMode.SingleSelect && sheetView.SelectionCount==0)){
                MoveActiveRowBy(0, false,false);
            }else{
                MoveActiveRowBy(1, false,false);
            }
            FlushPendingInvalidations(false);
        }

        /// <summary>
        /// Moves up by the row count that CountRowsFromBottom reports for the active row pane,
        /// measured from the active row. For example, a result of 12 gives a delta of -12.
        /// </summary>
        private void PageUp() {
            SheetView sheetView = GetSheetView();
            MarkInvalidated();
            if (sheetView != null) {
                MoveActiveRowBy(-CountRowsFromBottom(GetActiveRowPaneIndex(), sheetView.ActiveRowIndex), false,false);
            }
            FlushPendingInvalidations(false);
        }

        /// <summary>
        /// Moves down by the number of rows CountVisibleRows reports for the active row pane,
        /// starting at the active row. For example, 20 visible rows give a delta of +20.
        /// </summary>
        private void PageDown(){
            SheetView sheetView=GetSheetView();
            MarkInvalidated();
            if(sheetView!=null){
                MoveActiveRowBy(CountVisibleRows(GetActiveRowPaneIndex(), sheetView.ActiveRowIndex),false,false);
            }
            FlushPendingInvalidations(false);
        }

        /// <summary>
        /// The delta is the negative of the active row index, so the move always aims at row 0. For
        /// example, active row 7 gives -7.
        /// </summary>
        private void MoveToFirstRow(){
            SheetView sheetView=GetSheetView();
            if(sheetView!=null){
                MoveActiveRowBy(-sheetView.ActiveRowIndex, false,false);
            }
        }

        /// <summary>
        /// The delta is RowCount - 1 - ActiveRowIndex. For example, 100 rows with active row 7 give
        /// +92, which lands on row 99.
        /// </summary>
        private void MoveToLastRow(){
            SheetView sheetView=GetSheetView();
            if(sheetView!=null){
                MoveActiveRowBy(sheetView.RowCount-1-sheetView.ActiveRowIndex,false,false);
            }
        }

        /// <summary>
        /// Aims at row NonEmptyRowCount - 1. For example, NonEmptyRowCount 10 with active row 3
        /// gives +6. When the active row is already below that row, the delta is negative and the
        /// move goes upward.
        /// </summary>
        private void MoveToLastNonEmptyRow2(){
            SheetView sheetView=GetSheetView();
            if(sheetView!=null){
                MoveActiveRowBy(sheetView.NonEmptyRowCount-1-sheetView.ActiveRowIndex,false,false);
            }
        }

        /// <summary>
        /// Calls MoveActiveRowBy with a zero delta and its second flag set to true. It does not
        /// check for a sheet view itself.
        /// </summary>
        private void ExtendRowSelectionToStart() {
            MoveActiveRowBy(0, true, false);
        }

        /// <summary>
        /// Selects the whole active row, meaning column -1, that is, all columns. In MultiSelect
        /// mode the row is added to the existing selection; otherwise it replaces the selection.
        /// The new active cell is column 0 of that row. Each early return leaves the selection
        /// unchanged and raises no SelectionChanged.
        /// </summary>
        private void SelectActiveRow() {
            SheetView sheetView=GetSheetView();
            if (sheetView!=null) {
                // A permanent edit mode blocks row selection in every operation mode.
                if (EditModePermanentInternal) return;

                // Only the Normal and ReadOnly modes require the Rows selection-block option.
                // Other operation modes skip this check.
                if (sheetView.OperationModeInternal == OperationMode.Normal || sheetView.OperationModeInternal == OperationMode.ReadOnly) {
                    if ((SelectionBlockOptionsInternal & SelectionBlockOptions.Rows) != SelectionBlockOptions.Rows) {
                        return;
                    }
                }

                // An open editor must close successfully first. If StopCellEditing returns false,
                // the command is dropped before any selection event is raised.
                if (EditMode) {
                    if (!StopCellEditing()) {
                        return;
                    }
                }

                // Nothing happens when the active row is already selected as a full row.
                if (!sheetView.SelectionModel.IsSelected(sheetView.ActiveRowIndex, -1)) {
                    // span is the RowCount of the last selection range that contains the active
                    // cell, because later matches overwrite earlier ones; it defaults to 1. It
                    // affects only the range proposed to SelectionChanging. For example, if the
                    // active cell is on row 5 inside a range covering rows 4 to 6, the proposal is
                    // (5, -1, 3, -1).
                    int span = 1;
                    foreach (CellRange range in sheetView.GetSelections()) {
                        if (range.Contains(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex)) {
                            span = range.RowCount;
                        }
                    }
                    // A handler that returns true cancels the command before the active cell
                    // changes.
                    if (Owner.RaiseSelectionChanging(this, new CellRange(sheetView.ActiveRowIndex, -1, span, -1), sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex)) {
                        return;
                    }
                    // row and column are the intended new active cell. They are passed by ref to
                    // RaiseLeaveCell, so a handler can redirect them before SetActiveCell uses
                    // them.
                    int row = sheetView.ActiveRowIndex;
                    int column = 0;
                    // The row stays the same, so the cell changes only when the active column is
                    // not already 0. LeaveCell and EnterCell are raised only in that case.
                    bool rowNumberRenderer = column != sheetView.ActiveColumnIndex;
                    // A LeaveCell handler that returns true cancels the command, even though
                    // SelectionChanging already passed.
                    if (rowNumberRenderer && this.spreadControl.RaiseLeaveCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref row, ref column)) {
                        return;
                    }


                    // In MultiSelect mode the branches below call AddSelection to keep earlier
                    // ranges. Every other mode calls SetSelection, which replaces them.
                    bool cmdKeySelect = sheetView.OperationModeInternal == OperationMode.MultiSelect;

                    bool handled = false;
                    // Only the most recent selection range is inspected, and only when it contains
                    // the active cell.
                    int t = sheetView.SelectionModel.Count;
                    if (t > 0) {
                        int index = t - 1;
                        CellRange range = sheetView.SelectionModel[index];
                        if (range.Contains(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex)) {
                            // A Row of -1 means the last range spans all rows. When the Sheet
                            // block option is off, this selects every row explicitly as (0, -1,
                            // RowCount, -1); with 50 rows, that is rows 0 to 49.
                            if (range.Row == -1 && (SelectionBlockOptionsInternal & SelectionBlockOptions.Sheet) != SelectionBlockOptions.Sheet) {
                                sheetView.SetActiveCell(row, column, false);
                                if (cmdKeySelect) {
                                    sheetView.SelectionModel.AddSelection(0, -1, sheetView.RowCount, -1);
                                } else {
                                    sheetView.SelectionModel.SetSelection(0, -1, sheetView.RowCount, -1);
                                }
                                handled = true;
                            } else {
                                // This turns the rows of the last range into full rows. For
                                // example, rows 4 to 6 by columns 2 to 3 becomes rows 4 to 6 by
                                // all columns. It is also reached when Row is -1 but the Sheet
                                // option is set, and then the -1 start is passed through
                                // unchanged.
                                sheetView.SetActiveCell(row, column, false);
                                if (cmdKeySelect) {
                                    sheetView.SelectionModel.AddSelection(range.Row, -1, range.RowCount, -1);
                                } else {
                                    sheetView.SelectionModel.SetSelection(range.Row, -1, range.RowCount, -1);
                                }
                                handled = true;
                            }
                        }
                    }
                    // If no range applied, only the active row is selected. This reads
                    // ActiveRowIndex after SetActiveCell, so a row changed by a LeaveCell handler
                    // is the one selected.
                    if (!handled) {

                        sheetView.SetActiveCell(row, column, false);
                        if (cmdKeySelect) {
                            sheetView.SelectionModel.AddSelection(sheetView.ActiveRowIndex, -1, 1, -1);
                        } else {
                            sheetView.SelectionModel.SetSelection(sheetView.ActiveRowIndex, -1, 1, -1);
                        }
                    }
                    // The last range in the model is the one just set or added, so it is reported
                    // as the change.
                    Owner.RaiseSelectionChanged(this, sheetView.SelectionModel[sheetView.SelectionModel.Count - 1]);
                    // EnterCell is raised only when LeaveCell was raised, which keeps the two
                    // events paired.
                    if (rowNumberRenderer) {
                        this.spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                    }
                }
            }
        }

        /// <summary>
        /// The column counterpart of SelectActiveRow, with three differences. It runs only in the
        /// Normal and ReadOnly modes. It needs the Columns block option. It always replaces the
        /// selection rather than adding to it. The new active cell is row 0 of the active column.
        /// </summary>
        private void SelectActiveColumn() {
            SheetView sheetView=GetSheetView();
            if (sheetView!=null) {
                if ((sheetView.OperationModeInternal != OperationMode.Normal && sheetView.OperationModeInternal != OperationMode.ReadOnly)) { return; }
                if (((SelectionBlockOptionsInternal & SelectionBlockOptions.Columns) != SelectionBlockOptions.Columns)|| EditModePermanentInternal) { return; }
                if (EditMode) {
                    if (!StopCellEditing()) {
                        return;
                    }
                }
                // Nothing happens when the active column is already selected as a full column (row
                // -1).
                if(!sheetView.SelectionModel.IsSelected(-1,sheetView.ActiveColumnIndex)){
                    // span is the ColumnCount of the last selection range that contains the active
                    // cell, defaulting to 1. It affects only the range proposed to
                    // SelectionChanging.
                    int span = 1;
                    foreach (CellRange range in sheetView.GetSelections()) {
                        if (range.Contains(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex)) {
                            span = range.ColumnCount;
                        }
                    }
                    if (Owner.RaiseSelectionChanging(this, new CellRange(-1, sheetView.ActiveColumnIndex, -1, span), sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex)) {
                        return;
                    }

                    int row = 0;
                    int column = sheetView.ActiveColumnIndex;
                    // The column stays the same, so LeaveCell and EnterCell are raised only when
                    // the active row is not already 0.
                    bool columnRenderer = row != sheetView.ActiveRowIndex;
                    if (columnRenderer && this.spreadControl.RaiseLeaveCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref row, ref column)) {
                        return;
                    }

                    bool handled = false;
                    int t = sheetView.SelectionModel.Count;
                    if (t > 0) {
                        int index = t - 1;
                        CellRange range = sheetView.SelectionModel[index];
                        if (range.Contains(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex)) {
                            // A Column of -1 means the last range spans all columns. Without the
                            // Sheet block option, every column from 0 to ColumnCount - 1 is
                            // selected explicitly instead.
                            if (range.Column == -1 && (SelectionBlockOptionsInternal & SelectionBlockOptions.Sheet) != SelectionBlockOptions.Sheet) {
                                sheetView.SetActiveCell(row, column, false);
                                sheetView.SelectionModel.SetSelection(-1, 0, -1, sheetView.ColumnCount);
                                handled = true;
                            } else {
                                sheetView.SetActiveCell(row, column, false);
                                // This turns the columns of the last range into full columns. For
                                // example, columns 2 to 4 by rows 1 to 8 becomes columns 2 to 4 by
                                // all rows.
                                sheetView.SelectionModel.SetSelection(-1, range.Column, -1, range.ColumnCount);
                                handled = true;
                            }
                        }
                    }
                    if (!handled) {

                        // The fallback selects only the active column as read after SetActiveCell,
                        // so a LeaveCell redirect changes which column is selected.
                        sheetView.SetActiveCell(row, column, false);
                        sheetView.SelectionModel.SetSelection(-1, sheetView.ActiveColumnIndex, -1, 1);
                    }
                    Owner.RaiseSelectionChanged(this, sheetView.SelectionModel[sheetView.SelectionModel.Count - 1]);
                    if (columnRenderer) {
                        this.spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Selects the whole sheet, with the active cell moved to (0, 0). It runs only in the
        /// Normal and ReadOnly modes, needs the Sheet block option and is skipped in permanent edit
        /// mode.
        /// </summary>
        private void SelectAllCells() {
            var sheetView = GetSheetView();
            if (sheetView != null) {
                if ((sheetView.OperationModeInternal != OperationMode.Normal && sheetView.OperationModeInternal != OperationMode.ReadOnly)) { return; }
                if (((SelectionBlockOptionsInternal & SelectionBlockOptions.Sheet) != SelectionBlockOptions.Sheet) || EditModePermanentInternal) { return; }
                if (EditMode) {
                    if (!StopCellEditing()) {
                        return;
                    }
                }

                // (-1, -1) is the whole-sheet range. If it is already selected, no events are
                // raised.
                if(!sheetView.SelectionModel.IsSelected(-1,-1)){
                // The proposed range is all -1, and (0, 0) is given as the anchor cell, whatever
                // the current active cell is.
                if (Owner.RaiseSelectionChanging(this, new CellRange(-1, -1, -1, -1), 0, 0)) {
                    return;
                }

                int row = 0;
                int column = 0;

                // handled is true when the active cell is not already (0, 0). Only then are
                // LeaveCell and EnterCell raised.
                bool handled = row != sheetView.ActiveRowIndex || column != sheetView.ActiveColumnIndex;
                if (handled && this.spreadControl.RaiseLeaveCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, ref row, ref column)) {
                    return;
                }

                sheetView.SetActiveCell(row, column, false);
                // SetSelection(-1, -1, -1, -1) replaces every existing range with the single
                // whole-sheet range.
                sheetView.SelectionModel.SetSelection(-1, -1, -1, -1);
                Owner.RaiseSelectionChanged(this, sheetView.SelectionModel[sheetView.SelectionModel.Count - 1]);

                if (handled) {
                    this.spreadControl.RaiseEnterCell(this, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                }
                }
            }
        }

        /// <summary>
        /// The cut runs on the active sheet only when AutoClipboardInternal is set.
        /// RefreshVolatileCells runs either way.
        /// </summary>
        internal void CutSelection() {
            if (AutoClipboardInternal) {
                Sheets[ActiveSheetIndex].ClipboardCut();
            }
            Owner.RefreshVolatileCells();
        }

        /// <summary>
        /// Copies with a local null chart list. Any charts CopyCellsWithCharts returns through the
        /// ref parameter are discarded.
        /// </summary>
        internal void CopySelection(ClipboardCopyOptions options) {
            List<SpreadChart> list = null;
            CopySelectionWithCharts(options, ref list);
        }

        /// <summary>
        /// Passes false and null as the first two arguments of CopyCellsWithCharts. Through the ref
        /// parameter the callee can replace the caller's chart list. The volatile-cell refresh runs
        /// even when AutoClipboardInternal is off.
        /// </summary>
        internal void CopySelectionWithCharts(ClipboardCopyOptions options, ref List<SpreadChart> charts) {
                if (AutoClipboardInternal) {
                Sheets[ActiveSheetIndex].CopyCellsWithCharts(false, null, options, ref charts);
            }
            Owner.RefreshVolatileCells();
        }

        /// <summary>
        /// Clears the selected cells on the active sheet when AutoClipboardInternal is set, then
        /// refreshes volatile cells in either case.
        /// </summary>
        internal void DeleteSelectionContents() {
            if (AutoClipboardInternal) {
                Sheets[ActiveSheetIndex].DeleteSelectionContents();
            }
            Owner.RefreshVolatileCells();
        }

        /// <summary>
        /// Forwards the suspend flag and ranges straight to the active sheet's MarkCopySelection.
        /// Unlike the other clipboard calls, it does not check AutoClipboardInternal.
        /// </summary>
        internal void UpdateSelectionRanges(bool suspend, CellRange[] ranges) {
            Sheets[ActiveSheetIndex].MarkCopySelection(suspend, ranges);
        }

        /// <summary>
        /// Performs a plain clipboard copy of the active sheet. Unlike CopySelection, it does not
        /// refresh volatile cells afterwards.
        /// </summary>
        private void CopyToClipboard() {
            if (AutoClipboardInternal) {
                Sheets[ActiveSheetIndex].ClipboardCopy();
            }
        }

        /// <summary>
        /// Copies with the caller's ClipboardCopyOptions. As in CopyToClipboard, volatile cells are
        /// not refreshed.
        /// </summary>
        private void CopyWithOptions(ClipboardCopyOptions options) {
            if (AutoClipboardInternal) {
                Sheets[ActiveSheetIndex].ClipboardCopy(options);
            }
        }
        
        /// <summary>
        /// Each paste command follows the same pattern: paste with one ClipboardPasteOptions value
        /// when AutoClipboardInternal is set, refresh both scroll bars unless clampToColumnCount is
        /// set, then refresh volatile cells.
        /// </summary>
        private void PasteValues() {

            if (AutoClipboardInternal) {
                Sheets[ActiveSheetIndex].ClipboardPaste(ClipboardPasteOptions.Values);
            }
            if (!clampToColumnCount) {
                RefreshHorizontalScrollBars();
                RefreshVerticalScrollBars();
            }
            Owner.RefreshVolatileCells();
        }

        private void PasteAll() {

            if (AutoClipboardInternal) {
                Sheets[ActiveSheetIndex].ClipboardPaste(ClipboardPasteOptions.All);
            }
            if (!clampToColumnCount) {
                RefreshHorizontalScrollBars();
                RefreshVerticalScrollBars();
            }
            Owner.RefreshVolatileCells();
        }

        /// <summary>
        /// Passes the same ClipboardPasteOptions.Values as PasteValues, followed by the same
        /// refresh steps.
        /// </summary>
        private void PasteValuesOnly() {

            if (AutoClipboardInternal) {
                Sheets[ActiveSheetIndex].ClipboardPaste(ClipboardPasteOptions.Values);
            }
            if (!clampToColumnCount) {
                RefreshHorizontalScrollBars();
                RefreshVerticalScrollBars();
            }
            Owner.RefreshVolatileCells();
        }

        /// <summary>
        /// The formatting paste is the one paste variant that never refreshes the scroll bars.
        /// </summary>
        private void PasteFormatting() {

            if (AutoClipboardInternal) {
                Sheets[ActiveSheetIndex].ClipboardPaste(ClipboardPasteOptions.Formatting);
            }
            Owner.RefreshVolatileCells();
        }

        /// <summary>
        /// Pastes with ClipboardPasteOptions.Formulas, then follows the shared refresh steps.
        /// </summary>
        private void PasteFormulas() {

            if (AutoClipboardInternal) {
                Sheets[ActiveSheetIndex].ClipboardPaste(ClipboardPasteOptions.Formulas);
            }
            if (!clampToColumnCount) {
                RefreshHorizontalScrollBars();
                RefreshVerticalScrollBars();
            }
            Owner.RefreshVolatileCells();
        }

        /// <summary>
        /// Pastes with ClipboardPasteOptions.AsLink, then follows the shared refresh steps.
        /// </summary>
        private void PasteAsLink() {

            if (AutoClipboardInternal) {
                Sheets[ActiveSheetIndex].ClipboardPaste(ClipboardPasteOptions.AsLink);
            }
            if (!clampToColumnCount) {
                RefreshHorizontalScrollBars();
                RefreshVerticalScrollBars();
            }
            Owner.RefreshVolatileCells();
        }

        /// <summary>
        /// Pastes with ClipboardPasteOptions.AsString, then follows the shared refresh steps.
        /// </summary>
        private void PasteAsText() {

            if (AutoClipboardInternal) {
                Sheets[ActiveSheetIndex].ClipboardPaste(ClipboardPasteOptions.AsString);
            }
            if (!clampToColumnCount) {
                RefreshHorizontalScrollBars();
                RefreshVerticalScrollBars();
            }
            Owner.RefreshVolatileCells();
        }

        /// <summary>
        /// Clears the active cell by going through its editor rather than the data model. If no
        /// editor control exists, an edit is started first with empty text. A read-only or static
        /// editor ends the method before NotifyEditorChanged, so those cells report no change.
        /// </summary>
        private void ClearActiveCellValue() {
            if(editorControl==null){
                // StartCellEditingCore takes a Message by ref, so an empty one is supplied because no
                // window message triggered the edit.
                Message m = new Message();
                // The arguments are a null first value, an empty-string initial text, and false
                // for the remaining flags.
                StartCellEditingCore(null,false,ref m,"",false,false);
            }
            if(activeEditor!=null){
                if(activeEditor is FarPoint.Win.Spread.CellType.IReadOnlySupport && ((IReadOnlySupport)activeEditor).ReadOnly){
                    return;
                }
                if(activeEditor is FarPoint.Win.Spread.CellType.IStaticSupport && ((IStaticSupport)activeEditor).Static){
                    return;
                }

                // A UniversalCellType editor keeps its value, but NotifyEditorChanged is still
                // called for it. It is also called when activeEditor is null.
                if(!(activeEditor is UniversalCellType)){
                    activeEditor.SetEditorValue(null);
                }
            }
            NotifyEditorChanged();
        }

        /// <summary>
        /// Returns the row of the previous data cell above row in the active column, or -1. The
        /// lower limit is GetMinimumVisibleRowIndex, stored as frozenRow; it is returned as a last
        /// resort when it can take focus, even if it is empty. Row 0 and a missing active column
        /// (-1) both return -1 at once.
        /// </summary>
        private int FindPreviousDataRow(SheetView view, int row){
            if(row==0) return -1;
            int activeColumn=view.ActiveColumnIndex;
            if(activeColumn<0) return -1;

            int frozenRow=view.GetMinimumVisibleRowIndex();
            int nextRow=view.FindNextVisibleCell(row, activeColumn, true, false);
            // selectLockedCells is true when both the starting cell and its visible neighbour from
            // FindNextVisibleCell hold data. In that case the search looks for the far edge of the
            // filled run. Otherwise it looks for the nearest filled cell.
            bool selectLockedCells = IsCellNavigable(row, activeColumn, view, true, false, true, true)
                && (nextRow!=-1 && IsCellNavigable(nextRow, activeColumn, view, true, false, true, true)) ;
            // The enumeration fast path is used only outside a filled run, and only when the model
            // implements IOptimizedEnumerationSupport6 and the view has no row or column index
            // mapping. Any other case falls back to the linear scan.
            if (!selectLockedCells && view.DataModel is IOptimizedEnumerationSupport6 && view.RowIndexes.Count==0 && view.ColumnIndexes.Count==0){
                IOptimizedEnumerationSupport6 dm=(IOptimizedEnumerationSupport6)view.DataModel;
                int upRow=row;
                // IgnoreFormula is forced to false so that formula cells count as content. The
                // finally block restores the caller's value, even if navigation throws.
                bool oldValue=dm.IgnoreFormula;
                try{
                    dm.IgnoreFormula=false;
                    // Tags and notes do not make a row count as non-empty.
                    ExcludeContents ex=ExcludeContents.Tag|ExcludeContents.Note;
                    upRow=dm.PreviousNonEmptyRow(upRow,ex);
                    int activeRowAdjust=selectLockedCells?1:0;
                    // Each candidate above the limit is accepted if it holds data, is visible and
                    // can take focus. Otherwise the search recurses upward from that candidate to
                    // reach the next one.
                    while(upRow!=-1 && upRow>frozenRow){
                        upRow= upRow+activeRowAdjust;

                        if(IsCellNavigable(upRow, activeColumn, view, true, true, true, upRow!=frozenRow) && upRow>=frozenRow){
                            return upRow;
                        }
                        upRow = FindPreviousDataRow(view, upRow);
                    }

                    // If no candidate qualified, the limit row is returned when it is visible and
                    // focusable. Content and spans are not required here.
                    if (IsCellNavigable(frozenRow, activeColumn, view, false, true, true, false))
                    {
                        return frozenRow;
                    }
                }finally{
                    dm.IgnoreFormula=oldValue;
                }

            }else{
                //Consider formula data end
                int endData=view.GetLastNonEmptyRow(NonEmptyItemFlag.Data);
                // The scan's top bound is the larger of the last data row and the formula data
                // length, so cells filled by formulas are not skipped.
                DefaultSheetDataModel dataModel = view.DataModel as DefaultSheetDataModel;
                if (dataModel != null) endData = Math.Max(dataModel.GetRowFormulaDataLength(), endData);
                if (endData> -1){
                    for(int i=row-1;i>=0;i--){
                        // A start below the last data row jumps straight to it, so empty rows are
                        // skipped. For example, with row 50 and endData 20, i goes from 49 to 20.
                        if (endData < i) i = endData;
                        if (view.IsCellVisible(i, activeColumn)) {
                            // Outside a run, the first visible data row at or below the limit
                            // wins. The span-origin check is waived at the limit row itself. If
                            // that row cannot take focus, the search recurses upward from it.
                            if (!selectLockedCells && IsCellNavigable(i, activeColumn, view, true,false,true, i!=frozenRow)) {
                                if(i>=frozenRow){
                                    if(CanFocusCell(i,activeColumn,view)){
                                        return i;
                                    }else{
                                        return FindPreviousDataRow(view, i);
                                    }
                                }
                            }else if(selectLockedCells && !IsCellNavigable(i, activeColumn, view, true,false,false, true)){
                                int adj=view.FindNextVisibleCell(i, activeColumn, true, true);

                                if(adj>=frozenRow){
                                    if(CanFocusCell(adj,activeColumn,view)){
                                        return adj;
                                    }else{
                                        return FindPreviousDataRow(view, adj);
                                    }
                                }
                            }
                        }
                    }
                }

                // Falls back to the limit row whenever it is visible and focusable, regardless of
                // content.
                if (IsCellNavigable(frozenRow, activeColumn, view, false, true, true, false))
                {
                    return frozenRow;
                }
            }
            return -1;

        }

        /// <summary>
        /// The column counterpart of FindPreviousDataRow, working along the active row. The lower
        /// limit is GetMinimumVisibleColumnIndex. Column 0 or a missing active row returns -1.
        /// </summary>
        private int FindPreviousDataColumn(SheetView view, int column){
            if(column==0) return -1;
            int activeRow=view.ActiveRowIndex;
            if(activeRow<0) return -1;

            int frozenColumn=view.GetMinimumVisibleColumnIndex();
            int nextActiveColumn=view.FindNextVisibleCell(activeRow, column, false, false);
            bool selectLockedCells = IsCellNavigable(activeRow, column, view, true, false, true, true)
                && (nextActiveColumn!=-1 && IsCellNavigable(activeRow,nextActiveColumn, view, true, false, true, true));
            if (!selectLockedCells && view.DataModel is IOptimizedEnumerationSupport6 && view.RowIndexes.Count==0 && view.ColumnIndexes.Count==0){
                IOptimizedEnumerationSupport6 dm=(IOptimizedEnumerationSupport6)view.DataModel;

                // The fast path delegates to FindPreviousDataColumnInRow and passes frozenColumn
                // as its last argument, which acts as the lower column limit.
                int upColumn=FindPreviousDataColumnInRow(view, dm, activeRow, column, frozenColumn);
                // If the column found cannot take focus, the search recurses leftward from it
                // until a focusable column or -1 is found.
                if (upColumn!=-1 && !CanFocusCell(activeRow,upColumn,view)) upColumn = FindPreviousDataColumn(view, upColumn);
                return upColumn;
            }else{
                //Consider formula data end
                int endData=view.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
                DefaultSheetDataModel dataModel = view.DataModel as DefaultSheetDataModel;
                // As for rows, the formula data length can push the scan bound beyond the last
                // non-empty data column.
                if (dataModel != null) endData = Math.Max(dataModel.GetColumnFormulaDataLength(), endData);
                if (endData> -1){
                    for(int i=column-1;i>=0;i--){
                        // A start beyond the last data column jumps directly to that column.
                        if (endData < i) i = endData;
                        if (view.IsCellVisible(activeRow, i)) {
                            if (!selectLockedCells && IsCellNavigable(activeRow, i, view, true,false,true, i!=frozenColumn)) {
                                if(i>=frozenColumn){
                                    if(CanFocusCell(activeRow,i,view)){
                                        return i;
                                    }else{
                                        return FindPreviousDataColumn(view, i);
                                    }
                                }
                            }else if(selectLockedCells && !IsCellNavigable(activeRow, i, view, true,false,false, true)){
                                // Inside a filled run, adj is the visible column next to the first
                                // empty cell, so the run's edge column is returned.
                                int adj=view.FindNextVisibleCell(activeRow, i, false, true);

                                if(adj>=frozenColumn){
                                    if(CanFocusCell(activeRow,adj,view)){
                                        return adj;
                                    }else{
                                        return FindPreviousDataColumn(view, adj);
                                    }
                                }
                            }
                        }
                    }
                }

                // The limit column is returned when it is visible and focusable, even if it is
                // empty.
                if (IsCellNavigable(activeRow, frozenColumn, view, false, true, true, false))
                    return frozenColumn;
            }
            return -1;

        }

        /// <summary>
        /// Despite their names, row is the starting column, and activeColumn is the lowest column
        /// allowed (callers pass the frozen column). Non-empty columns of activeRow are walked
        /// leftward with PreviousNonEmptyColumnInRow, skipping any that are not visible or not span
        /// origins. The span check is waived at the limit column.
        /// </summary>
        private int FindPreviousDataColumnInRow(SheetView view, IOptimizedEnumerationSupport6 dm, int activeRow, int row, int activeColumn){
            bool oldValue=dm.IgnoreFormula;
            try{
                dm.IgnoreFormula=false;
                ExcludeContents ex=ExcludeContents.Tag|ExcludeContents.Note;
                int upColumn=dm.PreviousNonEmptyColumnInRow(activeRow,row,ex);
                while(upColumn!=-1 && !IsCellNavigable(activeRow, upColumn, view, true, false, true, !(activeColumn==upColumn))){
                    upColumn=dm.PreviousNonEmptyColumnInRow(activeRow,upColumn,ex);
                }

                // A column left of the limit is rejected, and the limit itself is tried as a
                // fallback instead.
                if(upColumn!=-1 && upColumn>=activeColumn){
                    return upColumn;
                }

                if (IsCellNavigable(activeRow, activeColumn, view, false, true, true, false)) return activeColumn;
                return -1;

            }finally{
                // Restores IgnoreFormula even when the enumeration throws.
                dm.IgnoreFormula=oldValue;
            }
        }

        /// <summary>
        /// Checks four conditions in order, each switched on by its flag: visible, focusable
        /// according to the cell's composite style, the top-left cell of its span (or not spanned),
        /// and holding content. With textMatters false, a cell that passes the enabled checks
        /// counts as navigable even if it is empty.
        /// </summary>
        private bool IsCellNavigable(int row, int column, SheetView view, bool textMatters, bool restrictToFocusable, bool considerVisibility, bool considerSpan){
            if(considerVisibility && !view.IsCellVisible(row, column)) return false;
            if(restrictToFocusable && !CanFocusCell(row,column,view)) return false;
            if(considerSpan && !IsSpanOrigin(view, row, column)) return false;
            if(textMatters){
                // When the data model maps rows, the view row is translated with GetIndex. A
                // result of -1 means the row has no data-source index.
                IGroupSupport group=view.DataModel as IGroupSupport;
                IMapper mapper=view.DataModel as IMapper;
                int nDataSourceRow = (mapper!=null)?mapper.GetIndex(row):-1;
                // A grouped, mapped row reads its value from the group's TargetModel at the
                // data-source row. All other rows read through the view.
                var value=(group!=null && nDataSourceRow!=-1)?group.TargetModel.GetValue(nDataSourceRow,column):view.GetValue(row,column);
                // A non-null value counts only for a mapped row, or when the model is neither a
                // group model nor a mapper. An unmapped row in a mapped model must instead show a
                // formula.
                if (value != null && (nDataSourceRow!=-1 || (group==null && mapper==null)))
                {
                        return true;
                }
                // A formula on the cell, on its whole column (row -1) or on its whole row (column
                // -1) counts as content.
                return view.GetExpression(row,column)!=null || view.GetExpression(-1,column)!=null || view.GetExpression(row,-1)!=null;
            }
            return true;
        }

        private bool CanFocusCell(int row, int column, SheetView view){
            // row % AltRowCount chooses the alternating-row style. For example, with AltRowCount
            // 2, row 5 uses index 1.
            StyleInfo info=view.StyleModel.GetCompositeInfo(row, column, row%view.StyleModel.AltRowCount, null);
            return info.CanFocus;
        }

        /// <summary>
        /// Works on activeSpreadView rather than this. If there is no previous data row, or the
        /// active row is outside 0 to RowCount - 1, focus moves backward out of the control.
        /// </summary>
        private void MoveToPreviousDataRow(){

            SheetView sheetView=activeSpreadView.GetSheetView();
            if(sheetView!=null){
                int row=sheetView.ActiveRowIndex;
                if(row>-1 && row<sheetView.RowCount){
                    int i=FindPreviousDataRow(sheetView, row);
                    if(i!=-1){
                        // The move is relative. For example, active row 12 with target 4 gives a
                        // delta of -8. The fifth argument is false here and true in
                        // MoveToNextDataRow.
                        activeSpreadView.MoveActiveCellCore(i-row, 0, false,true, false, true, false);
                    } else {
                        activeSpreadView.MoveFocusToNextControl(false, true);
                    }
                } else {
                    activeSpreadView.MoveFocusToNextControl(false, true);
                }
            }
        }

        /// <summary>
        /// The downward counterpart of MoveToPreviousDataRow. When no target is found, focus moves
        /// forward to the next control.
        /// </summary>
        private void MoveToNextDataRow() {

            SheetView sheetView = activeSpreadView.GetSheetView();
            if (sheetView != null) {
                int row = sheetView.ActiveRowIndex;
                if (row > -1 && row < sheetView.RowCount) {
                    int i = FindNextDataRow(sheetView, row);
                    if (i != -1) {
                        // The delta is again target minus active row. For example, 3 to 9 gives
                        // +6.
                        activeSpreadView.MoveActiveCellCore(i - row, 0, false, true, true, true, false);
                    } else {
                        activeSpreadView.MoveFocusToNextControl(true , true);
                    }
                } else {
                    activeSpreadView.MoveFocusToNextControl(true, true);
                }
            }
        }

        /// <summary>
        /// A RaiseAdvance handler that returns true keeps focus where it is. Otherwise, when the
        /// control has a parent, the form's SelectNextControl runs from the spread control in the
        /// given direction. Its arguments are tab stops only, no nested children and wrap-around.
        /// </summary>
        private void MoveFocusToNextControl(bool forward, bool ctrl) {
            if (this.spreadControl != null && !this.spreadControl.RaiseAdvance(this, forward, ctrl)) {
                if (this.spreadControl.Parent != null) {
                    Control c = this.spreadControl.FindForm();
                    if (c != null) {
                        c.SelectNextControl (this.spreadControl, forward, true, false, true);
                    }
                }
            }
        }

        /// <summary>
        /// A cell outside any span counts as an origin, and a spanned cell counts only at its
        /// top-left. For example, with a span at (2, 3) covering 2 by 2 cells, (2, 3) passes and
        /// (3, 4) fails.
        /// </summary>
        private bool IsSpanOrigin(SheetView view, int row, int column) {
            CellRange cellRange = view.SpanModel.Find(row, column);
            return (cellRange == null || (cellRange.Row == row && cellRange.Column == column));
        }

        /// <summary>
        /// Mirrors FindPreviousDataRow downward. The upper limit is GetMaximumVisibleRowIndex, and
        /// candidates must be at or above it. The last row returns -1 at once.
        /// </summary>
        private int FindNextDataRow(SheetView view, int row) {
            if (row == view.RowCount - 1) return -1;
            int column = view.ActiveColumnIndex;
            if (column < 0) return -1;

            int frozenRow = view.GetMaximumVisibleRowIndex();
            int nextRow = view.FindNextVisibleCell(row, column, true, true);
            bool selectLockedCells = IsCellNavigable(row, column, view, true, false, true, true)
               && (nextRow != -1 && IsCellNavigable(nextRow, column, view, true, false, true, true));
            // Uses the same fast-path conditions as the upward search. The linear scan is used
            // outside them.
            if (!selectLockedCells && view.DataModel is IOptimizedEnumerationSupport6 && view.RowIndexes.Count == 0 && view.ColumnIndexes.Count == 0) {
                int downRow = row;
                IOptimizedEnumerationSupport6 dm = (IOptimizedEnumerationSupport6)view.DataModel;
                bool oldValue = dm.IgnoreFormula;
                try {
                    dm.IgnoreFormula = false;
                    ExcludeContents ex = ExcludeContents.Tag | ExcludeContents.Note;
                    // Starts at the next non-empty row below row, with tags and notes ignored and
                    // formulas counted.
                    downRow = dm.NextNonEmptyRow(downRow, ex);
                    int offset = selectLockedCells ? -1 : 0;
                    downRow += offset;
                    // Each candidate above the limit row is checked, and the search recurses from
                    // any candidate that fails.
                    while (downRow > -1 && downRow < frozenRow) {
                        if (IsCellNavigable(downRow, column, view, true, true, true, !(downRow == frozenRow)) && downRow <= frozenRow)
                            return downRow;
                        downRow = FindNextDataRow(view, downRow);
                    }
                    // If no data row qualifies, the limit row is returned when it is visible and
                    // focusable. Otherwise the result is -1.
                    if (IsCellNavigable(frozenRow, column, view, false, true, true, false))
                        return frozenRow;
                    return -1;
                } finally {
                    dm.IgnoreFormula = oldValue;
                }
            } else {
                //Consider formula data end
                int endData = view.GetLastNonEmptyRow(NonEmptyItemFlag.Data);
                DefaultSheetDataModel dataModel = view.DataModel as DefaultSheetDataModel;
                if (dataModel != null) endData = Math.Max(dataModel.GetRowFormulaDataLength(), endData);
                if (endData > -1) {
                    for (int i = row + 1; i < view.RowCount; i++) {
                        // The scan goes one row past the data end so that the empty row ending a
                        // run can be found. With endData 20, row 21 is still examined and the scan
                        // stops at 22.
                        if (endData + 1 < i) break;
                        if (view.IsCellVisible(i, column)) {
                            if (!selectLockedCells && IsCellNavigable(i, column, view, true, false, true, !(i == frozenRow))) {
                                if (i <= frozenRow) {
                                    if (CanFocusCell(i, column, view)) {
                                        return i;
                                    } else {
                                        return FindNextDataRow(view, i);
                                    }
                                }
                            } else if (selectLockedCells && !IsCellNavigable(i, column, view, true, false, false, true)) {
                                int adj = view.FindNextVisibleCell(i, column, true, false);
                                if (adj <= frozenRow && adj != -1) {
                                    if (CanFocusCell(adj, column, view)) {
                                        return adj;
                                    } else {
                                        return FindNextDataRow(view, adj);
                                    }
                                }
                            }
                        }
                    }
                }
                // Falls back to the limit row when it is visible and focusable, even if it is
                // empty.
                if (IsCellNavigable(frozenRow, column, view, false, true, true, false))
                    return frozenRow;
            }
            return -1;

        }

        /// <summary>
        /// The column counterpart of FindNextDataRow along the active row. The upper limit is
        /// GetMaximumVisibleColumnIndex. The last column returns -1 at once.
        /// </summary>
        private int FindNextDataColumn(SheetView view, int column) {
            if (column == view.ColumnCount - 1) return -1;
            int row = view.ActiveRowIndex;
            if (row < 0) return -1;
            int frozenColumn = view.GetMaximumVisibleColumnIndex();
            int nextColumn = view.FindNextVisibleCell(row, column, false, true);
            bool selectLockedCells = IsCellNavigable(row, column, view, true, false, true, true)
                  && (nextColumn != -1 && IsCellNavigable(row, nextColumn, view, true, false, true, true)) ;

            if (!selectLockedCells && view.DataModel is IOptimizedEnumerationSupport6 && view.RowIndexes.Count == 0 && view.ColumnIndexes.Count == 0) {
                IOptimizedEnumerationSupport6 dm = (IOptimizedEnumerationSupport6)view.DataModel;

                // The last argument is the upper column limit. FindNextDataColumnInRow names that
                // parameter activeRow.
                int downColumn = FindNextDataColumnInRow(view, dm, row, column, frozenColumn);
                // If the column found cannot take focus, the search recurses rightward from it.
                if (downColumn != -1 && !CanFocusCell(row, downColumn, view)) downColumn = FindNextDataColumn(view, downColumn);
                return downColumn;

            } else {
                //Consider formula data end
                int endData = view.GetLastNonEmptyColumn(NonEmptyItemFlag.Data);
                DefaultSheetDataModel dataModel = view.DataModel as DefaultSheetDataModel;
                if (dataModel != null) endData = Math.Max(dataModel.GetColumnFormulaDataLength(), endData);
                if (endData > -1) {
                    for (int i = column + 1; i < view.ColumnCount; i++) {
                        // Scans at most one column past the data end, for the same run-end reason
                        // as in FindNextDataRow.
                        if (endData + 1 < i) break;
                        if (view.IsCellVisible(row, i)) {
                            if (!selectLockedCells && IsCellNavigable(row, i, view, true, false, true, !(i == frozenColumn))) {
                                if (i <= frozenColumn) {
                                    if (CanFocusCell(row, i, view)) {
                                        return i;
                                    } else {
                                        return FindNextDataColumn(view, i);
                                    }
                                }
                            } else if (selectLockedCells && !IsCellNavigable(row, i, view, true, false, false, true)) {
                                // Inside a run, adj is the visible column just before the first
                                // empty one, so the run's right edge is returned.
                                int adj = view.FindNextVisibleCell(row, i, false, false);
                                if (adj <= frozenColumn && adj != -1) {
                                    if (CanFocusCell(row, adj, view)) {
                                        return adj;
                                    } else {
                                        return FindNextDataColumn(view, adj);
                                    }
                                }
                            }
                        }
                    }
                }
                // The limit column is the last resort when it is visible and focusable.
                if (IsCellNavigable(row, frozenColumn, view, false, true, true, false))
                    return frozenColumn;
            }
            return -1;
        }

        /// <summary>
        /// Here column is the starting column, and activeRow is the highest column allowed.
        /// Non-empty columns of row are walked rightward, skipping any that are not visible or not
        /// span origins. The span check is waived at the limit.
        /// </summary>
        private int FindNextDataColumnInRow(SheetView view, IOptimizedEnumerationSupport6 dm, int row, int column, int activeRow) {
            bool oldValue=dm.IgnoreFormula;
            try{
                dm.IgnoreFormula=false;
                ExcludeContents ex=ExcludeContents.Tag|ExcludeContents.Note;
                int downColumn=dm.NextNonEmptyColumnInRow(row,column,ex);
                while(downColumn!=-1 && !IsCellNavigable(row, downColumn, view, true, false, true, !(activeRow == downColumn))){
                    downColumn=dm.NextNonEmptyColumnInRow(row,downColumn,ex);
                }
                // A candidate beyond the limit is rejected, and the limit column is tried instead
                // when it is visible and focusable.
                if(downColumn!=-1 && downColumn<=activeRow){
                    return downColumn;
                }
                if (IsCellNavigable(row, activeRow, view, false, true, true, false)) return activeRow;


                return ((downColumn!=-1 && downColumn<=activeRow))?downColumn:-1;
            } finally {
                // The caller's IgnoreFormula setting is restored even if enumeration fails.
                dm.IgnoreFormula=oldValue;
            }
        }

        /// <summary>
        /// With a right-to-left layout the search direction is swapped, so "previous" uses
        /// FindNextDataColumn. The fallback focus move still goes backward.
        /// </summary>
        private void MoveToPreviousDataColumn() {
            SheetView sheetView = activeSpreadView.GetSheetView();
            if (sheetView != null) {
                int column = sheetView.ActiveColumnIndex;
                if (column > -1 && column < sheetView.ColumnCount) {
                    int i = activeSpreadView.IsRightToLeftLayout() ? FindNextDataColumn(sheetView, column) : FindPreviousDataColumn(sheetView, column);
                    if (i != -1) {
                        // This is a column-only relative move. For example, column 8 with target 3
                        // gives a delta of -5.
                        activeSpreadView.MoveActiveCellCore(0, i - column, false, true, false, true, false);
                    } else {
                        activeSpreadView.MoveFocusToNextControl(false, true);
                    }
                } else {
                    activeSpreadView.MoveFocusToNextControl(false, true);
                }
            }
        }

        /// <summary>
        /// The forward counterpart. It likewise swaps the search direction under a right-to-left
        /// layout.
        /// </summary>
        private void MoveToNextDataColumn() {
            SheetView sheetView = activeSpreadView.GetSheetView();
            if (sheetView != null) {
                int column = sheetView.ActiveColumnIndex;
                if (column > -1 && column < sheetView.ColumnCount) {
                    int i = activeSpreadView.IsRightToLeftLayout() ? FindPreviousDataColumn(sheetView, column) : FindNextDataColumn(sheetView, column);
                    if (i != -1) {
                        // The move is made with the same flags as MoveToNextDataRow, on the column
                        // axis.
                        activeSpreadView.MoveActiveCellCore(0, i - column, false, true, true, true, false);
                    } else {
                        activeSpreadView.MoveFocusToNextControl(true, true);
                    }
                } else {
                    activeSpreadView.MoveFocusToNextControl(true, true);
                }
            }
        }

        /// <summary>
        /// Returns the row at the far end of the last selection range from the active row. If the
        /// range starts at the active row, that is its last row; otherwise it is its first row. For
        /// example, with rows 5 to 9, active row 5 gives 9 and active row 9 gives 5. With no
        /// selection, the active row is returned.
        /// </summary>
        private int GetSelectionEndRow(SheetView view) {
            int row = view.ActiveRowIndex;
            if (view.SelectionModel.Count > 0) {
                CellRange range = view.SelectionModel[view.SelectionModel.Count - 1];
                if (range != null) {
                    // For a full-column range (Row -1), this yields -1 unless the active row is
                    // also -1. The extend callers then do nothing.
                    row = range.Row == view.ActiveRowIndex ? range.Row + range.RowCount - 1 : range.Row;
                }
            }
            return row;
        }

        /// <summary>
        /// The column counterpart. For example, with columns 2 to 6, active column 2 gives 6. A
        /// full-row range (Column -1) yields -1.
        /// </summary>
        private int GetSelectionEndColumn(SheetView view) {
            int column = view.ActiveColumnIndex;
            if (view.SelectionModel.Count > 0) {
                CellRange range = view.SelectionModel[view.SelectionModel.Count - 1];
                if (range != null) {
                    column = range.Column == view.ActiveColumnIndex ? range.Column + range.ColumnCount - 1 : range.Column;
                }
            }
            return column;
        }

        /// <summary>
        /// Extends the selection from its moving end rather than from the active row. It is
        /// disabled in SingleSelect mode. Unlike MoveToPreviousDataRow, it leaves focus alone when
        /// no target is found.
        /// </summary>
        private void ExtendSelectionToPreviousDataRow() {
            SheetView sheetView = activeSpreadView.GetSheetView();
            if (sheetView != null) {
                if (sheetView.OperationModeInternal == OperationMode.SingleSelect) return;
                int row = GetSelectionEndRow(sheetView);
                if (row > -1 && row < sheetView.RowCount) {
                    int i = FindPreviousDataRow(sheetView, row);
                    if (i != -1) {
                        // The third argument is true here, while the plain moves pass false. For
                        // example, a selection of rows 5 to 9 anchored at 5 has its end at 9, and
                        // target 2 gives a delta of -7.
                        activeSpreadView.MoveActiveCellCore(i - row, 0, true, true, false, true, false);
                    }
                }
            }
        }

        /// <summary>
        /// The downward extension. It starts from GetSelectionEndRow and uses the same flags as
        /// MoveToNextDataRow except for the third argument.
        /// </summary>
        private void ExtendSelectionToNextDataRow() {
            SheetView sheetView = activeSpreadView.GetSheetView();
            if (sheetView != null) {
                if (sheetView.OperationModeInternal == OperationMode.SingleSelect) return;
                int row = GetSelectionEndRow(sheetView);
                if (row > -1 && row < sheetView.RowCount) {
                    int i = FindNextDataRow(sheetView, row);
                    if (i != -1) {
                        activeSpreadView.MoveActiveCellCore(i - row, 0, true, true, true, true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Extends leftward from the selection's end column. The search direction is swapped under
        /// a right-to-left layout.
        /// </summary>
        private void ExtendSelectionToPreviousDataColumn() {
            SheetView sheetView = activeSpreadView.GetSheetView();
            if (sheetView != null) {
                if (sheetView.OperationModeInternal == OperationMode.SingleSelect) return;
                int column = GetSelectionEndColumn(sheetView);
                if (column > -1 && column < sheetView.ColumnCount) {
                    int i = activeSpreadView.IsRightToLeftLayout() ? FindNextDataColumn(sheetView, column) : FindPreviousDataColumn(sheetView, column);
                    if (i != -1) {
                        activeSpreadView.MoveActiveCellCore(0, i - column, true, true, false, true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Extends rightward from the selection's end column. The search direction is swapped under
        /// a right-to-left layout, and SingleSelect mode is excluded.
        /// </summary>
        private void ExtendSelectionToNextDataColumn() {
            SheetView sheetView = activeSpreadView.GetSheetView();
            if (sheetView != null) {
                if (sheetView.OperationModeInternal == OperationMode.SingleSelect) return;
                int column = GetSelectionEndColumn(sheetView);
                if (column > -1 && column < sheetView.ColumnCount) {
                    int i = activeSpreadView.IsRightToLeftLayout() ? FindPreviousDataColumn(sheetView, column) : FindNextDataColumn(sheetView, column);
                    if (i != -1) {
                        activeSpreadView.MoveActiveCellCore(0, i - column, true, true, true, true, false);
                    }
                }
            }
        }
    }
}
