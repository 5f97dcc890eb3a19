/*
 * Connects the sheet data model API to a workbook and worksheet object model, where cell data,
 * defined names and calculation are stored. It checks whether cell data, tags and error texts can
 * be XML-serialized, forwards custom function registration to a function resolver, and maps
 * workbook-scoped and worksheet-scoped custom names onto the workbook's name collections. Most
 * name edits raise a CustomNameChanged notification, while a suspended-parsing flag defers name
 * creation to an import list. Recalculation has a special path for DataView binding that defers
 * row end-edits until the calculation finishes. Aggregation builds SUBTOTAL formulas from ranges,
 * and data-binding column mapping is delegated to the worksheet's data manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model.Serialization;
using FarPoint.Win.Spread.Model.Restoration;
using FarPoint.Win.Serialization.MIP;
using FarPoint.Win.Serialization;
using FarPoint.Win.Spread.Internal;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// This implements the worksheet's data model
    /// </summary>
    internal partial class WorksheetDataModel : DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport, IDataSourceSupport1, ICellValueQuery, ITableModelSupport, ISuspendFormulaParsing, IExpressionSupport, ISupportFindFormulaDependent, IObjectExpressionSupport, IOptimizedEnumerationSupport7, System.Runtime.Serialization.IDeserializationCallback, ISerializationHost, IExtendedModelSupport, IModelChangeNotifier
    {
        #region Serialization

        #region CanSerializeXml property

        /// <summary>
        /// Returns false as soon as any value fails, either because it implements ICanSerializeXml
        /// and reports false or because Serializer.CanSerializeObject rejects it. Three sources are
        /// scanned in turn: worksheet cell data, then cellTags, then cellErrorTexts. True is
        /// returned only when all three pass.
        /// </summary>
        internal override bool CanSerializeXmlInternal
        {
            get 
            {
                int r, c;
                object data;

                var enumerator = GrapeCity.Spreadsheet.Win.WorksheetExtension.CreateDataEnumerator(_worksheet, GrapeCity.Spreadsheet.Win.IncludeContents.None);
                while (true)
                {
                    // The result of MoveNext is ignored; the loop ends when the enumerator reports
                    // -1 for either the row or the column index, which it uses as its end
                    // position.
                    enumerator.MoveNext();
                    if (enumerator.ColumnIndex == -1 || enumerator.RowIndex == -1)
                        break;

                    data = enumerator.Current;
                    if (data is ICanSerializeXml canSerializeXml && !canSerializeXml.CanSerializeXml)
                        return false;

                    if (!Serializer.CanSerializeObject(data))
                        return false;
                }

                // Read once and used as the upper bound in both sparse scans below.
                int columnCount = ColumnCount;

                // Passing -1 starts the sparse walk before row 0. Each FindNextRow or
                // FindNextColumn call takes the previous index and returns the next occupied one,
                // or -1 when none remain.
                r = cellTags.FindNextRow(-1);
                while (r != -1)
                {
                    c = cellTags.FindNextColumn(r, -1);
                    // The inner loop stops at the first column that is -1 or outside 0 to
                    // columnCount-1. Tags stored at or past ColumnCount in that row are therefore
                    // not examined.
                    while (0 <= c && c < columnCount)
                    {
                        data = cellTags[r, c];

                        if (data is ICanSerializeXml canSerializeXml && !canSerializeXml.CanSerializeXml)
                            return false;

                        if (!Serializer.CanSerializeObject(data))
                            return false;

                        c = cellTags.FindNextColumn(r, c);
                    }
                    r = cellTags.FindNextRow(r);
                }

                // Repeats the tag scan for error texts, with the same column bound.
                r = cellErrorTexts.FindNextRow(-1);
                while (r != -1)
                {
                    c = cellErrorTexts.FindNextColumn(r, -1);
                    while (0 <= c && c < columnCount)
                    {
                        data = cellErrorTexts[r, c];

                        if (data is ICanSerializeXml canSerializeXml && !canSerializeXml.CanSerializeXml)
                            return false;

                        if (!Serializer.CanSerializeObject(data))
                            return false;

                        c = cellErrorTexts.FindNextColumn(r, c);
                    }
                    r = cellErrorTexts.FindNextRow(r);
                }

                return true; 
            }
        }

        #endregion
        #endregion

        #region Custom Functions

        /// <summary>
        /// Wraps the FunctionInfo in a CalcFunctionAdapter so the resolver stores only engine
        /// functions. GetCustomFunctionInternal unwraps the adapter to return the original
        /// FunctionInfo.
        /// </summary>
        internal override void AddCustomFunctionInternal(FarPoint.CalcEngine.FunctionInfo functionInfo)
        {
            functionResolver.AddFunction(new CalcFunctionAdapter(functionInfo));
        }

        /// <summary>
        /// Registers the engine function as-is, with no adapter. A function added this way resolves
        /// by name, but GetCustomFunctionInternal returns null for it.
        /// </summary>
        public void AddCustomFunction(GrapeCity.CalcEngine.Function function)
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

        /// <summary>
        /// Resolves the name, then unwraps the result. Null comes back when the resolved function
        /// is not a CalcFunctionAdapter.
        /// </summary>
        internal override FarPoint.CalcEngine.FunctionInfo GetCustomFunctionInternal(string name)
        {
            return GetCustomFunctionInternal(functionResolver.Resolve(name));
        }

        internal static FarPoint.CalcEngine.FunctionInfo GetCustomFunctionInternal(GrapeCity.CalcEngine.Function function)
        {
            // The type test is false for a null function, so a null input also yields null.
            if (function is CalcFunctionAdapter)
            {
                CalcFunctionAdapter eFunction = function as CalcFunctionAdapter;
                return eFunction.FunctionInfo;
            }
            return null;
        }

        /// <summary>
        /// Each item from the resolver's enumerator is wrapped by FunctionInfoEnumerator; what it
        /// yields for non-adapter functions depends on that class.
        /// </summary>
        internal override IEnumerator GetCustomFunctionEnumeratorInternal()
        {
            return new FunctionInfoEnumerator(functionResolver.GetFunctionEnumerator());
        }

        #endregion

        #region Custom Name

        /// <summary>
        /// The Remove notification is raised only when the name exists and was deleted; an unknown
        /// name is ignored silently.
        /// </summary>
        internal override void RemoveCustomNameInternal(string name)
        {
            var foundName = _worksheet.SpreadBook.Names[name];
            if (foundName != null)
            {
                foundName.Delete();

                RaiseCustomNameChanged(CustomNameChangeAction.Remove);
            }
        }

        internal override void ClearCustomNamesInternal()
        {
            // Fetches defined names at workbook scope; the loop below further restricts deletion
            // to entries whose Worksheet is null.
            var names = _worksheet.SpreadBook.Names.GetNames(GrapeCity.Spreadsheet.FilterOptions.Defined, GrapeCity.Spreadsheet.FilterScopes.Workbook);
            if (names != null && names.Length > 0)
            {
                bool found = false;
                // Walks the array from the end, deleting each entry that has no owning worksheet.
                for (int i = names.Length - 1; i >= 0; i--)
                {
                    if (names[i].Worksheet == null)
                    {
                        names[i].Delete();
                        found = true;
                    }
                }

                // A single Remove notification covers the whole batch, and none is raised when
                // nothing was deleted.
                if (found)
                {
                    RaiseCustomNameChanged(CustomNameChangeAction.Remove);
                }
            }
        }

        internal override string GetCustomNameInternal(string name, int baseRow, int baseColumn)
        {
            // Negative base row or column values are clamped to 0, so (-3, 5) becomes (0, 5); a
            // name that is not found comes back as an empty string instead of null.
            return _worksheet.GetCustomName(name, baseRow > 0? baseRow : 0, baseColumn > 0 ? baseColumn : 0) ?? string.Empty;
        }

        internal override FarPoint.CalcEngine.Expression GetCustomNameInternal(string name)
        {
            // The found name is wrapped in a SheetReferenceExpression bound to this worksheet; a
            // missing name gives null.
            var cexpr = _worksheet.GetCustomName(name);
            if (cexpr != null)
            {
                return new SheetReferenceExpression(cexpr, _worksheet);
            }

            return null;
        }

        internal override IEnumerator GetCustomNameEnumeratorInternal()
        {
            // The only difference from GetCustomVisibleNameEnumerator is the last flag (false
            // here, true there). The same workbook-scoped defined names are passed in.
            return new NameEnumerator(_worksheet.SpreadBook.Names.GetNames(GrapeCity.Spreadsheet.FilterOptions.Defined, GrapeCity.Spreadsheet.FilterScopes.Workbook), false, false);
        }

        internal IEnumerator GetCustomVisibleNameEnumerator()
        {
            return new NameEnumerator(_worksheet.SpreadBook.Names.GetNames(GrapeCity.Spreadsheet.FilterOptions.Defined, GrapeCity.Spreadsheet.FilterScopes.Workbook), false, true);
        }

        /// <summary>
        /// While true, both AddCustomName overloads that take string values store names through
        /// AddImportCustomName instead of creating them.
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

        /// <summary>
        /// The enumerator is given both the worksheet and this model, and the requested enumerator
        /// type decides what it walks.
        /// </summary>
        internal override DefaultSheetDataModelEnumerator CreateEnumerator(DataModelEnumeratorType enumeratorType)
        {
            return new WorksheetDataModelEnumerator(this._worksheet, this, enumeratorType);
        }

        #endregion

        #region DataBinding

        /// <summary>
        /// True only for a closed constructed Nullable&lt;T&gt;. For example, typeof(int?) gives
        /// true, while typeof(Nullable&lt;&gt;) gives false because it is a generic type
        /// definition, and null gives false.
        /// </summary>
        private bool IsNullable(Type t)
        {
            return t != null && t.IsGenericType && !t.IsGenericTypeDefinition && typeof(Nullable<>) == t.GetGenericTypeDefinition();
        }
        /// <summary>
        /// Clears the cached dataView first so that GetDataView(true) rebuilds it from the current
        /// source.
        /// </summary>
        private void OnDataSourceChanged(object sender, EventArgs e)
        {
            dataView = null;
            var dv = GetDataView(true);
            if (dv != null)
            {
                // With a DataView, the model is sized to the view's row count by the table's
                // column count; for example, a view filtered to 12 rows over a 4-column table
                // gives 12 x 4.
                ReInit(dv.Count, dv.Table.Columns.Count);
            }
            else
            {
                var list = GetListSource();
                if (list != null)
                {
                    // For a list source, at least one column is kept. For example, 5 items with no
                    // item properties give 5 x 1.
                    ReInit(list.Count, Math.Max(this.ItemPropertyCount, 1));
                }
            }
            // Raised with -1 ranges even when neither a DataView nor a list source was found and
            // no resize took place.
            FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
        }

        /// <summary>
        /// Counts DateTime and TimeSpan as numbers along with all built-in numeric types; bool,
        /// char and string are not numbers here.
        /// </summary>
        private static bool IsNumber(object value)
        {
            return value is double || value is float || value is decimal || value is long || value is int || value is short || value is sbyte
                || value is ulong || value is uint || value is ushort || value is byte || value is DateTime || value is TimeSpan;
        }
        #endregion

        #region Recalculate

        internal override void ClearDirties()
        {
        }

        /// <summary>
        /// With a DataView backed by a table, row end-edits are deferred: indices gathered in
        /// rowsSuspendedEndEditing while Calculate runs are ended afterwards. The performEndEdit
        /// and ignoreListChange flags are saved and then restored after the calculation.
        /// </summary>
        internal override void RecalculateInternal(bool notifyUI)
        {
            var dataView = GetDataView();
            //If IList is used as the datasource, we can't avoid calling EndEdit(), because all CurrentItems will be synchronized into IList when EndEdit() is called.
            if (dataView != null && dataView.Table != null)
            {
                bool sees = performEndEdit;
                bool igls = ignoreListChange;

                performEndEdit = false;
                // Starts each recalculation with a fresh empty list, so only rows recorded during
                // this Calculate call are ended below.
                this.rowsSuspendedEndEditing = new List<int>();
                this.ignoreListChange = true;

                _worksheet.Calculate(false, notifyUI);

                var old = AutoCalculation;
                // Automatic calculation stays off while EndEdit commits each row, and the previous
                // setting is restored afterwards.
                AutoCalculation = false;

                foreach (var rowIndex in this.rowsSuspendedEndEditing)
                {
                    dataView[rowIndex].EndEdit();
                }
                this.rowsSuspendedEndEditing = null;

                AutoCalculation = old;
                ignoreListChange = igls;
                performEndEdit = sees;
            }
            else
            {
                _worksheet.Calculate(false, notifyUI);
            }
        }

        /// <summary>
        /// Unlike RecalculateInternal, this passes true as the first argument and always notifies,
        /// and it does not take the DataView deferral path.
        /// </summary>
        internal override void RecalculateAllInternal()
        {
            _worksheet.Calculate(true, true);
        }

        #endregion

        #region Get/Set Internal
        #region Aggregate

        /// <summary>
        /// Returns null for AggregationType.None. When no formula is given, it builds
        /// SUBTOTAL((int)aggType, range) from the arguments. OnAggregate handlers may then replace
        /// the formula or the result.
        /// </summary>
        internal override object GetAggregationResultInternal(int row, int column, int rowCount, int columnCount, AggregationType aggType, string aggformula)
        {
            if (aggType == AggregationType.None)
                return null;

            string f = aggformula;
            if (aggType != AggregationType.None && (f == null || f.Length <= 0))
            {
                StringBuilder fb = new StringBuilder();
                fb.Append(string.Format("SUBTOTAL({0},", (int)aggType));
                // A negative start or a zero count drops that dimension, which produces whole-row
                // or whole-column ranges. For example, in A1 style, row -1 with column 1 and count
                // 2 gives B:C, and column -1 with row 2 and count 3 gives 3:5.
                bool hasCols = column >= 0 && columnCount > 0;
                bool hasRows = row >= 0 && rowCount > 0;
                // Throws when neither a row range nor a column range is usable.
                if (!hasCols && !hasRows)
                    throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.InvalidArgument"));

                // R1C1 writes the row part before the column part, while A1 writes the column
                // letters first. For example, row 2, column 1, 3 rows by 2 columns gives R3C2:R5C3
                // in R1C1 style and B3:C5 in A1 style.
                bool rowFirst = this.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                if (hasRows && rowFirst)
                    fb.Append(GetRowLetter(row));
                if (hasCols)
                    fb.Append(GetColumnLetter(column));
                if (hasRows && !rowFirst)
                    fb.Append(GetRowLetter(row));
                fb.Append(":");

                if (hasRows && rowFirst)
                    fb.Append(GetRowLetter(row + rowCount - 1));
                if (hasCols)
                    fb.Append(GetColumnLetter(column + columnCount - 1));
                if (hasRows && !rowFirst)
                    fb.Append(GetRowLetter(row + rowCount - 1));

                fb.Append(")");
                f = fb.ToString();
            }

            object result = null;
            if (f != null && f.Length > 0)
            {
                // The formula is parsed and evaluated relative to row 0, column 0.
                result = CalculateFormula(f);
            }

            AggregateArgs args = new AggregateArgs(row, column, rowCount, columnCount, aggType);
            args.Formula = f;
            args.Result = result;
            // A handler may change Formula or set Result. If it replaces the formula with a
            // different non-empty string, that formula is evaluated and its result overwrites any
            // Result the handler set; otherwise the handler's Result is returned.
            OnAggregate(args);
            
            if (args.Formula != f && args.Formula != null && args.Formula.Length > 0)
            {
                args.Result = CalculateFormula(args.Formula);
            }

            return args.Result;
        }

        /// <summary>
        /// In A1 style this converts a zero-based column index to base-26 letters with no zero
        /// digit. For example, index 27 becomes 28: (27 % 26) gives B, then 27 / 26 = 1 gives A,
        /// producing AB. In R1C1 style it returns C followed by index+1.
        /// </summary>
        string GetColumnLetter(int index)
        {
            if (this.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1)
            {
                StringBuilder builder = new StringBuilder();
                int length = builder.Length;
                index++;
                for (; index > 0; index = (index - 1) / 26)
                {
                    // length is always 0, so each new letter is inserted at the front; the least
                    // significant letter is computed first and ends up last.
                    builder.Insert(length, (char)((((index - 1) % 26) + 0x41)));
                }
                return builder.ToString();
            }
            else if (this.ReferenceStyle == Model.ReferenceStyle.R1C1)
            {
                return string.Format("C{0}", index + 1);
            }
            // Any reference style other than A1 or R1C1 yields an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Converts a zero-based row index to one-based text: 4 becomes "5" in A1 style and "R5" in
        /// R1C1 style.
        /// </summary>
        string GetRowLetter(int index)
        {
            if (this.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1)
            {
                return (index + 1).ToString();
            }
            else if (this.ReferenceStyle == Model.ReferenceStyle.R1C1)
            {
                return string.Format("R{0}", index + 1);
            }
            return string.Empty;
        }

        object CalculateFormula(string f)
        {
            var expression = ParseFormula(0, 0, f);
            return EvaluateExpression(0, 0, expression);
        }

        /// <summary>
        /// A null slot means no aggregation was set, so it maps to None instead of failing the
        /// cast.
        /// </summary>
        internal override AggregationType GetAggregationTypeInternal(int column)
        {
            var v = this.aggregationTypes[column];
            if (v == null)
                return AggregationType.None;
            return (AggregationType)this.aggregationTypes[column];
        }

        /// <summary>
        /// None is stored as null, so that GetAggregationTypeInternal reads it back as None.
        /// </summary>
        internal override void SetAggregationTypeInternal(int column, AggregationType value)
        {
            if (value != AggregationType.None)
                this.aggregationTypes[column] = value;
            else
                this.aggregationTypes[column] = null;
        }
        #endregion

        #region FormulaOptions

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
        /// Maps the four ignore flags to and from ExcludeContents bits. The setter overwrites all
        /// four flags, so any bit missing from the value clears its flag.
        /// </summary>
        ExcludeContents IOptimizedEnumerationSupport7.ExcludeContents
        {
            get
            {
                ExcludeContents result = ExcludeContents.None;

                if (this.ignoreFormula)
                    result |= ExcludeContents.Formula;

                if (this.ignoreNote)
                    result |= ExcludeContents.Note;

                if (this.ignoreTag)
                    result |= ExcludeContents.Tag;

                if (this.ignoreErrorText)
                    result |= ExcludeContents.ErrorText;

                return result;
            }
            set
            {
                this.ignoreFormula = (value & ExcludeContents.Formula) != 0;
                this.ignoreNote = (value & ExcludeContents.Note) != 0;
                this.ignoreTag = (value & ExcludeContents.Tag) != 0;
                this.ignoreErrorText = (value & ExcludeContents.ErrorText) != 0;
            }
        }

        #endregion

        #region SetInnerData

        /// <summary>
        /// Clears all contents across the model's current row and column range before copying the
        /// new matrix in, so cells the matrix does not cover end up empty.
        /// </summary>
        internal override void SetInnerDataStore(SparseMatrix table)
        {
            _worksheet.Clear(0, 0, this.RowCount, this.ColumnCount, GrapeCity.Spreadsheet.ManipulationOptions.AllContents);

            CopyDatasToWorksheet(table);
        }

        internal override void SetInnerFormulaStore(SparseMatrix formulas)
        {
        }

        #endregion
        #endregion

        #region Custom Name
        /// <summary>
        /// Creates or updates a workbook-scoped name from text. A null value is treated as empty
        /// text. Negative base row and column values are clamped to 0. A failed update or add
        /// throws a ParseException.
        /// </summary>
        internal override void AddCustomName(string name, string value, int baseRow, int baseColumn, string comment, bool ignoredFireChanged, bool isA1)
        {
            // While parsing is suspended, the name goes to the import list and the method returns
            // before any validation or change notification.
            if (parsingSuspended)
            {
                _worksheet.SpreadBook.AddImportCustomName(name, value, comment, null);
                return;
            }

            value = value == null ? string.Empty : value;
            bool successed = true;

            var foundName = _worksheet.SpreadBook.Names[name];
            if (foundName != null)
            {
                if (isA1)
                {
                    // A1 text is interpreted relative to the clamped base cell. SetRefersTo
                    // reports failure by returning false, which triggers the exception below.
                    successed = foundName.SetRefersTo(baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0, value);
                }
                else
                {
                    string oldValue = foundName.RefersToR1C1;
                    // The R1C1 text is assigned only when it differs from the current value; this
                    // path never sets successed to false.
                    if (value != oldValue)
                        foundName.RefersToR1C1 = value;
                }

                // The comment is overwritten even when it is null.
                foundName.Comment = comment;
            }
            else
            {
                var fe = _worksheet.SpreadBook.FormulaEngine;
                // Names.Add interprets the value according to the formula engine's global
                // IsA1Reference setting, so that setting must match isA1 while the name is added.
                if (fe.IsA1Reference == isA1)
                {
                    successed = _worksheet.SpreadBook.Names.Add(name, value, comment, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0) != null;
                }
                else
                {
                    fe.IsA1Reference = isA1; //Change the global setting to cooperate.
                    successed = _worksheet.SpreadBook.Names.Add(name, value, comment, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0) != null;
                    // This restores the original setting: this branch runs only when the original
                    // value was !isA1.
                    fe.IsA1Reference = !isA1;
                }
            }

            if (!successed)
            {
                throw new ParseException(SpreadResources.Strings.GetString("Exception.CustomName.CanNotBeCreated"));
            }

            if (!ignoredFireChanged)
            {
                RaiseCustomNameChanged(CustomNameChangeAction.Add);
            }
        }

        /// <summary>
        /// The expression is unparsed to text at origin 0,0 and stored through RefersToR1C1 or
        /// Names.Add. Both calls run inside an EnterContext for this worksheet at 0,0, and the
        /// context is exited before the null check.
        /// </summary>
        internal override void AddCustomName(string name, FarPoint.CalcEngine.Expression value, string comment, bool ignoredFireChanged)
        {
            Parser parser = Parser.Default;
            string unparsedFormula = parser.Unparse(value, 0, 0, true);

            var foundName = _worksheet.SpreadBook.Names[name];
            var fe = _worksheet.SpreadBook.FormulaEngine;
            fe.EnterContext(_worksheet, 0, 0, false);
            if (foundName != null)
            {
                foundName.RefersToR1C1 = unparsedFormula;
                foundName.Comment = comment;
            }
            else
            {
                foundName = _worksheet.SpreadBook.Names.Add(name, unparsedFormula, comment, 0, 0);
            }
            fe.ExitContext();

            // Only a failed Add can leave foundName null at this point; updating an existing name
            // does not.
            if (foundName == null)
            {
                throw new ParseException(SpreadResources.Strings.GetString("Exception.CustomName.CanNotBeCreated"));
            }

            if (!ignoredFireChanged && foundName != null)
            {
                RaiseCustomNameChanged(CustomNameChangeAction.Add);
            }
        }

        /// <summary>
        /// Returns an empty string instead of null for a name that is not found.
        /// </summary>
        internal override string GetCustomNameCommentInternal(string name)
        {
            var cname = _worksheet.SpreadBook.Names[name];
            if (cname != null)
                return cname.Comment;
            return string.Empty;
        }

        /// <summary>
        /// Returns false, with no notification, when the workbook-scoped name does not exist.
        /// </summary>
        internal override bool SetCustomNameCommentInternal(string name, string comment)
        {
            var foundName = _worksheet.SpreadBook.Names[name];
            if (foundName != null)
            {
                foundName.Comment = comment;
                RaiseCustomNameChanged(CustomNameChangeAction.SetComment);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Names that are equal when case is ignored are treated as the same, so a rename that only
        /// changes case returns false. After the assignment, the name is read back; if the
        /// collection did not accept newName, the method returns false and raises no notification.
        /// </summary>
        internal override bool ModifyModelScopeCustomNameInternal(string name, string newName)
        {
            if (string.Compare(name, newName, true) != 0)
            {
                var foundName = _worksheet.SpreadBook.Names[name, _worksheet];
                if (foundName != null)
                {
                    foundName.Name = newName;
                    if (foundName.Name != newName)
                        return false;

                    RaiseCustomNameChanged(CustomNameChangeAction.Modify);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates or updates a worksheet-scoped name. If another sheet is active, this worksheet
        /// is activated for the operation, and the previous sheet is reactivated before any
        /// exception is thrown. Deferral while parsing is suspended works as in AddCustomName.
        /// </summary>
        internal override void AddModelScopeCustomName(string name, string value, int baseRow, int baseColumn, string comment, bool ignoredFireChanged)
        {
            if (parsingSuspended)
            {
                _worksheet.SpreadBook.AddImportCustomName(name, value, comment, _worksheet);
                return;
            }

            value = value == null ? string.Empty : value;
            bool successed = true;

            // check the names created at the worksheet scope.
            var foundName = _worksheet.SpreadBook.Names[name, _worksheet];
            var oldSheet = workbook.ActiveSheet;
            bool needActiveSheet = _worksheet != oldSheet;

            if (needActiveSheet)
                _worksheet.Activate();

            if (foundName != null)
            {
                // matched a name in worksheet scope...
                if (ReferenceStyleSC == GrapeCity.Spreadsheet.ReferenceStyle.R1C1)
                {
                    foundName.RefersToR1C1 = value;
                }
                else
                {
                    successed = foundName.SetRefersTo(baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0, value);
                }

                foundName.Comment = comment;
            }
            else
            {
                // New names are added through the worksheet's own Names collection, which gives
                // them worksheet scope.
                successed = _worksheet.Names.Add(name, value, comment, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0) != null;
            }

            if (needActiveSheet)
                oldSheet.Activate();

            if (!successed)
            {
                throw new ParseException(SpreadResources.Strings.GetString("Exception.CustomName.CanNotBeCreated"));
            }

            if (!ignoredFireChanged)
            {
                RaiseCustomNameChanged(CustomNameChangeAction.Add);
            }
        }

        /// <summary>
        /// Follows the same steps as the expression overload of AddCustomName, but with worksheet
        /// scope and temporary sheet activation. ReferenceStyleSC is captured on entry and
        /// reassigned after the sheet switch, so the caller sees the same style afterwards.
        /// </summary>
        internal override void AddModelScopeCustomName(string name, FarPoint.CalcEngine.Expression value, string comment, bool ignoredFireChanged)
        {
            Parser parser = new Parser();
            string unparsedFormula = parser.Unparse(value, 0, 0, true);
            var rs = ReferenceStyleSC;
            var fe = _worksheet.SpreadBook.FormulaEngine;
            fe.EnterContext(_worksheet, 0, 0, false);
            var wb = this._worksheet.SpreadBook;
            var foundName = wb.Names[name, _worksheet];
            var oldSheet = wb.ActiveSheet;
            bool needActiveSheet = _worksheet != oldSheet;

            if (needActiveSheet)
                _worksheet.Activate();

            if (foundName != null)
            {
                foundName.RefersToR1C1 = unparsedFormula;
                foundName.Comment = comment;
            }
            else
            {
                foundName = _worksheet.Names.Add(name, unparsedFormula, comment, 0, 0);
            }

            fe.ExitContext();

            if (needActiveSheet)
                oldSheet.Activate();

            ReferenceStyleSC = rs;

            if (foundName == null)
            {
                throw new ParseException(SpreadResources.Strings.GetString("Exception.CustomName.CanNotBeCreated"));
            }

            if (!ignoredFireChanged)
            {
                RaiseCustomNameChanged(CustomNameChangeAction.Add);
            }
        }

        /// <summary>
        /// Only a worksheet-scoped match is deleted and notified; an unknown name does nothing.
        /// </summary>
        internal override void RemoveModelScopeCustomNameInternal(string name)
        {
            var foundName = _worksheet.Names[name, _worksheet];
            if (foundName != null)
            {
                foundName.Delete();
                RaiseCustomNameChanged(CustomNameChangeAction.Remove);
            }
        }

        /// <summary>
        /// Passes true for the first flag, where the workbook-scoped enumerators pass false. The
        /// visible variant below also passes true for the second flag.
        /// </summary>
        internal override IEnumerator GetModelScopeNameEnumeratorInternal()
        {
            return new NameEnumerator(_worksheet.Names.GetNames(GrapeCity.Spreadsheet.FilterOptions.Defined, GrapeCity.Spreadsheet.FilterScopes.Worksheet), true, false);
        }

        internal IEnumerator GetModelScopeVisibleNameEnumeratorInternal()
        {
            return new NameEnumerator(_worksheet.Names.GetNames(GrapeCity.Spreadsheet.FilterOptions.Defined, GrapeCity.Spreadsheet.FilterScopes.Worksheet), true, true);
        }

        /// <summary>
        /// R1C1 style returns the stored R1C1 text unchanged. Other styles render A1 text relative
        /// to the clamped base cell. A missing name returns an empty string.
        /// </summary>
        internal override string GetModelScopeCustomNameInternal(string name, int baseRow, int baseColumn)
        {
            var foundName = _worksheet.Names[name, _worksheet];
            if (foundName != null)
            {
                if (ReferenceStyle == Model.ReferenceStyle.R1C1)
                {
                    return foundName.RefersToR1C1;
                }
                else
                {
                    return foundName.GetRefersTo(baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The lookup passes this worksheet along with the name; a found result is wrapped in a
        /// SheetReferenceExpression for this worksheet, and null is returned otherwise.
        /// </summary>
        internal override FarPoint.CalcEngine.Expression GetModelScopeCustomNameInternal(string name)
        {
            var cexpr = _worksheet.GetCustomName(name, _worksheet);
            if (cexpr != null)
            {
                return new SheetReferenceExpression(cexpr, _worksheet);
            }

            return null;
        }

        /// <summary>
        /// Deletes every worksheet-scoped defined name with a single Remove notification. Nothing
        /// happens when the worksheet has no SpreadBook or no such names.
        /// </summary>
        internal override void ClearModelScopeCustomNameInternal()
        {
            var wb = _worksheet.SpreadBook;
            if (wb != null)
            {
                var names = _worksheet.Names.GetNames(GrapeCity.Spreadsheet.FilterOptions.Defined, GrapeCity.Spreadsheet.FilterScopes.Worksheet);
                if (names != null && names.Length > 0)
                {
                    for (int i = names.Length - 1; i >= 0; i--)
                    {
                        names[i].Delete();
                    }
                    RaiseCustomNameChanged(CustomNameChangeAction.Remove);
                }
            }
        }

        /// <summary>
        /// Looks up the name at this worksheet's scope; a missing name gives an empty string.
        /// </summary>
        internal override string GetModelScopeCustomNameCommentInternal(string name)
        {
            var cname = _worksheet.SpreadBook.Names[name, _worksheet];
            if (cname != null)
                return cname.Comment;
            return string.Empty;
        }

        /// <summary>
        /// Returns false, with no notification, when no worksheet-scoped name matches.
        /// </summary>
        internal override bool SetModelScopeCustomNameCommentInternal(string name, string comment)
        {
            var foundName = _worksheet.SpreadBook.Names[name, _worksheet];
            if (foundName != null)
            {
                foundName.Comment = comment;
                RaiseCustomNameChanged(CustomNameChangeAction.SetComment);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Renames a workbook-scoped name. A case-insensitive match between the old and new names
        /// returns false, and an existing table named newName throws ArgumentException before any
        /// lookup. Once the name is found, the method raises Modify and returns true without
        /// reading the name back.
        /// </summary>
        internal override bool ModifyCustomNameInternal(string name, string newName)
        {
            if (string.Compare(name, newName, true) == 0)
                return false;

            if (this._worksheet.SpreadBook.HasTable(newName))
                throw new ArgumentException(SpreadResources.Strings.GetString("ITableModelSupport.NameExist"));

            var foundName = _worksheet.SpreadBook.Names[name];
            if (foundName != null)
            {
                foundName.Name = newName;
                RaiseCustomNameChanged(CustomNameChangeAction.Modify);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the name's spelling as stored in the collection, which can differ from the
        /// argument, or null when the name is null or not found.
        /// </summary>
        internal override string CheckModelScopeNameInternal(string name)
        {
            if (name == null)
                return null;

            var foundName = _worksheet.SpreadBook.Names[name, _worksheet];
            if (foundName != null)
                return foundName.Name;

            return null;
        }

        /// <summary>
        /// The workbook-scoped counterpart of CheckModelScopeNameInternal, with the same null
        /// results.
        /// </summary>
        internal override string CheckNameInternal(string name)
        {
            if (name == null)
                return null;

            var foundName = _worksheet.SpreadBook.Names[name];
            if (foundName != null)
                return foundName.Name;

            return null;
        }
        #endregion
        #region IOptimizedEnumerationSupport Members

        bool ICellValueQuery.HasCellGotValue(int rowIndex, int columnIndex)
        {            
            return GrapeCity.Spreadsheet.Win.WorksheetExtension.HasCellGotData(_worksheet, rowIndex, columnIndex, GrapeCity.Spreadsheet.Win.IncludeContents.None);
        }

        bool ICellValueQuery.HasAnyCellInColumnGotValue(int columnIndex) { return  GrapeCity.Spreadsheet.Win.WorksheetExtension.HasAnyCellInColumnGotData(_worksheet, columnIndex, false); }

        bool ICellValueQuery.HasAnyCellInRowGotValue(int rowIndex) { return GrapeCity.Spreadsheet.Win.WorksheetExtension.HasAnyCellInRowGotData(_worksheet, rowIndex, false); }

        /// <summary>
        /// Value-based finding is reported as supported only when no data source is bound.
        /// </summary>
        bool ICellValueQuery.IsSupportedFindingValueDataUsed()
        {
            if (DataSource != null)
                return false;

            return true;
        }

        #endregion

        #region IExpressionSupport

        #region New

        bool ICellValueQuery.HasCellGotDirectFormula(int rowIndex, int columnIndex) { return GrapeCity.Spreadsheet.Win.WorksheetExtension.HasCellGotData(_worksheet, rowIndex, columnIndex, GrapeCity.Spreadsheet.Win.IncludeContents.Formula); }

        /// <summary>
        /// These four helpers pass straight through to WorksheetExtension and return its first or
        /// last data row or column index unchanged.
        /// </summary>
        internal int LastNonEmptyDataRow() { return GrapeCity.Spreadsheet.Win.WorksheetExtension.LastNonEmptyDataRow(_worksheet); }

        internal int FirstNonEmptyDataRow() { return GrapeCity.Spreadsheet.Win.WorksheetExtension.FirstNonEmptyDataRow(_worksheet); }

        internal int LastNonEmptyDataColumn() { return GrapeCity.Spreadsheet.Win.WorksheetExtension.LastNonEmptyDataColumn(_worksheet); }

        internal int FirstNonEmptyDataColumn() { return GrapeCity.Spreadsheet.Win.WorksheetExtension.FirstNonEmptyDataColumn(_worksheet); }

        bool ICellValueQuery.HasAnyCellInColumnGotDirectFormula(int columnIndex) { return GrapeCity.Spreadsheet.Win.WorksheetExtension.HasAnyCellInColumnGotData(_worksheet, columnIndex, true); }
        #endregion

        #endregion

        /// <summary>
        /// The mappings between model columns and data source columns are kept by the worksheet's
        /// DataManager, not by this class.
        /// </summary>
        internal override int GetDataColumnFromModelColumnInternal(int column)
        {
            return _worksheet.DataManager.GetDataSourceColumn(column);
        }

        internal override int GetModelColumnFromDataColumnInternal(int datacolumn)
        {
            return _worksheet.DataManager.GetModelColumnFromDataColumn(datacolumn);
        }

        internal override bool IsColumnBoundInternal(int column)
        {
            return _worksheet.DataManager.IsColumnBound(column);
        }

        /// <summary>
        /// The getter defaults to true when there is no worksheet or BookSet. The setter does
        /// nothing when the value is unchanged, and raises ModelUpdated only when a data source is
        /// bound.
        /// </summary>
        internal override bool AutoGenerateColumnsInternal
        {
            get
            {
                if (_worksheet == null || _worksheet.BookSet == null)
                    return true;
                return _worksheet.DataManager.AutoGenerateColumns;
            }
            set
            {
                var oldAGC = _worksheet.DataManager.AutoGenerateColumns;
                if (oldAGC == value)
                    return;

                _worksheet.DataManager.AutoGenerateColumns = value;

                if (DataSource != null)
                    FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
            }
        }

        /// <summary>
        /// Only indices from 0 to ColumnCount-1 are accepted; the exception message ends with the
        /// rejected index.
        /// </summary>
        internal override void SetModelDataColumnInternal(int column, string columnName)
        {
            if (column < 0 || column >= this.ColumnCount)
            {
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex2") + column.ToString());
            }

            _worksheet.DataManager.SetModelDataColumn(column, columnName);
        }

        /// <summary>
        /// The old mapping is read before the change so that ModelUpdated fires only on a real
        /// change, covering just this column (start column, count 1). It is suppressed while
        /// ignoreAllModelChanges is set.
        /// </summary>
        internal override void SetModelDataColumnInternal(int column, int value)
        {
            int oldValue = GetDataColumnFromModelColumn(column);
            SetModelDataColumnImp(column, value);

            if (oldValue != value && !ignoreAllModelChanges)
            {
                FireChanged(-1, column, -1, 1, SheetDataModelEventType.ModelUpdated);
            }
        }

        private void SetModelDataColumnImp(int column, int value)
        {
            _worksheet.DataManager.SetModelDataColumn(column, value);
        }
    }
}
