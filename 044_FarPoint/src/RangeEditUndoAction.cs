/*
 * Performs a value or formula edit over a rectangular block of view cells and undoes it. At the
 * start of each PerformUndoAction, SaveUndoState records three things. It takes a CellSnapshot of
 * the block, the auto row heights when the owner's legacy auto-row-height flag is off, and, when
 * the legacy style flag is off, a clipboard-format stream of the range FindBackupRange derives
 * from the block. PerformUndoAction then writes either a formula (as one array or relative to the
 * original cell) or a value, using the snapshot's model coordinates on grouped sheets. Undo
 * replays the snapshot, then the heights, then the stream with protection lifted.
 */
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Commands;
using System;
using GrapeCity.Spreadsheet.Win;
using System.IO;

internal class RangeEditUndoAction : UndoAction
{
	#region Fields

	/// <summary>
	/// Replaced by every SaveUndoState call; Undo replays it.
	/// </summary>
	protected CellSnapshot snapshot;
	protected SheetView sheetView;
	protected int startRow;
	protected int startColumn;
	protected object newValue;
	/// <summary>
	/// True when newValue is formula text; false writes newValue or cellValue as a value.
	/// </summary>
	protected bool restoresFormula;
	/// <summary>
	/// For formulas, true sets newValue as one array formula over the block; false parses it
	/// relative to originalRow/originalColumn and spreads the expression over the block.
	/// </summary>
	private bool copyFormula;
	protected int endRow;
	protected int endColumn;
	private int originalRow;
	private int originalColumn;
	private bool setWrapText;
	private bool wrapText;
	/// <summary>
	/// Calc value for the typed-entry constructor; CellValue.Invalid otherwise, which makes
	/// PerformUndoAction write newValue instead.
	/// </summary>
	private GrapeCity.CalcEngine.CellValue cellValue;
	private bool quotePrefix;
	private NumberFormat numberFormat;
	/// <summary>
	/// Heights of rows startRow..endRow before the edit, or null when the legacy auto-row-height
	/// behavior is on.
	/// </summary>
	private int[] autoHeights;
	private bool skipSetArrayFormula;
	private MemoryStream clipboardBackup;
	/// <summary>
	/// Backup range matching clipboardBackup; Undo reads it only when a stream exists.
	/// </summary>
	private CellRange cellRange;

	#endregion

	#region Constructors

	/// <summary>
	/// Typed-entry form: a value edit starting at row/column with no newValue. setWrapText follows
	/// wrapText, so wrapping is applied only when it is turned on.
	/// </summary>
	internal RangeEditUndoAction(SheetView sheetView, int row, int column, int endRow, int endColumn, ref CellValue cellValue, bool quotePrefix, NumberFormat numberFormat, bool wrapText) : this(sheetView, row, column, row, column, endRow, endColumn, null, false, true)
	{
		this.cellValue = cellValue;
		this.quotePrefix = quotePrefix;
		this.numberFormat = numberFormat;
		this.wrapText = wrapText;
		this.setWrapText = wrapText;
	}


	internal RangeEditUndoAction(SheetView sheetView, int originalRow, int originalColumn, int row, int column, int row2, int col2, object newValue, bool useFormulaSyntax, bool copyFormula = true, bool skipSetArrayFormula = false)
	{
		this.sheetView = sheetView;
		this.originalRow = originalRow;
		this.originalColumn = originalColumn;
		this.startRow = row;
		this.startColumn = column;
		this.newValue = newValue;
		this.endRow = row2;
		this.endColumn = col2;
		this.restoresFormula = useFormulaSyntax;
		this.copyFormula = copyFormula;
		this.cellValue = CellValue.Invalid;
		this.skipSetArrayFormula = skipSetArrayFormula;
	}

	#endregion

	#region Methods

	protected override bool SaveUndoState()
	{
		if (this.sheetView != null)
		{

			// A fresh snapshot on every run, so a redo after an undo records the state as it is at
			// that moment.
			this.snapshot = new CellSnapshot(this.sheetView, this.startRow, this.startColumn, this.endRow, this.endColumn);
			var ralraNo = this.sheetView.GetFirstOwner();
			if (ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
			{
				this.autoHeights = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetAutoHeights(sheetView.Worksheet, startRow, endRow, true);
			}
			else
			{
				this.autoHeights = null;
			}
			var sheet = this.sheetView.Worksheet;
			int row = this.startRow;
			int col = this.startColumn;
			int c = this.endRow - this.startRow + 1;
			int d = this.endColumn - this.startColumn + 1;
			// Row, column and the counts c and d are passed by reference and may be changed to the
			// range to back up; row2 and col2 are derived from the results.
			sheet.FindBackupRange(ref row, ref col, ref c, ref d, false, false, false);
			int row2 = row + c - 1;
			int col2 = col + d - 1;
			if (ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0)
			{
				// The backup range is copied with the legacy clipboard command. Its CustomData is
				// kept only if it is a MemoryStream; otherwise clipboardBackup is null and Undo
				// skips it.
				var command = new LegacyClipboardCopyCommand(sheet, row, col, row2, col2, SheetView.RowManipulationOption | (ManipulationOptions)0xF0, false, false, null);
				var workbook = this.sheetView.GetFirstOwner().Workbook;
				var result = command.Execute(workbook);
				clipboardBackup = result.CustomData as MemoryStream;
			}
			cellRange = new CellRange(row, col, c, d);
			return true;
		}
		return false;
	}

	public override bool PerformUndoAction(object sender)
	{
		bool changed = false;
		if (this.SaveUndoState() && this.sheetView != null && 0 <= this.startRow && this.endRow < this.sheetView.RowCount && 0 <= this.startColumn && this.endColumn <= this.sheetView.ColumnCount && this.startRow <= this.endRow && this.startColumn <= this.endColumn)
		{
			var sheet = this.sheetView.Worksheet;
			if (this.restoresFormula)
			{
				// On a protected sheet, a locked cell anywhere in the block makes the formula edit
				// return false without changes.
				if (this.sheetView.Protect && this.sheetView.Worksheet.HasAnyCellInRangeLocked(this.startRow, this.startColumn, this.endRow, this.endColumn))
				{
					return false;
				}
				string pvFormula = this.newValue != null ? this.newValue.ToString() : null;
				if (this.copyFormula)
				{
					this.sheetView.SetArrayFormulaRange(this.startRow, this.startColumn, this.endRow, this.endColumn, pvFormula, true);
				}
				else
				{
					// A formula that fails to parse makes the action return false without writing
					// anything.
					Expression exp = sheet.ParseFormula(pvFormula, originalRow, originalColumn);
					if (exp == null)
					{
						return false;
					}
					sheet.SetExpression(this.startRow, this.startColumn, this.endRow, this.endColumn, exp, this.skipSetArrayFormula, true);
				}
				changed = true;
				if (this.sheetView.SpreadViews.Count > 0)
				{
					foreach (var view in this.sheetView.SpreadViews)
					{
						for (int row = this.startRow; row <= this.endRow; row++)
						{
							for (int col = this.startColumn; col <= this.endColumn; col++)
							{
								view.Owner.RaiseUserFormulaEntered(view, row, col);
							}
						}
					}
				}
			}
			else
			{
				bool hasCellValue = this.cellValue.IsValid();
				bool isCellValue = this.newValue is GrapeCity.CalcEngine.CellValue;
				// clearToEmpty is true for an empty calc value or, when there is none, for a null
				// or empty string newValue.
				bool clearToEmpty = hasCellValue ? this.cellValue.Type2 == GrapeCity.CalcEngine.ValueType.Empty : string.IsNullOrEmpty(this.newValue as string);
				// Values are written only when clearing the block's array formulas returns true;
				// otherwise nothing is set and changed stays false.
				bool needNull = sheet.ClearAllArrayFormulaInRange(this.startRow, this.startColumn, this.endRow - this.startRow + 1, this.endColumn - this.startColumn + 1, clearToEmpty, true);
				if (needNull)
				{
					try
					{
						if (0 <= this.startRow && this.endRow < this.sheetView.RowCount && 0 <= this.startColumn && this.endColumn <= this.sheetView.ColumnCount && this.startRow <= this.endRow && this.startColumn <= this.endColumn)
						{
							//No need to check grouping property each object.
							bool isGroup = (sheetView.DataModel is IGroupSupport);
							ISheetDataModel model = isGroup ? ((IGroupSupport)sheetView.DataModel).TargetModel : null;
							FarPoint.Win.Spread.Model.WorksheetDataModel targetWorksheet = model as FarPoint.Win.Spread.Model.WorksheetDataModel;
							bool hasTargetWorksheet = targetWorksheet != null;

							int row, col;
							int[][] rowGroup = snapshot.modelRows;
							int[][] colGroup = snapshot.modelColumns;

							for (int i = this.startRow; i <= this.endRow; i++)
							{
								for (int j = this.startColumn; j <= this.endColumn; j++)
								{
									if (isGroup)
									{
										// Grouped sheets write through the target model at the
										// snapshot's model coordinates; cells whose coordinates
										// are -1 are skipped.
										row = rowGroup[i - this.startRow][j - this.startColumn];
										col = colGroup[i - this.startRow][j - this.startColumn];
										if (row > -1 && col > -1)
										{
											// A worksheet-backed target takes the calc value
											// directly; otherwise newValue is set, which is null
											// for the typed-entry form.
											if (hasTargetWorksheet && hasCellValue)
											{
												targetWorksheet.SetValue(row, col, ref this.cellValue);

											}
											else
											{
												model.SetValue(row, col, this.newValue);
											}
											changed = true;
										}
									}
									else
									{
										if (hasCellValue)
										{
											// Typed entry applies a non-General number format, a
											// quote prefix and wrap text before writing the calc
											// value itself.
											if (this.numberFormat.BuiltInID != BuiltInNumberFormat.General)
											{
												var stylemodel = sheetView.StyleModel as WorksheetStyleModel;
												if (stylemodel != null)
												{
													sheet.Cells[i, j].ApplyNumberFormat(numberFormat);
												}
											}
											if (quotePrefix)
											{
												sheet.SetQuotePrefix(i, j, quotePrefix);
											}
											if (setWrapText)
											{
												sheet.SetWrapText(i, j, wrapText);
											}

											sheetView.SetCalcEngineValue(i, j, ref this.cellValue);
										}
										else if (isCellValue)
										{
											sheetView.SetValue(i, j, (string)null);
										}
										else
										{
											sheetView.SetValue(i, j, this.newValue);
										}
										changed = true;
									}
								}
							}
							// An empty calc value also clears the whole block with the row
							// manipulation options.
							if (this.cellValue.Type == CellValueType.Empty)
								sheet.Cells[this.startRow, this.startColumn, this.endRow, this.endColumn].Clear(SheetView.RowManipulationOption);
						}
					}
					catch (DataAddNewException)
					{
					}
					catch (System.Exception exy)
					{

						// Any other failure is reported as an edit error for every cell of the
						// block on every view.
						if ((this.sheetView.SpreadViews.Count > 0) && (this.sheetView.SpreadViews.Count > 0))
						{
							foreach (var view in this.sheetView.SpreadViews)
							{
								for (int i = this.startRow; i <= this.endRow; i++)
								{
									for (int j = this.startColumn; j <= this.endColumn; j++)
									{
										if (!view.Owner.RaiseEditError(view, true, EditError.InvalidCellData, i, j, ResourceHolder.Resources.GetString("EditError.InvalidCellData"), exy, false))
											view.Owner.RaiseEditError(view, EditError.InvalidCellData, i, j);
									}
								}
							}
						}
					}
				}
			}
			// Each view switches to this sheet, and with a parent the view becomes the root's
			// active workbook, as in CellSnapshot.ApplyTo.
			if (changed)
			{
				if (this.sheetView.SpreadViews.Count > 0)
				{
					foreach (var view in this.sheetView.SpreadViews)
					{
						int i = view.ActiveSheetIndex;
						int j = view.Sheets.IndexOf(this.sheetView);
						if (j != i)
							view.ActiveSheetIndex = j;
						if (this.sheetView.Parent != null)
						{
							//Switch to current RalraNoView
							var root = view.GetRootWorkbook();
							var v = root.GetActiveWorkbook();
							if (v != view)
							{
								var activeSheet = v.GetSheetView();
								root.SetActiveWorkbook(view);
								v.GetSheetView().SelectionModel.ClearSelection();
							}
						}
					}
					// Auto-fit runs only when views exist and the legacy auto-row-height flag is
					// off, the same condition under which SaveUndoState saved the heights.
					if ((this.sheetView.GetFirstOwner().LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0)
						this.sheetView.Worksheet.AutoFitRow(this.startRow, this.startColumn, this.endRow, this.endColumn, false, false);
				}
			}
		}
		return changed;
	}

	public override bool Undo(object sender)
	{
		if (this.sheetView != null)
		{
			// The result comes from the snapshot replay alone; heights and the stream are restored
			// afterwards either way.
			bool result = this.snapshot.ApplyTo(this.sheetView);

			if (autoHeights != null)
			{
				this.sheetView.Worksheet.SetAutoHeights(autoHeights, startRow);
				this.sheetView.RefreshOwningViews();
			}
			if (clipboardBackup != null)
			{
				var sheet = this.sheetView.Worksheet;
				var protect = this.sheetView.Protect;
				// Protection is lifted only while the stream is pasted back and then reset to its
				// earlier value; the workbook ProcessStream returns is closed.
				this.sheetView.Protect = false;
				sheet.ProcessStream(cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2, SheetView.RowManipulationOption | (ManipulationOptions)0xF0, clipboardBackup, null, false, false).Workbook.Close(false, null, true);
				this.sheetView.Protect = protect;
			}
			return result;
		}
		return false;
	}

	public override string ToString()
	{
		// Builds the resource message around "=" plus newValue, then appends the start cell's
		// address in the sheet's reference style. If the start cell is outside the sheet it
		// appends "Cell[row,column]" instead, for example "Cell[2,5]".
		string arg = "=" + (this.newValue == null ? "" : this.newValue.ToString());
		string str = string.Format(ResourceHolder.Resources.GetString("UndoRedoTyping.Message"), arg);
		if (this.startRow >= 0 && this.startRow < this.sheetView.RowCount && this.startColumn >= 0 && this.startColumn < this.sheetView.ColumnCount)
		{
			str += this.sheetView.Cells[this.startRow, this.startColumn].ToString(this.sheetView.Cells[this.startRow, this.startColumn], this.sheetView.ReferenceStyle);
		}
		else
		{
			str = str + "Cell[" + this.startRow.ToString() + "," + this.startColumn.ToString() + "]";
		}
		return str;
	}

	#endregion

}
