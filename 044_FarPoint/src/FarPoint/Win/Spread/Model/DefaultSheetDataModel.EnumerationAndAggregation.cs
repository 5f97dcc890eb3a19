using System;
using System.ComponentModel;
using System.Collections;
using System.Runtime.Serialization;
using System.Text;
using System.Data;
using System.IO;
using FarPoint.CalcEngine;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Spread.Model
{
	/// <summary>
	/// A default data object that provides name-based and index-based storage for the data contained in the cells of a Spread/SXL component.
	/// </summary>
	/// <remarks>
	/// <para>You can set any data in the default data model and expression will be calculated automatically when AutoCalculation is set to true.</para>
	/// <para>
	/// Supports the IDataSourceSupport interface, which is used to connect to a data source and a matching IDataSourceHost interface in a
	/// view component. A data source is a collection of data records. Data sources can be lists, arrays, DataView, DataRows, DataTables,
	/// etc. To set a collection as a data source, use the DataSource property.
	/// </para>
	/// </remarks>
	public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2
        , ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2
        , ISerializable, ICanSerializeXml,ISerializeSupport,ISerializeData,IUnboundRowSupport,ISuspendFormulaParsing
        , IEditableObjectSupport, IDataSourceSupport,INameSupport,INameSupport2, IItemTypeSupport
        , IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport
        , IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState
        , IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6,
        IOptimizedEnumerationSupport7, IErrorTextSupport,IObjectExpressionSupport,ICellValueQuery,ITableModelSupport,ISupportFindFormulaDependent
        , IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IUnionChangeTracker
    {
        /// <summary>
        /// Gets an enumerator for the cell notes in the model.
        /// </summary>
        public DefaultSheetDataModelEnumerator EnumNotes
        {
            get { return CreateEnumerator(DataModelEnumeratorType.Notes); }
        }

        /// <summary>
        /// Gets an enumerator for the cell tags in the model.
        /// </summary>
        public DefaultSheetDataModelEnumerator EnumTags
        {
            get { return CreateEnumerator(DataModelEnumeratorType.Tags); }
        }

        /// <summary>
        /// Gets an enumerator for the cell error texts in the model.
        /// </summary>
        public DefaultSheetDataModelEnumerator EnumErrorText
        {
            get { return CreateEnumerator(DataModelEnumeratorType.ErrorTexts); }
        }

        /// <summary>
        /// Gets an enumerator for the row error texts in the model.
        /// </summary>
        public DefaultSheetDataModelEnumerator EnumRowErrorText
        {
            get { return CreateEnumerator(DataModelEnumeratorType.RowErrorTexts); }
        }

        internal virtual DefaultSheetDataModelEnumerator CreateEnumerator(DataModelEnumeratorType type)
        {
            return new DefaultSheetDataModelEnumerator(this, type);
        }

        private bool IsNullableType(Type type)
        {
            return type != null && type.IsGenericType && !type.IsGenericTypeDefinition
                && typeof(Nullable<>) == type.GetGenericTypeDefinition();
        }

        private void HandleDataChanged(object sender, EventArgs e)
        {
            dataView = null;
            if (autoGenerateColumns && columnBindings!=null)
            {
                columnBindings.Clear();
            }
            // The data view is cleared first so that GetDataView rebuilds it from the new data
            // before the model is resized.
            DataView dt = GetDataView(true);
            if (dt != null)
            {
                ResizeModel(dt.Count, dt.Table.Columns.Count);
            }
            else
            {
                IList il = GetListSource();
                if (il != null)
                {
                    // A list without item properties still gets one column.
                    ResizeModel(il.Count, Math.Max(ItemPropertyCount, 1)); //If no itemproperties, then grid collection mode
                }
            }

            FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
        }

        private static bool IsNumericValue(object v)          
        {
            return (v is double || v is float || v is decimal || v is long || v is  int ||
                v is  short || v is  sbyte || v is  ulong || v is uint || v is  ushort || v is  byte
                || v is DateTime || v is TimeSpan);
        }
        /// <summary>
        /// Searches for a value of the variable cell that makes the formula cell equal
        /// desiredResult, by repeatedly writing the variable and reading the formula back. The
        /// formula may live in another model. The method returns whether the target was reached
        /// within 0.001.
        /// </summary>
        public bool GoalSeek(int variableRow, int variableColumn, DefaultSheetDataModel formulaDataModel,
          int formulaRow, int formulaColumn, double desiredResult)
        {
            object var = GetValue(variableRow, variableColumn);
            object form;
            double xn, xn1, formupon, formdnum;
            bool succeed = false;
            // A variable cell that is not numeric starts the search from 0.
            xn = IsNumericValue(var) ? CalcConvert.ToDouble(var) : 0;
            form = formulaDataModel.GetValue(formulaRow, formulaColumn);
            formupon = (IsNumericValue(form) ? CalcConvert.ToDouble(form) : 0) - desiredResult;
            // Values within 0.001 of the target count as reached. A value that is not numeric is
            // treated as 0 in the residual but never counts as a match.
            if (IsNumericValue(form) && Math.Abs(formupon) < 0.001)
            {
                succeed = true;
                return succeed;
            }
            // When the formula already evaluates to an error, the search stops before any trial,
            // and the variable cell is written back with its current value.
            if (form is CalcError)
            {
                succeed = false;
                SetValue(variableRow, variableColumn, var);
                return succeed;
            }
            // The first trial point is 1% away from the start, or 0.01 when the start is 0, so the
            // secant step below has two distinct points; for example a start of 200 gives a first
            // trial of 202.
            xn1 = xn + (xn == 0 ? 0.01 : 0.01 * xn);
            // The search runs at most 100 trials. On success the variable cell keeps the last
            // trial value, because the loop only exits after SetValue has stored it.
            for (int loop = 0; !succeed && loop < 100; loop++)
            {
                SetValue(variableRow, variableColumn, xn1);
                form = formulaDataModel.GetValue(formulaRow, formulaColumn);
                formdnum = (IsNumericValue(form) ? CalcConvert.ToDouble(form) : 0) - desiredResult;
                if (IsNumericValue(form) && Math.Abs(formdnum) < 0.001)
                {
                    succeed = true;
                }
                else if (form is CalcError || form is GrapeCity.CalcEngine.CalcError)
                {
                    // When a trial makes the formula return an error, the search halves the
                    // distance back toward the last good point and keeps the old secant anchor.
                    xn1 = (xn + xn1) / 2;
                }
                else if (xn - xn1 == 0)
                {
                    xn1 = xn + (xn == 0 ? 0.01 : 0.01 * xn);
                }
                else if (formupon - formdnum == 0)
                {
                    xn1 = xn + (xn1 - xn) * 2;
                }
                else
                {
                    // Secant step through (xn, formupon) and (xn1, formdnum): it moves to where
                    // the line through both points crosses zero. For example, with xn=10, f=-4 and
                    // xn1=12, f=2, it gives 12 - 2*(10-12)/(-4-2) = 11.333.
                    double new_xn = xn1 - formdnum * (xn - xn1) / (formupon - formdnum);
                    xn = xn1;
                    formupon = formdnum;
                    xn1 = new_xn;
                }
            }
            // On failure the variable cell is restored to the value it held before the search
            // began.
            if (!succeed)
            {
                SetValue(variableRow, variableColumn, var);
            }
            return succeed;
        }
        ///<summary>
        ///Calculates the aggregation result for the specified range of cells based on the specified aggregation type.
        ///The cell range starts from the given row and column index and is the number of rows and columns specified.
        ///The row and column index is zero-based.
        ///</summary>
        ///<remarks>
        ///For aggregation formula, the method relies on TableRangeManager to find table column for aggregation.
        ///If the table range is set, this method works as SUBTOTAL formula, aggregation only apply on the value pass in the range when
        ///GetAggregationType is overriten to return none. If the TableRangeManager is not set, the aggregation formula won't be created.
        ///</remarks>
        ///<param name="row">Starting row index</param>
        ///<param name="column">Starting column index</param>
        ///<param name="rowCount">Row count</param>
        ///<param name="columnCount">Column count</param>
        ///<param name="aggType">Aggregation type</param>
        ///<param name="aggformula">Optional aggregation formula</param> 
        ///<returns>Return aggregation result</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated.")]
        public object GetAggregationResult(int row, int column, int rowCount, int columnCount, AggregationType aggType, string aggformula)
        {
            return GetAggregationResultInternal(row, column, rowCount, columnCount, aggType, aggformula);
        }
        internal virtual object GetAggregationResultInternal(int row, int column, int rowCount, int columnCount, AggregationType aggType, string aggformula)
        {
            if (aggType == AggregationType.None)
            {
                return null;
            }

            string formula = aggformula;
            // Only a non-zero aggregation type builds a default formula. A caller-supplied formula
            // is used as given.
            if ((int)aggType != 0)
            {
                if (formula == null || formula.Length <= 0)
                {
                    StringBuilder sb = new StringBuilder();
                    // The aggregation type's numeric value is passed as the SUBTOTAL function
                    // number, giving for example "SUBTOTAL(9,B2:D5)" in A1 style.
                    sb.Append(string.Format("SUBTOTAL({0},", (int)aggType));
                    bool horicolumn = (column >= 0 && columnCount > 0);
                    bool verttcalColumn = (row >= 0 && rowCount > 0);
                    // At least one axis needs a non-negative start and a positive count. A
                    // column-only range produces whole-column references such as "B:D", and a
                    // row-only range produces "2:5".
                    if (!horicolumn && !verttcalColumn)
                    {
                        throw new System.ArgumentException(SpreadResources.Strings.GetString("RalraNo.InvalidArgument"));
                    }
                    // In R1C1 style the row part comes first: "R2C2:R5C4".
                    bool rowFirst = ReferenceStyle == ReferenceStyle.R1C1;
                    if (verttcalColumn && rowFirst)
                    {
                        sb.Append(GetRowReference(row));
                    }
                    if (horicolumn)
                    {
                        sb.Append(GetColumnReference(column));
                    }
                    if (verttcalColumn && !rowFirst)
                    {
                        sb.Append(GetRowReference(row));
                    }
                    sb.Append(":");
                    if (verttcalColumn && rowFirst)
                    {
                        sb.Append(GetRowReference(row + rowCount - 1));
                    }
                    if (horicolumn)
                    {
                        sb.Append(GetColumnReference(column + columnCount - 1));
                    }
                    if (verttcalColumn && !rowFirst)
                    {
                        sb.Append(GetRowReference(row + rowCount - 1));
                    }
                    sb.Append(")");
                    formula = sb.ToString();
                }
            }
            object result = null;
            if (formula != null && formula.Length > 0)
            {
                result = EvaluateFormula(formula);
            }
            AggregateArgs args = new AggregateArgs(row, column, rowCount, columnCount, aggType);
            args.Formula = formula;
            args.Result = result;
            OnAggregate(args);
            // Handlers may replace the formula. A new non-empty formula is evaluated again, while
            // an unchanged formula keeps any Result the handler set.
            if (args.Formula != formula && args.Formula != null && args.Formula.Length > 0)
            {
                args.Result = EvaluateFormula(args.Formula);
            }

            return args.Result;
        }
        ///<summary>
        ///Gets the aggregation operation type for the specified column.
        ///</summary>
        ///<param name="column">Column index</param>
        ///<returns>Aggregation operation type</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated.")]
        public AggregationType GetAggregationType(int column)
        {
            return GetAggregationTypeInternal(column);
        }
        internal virtual AggregationType GetAggregationTypeInternal(int column)
        {
            object obj = aggregationTypes[column];
            if (obj == null) return AggregationType.None;
            else return (AggregationType)aggregationTypes[column];
        }
        ///<summary>
        ///Sets the aggregation operation type of the specified column to the specified type.
        ///</summary>
        ///<param name="column">Column index</param>
        ///<param name="value">Aggregation operation type</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated.")]
        public void SetAggregationType(int column, AggregationType value)
        {
            SetAggregationTypeInternal(column, value);
        }
        internal virtual void SetAggregationTypeInternal(int column, AggregationType value)
        {
            // None is stored as null so that the getter's null check reports None.
            if (value != AggregationType.None)
                aggregationTypes[column] = value;
            else aggregationTypes[column] = null;
        }

        string GetColumnReference(int col)
        {
            StringBuilder sb;
            int index;
            if (ReferenceStyle == ReferenceStyle.A1)
            {
                sb = new StringBuilder();
                index = sb.Length;
                // Converts the zero-based column to letters in bijective base 26: 0 becomes "A",
                // 25 becomes "Z", 26 becomes "AA" and 27 becomes "AB". Each digit is inserted at
                // the front.
                for (col += 1; col > 0; col = (col - 1) / 26)
                {
                    sb.Insert(index, (char)(0x41 + (col - 1) % 26));
                }
                return sb.ToString();
            }
            else if (ReferenceStyle == ReferenceStyle.R1C1)
            {
                return string.Format("C{0}", col + 1);
            }
            // Any other reference style yields an empty reference, so the generated formula has no
            // cell address.
            return string.Empty;
        }

        string GetRowReference(int row)
        {
            if (ReferenceStyle == ReferenceStyle.A1)
            {
                return (row + 1).ToString();
            }
            else if (ReferenceStyle == ReferenceStyle.R1C1)
            {
                return string.Format("R{0}", row + 1);
            }
            return string.Empty;
        }
        private object EvaluateFormula(string formula)
        {
            // The formula is parsed and evaluated relative to cell (0,0), so relative references
            // resolve from the top-left cell.
            Expression exp = this.ParseFormula(0, 0, formula);
            return this.EvaluateExpression(0, 0, exp);
        }

        #region Events

        /// <summary>
        /// Occurs when an aggregation result is calculated.
        /// </summary>
        public event AggregateEventHandler Aggregate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                aggregateHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                aggregateHandler -= value;
            }
        }

        /// <summary>
        /// Raises the Aggregate event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnAggregate(AggregateArgs e)
        {
            if (aggregateHandler != null)
                aggregateHandler(this, e);
        }


        #endregion

        #region Ignore Formula
        /// <summary>
        /// Gets or sets whether the model ignores the formula. 
        /// </summary> 
        public bool IgnoreFormula
        {
            get
            {
                return IgnoreFormulaInternal;
            }
            set
            {
                IgnoreFormulaInternal = value;
            }
        }
        internal virtual bool IgnoreFormulaInternal
        {
            get { return excludeFormulas; }
            set { excludeFormulas = value; }
        }

        ExcludeContents IOptimizedEnumerationSupport7.ExcludeContents
        {
            get
            {
                ExcludeContents rtn = ExcludeContents.None;
                if (excludeFormulas) rtn = rtn | ExcludeContents.Formula;
                if (excludeNotes) rtn = rtn | ExcludeContents.Note;
                if (excludeTags) rtn = rtn | ExcludeContents.Tag;
                if (excludeErrorText) rtn = rtn | ExcludeContents.ErrorText;

                return rtn;
            }
            set
            {
                // Each flag is set only when its bit is present in the value; bits that are absent
                // clear the flag.
                excludeFormulas = (ExcludeContents.Formula == (value & ExcludeContents.Formula));
                excludeNotes = (ExcludeContents.Note == (value & ExcludeContents.Note));
                excludeTags = (ExcludeContents.Tag == (value & ExcludeContents.Tag));
                excludeErrorText = (ExcludeContents.ErrorText == (value & ExcludeContents.ErrorText));
            }
        }


        #endregion

        #region Set Inner Data Store
        internal virtual void SetInnerDataStore(SparseMatrix ids)
        {
            cellValues = ids;
        }
        internal virtual void SetInnerFormulaStore(SparseMatrix ids)
        {
            cellFormulas2 = ids;
            LoadFormulasFromStore();
        }
        /// <summary>
        /// Rebuilds the calculation state for every formula in the newly assigned store and links
        /// each cell into the calc context. The store is walked row by row, then column by column,
        /// with -1 as both the start and the end marker.
        /// </summary>
        private void LoadFormulasFromStore()
        {
            //evaluate formula for cells that still needs to be calculated
            int r = -1;
            int c = -1;
            r = cellFormulas2.FindNextRow(r);
            while (r != -1)
            {
                c = -1;
                c = cellFormulas2.FindNextColumn(r, c);
                while (c != -1)
                {
                    CellCalc mt = GetCellObject(r, c, true);
                    SetFormulaWithTarget(r, c, null, (Expression)cellFormulas2[r, c], true /*as we are calculating*/,
                        null, null, mt);
                    calcContext.LinkCell(mt);
                    c = cellFormulas2.FindNextColumn(r, c);
                }
                r = cellFormulas2.FindNextRow(r);
            }
        }
        #endregion

        #region Add Custom Name
        internal string[] AppendToArray(string[] str, string s)
        {
            if (str == null)
            {
                str = new string[1];
                str[0] = s;
                return str;
            }
            else
            {
                List<string> array = new List<string>(str.Length);
                array.AddRange(str);
                array.Add(s);
                return array.ToArray();
            }
        }

        /// <summary>
        /// Adds a user defined name for a values or formula to the list of names.
        /// </summary>
        /// <param name="name">user-defined name</param>
        /// <param name="value">number/formula string</param>
        /// <param name="baseRow">index of base row</param>
        /// <param name="baseColumn">index of base column</param>
        /// <param name="comment">comment to add to name</param>
        public void AddCustomName(string name, string value, int baseRow, int baseColumn, string comment)
        {
            AddCustomName(name, value,baseRow,baseColumn, comment,false, this.ReferenceStyle == ReferenceStyle.A1);
        }


        internal virtual void AddCustomName(string name, string value, int baseRow, int baseColumn, string comment,
            bool pause, bool a1)
        {
            // While suspended, names are queued in parallel arrays and lists that must stay
            // index-aligned. The name is reserved with a null expression until parsing is resumed.
            if (isSuspended)
            {                
                customNameKeys = AppendToArray(customNameKeys, name);
                aliasNames = AppendToArray(aliasNames, value);
                customNameComments = AppendToArray(customNameComments, comment);                
                if (customNameRows == null) customNameRows=new List<int>();
                if (customNameColumns == null) customNameColumns=new List<int>();                
                customNameColumns.Add(baseColumn);
                customNameRows.Add(baseRow);

                calcContext.SetNameExpression(name, null);
            }
            else
            { 
                calcContext.ParseAndSetName(name,value,baseRow,baseColumn);
                calcContext.SetNameDescription(name,comment);
                if (!pause)RaiseCustomNameChanged(CustomNameChangeAction.Add);
            }
        }
        /// <summary>
        /// Adds a user defined name for values or formula to the list of names.	
        /// </summary>
        /// <param name="name">name to add</param>
        /// <param name="value">value or formula string</param>
        /// <param name="comment">string to add as a comment to the name</param>
        /// <remarks>You can use this method to replace the AddCustomName provided with CalcEngine.</remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use AddCustomName(string, string, int, int, string) to add custom name instead.")]
        public void AddCustomName(string name, Expression value, string comment)
        {
            AddCustomName(name, value, comment, false);
        }
        internal virtual void AddCustomName(string name, Expression value, string comment, bool pause)
        {
            calcContext.SetNameExpression(name, value);
            calcContext.SetNameDescription(name, comment);
            if (!pause)RaiseCustomNameChanged(CustomNameChangeAction.Add);

        }
        /// <summary>
        /// Gets the comment for the specified name.
        /// </summary>
        /// <param name="name">name to evaluate</param>
        /// <returns>string that describes the value of the name</returns>
        public string GetCustomNameComment(string name)
        {
            return GetCustomNameCommentInternal(name);
        }
        internal virtual string GetCustomNameCommentInternal(string name)
        {
            return calcContext.GetNameDescription(name);
        }

        /// <summary>
        /// Sets the comment for the specified name.
        /// </summary>
        /// <param name="name">name to revise</param>
        /// <param name="comment">string that describes the value of the name.</param>
        /// <returns>Type boolean, return true if the name is exist, false if the name is not exist.</returns>
        public bool SetCustomNameComment(string name, string comment)
        {
            return SetCustomNameCommentInternal(name, comment);
        }
        internal virtual bool SetCustomNameCommentInternal(string name, string comment)
        {
            bool rtn=calcContext.SetNameDescription(name, comment);
            if (rtn) RaiseCustomNameChanged(CustomNameChangeAction.SetComment);
            return rtn;
        }

        #endregion

        #region Change Custom Name
        /// <summary>
        /// Occurs when a CustomName has been changed, added or removed.
        /// </summary>
        public event CustomNameEventHandle CustomNameChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                customNameHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                customNameHandler -= value;
            }
        }

        internal void RaiseCustomNameChanged(CustomNameChangeAction a)
        {
            if (customNameHandler != null)
                customNameHandler(this, new CustomNameChangedEventArgs(a));
        }
        /// <summary>
        /// Modifies the name of Model Scope CustomName.
        /// </summary>
        /// <param name="name">old name to modify</param>
        /// <param name="newName">new name</param>
        /// <returns>Type boolean, return true if modifies name successfully, false if modifying name failing.</returns>
        public bool ModifyModelScopeCustomName(string name, string newName)
        {
            return ModifyModelScopeCustomNameInternal(name, newName);
        }
        internal virtual bool ModifyModelScopeCustomNameInternal(string name, string newName)
        {
            // The comparison is case-insensitive, so renaming to a case-only variant returns false
            // without any change.
            if (string.Compare(name, newName, true) == 0)
                return false;
            // The new name must not collide with a table name in the lookup; such a collision
            // throws instead of returning false.
            if (calcContext.Lookup[newName] != null)
                throw new ArgumentException(SpreadResources.Strings.GetString("ITableModelSupport.NameExist"));
            DefinedName2 c = (DefinedName2)modelNameTable[newName];
            if (c != null)
                return false;
            DefinedName2 c1 = (DefinedName2)modelNameTable[name];
            if (c1 == null)
                return false;
            c1.ClearEvaluatedFlags();
            c1.Name = newName;
            modelNameTable.Remove(name);
            modelNameTable.Add(newName, c1);
            // A workbook-scope name with the new name is shadowed by the renamed model-scope name,
            // so the sheets that referenced it are rebound to the model-scope name.
            DefinedName2 c2 = FindCustomNameEntry(newName);
            if (c2 != null)
            {
                c2.ClearEvaluatedFlags();
                c1.ReleaseFromSheets(c2, calcContext.Sheets);
                c2.ClearDirtyFlags();
                DefinedName2 c3 = (DefinedName2)this.nameCommentTable[newName];
                if (c3 != null)
                {
                    this.nameCommentTable.Remove(newName);
                }
            }
            else
            {
                // References parked under the new name in nameCommentTable are taken over by the
                // renamed entry.
                DefinedName2 c4 = (DefinedName2)this.nameCommentTable[newName];
                if (c4 != null)
                {
                    c1.ReleaseFromSheets(c4, calcContext.Sheets);
                    this.nameCommentTable.Remove(newName);
                }
            }
            c1.RecalculateAll();
            c1.ClearDirtyFlags();
            c1.UpdateDependents();
            RaiseCustomNameChanged(CustomNameChangeAction.Modify);
            if (AutoCalculation)
                Recalculate();
            return true;
        }

        #endregion

        #region Model Scope Custom Name
        /// <summary>
        /// Adds a user defined name for a values or formula to the list of Model Scope CustomNames.
        /// </summary>
        /// <param name="name">user-defined name</param>
        /// <param name="value">number/formula string</param>
        /// <param name="baseRow">index of base row</param>
        /// <param name="baseColumn">index of base column</param>
        /// <param name="comment">comment to add to name</param>
        public void AddModelScopeCustomName(string name, string value, int baseRow, int baseColumn, string comment)
        {
            AddModelScopeCustomName(name, value, baseRow, baseColumn, comment, false);
        }
        internal virtual void AddModelScopeCustomName(string name, string value, int baseRow, int baseColumn, string comment,
            bool pause)
        {
            if (isSuspended)
            {                
                modelNameKeys = AppendToArray(modelNameKeys, name);
                modelExpressionValues = AppendToArray(modelExpressionValues, value);
                modelNameComments= AppendToArray(modelNameComments, comment);
                if (PendingRows == null) PendingRows=new List<int>();
                // The base column is recorded in PendingRows, and the base row in modelNameRows.
                PendingRows.Add(baseColumn);
                if (modelNameRows == null)  modelNameRows=new List<int>();
                modelNameRows.Add(baseRow);
                // Registers the name with a null expression and an empty comment while suspended;
                // the queued value is parsed later.
                AddModelScopeCustomName(name, null as Expression,string.Empty, pause);
            }
            else
            {
                Parser parser=Parser.LocalSupport;
                // Negative base coordinates are clamped to 0 before parsing relative references.
                Expression expression = parser.Parse(value, baseRow>0? baseRow: 0,baseColumn>0? baseColumn: 0
                    , ReferenceStyle == ReferenceStyle.R1C1,calcContext.functions,calcContext.NamedFormulas,calcContext.Sheets,calcContext.Lookup);
                AddModelScopeCustomName(name, expression, comment, pause);
            }
        }
        /// <summary>
        /// Adds a user defined name for a values or formula to the list of Model Scope CustomNames.
        /// </summary>
        /// <param name="name">name to add</param>
        /// <param name="value"> value or formula string</param>
        /// <param name="comment">string to add as a comment to the name</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use AddModelScopeCustomName(string, string, int, int, string) to add model scope custom name instead.")]
        public void AddModelScopeCustomName(string name, Expression value, string comment)
        {
            AddModelScopeCustomName(name, value, comment, false);
        }
        internal virtual void AddModelScopeCustomName(string name, Expression value, string comment, bool pause)
        {
            // A model-scope name may not share a name with a table in the lookup.
            if (calcContext.Lookup[name] != null)
                throw new ArgumentException(SpreadResources.Strings.GetString("ITableModelSupport.NameExist"));
            if (!bypassDataView)
            {
                Parser p = new Parser();
                value = p.ExternalizeExpression(value, this);
            }
            // A name that was removed earlier is parked in nameCommentTable and is reused here, so
            // existing references bind to the same object.
            DefinedName2 c = (DefinedName2)this.modelNameTable[name];
            if (c == null)
            {
                c = (DefinedName2)nameCommentTable[name];
                if (c == null)
                {
                    c = new DefinedName2(this, name);
                    modelNameTable.Add(name, c);
                }
                else 
                {
                    nameCommentTable.Remove(name);
                    modelNameTable.Add(name,c);
                }
            }
            c.ResolveAgainstSheets(calcContext.Sheets);
            c.ClearEvaluatedFlags();
            // Old references of the previous expression are released before the new expression is
            // assigned, and the new ones are registered afterward; reversing this order would
            // leave stale links.
            calcContext.ResolveNameReferences(c.Expression, c);
            c.Comment = comment;
            c.Expression = value;
            calcContext.RegisterNameReferences(c.Expression, c);
            c.ClearDirtyFlags();
            c.UpdateDependents();
            if (!pause)RaiseCustomNameChanged(CustomNameChangeAction.Add);
            if(AutoCalculation)
                Recalculate();
        }
        /// <summary>
        /// Removes a user defined name from model CustomNames.
        /// </summary>
        /// <param name="name">name to remove</param>
		public void RemoveModelScopeCustomName(string name)
        {
            RemoveModelScopeCustomNameInternal(name);
        }
        internal virtual void RemoveModelScopeCustomNameInternal(string name)
        {
            // Removal keeps the object in nameCommentTable instead of discarding it, so dependent
            // formulas stay bound and can be re-resolved if the name is added again.
            DefinedName2 c = (DefinedName2)this.modelNameTable[name];
            if (c != null)
            {
                c.ClearEvaluatedFlags();
                calcContext.ResolveNameReferences(c.Expression, c);
                c.Expression = null;
                this.modelNameTable.Remove(name);
                nameCommentTable.Add(name,c);
                c.AdjustAllExpressions();
                c.Rebind();
                c.UpdateDependents();
                RaiseCustomNameChanged(CustomNameChangeAction.Remove);
                if (AutoCalculation)
                    Recalculate();
            }
        }
        /// <summary>
        /// Gets an enumerator of model scope CustomNames.
        /// </summary>
        /// <returns>The enumerator of model scope CustomNames.</returns>
        public IEnumerator GetModelScopeNameEnumerator()
        { 
            return GetModelScopeNameEnumeratorInternal();
        }
        internal virtual IEnumerator GetModelScopeNameEnumeratorInternal()
        {
            return this.modelNameTable.Keys.GetEnumerator();
        }
        /// <summary>
        /// Gets the formula for the specified model scope custom name.
        /// </summary>
        /// <param name="name">name to evaluate</param>
        /// <param name="baseRow">index of base row</param>
        /// <param name="baseColumn">index of base column</param>
        /// <returns>The value for the specified model scope custom name</returns>
        public string GetModelScopeCustomName(string name, int baseRow, int baseColumn)
        {

            return GetModelScopeCustomNameInternal(name, baseRow, baseColumn);
        }
        internal virtual string GetModelScopeCustomNameInternal(string name, int baseRow, int baseColumn)
        {
            Parser parser=Parser.LocalSupport;
            Expression exp = GetModelScopeCustomName(name);
            return parser.Unparse(exp,baseRow>0?baseRow:0,baseColumn>0?baseColumn:0
                ,ReferenceStyle== ReferenceStyle .R1C1);
        }
        /// <summary>
        /// Gets an expression tree for the specified model scope custom name.
        /// </summary>
        /// <param name="name">model scope custom name to evaluate</param>
        /// <returns>The expression for the specified model scope custom name</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method has been deprecated. Use GetModelScopeCustomName(string, int, int) to get formula instead.")]
        public Expression GetModelScopeCustomName(string name)
        {
            return GetModelScopeCustomNameInternal(name);
        }
        internal virtual Expression GetModelScopeCustomNameInternal(string name)
        {
            DefinedName2 c = (DefinedName2)this.modelNameTable[name];
            if (c == null)
            {
                return null;
            }
            return c.Expression;
        }
        /// <summary>
        /// Clears all existing model scope CustomNames.
        /// </summary>
        public void ClearModelScopeCustomName()
        {
            ClearModelScopeCustomNameInternal();
        }
        internal virtual void ClearModelScopeCustomNameInternal()
        {
            if (this.modelNameTable != null && this.modelNameTable.Count > 0)
            {
                Hashtable src = new Hashtable(StringComparer.Create(System.Globalization.
                                                CultureInfo.CurrentCulture, true));         
                // Iterates over a clone because entries are removed from modelNameTable inside the
                // loop.
                src = (Hashtable)this.modelNameTable.Clone();
                foreach(string s in src.Keys)
                {
                    DefinedName2 c = (DefinedName2)this.modelNameTable[s];
                    if (c != null)
                    {
                        c.ClearEvaluatedFlags();
                        calcContext.ResolveNameReferences(c.Expression , c);
                        c.Expression = null;
                        this.modelNameTable.Remove (c.Name);
                        nameCommentTable.Add(s, c);
                        c.AdjustAllExpressions();
                        c.Rebind();
                        c.UpdateDependents();                        
                    }
                }              
                this.modelNameTable.Clear();
                RaiseCustomNameChanged(CustomNameChangeAction.Remove);
                if (AutoCalculation)
                    Recalculate();
            }
        }

        internal DefinedName2 FindModelScopeName(string name)
        {
            return (DefinedName2)this.modelNameTable[name];
        }
        /// <summary>
        /// Gets the comment for the specified model scope custom name.
        /// </summary>
        /// <param name="name">name to get comments for</param>
        /// <returns>string that describes the value of the model scope custom name</returns>
        /// <remarks>CustomName is not designed for multithread.</remarks>
        public string GetModelScopeCustomNameComment(string name)
        {
            return GetModelScopeCustomNameCommentInternal(name);
        }
        internal virtual string GetModelScopeCustomNameCommentInternal(string name)
        {
            DefinedName2 c = FindModelScopeName(name);
            if (c != null)
            {
                return c.Comment;
            }
            return string.Empty;
        }
        /// <summary>
        /// Sets the comment for the specified model scope custom name.
        /// </summary>
        /// <param name="name">name to get comments for</param>
        /// <param name="comment">string that describes the value of the model scope custom name</param>
        /// <returns>Type boolean, return true if set model scope custom name comment successfully, false if adding method scope custom name comment failing.</returns>
        public bool SetModelScopeCustomNameComment(string name, string comment)
        {
            return SetModelScopeCustomNameCommentInternal(name,comment); 
        }
        internal virtual bool SetModelScopeCustomNameCommentInternal(string name, string comment)
        {
            DefinedName2 c = FindModelScopeName(name);
            if (c != null)
            {
                c.Comment = comment;
                RaiseCustomNameChanged(CustomNameChangeAction.SetComment);
                return true;
            }
            return false;
        }

        #endregion

        #region Change Custom Name
        /// <summary>
        /// Modifies the name of Model Scope and Workbook Scope CustomName.
        /// </summary>
        /// <param name="name">old name to modify</param>
        /// <param name="newName">new name</param>
        /// <returns>Type boolean, return true if modifies name successfully, false if modifying name failing.</returns>
        /// <remarks>CustomName is not designed for multithread.</remarks>
        public bool ModifyCustomName(string name, string newName)
        {
            return ModifyCustomNameInternal(name, newName);
        }
        internal virtual bool ModifyCustomNameInternal(string name, string newName)
        {
            bool r = calcContext.RenameName(name, newName);
            if (r) RaiseCustomNameChanged(CustomNameChangeAction.Modify);
            return r;
        }
        #endregion

        #region Change Reference Style
        /// <summary>
        /// Occurs when the reference style has been changed.
        /// </summary>
        public event ReferenceStyleEventHandle ReferenceStyleChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.referenceStyleHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                // Uses Delegate.Remove explicitly; the effect is the same as -=.
                this.referenceStyleHandler = (ReferenceStyleEventHandle)System.Delegate.Remove(this.referenceStyleHandler, value);
            }
        }
        internal void RaiseReferenceStyleChanged()
        {
            if (referenceStyleHandler != null)
                referenceStyleHandler(this, System.EventArgs.Empty);
        }
        #endregion

        #region Check Name
        /// <summary>
        /// Checks whether the specific Model Scope Custom Name exists.
        /// </summary>
        /// <param name="name">Model Scope Custom Name to be checked</param>
        /// <returns>Custom Name if the specific Custom Name exists or null if otherwise.</returns>
        public string CheckModelScopeName(string name)
        {
            return CheckModelScopeNameInternal(name);
        }
        internal virtual string CheckModelScopeNameInternal(string name)
        {
            // Returns the stored name, whose casing may differ from the argument.
            if (name == null || modelNameTable == null || modelNameTable.Count == 0) return null;
            DefinedName2 n = this.modelNameTable[name] as DefinedName2;
            if (n != null) { return n.Name; }
            return null;
        }
        /// <summary>
        /// Checks whether the specific Workbook Scope Custom Name exists.
        /// </summary>
        /// <param name="name">Workbook Scope Custom Name to be checked.</param>
        /// <returns>Custom Name if the specific Custom Name exists or null if otherwise.</returns>
        public string CheckName(string name)
        {
            return CheckNameInternal(name);
        }
        internal virtual string CheckNameInternal(string name)
        {
            if (name == null || calcContext == null || calcContext.NamedFormulas == null || calcContext.NamedFormulas.Count == 0) return null;
            DefinedName2 n = calcContext.NamedFormulas[name] as DefinedName2;
            if (n != null) { return n.Name; }
            
            return null;
        }
        #endregion

        bool ICellValueQuery.HasCellGotValue(int row, int column)
        {
            return cellValues[row, column] != null;
        }

        bool ICellValueQuery.HasAnyCellInColumnGotValue(int column)
        {
            return cellValues.GetColumnCount(column) > 0;
        }

        bool ICellValueQuery.HasAnyCellInRowGotValue(int row)
        {
            return cellValues.GetRowCount(row) > 0;
        }

        /// <summary>
        /// Queries are not supported when the model is bound to a data source.
        /// </summary>
        bool ICellValueQuery.IsSupportedFindingValueDataUsed()
        {
            // DefaultSheetDataModel with custom data is not supported
            if (DataSource!=null)return false;
            return true;
        }

        bool ICellValueQuery.HasCellGotDirectFormula(int row, int column)
        {
            return cellFormulas2[row, column] != null;
        }

        bool ICellValueQuery.HasAnyCellInColumnGotDirectFormula(int column)
        {
            return cellFormulas2.GetColumnCount(column) > 0;
        }

        bool ICellValueQuery.HasAnyCellInRowGotDirectFormula(int row)
        {
            return cellFormulas2.GetRowCount(row) > 0;
        }

        bool ICellValueQuery.HasColumnGotColumnFormula(int column)
        {
            return columnFormulas2[column] != null;
        }

        bool ICellValueQuery.HasRowGotRowFormula(int row)
        {
            return rowFormulas3[row] != null;
        }

        int ICellValueQuery.GetNextNonEmptyCellValueIndexInRowFromSortedListIndex(int row, List<int> sortedColumns, ref int sortedColumnsListCheckStartIndex)
        {
            return cellValues.GetRowColumnPositions(row, sortedColumns, ref sortedColumnsListCheckStartIndex);
        }

        int ICellValueQuery.GetNextNonEmptyCellFormulaIndexInRowFromSortedListIndex(int row, List<int> sortedColumns, ref int sortedColumnsListCheckStartIndex)
        {
            return cellFormulas2.GetRowColumnPositions(row, sortedColumns, ref sortedColumnsListCheckStartIndex);
        }

        int ICellValueQuery.GetPreviousNonEmptyCellValueIndexInRowFromSortedListIndex(int row, List<int> sortedColumns, ref int sortedColumnsListCheckStartIndex)
        {
            return cellValues.GetRowColumnPositionsFrom(row, sortedColumns, ref sortedColumnsListCheckStartIndex);
        }

        int ICellValueQuery.GetPreviousNonEmptyCellFormulaIndexInRowFromSortedListIndex(int row, List<int> sortedColumns, ref int sortedColumnsListCheckStartIndex)
        {
            return cellFormulas2.GetRowColumnPositionsFrom(row, sortedColumns, ref sortedColumnsListCheckStartIndex);
        }

        string ITableModelSupport.AdjustFormulaOnClipboardPaste(string formula, Dictionary<string, ITableRange> newNames,
            Dictionary<string, ITableRange> originalNames, int row, int column,ReferenceStyle rs)
        {
            //When pasting formula on to the sheet, cut table off from the source as well.
            ITableRange br = Parser.LocalSupport.baseTable;
            INameSupport im = Parser.LocalSupport.Source;
            Parser.LocalSupport.Source = this;
            Parser.LocalSupport.baseTable = ((ITableModelSupport)this).TableRangeManager != null ? ((ITableModelSupport)this).TableRangeManager.Find(row,column) : null;
            bool ra1=rs==ReferenceStyle.R1C1;
            // Works on a clone of the lookup so that the temporary renames of tables do not alter
            // the model's own table names.
            Hashtable hsh = (Hashtable)calcContext.Lookup.Clone();
            if (newNames != null)
            {//When pasting formula on one sheet that has the same name table to a different sheet.                
                foreach (KeyValuePair<string, ITableRange> kvp in newNames)
                {
                    // The destination table names are removed first, then the original names are
                    // remapped, so each pasted name resolves to one table.
                    hsh.Remove(kvp.Value.Name);                    
                }
            }
            if (originalNames != null)
            {
                foreach (KeyValuePair<string, ITableRange> kvp in originalNames)
                {
                    hsh[kvp.Key] = kvp.Value;
                }
            }                       
           
            Dictionary<string, ITableRange> addnames = new Dictionary<string, ITableRange>();
            if (newNames != null)
            {
                foreach (KeyValuePair<string, ITableRange> kvp in newNames)
                {
                    hsh[kvp.Key] = kvp.Value;
                    addnames.Add(kvp.Value.Name, kvp.Value);
                }
            }
            try
            {
                Parser.LocalSupport.baseTable = ((ITableModelSupport)this).TableRangeManager != null ? ((ITableModelSupport)this).TableRangeManager.Find(row, column) : null;
                Expression ex = Parser.LocalSupport.Parse(formula, 0 <= row ? row : 0, 0 <= column ? column : 0, ra1, calcContext.functions, calcContext.NamedFormulas, calcContext.Sheets, hsh);
                if (ex != null)
                {
                    Expression newex = ((ITableModelSupport)this).AdjustExpressionWhenCopyRange(ex, addnames, originalNames);
                    // The adjusted text is returned only when the expression changed. Otherwise,
                    // and on any parse failure, the formula is returned exactly as passed in.
                    if (newex!=ex)
                        return Parser.LocalSupport.Unparse(newex, 0 <= row ? row : 0, 0 <= column ? column : 0, ra1);
                }
                
            }
            catch { }
            finally
            {
                Parser.LocalSupport.Source = im;
                Parser.LocalSupport.baseTable = br;
            }
         
            return formula;
        }
    }  
}
