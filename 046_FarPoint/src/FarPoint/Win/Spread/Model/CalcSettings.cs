/*
 * Rewrites parsed formula trees when sheet columns are inserted or table columns shift or are
 * reordered. Every rewrite method recurses through parentheses, unary, binary, multi-range and
 * function nodes, builds a new node only when a child comes back as a different instance, and
 * otherwise returns the original object. Callers detect a change by comparing references.
 * AdjustExpressionForColumnInsert moves cell and range references, including external ones.
 * AdjustTableReference, ShiftTableReference and RebindTableReference rewrite table-column indices,
 * and RebindTableReference needs a snapshot from CaptureTableColumns first. UpdateAllReferences
 * runs the insert adjustment over names and then drains the pending cell, row and column lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using FarPoint.CalcEngine;
namespace FarPoint.Win.Spread.Model
{
	public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IChangeRangeInfo
	{
		internal partial class CalcSettings
		{
			/// <summary>
			/// Relative column offsets are measured from the host column, so they are made absolute
			/// with column, adjusted, and then made relative again. Absolute references are
			/// adjusted directly. A rebuilt node comes back only when the column or count moved.
			/// Otherwise the same instance is returned, and callers rely on that.
			/// </summary>
			internal Expression AdjustExpressionForColumnInsert(DefaultSheetDataModel sheet, int row, int column, Expression expression, ISheetDataModel changedSheet, int changedColumn, int count)
			{
				Expression result = expression;
				if(expression is ReferenceExpression)
				{
					ReferenceExpression reference = (ReferenceExpression)expression;
					DefaultSheetDataModel owner = sheet;
					bool relative = reference.ColumnRelative;
					// A relative reference with a negative host column has no base to measure
					// from, so it is left as is. Row formulas and names are passed -1 here.
					if(column >= 0 || !relative)
					{
						int newColumn = reference.Column + (relative ? column : 0);
						int newCount = reference.ColumnCount;
						// If the inserted block lies wholly left of the host, subtracting count
						// measures the offset from the host's unshifted column. Example: host at
						// 10, relative Column -3, insert of 2 at column 5. Since 5+2 <= 10, 7
						// becomes 5. Then 5 <= 5 shifts it to 7, and 7-10 gives -3 again.
						if(changedSheet == sheet && changedColumn + count <= column)
						{
							newColumn -= relative ? count : 0;
						}
						// An insert at or before the start moves the reference, an insert inside
						// it widens the count, and an insert past its end changes nothing.
						// Example: an absolute range at 3 with count 5 and 2 columns inserted at 5
						// grows to count 7. Inserting at 2 instead moves its start to 5.
						if(changedSheet == owner && changedColumn < newColumn + newCount)
						{
							if(changedColumn <= newColumn)
							{
								newColumn += count;
							}
							else
							{
								newCount += count;
							}
						}
						newColumn -= relative ? column : 0;
						// Only cell and range nodes are rebuilt. Any other reference type keeps
						// its original node even when the numbers moved.
						if(newColumn != reference.Column || newCount != reference.ColumnCount)
						{
							if(expression is CellExpression)
							{
								result = new CellExpression(reference.Row, newColumn, reference.RowRelative, relative);
							}
							else if(expression is RangeExpression)
							{
								result = new RangeExpression(reference.Row, newColumn, reference.RowCount, newCount, reference.RowRelative, relative);
							}
						}
					}
				}
				else if(expression is ExternalReferenceExpression)
				{
					ExternalReferenceExpression external = (ExternalReferenceExpression)expression;
					// The referenced sheet comes from the external source. When it does not
					// resolve to a sheet model, the reference is returned untouched.
					DefaultSheetDataModel externalSheet = AsSheetModel(external.Source);
					if(externalSheet != null)
					{
						bool externalRelative = external.ColumnRelative;
						if(column >= 0 || !externalRelative)
						{
							int externalColumn = external.Column + (externalRelative ? column : 0);
							int externalCount = external.ColumnCount;
							// The host-shift test still compares against the formula's own sheet,
							// while the move test below compares against the referenced sheet.
							if(changedSheet == sheet && changedColumn + count <= column)
							{
								externalColumn -= externalRelative ? count : 0;
							}
							if(changedSheet == externalSheet && changedColumn < externalColumn + externalCount)
							{
								if(changedColumn <= externalColumn)
								{
									externalColumn += count;
								}
								else
								{
									externalCount += count;
								}
							}
							externalColumn -= externalRelative ? column : 0;
							if(externalColumn != external.Column || externalCount != external.ColumnCount)
							{
								if(expression is ExternalCellExpression)
								{
									result = new ExternalCellExpression(external.Source, external.Row, externalColumn, external.RowRelative, externalRelative);
								}
								else if(expression is ExternalRangeExpression)
								{
									result = new ExternalRangeExpression(external.Source, external.Row, externalColumn, external.RowCount, externalCount, external.RowRelative, externalRelative);
								}
							}
						}
					}
				}
				else if(expression is ParenthesesExpression)
				{
					ParenthesesExpression paren = (ParenthesesExpression)expression;
					Expression parenArg = AdjustExpressionForColumnInsert(sheet, row, column, paren.Arg, changedSheet, changedColumn, count);
					// A parenthesised node is recreated only when its inner expression changed.
					if(parenArg != paren.Arg)
					{
						result = new ParenthesesExpression(parenArg);
					}
				}
				else if(expression is UnaryOperatorExpression)
				{
					UnaryOperatorExpression unary = (UnaryOperatorExpression)expression;
					Expression unaryArg = AdjustExpressionForColumnInsert(sheet, row, column, unary.Arg, changedSheet, changedColumn, count);
					if(unaryArg != unary.Arg)
					{
						result = new UnaryOperatorExpression(unary.Operator, unaryArg);
					}
				}
				else if(expression is BinaryOperatorExpression)
				{
					BinaryOperatorExpression binary = (BinaryOperatorExpression)expression;
					Expression left = AdjustExpressionForColumnInsert(sheet, row, column, binary.Arg0, changedSheet, changedColumn, count);
					Expression right = AdjustExpressionForColumnInsert(sheet, row, column, binary.Arg1, changedSheet, changedColumn, count);
					if(left != binary.Arg0 || right != binary.Arg1)
					{
						result = new BinaryOperatorExpression(binary.Operator, left, right);
					}
				}
				else if(expression is MultiRangeExpression)
				{
					MultiRangeExpression multi = (MultiRangeExpression)expression;
					Expression first = AdjustExpressionForColumnInsert(sheet, row, column, multi.FirstReference, changedSheet, changedColumn, count);
					Expression last = AdjustExpressionForColumnInsert(sheet, row, column, multi.LastReference, changedSheet, changedColumn, count);
					if(first != multi.FirstReference || last != multi.LastReference)
					{
						result = new MultiRangeExpression(first, last);
					}
				}
				else if(expression is FunctionExpression)
				{
					FunctionExpression function = (FunctionExpression)expression;
					Expression[] args = null;
					// The scan stops at the first argument that changes, and only then is an array
					// allocated. A function whose arguments all come back unchanged keeps its
					// original node with no allocation.
					for(int i = 0; i < function.ArgCount; i++)
					{
						Expression arg = AdjustExpressionForColumnInsert(sheet, row, column, function.GetArg(i), changedSheet, changedColumn, count);
						if(arg != function.GetArg(i))
						{
							args = new Expression[function.ArgCount];
							args[i] = arg;
							break;
						}
					}
					if(args != null)
					{
						// Every slot except the one already filled is computed here. Arguments
						// before that slot are adjusted a second time.
						for(int j = 0; j < function.ArgCount; j++)
						{
							if(args[j] == null)
							{
								args[j] = AdjustExpressionForColumnInsert(sheet, row, column, function.GetArg(j), changedSheet, changedColumn, count);
							}
						}
						// A node with no resolved function is rebuilt by its name, so an
						// unresolved call stays unresolved.
						if(function.Function == null)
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
			/// Gathers the values of every sheet's modelScopeNames into a new list on each read.
			/// Callers therefore iterate a copy rather than the dictionaries.
			/// </summary>
			internal List<NameDefinition> AllNamedFormulas
			{
				get
				{
					List<NameDefinition> result = new List<NameDefinition>();
					foreach(DefaultSheetDataModel model in sheets)
					{
						foreach(DictionaryEntry entry in model.modelScopeNames)
						{
							result.Add((NameDefinition)entry.Value);
						}
					}
					return result;
				}
			}
			/// <summary>
			/// Shifts table-column indices of references to the given table after count columns are
			/// inserted at sheet column column. The indices move right when the insert is at or
			/// before the first referenced column, and the range widens when the insert falls
			/// inside it.
			/// </summary>
			private Expression AdjustTableReference(DefaultSheetDataModel sheet, Expression expression, ITableRange table, int column, int count)
			{
				Expression result = expression;
				if(expression is ParenthesesExpression)
				{
					ParenthesesExpression paren = (ParenthesesExpression)expression;
					Expression parenArg = AdjustTableReference(sheet, paren.Arg, table, column, count);
					if(parenArg != paren.Arg)
					{
						result = new ParenthesesExpression(parenArg);
					}
				}
				else if(expression is UnaryOperatorExpression)
				{
					UnaryOperatorExpression unary = (UnaryOperatorExpression)expression;
					Expression unaryArg = AdjustTableReference(sheet, unary.Arg, table, column, count);
					if(unaryArg != unary.Arg)
					{
						result = new UnaryOperatorExpression(unary.Operator, unaryArg);
					}
				}
				else if(expression is BinaryOperatorExpression)
				{
					BinaryOperatorExpression binary = (BinaryOperatorExpression)expression;
					Expression left = AdjustTableReference(sheet, binary.Arg0, table, column, count);
					Expression right = AdjustTableReference(sheet, binary.Arg1, table, column, count);
					if(left != binary.Arg0 || right != binary.Arg1)
					{
						result = new BinaryOperatorExpression(binary.Operator, left, right);
					}
				}
				else if(expression is MultiRangeExpression)
				{
					MultiRangeExpression multi = (MultiRangeExpression)expression;
					Expression first = AdjustTableReference(sheet, multi.FirstReference, table, column, count);
					Expression last = AdjustTableReference(sheet, multi.LastReference, table, column, count);
					if(first != multi.FirstReference || last != multi.LastReference)
					{
						result = new MultiRangeExpression(first, last);
					}
				}
				else if(expression is FunctionExpression)
				{
					FunctionExpression function = (FunctionExpression)expression;
					Expression[] args = null;
					for(int i = 0; i < function.ArgCount; i++)
					{
						Expression arg = AdjustTableReference(sheet, function.GetArg(i), table, column, count);
						if(arg != function.GetArg(i))
						{
							args = new Expression[function.ArgCount];
							args[i] = arg;
							break;
						}
					}
					if(args != null)
					{
						for(int j = 0; j < function.ArgCount; j++)
						{
							if(args[j] == null)
							{
								args[j] = AdjustTableReference(sheet, function.GetArg(j), table, column, count);
							}
						}
						if(function.Function == null)
						{
							result = new FunctionExpression(function.FunctionName, args);
						}
						else
						{
							result = new FunctionExpression(function.Function, args);
						}
					}
				}
				else if(expression is TableReferenceExpression)
				{
					TableReferenceExpression tableReference = (TableReferenceExpression)expression;
					ITableRange referenced = tableReference.TableData as ITableRange;
					// References to any other table are returned untouched.
					if(referenced != table)
					{
						return expression;
					}
					if(referenced != null && ownNames[referenced.Name] != null || referenced.Columns.Count >= 1)
					{
						DefaultSheetDataModel tableSheet = AsSheetModel(referenced.DataSource);
						if(tableSheet != null)
						{
							// Sheet column is turned into an index relative to the table's first
							// column, to match the reference indices.
							column -= table.FirstColumnIndex;
							int firstIndex = tableReference.FirstColumnIndex;
							int lastIndex = tableReference.LastColumnIndex;
							// An index of -1 means that end is absent. With both ends absent no
							// column is named, so nothing moves.
							if(firstIndex == -1 && lastIndex == -1)
							{
								return expression;
							}
							int low = System.Math.Min(firstIndex, lastIndex);
							int high = System.Math.Max(firstIndex, lastIndex);
							int startShift = 0;
							int endShift = 0;
							// A reference with only one index set is treated as a single column at
							// that index.
							if(high > -1 && low == -1)
							{
								low = high;
							}
							// Example: the table starts at sheet column 4 and 2 columns are
							// inserted at 6, giving relative column 2. A reference [3..5] becomes
							// [5..7], and [1..3] widens to [1..5]. A single column 3 with last -1
							// becomes 5 and keeps last at -1.
							if(column <= low)
							{
								startShift += count;
								endShift += lastIndex > -1 ? count : 0;
							}
							else
							{
								if(column > high)
								{
									return expression;
								}
								if(column > low)
								{
									endShift += count;
								}
								else
								{
									return new ErrorExpression(CalcError.Reference);
								}
							}
							// In a reversed reference the first index is the high end, so it takes
							// the end shift and the last index takes the start shift.
							if(firstIndex > lastIndex && lastIndex != -1)
							{
								firstIndex += endShift;
								lastIndex += startShift;
							}
							else
							{
								firstIndex += startShift;
								lastIndex += endShift;
							}
							result = new TableReferenceExpression(referenced, tableReference.Keyword, tableReference.HasSpaceAfterFirstKeyword, tableReference.HasSpaceBefore, firstIndex, lastIndex);
						}
						else
						{
							result = new ErrorExpression(CalcError.Reference);
						}
					}
					else
					{
						result = new ErrorExpression(CalcError.Reference);
					}
				}
				return result;
			}
			/// <summary>
			/// Snapshots the source of each current table column, in order, into tableColumns.
			/// RebindTableReference uses it to map old indices to columns. It replaces any earlier
			/// snapshot.
			/// </summary>
			internal void CaptureTableColumns(ITableRange table)
			{
				tableColumns.Clear();
				for(int count = table.Columns.Count, i = 0; i < count; i++)
				{
					tableColumns.Add(table.Columns[i].Source);
				}
			}
			/// <summary>
			/// Empties the snapshot. RebindTableReference throws until CaptureTableColumns fills it
			/// again.
			/// </summary>
			internal void ClearTableColumns()
			{
				tableColumns.Clear();
			}
			/// <summary>
			/// Maps each index in a reference to the given table through the snapshot. It takes the
			/// column at the old index, then looks up that column's name in the table's current
			/// order.
			/// </summary>
			private Expression RebindTableReference(DefaultSheetDataModel sheet, Expression expression, ITableRange table)
			{
				if(tableColumns.Count == 0)
				{
					throw new Exception();
				}
				Expression result = expression;
				if(expression is ParenthesesExpression)
				{
					ParenthesesExpression paren = (ParenthesesExpression)expression;
					Expression parenArg = RebindTableReference(sheet, paren.Arg, table);
					if(parenArg != paren.Arg)
					{
						result = new ParenthesesExpression(parenArg);
					}
				}
				else if(expression is UnaryOperatorExpression)
				{
					UnaryOperatorExpression unary = (UnaryOperatorExpression)expression;
					Expression unaryArg = RebindTableReference(sheet, unary.Arg, table);
					if(unaryArg != unary.Arg)
					{
						result = new UnaryOperatorExpression(unary.Operator, unaryArg);
					}
				}
				else if(expression is BinaryOperatorExpression)
				{
					BinaryOperatorExpression binary = (BinaryOperatorExpression)expression;
					Expression left = RebindTableReference(sheet, binary.Arg0, table);
					Expression right = RebindTableReference(sheet, binary.Arg1, table);
					if(left != binary.Arg0 || right != binary.Arg1)
					{
						result = new BinaryOperatorExpression(binary.Operator, left, right);
					}
				}
				else if(expression is MultiRangeExpression)
				{
					MultiRangeExpression multi = (MultiRangeExpression)expression;
					Expression first = RebindTableReference(sheet, multi.FirstReference, table);
					Expression last = RebindTableReference(sheet, multi.LastReference, table);
					if(first != multi.FirstReference || last != multi.LastReference)
					{
						result = new MultiRangeExpression(first, last);
					}
				}
				else if(expression is FunctionExpression)
				{
					FunctionExpression function = (FunctionExpression)expression;
					Expression[] args = null;
					for(int i = 0; i < function.ArgCount; i++)
					{
						Expression arg = RebindTableReference(sheet, function.GetArg(i), table);
						if(arg != function.GetArg(i))
						{
							args = new Expression[function.ArgCount];
							args[i] = arg;
							break;
						}
					}
					if(args != null)
					{
						for(int j = 0; j < function.ArgCount; j++)
						{
							if(args[j] == null)
							{
								args[j] = RebindTableReference(sheet, function.GetArg(j), table);
							}
						}
						if(function.Function == null)
						{
							result = new FunctionExpression(function.FunctionName, args);
						}
						else
						{
							result = new FunctionExpression(function.Function, args);
						}
					}
				}
				else if(expression is TableReferenceExpression)
				{
					TableReferenceExpression tableReference = (TableReferenceExpression)expression;
					if(table == null || tableReference.TableData == null || table != tableReference.TableData)
					{
						return expression;
					}
					ITableRange referenced = tableReference.TableData as ITableRange;
					if(referenced != table)
					{
						return expression;
					}
					if(referenced != null && ownNames[referenced.Name] != null || referenced.Columns.Count >= 1)
					{
						DefaultSheetDataModel tableSheet = AsSheetModel(referenced.DataSource);
						if(tableSheet != null)
						{
							int firstIndex = tableReference.FirstColumnIndex;
							int lastIndex = tableReference.LastColumnIndex;
							if(firstIndex == -1 && lastIndex == -1)
							{
								return expression;
							}
							int low = System.Math.Min(firstIndex, lastIndex);
							int high = System.Math.Max(firstIndex, lastIndex);
							if(high > -1 && low == -1)
							{
								low = high;
							}
							// An index beyond the snapshot has no column to map, so the reference
							// becomes #REF.
							if(high >= tableColumns.Count || high >= tableColumns.Count)
							{
								return new ErrorExpression(CalcError.Reference);
							}
							// Example: snapshot [A,B,C] and reference [1..2] give B and C. If the
							// table is now [C,A,B], the result is [2..0].
							ITableDataColumn lowColumn = tableColumns[low];
							int newFirst = table.GetColumnIndex(lowColumn.Name);
							int newLast = newFirst;
							// A single-column reference, including one with an absent end, gets
							// the same index for both ends.
							if(high != low)
							{
								ITableDataColumn highColumn = tableColumns[high];
								newLast = table.GetColumnIndex(highColumn.Name);
							}
							result = new TableReferenceExpression(referenced, tableReference.Keyword, tableReference.HasSpaceAfterFirstKeyword, tableReference.HasSpaceBefore, newFirst, newLast);
						}
						else
						{
							result = new ErrorExpression(CalcError.Reference);
						}
					}
					else
					{
						result = new ErrorExpression(CalcError.Reference);
					}
				}
				return result;
			}
			/// <summary>
			/// Delegates to TableUtils.ConvertTableReferences, passing false for its fifth
			/// argument.
			/// </summary>
			internal Expression ConvertTableToRange(ISheetDataModel sheet, int row, int column, Expression expression, ITableRange table, ConvertTableToRangeEventArgs args, bool option, bool option2)
			{
				return TableUtils.ConvertTableReferences(sheet, row, column, expression, false, table, args, option, option2);
			}
			/// <summary>
			/// Moves references to the given table left by count when columns column through
			/// column+count-1 lie before them. They shrink when that span is strictly inside, and
			/// they become #REF when the span touches either referenced end. Columns past the high
			/// end leave them alone.
			/// </summary>
			internal Expression ShiftTableReference(ISheetDataModel sheet, Expression expression, ITableRange table, int column, int count)
			{
				Expression result = expression;
				if(expression is ParenthesesExpression)
				{
					ParenthesesExpression paren = (ParenthesesExpression)expression;
					Expression parenArg = ShiftTableReference(sheet, paren.Arg, table, column, count);
					if(parenArg != paren.Arg)
					{
						result = new ParenthesesExpression(parenArg);
					}
				}
				else if(expression is UnaryOperatorExpression)
				{
					UnaryOperatorExpression unary = (UnaryOperatorExpression)expression;
					Expression unaryArg = ShiftTableReference(sheet, unary.Arg, table, column, count);
					if(unaryArg != unary.Arg)
					{
						result = new UnaryOperatorExpression(unary.Operator, unaryArg);
					}
				}
				else if(expression is BinaryOperatorExpression)
				{
					BinaryOperatorExpression binary = (BinaryOperatorExpression)expression;
					Expression left = ShiftTableReference(sheet, binary.Arg0, table, column, count);
					Expression right = ShiftTableReference(sheet, binary.Arg1, table, column, count);
					if(left != binary.Arg0 || right != binary.Arg1)
					{
						result = new BinaryOperatorExpression(binary.Operator, left, right);
					}
				}
				else if(expression is MultiRangeExpression)
				{
					MultiRangeExpression multi = (MultiRangeExpression)expression;
					Expression first = ShiftTableReference(sheet, multi.FirstReference, table, column, count);
					Expression last = ShiftTableReference(sheet, multi.LastReference, table, column, count);
					if(first != multi.FirstReference || last != multi.LastReference)
					{
						result = new MultiRangeExpression(first, last);
					}
				}
				else if(expression is FunctionExpression)
				{
					FunctionExpression function = (FunctionExpression)expression;
					Expression[] args = null;
					for(int i = 0; i < function.ArgCount; i++)
					{
						Expression arg = ShiftTableReference(sheet, function.GetArg(i), table, column, count);
						if(arg != function.GetArg(i))
						{
							args = new Expression[function.ArgCount];
							args[i] = arg;
							break;
						}
					}
					if(args != null)
					{
						for(int j = 0; j < function.ArgCount; j++)
						{
							if(args[j] == null)
							{
								args[j] = ShiftTableReference(sheet, function.GetArg(j), table, column, count);
							}
						}
						if(function.Function == null)
						{
							result = new FunctionExpression(function.FunctionName, args);
						}
						else
						{
							result = new FunctionExpression(function.Function, args);
						}
					}
				}
				else if(expression is TableReferenceExpression)
				{
					TableReferenceExpression tableReference = (TableReferenceExpression)expression;
					ITableRange referenced = tableReference.TableData as ITableRange;
					if(referenced != table)
					{
						return expression;
					}
					// Converts the sheet column to a table-relative index.
					column -= referenced.FirstColumnIndex;
					if(referenced != null && ownNames[referenced.Name] != null)
					{
						DefaultSheetDataModel tableSheet = AsSheetModel(referenced.DataSource);
						if(tableSheet != null)
						{
							int firstIndex = tableReference.FirstColumnIndex;
							int lastIndex = tableReference.LastColumnIndex;
							if(firstIndex == -1 && lastIndex == -1)
							{
								return expression;
							}
							int low = System.Math.Min(firstIndex, lastIndex);
							int high = System.Math.Max(firstIndex, lastIndex);
							int startShift = 0;
							int endShift = 0;
							if(high > -1 && low == -1)
							{
								low = high;
							}
							// Example: table first column 2 and 1 column at sheet column 3, giving
							// relative column 1. A reference [2..4] becomes [1..3], [0..4] shrinks
							// to [0..3], and [1..4] becomes #REF.
							if(column + count - 1 < low)
							{
								startShift -= count;
								endShift -= tableReference.LastColumnIndex > -1 ? count : 0;
							}
							else
							{
								if(column > high)
								{
									return expression;
								}
								// The span must start after the low end and finish before the high
								// end. Otherwise it overlaps an end column.
								if(column > low && (column + count - 1) < high)
								{
									endShift -= count;
								}
								else
								{
									return new ErrorExpression(CalcError.Reference);
								}
							}
							if(firstIndex > lastIndex && lastIndex != -1)
							{
								firstIndex += endShift;
								lastIndex += startShift;
							}
							else
							{
								firstIndex += startShift;
								lastIndex += endShift;
							}
							result = new TableReferenceExpression(referenced, tableReference.Keyword, tableReference.HasSpaceAfterFirstKeyword, tableReference.HasSpaceBefore, firstIndex, lastIndex);
						}
						else
						{
							result = new ErrorExpression(CalcError.Reference);
						}
					}
					else
					{
						result = new ErrorExpression(CalcError.Reference);
					}
				}
				return result;
			}
			/// <summary>
			/// Applies a column insertion of count at column on sheet everywhere formulas are kept.
			/// It starts with names, using no host sheet and -1 positions, and updates a name only
			/// when a new expression came back.
			/// </summary>
			internal void UpdateAllReferences(DefaultSheetDataModel sheet, int column, int count)
			{
				foreach(DictionaryEntry entry in cells) 
				{
					NameDefinition name = (NameDefinition)entry.Value;
					// With a null sheet, the same-sheet tests in the adjustment hold only if
					// changedSheet is also null.
					Expression adjusted = AdjustExpressionForColumnInsert(null, -1, -1, name.Expression, sheet, column, count);
					if(adjusted != name.Expression)
					{
						ReplaceNameFormula(name, adjusted);
					}
				}
				foreach(NameDefinition named in AllNamedFormulas) 
				{
					Expression namedAdjusted = AdjustExpressionForColumnInsert(null, -1, -1, named.Expression, sheet, column, count);
					if(namedAdjusted != named.Expression)
					{
						ReplaceNameFormula(named, namedAdjusted);
					}
				}
				// Each loop runs until its list head is null. It relies on the RemovePending call
				// to advance the head, or it would not end.
				while(cellFixups != null) 
				{
					DefaultSheetDataModel cellSheet = cellFixups.SheetModel;
					int cellRow = cellFixups.Row;
					int cellColumn = cellFixups.Column;
					Expression cellFormula = (Expression)cellSheet.CellExpressions[cellRow, cellColumn];
					if(cellFormula != null)
					{
						// The cell's formula is reapplied with its own position as host, even when
						// the adjustment returned the same expression.
						cellSheet.ApplyCellExpression(cellRow, cellColumn, AdjustExpressionForColumnInsert(cellSheet, cellRow, cellColumn, cellFormula, sheet, column, count));
					}
					else if(cellSheet.rowFormulas2[cellRow] != null || cellSheet.columnFormulas2[cellColumn] != null)
					{
						cellSheet.CollectRangeCells(cellRow, cellColumn, 1, 1);
					}
					RemovePendingCell(cellFixups);
				}
				while(dirtyRows != null) 
				{
					DefaultSheetDataModel rowSheet = dirtyRows.Sheet;
					int rowIndex = dirtyRows.RowIndex;
					Expression rowFormula = (Expression)rowSheet.rowFormulas2[rowIndex];
					if(rowFormula != null)
					{
						// A row formula has no host column, so only its absolute column references
						// move.
						rowSheet.SetRowExpression(rowIndex, AdjustExpressionForColumnInsert(rowSheet, rowIndex, -1, rowFormula, sheet, column, count));
					}
					RemovePendingRow(dirtyRows);
				}
				while(columnFixups != null) 
				{
					DefaultSheetDataModel columnSheet = columnFixups.SheetModel;
					int columnIndex = columnFixups.Column;
					Expression columnFormula = (Expression)columnSheet.columnFormulas2[columnIndex];
					if(columnFormula != null)
					{
						// A column formula is adjusted with its column as host and no host row.
						columnSheet.SetColumnExpression(columnIndex, AdjustExpressionForColumnInsert(columnSheet, -1, columnIndex, columnFormula, sheet, column, count));
					}
					RemovePendingColumn(columnFixups);
				}
			}
		}
	}
}
