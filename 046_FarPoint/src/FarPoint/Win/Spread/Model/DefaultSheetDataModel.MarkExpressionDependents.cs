/*
 * Walks a parsed formula expression and records which cells, rows, columns or ranges it reads.
 * Each formula owner is then registered as a dependent of those places, either in per-cell,
 * per-row and per-column calc state objects or in the span tracker. The owner is a cell (row and
 * column both zero or more), a whole-row formula (column -1), a whole-column formula (row -1), or
 * a CalcLink whose positions come from a list of ranges. MarkExpressionDependents recurses through
 * operators, function arguments, multi-ranges, defined names and table references until it reaches
 * reference leaves. It uses the shared bindingQueueCopy collection to stop runaway name recursion.
 * The Clear and Resolve helpers undo and compute link ranges, and the MarkExpression overloads
 * fill in default arguments one step at a time.
 */
namespace FarPoint.Win.Spread.Model
{
	using System;

    /// <summary>
    /// Represents a two-dimensional array of objects that you can use to create lists or tables that display values and accept changes. The DefaultSheetDataModel class is the default implementation of the <see cref="ISheetDataModel"/> interface.
    /// </summary>
    public partial class DefaultSheetDataModel
    {
		/// <summary>
		/// Core recursive walker. row and column give the formula owner, with -1 meaning whole
		/// column or whole row. link, when present, replaces the single owner with every position
		/// in ranges. state, when it is a CellCalc, RowCalc or ColumnCalc of the matching kind, is
		/// reused instead of looking the owner up again. rowCountOverride and columnCountOverride
		/// use -2 for no override. ignoreReferences skips the reference leaves but still walks
		/// names. Operands are walked with -2 overrides and null state, so only a leaf reached
		/// directly, or through a name or table, sees them.
		/// </summary>
		internal void MarkExpressionDependents( int row, int column, global::CalcLink link, global::FarPoint.CalcEngine.Expression expression, bool registerNames, System.Collections.Generic.List<CellRange> ranges, System.Collections.Generic.List<global::FarPoint.CalcEngine.ExternalReferenceExpression> externalReferences, object state, int rowCountOverride, int columnCountOverride, bool ignoreReferences, bool ignoreValues, bool visibilitySensitive ) {
			// Peels off nesting of any depth, so ((A1)) is handled exactly like A1. A null
			// expression matches none of the type tests below, so the call does nothing.
			while (expression is global::FarPoint.CalcEngine.ParenthesesExpression) {
				global::FarPoint.CalcEngine.ParenthesesExpression parentheses = (global::FarPoint.CalcEngine.ParenthesesExpression) expression;
				expression = parentheses.Arg;
			}
            // With a link there is no single owner cell, so both reference kinds take a separate
            // range-based path and return early.
            var hasLink = link != null;
			if (expression is global::FarPoint.CalcEngine.ReferenceExpression && !ignoreReferences) {

				global::FarPoint.CalcEngine.ReferenceExpression reference = (global::FarPoint.CalcEngine.ReferenceExpression) expression;
                if (hasLink) {
					if (externalReferences != null) {
						// Sheet-local references are wrapped as a range on this model, so the
						// caller's list holds both local and cross-sheet references in one
						// ExternalReferenceExpression-typed form.
						externalReferences.Add(new global::FarPoint.CalcEngine.ExternalRangeExpression(this, reference.Row, reference.Column, reference.RowCount, reference.ColumnCount, reference.RowRelative, reference.ColumnRelative));
					}
					// Registers the link in the span tracker for each range in ranges, after
					// shifting the reference by that range's position.
					MarkReferenceDependents(reference, link, ranges, ignoreValues, visibilitySensitive);
                    return;
                }

				// Owner is a single cell: the reference is converted to absolute sheet coordinates
				// from this cell's position.
				if (0 <= row && 0 <= column) {
					// A reference with Row -1 and an absolute row spans all rows, meaning a
					// whole-column reference such as A:A. The same rule applies to columns on the
					// next line.
					bool allRows = reference.Row == -1 && !reference.RowRelative;
					bool allColumns = reference.Column == -1 && !reference.ColumnRelative;
					// A relative reference stores an offset. With Row = -1 and RowRelative, a
					// formula in row 5 reads row 4.
					int startRow = reference.Row + (reference.RowRelative ? row : 0);
					int startColumn = reference.Column + (reference.ColumnRelative ? column : 0);
					int rowCount = reference.RowCount;
					int columnCount = reference.ColumnCount;
					// Any override other than -2 can replace the counts, but only in three shapes:
					// whole sheet with both overrides positive, or whole rows/columns with the
					// matching override -1 and the other positive. For example, a C:C reference
					// with overrides (-1, 1) keeps all rows and gets columnCount 1.
					if( rowCountOverride > -2 || columnCountOverride > -2 ) {
						if( (rowCountOverride > 0 && columnCountOverride > 0) && allRows && allColumns ) {
							rowCount = rowCountOverride;
							columnCount = columnCountOverride;
						} else if( allRows && rowCountOverride == -1 && !allColumns && columnCountOverride > 0 ) {
							columnCount = columnCountOverride;
						} else if( allColumns && columnCountOverride == -1 && !allRows && rowCountOverride > 0 ) {
							rowCount = rowCountOverride;
						}
					}
					// hasLink is false on this path because the link case has already returned, so
					// the dependent is the passed CellCalc state or this cell's own state.
					global::CellCalc dependent = hasLink ? null : (state is global::CellCalc) ? (global::CellCalc) state : GetCellState(row, column, true);
					// Whole dimensions are passed to IsLargeRange as -1. When it reports the area
					// as large, a single span-tracker entry replaces the per-cell, per-row or
					// per-column entries below.
					if (IsLargeRange(allRows ? -1 : startRow, allColumns ? -1 : startColumn, allRows ? -1 : rowCount, allColumns ? -1 : columnCount)) {
						GetSpanTracker(true).AddCellDependency(startRow, startColumn, rowCount, columnCount, dependent, ignoreValues);
					} else {
						// Only three of the four shapes are handled. If a reference is both all
						// rows and all columns and not judged large, no state object is linked,
						// and only the range notification below runs.
						if (!allRows && !allColumns) {
							for (int rowIndex = startRow; rowIndex < startRow + rowCount; rowIndex++) {
								for (int columnIndex = startColumn; columnIndex < startColumn + columnCount; columnIndex++) {
									global::CellCalc cell = GetCellState(rowIndex, columnIndex, true);
									if (cell != null) {
										cell.AddDependentCell(dependent, ignoreValues);
									}
								}
							}
						} else if (!allRows & allColumns) {
							for (int rowIndex = startRow; rowIndex < startRow + rowCount; rowIndex++) {
								global::RowCalc rowCalc = GetRowState(rowIndex, true);
								if (rowCalc != null) {
									rowCalc.SetCellDependent(dependent, ignoreValues);
								}
							}
						} else if (allRows && !allColumns) {
							// All rows of some columns: one ColumnCalc entry per column covers
							// every cell in that column.
							for (int columnIndex = startColumn; columnIndex < startColumn + columnCount; columnIndex++) {
								global::ColumnCalc columnCalc = GetColumnState(columnIndex, true);
								if (columnCalc != null) {
									columnCalc.AddDependentCell(dependent, ignoreValues);
								}
							}
						}
					}
					// Visibility-sensitive dependents are also tracked by the rows they read. When
					// allRows is set, -1 is passed for both the start and the count.
					NotifyDependencyRange(allRows ? -1 : startRow, allRows ? -1 : rowCount, dependent, visibilitySensitive);
					return;
				} else if (0 <= row && column == -1) {
					bool allRows = reference.Row == -1 && !reference.RowRelative;
					bool allColumns = reference.Column == -1 && !reference.ColumnRelative;
					int startRow = reference.Row + (reference.RowRelative ? row : 0);
					int startColumn = reference.Column;
					int rowCount = reference.RowCount;
					int columnCount = reference.ColumnCount;
					if( rowCountOverride > -2 || columnCountOverride > -2 ) {
						if( (rowCountOverride > 0 && columnCountOverride > 0) && allRows && allColumns ) {
							rowCount = rowCountOverride;
							columnCount = columnCountOverride;
						} else if( allRows && rowCountOverride == -1 && !allColumns && columnCountOverride > 0 ) {
							columnCount = columnCountOverride;
						} else if( allColumns && columnCountOverride == -1 && !allRows && rowCountOverride > 0 ) {
							rowCount = rowCountOverride;
						}
					}
                    // The dependent is the owner row's RowCalc, taken from state when the caller
                    // supplied one.
                    global::RowCalc rowDependent = state is global::RowCalc ? (global::RowCalc)state : GetRowState(row, true);
					if (!allRows && !allColumns) {
						for (int rowIndex = startRow; rowIndex < startRow + rowCount; rowIndex++) {
							for (int columnIndex = startColumn; columnIndex < startColumn + columnCount; columnIndex++) {
								// A column-relative reference from a row formula reads a different
								// column for each cell of the row. It is therefore recorded on the
								// precedent row as a span, with the column index passed negated,
								// rather than on one fixed cell.
								if (reference.ColumnRelative) {
									global::RowCalc rowCalc = GetRowState(rowIndex, true);
									if (rowCalc != null) {
										rowCalc.SetSpanDependent(rowDependent, -columnIndex, ignoreValues);
									}
								} else {
									global::CellCalc cell = GetCellState(rowIndex, columnIndex, true);
									if (cell != null) {
										cell.AddDependentRow(rowDependent, ignoreValues);
									}
								}
							}
						}
					} else if (!allRows & allColumns) {
						for (int rowIndex = startRow; rowIndex < startRow + rowCount; rowIndex++) {
							global::RowCalc rowCalc = GetRowState(rowIndex, true);
							if (rowCalc != null) {
								rowCalc.SetRowDependent(rowDependent, ignoreValues);
							}
						}
					}
					// This branch does not return itself and falls through to the return after the
					// if chain.
					NotifyDependencyRange(allRows ? -1 : startRow, allRows ? -1 : rowCount, rowDependent, visibilitySensitive);
				} else if (row == -1 && 0 <= column) {
					bool allRows = reference.Row == -1 && !reference.RowRelative;
					bool allColumns = reference.Column == -1 && !reference.ColumnRelative;
					int startRow = reference.Row;
					int startColumn = reference.Column + (reference.ColumnRelative ? column : 0);
					int rowCount = reference.RowCount;
					int columnCount = reference.ColumnCount;
					if( rowCountOverride > -2 || columnCountOverride > -2 ) {
						if( (rowCountOverride > 0 && columnCountOverride > 0) && allRows && allColumns ) {
							rowCount = rowCountOverride;
							columnCount = columnCountOverride;
						} else if( allRows && rowCountOverride == -1 && !allColumns && columnCountOverride > 0 ) {
							columnCount = columnCountOverride;
						} else if( allColumns && columnCountOverride == -1 && !allRows && rowCountOverride > 0 ) {
							rowCount = rowCountOverride;
						}
					}
                    // The dependent is the owner column's ColumnCalc, taken from state when
                    // supplied.
                    global::ColumnCalc columnDependent = state is global::ColumnCalc ? (global::ColumnCalc)state : GetColumnState(column, true);
					if (!allRows && !allColumns) {
						for (int rowIndex = startRow; rowIndex < startRow + rowCount; rowIndex++) {
							for (int columnIndex = startColumn; columnIndex < startColumn + columnCount; columnIndex++) {
								// A row-relative reference from a column formula is recorded on
								// the precedent column as a span, with the row index passed
								// negated.
								if (reference.RowRelative) {
									global::ColumnCalc columnCalc = GetColumnState(columnIndex, true);
									if (columnCalc != null) {
										columnCalc.AddDependentSpan(columnDependent, -rowIndex, ignoreValues);
									}
								} else {
									global::CellCalc cell = GetCellState(rowIndex, columnIndex, true);
									if (cell != null) {
										cell.AddDependentColumn(columnDependent, ignoreValues);
									}
								}
							}
						}
					} else if (allRows && !allColumns) {
						for (int columnIndex = startColumn; columnIndex < startColumn + columnCount; columnIndex++) {
							global::ColumnCalc columnCalc = GetColumnState(columnIndex, true);
							if (columnCalc != null) {
								columnCalc.AddDependentColumn(columnDependent, ignoreValues);
							}
						}
					}
					NotifyDependencyRange(allRows ? -1 : startRow, allRows ? -1 : rowCount, columnDependent, visibilitySensitive);
					return;
				}
				// Any other owner position, such as both indexes -1 or other negative values,
				// records nothing.
				return;
			} else if (expression is global::FarPoint.CalcEngine.ExternalReferenceExpression && !ignoreReferences) {
				global::FarPoint.CalcEngine.ExternalReferenceExpression external = (global::FarPoint.CalcEngine.ExternalReferenceExpression) expression;
                // If the external source cannot be resolved to a sheet model, the reference
                // records nothing.
                DefaultSheetDataModel sourceModel = CalcSettingsStore.AsSheetModel(external.Source);
				if (sourceModel != null) {

                    if (hasLink) {
						if (externalReferences != null) {
							externalReferences.Add(external);
						}
						// Link registration happens on the source model's span tracker, because
						// the precedent cells live there.
						sourceModel.MarkExternalReferenceDependents(external, link, ranges, ignoreValues, visibilitySensitive);
                        return;
                    }

					// This repeats the local cell-owner logic. Precedent states and the span
					// tracker come from sourceModel, while the dependent CellCalc belongs to this
					// model.
					if (0 <= row && 0 <= column) {
						bool allRows = external.Row == -1 && !external.RowRelative;
						bool allColumns = external.Column == -1 && !external.ColumnRelative;
						int startRow = external.Row + (external.RowRelative ? row : 0);
						int startColumn = external.Column + (external.ColumnRelative ? column : 0);
						int rowCount = external.RowCount;
						int columnCount = external.ColumnCount;
						if( rowCountOverride > -2 || columnCountOverride > -2 ) {
							if( (rowCountOverride > 0 && columnCountOverride > 0) && allRows && allColumns ) {
								rowCount = rowCountOverride;
								columnCount = columnCountOverride;
							} else if( allRows && rowCountOverride == -1 && !allColumns && columnCountOverride > 0 ) {
								columnCount = columnCountOverride;
							} else if( allColumns && columnCountOverride == -1 && !allRows && rowCountOverride > 0 ) {
								rowCount = rowCountOverride;
							}
						}
						// The dependent is looked up on this model, not the source, because the
						// formula owner lives here.
						global::CellCalc dependent = hasLink ? null : (state is global::CellCalc) ? (global::CellCalc) state : GetCellState(row, column, true);
						if (IsLargeRange(allRows ? -1 : startRow, allColumns ? -1 : startColumn, allRows ? -1 : rowCount, allColumns ? -1 : columnCount)) {
							// Large external ranges go into the source model's span tracker, not
							// this one.
							sourceModel.GetSpanTracker(true).AddCellDependency(startRow, startColumn, rowCount, columnCount, dependent, ignoreValues);
						} else {
							if (!allRows && !allColumns) {
								for (int rowIndex = startRow; rowIndex < startRow + rowCount; rowIndex++) {
									for (int columnIndex = startColumn; columnIndex < startColumn + columnCount; columnIndex++) {
										global::CellCalc cell = sourceModel.GetCellState(rowIndex, columnIndex, true);
										if (cell != null) {
											cell.AddDependentCell(dependent, ignoreValues);
										}
									}
								}
							} else if (!allRows & allColumns) {
								for (int rowIndex = startRow; rowIndex < startRow + rowCount; rowIndex++) {
									global::RowCalc rowCalc = sourceModel.GetRowState(rowIndex, true);
									if (rowCalc != null) {
										rowCalc.SetCellDependent(dependent, ignoreValues);
									}
								}
							} else if (allRows && !allColumns) {
								for (int columnIndex = startColumn; columnIndex < startColumn + columnCount; columnIndex++) {
									global::ColumnCalc columnCalc = sourceModel.GetColumnState(columnIndex, true);
									if (columnCalc != null) {
										columnCalc.AddDependentCell(dependent, ignoreValues);
									}
								}
							}
						}
						// The visibility notification is recorded against the source model's rows,
						// since those are the rows being read.
						sourceModel.NotifyDependencyRange(allRows ? -1 : startRow, allRows ? -1 : rowCount, dependent, visibilitySensitive);
					} else if (0 <= row && column == -1) {
						bool allRows = external.Row == -1 && !external.RowRelative;
						bool allColumns = external.Column == -1 && !external.ColumnRelative;
						int startRow = external.Row + (external.RowRelative ? row : 0);
						int startColumn = external.Column;
						int rowCount = external.RowCount;
						int columnCount = external.ColumnCount;
						if( rowCountOverride > -2 || columnCountOverride > -2 ) {
							if( (rowCountOverride > 0 && columnCountOverride > 0) && allRows && allColumns ) {
								rowCount = rowCountOverride;
								columnCount = columnCountOverride;
							} else if( allRows && rowCountOverride == -1 && !allColumns && columnCountOverride > 0 ) {
								columnCount = columnCountOverride;
							} else if( allColumns && columnCountOverride == -1 && !allRows && rowCountOverride > 0 ) {
								rowCount = rowCountOverride;
							}
						}
                        // The owner row comes from this model, or from state when supplied.
                        global::RowCalc rowDependent = state is global::RowCalc ? (global::RowCalc)state : GetRowState(row, true);
						if (!allRows && !allColumns) {
							for (int rowIndex = startRow; rowIndex < startRow + rowCount; rowIndex++) {
								for (int columnIndex = startColumn; columnIndex < startColumn + columnCount; columnIndex++) {
									if (external.ColumnRelative) {
										global::RowCalc rowCalc = sourceModel.GetRowState(rowIndex, true);
										if (rowCalc != null) {
											rowCalc.SetSpanDependent(rowDependent, -columnIndex, ignoreValues);
										}
									} else {
										global::CellCalc cell = sourceModel.GetCellState(rowIndex, columnIndex, true);
										if (cell != null) {
											cell.AddDependentRow(rowDependent, ignoreValues);
										}
									}
								}
							}
						} else if (!allRows & allColumns) {
							for (int rowIndex = startRow; rowIndex < startRow + rowCount; rowIndex++) {
								global::RowCalc rowCalc = sourceModel.GetRowState(rowIndex, true);
								if (rowCalc != null) {
									rowCalc.SetRowDependent(rowDependent, ignoreValues);
								}
							}
						}
						// Rows are notified on the source model. The branch then falls through to
						// the return after the chain.
						sourceModel.NotifyDependencyRange(allRows ? -1 : startRow, allRows ? -1 : rowCount, rowDependent, visibilitySensitive);

					} else if (row == -1 && 0 <= column) {
						bool allRows = external.Row == -1 && !external.RowRelative;
						bool allColumns = external.Column == -1 && !external.ColumnRelative;
						int startRow = external.Row;
						int startColumn = external.Column + (external.ColumnRelative ? column : 0);
						int rowCount = external.RowCount;
						int columnCount = external.ColumnCount;
						if( rowCountOverride > -2 || columnCountOverride > -2 ) {
							if( (rowCountOverride > 0 && columnCountOverride > 0) && allRows && allColumns ) {
								rowCount = rowCountOverride;
								columnCount = columnCountOverride;
							} else if( allRows && rowCountOverride == -1 && !allColumns && columnCountOverride > 0 ) {
								columnCount = columnCountOverride;
							} else if( allColumns && columnCountOverride == -1 && !allRows && rowCountOverride > 0 ) {
								rowCount = rowCountOverride;
							}
						}
                        // The owner column comes from this model, or from state when supplied.
                        global::ColumnCalc columnDependent = state is global::ColumnCalc ? (global::ColumnCalc)state : GetColumnState(column, true);
						if (!allRows && !allColumns) {
							for (int rowIndex = startRow; rowIndex < startRow + rowCount; rowIndex++) {
								for (int columnIndex = startColumn; columnIndex < startColumn + columnCount; columnIndex++) {
									if (external.RowRelative) {
										global::ColumnCalc columnCalc = sourceModel.GetColumnState(columnIndex, true);
										if (columnCalc != null) {
											columnCalc.AddDependentSpan(columnDependent, -rowIndex, ignoreValues);
										}
									} else {
										global::CellCalc cell = sourceModel.GetCellState(rowIndex, columnIndex, true);
										if (cell != null) {
											cell.AddDependentColumn(columnDependent, ignoreValues);
										}
									}
								}
							}
						} else if (allRows && !allColumns) {
							for (int columnIndex = startColumn; columnIndex < startColumn + columnCount; columnIndex++) {
								global::ColumnCalc columnCalc = sourceModel.GetColumnState(columnIndex, true);
								if (columnCalc != null) {
									columnCalc.AddDependentColumn(columnDependent, ignoreValues);
								}
							}
						}
						// Visibility notifications go to the source model's tracker, because the
						// rows read belong to it.
						sourceModel.NotifyDependencyRange(allRows ? -1 : startRow, allRows ? -1 : rowCount, columnDependent, visibilitySensitive);
						return;
					}
				}
				// Other owner positions, or an unresolved source, add nothing for an external
				// reference.
				return;
			} else {
				//Range and Union Range
				if (expression is global::FarPoint.CalcEngine.MultiRangeExpression) {
					global::FarPoint.CalcEngine.MultiRangeExpression multiRange = expression as global::FarPoint.CalcEngine.MultiRangeExpression;
					if (!ignoreReferences) {
						// Resolves the multi-range, using names and the current bindingQueueCopy,
						// into the area it covers. That area is linked with ignoreReferences
						// forced off.
						global::FarPoint.CalcEngine.Expression resolved = global::MultiRangeEvaluator.ResolveMultiRangeWithNames(row, column, multiRange, this, bindingQueueCopy);
						MarkExpressionDependents(row, column, link, resolved, registerNames, ranges, externalReferences, null, -2, -2, false, ignoreValues, visibilitySensitive);
					}
					// The two endpoints are walked again with ignoreReferences on. Their own cells
					// are not linked a second time, but names or tables inside them still get
					// their walk and registration.
					MarkExpressionDependents(row, column, link, multiRange.FirstReference, registerNames, ranges, externalReferences, null, -2, -2, true, ignoreValues, visibilitySensitive);
					MarkExpressionDependents(row, column, link, multiRange.LastReference, registerNames, ranges, externalReferences, null, -2, -2, true, ignoreValues, visibilitySensitive);
				}
				else if (expression is global::FarPoint.CalcEngine.ExternalNameExpression)
				{
					// dependencies  = remote Named formula dependencies + yourself 
					global::FarPoint.CalcEngine.ExternalNameExpression externalName = (global::FarPoint.CalcEngine.ExternalNameExpression) expression;
					// The name is looked up on the sheet model its source resolves to. An
					// unresolved source adds nothing.
					var sourceModel = CalcSettingsStore.AsSheetModel(externalName.Source);
					NameEntry entry = new NameEntry(externalName.Name, externalName.Source);
					global::NameDefinition modelName = null;
					global::NameDefinition pendingName = null;
					if (sourceModel != null)
					{
						// An entry already in bindingQueueCopy means this name is being expanded
						// higher up the recursion. Returning here stops the recursion from
						// expanding it again.
						if (bindingQueueCopy.Contains(entry))
						{
							return;
						}
						// The entry is pushed before any recursion and popped at the end of this
						// block, so it only guards the current expansion chain.
						bindingQueueCopy.Add(entry);
						// A model-scope definition wins. Otherwise placeholders are found or
						// created in the source model's name table and its pending names, so the
						// dependents have an object to attach to.
						modelName = sourceModel.FindModelScopeName(externalName.Name);
						if (modelName == null)
						{
							// The table lookup returns null for an unknown key, and that null
							// triggers creating and adding the placeholder.
							modelName = (global::NameDefinition) (sourceModel.ModelNameTable[externalName.Name]);
							if (modelName == null)
							{
								modelName = new global::NameDefinition(sourceModel, externalName.Name);
								sourceModel.ModelNameTable.Add(modelName.Name, modelName);
							}
							// The pending-name placeholder is also ensured, because either
							// definition may later receive an expression.
							pendingName = (global::NameDefinition) (sourceModel.CalcSettingsStore.pendingNames[externalName.Name]);
							if (pendingName == null)
							{
								pendingName = new global::NameDefinition(sourceModel.CalcSettingsStore, externalName.Name);
								sourceModel.CalcSettingsStore.pendingNames.Add(pendingName.Name, pendingName);
							}
						}
					}
					// Both definitions are processed independently. Each one found contributes its
					// expression's dependencies and, optionally, the owner's registration.
					if (sourceModel != null)
					{
						if (modelName != null)
						{
							if (modelName.Expression != null)
							{
								// The name's own references are not collected into
								// externalReferences, because null is passed. The overrides are
								// passed through unchanged.
								MarkExpressionDependents(row, column, link, modelName.Expression, registerNames, ranges, null, null, rowCountOverride, columnCountOverride, ignoreReferences, ignoreValues, visibilitySensitive);
							}
							// registerNames adds the owner to the name's dependents, so later
							// changes to the name can reach this formula. A link owner is
							// registered as a custom dependent.
							if (registerNames)
							{
								if (hasLink)
								{
									modelName.AddCustomDependent(link);
								} 
								else if (row >= 0 && column >= 0)
								{
									// This branch always uses this model's cell state and ignores
									// state, unlike the pending-name branch below.
									global::CellCalc cell = GetCellState(row, column, true);
									modelName.AddCellDependent(cell);
								} 
								else if (row >= 0 && column == -1)
								{
									global::RowCalc rowCalc = GetRowState(row, true);
									modelName.AddRowDependent(rowCalc);
								} 
								else if (row == -1 && column >= 0)
								{
									global::ColumnCalc columnCalc = GetColumnState(column, true);
									modelName.AddColumnDependent(columnCalc);
								}
							}
						}
						// Pending names get the same treatment, but reuse state when it has the
						// owner's type.
						if (pendingName != null)
						{
							if (pendingName.Expression != null)
							{
								MarkExpressionDependents(row, column, link, pendingName.Expression, registerNames, ranges, null, null, rowCountOverride, columnCountOverride, ignoreReferences, ignoreValues, visibilitySensitive);
							}
							if (registerNames)
							{
								if (hasLink)
								{
									pendingName.AddCustomDependent(link);
								} 
								else if (row >= 0 && column >= 0)
								{
									// The state object is reused only if it is a CellCalc;
									// otherwise the cell state is looked up.
									global::CellCalc cell = state is global::CellCalc ? (global::CellCalc) state : GetCellState(row, column, true);
									pendingName.AddCellDependent(cell);
								} 
								else if (row >= 0 && column == -1)
								{
									global::RowCalc rowCalc = state is global::RowCalc ? (global::RowCalc) state : GetRowState(row, true);
									pendingName.AddRowDependent(rowCalc);
								} 
								else if (row == -1 && column >= 0)
								{
									global::ColumnCalc columnCalc = state is global::ColumnCalc ? (global::ColumnCalc) state : GetColumnState(column, true);
									pendingName.AddColumnDependent(columnCalc);
								}
							}
						}
						// Pops the guard entry pushed above, so sibling uses of the same name
						// elsewhere in the formula are still expanded.
						bindingQueueCopy.Remove(entry);
					}
				}
				else if (expression is global::FarPoint.CalcEngine.NameExpression)
				{
					// dependencies  = local Named formula dependencies + sheet scope Named formula + your own
					global::FarPoint.CalcEngine.NameExpression nameExpression = (global::FarPoint.CalcEngine.NameExpression) expression;
					// Only at the outermost name, when bindingQueueCopy is empty, are model-scope
					// names and placeholders considered. Nested names resolve only to custom or
					// pending definitions.
					NameEntry entry = null;
					global::NameDefinition modelName = null;
					global::NameDefinition customName = null;
					// named formulas can not have self reference and can not have circular references.
					if (bindingQueueCopy.Count == 0)
					{
						// only update named formulas in the first iteration
						modelName = FindModelScopeName(nameExpression.Name);
						// The guard entry carries this model as its source when a model-scope name
						// exists, and a null source otherwise.
						if (modelName != null)
						{
							// normal named formula
							entry = new NameEntry(nameExpression.Name, this);
						} 
						else
						{
							// named formula of which workbook scope does not exist
							entry = new NameEntry(nameExpression.Name, null);
						}
						// With no model-scope name, a custom name record is tried first.
						// Placeholders are created only when it is missing too.
						if (modelName == null)
						{
							// A found custom record is used alone. modelName stays null, so only
							// the customName block below runs.
							customName = FindCustomNameRecord(nameExpression.Name);
							if (customName == null)
							{
								// The table lookup yields null for an unknown name, which triggers
								// creating and storing the placeholder.
								modelName = (global::NameDefinition) (ModelNameTable[nameExpression.Name]);
								if (modelName == null)
								{
									modelName = new global::NameDefinition(this, nameExpression.Name);
									ModelNameTable.Add(nameExpression.Name, modelName);
								}
								// A pending-name placeholder in the shared calc settings store is
								// also ensured, so both scopes can hold dependents.
								customName = (global::NameDefinition) (CalcSettingsStore.pendingNames[nameExpression.Name]);
								if (customName == null)
								{
									customName = new global::NameDefinition(CalcSettingsStore, nameExpression.Name);
									CalcSettingsStore.pendingNames.Add(customName.Name, customName);
								}
							}
						}
					}
					else
					{
						// Nested names are guarded by a null-source entry. If the name is already
						// being expanded higher up, the call returns.
						entry = new NameEntry(nameExpression.Name, null);
						if (bindingQueueCopy.Contains(entry))
						{
							return;
						}
						// Nested resolution never touches ModelNameTable; it falls back from the
						// custom record to a pending placeholder.
						customName = FindCustomNameRecord(nameExpression.Name);
						if (customName == null)
						{
							customName = (global::NameDefinition) (CalcSettingsStore.pendingNames[nameExpression.Name]);
							if (customName == null)
							{
								customName = new global::NameDefinition(CalcSettingsStore, nameExpression.Name);
								CalcSettingsStore.pendingNames.Add(customName.Name, customName);
							}
						}
					}
					// Pushed before any recursion so that nested references back to this name hit
					// the guard. It is popped at the end of the block.
					bindingQueueCopy.Add(entry);
					if (modelName != null)
					{
						// Expands the definition with the same owner and overrides, so the name's
						// cells become precedents of the formula. externalReferences is not filled
						// from inside names.
						MarkExpressionDependents(row, column, link, modelName.Expression, registerNames, ranges, null, null, rowCountOverride, columnCountOverride, ignoreReferences, ignoreValues, visibilitySensitive);
						// The name itself records the owner, so redefining the name can reach this
						// formula.
						if (registerNames)
						{
							if (hasLink)
							{
								modelName.AddCustomDependent(link);
							} 
							else if (row >= 0 && column >= 0)
							{
								global::CellCalc cell = state is global::CellCalc ? (global::CellCalc) state : GetCellState(row, column, true);
								modelName.AddCellDependent(cell);
							} 
							else if (row >= 0 && column == -1)
							{
								global::RowCalc rowCalc = state is global::RowCalc ? (global::RowCalc) state : GetRowState(row, true);
								modelName.AddRowDependent(rowCalc);
							} 
							else if (row == -1 && column >= 0)
							{
								global::ColumnCalc columnCalc = state is global::ColumnCalc ? (global::ColumnCalc) state : GetColumnState(column, true);
								modelName.AddColumnDependent(columnCalc);
							}
						}
					}
					// Custom and pending definitions are handled the same way, after the
					// model-scope one.
					if (customName != null)
					{
						// The custom definition is expanded with the same owner, state rules and
						// overrides as the model-scope one.
						MarkExpressionDependents(row, column, link, customName.Expression, registerNames, ranges, null, null, rowCountOverride, columnCountOverride, ignoreReferences, ignoreValues, visibilitySensitive);
						if (registerNames)
						{
							if (hasLink)
							{
								customName.AddCustomDependent(link);
							} 
							else if (row >= 0 && column >= 0)
							{
								global::CellCalc cell = state is global::CellCalc ? (global::CellCalc) state : GetCellState(row, column, true);
								customName.AddCellDependent(cell);
							} 
							else if (row >= 0 && column == -1)
							{
								global::RowCalc rowCalc = state is global::RowCalc ? (global::RowCalc) state : GetRowState(row, true);
								customName.AddRowDependent(rowCalc);
							} 
							else if (row == -1 && column >= 0)
							{
								global::ColumnCalc columnCalc = state is global::ColumnCalc ? (global::ColumnCalc) state : GetColumnState(column, true);
								customName.AddColumnDependent(columnCalc);
							}
						}
					}
					// Pops the guard entry, so later sibling occurrences of the name expand
					// normally.
					bindingQueueCopy.Remove(entry);
				}
				else if (expression is global::FarPoint.CalcEngine.UnaryOperatorExpression)
				{
					global::FarPoint.CalcEngine.UnaryOperatorExpression unary = (global::FarPoint.CalcEngine.UnaryOperatorExpression) expression;
					// The operand is walked with no state and no overrides; only the owner
					// position and flags carry over.
					MarkExpressionDependents(row, column, link, unary.Arg, registerNames, ranges, externalReferences, null, -2, -2, ignoreReferences, ignoreValues, visibilitySensitive);
				}
				else if (expression is global::FarPoint.CalcEngine.BinaryOperatorExpression)
				{
					global::FarPoint.CalcEngine.BinaryOperatorExpression binary = (global::FarPoint.CalcEngine.BinaryOperatorExpression) expression;
					// Both operands are walked in order, each with no state and no overrides.
					MarkExpressionDependents(row, column, link, binary.Arg0, registerNames, ranges, externalReferences, null, -2, -2, ignoreReferences, ignoreValues, visibilitySensitive);
					MarkExpressionDependents(row, column, link, binary.Arg1, registerNames, ranges, externalReferences, null, -2, -2, ignoreReferences, ignoreValues, visibilitySensitive);
				}
				else if (expression is global::FarPoint.CalcEngine.FunctionExpression)
				{
					global::FarPoint.CalcEngine.FunctionExpression function = (global::FarPoint.CalcEngine.FunctionExpression) expression;
					global::FarPoint.CalcEngine.FunctionInfo info = function.Function;
					// The three-argument SUMIF takes a separate path. Its sum range is sized to
					// match its criteria range.
					if (info is global::FarPoint.CalcEngine.SumIfFunctionInfo && function.ArgCount == 3)
					{
						//SUMIF function may refer to cells farther than the argument range
						global::FarPoint.CalcEngine.Expression criteriaRange = function.GetArg(0);
						// The criteria argument is resolved first, so a name or similar wrapper
						// can still yield a reference.
						criteriaRange = ResolveExpression(criteriaRange);
						int rangeRows = -2;
						int rangeColumns = -2;
						if (criteriaRange is global::FarPoint.CalcEngine.ReferenceExpression)
						{
							// Row -1 gives -1, meaning all rows. Otherwise the counts are taken as
							// is, so a criteria range A1:B3 gives (3, 2) and A:A gives (-1, 1).
							rangeRows = ((global::FarPoint.CalcEngine.ReferenceExpression) criteriaRange).Row == -1 ? -1 : ((global::FarPoint.CalcEngine.ReferenceExpression) criteriaRange).RowCount;
							rangeColumns = ((global::FarPoint.CalcEngine.ReferenceExpression) criteriaRange).Column == -1 ? -1 : ((global::FarPoint.CalcEngine.ReferenceExpression) criteriaRange).ColumnCount;
						}
						else if (criteriaRange is global::FarPoint.CalcEngine.ExternalReferenceExpression)
						{
							// External criteria ranges pass their counts straight through, without
							// the -1 check.
							rangeRows = ((global::FarPoint.CalcEngine.ExternalReferenceExpression) criteriaRange).RowCount;
							rangeColumns = ((global::FarPoint.CalcEngine.ExternalReferenceExpression) criteriaRange).ColumnCount;
						}
						// Either count differing from -2 means a usable criteria shape was found.
						// Then only the sum range gets that shape as its override.
						if (rangeRows > -2 || rangeColumns > -2)
						{
							// ArgCount is 3 on this path, so this loop covers arguments 0 and 1,
							// with no override.
							for (int argIndex = 0; argIndex < function.ArgCount - 1; argIndex++)
							{
								SetFormulaFull(row, column, link, function.GetArg(argIndex), registerNames, ranges, externalReferences, null, -2, -2, ignoreReferences);
							}
							// Argument 2, the sum range, is handed the criteria range's size as
							// its row and column override.
							SetFormulaFull(row, column, link, function.GetArg(2), registerNames, ranges, externalReferences, null, rangeRows, rangeColumns, ignoreReferences);
							return;
						}
						else
						{
							//for safety, normal process if reference expression was not found
							for (int argIndex = 0; argIndex < function.ArgCount; argIndex++)
							{
								// When no criteria shape is known, every argument whose value is
								// not ignored is processed with no override. Ignored ones are
								// skipped entirely.
								if (info == null || !info.IgnoresValues(argIndex))
								{
									SetFormulaFull(row, column, link, function.GetArg(argIndex), registerNames, ranges, externalReferences, null, -2, -2, ignoreReferences);
								}
							}
							return;
						}
					}
					// General function: each argument is walked with that argument's own
					// visibility sensitivity taken from the function info. A function without info
					// is never visibility sensitive.
					for (int argIndex = 0; argIndex < function.ArgCount; argIndex++)
					{
						// For an argument whose values are used, the caller's ignoreValues is
						// passed through unchanged.
						if (info == null || !info.IgnoresValues(argIndex))
						{
							MarkExpressionDependents(row, column, link, function.GetArg(argIndex), registerNames, ranges, externalReferences, null, -2, -2, ignoreReferences, ignoreValues, info != null ? info.IsRowVisibleSensitive(argIndex, function.ArgCount) : false);
						}
						else
						{
							// This branch runs only with non-null info. The argument's cells are
							// still linked, but with ignoreValues forced on.
							MarkExpressionDependents(row, column, link, function.GetArg(argIndex), registerNames, ranges, externalReferences, null, -2, -2, ignoreReferences, true, info.IsRowVisibleSensitive(argIndex, function.ArgCount));
						}
					}
					// Functions that depend on their own position get an extra dependency on the
					// owner itself. For a cell owner at (2, 3), that is a CellExpression(2, 3).
					if (info != null && info.IsContextSensitive && info.IsContextSensitiveWhenHasArguments(function.ArgCount))
					{
						global::FarPoint.CalcEngine.Expression context = null;
						if (0 <= row && 0 <= column)
						{
							context = new global::FarPoint.CalcEngine.CellExpression(row, column);
						} 
						else if (0 <= row && column == -1)
						{
							// For a whole-row owner, the context is a range on that row, with -1
							// for the column start and column count.
							context = new global::FarPoint.CalcEngine.RangeExpression(row, -1, 1, -1);
						} 
						else if (row == -1 && 0 <= column)
						{
							// For a whole-column owner, the context is a range on that column,
							// with -1 for the row start and row count.
							context = new global::FarPoint.CalcEngine.RangeExpression(-1, column, -1, 1);
						}
						if (context != null)
						{
							// The context is linked like an ordinary argument. The function info
							// decides whether its value is ignored and whether it is visibility
							// sensitive, with -1 as the argument index.
							MarkExpressionDependents(row, column, link, context, registerNames, ranges, externalReferences, null, -2, -2, ignoreReferences, info.IgnoresContextValue(function.ArgCount), info.IsRowVisibleSensitive(-1, function.ArgCount));
						}
					}
				}
				// Table dependency
				else if (expression is global::FarPoint.CalcEngine.TableReferenceExpression)
				{
					var tableReference = expression as global::FarPoint.CalcEngine.TableReferenceExpression;
			        // Only table data exposed as an ITableRange is handled. Otherwise the table
			        // reference records nothing.
			        var table = tableReference.TableData as ITableRange;
			        if (table != null)
			        {
			            // Header and total visibility are passed to the structured-reference
			            // listeners along with the owner.
			            bool headerHidden = !table.HeaderRowVisible;
			            bool totalHidden = !table.TotalRowVisible;
			            // The listeners are added before resolution, so they are in place even
			            // when the reference resolves to no row.
			            AddStructuredReferenceListeners(tableReference, row, column, link, ignoreValues, headerHidden, totalHidden);
			            int targetRow = row;
			            int targetColumn = column;
			            bool nonExistentRow = false;
			            // A link owner has no single cell, so the table reference is resolved from
			            // the top-left of the union of its ranges.
			            if (hasLink)
			            {
			                CellRange bounds = global::CellRangeConverter2.UnionRanges(ranges);
			                targetRow = bounds.Row;
			                targetColumn = bounds.Column;
			            }
			            // Resolution is told whether the link's sheet is consumed by a
			            // table-column expression consumer. A null link, sheet or consumer gives
			            // false.
			            bool columnConsumer = link != null && link.Sheet != null && link.Sheet.Consumer is TableColumnExpressionConsumer;
			            global::FarPoint.CalcEngine.CalcError error;
			            var resolved = TableUtils.ResolveExternalReference(
			                targetRow, targetColumn, tableReference.FirstColumnIndex, tableReference.LastColumnIndex, tableReference.Keyword, table.DataSource, table.DataRange, 
			                !(table.HeaderRowIndex == -1), 
			                !(table.TotalRowIndex == -1),
			                out nonExistentRow,
			                out error,
                            columnConsumer
			                );
			            // A reference to a row that does not exist is turned into a listener for
			            // when the row appears, instead of a dependency.
			            if (nonExistentRow)
			            {
                            AddNonExistentRowListener(row, column, link, table, state);
			            }
			            else if (resolved != null)
			            {
			                // The resolved expression is walked with the caller's state, overrides
			                // and flags unchanged, unlike ordinary operands.
			                MarkExpressionDependents(row, column, link, resolved, registerNames, ranges, externalReferences, state, rowCountOverride, columnCountOverride, ignoreReferences, ignoreValues, visibilitySensitive);
			            }
			        }
			    }
            }
        }
		/// <summary>
		/// Adds a row span to the span tracker only when notify is set, which here is always the
		/// visibility-sensitive flag. -1 values mean all rows.
		/// </summary>
		private void NotifyDependencyRange( int row, int count, object dependent, bool notify ) {
			if (notify) {
                GetSpanTracker(true).AddRangeObject(row, count, dependent);
			}
		}
		/// <summary>
		/// Removes a row span from PendingChanges when one exists. With no PendingChanges the call
		/// does nothing.
		/// </summary>
		private void NotifyClearedRange( int row, int count, object dependent ) {
			if (PendingChanges != null) {
				PendingChanges.RemoveRangeObject(row, count, dependent);
			}
		}
		/// <summary>
		/// Link mode for a local reference: the link is registered as an object dependency in this
		/// model's span tracker, once per resolved range.
		/// </summary>
		private void MarkReferenceDependents( global::FarPoint.CalcEngine.ReferenceExpression reference, global::CalcLink link, System.Collections.Generic.List<CellRange> ranges, bool ignoreValues, bool visibilitySensitive ) {
            var tracker = GetSpanTracker(true);
			// A range whose shifted area falls wholly before row or column 0 resolves to null and
			// is skipped.
			foreach (CellRange range in ranges) {
				CellRange resolved = ResolveReferenceRange(reference, range);
                if (resolved != null)
                {
                    tracker.AddObjectDependency(resolved.Row, resolved.Column, resolved.RowCount, resolved.ColumnCount, link, ignoreValues);
				    NotifyDependencyRange(resolved.Row, resolved.RowCount, link, visibilitySensitive);
                }
			}
		}
		/// <summary>
		/// Undoes the link registration: it resolves the ranges exactly as the mark step does and
		/// removes each resolved area from the tracker and from pending changes.
		/// </summary>
		private void ClearReferenceDependents( global::FarPoint.CalcEngine.ReferenceExpression reference, global::CalcLink link, System.Collections.Generic.List<CellRange> ranges ) {
            var tracker = GetSpanTracker(true);
			foreach (CellRange range in ranges) {
				CellRange resolved = ResolveReferenceRange(reference, range);
                if (resolved != null)
                {
                    tracker.RemoveObjectDependency(resolved.Row, resolved.Column, resolved.RowCount, resolved.ColumnCount, link);
				    NotifyClearedRange(resolved.Row, resolved.RowCount, link);
                }
			}
		}
		/// <summary>
		/// Link mode for an external reference, called on the source model, so the tracker and row
		/// notifications belong to that sheet.
		/// </summary>
		private void MarkExternalReferenceDependents( global::FarPoint.CalcEngine.ExternalReferenceExpression external, global::CalcLink link, System.Collections.Generic.List<CellRange> ranges, bool ignoreValues, bool visibilitySensitive ) {
            var tracker = GetSpanTracker(true);

			foreach (CellRange range in ranges) {
				CellRange resolved = ResolveExternalRange(external, range);
                if (resolved != null)
                {
                    tracker.AddObjectDependency(resolved.Row, resolved.Column, resolved.RowCount, resolved.ColumnCount, link, ignoreValues);
				    NotifyDependencyRange(resolved.Row, resolved.RowCount, link, visibilitySensitive);
                }
			}
		}
		/// <summary>
		/// Counterpart of the external mark step: it resolves the ranges identically and removes
		/// each area from this model's tracker and pending changes.
		/// </summary>
		private void ClearExternalReferenceDependents( global::FarPoint.CalcEngine.ExternalReferenceExpression external, global::CalcLink link, System.Collections.Generic.List<CellRange> ranges ) {
            var tracker = GetSpanTracker(true);
			foreach (CellRange range in ranges) {
				CellRange resolved = ResolveExternalRange(external, range);
                if (resolved != null)
                {
                    tracker.RemoveObjectDependency(resolved.Row, resolved.Column, resolved.RowCount, resolved.ColumnCount, link);
    				NotifyClearedRange(resolved.Row, resolved.RowCount, link);
                }
			}
		}
        /// <summary>
        /// Computes the area a reference covers as its owner moves across a whole range of
        /// positions. It clips negative starts to 0 and returns null when nothing remains.
        /// </summary>
        private CellRange ResolveReferenceRange(global::FarPoint.CalcEngine.ReferenceExpression reference, CellRange range)
        {
            // Every field of the owner range must be concrete; any -1 throws
            // ArgumentOutOfRangeException.
            if (range.Row == -1 || range.Column == -1 || range.RowCount == -1 || range.ColumnCount == -1)
            {
                throw new ArgumentOutOfRangeException();
            }
            int startRow, startColumn, rowCount;
            // A RowCount of 0 is taken to mean all rows, returned as start -1 and count -1. The
            // columns below follow the same rule.
            if (reference.RowCount == 0)
            {
                startRow = -1;
                rowCount = -1;
            }
            else
            {
                // The start is shifted by the first owner row only when relative. The count then
                // grows by the owner range's extra rows.
                startRow = reference.Row + (reference.RowRelative ? range.Row : 0);
                // Example: a relative reference with Row -1 and RowCount 1, over an owner range
                // starting at row 0 with 10 rows, gives start -1 and count 10.
                rowCount = reference.RowCount + range.RowCount - 1;
                // Continuing the example, the start -1 is clipped: the count becomes -1 + 10 = 9
                // and the start becomes 0. A count of 0 or less means the whole area is off the
                // sheet.
                if (startRow < 0)
                {
                    rowCount = startRow + rowCount;
                    if (rowCount <= 0)
                    {
                        return null;
                    }
                    startRow = 0;
                }
            }
            int columnCount;
            if (reference.ColumnCount == 0)
            {
                startColumn = -1;
                columnCount = -1;
            }
            else
            {
                startColumn = reference.Column + (reference.ColumnRelative ? range.Column : 0);
                columnCount = reference.ColumnCount + range.ColumnCount - 1;
                if (startColumn < 0)
                {
                    columnCount = startColumn + columnCount;
                    if (columnCount <= 0)
                    {
                        return null;
                    }
                    startColumn = 0;
                }
            }
            // Each dimension is either -1/-1 for all, or a start of 0 or more with a positive
            // count.
            return new CellRange(startRow, startColumn, rowCount, columnCount);
        }
		/// <summary>
		/// Rebuilds the external reference's coordinates as a local range expression, so the same
		/// resolution rules apply to both reference kinds.
		/// </summary>
		private CellRange ResolveExternalRange( global::FarPoint.CalcEngine.ExternalReferenceExpression external, CellRange range ) {
			global::FarPoint.CalcEngine.ReferenceExpression reference = new global::FarPoint.CalcEngine.RangeExpression(external.Row, external.Column, external.RowCount, external.ColumnCount, external.RowRelative, external.ColumnRelative);
			return ResolveReferenceRange(reference, range);
		}
        /// <summary>
        /// Simplest entry point: a single owner with no link and no ranges.
        /// </summary>
        internal void MarkExpression( int row, int column, global::FarPoint.CalcEngine.Expression expression, bool registerNames ) {
			MarkExpressionInRange(row, column, null, expression, registerNames, null );
		}
        /// <summary>
        /// Adds a link and its ranges. state stays null, so the owner's calc state is looked up
        /// rather than reused.
        /// </summary>
        internal void MarkExpressionInRange( int row, int column, global::CalcLink link, global::FarPoint.CalcEngine.Expression expression, bool registerNames, System.Collections.Generic.List<CellRange> ranges ) {
			MarkExpressionWithState(row, column, link, expression, registerNames, ranges, null );
		}
        /// <summary>
        /// Adds a caller-supplied state object. Both overrides are -2, meaning no count override.
        /// </summary>
        internal void MarkExpressionWithState( int row, int column, global::CalcLink link, global::FarPoint.CalcEngine.Expression expression, bool registerNames, System.Collections.Generic.List<CellRange> ranges, object state ) {
			MarkExpressionWithSpan(row, column, link, expression, registerNames, ranges, state, -2, -2 );
		}
		/// <summary>
		/// Final overload in the chain. It forwards everything to ApplyExpressionToRange, passing
		/// false as the last argument.
		/// </summary>
		internal void MarkExpressionWithSpan( int row, int column, global::CalcLink link, global::FarPoint.CalcEngine.Expression expression, bool registerNames, System.Collections.Generic.List<CellRange> ranges, object state, int rowCountOverride, int columnCountOverride ) {
			ApplyExpressionToRange(row, column, link, expression, registerNames, ranges, state, rowCountOverride, columnCountOverride, false );
		}
    }
}
