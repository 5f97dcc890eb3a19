/*
 * Turns formula text into calc-engine expressions and stores them per cell, per whole row and per
 * whole column, then links them into the calculation context and recalculates and notifies on
 * change. While formula loading is suspended, the text is kept as raw entries instead. Several
 * sheets can share one CalcSettings context. ShareCalculations and UnshareCalculations move a
 * sheet, and in sharing its peers, between contexts, while the reference style, automatic
 * calculation and iteration settings only read and write that context. With UnionedChangeCellRange
 * on, changes recorded by QueuePendingChange are merged per event type and fired by
 * FireSuspendedChanges when SuspendFireChanged turns false. Column insertion detaches formulas,
 * shifts every per-cell store and rewrites references, and new rows can be pushed into a bound
 * DataTable or list source.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using FarPoint.CalcEngine;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents default sheet data model.
    /// </summary>
    public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IUnionChangeTracker
    {
        /// <summary>
        /// Row -1 with a valid column addresses a whole-column formula, and column -1 with a valid
        /// row a whole-row formula; both -1 is rejected. The text is either kept raw while loading
        /// is suspended or parsed at once and handed to SetExpression. isR1C1 is read only by the
        /// parsing path; a suspended entry records the model's current ReferenceStyle instead.
        /// </summary>
        internal virtual void SetFormula(int row, int column, string formula, bool isR1C1, bool canApplyLocationChange = true, bool isFunction = false, bool recalculate = true)
        {
            // The valid row range is -1 through RowCount - 1; with 5 rows, -1 to 4 pass and 5
            // throws.
            if (row < -1 || row >= RowCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (RowCount - 1).ToString()));
            }
            if (column < -1 || column >= ColumnCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (ColumnCount - 1).ToString()));
            }
            if (row == -1 && column == -1)
            {
                throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.InvalidIndexForFormula"));
            }

            // Empty text is treated as clearing the formula, so "" and null behave the same from
            // here on.
            if (formula != null && formula.Length == 0)
            {
                formula = null;
            }
            // Comparing with the current text avoids reparsing, relinking and firing a change when
            // nothing differs.
            string oldFormula = this.GetFormula(row, column);
            if (oldFormula != formula)
            {
                // "" and null both mean no formula, so moving between them does no work.
                if (!(oldFormula == "" && formula == null) &&
                    !(oldFormula == null && formula == ""))
                {
                    // Nothing is parsed while suspended: a FormulaEntry holding the text goes into
                    // cellFormulas, rowFormulas2 or columnFormulas3. These stores are separate
                    // from the parsed expression stores read by GetExpression.
                    if (this.isSuspended)
                    {
                        // While formulas are being loaded, keep the text so that it is parsed later.
                        if (row != -1 && column == -1)
                        {
                            // The sparse store is created on first use and grown when rows were
                            // added since, so indexing by row stays within its length.
                            if (this.rowFormulas2 == null)
                            {
                                this.rowFormulas2 = new SparseArray2(this.RowCount);
                            }
                            else
                                if (this.rowFormulas2.Length < this.RowCount)
                                {
                                    this.rowFormulas2.Length = this.RowCount;
                                }
                            // A later call for the same row overwrites this entry.
                            this.rowFormulas2[row] = new FormulaEntry(formula, this.ReferenceStyle);
                            return;
                        }
                        if (row == -1 && column != -1)
                        {
                            if (this.columnFormulas3 == null)
                            {
                                this.columnFormulas3 = new SparseArray2(this.ColumnCount);
                            }
                            else
                                if (this.columnFormulas3.Length < this.ColumnCount)
                                {
                                    this.columnFormulas3.Length = this.ColumnCount;
                                }
                            this.columnFormulas3[column] = new FormulaEntry(formula, this.ReferenceStyle);
                            return;
                        }
                        if (row != -1 && column != -1)
                        {
                            // The cell store is grown in each dimension on its own; a 10x4 store
                            // on a 12x6 sheet becomes 12x6 before the write.
                            if (this.cellFormulas == null)
                                this.cellFormulas = new SparseMatrix(this.RowCount, this.ColumnCount);
                            else
                            {
                                if (this.cellFormulas.Rows < this.RowCount)
                                {
                                    this.cellFormulas.Rows = this.RowCount;
                                }
                                if (this.cellFormulas.Columns < this.ColumnCount)
                                {
                                    this.cellFormulas.Columns = this.ColumnCount;
                                }
                            }
                            this.cellFormulas[row, column] = new FormulaEntry(formula, this.ReferenceStyle);
                            return;
                        }
                    }
                    else
                    {
                        // set the current model to parser
                        INameSupport prevLocal = Parser.LocalSupport.Source;
                        // Source and baseTable live on the shared Parser.LocalSupport, so both
                        // previous values are saved and put back in the finally block, even if
                        // parsing throws.
                        ITableRange prevBaseTabel = Parser.LocalSupport.baseTable;
                        Parser.LocalSupport.Source = this;

                        try
                        {
                            // The table holding the target cell, if any, becomes the parser's base
                            // table, so table-relative references in the text resolve against it.
                            Parser.LocalSupport.baseTable = ((ITableModelSupport)this).TableRangeManager != null ? ((ITableModelSupport)this).TableRangeManager.Find(row, column) : null;
                            // A -1 index is parsed as 0, so relative references in a row formula
                            // resolve as if written in column 0, and those in a column formula as
                            // if written in row 0.
                            Expression expression = Parser.LocalSupport.Parse(formula, row >= 0 ? row : 0, column >= 0 ? column : 0, isR1C1, this.calcContext.functions, this.calcContext.NamedFormulas, this.calcContext.Sheets, this.calcContext.Lookup);
                            // SetExpression then stores, links, recalculates and notifies.
                            this.SetExpression(row, column, expression);
                        }
                        finally
                        {
                            // restore the previous model
                            Parser.LocalSupport.Source = prevLocal;
                            Parser.LocalSupport.baseTable = prevBaseTabel;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets an Expression for the specified cell.
        /// </summary>
        /// <param name="row">The row index into the cells collection.</param>
        /// <param name="column">The column index into the cells collection.</param>
        /// <returns>The cell's Expression.</returns>
        [Obsolete("This method has been deprecated. Use GetFormula(int, int) to get formula instead."), EditorBrowsable(EditorBrowsableState.Never)]
        public virtual FarPoint.CalcEngine.Expression GetExpression(int row, int column)
        {
            // A cell expression wins; only when the cell has none is the row expression tried,
            // then the column expression. For cell (3,2) with no own expression but with a row 3
            // and a column 2 expression, the row one is returned. The TotalNonNullCount checks
            // skip those lookups when no row or column expression exists at all. (-1,-1) yields
            // null.
            FarPoint.CalcEngine.Expression result = null;
            if (row >= 0 && column >= 0)
            {
                result = (FarPoint.CalcEngine.Expression)this.cellFormulas2[row, column];
                if ((object)result == null)
                {
                    if (this.rowFormulas3.TotalNonNullCount > 0)
                        result = (FarPoint.CalcEngine.Expression)this.rowFormulas3[row];
                    if (this.columnFormulas2.TotalNonNullCount > 0 && (object)result == null)
                        result = (FarPoint.CalcEngine.Expression)this.columnFormulas2[column];
                }
            }
            // get row formula
            else if (row >= 0 && column == -1)
                result = (FarPoint.CalcEngine.Expression)this.rowFormulas3[row];
            // get column formula
            else if (row == -1 && column >= 0)
                result = (FarPoint.CalcEngine.Expression)this.columnFormulas2[column];
            // get sheet expression
            else
                result = null;

            return result;
        }

        /// <summary>
        /// Sets an Expression for the specified cell.
        /// </summary>
        /// <param name="row">The row index into the cells collection.</param>
        /// <param name="column">The column index into the cells collection.</param>
        /// <param name="value">The Expression to assign to the cell.</param>
        [Obsolete("This method has been deprecated. Use SetFormula(int, int, string) to set formula instead."), EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void SetExpression(int row, int column, FarPoint.CalcEngine.Expression value)
        {
            // Unless bypassDataView is set, the expression is first rewritten by
            // AdjustExpressionByCustomName against this model before it is stored.
            if (!bypassDataView)
            {
                value = Parser.Default.AdjustExpressionByCustomName(value, this);
            }
            // isChanged becomes false only when the new expression is the very object already
            // stored. The bounds checks keep the comparison inside the stores' current size; an
            // index beyond it counts as changed.
            bool isChanged = true;

            // set cell expression
            if (row >= 0 && column >= 0)
            {
                if (row < this.cellFormulas2.RowCount && column < this.cellFormulas2.ColumnCount && (object)value == (object)(FarPoint.CalcEngine.Expression)this.cellFormulas2[row, column]) isChanged = false;
                this.SetCellExpression(row, column, value);
            }
            // set row formula
            else if (row >= 0 && column == -1)
            {
                if (row < this.rowFormulas3.UsedLength && (object)value == (object)(FarPoint.CalcEngine.Expression)this.rowFormulas3[row]) isChanged = false;
                this.SetRowExpression(row, value);
            }
            // set column formula
            else if (row == -1 && column >= 0)
            {
                if (column < this.columnFormulas2.UsedLength && (object)value == (object)(FarPoint.CalcEngine.Expression)this.columnFormulas2[column]) isChanged = false;
                this.SetColumnExpression(column, value);
            }

            // SuspendFireChanged is raised around recalculation and the change notice, then
            // restored. When UnionedChangeCellRange is on and the restored value is false, the
            // setter fires every change queued meanwhile, one union range per event type.
            bool oldSuspendValue = this.SuspendFireChanged;
            this.SuspendFireChanged = true;
            // Every stored expression change recalculates while AutoRecalc is on, and this happens
            // before the change is fired.
            if (this.calcContext.AutoRecalc)
            {
                Recalculate();
            }
            if (!bypassDataView && isChanged)
            {
                this.FireChanged(row, column);
            }
            this.SuspendFireChanged = oldSuspendValue;
        }

        /// <summary>
        /// Table rules apply only while isFormulaParsing is false; AddColumnsInternal sets it
        /// around ShiftReferences. A table header-row cell loses its expression unless
        /// allowHeaderEdit is set. A total-row cell's expression is unparsed with the table as base
        /// table and written to the matching table column's TotalFormula. That column is found by
        /// offset, so column 7 in a table starting at 5 updates table column 2. Nothing is stored
        /// if GetCellObject returns null.
        /// </summary>
        private void SetCellExpression(int row, int column, FarPoint.CalcEngine.Expression expression)
        {
            CellCalc cell = this.GetCellObject(row, column, true);
            if (cell != null)
            {
                if (!this.isFormulaParsing)
                {
                    ITableRange table = ((ITableModelSupport)this).TableRangeManager != null ? ((ITableModelSupport)this).TableRangeManager.Find(row, column) : null;
                    if (table != null)
                    {
                        if (!this.allowHeaderEdit && table.HeaderRowVisible && row == table.HeaderRowIndex)
                        {
                            expression = null;
                        }
                        else if (table.TotalRowVisible && row == table.TotalRowIndex)
                        {
                            string formula;
                            ITableRange prevBaseTabel = Parser.LocalSupport.baseTable;
                            Parser.LocalSupport.baseTable = table;
                            try
                            {
                                formula = Parser.LocalSupport.Unparse(expression, 0 <= row ? row : 0, 0 <= column ? column : 0, this.calcContext.ActiveReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);

                            }
                            finally
                            {
                                Parser.LocalSupport.baseTable = prevBaseTabel;
                            }
                            table.Columns[column - table.FirstColumnIndex].Source.TotalFormula = formula;
                            // just clear the cell if the total formula is empty
                            if (string.IsNullOrEmpty(formula))
                            {
                                // An empty total formula also clears the stored cell value.
                                this.SetCellValue(row, column, null, false, table);
                            }
                        }
                    }
                }
                this.StoreCellExpression(row, column, expression, cell);
            }
        }

        /// <summary>
        /// ApplyExpressionWithValue runs with the old expression read from cellFormulas2 before the
        /// slot is overwritten, since afterwards it can no longer be read. Then the new expression
        /// is stored, attached with SetFormulaWithTarget, and the cell is linked into the calc
        /// context. The row and column versions below follow the same four steps.
        /// </summary>
        private void StoreCellExpression(int row, int column, FarPoint.CalcEngine.Expression expression, CellCalc cell)
        {
            this.ApplyExpressionWithValue(row, column, null, (FarPoint.CalcEngine.Expression)this.cellFormulas2[row, column], true, null, cell);
            this.cellFormulas2[row, column] = expression;
            this.SetFormulaWithTarget(row, column, null, expression, true, null, null, cell);
            this.calcContext.LinkCell(cell);
        }

        /// <summary>
        /// A row formula may not cover a table's header row: any table found for this row whose
        /// HeaderRowIndex equals the row makes the call throw before anything changes.
        /// </summary>
        private void SetRowExpression(int row, FarPoint.CalcEngine.Expression expression)
        {
            if (this.tableRangeManager != null)
            {
                var tableRanges = this.tableRangeManager.Find(row, -1, 1, -1);
                if (tableRanges != null && tableRanges.Count > 0)
                {
                    foreach (ITableRange tableRange in tableRanges)
                    {
                        if (tableRange.HeaderRowIndex > -1 && tableRange.HeaderRowIndex == row)
                        {
                            throw new Exception("Can not set row expression");
                        }
                    }
                }
            }
            RowCalc rowCalc = this.GetRowObject(row, true);
            if (rowCalc != null)
            {
                this.ApplyExpressionWithValue(row, -1, null, (FarPoint.CalcEngine.Expression)this.rowFormulas3[row], true, null, rowCalc);
                this.rowFormulas3[row] = expression;
                this.SetFormulaWithTarget(row, -1, null, expression, true, null, null, rowCalc);
                this.calcContext.LinkRow(rowCalc);
            }
        }

        /// <summary>
        /// Whole-column expressions are refused outright when any table intersects the column.
        /// </summary>
        private void SetColumnExpression(int column, FarPoint.CalcEngine.Expression expression)
        {
            if (this.tableRangeManager != null)
            {
                var tableRanges = this.tableRangeManager.Find(-1, column, -1, 1);
                if (tableRanges != null && tableRanges.Count > 0)
                {
                    throw new Exception("Can not set column expression");
                }
            }
            ColumnCalc columnCalc = this.GetColumnObject(column, true);
            if (columnCalc != null)
            {
                this.ApplyExpressionWithValue(-1, column, null, (FarPoint.CalcEngine.Expression)this.columnFormulas2[column], true, null, columnCalc);
                this.columnFormulas2[column] = expression;
                this.SetFormulaWithTarget(-1, column, null, expression, true, null, null, columnCalc);
                this.calcContext.LinkColumn(columnCalc);
            }
        }

        /// <summary>
        /// Throws on the first key of names that also exists in existingNames; a null or empty
        /// table on either side means no conflict.
        /// </summary>
        internal void CheckTableNameConflicts(Hashtable names, Hashtable existingNames)
        {
            if (names == null || names.Count == 0 || existingNames == null || existingNames.Count == 0)
            {
                return;
            }

            foreach (string name in names.Keys)
            {
                if (existingNames.ContainsKey(name))
                {
                    throw new Exception("Exist table name");
                }
            }
        }

        /// <summary>
        /// Shares the current calculation model with another model.
        /// </summary>
        /// <param name="model">Model to share.</param>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ShareCalculations(DefaultSheetDataModel model)
        {
            // A sheet already on model's context returns at once. Otherwise this sheet leaves its
            // old context and the first sheet still in it is moved recursively, so the whole old
            // context migrates. With A, B and C in one context, A unregisters and moves B, and B
            // moves C; C joins first, then B, then A. Table names are checked for clashes before
            // each move. On any exception this sheet rejoins its old context and the exception
            // propagates.
            if (this.calcContext == model.calcContext)
            {
                return;
            }
            this.calcContext.UnregisterSheet(this);
            try
            {
                if (this.calcContext.Sheets.Count > 0)
                {
                    DefaultSheetDataModel source = (DefaultSheetDataModel)this.calcContext.Sheets[0];
                    if (source != null)
                    {
                        this.CheckTableNameConflicts(model.calcContext.Lookup, source.calcContext.Lookup);
                        source.ShareCalculations(model);
                    }
                }
            }
            catch
            {
                this.calcContext.RegisterSheet(this);
                throw;
            }
            // Functions, missing names and the sheet-name table of the old context are merged into
            // model's context before this sheet adopts it.
            model.calcContext.MergeFunctions(this.calcContext.functions);
            model.calcContext.AddMissingNames(this.calcContext.NamedFormulas);
            model.calcContext.MergeNameTable(this.calcContext.sheetNames);
            this.calcContext = model.CalcController;
            this.calcContext.RegisterSheet(this);
            // Formulas are reloaded against the new context only when loading is not suspended.
            if (!this.isSuspended)
            {
                LoadFormulas(false);
            }
        }

        /// <summary>
        /// A plain flag toggled by the two methods below; they don't nest, so one resume clears any
        /// number of suspends.
        /// </summary>
        internal virtual bool FormulaLoadingSuspended
        {
            get
            {
                return this.formulaLoadPaused;
            }
        }

        internal virtual void SuspendFormularLoading()
        {
            this.formulaLoadPaused = true;
        }

        internal virtual void ResumeFormulaLoading()
        {
            this.formulaLoadPaused = false;
        }

        /// <summary>
        /// The accessors are synchronized, so handlers added and removed from several threads don't
        /// lose updates.
        /// </summary>
        internal virtual event EventHandler TargetPositionChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.changedHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.changedHandler -= value;
            }
        }

        /// <summary>
        /// While the handlers run, isDisposed is true and AtTargetPosition reports it. The finally
        /// block resets it even if a handler throws. With no handlers, the flag is left unchanged.
        /// </summary>
        private void RaiseTargetPositionChanged(EventArgs e)
        {
            if (this.changedHandler != null)
            {
                this.isDisposed = true;
                try
                {
                    this.changedHandler(this, e);
                }
                finally
                {
                    this.isDisposed = false;
                }
            }
        }

        /// <summary>
        /// Indicates whether the target position changed handlers are being invoked.
        /// </summary>
        private bool AtTargetPosition
        {
            get
            {
                return this.isDisposed;
            }
        }

        /// <summary>
        /// Occurs after the calculations have been unshared.
        /// </summary>
        internal virtual event EventHandler CalculationsUnshared
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.calculationsUnsharedHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.calculationsUnsharedHandler -= value;
            }
        }

        /// <summary>
        /// Raised last by UnshareCalculationsInternal, once this sheet already sits in its own
        /// context.
        /// </summary>
        private void RaiseCalculationsUnshared(EventArgs e)
        {
            if (this.calculationsUnsharedHandler != null)
            {
                this.calculationsUnsharedHandler(this, e);
            }
        }

        /// <summary>
        /// Unshare the calculation of DefaultSheetDataModel.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public void UnshareCalculations()
        {
            this.UnshareCalculationsInternal();
        }

        /// <summary>
        /// TargetPositionChanged fires first. While still registered, the sheet marks its cells,
        /// rows and columns dirty, invalidates its expressions and announces the whole sheet as
        /// changed, and the shared context recalculates. Only then does the sheet unregister, get a
        /// new CalcSettings built from the old one, register there alone and raise
        /// CalculationsUnshared.
        /// </summary>
        internal virtual void UnshareCalculationsInternal()
        {
            this.RaiseTargetPositionChanged(System.EventArgs.Empty);
            this.MarkCellsDirty(0, 0, this.RowCount, this.ColumnCount);
            this.MarkRowsDirty(0, this.RowCount);
            this.MarkColumnsDirty(0, this.ColumnCount);
            this.InvalidateExpressionsInRange(0, 0, this.RowCount, this.ColumnCount);
            this.NotifyRangeChanged(-1, -1, -1, -1);
            this.calcContext.RecalculateAll2(this);
            if (this.calcContext.AutoRecalc)
            {
                this.calcContext.Recalculate2();
            }
            this.calcContext.UnregisterSheet(this);
            this.calcContext = new CalcSettings(this.calcContext);
            this.calcContext.RegisterSheet(this);
            this.RaiseCalculationsUnshared(System.EventArgs.Empty);
        }

        /// <summary>
        /// Exposes the context object itself; ShareCalculations compares and adopts it by
        /// reference.
        /// </summary>
        internal CalcSettings CalcController
        {
            get
            {
                return this.calcContext;
            }
        }

        /// <summary>
        /// Gets or sets the name of the sheet.
        /// </summary>
        public string Name
        {
            // A public wrapper; all checks live in NameInternal.
            get
            {
                return this.NameInternal;
            }
            set
            {
                this.NameInternal = value;
            }
        }

        /// <summary>
        /// Null is rejected. NameChanging handlers see the proposed name first and may veto by
        /// throwing. Their exception is wrapped in an ArgumentException with the original as inner
        /// exception, and the name stays unchanged. Only a different value is stored; dependent
        /// formulas are then refreshed and NameChanged is raised, in that order.
        /// </summary>
        internal virtual string NameInternal
        {
            get
            {
                return this.name;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", SpreadResources.Strings.GetString("RalraNo.NullValue"));
                }
                try
                {
                    PropertyChangingEventArgs args = new PropertyChangingEventArgs("Name", value);
                    this.RaiseNameChanging(args);
                }
                catch (Exception exception)
                {
                    throw new ArgumentException("value", exception.Message, exception);
                }
                if (this.name != value)
                {
                    this.name = value;
                    this.RefreshDependentCells();
                    this.RaiseNameChanged();
                }
            }
        }

        /// <summary>
        /// After a rename, each formula that may embed the sheet name is told to refresh: cells
        /// listed in formulaCellIndex row by row, then row formulas in rowFormulaIndex and column
        /// formulas in columnFormulaIndex. Each walk stops at -1 or at the current row or column
        /// count. Defined names then re-prepare their expressions, the change tracker updates the
        /// whole sheet, and the context's links are released last.
        /// </summary>
        private void RefreshDependentCells()
        {
            int row;
            for (int sheetRow = this.formulaCellIndex.GetNextRow(0); sheetRow != -1 && sheetRow < this.rowCount2; sheetRow = this.formulaCellIndex.FindNextRow(sheetRow))
            {
                for (int sheetColumn = this.formulaCellIndex.GetNextColumn(sheetRow, 0); sheetColumn != -1 && sheetColumn < this.columnCount2; sheetColumn = this.formulaCellIndex.FindNextColumn(sheetRow, sheetColumn))
                {
                    CellCalc cell = this.GetCellObject(sheetRow, sheetColumn, false);
                    if (cell != null)
                    {
                        cell.NotifyNodes();
                    }
                }
            }
            row = this.rowFormulaIndex.GetNonNullAtOrAfter(0);
            while (row != -1 && row < this.rowCount2)
            {
                RowCalc rowCalc = this.GetRowObject(row, false);
                if (rowCalc != null)
                {
                    rowCalc.NotifyObjectDependents();
                }
                row = this.rowFormulaIndex.GetNextNonNull(row);
            }
            int column = this.columnFormulaIndex.GetNonNullAtOrAfter(0);
            while (column != -1 && column < this.columnCount2)
            {
                ColumnCalc columnCalc = this.GetColumnObject(column, false);
                if (columnCalc != null)
                {
                    columnCalc.NotifyNodes();
                }
                column = this.columnFormulaIndex.GetNextNonNull(column);
            }
            if (this.modelNameTable != null)
            {
                foreach (DefinedName2 definedName in this.modelNameTable.Values)
                {
                    definedName.PrepareExpressions();
                }
            }
            if (this.ChangeTracker != null)
            {
                this.ChangeTracker.UpdateObjectsInRange(-1, -1, -1, -1);
            }
            this.calcContext.ReleaseLinks();
        }

        /// <summary>
        /// Rebinds the formulas of every expression consumer from oldModel to newModel. A formula
        /// is touched only when RebindExternalExpression returns a different object. Its ranges are
        /// then cleared, the new expression set and external references rebuilt, and the consumer
        /// is told that both formula and data changed, in that order.
        /// </summary>
        void IObjectExpressionSupport.UpdateFormulasWhenModelChanged(ISheetDataModel oldModel, ISheetDataModel newModel)
        {
            Parser parser = new Parser();
            foreach (FormulaManager consumer in this.expressionConsumers.Values)
            {
                for (int i = 0; i < consumer.Consumer.FormulaCount; i++)
                {
                    var expr = consumer.GetExpression(i);
                    if ((object)expr != null)
                    {
                        var newExpr = parser.RebindExternalExpression(expr, oldModel, newModel);
                        if ((object)newExpr != (object)expr)
                        {
                            consumer.ClearFormulaRanges(i, true);
                            consumer.SetExpression(i, newExpr);
                            consumer.RebuildExternalReferences(i, true);
                            consumer.Consumer.NotifyChanged(i, FormulaChangedType.Formula | FormulaChangedType.Data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="P:FarPoint.Win.Spread.SheetView.Name" /> property has changed.
        /// </summary>
        public event EventHandler NameChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Handlers are kept in columnsChangedHandler, which RaiseNameChanged invokes.
                this.columnsChangedHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.columnsChangedHandler -= value;
            }
        }

        internal void RaiseNameChanged()
        {
            if (this.columnsChangedHandler != null)
            {
                this.columnsChangedHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs before the <see cref="P:FarPoint.Win.Spread.SheetView.Name" /> property
        /// value is changed.
        /// </summary>
        public event PropertyChangingEventHandler NameChanging
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.nameChangingHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.nameChangingHandler -= value;
            }
        }

        /// <summary>
        /// Runs the NameChanging handlers synchronously; any exception they throw reaches the
        /// NameInternal setter.
        /// </summary>
        internal void RaiseNameChanging(PropertyChangingEventArgs e)
        {
            if (this.nameChangingHandler != null)
            {
                this.nameChangingHandler(this, e);
            }
        }

        /// <summary>
        /// Returns -1 when no row expression store exists, otherwise its UsedLength.
        /// </summary>
        internal virtual int GetRowFormulaDataLength()
        {
            if (this.rowFormulas3 != null)
                return this.rowFormulas3.UsedLength;
            return -1;
        }

        internal virtual int GetColumnFormulaDataLength()
        {
            if (this.columnFormulas2 != null)
                return this.columnFormulas2.UsedLength;
            return -1;
        }

        /// <summary>
        /// Returns the context's own Hashtable; sheets sharing the context see the same functions,
        /// and changes made through it reach all of them.
        /// </summary>
        internal virtual Hashtable GetCustomFunctions()
        {
            return this.calcContext.functions;
        }

        internal virtual Hashtable GetCustomNames()
        {
            return this.calcContext.NamedFormulas;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the Excel A1 or R1C1 reference style.
        /// </summary>
        [DefaultValue(FarPoint.Win.Spread.Model.ReferenceStyle.A1)]
        public ReferenceStyle ReferenceStyle
        {
            get
            {
                return this.ReferenceStyleInternal;
            }
            set
            {
                this.ReferenceStyleInternal = value;
            }
        }

        /// <summary>
        /// The style lives on the calc context, so every sheet sharing it switches together.
        /// ReferenceStyleChanged is raised only on the sheet whose property was set, and only when
        /// the value differs.
        /// </summary>
        internal virtual ReferenceStyle ReferenceStyleInternal
        {
            get
            {
                return this.calcContext.ActiveReferenceStyle;
            }
            set
            {
                if (value != this.calcContext.ActiveReferenceStyle)
                {
                    this.calcContext.ActiveReferenceStyle = value;
                    this.RaiseReferenceStyleChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates if the formulas are calculated after the value of each cell is changed or not.
        /// </summary>
        [DefaultValue(true)]
        public bool AutoCalculation
        {
            get
            {
                return this.AutoCalculationInternal;
            }
            set
            {
                this.AutoCalculationInternal = value;
            }
        }

        /// <summary>
        /// Passes through to the context's AutoRecalc. SetExpression and AddColumnsInternal
        /// recalculate at once when it is on, and with shared calculations one sheet's setting
        /// applies to all.
        /// </summary>
        internal virtual bool AutoCalculationInternal
        {
            get
            {
                return this.calcContext.AutoRecalc;
            }
            set
            {
                this.calcContext.AutoRecalc = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the calculation is "Iteration Mode" or not.
        /// </summary>
        [DefaultValue(false)]
        public bool Iteration
        {
            get
            {
                return this.IterationInternal;
            }
            set
            {
                this.IterationInternal = value;
            }
        }

        /// <summary>
        /// Stored on the context; this property does no checks of its own.
        /// </summary>
        internal virtual bool IterationInternal
        {
            get
            {
                return this.calcContext.EnableIteration;
            }
            set
            {
                this.calcContext.EnableIteration = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of times to iterate the calculation. This value applies if the Iteration property is true.
        /// </summary>
        [DefaultValue(1)]
        public int MaximumIterations
        {
            get
            {
                return this.MaximumIterationsInternal;
            }
            set
            {
                this.MaximumIterationsInternal = value;
            }
        }

        /// <summary>
        /// Passed straight to the context with no range check here, so zero or negative counts are
        /// not rejected by this property.
        /// </summary>
        internal virtual int MaximumIterationsInternal
        {
            get
            {
                return this.calcContext.MaxIterations;
            }
            set
            {
                this.calcContext.MaxIterations = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum change possible between iterations. This value applies if the Iteration property is true.
        /// </summary>
        [DefaultValue(0.001)]
        public double MaximumChange
        {
            get
            {
                return this.MaximumChangeInternal;
            }
            set
            {
                this.MaximumChangeInternal = value;
            }
        }

        /// <summary>
        /// Passed straight to the context with no range check here.
        /// </summary>
        internal virtual double MaximumChangeInternal
        {
            get
            {
                return this.calcContext.MaximumChange2;
            }
            set
            {
                this.calcContext.MaximumChange2 = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicates whether to change cell of calculation and display cell by Union.
        /// </summary>
        [DefaultValue(true)]
        public bool UnionedChangeCellRange
        {
            get
            {
                return this.UnionedChangeCellRangeInternal;
            }
            set
            {
                this.UnionedChangeCellRangeInternal = value;
            }
        }

        /// <summary>
        /// Turning union off first sets SuspendFireChanged to false while union is still on, which
        /// flushes any queued changes. Done after the flag flip, the setter would ignore the write,
        /// because it does nothing while union is off.
        /// </summary>
        internal virtual bool UnionedChangeCellRangeInternal
        {
            get
            {
                return this.changeRangeUnioned;
            }
            set
            {
                if (this.changeRangeUnioned != value)
                {
                    if (!value)
                        this.SuspendFireChanged = false;
                    this.changeRangeUnioned = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicates whether to suspend firing changed.
        /// </summary>
        [DefaultValue(false)]
        internal bool SuspendFireChanged
        {
            get
            {
                return this.deferFire;
            }
            // Writes are ignored while UnionedChangeCellRange is off. A change to false fires the
            // queued changes unless a flush is already running, so a handler that toggles
            // suspension during the flush does not start a nested one. firingPendingChanges is
            // restored even if firing throws.
            set
            {
                if (this.changeRangeUnioned)
                {
                    if (this.deferFire != value)
                    {
                        this.deferFire = value;
                        if (!value && !this.firingPendingChanges)
                        {
                            bool firing = this.firingPendingChanges;
                            this.firingPendingChanges = true;
                            try
                            {
                                this.FireSuspendedChanges();
                            }
                            finally
                            {
                                this.firingPendingChanges = firing;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fires one FireChanged per event type with its merged range, then empties the queue. For
        /// example, two ranges queued under one type go out as a single event covering their union.
        /// </summary>
        internal void FireSuspendedChanges()
        {
            foreach (KeyValuePair<SheetDataModelEventType, CellRange> range in this.eventRanges)
            {
                this.FireChanged(range.Value.Row, range.Value.Column, range.Value.RowCount, range.Value.ColumnCount, range.Key);
            }
            this.eventRanges.Clear();
        }

        /// <summary>
        /// Keeps at most one range per event type: a further range of a type already queued is
        /// merged into the first with CellRange.UnionWith.
        /// </summary>
        internal virtual void QueuePendingChange(int Row, int Column, int RowCount, int ColumnCount, SheetDataModelEventType eventType)
        {
            if (this.eventRanges.ContainsKey(eventType))
            {
                this.eventRanges[eventType].UnionWith(new CellRange(Row, Column, RowCount, ColumnCount));
                return;
            }

            this.eventRanges.Add(eventType, new CellRange(Row, Column, RowCount, ColumnCount));
        }

        internal virtual void AddToSuppendFireList(int Row, int Column, int RowCount, int ColumnCount, SheetDataModelEventType eventType)
        {

        }

        #region IBaseSheetDataModel methods
        /// <summary>
        /// Adds a column to the end of the collection. 
        /// </summary>
        public void AddColumn()
        {
            // Appending means inserting at index ColumnCount, one past the last column.
            this.AddColumn(this.ColumnCount);
        }

        /// <summary>
        /// Adds a column to the specified position in the collection.
        /// </summary>
        /// <param name="column">Indicates the zero-based column position in the collection to insert the row.</param>
        public void AddColumn(int column)
        {
            this.AddColumns(column, 1);
        }

        /// <summary>
        /// Adds one or more columns to the specified position in the collection.
        /// </summary>
        /// <param name="column">Indicates the zero-based column position in the collection to insert the column.</param>
        /// <param name="count">Indicates the number of columns to add.</param>
        public void AddColumns(int column, int count)
        {
            this.AddColumnsInternal(column, count);
        }

        /// <summary>
        /// column may equal columnCount2 to append; count must be positive. ignorePositionChange
        /// stays true for the whole insertion, is reset in finally, and is read through
        /// IDataSourceSupport1.IgnorePositionChange.
        /// </summary>
        internal virtual void AddColumnsInternal(int column, int count)
        {
            if (column < 0 || column > this.columnCount2)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            if (count <= 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            try
            {
                this.ignorePositionChange = true;
                int startRow = 0;
                // Formulas in every column from the insertion point on are detached while their
                // old positions still hold, before any storage moves.
                this.DetachFormulasInArea(startRow, column, this.rowCount2 - startRow, this.columnCount2 - column, true);
                this.DetachColumnFormulas(column, this.columnCount2 - column, true);
                this.UpdateExpressionsInRange(startRow, column, this.rowCount2 - startRow, this.columnCount2 - column, true);
                this.NotifyRangeChanged(-1, column, -1, this.columnCount2 - column);

                // Each per-cell and per-column store is shifted by the same count, so values,
                // formulas, notes, error texts, tags and bindings stay aligned by column.
                this.cellValues.InsertColumns(column, count);
                this.cellFormulas2.InsertColumns(column, count);
                this.columnFormulas2.InsertRange(column, count);
                this.cellNotes.InsertColumns(column, count);
                this.cellErrorTexts.InsertColumns(column, count);
                this.cellTags.InsertColumns(column, count);
                this.columnBindings.InsertRange(column, count);

                // From here, columnCount2 is the new total. With 10 columns and 2 inserted at 3 it
                // is 12: columns 3 to 11 are marked dirty, 7 columns are invalidated from 3, and
                // ForwardChangeLog covers the last two, 10 and 11.
                this.columnCount2 += count;

                this.NotifyRangeRemoving(0, column, this.rowCount2, count);
                this.MarkCellsDirty(0, column, this.rowCount2, this.columnCount2 - column);
                this.MarkColumnsDirty(column, this.columnCount2 - column);
                this.InvalidateExpressionsInRange(0, column, this.rowCount2, this.columnCount2 - column - count);

                // isFormulaParsing is set while references shift, so SetCellExpression skips its
                // table header and total-row rules. The old value is restored even if shifting
                // throws.
                bool oldVal = this.isFormulaParsing;
                this.isFormulaParsing = true;
                try
                {
                    this.calcContext.ShiftReferences(this, column, count);
                }
                finally
                {
                    this.isFormulaParsing = oldVal;
                }

                FireChanged(-1, column, -1, count, SheetDataModelEventType.ColumnsAdded);
                this.ForwardChangeLog(0, this.columnCount2 - count, this.rowCount2, count);
                // Recalculation follows the insertion only when AutoRecalc is on and
                // bypassDataView is off.
                if (!bypassDataView && this.calcContext.AutoRecalc)
                {
                    this.Recalculate();
                }
            }
            finally
            {
                this.ignorePositionChange = false;
            }
        }
        #endregion

        /// <summary>
        /// Gets a row of data of the underlying data source.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <returns>A <see cref="T:System.Data.DataRowView" />.</returns>
        public DataRowView GetDataRow(int row)
        {
            return this.GetDataRowInternal(row);
        }

        /// <summary>
        /// The row index is used directly as the DataView index, without GetDataRowFromModelRow.
        /// Rows beyond the sheet or the view's count give null, as does having no DataView.
        /// </summary>
        internal virtual DataRowView GetDataRowInternal(int row)
        {
            if (row >= 0 && row < this.RowCount)
            {
                DataView dataView = this.GetDataView();
                if (dataView != null && row < dataView.Count)
                {
                    return dataView[row];
                }
            }
            return null;
        }

        /// <summary>
        /// Gets a specified item of the underlying data source.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <returns>An instance of an object that implements 
        /// <see cref="T:System.ComponentModel.IEditableObject" />.</returns>
        public IEditableObject GetItem(int row)
        {
            return this.GetItemInternal(row);
        }

        /// <summary>
        /// The model row is first mapped to a data row. A DataView is preferred; without one the
        /// list source is used, and a list item that does not implement IEditableObject comes back
        /// null. Out-of-range rows give null.
        /// </summary>
        internal virtual IEditableObject GetItemInternal(int row)
        {
            if (row >= 0 && row < this.RowCount)
            {
                int index = this.GetDataRowFromModelRow(row);

                DataView view = this.GetDataView();
                if (view != null && index >= 0 && index < view.Count)
                {
                    return view[index];
                }
                var list = this.GetListSource();
                if (list != null && index >= 0 && index < list.Count)
                {
                    return list[index] as IEditableObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds unbound rows to the collection.
        /// </summary>
        /// <param name="row">Indicates the unbound row position in the collection to insert the row(s).</param>
        /// <param name="count">Indicates the number of unbound rows to add.</param>
        public void AddUnboundRows(int row, int count)
        {
            // Forwards to the five-argument AddRows overload with false for both flags;
            // AddRowsSilently passes true for the last one.
            this.AddRows(row, count, row, false, false);
        }

        /// <summary>
        /// Adds a row of data to the underlying data source.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="autoFillData">
        /// if set to <c>true</c>, the <see cref="T:FarPoint.Win.Spread.Model.DefaultSheetDataModel" /> will fill the data with the values found in the unbound cells.
        /// </param>
        public void AddRowToDataSource(int row, bool autoFillData)
        {
            AddRowToDataSourceInternal(row, autoFillData);
        }

        /// <summary>
        /// Bound rows are left alone. With a DataTable a new DataRow is filled and appended;
        /// otherwise an item is added to the list source. Once the new item is placed,
        /// rowIndexes[row] points at it, which makes IsRowBound true for the row. isAddingRow is
        /// true while the row is added.
        /// </summary>
        internal virtual void AddRowToDataSourceInternal(int row, bool autoFillData)
        {
            if (IsRowBound(row))
            {
                return;
            }

            System.Data.DataTable dataTable = this.GetDataTable();
            if (dataTable != null)
            {
                this.isAddingRow = true;

                // The view count taken before insertion is compared afterwards to tell whether the
                // new row shows in the view.
                int oldCount = this.GetDataView().Count;
                int newIndex = dataTable.Rows.Count;
                DataRow newRow = dataTable.NewRow();
                // Column defaults are copied explicitly, skipping null and DBNull defaults.
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    if (dataTable.Columns[i].DefaultValue != null && dataTable.Columns[i].DefaultValue != System.DBNull.Value)
                    {
                        newRow[i] = dataTable.Columns[i].DefaultValue;
                    }
                }
                // For a child sheet, the key values of the parent row at ParentRowIndex are read
                // from the parent model's data view and written into the child columns, pairing
                // ParentColumns and ChildColumns by position.
                var relation = dataTable.ParentRelations[this.ParentRelationName];
                if (relation != null)
                {
                    for (int i = 0; i < relation.ParentColumns.Length; i++)
                    {
                        var column = relation.ParentColumns.GetValue(i);
                        if (column is System.Data.DataColumn)
                        {
                            var dc = (DataColumn)column;
                            if (this.parentModel is IDataSourceSupport)
                            {
                                var value = ((IDataSourceSupport)this.parentModel).GetDataView(true)[ParentRowIndex][dc.ColumnName];
                                if (relation.ChildColumns.GetValue(i) is DataColumn)
                                {
                                    newRow[(DataColumn)relation.ChildColumns.GetValue(i)] = value;
                                }
                            }
                        }
                    }
                }

                // autoFillData copies the unbound cell values of bound columns into the new row,
                // skipping null values and read-only columns. A value of another type goes through
                // Convert.ChangeType, which throws when it cannot convert, as with non-numeric
                // text for an int column.
                if (autoFillData)
                {
                    for (int i = 0; i < this.ColumnCount; i++)
                    {
                        if (this.IsColumnBound(i))
                        {
                            object value = this.GetUnboundValue(row, i);
                            int column = this.GetDataColumnFromModelColumn(i);
                            var dataColumn = newRow.Table.Columns[column];
                            if (value != null && !dataColumn.ReadOnly)
                            {
                                if (value.GetType() != dataColumn.DataType)
                                {
                                    value = System.Convert.ChangeType(value, dataColumn.DataType);
                                }
                                newRow[column] = value;
                            }
                        }
                    }
                }

                try
                {
                    // The row goes at Rows.Count, the end of the table. If the view grew, the new
                    // row is taken to sit at the old view count, so a view of 7 rows maps this
                    // model row to data row 7. If the view did not grow, the row's cells are reset
                    // instead.
                    dataTable.Rows.InsertAt(newRow, newIndex);
                    if (this.GetDataView().Count > oldCount)
                    {
                        this.rowIndexes[row] = oldCount;
                    }
                    else
                    {
                        ResetCells(row, -1, 1, 1);
                    }
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // isAddingRow is cleared and the cached item count refreshed whether or not
                    // the insert threw.
                    this.isAddingRow = false;
                    var data = this.GetDataView();
                    if (data != null)
                    {
                        this.cachedItemCount = data.Count;
                    }
                }
            }
            else
            {
                // Non Data Source
                var list = this.GetListSource();
                if (list != null)
                {
                    int oldCount = list.Count;
                    Type type = this.ItemType;
                    this.isAddingRow = true;

                    // A binding list that allows new items creates the item itself. Otherwise null
                    // is added when the item type has no properties, or else a new instance from
                    // the parameterless constructor.
                    if (list is IBindingList && ((System.ComponentModel.IBindingList)list).AllowNew)
                    {
                        ((System.ComponentModel.IBindingList)list).AddNew();
                    }
                    else
                    {
                        if (this.ItemPropertyCount == 0)
                        {
                            list.Add(null);
                        }
                        else
                        {
                            object val = Activator.CreateInstance(type);
                            list.Add(val);
                        }
                    }

                    // The item is taken to sit at the old end of the list, so with 4 items the
                    // model row maps to index 4.
                    this.rowIndexes[row] = oldCount;
                    this.cachedItemCount = list.Count;
                }

                if (autoFillData)
                {
                    for (int j = 0; j < this.ColumnCount; j++)
                    {
                        if (this.IsColumnBound(j))
                        {
                            object value = this.GetUnboundValue(row, j);
                            int column = this.GetDataColumnFromModelColumn(j);
                            int rowIndex = this.GetDataRowFromModelRow(row);
                            object val = list[rowIndex];
                            // When the item type has properties, a null slot is first replaced by
                            // a fresh instance, so SetValue has an object to write into.
                            if (val == null)
                            {
                                Type type = this.ItemType;
                                if (this.ItemPropertyCount > 0)
                                {
                                    object val2 = Activator.CreateInstance(type);
                                    val = list[rowIndex] = val2;
                                }
                            }
                            // With no item properties the list holds bare values, so only column
                            // 0's value is written, as the item itself.
                            if (this.ItemPropertyCount == 0)
                            {
                                if (j == 0)
                                {
                                    list[rowIndex] = value;
                                }
                            }
                            else
                            {
                                var items = this.GetItemProperties2(this.ItemType, false);
                                var propdesc = items[column];
                                // Nullable property types convert to their underlying type: the
                                // string "5" for an int? property becomes the int 5 before
                                // SetValue.
                                if (value != null && value.GetType() != propdesc.PropertyType)
                                {
                                    Type propType = Nullable.GetUnderlyingType(propdesc.PropertyType) ?? propdesc.PropertyType;
                                    value = Convert.ChangeType(value, propType);
                                }
                                propdesc.SetValue(val, value);
                            }
                        }
                    }
                }

                this.isAddingRow = false;
            }
        }

        /// <summary>
        /// Gets the specified unbound value.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns>An unboundd value.</returns>
        public object GetUnboundValue(int row, int column)
        {
            return this.GetUnboundValueInternal(row, column);
        }

        /// <summary>
        /// Reads the unbound cell store; any index outside the sheet gives null.
        /// </summary>
        internal virtual object GetUnboundValueInternal(int row, int column)
        {
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount && this.cellValues != null)
            {
                return this.cellValues[row, column];
            }
            return null;
        }

        /// <summary>
        /// Gets a value indicating whether the specified <see cref="T:FarPoint.Win.Spread.Row" /> is bound to a data source.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <returns>true if the specified <see cref="T:FarPoint.Win.Spread.Row" /> is bound to the data source; false if the specified <see cref="T:FarPoint.Win.Spread.Row" /> is unbound from the data source.</returns>
        public bool IsRowBound(int row)
        {
            return this.IsRowBoundInternal(row);
        }

        /// <summary>
        /// A row counts as bound only with a data source set and a non-negative rowIndexes entry.
        /// Negative entries and rows beyond rowIndexes count as unbound.
        /// </summary>
        internal virtual bool IsRowBoundInternal(int row)
        {
            return row >= 0 && row < this.rowIndexes.Count && this.DataSource != null && ((int)this.rowIndexes[row] >= 0);
        }

        #region IUnboundRowSupport methods

        /// <summary>
        /// Adds the row.
        /// </summary>
        public void AddRow()
        {
            // Appends by inserting at RowCount.
            this.AddRows(RowCount, 1);
        }

        /// <summary>
        /// Adds a row to the specified position in the collection.
        /// </summary>
        /// <param name="row">The index to insert the row.</param>
        public void AddRow(int row)
        {
            this.AddRows(row, 1);
        }

        /// <summary>
        /// Adds one or more rows to the specified position in the collection.
        /// </summary>
        /// <param name="row">Indicates the zero-based row position in the collection to insert the row(s).</param>
        /// <param name="count">Indicates the number of rows to add.</param>
        public void AddRows(int row, int count)
        {
            this.AddRowsInternal(row, count);
        }

        /// <summary>
        /// row may equal rowCount2 to append; count must be positive.
        /// </summary>
        internal virtual void AddRowsInternal(int row, int count)
        {
            if (row < 0 || row > this.rowCount2)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (count <= 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            this.AddRowsSilently(row, count, true);
        }

        private void AddRowsSilently(int row, int count, bool flag)
        {
            this.AddRows(row, count, row, flag, true);
        }
        #endregion

        /// <summary>
        /// Reports true while AddColumnsInternal is running.
        /// </summary>
        bool IDataSourceSupport1.IgnorePositionChange
        {
            get
            {
                return this.ignorePositionChange;
            }
        }
    }
}
