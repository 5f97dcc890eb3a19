/*
 * Records one edit to a single cell, or to a whole-column or whole-row formula when row or column
 * is -1, so it can be applied and reverted. SaveUndoState snapshots the prior state into fields:
 * old value or formula, number format, quote prefix, auto row heights, table column names,
 * grouped-model row layout and a stream backup of a larger range. PerformUndoAction calls
 * SaveUndoState, writes the new content, updates the sheet's views and may move the active cell,
 * keeping the move command. Undo reverts that move first, then restores from the snapshot fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// Defines an undo and redo action for a cell edit.
    /// </summary>
    public class CellEditUndoAction : UndoAction
    {
        /// <summary>
        /// Built from a raw enum number. It is OR'ed with SheetView.RowManipulationOption when the
        /// backup range is copied and replayed. It is used alone to clear the cell's format when
        /// Undo finds no manual number format to restore.
        /// </summary>
        private const GrapeCity.Spreadsheet.ManipulationOptions FormatManipulationOption = (GrapeCity.Spreadsheet.ManipulationOptions)32;

        /// <summary>
        /// When true, PerformUndoAction neither activates the edited cell nor invalidates its
        /// dynamic array. Undo still calls SetActiveCell unconditionally.
        /// </summary>
        internal bool SuppressActiveCell;
        /// <summary>
        /// Computed in PerformUndoAction only when the sender SpreadView is not already in
        /// undo/redo, so a redo reuses the first result. PerformUndoAction then writes
        /// newQuotePrefix and Undo writes oldQuotePrefix, but only on the calc-engine value path.
        /// </summary>
        private bool quotePrefixChanged;
        /// <summary>
        /// The internal constructor sets this to the wrapText argument itself. So it is true only
        /// when the edit turns wrapping on, and Undo then writes !newWrapText, which is false.
        /// </summary>
        private bool wrapTextChanged;
        private bool newWrapText;
        /// <summary>
        /// Together with newIsFormula, this makes SaveUndoState capture the manual flattened number
        /// format and makes Undo put it back. It is also passed to ApplyFormula.
        /// </summary>
        private bool autoFormatting;
        /// <summary>
        /// Left at default(Direction) unless a direction is given; the default value means the
        /// active cell is not moved after the edit.
        /// </summary>
        private GrapeCity.Spreadsheet.Direction activeCellDirection;
        /// <summary>
        /// Filled by MoveOneCell after a successful PerformUndoAction; Undo calls its Undo before
        /// restoring the cell.
        /// </summary>
        private GrapeCity.Spreadsheet.Commands.Command moveCommand;
        /// <summary>
        /// Taken from the GroupDataModel only while still null, so later SaveUndoState calls keep
        /// the first snapshot. Undo assigns it back to CacheGroups before writing the old value.
        /// </summary>
        private Hashtable cachedGroups;
        /// <summary>
        /// Copied from sheetView.rowLayout only when the edited model cell lies in a sort-key
        /// column of the grouped model; otherwise it stays null and Undo skips the layout restore.
        /// </summary>
        private SparseArray2 savedRowLayout;
        /// <summary>
        /// Captured alongside savedRowLayout under the same sort-key condition. Undo restores both
        /// arrays only when their lengths still match the sheet's current arrays.
        /// </summary>
        private SparseArray2 savedRowAxisState;
        /// <summary>
        /// Only the internal constructor sets this; public constructors leave it false.
        /// </summary>
        private bool newQuotePrefix;
        /// <summary>
        /// Read from the worksheet by GetNumberFormat in SaveUndoState, and only on the
        /// non-formula, non-grouped path.
        /// </summary>
        private bool oldQuotePrefix;
        /// <summary>
        /// Invalid for the public constructors and a real value for the internal one. Its validity
        /// picks the calc-engine write path in PerformUndoAction and decides between the
        /// parse-format restore and the number-format restore in Undo.
        /// </summary>
        private GrapeCity.CalcEngine.CellValue newCellValue;
        /// <summary>
        /// Both stay -1 until a grouped-model save maps the view cell. They are assigned only while
        /// both are still -1, so the first mapping is reused on every later save.
        /// </summary>
        private int modelRow = -1;
        private int modelColumn = -1;
        /// <summary>
        /// Applied in PerformUndoAction only when its BuiltInID is nonzero and the style model is a
        /// WorksheetStyleModel.
        /// </summary>
        private GrapeCity.Spreadsheet.NumberFormat newNumberFormat;
        /// <summary>
        /// The internal constructor supplies this, but SaveUndoState overwrites it with the cell's
        /// current format on the non-formula, non-grouped path; Undo reapplies it only on the
        /// calc-engine value path.
        /// </summary>
        private GrapeCity.Spreadsheet.NumberFormat oldNumberFormat;
        /// <summary>
        /// True when the legacy AutoRowHeight behavior is off and the edited row has no custom
        /// size. This gates the AutoFitRow call in PerformUndoAction.
        /// </summary>
        private bool autoFitRow;
        /// <summary>
        /// Heights for only the edited row (from row to row). Undo writes them back through
        /// SetAutoHeights.
        /// </summary>
        private int[] oldAutoHeights;
        /// <summary>
        /// The CustomData of the copy command's result; it stays null if the backup range never
        /// grows beyond one cell or the legacy Style behavior is on.
        /// </summary>
        private MemoryStream backupStream;
        /// <summary>
        /// Captured only in flatten style mode with a WorksheetDataModel and an autoformatted
        /// formula. Undo treats BuiltInID &gt;= 0 or a non-empty FormatCode as a format to reapply.
        /// </summary>
        private GrapeCity.Spreadsheet.NumberFormat oldManualNumberFormat;
        /// <summary>
        /// Per-row values of a column (or per-column values of a row) taken when the column or row
        /// had no formula; Undo writes back exactly oldValues.Count entries.
        /// </summary>
        private ArrayList oldValues;
        /// <summary>
        /// Keyed by table name with the object returned by CaptureColumnNames. Undo passes each
        /// value to RestoreColumnNames and then drops the dictionary.
        /// </summary>
        private Dictionary<string, object> tableColumnNames;
        /// <summary>
        /// Start and size of the range returned by FindBackupRange; Undo replays backupStream over
        /// Row..Row2 and Column..Column2 of this range.
        /// </summary>
        private FarPoint.Win.Spread.Model.CellRange backupRange;

        #region Constructor

        /// <summary>
        /// [Obsolete]
        /// </summary>
        /// <param name="sheetView"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="newValue"></param>
        /// <param name="isFormula"></param>
        [Obsolete("This constructor has been deprecated. Use CellEditUndoAction(SheetView, int, int, object, bool, string, IFormatProvider) instead.")]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public CellEditUndoAction(SheetView sheetView, int row, int column, object newValue, bool isFormula)
            : this(sheetView, row, column, newValue, isFormula, null, null, null, null, false)
        {
        }

        /// <summary>
        /// Handles saving a cell edit undo action.
        /// </summary>
        /// <param name="sheetView">The view of the sheet.</param>
        /// <param name="row">The row of the edited cell.</param>
        /// <param name="column">The column of the cell.</param>
        /// <param name="newValue">The new value of the cell.</param>
        /// <param name="isFormula">Whether the new value of the cell is a formula.</param>
        /// <param name="oldFormatString">The old cell format string.</param>
        /// <param name="oldInfo">The format information of the old format string.</param>
        /// <param name="currentFormatString">The current cell format string.</param>
        /// <param name="currentInfo">The format information of the current format string.</param>
        /// <param name="needToSetFormatStringWhenRedo">Wheher the format string is needed while redo.</param>
        /// <param name="autoFormatting">Automatic format calculation results for cells that use automatic formatting.</param>
        /// <param name="activeCellLocation">Specifies the direction of the active cell movement.</param>
        public CellEditUndoAction(SheetView sheetView, int row, int column, object newValue, bool isFormula, string oldFormatString, IFormatProvider oldInfo, string currentFormatString, IFormatProvider currentInfo, bool needToSetFormatStringWhenRedo, bool autoFormatting = false, GrapeCity.Spreadsheet.Direction activeCellLocation = default(GrapeCity.Spreadsheet.Direction))
        {
            // The old value is not taken here; SaveUndoState reads it from the sheet when
            // PerformUndoAction runs.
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
            this.autoFormatting = autoFormatting;
            // Marks the object-value path. PerformUndoAction then writes newValue through
            // SetValueInternal, and Undo restores the parse format from oldFormatString and
            // oldInfo.
            newCellValue = GrapeCity.CalcEngine.CellValue.Invalid;
            // With the default direction, PerformUndoAction skips MoveOneCell and moveCommand
            // stays null.
            activeCellDirection = activeCellLocation;
        }
        #endregion
        /// <summary>
        /// Builds the calc-engine variant. newIsFormula is forced false, so the formula branches
        /// never run for it. The old value and old quote prefix come later from SaveUndoState.
        /// </summary>
        internal CellEditUndoAction(SheetView sheetView, int row, int column, ref GrapeCity.CalcEngine.CellValue value, bool quotePrefix, GrapeCity.Spreadsheet.NumberFormat oldFormat, GrapeCity.Spreadsheet.NumberFormat newFormat, bool wrapText, GrapeCity.Spreadsheet.Direction activeCellLocation = default(GrapeCity.Spreadsheet.Direction))
        {
            this.sheetView = sheetView;
            this.row = row;
            this.column = column;
            newIsFormula = false;
            newCellValue = value;
            newQuotePrefix = quotePrefix;
            oldNumberFormat = oldFormat;
            newNumberFormat = newFormat;
            newWrapText = wrapText;
            // wrapTextChanged mirrors the new wrap value. Example: wrapText=true turns wrapping on
            // in PerformUndoAction and off in Undo; wrapText=false changes nothing either way.
            wrapTextChanged = wrapText;
            activeCellDirection = activeCellLocation;
        }

        /// <summary>
        /// Builds the undo-list caption: the resource message filled with the new value's text,
        /// with "=" in front for formulas, followed by the cell reference.
        /// </summary>
        public override string ToString()
        {
            string s = string.Empty;
            // A non-null object value takes precedence; otherwise the calc-engine value's text is
            // used, and an empty string is used when neither is set.
            if (newValue != null)
            {
                s = newValue.ToString();
            }
            else if (newCellValue.IsValid())
            {
                // Text is taken with a null evaluation context.
                s = newCellValue.GetText((GrapeCity.CalcEngine.IEvaluationContext)null);
            }
            string str = string.Format(ResourceHolder.Resources.GetString("UndoRedoTyping.Message"), (newIsFormula ? "=" : "") + s);
            // In-range cells get a reference in the sheet's ReferenceStyle. A column or row
            // formula edit falls to the else branch; for example, row -1 and column 3 append
            // "Cell[-1,3]".
            if (row >= 0 && row < sheetView.RowCount && column >= 0 && column < sheetView.ColumnCount)
            {
                str += sheetView.Cells[row, column].ToString(sheetView.Cells[row, column], sheetView.ReferenceStyle);
            }
            else
            {
                str = str + "Cell[" + row.ToString() + "," + column.ToString() + "]";
            }
            return str;
        }



        #region Method (Protected)
        /// <summary>
        /// Saves the undo state in memory.
        /// </summary>
        /// <returns><c>true</c> if the undo state is saved; otherwise, <c>false</c>.</returns>
        protected override bool SaveUndoState()
        {
            // Returns true once any of the three shapes (single cell, column, row) is captured;
            // false when sheetView is null or the indices fit none of them.
            if (sheetView != null)
            {
                // The column test allows column == ColumnCount, unlike the row test.
                if (0 <= row && row < sheetView.RowCount && 0 <= column && column <= sheetView.ColumnCount)
                {
                    // Auto-height snapshotting applies only when neither the legacy AutoRowHeight
                    // behavior nor a custom row size would stop the row from auto-fitting.
                    this.autoFitRow = (sheetView.GetFirstOwner().LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0 && !sheetView.Worksheet.SpreadLayout.RowAxis.HasCustomSize(row);
                    if (this.autoFitRow)
                    {
                        this.oldAutoHeights = WorksheetExtension.GetAutoHeights(sheetView.Worksheet, row, row, false);
                    }
                    else
                    {
                        this.oldAutoHeights = null;
                    }
                    // Only the table that contains the cell is captured, under its name, so Undo
                    // can put its column names back.
                    if (sheetView.TableViewManager.Count > 0)
                    {
                        TableView table = sheetView.TableViewManager.FindTable(row, column) as TableView;
                        if (table != null)
                        {
                            tableColumnNames = new Dictionary<string, object>();
                            tableColumnNames.Add(table.Name, table.CaptureColumnNames());
                        }
                    }
                    // The manual format is read before the formula value is captured. Undo uses it
                    // to reapply or clear the number format that the autoformatted formula may
                    // have changed.
                    if (autoFormatting && newIsFormula)
                    {
                        FarPoint.Win.Spread.Model.WorksheetDataModel model1 = sheetView.DataModel as FarPoint.Win.Spread.Model.WorksheetDataModel;
                        if (model1 != null && sheetView.Worksheet.SpreadBook.IsFlattenStyleMode())
                        {
                            oldManualNumberFormat = WorksheetExtension.GetManualFlattenCellNumberFormat(sheetView.Worksheet, row, column);
                        }
                    }
                    // A cell with a non-empty formula stores the formula text as oldValue and sets
                    // oldIsFormula. That path skips the grouped-model handling and the
                    // number-format read, but the backup range is still computed.
                    string text1 = sheetView.GetFormula(row, column);
                    SpreadWorksheetAdapter xt = sheetView.Worksheet;
                    if (text1 != null && text1.Length > 0)
                    {
                        oldValue = text1;
                        oldIsFormula = true;
                    }
                    else
                    {
                        // The IGroupSupport model is then cast to GroupDataModel. The view row is
                        // turned into a model row and then into the group data model's index,
                        // while the column needs only the view-to-model step.
                        if (sheetView.DataModel is FarPoint.Win.Spread.Model.IGroupSupport)
                        {
                            FarPoint.Win.Spread.Model.GroupDataModel groupDataModel = (FarPoint.Win.Spread.Model.GroupDataModel)sheetView.DataModel;
                            int viewToModelIndex = sheetView.GetModelRowFromViewRow(row);
                            int viewToModelIndex2 = sheetView.GetModelColumnFromViewColumn(column);
                            viewToModelIndex = groupDataModel.GetIndex(viewToModelIndex);
                            // Assigned only while both are -1, so a redo, which runs SaveUndoState
                            // again, keeps writing to the first mapped model cell.
                            if (modelRow == -1 && modelColumn == -1)
                            {
                                modelRow = viewToModelIndex;
                                modelColumn = viewToModelIndex2;
                            }
                            // A negative index leaves oldValue unset and no layout or group
                            // snapshot is taken.
                            if (viewToModelIndex > -1)
                            {
                                this.oldValue = groupDataModel.TargetModel.GetValue(modelRow, modelColumn);
                                FarPoint.Win.Spread.Model.CellRange cellRange1 = new FarPoint.Win.Spread.Model.CellRange(modelRow, modelColumn, 1, 1);
                                // Scans the sort keys; the first one whose column matches the
                                // edited model column causes one full copy of rowLayout and
                                // rowAxisState, then the loop stops.
                                for (int index1 = 0; index1 < groupDataModel.SortInfo.Length; ++index1)
                                {
                                    SortInfo sortInfo = groupDataModel.SortInfo[index1];
                                    if (!cellRange1.IntersectColumn(sortInfo.Index))
                                    {
                                        continue;
                                    }
                                    savedRowLayout = new SparseArray2(sheetView.rowLayout.Length);
                                    savedRowAxisState = new SparseArray2(sheetView.rowAxisState.Length);
                                    SparseArray2.CopyPrefix(sheetView.rowLayout, savedRowLayout, sheetView.rowLayout.Length, false);
                                    SparseArray2.CopyPrefix(sheetView.rowAxisState, savedRowAxisState, sheetView.rowAxisState.Length, false);
                                    break;
                                }
                                if (cachedGroups == null)
                                {
                                    cachedGroups = groupDataModel.CacheGroups;
                                }
                            }
                            // Returns early: the grouped path never reads the number format or
                            // computes a backup range.
                            return true;
                        }
                        // When dynamic arrays are enabled and the cell is part of a spill, the
                        // shown value belongs to the spill, so null is stored and Undo writes null
                        // instead of that value.
                        if ((((GrapeCity.Spreadsheet.WorkbookBase)xt.SpreadBook).WorkbookSet.CalculationEngine.CalcFeatures & GrapeCity.CalcEngine.CalcFeatures.DynamicArray) != 0 && ((GrapeCity.Spreadsheet.Worksheet)xt).IsSpilledCell(row, column))
                        {
                            this.oldValue = null;
                        }
                        else
                        {
                            oldValue = sheetView.GetValue(row, column);
                        }
                        // Also sets oldQuotePrefix through the out parameter; PerformUndoAction
                        // compares it with newQuotePrefix.
                        oldNumberFormat = ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).GetNumberFormat(row, column, out oldQuotePrefix);
                    }
                    // FindBackupRange starts from the 1x1 cell and may widen it in place through
                    // the ref arguments.
                    int row2 = row;
                    int column2 = column;
                    int rowCount = 1;
                    int colCount = 1;
                    ((GrapeCity.Spreadsheet.Worksheet)xt).FindBackupRange(ref row2, ref column2, ref rowCount, ref colCount, false, true, false);
                    // A backup is made only when the range grew, for example to rowCount 2 and
                    // colCount 3, and the owner does not use the legacy Style behavior.
                    if (colCount > 1 || rowCount > 1)
                    {
                        RalraNo host = sheetView.GetFirstOwner();
                        if (host != null && (host.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                        {
                            // Inclusive end coordinates: row2 = 4 with rowCount = 2 gives endRow =
                            // 5.
                            int endRow = row2 + rowCount - 1;
                            int endColumn = column2 + colCount - 1;
                            GrapeCity.Spreadsheet.Commands.Command command1 = new LegacyClipboardCopyCommand(xt, row2, column2, endRow, endColumn, SheetView.RowManipulationOption | FormatManipulationOption, false, false, null);
                            RalraNoWorkbook bookc = host.Workbook;
                            // The copy runs through the workbook set's CommandManager. Its
                            // CustomData, taken as a MemoryStream, is what Undo later replays over
                            // backupRange.
                            CommandResult commandResult1 = ((GrapeCity.Spreadsheet.WorkbookBase)bookc).WorkbookSet.CommandManager.Execute(command1, bookc, true);
                            backupStream = commandResult1.CustomData as MemoryStream;
                            backupRange = new FarPoint.Win.Spread.Model.CellRange(row2, column2, rowCount, colCount);
                        }
                    }
                    return true;
                }
                else if (row == -1 && 0 <= column && column <= sheetView.ColumnCount)
                {
                    if (sheetView.TableViewManager.Count > 0)
                    {
                        // Finds tables touching the column; every non-null table's column names
                        // are captured under its name.
                        List<FarPoint.Win.Spread.Model.ITableRange> tables = sheetView.TableViewManager.Find(-1, column, -1, 1);
                        if (tables != null && tables.Count > 0)
                        {
                            tableColumnNames = new Dictionary<string, object>();
                            foreach (TableView table in tables)
                            {
                                if (table != null)
                                {
                                    tableColumnNames.Add(table.Name, table.CaptureColumnNames());
                                }
                            }
                        }
                    }
                    // A column formula, if present, is all that is kept; otherwise every row's
                    // value in the column is captured.
                    string text = sheetView.Columns[column].Formula;
                    if (text != null && text.Length > 0)
                    {
                        oldValue = text;
                        oldIsFormula = true;
                    }
                    else
                    {
                        oldValue = null;
                        oldIsFormula = false;
                        oldValues = new ArrayList();
                        // The loop captures every row's value; Undo writes back only the captured
                        // entries.
                        for (int i = 0; i < sheetView.RowCount; i++)
                        {
                            oldValues.Add(sheetView.GetValue(i, column));
                        }
                    }
                    return true;
                }
                else if (column == -1 && 0 <= row && row <= sheetView.RowCount)
                {
                    if (sheetView.TableViewManager.Count > 0)
                    {
                        // Finds tables touching the row, using the row-based arguments.
                        List<FarPoint.Win.Spread.Model.ITableRange> tables = sheetView.TableViewManager.Find(row, -1, 1, -1);
                        if (tables != null && tables.Count > 0)
                        {
                            tableColumnNames = new Dictionary<string, object>();
                            foreach (TableView table in tables)
                            {
                                if (table != null)
                                {
                                    tableColumnNames.Add(table.Name, table.CaptureColumnNames());
                                }
                            }
                        }
                    }
                    // A row formula, if present, is kept; otherwise each column's value in the row
                    // is captured.
                    string text = sheetView.Rows[row].Formula;
                    if (text != null && text.Length > 0)
                    {
                        oldValue = text;
                        oldIsFormula = true;
                    }
                    else
                    {
                        oldValue = null;
                        oldIsFormula = false;
                        oldValues = new ArrayList();
                        // As with columns, the loop captures every column's value.
                        for (int i = 0; i < sheetView.ColumnCount; i++)
                        {
                            oldValues.Add(sheetView.GetValue(row, i));
                        }
                    }
                    return true;
                }
            }
            // Reached when sheetView is null or no index shape matched.
            return false;
        }
        #endregion
        #region Execute
        /// <summary>
        /// Performs the undo action.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <returns><c>true</c> if the undo action was performed; otherwise, <c>false</c>.</returns>
        public override bool PerformUndoAction(object sender)
        {
            bool result = false;
            // Each call, redo included, takes a fresh snapshot before writing. If SaveUndoState
            // fails, nothing is written and false is returned.
            if (SaveUndoState() && sheetView != null)
            {
                // flag5 is set on both branches below and records whether the cell held a formula
                // before the write.
                if (row >= 0 && row < sheetView.RowCount && column >= 0 && column <= sheetView.ColumnCount)
                {
                    bool flag5;
                    // Parse-format, quote-prefix and wrap-text steps happen only when the sender
                    // is a SpreadView.
                    if (sender is SpreadView sv)
                    {
                        bool statusChanged = sv.IsInUndoRedo;
                        // The current format string and info go to the model cell's parse format,
                        // but only when both the cell's editor and the style model support
                        // IParseFormatSupport.
                        if (needToSetFormatStringWhenRedo)
                        {
                            GrapeCity.Spreadsheet.StyleFormat StyleFormat1 = sheetView.GetStyleFormat(row, column);
                            IEditor editor = StyleBridge.GetEditor(ref StyleFormat1);
                            if (editor is FarPoint.Win.Spread.Model.IParseFormatSupport && sheetView.StyleModel is FarPoint.Win.Spread.Model.IParseFormatSupport)
                            {
                                ((FarPoint.Win.Spread.Model.IParseFormatSupport)sheetView.StyleModel).SetParseFormat(sheetView.GetModelRowFromViewRow(row), sheetView.GetModelColumnFromViewColumn(column), currentFormatString, currentInfo);
                            }
                        }
                        // Outside undo/redo the flag is recomputed from the prefixes; during a
                        // redo the value from the first run stays.
                        if (!statusChanged)
                        {
                            quotePrefixChanged = !(newQuotePrefix == oldQuotePrefix);
                        }
                        if (wrapTextChanged)
                        {
                            WorksheetExtension.SetWrapText(sheetView.Worksheet, row, column, newWrapText);
                        }
                    }
                    // An inactive cell is made active. A cell that is already active instead has
                    // its dynamic array invalidated at the worksheet view's active position.
                    if (!SuppressActiveCell)
                    {
                        if (sheetView.ActiveCell == null || sheetView.ActiveRowIndex != row || sheetView.ActiveColumnIndex != column)
                        {
                            sheetView.SetActiveCell(row, column);
                        }
                        else
                        {
                            GrapeCity.Spreadsheet.Worksheet worksheet = sheetView.Worksheet;
                            worksheet.View.GetActiveCell(out int num1, out int num2);
                            SpreadView sender1 = sender as SpreadView;
                            if (sender1 != null)
                            {
                                sender1.InvalidateDynamicArray(sheetView.Worksheet, num1, num2);
                            }
                        }
                    }
                    // Formula path: the old formula is read before ApplyFormula so flag5 and the
                    // change test reflect the state before the write.
                    if (newIsFormula)
                    {
                        string newValue1 = newValue != null ? newValue.ToString() : null;
                        string formula = sheetView.GetFormula(row, column);
                        flag5 = !string.IsNullOrEmpty(formula);
                        sheetView.ApplyFormula(row, column, newValue1, autoFormatting);
                        result = true;
                        // UserFormulaEntered is raised on each view only when the formula text
                        // actually changed.
                        if (formula != newValue1 && sheetView.SpreadViews.Count > 0)
                        {
                            foreach (SpreadView spreadView in (IEnumerable)sheetView.SpreadViews)
                                spreadView.Owner.RaiseUserFormulaEntered(spreadView, row, column);
                        }
                    }
                    else
                    {
                        // Value path: an existing formula is removed, and views notified, only
                        // when the sender is an interactive SpreadView.
                        string formula = sheetView.GetFormula(row, column);
                        flag5 = !string.IsNullOrEmpty(formula);
                        if (sender is SpreadView spreadView1 && spreadView1.IsInteractive && formula != null && formula.Length > 0)
                        {
                            sheetView.SetFormula(row, column, null);
                            if (sheetView.SpreadViews.Count > 0)
                            {
                                foreach (SpreadView spreadView2 in (IEnumerable)sheetView.SpreadViews)
                                {
                                    spreadView2.Owner.RaiseUserFormulaEntered(spreadView2, row, column);
                                }
                            }
                        }
                        try
                        {
                            // flag10 stays true unless a grouped model with mapped model indices
                            // takes the write.
                            bool flag10 = true;
                            if (sheetView.DataModel is FarPoint.Win.Spread.Model.IGroupSupport)
                            {
                                ISheetDataModel sheetDataModel2 = ((FarPoint.Win.Spread.Model.IGroupSupport)sheetView.DataModel).TargetModel;
                                if (modelRow > -1 && modelColumn > -1)
                                {
                                    // The grouped target gets the CellValue overload only when
                                    // that value is valid and the target is a WorksheetDataModel;
                                    // otherwise it receives the object newValue.
                                    if (newCellValue.IsValid() && sheetDataModel2 is FarPoint.Win.Spread.Model.WorksheetDataModel)
                                    {
                                        ((FarPoint.Win.Spread.Model.WorksheetDataModel)sheetDataModel2).SetValue(modelRow, modelColumn, ref newCellValue);
                                    }
                                    else
                                    {
                                        sheetDataModel2.SetValue(modelRow, modelColumn, newValue);
                                    }
                                    flag10 = false;
                                }
                            }
                            if (flag10)
                            {
                                // Calc-engine path order: number format, then quote prefix, then
                                // value. An Empty value also clears the cell with
                                // RowManipulationOption.
                                if (newCellValue.IsValid())
                                {
                                    if (newNumberFormat.BuiltInID != 0)
                                    {
                                        FarPoint.Win.Spread.Model.WorksheetStyleModel model = sheetView.StyleModel as FarPoint.Win.Spread.Model.WorksheetStyleModel;
                                        if (model != null)
                                        {
                                            ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Cells[row, column].ApplyNumberFormat(newNumberFormat);
                                        }
                                    }
                                    if (quotePrefixChanged)
                                    {
                                        WorksheetExtension.SetQuotePrefix(sheetView.Worksheet, row, column, newQuotePrefix);
                                    }
                                    sheetView.SetCalcEngineValue(row, column, ref newCellValue);
                                    if (newCellValue.Type == GrapeCity.CalcEngine.CellValueType.Empty)
                                    {
                                        ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Cells[row, column, row, column].Clear(SheetView.RowManipulationOption);
                                    }
                                }
                                else
                                {
                                    // Object-value path for non-grouped sheets.
                                    sheetView.SetValueInternal(row, column, newValue, true, false);
                                }
                            }
                            // Reached only when no exception occurred. A DataAddNewException below
                            // leaves result false and raises no error event.
                            result = true;
                        }
                        catch (DataAddNewException)
                        {
                        }
                        catch (Exception ex)
                        {
                            // Any other exception is offered to each view's EditError handlers;
                            // when RaiseEditError returns false, the view shows its own
                            // InvalidCellData error.
                            if (sheetView.SpreadViews.Count > 0)
                            {
                                foreach (SpreadView spreadView3 in (IEnumerable)sheetView.SpreadViews)
                                {
                                    if (!spreadView3.Owner.RaiseEditError(spreadView3, true, EditError.InvalidCellData, row, column, ResourceHolder.Resources.GetString("EditError.InvalidCellData"), ex, false))
                                        spreadView3.Owner.ShowEditError(spreadView3, EditError.InvalidCellData, row, column);
                                }
                            }
                        }
                    }
                    // After a successful write, each view switches to this sheet, makes its
                    // workbook active when the sheet has a Parent, and refreshes volatile cells.
                    if (result && sheetView.SpreadViews.Count > 0)
                    {
                        foreach (SpreadView spreadView in (IEnumerable)sheetView.SpreadViews)
                        {
                            int activeSheetIndex = spreadView.ActiveSheetIndex;
                            // IndexOf locates this sheet in the view's sheet collection; the
                            // active index changes only when it differs.
                            int num = spreadView.Sheets.IndexOf(sheetView);
                            if (num != activeSheetIndex)
                            {
                                spreadView.ActiveSheetIndex = num;
                            }
                            if (sheetView.Parent != null)
                            {
                                SpreadView rootWorkbook = spreadView.GetRootWorkbook();
                                SpreadView activeWorkbook = rootWorkbook.GetActiveWorkbook();
                                if (activeWorkbook != spreadView)
                                {
                                    SheetView sheetView1 = activeWorkbook.GetSheetView();
                                    rootWorkbook.SetActiveWorkbook(spreadView);
                                    // activeWorkbook still refers to the previously active
                                    // workbook here, so it is that workbook's selection that is
                                    // cleared.
                                    activeWorkbook.GetSheetView().SelectionModel.ClearSelection();
                                }
                            }
                            spreadView.Owner.RefreshVolatileCells();
                        }
                    }
                    // Row auto-fit is limited to the edited cell and runs only when SaveUndoState
                    // found the row eligible and the sender is a SpreadView.
                    if (autoFitRow && sender is SpreadView)
                    {
                        sheetView.Worksheet.AutoFitRow(row, column, row, column, false, true);
                    }
                    // CellStateChanged with Formula set is raised when a formula existed before or
                    // is being entered, and only if handlers are attached.
                    if (flag5 || newIsFormula)
                    {
                        RalraNo host = sheetView.RalraNo;
                        if (host.HasCellStateChangedHandlers())
                        {
                            CellStateEventArgs e = new CellStateEventArgs();
                            e.Formula = true;
                            host.RaiseCellStateChanged(e);
                        }
                    }
                }
                else if (row == -1 && 0 <= column && column <= sheetView.ColumnCount || column == -1 && 0 <= row && row <= sheetView.RowCount)
                {
                    string str2 = newValue != null ? newValue.ToString() : null;
                    if (sheetView.GetFormula(row, column) != str2)
                    {
                        try
                        {
                            sheetView.SetFormula(row, column, str2);
                            result = true;
                            if (sheetView.SpreadViews.Count > 0)
                            {
                                foreach (SpreadView spreadView in (IEnumerable)sheetView.SpreadViews)
                                    spreadView.Owner.RaiseUserFormulaEntered(spreadView, row, column);
                            }
                        }
                        catch (FarPoint.Win.Spread.Model.ParseException ex)
                        {
                            if (sheetView.SpreadViews.Count > 0)
                            {
                                foreach (SpreadView spreadView in (IEnumerable)sheetView.SpreadViews)
                                {
                                    if (!spreadView.Owner.RaiseEditError(spreadView, true, EditError.InvalidCellFormula, row, column, ResourceHolder.Resources.GetString("EditError.InvalidFormula"), ex, false))
                                        spreadView.Owner.ShowEditError(spreadView, EditError.InvalidCellFormula, row, column);
                                }
                            }
                        }
                    }
                }
            }
            // The cell move happens only after success and only with a non-default direction. The
            // resulting command is kept in moveCommand, then the active cell is scrolled into
            // view.
            if (result && activeCellDirection != default(GrapeCity.Spreadsheet.Direction))
            {
                ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.MoveOneCell(activeCellDirection, out moveCommand, true, true, true);
                sheetView.RalraNo.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
            }
            return result;
        }
        #endregion
        #region Undo
        /// <summary>
        /// Undoes the saved undo action.
        /// </summary>
        /// <inheritdoc/>
        public override bool Undo(object sender)
        {
            // Undo does not call SaveUndoState; it relies on the fields filled by the last
            // PerformUndoAction.
            bool result = false;
            if (sheetView != null)
            {
                if (row >= 0 && row < sheetView.RowCount && column >= 0 && column <= sheetView.ColumnCount)
                {
                    // The stored cell move is reverted before anything else.
                    if (moveCommand != null)
                    {
                        moveCommand.Undo(true);
                    }
                    // flag3 marks the calc-engine path: the number format is restored after any
                    // backup replay, and the parse format restore below is skipped.
                    bool flag3 = newCellValue.IsValid();
                    if (!flag3)
                    {
                        GrapeCity.Spreadsheet.StyleFormat StyleFormat3 = sheetView.GetStyleFormat(row, column);
                        IEditor editor = StyleBridge.GetEditor(ref StyleFormat3);
                        if (editor is FarPoint.Win.Spread.Model.IParseFormatSupport && sheetView.StyleModel is FarPoint.Win.Spread.Model.IParseFormatSupport)
                        {
                            ((FarPoint.Win.Spread.Model.IParseFormatSupport)sheetView.StyleModel).SetParseFormat(sheetView.GetModelRowFromViewRow(row), sheetView.GetModelColumnFromViewColumn(column), oldFormatString, oldInfo);
                        }
                    }
                    // Mirrors the capture in SaveUndoState. A recorded manual format is reapplied;
                    // otherwise the cell's format is cleared with FormatManipulationOption.
                    if (autoFormatting && newIsFormula)
                    {
                        FarPoint.Win.Spread.Model.WorksheetDataModel model3 = sheetView.DataModel as FarPoint.Win.Spread.Model.WorksheetDataModel;
                        if (model3 != null && sheetView.Worksheet.SpreadBook.IsFlattenStyleMode())
                        {
                            if (oldManualNumberFormat.BuiltInID >= 0 || !string.IsNullOrEmpty(oldManualNumberFormat.FormatCode))
                            {
                                ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Cells[row, column].ApplyNumberFormat(oldManualNumberFormat);
                            }
                            else
                            {
                                ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Cells[row, column].Clear(FormatManipulationOption);
                            }
                        }
                    }
                    // Runs regardless of SuppressActiveCell.
                    sheetView.SetActiveCell(row, column);
                    // A saved formula is reinstated only when it differs from the current one. A
                    // ParseException goes to each view's EditError handlers, and success refreshes
                    // the error cell state.
                    if (oldIsFormula)
                    {
                        string str1 = oldValue != null ? oldValue.ToString() : null;
                        if (sheetView.GetFormula(row, column) != str1)
                        {
                            try
                            {
                                sheetView.SetFormula(row, column, str1);
                                result = true;
                                if (sheetView.SpreadViews.Count > 0)
                                {
                                    foreach (SpreadView spreadView in (IEnumerable)sheetView.SpreadViews)
                                    {
                                        spreadView.Owner.RaiseUserFormulaEntered(spreadView, row, column);
                                    }
                                }
                                sheetView.RalraNo.RefreshCellState(StateType.Error);
                            }
                            catch (FarPoint.Win.Spread.Model.ParseException ex)
                            {
                                if (sheetView.SpreadViews.Count > 0)
                                {
                                    foreach (SpreadView spreadView in (IEnumerable)sheetView.SpreadViews)
                                    {
                                        if (!spreadView.Owner.RaiseEditError(spreadView, true, EditError.InvalidCellFormula, row, column, ResourceHolder.Resources.GetString("EditError.InvalidFormula"), ex, false))
                                            spreadView.Owner.ShowEditError(spreadView, EditError.InvalidCellFormula, row, column);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Quote prefix reverts only if PerformUndoAction saw it change.
                        if (quotePrefixChanged)
                        {
                            WorksheetExtension.SetQuotePrefix(sheetView.Worksheet, row, column, oldQuotePrefix);
                        }
                        // Any current formula is removed first so the old plain value can be
                        // written.
                        string formula = sheetView.GetFormula(row, column);
                        if (formula != null && formula.Length > 0)
                        {
                            sheetView.SetFormula(row, column, null);
                            if (sheetView.SpreadViews.Count > 0)
                            {
                                foreach (SpreadView spreadView in (IEnumerable)sheetView.SpreadViews)
                                {
                                    spreadView.Owner.RaiseUserFormulaEntered(spreadView, row, column);
                                }
                            }
                        }
                        try
                        {
                            // Grouped model: cached groups are restored, the old value goes to the
                            // mapped model cell, and the row layout is put back when the column is
                            // a sort key.
                            if (sheetView.DataModel is FarPoint.Win.Spread.Model.IGroupSupport)
                            {
                                ISheetDataModel sheetDataModel3 = ((FarPoint.Win.Spread.Model.IGroupSupport)sheetView.DataModel).TargetModel;
                                // With modelRow still -1, nothing is written to the grouped model,
                                // yet result is set true.
                                if (modelRow > -1)
                                {
                                    if (sheetView.DataModel is FarPoint.Win.Spread.Model.GroupDataModel)
                                    {
                                        ((FarPoint.Win.Spread.Model.GroupDataModel)sheetView.DataModel).CacheGroups = cachedGroups;
                                    }
                                    sheetDataModel3.SetValue(modelRow, modelColumn, oldValue);
                                    FarPoint.Win.Spread.Model.IGroupSupport supportedInterface1 = (FarPoint.Win.Spread.Model.IGroupSupport)sheetView.DataModel;
                                    FarPoint.Win.Spread.Model.CellRange cellRange2 = new FarPoint.Win.Spread.Model.CellRange(modelRow, modelColumn, 1, 1);
                                    for (int index5 = 0; index5 < supportedInterface1.SortInfo.Length; ++index5)
                                    {
                                        SortInfo sortInfo = supportedInterface1.SortInfo[index5];
                                        if (!cellRange2.IntersectColumn(sortInfo.Index))
                                            continue;
                                        // Skips the restore when no snapshot exists or the sheet's
                                        // arrays changed length, for example after rows were
                                        // added.
                                        if (savedRowLayout == null || savedRowAxisState == null || (savedRowLayout.Length != sheetView.rowLayout.Length || savedRowAxisState.Length != sheetView.rowAxisState.Length))
                                        {
                                            break;
                                        }
                                        sheetView.rowLayout.Clear();
                                        SparseArray2.CopyPrefix(savedRowLayout, sheetView.rowLayout, savedRowLayout.Length, false);
                                        sheetView.rowAxisState.Clear();
                                        SparseArray2.CopyPrefix(savedRowAxisState, sheetView.rowAxisState, savedRowAxisState.Length, false);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Non-grouped sheets write oldValue back through SetValueInternal.
                                sheetView.SetValueInternal(row, column, oldValue, true, false);
                            }
                            result = true;
                        }
                        catch (Exception ex)
                        {
                            // Failures are offered to each view's EditError handlers as
                            // InvalidCellData; when RaiseEditError returns false, the view shows
                            // its own error.
                            if (sheetView.SpreadViews.Count > 0)
                            {
                                foreach (SpreadView spreadView in (IEnumerable)sheetView.SpreadViews)
                                {
                                    if (!spreadView.Owner.RaiseEditError(spreadView, true, EditError.InvalidCellData, row, column, ResourceHolder.Resources.GetString("EditError.InvalidFormula"), ex, false))
                                        spreadView.Owner.ShowEditError(spreadView, EditError.InvalidCellData, row, column);
                                }
                            }
                        }
                    }
                    // Same view activation and volatile-cell refresh as after a successful
                    // PerformUndoAction.
                    if (result && sheetView.SpreadViews.Count > 0)
                    {
                        foreach (SpreadView spreadView in (IEnumerable)sheetView.SpreadViews)
                        {
                            int activeSheetIndex = spreadView.ActiveSheetIndex;
                            int index8 = spreadView.Sheets.IndexOf(sheetView);
                            if (index8 != activeSheetIndex)
                            {
                                spreadView.ActiveSheetIndex = index8;
                            }
                            if (sheetView.Parent != null)
                            {
                                SpreadView rootWorkbook = spreadView.GetRootWorkbook();
                                SpreadView activeWorkbook = rootWorkbook.GetActiveWorkbook();
                                if (activeWorkbook != spreadView)
                                {
                                    SheetView sheetView1 = activeWorkbook.GetSheetView();
                                    rootWorkbook.SetActiveWorkbook(spreadView);
                                    activeWorkbook.GetSheetView().SelectionModel.ClearSelection();
                                }
                            }
                            spreadView.Owner.RefreshVolatileCells();
                        }
                    }
                    // The range backup is replayed with sheet protection lifted for the call, and
                    // the workbook returned by ProcessStream is closed. The previous Protect value
                    // is put back afterwards.
                    if (backupStream != null)
                    {
                        SpreadWorksheetAdapter book = sheetView.Worksheet;
                        bool protect = sheetView.Protect;
                        sheetView.Protect = false;
                        CommandExtension.ProcessStream(book, backupRange.Row, backupRange.Column, backupRange.Row2, backupRange.Column2, SheetView.RowManipulationOption | FormatManipulationOption, backupStream, (GrapeCity.Spreadsheet.Worksheet)null, false, false).Workbook.Close(false, (string)null, true);
                        sheetView.Protect = protect;
                    }
                    // Runs after the backup replay, so the cell's own saved number format takes
                    // effect last.
                    if (flag3)
                    {
                        ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Cells[row, column].ApplyNumberFormat(oldNumberFormat);
                    }
                    // The error cell state is refreshed even when result is false.
                    sheetView.RalraNo.RefreshCellState(StateType.Error);
                }
                else if (row == -1 && 0 <= column && column <= sheetView.ColumnCount)
                {
                    sheetView.Columns[column].Formula = (string)oldValue;
                    if (!oldIsFormula)
                    {
                        for (int intKey = 0; intKey < oldValues.Count; intKey++)
                        {
                            sheetView.SetValue(intKey, column, oldValues[intKey]);
                        }
                    }
                    result = true;
                }
                else if (column == -1 && 0 <= row && row <= sheetView.RowCount)
                {
                    sheetView.Rows[row].Formula = (string)oldValue;
                    if (!oldIsFormula)
                    {
                        for (int intKey = 0; intKey < oldValues.Count; intKey++)
                        {
                            sheetView.SetValue(row, intKey, oldValues[intKey]);
                        }
                    }
                    result = true;
                }
                // Restores each captured table's column names, skipping tables no longer found by
                // name. The dictionary is then dropped; the next PerformUndoAction captures it
                // again.
                if (tableColumnNames != null)
                {
                    foreach (KeyValuePair<string, object> item in tableColumnNames)
                    {
                        TableView table = sheetView.GetTable(item.Key);
                        if (table != null)
                        {
                            table.RestoreColumnNames(item.Value);
                        }
                    }
                    tableColumnNames.Clear();
                    tableColumnNames = null;
                }
                // Wrap text reverts only for the calc-engine path that turned it on.
                if (wrapTextChanged)
                {
                    WorksheetExtension.SetWrapText(sheetView.Worksheet, row, column, !newWrapText);
                }
                // Old auto heights go back for the edited row, followed by a refresh of the owning
                // views.
                if (oldAutoHeights != null)
                {
                    WorksheetExtension.SetAutoHeights(sheetView.Worksheet, oldAutoHeights, row);
                    sheetView.RefreshOwningViews();
                }
            }
            // True only when one of the restore branches finished; an out-of-range cell returns
            // false.
            return result;
        }
        #endregion
        #region Member Fields
        /// <summary>
        /// The sheet that owns the edit; a null value makes every operation return false.
        /// </summary>
        protected SheetView sheetView;
        /// <summary>
        /// A row of -1 with a column index means a column formula edit; a column of -1 with a row
        /// index means a row formula edit.
        /// </summary>
        protected int row;
        protected int column;
        /// <summary>
        /// A formula string when oldIsFormula is true; otherwise the cell value, or null for
        /// spilled cells and for column and row edits.
        /// </summary>
        protected object oldValue;
        protected bool oldIsFormula;
        /// <summary>
        /// The object value or formula text from the public constructors; the internal constructor
        /// leaves it null and uses newCellValue.
        /// </summary>
        protected object newValue;
        protected bool newIsFormula;
        /// <summary>
        /// Restored as the parse format in Undo only on the object-value path.
        /// </summary>
        protected string oldFormatString;
        protected IFormatProvider oldInfo;
        /// <summary>
        /// Applied as the parse format in PerformUndoAction when needToSetFormatStringWhenRedo is
        /// true.
        /// </summary>
        protected string currentFormatString;
        protected IFormatProvider currentInfo;
        /// <summary>
        /// Gates the parse-format step in PerformUndoAction; Undo's parse-format restore does not
        /// check it.
        /// </summary>
        protected bool needToSetFormatStringWhenRedo;
        #endregion
    }
}
