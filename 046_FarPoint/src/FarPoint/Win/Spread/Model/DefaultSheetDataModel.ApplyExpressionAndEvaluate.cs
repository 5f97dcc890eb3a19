/*
 * Walks a parsed formula tree and removes the dependency links that a formula owner has registered
 * on the cells, rows, columns, names and tables the formula references. The owner can be a cell, a
 * whole row, a whole column or a CalcLink. ApplyExpressionToRange recurses through parentheses,
 * operators, function arguments, names and multi-range expressions. At each reference it resolves
 * relative offsets against the owner's position and unhooks the owner from the referenced states,
 * which may belong to another sheet model. The shared bindingQueueCopy holds the names currently
 * being expanded, so names that refer to each other end the recursion. The Notify and Reset
 * helpers pass each stored formula in a range to SetFormulaExpression or MarkExpression,
 * ContainsSubtotal finds subtotal functions in a formula, and the Evaluate wrappers forward to
 * EvaluateExpression2 with fixed arguments.
 */
using FarPoint.CalcEngine;
using System;
namespace FarPoint.Win.Spread.Model
{
	public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, System.Runtime.Serialization.ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, global::IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, global::ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, global::IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, global::IChangeRangeInfo
	{
		/// <summary>
		/// The owner is chosen from the arguments. A non-null link wins, row and column both &gt;=
		/// 0 mean a cell, column -1 means a row formula, and row -1 means a column formula.
		/// spanRows and spanColumns of -2 mean "no override". Otherwise they can replace the size
		/// of a whole-row, whole-column or whole-sheet reference, and -1 stands for a whole
		/// dimension. skipReferences makes reference and external-reference nodes no-ops, but names
		/// and operators are still followed.
		/// </summary>
		internal void ApplyExpressionToRange(int row, int column, global::CalcLink link, FarPoint.CalcEngine.Expression expression, bool clearNames, System.Collections.Generic.List<CellRange> ranges, object state, int spanRows, int spanColumns, bool skipReferences)
		{
			// Parentheses add no dependency, so any depth of nesting is unwrapped first; ((A1))
			// becomes A1 after two passes.
			while (expression is FarPoint.CalcEngine.ParenthesesExpression)
			{
				FarPoint.CalcEngine.ParenthesesExpression parenthesesExpression = (FarPoint.CalcEngine.ParenthesesExpression) expression;
				expression = parenthesesExpression.Arg;
			}
			bool hasLink = link != null;
			// Plain references on this sheet. For a CalcLink the removal is delegated to
			// ClearReferenceDependents together with the target ranges; the branches below serve
			// cell, row and column owners.
			if (expression is FarPoint.CalcEngine.ReferenceExpression && !skipReferences)
			{
				FarPoint.CalcEngine.ReferenceExpression referenceExpression = (FarPoint.CalcEngine.ReferenceExpression) expression;
				if (hasLink)
				{
					ClearReferenceDependents(referenceExpression, link, ranges);
				}
				else if (0 <= row && 0 <= column)
				{
					// flag means the reference covers every row (absolute Row of -1), and flag2
					// means it covers every column.
					bool flag = referenceExpression.Row == -1 && !referenceExpression.RowRelative;
					bool flag2 = referenceExpression.Column == -1 && !referenceExpression.ColumnRelative;
					// Relative parts are offsets from the owner, so a relative Row of 2 in a
					// formula at row 5 gives row 7, while an absolute row is used as is.
					int num = referenceExpression.Row + (referenceExpression.RowRelative ? row : 0);
					int num2 = referenceExpression.Column + (referenceExpression.ColumnRelative ? column : 0);
					int num3 = referenceExpression.RowCount;
					int num4 = referenceExpression.ColumnCount;
					// The span override applies only when a caller passed something other than -2,
					// which in this file is the SUMIF branch. A whole-sheet reference takes both
					// counts. A whole-column reference (flag true, flag2 false) with spanRows -1
					// takes spanColumns as its width. A whole-row reference takes spanRows as its
					// height.
					if (spanRows > -2 || spanColumns > -2)
					{
						if (spanRows > 0 && spanColumns > 0 && flag && flag2)
						{
							num3 = spanRows;
							num4 = spanColumns;
						}
						else if (flag && spanRows == -1 && !flag2 && spanColumns > 0)
						{
							num4 = spanColumns;
						}
						else if (flag2 && spanColumns == -1 && !flag && spanRows > 0)
						{
							num3 = spanRows;
						}
					}
					// A CellCalc passed in state is used as the dependent to detach; otherwise the
					// owner cell's own state is fetched.
					global::CellCalc dependent = hasLink ? null : (state is global::CellCalc) ? (global::CellCalc) state : GetCellState(row, column, true);
					// IsLargeRange sees -1 for whole dimensions. Large areas are unhooked through
					// the span tracker in one call, instead of visiting each cell, row or column
					// state.
					if (IsLargeRange(flag ? -1 : num, flag2 ? -1 : num2, flag ? -1 : num3, flag2 ? -1 : num4))
					{
						GetSpanTracker(true).RemoveCellDependency(num, num2, num3, num4, dependent);
					}
					else if (!flag && !flag2)
					{
						// Finite rectangle: every cell state in it drops the owner, so B2:C3
						// visits four cells. Cells without a state are skipped.
						for (int k = num; k < num + num3; k++)
						{
							for (int j2 = num2; j2 < num2 + num4; j2++)
							{
								global::CellCalc cellCalc = GetCellState(k, j2, true);
								if (cellCalc != null)
								{
									cellCalc.RemoveDependentCell(dependent);
								}
							}
						}
					}
					else if (!flag && flag2)
					{
						// Whole-row reference: the dependency lives on each referenced row's
						// RowCalc, not on cells.
						for (int l = num; l < num + num3; l++)
						{
							global::RowCalc rowCalc = GetRowState(l, true);
							if (rowCalc != null)
							{
								rowCalc.RemoveCellDependent(dependent);
							}
						}
					}
					else if (flag && !flag2)
					{
						// Whole-column reference: the dependency lives on each referenced
						// ColumnCalc. A reference covering both all rows and all columns matches
						// no loop branch here when it is not large, so for it only
						// NotifyClearedRange runs.
						for (int m = num2; m < num2 + num4; m++)
						{
							global::ColumnCalc columnCalc = GetColumnState(m, true);
							if (columnCalc != null)
							{
								columnCalc.RemoveDependentCell(dependent);
							}
						}
					}
					// The cleared range is reported by rows only, with -1 for the row and count
					// when the reference spans every row.
					NotifyClearedRange(flag ? -1 : num, flag ? -1 : num3, dependent);
				}
				else if (0 <= row && column == -1)
				{
					bool flag3 = referenceExpression.Row == -1 && !referenceExpression.RowRelative;
					bool flag4 = referenceExpression.Column == -1 && !referenceExpression.ColumnRelative;
					int num5 = referenceExpression.Row + (referenceExpression.RowRelative ? row : 0);
					int num6 = referenceExpression.Column;
					int num7 = referenceExpression.RowCount;
					int num8 = referenceExpression.ColumnCount;
					if (spanRows > -2 || spanColumns > -2)
					{
						if (spanRows > 0 && spanColumns > 0 && flag3 && flag4)
						{
							num7 = spanRows;
							num8 = spanColumns;
						}
						else if (flag3 && spanRows == -1 && !flag4 && spanColumns > 0)
						{
							num8 = spanColumns;
						}
						else if (flag4 && spanColumns == -1 && !flag3 && spanRows > 0)
						{
							num7 = spanRows;
						}
					}
					// The row formula's own RowCalc is the dependent detached from every
					// referenced state.
					global::RowCalc rowDependent = GetRowState(row, true);
					if (!flag3 && !flag4)
					{
						for (int n = num5; n < num5 + num7; n++)
						{
							for (int num9 = num6; num9 < num6 + num8; num9++)
							{
								// A relative column from a row formula is not tied to a fixed
								// cell. The link is removed from the referenced row's RowCalc with
								// the column value negated, so a column value of 2 is passed as
								// -2.
								if (referenceExpression.ColumnRelative)
								{
									global::RowCalc rowCalc = GetRowState(n, true);
									if (rowCalc != null)
									{
										rowCalc.RemoveSpanDependent(rowDependent, -num9);
									}
								}
								else
								{
									global::CellCalc cellCalc = GetCellState(n, num9, true);
									if (cellCalc != null)
									{
										cellCalc.RemoveDependentRow(rowDependent);
									}
								}
							}
						}
					}
					else if (!flag3 && flag4)
					{
						for (int num10 = num5; num10 < num5 + num7; num10++)
						{
							global::RowCalc rowCalc = GetRowState(num10, true);
							if (rowCalc != null)
							{
								rowCalc.RemoveRowDependent(rowDependent);
							}
						}
					}
					NotifyClearedRange(flag3 ? -1 : num5, flag3 ? -1 : num7, rowDependent);
				}
				else if (row == -1 && 0 <= column)
				{
					bool flag5 = referenceExpression.Row == -1 && !referenceExpression.RowRelative;
					bool flag6 = referenceExpression.Column == -1 && !referenceExpression.ColumnRelative;
					int num11 = referenceExpression.Row;
					int num12 = referenceExpression.Column + (referenceExpression.ColumnRelative ? column : 0);
					int num13 = referenceExpression.RowCount;
					int num14 = referenceExpression.ColumnCount;
					if (spanRows > -2 || spanColumns > -2)
					{
						if (spanRows > 0 && spanColumns > 0 && flag5 && flag6)
						{
							num13 = spanRows;
							num14 = spanColumns;
						}
						else if (flag5 && spanRows == -1 && !flag6 && spanColumns > 0)
						{
							num14 = spanColumns;
						}
						else if (flag6 && spanColumns == -1 && !flag5 && spanRows > 0)
						{
							num13 = spanRows;
						}
					}
					// The column formula's own ColumnCalc is the dependent removed from the
					// referenced states.
					global::ColumnCalc columnDependent = GetColumnState(column, true);
					if (!flag5 && !flag6)
					{
						for (int num15 = num11; num15 < num11 + num13; num15++)
						{
							for (int num16 = num12; num16 < num12 + num14; num16++)
							{
								// A relative row from a column formula is removed from the
								// referenced column's ColumnCalc with the row value negated, for
								// example 3 becomes -3.
								if (referenceExpression.RowRelative)
								{
									global::ColumnCalc columnCalc = GetColumnState(num16, true);
									if (columnCalc != null)
									{
										columnCalc.RemoveDependentSpan(columnDependent, -num15);
									}
								}
								else
								{
									global::CellCalc cellCalc = GetCellState(num15, num16, true);
									if (cellCalc != null)
									{
										cellCalc.RemoveDependentColumn(columnDependent);
									}
								}
							}
						}
					}
					else if (flag5 && !flag6)
					{
						for (int num17 = num12; num17 < num12 + num14; num17++)
						{
							global::ColumnCalc columnCalc = GetColumnState(num17, true);
							if (columnCalc != null)
							{
								columnCalc.RemoveDependentColumn(columnDependent);
							}
						}
					}
					NotifyClearedRange(flag5 ? -1 : num11, flag5 ? -1 : num13, columnDependent);
				}
			}
			else if (expression is FarPoint.CalcEngine.ExternalReferenceExpression && !skipReferences)
			{
				FarPoint.CalcEngine.ExternalReferenceExpression externalReference = (FarPoint.CalcEngine.ExternalReferenceExpression) expression;
				DefaultSheetDataModel sourceModel = CalcSettingsStore.AsSheetModel(externalReference.Source);
				if (sourceModel != null)
				{
					if (hasLink)
					{
						// A CalcLink owner is handled by the source model's
						// ClearExternalReferenceDependents.
						sourceModel.ClearExternalReferenceDependents(externalReference, link, ranges);
					}
					else if (0 <= row && 0 <= column)
					{
						bool flag7 = externalReference.Row == -1 && !externalReference.RowRelative;
						bool flag8 = externalReference.Column == -1 && !externalReference.ColumnRelative;
						int num18 = externalReference.Row + (externalReference.RowRelative ? row : 0);
						int num19 = externalReference.Column + (externalReference.ColumnRelative ? column : 0);
						int num20 = externalReference.RowCount;
						int num21 = externalReference.ColumnCount;
						if (spanRows > -2 || spanColumns > -2)
						{
							if (spanRows > 0 && spanColumns > 0 && flag7 && flag8)
							{
								num20 = spanRows;
								num21 = spanColumns;
							}
							else if (flag7 && spanRows == -1 && !flag8 && spanColumns > 0)
							{
								num21 = spanColumns;
							}
							else if (flag8 && spanColumns == -1 && !flag7 && spanRows > 0)
							{
								num20 = spanRows;
							}
						}
						global::CellCalc dependent2 = hasLink ? null : GetCellState(row, column, true);
						// The large-range test and span tracker of the source model are used,
						// because the referenced cells live there.
						if (IsLargeRange(flag7 ? -1 : num18, flag8 ? -1 : num19, flag7 ? -1 : num20, flag8 ? -1 : num21))
						{
							sourceModel.GetSpanTracker(true).RemoveCellDependency(num18, num19, num20, num21, dependent2);
						}
						else if (!flag7 && !flag8)
						{
							for (int num22 = num18; num22 < num18 + num20; num22++)
							{
								for (int num23 = num19; num23 < num19 + num21; num23++)
								{
									global::CellCalc cellCalc = sourceModel.GetCellState(num22, num23, true);
									if (cellCalc != null)
									{
										cellCalc.RemoveDependentCell(dependent2);
									}
								}
							}
						}
						else if (!flag7 && flag8)
						{
							for (int num24 = num18; num24 < num18 + num20; num24++)
							{
								global::RowCalc rowCalc = sourceModel.GetRowState(num24, true);
								if (rowCalc != null)
								{
									rowCalc.RemoveCellDependent(dependent2);
								}
							}
						}
						else if (flag7 && !flag8)
						{
							for (int num25 = num19; num25 < num19 + num21; num25++)
							{
								global::ColumnCalc columnCalc = sourceModel.GetColumnState(num25, true);
								if (columnCalc != null)
								{
									columnCalc.RemoveDependentCell(dependent2);
								}
							}
						}
						// The cleared range is reported to the source model, since its states lost
						// the dependent.
						sourceModel.NotifyClearedRange(flag7 ? -1 : num18, flag7 ? -1 : num20, dependent2);
					}
					else if (0 <= row && column == -1)
					{
						bool flag9 = externalReference.Row == -1 && !externalReference.RowRelative;
						bool flag10 = externalReference.Column == -1 && !externalReference.ColumnRelative;
						int num26 = externalReference.Row + (externalReference.RowRelative ? row : 0);
						int num27 = externalReference.Column;
						int num28 = externalReference.RowCount;
						int num29 = externalReference.ColumnCount;
						if (spanRows > -2 || spanColumns > -2)
						{
							if (spanRows > 0 && spanColumns > 0 && flag9 && flag10)
							{
								num28 = spanRows;
								num29 = spanColumns;
							}
							else if (flag9 && spanRows == -1 && !flag10 && spanColumns > 0)
							{
								num29 = spanColumns;
							}
							else if (flag10 && spanColumns == -1 && !flag9 && spanRows > 0)
							{
								num28 = spanRows;
							}
						}
						// The row owner's state is taken from this model even though the loops
						// below visit the source model's states.
						global::RowCalc rowDependent2 = GetRowState(row, true);
						if (!flag9 && !flag10)
						{
							for (int num30 = num26; num30 < num26 + num28; num30++)
							{
								for (int num31 = num27; num31 < num27 + num29; num31++)
								{
									if (externalReference.ColumnRelative)
									{
										global::RowCalc rowCalc = sourceModel.GetRowState(num30, true);
										if (rowCalc != null)
										{
											rowCalc.RemoveSpanDependent(rowDependent2, -num31);
										}
									}
									else
									{
										global::CellCalc cellCalc = sourceModel.GetCellState(num30, num31, true);
										if (cellCalc != null)
										{
											cellCalc.RemoveDependentRow(rowDependent2);
										}
									}
								}
							}
						}
						else if (!flag9 && flag10)
						{
							for (int num32 = num26; num32 < num26 + num28; num32++)
							{
								global::RowCalc rowCalc = sourceModel.GetRowState(num32, true);
								if (rowCalc != null)
								{
									rowCalc.RemoveRowDependent(rowDependent2);
								}
							}
						}
						sourceModel.NotifyClearedRange(flag9 ? -1 : num26, flag9 ? -1 : num28, rowDependent2);
					}
					else if (row == -1 && 0 <= column)
					{
						bool flag11 = externalReference.Row == -1 && !externalReference.RowRelative;
						bool flag12 = externalReference.Column == -1 && !externalReference.ColumnRelative;
						int num33 = externalReference.Row;
						int num34 = externalReference.Column + (externalReference.ColumnRelative ? column : 0);
						int num35 = externalReference.RowCount;
						int num36 = externalReference.ColumnCount;
						if (spanRows > -2 || spanColumns > -2)
						{
							if (spanRows > 0 && spanColumns > 0 && flag11 && flag12)
							{
								num35 = spanRows;
								num36 = spanColumns;
							}
							else if (flag11 && spanRows == -1 && !flag12 && spanColumns > 0)
							{
								num36 = spanColumns;
							}
							else if (flag12 && spanColumns == -1 && !flag11 && spanRows > 0)
							{
								num35 = spanRows;
							}
						}
						// The column owner's state is taken from this model; the referenced column
						// and cell states come from the source model.
						global::ColumnCalc columnDependent2 = GetColumnState(column, true);
						if (!flag11 && !flag12)
						{
							for (int num37 = num33; num37 < num33 + num35; num37++)
							{
								for (int num38 = num34; num38 < num34 + num36; num38++)
								{
									if (externalReference.RowRelative)
									{
										global::ColumnCalc columnCalc = sourceModel.GetColumnState(num38, true);
										if (columnCalc != null)
										{
											columnCalc.RemoveDependentSpan(columnDependent2, -num37);
										}
									}
									else
									{
										global::CellCalc cellCalc = sourceModel.GetCellState(num37, num38, true);
										if (cellCalc != null)
										{
											cellCalc.RemoveDependentColumn(columnDependent2);
										}
									}
								}
							}
						}
						else if (flag11 && !flag12)
						{
							for (int num39 = num34; num39 < num34 + num36; num39++)
							{
								global::ColumnCalc columnCalc = sourceModel.GetColumnState(num39, true);
								if (columnCalc != null)
								{
									columnCalc.RemoveDependentColumn(columnDependent2);
								}
							}
						}
						sourceModel.NotifyClearedRange(flag11 ? -1 : num33, flag11 ? -1 : num35, columnDependent2);
					}
				}
			}
			else if (expression is FarPoint.CalcEngine.ExternalNameExpression)
			{
				FarPoint.CalcEngine.ExternalNameExpression externalNameExpression = (FarPoint.CalcEngine.ExternalNameExpression) expression;
				DefaultSheetDataModel.NameEntry externalEntry = new DefaultSheetDataModel.NameEntry(externalNameExpression.Name, (object) externalNameExpression.Source);
				if (bindingQueueCopy.Contains(externalEntry))
				{
					return;
				}
				DefaultSheetDataModel sourceModel = CalcSettingsStore.AsSheetModel(externalNameExpression.Source);
				if (sourceModel != null)
				{
					// The name is looked up in the source model's scope first. If there is none,
					// the source model's ModelNameTable entry and any pending definition in
					// CalcSettingsStore are used instead.
					global::NameDefinition sourceName = sourceModel.FindModelScopeName(externalNameExpression.Name);
					// The entry is added before recursing, so any nested use of the same external
					// name hits the Contains check and returns.
					bindingQueueCopy.Add(externalEntry);
					if (sourceName == null)
					{
						sourceName = (global::NameDefinition) sourceModel.ModelNameTable[(object) externalNameExpression.Name];
						global::NameDefinition pendingName = (global::NameDefinition) CalcSettingsStore.pendingNames[(object) externalNameExpression.Name];
						if (pendingName != null)
						{
							// The pending definition's body is walked with state null, so its
							// references are unhooked from the owner's own states.
							ApplyExpressionToRange(row, column, link, pendingName.Expression, clearNames, ranges, null, spanRows, spanColumns, skipReferences);
							// When clearNames is set, the owner is also detached from the name
							// definition itself, using the detach call that matches the owner
							// shape.
							if (clearNames)
							{
								if (hasLink)
								{
									pendingName.RemoveCustomDependent(link);
								}
								else if (row >= 0 && column >= 0)
								{
									global::CellCalc pendingCellDependent = GetCellState(row, column, true);
									pendingName.RemoveCellDependent(pendingCellDependent);
								}
								else if (row >= 0 && column == -1)
								{
									global::RowCalc pendingRowDependent = GetRowState(row, true);
									pendingName.RemoveRowDependent(pendingRowDependent);
								}
								else if (row == -1 && column >= 0)
								{
									global::ColumnCalc pendingColumnDependent = GetColumnState(column, true);
									pendingName.RemoveColumnDependent(pendingColumnDependent);
								}
							}
						}
					}
					if (sourceName != null)
					{
						// The resolved source name's formula is walked the same way, and with
						// clearNames its own dependent list loses the owner.
						ApplyExpressionToRange(row, column, link, sourceName.Expression, clearNames, ranges, null, spanRows, spanColumns, skipReferences);
						if (clearNames)
						{
							if (hasLink)
							{
								sourceName.RemoveCustomDependent(link);
							}
							else if (row >= 0 && column >= 0)
							{
								global::CellCalc sourceCellDependent = GetCellState(row, column, true);
								sourceName.RemoveCellDependent(sourceCellDependent);
							}
							else if (row >= 0 && column == -1)
							{
								global::RowCalc sourceRowDependent = GetRowState(row, true);
								sourceName.RemoveRowDependent(sourceRowDependent);
							}
							else if (row == -1 && column >= 0)
							{
								global::ColumnCalc sourceColumnDependent = GetColumnState(column, true);
								sourceName.RemoveColumnDependent(sourceColumnDependent);
							}
						}
					}
					// The entry is removed afterwards, so a sibling argument that uses the same
					// name is expanded again rather than skipped.
					bindingQueueCopy.Remove(externalEntry);
				}
			}
			else
			{
				if (expression is FarPoint.CalcEngine.NameExpression)
				{
					FarPoint.CalcEngine.NameExpression nameExpression = (FarPoint.CalcEngine.NameExpression) expression;
					DefaultSheetDataModel.NameEntry nameEntry = null;
					global::NameDefinition scopeName = null;
					global::NameDefinition globalName = null;
					// An empty queue means this name is the top of the expansion. Nested names
					// take the else branch with a cycle check.
					if (bindingQueueCopy.Count == 0)
					{
						// A name scoped to this model is keyed with this model; any other name is
						// keyed with a null source.
						scopeName = this.FindModelScopeName(nameExpression.Name);
						if (scopeName != null)
						{
							nameEntry = new DefaultSheetDataModel.NameEntry(nameExpression.Name, this);
						}
						else
						{
							nameEntry = new DefaultSheetDataModel.NameEntry(nameExpression.Name, null);
						}
						bindingQueueCopy.Add(nameEntry);
						if (scopeName == null)
						{
							// A name not scoped here is looked up globally. If no global
							// definition exists either, the model table entry and the pending
							// definition are both taken, and both are walked below.
							globalName = CalcSettingsStore.FindName(nameExpression.Name);
							if (globalName == null)
							{
								scopeName = (global::NameDefinition) ModelNameTable[(object) nameExpression.Name];
								globalName = (global::NameDefinition) CalcSettingsStore.pendingNames[(object) nameExpression.Name];
							}
						}
						// Global and scoped definitions are processed one after the other. Each
						// body is walked first, then with clearNames the owner is detached from
						// that definition.
						if (globalName != null)
						{
							ApplyExpressionToRange(row, column, link, globalName.Expression, clearNames, ranges, null, spanRows, spanColumns, skipReferences);
							if (clearNames)
							{
								if (hasLink)
								{
									globalName.RemoveCustomDependent(link);
								}
								else if (row >= 0 && column >= 0)
								{
									global::CellCalc dependent3 = this.GetCellState(row, column, true);
									globalName.RemoveCellDependent(dependent3);
								}
								else if (row >= 0 && column == -1)
								{
									global::RowCalc dependent4 = this.GetRowState(row, true);
									globalName.RemoveRowDependent(dependent4);
								}
								else if (row == -1 && column >= 0)
								{
									global::ColumnCalc dependent5 = this.GetColumnState(column, true);
									globalName.RemoveColumnDependent(dependent5);
								}
							}
						}
						if (scopeName != null)
						{
							ApplyExpressionToRange(row, column, link, scopeName.Expression, clearNames, ranges, null, spanRows, spanColumns, skipReferences);
							if (clearNames)
							{
								if (hasLink)
								{
									scopeName.RemoveCustomDependent(link);
								}
								else if (row >= 0 && column >= 0)
								{
									global::CellCalc dependent6 = GetCellState(row, column, true);
									scopeName.RemoveCellDependent(dependent6);
								}
								else if (row >= 0 && column == -1)
								{
									global::RowCalc dependent7 = GetRowState(row, true);
									scopeName.RemoveRowDependent(dependent7);
								}
								else if (row == -1 && column >= 0)
								{
									global::ColumnCalc dependent8 = GetColumnState(column, true);
									scopeName.RemoveColumnDependent(dependent8);
								}
							}
						}
						// The top-level entry leaves the queue, so it is empty again for the next
						// expansion.
						bindingQueueCopy.Remove(nameEntry);
					}
					else
					{
						// Nested names are always keyed with a null source, so a chain such as A
						// -> B -> A stops when A comes round again.
						nameEntry = new DefaultSheetDataModel.NameEntry(nameExpression.Name, null);
						if (bindingQueueCopy.Contains(nameEntry))
						{
							return;
						}
						bindingQueueCopy.Add(nameEntry);
						// Nested lookups use FindCustomNameRecord and fall back to the pending
						// definitions; no model-scoped lookup is made at this depth.
						globalName = FindCustomNameRecord(nameExpression.Name);
						if (globalName == null)
						{
							globalName = (global::NameDefinition) CalcSettingsStore.pendingNames[(object) nameExpression.Name];
						}
						if (globalName != null)
						{
							ApplyExpressionToRange(row, column, link, globalName.Expression, clearNames, ranges, null, spanRows, spanColumns, skipReferences);
							if (clearNames)
							{
								if (hasLink)
								{
									globalName.RemoveCustomDependent(link);
								}
								else if (row >= 0 && column >= 0)
								{
									global::CellCalc dependent9 = GetCellState(row, column, true);
									globalName.RemoveCellDependent(dependent9);
								}
								else if (row >= 0 && column == -1)
								{
									global::RowCalc dependent10 = GetRowState(row, true);
									globalName.RemoveRowDependent(dependent10);
								}
								else if (row == -1 && column >= 0)
								{
									global::ColumnCalc dependent11 = GetColumnState(column, true);
									globalName.RemoveColumnDependent(dependent11);
								}
							}
						}
						bindingQueueCopy.Remove(nameEntry);
					}
				}
				else if (expression is FarPoint.CalcEngine.MultiRangeExpression)
				{
					FarPoint.CalcEngine.MultiRangeExpression multiRangeExpression = (FarPoint.CalcEngine.MultiRangeExpression) expression;
					// Table bindings are a shared static setting during resolution, and the
					// finally block resets them to null even if resolution throws.
					global::MultiRangeEvaluator.TableBindings = CalcSettingsStore.tableStates;
					FarPoint.CalcEngine.Expression resolvedExpression = null;
					try
					{
						resolvedExpression = global::MultiRangeEvaluator.ResolveMultiRangeWithNames(row, column, multiRangeExpression, this, bindingQueueCopy);
					}
					finally
					{
						global::MultiRangeEvaluator.TableBindings = null;
					}
					// The resolved range is detached through MarkExpressionWithState with the
					// caller's state.
					MarkExpressionWithState(row, column, link, resolvedExpression, clearNames, ranges, state);
					// Both ends are then walked with skipReferences true and spans -2, so only
					// non-reference parts such as names inside them are processed.
					ApplyExpressionToRange(row, column, link, multiRangeExpression.FirstReference, clearNames, ranges, state, -2, -2, true);
					ApplyExpressionToRange(row, column, link, multiRangeExpression.LastReference, clearNames, ranges, state, -2, -2, true);
				}
				else if (expression is FarPoint.CalcEngine.UnaryOperatorExpression)
				{
					FarPoint.CalcEngine.UnaryOperatorExpression unaryOperatorExpression = (FarPoint.CalcEngine.UnaryOperatorExpression) expression;
					// Operands get state null and spans -2, so a span override never leaks past
					// the argument it was passed to.
					ApplyExpressionToRange(row, column, link, unaryOperatorExpression.Arg, clearNames, ranges, null, -2, -2, skipReferences);
				}
				else if (expression is FarPoint.CalcEngine.BinaryOperatorExpression)
				{
					FarPoint.CalcEngine.BinaryOperatorExpression binaryOperatorExpression = (FarPoint.CalcEngine.BinaryOperatorExpression) expression;
					ApplyExpressionToRange(row, column, link, binaryOperatorExpression.Arg0, clearNames, ranges, null, -2, -2, skipReferences);
					ApplyExpressionToRange(row, column, link, binaryOperatorExpression.Arg1, clearNames, ranges, null, -2, -2, skipReferences);
				}
				else if (expression is FarPoint.CalcEngine.FunctionExpression)
				{
					FarPoint.CalcEngine.FunctionExpression functionExpression = (FarPoint.CalcEngine.FunctionExpression) expression;
					FarPoint.CalcEngine.FunctionInfo function = functionExpression.Function;
					// Three-argument SUMIF: the size of the first argument sizes the third. If the
					// first argument is B:C (all rows, two columns), spans become -1 and 2, and a
					// third argument of D:D is unhooked as two columns wide.
					if (function is FarPoint.CalcEngine.SumIfFunctionInfo && functionExpression.ArgCount == 3)
					{
						FarPoint.CalcEngine.Expression expression2 = functionExpression.GetArg(0);
						// The first argument is passed through ResolveExpression before its shape
						// is read, and a reference with Row or Column of -1 maps that dimension to
						// -1.
						expression2 = ResolveExpression(expression2);
						int num = -2;
						int num2 = -2;
						if (expression2 is FarPoint.CalcEngine.ReferenceExpression)
						{
							num = ((FarPoint.CalcEngine.ReferenceExpression) expression2).Row == -1 ? -1 : ((FarPoint.CalcEngine.ReferenceExpression) expression2).RowCount;
							num2 = ((FarPoint.CalcEngine.ReferenceExpression) expression2).Column == -1 ? -1 : ((FarPoint.CalcEngine.ReferenceExpression) expression2).ColumnCount;
						}
						else if (expression2 is FarPoint.CalcEngine.ExternalReferenceExpression)
						{
							// An external first argument passes its counts straight through,
							// without the whole-dimension check.
							num = ((FarPoint.CalcEngine.ExternalReferenceExpression) expression2).RowCount;
							num2 = ((FarPoint.CalcEngine.ExternalReferenceExpression) expression2).ColumnCount;
						}
						// When the first argument gave a size, arguments 0 and 1 are walked
						// normally and argument 2 gets the span. Otherwise the arguments the
						// function reports through IgnoresValues are left out.
						if (num > -2 || num2 > -2)
						{
							for (int num3 = 0; num3 < functionExpression.ArgCount - 1; num3++)
							{
								ApplyExpressionToRange(row, column, link, functionExpression.GetArg(num3), clearNames, ranges, null, -2, -2, skipReferences);
							}
							ApplyExpressionToRange(row, column, link, functionExpression.GetArg(2), clearNames, ranges, null, num, num2, skipReferences);
						}
						else
						{
							for (int num4 = 0; num4 < functionExpression.ArgCount; num4++)
							{
								if (function == null || !function.IgnoresValues(num4))
								{
									ApplyExpressionToRange(row, column, link, functionExpression.GetArg(num4), clearNames, ranges, null, -2, -2, skipReferences);
								}
							}
						}
					}
					else
					{
						// For every other function each argument goes to MarkExpressionInRange,
						// whatever IgnoresValues returns.
						for (int num5 = 0; num5 < functionExpression.ArgCount; num5++)
						{
							if (function == null || !function.IgnoresValues(num5))
							{
								MarkExpressionInRange(row, column, link, functionExpression.GetArg(num5), clearNames, ranges);
							}
							else
							{
								MarkExpressionInRange(row, column, link, functionExpression.GetArg(num5), clearNames, ranges);
							}
						}
						// Functions that depend on their own position, when called with this
						// number of arguments, also have the owner's position detached. A cell
						// owner is represented by a CellExpression, a row owner by a one-row range
						// and a column owner by a one-column range.
						if (function != null && function.IsContextSensitive && function.IsContextSensitiveWhenHasArguments(functionExpression.ArgCount))
						{
							FarPoint.CalcEngine.Expression expression3 = null;
							if (0 <= row && 0 <= column)
							{
								expression3 = new FarPoint.CalcEngine.CellExpression(row, column);
							}
							else if (0 <= row && column == -1)
							{
								expression3 = new FarPoint.CalcEngine.RangeExpression(row, -1, 1, -1);
							}
							else if (row == -1 && 0 <= column)
							{
								expression3 = new FarPoint.CalcEngine.RangeExpression(-1, column, -1, 1);
							}
							if (expression3 != null)
							{
								MarkExpressionInRange(row, column, link, expression3, clearNames, ranges);
							}
						}
					}
				}
				else if (expression is FarPoint.CalcEngine.TableReferenceExpression)
				{
					// Structured table references are handled only when the table data implements
					// ITableRange, and hidden header or total rows are passed on to listener
					// removal.
					FarPoint.CalcEngine.TableReferenceExpression tableReferenceExpression = (expression as FarPoint.CalcEngine.TableReferenceExpression);
					ITableRange tableRange = tableReferenceExpression.TableData as ITableRange;
					if (tableRange != null)
					{
						bool flag = !tableRange.HeaderRowVisible;
						bool flag2 = !tableRange.TotalRowVisible;
						RemoveStructuredReferenceListeners(tableReferenceExpression, row, column, link, flag, flag2);
						int num6 = row;
						int num7 = column;
						bool flag3 = false;
						// With a CalcLink there is no owner cell, so the top-left corner of the
						// union of the link's ranges is used as the position for resolving the
						// table reference.
						if (hasLink)
						{
							CellRange cellRange = global::CellRangeConverter2.UnionRanges(ranges);
							num6 = cellRange.Row;
							num7 = cellRange.Column;
						}
						global::CellRangeOptions rangeOptions = CalcSettingsStore.GetTableState(tableRange);
						// flag4 is set when the link's sheet is consumed by a
						// TableColumnExpressionConsumer, and it changes how TableUtils resolves
						// the reference.
						bool flag4 = link != null && link.Sheet != null && link.Sheet.Consumer is TableColumnExpressionConsumer;
						ExternalReferenceExpression externalReferenceExpression = TableUtils.ResolveExternalReference(num6, num7, tableReferenceExpression.FirstColumnIndex, tableReferenceExpression.LastColumnIndex, tableReferenceExpression.Keyword, tableRange.DataSource, rangeOptions.Range, rangeOptions.IsHeader, rangeOptions.IgnoreValues, out flag3, out CalcError calcError, flag4);
						// When resolution reports through flag3, only the listener for the missing
						// row is removed and the walk stops for this node.
						if (flag3)
						{
							RemoveNonExistentRowListener(row, column, link, tableRange, state);
							return;
						}
						if (externalReferenceExpression != null)
						{
							// The resolved external reference is detached with the caller's span,
							// so a SUMIF-supplied size still applies to table references.
							MarkExpressionWithSpan(row, column, link, externalReferenceExpression, clearNames, ranges, state, spanRows, spanColumns);
						}
					}
				}
			}
		}

		/// <summary>
		/// Visits only the cells that hold formulas, in rows below row + rowCount and columns below
		/// column + columnCount. For row 2 and rowCount 3, rows up to 4 are included. Each stored
		/// formula is passed to SetFormulaExpression with value.
		/// </summary>
		internal void NotifyCellsInRange(int row, int column, int rowCount, int columnCount, bool value)
		{
			int num = this.CellExpressions.GetNextRowFrom(row);
			while (num != -1 && num < row + rowCount)
			{
				int num2 = this.CellExpressions.GetNextColumn(num, column);
				while (num2 != -1 && num2 < column + columnCount)
				{
					FarPoint.CalcEngine.Expression expression = (FarPoint.CalcEngine.Expression) this.CellExpressions[num, num2];
					SetFormulaExpression(num, num2, expression, value);
					num2 = this.CellExpressions.GetNextColumnAtOrAfter(num, num2);
				}
				num = this.CellExpressions.GetNextRow(num);
			}
		}

		/// <summary>
		/// Walks the stored row formulas from row up to row + count - 1, skipping empty slots. Each
		/// is passed to SetFormulaExpression with column -1, which marks a row owner.
		/// </summary>
		internal void NotifyRows(int row, int count, bool value)
		{
			int num = this.rowFormulas2.NextIndexInclusive(row);
			while (num != -1 && num < row + count)
			{
				FarPoint.CalcEngine.Expression expression = (FarPoint.CalcEngine.Expression) this.rowFormulas2[num];
				SetFormulaExpression(num, -1, expression, value);
				num = this.rowFormulas2.NextNonNullIndexOf(num);
			}
		}

		/// <summary>
		/// Column counterpart of NotifyRows: each stored column formula in the range is passed on
		/// with row -1 as its owner shape.
		/// </summary>
		internal void NotifyColumns(int column, int count, bool value)
		{
			int num = this.columnFormulas2.NextIndexInclusive(column);
			while (num != -1 && num < column + count)
			{
				FarPoint.CalcEngine.Expression expression = (FarPoint.CalcEngine.Expression) this.columnFormulas2[num];
				SetFormulaExpression(-1, num, expression, value);
				num = this.columnFormulas2.NextNonNullIndexOf(num);
			}
		}

		/// <summary>
		/// Same walk as NotifyCellsInRange, but each formula is passed to MarkExpression instead of
		/// SetFormulaExpression.
		/// </summary>
		internal void ResetCellsInRange(int row, int column, int rowCount, int columnCount, bool value)
		{
			int num = this.CellExpressions.GetNextRowFrom(row);
			while (num != -1 && num < row + rowCount)
			{
				int num2 = this.CellExpressions.GetNextColumn(num, column);
				while (num2 != -1 && num2 < column + columnCount)
				{
					FarPoint.CalcEngine.Expression expression = (FarPoint.CalcEngine.Expression) this.CellExpressions[num, num2];
					MarkExpression(num, num2, expression, value);
					num2 = this.CellExpressions.GetNextColumnAtOrAfter(num, num2);
				}
				num = this.CellExpressions.GetNextRow(num);
			}
		}

		/// <summary>
		/// Row counterpart of ResetCellsInRange: each stored row formula in the range goes to
		/// MarkExpression with column -1.
		/// </summary>
		internal void ResetRows(int row, int count, bool value)
		{
			int num = this.rowFormulas2.NextIndexInclusive(row);
			while (num != -1 && num < row + count)
			{
				FarPoint.CalcEngine.Expression expression = (FarPoint.CalcEngine.Expression) this.rowFormulas2[num];
				MarkExpression(num, -1, expression, value);
				num = this.rowFormulas2.NextNonNullIndexOf(num);
			}
		}

		/// <summary>
		/// Column counterpart of ResetCellsInRange: each stored column formula in the range goes to
		/// MarkExpression with row -1.
		/// </summary>
		internal void ResetColumns(int column, int count, bool value)
		{
			int num = this.columnFormulas2.NextIndexInclusive(column);
			while (num != -1 && num < column + count)
			{
				FarPoint.CalcEngine.Expression expression = (FarPoint.CalcEngine.Expression) this.columnFormulas2[num];
				MarkExpression(-1, num, expression, value);
				num = this.columnFormulas2.NextNonNullIndexOf(num);
			}
		}

		/// <summary>
		/// The names ContainsSubtotal is expanding, so a name that refers back to itself is not
		/// expanded again.
		/// </summary>
		private System.Collections.Generic.HashSet<string> subtotalNames;

		/// <summary>
		/// Returns true when any function in the tree is a SubtotalFunctionInfo. It looks through
		/// operators, both ends of multi-range expressions, function arguments and named formulas.
		/// References, constants and other nodes give false.
		/// </summary>
		private bool ContainsSubtotal(FarPoint.CalcEngine.Expression expression)
		{
			bool hasSample = false;
			while (expression is FarPoint.CalcEngine.ParenthesesExpression)
			{
				FarPoint.CalcEngine.ParenthesesExpression parenthesesExpression = (FarPoint.CalcEngine.ParenthesesExpression) expression;
				expression = parenthesesExpression.Arg;
			}
			if (expression is FarPoint.CalcEngine.UnaryOperatorExpression)
			{
				FarPoint.CalcEngine.UnaryOperatorExpression unaryOperatorExpression = (FarPoint.CalcEngine.UnaryOperatorExpression) expression;
				hasSample = ContainsSubtotal(unaryOperatorExpression.Arg);
			}
			else if (expression is FarPoint.CalcEngine.BinaryOperatorExpression)
			{
				FarPoint.CalcEngine.BinaryOperatorExpression binaryOperatorExpression = (FarPoint.CalcEngine.BinaryOperatorExpression) expression;
				hasSample = ContainsSubtotal(binaryOperatorExpression.Arg0) || ContainsSubtotal(binaryOperatorExpression.Arg1);
			}
			else if (expression is FarPoint.CalcEngine.MultiRangeExpression)
			{
				FarPoint.CalcEngine.MultiRangeExpression multiRangeExpression = (FarPoint.CalcEngine.MultiRangeExpression) expression;
				hasSample = ContainsSubtotal(multiRangeExpression.FirstReference) || ContainsSubtotal(multiRangeExpression.LastReference);
			}
			else if (expression is FarPoint.CalcEngine.FunctionExpression)
			{
				FarPoint.CalcEngine.FunctionExpression functionExpression = (FarPoint.CalcEngine.FunctionExpression) expression;
				hasSample = functionExpression.Function is FarPoint.CalcEngine.SubtotalFunctionInfo;
				// Arguments are checked only until one contains a subtotal, so later arguments are
				// not visited once the result is true.
				for (int num = 0; !hasSample && num < functionExpression.ArgCount; hasSample |= ContainsSubtotal(functionExpression.GetArg(num)), num++)
				{
				}
			}
			else if (expression is FarPoint.CalcEngine.NameExpression)
			{
				FarPoint.CalcEngine.NameExpression nameExpression = (FarPoint.CalcEngine.NameExpression) expression;
				if (subtotalNames == null)
				{
					subtotalNames = new System.Collections.Generic.HashSet<string>();
				}
				// Add fails for a name already being expanded, so a name that refers back to
				// itself counts as no subtotal on that path instead of recursing forever.
				if (subtotalNames.Add(nameExpression.Name))
				{
					try
					{
						hasSample = ContainsSubtotal(GetCustomName(nameExpression.Name));
					}
					finally
					{
						// The name is removed even when expansion throws, so later calls can
						// expand it again.
						subtotalNames.Remove(nameExpression.Name);
					}
				}
			}
			return hasSample;
		}

		/// <summary>
		/// Checks the formula stored at the given position through GetExpression.
		/// </summary>
		private bool ContainsSubtotalAt(int row, int column)
		{
			return ContainsSubtotal(GetExpression(row, column));
		}

		/// <summary>
		/// Evaluates with strict set to true and no size, through EvaluateFormulaCore.
		/// </summary>
		private object EvaluateFormula(FarPoint.CalcEngine.Expression expression, int row, int column, bool arrayMode, bool recalculate, global::CalcLink link)
		{
			return EvaluateFormulaCore(expression, row, column, arrayMode, recalculate, true, link);
		}

		/// <summary>
		/// Like EvaluateFormula, but passes an explicit rowCount and columnCount to
		/// EvaluateExpression2.
		/// </summary>
		private object EvaluateFormulaSized(FarPoint.CalcEngine.Expression expression, int row, int column, bool arrayMode, bool recalculate, global::CalcLink link, int rowCount, int columnCount)
		{
			return EvaluateExpression2(expression, row, column, arrayMode, recalculate, true, link, rowCount, columnCount);
		}

		/// <summary>
		/// Passes a size of 0 by 0 to EvaluateExpression2, the same call EvaluateFormulaSized makes
		/// with its own counts.
		/// </summary>
		private object EvaluateFormulaCore(FarPoint.CalcEngine.Expression expression, int row, int column, bool arrayMode, bool recalculate, bool strict, global::CalcLink link)
		{
			return EvaluateExpression2(expression, row, column, arrayMode, recalculate, strict, link, 0, 0);
		}
	}
}
