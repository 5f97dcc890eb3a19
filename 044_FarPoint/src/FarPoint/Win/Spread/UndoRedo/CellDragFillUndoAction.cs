/*
 * Carries out a drag fill on a sheet and undoes it by pasting back a snapshot of the cells the
 * fill overwrote. CalculateFillRange derives the destination block beside the source range from
 * the direction and fill count. SaveUndoState captures that block once, before PerformUndoAction
 * fills it: cells, row and column info, tables, styles, auto heights, array formulas and dependent
 * names. Undo wraps the snapshot in a DataObject and pastes it into the same block, then restores
 * table column names, conditional formats and validation, row heights, active cell and selection.
 * PerformUndoAction must run first, since it takes the snapshot and the rangeUndoState that Undo
 * relies on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Utilities;
using GrapeCity.Spreadsheet.XlsIO;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Localization;

namespace FarPoint.Win.Spread.UndoRedo
{

    /// <summary>
    /// Represents the undo/redo action for DragFillRange event of SheetView.
    /// </summary>
	public class CellDragFillUndoAction : UndoAction
	{

#pragma warning disable 0169, 0414
		protected SheetView sheetView;
        protected int row;
        protected int column;
        protected int rowCount;
        protected int columnCount;
        protected int fillCount;
        protected FillDirection fillDirection;
		protected bool dataOnly;
        /// <summary>
        /// Snapshot of the destination block taken by SaveUndoState. Once set, later SaveUndoState
        /// calls keep it. While it is null, Undo returns false.
        /// </summary>
        protected CellInfoRange cellInfo;
        protected ColumnClipInfoRange columnInfo;
        protected RowClipInfoRange rowInfo;
        TableViewClipboardInfo tableClipboardInfo;
        Dictionary<string, DependencyNameHelper> dependentNames;
        Dictionary<string, object> tableColumnNames;
        /// <summary>
        /// Conditional formatting and validation that PerformUndoAction captures before a fill that
        /// is not data-only. Undo passes it to RestoreConditionalAndValidation.
        /// </summary>
        RangeUndoState rangeUndoState;
        ZoomMode fillMode;
        /// <summary>
        /// Auto heights of the destination rows, captured only when the owner does not keep legacy
        /// auto row height. When it is null, Undo leaves row heights and views alone.
        /// </summary>
        int[] autoHeights;
        Command styleCommand;
        /// <summary>
        /// fillSeries is decided from the drag fill mode and the Ctrl key on the first
        /// PerformUndoAction. fillSeriesResolved keeps that choice for later runs instead of
        /// reading the keys again.
        /// </summary>
        bool fillSeries;
        bool fillSeriesResolved;
        bool fillValuesOnly;
        ModifierFlags fillFlags;
#pragma warning restore 0169, 0414

        /// <overloads>
        /// Initializes a new instance of the CellDragFillUndoAction class.
        /// </overloads>
        /// <summary>
        /// Overloads. Initializes a new instance of the CellDragFillUndoAction class.
        /// </summary>
        /// <param name="sheetView">The SheetView instance that owns the sheet from which the range is undoable.</param>
        /// <param name="row">The row position of the range.</param>
        /// <param name="column">The column position of the range.</param>
        /// <param name="rowCount">The number of rows in the range.</param>
        /// <param name="columnCount">The number of columns in the range.</param>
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
        /// Overloads. Initializes a new instance of the CellDragFillUndoAction class.
        /// </summary>
        internal CellDragFillUndoAction(SheetView sheetView, int row, int column, int rowCount, int columnCount, int fillCount, FillDirection fillDirection, bool dataOnly, ZoomMode mode)
            : this(sheetView, row, column, rowCount, columnCount, fillCount, fillDirection, dataOnly)
        {
            // fillMode is read only by PerformUndoAction, which passes it to GetFillFlags when the
            // drag fill menu is enabled.
            this.fillMode = mode;
        }

        /// <summary>
        /// Gets the target cell range.
        /// </summary>
        protected CellRange GetTargetCellRange()
        {
            // Recomputed from the stored fields on each call, so row, column, counts and direction
            // must stay the same between saving, filling and undoing.
            return CalculateFillRange(fillDirection, row, column, rowCount, columnCount, fillCount);
        }
#pragma warning disable 0169, 0414
        /// <summary>
        /// Returns the block next to the source range that a fill of fillCount rows or columns
        /// covers; the source itself is not included. Example with row 5, column 2, rowCount 3,
        /// columnCount 4, fillCount 2: Down gives rows 8-9 and columns 2-5; Up gives rows 3-4; Left
        /// gives columns 0-1 and rows 5-7; Right gives columns 6-7. A direction outside these four
        /// cases leaves the result null.
        /// </summary>
        internal static CellRange CalculateFillRange(FillDirection direction, int row, int column, int rowCount, int columnCount, int fillCount)
        {
            CellRange result = null;
            switch (direction)
            {
                case FillDirection.Down:
                    result = new CellRange(row + rowCount, column, fillCount, columnCount);
                    break;
                case FillDirection.Up:
                    result = new CellRange(row - fillCount, column, fillCount, columnCount);
                    break;
                case FillDirection.Left:
                    result = new CellRange(row, column - fillCount, rowCount, fillCount);
                    break;
                case FillDirection.Right:
                    result = new CellRange(row, column + columnCount, rowCount, fillCount);
                    break;
            }
            return result;
        }
#pragma warning restore 0169, 0414

        /// <summary>
        /// Records each array formula found in the range into cellInfo.rangeReferences, keyed by
        /// its range reference, for the paste during Undo. It does nothing unless the sheet uses a
        /// WorksheetDataModel.
        /// </summary>
        private void SaveArrayFormulas(CellRange range)
        {
            if (sheetView.IsWorksheetDataModel)
            {
                ReferenceStyle referenceStyle = sheetView.ReferenceStyle;
                bool flag = false;
                CellRange cellRange = range;
                // The scan is clamped to the sheet. For example, range rows -2 to 4 on a sheet of
                // 3 rows enumerates rows 0 to 2.
                var enumerator = WorksheetDataModel.WorksheetDataModelEnumerator.CreateEnumeratorForRange(sheetView.DataModel as WorksheetDataModel, Math.Max(0, cellRange.Row), Math.Max(0, cellRange.Column), Math.Min(cellRange.Row + cellRange.RowCount - 1, sheetView.RowCount - 1), Math.Min(cellRange.Column + cellRange.ColumnCount - 1, sheetView.ColumnCount - 1), false);
                while (enumerator.MoveNext())
                {
                    GrapeCity.CalcEngine.Expression currentExpression = enumerator.CurrentExpression;
                    // Array formulas are skipped when the sheet has mapped columns or rows.
                    if (enumerator.IsArrayFormula && !sheetView.HasMappedColumn && !sheetView.HasMappedRow)
                    {
                        // At the first array formula, the sheet's reference style is switched once
                        // to the snapshot's style, so GetFormulaArray returns text in that style.
                        // The original style is put back after the scan.
                        if (!flag)
                        {
                            sheetView.ReferenceStyle = cellInfo.ReferenceStyle;
                            flag = true;
                        }
                        GrapeCity.CalcEngine.RangeReference key;
                        string formulaArray = sheetView.GetFormulaArray(enumerator.RowIndex, enumerator.ColumnIndex, out key);
                        // The cells of one array formula can yield the same key, so only the first
                        // entry for a key is kept.
                        if (!cellInfo.rangeReferences.ContainsKey(key))
                        {
                            cellInfo.rangeReferences.Add(key, formulaArray);
                        }
                    }
                }
                // sourceRange is set even when no array formula was found.
                cellInfo.sourceRange = cellRange;
                if (flag)
                {
                    sheetView.ReferenceStyle = referenceStyle;
                }
            }
        }

        /// <summary>
        /// Takes the snapshot only while cellInfo is null, so repeated calls keep the first,
        /// pre-fill state. Returns false when the destination has zero rows or columns. It also
        /// returns false when source and destination are equal or either lies off the sheet, since
        /// nothing is captured then.
        /// </summary>
        protected override bool SaveUndoState()
        {
            if (this.cellInfo == null)
            {
                CellRange range = new CellRange(row, column, rowCount, columnCount);
                CellRange targetCellRange = GetTargetCellRange();
                if (targetCellRange.RowCount == 0 || targetCellRange.ColumnCount == 0)
                {
                    return false;
                }
                if (!range.Equals(targetCellRange) && range.IsValidRange(sheetView, false) && targetCellRange != null && targetCellRange.IsValidRange(sheetView, false))
                {
                    var spread = this.sheetView.RalraNo;
                    if (this.sheetView.TableViewManager.p_b > 0)
                    {
                        // When TableViewManager.p_b is above zero, every table overlapping the
                        // destination has its column names stored under its name. Undo restores
                        // them after pasting.
                        var tables1 = this.sheetView.TableViewManager.Find(targetCellRange.Row, targetCellRange.Column, targetCellRange.RowCount, targetCellRange.ColumnCount);
                        if (tables1 != null && tables1.Count > 0)
                        {
                            bool v = false;
                            this.tableColumnNames = new Dictionary<string, object>();
                            foreach (TableView table in tables1)
                            {
                                this.tableColumnNames.Add(table.Name, table.CaptureColumnNames());
                                int v0;
                                // A leftward fill over a source that holds a table header row
                                // widens the saved range to start at the filled columns and take
                                // in the source columns too. This is done at most once,
                                // for the first such table.
                                if (fillDirection == FillDirection.Left && !v)
                                {
                                    v0 = table.HeaderRowIndex;
                                    // The test is inclusive at both ends, so with row 5 and
                                    // rowCount 3, header rows 5 through 8 qualify. With column 10,
                                    // columnCount 2 and fillCount 3, the saved range becomes
                                    // columns 7 to 11.
                                    if (v0 >= row && v0 <= row + rowCount)
                                    {
                                        targetCellRange = new CellRange(row, column - this.fillCount, this.rowCount, this.fillCount + this.columnCount);
                                        v = true;
                                    }
                                }
                            }
                        }
                    }
                    // Captures cells, row and column info and table data for the destination,
                    // which may have been widened above. rowInfo, columnInfo and
                    // tableClipboardInfo are filled through ref.
                    cellInfo = CellInfoRange.FromCellRange(sheetView, targetCellRange, ref rowInfo, ref columnInfo, ref this.tableClipboardInfo);
                    if (spread != null)
                    {
                        // Unless the owner keeps legacy style behavior, a RangeActionsCommand over
                        // the destination saves its style state. Undo passes this command to
                        // PasteFromClipboard.
                        if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                        {
                            var failedReference = new[] { new GrapeCity.Spreadsheet.Reference(targetCellRange.Row, targetCellRange.Column, targetCellRange.Row2, targetCellRange.Column2) };
                            styleCommand = new RangeActionsCommand((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet, failedReference, ManipulationOptions.AllOperation & ~ManipulationOptions.DateGroup);
                            this.styleCommand.SaveUndoState();
                        }
                        if ((spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                        {
                            this.autoHeights = ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).GetAutoHeights(targetCellRange.Row, targetCellRange.Row2, true);
                        }
                        else
                        {
                            this.autoHeights = null;
                        }
                    }
                    if (spread != null)
                    {
                        this.SaveArrayFormulas(targetCellRange);
                    }
                    // Dependent ranges are gathered only when table data was captured, and Undo
                    // hands dependentNames to DependencyNameHelper.m_c. Otherwise dependentNames
                    // stays null.
                    this.dependentNames = null;
                    if (this.tableClipboardInfo != null && this.tableClipboardInfo.tables != null && this.tableClipboardInfo.tables.Count > 0)
                    {
                        this.dependentNames = sheetView.GetDependentRanges(targetCellRange);
                        DependencyNameHelper u1 = DependencyNameHelper.m_m(this.dependentNames, sheetView.SheetName, true);
                        DependencyNameHelper.m_e(this.tableClipboardInfo.tables, true, u1);
                    }
                    // A data-only fill drops the table snapshot, so Undo neither clears the block
                    // first nor pastes table data.
                    if (dataOnly)
                    {
                        this.tableClipboardInfo = null;
                    }
                    // Tags the snapshot as drag-fill data for the paste in Undo.
                    this.cellInfo.ClipboardBehavior = ClipboardBehavior.CellDragFill;
                }
            }
            return cellInfo != null;
        }
        
        /// <summary>
        /// Undo drag-filling operations.
        /// </summary>
		public override bool Undo(Object sender)
		{
            // Reverses the fill by pasting the saved snapshot over the destination block, which is
            // recomputed here from the stored fields. Returns false when there is no snapshot, or
            // when the block is empty or off the sheet.
            CellRange targetCellRange = this.GetTargetCellRange();
            if (targetCellRange.RowCount == 0 || targetCellRange.ColumnCount == 0)
            {
                return false;
            }
            if (this.cellInfo != null && targetCellRange.IsValidRange(this.sheetView, false))
            {
                System.Windows.Forms.DataObject dataObject = new DataObject();
                // The Undo flag marks this paste as a restore. It is removed again after the
                // paste, so the shared snapshot keeps its CellDragFill tag for a later undo.
                cellInfo.ClipboardBehavior |= ClipboardBehavior.Undo;
                dataObject.SetData(cellInfo);
                if (rowInfo != null)
                {
                    dataObject.SetData(rowInfo);
                }
                if (columnInfo != null)
                {
                    dataObject.SetData(columnInfo);
                }
                if (this.tableClipboardInfo != null)
                {
                    // When table data was saved, the block is cleared first. A data-only action
                    // clears only edit content; otherwise every option except DateGroup is
                    // cleared.
                    ManipulationOptions options2 = this.dataOnly ? ManipulationOptions.EditCommand : (ManipulationOptions.AllOperation & ~ManipulationOptions.DateGroup);
                    ((GrapeCity.Spreadsheet.Worksheet)this.sheetView.Worksheet).Clear(targetCellRange.Row, targetCellRange.Column, targetCellRange.RowCount, targetCellRange.ColumnCount, options2);
                    dataObject.SetData(typeof(TableViewClipboardInfo).FullName, this.tableClipboardInfo);
                }
                // The paste lands at the active cell, so the active cell is moved to the block's
                // corner first and back to the source corner afterwards.
                sheetView.SetActiveCell(targetCellRange.Row, targetCellRange.Column);
                // dataOnly is passed by ref to the DragFillBlock handlers in PerformUndoAction, so
                // the paste mode follows the value they left.
                var pasteOptions = this.dataOnly ? ClipboardPasteOptions.Values : ClipboardPasteOptions.All;
                ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).ClearShapes(targetCellRange.Row, targetCellRange.Column, targetCellRange.RowCount, targetCellRange.ColumnCount);
                sheetView.PasteFromClipboard(pasteOptions, dataObject, targetCellRange, targetCellRange.Row, targetCellRange.Column, true, styleCommand, null, out bool v, false, false, ManipulationOptions.None);
                if (this.tableColumnNames != null)
                {
                    foreach (KeyValuePair<string, object> pair in this.tableColumnNames)
                    {
                        TableView table = this.sheetView.GetTable(pair.Key);
                        if (table != null)
                        {
                            table.RestoreColumnNames(pair.Value);
                        }
                    }
                }
                DependencyNameHelper.m_c(this.sheetView.RalraNo, this.dependentNames, null);
                this.cellInfo.ClipboardBehavior &= ~ClipboardBehavior.Undo;
                // rangeUndoState stays null after a data-only fill, because PerformUndoAction
                // captures it only for other fills.
                SheetView.RestoreConditionalAndValidation(this.rangeUndoState);
                if (this.autoHeights != null)
                {
                    ((GrapeCity.Spreadsheet.Worksheet)this.sheetView.Worksheet).SetAutoHeights(this.autoHeights, targetCellRange.Row);
                }
                sheetView.SetActiveCell(row, column);
                var v1 = sender as SpreadView;
                // The source range is reselected only when the sender is not a SpreadView or
                // allows cell block selection, and only when the effective selection unit lacks
                // the Cell flag.
                if (v1 == null || (v1.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                {
                    if ((sheetView.EffectiveSelectionUnit & SelectionUnit.Cell) == 0)
                    {
                        sheetView.SelectionModel.SetSelection(row, column, rowCount, columnCount);
                    }
                }
                // Owning views are refreshed only when row heights were restored.
                if (this.autoHeights != null)
                {
                    sheetView.RefreshOwningViews();
                }
                return true;
            }
            return false;
		}

		/// <summary>
		/// Applies the fill. It snapshots the destination, lets DragFillBlock handlers block the
		/// fill or make it data-only, fills, then updates the active cell, selection and bound data
		/// rows and raises DragFillBlockCompleted. Returns true only when the fill was not blocked.
		/// An exception while committing bound rows undoes the fill and returns false.
		/// </summary>
		public override bool PerformUndoAction(object sender)
		{
            SpreadView spreadView = sender as SpreadView;
			CellRange range = new CellRange(row, column, rowCount, columnCount);
            // The active pane indices are read before the fill and passed to FillRegion at the
            // end.
            int row1 = spreadView.GetActiveRowPane();
            int column1 = spreadView.GetActiveColumnPane();

            CellRange targetCellRange = GetTargetCellRange();
			// SaveUndoState runs before any change, so the snapshot holds the destination's
			// pre-fill content.
			if (SaveUndoState() && range.IsValidRange(this.sheetView,false) && targetCellRange.IsValidRange(sheetView, false)
                && !range.Equals(targetCellRange))
			{
                if (!fillSeriesResolved && spreadView != null)
                {
                    // A series fill is chosen in three cases: DragFillMode.Series, ControlSeries
                    // with Ctrl held, and ControlCopy with Ctrl not held. Any other combination
                    // copies.
                    fillSeries = (spreadView.RangeDragFillMode == DragFillMode.Series)
                        || (((spreadView.RangeDragFillMode == DragFillMode.ControlSeries) && ((Control.ModifierKeys & Keys.Control) == Keys.Control))
                        || ((spreadView.RangeDragFillMode == DragFillMode.ControlCopy) && (!((Control.ModifierKeys & Keys.Control) == Keys.Control))));
                    fillSeriesResolved = true;
                }

                // By default the fill is blocked only when the destination is locked and the sheet
                // is protected. The DragFillBlock handler can change both protect and dataOnly
                // through ref.
                bool protect = sheetView.IsRangeLocked(targetCellRange) && sheetView.Protect;
                if (spreadView != null)
                {
                    spreadView.Owner.RaiseDragFillBlock(spreadView, row, column, row + rowCount - 1, column + columnCount - 1, fillCount, fillDirection, ref dataOnly, ref protect);
                }

                if (!protect)
                {
                    // newSelection covers the source plus the filled cells. With row 5, rowCount 3
                    // and fillCount 2, Down gives rows 5-9 and Up gives rows 3-7.
                    CellRange newSelection = null;
                    switch (fillDirection)
                    {
                        case FillDirection.Down:
                            newSelection = new CellRange(row, column, rowCount + fillCount, columnCount);
                            break;
                        case FillDirection.Up:
                            newSelection = new CellRange(row - fillCount, column, fillCount + rowCount, columnCount);
                            break;
                        case FillDirection.Left:
                            newSelection = new CellRange(row, column - fillCount, rowCount, columnCount + fillCount);
                            break;
                        case FillDirection.Right:
                            newSelection = new CellRange(row, column, rowCount, columnCount + fillCount);
                            break;
                    }
                    // Unless spreadView.gl is set, the fill flags start from dataOnly: values only
                    // with no modifiers, or all modifiers. GetFillFlags may then refine them,
                    // together with fillSeries, when the drag fill menu is enabled.
                    if (spreadView != null && spreadView.gl == false)
                    {
                        fillValuesOnly = dataOnly;
                        fillFlags = dataOnly ? ModifierFlags.NoModifier : ModifierFlags.AllModifiers;
                        if (spreadView.EnableDragFillMenu)
                        {
                            spreadView.GetFillFlags(fillMode, dataOnly, ref fillValuesOnly, ref fillSeries, ref fillFlags);
                        }
                    }

                    // A sheet with a row filter fills through FillRangeRespectingFilters, and any
                    // other sheet through FillRangeCore. Layout is suspended around either fill
                    // and resumed in finally, even if the fill throws.
                    if (sheetView.RowFilter != null)
                    {
                        try
                        {
                            spreadView.Owner.SuspendLayout();
                            if (!dataOnly)
                            {
                                // Before a fill that is not data-only, conditional formats and
                                // validation over newSelection are captured for Undo.
                                SheetView.CaptureConditionalAndValidation(sheetView, ref rangeUndoState, new List<CellRange>() { newSelection });
                            }
                            sheetView.FillRangeRespectingFilters(row, column, rowCount, columnCount, fillCount, fillDirection, dataOnly, fillValuesOnly, fillSeries, spreadView.CustomFillSeriesList, spreadView.FillState, fillFlags);
                            var spread = sheetView.GetFirstOwner();
                            // The destination rows are auto-fitted unless the owner keeps legacy
                            // auto row height.
                            if (spread != null && (spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                            {
                                sheetView.Worksheet.AutoFitRow(targetCellRange.Row, targetCellRange.Column, targetCellRange.Row2, targetCellRange.Column2, false, false);
                            }
                        }
                        finally
                        {
                            spreadView.Owner.ResumeLayout();
                        }
                    }
                    else
                    {
                        try
                        {
                            spreadView.Owner.SuspendLayout();
                            if (!dataOnly)
                            {
                                SheetView.CaptureConditionalAndValidation(sheetView, ref rangeUndoState, new List<CellRange>() { newSelection });
                            }
                            sheetView.FillRangeCore(row, column, rowCount, columnCount, fillCount, fillDirection, dataOnly, fillValuesOnly, fillSeries, spreadView.CustomFillSeriesList, spreadView.FillState, fillFlags, !dataOnly);
                            var spread = sheetView.GetFirstOwner();
                            if (spread != null && (spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                            {
                                sheetView.Worksheet.AutoFitRow(targetCellRange.Row, targetCellRange.Column, targetCellRange.Row2, targetCellRange.Column2, false, false);
                            }
                        }
                        finally
                        {
                            spreadView.Owner.ResumeLayout();
                        }
                    }

                    // In Normal operation mode, the active cell moves to the top-left of the
                    // filled block. The whole block is also selected when the selection unit lacks
                    // the Cell flag and cell blocks are allowed.
                    if (spreadView.OperationMode == OperationMode.Normal)
                    {
                        sheetView.SetActiveCell(newSelection.Row, newSelection.Column);
                        if ((sheetView.EffectiveSelectionUnit & SelectionUnit.Cell) == 0)
                        {
                            if (spreadView == null || (spreadView.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                            {
                                sheetView.SelectionModel.SetSelection(newSelection.Row, newSelection.Column, newSelection.RowCount, newSelection.ColumnCount);
                            }
                        }
                    }
                    if (spreadView != null)
                    {
                        // With a data source, the edit of each row of newSelection is ended and
                        // committed. The first exception undoes the fill and is reported through
                        // Owner.m_kv as a commit error. The method then returns false without
                        // raising DragFillBlockCompleted.
                        if (sheetView.DataSource != null)
                        {
                            try
                            {
                                for (int r = newSelection.Row; r < newSelection.Row + newSelection.RowCount; r++)
                                {
                                    spreadView.EndDataRowEdit(sheetView, r, true);
                                }
                            }
                            catch (Exception ex)
                            {
                                Undo(sender);
                                spreadView.Owner.m_kv(spreadView, false, EditError.Commit, newSelection.Row, newSelection.Column, "Cell drag fill failed", ex, false);
                                return false;
                            }
                        }

                        spreadView.Owner.RaiseDragFillBlockCompleted(spreadView, row, column, row + rowCount - 1, column + columnCount - 1, fillCount, fillDirection, dataOnly);
                    }
                }

                // With the drag fill menu enabled, a FillRegion built from the pane indices and
                // the fill geometry is set as the SkinRenderer.
                if (!protect && spreadView.EnableDragFillMenu)
                {
                    spreadView.SkinRenderer = new FillRegion(sheetView, row1, column1, row, column, rowCount, columnCount, fillCount, fillDirection, dataOnly);
                }
                return !protect;
            }
            return false;
        }

        /// <summary>
        /// Returns a String that represents the current Object (Read Only).
        /// </summary>
		public override string ToString()
		{
            // The description is a localized resource string.
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Range.DragFill");
        }
    }
}
