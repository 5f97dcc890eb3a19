/*
 * Records and replays the edit of a rectangular cell range as one undoable action, where the new
 * content is either a formula (an array formula or a parsed expression) or a value. Every
 * PerformUndoAction call first runs SaveUndoState. That step takes a RangeSnapshot of the range
 * and can also save the automatic row heights and a stream copy of a backup range, depending on
 * the owner's LegacyBehaviors flags. PerformUndoAction then writes the new content and raises
 * per-cell events. Undo puts back the snapshot first, then the row heights, then the style stream.
 * Undo depends on an earlier PerformUndoAction, because the snapshot is only assigned in
 * SaveUndoState.
 */
using System;
using System.Text;
using GrapeCity.CalcEngine;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Win;
using System.IO;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using LegacyBehaviors = FarPoint.Win.Spread.LegacyBehaviors;

internal class RangeEditUndoAction : UndoAction
{

    /// <summary>
    /// Taken again on every PerformUndoAction, so a redo records the sheet state just before it
    /// runs; Undo restores from it.
    /// </summary>
    protected RangeSnapshot snapshot;
    protected SheetView sheetView;
    /// <summary>
    /// Inclusive top-left of the edited range in view coordinates; endRow and endColumn below hold
    /// the inclusive bottom-right.
    /// </summary>
    protected int	startRow;
    protected int	startColumn;

    /// <summary>
    /// Formula text when isFormula is true. Otherwise it is the value written to every cell; when
    /// it is a CellValue, the cells are set to null instead.
    /// </summary>
    protected object	editedText;
    protected bool isFormula;

    /// <summary>
    /// True routes a formula through SetArrayFormulaCore over the range; false parses it once
    /// relative to formulaRow/formulaColumn and assigns the expression with SetExpression.
    /// </summary>
    private bool recalculate;

    protected int	endRow;
    protected int	endColumn;
    /// <summary>
    /// Origin used when parsing the formula in the non-recalculating path; the value-edit
    /// constructor passes the range's top-left here.
    /// </summary>
    private int formulaRow;
    private int formulaColumn;

    /// <summary>
    /// Both flags come from the same legacyWordWrap argument, so wrap text is only ever set, and
    /// only to true, when that argument was true.
    /// </summary>
    private bool applyWordWrap;

    private bool wordWrap;
    /// <summary>
    /// CellValue.Invalid unless the value-edit constructor supplies one; a valid value selects the
    /// path that applies number format, quote prefix and wrap, then calls SetCalcValue.
    /// </summary>
    private CellValue undoValue;

    private bool quotePrefix;

    private NumberFormat numberFormat;

    /// <summary>
    /// Heights for rows startRow..endRow taken before the edit. Null when there is no owner spread
    /// or the AutoRowHeight legacy flag is set, and Undo then leaves row heights alone.
    /// </summary>
    private int[] autoHeights;
    private bool forceExpression;
    /// <summary>
    /// Stream from a clipboard copy command over backupRange. Null when there is no owner or the
    /// Style legacy flag is set, and Undo then skips the style restore.
    /// </summary>
    private MemoryStream styleBackup;
    /// <summary>
    /// Holds the block as adjusted by FindBackupRange, so Undo replays the stream over exactly the
    /// cells that were copied.
    /// </summary>
    private CellRange backupRange;
    /// <summary>
    /// Value-edit constructor: chains with formulaRow/formulaColumn equal to row/column, no edited
    /// text, isFormula false, recalculate true and forceExpression false, then stores the CellValue
    /// and the legacy formatting flags.
    /// </summary>
    internal RangeEditUndoAction(SheetView sheetView, int row, int column, int endRow, int endColumn, ref CellValue undoValue, bool legacyQuotePrefix, NumberFormat numberFormat, bool legacyWordWrap) :
      this(sheetView, row, column, row, column, endRow, endColumn, null, false, true, false)
    {
        this.undoValue = undoValue;
        this.quotePrefix = legacyQuotePrefix;
        this.numberFormat = numberFormat;
        this.wordWrap = legacyWordWrap;
        this.applyWordWrap = legacyWordWrap;
    }

    /// <summary>
    /// Stores its arguments without checks; the range is validated later in PerformUndoAction and
    /// in RangeSnapshot.
    /// </summary>
    internal RangeEditUndoAction(SheetView sheetView, int formulaRow, int formulaColumn, int row, int column, int endRow, int endColumn, object editedText, bool isFormula, bool recalculate = true, bool forceExpression = false)
    {
        this.sheetView = sheetView;
        this.formulaRow = formulaRow;
        this.formulaColumn = formulaColumn;
        this.startRow = row;
        this.startColumn = column;
        this.editedText = editedText;
        this.endRow = endRow;
        this.endColumn = endColumn;
        this.isFormula = isFormula;
        this.recalculate = recalculate;
        this.undoValue = CellValue.Invalid;
        this.forceExpression = forceExpression;
    }

    /// <summary>
    /// Returns false only when sheetView is null. Example: an edit of rows 2..4 and columns 1..1
    /// starts the backup block at (2, 1) with rows = 3 and columns = 1, before FindBackupRange may
    /// change it.
    /// </summary>
    protected override bool SaveUndoState()
    {
        if (this.sheetView != null)
        {
            this.snapshot = new RangeSnapshot(this.sheetView, this.startRow, this.startColumn, this.endRow, this.endColumn);
            // The owner spread's LegacyBehaviors flags decide which extra state (row heights,
            // style stream) is captured.
            RalraNo spreadControl = this.sheetView.GetFirstOwnerSpread();//owner spread control
            var owner = spreadControl;
            if (owner != null && (owner.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
            {
                this.autoHeights = this.sheetView.Worksheet.GetAutoHeights(startRow, this.endRow);
            }
            else
            {
                this.autoHeights = null;
            }
            var sheet = (Worksheet)this.sheetView.Worksheet;
            int row = this.startRow, column = this.startColumn, rows = this.endRow - this.startRow + 1, columns = this.endColumn - this.startColumn + 1;

            // FindBackupRange may move or resize the block through its ref arguments, so the end
            // coordinates are computed afterwards from the adjusted origin and size.
            sheet.FindBackupRange(ref row, ref column, ref rows, ref columns, false, false, false);

            int endRow = row + rows - 1;
            int endColumn = column + columns - 1;
            if (owner != null && (owner.LegacyBehaviors & LegacyBehaviors.Style) == 0)
            {
                // The copy command writes the block to a stream returned as CustomData; Undo
                // replays that stream through CommandExtension.ProcessStream over backupRange.
                var clipCopyCommand = new LegacyClipboardCopyCommand(sheet, row, column, endRow, endColumn, SheetView.CellManipulationOptions | ManipulationOptions.IncludeUndoManager, false, false);
                SpreadWorkbookImpl workbook = this.sheetView.GetFirstOwnerSpread().Workbook;
                CommandResult result = clipCopyCommand.Execute(workbook);
                this.styleBackup = result.CustomData as MemoryStream;
            }
            this.backupRange = new CellRange(row, column, rows, columns);
            return true;
        }
        return false;
    }
    public override bool PerformUndoAction(object sender)
    {
        var ret = false;
        // The snapshot must be taken before any write so it holds the pre-edit content.
        if (SaveUndoState())
        {

            // The range must be non-empty and pass these bounds checks; otherwise nothing is
            // written and false is returned, although the snapshot was already taken.
            if (this.sheetView != null && 0 <= this.startRow && this.endRow < this.sheetView.RowCount && 0 <= this.startColumn
        && this.endColumn <= this.sheetView.ColumnCount && this.startRow <= this.endRow && this.startColumn <= this.endColumn)
            {
                var sheet = this.sheetView.Worksheet;
                if (this.isFormula) // formula
                {
                    // On a protected sheet, one locked cell anywhere in the range rejects the
                    // whole formula edit.
                    if (this.sheetView.Protect && this.sheetView.Worksheet.HasAnyCellInRangeLocked(this.startRow, this.startColumn, this.endRow, this.endColumn))
                    {
                        return false;
                    }
                    var edittedText = this.editedText != null ? this.editedText.ToString() : null;
                    if (this.recalculate)
                    {
                        this.sheetView.SetArrayFormulaCore(this.startRow, this.startColumn, this.endRow, this.endColumn, edittedText, true);
                    }
                    else
                    {
                        var expression = sheet.ParseFormula(edittedText, this.formulaRow, this.formulaColumn, null, false);
                        // A formula that does not parse ends the action with false, and nothing is
                        // written.
                        if (expression == null)
                            return false;
                        sheet.SetExpression(this.startRow, this.startColumn, endRow, endColumn, expression, this.forceExpression, true);
                    }
                    ret = true;
                    // A UserFormulaEntered event is raised for each cell on each view; a 2x3 range
                    // shown in two views raises 12 events.
                    if (this.sheetView.SpreadViews.Count > 0)
                    {
                        foreach (SpreadView view in this.sheetView.SpreadViews)
                        {
                            for (int i = this.startRow; i <= this.endRow; i++)
                            {
                                for (int col = this.startColumn; col <= this.endColumn; col++)
                                {

                                    view.Owner.RaiseUserFormulaEntered(view, i, col);
                                }
                            }
                        }
                    }
                }
                else  // value
                {
                    // True only when a valid CellValue was supplied, which only the value-edit
                    // constructor can do.
                    bool isRowVal = this.undoValue.IsValid();
                    bool isStringCellVal = this.editedText is CellValue;
                    // Emptiness comes from the CellValue's Type2 on the CellValue path, and from a
                    // null or empty string otherwise; it is passed on when array formulas in the
                    // range are cleared.
                    bool isEmpty = isRowVal ? this.undoValue.Type2 == GrapeCity.CalcEngine.ValueType.Empty : string.IsNullOrEmpty(this.editedText as string);

                    // Array formulas in the range are cleared first. If that call returns false,
                    // no value is written and ret stays false, so the view activation below is
                    // skipped as well.
                    if (this.sheetView.Worksheet.ClearAllArrayFormulaInRange(this.startRow, this.startColumn, this.endRow - this.startRow + 1, this.endColumn - this.startColumn + 1, isEmpty, true))
                    {
                    try
                    {
                        if (0 <= this.startRow && this.endRow < this.sheetView.RowCount && 0 <= this.startColumn
                        && this.endColumn <= this.sheetView.ColumnCount && this.startRow <= this.endRow && this.startColumn <= this.endColumn)
                        {
                            // With a grouping data model, writes go to the target model at the
                            // positions the snapshot recorded rather than at view positions.
                            var group_support = this.sheetView.DataModel is IGroupSupport;
                            var target_model = group_support ? ((IGroupSupport)this.sheetView.DataModel).TargetModel : null;
                            var target_model_worksheet = target_model as WorksheetDataModel;
                            var hasInternal = target_model_worksheet != null;

                            for (int row = this.startRow; row <= this.endRow; row++)
                            {
                                for (int column = this.startColumn; column <= this.endColumn; column++)
                                {
                                    if (group_support)
                                    {
                                        // Snapshot arrays are indexed from the range's top-left,
                                        // so view cell (startRow + 1, startColumn) reads entry
                                        // [1][0]. A value of -1 means no model position was
                                        // recorded, and the cell is skipped.
                                        int internalRow = snapshot.modelRows[row - startRow][column - startColumn];
                                        int internalCol = snapshot.modelColumns[row - startRow][column - startColumn];

                                        if (internalRow > -1 && internalCol > -1)
                                        {
                                            // The CellValue overload is used only when the target
                                            // is a WorksheetDataModel and a valid CellValue was
                                            // supplied; otherwise editedText is written as an
                                            // object.
                                            if (hasInternal && isRowVal)
                                            {
                                                target_model_worksheet.SetValue(internalRow, internalCol, ref undoValue);
                                            }
                                            else
                                                target_model.SetValue(internalRow, internalCol, editedText);

                                            ret = true;
                                        }
                                    }
                                    else
                                    {
                                        if (isRowVal)
                                        {
                                            // A number format is applied only when its BuiltInID
                                            // is non-negative and the style model is a
                                            // WorksheetStyleModel.
                                            if (numberFormat.BuiltInID >= 0)
                                            {
                                                var wsstylemodel = this.sheetView.StyleModel as WorksheetStyleModel;
                                                if (wsstylemodel != null)
                                                {
                                                    sheet.Cells[row, column].ApplyNumberFormat(numberFormat);
                                                }
                                            }
                                            if (quotePrefix)
                                            {
                                                sheet.SetQuotePrefix(row, column, quotePrefix);
                                            }

                                            if (applyWordWrap)
                                            {
                                                sheet.SetWrapText(row, column, wordWrap);
                                            }
                                            // The value is stored after the format, quote-prefix
                                            // and wrap settings have been applied to the cell.
                                            this.sheetView.SetCalcValue(row, column, ref undoValue);
                                        }
                                        else if (isStringCellVal)
                                        {
                                            this.sheetView.SetValue(row, column, null);
                                        }
                                        else
                                        {
                                            this.sheetView.SetValue(row, column, editedText);
                                        }
                                        ret = true;
                                    }
                                }
                            }

                            // An Empty undoValue also clears the whole range with the cell
                            // manipulation options, after the per-cell writes.
                            if (this.undoValue.Type == CellValueType.Empty)
                            {
                                sheet.Cells[this.startRow, this.startColumn, this.endRow, this.endColumn].Clear(SheetView.CellManipulationOptions);
                            }

                        }
                    }
                    catch (DataAddNewException)
                    {
                    }
                    catch (Exception ex)
                    {
                        // Any other exception is reported for every cell of the range on every
                        // view. The error-with-defaults event is raised first, and RaiseEditError
                        // only when it returns false. ret keeps whatever was set before the throw.
                        if (this.sheetView.SpreadViews.Count > 0)
                        {
                            if (this.sheetView.SpreadViews.Count > 0)
                            {
                                foreach (SpreadView spreadView in this.sheetView.SpreadViews)
                                {
                                    for (int row = this.startRow; row <= this.endRow; row++)
                                    {
                                        for (int column = this.startColumn; column <= this.endColumn; column++)
                                        {
                                            if (!spreadView.Owner.RaiseErrorWithDefaults(spreadView, true, EditError.InvalidCellData, row, column, SpreadResources.ResourceStrings2.GetString("EditError.InvalidCellData"), ex, false))
                                                spreadView.Owner.RaiseEditError(spreadView, EditError.InvalidCellData, row, column);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    }
                }
                // After a successful write, each view switches to this sheet. For a sheet with a
                // parent, the view also becomes the active workbook, and the previously active one
                // has its selection cleared.
                if (ret && this.sheetView.SpreadViews.Count > 0)
                {
                    foreach (SpreadView spreadView in this.sheetView.SpreadViews)
                    {
                        var index = spreadView.ActiveSheetIndex;
                        var sheetIndex = spreadView.Sheets.IndexOf(this.sheetView);
                        if (sheetIndex != index)
                            spreadView.ActiveSheetIndex = sheetIndex;
                        if (this.sheetView.Parent != null)
                        {
                            SpreadView rootSpreadView = spreadView.GetRootWorkbook();
                            SpreadView activeSpreadView = rootSpreadView.GetActiveWorkbook();

                            if (activeSpreadView != spreadView)
                            {
                                SheetView sv = activeSpreadView.GetSheetView();
                                rootSpreadView.SetActiveWorkbook(spreadView);
                                activeSpreadView.GetSheetView().SelectionModel.ClearSelection();

                            }
                        }
                    }
                    // Rows are refitted over the edited range unless the AutoRowHeight legacy flag
                    // is set, which matches the height capture in SaveUndoState.
                    if ((this.sheetView.GetFirstOwnerSpread().LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
                        this.sheetView.Worksheet.AutoFitRow(this.startRow, this.startColumn, this.endRow, this.endColumn, false);
                }
            }
        }
        return ret;
    }
    /// <summary>
    /// The return value comes from the snapshot restore alone; the row-height and style steps after
    /// it do not change it.
    /// </summary>
    public override bool Undo(object sender)
    {
        if (this.sheetView != null)
        {
            bool retVal = this.snapshot.Restore(this.sheetView);
            if (this.autoHeights != null)//LegacyBehaviors.AutoRowHeight
            {
                this.sheetView.Worksheet.SetAutoHeights(this.autoHeights, this.startRow);
                this.sheetView.RefreshSpreadViews();
            }
            if (this.styleBackup != null)
            {
                var sheet = this.sheetView.Worksheet;
                // Protection is lifted only while the style stream is replayed, and the previous
                // flag is set again afterwards.
                var protct = this.sheetView.Protect;
                this.sheetView.Protect = false;
                GrapeCity.Spreadsheet.Workbook wb = CommandExtension.ProcessStream(sheet, this.backupRange.Row, this.backupRange.Column, this.backupRange.Row2, this.backupRange.Column2,
                SheetView.CellManipulationOptions | ManipulationOptions.IncludeUndoManager, this.styleBackup, null, false, false).Workbook;
                // The workbook on the ProcessStream result is closed straight after the replay.
                wb.Close(false, null, true);
                this.sheetView.Protect = protct;
            }
            return retVal;
        }
        return false;
    }
    /// <summary>
    /// Builds the undo/redo description from a resource format with the edited text prefixed by
    /// '=', then appends the start cell's reference in the sheet's reference style. When the start
    /// lies outside the sheet, it appends Cell[row,column] instead; startRow 5 and startColumn -1
    /// give Cell[5,-1].
    /// </summary>
    public override string ToString()
    {
        String tmp = string.Format(SpreadResources.ResourceStrings2.GetString("UndoRedoTyping.Message"), "=" + (this.editedText == null ? "" : this.editedText.ToString()));
        if (this.startRow >= 0 && this.startRow < this.sheetView.RowCount && this.startColumn >= 0 && this.startColumn < this.sheetView.ColumnCount)
        {
            tmp += this.sheetView.Cells[this.startRow, this.startColumn].ToString(this.sheetView.Cells[this.startRow, this.startColumn], this.sheetView.ReferenceStyle);
        }
        else
        {
            tmp = tmp + "Cell[" + this.startRow + "," + this.startColumn + "]";
        }
        return tmp;
    }
}
