/*
 * Connects the worksheet data model to the spreadsheet engine's worksheet (`_worksheet`) and its
 * workbook name collection. It covers recalculation, custom function registration through
 * `functionResolver`, and named formulas at workbook scope (lookup scope null) and sheet scope
 * (lookup scope `_worksheet`), including their comments, renames and enumeration. It also computes
 * aggregates by building `SUBTOTAL` formulas, and answers `ICellValueQuery` content checks by
 * delegating to the worksheet. Name edits that succeed raise `RaiseCustomNameChanged` with the
 * matching action. While `parsingSuspended` is set, the string-based add methods queue names
 * through `AddImportCustomName` instead of parsing them.
 */
namespace FarPoint.Win.Spread.Model
{
	using GrapeCity.Spreadsheet;
	using GrapeCity.Spreadsheet.Win;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Text;
    using FarPoint.Win.Spread.Design;
    using GrapeCity.CalcEngine;

    internal partial class WorksheetDataModel : DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport, IDataSourceSupport1, ICellValueQuery, ITableModelSupport, ISuspendFormulaParsing, IExpressionSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISupportFindFormulaDependent, IObjectExpressionSupport, IOptimizedEnumerationSupport7, System.Runtime.Serialization.IDeserializationCallback, ISpreadDataSerializer, IRangeFormulaSetter, IModelChangeNotifier
    {
        #region Model
        #region Common Methods
        /// <summary>
        /// Recalculates the sheet without a full rebuild. When a bound `DataView` with a table
        /// exists, it saves the `performEndEdit` and `ignoreListChange` flags and switches them off
        /// and on respectively. It then creates a fresh `rowsSuspendedEndEditing` list before
        /// calling Calculate and ends edits on the listed rows afterward. Finally it restores every
        /// flag it changed, so callers see the same flag state before and after.
        /// </summary>
        internal override void RecalculateInternal(bool notifyUI)
        {
            DataView dataView = GetDataView();
            if (dataView != null && dataView.Table != null)
            {
                bool oldPerfomEndEdit = performEndEdit;
                bool oldingore = ignoreListChange;
                performEndEdit = false;
                // The list must exist before Calculate runs, because it is read right after
                // Calculate to decide which data view rows get EndEdit.
                this.rowsSuspendedEndEditing = new System.Collections.Generic.List<int>();
                ignoreListChange = true;
                _worksheet.Calculate(false, notifyUI);
                bool oldAutoCalculate = AutoCalculation;
                // AutoCalculation stays off while the collected rows end their edits, and is set
                // back to its saved value right after the loop.
                AutoCalculation = false;
                foreach (int i in this.rowsSuspendedEndEditing)
                {
                    dataView[i].EndEdit();
                }
                // Setting the list back to null leaves no pending row list once the calculation
                // pass is over.
                this.rowsSuspendedEndEditing = null;
                AutoCalculation = oldAutoCalculate;
                ignoreListChange = oldingore;
                performEndEdit = oldPerfomEndEdit;
            }
            else
            {
                // Unbound or table-less models just calculate; no edit or list-change flags are
                // touched.
                _worksheet.Calculate(false, notifyUI);
            }

        }

        /// <summary>
        /// Unlike RecalculateInternal, passes true as the first argument and always passes true for
        /// UI notification.
        /// </summary>
        internal override void RecalculateAllInternal()
        {
            _worksheet.Calculate(true, true);
        }

        /// <summary>
        /// Wraps the legacy `FunctionInfo` in a `FunctionInfoAdapter`, so the resolver stores
        /// engine `Function` objects only. GetCustomFunctionInternal unwraps the adapter again on
        /// lookup.
        /// </summary>
        internal override void AddCustomFunctionInternal(FarPoint.CalcEngine.FunctionInfo functionInfo)
        {
            functionResolver.AddFunction(new FunctionInfoAdapter(functionInfo));
        }

        /// <summary>
        /// Registers an engine function as is. It is not an adapter, so
        /// GetCustomFunctionInternal(name) returns null for it even though the resolver knows it.
        /// </summary>
        public void AddCustomFunction(Function function)
        {
            functionResolver.AddFunction(function);
        }

        internal override void RemoveCustomFunctionInternal(string name)
        {
            functionResolver.RemoveFunction(name);
        }

        internal override void ClearCustomFunctionsInternal()
        {
            functionResolver.ClearFunctions();
        }

        internal override FarPoint.CalcEngine.FunctionInfo GetCustomFunctionInternal(string name)
        {

            // Resolves the name through the resolver and hands the result to the static overload
            // for unwrapping.
            return GetCustomFunctionInternal(functionResolver.Resolve(name));
        }

        /// <summary>
        /// Returns the wrapped `FunctionInfo` only for adapters. A null function, or any other
        /// `Function` type, yields null.
        /// </summary>
        internal static FarPoint.CalcEngine.FunctionInfo GetCustomFunctionInternal(Function function)
        {
            if (function != null)
            {
                FunctionInfoAdapter customFunc = function as FunctionInfoAdapter;
                if (customFunc != null)
                {
                    return customFunc.Info;
                }
            }
            return null;
        }

        internal override System.Collections.IEnumerator GetCustomFunctionEnumeratorInternal()
        {
            // Adapts the resolver's function enumerator so callers enumerate the legacy function
            // info type.
            return new FunctionInfoEnumerator(functionResolver.GetFunctionEnumerator());
        }

        internal override void RemoveCustomNameInternal(string name)
        {
            // The null scope argument looks the name up at workbook scope; a missing name does
            // nothing and raises no event.
            IName n = _worksheet.WorkbookImpl.Names[name, null];
            if (n != null)
            {
                n.Delete();
                RaiseCustomNameChanged(CustomNameChangeAction.Remove);
            }
        }

        internal override void ClearCustomNamesInternal()
        {
            // The workbook filter can still return names tied to a sheet, so the loop deletes only
            // entries whose Worksheet is null. It raises at most one Remove event, and only if
            // something was deleted.
            IName[] names = _worksheet.WorkbookImpl.Names.GetNames(FilterOptions.Default, FilterScopes.Workbook, false);
            if (names != null && names.Length != 0)
            {
                bool isNeedFireChange = false;
                for (int i = names.Length - 1; i >= 0; i--)
                {
                    if (names[i].Worksheet == null)
                    {
                        names[i].Delete();
                        isNeedFireChange = true;
                    }
                }

                if (isNeedFireChange)
                {
                    RaiseCustomNameChanged(CustomNameChangeAction.Remove);
                }
            }
        }

        internal override string GetCustomNameInternal(string name, int baseRow, int baseColumn)
        {
            // Negative base cells are clamped to 0; for example baseRow -1 becomes 0. A missing
            // name yields an empty string rather than null.
            return _worksheet.GetCustomName(name, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0) ?? string.Empty;
        }

        internal override FarPoint.CalcEngine.Expression GetCustomNameInternal(string name)
        {
            // Wraps the engine expression in a `SheetExpression` bound to this worksheet; returns
            // null when the name is not found.
            GrapeCity.CalcEngine.Expression expr = _worksheet.GetCustomName(name, null);
            if (expr != null)
            {
                return new SheetExpression(expr, _worksheet);
            }
            return null;
        }

        internal override System.Collections.IEnumerator GetCustomNameEnumeratorInternal()
        {
            // Workbook-scope enumerator: the second flag is false here and true in the sheet-scope
            // enumerators.
            return new NameEnumerator(_worksheet.WorkbookImpl.Names.GetNames(FilterOptions.Default, FilterScopes.Workbook, false), false, false);
        }

        internal IEnumerator GetCustomVisibleNameEnumerator()
        {
            // Same name set as GetCustomNameEnumeratorInternal; only the last flag is true.
            return new NameEnumerator(_worksheet.WorkbookImpl.Names.GetNames(FilterOptions.Default, FilterScopes.Workbook, false), false, true);
        }

        #endregion
        #region Suspending
        /// <summary>
        /// Read by the string-based AddCustomName and AddModelScopeCustomName overloads. While
        /// true, they queue names with AddImportCustomName instead of parsing them.
        /// </summary>
        internal override bool ParsingSuspendedInternal
        {
            get
            {
                return parsingSuspended;
            }
            set
            {
                parsingSuspended = value;
            }
        }
        #endregion

        /// <summary>
        /// Create SheetDataModelEnumerator instance.
        /// </summary>
        /// <param name="enumeratorType">The SheetDataModelEnumerator will is used for constructing values or for constructing formulas.</param>
        /// <returns>The created SheetDataModelEnumerator instance.</returns>
        internal override DefaultSheetDataModel.DefaultSheetDataModelEnumerator CreateEnumerator(DefaultSheetDataModel.DataModelEnumeratorType enumeratorType)
        {
            //creates a new worksheet datamodel enumerator each time
            return new WorksheetDataModelEnumerator(_worksheet, this, enumeratorType);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// True only for a closed `Nullable&lt;T&gt;`. For example `int?` gives true, while the
        /// open `Nullable&lt;&gt;` definition, `List&lt;int&gt;` and null give false.
        /// </summary>
        private bool IsNullable(Type type)
        {
            return (type != null) && (type.IsGenericType && !(type.IsGenericTypeDefinition) && (
                typeof(Nullable<>).Equals(type.GetGenericTypeDefinition())));
        }
        /// <summary>
        /// Drops the cached data view and fetches it again with GetDataView(true), then resizes the
        /// model to the new source. For a list source the column count is at least 1, so a list of
        /// items with no properties still gets one column. ModelUpdated with all -1 arguments is
        /// raised even when neither source type is found.
        /// </summary>
        private void OnDataSourceChanged(object sender, EventArgs e)
        {
            this.dataView = null;
            DataView dataView = GetDataView(true);
            if (dataView != null)
            {
                ReInit(dataView.Count, dataView.Table.Columns.Count);
            }
            else
            {
                IList list = GetListSource();
                if (list != null)
                {
                    ReInit(list.Count, Math.Max(ItemPropertyCount, 1));
                }

            }

            FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
        }
        #endregion

        #region Cust Sum
        /// <summary>
        /// DateTime and TimeSpan count as numbers here, while bool, char and string do not.
        /// </summary>
        private static bool IsNumber(object value)
        {
            return (value is double) || (value is float) ||
                (value is decimal) ||
                (value is long) || (value is int) || (value is short) ||
                (value is sbyte) || (value is ulong) || (value is uint) ||
                (value is ushort) || (value is byte) || (value is DateTime) || (value is TimeSpan);
        }

        /// <summary>
        /// Computes an aggregate over a range and lets the Aggregate event override the outcome.
        /// For non-custom types with no formula, it builds `SUBTOTAL(type,range)` using the enum's
        /// integer value. A Custom type uses aggformula as given, and an empty one leaves the
        /// result null. Example in A1 style: row 2, column 1, rowCount 3, columnCount 2 produces
        /// the range `B3:C5`. A negative row with column 1 and count 1 produces the whole-column
        /// range `B:B`.
        /// </summary>
        internal override object GetAggregationResultInternal(
            int row, int column, int rowCount, int columnCount, AggregationType aggType, string aggformula)
        {
            if (aggType == AggregationType.None)
            {
                return null;
            }

            string formula = aggformula;

            if (aggType != AggregationType.Custom)
            {
                if (formula == null || formula.Length <= 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(string.Format("SUBTOTAL({0},", (int)aggType));
                    bool colHasValue = column >= 0 && columnCount > 0;
                    bool rowHasValue = row >= 0 && rowCount > 0;
                    // At least one axis must describe a real range; otherwise the argument is
                    // rejected before any formula text is used.
                    if (!colHasValue && !rowHasValue)
                    {
                        throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidArgument"));
                    }
                    // In R1C1 style the row part comes first: "R3C2:R5C3".
                    bool rowFirst = this.ReferenceStyle == ReferenceStyle.R1C1;
                    if (rowHasValue && rowFirst)
                    {
                        sb.Append(GetRowLetter(row));
                    }
                    if (colHasValue)
                    {
                        sb.Append(GetColumnLetter(column));
                    }
                    if (rowHasValue && !rowFirst)
                    {
                        sb.Append(GetRowLetter(row));
                    }
                    // The colon separates the start cell from the end cell, which is built from
                    // the last row (row + rowCount - 1) and the last column (column + columnCount
                    // - 1).
                    sb.Append(":");
                    if (rowHasValue && rowFirst)
                    {
                        sb.Append(GetRowLetter(row + rowCount - 1));
                    }
                    if (colHasValue)
                    {
                        sb.Append(GetColumnLetter(column + columnCount - 1));
                    }
                    if (rowHasValue && !rowFirst)
                    {
                        sb.Append(GetRowLetter(row + rowCount - 1));
                    }
                    sb.Append(")");
                    formula = sb.ToString();
                }
            }

            object result = null;
            if (formula != null && formula.Length > 0)
            {
                // The formula is parsed and evaluated at cell (0,0), so the result is null when no
                // formula text is available.
                result = this.CalculateFormula(formula);
            }
            AggregateArgs e = new AggregateArgs(row, column, rowCount, columnCount, aggType);
            e.Formula = formula;
            e.Result = result;
            OnAggregate(e);
            // A handler that replaces the formula with different non-empty text gets it evaluated,
            // overwriting any Result it set. A handler that keeps the formula can still return its
            // own Result.
            if (e.Formula != formula && e.Formula != null && e.Formula.Length > 0)
            {
                e.Result = this.CalculateFormula(e.Formula);
            }
            return e.Result;
        }

        internal override AggregationType GetAggregationTypeInternal(int column)
        {
            // RowBindings holds a boxed AggregationType per column, and a null entry means None.
            object obj2 = this.RowBindings[column];
            if (obj2 == null)
            {
                return AggregationType.None;
            }
            return (AggregationType)this.RowBindings[column];
            
        }

        internal override void SetAggregationTypeInternal(int column, AggregationType value)
        {
            // None is stored as null, so an unset column and an explicit None read back the same
            // way.
            if (value != AggregationType.None)
            {
                this.RowBindings[column] = value;
            }
            else
            {
                this.RowBindings[column] = null;
            }
        }

        /// <summary>
        /// In A1 style, converts a zero-based column index to bijective base-26 letters, inserting
        /// each letter at the front. Example: index 26 becomes 27, giving 'A' with 27 becoming 1,
        /// then 'A' again, so the result is "AA". Index 0 gives "A". In R1C1 style it gives "C"
        /// plus the one-based number, and any other style yields an empty string.
        /// </summary>
        private string GetColumnLetter(int index)
        {
            if (this.ReferenceStyle == ReferenceStyle.A1)
            {
                StringBuilder sb = new StringBuilder();
                int pos = sb.Length;
                index++;
                while (index > 0)
                {
                    sb.Insert(pos, (char)((int)'A' + ((index - 1) % 26)));
                    index = (index - 1) / 26;
                }
                return sb.ToString();
            }
            else if (this.ReferenceStyle == ReferenceStyle.R1C1)           
            {
                return string.Format("C{0}", index+1);
            }
            else
            {
                return string.Empty;
            }
        }

        private string GetRowLetter(int index)
        {
            if (this.ReferenceStyle == ReferenceStyle.A1)
            {
                // Rows are one-based in references, so index 0 becomes "1".
                return (index + 1).ToString();
            }
            else if (this.ReferenceStyle == ReferenceStyle.R1C1)
            {
                return string.Format("R{0}", index+1);
            }
            else
            {
                return string.Empty;
            }
        }

        private object CalculateFormula(string formula)
        {
            // Parses and evaluates relative to cell (0,0) of this model.
            FarPoint.CalcEngine.Expression exp = this.ParseFormula(0, 0, formula);
            return this.EvaluateExpression(0, 0, exp);
        }

        #endregion

        /// <summary>
        /// Shares the ignoreFormula field with the ExcludeContents property below.
        /// </summary>
        internal override bool IgnoreFormulaInternal
        {
            get
            {
                return ignoreFormula;
            }
            set
            {
                ignoreFormula = value;
            }
        }

        /// <summary>
        /// Packs the four ignore flags into one flag value. The setter overwrites all four, so a
        /// flag missing from the value is cleared. Example: setting Formula and Tag sets
        /// ignoreFormula and ignoreTag to true and ignoreNote and ignoreErrorText to false.
        /// </summary>
        ExcludeContents IOptimizedEnumerationSupport7.ExcludeContents
        {
            get
            {
                ExcludeContents v = ExcludeContents.None;
                if (ignoreFormula) v |= ExcludeContents.Formula;
                if (ignoreNote) v |= ExcludeContents.Note;
                if (ignoreTag) v |= ExcludeContents.Tag;
                if (ignoreErrorText) v |= ExcludeContents.ErrorText;
                return v;
            }
            set
            {
                ignoreFormula = (value & ExcludeContents.Formula) != 0;
                ignoreNote = (value & ExcludeContents.Note) != 0;
                ignoreTag = (value & ExcludeContents.Tag) != 0;
                ignoreErrorText = (value & ExcludeContents.ErrorText) != 0;
            }
        }

        internal override void SetInnerDataStore(SparseMatrix table)
        {
            // Everything in the current row by column extent is cleared with all manipulation
            // options before the new data is copied in.
            _worksheet.Clear(0, 0, RowCount, ColumnCount, ManipulationOptions.All);
            CopyDatasToWorksheet(table);
        }

        internal override void SetInnerFormulaStore(SparseMatrix formulas)
        {
        }

        #region Custom Names

        /// <summary>
        /// Adds or updates a workbook-scope name. An existing name is updated through SetRefersTo
        /// with clamped base cells when isA1 is set, and through RefersToR1C1 only when the text
        /// changed otherwise. Its comment is always replaced. A new name is added with the formula
        /// engine switched to the requested reference style for the call. A failed parse throws
        /// `ParseException`. On success the Add action is raised, even for updates, unless
        /// ignoredFireChanged is set.
        /// </summary>
        internal override void AddCustomName(string name, string value, int baseRow, int baseColumn, string comment, bool ignoredFireChanged, bool isA1)
        {
            if (!parsingSuspended)
            {
                // A null value is stored as an empty string.
                value = value == null ? string.Empty : value;
                bool result = true;
                IName n = _worksheet.WorkbookImpl.Names[name, null];
                if (n != null)
                {
                    if (isA1)
                    {
                        result = n.SetRefersTo(baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0, value);
                    }
                    else
                    {
                        string oldFormula = n.RefersToR1C1;
                        if (value != oldFormula)
                        {
                            n.RefersToR1C1 = value;
                        }
                    }
                    n.Comment = comment;
                }
                else
                {
                    GrapeCity.CalcEngine.FormulaEngine formulaEngine = _worksheet.WorkbookImpl.FormulaEngine;
                    if (formulaEngine.IsA1Reference == isA1)
                    {
                        result = _worksheet.WorkbookImpl.Names.Add(name, value, comment, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0, null) != null;
                    }
                    else
                    {
                        // The engine style differs from isA1 here, so after the Add, `!isA1`
                        // restores the engine's original style.
                        formulaEngine.IsA1Reference = isA1;
                        result = _worksheet.WorkbookImpl.Names.Add(name, value, comment, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0, null) != null;
                        formulaEngine.IsA1Reference = !isA1;
                    }
                }
                if (!result)
                {
                    throw new FarPoint.Win.Spread.Model.ParseException(SpreadResources.ResourceStrings2.GetString("Exception.CustomName.CanNotBeCreated"));
                }
                else if (!ignoredFireChanged)
                {
                    RaiseCustomNameChanged(CustomNameChangeAction.Add);
                }
            }
            else
            {
                // While parsing is suspended the name is queued unvalidated with workbook scope;
                // base cells and the change event are skipped.
                _worksheet.WorkbookImpl.AddImportCustomName(name, value, comment, null);
            }
        }

        /// <summary>
        /// Adds or updates a workbook-scope name from an expression. The expression is unparsed to
        /// text and stored through RefersToR1C1 on existing names. The formula engine context is
        /// entered on this sheet at (0,0) around the set or add. Unlike the string overload, it
        /// ignores parsingSuspended.
        /// </summary>
        internal override void AddCustomName(string name, FarPoint.CalcEngine.Expression value, string comment, bool ignoredFireChanged)
        {
            
            FarPoint.CalcEngine.Parser p = FarPoint.CalcEngine.Parser.Default;
            string result = p.Unparse(value, 0, 0, true);

            GrapeCity.CalcEngine.FormulaEngine formulaEngine = _worksheet.WorkbookImpl.FormulaEngine;
            IName n = _worksheet.WorkbookImpl.Names[name, null];
            formulaEngine.EnterContext(_worksheet, 0, 0, false);
            if (n != null)
            {
                n.RefersToR1C1 = result;
                n.Comment = comment;
            }
            else
            {
                n = _worksheet.WorkbookImpl.Names.Add(name, result, comment, 0, 0, null);
            }
            formulaEngine.ExitContext();
            // Names.Add returning null means the name could not be created, which becomes a
            // `ParseException`.
            if (n == null)
            {
                throw new FarPoint.Win.Spread.Model.ParseException(SpreadResources.ResourceStrings2.GetString("Exception.CustomName.CanNotBeCreated"));
            }
            else if (!ignoredFireChanged && n != null)
            {
                RaiseCustomNameChanged(CustomNameChangeAction.Add);
            }
            
        }

        /// <summary>
        /// Returns an empty string, not null, when the workbook-scope name does not exist.
        /// </summary>
        internal override string GetCustomNameCommentInternal(string name)
        { 
            IName n = _worksheet.WorkbookImpl.Names[name, null];
            if (n != null)
            {
                return n.Comment;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns false without raising an event when the name is missing.
        /// </summary>
        internal override bool SetCustomNameCommentInternal(string name, string comment)
        {
            IName n = _worksheet.WorkbookImpl.Names[name, null];
            if (n != null)
            {
                n.Comment = comment;
                RaiseCustomNameChanged(CustomNameChangeAction.SetComment);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Renames a sheet-scope name. It returns false when the names are equal ignoring case, so
        /// "Total" to "TOTAL" is refused. It also returns false when the name is missing, or when
        /// the Name property does not take the new value after assignment, in which case no event
        /// is raised.
        /// </summary>
        internal override bool ModifyModelScopeCustomNameInternal(string name, string newName)
        {
            if (string.Compare(name, newName, true) != 0)
            {
                IName n = _worksheet.WorkbookImpl.Names[name, _worksheet];
                if (n != null)
                {
                    n.Name = newName;
                    if (n.Name != newName)
                    {
                        return false;
                    }

                    RaiseCustomNameChanged(CustomNameChangeAction.Modify);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sheet-scope counterpart of AddCustomName. It picks R1C1 or A1 from ReferenceStyleSC
        /// rather than from a parameter, and adds new names through the worksheet's own collection.
        /// If this sheet is not the active one, it is activated for the change, and the previous
        /// sheet is reactivated before any exception is thrown.
        /// </summary>
        internal override void AddModelScopeCustomName(string name, string value, int baseRow, int baseColumn, string comment, bool ignoredFireChanged)
        {
            if (!parsingSuspended)
            {
                value = value == null ? string.Empty : value;
                bool result = true;
                IName n = _worksheet.WorkbookImpl.Names[name, _worksheet];

                Worksheet actSheet = _worksheet.WorkbookImpl.ActiveSheet;
                bool isDiffSheet = this._worksheet != actSheet;
                if (isDiffSheet)
                {
                    _worksheet.Activate();
                }

                if (n != null)
                {
                    if (this.ReferenceStyleSC == GrapeCity.Spreadsheet.ReferenceStyle.R1C1)
                    {
                        n.RefersToR1C1 = value;
                    }
                    else
                    {
                        result = n.SetRefersTo(baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0, value);
                    }
                    n.Comment = comment;
                }
                else
                {
                    result = _worksheet.Names.Add(name, value, comment, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0, null) != null;
                }

                if (isDiffSheet)
                {
                    actSheet.Activate();
                }
                if (!result)
                {
                    throw new FarPoint.Win.Spread.Model.ParseException(SpreadResources.ResourceStrings2.GetString("Exception.CustomName.CanNotBeCreated"));
                }
                else if (!ignoredFireChanged)
                {
                    RaiseCustomNameChanged(CustomNameChangeAction.Add);
                }
            }
            else
            {
                // Queued with this worksheet as scope, without validation or a change event.
                _worksheet.WorkbookImpl.AddImportCustomName(name, value, comment, _worksheet);
            }
        }

        /// <summary>
        /// Sheet-scope counterpart of the expression overload. It enters the formula engine context
        /// before switching the active sheet and exits it before switching back. It also saves and
        /// restores ReferenceStyleSC around the whole operation.
        /// </summary>
        internal override void AddModelScopeCustomName(string name, FarPoint.CalcEngine.Expression value, string comment, bool ignoredFireChanged)
        {
            FarPoint.CalcEngine.Parser p = new FarPoint.CalcEngine.Parser();
            // This overload uses a new Parser instance rather than Parser.Default.
            string result = p.Unparse(value, 0, 0, true);

            GrapeCity.Spreadsheet.ReferenceStyle oldReferenceStyle = this.ReferenceStyleSC;

            FormulaEngine formulaEngine = _worksheet.WorkbookImpl.FormulaEngine;
            formulaEngine.EnterContext(_worksheet, 0, 0, false);

            Workbook theBook = this._worksheet.WorkbookImpl;
            IName n = theBook.Names[name, _worksheet];

            Worksheet actSheet =  theBook.ActiveSheet;
            bool isDiffSheet = this._worksheet != actSheet;
            if (isDiffSheet)
            {
                _worksheet.Activate();
            }

            if (n !=  null)
            {
                n.RefersToR1C1 = result;
                n.Comment = comment;            	
            }
            else
            {
                n = _worksheet.Names.Add(name, result, comment, 0, 0, null);                
            }
            
            formulaEngine.ExitContext();
            
            if (isDiffSheet)
            {
                actSheet.Activate();
            }                        

            ReferenceStyleSC = oldReferenceStyle;
            if (n == null)
            {
                throw new FarPoint.Win.Spread.Model.ParseException(SpreadResources.ResourceStrings2.GetString("Exception.CustomName.CanNotBeCreated"));
            }
            else if (!ignoredFireChanged)
            {
                RaiseCustomNameChanged(CustomNameChangeAction.Add);
            }           

        }

        internal override void RemoveModelScopeCustomNameInternal(string name)
        {
            // Lookup and delete run on the worksheet's name collection with sheet scope; a missing
            // name raises no event.
            IName n = _worksheet.Names[name, _worksheet];
            if (n != null)
            {
                n.Delete();
                RaiseCustomNameChanged(CustomNameChangeAction.Remove);
            }
        }

        internal override System.Collections.IEnumerator GetModelScopeNameEnumeratorInternal()
        {
            // Sheet-scope enumerator; the _Visible_ variant below differs only in the last flag.
            return new NameEnumerator(_worksheet.Names.GetNames(FilterOptions.Default, FilterScopes.Worksheet, false), true, false);
        }

        internal IEnumerator GetModelScopeVisibleNameEnumeratorInternal()
        {
            return new NameEnumerator(_worksheet.Names.GetNames(FilterOptions.Default, FilterScopes.Worksheet, false), true, true);
        }


        /// <summary>
        /// Returns the R1C1 text when the model uses R1C1 references. Otherwise it returns the A1
        /// text relative to the clamped base cell. A missing name yields an empty string.
        /// </summary>
        internal override string GetModelScopeCustomNameInternal(string name, int baseRow, int baseColumn)
        {
            IName n = _worksheet.Names[name, _worksheet];
            if (n != null)
            {
                if (this.ReferenceStyle == ReferenceStyle.R1C1)
                {
                    return n.RefersToR1C1;
                }
                return n.GetRefersTo(baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0);
            }

            return string.Empty;
        }

        internal override FarPoint.CalcEngine.Expression GetModelScopeCustomNameInternal(string name)
        {
            GrapeCity.CalcEngine.Expression expr = _worksheet.GetCustomName(name, _worksheet);
            if (expr != null)
            {
                return new SheetExpression(expr, _worksheet);
            }
            return null;
        }

        /// <summary>
        /// Deletes every name the worksheet filter returns and raises one Remove event, but only
        /// when there was at least one name.
        /// </summary>
        internal override void ClearModelScopeCustomNameInternal()
        {
            Workbook wb = _worksheet.WorkbookImpl;
            if (wb != null)
            {
                IName[] names = _worksheet.Names.GetNames(FilterOptions.Default, FilterScopes.Worksheet, false);
                if (names != null && names.Length != 0)
                {
                    for (int i = names.Length - 1; i >= 0; i--)
                    {
                        names[i].Delete();
                    }

                    RaiseCustomNameChanged(CustomNameChangeAction.Remove);
                }
            }
        }

        internal override string GetModelScopeCustomNameCommentInternal(string name)
        {
            IName n = _worksheet.WorkbookImpl.Names[name, _worksheet];
            if (n != null)
            {
                return n.Comment;
            }

            return string.Empty;
        }

        internal override bool SetModelScopeCustomNameCommentInternal(string name, string comment)
        {
            IName n = _worksheet.WorkbookImpl.Names[name, _worksheet];
            if (n != null)
            {
                n.Comment = comment;
                RaiseCustomNameChanged(CustomNameChangeAction.SetComment);
                return true;
            }

            return false;
        }

        #endregion


        /// <summary>
        /// Renames a workbook-scope name. Names equal ignoring case return false. A new name that
        /// matches an existing table throws `ArgumentException`. Unlike the sheet-scope version, it
        /// returns true whenever the name was found, without re-reading Name.
        /// </summary>
        internal override bool ModifyCustomNameInternal(string name, string newName)
        {
            if (string.Compare(name, newName, true) == 0)
            {
                return false;
            }

            if (_worksheet.WorkbookImpl.HasTable(newName))
            {
                throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ITableModelSupport.NameExist"));
            }
            
            IName n = null;
            n = _worksheet.WorkbookImpl.Names[name, null];
            if (n != null)
            {
                n.Name = newName;
                RaiseCustomNameChanged(CustomNameChangeAction.Modify);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the name as held by the sheet-scope IName rather than the argument itself, or
        /// null when the input is null or no such name exists.
        /// </summary>
        internal override string CheckModelScopeNameInternal(string name)
        {
            if (name == null)
            {
                return null;
            }

            IName n = _worksheet.WorkbookImpl.Names[name, _worksheet];
            return n == null ? null : n.Name;
        }

        /// <summary>
        /// Workbook-scope version of CheckModelScopeNameInternal with the same null rules.
        /// </summary>
        internal override string CheckNameInternal(string name)
        {
            if (name == null)
            {
                return null;
            }

            IName n = _worksheet.WorkbookImpl.Names[name, null];
            return n == null ? null : n.Name;
        }

        bool ICellValueQuery.HasCellGotValue(int rowIndex, int columnIndex)
        {
            // Any cell content counts, not only values, because AllCellContents is passed.
            return _worksheet.HasCellGotData(rowIndex, columnIndex, IncludeContents.AllCellContents);
        }

        bool ICellValueQuery.HasAnyCellInColumnGotValue(int columnIndex)
        {
            // The false flag asks about any data, while the DirectFormula variants pass true.
            return _worksheet.HasAnyCellInColumnGotData(columnIndex, false);
        }

        bool ICellValueQuery.HasAnyCellInRowGotValue(int rowIndex)
        {
            return _worksheet.HasAnyCellInRowGotData(rowIndex, false);
        }

        bool ICellValueQuery.IsSupportedFindingValueDataUsed()
        {
            // Finding by value data is supported only when no data source is bound.
            return DataSource == null;
        }

        bool ICellValueQuery.HasCellGotDirectFormula(int rowIndex, int columnIndex)
        {
            return _worksheet.HasCellGotData(rowIndex, columnIndex, IncludeContents.Formula);
        }

        internal int LastNonEmptyDataRow()
        {
            return _worksheet.LastNonEmptyDataRow();
        }

        internal int FirstNonEmptyDataRow()
        {
            return _worksheet.FirstNonEmptyDataRow();
        }

        internal int LastNonEmptyDataColumn()
        {
            return _worksheet.LastNonEmptyDataColumn();
        }

        internal int FirstNonEmptyDataColumn()
        {
            return _worksheet.FirstNonEmptyDataColumn();
        }

        bool ICellValueQuery.HasAnyCellInColumnGotDirectFormula(int columnIndex)
        {
            return _worksheet.HasAnyCellInColumnGotData(columnIndex, true);
        }

        bool ICellValueQuery.HasAnyCellInRowGotDirectFormula(int rowIndex)
        {
            return _worksheet.HasAnyCellInRowGotData(rowIndex, true);
        }

        bool ICellValueQuery.HasColumnGotColumnFormula(int columnIndex)
        {
            // Column and row formulas come from this model's own columnFormulas and rowFormulas
            // stores, not from the worksheet.
            return columnFormulas[columnIndex] != null;
        }

        bool ICellValueQuery.HasRowGotRowFormula(int rowIndex)
        {
            return rowFormulas[rowIndex] != null;
        }

        int ICellValueQuery.GetNextNonEmptyCellValueIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            // Walks the sorted column index list from currentListIndex, which the call advances
            // through the ref argument. The value variants use AllCellContents and the formula
            // variants use Formula.
            return _worksheet.NextNonEmptyColumnInRowInDataStorageFromSortedListIndex(row, listIndex, ref currentListIndex, IncludeContents.AllCellContents);
        }

        int ICellValueQuery.GetNextNonEmptyCellFormulaIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return _worksheet.NextNonEmptyColumnInRowInDataStorageFromSortedListIndex(row, listIndex, ref currentListIndex, IncludeContents.Formula);
        }

        int ICellValueQuery.GetPreviousNonEmptyCellValueIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return _worksheet.PreviousNonEmptyColumnInRowInDataStorageFromSortedListIndex(row, listIndex, ref currentListIndex, IncludeContents.AllCellContents);
        }

        int ICellValueQuery.GetPreviousNonEmptyCellFormulaIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return _worksheet.PreviousNonEmptyColumnInRowInDataStorageFromSortedListIndex(row, listIndex, ref currentListIndex, IncludeContents.Formula);
        }

        /// <summary>
        /// Routes an expression by its coordinates: both indexes &gt;= 0 set a single cell and
        /// clear its cached formula text, column -1 sets a row formula, and row -1 sets a column
        /// formula. With both at -1 nothing is set. Volatile cells are retriggered in every case
        /// unless loadingFormula is set.
        /// </summary>
        internal void SetExpression(int row, int column, GrapeCity.CalcEngine.Expression Expr, bool notify = false)
        {
            if (row >= 0 && column >= 0)
            {
                _worksheet.SetExpression(row, column, row, column, Expr, false, notify);
                if (this.cellFormulaTexts != null)
                {
                    this.cellFormulaTexts[row, column] = null;
                }
            }
            else if (row >= 0 && column == -1)
            {
                SetRowExpression(Expr, row, true, null, null);
            }
            else if (row == -1 && column >= 0)
            {
                SetColumnExpression(Expr, column, true, null, null);
            }
            if (!loadingFormula)
            {
                calculationEngine.TriggerVolatileCells();
            }
        }

        /// <summary>
        /// Adjusts a pasted formula to refer to newly added tables. It builds temporary tables from
        /// the `TableView` names in addTables and runs the clipboard-paste adjustment at the
        /// clamped row and column. Any exception during adjustment is swallowed, giving false with
        /// expr possibly null. The temporary tables are removed in the finally block whether or not
        /// adjustment succeeds.
        /// </summary>
        private bool RetargeTableReference(string formula, Dictionary<string, ITableRange> addTables, Dictionary<string, ITableRange> removeTables, int row, int column, ReferenceStyle referenceStyle, out GrapeCity.CalcEngine.Expression expr)
        {
            bool isR1C1 = referenceStyle == ReferenceStyle.R1C1;
            expr = null;
            Dictionary<string, string> tableNames = new Dictionary<string, string>();
            if (addTables != null)
            {
                foreach (KeyValuePair<string, ITableRange> pair in addTables)
                {
                    // Each addTables value is cast to `TableView`, and this cast happens before
                    // the try block.
                    TableView tableView = (TableView)pair.Value;
                    tableNames.Add(pair.Key, tableView.Name);
                }
            }
            bool result = false;
            try
            {
                List<GrapeCity.Spreadsheet.Table> tables = _worksheet.BuildAdjustTables(tableNames.Values);
                result = _worksheet.AdjustFormulaWhenClipboardPaste(formula, 0 <= row ? row : 0, 0 <= column ? column : 0, tables.ToArray(), isR1C1, out expr);
            }
            catch
            {
            }
            finally
            {
                _worksheet.RemoveIllusionTable();
            }
            return result;
        }
    }
}
