/*
 * Rewrites formula references after a block of cells is moved or swapped, and keeps a
 * calc-settings object's tables of functions and defined names. RangeShift records a source
 * corner, a target corner and a block size, where a row or column of -1 stands for every row or
 * column. AdjustExpressionForSwap walks an expression tree and rebuilds only the nodes whose
 * references change, returning the same instance otherwise, so callers detect change by reference
 * comparison. ApplyShift runs it over every name, then drains the pending cell, row and column
 * queues. Defined names live in cells, and names referenced but not yet defined live in
 * pendingNames; Attach and DetachNameReferences keep the dependent links in step whenever a name's
 * expression changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
	public partial class DefaultSheetDataModel
	{
		/// <summary>
		/// Describes one block move. With sourceRow -1 the block covers all rows, so whole columns
		/// move; with sourceColumn -1 whole rows move.
		/// </summary>
		internal class RangeShift
		{
			private ISheetDataModel sourceSheet = null;
			private int sourceRow = -1;
			private int sourceColumn = -1;
			private ISheetDataModel targetSheet = null;
			private int targetRow = -1;
			private int targetColumn = -1;
			/// <summary>
			/// Block height and width, measured from the start corner in both the source and the
			/// target. A count is ignored for a dimension whose start is -1.
			/// </summary>
			private int rowCount3 = 0;
			private int columnCount3 = 0;

			public ISheetDataModel SourceSheet
			{
				get
				{
					return this.sourceSheet;
				}
			}

			public ISheetDataModel TargetSheet
			{
				get
				{
					return this.targetSheet;
				}
			}

			public int SourceRow
			{
				get
				{
					return this.sourceRow;
				}
			}

			public int SourceColumn
			{
				get
				{
					return this.sourceColumn;
				}
			}

			public int TargetRow
			{
				get
				{
					return this.targetRow;
				}
			}

			public int TargetColumn
			{
				get
				{
					return this.targetColumn;
				}
			}

			public int ShiftRowCount
			{
				get
				{
					return this.rowCount3;
				}
			}

			public int ShiftColumnCount
			{
				get
				{
					return this.columnCount3;
				}
			}

			public RangeShift(ISheetDataModel model, int fromRow, int fromColumn, ISheetDataModel toModel, int toRow, int toColumn, int rowCount, int columnCount)
			{
				this.sourceSheet = model;
				this.sourceRow = fromRow;
				this.sourceColumn = fromColumn;
				this.targetSheet = toModel;
				this.targetRow = toRow;
				this.targetColumn = toColumn;
				this.rowCount3 = rowCount;
				this.columnCount3 = columnCount;
			}

			/// <summary>
			/// Signed distance from source to target. Moving rows 2-4 to start at row 7 gives 7 - 2
			/// = 5; when both rows are -1 it gives 0.
			/// </summary>
			public int RowShift
			{
				get
				{
					return this.targetRow - this.sourceRow;
				}
			}

			public int ColumnShift
			{
				get
				{
					return this.targetColumn - this.sourceColumn;
				}
			}

			/// <summary>
			/// True only for the source sheet and a query lying wholly inside the source block in
			/// each dimension whose start isn't -1. With source row 2 and 3 rows (rows 2-4), a
			/// query at row 3 with count 2 passes (5 &lt;= 5), but count 3 fails (6 &gt; 5).
			/// </summary>
			public bool ContainsSource(ISheetDataModel model, int row, int column, int rowCount, int columnCount)
			{
				return this.sourceSheet == model && (this.sourceRow == -1 || (this.sourceRow <= row && row + rowCount <= this.sourceRow + this.rowCount3)) && (this.sourceColumn == -1 || (this.sourceColumn <= column && column + columnCount <= this.sourceColumn + this.columnCount3));
			}

			/// <summary>
			/// The same containment test, made against the target sheet and the block where the
			/// moved data lands.
			/// </summary>
			public bool ContainsTarget(ISheetDataModel model, int row, int column, int rowCount, int columnCount)
			{
				return this.targetSheet == model && (this.targetRow == -1 || (this.targetRow <= row && row + rowCount <= this.targetRow + this.rowCount3)) && (this.targetColumn == -1 || (this.targetColumn <= column && column + columnCount <= this.targetColumn + this.columnCount3));
			}

			/// <summary>
			/// Returns null unless model is the target sheet. Otherwise it builds the queried range
			/// and a range of the same size at the source corner, and returns their intersection
			/// from IntersectWith.
			/// </summary>
			public CellRange IntersectRange(ISheetDataModel model, int row, int column, int rowCount, int columnCount)
			{
				if (this.targetSheet != model)
				{
					return null;
				}

				CellRange range = this.CreateRange(model, row, column, rowCount, columnCount);
				CellRange sourceRange = this.CreateRange(model, this.sourceRow, this.sourceColumn, rowCount, columnCount);
				return sourceRange.IntersectWith(range);
			}

			/// <summary>
			/// Expands -1 markers to full extents. A row of -1 starts at 0 and spans
			/// model.RowCount, and so does a rowCount of -1; on a 100-row model, row -1 gives rows
			/// 0-99 whatever rowCount is. Columns follow the same rule.
			/// </summary>
			private CellRange CreateRange(ISheetDataModel model, int row, int column, int rowCount, int columnCount)
			{
				int i = row == -1 ? 0 : row;
				int x = row == -1 || rowCount == -1 ? model.RowCount : rowCount;
				int j = column == -1 ? 0 : column;
				int y = column == -1 || columnCount == -1 ? model.ColumnCount : columnCount;
				return new CellRange(i, j, x, y);
			}
		}

		internal partial class CalcSettings
		{
			private enum ChangeStage : int
			{
				Initial = 0,
				Second = 1,
				Third = 2,
				Fourth = 3
			}

			/// <summary>
			/// Gives the expression as it must read after the shift, seen from the cell that owns
			/// it at (row, column). Here -1 marks a whole-row or whole-column formula, and both -1
			/// mark a name. Node kinds not handled below come back as the same instance.
			/// </summary>
			internal Expression AdjustExpressionForSwap(DefaultSheetDataModel that, int row, int column, Expression expression, RangeShift shift)
			{
				Expression result = expression;
				if (expression is ReferenceExpression)
				{
					ReferenceExpression reference = (ReferenceExpression)expression;
					bool rowRelative = reference.RowRelative;
					bool columnRelative = reference.ColumnRelative;

					// Taken when both axes can be resolved: either the owner's coordinate is
					// known, or that part of the reference is absolute. An absolute column with
					// column -1 also lands here.
					if ((row >= 0 || !rowRelative) && (column >= 0 || !columnRelative))
					{
						// Converts the reference to absolute sheet coordinates; j is the row and i
						// the column. A relative offset of -1 in an owner at row 8 gives row 7.
						int j = reference.Row + (rowRelative ? row : 0);
						int i = reference.Column + (columnRelative ? column : 0);
						int rowCount = reference.RowCount;
						int columnCount = reference.ColumnCount;
						// An owner inside the target block had its formula come from the source,
						// so relative parts are measured from shift rows earlier. An owner inside
						// the source block is measured from shift rows later, as for a swap.
						if (shift.ContainsTarget(that, row, column, 1, 1))
						{
							j -= (rowRelative ? shift.RowShift : 0);
							i -= (columnRelative ? shift.ColumnShift : 0);
						}
						else if (shift.ContainsSource(that, row, column, 1, 1))
						{
							j += (rowRelative ? shift.RowShift : 0);
							i += (columnRelative ? shift.ColumnShift : 0);
						}
						// Moves the referenced block itself. A reference wholly inside the source
						// follows the shift, one wholly inside the target moves the other way, and
						// one only partly inside either block stays put. Example: whole rows 2-4
						// move to row 7 and the owner is at row 8 with offset -1. Then j = 7,
						// re-based to 2, which lies in the source, so j becomes 7 again.
						if (shift.ContainsSource(that, j, i, rowCount, columnCount))
						{
							j += shift.RowShift;
							i += shift.ColumnShift;
						}
						else if (shift.ContainsTarget(that, j, i, rowCount, columnCount))
						{
							j -= shift.RowShift;
							i -= shift.ColumnShift;
						}

						// Turns absolute values back into offsets from the owner. In the example 7
						// - 8 = -1, which equals the stored offset, so the original node is
						// returned.
						j -= (rowRelative ? row : 0);
						i -= (columnRelative ? column : 0);

						// A new node is built only when the row or column changed; counts and
						// relativity flags are carried over as stored.
						if (j != reference.Row || i != reference.Column)
						{
							if (expression is CellExpression)
							{
								result = new CellExpression(j, i, rowRelative, columnRelative);
							}
							else if (expression is RangeExpression)
							{
								result = new RangeExpression(j, i, rowCount, columnCount, rowRelative, columnRelative);
							}
						}
					}
					else if ((row >= 0 || !rowRelative) && column == -1)
					{
						int newRow = reference.Row + (rowRelative ? row : 0);
						int rowCount = reference.RowCount;
						// Passing -1 as the column and column count lets the column test pass only
						// for whole-row shifts (targetColumn -1), so a shift limited to certain
						// columns never re-bases these formulas.
						if (shift.ContainsTarget(that, row, -1, 1, -1))
						{
							newRow -= (rowRelative ? shift.RowShift : 0);
						}
						else if (shift.ContainsSource(that, row, -1, 1, -1))
						{
							newRow += (rowRelative ? shift.RowShift : 0);
						}
						if (shift.ContainsSource(that, newRow, -1, rowCount, -1))
						{
							newRow += shift.RowShift;
						}
						else if (shift.ContainsTarget(that, newRow, -1, rowCount, -1))
						{
							newRow -= shift.RowShift;
						}

						newRow -= (rowRelative ? row : 0);

						if (newRow != reference.Row)
						{
							if (expression is CellExpression)
							{
								result = new CellExpression(newRow, reference.Column, rowRelative, reference.ColumnRelative);
							}
							else if (expression is RangeExpression)
							{
								result = new RangeExpression(newRow, reference.Column, rowCount, reference.ColumnCount, rowRelative, reference.ColumnRelative);
							}
						}
					}
					else if (row == -1 && (column >= 0 || !columnRelative))
					{
						int newColumn = reference.Column + (columnRelative ? column : 0);
						int columnCount = reference.ColumnCount;
						if (shift.ContainsTarget(that, -1, column, -1, 1))
						{
							newColumn -= (columnRelative ? shift.ColumnShift : 0);
						}
						else if (shift.ContainsSource(that, -1, column, -1, 1))
						{
							newColumn += (columnRelative ? shift.ColumnShift : 0);
						}
						if (shift.ContainsSource(that, -1, newColumn, -1, columnCount))
						{
							newColumn += shift.ColumnShift;
						}
						else if (shift.ContainsTarget(that, -1, newColumn, -1, columnCount))
						{
							newColumn -= shift.ColumnShift;
						}

						newColumn -= (columnRelative ? column : 0);

						if (newColumn != reference.Column)
						{
							if (expression is CellExpression)
							{
								result = new CellExpression(reference.Row, newColumn, reference.RowRelative, columnRelative);
							}
							else if (expression is RangeExpression)
							{
								result = new RangeExpression(reference.Row, newColumn, reference.RowCount, columnCount, reference.RowRelative, columnRelative);
							}
						}
					}
				}
				else if (expression is ExternalReferenceExpression)
				{
					ExternalReferenceExpression external = (ExternalReferenceExpression)expression;
					DefaultSheetDataModel sourceModel = this.AsSheetModel(external.Source);
					if (sourceModel != null)
					{
						bool rowRelative = external.RowRelative;
						bool columnRelative = external.ColumnRelative;

						if ((row >= 0 || !rowRelative) && (column >= 0 || !columnRelative))
						{
							int j = external.Row + (rowRelative ? row : 0);
							int i = external.Column + (columnRelative ? column : 0);
							int rowCount = external.RowCount;
							int columnCount = external.ColumnCount;
							if (shift.ContainsTarget(that, row, column, 1, 1))
							{
								j -= (rowRelative ? shift.RowShift : 0);
								i -= (columnRelative ? shift.ColumnShift : 0);
							}
							else if (shift.ContainsSource(that, row, column, 1, 1))
							{
								j += (rowRelative ? shift.RowShift : 0);
								i += (columnRelative ? shift.ColumnShift : 0);
							}
							if (shift.ContainsSource(sourceModel, j, i, rowCount, columnCount))
							{
								j += shift.RowShift;
								i += shift.ColumnShift;
							}
							else if (shift.ContainsTarget(sourceModel, j, i, rowCount, columnCount))
							{
								j -= shift.RowShift;
								i -= shift.ColumnShift;
							}

							j -= (rowRelative ? row : 0);
							i -= (columnRelative ? column : 0);

							if (j != external.Row || i != external.Column)
							{
								if (expression is ExternalCellExpression)
								{
									result = new ExternalCellExpression(external.Source, j, i, rowRelative, columnRelative);
								}
								else if (expression is ExternalRangeExpression)
								{
									result = new ExternalRangeExpression(external.Source, j, i, rowCount, columnCount, rowRelative, columnRelative);
								}
							}
						}
						else if ((row >= 0 || !rowRelative) && column == -1)
						{
							int newRow = external.Row + (rowRelative ? row : 0);
							int rowCount = external.RowCount;
							if (shift.ContainsTarget(that, row, -1, 1, -1))
							{
								newRow -= (rowRelative ? shift.RowShift : 0);
							}
							else if (shift.ContainsSource(that, row, -1, 1, -1))
							{
								newRow += (rowRelative ? shift.RowShift : 0);
							}
							if (shift.ContainsSource(sourceModel, newRow, -1, rowCount, -1))
							{
								newRow += shift.RowShift;
							}
							else if (shift.ContainsTarget(sourceModel, newRow, -1, rowCount, -1))
							{
								newRow -= shift.RowShift;
							}

							newRow -= (rowRelative ? row : 0);

							if (newRow != external.Row)
							{
								if (expression is ExternalCellExpression)
								{
									result = new ExternalCellExpression(external.Source, newRow, external.Column, rowRelative, external.ColumnRelative);
								}
								else if (expression is ExternalRangeExpression)
								{
									result = new ExternalRangeExpression(external.Source, newRow, external.Column, rowCount, external.ColumnCount, rowRelative, external.ColumnRelative);
								}
							}
						}
						else if (row == -1 && (column >= 0 || !columnRelative))
						{
							int newColumn = external.Column + (columnRelative ? column : 0);
							int columnCount = external.ColumnCount;
							if (shift.ContainsTarget(that, -1, column, -1, 1))
							{
								newColumn -= (columnRelative ? shift.ColumnShift : 0);
							}
							else if (shift.ContainsSource(that, -1, column, -1, 1))
							{
								newColumn += (columnRelative ? shift.ColumnShift : 0);
							}
							if (shift.ContainsSource(sourceModel, -1, newColumn, -1, columnCount))
							{
								newColumn += shift.ColumnShift;
							}
							else if (shift.ContainsTarget(sourceModel, -1, newColumn, -1, columnCount))
							{
								newColumn -= shift.ColumnShift;
							}

							newColumn -= (columnRelative ? column : 0);

							if (newColumn != external.Column)
							{
								if (expression is ExternalCellExpression)
								{
									result = new ExternalCellExpression(external.Source, external.Row, newColumn, external.RowRelative, columnRelative);
								}
								else if (expression is ExternalRangeExpression)
								{
									result = new ExternalRangeExpression(external.Source, external.Row, newColumn, external.RowCount, columnCount, external.RowRelative, columnRelative);
								}
							}
						}
					}
				}
				else if (expression is ParenthesesExpression)
				{
					ParenthesesExpression parentheses = (ParenthesesExpression)expression;
					Expression arg = this.AdjustExpressionForSwap(that, row, column, parentheses.Arg, shift);
					if (arg != parentheses.Arg)
					{
						result = new ParenthesesExpression(arg);
					}
				}
				else if (expression is UnaryOperatorExpression)
				{
					UnaryOperatorExpression unary = (UnaryOperatorExpression)expression;
					Expression arg = this.AdjustExpressionForSwap(that, row, column, unary.Arg, shift);
					if (arg != unary.Arg)
					{
						result = new UnaryOperatorExpression(unary.Operator, arg);
					}
				}
				else if (expression is BinaryOperatorExpression)
				{
					BinaryOperatorExpression binary = (BinaryOperatorExpression)expression;
					Expression arg0 = this.AdjustExpressionForSwap(that, row, column, binary.Arg0, shift);
					Expression arg1 = this.AdjustExpressionForSwap(that, row, column, binary.Arg1, shift);
					if (arg0 != binary.Arg0 || arg1 != binary.Arg1)
					{
						result = new BinaryOperatorExpression(binary.Operator, arg0, arg1);
					}
				}
				else if (expression is MultiRangeExpression)
				{
					MultiRangeExpression multiRange = (MultiRangeExpression)expression;
					Expression first = this.AdjustExpressionForSwap(that, row, column, multiRange.FirstReference, shift);
					Expression last = this.AdjustExpressionForSwap(that, row, column, multiRange.LastReference, shift);
					if (first != multiRange.FirstReference || last != multiRange.LastReference)
					{
						result = new MultiRangeExpression(first, last);
					}
				}
				else if (expression is FunctionExpression)
				{
					FunctionExpression function = (FunctionExpression)expression;
					Expression[] args = null;
					for (int i = 0; i < function.ArgCount; i++)
					{
						Expression arg = this.AdjustExpressionForSwap(that, row, column, function.GetArg(i), shift);
						if (arg != function.GetArg(i))
						{
							args = new Expression[function.ArgCount];
							args[i] = arg;
							break;
						}
					}
					if (args != null)
					{
						for (int i2 = 0; i2 < function.ArgCount; i2++)
						{
							if (args[i2] == null)
							{
								args[i2] = this.AdjustExpressionForSwap(that, row, column, function.GetArg(i2), shift);
							}
						}
						// Keeps the resolved FunctionInfo when there is one, and otherwise
						// rebuilds the call from its name alone.
						if (function.Function == null)
						{
							result = new FunctionExpression(function.FunctionName, args);
						}
						else
						{
							result = new FunctionExpression(function.Function, args);
						}
					}
				}
				return result;
			}

			/// <summary>
			/// Applies one shift to all defined names and all named formulas, and then to each
			/// queued cell, row and column formula. Each queue is emptied as it is processed.
			/// </summary>
			internal void ApplyShift(DefaultSheetDataModel model, int fromRow, int fromColumn, DefaultSheetDataModel toModel, int toRow, int toColumn, int rowCount, int columnCount)
			{
				RangeShift shift = new RangeShift(model, fromRow, fromColumn, toModel, toRow, toColumn, rowCount, columnCount);
				foreach (DictionaryEntry dictionaryEntry in this.cells)
				{
					NameDefinition name = (NameDefinition)dictionaryEntry.Value;
					// A name has no owning cell, so row and column are -1 and that is null. Plain
					// references are therefore checked against a null sheet, while external
					// references are checked against the sheet they name. A reference relative in
					// both axes matches no case and is kept.
					Expression adjusted = this.AdjustExpressionForSwap(null, -1, -1, name.Expression, shift);
					if (adjusted != name.Expression)
					{
						this.ReplaceNameFormula(name, adjusted);
					}
				}
				foreach (NameDefinition name in this.AllNamedFormulas)
				{
					Expression adjusted = this.AdjustExpressionForSwap(null, -1, -1, name.Expression, shift);
					if (adjusted != name.Expression)
					{
						this.ReplaceNameFormula(name, adjusted);
					}
				}
				while (this.cellFixups != null)
				{
					DefaultSheetDataModel sheet = this.cellFixups.SheetModel;
					int row = this.cellFixups.Row;
					int column = this.cellFixups.Column;
					Expression expression = (Expression)sheet.CellExpressions[row, column];
					if (expression != null)
					{
						sheet.ApplyCellExpression(row, column, this.AdjustExpressionForSwap(sheet, row, column, expression, shift));
					}
					else if (sheet.rowFormulas2[row] != null || sheet.columnFormulas2[column] != null)
					{
						sheet.CollectRangeCells(row, column, 1, 1);
					}
					// The loop ends only if RemovePendingCell takes this entry off the head of the
					// queue; the row and column loops below rely on the same behaviour.
					this.RemovePendingCell(this.cellFixups);
				}
				while (this.dirtyRows != null)
				{
					DefaultSheetDataModel sheet = this.dirtyRows.Sheet;
					int row = this.dirtyRows.RowIndex;
					Expression expression = (Expression)sheet.rowFormulas2[row];
					if (expression != null)
					{
						// Row formulas pass column -1, so the row-only case of
						// AdjustExpressionForSwap applies; column formulas below pass row -1.
						sheet.SetRowExpression(row, this.AdjustExpressionForSwap(sheet, row, -1, expression, shift));
					}
					this.RemovePendingRow(this.dirtyRows);
				}
				while (this.columnFixups != null)
				{
					DefaultSheetDataModel sheet = this.columnFixups.SheetModel;
					int column = this.columnFixups.Column;
					Expression expression = (Expression)sheet.columnFormulas2[column];
					if (expression != null)
					{
						sheet.SetColumnExpression(column, this.AdjustExpressionForSwap(sheet, -1, column, expression, shift));
					}
					this.RemovePendingColumn(this.columnFixups);
				}
			}

			/// <summary>
			/// Adds or replaces by name: a second FunctionInfo with the same Name overwrites the
			/// first. MergeFunctions instead keeps the existing entry.
			/// </summary>
			public void AddFunction(FunctionInfo functionInfo)
			{
				if (functionInfo == null)
				{
					throw new ArgumentNullException("functionInfo");
				}
				this.functions[functionInfo.Name] = functionInfo;
			}

			/// <summary>
			/// Copies in only names not already present, keyed by each definition's Name. Existing
			/// definitions win, and the incoming NameDefinition objects are stored by reference.
			/// </summary>
			internal void MergeNames(Hashtable table)
			{
				foreach (DictionaryEntry dictionaryEntry in table)
				{
					NameDefinition name = (NameDefinition)dictionaryEntry.Value;
					if (!this.cells.Contains(name.Name))
					{
						this.cells.Add(name.Name, name);
					}
				}
			}

			/// <summary>
			/// On a name clash the existing function wins. A null entry throws partway through,
			/// leaving earlier entries already added.
			/// </summary>
			internal void MergeFunctions(Hashtable table)
			{
				foreach (DictionaryEntry dictionaryEntry in table)
				{
					FunctionInfo functionInfo = (FunctionInfo)dictionaryEntry.Value;
					if (functionInfo == null)
					{
						throw new ArgumentNullException("functionInfo");
					}
					if (!this.functions.Contains(functionInfo.Name))
					{
						this.functions.Add(functionInfo.Name, functionInfo);
					}
				}
			}

			/// <summary>
			/// Registers each cell, column, row and name dependent of source on destination,
			/// leaving source's lists as they were. Nothing happens when both are the same object.
			/// </summary>
			private void MoveNameContents(NameDefinition source, NameDefinition destination)
			{
				if (source != destination)
				{
					if (source.cellDependents != null)
					{
						foreach (CellCalc x in source.cellDependents)
						{
							destination.AddCellDependent(x);
						}
					}
					if (source.columnDependents != null)
					{
						foreach (ColumnCalc x in source.columnDependents)
						{
							destination.AddColumnDependent(x);
						}
					}
					if (source.rowDependents != null)
					{
						foreach (RowCalc x in source.rowDependents)
						{
							destination.AddRowDependent(x);
						}
					}
					if (source.nameDependents != null)
					{
						foreach (NameDefinition x in source.nameDependents)
						{
							destination.AddNameDependent(x);
						}
					}
				}
			}

			/// <summary>
			/// An incoming name already pending hands its dependents to the pending entry. A name
			/// already defined hands them to the defined entry, which is then notified and, with
			/// AutoCalculate, recalculated once per such name. Any other incoming definition itself
			/// becomes pending.
			/// </summary>
			internal void MergeNameDefinitions(Hashtable table)
			{
				foreach (DictionaryEntry dictionaryEntry in table)
				{
					NameDefinition source = (NameDefinition)dictionaryEntry.Value;
					if (!this.pendingNames.Contains(source.Name))
					{
						if (!this.cells.Contains(source.Name))
						{
							this.pendingNames.Add(source.Name, source);
						}
						else
						{
							NameDefinition name = (NameDefinition)this.cells[source.Name];
							name.ResetCalcFlags();
							this.MoveNameContents(source, name);
							name.ClearDirtyFlags();
							name.NotifyDependents();
							if (this.AutoCalculate)
							{
								this.Recalculate2();
							}
						}
					}
					else
					{
						NameDefinition pending = (NameDefinition)this.pendingNames[source.Name];
						this.MoveNameContents(source, pending);
					}
				}
			}

			public void RemoveFunction(string functionName)
			{
				// Hashtable.Remove does nothing for an unknown name.
				this.functions.Remove(functionName);
			}

			public void ClearFunctions()
			{
				this.functions.Clear();
			}

			public FunctionInfo GetFunction(string functionName)
			{
				// Hashtable returns null for an unknown name rather than throwing.
				return (FunctionInfo)this.functions[functionName];
			}

			public IEnumerator GetFunctionNames()
			{
				return this.functions.Keys.GetEnumerator();
			}

			/// <summary>
			/// Parses against the current functions, names, sheets and own names, clamping a
			/// negative base row or column to 0 and reading R1C1 when notationStyle says so. If
			/// Parse throws, DefineName is never reached.
			/// </summary>
			public void SetFormula2(string name, string expression, int baseRow, int baseColumn)
			{
				Parser parser = Parser.LocalSupport;
				Expression parsed = parser.Parse(expression, (baseRow > 0) ? baseRow : 0, (baseColumn > 0) ? baseColumn : 0, this.notationStyle == ReferenceStyle.R1C1, this.functions, this.cells, this.sheets, this.ownNames);
				this.DefineName(name, parsed);
			}

			/// <summary>
			/// Removes name from the dependents of every name expr refers to. Local names are
			/// looked up among defined names and then pendingNames; external names are looked up in
			/// the source sheet's model-scope names, then custom name records, then ModelNameTable.
			/// Arguments whose FunctionInfo ignores values are skipped, as in AttachNameReferences,
			/// so both walks visit the same nodes.
			/// </summary>
			internal void DetachNameReferences(Expression expr, NameDefinition name)
			{
				if (expr is NameExpression)
				{
					NameExpression nameExpression = (NameExpression)expr;
					NameDefinition local = this.FindName(nameExpression.Name);
					if (local == null)
					{
						local = (NameDefinition)this.pendingNames[nameExpression.Name];
					}
					if (local != null)
					{
						local.RemoveNameDependent(name);
						return;
					}
				}
				else if (expr is ExternalNameExpression)
				{
					ExternalNameExpression externalName = (ExternalNameExpression)expr;
					DefaultSheetDataModel sourceModel = this.AsSheetModel(externalName.Source);
					NameDefinition definition = null;
					if (sourceModel != null)
					{
						definition = sourceModel.FindModelScopeName(externalName.Name);
						if (definition == null)
						{
							definition = sourceModel.FindCustomNameRecord(externalName.Name);
							if (definition == null)
							{
								definition = (NameDefinition)sourceModel.ModelNameTable[externalName.Name];
							}
						}
						if (definition != null)
						{
							definition.RemoveNameDependent(name);
							return;
						}
					}
				}
				else
				{
					if (expr is UnaryOperatorExpression)
					{
						UnaryOperatorExpression unary = (UnaryOperatorExpression)expr;
						this.DetachNameReferences(unary.Arg, name);
						return;
					}
					if (expr is BinaryOperatorExpression)
					{
						BinaryOperatorExpression binary = (BinaryOperatorExpression)expr;
						this.DetachNameReferences(binary.Arg0, name);
						this.DetachNameReferences(binary.Arg1, name);
						return;
					}
					if (expr is MultiRangeExpression)
					{
						MultiRangeExpression multiRange = (MultiRangeExpression)expr;
						this.DetachNameReferences(multiRange.FirstReference, name);
						this.DetachNameReferences(multiRange.LastReference, name);
						return;
					}
					if (expr is FunctionExpression)
					{
						FunctionExpression function = (FunctionExpression)expr;
						FunctionInfo info = function.Function;
						for (int i = 0; i < function.ArgCount; i++)
						{
							if (info == null || !info.IgnoresValues(i))
							{
								this.DetachNameReferences(function.GetArg(i), name);
							}
						}
						return;
					}
				}
			}

			/// <summary>
			/// Adds name as a dependent of each name expr refers to. An unknown local name gets a
			/// placeholder in pendingNames and an unknown external one gets a placeholder in the
			/// source sheet's ModelNameTable, so a later DefineName can pick the placeholder up
			/// with its dependents.
			/// </summary>
			internal void AttachNameReferences(Expression expr, NameDefinition name)
			{
				if (expr is NameExpression)
				{
					NameExpression nameExpression = (NameExpression)expr;
					NameDefinition local = this.FindName(nameExpression.Name);
					if (local == null)
					{
						local = (NameDefinition)this.pendingNames[nameExpression.Name];
						if (local == null)
						{
							local = new NameDefinition(this, nameExpression.Name);
							this.pendingNames.Add(nameExpression.Name, local);
						}
					}
					if (local != null)
					{
						local.AddNameDependent(name);
						return;
					}
				}
				else if (expr is ExternalNameExpression)
				{
					ExternalNameExpression externalName = (ExternalNameExpression)expr;
					DefaultSheetDataModel sourceModel = this.AsSheetModel(externalName.Source);
					NameDefinition definition = null;
					if (sourceModel != null)
					{
						definition = sourceModel.FindModelScopeName(externalName.Name);
						if (definition == null)
						{
							definition = sourceModel.FindCustomNameRecord(externalName.Name);
							if (definition == null)
							{
								definition = (NameDefinition)sourceModel.ModelNameTable[externalName.Name];
								if (definition == null)
								{
									definition = new NameDefinition(sourceModel, externalName.Name);
									sourceModel.ModelNameTable.Add(externalName.Name, definition);
								}
							}
						}
						if (definition != null)
						{
							definition.AddNameDependent(name);
							return;
						}
					}
				}
				else
				{
					if (expr is UnaryOperatorExpression)
					{
						UnaryOperatorExpression unary = (UnaryOperatorExpression)expr;
						this.AttachNameReferences(unary.Arg, name);
						return;
					}
					if (expr is BinaryOperatorExpression)
					{
						BinaryOperatorExpression binary = (BinaryOperatorExpression)expr;
						this.AttachNameReferences(binary.Arg0, name);
						this.AttachNameReferences(binary.Arg1, name);
						return;
					}
					if (expr is MultiRangeExpression)
					{
						MultiRangeExpression multiRange = (MultiRangeExpression)expr;
						this.AttachNameReferences(multiRange.FirstReference, name);
						this.AttachNameReferences(multiRange.LastReference, name);
						return;
					}
					if (expr is FunctionExpression)
					{
						FunctionExpression function = (FunctionExpression)expr;
						FunctionInfo info = function.Function;
						for (int i = 0; i < function.ArgCount; i++)
						{
							if (info == null || !info.IgnoresValues(i))
							{
								this.AttachNameReferences(function.GetArg(i), name);
							}
						}
						return;
					}
				}
			}

			/// <summary>
			/// Names that differ only in case, such as Tax and TAX, return false with no change.
			/// The method also returns false when newName is already defined or oldName is not.
			/// When newName is in ownNames it throws instead.
			/// </summary>
			public bool RenameName(string oldName, string newName)
			{
				if (string.Compare(oldName, newName, true) != 0)
				{
					if (this.ownNames[newName] != null)
					{
						throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ITableModelSupport.NameExist"));
					}
					NameDefinition existing = (NameDefinition)this.cells[newName];
					if (existing == null)
					{
						NameDefinition definition = (NameDefinition)this.cells[oldName];
						if (definition != null)
						{
							definition.ResetCalcFlags();
							definition.Name = newName;
							this.cells.Remove(oldName);
							this.cells.Add(newName, definition);
							// A placeholder for newName holds formulas already waiting on that
							// name. It is reconciled with the renamed definition and then dropped
							// from pendingNames.
							NameDefinition pending = (NameDefinition)this.pendingNames[newName];
							if (pending != null)
							{
								pending.AdjustDependentExpressions();
								pending.ReattachToSheets(this.sheets);
								definition.DetachFromSheets(pending, this.sheets);
								this.pendingNames.Remove(newName);
							}
							definition.RefreshCustomDependents();
							definition.ClearDirtyFlags();
							definition.NotifyDependents();
							if (this.AutoCalculate)
							{
								this.Recalculate2();
							}
							return true;
						}
					}
				}
				return false;
			}

			/// <summary>
			/// Reuses an existing definition, or promotes a pending placeholder so formulas already
			/// using the name keep their link; otherwise it creates a new one. Throws when the name
			/// is one of ownNames.
			/// </summary>
			public void DefineName(string name, Expression expression)
			{
				if (this.ownNames[name] != null)
				{
					throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ITableModelSupport.NameExist"));
				}
				NameDefinition definition = (NameDefinition)this.cells[name];
				if (definition == null)
				{
					definition = (NameDefinition)this.pendingNames[name];
					if (definition == null)
					{
						definition = new NameDefinition(this, name);
						this.cells.Add(name, definition);
					}
					else
					{
						this.pendingNames.Remove(name);
						this.cells.Add(name, definition);
					}
				}
				definition.AdjustDependentExpressions();
				definition.ReattachToSheets(this.sheets);
				definition.ResetCalcFlags();
				// Detaching must see the old expression, so it runs before the assignment; the
				// dependency lists then reflect only the new formula.
				this.DetachNameReferences(definition.Expression, definition);
				definition.Expression = expression;
				this.AttachNameReferences(definition.Expression, definition);
				definition.ClearDirtyFlags();
				definition.NotifyDependents();
				if (this.AutoCalculate)
				{
					this.Recalculate2();
				}
			}

			/// <summary>
			/// The definition moves back to pendingNames with no expression rather than being
			/// dropped, so its dependents keep a placeholder they can rebind to on redefinition.
			/// Recalculation runs with AutoCalculate even for an unknown name.
			/// </summary>
			public void UndefineName(string name)
			{
				NameDefinition definition = (NameDefinition)this.cells[name];
				if (definition != null)
				{
					definition.ResetCalcFlags();
					this.DetachNameReferences(definition.Expression, definition);
					definition.Expression = null;
					this.cells.Remove(name);
					this.pendingNames.Add(name, definition);
					definition.AdjustDependentExpressions();
					definition.RebindDependents();
					definition.NotifyDependents();
				}
				if (this.AutoCalculate)
				{
					this.Recalculate2();
				}
			}

			public void ClearNames()
			{
				Hashtable names = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
				// The loop walks a clone because entries are removed from cells inside it, and
				// removing from the table being enumerated would break the enumeration. Each name
				// is undefined as in UndefineName, and one recalculation follows at the end.
				names = (Hashtable)this.cells.Clone();
				foreach (string str in names.Keys)
				{
					NameDefinition definition = (NameDefinition)this.cells[str];
					if (definition != null)
					{
						definition.ResetCalcFlags();
						this.DetachNameReferences(definition.Expression, definition);
						definition.Expression = null;
						this.pendingNames.Add(str, definition);
						this.cells.Remove(definition.Name);
						definition.AdjustDependentExpressions();
						definition.RebindDependents();
						definition.NotifyDependents();
					}
				}
				this.cells.Clear();
				if (this.AutoCalculate)
				{
					this.Recalculate2();
				}
			}

			/// <summary>
			/// Unparses against the base cell, clamping negatives to 0, in R1C1 when
			/// ReferenceNotation says so.
			/// </summary>
			public string GetFormulaText(string name, int baseRow, int baseColumn)
			{
				Parser parser = Parser.LocalSupport;
				Expression expr = this.GetNameExpression(name);
				return parser.Unparse(expr, (baseRow > 0) ? baseRow : 0, (baseColumn > 0) ? baseColumn : 0, this.ReferenceNotation == ReferenceStyle.R1C1);
			}

			/// <summary>
			/// Only defined names are returned; a pending placeholder gives null, as an unknown
			/// name does.
			/// </summary>
			public Expression GetNameExpression(string name)
			{
				NameDefinition definition = (NameDefinition)this.cells[name];
				if (definition == null)
				{
					return null;
				}
				return definition.Expression;
			}

			/// <summary>
			/// Returns false with no change when oldName isn't defined; pending placeholders aren't
			/// searched.
			/// </summary>
			public bool SetNameDescription(string oldName, string newDescription)
			{
				NameDefinition definition = this.FindName(oldName);
				if (definition != null)
				{
					definition.Description = newDescription;
					return true;
				}
				return false;
			}

			/// <summary>
			/// An unknown name gives string.Empty rather than null.
			/// </summary>
			public string GetNameDescription(string name)
			{
				NameDefinition definition = this.FindName(name);
				if (definition != null)
				{
					return definition.Description;
				}
				return string.Empty;
			}

			internal NameDefinition FindName(string name)
			{
				return (NameDefinition)this.cells[name];
			}

			/// <summary>
			/// The enumerator reads the live table, so defining, undefining or renaming a name
			/// while it is in use invalidates it.
			/// </summary>
			public IEnumerator GetNameKeys()
			{
				return this.cells.Keys.GetEnumerator();
			}
		}
	}
}
