/*
 * Captures the contents of a rectangular block of view cells and can later write them back. The
 * constructor walks the block once. For each cell it stores one of four things: an array formula
 * keyed by its range string, plain formula text, a value read through a grouping data model
 * together with its model coordinates, or a plain value. It also collects table column names along
 * the way. ApplyTo first clears array formulas over the block, then replays array formulas, then
 * per-cell formulas and values, raising formula-entered or edit-error events on the attached
 * views. If anything changed it activates the sheet in each view. Table column names are restored
 * last and then discarded.
 */
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;

internal class CellSnapshot
{
	#region Fields
	/// <summary>
	/// Group cache taken from the grouping data model at the first grouped cell with a usable model
	/// row; ApplyTo puts it back before restoring grouped values.
	/// </summary>
	private Hashtable groups;
	/// <summary>
	/// Per-cell model coordinates, indexed [row - startRow][column - startColumn]. A value of -1
	/// marks a cell not captured through the grouping model; RangeEditUndoAction also reads these
	/// arrays to address the target model.
	/// </summary>
	internal int[][] modelRows;
	internal int[][] modelColumns;
	/// <summary>
	/// Copies of the sheet's row layout and row axis state, made only for grouped cells whose model
	/// column is a sort column; null for every other cell.
	/// </summary>
	private SparseArray2[][] rowLayouts;
	private SparseArray2[][] rowAxisStates;
	/// <summary>
	/// Formula text for plain formula cells and the captured value for other cells; null for
	/// array-formula cells and for spilled cells.
	/// </summary>
	protected object[][] values;
	/// <summary>
	/// Set for both array and plain formula cells. Array cells keep a null value, so ApplyTo only
	/// replays them through their arrayFormulas entry.
	/// </summary>
	protected bool[][] hasFormula;
	/// <summary>
	/// Column names per table, keyed by table name; stays null until a table is found in the block.
	/// </summary>
	private Dictionary<string, object> tables;
	/// <summary>
	/// Array formula text keyed by the string of its whole range, so an array covering many
	/// captured cells is stored once.
	/// </summary>
	internal Dictionary<string, string> arrayFormulas;
	/// <summary>
	/// Inclusive view bounds of the captured block.
	/// </summary>
	private int startRow;
	private int startColumn;
	private int endRow;
	private int endColumn;
	#endregion

	#region Constructor

	/// <summary>
	/// If the bounds check fails, nothing is captured and every per-cell array stays null.
	/// Otherwise each array gets one entry per block row; for example, rows 3..5 by columns 1..4
	/// gives 3 rows of 4 cells each.
	/// </summary>
	internal CellSnapshot(SheetView sheet, int startRow, int startColumn, int endRow, int endColumn)
	{
		this.startRow = startRow;
		this.endRow = endRow;
		this.startColumn = startColumn;
		this.endColumn = endColumn;

		if (0 <= startRow && endRow < sheet.RowCount && 0 <= startColumn && endColumn <= sheet.ColumnCount && startRow <= endRow && startColumn <= endColumn)
		{
			// With dynamic arrays on, spilled cells are captured as null instead of their shown
			// result, so restoring does not write the spilled values as fixed cell values.
			bool gcUnHandleFormula = ((sheet.Worksheet.SpreadBook.WorkbookSet.CalculationEngine.CalcFeatures & CalcFeatures.DynamicArray) != 0);
			var worksheet = sheet.Worksheet;
			this.values = new object[endRow - startRow + 1][];
			this.hasFormula = new bool[endRow - startRow + 1][];
			this.modelRows = new int[endRow - startRow + 1][];
			this.modelColumns = new int[endRow - startRow + 1][];
			this.rowLayouts = new SparseArray2[endRow - startRow + 1][];
			this.rowAxisStates = new SparseArray2[endRow - startRow + 1][];

			// Skips the per-cell table lookup entirely when the sheet has no table views.
			bool flag = sheet.TableViewManager.Count > 0;
			for (int viewRowIndex = startRow; viewRowIndex <= endRow; viewRowIndex++)
			{
				this.values[viewRowIndex - startRow] = new object[endColumn - startColumn + 1];
				this.hasFormula[viewRowIndex - startRow] = new bool[endColumn - startColumn + 1];
				this.rowLayouts[viewRowIndex - startRow] = new SparseArray2[endColumn - startColumn + 1];
				this.rowAxisStates[viewRowIndex - startRow] = new SparseArray2[endColumn - startColumn + 1];
				this.modelRows[viewRowIndex - startRow] = new int[endColumn - startColumn + 1];
				this.modelColumns[viewRowIndex - startRow] = new int[endColumn - startColumn + 1];
				for (int viewColIndex = startColumn; viewColIndex <= endColumn; viewColIndex++)
				{
					// Every cell starts at -1; only the grouped branch below stores real model
					// coordinates.
					this.modelRows[viewRowIndex - startRow][viewColIndex - startColumn] = -1;
					this.modelColumns[viewRowIndex - startRow][viewColIndex - startColumn] = -1;

					//save tables
					if (flag)
					{
						var tableView = sheet.TableViewManager.GetTableView(viewRowIndex, viewColIndex) as TableView;
						if (tableView != null)
						{
							if (this.tables == null)
							{
								this.tables = new Dictionary<string, object>();
							}
							// Only the first cell met for a given table stores that table's column
							// names.
							if (!this.tables.ContainsKey(tableView.Name))
							{
								this.tables.Add(tableView.Name, tableView.CaptureColumnNames());
							}
						}
					}
					// Formulas are read by model coordinates, which can differ from the view
					// coordinates used for the arrays.
					int modelRow = sheet.GetModelRowFromViewRow(viewRowIndex);
					int modelColumn = sheet.GetModelColumnFromViewColumn(viewColIndex);

					//save array formula
					bool isArray;
					var text = sheet.Worksheet.GetFormula(modelRow, modelColumn, out isArray, true);
					// For an array formula the cell's values entry stays null and only hasFormula
					// is set, so ApplyTo skips this cell in its per-cell pass.
					if (isArray)
					{
						if (arrayFormulas == null)
						{
							arrayFormulas = new Dictionary<string, string>();
						}

						RangeReference rangeReference;
						var formula = sheet.GetFormulaArray(viewRowIndex, viewColIndex, out rangeReference);
						// The range string both removes duplicates across the array's cells and is
						// parsed back by CellRange.ParseLiteral in ApplyTo.
						string rangeString = new CellRange(rangeReference).ToString();
						if (!arrayFormulas.ContainsKey(rangeString))
						{
							arrayFormulas.Add(rangeString, formula);
						}
						hasFormula[viewRowIndex - startRow][viewColIndex - startColumn] = true;
					}
					//save normal formula
					else if (text != null && text.Length > 0)
					{
						values[viewRowIndex - startRow][viewColIndex - startColumn] = text;
						hasFormula[viewRowIndex - startRow][viewColIndex - startColumn] = true;
					}
					//save grouped value
					else if (sheet.DataModel is IGroupSupport)
					{
						var dataModel = (GroupDataModel)sheet.DataModel;
						// The model row is remapped through the group model. The coordinates are
						// stored even when the result is -1, and readers treat that as having no
						// target cell.
						modelRow = dataModel.GetIndex(modelRow);
						// save first
						if (this.modelRows[viewRowIndex - startRow][viewColIndex - startColumn] == -1 && this.modelColumns[viewRowIndex - startRow][viewColIndex - startColumn] == -1)
						{
							this.modelRows[viewRowIndex - startRow][viewColIndex - startColumn] = modelRow;
							this.modelColumns[viewRowIndex - startRow][viewColIndex - startColumn] = modelColumn;
						}
						// Only rows the group model maps to a target row get a value, a layout
						// copy and the group cache.
						if (modelRow > -1)
						{
							this.values[viewRowIndex - startRow][viewColIndex - startColumn] = dataModel.TargetModel.GetValue(this.modelRows[viewRowIndex - startRow][viewColIndex - startColumn], this.modelColumns[viewRowIndex - startRow][viewColIndex - startColumn]);
							CellRange cellRange = new CellRange(this.modelRows[viewRowIndex - startRow][viewColIndex - startColumn], this.modelColumns[viewRowIndex - startRow][viewColIndex - startColumn], 1, 1);
							// If any sort key column is this cell's column, the whole row layout
							// and row axis state are copied, so ApplyTo can reinstate them after
							// writing the value back.
							for (int k = 0; k < dataModel.SortInfo.Length; k++)
							{
								SortInfo info = dataModel.SortInfo[k];
								if (cellRange.IntersectColumn(info.Index))
								{
									this.rowLayouts[viewRowIndex - startRow][viewColIndex - startColumn] = new SparseArray2(sheet.rowLayout.Length);
									this.rowAxisStates[viewRowIndex - startRow][viewColIndex - startColumn] = new SparseArray2(sheet.rowAxisState.Length);
									SparseArray2.CopyPrefix(sheet.rowLayout, this.rowLayouts[viewRowIndex - startRow][viewColIndex - startColumn], sheet.rowLayout.Length, false);
									SparseArray2.CopyPrefix(sheet.rowAxisState, this.rowAxisStates[viewRowIndex - startRow][viewColIndex - startColumn], sheet.rowAxisState.Length, false);
									break;
								}
							}
							// The group cache is taken once, from the first qualifying cell.
							if (this.groups == null)
							{
								this.groups = dataModel.CacheGroups;
							}
						}
					}
					else
					{
						if (gcUnHandleFormula && worksheet.IsSpilledCell(modelRow, modelColumn))
						{
							values[viewRowIndex - startRow][viewColIndex - startColumn] = null;
						}
						else
						{
							values[viewRowIndex - startRow][viewColIndex - startColumn] = sheet.GetValue(viewRowIndex, viewColIndex);
						}
					}
				}
			}
		}
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Restores the saved cells to the sheet.
	/// </summary>
	/// <returns></returns>
	internal bool ApplyTo(SheetView sheet)
	{
		bool flag = false;
		// Passing a null formula over the whole block clears its array formulas first, so cells
		// that were parts of arrays can take plain values again.
		sheet.SetArrayFormulaRange(this.startRow, this.startColumn, this.endRow, this.endColumn, null, true);
		if (this.arrayFormulas != null)
		{
			char listSeparator = sheet.Worksheet.SpreadBook.FormulaEngine.Culture.TextInfo.ListSeparator[0];
			foreach (var kv in this.arrayFormulas)
			{
				var targetRange = CellRange.ParseLiteral(kv.Key);
				targetRange = targetRange.IntersectWith(targetRange);

				if (targetRange == null)
				{
					continue;
				}
				// A TABLE(...) entry is rebuilt as a data table. The inner text is split on the
				// formula culture's list separator, and its first two parts go to DataTable on a
				// range starting one row above and one column left of the target; for example,
				// "TABLE(A1,B1)" gives "A1,B1", then A1 and B1.
				if (kv.Value.StartsWith("TABLE(", System.StringComparison.OrdinalIgnoreCase))
				{
					string formula = kv.Value.Substring(6, kv.Value.Length - 7);

					var paras = formula.Split(listSeparator);

					var map = new RangeReference(targetRange.Row - 1, targetRange.Column - 1, targetRange.Row2, targetRange.Column2);

					sheet.Worksheet.Range(map).DataTable(paras[0], paras[1]);
				}
				else
				{
					// End bounds are start + count - 1; for example, row 2 with RowCount 3 ends at
					// row 4.
					sheet.SetArrayFormulaRange(targetRange.Row, targetRange.Column, targetRange.RowCount + targetRange.Row - 1, targetRange.Column + targetRange.ColumnCount - 1, kv.Value, true);
				}
				// Each cell of the replayed range raises a formula-entered event on every view.
				foreach (var view in sheet.SpreadViews)
				{
					for (int i = targetRange.Row; i < targetRange.Row + targetRange.RowCount; i++)
					{
						for (int j = targetRange.Column; j < targetRange.Column + targetRange.ColumnCount; j++)
						{
							view.Owner.RaiseUserFormulaEntered(view, i, j);
						}
					}
				}
			}
			flag = true;
		}
		for (int i = 0; i < (this.endRow - this.startRow + 1); i++)
		{
			for (int j = 0; j < (this.endColumn - this.startColumn + 1); j++)
			{
				int row = i + this.startRow;
				int col = j + this.startColumn;
				if (this.hasFormula[i][j])
				{
					// Array cells reach here with a null value and are skipped, so only plain
					// formula text goes to SetFormula.
					string formula = this.values[i][j] != null ? this.values[i][j].ToString() : null;

					if (!string.IsNullOrEmpty(formula))
					{
						try
						{
							sheet.SetFormula(row, col, formula);
							flag = true;

							if (sheet.SpreadViews.Count > 0)
							{
								foreach (var view in sheet.SpreadViews)
								{
									view.Owner.RaiseUserFormulaEntered(view, row, col);
								}
							}
						}
						catch (FarPoint.Win.Spread.Model.ParseException exy)
						{
							if (sheet.SpreadViews.Count > 0)
							{
								foreach (var view in sheet.SpreadViews)
								{
									if (!view.Owner.RaiseEditError(view, true, EditError.InvalidCellFormula, row, col, ResourceHolder.Resources.GetString("EditError.InvalidFormula"), exy, false))
										view.Owner.RaiseEditError(view, EditError.InvalidCellFormula, row, col);
								}
							}
						}
					}
				}
				else
				{
					try
					{
						// Grouped cells are written to the target model at the captured model
						// coordinates. Cells with a model row of -1 are skipped but still set
						// flag.
						if (sheet.DataModel is IGroupSupport)
						{
							ISheetDataModel dataModel = ((IGroupSupport)sheet.DataModel).TargetModel;
							if (this.modelRows[i][j] > -1)
							{
								// The saved group cache is restored before the value is set.
								if (sheet.DataModel is GroupDataModel)
								{
									((GroupDataModel)sheet.DataModel).CacheGroups = this.groups;
								}

								dataModel.SetValue(this.modelRows[i][j], this.modelColumns[i][j], this.values[i][j]);

								IGroupSupport model = (IGroupSupport)sheet.DataModel;
								CellRange range2 = new CellRange(this.modelRows[i][j], this.modelColumns[i][j], 1, 1);
								for (int k = 0; k < model.SortInfo.Length; k++)
								{
									SortInfo info = model.SortInfo[k];
									if (range2.IntersectColumn(info.Index))
									{
										// Saved layouts are copied back only when both exist and
										// their lengths still match the sheet's; otherwise the
										// current layout is kept.
										if (this.rowLayouts[i][j] == null || (this.rowAxisStates[i][j] == null || this.rowLayouts[i][j].Length != sheet.rowLayout.Length) || this.rowAxisStates[i][j].Length != sheet.rowAxisState.Length)
										{
											break;
										}
										sheet.rowLayout.Clear();
										SparseArray2.CopyPrefix(this.rowLayouts[i][j], sheet.rowLayout, this.rowLayouts[i][j].Length, false);
										sheet.rowAxisState.Clear();
										SparseArray2.CopyPrefix(this.rowAxisStates[i][j], sheet.rowAxisState, this.rowAxisStates[i][j].Length, false);
										break;
									}
								}
							}

						}
						else
						{
							// Ungrouped cells are restored by view coordinates.
							sheet.SetValue(row, col, this.values[i][j]);
						}
						flag = true;
					}
					catch (System.Exception exy)
					{
						if (sheet.SpreadViews.Count > 0)
						{
							foreach (var view in sheet.SpreadViews)
							{
								if (!view.Owner.RaiseEditError(view, true, EditError.InvalidCellData, row, col, ResourceHolder.Resources.GetString("EditError.InvalidFormula"), exy, false))
									view.Owner.RaiseEditError(view, EditError.InvalidCellData, row, col);
							}
						}
					}
				}
			}
		}

		// When anything changed, each view switches to this sheet. If the sheet has a parent, that
		// view also becomes the root's active workbook and the workbook active before loses its
		// selection.
		if (flag)
		{
			if (sheet.SpreadViews.Count > 0)
			{
				foreach (var view in sheet.SpreadViews)
				{
					int i = view.ActiveSheetIndex;
					int j = view.Sheets.IndexOf(sheet);
					if (j != i)
						view.ActiveSheetIndex = j;
					if (sheet.Parent != null)
					{
						//switch to current RalraNoView
						var root = view.GetRootWorkbook();
						var v = root.GetActiveWorkbook();
						if (v != view)
						{
							var nsheet = v.GetSheetView();
							root.SetActiveWorkbook(view);
							v.GetSheetView().SelectionModel.ClearSelection();
						}
					}
				}
			}
		}
		// Table column names are restored last and the dictionary is dropped, so a second ApplyTo
		// leaves table names untouched.
		if (this.tables != null)
		{
			foreach (var de in this.tables)
			{
				var table = sheet.GetTable(de.Key);
				if (table != null)
					table.RestoreColumnNames(de.Value);
			}
			this.tables.Clear();
			this.tables = null;
		}

		return flag;
	}

	#endregion
}
