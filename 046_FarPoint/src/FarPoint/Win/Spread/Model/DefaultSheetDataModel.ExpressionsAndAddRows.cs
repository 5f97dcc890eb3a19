using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters;
using FarPoint.CalcEngine;
using System.Data;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents a SheetDataModel class.
    /// </summary>
    public partial class DefaultSheetDataModel : BaseSheetDataModel
        , global::IFormulaParser
        , IArraySupport
        , IChildModelSupport
        , IRangeSupport
        , IExpressionSupport
        , IExpressionSupport2
        , ICalculationSupport
        , IIterationSupport
        , ICustomFunctionSupport
        , ICustomFunctionSupport2
        , ICustomNameSupport3
        , ICustomNameSupport
        , ICustomNameSupport2
        , ISerializable
        , ICanSerializeXml
        , ISerializeSupport
        , ISerializeData
        , IUnboundRowSupport
        , ISuspendFormulaParsing
        , IEditableObjectSupport
        , IDataSourceSupport
        , INameSupport
        , INameSupport2
        , IItemTypeSupport
        , IOptimizedEnumerationSupport3
        , IOptimizedEnumerationSupport2
        , IOptimizedEnumerationSupport
        , IUnboundRowAddNewRowSupport
        , IClearDataSupport
        , IClearFormulasSupport
        , global::IImportState
        , IOptimizedEnumerationSupport5
        , IEnhancedCustomNameSupport2
        , IEnhancedCustomNameSupport
        , IOptimizedEnumerationSupport6
        , IOptimizedEnumerationSupport7
        , IErrorTextSupport
        , IObjectExpressionSupport
        , global::ICellValueQuery
        , ITableModelSupport
        , ISupportFindFormulaDependent
        , IDataSourceSupport1
        , IReceiveRowsVisibleStateChangedNotificationSupport
        , global::IChangeRangeInfo
    {
        #region Members

        // Methods
        internal virtual void SetFormula(int row, int column, string value, bool shouldTranslate1, bool shouldCheckCircular = true
            , bool shouldTranslate2 = false, bool updateCF = true)
        {
            // Row -1 addresses a whole-column formula, so -1 is allowed here; anything lower or at
            // RowCount is rejected.
            if ((row < -1) || (row >= this.RowCount))
            {
                throw new IndexOutOfRangeException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (this.RowCount - 1).ToString()));
            }
            // Column -1 likewise addresses a whole-row formula.
            if (column < -1 || column >= this.ColumnCount)
            {
                throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (this.ColumnCount - 1).ToString()));
            }
            // Row -1 with column -1 would mean every cell of the sheet, which has no formula slot.
            if (row == -1 && column == -1)
            {
                throw new InvalidOperationException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndexForFormula"));
            }
            if (value != null)
            {
                if (value.Length == 0)
                {
                    // An empty formula is stored as null, so "" and null both clear the formula.
                    value = null;
                }
            }
            // A formula equal to the current one returns without parsing, recalculating or raising
            // Changed.
            String old = GetFormula(row, column);
            if (old != value)
            {
                // Null and empty formulas are treated as the same, no action required.
                if (!(old == string.Empty && value == null) && !(old == null && value == string.Empty))
                {
                    // During a batch update the text is only queued with the current reference
                    // style and parsed later, so parse errors surface when the batch is loaded,
                    // not here.
                    if (this.isBatchUpdating)
                    {
                        // Row formula: row given, column -1.
                        if (row != -1 && column == -1)
                        {
                            if (RowFormulas2 == null)
                            {
                                RowFormulas2 = new global::SparseArray2(this.RowCount);
                            }
                            else
                            {
                                // The sparse store only grows here; rows added since it was
                                // created must fit before the index is written.
                                if (RowFormulas2.Length < this.RowCount)
                                {
                                    RowFormulas2.Length = this.RowCount;
                                }
                            }
                            RowFormulas2[row] = new DefaultSheetDataModel.FormulaEntry(value, this.ReferenceStyle);
                        }
                        else if (row == -1 && column != -1)
                        {
                            if (ColumnFormulas2 == null)
                            {
                                ColumnFormulas2 = new global::SparseArray2(this.ColumnCount);
                            }
                            else
                            {
                                if (ColumnFormulas2.Length < this.ColumnCount)
                                {
                                    ColumnFormulas2.Length = this.ColumnCount;
                                }
                            }
                            ColumnFormulas2[column] = new DefaultSheetDataModel.FormulaEntry(value, this.ReferenceStyle);
                        }
                        else if (row != -1 && column != -1)
                        {
                            if (cellFormulaTexts == null)
                            {
                                cellFormulaTexts = new global::SparseMatrix(this.RowCount, this.ColumnCount);
                            }
                            else
                            {
                                if (this.cellFormulaTexts.RowCount < this.RowCount)
                                {
                                    cellFormulaTexts.RowCount = this.RowCount;
                                }
                                if (this.cellFormulaTexts.ColumnCount < this.ColumnCount)
                                {
                                    this.cellFormulaTexts.ColumnCount = this.ColumnCount;
                                }
                            }

                            this.cellFormulaTexts[row, column] = new DefaultSheetDataModel.FormulaEntry(value, this.ReferenceStyle);
                        }
                    }
                    else
                    {
                        // The shared parser carries the source sheet and base table as state; both
                        // are saved so a nested or failing parse cannot leave another sheet's
                        // context behind.
                        INameSupport memento = Parser.LocalSupport.Source;
                        ITableRange mementoTable = Parser.LocalSupport.baseTable;
                        try
                        {
                            Parser.LocalSupport.Source = this;
                            // Structured table references resolve against the table under the
                            // target cell, or none when no table manager exists.
                            Parser.LocalSupport.baseTable = ((ITableModelSupport)this).TableRangeManager != null ? ((ITableModelSupport)this).TableRangeManager.Find(row, column) : null;
                            // parse
                            FarPoint.CalcEngine.Expression exp = Parser.LocalSupport.Parse(value, (0 <= row ? row : 0), (0 <= column ? column : 0), shouldTranslate1,
                                (Hashtable)this.CalcController.functions, (Hashtable)this.CalcController.cells, this.CalcController.sheets,
                                this.CalcController.CellLookup);

                            SetExpression(row, column, exp);
                        }
                        finally
                        {
                            Parser.LocalSupport.Source = memento;
                            Parser.LocalSupport.baseTable = mementoTable;
                        }
                    }
                }
            }
        }


        // Old apis of public
        /// <summary>
        /// This method has been deprecated. Use GetFormula(int, int) to get formula instead.
        /// </summary>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use GetFormula(int, int) to get formula instead.")]
        public virtual FarPoint.CalcEngine.Expression GetExpression(int row, int column)
        {
            FarPoint.CalcEngine.Expression exp = null;
            // A cell formula overrides its row formula, which in turn overrides its column
            // formula.
            if (row >= 0 && column >= 0)
            {
                exp = (FarPoint.CalcEngine.Expression)this.CellExpressions[row, column];
                if (exp == null)
                {
                    if (this.rowFormulas2.Count > 0)
                    {
                        exp = (FarPoint.CalcEngine.Expression)this.rowFormulas2[row];
                    }
                    if (this.columnFormulas2.Count > 0 && exp == null)
                    {
                        exp = (FarPoint.CalcEngine.Expression)this.columnFormulas2[column];
                    }
                }
            }
            else if (row >= 0 && column == -1)
            {
                exp = (FarPoint.CalcEngine.Expression)this.rowFormulas2[row];
            }
            else if (row == -1 && column >= 0)
            {
                exp = (FarPoint.CalcEngine.Expression)this.columnFormulas2[column];
            }
            else
            {
                exp = null;
            }
            return exp;
        }

        /// <summary>
        /// This method has been deprecated. Use SetFormula(int, int, string) to set formula instead.
        /// </summary>
        /// <param name="row">row index</param>
        /// <param name="column">column index</param>
        /// <param name="value">expression value</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use SetFormula(int, int, string) to set formula instead.")]
        public virtual void SetExpression(int row, int column, FarPoint.CalcEngine.Expression value)
        {
            // Custom names are resolved into the expression unless parsing is suspended, as during
            // loading.
            if (!this.formulaParsingSuspended)
            {
                value = Parser.Default.AdjustExpressionByCustomName(value, this);
            }


            // The stored value is still written when unchanged; isChanged only decides whether
            // Changed is raised.
            bool isChanged = true;
            if (row >= 0 && column >= 0)
            {
                // Bounds are checked first because the matrix may be smaller than the sheet, e.g.
                // 0x0 before any cell expression exists.
                if (row < this.CellExpressions.RowCountValue && column < this.CellExpressions.ColumnCountValue
                    && value == (FarPoint.CalcEngine.Expression)this.CellExpressions[row, column])
                {
                    isChanged = false;
                }
                ApplyCellExpression(row, column, value);
            }
            else if (row >= 0 && column == -1)
            {
                if (row < this.rowFormulas2.PopulatedEnd && value == (FarPoint.CalcEngine.Expression)this.rowFormulas2[row])
                {

                    isChanged = false;
                }
                SetRowExpression(row, value);
            }
            else if (row == -1 && column >= 0)
            {
                if (column < this.columnFormulas2.PopulatedEnd && value == (FarPoint.CalcEngine.Expression)this.columnFormulas2[column])
                {
                    isChanged = false;
                }
                SetColumnExpression(column, value);
            }
            // Changes raised by Recalculate are held back and sent together when the saved suspend
            // state is restored.
            bool memento = SuspendFireChanged;
            SuspendFireChanged = true;
            if (CalcController.AutoCalculate)
            {
                this.Recalculate();
            }
            // With parsing suspended, as while loading, no Changed event is raised.
            if (!formulaParsingSuspended && isChanged)
            {
                FireChanged(row, column);
            }
            SuspendFireChanged = memento;
        }


        // Internal methods

        private void ApplyCellExpression(int row, int column, FarPoint.CalcEngine.Expression value)
        {
            // The cell's calc state is created if missing; a null result means nothing is stored.
            global::CellCalc data = GetCellState(row, column, true);
            if (data != null)
            {
                // While columns are inserted, references are rewritten; table header and total
                // rules are skipped so rewritten formulas are kept as they come.
                if (!insertingColumns)
                {
                    ITableRange table = ((ITableModelSupport)this).TableRangeManager != null ? ((ITableModelSupport)this).TableRangeManager.Find(row, column) : null;
                    if (table != null)
                    {
                        // Header cells of a visible header row take no formula unless header
                        // editing is allowed.
                        if (!allowHeaderEdit && table.HeaderRowVisible && row == table.HeaderRowIndex)
                        {
                            value = null;
                        }
                        else if (table.TotalRowVisible && row == table.TotalRowIndex)
                        {
                            // total cells use a different Expression
                            String totalFormula;
                            ITableRange mem = Parser.LocalSupport.baseTable;
                            try
                            {
                                Parser.LocalSupport.baseTable = table;
                                totalFormula = Parser.LocalSupport.Unparse(value, (0 <= row ? row : 0), (0 <= column ? column : 0), CalcController.ReferenceNotation == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                            }
                            finally
                            {
                                Parser.LocalSupport.baseTable = mem;
                            }
                            table.Columns[column - table.FirstColumnIndex].Source.TotalFormula = totalFormula;
                            // Clearing the total formula also clears the value it left in the
                            // cell.
                            if (String.IsNullOrEmpty(totalFormula))
                            {
                                SetValueInternal(row, column, null, false, table);
                            }
                        }
                    }
                }
                StoreCellExpression(row, column, value, data);
            }
        }

        /// <summary>
        /// The old expression is unregistered before the new one is stored and registered, so
        /// dependency links never point at both.
        /// </summary>
        private void StoreCellExpression(int row, int column, FarPoint.CalcEngine.Expression value, global::CellCalc data)
        {
            MarkExpressionWithState(row, column, null, (FarPoint.CalcEngine.Expression)this.CellExpressions[row, column], true, null, data);
            this.CellExpressions[row, column] = value;
            SetFormulaWithTag(row, column, null, value, true, null, null, data);
            CalcSettingsStore.MarkDirtyCell(data);
        }

        private void SetRowExpression(int rowIndex, FarPoint.CalcEngine.Expression value)
        {
            // A row formula may not cover a table header row; this throws before any state
            // changes.
            if (this.tableRangeManager != null)
            {
                List<ITableRange> ls = this.tableRangeManager.Find(rowIndex, -1, 1, -1);
                if (ls != null && ls.Count > 0)
                {
                    foreach (ITableRange t in ls)
                    {
                        if (t.HeaderRowIndex > -1 && t.HeaderRowIndex == rowIndex)
                        {
                            throw new Exception("Can not set row expression");
                        }
                    }
                }
            }

            global::RowCalc data = GetRowState(rowIndex, true);
            if (data != null)
            {
                MarkExpressionWithState(rowIndex, -1, null, (FarPoint.CalcEngine.Expression)this.rowFormulas2[rowIndex], true, null, data);
                this.rowFormulas2[rowIndex] = value;
                SetFormulaWithTag(rowIndex, -1, null, value, true, null, null, data);
                CalcSettingsStore.MarkDirtyRow(data);
            }
        }

        private void SetColumnExpression(int columnIndex, FarPoint.CalcEngine.Expression value)
        {
            if (this.tableRangeManager != null)
            {
                // Any table touching this column blocks a column formula.
                List<ITableRange> ls = this.tableRangeManager.Find(-1, columnIndex, -1, 1);
                if (ls != null && ls.Count > 0)
                {
                    throw new Exception("Can not set column expression");
                }
            }
            global::ColumnCalc data = GetColumnState(columnIndex, true);
            if (data != null)
            {
                MarkExpressionWithState(-1, columnIndex, null, (FarPoint.CalcEngine.Expression)this.columnFormulas2[columnIndex], true, null, data);
                this.columnFormulas2[columnIndex] = value;
                SetFormulaWithTag(-1, columnIndex, null, value, true, null, null, data);
                CalcSettingsStore.MarkDirtyColumn(data);
            }
        }

        /// <summary>
        /// Use this method to share calculations of a spreadsheet
        /// containing formulas with one or more other identical spreadsheets.
        /// </summary>
        /// <param name="model">The model whose controller instance will be used.</param>
        /// <remarks>
        /// This method is designed for sharing calculations between one or more
        /// identical spreadsheets.  It allows you to share or synchronize the
        /// calculation between spreadsheets, which can increase performance
        /// because there is only one calculation for shared spreadsheets.
        /// Use the UnshareCalculations method to unsynchronize the formula
        /// calculations between spreadsheets.
        /// </remarks>
        /// <remarks>Members in the <see cref="Model"/> namespace are not thread-safe.</remarks>
        /// <seealso cref="UnshareCalculations()"/>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ShareCalculations(DefaultSheetDataModel model)
        {
            // Sharing with a model already on the same controller does nothing.
            if (CalcController != model.CalcController)
            {
                // This sheet leaves its current controller before being moved to the target's.
                CalcController.DetachModel(this);


                // The first sheet on the old controller is shared recursively, moving the rest of
                // that controller's sheets too; their table names must not clash with the
                // target's.
                try
                {
                    if (CalcController.sheets.Count > 0)
                    {
                        DefaultSheetDataModel mmm = (DefaultSheetDataModel)CalcController.sheets[0];
                        if (mmm != null)
                        {
                            CheckTableNameConflicts(model.CalcController.CellLookup, mmm.CalcController.CellLookup);
                            mmm.ShareCalculations(model);
                        }

                    }
                }
                catch
                {
                    // A clash leaves this sheet on its old controller, not detached from all.
                    CalcController.AttachModel(this);
                    throw;
                }
                // Functions, names and pending name definitions go to the target controller so
                // formulas here still resolve after the switch.
                model.CalcController.MergeFunctions((Hashtable)this.CalcController.functions);
                model.CalcController.MergeNames((Hashtable)this.CalcController.cells);
                model.CalcController.MergeNameDefinitions((Hashtable)this.CalcController.pendingNames);

                CalcSettingsStore = model.CalcController;
                CalcController.AttachModel(this);

                // During a batch update formulas are reloaded when the batch ends instead.
                if (!this.isBatchUpdating)
                {
                    LoadFormulas(false);
                }
            }

        }

        internal virtual bool FormulaLoadingSuspended
        {
            get { return formulaLoadSuspended; }
        }

        internal virtual void SuspendFormularLoading()
        {
            formulaLoadSuspended = true;
        }

        internal virtual void ResumeFormulaLoading()
        {
            formulaLoadSuspended = false;
        }

        /// <summary>
        /// Both accessors lock this instance, as the MethodImpl attribute on an event does.
        /// </summary>
        internal virtual event EventHandler CalculationUnsharing
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.unsharingHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.unsharingHandler -= value; }
        }

        private void RaiseUnsharing(EventArgs e)
        {
            if (this.unsharingHandler != null)
            {
                // The flag stays set only while handlers run and is cleared even if one throws.
                atTargetFlag = true;
                try
                {
                    this.unsharingHandler(this, e);
                }
                finally
                {
                    atTargetFlag = false;
                }
            }
        }

        private bool AtTargetPosition
        {
            get { return atTargetFlag; }
        }

        internal virtual event EventHandler CalculationUnshared
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.rowsChangedHandlers += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.rowsChangedHandlers -= value; }
        }

        private void RaiseUnshared(EventArgs e)
        {
            if (this.rowsChangedHandlers != null)
            {
                this.rowsChangedHandlers(this, e);
            }
        }

        /// <summary>
        /// Use this method to unconnect shared formulas between spreadsheets.
        /// </summary>
        /// <remarks>
        /// If more than one spreadsheet has been synchronized using calculation ShareCalculations, call this method before you dispose of the spreadsheets,
        /// or they might share calculations even after all the spreadsheets containing formulas have been disposed.
        /// </remarks>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UnshareCalculations()
        {
            UnshareCalculationsInternal();
        }

        internal virtual void UnshareCalculationsInternal()
        {
            // Dependents are notified and expressions invalidated while still attached, so other
            // sheets on the shared controller drop links to this one.
            this.RaiseUnsharing(EventArgs.Empty);
            this.NotifyCellsInRange(0, 0, this.RowCount, this.ColumnCount);
            this.NotifyRowsInRange(0, this.RowCount);
            this.NotifyColumnsInRange(0, this.ColumnCount);
            this.InvalidateExpressions(0, 0, this.RowCount, this.ColumnCount);
            this.RegisterRangeDependents(-1, -1, -1, -1);
            CalcController.RecalculateDependents(this);
            // Remaining sheets are recalculated before detaching, so they no longer read values
            // from this one.
            if (this.CalcController.AutoCalculate)
            {
                this.CalcController.Recalculate2();

            }
            this.CalcController.DetachModel(this);
            // This sheet gets its own fresh controller built from the shared one's settings.
            this.CalcSettingsStore = new DefaultSheetDataModel.CalcSettings(this.CalcController);
            this.CalcController.AttachModel(this);

            this.RaiseUnshared(EventArgs.Empty);
        }

        internal DefaultSheetDataModel.CalcSettings CalcController
        {
            get { return CalcSettingsStore; }
        }

        /// <summary>
        /// Gets or sets the name of the model.
        /// </summary>
        public string Name
        {
            get { return NameInternal; }
            set { NameInternal = value; }
        }

        /// <summary>
        /// Gets or sets the name of the model.
        /// </summary>
        internal virtual string NameInternal
        {
            get { return sheetName; }
            set
            {
                // A null name is rejected; an empty one is allowed.
                if (value == null)
                {
                    throw new ArgumentNullException("value", global::SpreadResources.ResourceStrings2.GetString("RalraNo.NullValue"));
                }
                // A handler refusing the rename by throwing is reported as an ArgumentException on
                // value, with the handler's exception as inner.
                try
                {
                    PropertyChangingEventArgs args = new PropertyChangingEventArgs("Name", value);
                    RaiseNameChanging(args);
                }
                catch (Exception ex)
                {
                    throw new ArgumentException(ex.Message, "value", ex);
                }
                // Setting the current name again raises neither refresh nor NameChanged, though
                // NameChanging already ran.
                if (sheetName != value)
                {
                    sheetName = value;
                    RefreshNameDependents();
                    RaiseNameChanged();
                }
            }
        }

        /// <summary>
        /// After a rename, every cell, row, column and sheet-scope name with calc state is marked
        /// so formulas naming this sheet are relinked.
        /// </summary>
        private void RefreshNameDependents()
        {
            int row = cellBounds.GetNextRowFrom(0);
            while (row != -1 && row < rowCount2)
            {
                int column = cellBounds.GetNextColumn(row, 0);
                while (column != -1 && column < columnCount2)
                {
                    global::CellCalc cell = GetCellState(row, column, false);
                    if (cell != null)
                    {
                        cell.MarkDirtyLinks();
                    }
                    // Iteration stops at -1 or at the sheet size, since the sparse stores can hold
                    // entries past the current counts.
                    column = cellBounds.GetNextColumnAtOrAfter(row, column);
                }
                row = cellBounds.GetNextRow(row);
            }
            int rowIndex = this.dirtyRows.NextIndexInclusive(0);
            while (rowIndex != -1 && rowIndex < rowCount2)
            {
                global::RowCalc rowCalc = GetRowState(rowIndex, false);
                if (rowCalc != null)
                {
                    rowCalc.RecalculateObjects();
                }
                rowIndex = this.dirtyRows.NextNonNullIndexOf(rowIndex);
            }
            int columnIndex = this.columnBounds.NextIndexInclusive(0);
            while (columnIndex != -1 && columnIndex < columnCount2)
            {
                global::ColumnCalc columnCalc = GetColumnState(columnIndex, false);
                if (columnCalc != null)
                {
                    columnCalc.MarkDirtyLinks();
                }
                columnIndex = this.columnBounds.NextNonNullIndexOf(columnIndex);
            }
            if (this.modelScopeNames != null)
            {
                foreach (global::NameDefinition name in this.modelScopeNames.Values)
                {
                    name.InvalidateCustomDependents();
                }
            }
            if (PendingChanges != null)
            {
                PendingChanges.DetachObjects(-1, -1, -1, -1);
            }
            // Pending links are flushed last so all marks above are applied at once.
            CalcController.FlushPendingLinks();
        }

        void IObjectExpressionSupport.UpdateFormulasWhenModelChanged(ISheetDataModel oldModel, ISheetDataModel newModel)
        {
            FarPoint.CalcEngine.Expression expression, updated;
            Parser parser = new Parser();
            foreach (global::DependentFormulaSet set in this.expressionConsumers.Values)
            {
                for (int index = 0; index < set.Consumer.FormulaCount; index++)
                {
                    expression = set.GetExpression(index);
                    if ((object)expression != null)
                    {
                        updated = parser.RebindExternalExpression(expression, oldModel, newModel);
                        // A new expression instance means references changed; the formula is
                        // released, replaced and re-registered in that order so dependencies never
                        // track both.
                        if (!ReferenceEquals(updated, expression))
                        {
                            set.ReleaseFormula(index, true);
                            set.SetExpression(index, updated);
                            set.RegisterFormula(index, true);
                            set.Consumer.NotifyChanged(index, FormulaChangedType.Formula | FormulaChangedType.Data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when the name of the model has changed.
        /// </summary>
        public event EventHandler NameChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.columnsChangedHandlers += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.columnsChangedHandlers -= value; }
        }

        internal void RaiseNameChanged()
        {
            if (this.columnsChangedHandlers != null)
            {
                this.columnsChangedHandlers(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the name of the model is changing.
        /// </summary>
        public event PropertyChangingEventHandler NameChanging
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.nameChangingHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.nameChangingHandler -= value; }
        }

        internal void RaiseNameChanging(PropertyChangingEventArgs e)
        {
            if (this.nameChangingHandler != null)
            {
                this.nameChangingHandler(this, e);
            }
        }

        /// <summary>
        /// Throws when a key is in both tables; an empty or null table never conflicts.
        /// </summary>
        internal void CheckTableNameConflicts(Hashtable names, Hashtable existingNames)
        {
            if (names == null
                || names.Count == 0
                || existingNames == null
                || existingNames.Count == 0)
            {
                return;
            }
            foreach (String s in names.Keys)
            {
                if (existingNames.ContainsKey(s))
                {
                    throw new Exception("Exist table name");
                }
            }
        }

        /// <summary>
        /// This is being used by SpreadIoState.RestoreFormulasIfNeeded()...
        /// </summary>
        /// <returns></returns>
        internal virtual int GetRowFormulaDataLength()
        {
            // Returns -1 when no row formula store exists, as distinct from 0 populated.
            if (this.rowFormulas2 != null)
            {
                return this.rowFormulas2.PopulatedEnd;
            }
            return -1;
        }

        /// <summary>
        /// This is being used by SpreadIoState.RestoreFormulasIfNeeded()...
        /// </summary>
        /// <returns></returns>
        internal virtual int GetColumnFormulaDataLength()
        {
            if (columnFormulas2 != null)
            {
                return this.columnFormulas2.PopulatedEnd;
            }
            return -1;
        }

        internal virtual Hashtable GetCustomFunctions()
        {
            return this.CalcController.functions;
        }


        internal virtual Hashtable GetCustomNames()
        {
            return this.CalcController.cells;
        }


        /// <summary>
        /// Gets or sets the formula or reference style.
        /// </summary>
        [DefaultValue(ReferenceStyle.A1)]
        public ReferenceStyle ReferenceStyle
        {
            get { return ReferenceStyleInternal; }
            set { ReferenceStyleInternal = value; }
        }

        /// <summary>
        /// Gets or sets the formula or reference style.
        /// </summary>
        internal virtual ReferenceStyle ReferenceStyleInternal
        {
            // Reference style belongs to the calc controller, so it is shared by every sheet
            // sharing calculations.
            get { return CalcController.ReferenceNotation; }
            set
            {
                if (value != CalcController.ReferenceNotation)
                {
                    CalcController.ReferenceNotation = value;
                    this.RaiseReferenceStyleChanged();
                }
            }
        }


        /// <summary>
        /// This property enables or disables dynamic calculation of values or values can be calculated at your discretion.
        /// If you set it to false, you must call the Recalculate method to recalculate the formulas.
        /// </summary>
        [DefaultValue(true)]
        public bool AutoCalculation
        {
            get { return AutoCalculationInternal; }
            set { AutoCalculationInternal = value; }
        }

        /// <summary>
        /// This property enables or disables dynamic calculation of values or values can be calculated at your discretion. 
        /// If you set it to false, you must call the Recalculate method to recalculate the formulas.
        /// </summary>
        internal virtual bool AutoCalculationInternal
        {
            get { return CalcController.AutoCalculate; }
            set
            {
                CalcController.AutoCalculate = value;
            }
        }

        /// <summary>
        /// True if iterative calculation is enabled; otherwise, False.
        /// </summary>
        [DefaultValue(false)]
        public bool Iteration
        {
            get { return IterationInternal; }
            set { IterationInternal = value; }
        }

        /// <summary>
        /// True if iterative calculation is enabled; otherwise, False.
        /// </summary>
        internal virtual bool IterationInternal
        {
            // Iteration is stored in the controller's IsBatchUpdate flag.
            get { return CalcController.IsBatchUpdate; }
            set
            {
                CalcController.IsBatchUpdate = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum iterations.
        /// The maximum number of times to iterate when you are calculating formula result. 
        /// The default is 1.
        /// </summary>
        [DefaultValue(1)]
        public int MaximumIterations
        {
            get { return MaximumIterationsInternal; }
            set { MaximumIterationsInternal = value; }
        }

        /// <summary>
        /// Gets or sets the maximum iterations.
        /// </summary>
        internal virtual int MaximumIterationsInternal
        {
            get { return CalcController.MaxIterations; }
            set
            {
                CalcController.MaxIterations = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum change.
        /// The maximum change is the greatest amount of change between the calculation results of all the cells, compared with the previous results. 
        /// The default is 0.001.
        /// </summary>
        [DefaultValue(0.001)]
        public double MaximumChange
        {
            get { return MaximumChangeInternal; }
            set { MaximumChangeInternal = value; }
        }

        /// <summary>
        /// Gets or sets the maximum change.
        /// </summary>
        internal virtual double MaximumChangeInternal
        {
            get { return CalcController.IterationThreshold; }
            set
            {
                CalcController.IterationThreshold = value;
            }
        }

        /// <summary>
        /// True if multiple changed CellRanges should be unioned into a single CellRange when dispatching ChangingEvent and ChangedEvent events; otherwise, False.
        /// The default is True.
        /// </summary>
        [DefaultValue(true)]
        public bool UnionedChangeCellRange
        {
            get { return UnionedChangeCellRangeInternal; }
            set { UnionedChangeCellRangeInternal = value; }
        }

        /// <summary>
        /// True if multiple changed CellRanges should be unioned into a single CellRange when dispatching ChangingEvent and ChangedEvent events; otherwise, False.
        /// </summary>
        internal virtual bool UnionedChangeCellRangeInternal
        {
            get { return changeRangesUnioned; }
            set
            {
                // Turning unioning off first releases any held changes, since suspension only
                // works while unioning is on.
                if (changeRangesUnioned != value)
                {
                    if (!value)
                    {
                        SuspendFireChanged = false;
                    }
                    changeRangesUnioned = value;
                }
            }
        }

        /// <summary>
        /// True if ChangedEvent will fired after all of changes has been finished; otherwise, False.
        /// </summary>
        [DefaultValue(false)]
        internal bool SuspendFireChanged
        {
            get { return IsDataChanging; }
            set
            {
                // Only has effect while unioning is on; otherwise changes fire at once and nothing
                // is held.
                if (changeRangesUnioned && (IsDataChanging != value))
                {
                    IsDataChanging = value;
                    // The IsColumnsChanging guard stops a flush started while one is running; it
                    // is restored even if a handler throws.
                    if (!value && !IsColumnsChanging)
                    {
                        bool mementoRecalcProcessing = IsColumnsChanging;
                        IsColumnsChanging = true;
                        try
                        {
                            this.FireSuspendedChanges();
                        }
                        finally
                        {
                            IsColumnsChanging = mementoRecalcProcessing;
                        }
                    }
                }
            }
        }

        internal void FireSuspendedChanges()
        {
            // One event per event type, covering the union of its ranges.
            foreach (KeyValuePair<SheetDataModelEventType, CellRange> pair in this.eventRanges)
            {
                FireChanged(
                    pair.Value.Row,
                    pair.Value.Column,
                    pair.Value.RowCount,
                    pair.Value.ColumnCount,
                    pair.Key);
            }
            this.eventRanges.Clear();
        }

        internal virtual void AddSuspendedChange(int row, int column, int rowCount, int columnCount, SheetDataModelEventType evType)
        {
            // Ranges of the same type are merged into one bounding range.
            if (this.eventRanges.ContainsKey(evType))
            {
                this.eventRanges[evType].Union(new CellRange(row, column, rowCount, columnCount));
            }
            else
            {
                this.eventRanges.Add(evType, new CellRange(row, column, rowCount, columnCount));
            }
        }
        #endregion

        // Methods

        internal virtual void AddToSuppendFireList(int row, int column, int rowCount, int columnCount, SheetDataModelEventType evType)
        {

        }

        //Members of IColumnModel
        /// <summary>
        /// Adds a column.
        /// <P>When inserting in Visual Studio .NET designer, use InsertColumns method instead.</P>
        /// </summary>
        public void AddColumn()
        {
            AddColumn(this.ColumnCount);
        }

        /// <summary>
        /// Adds a column.
        /// <P>When inserting in Visual Studio .NET designer, use InsertColumns method instead.</P>
        /// </summary>
        /// <param name="column">Index which will be the index of the inserted column.</param>
        public void AddColumn(int column)
        {
            AddColumns(column, 1);
        }

        /// <summary>
        /// Adds a number of rows from a specified column in the spreadsheet.
        /// <P>When inserting in Visual Studio .NET designer, use InsertColumns method instead.</P>
        /// </summary>
        /// <param name="column">Index of the column where the new column(s) will be added.</param>
        /// <param name="count">Number of columns to add.</param>
        public void AddColumns(int column, int count)
        {
            this.AddColumnsInternal(column, count);
        }

        internal virtual void AddColumnsInternal(int columnIndex, int columnCount)
        {
            // The column may equal ColumnCount, which appends at the end.
            if (columnIndex < 0 || columnIndex > this.columnCount2)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            if (columnCount <= 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            try
            {
                // The flag makes data source position changes be ignored during the insert.
                this.isInitialized = true;
                // Dependencies right of the insert point are released before the stores shift, so
                // they can be rebuilt at new positions.
                this.ResetCellsInRange(0, columnIndex, this.rowCount2, this.columnCount2 - columnIndex, true);
                this.ResetColumns(columnIndex, this.columnCount2 - columnIndex, true);
                this.UpdateExpressionStates(0, columnIndex, this.rowCount2, this.columnCount2 - columnIndex, true);
                this.RegisterRangeDependents(-1, columnIndex, -1, this.columnCount2 - columnIndex);
                this.cellValues.InsertColumns(columnIndex, columnCount);
                this.CellExpressions.InsertColumns(columnIndex, columnCount);
                this.columnFormulas2.Insert(columnIndex, columnCount);
                this.cellNotes.InsertColumns(columnIndex, columnCount);
                this.cellErrorTexts.InsertColumns(columnIndex, columnCount);
                this.cellTags.InsertColumns(columnIndex, columnCount);
                this.ColumnBindings.Insert(columnIndex, columnCount);

                // The count is raised only after every per-cell store has shifted.
                this.columnCount2 += columnCount;

                this.CollectRangeCells(0, columnIndex, this.rowCount2, columnCount);
                this.NotifyCellsInRange(0, columnIndex, this.rowCount2, this.columnCount2 - columnIndex);
                this.NotifyColumnsInRange(columnIndex, this.columnCount2 - columnIndex);
                this.InvalidateExpressions(0, columnIndex, this.rowCount2, this.columnCount2 - columnIndex - columnCount);

                // The flag skips table header and total rules while references are rewritten, and
                // is restored if that throws.
                bool value = this.insertingColumns;
                this.insertingColumns = true;
                try
                {
                    DefaultSheetDataModel.CalcSettings mem = this.CalcController;
                    mem.UpdateAllReferences(this, columnIndex, columnCount);
                }
                finally
                {
                    this.insertingColumns = value;
                }

                this.FireChanged(-1, columnIndex, -1, columnCount, SheetDataModelEventType.ColumnsAdded);
                // Spans are refreshed for the last columnCount columns.
                this.RefreshSpans(0, this.columnCount2 - columnCount, this.rowCount2, columnCount);

                if (!this.formulaParsingSuspended && this.CalcController.AutoCalculate)
                {
                    this.Recalculate();
                }
            }
            finally
            {
                this.isInitialized = false;
            }
        }
        #region IDataSourceSupport 

        //Members of IDataSourceSupport
        /// <summary>
        /// Obtains the DataRowView interface for the IListSource for the specified row.
        /// </summary>
        /// <returns>An object that implements the DataRowView interface.</returns>
        /// <param name="row">The row to obtain.</param>
        public DataRowView GetDataRow(int row)
        {
            return GetDataRowInternal(row);
        }

        /// <summary>
        /// Obtains the DataRowView interface for the IListSource for the specified row.
        /// </summary>
        /// <returns>An object that implements the DataRowView interface.</returns>
        /// <param name="row">The row to obtain.</param>
        internal virtual DataRowView GetDataRowInternal(int row)
        {
            // A row past the data view's count returns null, as unbound rows do.
            if (row >= 0 && row < this.RowCount)
            {
                DataView view = GetDataView();
                if (view != null && row < view.Count)
                {
                    return view[row];
                }
            }
            return null;
        }

        /// <summary>
        /// Obtains the IEditableObject
        /// interface for the IList for the specified row.
        /// </summary>
        /// <returns>An object that implements the IEditableObject interface for the spreadsheet.</returns>
        /// <param name="row">The row to obtain.</param>
        public IEditableObject GetItem(int row)
        {
            return GetItemInternal(row);
        }

        /// <summary>
        /// Obtains the IEditableObject
        /// interface for the IList for the specified row.
        /// </summary>
        /// <returns>An object that implements the IEditableObject interface for the spreadsheet.</returns>
        /// <param name="row">The row to obtain.</param>
        internal virtual IEditableObject GetItemInternal(int row)
        {
            if (row >= 0 && row < RowCount)
            {
                // Model rows are mapped to data rows, so sorted or unbound rows are handled; a
                // DataView is tried before a plain list.
                int index = GetDataRowFromModelRow(row);
                DataView view = GetDataView();
                if (view != null && index >= 0 && index < view.Count)
                {
                    return view[index];
                }
                IList list = GetListSource();
                if (list != null && (index >= 0 && index < list.Count))
                {
                    return list[index] as IEditableObject;
                }
            }
            return null;
        }

        #endregion

        #region IUnboundRowSupport
        /// <summary>
        /// Adds unbound rows.
        /// </summary>
        /// <param name="row">An integer indicating where the new rows will be added.</param>
        /// <param name="count">The number of rows added to the spreadsheet.</param>
        public void AddUnboundRows(int row, int count)
        {
            AddRows(row, count, row, false, false);
        }

        /// <summary>
        /// Adds a row to the internal data source.
        /// </summary>
        /// <param name="row">The index of the row.</param>
        /// <param name="autoFillData">True if the added can insert the data into the new row.</param>
        public void AddRowToDataSource(int row, bool autoFillData)
        {
            AddRowToDataSourceInternal(row, autoFillData);
        }

        /// <summary>
        /// Adds a row to the internal data source.
        /// </summary>
        /// <param name="row">The index of the row.</param>
        /// <param name="autoFillData">True if the added can insert the data into the new row.</param>
        internal virtual void AddRowToDataSourceInternal(int row, bool autoFillData)
        {
            // A bound row already has a data source row, so nothing is added.
            if (IsRowBound(row))
            {
                return;
            }
            DataTable table = GetDataTable();
            if (table != null)
            {
                //
                // add this row to the data source
                //
                // The view count before insert tells whether the new row shows in the view; a
                // filter may hide it.
                int count = GetDataView().Count;
                int dataindex = table.Rows.Count;
                DataRow row1 = table.NewRow();

                // initialize the new rows with their default values
                for (int j = 0; j < table.Columns.Count; j++)
                {
                    // Column defaults are copied explicitly except null or DBNull.
                    if (((table.Columns[j].DefaultValue != null)) && (table.Columns[j].DefaultValue != DBNull.Value))
                    {
                        row1[j] = table.Columns[j].DefaultValue;
                    }
                }

                //** logic to fill in parent columns values in this relationsip
                DataRelation relationship = table.ParentRelations[ParentRelationName];
                // In a child relation, key columns take the parent row's values so the new row
                // stays linked.
                if (relationship != null)
                {
                    for (int index = 0; index < relationship.ParentColumns.Length; ++index)
                    {

                        Object parentCol = relationship.ParentColumns.GetValue(index);

                        if (parentCol is DataColumn)
                        {
                            DataColumn parentColumn = (DataColumn)parentCol;

                            if (parentModel is IDataSourceSupport)
                            {
                                int parentRow = ((IDataSourceSupport)parentModel).GetDataRowFromModelRow(ParentRowIndex);
                                Object parentRowValue =
                                    ((IDataSourceSupport)parentModel).GetDataView(true)[parentRow][parentColumn.ColumnName];

                                if (relationship.ChildColumns.GetValue(index) is DataColumn)
                                {
                                    row1[(DataColumn)relationship.ChildColumns.GetValue(index)] = parentRowValue;
                                }
                            }
                        }
                    }

                }

                if (autoFillData)
                {
                    for (int i = 0; i < ColumnCount; i++)
                    {
                        if (IsColumnBound(i))
                        {
                            object value = GetUnboundValue(row, i);
                            int dataColumn = GetDataColumnFromModelColumn(i);
                            DataColumn col = row1.Table.Columns[dataColumn];

                            // Null values and read-only columns are left as initialised; other
                            // values are converted to the column type, which throws if no
                            // conversion exists.
                            if (value != null && !col.ReadOnly)
                            {
                                if (value.GetType() != col.DataType)
                                {
                                    value = Convert.ChangeType(value, col.DataType);
                                }
                                row1[dataColumn] = value;
                            }
                        }
                    }
                }
                addingRow = true;
                try
                {
                    table.Rows.InsertAt(row1, dataindex);
                    // If the view grew the new row maps to the old count, its index at the end of
                    // the view; otherwise it is hidden and the row is just refreshed.
                    if (this.GetDataView().Count > count)
                    {
                        this.RowIndexes[row] = count;
                    }
                    else
                    {
                        ClearRangeContents(row, -1, 1, 1);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // The adding flag and cached data count are reset even when the insert throws.
                    addingRow = false;
                    DataView view = GetDataView();
                    if (view != null)
                    {
                        dataCount = view.Count;
                    }
                }
            }
            else
            {
                IList ds = GetListSource();
                if (ds != null)
                {
                    int oldCount = ds.Count;
                    Type type = ItemType;
                    addingRow = true;


                    // A binding list allowing new items creates the item itself; otherwise a null
                    // goes in for items without properties, or a new ItemType instance, which
                    // needs a parameterless constructor.
                    if (ds is IBindingList && ((IBindingList)ds).AllowNew)
                    {
                        addingRow = true;
                        ((IBindingList)ds).AddNew();

                    }
                    else
                    {
                        if (ItemPropertyCount == 0)
                        {
                            ds.Add(null);
                        }
                        else
                        {
                            object obj = Activator.CreateInstance(type);
                            ds.Add(obj);
                        }
                    }
                    // The new item sits at the old list count.
                    this.RowIndexes[row] = oldCount;
                    this.dataCount = ds.Count;
                }

                if (autoFillData)
                {
                    for (int i = 0; i < ColumnCount; i++)
                    {
                        if (IsColumnBound(i))
                        {
                            object value = GetUnboundValue(row, i);
                            int column = GetDataColumnFromModelColumn(i);
                            int dataindex = GetDataRowFromModelRow(row);
                            object obj = ds[dataindex];
                            // A null item gets a new ItemType instance before properties are set,
                            // when the type has properties.
                            if (obj == null)
                            {
                                Type type = ItemType;
                                if (ItemPropertyCount > 0)
                                {
                                    object obj1 = Activator.CreateInstance(type);
                                    obj = (ds[dataindex] = obj1);
                                }
                            }
                            // Items without properties hold one value, taken only from column 0.
                            if (ItemPropertyCount == 0)
                            {
                                if (i == 0)
                                {
                                    ds[dataindex] = value;
                                }
                            }
                            else
                            {
                                PropertyDescriptorCollection PDcol = GetItemProperties2(ItemType, false);
                                PropertyDescriptor currentDescriptor = PDcol[column];
                                if (value != null && value.GetType() != currentDescriptor.PropertyType)
                                {
                                    // Nullable property types are converted to their underlying
                                    // type, since ChangeType cannot target Nullable.
                                    Type destType = (Nullable.GetUnderlyingType(currentDescriptor.PropertyType) ?? currentDescriptor.PropertyType);
                                    value = Convert.ChangeType(value, destType);
                                }
                                currentDescriptor.SetValue(obj, value);
                            }
                        }
                    }
                }
                addingRow = false;
            }
        }


        /// <summary>
        /// Gets the unbound value.
        /// </summary>
        /// <param name="row">The row .</param>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        public object GetUnboundValue(int row, int column)
        {
            return GetUnboundValueInternal(row, column);
        }

        /// <summary>
        /// Gets the unbound value.
        /// </summary>
        /// <param name="row">The row .</param>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        internal virtual object GetUnboundValueInternal(int row, int column)
        {
            if ((row >= 0 && row < RowCount) &&
                (column >= 0 && column < ColumnCount))
            {
                if (this.cellValues != null)
                {
                    return this.cellValues[row, column];
                }
            }
            return null;
        }

        /// <summary>
        /// Determines if a row is bound.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>true if the specified row is bound; otherwise, false.</returns>
        public bool IsRowBound(int row)
        {
            return IsRowBoundInternal(row);
        }

        /// <summary>
        /// Determines if a row is bound.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>true if the specified row is bound; otherwise, false.</returns>
        internal virtual bool IsRowBoundInternal(int row)
        {
            // A row is bound only with a data source set and a data row index of 0 or more.
            return row >= 0 && row < this.RowIndexes.Count && DataSource != null && (int)this.RowIndexes[(int)row] >= 0;
        }


        #endregion

        //Members of IRowModel

        /// <summary>
        /// Adds a row.
        /// <P>When inserting in Visual Studio .NET designer, use InsertRows method instead.</P>
        /// </summary>
        public void AddRow()
        {
            AddRows(RowCount, 1);
        }

        /// <summary>
        /// Adds a row.
        /// <P>When inserting in Visual Studio .NET designer, use InsertRows method instead.</P>
        /// </summary>
        /// <param name="row">Description that the row will be added.</param>
        public void AddRow(int row)
        {
            AddRows(row, 1);
        }

        /// <summary>
        /// Adds one or more rows.
        /// <P>When inserting in Visual Studio .NET designer, use InsertRows method instead.</P>
        /// </summary>
        /// <param name="row">Index of the row where the new row(s) is added.</param>
        /// <param name="count">Number of new rows to be added.</param>
        public void AddRows(int row, int count)
        {
            AddRowsInternal(row, count);
        }

        #region internal members for ISheetDataModel member implementation

        internal virtual void AddRowsInternal(int rowIndex, int rowCount)
        {
            // The row may equal RowCount, which appends at the end.
            if (rowIndex < 0 || rowIndex > this.rowCount2)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (rowCount <= 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            this.AddRowsCore(rowIndex, rowCount, true);
        }
        private void AddRowsCore(int rowIndex, int rowCount, bool updateBinding)
        {
            this.AddRows(rowIndex, rowCount, rowIndex, updateBinding, true);
        }
        #endregion
        bool IDataSourceSupport1.IgnorePositionChange
        {
            get { return this.isInitialized; }
        }

       
    }
}
