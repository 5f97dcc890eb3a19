/*
 * Implements the range-level internals of the sheet: series fills, clipping of fill targets,
 * span-aware clearing of array formulas, checks for merged cells across the frozen-pane boundary,
 * range validation, and insert, remove, copy and move of rows, columns and ranges. Most methods do
 * nothing while `deserializing` is set. Most methods also get the worksheet model through
 * `GetWorksheetDataModel`, which unwraps a `GroupDataModel`. The frozen-conflict checks call
 * `StartAction` on the range-group model with `Sequence.Step4` or `Step5`, and the matching
 * `Insert*Internal` and `Remove*Internal` methods later call `ProcessAction` with the same step.
 * After changing the data model, the internal methods notify the axis models, validations and
 * drawing shapes.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using CellRange = FarPoint.Win.Spread.Model.CellRange;

namespace FarPoint.Win.Spread
{
	public partial class SheetView
	{
		/// <summary>
		/// Fills from a source block in one direction, where -1 for `row` or `column` means the
		/// whole axis. Tables whose header row lies in the fill target get `IgnoreCheckColumnName`
		/// forced on, and the finally block restores the flag. Horizontal fills run once per
		/// visible row while a filter is active. Otherwise they run as one block, and whole-column
		/// conditional formats can then be copied afterwards. Vertical fills under a filter copy
		/// one row at a time, skipping hidden rows. In every other case the fill goes to
		/// `FillRangeCore`.
		/// </summary>
		internal void FillWithSeries(int row, int column, int rowCount, int columnCount, int fillCount, FillDirection direction, bool dataOnly, bool option, bool seriesOption, CustomFillSeriesList seriesList, Action2 action, ModifierFlags modifiers)
		{
			// -1 is accepted as "all rows"; any other value must be a real row index.
			if (row < -1 || RowCount <= row)
			{
				throw new ArgumentOutOfRangeException("row");
			}

			if (column < -1 || ColumnCount <= column)
			{
				throw new ArgumentOutOfRangeException("column");
			}

			// Counts are checked only for a real start index. For example, with `RowCount` 7,
			// `row` 5 and `rowCount` 3 the range ends at 8, which is past 7, so this throws.
			if (row != -1 && (rowCount <= 0 || RowCount < row + rowCount))
			{
				throw new ArgumentOutOfRangeException("rowCount");
			}

			if (column != -1 && (columnCount <= 0 || ColumnCount < column + columnCount))
			{
				throw new ArgumentOutOfRangeException("columnCount");
			}

			// A zero `fillCount` is accepted; `GetFillTargetRange` then returns null, so no tables
			// are searched.
			if (fillCount < 0)
			{
				throw new ArgumentOutOfRangeException("fillCount");
			}

			bool allRows = row == -1;
			// With `rowCount` -1 the per-row filtered loop below walks every row of the sheet.
			int rowTotal = ((rowCount == -1) ? RowCount : rowCount);
			int firstRow = ((row == -1) ? 0 : row);
			CellRange fillRange = GetFillTargetRange(row, column, rowCount, columnCount, fillCount, direction);
			// Tables are looked up only when a fill target exists and the table model holds at
			// least one table.
			List<ITableRange> tables = ((fillRange == null) ? null : (TableModel.Count > 0 ? TableViewManager.Find(fillRange.Row, fillRange.Column, fillRange.RowCount, fillRange.ColumnCount) : null));
			List<TableView> changedTables = new List<TableView>();
			List<bool> savedFlags = new List<bool>();
			try
			{
				if (tables != null)
				{
					foreach (TableView table in tables)
					{
						// Only tables whose header row falls inside the target are changed. Each
						// old flag is stored at the same index as its table in `changedTables`, so
						// the finally block can pair them back up.
						if (fillRange.Row <= table.HeaderRowIndex && table.HeaderRowIndex < fillRange.Row + fillRange.RowCount)
						{
							savedFlags.Add(table.IgnoreCheckColumnName);
							table.IgnoreCheckColumnName = true;
							changedTables.Add(table);
						}
					}
				}

				switch (direction)
				{
				case FillDirection.Left:
				case FillDirection.Right:
				{
					IRangeSupport rangeSupport = conditionalFormattingModel as IRangeSupport;
					// Conditional formats are copied by whole columns, so this needs `row` -1, a
					// fill that is not data-only, and a model that supports range copies.
					bool copyConditional = !dataOnly && rangeSupport != null && allRows;
					bool visibleRowsOnly = HasActiveFilter();
					if (copyConditional)
					{
						// With an active filter the column copy is dropped, and the model is not
						// suspended, so `Resume` below is never reached.
						if (visibleRowsOnly)
						{
							copyConditional = false;
						}
						else
						{
							// Suspended here and resumed only after the fill, so the model sees
							// the fill as one change before the explicit column copies run.
							conditionalFormattingModel.Suspend();
						}
					}

					if (visibleRowsOnly)
					{
						for (int i = 0; i < rowTotal; i++)
						{
							// A null `RowFilter` counts every row as visible. Each visible row is
							// filled on its own with a row count of 1.
							if (RowFilter == null || !RowFilter.IsRowFilteredOut(firstRow + i))
							{
								FillRangeCore(firstRow + i, column, 1, columnCount, fillCount, direction, dataOnly, option, seriesOption, seriesList, action, modifiers, true);
							}
						}
					}
					else
					{
						FillRangeCore(row, column, rowCount, columnCount, fillCount, direction, dataOnly, option, seriesOption, seriesList, action, modifiers, true);
					}

					// The conditional-format copy below runs only when `copyConditional` survived
					// the checks above.
					if (!copyConditional)
					{
						break;
					}

					conditionalFormattingModel.Resume();
					// Tiles the source columns across the filled area. For example, `columnCount`
					// 3 and `fillCount` 8 give 2 full copies and a remainder of 2. Filling right,
					// the copies land at `column`+3 and `column`+6, and the remainder at
					// `column`+9.
					int fullCopies = fillCount / columnCount;
					int remainder = fillCount % columnCount;
					int step = ((direction == FillDirection.Right) ? columnCount : (-columnCount));
					for (int j = 1; j <= fullCopies; j++)
					{
						rangeSupport.Copy(-1, column, -1, column + step * j, -1, columnCount);
					}

					if (remainder > 0)
					{
						if (direction == FillDirection.Left)
						{
							// Filling left, the remainder takes the rightmost source columns so
							// the pattern stays aligned. With 3 columns and a fill of 8, source
							// `column`+1 and +2 go to `column`-8 and -7, after full copies at -3
							// and -6.
							rangeSupport.Copy(-1, column + columnCount - remainder, -1, column - fullCopies * columnCount - remainder, -1, remainder);
						}
						else
						{
							rangeSupport.Copy(-1, column, -1, column + (fullCopies + 1) * columnCount, rowCount, remainder);
						}
					}

					break;
				}
				case FillDirection.Up:
				case FillDirection.Down:
				{
					// Vertical fill. For example, `row` 10 and `rowCount` 3 filling up start from
					// source offset 2 (row 12) and target row 9. Filling down starts from offset 0
					// and target row 13.
					bool up = direction == FillDirection.Up;
					int sourceOffset = (up ? (rowCount - 1) : 0);
					int targetRow = (up ? (row - 1) : (row + rowCount));
					// A filter that is not `IRowFilter2`, including a null one, is treated as
					// applied, so the row-by-row path below is used.
					bool filterApplied = ((rowFilter is IRowFilter2) ? ((IRowFilter2)rowFilter).IsAnyFilterApplied() : true);
					if (filterApplied)
					{
						// Each pass uses up one of the `fillCount` target rows, including hidden
						// ones, which are skipped without copying.
						for (int i = 0; i < fillCount; i++)
						{
							if (RowFilter != null && RowFilter.IsRowFilteredOut(targetRow))
							{
								if (up)
								{
									targetRow--;
								}
								else
								{
									targetRow++;
								}

								continue;
							}

							int skipped = 0;
							// Steps past hidden source rows, wrapping around the source block.
							// More than `rowCount` skips means every source row is hidden, so the
							// method returns; the finally block still restores the tables.
							while (RowFilter != null && RowFilter.IsRowFilteredOut(row + sourceOffset))
							{
								if (++skipped > rowCount)
								{
									return;
								}

								if (up)
								{
									sourceOffset--;
									if (sourceOffset < 0)
									{
										sourceOffset = rowCount - 1;
									}
								}
								else
								{
									sourceOffset++;
									if (sourceOffset == rowCount)
									{
										sourceOffset = 0;
									}
								}
							}

							// Copies a single source row across all source columns to the current
							// target row.
							CopyRangeWithFlags(row + sourceOffset, column, targetRow, column, 1, columnCount, modifiers, option, false);
							// Moves source and target one step and wraps the source offset.
							// Filling down from a 3-row block, the offsets run 0, 1, 2, 0, 1 and
							// so on.
							if (up)
							{
								sourceOffset--;
								targetRow--;
								if (sourceOffset < 0)
								{
									sourceOffset = rowCount - 1;
								}
							}
							else
							{
								targetRow++;
								sourceOffset++;
								if (sourceOffset >= rowCount)
								{
									sourceOffset = 0;
								}
							}
						}

						// Returning here skips `FillRangeCore`, but the finally block still runs.
						return;
					}

					FillRangeCore(row, column, rowCount, columnCount, fillCount, direction, dataOnly, option, seriesOption, seriesList, action, modifiers, true);
					break;
				}
				}
			}
			finally
			{
				// Restores in reverse order so each table gets back the flag value saved for it,
				// then resyncs its column names.
				for (int i = changedTables.Count - 1; i >= 0; i--)
				{
					TableView table = changedTables[i];
					table.IgnoreCheckColumnName = savedFlags[i];
					table.SyncColumnNames(true, true, false, true);
				}
			}
		}

		/// <summary>
		/// Returns the cells a fill would write: the strip next to the source in `direction`, at
		/// most `fillCount` deep, clipped to the sheet. Returns null when `fillCount` is not
		/// positive or the source already touches that sheet edge. For example, a fill to the right
		/// from columns 2–4 with `fillCount` 8 and `ColumnCount` 10 gives columns 5–9.
		/// </summary>
		private CellRange GetFillTargetRange(int row, int column, int rowCount, int columnCount, int fillCount, FillDirection direction)
		{
			if (fillCount <= 0)
			{
				return null;
			}

			CellRange cellRange = new CellRange(row, column, rowCount, columnCount).IntersectWith(new CellRange(0, 0, RowCount, ColumnCount));
			switch (direction)
			{
			case FillDirection.Left:
			{
				if (cellRange.Column == 0)
				{
					return null;
				}

				// For example, a left fill from column 2 with `fillCount` 5 starts at column 0 and
				// covers 2 columns.
				int start = Math.Max(0, cellRange.Column - fillCount);
				cellRange.ColumnCount = cellRange.Column - start;
				cellRange.Column = start;
				break;
			}
			case FillDirection.Right:
			{
				int end = cellRange.Column + cellRange.ColumnCount;
				if (end >= ColumnCount)
				{
					return null;
				}

				cellRange.Column = end;
				end = Math.Min(ColumnCount, end + fillCount);
				cellRange.ColumnCount = end - cellRange.Column;
				break;
			}
			case FillDirection.Up:
			{
				if (cellRange.Row == 0)
				{
					return null;
				}

				int start = Math.Max(0, cellRange.Row - fillCount);
				cellRange.RowCount = cellRange.Row - start;
				cellRange.Row = start;
				break;
			}
			case FillDirection.Down:
			{
				int end = cellRange.Row + cellRange.RowCount;
				if (end >= RowCount)
				{
					return null;
				}

				cellRange.Row = end;
				end = Math.Min(RowCount, end + fillCount);
				cellRange.RowCount = end - cellRange.Row;
				break;
			}
			}

			return cellRange;
		}

		/// <summary>
		/// Returns a range at the target position whose size is grown to cover every span found on
		/// a source cell, measured from the source start. For example, source `row` 4 and
		/// `rowCount` 2, with a span starting at row 5 covering 3 rows, gives 5+3-4 = 4 rows. The
		/// size only grows. When `RalraNo` is null, `DragFillDataOnly` is set, or either index is
		/// -1, the size is unchanged.
		/// </summary>
		internal CellRange GetSpanExpandedRange(int row, int column, int targetRow, int targetColumn, int rowCount, int columnCount)
		{
			int expandedRowCount = rowCount;
			int expandedColumnCount = columnCount;
			if (RalraNo != null && !RalraNo.DragFillDataOnly && column != -1 && row != -1)
			{
				for (int i = 0; i < rowCount; i++)
				{
					for (int j = 0; j < columnCount; j++)
					{
						CellRange cellRange = spanModel.Find(row + i, column + j);
						if (cellRange != null)
						{
							if (expandedRowCount < cellRange.Row + cellRange.RowCount - row)
							{
								expandedRowCount = cellRange.Row + cellRange.RowCount - row;
							}

							if (expandedColumnCount < cellRange.Column + cellRange.ColumnCount - column)
							{
								expandedColumnCount = cellRange.Column + cellRange.ColumnCount - column;
							}
						}
					}
				}
			}

			return new CellRange(targetRow, targetColumn, expandedRowCount, expandedColumnCount);
		}

		/// <summary>
		/// Clears array formulas across the span-expanded target area and passes back the
		/// worksheet's result.
		/// </summary>
		internal bool ClearArrayFormulas(int row, int column, int targetRow, int targetColumn, int rowCount, int columnCount)
		{
			CellRange cellRange = GetSpanExpandedRange(row, column, targetRow, targetColumn, rowCount, columnCount);
			return worksheet.ClearAllArrayFormulaInRange(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount, false, false);
		}

		/// <summary>
		/// Looks through a grouping model to its target. Returns null when neither that target nor
		/// `DataModel` is a `WorksheetDataModel`.
		/// </summary>
		internal WorksheetDataModel GetWorksheetDataModel()
		{
			if (DataModel is GroupDataModel)
			{
				return (DataModel as GroupDataModel).TargetModel as WorksheetDataModel;
			}

			return DataModel as WorksheetDataModel;
		}

		private DefaultRowFilter GetDefaultRowFilter()
		{
			if (RowFilter is DefaultRowFilter)
			{
				return RowFilter as DefaultRowFilter;
			}

			return null;
		}

		/// <summary>
		/// Starts range-group step 4 for the rows, then reports whether a multi-row merge near the
		/// bottom of the frozen rows would be pushed across the frozen boundary by `count` new
		/// rows. The check runs only when `startRow` is inside the frozen rows and pinned rows
		/// exist after them. For example, with 5 frozen rows and 1 row at row 3, merges 2–4 and 3–4
		/// both report true.
		/// </summary>
		internal bool HasFrozenRowMergeConflict(int startRow, int endRow)
		{
			if (deserializing)
			{
				return false;
			}

			WorksheetDataModel worksheetDataModel = GetWorksheetDataModel();
			if (worksheetDataModel == null)
			{
				return false;
			}

			(Models.RangeGroupModel as WorkSheetRangeGroupModel)?.StartAction(startRow, endRow, true, Sequence.Step4);
			int frozenRowCount = FrozenRowCount;
			// The early returns above skip `StartAction` entirely; past this point it has already
			// run, whatever the result.
			if (frozenRowCount > 0 && startRow < frozenRowCount && GetPinnedIndexesAfterFrozen(true).Length != 0)
			{
				int count = endRow - startRow + 1;
				int searchStart = Math.Max(frozenRowCount - count, startRow);
				Reference[] mergedCells = null;
				if (((LayoutManager)worksheet.LayoutManager).FindMergedCell(searchStart, 0, frozenRowCount - 1, ColumnCount - 1, ref mergedCells))
				{
					foreach (Reference reference in mergedCells)
					{
						// Single-row merges, and merges whose bottom would still sit above the
						// boundary after shifting, cannot cross it.
						if (reference.RowCount <= 1 || reference.Row2 + count < frozenRowCount)
						{
							continue;
						}

						if (reference.Row < startRow)
						{
							return true;
						}

						if (reference.Row + count < frozenRowCount)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Column counterpart of the frozen-row merge check, using range-group step 4. It also
		/// records `autoSortRange` from `startColumn` when an auto-filter sort exists.
		/// </summary>
		internal bool HasFrozenColumnMergeConflict(int startColumn, int endColumn)
		{
			if (deserializing)
			{
				return false;
			}

			WorksheetDataModel worksheetDataModel = GetWorksheetDataModel();
			if (worksheetDataModel == null)
			{
				return false;
			}

			(Models.RangeGroupModel as WorkSheetRangeGroupModel)?.StartAction(startColumn, endColumn, false, Sequence.Step4);
			if (HasAutoFilterSort())
			{
				autoSortRange = GetAutoSortColumnRange(startColumn);
			}

			int frozenColumnCount = FrozenColumnCount;
			if (frozenColumnCount > 0 && startColumn < frozenColumnCount && GetPinnedIndexesAfterFrozen(false).Length != 0)
			{
				int count = endColumn - startColumn + 1;
				int searchStart = Math.Max(frozenColumnCount - count, startColumn);
				Reference[] mergedCells = null;
				if (((LayoutManager)worksheet.LayoutManager).FindMergedCell(0, searchStart, RowCount - 1, frozenColumnCount - 1, ref mergedCells))
				{
					foreach (Reference reference in mergedCells)
					{
						if (reference.ColumnCount <= 1 || reference.Column2 + count < frozenColumnCount)
						{
							continue;
						}

						if (reference.Column < startColumn)
						{
							return true;
						}

						if (reference.Column + count < frozenColumnCount)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Starts range-group step 5, queries the row filter and calls `CalculateColumnsWidth` for
		/// the columns. It then reports whether removing `startColumn`..`endColumn` would leave a
		/// multi-column merge straddling the frozen-column boundary. For example, with 4 frozen
		/// columns, removing columns 1–2 changes merge 3–6 to 1–4, which crosses the boundary, so
		/// this returns true.
		/// </summary>
		internal bool HasFrozenColumnRemoveConflict(int startColumn, int endColumn)
		{
			if (deserializing)
			{
				return false;
			}

			WorksheetDataModel worksheetDataModel = GetWorksheetDataModel();
			if (worksheetDataModel == null)
			{
				return false;
			}

			int count = endColumn - startColumn + 1;
			(Models.RangeGroupModel as WorkSheetRangeGroupModel)?.StartAction(startColumn, endColumn, false, Sequence.Step5);
			DefaultRowFilter defaultRowFilter = GetDefaultRowFilter();
			if (defaultRowFilter != null)
			{
				defaultRowFilter.IsAnyColumnFilteredInRange(startColumn, count);
			}

			CalculateColumnsWidth(startColumn, count);
			int frozenColumnCount = FrozenColumnCount;
			if (frozenColumnCount > 0 && startColumn < frozenColumnCount && GetPinnedIndexesAfterFrozen(false).Length != 0)
			{
				int searchStart = Math.Max(frozenColumnCount, endColumn);
				Reference[] mergedCells = null;
				if (((LayoutManager)worksheet.LayoutManager).FindMergedCell(0, searchStart, RowCount - 1, searchStart + frozenColumnCount - startColumn, ref mergedCells))
				{
					foreach (Reference reference in mergedCells)
					{
						if (reference.ColumnCount <= 1)
						{
							continue;
						}

						int first = reference.Column;
						int last = reference.Column2;
						// Works out where the merge would sit after removal. A removal strictly
						// inside it shortens it by `count`. A removal starting at or before its
						// first column moves it to `startColumn` and shortens it. Otherwise it is
						// cut to end at `startColumn` - 1.
						if (reference.Column < startColumn && endColumn < reference.Column2)
						{
							last = reference.Column2 - count;
						}
						else if (startColumn <= reference.Column)
						{
							first = startColumn;
							last = reference.Column2 - count;
						}
						else
						{
							last = reference.Column2 - (reference.Column2 - startColumn + 1);
						}

						if (first < frozenColumnCount && frozenColumnCount <= last)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Row counterpart of the frozen-column removal check, using step 5 and
		/// `CalculateRowsHeight`. Unlike the column version, it does not require `startRow` to lie
		/// inside the frozen rows.
		/// </summary>
		internal bool HasFrozenRowRemoveConflict(int startRow, int endRow)
		{
			if (deserializing)
			{
				return false;
			}

			WorksheetDataModel worksheetDataModel = GetWorksheetDataModel();
			if (worksheetDataModel == null)
			{
				return false;
			}

			int count = endRow - startRow + 1;
			(Models.RangeGroupModel as WorkSheetRangeGroupModel)?.StartAction(startRow, endRow, true, Sequence.Step5);
			CalculateRowsHeight(startRow, count);
			int frozenRowCount = FrozenRowCount;
			if (frozenRowCount > 0 && GetPinnedIndexesAfterFrozen(true).Length != 0)
			{
				int searchStart = Math.Max(frozenRowCount, endRow);
				Reference[] mergedCells = null;
				if (((LayoutManager)worksheet.LayoutManager).FindMergedCell(searchStart, 0, searchStart + frozenRowCount - startRow, ColumnCount - 1, ref mergedCells))
				{
					foreach (Reference reference in mergedCells)
					{
						if (reference.RowCount <= 1)
						{
							continue;
						}

						int first = reference.Row;
						int last = reference.Row2;
						if (reference.Row < startRow && endRow < reference.Row2)
						{
							last = reference.Row2 - count;
						}
						else if (startRow <= reference.Row)
						{
							first = startRow;
							last = reference.Row2 - count;
						}
						else
						{
							last = reference.Row2 - (reference.Row2 - startRow + 1);
						}

						if (first < frozenRowCount && frozenRowCount <= last)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Throws `IndexOutOfRangeException` with a localized message when the start or end of
		/// either axis is outside the sheet. A -1 index expands to the whole axis, and the checks
		/// for that axis are skipped when it has no items. A zero count is rejected, because the
		/// end index then falls before the start.
		/// </summary>
		internal void ValidateRangeIndices(int row, int column, int rowCount, int columnCount)
		{
			if (deserializing)
			{
				return;
			}

			int originalRow = row;
			int originalColumn = column;
			int endRow = row + rowCount - 1;
			int endColumn = column + columnCount - 1;
			if (row == -1)
			{
				row = 0;
				endRow = RowCount - 1;
			}

			if (column == -1)
			{
				column = 0;
				endColumn = ColumnCount - 1;
			}

			if ((RowCount > 0 || originalRow != -1) && (row < 0 || row >= RowCount))
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidStartingRowIndex"), row.ToString(), RowCount.ToString()));
			}

			if ((ColumnCount > 0 || originalColumn != -1) && (column < 0 || column >= ColumnCount))
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidStartingColumnIndex"), column.ToString(), ColumnCount.ToString()));
			}

			if ((RowCount > 0 || originalRow != -1) && (endRow < row || endRow >= RowCount))
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEndingRowIndex"), endRow.ToString(), row.ToString(), RowCount.ToString()));
			}

			if ((ColumnCount > 0 || originalColumn != -1) && (endColumn < column || endColumn >= ColumnCount))
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEndingColumnIndex"), endColumn.ToString(), column.ToString(), ColumnCount.ToString()));
			}
		}

		/// <summary>
		/// Sets both outputs to null and returns false on every path.
		/// </summary>
		internal bool TryGetCellTypeInfo(int row, int column, int targetRow, int targetColumn, int endRow, int endColumn, out string typeName, out Type type)
		{
			typeName = null;
			type = null;
			if (deserializing)
			{
				return false;
			}

			return false;
		}

		/// <summary>
		/// Lets the worksheet model process the inserted rows inside an Enter/Exit processing pair.
		/// While data binding is active it stops there, with no further notifications. Otherwise it
		/// runs `InsertRowsCore` before leaving processing. It then raises `RowsAdded` and notifies
		/// the row axis, range-group step 4 and validations. Shapes are refreshed unless columns
		/// are being moved.
		/// </summary>
		internal void InsertRowsInternal(int row, int count)
		{
			if (deserializing)
			{
				return;
			}

			WorksheetDataModel worksheetDataModel = GetWorksheetDataModel();
			if (worksheetDataModel == null)
			{
				return;
			}

			worksheetDataModel.EnterProcessing();
			worksheetDataModel.ProcessInsertRows(row, count);
			if ((((GrapeCity.Spreadsheet.Worksheet)worksheet).DataManager as DataBindingManager).IsBinding)
			{
				worksheetDataModel.ExitProcessing();
				return;
			}

			InsertRowsCore(row, count, false);
			worksheetDataModel.ExitProcessing();
			worksheetDataModel.RaiseChanged(row, -1, count, -1, SheetDataModelEventType.RowsAdded);
			(Models.RowAxis as WorksheetAxisModel)?.NotifyChanged(row, count, SheetAxisModelEventType.ItemsAdded);
			(Models.RangeGroupModel as WorkSheetRangeGroupModel)?.ProcessAction(row, row + count - 1, true, Sequence.Step4);
			ValidationsInternal?.validationGrid?.NotifyUpdate();
			if (!isMovingColumns)
			{
				DrawingContainer.RefreshAllShapes(true);
			}
		}

		/// <summary>
		/// Column counterpart of `InsertRowsInternal`, with the same processing bracket and the
		/// same early return while data binding is active.
		/// </summary>
		internal void InsertColumnsInternal(int column, int count)
		{
			if (deserializing)
			{
				return;
			}

			WorksheetDataModel worksheetDataModel = GetWorksheetDataModel();
			if (worksheetDataModel == null)
			{
				return;
			}

			worksheetDataModel.EnterProcessing();
			worksheetDataModel.ProcessInsertColumns(column, count);
			if ((((GrapeCity.Spreadsheet.Worksheet)worksheet).DataManager as DataBindingManager).IsBinding)
			{
				worksheetDataModel.ExitProcessing();
				return;
			}

			InsertColumnsCore(column, count, false);
			worksheetDataModel.ExitProcessing();
			worksheetDataModel.RaiseChanged(-1, column, -1, count, SheetDataModelEventType.ColumnsAdded);
			(Models.ColumnAxis as WorksheetAxisModel)?.NotifyChanged(column, count, SheetAxisModelEventType.ItemsAdded);
			(Models.RangeGroupModel as WorkSheetRangeGroupModel)?.ProcessAction(column, column + count - 1, false, Sequence.Step4);
			ValidationsInternal?.validationGrid?.NotifyUpdate();
			if (!isMovingColumns)
			{
				DrawingContainer.RefreshAllShapes(true);
			}
		}

		/// <summary>
		/// Removal runs without an Enter/Exit processing pair. Notifications are skipped while data
		/// binding is active. `OnColumnsDeleted` and the shape refresh run only for data models
		/// that do not support grouping. `FilteredInRange` is reset to false on each removal that
		/// reaches the end.
		/// </summary>
		internal void RemoveColumnsInternal(int column, int count)
		{
			if (deserializing)
			{
				return;
			}

			WorksheetDataModel worksheetDataModel = GetWorksheetDataModel();
			if (worksheetDataModel == null)
			{
				return;
			}

			worksheetDataModel.ProcessRemoveColumns(column, count);
			if ((((GrapeCity.Spreadsheet.Worksheet)worksheet).DataManager as DataBindingManager).IsBinding)
			{
				return;
			}

			worksheetDataModel.RaiseChanged(-1, column, -1, count, SheetDataModelEventType.ColumnsRemoved);
			(Models.ColumnAxis as WorksheetAxisModel)?.NotifyChanged(column, count, SheetAxisModelEventType.ItemsRemoved);
			(Models.RangeGroupModel as WorkSheetRangeGroupModel)?.ProcessAction(column, column + count - 1, false, Sequence.Step5);
			ValidationsInternal?.validationGrid?.NotifyUpdate();
			if (!(DataModel is IGroupSupport))
			{
				OnColumnsDeleted(column, count);
				DrawingContainer.RefreshAllShapes(true);
			}

			DefaultRowFilter defaultRowFilter = GetDefaultRowFilter();
			if (defaultRowFilter != null && defaultRowFilter.FilteredInRange)
			{
				defaultRowFilter.FilteredInRange = false;
			}
		}

		internal void RemoveRowsInternal(int row, int count)
		{
			if (deserializing)
			{
				return;
			}

			WorksheetDataModel worksheetDataModel = GetWorksheetDataModel();
			if (worksheetDataModel == null)
			{
				return;
			}

			worksheetDataModel.ProcessRemoveRows(row, count);
			if ((((GrapeCity.Spreadsheet.Worksheet)worksheet).DataManager as DataBindingManager).IsBinding)
			{
				return;
			}

			worksheetDataModel.RaiseChanged(row, -1, count, -1, SheetDataModelEventType.RowsRemoved);
			(Models.RowAxis as WorksheetAxisModel)?.NotifyChanged(row, count, SheetAxisModelEventType.ItemsRemoved);
			(Models.RangeGroupModel as WorkSheetRangeGroupModel)?.ProcessAction(row, row + count - 1, true, Sequence.Step5);
			ValidationsInternal?.validationGrid?.NotifyUpdate();
			if (!(DataModel is IGroupSupport))
			{
				OnRowsInserted(row, count);
				if (!isMovingColumns)
				{
					DrawingContainer.RefreshAllShapes(true);
				}
			}

			// Removal can leave the auto-add row index past the last row; it is then reset to -1.
			// For example, an index of 10 with 10 rows left becomes -1.
			if (AutoAddNewRowIndex >= RowCount)
			{
				AutoAddNewRowIndex = -1;
			}
		}

		/// <summary>
		/// Copies cell data and, if the option asks for it, comments through the worksheet model.
		/// For the same sheet it also copies styles, filter-bar and sort settings, sticky notes and
		/// conditional formats as the options select. For another sheet, the data is copied only
		/// when its model is a `DefaultSheetDataModel`. Per-column sort flags follow only for
		/// whole-column copies with `All` set.
		/// </summary>
		internal void CopyRangeInternal(int fromRow, int fromColumn, int rowCount, int columnCount, SheetView target, int toRow, int toColumn, ManipulationOptions options)
		{
			if (deserializing)
			{
				return;
			}

			WorksheetDataModel worksheetDataModel = GetWorksheetDataModel();
			if (worksheetDataModel == null || (target != this && !(target.DataModel is DefaultSheetDataModel)))
			{
				return;
			}

			// A -1 start on an axis means whole rows or columns, so the matching count and
			// destination are forced to -1 as well.
			if (fromRow == -1)
			{
				rowCount = -1;
				toRow = -1;
			}

			if (fromColumn == -1)
			{
				columnCount = -1;
				toColumn = -1;
			}

			worksheetDataModel.CopyNonScData(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, (DefaultSheetDataModel)target.DataModel, true, (options & ManipulationOptions.Comments) != 0, true);
			if (target == this)
			{
				ValidationsInternal?.validationGrid?.NotifyUpdate();
				if ((options & ManipulationOptions.Styles) != 0)
				{
					if (Models.StyleModel2 is WorksheetStyleModel)
					{
						((WorksheetStyleModel)Models.StyleModel2).ProcessCopy(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
					}
					else if (Models.StyleModel2 is GroupStyleModel)
					{
						IRangeSupport rangeSupport = ((GroupStyleModel)Models.StyleModel2).Target as IRangeSupport;
						rangeSupport?.Copy(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
					}

					if (fromRow == -1)
					{
						if (filterBar != null)
						{
							if (fromColumn == -1)
							{
								// In a whole-sheet copy `toColumn` is -1, so the filter bar copies
								// every column starting at 0.
								filterBar.CopyRange(0, Math.Max(0, toColumn), ColumnCount);
							}
							else
							{
								filterBar.CopyRange(fromColumn, Math.Max(0, toColumn), columnCount);
							}
						}

						if ((options & ManipulationOptions.All) != 0)
						{
							CellRange sortRange = null;
							bool hasSort = HasAutoFilterSort();
							if (hasSort)
							{
								sortRange = new CellRange(((GrapeCity.Spreadsheet.Worksheet)worksheet).AutoFilter.Sort.Range);
							}

							if (rowCount == -1 && AutoSortEnhancedContextMenu && AutoFilterMode == AutoFilterMode.EnhancedContextMenu && hasSort)
							{
								CellRange targetRange = new CellRange(toRow, toColumn, rowCount, columnCount);
								// Clears the enhanced sort info when the copied columns cover the
								// auto-filter sort range.
								if (targetRange.Contains(sortRange))
								{
									EnhancedSortInfo = null;
								}
							}

							// When `fromColumn` is -1, `columnCount` is -1 here and this loop does
							// not run.
							for (int i = 0; i < columnCount; i++)
							{
								SetColumnAllowAutoSort(toColumn + i, GetColumnAllowAutoSort(fromColumn + i));
								SetColumnShowSortIndicator(toColumn + i, GetColumnShowSortIndicator(fromColumn + i));
								Columns[toColumn + i].AllowAutoFilter = Columns[fromColumn + i].AllowAutoFilter;
							}
						}

						if (columnAxisModel is WorksheetAxisModel)
						{
							((WorksheetAxisModel)columnAxisModel).NotifyChanged(toColumn, columnCount, SheetAxisModelEventType.LayoutItemsUpdated);
						}
					}
					else if (fromColumn == -1 && rowAxisModel is WorksheetAxisModel)
					{
						((WorksheetAxisModel)rowAxisModel).NotifyChanged(toRow, rowCount, SheetAxisModelEventType.LayoutItemsUpdated);
					}

					if (notesContainer?.ContainedObjects != null && notesContainer.ContainedObjects.Count > 0)
					{
						// Sets `isMovingRange` while notes are copied and restores the old value
						// afterwards. Note visibility is then updated only if no move was already
						// in progress.
						bool wasMovingRange = isMovingRange;
						isMovingRange = true;
						CopyStickyNoteBlock(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
						isMovingRange = wasMovingRange;
						if (!isMovingRange && AutoUpdateNotes)
						{
							UpdateAllNoteVisibility();
						}
					}
				}

				if ((options & ManipulationOptions.ConditionalFormats) != 0)
				{
					((IRangeSupport)ConditionalFormatting).Copy(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
				}
			}
			else if ((options & SupportedManipulationOptions) != 0 && fromRow == -1 && (options & ManipulationOptions.All) != 0)
			{
				if (fromColumn == -1)
				{
					if (AllowAutoSort2.Length > 0)
					{
						// For a whole-sheet copy the full sort arrays are copied into the target
						// sheet.
						SparseArray2.Copy(AllowAutoSort2, target.AllowAutoSort2, AllowAutoSort2.Length, false);
					}

					if (ShowIndicator2.Length > 0)
					{
						SparseArray2.Copy(ShowIndicator2, target.ShowIndicator2, ShowIndicator2.Length, false);
					}
				}
				else
				{
					for (int j = 0; j < columnCount; j++)
					{
						target.SetColumnAllowAutoSort(toColumn + j, GetColumnAllowAutoSort(fromColumn + j));
						target.SetColumnShowSortIndicator(toColumn + j, GetColumnShowSortIndicator(fromColumn + j));
					}
				}
			}
		}

		/// <summary>
		/// A move to another sheet is a copy followed by a clear of the source. Within the same
		/// sheet, data, notes, styles, filter bar, axis layout, sparklines and conditional formats
		/// are moved in place, as `options` selects. `movedRowCount` and `movedColumnCount` give
		/// the destination extent used in the layout notifications.
		/// </summary>
		internal void MoveRangeInternal(int fromRow, int fromColumn, int rowCount, int columnCount, SheetView target, int toRow, int toColumn, int movedRowCount, int movedColumnCount, ManipulationOptions options)
		{
			if (deserializing)
			{
				return;
			}

			WorksheetDataModel worksheetDataModel = GetWorksheetDataModel();
			if (worksheetDataModel == null)
			{
				return;
			}

			if (target != this)
			{
				CopyRangeInternal(fromRow, fromColumn, rowCount, columnCount, target, toRow, toColumn, options);
				ClearRangeInternal(fromRow, fromColumn, rowCount, columnCount, options);
				return;
			}

			if (fromRow == -1)
			{
				rowCount = -1;
				toRow = -1;
			}

			if (fromColumn == -1)
			{
				columnCount = -1;
				toColumn = -1;
			}

			List<CellNote> list = null;
			if ((options & (ManipulationOptions.Values | ManipulationOptions.Formulas)) != 0)
			{
				// Collects the notes returned by `GetNotesEnteringRange` before shifting, so a
				// failed data move can shift notes back, re-add those notes and rethrow.
				list = GetNotesEnteringRange(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
				NotesContainer.ShiftNotesInRange(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
				try
				{
					worksheetDataModel.MoveInternal(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, options, movedRowCount, movedColumnCount);
				}
				catch (Exception)
				{
					NotesContainer.ShiftNotesInRange(toRow, toColumn, fromRow, fromColumn, rowCount, columnCount);
					foreach (CellNote item in list)
					{
						NotesContainer.AddNote(item);
					}

					throw;
				}
			}

			if ((options & ManipulationOptions.Styles) != 0)
			{
				ShiftLineBuffers(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, movedColumnCount);
				if (Models.StyleModel2 is WorksheetStyleModel)
				{
					((WorksheetStyleModel)Models.StyleModel2).ProcessMove(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, true, movedRowCount, movedColumnCount);
				}
				else if (Models.StyleModel2 is GroupStyleModel)
				{
					IRangeSupport rangeSupport = ((GroupStyleModel)Models.StyleModel2).Target as WorksheetStyleModel;
					rangeSupport?.Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
				}

				// Layout updates go to both the source extent and the destination extent, because
				// both places change.
				if (fromRow == -1)
				{
					if (filterBar != null)
					{
						if (fromColumn == -1)
						{
							filterBar.MoveRange(0, Math.Max(0, toColumn), ColumnCount, -1);
						}
						else
						{
							filterBar.MoveRange(fromColumn, Math.Max(0, toColumn), columnCount, movedColumnCount);
						}
					}

					if (columnAxisModel is WorksheetAxisModel)
					{
						((WorksheetAxisModel)columnAxisModel).NotifyChanged(fromColumn, columnCount, SheetAxisModelEventType.LayoutItemsUpdated);
						((WorksheetAxisModel)columnAxisModel).NotifyChanged(toColumn, movedColumnCount, SheetAxisModelEventType.LayoutItemsUpdated);
					}
				}
				else if (fromColumn == -1 && rowAxisModel is WorksheetAxisModel)
				{
					((WorksheetAxisModel)rowAxisModel).NotifyChanged(fromRow, rowCount, SheetAxisModelEventType.LayoutItemsUpdated);
					((WorksheetAxisModel)rowAxisModel).NotifyChanged(toRow, movedRowCount, SheetAxisModelEventType.LayoutItemsUpdated);
				}

				// Sparklines are moved only for containers other than `DefaultSparklineContainer`.
				if (sparklineContainer is IRangeSupport && sparklineContainer.GetType() != typeof(DefaultSparklineContainer))
				{
					((IRangeSupport)sparklineContainer).Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
				}
			}

			ValidationsInternal?.validationGrid?.NotifyUpdate();
			// With `All` set, the default row filter trims its auto-filter range after the move.
			if ((options & ManipulationOptions.All) != 0)
			{
				DefaultRowFilter defaultRowFilter = GetDefaultRowFilter();
				defaultRowFilter?.TrimAutoFilterRange();
			}

			if ((options & ManipulationOptions.ConditionalFormats) != 0)
			{
				((IRangeSupport)ConditionalFormatting).Move(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
			}
		}
	}
}
