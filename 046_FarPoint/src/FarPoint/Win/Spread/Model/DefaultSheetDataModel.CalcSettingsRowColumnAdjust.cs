/*
 * Rewrites parsed formula trees held by CalcSettings when a block of rows or columns is removed
 * from a sheet, and when a whole sheet is removed. UpdateRowReferences and UpdateColumnReferences
 * first pass every name and named formula, then drain the pending cell, row and column queues,
 * through AdjustRowExpression or AdjustColumnExpression. Those methods recurse through the tree
 * and return the very same instance when nothing moved, so callers compare by reference to decide
 * whether to write a result back. ReplaceNameFormula swaps a name's expression while detaching and
 * reattaching its dependents, and ResolveExternalExpression turns references into a removed sheet
 * into error or local name nodes.
 */
namespace FarPoint.Win.Spread.Model {
    using System.Runtime.Serialization;
    
    
    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IChangeRangeInfo {
    #region Class CalcSettings

		internal partial class CalcSettings {

			#region Method AdjustRowExpression

			/// <summary>
			/// Treats rows start to start + count - 1 as removed from changedSheet and returns an
			/// adjusted copy of expression, or expression itself when no reference moves. Here row
			/// and column are the position of the formula that owns the expression, or -1 when
			/// there is no cell position. Only CellExpression, RangeExpression and their external
			/// forms are rebuilt. Any other node type, including other reference kinds, is returned
			/// unchanged.
			/// </summary>
			internal FarPoint.CalcEngine.Expression AdjustRowExpression(DefaultSheetDataModel owner, int row, int column, FarPoint.CalcEngine.Expression expression, ISheetDataModel changedSheet, int start, int count) {
				FarPoint.CalcEngine.Expression result = expression;
                if (expression is FarPoint.CalcEngine.ReferenceExpression) {
                    FarPoint.CalcEngine.ReferenceExpression reference = (FarPoint.CalcEngine.ReferenceExpression)expression;
					bool relative = reference.RowRelative;
                    // A relative row offset has no meaning without a row, so when row is -1 only
                    // absolute references are processed and relative ones are left untouched.
                    if (row >= 0 || !relative) {
						// Works in absolute row numbers, so the range covers rows newRow to newRow
						// + newCount - 1 while the removal is tested.
						int newRow = reference.Row + (relative ? row : 0);
						int newCount = reference.RowCount;

						// When the owning formula sits at or after start, the code resolves its
						// relative offset against row + count, which was the owner's position
						// before the removal. With row -1 and a non-negative start this test is
						// false.
						if (changedSheet == owner & start <= row) {
							newRow += relative ? count : 0;
						}
						// Local references only point into the owner's own sheet, so they move
						// only when that sheet is the one that changed.
						if (changedSheet == owner) {
							// The range reaches past the removed block. Example with range rows 5
							// to 7 (newRow 5, newCount 3) and removal start 2, count 2: 4 < 8 and
							// 4 <= 5, so the range shifts up to rows 3 to 5.
							if (start + count < newRow + newCount) {
								if (start + count <= newRow) {
									newRow -= count;
								} else if (start <= newRow) {
									// The range starts inside the removed block, so its surviving
									// tail begins at start. Example: range 5 to 7 with start 4,
									// count 3 gives newCount 8 - 7 = 1 and newRow 4.
									newCount = newRow + newCount - (start + count);
									newRow = start;
								} else {
									// The removed block lies strictly inside the range, so only
									// the length shrinks. Example: range 5 to 7 with start 6,
									// count 1 gives newCount 2.
									newCount -= count;
								}
							} else if (start < newRow + newCount) {
								// The range ends inside the removed block. If it also starts at or
								// after start, every row it names is gone. Example: range 5 to 7
								// with start 4, count 5.
								if (start <= newRow) {
									// Returning here skips rebuilding, and the #REF! error
									// replaces the whole reference node.
									return new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
								} else {
									// Only the head before start survives. Example: range 5 to 7
									// with start 6, count 5 gives newCount 1.
									newCount = start - newRow;
								}
							}
						}
						// Converts back to an offset from the owner's current row, so a relative
						// reference stays relative.
						newRow -= relative ? row : 0;
						// A new node is built only on a real change, which keeps reference
						// equality meaningful for every caller.
						if (newRow != reference.Row || newCount != reference.RowCount) {
							if (expression is FarPoint.CalcEngine.CellExpression) {
								result = new FarPoint.CalcEngine.CellExpression(newRow, reference.Column, relative, reference.ColumnRelative);
							} else if (expression is FarPoint.CalcEngine.RangeExpression) {
								result = new FarPoint.CalcEngine.RangeExpression(newRow, reference.Column, newCount, reference.ColumnCount, relative, reference.ColumnRelative);
							}
						}
					}
				} else if (expression is FarPoint.CalcEngine.ExternalReferenceExpression) {
					FarPoint.CalcEngine.ExternalReferenceExpression external =
                        (FarPoint.CalcEngine.ExternalReferenceExpression)expression;
					// The source is mapped to a sheet model, and an external reference whose
					// source yields no model is left as is.
					DefaultSheetDataModel source = this.AsSheetModel(external.Source);
                    if (source != null) {
						bool relative = external.RowRelative;
                        if (row >= 0 || !relative) {
							int newRow = external.Row + (relative ? row : 0);
							int newCount = external.RowCount;

							// The owner shift still compares against owner because it concerns the
							// formula's own row. The removal test below instead compares against
							// the referenced source sheet.
							if (changedSheet == owner & start <= row) {
								newRow += relative ? count : 0;
							}
							// An external reference moves only when rows were removed from the
							// sheet it points into, whether or not that sheet is the owner.
							if (changedSheet == source) {
								if (start + count < newRow + newCount) {
									if (start + count <= newRow) {
										newRow -= count;
									} else if (start <= newRow) {
										newCount = newRow + newCount - (start + count);
										newRow = start;
									} else {
										newCount -= count;
									}
								} else if (start < newRow + newCount) {
									if (start <= newRow) {
										return new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
									} else {
										newCount = start - newRow;
									}
								}
							}
							// Same restore and rebuild as for local references, keeping the
							// original Source on the new node.
							newRow -= relative ? row : 0;
							if (newRow != external.Row || newCount != external.RowCount) {
								if (expression is FarPoint.CalcEngine.ExternalCellExpression) {
									result = new FarPoint.CalcEngine.ExternalCellExpression(external.Source, newRow, external.Column, relative, external.ColumnRelative);
								} else if (expression is FarPoint.CalcEngine.ExternalRangeExpression) {
									result = new FarPoint.CalcEngine.ExternalRangeExpression(external.Source, newRow, external.Column, newCount, external.ColumnCount, relative, external.ColumnRelative);
								}
							}
						}
					}
				} else if (expression is FarPoint.CalcEngine.ParenthesesExpression) {
					FarPoint.CalcEngine.ParenthesesExpression parentheses =
                        (FarPoint.CalcEngine.ParenthesesExpression)expression;
					// Composite nodes recurse with the same arguments and are rebuilt only when a
					// child instance differs. Unchanged subtrees are shared with the original
					// tree.
					FarPoint.CalcEngine.Expression arg = this.AdjustRowExpression(owner, row, column, parentheses.Arg, changedSheet, start, count);
                    if (arg != parentheses.Arg) {
						result = new FarPoint.CalcEngine.ParenthesesExpression(arg);
					}
				} else if (expression is FarPoint.CalcEngine.UnaryOperatorExpression) {
					FarPoint.CalcEngine.UnaryOperatorExpression unary =
                        (FarPoint.CalcEngine.UnaryOperatorExpression)expression;
					FarPoint.CalcEngine.Expression arg = this.AdjustRowExpression(owner, row, column, unary.Arg, changedSheet, start, count);
                    if (arg != unary.Arg) {
						result = new FarPoint.CalcEngine.UnaryOperatorExpression(unary.Operator, arg);
					}
				} else if (expression is FarPoint.CalcEngine.BinaryOperatorExpression) {
					FarPoint.CalcEngine.BinaryOperatorExpression binary =
                        (FarPoint.CalcEngine.BinaryOperatorExpression)expression;
					FarPoint.CalcEngine.Expression left = this.AdjustRowExpression(owner, row, column, binary.Arg0, changedSheet, start, count);
					FarPoint.CalcEngine.Expression right = this.AdjustRowExpression(owner, row, column, binary.Arg1, changedSheet, start, count);
					// Both operands are always adjusted before comparing, so a change on either
					// side produces one new node holding both results.
					if (left != binary.Arg0 || right != binary.Arg1) {
						result = new FarPoint.CalcEngine.BinaryOperatorExpression(binary.Operator, left, right);
					}
				} else if (expression is FarPoint.CalcEngine.MultiRangeExpression) {
					FarPoint.CalcEngine.MultiRangeExpression multiRange =
                        (FarPoint.CalcEngine.MultiRangeExpression)expression;
					FarPoint.CalcEngine.Expression first = this.AdjustRowExpression(owner, row, column, multiRange.FirstReference, changedSheet, start, count);
					FarPoint.CalcEngine.Expression last = this.AdjustRowExpression(owner, row, column, multiRange.LastReference, changedSheet, start, count);
					if (first != multiRange.FirstReference || last != multiRange.LastReference) {
						result = new FarPoint.CalcEngine.MultiRangeExpression(first, last);
					}
				} else if (expression is FarPoint.CalcEngine.FunctionExpression) {
					FarPoint.CalcEngine.FunctionExpression function =
                        (FarPoint.CalcEngine.FunctionExpression)expression;
					// args stays null until the first argument that changes, so a call whose
					// arguments are all unchanged allocates nothing and returns the original node.
					FarPoint.CalcEngine.Expression[] args = null;
                    // Stops at the first changed argument, stores it, and leaves the other slots
                    // for the second pass.
                    for (int i = 0; i < function.ArgCount; i++) {
						FarPoint.CalcEngine.Expression arg = this.AdjustRowExpression(owner, row, column, function.GetArg(i), changedSheet, start, count);
                        if (arg != function.GetArg(i)) {
                            args = new FarPoint.CalcEngine.Expression[function.ArgCount];
							args[i] = arg;
							break;
						}
					}
                    // Fills every remaining slot by adjusting its argument, including those before
                    // the first change, which come back as the same instances.
                    if (args != null) {
                        for (int i = 0; i < function.ArgCount; i++) {
							if (args[i] == null) {
								args[i] = this.AdjustRowExpression(owner, row, column, function.GetArg(i), changedSheet, start, count);
							}
						}
                        // The rebuilt call keeps whichever identity the original carried: the
                        // resolved function object, or only its name when Function is null.
                        if (function.Function == null) {
							result = new FarPoint.CalcEngine.FunctionExpression(function.FunctionName, args);
						} else {
							result = new FarPoint.CalcEngine.FunctionExpression(function.Function, args);
						}
					}
				}
				return result;
			}

			#endregion

			#region Method UpdateRowReferences

			/// <summary>
			/// Applies a row removal on sheet to every formula source the store tracks. Names and
			/// named formulas are handled first, then each queue is drained until its head is null.
			/// Only the cells, rows and columns queued before this call are revisited.
			/// </summary>
			internal void UpdateRowReferences(DefaultSheetDataModel sheet, int start, int count) {
				foreach (System.Collections.DictionaryEntry entry in this.cells) {
					NameDefinition name = (NameDefinition)entry.Value;
					// Names have no owner and no position. With a non-null sheet, only absolute
					// external references whose source is sheet can move, because the local branch
					// requires changedSheet == owner.
					FarPoint.CalcEngine.Expression adjusted = this.AdjustRowExpression(null, -1, -1, name.Expression, sheet, start, count);
					if (adjusted != name.Expression) {
						// The value is written back only when a new instance came back, so an
						// unchanged name keeps its dependents registered.
						this.ReplaceNameFormula(name, adjusted);
					}
				}
				foreach (NameDefinition namedFormula in this.AllNamedFormulas) {
					FarPoint.CalcEngine.Expression adjusted = this.AdjustRowExpression(null, -1, -1, namedFormula.Expression, sheet, start, count);
					if (adjusted != namedFormula.Expression) {
						this.ReplaceNameFormula(namedFormula, adjusted);
					}
				}
				// Each pass handles the head of cellFixups. RemovePendingCell must move the head
				// forward, or this loop would not end.
				while (this.cellFixups != null) {
					DefaultSheetDataModel model = this.cellFixups.SheetModel;
					int row = this.cellFixups.Row;
					int column = this.cellFixups.Column;
					// The cell's own formula is adjusted relative to its row and column, with
					// model as the owner.
					FarPoint.CalcEngine.Expression formula = (FarPoint.CalcEngine.Expression)model.CellExpressions[row, column];
					if (formula != null) {
						model.ApplyCellExpression(row, column, this.AdjustRowExpression(model, row, column, formula, sheet, start, count));
					} else if (model.rowFormulas2[row] != null || model.columnFormulas2[column] != null) {
						// A cell without its own formula that is covered by a row or column
						// formula is collected as a 1 by 1 range instead of being rewritten.
						model.CollectRangeCells(row, column, 1, 1);
					}
					this.RemovePendingCell(this.cellFixups);
				}
				while (this.dirtyRows != null) {
					DefaultSheetDataModel model = this.dirtyRows.Sheet;
					int row = this.dirtyRows.RowIndex;
					// Row formulas are adjusted with column -1, so relative column parts are not
					// resolved here.
					FarPoint.CalcEngine.Expression formula = (FarPoint.CalcEngine.Expression)model.rowFormulas2[row];
					if (formula != null) {
						model.SetRowExpression(row, this.AdjustRowExpression(model, row, -1, formula, sheet, start, count));
					}
					this.RemovePendingRow(this.dirtyRows);
				}
				while (this.columnFixups != null) {
					DefaultSheetDataModel model = this.columnFixups.SheetModel;
					int column = this.columnFixups.Column;
					FarPoint.CalcEngine.Expression formula = (FarPoint.CalcEngine.Expression)model.columnFormulas2[column];
					if (formula != null) {
						// Column formulas are adjusted with row -1, so relative row references in
						// them are skipped and only absolute ones can move.
						model.SetColumnExpression(column, this.AdjustRowExpression(model, -1, column, formula, sheet, start, count));
					}
					this.RemovePendingColumn(this.columnFixups);
				}
			}

			#endregion

			#region Method AdjustColumnExpression

			/// <summary>
			/// Column counterpart of AdjustRowExpression, with the same rules applied to Column,
			/// ColumnCount and ColumnRelative. Rows and the row flags are copied unchanged into
			/// rebuilt nodes. The removed block is columns start to start + count - 1 of
			/// changedSheet.
			/// </summary>
			internal FarPoint.CalcEngine.Expression AdjustColumnExpression(DefaultSheetDataModel owner, int row, int column, FarPoint.CalcEngine.Expression expression, ISheetDataModel changedSheet, int start, int count) {
				FarPoint.CalcEngine.Expression result = expression;
                if (expression is FarPoint.CalcEngine.ReferenceExpression) {
                    FarPoint.CalcEngine.ReferenceExpression reference = (FarPoint.CalcEngine.ReferenceExpression)expression;
					bool relative = reference.ColumnRelative;
                    if (column >= 0 || !relative) {
						int newColumn = reference.Column + (relative ? column : 0);
						int newCount = reference.ColumnCount;

						// An owner at or after start is resolved against column + count, its
						// position before the removal.
						if (changedSheet == owner & start <= column) {
							newColumn += relative ? count : 0;
						}
						if (changedSheet == owner) {
							// Same four cases as for rows. Example with range columns 2 to 4 and
							// removal start 3, count 1: 4 < 5, but neither 4 <= 2 nor 3 <= 2
							// holds, so newCount drops from 3 to 2.
							if (start + count < newColumn + newCount) {
								if (start + count <= newColumn) {
									newColumn -= count;
								} else if (start <= newColumn) {
									newCount = newColumn + newCount - (start + count);
									newColumn = start;
								} else {
									newCount -= count;
								}
							} else if (start < newColumn + newCount) {
								if (start <= newColumn) {
									return new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
								} else {
									newCount = start - newColumn;
								}
							}
						}
						// Restores the offset from the owner's current column so the reference
						// stays relative.
						newColumn -= relative ? column : 0;
						if (newColumn != reference.Column || newCount != reference.ColumnCount) {
							if (expression is FarPoint.CalcEngine.CellExpression) {
								result = new FarPoint.CalcEngine.CellExpression(reference.Row, newColumn, reference.RowRelative, relative);
							} else if (expression is FarPoint.CalcEngine.RangeExpression) {
								result = new FarPoint.CalcEngine.RangeExpression(reference.Row, newColumn, reference.RowCount, newCount, reference.RowRelative, relative);
							}
						}
					}
				} else if (expression is FarPoint.CalcEngine.ExternalReferenceExpression) {
					FarPoint.CalcEngine.ExternalReferenceExpression external =
                        (FarPoint.CalcEngine.ExternalReferenceExpression)expression;
					DefaultSheetDataModel source = this.AsSheetModel(external.Source);
                    if (source != null) {
						bool relative = external.ColumnRelative;
                        if (column >= 0 || !relative) {
							int newColumn = external.Column + (relative ? column : 0);
							int newCount = external.ColumnCount;

							if (changedSheet == owner & start <= column) {
								newColumn += relative ? count : 0;
							}
							// External references move only when the removal happened on the sheet
							// they name.
							if (changedSheet == source) {
								if (start + count < newColumn + newCount) {
									if (start + count <= newColumn) {
										newColumn -= count;
									} else if (start <= newColumn) {
										newCount = newColumn + newCount - (start + count);
										newColumn = start;
									} else {
										newCount -= count;
									}
								} else if (start < newColumn + newCount) {
									if (start <= newColumn) {
										return new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
									} else {
										newCount = start - newColumn;
									}
								}
							}
							newColumn -= relative ? column : 0;
							if (newColumn != external.Column || newCount != external.ColumnCount) {
								if (expression is FarPoint.CalcEngine.ExternalCellExpression) {
									result = new FarPoint.CalcEngine.ExternalCellExpression(external.Source, external.Row, newColumn, external.RowRelative, relative);
								} else if (expression is FarPoint.CalcEngine.ExternalRangeExpression) {
									result = new FarPoint.CalcEngine.ExternalRangeExpression(external.Source, external.Row, newColumn, external.RowCount, newCount, external.RowRelative, relative);
								}
							}
						}
					}
				} else if (expression is FarPoint.CalcEngine.ParenthesesExpression) {
					FarPoint.CalcEngine.ParenthesesExpression parentheses =
                        (FarPoint.CalcEngine.ParenthesesExpression)expression;
					FarPoint.CalcEngine.Expression arg = this.AdjustColumnExpression(owner, row, column, parentheses.Arg, changedSheet, start, count);
                    if (arg != parentheses.Arg) {
						result = new FarPoint.CalcEngine.ParenthesesExpression(arg);
					}
				} else if (expression is FarPoint.CalcEngine.UnaryOperatorExpression) {
					FarPoint.CalcEngine.UnaryOperatorExpression unary =
                        (FarPoint.CalcEngine.UnaryOperatorExpression)expression;
					FarPoint.CalcEngine.Expression arg = this.AdjustColumnExpression(owner, row, column, unary.Arg, changedSheet, start, count);
                    if (arg != unary.Arg) {
						result = new FarPoint.CalcEngine.UnaryOperatorExpression(unary.Operator, arg);
					}
				} else if (expression is FarPoint.CalcEngine.BinaryOperatorExpression) {
					FarPoint.CalcEngine.BinaryOperatorExpression binary =
                        (FarPoint.CalcEngine.BinaryOperatorExpression)expression;
					FarPoint.CalcEngine.Expression left = this.AdjustColumnExpression(owner, row, column, binary.Arg0, changedSheet, start, count);
					FarPoint.CalcEngine.Expression right = this.AdjustColumnExpression(owner, row, column, binary.Arg1, changedSheet, start, count);
					if (left != binary.Arg0 || right != binary.Arg1) {
						result = new FarPoint.CalcEngine.BinaryOperatorExpression(binary.Operator, left, right);
					}
				} else if (expression is FarPoint.CalcEngine.MultiRangeExpression) {
					FarPoint.CalcEngine.MultiRangeExpression multiRange =
                        (FarPoint.CalcEngine.MultiRangeExpression)expression;
					FarPoint.CalcEngine.Expression first = this.AdjustColumnExpression(owner, row, column, multiRange.FirstReference, changedSheet, start, count);
					FarPoint.CalcEngine.Expression last = this.AdjustColumnExpression(owner, row, column, multiRange.LastReference, changedSheet, start, count);
					if (first != multiRange.FirstReference || last != multiRange.LastReference) {
						result = new FarPoint.CalcEngine.MultiRangeExpression(first, last);
					}
				} else if (expression is FarPoint.CalcEngine.FunctionExpression) {
					FarPoint.CalcEngine.FunctionExpression function =
                        (FarPoint.CalcEngine.FunctionExpression)expression;
					FarPoint.CalcEngine.Expression[] args = null;
                    for (int i = 0; i < function.ArgCount; i++) {
						FarPoint.CalcEngine.Expression arg = this.AdjustColumnExpression(owner, row, column, function.GetArg(i), changedSheet, start, count);
                        if (arg != function.GetArg(i)) {
                            args = new FarPoint.CalcEngine.Expression[function.ArgCount];
							args[i] = arg;
							break;
						}
					}
                    if (args != null) {
                        for (int i = 0; i < function.ArgCount; i++) {
							if (args[i] == null) {
								args[i] = this.AdjustColumnExpression(owner, row, column, function.GetArg(i), changedSheet, start, count);
							}
						}
                        if (function.Function == null) {
							result = new FarPoint.CalcEngine.FunctionExpression(function.FunctionName, args);
						} else {
							result = new FarPoint.CalcEngine.FunctionExpression(function.Function, args);
						}
					}
				}
				return result;
			}

			#endregion

			#region Method ReplaceNameFormula

			/// <summary>
			/// Replaces a name's expression. Every formula linked to the name is released before
			/// the change and registered again afterwards, so the links are rebuilt against the new
			/// expression.
			/// </summary>
			private void ReplaceNameFormula(NameDefinition name, FarPoint.CalcEngine.Expression expression) {
				// The dependents are copied into a local list first, so the release and register
				// loops walk a fixed snapshot rather than the live customDependents collection.
				System.Collections.Generic.List<CalcLink> links = new System.Collections.Generic.List<CalcLink>();
                if (name.customDependents != null) {
					foreach (CalcLink link in name.customDependents) {
						links.Add(link);
					}
				}
				// Every dependent is released before SetExpression, while the old expression is
				// still in place.
				foreach (CalcLink link in links) {
					link.Sheet.ReleaseFormula(link.Index, true);

				}
				name.SetExpression(expression);
				// The same links are registered again in the same order, now against the new
				// expression.
				foreach (CalcLink link in links) {
					link.Sheet.RegisterFormula(link.Index, true);
				}
			}

			#endregion

			#region Method UpdateColumnReferences

			/// <summary>
			/// Column counterpart of UpdateRowReferences. It walks names and named formulas, then
			/// drains cellFixups, dirtyRows and columnFixups in that order. Each loop relies on its
			/// Remove call moving the queue head forward.
			/// </summary>
			internal void UpdateColumnReferences(DefaultSheetDataModel sheet, int start, int count) {
				foreach (System.Collections.DictionaryEntry entry in this.cells) {
					NameDefinition name = (NameDefinition)entry.Value;
					// With no owner and column -1, only absolute external column references into
					// sheet can change.
					FarPoint.CalcEngine.Expression adjusted = this.AdjustColumnExpression(null, -1, -1, name.Expression, sheet, start, count);
					if (adjusted != name.Expression) {
						this.ReplaceNameFormula(name, adjusted);
					}
				}
				foreach (NameDefinition namedFormula in this.AllNamedFormulas) {
					FarPoint.CalcEngine.Expression adjusted = this.AdjustColumnExpression(null, -1, -1, namedFormula.Expression, sheet, start, count);
					if (adjusted != namedFormula.Expression) {
						this.ReplaceNameFormula(namedFormula, adjusted);
					}
				}
				// Drains the queued cells, adjusting each cell formula against its own row and
				// column.
				while (this.cellFixups != null) {
					DefaultSheetDataModel model = this.cellFixups.SheetModel;
					int row = this.cellFixups.Row;
					int column = this.cellFixups.Column;
					FarPoint.CalcEngine.Expression formula = (FarPoint.CalcEngine.Expression)model.CellExpressions[row, column];
					if (formula != null) {
						model.ApplyCellExpression(row, column, this.AdjustColumnExpression(model, row, column, formula, sheet, start, count));
					} else if (model.rowFormulas2[row] != null || model.columnFormulas2[column] != null) {
						model.CollectRangeCells(row, column, 1, 1);
					}
					this.RemovePendingCell(this.cellFixups);
				}
				while (this.dirtyRows != null) {
					DefaultSheetDataModel model = this.dirtyRows.Sheet;
					int row = this.dirtyRows.RowIndex;
					FarPoint.CalcEngine.Expression formula = (FarPoint.CalcEngine.Expression)model.rowFormulas2[row];
					if (formula != null) {
						model.SetRowExpression(row, this.AdjustColumnExpression(model, row, -1, formula, sheet, start, count));
					}
					this.RemovePendingRow(this.dirtyRows);
				}
				while (this.columnFixups != null) {
					DefaultSheetDataModel model = this.columnFixups.SheetModel;
					int column = this.columnFixups.Column;
					FarPoint.CalcEngine.Expression formula = (FarPoint.CalcEngine.Expression)model.columnFormulas2[column];
					if (formula != null) {
						model.SetColumnExpression(column, this.AdjustColumnExpression(model, -1, column, formula, sheet, start, count));
					}
					this.RemovePendingColumn(this.columnFixups);
				}
			}

			#endregion

			#region Method ResolveExternalExpression

			/// <summary>
			/// Rewrites an expression after removedSheet is deleted, returning the original
			/// instance when nothing changes. Here owner is the model holding the expression, or
			/// null for names that have no owning model. External cell and range references,
			/// external names, and table references are the leaf cases. Other nodes recurse the
			/// same way as in AdjustRowExpression.
			/// </summary>
			internal FarPoint.CalcEngine.Expression ResolveExternalExpression(ISheetDataModel owner, FarPoint.CalcEngine.Expression expression, ISheetDataModel removedSheet) {
				FarPoint.CalcEngine.Expression result = expression;
				if (expression is FarPoint.CalcEngine.ExternalReferenceExpression) {
					FarPoint.CalcEngine.ExternalReferenceExpression external =
                        (FarPoint.CalcEngine.ExternalReferenceExpression)expression;
					DefaultSheetDataModel source = this.AsSheetModel(external.Source);
					// A formula on another sheet that points into the removed sheet becomes #REF!.
					// A formula on the removed sheet that points elsewhere becomes #REF! unless
					// that source is no sheet model or reports AtTargetPosition. References from
					// the removed sheet to itself stay as they are.
					if (owner != removedSheet & source == removedSheet) {
						result = new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
					} else if (owner == removedSheet & source != removedSheet && source != null && !source.AtTargetPosition) {
						result = new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
					}
				} else if (expression is FarPoint.CalcEngine.ExternalNameExpression) {
					FarPoint.CalcEngine.ExternalNameExpression externalName =
                        (FarPoint.CalcEngine.ExternalNameExpression)expression;
					DefaultSheetDataModel source = this.AsSheetModel(externalName.Source);
					// A sheet-qualified name that points into the removed sheet is looked up among
					// the owner's own names: the store's cells first, then modelScopeNames.
					if (owner != removedSheet & source == removedSheet && owner is DefaultSheetDataModel) {
						NameDefinition definition = ((DefaultSheetDataModel)owner).CalcSettingsStore.cells[externalName.Name] as NameDefinition;
						if (definition == null) {
							definition = ((DefaultSheetDataModel)owner).modelScopeNames[externalName.Name] as NameDefinition;
						}
						// A missing local name gives #NAME?. Otherwise the reference becomes a
						// plain NameExpression, so it resolves in the owner's scope.
						if (definition == null) {
							result = new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Name);
						} else {
							result = new FarPoint.CalcEngine.NameExpression(externalName.Name);
						}
					} else if (owner == null & source == removedSheet) {
						// Without an owner there is no local scope to fall back on, so the name
						// becomes #NAME?.
						result = new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Name);
					}
				} else if (expression is FarPoint.CalcEngine.ParenthesesExpression) {
					FarPoint.CalcEngine.ParenthesesExpression parentheses =
                        (FarPoint.CalcEngine.ParenthesesExpression)expression;
					FarPoint.CalcEngine.Expression arg = this.ResolveExternalExpression(owner, parentheses.Arg, removedSheet);
                    if (arg != parentheses.Arg) {
						result = new FarPoint.CalcEngine.ParenthesesExpression(arg);
					}
				} else if (expression is FarPoint.CalcEngine.UnaryOperatorExpression) {
					FarPoint.CalcEngine.UnaryOperatorExpression unary =
                        (FarPoint.CalcEngine.UnaryOperatorExpression)expression;
					FarPoint.CalcEngine.Expression arg = this.ResolveExternalExpression(owner, unary.Arg, removedSheet);
                    if (arg != unary.Arg) {
						result = new FarPoint.CalcEngine.UnaryOperatorExpression(unary.Operator, arg);
					}
				} else if (expression is FarPoint.CalcEngine.BinaryOperatorExpression) {
					FarPoint.CalcEngine.BinaryOperatorExpression binary =
                        (FarPoint.CalcEngine.BinaryOperatorExpression)expression;
					FarPoint.CalcEngine.Expression left = this.ResolveExternalExpression(owner, binary.Arg0, removedSheet);
					FarPoint.CalcEngine.Expression right = this.ResolveExternalExpression(owner, binary.Arg1, removedSheet);
					if (left != binary.Arg0 || right != binary.Arg1) {
						result = new FarPoint.CalcEngine.BinaryOperatorExpression(binary.Operator, left, right);
					}
				} else if (expression is FarPoint.CalcEngine.MultiRangeExpression) {
					FarPoint.CalcEngine.MultiRangeExpression multiRange =
                        (FarPoint.CalcEngine.MultiRangeExpression)expression;
					FarPoint.CalcEngine.Expression first = this.ResolveExternalExpression(owner, multiRange.FirstReference, removedSheet);
					FarPoint.CalcEngine.Expression last = this.ResolveExternalExpression(owner, multiRange.LastReference, removedSheet);
					// Both endpoints are stripped of any parentheses so an error hidden inside
					// them can be seen.
					FarPoint.CalcEngine.Expression innerFirst = first;
					FarPoint.CalcEngine.Expression innerLast = last;
                    while (innerFirst is FarPoint.CalcEngine.ParenthesesExpression) {
						innerFirst = ((FarPoint.CalcEngine.ParenthesesExpression)innerFirst).Arg;
					}
                    while (innerLast is FarPoint.CalcEngine.ParenthesesExpression) {
						innerLast = ((FarPoint.CalcEngine.ParenthesesExpression)innerLast).Arg;
					}
					FarPoint.CalcEngine.ErrorExpression firstError = innerFirst as FarPoint.CalcEngine.ErrorExpression;
					FarPoint.CalcEngine.ErrorExpression lastError = innerLast as FarPoint.CalcEngine.ErrorExpression;
                    // Any error other than #REF! on the first endpoint replaces the whole
                    // multi-range, and the unwrapped error node is returned.
                    if (firstError != null && firstError.ErrorValue != FarPoint.CalcEngine.CalcError.Reference) {
						return innerFirst;
					}
                    // When the last endpoint carries a non-#REF! error, an error on the first
                    // endpoint wins; by this point that can only be #REF!. Example: first #REF!
                    // with last #NAME? returns the #REF! node.
                    if (lastError != null && lastError.ErrorValue != FarPoint.CalcEngine.CalcError.Reference) {
                        if (firstError != null) {
							return firstError;
						} else {
							return lastError;
						}
					}
                    // #REF! endpoints are kept inside a rebuilt multi-range rather than collapsing
                    // it.
                    if (first != multiRange.FirstReference || last != multiRange.LastReference) {
						result = new FarPoint.CalcEngine.MultiRangeExpression(first, last);
					}
				} else if (expression is FarPoint.CalcEngine.FunctionExpression) {
					FarPoint.CalcEngine.FunctionExpression function =
                        (FarPoint.CalcEngine.FunctionExpression)expression;
					FarPoint.CalcEngine.Expression[] args = null;
                    // Same lazy copy of arguments as in AdjustRowExpression: nothing is allocated
                    // unless some argument changes.
                    for (int i = 0; i < function.ArgCount; i++) {
						FarPoint.CalcEngine.Expression arg = this.ResolveExternalExpression(owner, function.GetArg(i), removedSheet);
                        if (arg != function.GetArg(i)) {
                            args = new FarPoint.CalcEngine.Expression[function.ArgCount];
							args[i] = arg;
							break;
						}
					}
                    if (args != null) {
                        for (int i = 0; i < function.ArgCount; i++) {
							if (args[i] == null) {
								args[i] = this.ResolveExternalExpression(owner, function.GetArg(i), removedSheet);
							}
						}
                        if (function.Function == null) {
							result = new FarPoint.CalcEngine.FunctionExpression(function.FunctionName, args);
						} else {
							result = new FarPoint.CalcEngine.FunctionExpression(function.Function, args);
						}
					}
				} else if (expression is FarPoint.CalcEngine.TableReferenceExpression) {
					FarPoint.CalcEngine.TableReferenceExpression tableReference =
                        (FarPoint.CalcEngine.TableReferenceExpression)expression;
					ITableRange table = tableReference.TableData as ITableRange;
					// A table reference becomes #REF! when the table's data source is the removed
					// sheet and the formula lives on another sheet. A table on the removed sheet
					// referenced from that same sheet is kept.
					if (table.DataSource == removedSheet & owner != table.DataSource) {
						result = new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
					}
				}
				return result;
			}

			#endregion
		}

        #endregion Class CalcSettings
    }
}
