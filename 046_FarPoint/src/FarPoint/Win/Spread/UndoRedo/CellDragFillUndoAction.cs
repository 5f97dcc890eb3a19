/*
 * Records a drag-fill that extends a source block of cells by fillCount rows or columns in one
 * direction, and can run it again or reverse it. PerformUndoAction first calls SaveUndoState,
 * which snapshots the cells the fill will overwrite. Depending on the sheet, that snapshot also
 * holds table column names, array formulas, dependent formulas, a style-restoring command and row
 * heights. PerformUndoAction then runs the fill and raises the block events. Undo pastes the
 * snapshot back over the filled cells and restores the other captured state, including data
 * validations saved just before the fill. The snapshot is taken only once and the series-or-copy
 * choice is fixed at the first run, so later redo calls reuse both.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.UndoRedo
{
    public class CellDragFillUndoAction : UndoAction
    {
        /// <summary>
        /// Data validation state over the whole filled block, captured just before a fill that is
        /// not data-only and handed back by Undo; it stays null after a data-only fill.
        /// </summary>
        private SheetDataSnapshot dataSnapshot;

        protected SheetView sheetView;
        protected int row; 
        protected int column; 
        protected int rowCount;
        protected int columnCount; 
        protected int fillCount; 
        protected FillDirection fillDirection;
        protected bool dataOnly;


        /// <summary>
        /// Snapshot of the target cells; a non-null value marks the undo state as already saved, so
        /// SaveUndoState does nothing on later calls.
        /// </summary>
        protected CellInfoRange cellInfo;
        protected ColumnClipInfoRange columnInfo;
        protected RowClipInfoRange rowInfo;
        private TableViewClipboardInfo tableClipboardInfo;
        /// <summary>
        /// Formulas of cells that depend on the target, plus table column formulas; built only when
        /// the snapshot includes tables, otherwise null.
        /// </summary>
        private Dictionary<string, FormulaSnapshot> formulaSnapshots;
        /// <summary>
        /// Column names of each table overlapping the target, keyed by table name, so Undo can put
        /// back names the fill rewrote.
        /// </summary>
        private Dictionary<string, object> tableStates;

        private Action2 fillAction;
        /// <summary>
        /// Row heights of the target rows before the fill; null when the owner spread keeps legacy
        /// auto row height behaviour, and Undo then leaves heights alone.
        /// </summary>
        private int[] autoHeights;
        /// <summary>
        /// Range command whose undo state is saved over the target and passed to the paste in Undo;
        /// it is set only when legacy style behaviour is off.
        /// </summary>
        private GrapeCity.Spreadsheet.Commands.Command restoreCommand;
        private bool fillSeries;
        /// <summary>
        /// Guards fillSeries so the series-or-copy decision, which reads the live Ctrl key state,
        /// is made once and kept for redo.
        /// </summary>
        private bool fillModeResolved;
        private bool fillDataOnly;
        private ModifierFlags fillFlags;

        /// <summary>
        /// row, column, rowCount and columnCount describe the source block; fillCount is how many
        /// rows or columns are added beyond it in fillDirection.
        /// </summary>
        public CellDragFillUndoAction(SheetView sheetView, int row, int column, int rowCount, int columnCount, int fillCount, FillDirection fillDirection, bool dataOnly)
        {
            this.sheetView = sheetView;
            this.row = row;
            this.column = column;
            this.rowCount = rowCount;
            this.columnCount = columnCount;
            this.fillCount = fillCount;
            this.fillDirection = fillDirection;
            this.dataOnly = dataOnly;
        }

        /// <summary>
        /// Also keeps fillAction, which PerformUndoAction passes to the drag-fill menu when it
        /// picks fill flags.
        /// </summary>
        internal CellDragFillUndoAction(SheetView sheetView, int row, int column, int rowCount, int columnCount, int fillCount, FillDirection fillDirection, bool dataOnly, Action2 fillAction) : this(sheetView, row, column, rowCount, columnCount, fillCount, fillDirection, dataOnly)
        {
            this.fillAction = fillAction;
        }

        protected FarPoint.Win.Spread.Model.CellRange GetTargetCellRange()
        {
            return CalculateFillRange(fillDirection, row, column, rowCount, columnCount, fillCount);
        }

        /// <summary>
        /// Returns only the newly filled cells beside the source, not the source itself. For
        /// example, Down with row 2, rowCount 3 and fillCount 4 gives rows 5 to 8, and Up with row
        /// 10 and fillCount 4 gives rows 6 to 9. Left and Right do the same on columns. Any other
        /// direction value yields null.
        /// </summary>
        internal static FarPoint.Win.Spread.Model.CellRange CalculateFillRange(FillDirection fillDirection, int row, int column, int rowCount, int columnCount, int fillCount)
        {
            FarPoint.Win.Spread.Model.CellRange targetedRange = null;
            switch (fillDirection)
            {
                case FillDirection.Down:
                    targetedRange = new FarPoint.Win.Spread.Model.CellRange(row + rowCount, column, fillCount, columnCount);
                    break;
                case FillDirection.Up:
                    targetedRange = new FarPoint.Win.Spread.Model.CellRange(row - fillCount, column, fillCount, columnCount);
                    break;
                case FillDirection.Left:
                    targetedRange = new FarPoint.Win.Spread.Model.CellRange(row, column - fillCount, rowCount, fillCount);
                    break;
                case FillDirection.Right:
                    targetedRange = new FarPoint.Win.Spread.Model.CellRange(row, column + columnCount, rowCount, fillCount);
                    break;
            }
            return targetedRange;
        }

        /// <summary>
        /// Records the formula text of array formulas inside the range so the paste in Undo can
        /// rebuild them; it needs cellInfo to be set already. The scan is clamped to the sheet
        /// bounds. The reference style is switched to the one saved in cellInfo while formulas are
        /// read, and it is switched back afterwards.
        /// </summary>
        private void PerformParametricAutofillIfNecessary(FarPoint.Win.Spread.Model.CellRange sourceRange)
        {
            if (sheetView.IsWorksheetDataModel)
            {
                FarPoint.Win.Spread.Model.ReferenceStyle prevStyle = sheetView.ReferenceStyle;
                bool changedStyle = false;
                var wsDataModel = sheetView.DataModel as FarPoint.Win.Spread.Model.WorksheetDataModel;
                var enumerator = FarPoint.Win.Spread.Model.WorksheetDataModel.WorksheetDataModelEnumerator.CreateEnumeratorForRange(
                    wsDataModel, Math.Max(0, sourceRange.Row), Math.Max(0, sourceRange.Column), 
                    Math.Min(sourceRange.Row + sourceRange.RowCount - 1, sheetView.RowCount - 1), Math.Min(sourceRange.Column + sourceRange.ColumnCount - 1, sheetView.ColumnCount - 1),
                    false);
                while (enumerator.MoveNext())
                {
                    GrapeCity.CalcEngine.Expression expr = enumerator.CurrentExpression;
                    if (enumerator.IsArrayFormula && !sheetView.HasColumnMapping && !sheetView.HasHorizontalGridLines)
                    {
                        if (!changedStyle)
                        {
                            sheetView.ReferenceStyle = cellInfo.ReferenceStyle;
                            changedStyle = true;
                        }

                        GrapeCity.CalcEngine.RangeReference convertedValue;
                        string oldFormula = sheetView.GetFormulaArray(enumerator.RowIndex, enumerator.ColumnIndex, out convertedValue);
                        // Every cell of one array formula shares its range reference, so only the
                        // first cell seen adds an entry.
                        if (!cellInfo.rangeFormulas.ContainsKey(convertedValue))
                        {
                            cellInfo.rangeFormulas.Add(convertedValue, oldFormula);
                        }
                    }
                }
                // The source range is stored even when no array formula was found.
                cellInfo.sourceRange = sourceRange;
                if (changedStyle)
                {
                    sheetView.ReferenceStyle = prevStyle;
                }
            }
        }

        /// <summary>
        /// Captures the cells the fill will overwrite. Returns false for an empty target, and true
        /// whenever a snapshot exists, including one kept from an earlier call.
        /// </summary>
        protected override bool SaveUndoState()
        {
            if (cellInfo == null)
            {
                FarPoint.Win.Spread.Model.CellRange sourceRange = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount);
                FarPoint.Win.Spread.Model.CellRange targetRange = GetTargetCellRange();
                // A zero fillCount gives an empty target, so there is nothing to undo.
                if (targetRange.RowCount == 0 || targetRange.ColumnCount == 0)
                    return false;

                // Nothing is captured when the target equals the source or when either lies
                // outside the sheet; cellInfo then stays null and the method returns false.
                if (!sourceRange.Equals(targetRange)
                    && sourceRange.IsValidRange(sheetView, false)
                    && targetRange != null && targetRange.IsValidRange(sheetView, false))
                {
                    RalraNo spread = sheetView.RalraNo;
                    if (sheetView.TableViewManager.Count > 0)
                    {
                        System.Collections.Generic.List<FarPoint.Win.Spread.Model.ITableRange> overlaps = sheetView.TableViewManager.Find(targetRange.Row, targetRange.Column, targetRange.RowCount, targetRange.ColumnCount);
                        if (overlaps != null && overlaps.Count > 0)
                        {
                            bool isChanged = false;
                            tableStates = new Dictionary<string, object>();
                            foreach (TableView tableView in overlaps)
                            {
                                tableStates.Add(tableView.Name, tableView.CaptureColumnNames());
                                // For a leftward fill over a table whose header row lies between
                                // row and row + rowCount, the snapshot is widened to cover the
                                // source plus the filled columns. For example, column 10,
                                // columnCount 2 and fillCount 3 gives columns 7 to 11. isChanged
                                // limits this to a single widening.
                                if (fillDirection == FillDirection.Left && !isChanged)
                                {
                                    int index = tableView.HeaderRowIndex;
                                    if (index >= row && index <= (row + rowCount))
                                    {
                                        targetRange = new FarPoint.Win.Spread.Model.CellRange(row, column - fillCount, rowCount, fillCount + columnCount);
                                        isChanged = true;
                                    }
                                }

                            }
                        }
                    }

                    // rowInfo, columnInfo and tableClipboardInfo are filled by reference alongside
                    // cellInfo, and Undo puts all of them in the paste data object.
                    cellInfo = CellInfoRange.FromCellRange(sheetView, targetRange, ref this.rowInfo, ref this.columnInfo, ref this.tableClipboardInfo);
                    if (spread != null)
                    {
                        // With legacy style behaviour off, a range command saves its own undo
                        // state for the target so the paste in Undo can restore styles through it.
                        if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                        {
                            GrapeCity.Spreadsheet.Reference[] references = new GrapeCity.Spreadsheet.Reference[] { new GrapeCity.Spreadsheet.Reference(targetRange.Row, targetRange.Column, targetRange.Row2, targetRange.Column2) };
                            restoreCommand = new GrapeCity.Spreadsheet.Commands.RangeActionsCommand(sheetView.Worksheet, references, GrapeCity.Spreadsheet.ManipulationOptions.All);
                            restoreCommand.SaveUndoState();
                        }
                        if ((spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                            this.autoHeights = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetAutoHeights(sheetView.Worksheet, targetRange.Row, targetRange.Row2, true);
                        else
                            this.autoHeights = null;
                    }

                    // This runs after cellInfo is assigned, which
                    // PerformParametricAutofillIfNecessary relies on.
                    if (spread != null)
                        PerformParametricAutofillIfNecessary(targetRange);

                    this.formulaSnapshots = null;
                    // Formula snapshots are built only when the target touches tables: the
                    // dependent cells plus each table's column formulas for this sheet.
                    if (this.tableClipboardInfo != null && this.tableClipboardInfo.tables != null && this.tableClipboardInfo.tables.Count > 0)
                    {
                        this.formulaSnapshots = sheetView.GetDependentCells(targetRange);
                        FormulaSnapshot CellInfoUtil = FormulaSnapshot.GetOrAddSnapshot(this.formulaSnapshots, sheetView.SheetName, true);
                        FormulaSnapshot.CollectColumnFormulas(this.tableClipboardInfo.tables, true, CellInfoUtil);
                    }
                    // For a data-only fill the table info is dropped, so Undo skips clearing the
                    // target and attaching table data.
                    if (dataOnly)
                        this.tableClipboardInfo = null;

                    // Marks the snapshot as drag-fill data for the paste in Undo.
                    cellInfo.ClipboardBehavior = ClipboardBehavior.CellDragFill; 
                }
            }

            return cellInfo != null;
        }

        /// <summary>
        /// Pastes the saved snapshot back over the target, then reapplies table names, formulas,
        /// validations and row heights, and returns the active cell and selection to the source
        /// block. Returns false when nothing was captured or the target no longer fits the sheet.
        /// </summary>
        public override bool Undo(object sender)
        {
            FarPoint.Win.Spread.Model.CellRange targetRange = GetTargetCellRange();
            if (targetRange.RowCount == 0 || targetRange.ColumnCount == 0)
                return false;

            if (cellInfo != null
                && targetRange.IsValidRange(sheetView, false))
            {
                System.Windows.Forms.DataObject dataObject = new System.Windows.Forms.DataObject();

                // The Undo flag is set only for this paste and cleared again below, so the stored
                // snapshot keeps its plain drag-fill behaviour for any later undo.
                cellInfo.ClipboardBehavior |= ClipboardBehavior.Undo;
                dataObject.SetData(cellInfo);
                if (rowInfo != null)
                    dataObject.SetData(rowInfo);
                if (columnInfo != null)
                    dataObject.SetData(columnInfo);

                // When table data was kept, the target is cleared first (data only or everything,
                // matching the fill), and the table info is attached under its type's full name.
                if (this.tableClipboardInfo != null)
                {
                    var option = dataOnly ? GrapeCity.Spreadsheet.ManipulationOptions.Data : GrapeCity.Spreadsheet.ManipulationOptions.All;
                    sheetView.Worksheet.Clear(targetRange.Row, targetRange.Column, targetRange.RowCount, targetRange.ColumnCount, option);
                    dataObject.SetData(typeof(TableViewClipboardInfo).FullName, this.tableClipboardInfo);
                }

                sheetView.SetActiveCell(targetRange.Row, targetRange.Column);
                ClipboardPasteOptions option2 = dataOnly ? ClipboardPasteOptions.Values : ClipboardPasteOptions.All;
                sheetView.Worksheet.ClearShapes(targetRange.Row, targetRange.Column, targetRange.RowCount, targetRange.ColumnCount);
                // Pastes at the target's top-left and passes restoreCommand so saved styles are
                // restored together with the cells.
                sheetView.PasteClipboardData(option2, dataObject, targetRange, targetRange.Row, targetRange.Column, true, this.restoreCommand, null, out bool _, false, false, GrapeCity.Spreadsheet.ManipulationOptions.None);

                // Tables are looked up by name again, and a name that no longer resolves to a
                // table is skipped.
                if (this.tableStates != null)
                {
                    foreach (var pair in this.tableStates)
                    {
                        var table = sheetView.GetTable(pair.Key);
                        if (table != null)
                        {
                            table.RestoreColumnNames(pair.Value);
                        }
                    }
                }

                FormulaSnapshot.ApplyToSpread(sheetView.RalraNo, this.formulaSnapshots, null);
                cellInfo.ClipboardBehavior &= ~ClipboardBehavior.Undo;
                // Puts back the validations captured before the fill; dataSnapshot is still null
                // after a data-only fill.
                SheetView.RestoreDataValidations(this.dataSnapshot);

                if (this.autoHeights != null)
                    GrapeCity.Spreadsheet.Win.WorksheetExtension.SetAutoHeights(sheetView.Worksheet, this.autoHeights, targetRange.Row);

                // The active cell moves back to the source's top-left. The source block is
                // reselected only when the sender is not a SpreadView or allows cell block
                // selection, and the selection unit lacks the Cell flag.
                sheetView.SetActiveCell(row, column);

                SpreadView unofficialSpreadView = sender as SpreadView;
                if (unofficialSpreadView == null
                    || (unofficialSpreadView.SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                {
                    if ((sheetView.SelectionUnitInternal & FarPoint.Win.Spread.Model.SelectionUnit.Cell) == 0)
                    {
                        sheetView.SelectionModel.SetSelection(row, column, rowCount, columnCount);
                    }
                }
                // Views are refreshed only when row heights were restored.
                if (this.autoHeights != null)
                    sheetView.RefreshSpreadViews();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Performs or redoes the fill; SaveUndoState runs first so the snapshot reflects the cells
        /// before any change. Returns true when the fill ran. Returns false when the ranges are
        /// invalid, the fill was handled elsewhere, or committing to a data source failed.
        /// </summary>
        public override bool PerformUndoAction(object sender)
        {
            SpreadView spread = sender as SpreadView;
            FarPoint.Win.Spread.Model.CellRange sourceRange = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount);
            // Pane indices are read before the fill and stored with the drag-fill menu state at
            // the end.
            int activeRowPane = spread.GetActiveRowPaneIndex();
            int activeColumnPane = spread.GetActiveColumnPaneIndex();
            FarPoint.Win.Spread.Model.CellRange targetRange = GetTargetCellRange();
            if (SaveUndoState()
                && sourceRange.IsValidRange(sheetView, false)
                && targetRange.IsValidRange(sheetView, false)
                && !sourceRange.Equals(targetRange))
            {
                if (!fillModeResolved && spread != null)
                {
                    // Series fill is chosen when the mode is Series, when it is ControlSeries and
                    // Ctrl is held, or when it is ControlCopy and Ctrl is not held. For example,
                    // ControlCopy with Ctrl down copies instead of filling a series.
                    fillSeries = (spread.RangeDragFillMode == DragFillMode.Series
                                       || (spread.RangeDragFillMode == DragFillMode.ControlSeries
                                       && (Control.ModifierKeys & Keys.Control) == Keys.Control)
                                       || (spread.RangeDragFillMode == DragFillMode.ControlCopy
                                       && !((Control.ModifierKeys & Keys.Control) == Keys.Control)));
                    fillModeResolved = true;
                }
                // A fill into locked cells of a protected sheet starts as handled. The
                // DragFillBlock event can change both handled and dataOnly, and a handled fill is
                // skipped entirely and returns false.
                bool handled = sheetView.IsRangeLocked(targetRange) && sheetView.Protect;
                if (spread != null)
                {
                    spread.Owner.RaiseDragFillBlock(spread, row, column, row + rowCount - 1, column + columnCount - 1, fillCount, fillDirection, ref dataOnly, ref handled);
                }

                if (!handled)
                {
                    // fillRange covers source and target together. For example, Down with row 2,
                    // rowCount 3 and fillCount 4 covers rows 2 to 8, while Up starts fillCount
                    // rows above the source.
                    FarPoint.Win.Spread.Model.CellRange fillRange = null;
                    switch (fillDirection)
                    {
                        case FillDirection.Down:
                            fillRange = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount + fillCount, columnCount);
                            break;
                        case FillDirection.Up:
                            fillRange = new FarPoint.Win.Spread.Model.CellRange(row - fillCount, column, fillCount + rowCount, columnCount);
                            break;
                        case FillDirection.Left:
                            fillRange = new FarPoint.Win.Spread.Model.CellRange(row, column - fillCount, rowCount, columnCount + fillCount);
                            break;
                        case FillDirection.Right:
                            fillRange = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount + fillCount);
                            break;
                    }

                    if (spread != null && !spread.o7)
                    {
                        // Data-only fills default to Shift flags and other fills to all modifiers.
                        // With the drag-fill menu enabled, GetDragFillFlags may change these flags
                        // as well as fillDataOnly and fillSeries.
                        this.fillDataOnly = dataOnly;
                        this.fillFlags = dataOnly ? ModifierFlags.Shift : ModifierFlags.AllModifiers;
                        if (spread.EnableDragFillMenu)
                            spread.GetDragFillFlags(this.fillAction, dataOnly, ref fillDataOnly, ref fillSeries, ref fillFlags);
                    }
                    // Sheets with a row filter fill through FillWithSeries and others through
                    // FillRangeCore. Both branches suspend layout and, unless the fill is
                    // data-only, capture validations over fillRange for Undo. Both auto-fit the
                    // target rows unless legacy auto row height is on.
                    if (sheetView.RowFilter != null)
                    {
                        try
                        {
                            spread.Owner.SuspendLayout();
                            if (!dataOnly)
                                SheetView.CaptureDataValidations(sheetView, ref dataSnapshot, new List<FarPoint.Win.Spread.Model.CellRange>() { fillRange });
                            sheetView.FillWithSeries(row, column, rowCount, columnCount, fillCount, fillDirection, dataOnly,
                                fillDataOnly, fillSeries, spread.CustomFillSeriesList, spread.dragFillKind, fillFlags);
                            RalraNo s = sheetView.GetFirstOwnerSpread();
                            if (s != null
                                && (s.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                                sheetView.Worksheet.AutoFitRow(targetRange.Row, targetRange.Column, targetRange.Row2, targetRange.Column2, false, false);
                        }
                        finally
                        {
                            // Layout is resumed in finally, so an exception during the fill does
                            // not leave it suspended.
                            spread.Owner.ResumeLayout();
                        }
                    }
                    else
                    {
                        try
                        {
                            spread.Owner.SuspendLayout();
                            if (!dataOnly)
                                SheetView.CaptureDataValidations(sheetView, ref dataSnapshot, new List<FarPoint.Win.Spread.Model.CellRange>() { fillRange });
                            sheetView.FillRangeCore(row, column, rowCount, columnCount, fillCount, fillDirection, dataOnly,
                                fillDataOnly, fillSeries, spread.CustomFillSeriesList, spread.dragFillKind, fillFlags, !dataOnly);
                            RalraNo s = sheetView.GetFirstOwnerSpread();
                            if (s != null
                                && (s.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                                sheetView.Worksheet.AutoFitRow(targetRange.Row, targetRange.Column, targetRange.Row2, targetRange.Column2, false, false);
                        }
                        finally
                        {
                            spread.Owner.ResumeLayout();
                        }
                    }

                    // In Normal operation mode the active cell and selection move to the whole
                    // filled block, subject to the same selection unit and block option checks
                    // that Undo uses.
                    if (spread.OperationMode == OperationMode.Normal)
                    {
                        sheetView.SetActiveCell(fillRange.Row, fillRange.Column);
                        if ((sheetView.SelectionUnitInternal & FarPoint.Win.Spread.Model.SelectionUnit.Cell) == 0)
                        {
                            if (spread == null
                                || (spread.SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                            {
                                sheetView.SelectionModel.SetSelection(fillRange.Row, fillRange.Column, fillRange.RowCount, fillRange.ColumnCount);
                            }
                        }
                    }

                    if (spread != null)
                    {
                        // Make sure the contents of the cells are updated
                        if (sheetView.DataSource != null)
                        {
                            try
                            {
                                // Each row of the filled block is committed to the bound data
                                // source. Any failure undoes the fill, raises an error and returns
                                // false before the completed event.
                                for (int r = fillRange.Row; r < fillRange.Row + fillRange.RowCount; r++)
                                    spread.CommitRowData(sheetView, r, true);
                            }
                            catch (Exception ex)
                            {
                                // If something happened clean up and return        
                                Undo(sender);
                                spread.Owner.RaiseErrorWithDefaults(spread, false, default(EditError), fillRange.Row, fillRange.Column, "Cell drag fill failed", ex, false);
                                return false;
                            }
                        }

                        // The event receives the source block's last row and column, so row 2 with
                        // rowCount 3 reports row 4.
                        spread.Owner.RaiseDragFillBlockCompleted(spread, row, column, row + rowCount - 1, column + columnCount - 1, fillCount, fillDirection, dataOnly);
                    }
                }

                // With the drag-fill menu enabled, a fill that ran is recorded on the view as its
                // active drag fill, together with the panes read at the start.
                if (!handled && spread.EnableDragFillMenu)
                    spread.activeDragFill = new FillRange(sheetView, activeRowPane, activeColumnPane, row, column, rowCount, columnCount, fillCount, fillDirection, dataOnly);

                return !handled;
            }

            return false;
        }

        public override string ToString()
        {
            return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Range.DragFill", null);
        }

    }

}
