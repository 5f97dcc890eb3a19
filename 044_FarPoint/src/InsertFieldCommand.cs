/*
 * Inserts a reference to one named field of a rich value into the sheet, as an ICommand whose
 * argument is the field name. When no table applies, it writes a formula of the form
 * reference.field into the first free column to the right of the range, across all its rows. When
 * a table applies, it adds a column after the table with the field name as header, grows the table
 * by one column, and fills the data rows with a structured reference to the field, undoing earlier
 * steps when a later one fails. Afterwards the nearest ToolStripDropDown above OwnerControl is
 * closed, so OwnerControl must be set before Execute for that to happen.
 */
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Commands;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;

internal sealed class InsertFieldCommand : ICommand
{
    private int startRow;     // Range of the rich value
    private int startColumn;
    private int endRow;
    private int endColumn;
    private int activeRow;    // Cell holding the rich value
    private int activeColumn;
    private GrapeCity.CalcEngine.IRichValue richValue;
    /// <summary>
    /// When set and a table is found outside editing, the field index is taken from the active
    /// column's offset in the table.
    /// </summary>
    private bool expanded;
    private Control ownerControl;

    public InsertFieldCommand(int activeRow, int activeColumn, int startRow, int startColumn, int endRow, int endColumn, GrapeCity.CalcEngine.IRichValue value, bool expanded)
    {
        this.activeRow = activeRow;
        this.activeColumn = activeColumn;
        this.startRow = startRow;
        this.startColumn = startColumn;
        this.endRow = endRow;
        this.endColumn = endColumn;
        this.richValue = value;
        this.expanded = expanded;
    }

    internal Control OwnerControl
    {
        get
        {
            return this.ownerControl;
        }
        set
        {
            this.ownerControl = value;
        }
    }


    public bool CanExecute(object argument, FarPoint.Win.Spread.RalraNo spread)
    {
        // Only a string argument, the field name, can be executed.
        return argument is string;
    }

    // Insert-Field-Name
    public void Execute(object argument, RalraNo spread)
    {
        string pname = (string)argument;
        // Names that need encoding are written inside square brackets after the dot.
        bool encodeRequired = UIHelper.IsFieldNameEncodeRequired(pname);

        SheetView sheetView = spread.ActiveSheet;
        SpreadView spreadView = spread.ActiveView;
        Worksheet worksheet = sheetView.Worksheet;

        int sourceRow = this.activeRow;
        int sourceColumn = this.activeColumn;
        int column = this.startColumn;
        int row = this.startRow;
        int row2 = this.endRow;
        Table table;
        int fieldIndex;
        bool skipInsert = false;

        // Outside cell editing the worksheet supplies the table and field index; while editing,
        // they come from the edit state.
        SpreadView.ActiveEditState editState = spreadView.ActiveEditStateValue;
        if (editState == null)
        {
            // A null rich value with a table found: when the range starts at the table's last
            // column, the table is dropped and the active cell becomes the single source row;
            // otherwise nothing is inserted, though the drop-down is still closed.
            if (worksheet.GetRichValue(out table, out fieldIndex) == null && table != null)
            {
                if (column == table.Range.Column2)
                {
                    // Add a column in Excel spec
                    table = null;
                    worksheet.View.GetActiveCell(out sourceRow, out sourceColumn);
                    row = row2 = sourceRow;
                }
                else
                {
                    skipInsert = true;
                }
            }
            else if (table != null && this.expanded)
            {
                // Field index from the active column
                fieldIndex = this.activeColumn - table.Range.Column;
            }
        }
        else
        {
            table = editState.table;
            fieldIndex = editState.fieldIndex;
        }

        if (skipInsert)
        {
        }
        else if (table == null)
        {
            // Next empty column over all rows of the range
            bool occupied;
            // The first row's next empty column is checked against the remaining rows, and if any
            // of them has a value the search resumes from that column. Example: for rows 2 to 4
            // from column 1, if column 2 is empty on row 2 but filled on row 3, column 3 is tried
            // next. The loop ends on a fully empty column or -1.
            do
            {
                column = this.FindNextEmptyColumn(worksheet, row, column);
                occupied = false;
                if (column >= 0 && row != row2)
                {
                    for (int r = row + 1; r <= row2; r++)
                    {
                        if (worksheet.GetValue(r, column) != null)
                        {
                            occupied = true;
                            break;
                        }
                    }
                }
            } while (occupied);

            // Writes only when a column was found and its cells over the rows are not locked.
            if (column >= 0 && !sheetView.IsCellRangeLocked(row, column, row2, column))
            {
                string fieldReference;
                if (spread.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1)
                {
                    fieldReference = GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(new GrapeCity.CalcEngine.CellReference(sourceRow, sourceColumn, GrapeCity.CalcEngine.CellRelation.RelativeReference));
                }
                else
                {
                    // R1C1 uses a zero row offset and the column offset from the target back to
                    // the source, e.g. source column 1 and target column 4 give -3.
                    fieldReference = GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(new GrapeCity.CalcEngine.CellReference(0, sourceColumn - column, GrapeCity.CalcEngine.CellRelation.RelativeReference));
                }
                // The formula text is the reference, a dot and the field name, bracketed when
                // encoding is required.
                string value2 = encodeRequired ? fieldReference + ".[" + pname + "]" : fieldReference + "." + pname;
                // Update data in spread
                FarPoint.Win.Spread.Action action = spreadView.CreateCellEditAction(sheetView, sourceRow, column, row, column, row2, column, value2, true, false, true);
                spreadView.ExecuteAction(action, false);
            }
        }
        else
        {
            GrapeCity.Spreadsheet.Reference r = table.Range;
            // The new column sits just right of the table, over the table's full row span.
            int num6 = r.Column2 + 1;
            row = r.Row;
            row2 = r.Row2;

            if (!sheetView.IsCellRangeLocked(row, num6, row2, num6))
            {
                // Update table range
                int currentRow, currentColumn;
                // The active cell is saved before the header edit and restored after that edit
                // succeeds.
                worksheet.View.GetActiveCell(out currentRow, out currentColumn);
                // The header cell on the table's first row receives the field name.
                FarPoint.Win.Spread.Action act = spreadView.CreateCellEditAction(sheetView, row, num6, row, num6, row, num6, pname, false, false, true);     // Add column

                bool added;
                UndoAction undoAction = act as UndoAction;
                if (undoAction != null)
                {
                    // Undoable actions report success from ExecuteAction; other actions are
                    // performed directly and counted as added.
                    added = spreadView.ExecuteAction(undoAction, false);
                }
                else
                {
                    act.PerformAction(spreadView);
                    added = true;
                }

                if (added)
                {
                    worksheet.View.SetActiveCell(currentRow, currentColumn, false, false);

                    GrapeCity.Spreadsheet.Reference range = table.Range;
                    // The table is resized to one more column so the new header column joins it.
                    undoAction = new TableResizeUndoAction(spread, sheetView, ((ViewBoundTable)table).View, range.RowCount, range.ColumnCount + 1, -1);
                    if (spreadView.ExecuteAction(undoAction, false))
                    {
                        // Update the value
                        bool flag;
                        // Array-valued fields are wrapped in ARRAYTOTEXT( ... ).
                        flag = this.richValue.TryGetFieldValue(pname, out object value1) && value1 is System.Array;

                        var stringBuilder = GrapeCity.CalcEngine.StringBuilderCache.Acquire(16);
                        if (flag)
                        {
                            stringBuilder.Append("ARRAYTOTEXT(");
                        }
                        // Builds [@column].field, with the table column name for fieldIndex
                        // written by AppendTableColumn, e.g. ARRAYTOTEXT([@column].[field]) for an
                        // array field whose name needs encoding.
                        stringBuilder.Append("[@");
                        GrapeCity.CalcEngine.FormulaEngine.AppendTableColumn(table[fieldIndex].Name, stringBuilder);
                        stringBuilder.Append("].");
                        if (encodeRequired)
                        {
                            stringBuilder.Append('[');
                            stringBuilder.Append(pname);
                            stringBuilder.Append(']');
                        }
                        else
                        {
                            stringBuilder.Append(pname);
                        }
                        if (flag)
                        {
                            stringBuilder.Append(")");
                        }
                        string a = GrapeCity.CalcEngine.StringBuilderCache.GetStringAndRelease(stringBuilder);
                        // The formula goes into the data rows only, so the header cell keeps the
                        // name.
                        row = table.DataRow;
                        row2 = table.DataRow2;
                        act = spreadView.CreateCellEditAction(sheetView, row, num6, row, num6, row2, num6, a, true, false, true);     // Add value to column

                        // Undo
                        undoAction = act as UndoAction;
                        if (undoAction != null)
                        {
                            // If writing the formula fails, up to two undo steps are taken, one
                            // for each earlier action: the header edit and the resize.
                            if (!spreadView.ExecuteAction(undoAction, false) && spreadView.UndoEnabled && spreadView.UndoManager.Undo())
                            {
                                spreadView.UndoManager.Undo();
                            }
                        }
                        else
                        {
                            act.PerformAction(spreadView);
                        }
                    }
                    else if (spreadView.UndoEnabled)
                    {
                        // The resize failed, so the header edit is undone.
                        spreadView.UndoManager.Undo();  // Column
                    }
                }
            }
        }

        // Close the drop-down that hosts the list
        if (this.OwnerControl != null)
        {
            // Walks up from OwnerControl's parent and closes the first ToolStripDropDown found.
            for (Control control = this.OwnerControl.Parent; control != null; control = control.Parent)
            {
                ToolStripDropDown dropDown = control as ToolStripDropDown;
                if (dropDown != null)
                {
                    dropDown.Close();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Returns the first column after column whose cell in row is null, or -1 when the sheet's
    /// columns run out. When the visibility bitmap has the candidate column set, the search jumps
    /// to the column NextDifferenceVisibleColumn returns and gives up if that is negative. Example:
    /// starting at column 2 on a 10-column sheet checks columns 3 up to 9.
    /// </summary>
    private int FindNextEmptyColumn(Worksheet worksheet, int row, int column)
    {
        LayoutManager layout = worksheet.LayoutManager;
        int next = column + 1;
        int count = worksheet.ColumnCount;
        if (next < count)
        {
            IndexBitmap visibility = layout.GetColumnAxisVisibility();
            do
            {
                if (visibility.Get(next))
                {
                    next = layout.NextDifferenceVisibleColumn(next);
                    if (next < 0)
                    {
                        return -1;
                    }
                }
                if (worksheet.GetValue(row, next) == null)
                {
                    return next;
                }
                next++;
            } while (next < count);
        }
        return -1;
    }
}
