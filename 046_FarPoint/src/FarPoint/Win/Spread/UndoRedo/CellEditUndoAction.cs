/*
 * Records one edit of a cell, or of a whole row or column when the other index is -1, as an
 * undoable action that can be replayed as redo. PerformUndoAction first calls SaveUndoState, which
 * reads the target's current formula or value, number format, row height, table column names,
 * group sort order and any wider backup range. It then writes the new formula or value and raises
 * formula or error events on every SpreadView showing the sheet. Undo replays the captured state:
 * it reverts the post-edit cursor move, restores the format and the old formula or value,
 * reactivates the sheet, reloads the backup range, and then puts back table column names, wrap
 * text and row heights. The two constructors feed two write paths, and _value being valid or
 * CellValue.Invalid is what selects between them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.UI;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// Change the cell value
    /// </summary>
    public class CellEditUndoAction : UndoAction
    {
        /// <summary>
        /// Initialize the instance of CellEditUndoAction class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [Obsolete("This constructor has been deprecated. Use CellEditUndoAction(SheetView, int, int, object, bool, string, IFormatProvider) instead.")]
        public CellEditUndoAction(SheetView sheetView, int row, int column, object newValue, bool isFormula)
            : this(sheetView, row, column, newValue, isFormula, null, null, null, null, false, false, Direction.Default)
        {
        }

        /// <summary>
        /// Initialize the instance of CellEditUndoAction class.
        /// </summary>
        /// <param name="sheetView">SheetView.</param>
        /// <param name="row">Indicate a row of cell.</param>
        /// <param name="column">Indicate a column of cell.</param>
        /// <param name="newValue">New value.</param>
        /// <param name="isFormula">indicate the value is formula.</param>
        public CellEditUndoAction(SheetView sheetView, int row, int column, object newValue, bool isFormula,
            string oldFormatString, IFormatProvider oldInfo, 
            string currentFormatString, IFormatProvider currentInfo, bool needToSetFormatStringWhenRedo, bool autoFormatting = false,
            Direction activeCellLocation = Direction.Default) 
        {
            // Object-value path: the new content arrives as newValue, together with the parse
            // formats to apply on redo (current) and on undo (old).
            this.sheetView = sheetView;
            this.row = row;
            this.column = column;
            this.newValue = newValue;
            this.newIsFormula = isFormula;
            this.oldFormatString = oldFormatString;
            this.oldInfo = oldInfo;
            this.currentFormatString = currentFormatString;
            this.currentInfo = currentInfo;
            this.needToSetFormatStringWhenRedo = needToSetFormatStringWhenRedo;
            this._autoFormatting = autoFormatting;
            // Marking _value invalid makes PerformUndoAction write newValue through SetValueCore,
            // makes Undo restore the old parse format instead of _style, and makes ToString fall
            // back to newValue.
            this._value = CellValue.Invalid;
            this._activeCellLocation = activeCellLocation;
        }

        /// <summary>
        /// Typed-value path: the new content arrives as a CellValue with number formats, and
        /// newValue stays null, so ToString uses _value's text instead.
        /// </summary>
        internal CellEditUndoAction(SheetView sheetView, int row, int column, ref CellValue value, bool quotePrefix,
            NumberFormat oldStyle, NumberFormat newStyle, bool wrapText, Direction activeCellLocation = Direction.Default)
        {
            this.sheetView = sheetView;
            this.row = row;
            this.column = column;
            // Values from this path are never written as formulas; PerformUndoAction always takes
            // its value branch for them.
            this.newIsFormula = false;
            this._value = value;
            this._quotePrefix = quotePrefix;
            // This oldStyle is only a starting value: SaveUndoState replaces _style with the
            // cell's current number format whenever the cell holds no formula and the data model
            // is not a group model.
            this._style = oldStyle;
            this._newStyle = newStyle;
            this._newWrapText = wrapText;
            // One flag serves as both the new wrap state and the changed marker, so passing false
            // means wrap text is left untouched by both redo and undo.
            this._wrapTextChanged = wrapText;
            this._activeCellLocation = activeCellLocation;
        }

        /// <summary>
        /// Typed new value, or CellValue.Invalid when the public constructor was used; IsValid() on
        /// it separates the two write paths throughout the class.
        /// </summary>
        private CellValue _value;

        /// <summary>
        /// Requested quote-prefix state; PerformUndoAction compares it with _logicalValue to decide
        /// whether the prefix must be written and later restored.
        /// </summary>
        private bool _quotePrefix;
        /// <summary>
        /// Group cache of the GroupDataModel, taken only on the first save and assigned back by
        /// Undo before the old value is written.
        /// </summary>
        private System.Collections.Hashtable _ModelGroups;
        /// <summary>
        /// Copies of the view's row index maps, made only when the edited column is one of the
        /// group model's sort keys, since the edit may reorder rows.
        /// </summary>
        private SparseArray2 _rowIndexes;


        /// <summary>
        /// Receives the out flag of GetNumberFormat during SaveUndoState; Undo writes it back as
        /// the cell's quote-prefix state.
        /// </summary>
        private bool _logicalValue;
        private SparseArray2 _rowViewIndexes;
        /// <summary>
        /// For row or column edits without a prior formula: one saved value per cell of that column
        /// or row, indexed by row or column number.
        /// </summary>
        private ArrayList _headerValues;

        /// <summary>
        /// When true, PerformUndoAction does not make the edited cell active.
        /// </summary>
        internal bool suppressActiveCellMove;
        /// <summary>
        /// Number format that Undo reapplies when the typed-value path was used.
        /// </summary>
        private NumberFormat _style;
        private NumberFormat _newStyle;
        /// <summary>
        /// The value -1 means "not yet captured"; SaveUndoState fills these only once, so a redo
        /// after sorting still targets the model cell of the first edit.
        /// </summary>
        private int _modelRow = -1;
        private int _modelColumn = -1;
        /// <summary>
        /// True when the row follows automatic height, that is, the legacy AutoRowHeight flag is
        /// off and the row has no custom size.
        /// </summary>
        private bool _autoRowHeight;
        /// <summary>
        /// Row heights read before the edit; Undo restores them and refreshes the views whenever
        /// this is non-null.
        /// </summary>
        private int[] _autoRowHeights;
        /// <summary>
        /// Set during perform when the quote prefix must change; Undo only touches the prefix when
        /// this is true.
        /// </summary>
        private bool _quotePrefixChanged;
        private bool _newWrapText;
        private bool _wrapTextChanged;
        /// <summary>
        /// Stream produced by a clipboard copy of the backup range, plus the range itself; Undo
        /// reloads the stream into that range.
        /// </summary>
        private MemoryStream _memoryStream;
        private CellRange _cutRange;

        /// <summary>
        /// Maps table name to the column names captured before the edit; Undo restores them by name
        /// and then drops the map.
        /// </summary>
        private Dictionary<string, object> _TableViewInfo;

        /// <summary>
        /// new value format
        /// </summary>
        protected bool newIsFormula;

        /// <summary>
        /// undo value format
        /// </summary>
        protected bool oldIsFormula;
        /// <summary>
        /// The old format and provider go back on undo; the current pair is applied on perform only
        /// when needToSetFormatStringWhenRedo is set.
        /// </summary>
        protected string oldFormatString;
        protected IFormatProvider oldInfo;
        protected string currentFormatString;
        protected IFormatProvider currentInfo;
        protected bool needToSetFormatStringWhenRedo;

        /// <summary>
        /// sheetview
        /// </summary>
        protected SheetView sheetView;

        /// <summary>
        /// row
        /// </summary>
        protected int row;

        /// <summary>
        /// column
        /// </summary>
        protected int column;

        /// <summary>
        /// old value
        /// </summary>
        protected object oldValue;

        /// <summary>
        /// new value
        /// </summary>
        protected object newValue;
        /// <summary>
        /// Passed to SetFormulaCore; when it is set together with a formula edit in flatten style
        /// mode, the cell's manual number format is captured for undo.
        /// </summary>
        private bool _autoFormatting;
        /// <summary>
        /// Manual number format captured before a formula edit; Undo reapplies it, or clears the
        /// cell's styles when it carries neither a non-negative BuiltInID nor a format code.
        /// </summary>
        private NumberFormat _manualFlattenFormat;
        /// <summary>
        /// Direction to move the active cell after a successful edit; Direction.Default means no
        /// move.
        /// </summary>
        private Direction _activeCellLocation;
        /// <summary>
        /// Command returned by MoveOneCell; Undo reverts it first so the cursor returns to where it
        /// was before the move.
        /// </summary>
        private GrapeCity.Spreadsheet.Commands.Command _activeCellCommand;


        /// <summary>
        /// Store the undo state.
        /// </summary>
        protected override bool SaveUndoState()
        {
            // With no sheet nothing is captured and PerformUndoAction reports failure.
            if (sheetView == null)
            {
                return false;
            }
            // Branch for an ordinary cell; row -1 and column -1 are handled below as edits of a
            // whole column or row.
            if (0 <= row && row < sheetView.RowCount && 0 <= column && column <= sheetView.ColumnCount)
            {
                // Heights are captured for this one row only, because PerformUndoAction auto-fits
                // it after a UI edit and Undo must put the previous height back.
                _autoRowHeight = (sheetView.GetFirstOwnerSpread().LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0
                    && !sheetView.Worksheet.Layout.RowAxis.HasCustomSize(row);
                if (_autoRowHeight)
                {
                    _autoRowHeights = sheetView.Worksheet.GetAutoHeights(row, row, false);
                }
                else
                {
                    _autoRowHeights = null;
                }

                // A cell inside a table may serve as a column header, so the table's column names
                // are captured before the edit can rename them.
                if (sheetView.TableViewManager.Count > 0)
                {
                    TableView tv = sheetView.TableViewManager.GetTableAt(row, column) as TableView;
                    if (tv != null)
                    {
                        _TableViewInfo = new Dictionary<string, object>();
                        _TableViewInfo.Add(
                            tv.Name,
                            tv.CaptureColumnNames());
                    }
                }


                // In flatten style mode, a formula entered with auto formatting may change the
                // cell's number format, so the manual format is read now.
                if (_autoFormatting && newIsFormula)
                {
                    var m = sheetView.DataModel as WorksheetDataModel;
                    if (m != null)
                    {
                        if (sheetView.Worksheet.WorkbookImpl.IsFlattenStyleMode())
                        {
                            _manualFlattenFormat = sheetView.Worksheet.GetManualFlattenCellNumberFormat(row, column);
                        }
                    }
                }

                // A non-empty formula takes priority over the value: its text becomes oldValue,
                // and Undo restores it through SetFormula.
                string m2 = sheetView.GetFormula(row, column);
                var wb = sheetView.Worksheet;
                if (m2 != null && m2.Length > 0)
                {
                    oldValue = m2;
                    oldIsFormula = true;
                }
                else
                {
                    // Group models store data in a target model, so the old value is read there at
                    // the mapped model position instead of from the view.
                    if (sheetView.DataModel is IGroupSupport)
                    {
                        GroupDataModel groupDataModel = (GroupDataModel)sheetView.DataModel;
                        // Coordinates go view row to model row to group index; the column only
                        // goes from view to model.
                        int modelRow = sheetView.GetModelRowFromViewRow(row);
                        int modelCol = sheetView.GetModelColumnFromViewColumn(column);
                        modelRow = groupDataModel.GetIndex(modelRow);
                        // Only the first save sets the position; later redos keep it even if
                        // sorting has moved the view row since then.
                        if (_modelRow == -1 && _modelColumn == -1)
                        {
                            _modelRow = modelRow;
                            _modelColumn = modelCol;
                        }
                        // A negative group index leaves oldValue unchanged and skips the sort
                        // snapshot, although the position above may already be recorded.
                        if (modelRow > -1)
                        {
                            oldValue = groupDataModel.TargetModel.GetValue(_modelRow, _modelColumn);

                            CellRange range = new CellRange(_modelRow, _modelColumn, 1, 1);
                            // If the edited cell lies in any sort column, both row index maps are
                            // copied once (break) so Undo can restore the previous row order.
                            for (int i = 0; i < groupDataModel.SortInfo.Length; i++)
                            {
                                SortInfo info = groupDataModel.SortInfo[i];
                                if (range.IntersectColumn(info.Index))
                                {
                                    _rowIndexes = new SparseArray2(sheetView.RowIndexes.Length);
                                    _rowViewIndexes = new SparseArray2(sheetView.RowViewIndexes.Length);
                                    SparseArray2.Copy(sheetView.RowIndexes, _rowIndexes, sheetView.RowIndexes.Length, false);
                                    SparseArray2.Copy(sheetView.RowViewIndexes, _rowViewIndexes, sheetView.RowViewIndexes.Length, false);
                                    break;
                                }
                            }
                            if (_ModelGroups == null)
                                _ModelGroups = groupDataModel.CacheGroups;
                        }
                        // Group edits return here, skipping the number-format capture and the
                        // backup of a wider range.
                        return true;
                    }
                    else if ((wb.WorkbookImpl.WorkbookSet.CalculationEngine.CalcFeatures & CalcFeatures.DynamicArray) != 0
                        && wb.IsSpilledCell(row, column))
                    {
                        // With dynamic arrays enabled, a spilled cell has no stored value of its
                        // own, so undo writes null back; the spill area is saved as a range below.
                        oldValue = null;
                    }
                    else
                    {
                        // Plain cell: the displayed value becomes oldValue.
                        oldValue = sheetView.GetValue(row, column);
                    }
                    // The number format is captured for Undo's typed-value restore; its out flag
                    // becomes the old quote-prefix state.
                    _style = sheetView.Worksheet.GetNumberFormat(row, column, out _logicalValue);
                }

                // backup spill contents
                int oldDivRow = row;
                // The range starts as the single cell, and FindBackupRange may widen it through
                // the ref arguments.
                int oldDivColumn = column;
                int oldDivRowCount = 1;
                int oldDivColumnCount = 1;
                wb.FindBackupRange(ref oldDivRow, ref oldDivColumn, ref oldDivRowCount, ref oldDivColumnCount, false, true, false);
                // Only a range wider than one cell is backed up; for a single cell the saved value
                // and format are enough.
                if (oldDivColumnCount > 1 || oldDivRowCount > 1)
                {
                    var book = sheetView.GetFirstOwnerSpread();
                    // The copy happens only when the legacy Style flag is off.
                    if (book is not null && (book.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                    {
                        // Inclusive end corner: a range starting at row 2 with 3 rows ends at row
                        // 2+3-1 = 4.
                        int oldDivRow2 = oldDivRow + oldDivRowCount - 1;
                        int oldDivColumn2 = oldDivColumn + oldDivColumnCount - 1;
                        // Copies values plus styles of the backup range through the workbook's
                        // command manager; the command result's CustomData carries the stream.
                        var cmd = new LegacyClipboardCopyCommand(
                            wb,
                            oldDivRow,
                            oldDivColumn,
                            oldDivRow2,
                            oldDivColumn2,
                            SheetView.CellManipulationOptions | ManipulationOptions.Styles,
                            false,
                            false,
                            null);
                        var workbook = book.Workbook;
                        CommandResult result = workbook.WorkbookSet.CommandManager.Execute(cmd, workbook, true);
                        // If CustomData is not a MemoryStream, the field stays null and Undo skips
                        // the range restore.
                        _memoryStream = result.CustomData as MemoryStream;
                        _cutRange = new CellRange(oldDivRow, oldDivColumn, oldDivRowCount, oldDivColumnCount);
                    }
                }
                return true;
            }
            else if (row == -1 && 0 <= column && column <= sheetView.ColumnCount)
            {
                // Column edit: every table that touches this column has its column names captured.
                if (sheetView.TableViewManager.Count > 0)
                {
                    var tv = sheetView.TableViewManager.Find(-1, column, -1, 1);
                    if (tv != null && tv.Count > 0)
                    {
                        _TableViewInfo = new Dictionary<string, object>();
                        foreach (TableView item in tv)
                        {
                            if (item != null)
                                _TableViewInfo.Add(
                                    item.Name,
                                    item.CaptureColumnNames());
                        }
                    }
                }
                // A column-level formula is saved as text; otherwise each cell's value in the
                // column is saved instead.
                string formula = sheetView.Columns[column].Formula;
                if (formula != null && formula.Length > 0)
                {
                    oldValue = formula;
                    oldIsFormula = true;
                }
                else
                {
                    // No column formula: oldValue is null and one value per row is recorded, so
                    // the work grows with RowCount.
                    oldValue = null;
                    oldIsFormula = false;
                    this._headerValues = new ArrayList();
                    for (int i = 0; i < sheetView.RowCount; i++)
                    {
                        _headerValues.Add(sheetView.GetValue(i, column));
                    }
                }
                return true;
            }
            else if (column == -1 && 0 <= row && row <= sheetView.RowCount)
            {
                // Row edit: the same capture as for a column, with rows and columns swapped.
                if (sheetView.TableViewManager.Count > 0)
                {
                    var tv = sheetView.TableViewManager.Find(row, -1, 1, -1);
                    if (tv != null && tv.Count > 0)
                    {
                        _TableViewInfo = new Dictionary<string, object>();
                        foreach (TableView item in tv)
                        {
                            if (item != null)
                                _TableViewInfo.Add(
                                    item.Name, 
                                    item.CaptureColumnNames());
                        }
                    }
                }
                // A row-level formula is saved as text; otherwise each cell's value across the row
                // is recorded.
                string formula = sheetView.Rows[row].Formula;
                if (formula != null && formula.Length > 0)
                {
                    oldValue = formula;
                    oldIsFormula = true;
                }
                else
                {
                    oldValue = null;
                    oldIsFormula = false;

                    // One value per column of the row, restored by index in Undo.
                    this._headerValues = new ArrayList();
                    for (int i = 0; i < sheetView.ColumnCount; i++)
                    {
                        _headerValues.Add(sheetView.GetValue(row, i));
                    }
                }
                return true;
            }
            // Any other coordinates: nothing is saved, and the caller performs no change.
            return false;
        }

        /// <summary>
        /// Perform the cell value change, execute the undo operation.
        /// </summary>
        /// <param name="sender"></param>
        public override bool PerformUndoAction(object sender)
        {
            // SaveUndoState runs on every perform, redo included, so the old state is read again
            // from the sheet each time; only the model position and group cache keep their first
            // captured values.
            bool result = false;
            if (SaveUndoState() && sheetView != null)
            {
                // Cell edit; header edits go to the else-if branch further down.
                if (0 <= row && row < sheetView.RowCount && 0 <= column && column <= sheetView.ColumnCount)
                {
                    bool hadFormula;
                    SpreadView view = null;
                    // Parse format, quote prefix and wrap text, and the row auto-fit further down,
                    // are applied only when the sender is a SpreadView.
                    if (sender is SpreadView)
                    {
                        view = sender as SpreadView;

                        //set parse format

                        if (this.needToSetFormatStringWhenRedo)
                        {
                            // The parse format is set at model coordinates, and only when both the
                            // cell's editor and the style model support parse formats.
                            StyleFormat st = sheetView.GetStyleFormat(row, column);
                            FarPoint.Win.Spread.CellType.IEditor editor = CellPainter.GetEditor(ref st);
                            if (editor is IParseFormatSupport && sheetView.StyleModel is IParseFormatSupport)
                                (sheetView.StyleModel as IParseFormatSupport).SetParseFormat(sheetView.GetModelRowFromViewRow(row), sheetView.GetModelColumnFromViewColumn(column), this.currentFormatString, this.currentInfo);
                        }
                        
                        //set quote prefix

                        if (!view.o7)
                        {
                            // The prefix counts as changed when the requested state differs from
                            // the one read during save; when this line is skipped the flag keeps
                            // its earlier value.
                            _quotePrefixChanged = _quotePrefix != _logicalValue;
                        }
                        // Wrap text is set before the value is written, and Undo sets the opposite
                        // state.
                        if (_wrapTextChanged)
                        {
                            sheetView.Worksheet.SetWrapText(row, column, _newWrapText);
                        }
                    }

                    // The edited cell is made active if it is not already; if it is, only the
                    // dynamic-array range at the active cell is invalidated on the sending view.
                    if (!this.suppressActiveCellMove)
                    {
                        if (sheetView.ActiveCell == null || sheetView.ActiveRowIndex != row || sheetView.ActiveColumnIndex != column)
                        {
                            sheetView.SetActiveCell(row, column);
                        }
                        else
                        {
                            var worksheet = sheetView.Worksheet;
                            worksheet.View.GetActiveCell(out var r, out var c);
                            if (sender is FarPoint.Win.Spread.SpreadView spreadView)
                            {
                                spreadView.InvalidateDynamicArrayRange(sheetView.Worksheet, r, c);
                            }
                        }
                    }

                    // Formula path: null newValue clears the formula, and UserFormulaEntered fires
                    // on each view only when the text really changed, so re-entering "=A1" over
                    // "=A1" raises nothing.
                    if (newIsFormula)
                    {
                        string newFormula = newValue != null ? newValue.ToString() : null;
                        string formula = sheetView.GetFormula(row, column);
                        hadFormula = !string.IsNullOrEmpty(formula);
                        sheetView.SetFormulaCore(row, column, newFormula, _autoFormatting);
                        result = true;
                        if (formula != newFormula && sheetView.SpreadViews.Count > 0)
                        {
                            foreach (SpreadView formulaView in sheetView.SpreadViews)
                            {
                                formulaView.Owner.RaiseUserFormulaEntered(formulaView, row, column);
                            }
                        }
                    }
                    else
                    {
                        // Value path: when the sender is a SpreadView that allows user formulas,
                        // an existing formula is removed first so the cell ends up holding the
                        // plain value.
                        string currentFormula = sheetView.GetFormula(row, column);
                        hadFormula = !string.IsNullOrEmpty(currentFormula);

                        if (view != null && view.AllowUserFormulasInternal && currentFormula != null && currentFormula.Length > 0)
                        {
                            sheetView.SetFormula(row, column, null);
                            if (sheetView.SpreadViews.Count > 0)
                            {
                                foreach (SpreadView formulaView in sheetView.SpreadViews)
                                {
                                    formulaView.Owner.RaiseUserFormulaEntered(formulaView, row, column);
                                }
                            }
                        }
                        try
                        {
                            // handled stays true unless the group model took the write; when true,
                            // the write goes to the sheet directly.
                            bool handled = true;
                            if (sheetView.DataModel is IGroupSupport)
                            {
                                ISheetDataModel model = ((IGroupSupport)sheetView.DataModel).TargetModel;
                                // Group models receive the value at the captured model position; a
                                // typed value is written through WorksheetDataModel's CellValue
                                // overload.
                                if (_modelRow > -1 && _modelColumn > -1)
                                {
                                    if (_value.IsValid() && model is FarPoint.Win.Spread.Model.WorksheetDataModel)
                                    {
                                        ((FarPoint.Win.Spread.Model.WorksheetDataModel)model).SetValue(this._modelRow, this._modelColumn, ref _value);
                                    }
                                    else
                                    {
                                        model.SetValue(_modelRow, _modelColumn, newValue);
                                    }
                                    handled = false;
                                }
                            }
                            if (handled)
                            {
                                // Typed path: the new number format is applied only for a non-zero
                                // BuiltInID and a WorksheetStyleModel, and the quote prefix is
                                // changed only when flagged.
                                if (_value.IsValid())
                                {
                                    if (_newStyle.BuiltInID != 0)
                                    {
                                        FarPoint.Win.Spread.Model.WorksheetStyleModel model = sheetView.StyleModel as FarPoint.Win.Spread.Model.WorksheetStyleModel;
                                        if(model != null)
                                        {
                                            sheetView.Worksheet.Cells[row, column].ApplyNumberFormat(_newStyle);
                                        }
                                    }

                                    if (_quotePrefixChanged)
                                    {
                                        sheetView.Worksheet.SetQuotePrefix(row, column, _quotePrefix);
                                    }

                                    // Writing an Empty typed value also clears the cell through
                                    // CellManipulationOptions, so the cell is cleared rather than
                                    // just set to empty.
                                    sheetView.SetCalcValue(row, column, ref _value);
                                    if (_value.Type == CellValueType.Empty)
                                    {
                                        sheetView.Worksheet.Cells[row, column, row, column].Clear(SheetView.CellManipulationOptions);
                                    }
                                }
                                else
                                {
                                    // Object path: newValue goes through SetValueCore.
                                    sheetView.SetValueCore(row, column, newValue, true, false);
                                }
                                
                            }
                            result = true;
                        }
                        catch(DataAddNewException) { }
                        catch (System.Exception exception)
                        {
                            // A DataAddNewException above is swallowed with result left false and
                            // no event; any other failure is logged and reported to each view,
                            // with RaiseEditError as the fallback when RaiseErrorWithDefaults
                            // returns false.
                            Debug.WriteLine(exception.ToString());
                            if (sheetView.SpreadViews.Count > 0)
                            {
                                foreach (SpreadView errorView in sheetView.SpreadViews)
                                {
                                    if (!errorView.Owner.RaiseErrorWithDefaults(errorView, true, EditError.InvalidCellData, row, column, SpreadResources.ResourceStrings2.GetString("EditError.InvalidCellData"), exception, false))
                                    {
                                        errorView.Owner.RaiseEditError(errorView, EditError.InvalidCellData, row, column);
                                    }
                                }
                            }
                        }
                    }
                    // After success, each owning view switches to this sheet, and volatile cells
                    // are refreshed so dependent results update.
                    if (result && sheetView.SpreadViews.Count > 0)
                    {
                        foreach (SpreadView ownerView in sheetView.SpreadViews)
                        {
                            int activeSheetIndex = ownerView.ActiveSheetIndex;
                            int index = ownerView.Sheets.IndexOf(sheetView);
                            if (index != activeSheetIndex)
                            {
                                ownerView.ActiveSheetIndex = index;
                            }
                            // For a sheet with a parent, the view becomes the root's active
                            // workbook, and the workbook active before loses its selection.
                            if (sheetView.Parent != null)
                            {
                                SpreadView rootWorkbook = ownerView.GetRootWorkbook();
                                SpreadView activeWorkbook = rootWorkbook.GetActiveWorkbook();
                                if (activeWorkbook != ownerView)
                                {
                                    SheetView oldSheetView = activeWorkbook.GetSheetView();
                                    rootWorkbook.SetActiveWorkbook(ownerView);
                                    activeWorkbook.GetSheetView().SelectionModel.ClearSelection();
                                }
                            }
                            ownerView.Owner.RefreshVolatileCells();
                        }
                    }
                    // Auto-fit runs only for UI edits on rows whose height was found automatic
                    // during save.
                    if (_autoRowHeight && (sender is SpreadView))
                    {
                        sheetView.Worksheet.AutoFitRow(row, column, row, column, false, true);
                    }
                    // When a formula was present before or is entered now, a formula cell-state
                    // notification is sent, provided a UI manager exists.
                    if (hadFormula || newIsFormula)
                    {
                        RalraNo ralraNo = sheetView.RalraNo;
                        if (ralraNo.HasUIManager())
                        {
                            CellStateEventArgs e = new CellStateEventArgs();
                            e.Formula = true;
                            ralraNo.NotifyUIState(e);
                        }
                    }
                }
                else if (row == -1 && 0 <= column && column <= sheetView.ColumnCount
                    || column == -1 && 0 <= row && row <= sheetView.RowCount)
                {
                    // Row or column formula: applied only when different from the current one; a
                    // ParseException is reported as InvalidCellFormula, and other exceptions
                    // propagate.
                    string newFormula = newValue != null ? newValue.ToString() : null;
                    if (sheetView.GetFormula(row, column) != newFormula)
                    {
                        try
                        {
                            sheetView.SetFormula(row, column, newFormula);
                            result = true;
                            if (sheetView.SpreadViews.Count > 0)
                            {
                                foreach (SpreadView formulaView in sheetView.SpreadViews)
                                {
                                    formulaView.Owner.RaiseUserFormulaEntered(formulaView, row, column);
                                }
                            }
                        }
                        catch (FarPoint.Win.Spread.Model.ParseException exception)
                        {
                            Debug.WriteLine(exception.ToString());
                            if (sheetView.SpreadViews.Count > 0)
                            {
                                foreach (SpreadView errorView in sheetView.SpreadViews)
                                {
                                    if (!errorView.Owner.RaiseErrorWithDefaults(errorView, true, EditError.InvalidCellFormula, row, column, SpreadResources.ResourceStrings2.GetString("EditError.InvalidFormula"), exception, false))
                                    {
                                        errorView.Owner.RaiseEditError(errorView, EditError.InvalidCellFormula, row, column);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // result is true only if sheetView was non-null; the move's command is kept so Undo
            // can revert it.
            if (result && this._activeCellLocation != Direction.Default)
            {
                sheetView.Worksheet.View.MoveOneCell(this._activeCellLocation, out _activeCellCommand, true, true, true);
                sheetView.RalraNo.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
            }
            return result;
        }

        /// <param name="sender"></param>
        public override bool Undo(object sender)
        {
            // Undo does not call SaveUndoState; it relies entirely on what the last
            // PerformUndoAction captured.
            bool result = false;
            if (sheetView != null)
            {
                if (0 <= row && row < sheetView.RowCount && 0 <= column && column <= sheetView.ColumnCount)
                {
                    // Reverting the post-edit move first lets SetActiveCell below focus on the
                    // edited cell.
                    if (_activeCellCommand != null)
                    {
                        _activeCellCommand.Undo(true);
                    }

                    //set parse format
                    bool record = this._value.IsValid();
                    // Object path only: the old parse format is restored; the typed path restores
                    // _style near the end instead.
                    if (false == record)
                    {
                        StyleFormat style = sheetView.GetStyleFormat(row, column);
                        FarPoint.Win.Spread.CellType.IEditor editor = CellPainter.GetEditor(ref style);
                        if (editor is IParseFormatSupport && sheetView.StyleModel is IParseFormatSupport)
                            (sheetView.StyleModel as IParseFormatSupport).SetParseFormat(sheetView.GetModelRowFromViewRow(row), sheetView.GetModelColumnFromViewColumn(column), this.oldFormatString, this.oldInfo);
                    }

                    // Example: a captured format with BuiltInID -1 and an empty FormatCode counts
                    // as "no manual format", so the cell's styles are cleared instead of
                    // reapplied.
                    if (_autoFormatting && newIsFormula)
                    {
                        var m = sheetView.DataModel as WorksheetDataModel;
                        if (m != null)
                        {
                            if (sheetView.Worksheet.WorkbookImpl.IsFlattenStyleMode())
                            {
                                if(_manualFlattenFormat.BuiltInID >= 0 || !string.IsNullOrEmpty(this._manualFlattenFormat.FormatCode))
                                {
                                    sheetView.Worksheet.Cells[row, column].ApplyNumberFormat(_manualFlattenFormat);
                                }
                                else
                                {
                                    sheetView.Worksheet.Cells[row, column].Clear(ManipulationOptions.Styles);
                                }
                            }
                        }
                    }

                    // Unlike perform, Undo always activates the edited cell, ignoring
                    // suppressActiveCellMove.
                    sheetView.SetActiveCell(row, column);

                    // Old formula path: the formula is rewritten only if it differs from the
                    // current one; parse errors are reported to each view.
                    if (oldIsFormula)
                    {
                        string str = oldValue != null ? oldValue.ToString() : null;
                        if (sheetView.GetFormula(row, column) != str)
                        {
                            try
                            {
                                sheetView.SetFormula(row, column, str);
                                result = true;
                                if (sheetView.SpreadViews.Count > 0)
                                {
                                    foreach (SpreadView view in sheetView.SpreadViews)
                                    {
                                        view.Owner.RaiseUserFormulaEntered(view, row, column);
                                    }
                                }
                                sheetView.RalraNo.RefreshState(StateType.Cell);
                            }
                            catch (FarPoint.Win.Spread.Model.ParseException exception)
                            {
                                Debug.WriteLine(exception.ToString());
                                if (sheetView.SpreadViews.Count > 0)
                                {
                                    foreach (SpreadView view in sheetView.SpreadViews)
                                    {
                                        if (!view.Owner.RaiseErrorWithDefaults(view, true, EditError.InvalidCellFormula, row, column, SpreadResources.ResourceStrings2.GetString("EditError.InvalidFormula"), exception, false))
                                        {
                                            view.Owner.RaiseEditError(view, EditError.InvalidCellFormula, row, column);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Quote prefix goes back to the state read during save, and only when
                        // perform changed it.
                        if (_quotePrefixChanged)
                        {
                            sheetView.Worksheet.SetQuotePrefix(row, column, _logicalValue);
                        }
                        // Any formula entered by perform is removed first, so the old plain value
                        // is not overwritten by the formula.
                        string s = sheetView.GetFormula(row, column);
                        bool hasFormula = !string.IsNullOrEmpty(s);
                        if (hasFormula)
                        {
                            sheetView.SetFormula(row, column, null);
                            if (sheetView.SpreadViews.Count > 0)
                            {
                                foreach (SpreadView formulaView in sheetView.SpreadViews)
                                {
                                    formulaView.Owner.RaiseUserFormulaEntered(formulaView, row, column);
                                }
                            }
                        }
                        try
                        {
                            // Group models: the group cache is restored before the value so the
                            // groups match the old data, then the row order is restored if the
                            // column is a sort key.
                            if (sheetView.DataModel is IGroupSupport)
                            {
                                ISheetDataModel model = ((IGroupSupport)sheetView.DataModel).TargetModel;
                                // A position of -1 means save never mapped the cell, so no value
                                // is written back.
                                if (_modelRow > -1)
                                {
                                    if (sheetView.DataModel is GroupDataModel)
                                    {
                                        ((GroupDataModel)sheetView.DataModel).CacheGroups = _ModelGroups;
                                    }
                                    model.SetValue(_modelRow, _modelColumn, oldValue);
                                    IGroupSupport group = (IGroupSupport)sheetView.DataModel;
                                    CellRange range = new CellRange(_modelRow, _modelColumn, 1, 1);
                                    for (int j = 0; j < group.SortInfo.Length; j++)
                                    {
                                        SortInfo info = group.SortInfo[j];
                                        if (range.IntersectColumn(info.Index))
                                        {
                                            // The saved row maps are reused only if they exist and
                                            // their lengths still match the sheet's; otherwise the
                                            // row order is left as it is.
                                            if (_rowIndexes == null
                                                || this._rowViewIndexes == null
                                                || this._rowIndexes.Length != sheetView.RowIndexes.Length
                                                || this._rowViewIndexes.Length != sheetView.RowViewIndexes.Length)
                                            {
                                                break;
                                            }
                                            // Each live map is cleared and then refilled from its
                                            // snapshot; with no clear, old entries could remain
                                            // beyond the copied ones.
                                            sheetView.RowIndexes.Clear();
                                            SparseArray2.Copy(this._rowIndexes, sheetView.RowIndexes, this._rowIndexes.Length, false);
                                            sheetView.RowViewIndexes.Clear();
                                            SparseArray2.Copy(this._rowViewIndexes, sheetView.RowViewIndexes, this._rowViewIndexes.Length, false);
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Non-group models get oldValue back through SetValueCore; null
                                // here also covers a spilled cell.
                                sheetView.SetValueCore(row, column, oldValue, true, false);
                            }
                            result = true;
                        }
                        catch (System.Exception exception2)
                        {
                            // A failed restore leaves result false and is reported as
                            // InvalidCellData to each view, with RaiseEditError as the fallback.
                            Debug.WriteLine(exception2.ToString());
                            if (sheetView.SpreadViews.Count > 0)
                            {
                                foreach (SpreadView view in sheetView.SpreadViews)
                                {
                                    if (!view.Owner.RaiseErrorWithDefaults(view, true, EditError.InvalidCellData, row, column, SpreadResources.ResourceStrings2.GetString("EditError.InvalidFormula"), exception2, false))
                                    {
                                        view.Owner.RaiseEditError(view, EditError.InvalidCellData, row, column);
                                    }
                                }
                            }
                        }
                    }
                    // Same sheet and workbook reactivation as after perform, so the restored cell
                    // is visible.
                    if (result && sheetView.SpreadViews.Count > 0)
                    {
                        foreach (SpreadView ownerView in sheetView.SpreadViews)
                        {
                            int activeSheetIndex = ownerView.ActiveSheetIndex;
                            int index = ownerView.Sheets.IndexOf(sheetView);
                            if (index != activeSheetIndex)
                            {
                                ownerView.ActiveSheetIndex = index;
                            }
                            if (sheetView.Parent != null)
                            {
                                SpreadView rootWorkbook = ownerView.GetRootWorkbook();
                                SpreadView activeWorkbook = rootWorkbook.GetActiveWorkbook();
                                if (activeWorkbook != ownerView)
                                {
                                    SheetView oldSheetView = activeWorkbook.GetSheetView();
                                    rootWorkbook.SetActiveWorkbook(ownerView);
                                    activeWorkbook.GetSheetView().SelectionModel.ClearSelection();
                                }
                            }
                            ownerView.Owner.RefreshVolatileCells();
                        }
                    }

                    // The backup range is reloaded with styles; Protect is turned off around the
                    // write and then set back, and the workbook returned by ProcessStream is
                    // closed.
                    if (_memoryStream != null)
                    {
                        var wb = sheetView.Worksheet;
                        bool oldProtect = sheetView.Protect;
                        sheetView.Protect = false;
                        wb.ProcessStream(
                            _cutRange.Row,
                            _cutRange.Column,
                            _cutRange.Row2,
                            _cutRange.Column2,
                            SheetView.CellManipulationOptions | ManipulationOptions.Styles,
                            _memoryStream,
                            null,
                            false,
                            false).Workbook.Close(false, null, true);
                        sheetView.Protect = oldProtect;
                    }

                    // Typed path: the number format read during save is reapplied last, after the
                    // value and range restores.
                    if (record)
                    {
                        sheetView.Worksheet.Cells[row, column].ApplyNumberFormat(_style);
                    }
                    // Cell state refresh runs for every cell undo, whether or not anything was
                    // written.
                    sheetView.RalraNo.RefreshState(StateType.Cell);
                }
                else if (row == -1 && 0 <= column && column <= sheetView.ColumnCount)
                {
                    // Column edit: the old column formula goes back (null when there was none),
                    // and without a formula every saved cell value is written back by row index.
                    sheetView.Columns[column].Formula = (string)oldValue;
                    if (!oldIsFormula)
                    {
                        for (int i = 0; i < _headerValues.Count; i++)
                        {
                            sheetView.SetValue(i, column, _headerValues[i]);
                        }
                    }
                    result = true;
                }
                else if (column == -1 && 0 <= row && row <= sheetView.RowCount)
                {
                    // Row edit: same restore with rows and columns swapped.
                    sheetView.Rows[row].Formula = (string)oldValue;
                    if (!oldIsFormula)
                    {
                        for (int i = 0; i < _headerValues.Count; i++)
                        {
                            sheetView.SetValue(row, i, _headerValues[i]);
                        }
                    }
                    result = true;
                }
                // Table column names are restored by table name, and tables no longer present are
                // skipped; clearing the map lets the next perform capture it again.
                if (_TableViewInfo != null)
                {
                    foreach (KeyValuePair<string, object> kn in _TableViewInfo)
                    {
                        TableView ctv = sheetView.GetTable(kn.Key);
                        if (ctv != null)
                        {
                            ctv.RestoreColumnNames(kn.Value);
                        }
                    }
                    _TableViewInfo.Clear();
                    _TableViewInfo = null;
                }
                // Wrap text is set to the opposite of the state perform applied.
                if (_wrapTextChanged)
                {
                    sheetView.Worksheet.SetWrapText(row, column, !_newWrapText);
                }
                // Saved heights go back for this row, and the views are refreshed to show them.
                if (_autoRowHeights != null)
                {
                    sheetView.Worksheet.SetAutoHeights(_autoRowHeights, row);
                    sheetView.RefreshSpreadViews();
                }
            }

            return result;
        }


        /// <summary>
        /// Get the status.
        /// </summary>
        public override String ToString()
        {
            // The text comes from newValue, then from the typed value, and is otherwise empty.
            string s = string.Empty;
            if (newValue != null)
            {
                s = newValue.ToString();
            }
            else if (_value.IsValid())
            {
                s = _value.GetText(null);
            }
            // A formula gets a leading "=", so newValue "SUM(A1:A3)" with newIsFormula shows as
            // "=SUM(A1:A3)" inside the resource message.
            string message = string.Format(
                SpreadResources.ResourceStrings2.GetString("UndoRedoTyping.Message"),
                (newIsFormula ? "=" : "") + s);
            // An in-range cell appends its reference in the sheet's reference style; a header edit
            // such as row -1, column 3 appends "Cell[-1,3]".
            if (row >= 0 && row < sheetView.RowCount && column >= 0 && column < sheetView.ColumnCount)
            {
                message += sheetView.Cells[row, column].ToString(sheetView.Cells[row, column], sheetView.ReferenceStyle);
            }
            else
            {
                message += "Cell[" + row.ToString() + "," + column.ToString() + "]";
            }
            return message;
        }
    }
}
