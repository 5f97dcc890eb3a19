namespace FarPoint.Win.Spread.Model
{
    public partial class DefaultSheetDataModel : BaseSheetDataModel, 
        IArraySupport, 
        IChildModelSupport, 
        IRangeSupport, 
        IExpressionSupport, 
        IExpressionSupport2, 
        ICalculationSupport, 
        IIterationSupport, 
        ICustomFunctionSupport, 
        ICustomFunctionSupport2, 
        ICustomNameSupport3, 
        ICustomNameSupport, 
        ICustomNameSupport2, 
        System.Runtime.Serialization.ISerializable, 
        ICanSerializeXml, 
        ISerializeSupport, 
        ISerializeData, 
        IUnboundRowSupport, 
        ISuspendFormulaParsing, 
        IEditableObjectSupport, 
        IDataSourceSupport, 
        INameSupport, 
        INameSupport2, 
        IItemTypeSupport, 
        IOptimizedEnumerationSupport3, 
        IOptimizedEnumerationSupport2, 
        IOptimizedEnumerationSupport, 
        IUnboundRowAddNewRowSupport, 
        IClearDataSupport, 
        IClearFormulasSupport, 
        IImportState, 
        IOptimizedEnumerationSupport5, 
        IEnhancedCustomNameSupport2, 
        IEnhancedCustomNameSupport, 
        IOptimizedEnumerationSupport6, 
        IOptimizedEnumerationSupport7, 
        IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, 
        ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IUnionChangeTracker
    {
        #region Private or restricted methods.

        /// <summary>
        /// Removes the dependency links that expression creates for its owner. The owner is node
        /// when node is not null; otherwise it is the cell at (row, column), the row formula at row
        /// when column is -1, or the column formula at column when row is -1. rowCountOverride and
        /// columnCountOverride are -2 when unused, -1 to mean a whole axis, or a positive size that
        /// replaces the span of a whole-axis reference. Name expansions and the table path carry
        /// the overrides through, while operator and function arguments reset them to -2, except
        /// the third SUMIF argument. skipReferences passes over plain and external references but
        /// still walks the names and functions inside them.
        /// </summary>
        internal void ApplyExpressionToRange(int row, int column, CalcNode node, FarPoint.CalcEngine.Expression expression, bool updateNames, System.Collections.Generic.List<CellRange> ranges, object dependent, int rowCountOverride, int columnCountOverride, bool skipReferences)
        {
            bool hasNode;
            // Parentheses carry no reference of their own, so they are peeled off before the type
            // tests, and a doubly wrapped reference reaches the reference branch directly.
            while (expression is FarPoint.CalcEngine.ParenthesesExpression)
            {
                var parentheses = (FarPoint.CalcEngine.ParenthesesExpression)expression;
                expression = parentheses.Arg;
            }

            // hasNode decides which bookkeeping applies. With a node, the owner is the node and
            // ranges describes where it sits. Without one, the owner is found from row and column.
            hasNode = node != null;
            // A local reference is passed over when skipReferences is set, which the multi-range
            // path uses for its end points.
            if (expression is FarPoint.CalcEngine.ReferenceExpression && !skipReferences)
            {
                var reference = (FarPoint.CalcEngine.ReferenceExpression)expression;
                if (hasNode)
                {
                    // With a node owner the work goes to ClearLocalReferenceRanges along with the
                    // ranges list; row and column play no part on this path.
                    ClearLocalReferenceRanges(reference, node, ranges);
                }
                else
                {
                    // Cell owner: both indexes are real positions, so the relative parts of the
                    // reference are shifted by the owner's row and column.
                    if (0 <= row && 0 <= column)
                    {
                        // A reference spans every row only when its Row is -1 and absolute; a
                        // relative -1 is an offset of one row up, not a whole-axis marker. The
                        // same rule applies to columns on the next line.
                        bool allRows = reference.Row == -1 && !reference.RowRelative;
                        bool allColumns = reference.Column == -1 && !reference.ColumnRelative;
                        // Relative coordinates are offsets from the owner. With the owner at row
                        // 5, column 3 and a reference whose Row is -1 (relative) and Column is 2
                        // (relative), startRow is 4 and startColumn is 5.
                        int startRow = reference.Row + (reference.RowRelative ? row : 0);
                        int startColumn = reference.Column + (reference.ColumnRelative ? column : 0);
                        int rowCount = reference.RowCount;
                        int columnCount = reference.ColumnCount;
                        // Any override above -2 may resize a whole-axis reference. Three shapes
                        // are recognized, and when none matches, the reference keeps its own
                        // counts. For example, with allRows true, allColumns false,
                        // rowCountOverride -1 and columnCountOverride 2, columnCount becomes 2 and
                        // rowCount keeps the reference's value.
                        if (rowCountOverride > -2 || columnCountOverride > -2)
                        {
                            // Only a reference that is whole on both axes takes both sizes, and
                            // only when both overrides are positive.
                            if (rowCountOverride > 0 && columnCountOverride > 0 && allRows && allColumns)
                            {
                                rowCount = rowCountOverride;
                                columnCount = columnCountOverride;
                            }
                            else if (allRows && rowCountOverride == -1 && !allColumns && columnCountOverride > 0)
                            {
                                columnCount = columnCountOverride;
                            }
                            else if (allColumns && columnCountOverride == -1 && !allRows && rowCountOverride > 0)
                            {
                                rowCount = rowCountOverride;
                            }
                        }

                        // The cell owner comes from dependent when the caller passed a CellCalc,
                        // and otherwise from GetCellObject with true as its last argument. hasNode
                        // is false on this path, so the null arm is not taken.
                        CellCalc cellCalc = hasNode ? null : (dependent is CellCalc ? (CellCalc)dependent : GetCellObject(row, column, true));
                        // Whole axes are passed to IsLargeRange as -1 for both start and count.
                        // When it reports true, the whole rectangle and the owner go in one call
                        // to m_f on the change log returned by GetChangeLog(true), instead of each
                        // precedent being visited.
                        if (IsLargeRange(allRows ? -1 : startRow, allColumns ? -1 : startColumn, allRows ? -1 : rowCount, allColumns ? -1 : columnCount))
                        {
                            GetChangeLog(true).m_f(startRow, startColumn, rowCount, columnCount, cellCalc);
                        }
                        else if (!allRows && !allColumns)
                        {
                            // A bounded block is unlinked cell by cell. For startRow 4, rowCount
                            // 2, startColumn 5 and columnCount 3, the loops visit six cells: rows
                            // 4 to 5 and columns 5 to 7.
                            for (int targetRow = startRow; targetRow < startRow + rowCount; ++targetRow)
                            {
                                for (int targetColumn = startColumn; targetColumn < startColumn + columnCount; ++targetColumn)
                                {
                                    // GetCellObject may return null, so only cells that yield an
                                    // object are asked to drop the owner.
                                    CellCalc precedentCell = GetCellObject(targetRow, targetColumn, true);
                                    if (precedentCell != null)
                                    {
                                        precedentCell.RemoveDependentCell(cellCalc);
                                    }
                                }
                            }
                        }
                        else if (!allRows & allColumns)
                        {
                            // Whole columns over a bounded set of rows are tracked on the row
                            // objects, so each precedent row drops the cell owner.
                            for (int targetRow = startRow; targetRow < startRow + rowCount; ++targetRow)
                            {
                                RowCalc precedentRow = GetRowObject(targetRow, true);
                                if (precedentRow != null)
                                {
                                    precedentRow.RemoveCellDependent(cellCalc);
                                }
                            }
                        }
                        else if (allRows && !allColumns)
                        {
                            // Whole rows over a bounded set of columns are tracked on column
                            // objects. When both axes are whole and IsLargeRange reported false,
                            // none of these branches runs.
                            for (int targetColumn = startColumn; targetColumn < startColumn + columnCount; ++targetColumn)
                            {
                                ColumnCalc precedentColumn = GetColumnObject(targetColumn, true);
                                if (precedentColumn != null)
                                {
                                    precedentColumn.RemoveDependentCell(cellCalc);
                                }
                            }
                        }

                        // Listeners are told which rows changed for this owner. A reference
                        // spanning every row reports -1 for both start and count, and column
                        // extents are not passed.
                        NotifyRangeUpdated(allRows ? -1 : startRow, allRows ? -1 : rowCount, cellCalc);
                    }
                    else if (0 <= row && column == -1)
                    {
                        bool allRows = reference.Row == -1 && !reference.RowRelative;
                        bool allColumns = reference.Column == -1 && !reference.ColumnRelative;
                        int startRow = reference.Row + (reference.RowRelative ? row : 0);
                        int startColumn = reference.Column;
                        int rowCount = reference.RowCount;
                        int columnCount = reference.ColumnCount;
                        // The same three override shapes as for a cell owner apply here.
                        if (rowCountOverride > -2 || columnCountOverride > -2)
                        {
                            if (rowCountOverride > 0 && columnCountOverride > 0 && allRows && allColumns)
                            {
                                rowCount = rowCountOverride;
                                columnCount = columnCountOverride;
                            }
                            else if (allRows && rowCountOverride == -1 && !allColumns && columnCountOverride > 0)
                            {
                                columnCount = columnCountOverride;
                            }
                            else if (allColumns && columnCountOverride == -1 && !allRows && rowCountOverride > 0)
                            {
                                rowCount = rowCountOverride;
                            }
                        }

                        // The owner is the row object for the formula's row. No IsLargeRange check
                        // is made on this path, so every block is walked cell by cell.
                        RowCalc rowCalc = GetRowObject(row, true);
                        if (!allRows && !allColumns)
                        {
                            for (int targetRow = startRow; targetRow < startRow + rowCount; ++targetRow)
                            {
                                for (int targetColumn = startColumn; targetColumn < startColumn + columnCount; ++targetColumn)
                                {
                                    // With a relative column, the column index here is an
                                    // unshifted offset, so the link is kept on the precedent row
                                    // and the offset is passed negated to RemoveRangeDependent; a
                                    // relative Column of 2 passes -2. An absolute column links the
                                    // exact cell instead.
                                    if (reference.ColumnRelative)
                                    {
                                        RowCalc precedentRow = GetRowObject(targetRow, true);
                                        if (precedentRow != null)
                                        {
                                            precedentRow.RemoveRangeDependent(rowCalc, -targetColumn);
                                        }
                                    }
                                    else
                                    {
                                        CellCalc precedentCell = GetCellObject(targetRow, targetColumn, true);
                                        if (precedentCell != null)
                                        {
                                            precedentCell.RemoveDependentRow(rowCalc);
                                        }
                                    }
                                }
                            }
                        }
                        else if (!allRows & allColumns)
                        {
                            // A reference over whole columns links row to row, so each precedent
                            // row drops the owning row. A reference spanning every row is not
                            // unlinked for a row owner and only reaches NotifyRangeUpdated.
                            for (int targetRow = startRow; targetRow < startRow + rowCount; ++targetRow)
                            {
                                RowCalc precedentRow = GetRowObject(targetRow, true);
                                if (precedentRow != null)
                                {
                                    precedentRow.RemoveRowDependent(rowCalc);
                                }
                            }
                        }

                        NotifyRangeUpdated(allRows ? -1 : startRow, allRows ? -1 : rowCount, rowCalc);
                    }
                    else if (row == -1 && 0 <= column)
                    {
                        bool allRows = reference.Row == -1 && !reference.RowRelative;
                        bool allColumns = reference.Column == -1 && !reference.ColumnRelative;
                        int startRow = reference.Row;
                        int startColumn = reference.Column + (reference.ColumnRelative ? column : 0);
                        int rowCount = reference.RowCount;
                        int columnCount = reference.ColumnCount;
                        if (rowCountOverride > -2 || columnCountOverride > -2)
                        {
                            if (rowCountOverride > 0 && columnCountOverride > 0 && allRows && allColumns)
                            {
                                rowCount = rowCountOverride;
                                columnCount = columnCountOverride;
                            }
                            else if (allRows && rowCountOverride == -1 && !allColumns && columnCountOverride > 0)
                            {
                                columnCount = columnCountOverride;
                            }
                            else if (allColumns && columnCountOverride == -1 && !allRows && rowCountOverride > 0)
                            {
                                rowCount = rowCountOverride;
                            }
                        }

                        // The owner is the column object for the formula's column, and again no
                        // IsLargeRange check is made.
                        ColumnCalc columnCalc = GetColumnObject(column, true);
                        if (!allRows && !allColumns)
                        {
                            for (int targetRow = startRow; targetRow < startRow + rowCount; ++targetRow)
                            {
                                for (int targetColumn = startColumn; targetColumn < startColumn + columnCount; ++targetColumn)
                                {
                                    // With a relative row, the row index is an unshifted offset,
                                    // so the precedent column holds the link keyed by the negated
                                    // row offset. An absolute row links the exact cell.
                                    if (reference.RowRelative)
                                    {
                                        ColumnCalc precedentColumn = GetColumnObject(targetColumn, true);
                                        if (precedentColumn != null)
                                        {
                                            precedentColumn.RemoveRangeDependent(columnCalc, -targetRow);
                                        }
                                    }
                                    else
                                    {
                                        CellCalc precedentCell = GetCellObject(targetRow, targetColumn, true);
                                        if (precedentCell != null)
                                        {
                                            precedentCell.RemoveDependentColumn(columnCalc);
                                        }
                                    }
                                }
                            }
                        }
                        else if (allRows && !allColumns)
                        {
                            // A reference over whole rows links column to column. A reference
                            // spanning every column is not unlinked for a column owner.
                            for (int targetColumn = startColumn; targetColumn < startColumn + columnCount; ++targetColumn)
                            {
                                ColumnCalc precedentColumn = GetColumnObject(targetColumn, true);
                                if (precedentColumn != null)
                                {
                                    precedentColumn.RemoveDependentColumn(columnCalc);
                                }
                            }
                        }

                        NotifyRangeUpdated(allRows ? -1 : startRow, allRows ? -1 : rowCount, columnCalc);
                    }
                }
            }
            else if (expression is FarPoint.CalcEngine.ExternalReferenceExpression && !skipReferences)
            {
                var externalReference = (FarPoint.CalcEngine.ExternalReferenceExpression)expression;
                // ToSheet resolves the reference's Source; when it yields null, nothing is
                // unlinked and the method ends.
                DefaultSheetDataModel sheet = this.calcContext.ToSheet(externalReference.Source);
                if (sheet != null)
                {
                    if (hasNode)
                    {
                        // With a node owner, the target sheet clears the external ranges itself,
                        // given this reference, node and ranges.
                        sheet.ClearExternalReferenceRanges(externalReference, node, ranges);
                    }
                    else
                    {
                        if (0 <= row && 0 <= column)
                        {
                            // Cell owner on an external reference: offsets use this sheet's owner
                            // position, and the shifted coordinates then address the target sheet.
                            bool allRows = externalReference.Row == -1 && !externalReference.RowRelative;
                            bool allColumns = externalReference.Column == -1 && !externalReference.ColumnRelative;
                            int startRow = externalReference.Row + (externalReference.RowRelative ? row : 0);
                            int startColumn = externalReference.Column + (externalReference.ColumnRelative ? column : 0);
                            int rowCount = externalReference.RowCount;
                            int columnCount = externalReference.ColumnCount;
                            if (rowCountOverride > -2 || columnCountOverride > -2)
                            {
                                if (rowCountOverride > 0 && columnCountOverride > 0 && allRows && allColumns)
                                {
                                    rowCount = rowCountOverride;
                                    columnCount = columnCountOverride;
                                }
                                else if (allRows && rowCountOverride == -1 && !allColumns && columnCountOverride > 0)
                                {
                                    columnCount = columnCountOverride;
                                }
                                else if (allColumns && columnCountOverride == -1 && !allRows && rowCountOverride > 0)
                                {
                                    rowCount = rowCountOverride;
                                }
                            }

                            // Unlike the local case, dependent is not consulted here; the owner
                            // cell is always fetched from this sheet.
                            CellCalc cellCalc = hasNode ? null : GetCellObject(row, column, true);
                            if (IsLargeRange(allRows ? -1 : startRow, allColumns ? -1 : startColumn, allRows ? -1 : rowCount, allColumns ? -1 : columnCount))
                            {
                                // Large ranges are logged on the target sheet's change log,
                                // because the precedents live there.
                                sheet.GetChangeLog(true).m_f(startRow, startColumn, rowCount, columnCount, cellCalc);
                            }
                            else if (!allRows && !allColumns)
                            {
                                // Bounded blocks are visited on the target sheet; only cells that
                                // yield an object drop the owner.
                                for (int targetRow = startRow; targetRow < startRow + rowCount; ++targetRow)
                                {
                                    for (int targetColumn = startColumn; targetColumn < startColumn + columnCount; ++targetColumn)
                                    {
                                        CellCalc precedentCell = sheet.GetCellObject(targetRow, targetColumn, true);
                                        if (precedentCell != null)
                                        {
                                            precedentCell.RemoveDependentCell(cellCalc);
                                        }
                                    }
                                }
                            }
                            else if (!allRows & allColumns)
                            {
                                for (int targetRow = startRow; targetRow < startRow + rowCount; ++targetRow)
                                {
                                    RowCalc precedentRow = sheet.GetRowObject(targetRow, true);
                                    if (precedentRow != null)
                                    {
                                        precedentRow.RemoveCellDependent(cellCalc);
                                    }
                                }
                            }
                            else if (allRows && !allColumns)
                            {
                                for (int targetColumn = startColumn; targetColumn < startColumn + columnCount; ++targetColumn)
                                {
                                    ColumnCalc precedentColumn = sheet.GetColumnObject(targetColumn, true);
                                    if (precedentColumn != null)
                                    {
                                        precedentColumn.RemoveDependentCell(cellCalc);
                                    }
                                }
                            }

                            // The row notification is raised on the target sheet, with -1 standing
                            // for every row.
                            sheet.NotifyRangeUpdated(allRows ? -1 : startRow, allRows ? -1 : rowCount, cellCalc);
                        }
                        else if (0 <= row && column == -1)
                        {
                            bool allRows = externalReference.Row == -1 && !externalReference.RowRelative;
                            bool allColumns = externalReference.Column == -1 && !externalReference.ColumnRelative;
                            int startRow = externalReference.Row + (externalReference.RowRelative ? row : 0);
                            int startColumn = externalReference.Column;
                            int rowCount = externalReference.RowCount;
                            int columnCount = externalReference.ColumnCount;
                            if (rowCountOverride > -2 || columnCountOverride > -2)
                            {
                                if (rowCountOverride > 0 && columnCountOverride > 0 && allRows && allColumns)
                                {
                                    rowCount = rowCountOverride;
                                    columnCount = columnCountOverride;
                                }
                                else if (allRows && rowCountOverride == -1 && !allColumns && columnCountOverride > 0)
                                {
                                    columnCount = columnCountOverride;
                                }
                                else if (allColumns && columnCountOverride == -1 && !allRows && rowCountOverride > 0)
                                {
                                    rowCount = rowCountOverride;
                                }
                            }

                            // The owning row belongs to this sheet, while the precedent rows and
                            // cells are looked up on the target sheet.
                            RowCalc rowCalc = GetRowObject(row, true);
                            if (!allRows && !allColumns)
                            {
                                for (int targetRow = startRow; targetRow < startRow + rowCount; ++targetRow)
                                {
                                    for (int targetColumn = startColumn; targetColumn < startColumn + columnCount; ++targetColumn)
                                    {
                                        // As in the local row case, a relative column is an
                                        // unshifted offset stored negated on the target sheet's
                                        // row.
                                        if (externalReference.ColumnRelative)
                                        {
                                            RowCalc precedentRow = sheet.GetRowObject(targetRow, true);
                                            if (precedentRow != null)
                                            {
                                                precedentRow.RemoveRangeDependent(rowCalc, -targetColumn);
                                            }
                                        }
                                        else
                                        {
                                            CellCalc precedentCell = sheet.GetCellObject(targetRow, targetColumn, true);
                                            if (precedentCell != null)
                                            {
                                                precedentCell.RemoveDependentRow(rowCalc);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (!allRows & allColumns)
                            {
                                for (int targetRow = startRow; targetRow < startRow + rowCount; ++targetRow)
                                {
                                    RowCalc precedentRow = sheet.GetRowObject(targetRow, true);
                                    if (precedentRow != null)
                                    {
                                        precedentRow.RemoveRowDependent(rowCalc);
                                    }
                                }
                            }

                            sheet.NotifyRangeUpdated(allRows ? -1 : startRow, allRows ? -1 : rowCount, rowCalc);
                        }
                        else if (row == -1 && 0 <= column)
                        {
                            bool allRows = externalReference.Row == -1 && !externalReference.RowRelative;
                            bool allColumns = externalReference.Column == -1 && !externalReference.ColumnRelative;
                            int startRow = externalReference.Row;
                            int startColumn = externalReference.Column + (externalReference.ColumnRelative ? column : 0);
                            int rowCount = externalReference.RowCount;
                            int columnCount = externalReference.ColumnCount;
                            if (rowCountOverride > -2 || columnCountOverride > -2)
                            {
                                if (rowCountOverride > 0 && columnCountOverride > 0 && allRows && allColumns)
                                {
                                    rowCount = rowCountOverride;
                                    columnCount = columnCountOverride;
                                }
                                else if (allRows && rowCountOverride == -1 && !allColumns && columnCountOverride > 0)
                                {
                                    columnCount = columnCountOverride;
                                }
                                else if (allColumns && columnCountOverride == -1 && !allRows && rowCountOverride > 0)
                                {
                                    rowCount = rowCountOverride;
                                }
                            }

                            // The owning column belongs to this sheet, and the precedent columns
                            // and cells are looked up on the target sheet.
                            ColumnCalc columnCalc = GetColumnObject(column, true);
                            if (!allRows && !allColumns)
                            {
                                for (int targetRow = startRow; targetRow < startRow + rowCount; ++targetRow)
                                {
                                    for (int targetColumn = startColumn; targetColumn < startColumn + columnCount; ++targetColumn)
                                    {
                                        if (externalReference.RowRelative)
                                        {
                                            ColumnCalc precedentColumn = sheet.GetColumnObject(targetColumn, true);
                                            if (precedentColumn != null)
                                            {
                                                precedentColumn.RemoveRangeDependent(columnCalc, -targetRow);
                                            }
                                        }
                                        else
                                        {
                                            CellCalc precedentCell = sheet.GetCellObject(targetRow, targetColumn, true);
                                            if (precedentCell != null)
                                            {
                                                precedentCell.RemoveDependentColumn(columnCalc);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (allRows && !allColumns)
                            {
                                for (int targetColumn = startColumn; targetColumn < startColumn + columnCount; ++targetColumn)
                                {
                                    ColumnCalc precedentColumn = sheet.GetColumnObject(targetColumn, true);
                                    if (precedentColumn != null)
                                    {
                                        precedentColumn.RemoveDependentColumn(columnCalc);
                                    }
                                }
                            }

                            sheet.NotifyRangeUpdated(allRows ? -1 : startRow, allRows ? -1 : rowCount, columnCalc);
                        }
                    }
                }
            }
            else if (expression is FarPoint.CalcEngine.ExternalNameExpression)
            {
                var externalName = (FarPoint.CalcEngine.ExternalNameExpression)expression;
                // The key pairs the name with its source, so equal names on different sources are
                // tracked apart.
                var nameKey = new NameKey(externalName.Name, externalName.Source);
                if (activeNames.Contains(nameKey))
                {
                    // The name is already being expanded further up the call chain; returning here
                    // leaves that frame's key for that frame to remove.
                    return;
                }

                DefaultSheetDataModel sourceSheet = this.calcContext.ToSheet(externalName.Source);
                if (sourceSheet != null)
                {
                    // A name scoped to the source sheet wins. Only when there is none are the
                    // source sheet's nameCommentTable entry and the context-wide sheetNames entry
                    // used, and then both may be walked.
                    var definedName = sourceSheet.FindModelScopeName(externalName.Name);
                    // The key is added only once the source sheet is known, and it is removed at
                    // the end of this block, after the nested expansions below.
                    activeNames.Add(nameKey);
                    if (definedName == null)
                    {
                        definedName = (DefinedName2)sourceSheet.nameCommentTable[externalName.Name];
                        var globalName = (DefinedName2)this.calcContext.sheetNames[externalName.Name];
                        if (globalName != null)
                        {
                            // The global name's expression is walked with the same owner,
                            // overrides and skip flag, but with dependent reset to null.
                            ApplyExpressionToRange(row, column, node, globalName.Expression, updateNames, ranges, null, rowCountOverride, columnCountOverride, skipReferences);
                            // With updateNames, the owner is also dropped from the name's own
                            // dependents. The node, cell, row or column form is chosen the same
                            // way as on the reference paths.
                            if (updateNames)
                            {
                                if (hasNode)
                                {
                                    globalName.RemoveExpressionDependent(node);
                                }
                                else if (row >= 0 && column >= 0)
                                {
                                    CellCalc cellCalc = GetCellObject(row, column, true);
                                    globalName.RemoveCellDependent(cellCalc);
                                }
                                else if (row >= 0 && column == -1)
                                {
                                    RowCalc rowCalc = GetRowObject(row, true);
                                    globalName.RemoveRowDependent(rowCalc);
                                }
                                else if (row == -1 && column >= 0)
                                {
                                    ColumnCalc columnCalc = GetColumnObject(column, true);
                                    globalName.RemoveColumnDependent(columnCalc);
                                }
                            }
                        }
                    }

                    // definedName is either the sheet-scoped name or the nameCommentTable
                    // fallback, so when the scoped lookup fails, a global and a local definition
                    // can both be processed in one call.
                    if (definedName != null)
                    {
                        ApplyExpressionToRange(row, column, node, definedName.Expression, updateNames, ranges, null, rowCountOverride, columnCountOverride, skipReferences);
                        if (updateNames)
                        {
                            if (hasNode)
                            {
                                definedName.RemoveExpressionDependent(node);
                            }
                            else if (row >= 0 && column >= 0)
                            {
                                CellCalc cellCalc = GetCellObject(row, column, true);
                                definedName.RemoveCellDependent(cellCalc);
                            }
                            else if (row >= 0 && column == -1)
                            {
                                RowCalc rowCalc = GetRowObject(row, true);
                                definedName.RemoveRowDependent(rowCalc);
                            }
                            else if (row == -1 && column >= 0)
                            {
                                ColumnCalc columnCalc = GetColumnObject(column, true);
                                definedName.RemoveColumnDependent(columnCalc);
                            }
                        }
                    }
                    activeNames.Remove(nameKey);
                }
            }
            else
            {
                // Unqualified names use one of two lookups, depending on whether another name is
                // already being expanded.
                var nameExpression = expression as FarPoint.CalcEngine.NameExpression;
                if (nameExpression != null)
                {
                    NameKey nameKey = null;
                    DefinedName2 localName = null;
                    DefinedName2 globalName = null;
                    // Top level, with no name in progress: a model-scoped name takes priority and
                    // is keyed with this sheet; otherwise the key carries a null source. No
                    // duplicate test is needed because the set is empty.
                    if (activeNames.Count == 0)
                    {
                        localName = FindModelScopeName(nameExpression.Name);
                        if (localName != null)
                        {
                            nameKey = new NameKey(nameExpression.Name, this);
                        }
                        else
                        {
                            nameKey = new NameKey(nameExpression.Name, null);
                        }

                        activeNames.Add(nameKey);
                        if (localName == null)
                        {
                            // Without a model-scoped name, the context's FindName is tried. If
                            // that also fails, the nameCommentTable and sheetNames entries are
                            // both taken, so up to two expressions may be walked.
                            globalName = calcContext.FindName(nameExpression.Name);
                            if (globalName == null)
                            {
                                localName = (DefinedName2)nameCommentTable[nameExpression.Name];
                                globalName = (DefinedName2)calcContext.sheetNames[nameExpression.Name];
                            }
                        }

                        // The global expression is walked and unlinked before the local one.
                        if (globalName != null)
                        {
                            ApplyExpressionToRange(row, column, node, globalName.Expression, updateNames, ranges, null, rowCountOverride, columnCountOverride, skipReferences);
                            if (updateNames)
                            {
                                if (hasNode)
                                {
                                    globalName.RemoveExpressionDependent(node);
                                }
                                else if (row >= 0 && column >= 0)
                                {
                                    CellCalc cellCalc = GetCellObject(row, column, true);
                                    globalName.RemoveCellDependent(cellCalc);
                                }
                                else if (row >= 0 && column == -1)
                                {
                                    RowCalc rowCalc = GetRowObject(row, true);
                                    globalName.RemoveRowDependent(rowCalc);
                                }
                                else if (row == -1 && column >= 0)
                                {
                                    ColumnCalc columnCalc = GetColumnObject(column, true);
                                    globalName.RemoveColumnDependent(columnCalc);
                                }
                            }
                        }

                        if (localName != null)
                        {
                            ApplyExpressionToRange(row, column, node, localName.Expression, updateNames, ranges, null, rowCountOverride, columnCountOverride, skipReferences);
                            if (updateNames)
                            {
                                if (hasNode)
                                {
                                    localName.RemoveExpressionDependent(node);
                                }
                                else if (row >= 0 && column >= 0)
                                {
                                    CellCalc cellCalc = GetCellObject(row, column, true);
                                    localName.RemoveCellDependent(cellCalc);
                                }
                                else if (row >= 0 && column == -1)
                                {
                                    RowCalc rowCalc = GetRowObject(row, true);
                                    localName.RemoveRowDependent(rowCalc);
                                }
                                else if (row == -1 && column >= 0)
                                {
                                    ColumnCalc columnCalc = GetColumnObject(column, true);
                                    localName.RemoveColumnDependent(columnCalc);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Inside another name's expansion, the name is always keyed with a null
                        // source and looked up through FindCustomNameEntry, then sheetNames, and
                        // only that one definition is walked.
                        nameKey = new NameKey(nameExpression.Name, null);
                        if (activeNames.Contains(nameKey))
                        {
                            // Returning here leaves the key with the frame that added it, which is
                            // what stops a self-referring chain.
                            return;
                        }

                        activeNames.Add(nameKey);
                        globalName = FindCustomNameEntry(nameExpression.Name);
                        if (globalName == null)
                        {
                            globalName = (DefinedName2)calcContext.sheetNames[nameExpression.Name];
                        }

                        if (globalName != null)
                        {
                            ApplyExpressionToRange(row, column, node, globalName.Expression, updateNames, ranges, null, rowCountOverride, columnCountOverride, skipReferences);
                            if (updateNames)
                            {
                                if (hasNode)
                                {
                                    globalName.RemoveExpressionDependent(node);
                                }
                                else if (row >= 0 && column >= 0)
                                {
                                    CellCalc cellCalc = GetCellObject(row, column, true);
                                    globalName.RemoveCellDependent(cellCalc);
                                }
                                else if (row >= 0 && column == -1)
                                {
                                    RowCalc rowCalc = GetRowObject(row, true);
                                    globalName.RemoveRowDependent(rowCalc);
                                }
                                else if (row == -1 && column >= 0)
                                {
                                    ColumnCalc columnCalc = GetColumnObject(column, true);
                                    globalName.RemoveColumnDependent(columnCalc);
                                }
                            }
                        }
                    }
                    // Removing the key lets the same name be expanded again by a sibling part of
                    // the formula, for example both operands of a binary expression that use one
                    // name.
                    activeNames.Remove(nameKey);
                }
                else if (expression is FarPoint.CalcEngine.MultiRangeExpression)
                {
                    var multiRange = (FarPoint.CalcEngine.MultiRangeExpression)expression;
                    // ExpressionResolver.TableStates is set only for the expansion and cleared in
                    // finally, so the table states do not remain there after this call, even when
                    // expansion throws.
                    ExpressionResolver.TableStates = calcContext.tableStates;
                    FarPoint.CalcEngine.Expression expanded = null;
                    try
                    {
                        // The expansion receives activeNames, so names inside the multi-range fall
                        // under the same recursion guard.
                        expanded = ExpressionResolver.ExpandMultiRangeWithNames(row, column, multiRange, this, activeNames);
                    }
                    finally
                    {
                        ExpressionResolver.TableStates = null;
                    }

                    // The expanded form is passed to ApplyExpressionWithValue with the original
                    // dependent.
                    ApplyExpressionWithValue(row, column, node, expanded, updateNames, ranges, dependent);
                    // The end points are walked again with skipReferences true and overrides -2.
                    // Any names or functions they contain are unlinked, while plain references in
                    // them are left to the expanded form above.
                    ApplyExpressionToRange(row, column, node, multiRange.FirstReference, updateNames, ranges, dependent, -2, -2, true);
                    ApplyExpressionToRange(row, column, node, multiRange.LastReference, updateNames, ranges, dependent, -2, -2, true);
                }
                else if (expression is FarPoint.CalcEngine.UnaryOperatorExpression)
                {
                    var unary = (FarPoint.CalcEngine.UnaryOperatorExpression)expression;
                    // Operator operands are walked with dependent null and overrides reset to -2,
                    // so a size set for one expression does not reach its sub-expressions.
                    ApplyExpressionToRange(row, column, node, unary.Arg, updateNames, ranges, null, -2, -2, skipReferences);
                }
                else if (expression is FarPoint.CalcEngine.BinaryOperatorExpression)
                {
                    var binary = (FarPoint.CalcEngine.BinaryOperatorExpression)expression;
                    ApplyExpressionToRange(row, column, node, binary.Arg0, updateNames, ranges, null, -2, -2, skipReferences);
                    ApplyExpressionToRange(row, column, node, binary.Arg1, updateNames, ranges, null, -2, -2, skipReferences);
                }
                else if (expression is FarPoint.CalcEngine.FunctionExpression)
                {
                    var function = (FarPoint.CalcEngine.FunctionExpression)expression;
                    FarPoint.CalcEngine.FunctionInfo info = function.Function;
                    // A three-argument function whose info is a SumIfFunctionInfo gets its third
                    // argument sized from its first.
                    if (info is FarPoint.CalcEngine.SumIfFunctionInfo && function.ArgCount == 3)
                    {
                        FarPoint.CalcEngine.Expression firstArg = function.GetArg(0);
                        // The first argument goes through ResolveNameExpression, so a name
                        // standing for a reference can still yield a size.
                        firstArg = ResolveNameExpression(firstArg);
                        int sumRowCount = -2;
                        int sumColumnCount = -2;
                        if (firstArg is FarPoint.CalcEngine.ReferenceExpression)
                        {
                            // A first argument whose Row is -1 gives sumRowCount -1, the
                            // whole-axis marker; sumColumnCount is its ColumnCount in both arms.
                            // External references give their counts directly.
                            sumRowCount = ((FarPoint.CalcEngine.ReferenceExpression)firstArg).Row == -1 ? -1 : ((FarPoint.CalcEngine.ReferenceExpression)firstArg).RowCount;
                            sumColumnCount = ((FarPoint.CalcEngine.ReferenceExpression)firstArg).ColumnCount == -1 ? -1 : ((FarPoint.CalcEngine.ReferenceExpression)firstArg).ColumnCount;
                        }
                        else if (firstArg is FarPoint.CalcEngine.ExternalReferenceExpression)
                        {
                            sumRowCount = ((FarPoint.CalcEngine.ExternalReferenceExpression)firstArg).RowCount;
                            sumColumnCount = ((FarPoint.CalcEngine.ExternalReferenceExpression)firstArg).ColumnCount;
                        }

                        // Example: a first argument with Row -1 and ColumnCount 2 yields -1 and 2.
                        // A third argument with an absolute Row of -1 and a Column other than -1
                        // then takes columnCount 2 through the override rules above, so it covers
                        // as many columns as the first argument.
                        if (sumRowCount > -2 || sumColumnCount > -2)
                        {
                            // The first two arguments are walked without overrides, and
                            // IgnoresValues is not consulted on this branch.
                            for (int index = 0; index < function.ArgCount - 1; ++index)
                            {
                                ApplyExpressionToRange(row, column, node, function.GetArg(index), updateNames, ranges, null, -2, -2, skipReferences);
                            }

                            ApplyExpressionToRange(row, column, node, function.GetArg(2), updateNames, ranges, null, sumRowCount, sumColumnCount, skipReferences);
                        }
                        else
                        {
                            // If the first argument gave no size, every argument is walked without
                            // overrides, except those whose values the function ignores.
                            for (int index = 0; index < function.ArgCount; ++index)
                            {
                                if (info == null || !info.IgnoresValues(index))
                                {
                                    ApplyExpressionToRange(row, column, node, function.GetArg(index), updateNames, ranges, null, -2, -2, skipReferences);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Other functions send each argument to ApplyExpressionWithContext,
                        // whether or not IgnoresValues holds for it.
                        for (int index = 0; index < function.ArgCount; ++index)
                        {
                            if (info == null || !info.IgnoresValues(index))
                            {
                                ApplyExpressionWithContext(row, column, node, function.GetArg(index), updateNames, ranges);
                            }
                            else
                            {
                                ApplyExpressionWithContext(row, column, node, function.GetArg(index), updateNames, ranges);
                            }
                        }

                        // Context-sensitive functions also depend on the formula's own position
                        // when called with this many arguments, so a reference to the owner is
                        // built and passed on as well.
                        if (info != null && info.IsContextSensitive && info.IsContextSensitiveWhenHasArguments(function.ArgCount))
                        {
                            FarPoint.CalcEngine.Expression contextReference = null;
                            if (0 <= row && 0 <= column)
                            {
                                // A cell owner yields a single-cell expression, and row and column
                                // owners yield RangeExpressions built from the owning row or
                                // column with -1 in the other places. When no shape matches,
                                // nothing extra is passed on.
                                contextReference = new FarPoint.CalcEngine.CellExpression(row, column);
                            }
                            else if (0 <= row && column == -1)
                            {
                                contextReference = new FarPoint.CalcEngine.RangeExpression(row, -1, 1, -1);
                            }
                            else if (row == -1 && 0 <= column)
                            {
                                contextReference = new FarPoint.CalcEngine.RangeExpression(-1, column, -1, 1);
                            }

                            if (contextReference != null)
                            {
                                ApplyExpressionWithContext(row, column, node, contextReference, updateNames, ranges);
                            }
                        }
                    }
                }
                else if (expression is FarPoint.CalcEngine.TableReferenceExpression)
                {
                    var tableReference = expression as FarPoint.CalcEngine.TableReferenceExpression;
                    // Only table data that is an ITableRange is handled; anything else is passed
                    // over.
                    ITableRange table = tableReference.TableData as ITableRange;
                    if (table != null)
                    {
                        bool headerHidden = !table.HeaderRowVisible;
                        bool totalHidden = !table.TotalRowVisible;
                        // Listeners tied to the table reference are removed first, using the
                        // table's current header and total row visibility.
                        RemoveTableReferenceListeners(tableReference, row, column, node, headerHidden, totalHidden);
                        int anchorRow = row;
                        int anchorColumn = column;
                        bool nonExistRow = false;
                        // A node owner has no position of its own, so the top-left corner of the
                        // union of ranges serves as the anchor passed to the resolver.
                        if (hasNode)
                        {
                            CellRange union = CellRangeListOps.UnionRanges(ranges);
                            anchorRow = union.Row;
                            anchorColumn = union.Column;
                        }

                        CellRangeOptions tableState = this.calcContext.GetTableState(table);
                        // isColumnConsumer is true only when the node's owner has a p_a that is a
                        // TableColumnExpressionConsumer, and it is passed to the resolver.
                        bool isColumnConsumer = node != null && node.Owner != null && node.Owner.p_a is TableColumnExpressionConsumer;
                        FarPoint.CalcEngine.CalcError error = FarPoint.CalcEngine.CalcError.None;
                        // The table reference, its column bounds and keyword are resolved against
                        // the table's data source and the context's stored table state into an
                        // external reference.
                        FarPoint.CalcEngine.ExternalReferenceExpression resolved = TableUtils.ResolveExternalReference(anchorRow, anchorColumn, tableReference.FirstColumnIndex, tableReference.LastColumnIndex, tableReference.Keyword, table.DataSource, tableState.Range, tableState.IsHeader, tableState.IgnoreValues, out nonExistRow, out error, isColumnConsumer);
                        // When the resolver sets nonExistRow, DetachNonExistRowListener runs
                        // instead and no resolved reference is walked.
                        if (nonExistRow)
                        {
                            DetachNonExistRowListener(row, column, node, table, dependent);
                        }
                        else
                        {
                            if (resolved != null)
                            {
                                // A resolved reference is passed on with the same dependent and
                                // overrides; a null result does nothing.
                                ApplyExpressionWithSpan(row, column, node, resolved, updateNames, ranges, dependent, rowCountOverride, columnCountOverride);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes each formula stored in the cell block back to SetFormula2 at its own position.
        /// Rows come from the sparse store's GetNextRow and FindNextRow, and columns within a row
        /// from GetNextColumn and FindNextColumn. Each loop stops on -1 or on leaving the block, so
        /// for row 10 and rowCount 5 only rows 10 to 14 can be visited.
        /// </summary>
        internal void NotifyFormulasInArea(int row, int column, int rowCount, int columnCount, bool updateNames)
        {
            for (int currentRow = this.cellFormulas2.GetNextRow(row); currentRow != -1 && currentRow < row + rowCount; currentRow = this.cellFormulas2.FindNextRow(currentRow))
            {
                for (int currentColumn = this.cellFormulas2.GetNextColumn(currentRow, column); currentColumn != -1 && currentColumn < column + columnCount; currentColumn = this.cellFormulas2.FindNextColumn(currentRow, currentColumn))
                {
                    FarPoint.CalcEngine.Expression formula = (FarPoint.CalcEngine.Expression)this.cellFormulas2[currentRow, currentColumn];
                    // The formula read from cellFormulas2 is passed on with the caller's
                    // updateNames.
                    SetFormula2(currentRow, currentColumn, formula, updateNames);
                }
            }
        }

        /// <summary>
        /// Row formulas are keyed with column -1, the same convention ApplyExpressionToRange uses.
        /// Only entries that rowFormulas3 reports as non-null, from row up to row + count - 1, are
        /// visited.
        /// </summary>
        internal void NotifyRowFormulas(int row, int count, bool updateNames)
        {
            for (int currentRow = this.rowFormulas3.GetNonNullAtOrAfter(row); currentRow != -1 && currentRow < row + count; currentRow = this.rowFormulas3.GetNextNonNull(currentRow))
            {
                FarPoint.CalcEngine.Expression formula = (FarPoint.CalcEngine.Expression)this.rowFormulas3[currentRow];
                SetFormula2(currentRow, -1, formula, updateNames);
            }
        }
        /// <summary>
        /// Column formulas use row -1; the non-null entries of columnFormulas2 from column up to
        /// column + count - 1 are passed to SetFormula2.
        /// </summary>
        internal void NotifyColumnFormulas(int column, int count, bool updateNames)
        {
            for (int currentColumn = this.columnFormulas2.GetNonNullAtOrAfter(column); currentColumn != -1 && currentColumn < column + count; currentColumn = this.columnFormulas2.GetNextNonNull(currentColumn))
            {
                FarPoint.CalcEngine.Expression formula = (FarPoint.CalcEngine.Expression)this.columnFormulas2[currentColumn];
                SetFormula2(-1, currentColumn, formula, updateNames);
            }
        }


        /// <summary>
        /// Walks the same cell block as NotifyFormulasInArea but passes each formula to
        /// ApplyExpressionAt at its position instead of SetFormula2.
        /// </summary>
        internal void DetachFormulasInArea(int row, int column, int rowCount, int columnCount, bool updateNames)
        {
            for (int currentRow = this.cellFormulas2.GetNextRow(row); currentRow != -1 && currentRow < row + rowCount; currentRow = this.cellFormulas2.FindNextRow(currentRow))
            {
                for (int currentColumn = this.cellFormulas2.GetNextColumn(currentRow, column); currentColumn != -1 && currentColumn < column + columnCount; currentColumn = this.cellFormulas2.FindNextColumn(currentRow, currentColumn))
                {
                    FarPoint.CalcEngine.Expression formula = (FarPoint.CalcEngine.Expression)this.cellFormulas2[currentRow, currentColumn];
                    ApplyExpressionAt(currentRow, currentColumn, formula, updateNames);
                }
            }
        }

        /// <summary>
        /// The row counterpart of DetachFormulasInArea: each stored row formula goes to
        /// ApplyExpressionAt with column -1.
        /// </summary>
        internal void DetachRowFormulas(int row, int count, bool updateNames)
        {
            for (int currentRow = this.rowFormulas3.GetNonNullAtOrAfter(row); currentRow != -1 && currentRow < row + count; currentRow = this.rowFormulas3.GetNextNonNull(currentRow))
            {
                FarPoint.CalcEngine.Expression formula = (FarPoint.CalcEngine.Expression)this.rowFormulas3[currentRow];
                ApplyExpressionAt(currentRow, -1, formula, updateNames);
            }
        }
        /// <summary>
        /// The column counterpart: each stored column formula goes to ApplyExpressionAt with row
        /// -1.
        /// </summary>
        internal void DetachColumnFormulas(int column, int count, bool updateNames)
        {
            for (int currentColumn = this.columnFormulas2.GetNonNullAtOrAfter(column); currentColumn != -1 && currentColumn < column + count; currentColumn = this.columnFormulas2.GetNextNonNull(currentColumn))
            {
                FarPoint.CalcEngine.Expression formula = (FarPoint.CalcEngine.Expression)this.columnFormulas2[currentColumn];
                ApplyExpressionAt(-1, currentColumn, formula, updateNames);
            }
        }

        // Names ContainsSubtotalFunction is following at the moment, so a name that refers back
        // to itself is not followed again.
        private System.Collections.Generic.HashSet<string> subtotalNames;

        /// <summary>
        /// Reports whether expression, or any name it reaches, contains a function whose info is a
        /// SubtotalFunctionInfo. Operators, multi-range end points and function arguments are
        /// searched depth first, and names are followed through GetCustomName; references,
        /// constants and other expression types give false. Example: for
        /// 1+(SUM(SUBTOTAL(9,range))), the right operand is unwrapped, SUM is not a subtotal but
        /// its first argument is, so the result is true.
        /// </summary>
        bool ContainsSubtotalFunction(FarPoint.CalcEngine.Expression expression)
        {
            bool result = false;
            while (expression is FarPoint.CalcEngine.ParenthesesExpression)
            {
                var parentheses = (FarPoint.CalcEngine.ParenthesesExpression)expression;
                expression = parentheses.Arg;
            }

            if (expression is FarPoint.CalcEngine.UnaryOperatorExpression)
            {
                var unary = (FarPoint.CalcEngine.UnaryOperatorExpression)expression;
                result = ContainsSubtotalFunction(unary.Arg);
            }
            else if (expression is FarPoint.CalcEngine.BinaryOperatorExpression)
            {
                var binary = (FarPoint.CalcEngine.BinaryOperatorExpression)expression;
                // The || operator stops at the first operand that holds a subtotal.
                result = ContainsSubtotalFunction(binary.Arg0) || ContainsSubtotalFunction(binary.Arg1);
            }
            else if (expression is FarPoint.CalcEngine.MultiRangeExpression)
            {
                var multiRange = (FarPoint.CalcEngine.MultiRangeExpression)expression;
                // A multi-range is searched only through its first and last references.
                result = ContainsSubtotalFunction(multiRange.FirstReference) || ContainsSubtotalFunction(multiRange.LastReference);
            }
            else if (expression is FarPoint.CalcEngine.FunctionExpression)
            {
                var function = (FarPoint.CalcEngine.FunctionExpression)expression;
                result = function.Function is FarPoint.CalcEngine.SubtotalFunctionInfo;
                // The loop body is empty: the increment clause ORs each argument's result into
                // result, and the !result test ends the loop at the first match. A function that
                // is itself a subtotal checks no arguments.
                for (int index = 0; !result && index < function.ArgCount; result |= ContainsSubtotalFunction(function.GetArg(index)), index++) { }
            }
            else if (expression is FarPoint.CalcEngine.NameExpression)
            {
                var name = (FarPoint.CalcEngine.NameExpression)expression;
                // A name is followed through its stored expression. A name already being followed
                // is not followed again.
                if (subtotalNames == null)
                {
                    subtotalNames = new System.Collections.Generic.HashSet<string>();
                }

                // Add returns false for a name already in the set, so a name whose expression
                // reaches itself contributes false at the inner level. Example: for a name X
                // defined as X+1, X is checked once, the inner X is skipped, and the result is
                // false.
                if (subtotalNames.Add(name.Name))
                {
                    try
                    {
                        result = ContainsSubtotalFunction(GetCustomName(name.Name));
                    }
                    finally
                    {
                        // Removing the name in finally lets a later occurrence of the same name be
                        // followed again, even if the search threw.
                        subtotalNames.Remove(name.Name);
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Checks the formula that GetExpression returns for the position; row and column follow
        /// GetExpression's conventions.
        /// </summary>
        bool ContainsSubtotalAt(int row, int column)
        {
            return ContainsSubtotalFunction(GetExpression(row, column));
        }

        /// <summary>
        /// Forwards to EvaluateExpressionWith with the third flag true, which ends in
        /// EvaluateExpression2 with row and column counts of 0.
        /// </summary>
        object EvaluateExpression3(FarPoint.CalcEngine.Expression expression, int row, int column, bool option1, bool option2, CalcNode node)
        {
            return EvaluateExpressionWith(expression, row, column, option1, option2, true, node);
        }

        /// <summary>
        /// Works like EvaluateExpression3, with the third flag true, but passes the caller's
        /// rowCount and columnCount to EvaluateExpression2.
        /// </summary>
        object EvaluateExpressionInRange(FarPoint.CalcEngine.Expression expression, int row, int column, bool option1, bool option2, CalcNode node, int rowCount, int columnCount)
        {
            return EvaluateExpression2(expression, row, column, option1, option2, true, node, rowCount, columnCount);
        }
        /// <summary>
        /// Passes 0 for both counts; a sized evaluation goes through EvaluateExpressionInRange
        /// instead.
        /// </summary>
        object EvaluateExpressionWith(FarPoint.CalcEngine.Expression expression, int row, int column, bool option1, bool option2, bool option3, CalcNode node)
        {
            return EvaluateExpression2(expression, row, column, option1, option2, option3, node, 0, 0);
        }
        #endregion Private or restricted methods.
    }
}
