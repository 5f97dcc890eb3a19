/*
 * Walks a parsed calc expression tree and records, for each range it reads, which cell, row,
 * column or calc node depends on it. The recursive ApplyExpression unwraps parentheses, operators,
 * function calls, multi-ranges, names and table references until it reaches plain or external
 * references. Those references are registered on this model or the sheet they point to.
 * Registration goes to CellCalc, RowCalc and ColumnCalc objects, or to the change log's
 * DependencyTracker when a range is large or when a CalcNode with a list of ranges is the
 * dependent. The shared activeNames set holds the names being expanded, so a name that refers to
 * itself ends the recursion. A chain of thin ApplyExpression* wrappers supplies default arguments.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace FarPoint.Win.Spread.Model
{
	/// <summary>
	/// Represents a model for data which can be displayed and interacted with in a <see cref="T:FarPoint.Win.Spread.SheetView"></see> or <see cref="T:FarPoint.Win.Spread.Sheet"></see> object.  
	/// </summary>
	public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IUnionChangeTracker
	{
		/// <summary>
		/// The formula owner is given by row and column: both non-negative means a cell, column -1
		/// means a whole row, and row -1 means a whole column. When node is non-null it is the
		/// dependent instead, and ranges lists the cells it covers. The span counts default to -2,
		/// which turns off span adjustment. skipReferences makes reference leaves register nothing
		/// while names beneath them are still followed. ignoreValue and rowVisibleSensitive are
		/// passed through to each registration.
		/// </summary>
		internal void ApplyExpression(int row, int column, CalcNode node, FarPoint.CalcEngine.Expression expression, bool trackNames, List<CellRange> ranges, List<FarPoint.CalcEngine.ExternalReferenceExpression> externalReferences, object dependent, int spanRowCount, int spanColumnCount, bool skipReferences, bool ignoreValue, bool rowVisibleSensitive)
		{
			// Nested parentheses add no dependencies, so they are stripped first; for example
			// ((A1)) reaches the reference branch directly.
			while (expression is FarPoint.CalcEngine.ParenthesesExpression)
			{
				FarPoint.CalcEngine.ParenthesesExpression parentheses = (FarPoint.CalcEngine.ParenthesesExpression)expression;
				expression = parentheses.Arg;
			}
			// Captured once because every branch below chooses between node-based registration and
			// cell/row/column registration on this flag.
			bool hasNode = node != null;
			// A local reference is registered here only when references are not being skipped;
			// with skipReferences set, control falls through every branch and nothing happens for
			// this leaf.
			if (expression is FarPoint.CalcEngine.ReferenceExpression && !skipReferences)
			{
				FarPoint.CalcEngine.ReferenceExpression reference = (FarPoint.CalcEngine.ReferenceExpression)expression;
				// A node dependent covers many cells at once, so each range is resolved against
				// the reference and stored in the change log. The cell/row/column paths below are
				// not used, and the method returns.
				if (hasNode)
				{
					// The caller's list receives this sheet as an ExternalRangeExpression with the
					// same coordinates and relative flags, so local and cross-sheet references are
					// collected in one form.
					if (externalReferences != null)
					{
						externalReferences.Add(new FarPoint.CalcEngine.ExternalRangeExpression(this, reference.Row, reference.Column, reference.RowCount, reference.ColumnCount, reference.RowRelative, reference.ColumnRelative));
					}
					this.ApplyLocalReferenceToRanges(reference, node, ranges, ignoreValue, rowVisibleSensitive);
					return;
				}
				// Cell-owned formula. hasNode is false at this point because the node case has
				// already returned.
				if ((0 <= row) && (0 <= column))
				{
					// Row -1 means every row only when the row is absolute. A relative -1 is an
					// offset, so a relative reference with Row -1 in row 5 starts at row 4.
					bool allRows = (reference.Row == -1) && !reference.RowRelative;
					bool allColumns = (reference.Column == -1) && !reference.ColumnRelative;
					// Relative offsets are added to the owner's position. For example, Row 2
					// relative in row 10 gives startRow 12, and an absolute Row 2 stays 2.
					int startRow = reference.Row + (reference.RowRelative ? row : 0);
					int startColumn = reference.Column + (reference.ColumnRelative ? column : 0);
					int rowCount = reference.RowCount;
					int columnCount = reference.ColumnCount;
					// Span adjustment runs only when a caller supplied a span; the default -2 for
					// both skips it.
					if ((spanRowCount > -2) || (spanColumnCount > -2))
					{
						// A whole-sheet reference takes both counts from a positive span, for
						// example 10 rows by 2 columns instead of the full sheet.
						if ((((spanRowCount > 0) && (spanColumnCount > 0)) && allRows) && allColumns)
						{
							rowCount = spanRowCount;
							columnCount = spanColumnCount;
						}
						else if (((allRows && (spanRowCount == -1)) && !allColumns) && (spanColumnCount > 0))
						{
							// A whole-column reference whose span has row count -1 (also whole
							// columns) takes the span's column count. With span (-1, 2), a
							// reference to column 2 alone is widened to columns 2 and 3.
							columnCount = spanColumnCount;
						}
						else if (((allColumns && (spanColumnCount == -1)) && !allRows) && (spanRowCount > 0))
						{
							// Mirror of the previous case for whole-row references: with span (3,
							// -1) a single whole-row reference is widened to three rows.
							rowCount = spanRowCount;
						}
					}
					// The supplied dependent is used when it is already a CellCalc. Otherwise the
					// owner's cell object is fetched with the create flag set, so that there is
					// something to attach dependents to.
					CellCalc cellDependent = !hasNode ? ((dependent is CellCalc) ? ((CellCalc)dependent) : this.GetCellObject(row, column, true)) : null;
					// Whole axes are passed as -1 so the size test sees an open-ended range. A
					// range judged large gets one log entry instead of an entry on every cell, row
					// or column object.
					if (this.IsLargeRange(allRows ? -1 : startRow, allColumns ? -1 : startColumn, allRows ? -1 : rowCount, allColumns ? -1 : columnCount))
					{
						// One tracker entry stands for the whole block, however many cells it
						// contains.
						this.GetChangeLog(true).AddCellDependency(startRow, startColumn, rowCount, columnCount, cellDependent, ignoreValue);
					}
					else if ((!allRows && !allColumns))
					{
						// A bounded block registers the dependent on each cell. An r-by-c block
						// touches r*c cell objects, created on demand, and null results are
						// skipped.
						for (int rowIndex = startRow; rowIndex < (startRow + rowCount); rowIndex++)
						{
							for (int columnIndex = startColumn; columnIndex < (startColumn + columnCount); columnIndex++)
							{
								CellCalc cell = this.GetCellObject(rowIndex, columnIndex, true);
								if (cell != null)
								{
									cell.AddDependentCell(cellDependent, ignoreValue);
								}
							}
						}
					}
					else if ((!allRows && allColumns))
					{
						// Whole-row references register the dependent on each referenced row
						// object, not on every cell in those rows.
						for (int rowIndex = startRow; rowIndex < (startRow + rowCount); rowIndex++)
						{
							RowCalc rowCalc = this.GetRowObject(rowIndex, true);
							if (rowCalc != null)
							{
								rowCalc.AddCellDependent(cellDependent, ignoreValue);
							}
						}
					}
					else if ((allRows && !allColumns))
					{
						// Whole-column references register on each referenced column object in the
						// same way.
						for (int columnIndex = startColumn; columnIndex < (startColumn + columnCount); columnIndex++)
						{
							ColumnCalc columnCalc = this.GetColumnObject(columnIndex, true);
							if (columnCalc != null)
							{
								columnCalc.AddDependentCell(cellDependent, ignoreValue);
							}
						}
					}
					// The row range is logged only when rowVisibleSensitive is set. All-rows
					// references pass -1 for both start and count.
					this.NotifyRangeChanged(allRows ? -1 : startRow, allRows ? -1 : rowCount, cellDependent, rowVisibleSensitive);
				}
				else if ((0 <= row) && (column == -1))
				{
					// Row-owned formula (column -1): the dependent is a RowCalc, and only the row
					// part of the reference can be relative to the owner.
					bool allRows = (reference.Row == -1) && !reference.RowRelative;
					bool allColumns = (reference.Column == -1) && !reference.ColumnRelative;
					int startRow = reference.Row + (reference.RowRelative ? row : 0);
					// No owning column exists, so the column is taken as written with no relative
					// offset added.
					int startColumn = reference.Column;
					int rowCount = reference.RowCount;
					int columnCount = reference.ColumnCount;
					if ((spanRowCount > -2) || (spanColumnCount > -2))
					{
						if ((((spanRowCount > 0) && (spanColumnCount > 0)) && allRows) && allColumns)
						{
							rowCount = spanRowCount;
							columnCount = spanColumnCount;
						}
						else if (((allRows && (spanRowCount == -1)) && !allColumns) && (spanColumnCount > 0))
						{
							columnCount = spanColumnCount;
						}
						else if (((allColumns && (spanColumnCount == -1)) && !allRows) && (spanRowCount > 0))
						{
							rowCount = spanRowCount;
						}
					}
					// A RowCalc passed in is reused; otherwise the owner row's object is fetched,
					// creating it if needed.
					RowCalc rowDependent = (dependent is RowCalc) ? ((RowCalc)dependent) : this.GetRowObject(row, true);
					// Only a bounded block or a whole-row reference registers anything here.
					// Whole-column and whole-sheet references from a row formula reach only the
					// notification below.
					if ((!allRows && !allColumns))
					{
						for (int rowIndex = startRow; rowIndex < (startRow + rowCount); rowIndex++)
						{
							for (int columnIndex = startColumn; columnIndex < (startColumn + columnCount); columnIndex++)
							{
								// A column-relative reference means a different column for each
								// cell of the owner row. It is therefore stored on the referenced
								// row object with the negated column index, not on one fixed cell.
								if (reference.ColumnRelative)
								{
									RowCalc rowCalc = this.GetRowObject(rowIndex, true);
									if (rowCalc != null)
									{
										rowCalc.AddRangeDependent(rowDependent, -columnIndex, ignoreValue);
									}
								}
								else
								{
									// An absolute column gives a fixed cell, which records the
									// owner row as its dependent.
									CellCalc cell = this.GetCellObject(rowIndex, columnIndex, true);
									if (cell != null)
									{
										cell.AddDependentRow(rowDependent, ignoreValue);
									}
								}
							}
						}
					}
					else if ((!allRows && allColumns))
					{
						// Whole-row references link row to row, one AddRowDependent call per
						// referenced row.
						for (int rowIndex = startRow; rowIndex < (startRow + rowCount); rowIndex++)
						{
							RowCalc rowCalc = this.GetRowObject(rowIndex, true);
							if (rowCalc != null)
							{
								rowCalc.AddRowDependent(rowDependent, ignoreValue);
							}
						}
					}
					// Uses the same row-range logging as the cell case, conditional on
					// rowVisibleSensitive.
					this.NotifyRangeChanged(allRows ? -1 : startRow, allRows ? -1 : rowCount, rowDependent, rowVisibleSensitive);
				}
				else if ((row == -1) && (0 <= column))
				{
					// Column-owned formula (row -1): this mirrors the row case with axes swapped,
					// and the dependent is a ColumnCalc.
					bool allRows = (reference.Row == -1) && !reference.RowRelative;
					bool allColumns = (reference.Column == -1) && !reference.ColumnRelative;
					// No owning row exists, so the row index is used without a relative offset.
					int startRow = reference.Row;
					int startColumn = reference.Column + (reference.ColumnRelative ? column : 0);
					int rowCount = reference.RowCount;
					int columnCount = reference.ColumnCount;
					if ((spanRowCount > -2) || (spanColumnCount > -2))
					{
						if ((((spanRowCount > 0) && (spanColumnCount > 0)) && allRows) && allColumns)
						{
							rowCount = spanRowCount;
							columnCount = spanColumnCount;
						}
						else if (((allRows && (spanRowCount == -1)) && !allColumns) && (spanColumnCount > 0))
						{
							columnCount = spanColumnCount;
						}
						else if (((allColumns && (spanColumnCount == -1)) && !allRows) && (spanRowCount > 0))
						{
							rowCount = spanRowCount;
						}
					}
					// A ColumnCalc passed in is reused; otherwise the owner column's object is
					// fetched, creating it if needed.
					ColumnCalc columnDependent = (dependent is ColumnCalc) ? ((ColumnCalc)dependent) : this.GetColumnObject(column, true);
					if ((!allRows && !allColumns))
					{
						for (int rowIndex = startRow; rowIndex < (startRow + rowCount); rowIndex++)
						{
							for (int columnIndex = startColumn; columnIndex < (startColumn + columnCount); columnIndex++)
							{
								// A row-relative reference varies across the owner column, so it
								// is kept on the referenced column object with the negated row
								// index.
								if (reference.RowRelative)
								{
									ColumnCalc columnCalc = this.GetColumnObject(columnIndex, true);
									if (columnCalc != null)
									{
										columnCalc.AddRangeDependent(columnDependent, -rowIndex, ignoreValue);
									}
								}
								else
								{
									CellCalc cell = this.GetCellObject(rowIndex, columnIndex, true);
									if (cell != null)
									{
										cell.AddDependentColumn(columnDependent, ignoreValue);
									}
								}
							}
						}
					}
					else if ((allRows && !allColumns))
					{
						// Whole-column references link column to column. Whole-row and whole-sheet
						// references register no object here.
						for (int columnIndex = startColumn; columnIndex < (startColumn + columnCount); columnIndex++)
						{
							ColumnCalc columnCalc = this.GetColumnObject(columnIndex, true);
							if (columnCalc != null)
							{
								columnCalc.AddDependentColumn(columnDependent, ignoreValue);
							}
						}
					}
					// Logged only when row visibility matters; the start and count are -1 when the
					// reference spans all rows.
					this.NotifyRangeChanged(allRows ? -1 : startRow, allRows ? -1 : rowCount, columnDependent, rowVisibleSensitive);
				}
			}
			else if (expression is FarPoint.CalcEngine.ExternalReferenceExpression && !skipReferences)
			{
				// Cross-sheet reference: the same cell/row/column logic as above, but objects are
				// looked up on the target sheet.
				FarPoint.CalcEngine.ExternalReferenceExpression externalReference = (FarPoint.CalcEngine.ExternalReferenceExpression)expression;
				// The source is mapped to a sheet model; when it cannot be mapped (null), the
				// reference is ignored.
				DefaultSheetDataModel sheet = this.calcContext.ToSheet(externalReference.Source);
				if (sheet != null)
				{
					// For a node dependent the expression itself goes into the caller's list, and
					// the target sheet resolves the ranges into its own change log.
					if (hasNode)
					{
						if (externalReferences != null)
						{
							externalReferences.Add(externalReference);
						}
						sheet.ApplyExternalReferenceToRanges(externalReference, node, ranges, ignoreValue, rowVisibleSensitive);
						return;
					}
					// The dependent object still comes from this model (the formula's owner),
					// while the referenced objects come from the target sheet.
					if ((0 <= row) && (0 <= column))
					{
						bool allRows = (externalReference.Row == -1) && !externalReference.RowRelative;
						bool allColumns = (externalReference.Column == -1) && !externalReference.ColumnRelative;
						int startRow = externalReference.Row + (externalReference.RowRelative ? row : 0);
						int startColumn = externalReference.Column + (externalReference.ColumnRelative ? column : 0);
						int rowCount = externalReference.RowCount;
						int columnCount = externalReference.ColumnCount;
						if ((spanRowCount > -2) || (spanColumnCount > -2))
						{
							if ((((spanRowCount > 0) && (spanColumnCount > 0)) && allRows) && allColumns)
							{
								rowCount = spanRowCount;
								columnCount = spanColumnCount;
							}
							else if (((allRows && (spanRowCount == -1)) && !allColumns) && (spanColumnCount > 0))
							{
								columnCount = spanColumnCount;
							}
							else if (((allColumns && (spanColumnCount == -1)) && !allRows) && (spanRowCount > 0))
							{
								rowCount = spanRowCount;
							}
						}
						CellCalc cellDependent = !hasNode ? ((dependent is CellCalc) ? ((CellCalc)dependent) : this.GetCellObject(row, column, true)) : null;
						// The size test uses this model's IsLargeRange, while a large range is
						// recorded in the target sheet's change log.
						if (this.IsLargeRange(allRows ? -1 : startRow, allColumns ? -1 : startColumn, allRows ? -1 : rowCount, allColumns ? -1 : columnCount))
						{
							sheet.GetChangeLog(true).AddCellDependency(startRow, startColumn, rowCount, columnCount, cellDependent, ignoreValue);
						}
						else if ((!allRows && !allColumns))
						{
							for (int rowIndex = startRow; rowIndex < (startRow + rowCount); rowIndex++)
							{
								for (int columnIndex = startColumn; columnIndex < (startColumn + columnCount); columnIndex++)
								{
									CellCalc cell = sheet.GetCellObject(rowIndex, columnIndex, true);
									if (cell != null)
									{
										cell.AddDependentCell(cellDependent, ignoreValue);
									}
								}
							}
						}
						else if ((!allRows && allColumns))
						{
							for (int rowIndex = startRow; rowIndex < (startRow + rowCount); rowIndex++)
							{
								RowCalc rowCalc = sheet.GetRowObject(rowIndex, true);
								if (rowCalc != null)
								{
									rowCalc.AddCellDependent(cellDependent, ignoreValue);
								}
							}
						}
						else if ((allRows && !allColumns))
						{
							for (int columnIndex = startColumn; columnIndex < (startColumn + columnCount); columnIndex++)
							{
								ColumnCalc columnCalc = sheet.GetColumnObject(columnIndex, true);
								if (columnCalc != null)
								{
									columnCalc.AddDependentCell(cellDependent, ignoreValue);
								}
							}
						}
						// The visibility log entry goes to the target sheet, because its rows are
						// the ones being watched.
						sheet.NotifyRangeChanged(allRows ? -1 : startRow, allRows ? -1 : rowCount, cellDependent, rowVisibleSensitive);
					}
					else if ((0 <= row) && (column == -1))
					{
						// Row-owned formula reading another sheet: RowCalc dependents are attached
						// to the target sheet's rows and cells.
						bool allRows = (externalReference.Row == -1) && !externalReference.RowRelative;
						bool allColumns = (externalReference.Column == -1) && !externalReference.ColumnRelative;
						int startRow = externalReference.Row + (externalReference.RowRelative ? row : 0);
						int startColumn = externalReference.Column;
						int rowCount = externalReference.RowCount;
						int columnCount = externalReference.ColumnCount;
						if ((spanRowCount > -2) || (spanColumnCount > -2))
						{
							if ((((spanRowCount > 0) && (spanColumnCount > 0)) && allRows) && allColumns)
							{
								rowCount = spanRowCount;
								columnCount = spanColumnCount;
							}
							else if (((allRows && (spanRowCount == -1)) && !allColumns) && (spanColumnCount > 0))
							{
								columnCount = spanColumnCount;
							}
							else if (((allColumns && (spanColumnCount == -1)) && !allRows) && (spanRowCount > 0))
							{
								rowCount = spanRowCount;
							}
						}
						RowCalc rowDependent = (dependent is RowCalc) ? ((RowCalc)dependent) : this.GetRowObject(row, true);
						if ((!allRows && !allColumns))
						{
							for (int rowIndex = startRow; rowIndex < (startRow + rowCount); rowIndex++)
							{
								for (int columnIndex = startColumn; columnIndex < (startColumn + columnCount); columnIndex++)
								{
									// Column-relative references vary across the owner row, so
									// they are kept on the target sheet's row objects with the
									// negated column index.
									if (externalReference.ColumnRelative)
									{
										RowCalc rowCalc = sheet.GetRowObject(rowIndex, true);
										if (rowCalc != null)
										{
											rowCalc.AddRangeDependent(rowDependent, -columnIndex, ignoreValue);
										}
									}
									else
									{
										CellCalc cell = sheet.GetCellObject(rowIndex, columnIndex, true);
										if (cell != null)
										{
											cell.AddDependentRow(rowDependent, ignoreValue);
										}
									}
								}
							}
						}
						else if ((!allRows && allColumns))
						{
							for (int rowIndex = startRow; rowIndex < (startRow + rowCount); rowIndex++)
							{
								RowCalc rowCalc = sheet.GetRowObject(rowIndex, true);
								if (rowCalc != null)
								{
									rowCalc.AddRowDependent(rowDependent, ignoreValue);
								}
							}
						}
						// Logs the referenced row range on the target sheet when row visibility
						// matters.
						sheet.NotifyRangeChanged(allRows ? -1 : startRow, allRows ? -1 : rowCount, rowDependent, rowVisibleSensitive);
					}
					else if ((row == -1) && (0 <= column))
					{
						// Column-owned formula reading another sheet, mirroring the column-owned
						// local case.
						bool allRows = (externalReference.Row == -1) && !externalReference.RowRelative;
						bool allColumns = (externalReference.Column == -1) && !externalReference.ColumnRelative;
						int startRow = externalReference.Row;
						int startColumn = externalReference.Column + (externalReference.ColumnRelative ? column : 0);
						int rowCount = externalReference.RowCount;
						int columnCount = externalReference.ColumnCount;
						if ((spanRowCount > -2) || (spanColumnCount > -2))
						{
							if ((((spanRowCount > 0) && (spanColumnCount > 0)) && allRows) && allColumns)
							{
								rowCount = spanRowCount;
								columnCount = spanColumnCount;
							}
							else if (((allRows && (spanRowCount == -1)) && !allColumns) && (spanColumnCount > 0))
							{
								columnCount = spanColumnCount;
							}
							else if (((allColumns && (spanColumnCount == -1)) && !allRows) && (spanRowCount > 0))
							{
								rowCount = spanRowCount;
							}
						}
						// The dependent column belongs to this model even though the referenced
						// objects are on the other sheet.
						ColumnCalc columnDependent = (dependent is ColumnCalc) ? ((ColumnCalc)dependent) : this.GetColumnObject(column, true);
						if ((!allRows && !allColumns))
						{
							for (int rowIndex = startRow; rowIndex < (startRow + rowCount); rowIndex++)
							{
								for (int columnIndex = startColumn; columnIndex < (startColumn + columnCount); columnIndex++)
								{
									if (externalReference.RowRelative)
									{
										ColumnCalc columnCalc = sheet.GetColumnObject(columnIndex, true);
										if (columnCalc != null)
										{
											columnCalc.AddRangeDependent(columnDependent, -rowIndex, ignoreValue);
										}
									}
									else
									{
										CellCalc cell = sheet.GetCellObject(rowIndex, columnIndex, true);
										if (cell != null)
										{
											cell.AddDependentColumn(columnDependent, ignoreValue);
										}
									}
								}
							}
						}
						else if ((allRows && !allColumns))
						{
							for (int columnIndex = startColumn; columnIndex < (startColumn + columnCount); columnIndex++)
							{
								ColumnCalc columnCalc = sheet.GetColumnObject(columnIndex, true);
								if (columnCalc != null)
								{
									columnCalc.AddDependentColumn(columnDependent, ignoreValue);
								}
							}
						}
						// Logs the referenced row range on the target sheet when row visibility
						// matters.
						sheet.NotifyRangeChanged(allRows ? -1 : startRow, allRows ? -1 : rowCount, columnDependent, rowVisibleSensitive);
					}
				}
			}
			else if (expression is FarPoint.CalcEngine.MultiRangeExpression)
			{
				// A multi-range such as a start:end pair made of names or references is handled in
				// two passes.
				FarPoint.CalcEngine.MultiRangeExpression multiRange = (FarPoint.CalcEngine.MultiRangeExpression)expression;
				if (!skipReferences)
				{
					// The expansion resolves names in the endpoints into a concrete range, using
					// activeNames to avoid cycles. That range is then registered normally with
					// spans reset.
					FarPoint.CalcEngine.Expression expanded = ExpressionResolver.ExpandMultiRangeWithNames(row, column, multiRange, this, this.activeNames);
					this.ApplyExpression(row, column, node, expanded, trackNames, ranges, externalReferences, null, -2, -2, false, ignoreValue, rowVisibleSensitive);
				}
				// Each endpoint is then walked with skipReferences true. Plain references in the
				// endpoints are not registered a second time, but names in them still record this
				// formula as a dependent.
				this.ApplyExpression(row, column, node, multiRange.FirstReference, trackNames, ranges, externalReferences, null, -2, -2, true, ignoreValue, rowVisibleSensitive);
				this.ApplyExpression(row, column, node, multiRange.LastReference, trackNames, ranges, externalReferences, null, -2, -2, true, ignoreValue, rowVisibleSensitive);
			}
			else if (expression is FarPoint.CalcEngine.ExternalNameExpression)
			{
				// Name defined on another sheet. The key pairs the name with its source so that
				// equal names on different sheets stay distinct in activeNames.
				FarPoint.CalcEngine.ExternalNameExpression externalName = (FarPoint.CalcEngine.ExternalNameExpression)expression;
				DefaultSheetDataModel sheet = this.calcContext.ToSheet(externalName.Source);
				DefaultSheetDataModel.NameKey key = new DefaultSheetDataModel.NameKey(externalName.Name, externalName.Source);
				if (sheet != null)
				{
					// A name already being expanded is skipped, which stops a self-referring name
					// from recursing without end.
					if (this.activeNames.Contains(key))
					{
						return;
					}
					// The key is added before recursion and removed at the end of this branch, so
					// it only guards the current expansion chain.
					this.activeNames.Add(key);
					// A name scoped to the target sheet takes priority. Only when none exists are
					// a sheet-level entry and a global entry looked up, and each is created empty
					// when missing.
					DefinedName2 name = sheet.FindModelScopeName(externalName.Name);
					DefinedName2 globalName = null;
					if (name == null)
					{
						name = (DefinedName2)sheet.nameCommentTable[externalName.Name];
						if (name == null)
						{
							name = new DefinedName2(sheet, externalName.Name);
							sheet.nameCommentTable.Add(name.Name, name);
						}
						// Both entries get this formula as a dependent. Creating empty entries
						// means the dependency is recorded even when the name is not yet defined.
						globalName = (DefinedName2)sheet.calcContext.sheetNames[externalName.Name];
						if (globalName == null)
						{
							globalName = new DefinedName2(sheet.calcContext, externalName.Name);
							sheet.calcContext.sheetNames.Add(globalName.Name, globalName);
						}
					}
					// Only names that have an expression contribute references. Their expressions
					// are walked with externalReferences and dependent set to null, while the span
					// and the flags are passed through.
					if (name != null)
					{
						if (name.Expression != null)
						{
							this.ApplyExpression(row, column, node, name.Expression, trackNames, ranges, null, null, spanRowCount, spanColumnCount, skipReferences, ignoreValue, rowVisibleSensitive);
						}
						// With trackNames set, the name itself records who uses it: the node, or
						// the owner's cell, row or column.
						if (trackNames)
						{
							if (hasNode)
							{
								name.AddExpressionDependent(node);
							}
							else if ((0 <= row) && (0 <= column))
							{
								CellCalc cell = this.GetCellObject(row, column, true);
								name.AddCellDependent(cell);
							}
							else if ((0 <= row) && (column == -1))
							{
								RowCalc rowCalc = this.GetRowObject(row, true);
								name.AddRowDependent(rowCalc);
							}
							else if ((row == -1) && (0 <= column))
							{
								ColumnCalc columnCalc = this.GetColumnObject(column, true);
								name.AddColumnDependent(columnCalc);
							}
						}
					}
					// The global entry is handled like the local one, and it reuses the passed
					// dependent when its type matches the owner kind.
					if (globalName != null)
					{
						if (globalName.Expression != null)
						{
							this.ApplyExpression(row, column, node, globalName.Expression, trackNames, ranges, null, null, spanRowCount, spanColumnCount, skipReferences, ignoreValue, rowVisibleSensitive);
						}
						if (trackNames)
						{
							if (hasNode)
							{
								globalName.AddExpressionDependent(node);
							}
							else if ((0 <= row) && (0 <= column))
							{
								CellCalc cell = (dependent is CellCalc) ? ((CellCalc)dependent) : this.GetCellObject(row, column, true);
								globalName.AddCellDependent(cell);
							}
							else if ((0 <= row) && (column == -1))
							{
								RowCalc rowCalc = (dependent is RowCalc) ? ((RowCalc)dependent) : this.GetRowObject(row, true);
								globalName.AddRowDependent(rowCalc);
							}
							else if ((row == -1) && (0 <= column))
							{
								ColumnCalc columnCalc = (dependent is ColumnCalc) ? ((ColumnCalc)dependent) : this.GetColumnObject(column, true);
								globalName.AddColumnDependent(columnCalc);
							}
						}
					}
					// Releases the guard so the same name can be expanded again on another path
					// through the tree.
					this.activeNames.Remove(key);
				}
			}
			else if (expression is FarPoint.CalcEngine.NameExpression)
			{
				// Unqualified name. The lookup differs between a top-level name (activeNames
				// empty) and a name reached while expanding another name.
				FarPoint.CalcEngine.NameExpression nameExpression = (FarPoint.CalcEngine.NameExpression)expression;
				DefaultSheetDataModel.NameKey key = null;
				DefinedName2 name = null;
				DefinedName2 globalName = null;
				// At top level, a model-scoped name is keyed with this model as source; any other
				// name is keyed with a null source.
				if (this.activeNames.Count == 0)
				{
					name = this.FindModelScopeName(nameExpression.Name);
					if (name != null)
					{
						key = new DefaultSheetDataModel.NameKey(nameExpression.Name, this);
					}
					else
					{
						key = new DefaultSheetDataModel.NameKey(nameExpression.Name, null);
					}
					// If there is no model-scoped name, a registered custom name is tried. Only
					// when that also fails are an empty local entry and an empty global entry
					// created, as in the external case.
					if (name == null)
					{
						globalName = this.FindCustomNameEntry(nameExpression.Name);
						if (globalName == null)
						{
							name = (DefinedName2)this.nameCommentTable[nameExpression.Name];
							if (name == null)
							{
								name = new DefinedName2(this, nameExpression.Name);
								this.nameCommentTable.Add(nameExpression.Name, name);
							}
							globalName = (DefinedName2)this.calcContext.sheetNames[nameExpression.Name];
							if (globalName == null)
							{
								globalName = new DefinedName2(this.calcContext, nameExpression.Name);
								this.calcContext.sheetNames.Add(globalName.Name, globalName);
							}
						}
					}
				}
				else
				{
					// Inside another expansion only global names are considered. A repeated key
					// returns here, which breaks cycles through nested names.
					key = new DefaultSheetDataModel.NameKey(nameExpression.Name, null);
					if (this.activeNames.Contains(key))
					{
						return;
					}
					// The custom name entry is preferred, then the context's sheet name table; a
					// missing entry is created empty.
					globalName = this.FindCustomNameEntry(nameExpression.Name);
					if (globalName == null)
					{
						globalName = (DefinedName2)this.calcContext.sheetNames[nameExpression.Name];
						if (globalName == null)
						{
							globalName = new DefinedName2(this.calcContext, nameExpression.Name);
							this.calcContext.sheetNames.Add(globalName.Name, globalName);
						}
					}
				}
				// Marks the name active for the recursive walk below; it is removed again after
				// both local and global entries are processed.
				this.activeNames.Add(key);
				if (name != null)
				{
					// An entry created empty has a null Expression. A null expression matches none
					// of the type tests above, so this call registers nothing.
					this.ApplyExpression(row, column, node, name.Expression, trackNames, ranges, null, null, spanRowCount, spanColumnCount, skipReferences, ignoreValue, rowVisibleSensitive);
					if (trackNames)
					{
						if (hasNode)
						{
							name.AddExpressionDependent(node);
						}
						else if ((0 <= row) && (0 <= column))
						{
							CellCalc cell = (dependent is CellCalc) ? ((CellCalc)dependent) : this.GetCellObject(row, column, true);
							name.AddCellDependent(cell);
						}
						else if ((0 <= row) && (column == -1))
						{
							RowCalc rowCalc = (dependent is RowCalc) ? ((RowCalc)dependent) : this.GetRowObject(row, true);
							name.AddRowDependent(rowCalc);
						}
						else if ((row == -1) && (0 <= column))
						{
							ColumnCalc columnCalc = (dependent is ColumnCalc) ? ((ColumnCalc)dependent) : this.GetColumnObject(column, true);
							name.AddColumnDependent(columnCalc);
						}
					}
				}
				// Global entries are walked and tracked in the same way, so a name that has both a
				// local and a global entry registers both.
				if (globalName != null)
				{
					this.ApplyExpression(row, column, node, globalName.Expression, trackNames, ranges, null, null, spanRowCount, spanColumnCount, skipReferences, ignoreValue, rowVisibleSensitive);
					if (trackNames)
					{
						if (hasNode)
						{
							globalName.AddExpressionDependent(node);
						}
						else if ((0 <= row) && (0 <= column))
						{
							CellCalc cell = (dependent is CellCalc) ? ((CellCalc)dependent) : this.GetCellObject(row, column, true);
							globalName.AddCellDependent(cell);
						}
						else if ((0 <= row) && (column == -1))
						{
							RowCalc rowCalc = (dependent is RowCalc) ? ((RowCalc)dependent) : this.GetRowObject(row, true);
							globalName.AddRowDependent(rowCalc);
						}
						else if ((row == -1) && (0 <= column))
						{
							ColumnCalc columnCalc = (dependent is ColumnCalc) ? ((ColumnCalc)dependent) : this.GetColumnObject(column, true);
							globalName.AddColumnDependent(columnCalc);
						}
					}
				}
				// Releases the guard so the same name can be expanded again on another path
				// through the tree.
				this.activeNames.Remove(key);
			}
			else if (expression is FarPoint.CalcEngine.UnaryOperatorExpression)
			{
				// Operators only pass the walk on to their operands; spans reset to -2 and the
				// dependent is dropped.
				FarPoint.CalcEngine.UnaryOperatorExpression unary = (FarPoint.CalcEngine.UnaryOperatorExpression)expression;
				this.ApplyExpression(row, column, node, unary.Arg, trackNames, ranges, externalReferences, null, -2, -2, skipReferences, ignoreValue, rowVisibleSensitive);
			}
			else if (expression is FarPoint.CalcEngine.BinaryOperatorExpression)
			{
				// Both operands are walked in order with the same owner and flags, so A1+B1
				// registers A1 and then B1.
				FarPoint.CalcEngine.BinaryOperatorExpression binary = (FarPoint.CalcEngine.BinaryOperatorExpression)expression;
				this.ApplyExpression(row, column, node, binary.Arg0, trackNames, ranges, externalReferences, null, -2, -2, skipReferences, ignoreValue, rowVisibleSensitive);
				this.ApplyExpression(row, column, node, binary.Arg1, trackNames, ranges, externalReferences, null, -2, -2, skipReferences, ignoreValue, rowVisibleSensitive);
			}
			else if (expression is FarPoint.CalcEngine.FunctionExpression)
			{
				// Function calls are walked argument by argument, with a special path for a
				// three-argument SUMIF-style call.
				FarPoint.CalcEngine.FunctionExpression call = (FarPoint.CalcEngine.FunctionExpression)expression;
				FarPoint.CalcEngine.FunctionInfo function = call.Function;
				// In a three-argument call, the size of the first argument decides how many cells
				// of the third argument are tracked.
				if ((function is FarPoint.CalcEngine.SumIfFunctionInfo) && (call.ArgCount == 3))
				{
					FarPoint.CalcEngine.Expression rangeArgument = call.GetArg(0);
					// Names are resolved first so that a named range still gives its row and
					// column counts.
					rangeArgument = this.ResolveNameExpression(rangeArgument);
					int sumRowCount = -2;
					int sumColumnCount = -2;
					if (rangeArgument is FarPoint.CalcEngine.ReferenceExpression)
					{
						// A local reference with Row -1 gives span row count -1 (whole columns);
						// otherwise its RowCount is used. Columns are handled the same way, so a
						// reference to whole columns 0 to 1 gives span (-1, 2).
						sumRowCount = (((FarPoint.CalcEngine.ReferenceExpression)rangeArgument).Row == -1) ? -1 : ((FarPoint.CalcEngine.ReferenceExpression)rangeArgument).RowCount;
						sumColumnCount = (((FarPoint.CalcEngine.ReferenceExpression)rangeArgument).Column == -1) ? -1 : ((FarPoint.CalcEngine.ReferenceExpression)rangeArgument).ColumnCount;
					}
					else if (rangeArgument is FarPoint.CalcEngine.ExternalReferenceExpression)
					{
						// For an external reference the counts are taken as written, with no -1
						// mapping.
						sumRowCount = ((FarPoint.CalcEngine.ExternalReferenceExpression)rangeArgument).RowCount;
						sumColumnCount = ((FarPoint.CalcEngine.ExternalReferenceExpression)rangeArgument).ColumnCount;
					}
					// If either count was found, the first two arguments are walked without a
					// span, and the third is walked with the span of the first. This widens or
					// shrinks a whole-row or whole-column third argument to match.
					if ((sumRowCount > -2) || (sumColumnCount > -2))
					{
						// The loop bound ArgCount - 1 is 2, so it covers arguments 0 and 1 only.
						for (int index = 0; index < (call.ArgCount - 1); index++)
						{
							this.SetFormulaWithFlags(row, column, node, call.GetArg(index), trackNames, ranges, externalReferences, null, -2, -2, skipReferences);
						}
						this.SetFormulaWithFlags(row, column, node, call.GetArg(2), trackNames, ranges, externalReferences, null, sumRowCount, sumColumnCount, skipReferences);
					}
					else
					{
						// Without usable counts every argument is walked, except those the
						// function reports as ignoring values.
						for (int index = 0; index < call.ArgCount; index++)
						{
							if ((function == null) || !function.IgnoresValues(index))
							{
								this.SetFormulaWithFlags(row, column, node, call.GetArg(index), trackNames, ranges, externalReferences, null, -2, -2, skipReferences);
							}
						}
					}
				}
				else
				{
					// Ordinary calls walk every argument. Visibility sensitivity is asked of the
					// function for each argument index.
					for (int index = 0; index < call.ArgCount; index++)
					{
						// An argument whose value matters keeps the caller's ignoreValue. A null
						// function counts as using every value and as not sensitive to row
						// visibility.
						if ((function == null) || !function.IgnoresValues(index))
						{
							this.ApplyExpression(row, column, node, call.GetArg(index), trackNames, ranges, externalReferences, null, -2, -2, skipReferences, ignoreValue, (function != null) && function.IsRowVisibleSensitive(index, call.ArgCount));
						}
						else
						{
							// An argument whose value the function ignores is still registered,
							// but with ignoreValue true. function is non-null in this branch.
							this.ApplyExpression(row, column, node, call.GetArg(index), trackNames, ranges, externalReferences, null, -2, -2, skipReferences, true, function.IsRowVisibleSensitive(index, call.ArgCount));
						}
					}
					// Context-sensitive functions, for the given argument count, also depend on
					// the formula's own position.
					if (((function != null) && function.IsContextSensitive) && function.IsContextSensitiveWhenHasArguments(call.ArgCount))
					{
						FarPoint.CalcEngine.Expression context = null;
						// The context is the owner itself: its cell, or a range for its whole row
						// or whole column.
						if ((0 <= row) && (0 <= column))
						{
							context = new FarPoint.CalcEngine.CellExpression(row, column);
						}
						else if ((0 <= row) && (column == -1))
						{
							context = new FarPoint.CalcEngine.RangeExpression(row, -1, 1, -1);
						}
						else if ((row == -1) && (0 <= column))
						{
							context = new FarPoint.CalcEngine.RangeExpression(-1, column, -1, 1);
						}
						if (context != null)
						{
							// The context is registered like any other reference. The function
							// decides whether its value is ignored and whether row visibility
							// matters, with -1 as the argument index.
							this.ApplyExpression(row, column, node, context, trackNames, ranges, externalReferences, null, -2, -2, skipReferences, function.IgnoresContextValue(call.ArgCount), function.IsRowVisibleSensitive(-1, call.ArgCount));
						}
					}
				}
			}
            else if (expression is FarPoint.CalcEngine.TableReferenceExpression)
            {
                // Structured table reference. Its data must be an ITableRange, or nothing is
                // registered.
                FarPoint.CalcEngine.TableReferenceExpression tableReference = expression as FarPoint.CalcEngine.TableReferenceExpression;
                ITableRange tableData = tableReference.TableData as ITableRange;
                if (tableData != null)
                {
                    bool headerHidden = !tableData.HeaderRowVisible;
                    bool totalHidden = !tableData.TotalRowVisible;
                    // Listeners are attached whether or not the reference resolves, and they
                    // receive whether the header and total rows are hidden.
                    this.AddTableReferenceListeners(tableReference, row, column, node, ignoreValue, headerHidden, totalHidden);
                    bool rowMissing = false;
                    FarPoint.CalcEngine.CalcError error;
                    // The base position is the owner. For a node dependent it is the top-left
                    // corner of the union of its ranges.
                    int baseRow = row;
                    int baseColumn = column;
                    if (hasNode)
                    {
                        CellRange range = CellRangeListOps.UnionRanges(ranges);
                        baseRow = range.Row;
                        baseColumn = range.Column;
                    }
                    // Resolution is told whether the reference sits inside a table column formula,
                    // detected from the node owner's consumer type.
                    bool isInFormula = ((node != null) && (node.Owner != null)) && (node.Owner.Consumer is TableColumnExpressionConsumer);
                    // The table reference is turned into an ordinary external reference over the
                    // table's data range, with header and total row presence taken from their
                    // indices.
                    FarPoint.CalcEngine.ExternalReferenceExpression resolved = TableUtils.ResolveExternalReference(baseRow, baseColumn, tableReference.FirstColumnIndex, tableReference.LastColumnIndex, tableReference.Keyword, tableData.DataSource, tableData.DataRange, tableData.HeaderRowIndex != -1, tableData.TotalRowIndex != -1, out rowMissing, out error, isInFormula);
                    // A reference to a row that does not exist yet cannot be registered, so a
                    // listener is attached instead.
                    if (rowMissing)
                    {
                        this.AttachNonExistRowListener(row, column, node, tableData, dependent);
                    }
                    else if (resolved != null)
                    {
                        // Otherwise the resolved reference goes through the external-reference
                        // branch, keeping the caller's dependent, spans and flags.
                        this.ApplyExpression(row, column, node, resolved, trackNames, ranges, externalReferences, dependent, spanRowCount, spanColumnCount, skipReferences, ignoreValue, rowVisibleSensitive);
                    }           
                }
            }

		}


		/// <summary>
		/// Records the dependent against a row range only when the formula reacts to row
		/// visibility. A row of -1 stands for all rows, as passed by the callers above.
		/// </summary>
		private void NotifyRangeChanged(int row, int rowCount, object dependent, bool rowVisibleSensitive)
		{
			if (rowVisibleSensitive)
			{
				this.GetChangeLog(true).AddLooseObject(row, rowCount, dependent);
			}
		}

		/// <summary>
		/// Undoes NotifyRangeChanged by removing the dependent for that row range. It does nothing
		/// when no change tracker exists, and it does not check visibility sensitivity.
		/// </summary>
		private void NotifyRangeUpdated(int row, int rowCount, object dependent)
		{
			if (this.ChangeTracker != null)
			{
				this.ChangeTracker.RemoveLooseObject(row, rowCount, dependent);
			}
		}

		/// <summary>
		/// Resolves the reference against each range covered by the node and records one tracker
		/// entry per resolved block. Ranges that resolve to nothing are skipped.
		/// </summary>
		private void ApplyLocalReferenceToRanges(FarPoint.CalcEngine.ReferenceExpression reference, CalcNode node, List<CellRange> ranges, bool ignoreValue, bool rowVisibleSensitive)
		{
			DependencyTracker tracker = this.GetChangeLog(true);
            foreach (CellRange range in ranges)
            {
                // May throw when a covered range uses -1 in any part; see ResolveReferenceRange.
                CellRange resolved = this.ResolveReferenceRange(reference, range);
                if (resolved != (CellRange)null)
                {
                    tracker.AddObjectDependency(resolved.Row, resolved.Column, resolved.RowCount, resolved.ColumnCount, node, ignoreValue);
                    this.NotifyRangeChanged(resolved.Row, resolved.RowCount, node, rowVisibleSensitive);
                }
            }
		}

		/// <summary>
		/// Counterpart of ApplyLocalReferenceToRanges: it resolves the same blocks and removes the
		/// node's entries from the tracker.
		/// </summary>
		private void ClearLocalReferenceRanges(FarPoint.CalcEngine.ReferenceExpression reference, CalcNode node, List<CellRange> ranges)
		{
			DependencyTracker tracker = this.GetChangeLog(true);
            foreach (CellRange range in ranges)
            {
                CellRange resolved = this.ResolveReferenceRange(reference, range);
                if (resolved != (CellRange)null)
                {
                    tracker.RemoveObjectDependency(resolved.Row, resolved.Column, resolved.RowCount, resolved.ColumnCount, node);
                    this.NotifyRangeUpdated(resolved.Row, resolved.RowCount, node);
                }
            }
		}

		/// <summary>
		/// Runs on the target sheet, so the entries land in that sheet's change log even though the
		/// node belongs to the referring sheet.
		/// </summary>
		private void ApplyExternalReferenceToRanges(FarPoint.CalcEngine.ExternalReferenceExpression reference, CalcNode node, List<CellRange> ranges, bool ignoreValue, bool rowVisibleSensitive)
		{
			DependencyTracker tracker = this.GetChangeLog(true);
            foreach (CellRange range in ranges)
            {
                CellRange resolved = this.ResolveExternalReferenceRange(reference, range);
                if (resolved != (CellRange)null)
                {
                    tracker.AddObjectDependency(resolved.Row, resolved.Column, resolved.RowCount, resolved.ColumnCount, node, ignoreValue);
                    this.NotifyRangeChanged(resolved.Row, resolved.RowCount, node, rowVisibleSensitive);
                }
            }
		}

		/// <summary>
		/// Removes the entries that ApplyExternalReferenceToRanges added, resolving the blocks in
		/// the same way.
		/// </summary>
		private void ClearExternalReferenceRanges(FarPoint.CalcEngine.ExternalReferenceExpression reference, CalcNode node, List<CellRange> ranges)
		{
			DependencyTracker tracker = this.GetChangeLog(true);
            foreach (CellRange range in ranges)
            {
                CellRange resolved = this.ResolveExternalReferenceRange(reference, range);
                if (resolved != (CellRange)null)
                {
                    tracker.RemoveObjectDependency(resolved.Row, resolved.Column, resolved.RowCount, resolved.ColumnCount, node);
                    this.NotifyRangeUpdated(resolved.Row, resolved.RowCount, node);
                }
            }
		}

		/// <summary>
		/// Computes the block read by a reference when the formula fills every cell of range. Null
		/// means the block lies entirely before row 0 or column 0.
		/// </summary>
		private CellRange ResolveReferenceRange(FarPoint.CalcEngine.ReferenceExpression reference, CellRange range)
		{
			// The covered range must be fully bounded; any -1 row, column or count throws
			// ArgumentOutOfRangeException.
			if (((range.Row == -1) || (range.Column == -1)) || ((range.RowCount == -1) || (range.ColumnCount == -1)))
			{
				throw new ArgumentOutOfRangeException();
			}
			int row;
			int column;
			int rowCount;
			// A reference with zero rows is treated as spanning all rows and gives -1 for the row
			// and its count.
			if (reference.RowCount == 0)
			{
				row = -1;
				rowCount = -1;
			}
			else
			{
				// Relative rows are offset by the range's first row. The count grows by the range
				// height minus one, so that every covered row's copy is included.
				row = reference.Row + (reference.RowRelative ? range.Row : 0);
				// For example, Row 2 relative with RowCount 3 over a range at row 10 with RowCount
				// 4 gives row 12 and rowCount 6, which is rows 12 to 17.
				rowCount = (reference.RowCount + range.RowCount) - 1;
				// Blocks starting above row 0 are clipped. Row -3 with count 5 becomes row 0 with
				// count 2, and a count of 0 or less returns null.
				if (row < 0)
				{
					rowCount = row + rowCount;
					if (rowCount <= 0)
					{
						return null;
					}
					row = 0;
				}
			}
			int columnCount;
			// Columns follow the same rules as rows: zero means all columns, a relative column is
			// offset, and the block is clipped at column 0.
			if (reference.ColumnCount == 0)
			{
				column = -1;
				columnCount = -1;
			}
			else
			{
				column = reference.Column + (reference.ColumnRelative ? range.Column : 0);
				columnCount = (reference.ColumnCount + range.ColumnCount) - 1;
				if (column < 0)
				{
					columnCount = column + columnCount;
					if (columnCount <= 0)
					{
						return null;
					}
					column = 0;
				}
			}
			return new CellRange(row, column, rowCount, columnCount);
		}

		/// <summary>
		/// Copies the external reference's coordinates into a local RangeExpression so that the
		/// same resolution rules apply.
		/// </summary>
		private CellRange ResolveExternalReferenceRange(FarPoint.CalcEngine.ExternalReferenceExpression reference, CellRange range)
		{
			FarPoint.CalcEngine.ReferenceExpression expression = new FarPoint.CalcEngine.RangeExpression(reference.Row, reference.Column, reference.RowCount, reference.ColumnCount, reference.RowRelative, reference.ColumnRelative);
			return this.ResolveReferenceRange(expression, range);
		}

		/// <summary>
		/// Shortest entry point: the owner is given by row and column only, with no node, ranges or
		/// dependent.
		/// </summary>
		internal void ApplyExpressionAt(int row, int column, FarPoint.CalcEngine.Expression expression, bool trackNames)
		{
			this.ApplyExpressionWithContext(row, column, null, expression, trackNames, null);
		}

		/// <summary>
		/// Adds a node and its covered ranges, and passes a null dependent on.
		/// </summary>
		internal void ApplyExpressionWithContext(int row, int column, CalcNode node, FarPoint.CalcEngine.Expression expression, bool trackNames, List<CellRange> ranges)
		{
			this.ApplyExpressionWithValue(row, column, node, expression, trackNames, ranges, null);
		}

		/// <summary>
		/// Adds an explicit dependent object and sets both span counts to -2, which turns off span
		/// adjustment.
		/// </summary>
		internal void ApplyExpressionWithValue(int row, int column, CalcNode node, FarPoint.CalcEngine.Expression expression, bool trackNames, List<CellRange> ranges, object dependent)
		{
			this.ApplyExpressionWithSpan(row, column, node, expression, trackNames, ranges, dependent, -2, -2);
		}

		/// <summary>
		/// Final wrapper: it forwards everything to ApplyExpressionToRange with its last flag set
		/// to false.
		/// </summary>
		internal void ApplyExpressionWithSpan(int row, int column, CalcNode node, FarPoint.CalcEngine.Expression expression, bool trackNames, List<CellRange> ranges, object dependent, int spanRowCount, int spanColumnCount)
		{
			this.ApplyExpressionToRange(row, column, node, expression, trackNames, ranges, dependent, spanRowCount, spanColumnCount, false);
		}
	}
}
