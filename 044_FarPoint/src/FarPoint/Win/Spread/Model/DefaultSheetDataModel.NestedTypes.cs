/*
 * Rewrites and inspects formula trees for tables on a sheet data model, and collects the formulas
 * that depend on a region or on a table. It also defines nested helper types: a serializable
 * formula record, event argument classes, adapters that expose a model or worksheet block to the
 * calc engine as an array or reference, a name-and-object key, and the shared calculation
 * settings. The expression walkers recurse through parentheses, unary, binary, multi-range and
 * function nodes, and act only at table-reference leaves. Dependency collection walks sparse
 * indexes of cell, row and column formulas, adds the change tracker's results, and for tables
 * keeps only dependents whose expressions really reference the table. CalcSettings holds the
 * case-insensitive name lookups, saved table states and per-table calc objects that these methods
 * share.
 */
namespace FarPoint.Win.Spread.Model
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using FarPoint.CalcEngine;
    using FarPoint.Win;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Text;
    using FarPoint.Win.Spread;
    using System.Globalization;
    using CalcError = FarPoint.CalcEngine.CalcError;

    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IUnionChangeTracker
	{
        #region ITableModelSupport members

        /// <summary>
        /// Rebuilds an expression after a range copy. It returns the same instance when nothing
        /// below it changed, so each caller can detect a change by reference comparison. At a
        /// table-reference leaf, a table whose name is in sourceNames is rebound to the mapped
        /// table, keeping the keyword, the spacing flags and the column bounds. Otherwise, a name
        /// found in targetNames becomes a reference error. sourceNames is checked first, so a name
        /// present in both maps is rebound. Node kinds not listed here, and references to tables in
        /// neither map, are returned unchanged.
        /// </summary>
        Expression ITableModelSupport.AdjustExpressionWhenCopyRange(Expression oldExp, Dictionary<string, ITableRange> sourceNames, Dictionary<string, ITableRange> targetNames)
        {
            Expression v = oldExp;
            if (oldExp is ParenthesesExpression)
            {
                ParenthesesExpression e = (ParenthesesExpression)oldExp;
                // The method is an explicit interface implementation, so recursion has to go
                // through the interface cast.
                Expression p = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(e.Arg, sourceNames, targetNames);
                if (p != e.Arg)
                {
                    v = new ParenthesesExpression(p);
                }
            }
            else if (oldExp is UnaryOperatorExpression)
            {
                UnaryOperatorExpression e = (UnaryOperatorExpression)oldExp;
                Expression p = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(e.Arg, sourceNames, targetNames);
                if (p != e.Arg)
                {
                    v = new UnaryOperatorExpression(e.Operator, p);
                }
            }
            else if (oldExp is BinaryOperatorExpression)
            {
                BinaryOperatorExpression e = (BinaryOperatorExpression)oldExp;
                Expression p0 = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(e.Arg0, sourceNames, targetNames);
                Expression p1 = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(e.Arg1, sourceNames, targetNames);
                // A new node is allocated only when a child changed; otherwise v stays oldExp and
                // the parent's reference check sees no change.
                if (p0 != e.Arg0 || p1 != e.Arg1)
                {
                    v = new BinaryOperatorExpression(e.Operator, p0, p1);
                }
            }
            else if (oldExp is MultiRangeExpression)
            {
                MultiRangeExpression m = (MultiRangeExpression)oldExp;
                Expression p0 = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(m.FirstReference, sourceNames, targetNames);
                Expression p1 = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(m.LastReference, sourceNames, targetNames);
                if (p0 != m.FirstReference || p1 != m.LastReference)
                {
                    v = new MultiRangeExpression(p0, p1);
                }
            }
            else if (oldExp is FunctionExpression)
            {
                FunctionExpression e = (FunctionExpression)oldExp;
                Expression[] args = null;
                // Stops at the first argument that changes and allocates the array then, so
                // unchanged calls allocate nothing.
                for (int i = 0; i < e.ArgCount; i++)
                {
                    Expression p = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(e.GetArg(i), sourceNames, targetNames);
                    if (p != e.GetArg(i))
                    {
                        args = new Expression[e.ArgCount];
                        args[i] = p;
                        break;
                    }
                }
                // Fills every still-empty slot. Example: arguments A, B, C where only B changes
                // gives [null, B', null] after the first loop; this loop sets slot 0 to adjust(A),
                // which is A itself, and slot 2 to adjust(C).
                if (args != null)
                {
                    for (int i = 0; i < e.ArgCount; i++)
                    {
                        if (args[i] == null)
                        {
                            args[i] = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(e.GetArg(i), sourceNames, targetNames);
                        }
                    }
                    // With no resolved function object, the call is rebuilt by name; otherwise it
                    // keeps the same function object.
                    if (e.Function == null)
                    {
                        v = new FunctionExpression(e.FunctionName, args);
                    }
                    else
                    {
                        v = new FunctionExpression(e.Function, args);
                    }
                }
            }
            else if (oldExp is TableReferenceExpression)
            {
                TableReferenceExpression e = (TableReferenceExpression)oldExp;
                // TableData that is not an ITableRange leaves the reference as it is.
                ITableRange t = e.TableData as ITableRange;
                if (t != null)
                {
                    if (sourceNames != null && sourceNames.ContainsKey(t.Name))
                    {
                        ITableRange target = sourceNames[t.Name];
                        v = new TableReferenceExpression(target, e.Keyword, e.HasSpaceAfterFirstKeyword, e.HasSpaceBefore, e.FirstColumnIndex, e.LastColumnIndex);
                    }
                    else if (targetNames != null && targetNames.ContainsKey(t.Name))
                    {
                        v = new ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
                    }
                }
            }
            return v;
        }

        /// <summary>
        /// Returns false when a table placed here would meet a row formula at row, a column formula
        /// at column, or a column formula found by the search from columnEnd - 1 that lies below
        /// columnEnd. A row or column of -1 skips its own check. Example: row 3, column -1 tests
        /// only rowFormulas3[3] and then the column search.
        /// </summary>
        bool ITableModelSupport.VerifyTableCellRangeAndRowOrColumnFormula(int row, int column, int rowEnd, int columnEnd)
        {
            if (row > -1)
            {
                if (this.rowFormulas3[row] != null) return false;
            }

            if (column > -1)
            {
                if (this.columnFormulas2[column] != null) return false;
            }

            // NextNonEmptyColumnFormula returns -1 when none is found. Only an index below
            // columnEnd rejects the range.
            int index = NextNonEmptyColumnFormula(columnEnd - 1);
            if (index > -1 && index < columnEnd)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads return this model's own manager. The setter body is empty, so an assigned value is
        /// not stored.
        /// </summary>
        ITableRangeManager ITableModelSupport.TableRangeManager
        {
            get
            {
                return this.tableRangeManager;
            }
            set
            {
            }
        }

        /// <summary>
        /// Caches one consumer per data column in columnConsumers. A new consumer is anchored at
        /// the top-left cell of the column's data range. The column's DataFormulaProvider is
        /// assigned on every call, so a call with create false for an uncached column sets it to
        /// null.
        /// </summary>
        private TableColumnExpressionConsumer GetOrCreateDataFormulaConsumer(ITableDataColumn column, bool create, ITableRange owner)
        {
            TableColumnExpressionConsumer provider = null;
            if (columnConsumers.ContainsKey(column))
            {
                provider = columnConsumers[column];
            }
            else if (create)
            {
                provider = new TableColumnExpressionConsumer(column.DataFormula, this, TableUtils.TopLeftCell(column.DataCellRange), owner, true);
                columnConsumers.Add(column, provider);
            }
            column.DataFormulaProvider = provider;
            return provider;
        }

        /// <summary>
        /// Always creates the consumer if missing, so the result is non-null.
        /// </summary>
        private TableColumnExpressionConsumer GetDataFormulaConsumer(ITableDataColumn column, ITableRange owner)
        {
            return GetOrCreateDataFormulaConsumer(column, true, owner);
        }

        /// <summary>
        /// Same pattern as the data-formula consumer, but it is cached in columnConsumersCopy and
        /// anchored at the cell just below the data range. On every call it sets
        /// TotalFormulaProvider, to null when the column is uncached and create is false.
        /// </summary>
        private TableColumnExpressionConsumer GetOrCreateTotalFormulaConsumer(ITableDataColumn column, bool create, ITableRange owner)
        {
            TableColumnExpressionConsumer provider = null;
            if (columnConsumersCopy.ContainsKey(column))
            {
                provider = columnConsumersCopy[column];
            }
            else if (create)
            {
                provider = new TableColumnExpressionConsumer(column.TotalFormula, this, TableUtils.CellBelowRange(column.DataCellRange), owner, false);
                columnConsumersCopy.Add(column, provider);
            }
            column.TotalFormulaProvider = provider;
            return provider;
        }

        /// <summary>
        /// Always creates the consumer if missing, so the result is non-null.
        /// </summary>
        private TableColumnExpressionConsumer GetTotalFormulaConsumer(ITableDataColumn column, ITableRange owner)
        {
            return GetOrCreateTotalFormulaConsumer(column, true, owner);
        }

        /// <summary>
        /// Looks the name up in the settings' reserved-name table, which compares names without
        /// regard to case under the current culture. A missing name, or an entry that is not a
        /// table, yields null.
        /// </summary>
        ITableRange ITableModelSupport.GetTable(string TableName)
        {
            return this.calcContext.Lookup[TableName] as ITableRange;
        }

        /// <summary>
        /// Hashtable.Clone is shallow: callers may add or remove entries without touching the
        /// registry, but the table objects themselves are shared.
        /// </summary>
        Hashtable ITableModelSupport.GetAllTableData()
        {
            return this.calcContext.Lookup.Clone() as Hashtable;
        }
        #endregion ITableModelSupport

        #region ISupportFindFormulaDependent members

        /// <summary>
        /// Collects formula dependents for a block. A row or column of -1 means the whole axis,
        /// bounded by rowCount2 or columnCount2; any other negative value matches no branch, and
        /// nothing is collected. Each branch walks formula cells, row formulas, column formulas and
        /// then the change tracker. Example: row 5, rowCount 3, column -1 covers rows 5 to 7 in
        /// every column. It also includes every column formula, since each of those spans the
        /// requested rows.
        /// </summary>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void ISupportFindFormulaDependent.GetDependents(Dictionary<string, FormulaDependentInfos> dependents, int row, int column, int rowCount, int columnCount, bool includeMyCellReferenced, bool includeMyRowReferenced, bool includeMyColumnReferenced, bool includeMyCommonCustomObjectsReferenced)
        {
            if (dependents == null) return;

            // Both a row and a column are given: every walk is clipped to the block.
            if (0 <= row && 0 <= column)
            {
                // The sparse cell index is walked row by row and then column by column. Each
                // lookup returns -1 when exhausted, which ends its loop.
                int r = formulaCellIndex.GetNextRow(row);
                while (r != -1 && r < row + rowCount)
                {
                    int c = formulaCellIndex.GetNextColumn(r, column);
                    while (c != -1 && c < column + columnCount)
                    {
                        // The index may list a position whose calc object comes back null; such
                        // positions are skipped.
                        CellCalc cell = GetCellObject(r, c, false);
                        if (cell != null)
                        {
                            cell.AppendFormulaDependencies(dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectsReferenced);
                        }
                        c = formulaCellIndex.FindNextColumn(r, c);
                    }
                    r = formulaCellIndex.FindNextRow(r);
                }

                int rowIndex = this.rowFormulaIndex.GetNonNullAtOrAfter(row);
                while (rowIndex != -1 && rowIndex < row + rowCount)
                {
                    RowCalc val = GetRowObject(rowIndex, false);
                    if (val != null)
                    {
                        val.CollectFormulaDependents(dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectsReferenced);
                    }
                    rowIndex = this.rowFormulaIndex.GetNextNonNull(rowIndex);
                }

                int colIndex = this.columnFormulaIndex.GetNonNullAtOrAfter(column);
                while (colIndex != -1 && colIndex < column + columnCount)
                {
                    ColumnCalc val = GetColumnObject(colIndex, false);
                    if (val != null)
                    {
                        val.AppendFormulaDependencies(dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectsReferenced);
                    }
                    colIndex = this.columnFormulaIndex.GetNextNonNull(colIndex);
                }
                // The tracker receives the original arguments, including any -1 markers, and
                // applies its own interpretation.
                if (ChangeTracker != null)
                {
                    ChangeTracker.CollectFormulaDependents(row, column, rowCount, columnCount, dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectsReferenced);
                }
            }
            else if (0 <= row && column == -1)
            {
                int r = formulaCellIndex.GetNextRow(row);
                while (r != -1 && r < row + rowCount)
                {
                    int c = formulaCellIndex.GetNextColumn(r, 0);
                    while (c != -1 && c < this.columnCount2)
                    {
                        CellCalc cell = GetCellObject(r, c, false);
                        if (cell != null)
                        {
                            cell.AppendFormulaDependencies(dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectsReferenced);
                        }
                        c = formulaCellIndex.FindNextColumn(r, c);
                    }
                    r = formulaCellIndex.FindNextRow(r);
                }

                int rowIndex = this.rowFormulaIndex.GetNonNullAtOrAfter(row);
                while (rowIndex != -1 && rowIndex < row + rowCount)
                {
                    RowCalc val = GetRowObject(rowIndex, false);
                    if (val != null)
                    {
                        val.CollectFormulaDependents(dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectsReferenced);
                    }
                    rowIndex = this.rowFormulaIndex.GetNextNonNull(rowIndex);
                }

                int colIndex = this.columnFormulaIndex.GetNonNullAtOrAfter(0);
                while (colIndex != -1 && colIndex < this.columnCount2)
                {
                    ColumnCalc val = GetColumnObject(colIndex, false);
                    if (val != null)
                    {
                        val.AppendFormulaDependencies(dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectsReferenced);
                    }
                    colIndex = this.columnFormulaIndex.GetNextNonNull(colIndex);
                }
                if (ChangeTracker != null)
                {
                    ChangeTracker.CollectFormulaDependents(row, column, rowCount, columnCount, dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectsReferenced);
                }
            }
            else if (row == -1 && 0 <= column)
            {
                int r = formulaCellIndex.GetNextRow(0);
                while (r != -1 && r < this.rowCount2)
                {
                    int c = formulaCellIndex.GetNextColumn(r, column);
                    while (c != -1 && c < column + columnCount)
                    {
                        CellCalc cell = GetCellObject(r, c, false);
                        if (cell != null)
                        {
                            cell.AppendFormulaDependencies(dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectsReferenced);
                        }
                        c = formulaCellIndex.FindNextColumn(r, c);
                    }
                    r = formulaCellIndex.FindNextRow(r);
                }

                int colIndex = this.columnFormulaIndex.GetNonNullAtOrAfter(column);
                while (colIndex != -1 && colIndex < column + columnCount)
                {
                    ColumnCalc val = GetColumnObject(colIndex, false);
                    if (val != null)
                    {
                        val.AppendFormulaDependencies(dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectsReferenced);
                    }
                    colIndex = this.columnFormulaIndex.GetNextNonNull(colIndex);
                }

                int rowIndex = this.rowFormulaIndex.GetNonNullAtOrAfter(0);
                while (rowIndex != -1 && rowIndex < this.rowCount2)
                {
                    RowCalc val = GetRowObject(rowIndex, false);
                    if (val != null)
                    {
                        val.CollectFormulaDependents(dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectsReferenced);
                    }
                    rowIndex = this.rowFormulaIndex.GetNextNonNull(rowIndex);
                }

                if (ChangeTracker != null)
                {
                    ChangeTracker.CollectFormulaDependents(row, column, rowCount, columnCount, dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectsReferenced);
                }
            }
            else if (row == -1 && column == -1)
            {
                int r = formulaCellIndex.GetNextRow(0);
                while (r != -1 && r < this.rowCount2)
                {
                    int c = formulaCellIndex.GetNextColumn(r, 0);
                    while (c != -1 && c < this.columnCount2)
                    {
                        CellCalc cell = GetCellObject(r, c, false);
                        if (cell != null)
                        {
                            cell.AppendFormulaDependencies(dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectsReferenced);
                        }
                        c = formulaCellIndex.FindNextColumn(r, c);
                    }
                    r = formulaCellIndex.FindNextRow(r);
                }
                int rowIndex = this.rowFormulaIndex.GetNonNullAtOrAfter(0);
                while (rowIndex != -1 && rowIndex < this.rowCount2)
                {
                    RowCalc val = GetRowObject(rowIndex, false);
                    if (val != null)
                    {
                        val.CollectFormulaDependents(dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectsReferenced);
                    }
                    rowIndex = this.rowFormulaIndex.GetNextNonNull(rowIndex);
                }


                int colIndex = this.columnFormulaIndex.GetNonNullAtOrAfter(0);
                while (colIndex != -1 && colIndex < this.columnCount2)
                {
                    ColumnCalc val = GetColumnObject(colIndex, false);
                    if (val != null)
                    {
                        val.AppendFormulaDependencies(dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectsReferenced);
                    }
                    colIndex = this.columnFormulaIndex.GetNextNonNull(colIndex);
                }
                if (ChangeTracker != null)
                {
                    ChangeTracker.CollectFormulaDependents(row, column, rowCount, columnCount, dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectsReferenced);
                }
            }
        }

        /// <summary>
        /// Collects dependents of a table that belongs to this model. First it gathers every
        /// dependent of the table's data range into a scratch dictionary. Then each candidate is
        /// kept only if its expression references the table, using row and column as the lower and
        /// upper table-column bounds given to IsExpressionReferencingRange. Passing -1 for both
        /// keeps any reference to the table. Results are merged into dependents under each model's
        /// name.
        /// </summary>
        [Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void ISupportFindFormulaDependent.GetDependents(Dictionary<string, FormulaDependentInfos> dependents, string tableName, int row, int column, bool includeMyCellReferenced, bool includeMyRowReferenced, bool includeMyColumnReferenced, bool includeMyCommonCustomObjectNameReferenced)
        {
            if (dependents == null) return;
            if (string.IsNullOrEmpty(tableName)) return;

            ITableRange table = tableRangeManager.Find(tableName);
            // Tables that are unknown or bound to another data source contribute nothing.
            if (table == null || table.DataSource != this) return;

            Dictionary<string, FormulaDependentInfos> infos = new Dictionary<string, FormulaDependentInfos>();
            ((ISupportFindFormulaDependent)this).GetDependents(infos, table.DataRange.Row, table.DataRange.Column, table.DataRange.RowCount, table.DataRange.ColumnCount, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectNameReferenced);
            if (infos != null)
            {
                // Maps sheet names to models. Sheets with empty names are left out, so their
                // dependents are dropped. Names must be unique here, since Dictionary.Add throws
                // on a repeat.
                Dictionary<string, DefaultSheetDataModel> models = new Dictionary<string, DefaultSheetDataModel>();
                foreach (DefaultSheetDataModel model in this.calcContext.Sheets)
                {
                    if (!string.IsNullOrEmpty(model.Name))
                    {
                        models.Add(model.Name, model);
                    }
                }
                foreach (FormulaDependentInfos info in infos.Values)
                {
                    // Candidates whose model name matches no named sheet are skipped.
                    DefaultSheetDataModel dependentSheet = models.ContainsKey(info.ModelName) ? models[info.ModelName] : null;
                    if (dependentSheet != null)
                    {
                        FormulaDependentInfos info2 = FormulaDependentInfos.GetOrCreate(dependents, info.ModelName, true);
                        if (includeMyCellReferenced)
                        {
                            foreach (FormulaDependentInfos.Cell cell in info.DependentCells)
                            {
                                // The expression is re-read from the dependent sheet, and the cell
                                // is kept only if that formula touches the table.
                                if (IsExpressionReferencingRange(dependentSheet.GetExpression(cell.Row, cell.Column), table, row, column))
                                {
                                    info2.AddCell(cell.Row, cell.Column);
                                }
                            }
                        }
                        if (includeMyRowReferenced)
                        {
                            foreach (int rowIndex in info.DependentRows)
                            {
                                // A row formula is read with column -1.
                                if (IsExpressionReferencingRange(dependentSheet.GetExpression(rowIndex, -1), table, row, column))
                                {
                                    info2.AddRow(rowIndex);
                                }
                            }
                        }
                        if (includeMyColumnReferenced)
                        {
                            foreach (int colIndex in info.DependentColumns)
                            {
                                // A column formula is read with row -1.
                                if (IsExpressionReferencingRange(dependentSheet.GetExpression(-1, colIndex), table, row, column))
                                {
                                    info2.AddColumn(colIndex);
                                }
                            }
                        }
                        if (includeMyCommonCustomObjectNameReferenced)
                        {
                            // Each custom object carries one flag per formula. Flags whose formula
                            // does not reference the table are cleared in place in the scratch
                            // array. The object is added only if at least one flag stays set.
                            foreach (System.Collections.Generic.KeyValuePair<IExpressionConsumer, bool[]> pair in info.DependentObjects)
                            {
                                IExpressionConsumer consumer = pair.Key;
                                bool[] dependent = pair.Value;
                                if (consumer != null && dependent != null)
                                {
                                    bool added = false;
                                    for (int i = 0; i < consumer.FormulaCount; i++)
                                    {
                                        if (dependent[i])
                                        {
                                            if (IsExpressionReferencingRange(consumer.ObjectExpressionProvider.GetExpression(consumer, i), table, row, column))
                                            {
                                                added = true;
                                            }
                                            else
                                            {
                                                dependent[i] = false;
                                            }
                                        }
                                    }
                                    if (added)
                                    {
                                        info2.AddObject(consumer, dependent);
                                    }
                                }
                            }
                        }
                    }
                }
                // Workbook-level named formulas are checked only when at least one named sheet
                // exists. Matches are recorded as common names under this model's name.
                if (models.Count > 0)
                {
                    FormulaDependentInfos info2 = FormulaDependentInfos.GetOrCreate(dependents, this.name, true);
                    foreach (DictionaryEntry de in this.calcContext.NamedFormulas)
                    {
                        DefinedName2 customName = (DefinedName2)de.Value;
                        if (IsExpressionReferencingRange(customName.Expression, table, row, column))
                        {
                            info2.AddCommonName(customName.Name);
                        }
                    }
                }
                // Sheet-scoped names are checked on every sheet and recorded as scope names under
                // that sheet's name. An entry is requested for every sheet, whether or not
                // anything matches.
                foreach (DefaultSheetDataModel model in this.calcContext.Sheets)
                {
                    FormulaDependentInfos info2 = FormulaDependentInfos.GetOrCreate(dependents, model.name, true);
                    foreach (DictionaryEntry de in model.modelNameTable)
                    {
                        DefinedName2 customName = (DefinedName2)de.Value;
                        if (IsExpressionReferencingRange(customName.Expression, table, row, column))
                        {
                            info2.AddScopeName(customName.Name);
                        }
                    }
                }
            }
            // Looks up the table's calc object without creating one, so listeners are added only
            // for a table that already has calc state.
            TableDataCalc calc = this.calcContext.GetOrCreateTableCalc(table, false);
            if (calc != null)
            {
                calc.AddListenersToDependentInfos(dependents, includeMyCellReferenced, includeMyRowReferenced, includeMyColumnReferenced, includeMyCommonCustomObjectNameReferenced);
            }
        }

        /// <summary>
        /// Reports whether an expression contains a reference to the given table. With index and
        /// length both -1, any reference to that table matches. Otherwise the reference needs
        /// explicit column bounds overlapping index to length. Example: index 1, length 2 matches a
        /// reference to columns 2 to 4 (2 &lt;= 2 and 4 &gt;= 1), but not one to columns 3 to 4.
        /// Node kinds not handled here return false.
        /// </summary>
        private bool IsExpressionReferencingRange(Expression value, ITableRange table, int index, int length)
        {
            if (value is ParenthesesExpression)
            {
                ParenthesesExpression pe = (ParenthesesExpression)value;
                return IsExpressionReferencingRange(pe.Arg, table, index, length);
            }
            else if (value is UnaryOperatorExpression)
            {
                UnaryOperatorExpression pe = (UnaryOperatorExpression)value;
                return IsExpressionReferencingRange(pe.Arg, table, index, length);
            }
            else if (value is BinaryOperatorExpression)
            {
                BinaryOperatorExpression pe = (BinaryOperatorExpression)value;
                return IsExpressionReferencingRange(pe.Arg0, table, index, length) || IsExpressionReferencingRange(pe.Arg1, table, index, length);
            }
            else if (value is MultiRangeExpression)
            {
                MultiRangeExpression pe = (MultiRangeExpression)value;
                return IsExpressionReferencingRange(pe.FirstReference, table, index, length) || IsExpressionReferencingRange(pe.LastReference, table, index, length);
            }
            else if (value is FunctionExpression)
            {
                FunctionExpression pe = (FunctionExpression)value;
                for (int i = 0; i < pe.ArgCount; i++)
                {
                    // A function matches as soon as any argument matches; if none match, control
                    // falls through to the final false.
                    if (IsExpressionReferencingRange(pe.GetArg(i), table, index, length)) return true;
                }
            }
            else if (value is TableReferenceExpression)
            {
                TableReferenceExpression pe = (TableReferenceExpression)value;
                if (index == -1 && length == -1)
                {
                    return pe.TableData == table;
                }
                else
                {
                    return pe.TableData == table && pe.FirstColumnIndex != -1 && pe.LastColumnIndex != -1 && pe.FirstColumnIndex <= length && !(pe.LastColumnIndex < index);
                }
            }
            return false;
        }

        /// <summary>
        /// Both IFormulaParser members delegate to the model's wrappers with the final flag set to
        /// true.
        /// </summary>
        Expression IFormulaParser.ParseFormula(int row, int column, string formula)
        {
            return ParseFormulaWrapper(row, column, formula, true);
        }

        string IFormulaParser.UnparseFormula(int row, int column, Expression e)
        {
            return UnparseFormulaWrapper(row, column, e, true);
        }

        #endregion ISupportFindFormulaDependent

        #region IFindRowsVisibleStateSupport members

        /// <summary>
        /// The accessors are empty, so handlers are neither stored nor raised.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This interface is not supported anymore.")]
        event RequestRowVisibleStatesEventHandler IReceiveRowsVisibleStateChangedNotificationSupport.RequestRowVisibleStates
        {
            add
            {
            }
            remove
            {
            }
        }

        /// <summary>
        /// Has no effect; the notification is accepted and ignored.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This interface is not supported anymore.")]
        void IReceiveRowsVisibleStateChangedNotificationSupport.InformRowsVisibleStateChanged(IFindRowsVisibleStateSupport visibleStateSupport, List<LinearRange> rows)
        {
        }

        #endregion

        /// <summary>
        /// Internal entry point that forwards to FireChanged with the same block and event type.
        /// </summary>
        internal void RaiseChanged(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type)
        {
            this.FireChanged(row, column, rowCount, columnCount, type);
        }

        /// <summary>
        /// Serializable record of a formula: its text, reference style, array flag with the array's
        /// range, and whether it overrides a row or column formula.
        /// </summary>
        [Serializable]
        internal class FormulaEntry : ISerializable
        {
            internal string formula;
            internal ReferenceStyle referenceStyle;
            internal GrapeCity.CalcEngine.RangeReference rangeReference;
            internal bool isArrayFormula;
            internal bool overrideRowColumnFormula;
            /// <summary>
            /// Shared instance with an empty A1 formula and the override flag set. Its fields are
            /// internal and mutable, so every user sees any change made to it.
            /// </summary>
            internal static FormulaEntry Empty;
            static FormulaEntry()
            {
                Empty = new FormulaEntry(true);
            }

            /// <summary>
            /// Chains to an empty A1 formula, then sets only the override flag.
            /// </summary>
            public FormulaEntry(bool overrideRowColumnFormula)
                : this("", ReferenceStyle.A1)
            {
                this.overrideRowColumnFormula = overrideRowColumnFormula;
            }

            /// <summary>
            /// A plain formula: not an array, with the default range.
            /// </summary>
            public FormulaEntry(string formula, ReferenceStyle referenceStyle)
                : this(formula, referenceStyle, false, default(GrapeCity.CalcEngine.RangeReference))
            {
            }

            public FormulaEntry(string formula, ReferenceStyle referenceStyle, bool isArrayFormula, GrapeCity.CalcEngine.RangeReference range)
            {
                this.isArrayFormula = isArrayFormula;
                this.rangeReference = range;
                this.formula = formula;
                this.referenceStyle = referenceStyle;
            }

            /// <summary>
            /// The range is flattened into four integers. These keys must match the ones read by
            /// the deserialization constructor below.
            /// </summary>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue("formula", this.formula);
                info.AddValue("row", this.rangeReference.Row);
                info.AddValue("col", this.rangeReference.Column);
                info.AddValue("row2", this.rangeReference.Row2);
                info.AddValue("col2", this.rangeReference.Column2);
                info.AddValue("referenceStyle", (int)referenceStyle);
                info.AddValue("isArrayFormula", this.isArrayFormula);
                info.AddValue("overrideRowColumnFormula", this.overrideRowColumnFormula);
            }

            /// <summary>
            /// Deserialization constructor. SerializationInfo throws if any expected key is absent,
            /// so all eight values must have been written.
            /// </summary>
            internal FormulaEntry(SerializationInfo info, StreamingContext context)
            {
                this.formula = info.GetString("formula");
                int row = info.GetInt32("row");
                int col = info.GetInt32("col");
                int row2 = info.GetInt32("row2");
                int col2 = info.GetInt32("col2");
                this.rangeReference = new GrapeCity.CalcEngine.RangeReference(row, col, row2, col2);
                this.referenceStyle = (ReferenceStyle)info.GetInt32("referenceStyle");
                this.isArrayFormula = info.GetBoolean("isArrayFormula");
                this.overrideRowColumnFormula = info.GetBoolean("overrideRowColumnFormula");

            }
        }

        /// <summary>
        /// Cell event data. -1 is accepted for either index, and anything lower throws
        /// ArgumentOutOfRangeException. The constructor takes the column before the row.
        /// </summary>
        public class CellEventArgs : EventArgs
        {
            private int columnIndex;
            private int rowIndex;
            public CellEventArgs(int columnIndex, int rowIndex)
            {
                if (columnIndex < -1) throw new ArgumentOutOfRangeException("columnIndex");
                if (rowIndex < -1) throw new ArgumentOutOfRangeException("rowIndex");
                this.columnIndex = columnIndex;
                this.rowIndex = rowIndex;
            }

            public int ColumnIndex
            {
                get
                {
                    return this.columnIndex;
                }
            }

            public int RowIndex
            {
                get
                {
                    return this.rowIndex;
                }
            }
        }

        /// <summary>
        /// Row event data. -1 is accepted, and anything lower throws ArgumentOutOfRangeException.
        /// </summary>
        public class RowEventArgs : EventArgs
        {
            private int rowIndex;
            public RowEventArgs(int rowIndex)
            {
                if (rowIndex < -1) throw new ArgumentOutOfRangeException("rowIndex");
                this.rowIndex = rowIndex;
            }

            public int RowIndex
            {
                get
                {
                    return this.rowIndex;
                }
            }
        }

        /// <summary>
        /// Presents several arrays as one single-row array. Each source array's cells are laid end
        /// to end in row-major order.
        /// </summary>
        private class ConcreteCalcUnionArray : CalcArray
        {
            CalcArray[] calcs;
            int rowCount;
            int columnCount;

            public ConcreteCalcUnionArray(params CalcArray[] args)
            {
                // The result always has one row. columnCount starts at zero and grows by each
                // argument's cell count.
                this.rowCount = 1;
                this.calcs = args;
                foreach (CalcArray a in this.calcs)
                {
                    this.columnCount += a.ColumnCount * a.RowCount;
                }
            }

            public override int RowCount
            {
                get { return this.rowCount; }
            }

            public override int ColumnCount
            {
                get { return this.columnCount; }
            }

            /// <summary>
            /// Walks the arrays, subtracting each one's cell count until the column falls inside
            /// one, then splits the remainder into row and column. Example: a 2x3 array then a 1x2
            /// array give 8 columns. Column 7 passes the first array's 6 cells, leaving 1 in the
            /// second: GetValue(0, 1). Column 4 maps to GetValue(1, 1) in the first. A row other
            /// than 0 throws, and arrays with no cells are stepped over.
            /// </summary>
            public override object GetValue(int row, int column)
            {
                if (row != 0) throw new ArgumentOutOfRangeException();
                int index = 0;
                int length;
                while (column >= (length = calcs[index].RowCount * calcs[index].ColumnCount))
                {
                    column -= length;
                    index++;
                }
                return this.calcs[index].GetValue(column / calcs[index].ColumnCount, column % calcs[index].ColumnCount);
            }
        }

        /// <summary>
        /// A block exposed as an array with coordinates relative to its origin. Values come from
        /// the worksheet when one is set, otherwise from the model.
        /// </summary>
        internal class ConcreteCalcArray : CalcArray
        {
            GrapeCity.Spreadsheet.WorksheetBase worksheetBase;
            DefaultSheetDataModel model;
            int row;
            int column;
            int rowCount;
            int columnCount;

            public ConcreteCalcArray(DefaultSheetDataModel model, GrapeCity.Spreadsheet.WorksheetBase worksheetBase, int row, int column, int rowCount, int columnCount)
            {
                this.model = model;
                this.worksheetBase = worksheetBase;
                this.row = row;
                this.column = column;
                this.rowCount = rowCount;
                this.columnCount = columnCount;
            }

            public override int RowCount
            {
                get { return this.rowCount; }
            }

            public override int ColumnCount
            {
                get { return this.columnCount; }
            }

            /// <summary>
            /// Offsets relative coordinates by the block origin: for a block at (10, 2),
            /// GetValue(1, 0) reads (11, 2).
            /// </summary>
            public override object GetValue(int row, int column)
            {
                if (worksheetBase == null)
                {
                    return this.model.GetValue((this.row + row), (this.column + column));
                }
                else
                {
                    return worksheetBase.GetValue((this.row + row), (this.column + column));
                }
            }
        }

        /// <summary>
        /// A block reference whose value and subtotal queries take absolute sheet coordinates, not
        /// offsets from Row and Column. Each query reads from the worksheet when one is set,
        /// otherwise from the model.
        /// </summary>
        internal class ConcreteCalcReference : CalcReference
        {
            private DefaultSheetDataModel model;
            private GrapeCity.Spreadsheet.WorksheetBase worksheetBase;
            private int row;
            private int column;
            private int rowCount;
            private int columnCount;

            public ConcreteCalcReference(DefaultSheetDataModel model, GrapeCity.Spreadsheet.WorksheetBase worksheetBase, int row, int column, int rowCount, int columnCount)
            {
                this.model = model;
                this.worksheetBase = worksheetBase;
                this.row = row;
                this.column = column;
                this.rowCount = rowCount;
                this.columnCount = columnCount;
            }

            /// <summary>The worksheet the block lies on; null for a reference read through its model.</summary>
            internal GrapeCity.Spreadsheet.WorksheetBase WorksheetBase
            {
                get { return this.worksheetBase; }
            }

            public override int Row
            {
                get { return this.row; }
            }

            public override int Column
            {
                get { return this.column; }
            }
            public override int RowCount
            {
                get { return this.rowCount; }
            }

            public override int ColumnCount
            {
                get { return this.columnCount; }
            }

            /// <summary>
            /// Unlike ConcreteCalcArray, the coordinates are passed through unchanged.
            /// </summary>
            public override object GetValue(int row, int column)
            {
                if (worksheetBase == null)
                {
                    return this.model.GetValue(row, column);
                }
                else
                {
                    return worksheetBase.GetValue(row, column);
                }
            }

            /// <summary>
            /// The model answers directly. For a worksheet, the cell's expression is tested for a
            /// subtotal.
            /// </summary>
            public override bool IsSubtotal(int row, int column)
            {
                if (worksheetBase == null)
                {
                    return this.model.ContainsSubtotalAt(row, column);
                }
                else
                {
                    return GrapeCity.Spreadsheet.Win.ExpressionUtils.IsSubtotal(worksheetBase.GetExpression(row, column));
                }
            }

            public override CalcReference GetSource()
            {
                // The source always spans the whole model, sized from the model's row and column
                // counts even when a worksheet is attached; without a model, from the worksheet's.
                if (this.model == null)
                {
                    return new ConcreteCalcReference(null, this.worksheetBase, 0, 0, this.worksheetBase.RowCount, this.worksheetBase.ColumnCount);
                }
                return new ConcreteCalcReference(this.model, this.worksheetBase, 0, 0, this.model.RowCount, this.model.ColumnCount);
            }
        }

        /// <summary>
        /// Adapts a reference to an array by turning relative coordinates into the absolute ones
        /// that references expect. Example: a reference at row 4, column 2 maps GetValue(0, 1) to
        /// values.GetValue(4, 3).
        /// </summary>
        internal class ConcreteCalcArrayWrappingReference : CalcArray
        {
            CalcReference values;
            public ConcreteCalcArrayWrappingReference(CalcReference values)
            {
                this.values = values;
            }
            public override int RowCount
            {
                get { return values.RowCount; }
            }

            public override int ColumnCount
            {
                get { return values.ColumnCount; }
            }

            public override object GetValue(int row, int column)
            {
                return values.GetValue(values.Row + row, values.Column + column);
            }
        }

        /// <summary>
        /// Key pairing a name with an object. The name compares with ordinal, case-sensitive string
        /// equality and the object by reference. The hash uses the object's identity hash, which is
        /// 0 for null, so it agrees with that reference equality. Both parts have setters, so
        /// changing either while the key sits in a hashtable makes it unreachable.
        /// </summary>
        internal class NameKey
        {
            private string name;
            private object item;
            public NameKey(string a, object b)
            {
                this.name = a;
                this.item = b;
            }

            public string Name2
            {
                get
                {
                    return this.name;
                }
                set
                {
                    this.name = value;
                }
            }

            public object Value
            {
                get
                {
                    return this.item;
                }
                set
                {
                    this.item = value;
                }
            }

            public override bool Equals(object obj)
            {
                NameKey c = obj as NameKey;
                if (c == null)
                {
                    return false;
                }
                return string.Equals(this.name, c.name) && this.item == c.Value;
            }

            public override int GetHashCode()
            {
                int h = this.name == null ? 0 : this.name.GetHashCode();
                return h ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this.item);
            }
        }

        internal partial class CalcSettings
        {
            /// <summary>
            /// Backs IsSuspended, which stores and returns this flag unchanged.
            /// </summary>
            private bool isCalcEnabled;
            /// <summary>
            /// Registered table names mapped to their tables, compared without regard to case under
            /// the current culture. Exposed as Lookup and read by GetTable and GetAllTableData.
            /// </summary>
            private Hashtable reservedNames = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
            /// <summary>
            /// Snapshots of table range and header and total row visibility, keyed by table, filled
            /// by SaveTableState.
            /// </summary>
            internal Hashtable tableStates = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
            /// <summary>
            /// One TableDataCalc per table, created on demand by GetOrCreateTableCalc.
            /// </summary>
            private Hashtable tableCalcs = new Hashtable();
            internal bool autoRecalc = true;
            /// <summary>
            /// Iteration defaults. The copy constructor carries both to the new settings.
            /// </summary>
            private int maxIterations = 1;
            private double maximumChange = 0.001;
            /// <summary>
            /// Custom functions, workbook-level named formulas and sheet names. All three are
            /// case-insensitive under the current culture and are copied into new tables by the
            /// copy constructor.
            /// </summary>
            internal Hashtable functions = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
            internal Hashtable NamedFormulas = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
            internal Hashtable sheetNames = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
            private ReferenceStyle referenceStyle;
            private bool isDirty;
            private CellCalc cellQueue;
            private CellCalc cellsByColumn;
            private RowCalc rowQueue;
            private RowCalc dirtyRowTail;
            private ColumnCalc columnQueue;
            private ColumnCalc dirtyColumnTail;
            private CellCalc cellHead;
            private CellCalc cellLinksByColumn;
            private RowCalc rowHead;
            private RowCalc rowLinksByColumn;
            private ColumnCalc columnHead;
            private ColumnCalc columnTail;
            private CellCalc cellRefs;
            private CellCalc cellRefsByColumn;
            internal int revision = 0;
            /// <summary>
            /// Models sharing these settings. GetDependents casts each element to
            /// DefaultSheetDataModel, so every entry must be one.
            /// </summary>
            internal ArrayList Sheets = new ArrayList();
            private CalcNode rowRangeCache = null;
            private CalcNode columnRangeCache = null;
            private CalcNode blockHead = null;
            private CalcNode blockTail = null;
            private CalcNode rangeCache = null;
            private CalcNode dependencyCache = null;
            private List<ITableDataColumn> dataColumns = new List<ITableDataColumn>();

            internal Hashtable Lookup
            {
                get
                {
                    return this.reservedNames;
                }
            }

            /// <summary>
            /// Hashtable.Add throws if the table already has a snapshot, so a state can be saved
            /// once until ClearTableStates runs.
            /// </summary>
            internal void SaveTableState(ITableRange range)
            {
                this.tableStates.Add(range, new CellRangeOptions(range.DataRange, range.HeaderRowVisible, range.TotalRowVisible));
            }

            internal void ClearTableStates()
            {
                this.tableStates.Clear();
            }

            /// <summary>
            /// Without a saved snapshot, returns a fresh one built from the table's current range
            /// and visibility.
            /// </summary>
            internal CellRangeOptions GetTableState(ITableRange range)
            {
                if (this.tableStates.ContainsKey(range))
                {
                    return (CellRangeOptions)this.tableStates[range];
                }
                else
                {
                    return new CellRangeOptions(range.DataRange, range.HeaderRowVisible, range.TotalRowVisible);
                }
            }

            internal TableDataCalc GetTableCalc(ITableRange t)
            {
                return GetOrCreateTableCalc(t, true);
            }

            /// <summary>
            /// With create false, a table with no calc object yields null; with create true, the
            /// new calc is cached for later calls.
            /// </summary>
            internal TableDataCalc GetOrCreateTableCalc(ITableRange t, bool create)
            {
                TableDataCalc calc = null;
                if (this.tableCalcs.Contains(t))
                {
                    calc = (TableDataCalc)this.tableCalcs[t];
                }
                else if (create)
                {
                    calc = new TableDataCalc(t);
                    this.tableCalcs.Add(t, calc);
                }
                return calc;
            }

            /// <summary>
            /// Hashtable.Add throws if another table is already registered under the same name,
            /// with case ignored.
            /// </summary>
            internal void RegisterTableName(ITableRange name)
            {
                this.reservedNames.Add(name.Name, name);
            }

            /// <summary>
            /// Removes whatever is registered under that name, not necessarily this table object.
            /// Removing an absent name does nothing.
            /// </summary>
            internal void UnregisterTableName(ITableRange name)
            {
                this.reservedNames.Remove(name.Name);
            }


            internal bool IsSuspended
            {
                get
                {
                    return this.isCalcEnabled;
                }
                set
                {
                    this.isCalcEnabled = value;
                }
            }


            public CalcSettings()
            {
            }

            /// <summary>
            /// Copy constructor: copies the recalc and iteration settings, the dirty flag and the
            /// reference style. Functions, named formulas and sheet names go into new tables with
            /// the same comparer; those tables are new, but their values are shared. Table names,
            /// table states, table calcs, sheets and the calc chains start empty.
            /// </summary>
            public CalcSettings(CalcSettings context)
            {
                autoRecalc = context.autoRecalc;
                functions = new Hashtable(context.functions, StringComparer.Create(CultureInfo.CurrentCulture, true));
                NamedFormulas = new Hashtable(context.NamedFormulas, StringComparer.Create(CultureInfo.CurrentCulture, true));
                isDirty = context.isDirty;
                maximumChange = context.maximumChange;
                maxIterations = context.maxIterations;
                referenceStyle = context.referenceStyle;
                sheetNames = new Hashtable(context.sheetNames, StringComparer.Create(CultureInfo.CurrentCulture, true));
            }
        }
    }
}
