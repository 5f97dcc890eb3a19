/*
 * Inserts a formula that reads one named field of a rich cell value, run with the field name as
 * its parameter. Execute picks one of two targets. Without a table, it finds the first column
 * right of the start column that is empty across the whole row span and enters a dot-access
 * formula there. With a table, it widens the table by one column, writes the field name as the new
 * header and fills the data rows with a structured-reference formula. Finally it closes the
 * drop-down that hosts the owner control.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using System.Text;
using System.Windows.Forms;

internal sealed class FieldInsertCommand : ICommand
{
	private int startRow;

	private int startColumn;

	private int endRow;

	private int endColumn;

	private int activeRow;

	private int activeColumn;

	private IRichValue richValue;

	private bool showValues;

	private Control ownerControl;

	/// <summary>
	/// Its ancestors are searched for a ToolStripDropDown to close after the insert; when null,
	/// nothing is closed.
	/// </summary>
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

	public FieldInsertCommand(int activeRow, int activeColumn, int startRow, int startColumn, int endRow, int endColumn, IRichValue richValue, bool showValues)
	{
		this.activeRow = activeRow;
		this.activeColumn = activeColumn;
		this.startRow = startRow;
		this.startColumn = startColumn;
		this.endRow = endRow;
		this.endColumn = endColumn;
		this.richValue = richValue;
		this.showValues = showValues;
	}

	/// <summary>
	/// Only a string parameter (the field name) is accepted; the spread argument is ignored here.
	/// </summary>
	public bool CanExecute(object parameter, RalraNo spread)
	{
		return parameter is string;
	}

	public void Execute(object parameter, RalraNo spread)
	{
		string fieldName = (string)parameter;
		// A name that needs encoding is wrapped in square brackets in both formula forms.
		bool encodeName = UIHelper.IsFieldNameEncodeRequired(fieldName);
		SheetView activeSheet = spread.ActiveSheet;
		SpreadView activeView = spread.ActiveView;
		Worksheet worksheet = activeSheet.Worksheet;
		int row = this.activeRow;
		int column = this.activeColumn;
		int targetColumn = this.startColumn;
		int firstRow = this.startRow;
		int lastRow = this.endRow;
		Table table = null;
		int fieldIndex = 0;
		bool insert = true;
		// An editor overlay on a table cell supplies the table and field index directly; otherwise
		// the worksheet's rich-value lookup is asked.
		SpreadView.ButtonHitInfo overlay = activeView.ActiveEditorOverlay;
		if (overlay != null)
		{
			table = overlay.Table;
			fieldIndex = overlay.FieldIndex;
		}
		else if (worksheet.GetRichValue(out table, out fieldIndex) == null && table != null)
		{
			if (targetColumn != table.Range.Column2)
			{
				insert = false;
			}
			else
			{
				table = null;
				worksheet.View.GetActiveCell(out row, out column);
				lastRow = (firstRow = row);
			}
		}
		else if (table != null && this.showValues)
		{
			fieldIndex = this.activeColumn - table.Range.Column;
		}
		if (insert)
		{
			if (table == null)
			{
				// The search repeats until the column is empty on every row of the span; -1 ends
				// the loop and skips the insert.
				bool occupied;
				do
				{
					targetColumn = this.FindEmptyColumn(worksheet, firstRow, targetColumn);
					occupied = false;
					if (targetColumn >= 0 && firstRow != lastRow)
					{
						for (int otherRow = firstRow + 1; otherRow <= lastRow; otherRow++)
						{
							if (worksheet.GetValue(otherRow, targetColumn) != null)
							{
								occupied = true;
								break;
							}
						}
					}
				}
				while (occupied);
				if (targetColumn >= 0 && !activeSheet.IsBoundsLocked(firstRow, targetColumn, lastRow, targetColumn))
				{
					// In A1 style the reference names the active cell; in R1C1 it is relative with
					// row offset 0 and column offset (active column - target column), e.g. 2 - 5 =
					// -3.
					string reference = (spread.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1) ? FormulaEngine.UnparseA1Reference(new CellReference(row, column, CellRelation.Relative)) : FormulaEngine.UnparseR1C1Reference(new CellReference(0, column - targetColumn, CellRelation.Relative));
					string formula = encodeName ? (reference + ".[" + fieldName + "]") : (reference + "." + fieldName);
					FarPoint.Win.Spread.Action action = activeView.BeginCellEdit(activeSheet, row, targetColumn, firstRow, targetColumn, lastRow, targetColumn, formula, true, false, true);
					activeView.ExecuteAction(action, false);
				}
			}
			else
			{
				// The new column sits just right of the table, and its first row receives the
				// field name as the header.
				Reference range = table.Location;
				int newColumn = range.Column2 + 1;
				firstRow = range.Row;
				lastRow = range.Row2;
				if (!activeSheet.IsBoundsLocked(firstRow, newColumn, lastRow, newColumn))
				{
					int savedRow;
					int savedColumn;
					// The active cell is saved so it can be restored after the header edit moves
					// it.
					worksheet.View.GetActiveCell(out savedRow, out savedColumn);
					FarPoint.Win.Spread.Action action = activeView.BeginCellEdit(activeSheet, firstRow, newColumn, firstRow, newColumn, firstRow, newColumn, fieldName, false, false, true);
					bool performed;
					UndoAction undoAction;
					if ((undoAction = (action as UndoAction)) != null)
					{
						performed = activeView.ExecuteAction(undoAction, false);
					}
					else
					{
						action.PerformAction(activeView);
						performed = true;
					}
					if (performed)
					{
						worksheet.View.SetActiveCell(savedRow, savedColumn, false, false);
						Reference tableRange = table.Location;
						// The table grows by one column to take in the new header; if that fails,
						// undo rolls back the header edit.
						undoAction = new TableResizeUndoAction(spread, activeSheet, ((TableHandle)table).TableView, tableRange.RowCount, tableRange.ColumnCount + 1, -1);
						if (activeView.ExecuteAction(undoAction, false))
						{
							object fieldValue;
							// Array-valued fields are wrapped in ARRAYTOTEXT so each row shows one
							// text value.
							bool isArray = this.richValue.TryGetFieldValue(fieldName, out fieldValue) && fieldValue is System.Array;
							StringBuilder builder = StringBuilderCache.Acquire(16);
							if (isArray)
							{
								builder.Append("ARRAYTOTEXT(");
							}
							builder.Append("[@");
							FormulaEngine.AppendTableColumn(table[fieldIndex].Name, builder);
							builder.Append("].");
							if (encodeName)
							{
								builder.Append('[');
								builder.Append(fieldName);
								builder.Append(']');
							}
							else
							{
								builder.Append(fieldName);
							}
							if (isArray)
							{
								builder.Append(")");
							}
							string formula = StringBuilderCache.GetStringAndRelease(builder);
							// The formula fills only the data rows, not the header.
							firstRow = table.DataRow;
							lastRow = table.DataRow2;
							action = activeView.BeginCellEdit(activeSheet, firstRow, newColumn, firstRow, newColumn, lastRow, newColumn, formula, true, false, true);
							if ((undoAction = (action as UndoAction)) != null)
							{
								if (!activeView.ExecuteAction(undoAction, false) && activeView.AllowUndoInternal && activeView.UndoManager.Undo())
								{
									activeView.UndoManager.Undo();
								}
							}
							else
							{
								action.PerformAction(activeView);
							}
						}
						else if (activeView.AllowUndoInternal)
						{
							activeView.UndoManager.Undo();
						}
					}
				}
			}
		}
		// The nearest drop-down ancestor is closed whether or not anything was inserted.
		if (this.OwnerControl != null)
		{
			for (Control parent = this.OwnerControl.Parent; parent != null; parent = parent.Parent)
			{
				ToolStripDropDown toolStripDropDown = parent as ToolStripDropDown;
				if (toolStripDropDown != null)
				{
					toolStripDropDown.Close();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Walks right from column+1 to the first column whose cell on the given row is empty. When the
	/// visibility bitmap flags a candidate, the search jumps to the layout manager's next
	/// visibility change. Returns -1 when that jump returns -1 or the sheet's column count is
	/// reached.
	/// </summary>
	private int FindEmptyColumn(Worksheet worksheet, int row, int column)
	{
		LayoutManager layoutManager = worksheet.LayoutManager;
		int candidate = column + 1;
		int columnCount = worksheet.ColumnCount;
		if (candidate < columnCount)
		{
			IndexBitmap columnAxisVisibility = layoutManager.GetColumnAxisVisibility();
			int next;
			do
			{
				if (columnAxisVisibility.Get(candidate))
				{
					candidate = layoutManager.NextDifferenceVisibleColumn(candidate);
					if (candidate < 0)
					{
						return -1;
					}
				}
				if (worksheet.GetValue(row, candidate) == null)
				{
					return candidate;
				}
				next = candidate + 1;
				candidate = next;
			}
			while (next < columnCount);
		}
		return -1;
	}
}
