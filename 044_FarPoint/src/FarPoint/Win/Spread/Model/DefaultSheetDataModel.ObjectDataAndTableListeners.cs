/*
 * Keeps the sheet model's stored names, formulas, storage grids and calculation listeners
 * consistent with its data source, and writes the model out for serialization. Pending model-scope
 * and workbook-level names, held in parallel arrays, are merged into hashtables and flattened back
 * into aligned key, value and comment arrays. The serializer uses the same merge rule for names
 * and for row, column and cell formulas: a pending entry wins unless the live entry resolves to
 * something other than a #REF! error. Storage grids are created or resized from row and column
 * counts taken from a DataTable, DataSet, IListSource or IList. Structured table references in
 * formulas are wired to table listeners, and change notifications are queued, collected or raised
 * according to the calculating, defer and collect flags.
 */
using System;
using System.Collections;
using System.Data;
using System.ComponentModel;
using System.Runtime.Serialization;
using FarPoint.CalcEngine;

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
        ISerializable,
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
        IErrorTextSupport,
        IObjectExpressionSupport,
        ICellValueQuery,
        ITableModelSupport,
        ISupportFindFormulaDependent,
        IFormulaParser,
        IDataSourceSupport1,
        IReceiveRowsVisibleStateChangedNotificationSupport,
        IUnionChangeTracker
    {
        #region Methods

        /// <summary>
        /// Merges the pending model-scope names, held in the parallel arrays modelNameKeys,
        /// modelExpressionValues and modelNameValues, into ht, then rebuilds modelNameKeys,
        /// modelExpressionValues and modelNameComments from ht, taking comments from ht2. For each
        /// pending key, the stored text is added when ht lacks the key. When ht already has the
        /// key, the stored text replaces it only if GetModelScopeCustomName resolves the key to a
        /// #REF! ErrorExpression. Example: ht = {A}, keys = [A, B], B has expression text "2": B is
        /// added, and A is kept unless A resolves to #REF!.
        /// </summary>
        internal void ReplaceModelNames(Hashtable ht, Hashtable ht2)
        {
            string[] keys = null;
            String[] vals = null;
            String[] vals2 = null;

            // With an empty ht nothing is merged and the three arrays keep their current contents.
            if (ht.Count > 0)
            {
                if (this.modelNameKeys != null && this.modelNameKeys.Length != 0)
                    for (int i = 0; i < this.modelNameKeys.Length; i++)
                    {
                        // A name already in ht counts as live, so the pending text may only repair
                        // a name that resolves to a #REF! error.
                        if (ht.Contains(this.modelNameKeys[i]))
                        {
                            if (GetModelScopeCustomName(this.modelNameKeys[i]) is FarPoint.CalcEngine.ErrorExpression &&
                               ((FarPoint.CalcEngine.ErrorExpression)GetModelScopeCustomName(this.modelNameKeys[i])).ErrorValue == FarPoint.CalcEngine.CalcError.Reference)
                            {
                                // Expression text at the same index takes priority over the raw
                                // name value. The Length checks allow the value arrays to be
                                // shorter than modelNameKeys.
                                if (modelExpressionValues != null && modelExpressionValues.Length > i && modelExpressionValues[i] != null)
                                    ht[this.modelNameKeys[i]] = this.modelExpressionValues[i];
                                else if (modelNameValues != null && modelNameValues.Length > i && modelNameValues[i] != null)
                                    ht[this.modelNameKeys[i]] = (string)modelNameValues[i];
                            }

                        }
                        else if (this.modelExpressionValues != null && this.modelExpressionValues.Length > i && this.modelExpressionValues[i] != null)
                            ht[this.modelNameKeys[i]] = this.modelExpressionValues[i];
                        else if (modelNameValues != null && modelNameValues.Length > i && modelNameValues[i] != null)
                            ht[this.modelNameKeys[i]] = (string)modelNameValues[i];
                    }


                // The arrays are sized from ht after the merge, so they hold both the live names
                // and the pending names that were added.
                keys = new String[ht.Count];
                vals = new String[ht.Count];
                vals2 = new String[ht.Count];


                // The key order comes from Hashtable enumeration, not from the old array order.
                // Values and comments are looked up by key, so the three arrays stay aligned.
                ht.Keys.CopyTo(keys, 0);

                for (int i = 0; i < keys.Length; i++)
                {
                    // The explicit cast throws InvalidCastException if a value in ht is neither a
                    // string nor null.
                    vals[i] = (string)ht[keys[i]];
                    // The Hashtable indexer returns null for a key missing from ht2, so such a
                    // name gets a null comment.
                    vals2[i] = (string)ht2[keys[i]];

                }

                // Only keys, expression values and comments are replaced. modelNameValues is left
                // as it was.
                this.modelNameKeys = keys;
                this.modelExpressionValues = vals;
                this.modelNameComments = vals2;
            }
        }

        /// <summary>
        /// Does the same merge as ReplaceModelNames for workbook-level names, using customNameKeys,
        /// aliasNames and customNameValues, with GetCustomName deciding whether the live name is a
        /// #REF! error. There are two differences. When ht lacks a pending key, the pending comment
        /// is copied into ht2 as well. The three fields are assigned after the if block, so an
        /// empty ht sets customNameKeys, aliasNames and customNameComments to null.
        /// </summary>
        internal void ReplaceCustomNames(Hashtable ht, Hashtable ht2)
        {
            string[] keys = null;
            String[] vals = null;
            String[] vals2 = null;

            if (ht.Count > 0)
            {
                if (customNameKeys != null && customNameKeys.Length != 0)
                    for (int i = 0; i < customNameKeys.Length; i++)
                    {
                        // A key already present in ht is overwritten only when its live expression
                        // is a #REF! ErrorExpression, so a name that still resolves keeps its
                        // current text.
                        if (ht.Contains(customNameKeys[i]))
                        {
                            if (GetCustomName(customNameKeys[i]) is FarPoint.CalcEngine.ErrorExpression &&
                               ((FarPoint.CalcEngine.ErrorExpression)GetCustomName(customNameKeys[i])).ErrorValue == FarPoint.CalcEngine.CalcError.Reference)
                            {
                                if (aliasNames != null && aliasNames.Length > i && aliasNames[i] != null)
                                    ht[this.customNameKeys[i]] = this.aliasNames[i];
                                else if (customNameValues != null && customNameValues.Length > i && customNameValues[i] != null)
                                    ht[this.customNameKeys[i]] = (string)customNameValues[i];
                            }

                        }
                        else
                        {
                            // A pending alias takes priority over the raw name value at the same
                            // index, matching the order used for model-scope names.
                            if (aliasNames != null && aliasNames.Length > i && aliasNames[i] != null)
                                ht[this.customNameKeys[i]] = this.aliasNames[i];
                            else if (customNameValues != null && customNameValues.Length > i && customNameValues[i] != null)
                                ht[this.customNameKeys[i]] = (string)customNameValues[i];
                            ht2[this.customNameKeys[i]] = this.customNameComments[i];
                        }
                    }

                keys = new String[ht.Count];
                vals = new String[ht.Count];
                vals2 = new String[ht2.Count];


                // Keys come out in Hashtable order. Values and comments below are fetched by key,
                // so their index i matches keys[i].
                ht.Keys.CopyTo(keys, 0);

                for (int i = 0; i < keys.Length; i++)
                {
                    vals[i] = (string)ht[keys[i]];
                    // The as operator turns a comment that is not a string into null instead of
                    // throwing, unlike the value cast on the line above.
                    vals2[i] = ht2[keys[i]] as string;

                }
            }
            // This assignment sits outside the Count check: calling the method with an empty ht
            // clears the three arrays to null.
            this.customNameKeys = keys;
            this.aliasNames = vals;
            this.customNameComments = vals2;

        }


        /// <summary>
        /// Populates the serialization info with the data needed to serialize the model.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Routes through the virtual GetObjectDataInternal so that derived models can add
            // their own entries.
            GetObjectDataInternal(info, context);
        }



        /// <summary>
        /// Fills info with the model's dimensions, binding settings, calculation options, sparse
        /// storage, and merged names and formulas. Formulas are rebuilt as text while the active
        /// reference style is switched to R1C1, and the caller's style is what gets written.
        /// Parser.LocalSupport.ignoreLocalSupport is forced on for the whole save. The finally
        /// block restores the caller's value even when writing throws.
        /// </summary>
        internal virtual void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
        {
            bool save = Parser.LocalSupport.ignoreLocalSupport;
            Parser.LocalSupport.ignoreLocalSupport = true;

            try
            {
                // These empty containers, sized to the current dimensions, are what gets written
                // when no stored formulas of a kind exist.
                SparseArray2 ht = new SparseArray2(rowCount2);
                SparseArray2 ht2 = new SparseArray2(columnCount2);
                SparseMatrix ht4 = new SparseMatrix(rowCount2, columnCount2);
                string[] nameKeys;
                object[] customValues;
                string[] comments;
                string[] customNewNameKeys;
                object[] customNewNameValues;
                string[] customNewNameComments;

                FarPoint.CalcEngine.FunctionInfo[] functions = null;
                // The style saved here is written as "referenceStyle" further down and restored
                // before returning. GetFormula below therefore produces R1C1 text, which does not
                // depend on the cell where a formula is reapplied.
                FarPoint.Win.Spread.Model.ReferenceStyle oldRefStyle = calcContext.ActiveReferenceStyle;
                calcContext.ActiveReferenceStyle = ReferenceStyle.R1C1;

                // Starts from a copy of modelNameTable so that every live model-scope name is
                // present. The loop then replaces each copied value with
                // GetModelScopeCustomName(key, 0, 0) and records its comment in ht8.
                Hashtable ht3 = new Hashtable(this.modelNameTable);
                Hashtable ht8 = new Hashtable();
                int i = 0;
                foreach (String key in this.modelNameTable.Keys)
                {
                    ht3[key] = GetModelScopeCustomName(key, 0, 0);
                    ht8[key] = GetModelScopeCustomNameComment(key);
                }

                // Pending model names are merged with a rule slightly wider than
                // ReplaceModelNames. The pending text is used when the key is absent, when the
                // live name resolves to null, or when it resolves to a #REF! error. The comment is
                // refreshed for every pending key in all three cases.
                if (modelNameKeys != null && modelNameKeys.Length != 0)
                    for (i = 0; i < modelNameKeys.Length; i++)
                    {
                        ht8[this.modelNameKeys[i]] = GetModelScopeCustomNameComment(this.modelNameKeys[i]);

                        bool doIt = false;
                        if (ht3.Contains(this.modelNameKeys[i]))
                        {
                            if (GetModelScopeCustomName(this.modelNameKeys[i]) is FarPoint.CalcEngine.ErrorExpression)
                            {
                                if (((FarPoint.CalcEngine.ErrorExpression)GetModelScopeCustomName(this.modelNameKeys[i])).ErrorValue == FarPoint.CalcEngine.CalcError.Reference)
                                    doIt = true;
                            }
                            else if (GetModelScopeCustomName(this.modelNameKeys[i]) == null)
                                doIt = true;
                        }
                        else
                            doIt = true;

                        if (doIt)
                        {
                            // Expression text is preferred over the raw name value, and the Length
                            // checks allow the value arrays to be shorter than the key array.
                            if (modelExpressionValues != null && modelExpressionValues.Length > i && modelExpressionValues[i] != null)
                                ht3[this.modelNameKeys[i]] = this.modelExpressionValues[i];
                            else if (modelNameValues != null && modelNameValues.Length > i && modelNameValues[i] != null)
                                ht3[this.modelNameKeys[i]] = (string)modelNameValues[i];
                        }

                    }


                // Flattens the merged model names into the parallel "modelNames", "modelValues"
                // and "modelComments" arrays. The order is Hashtable enumeration order, but each
                // index refers to the same name in all three.
                customNewNameKeys = new String[ht3.Count];
                customNewNameValues = new Object[ht3.Count];
                customNewNameComments = new String[ht3.Count];

                ht3.Keys.CopyTo(customNewNameKeys, 0);

                for (i = 0; i < customNewNameKeys.Length; i++)
                {
                    customNewNameValues[i] = ht3[customNewNameKeys[i]];
                    customNewNameComments[i] = (string)ht8[customNewNameKeys[i]];
                }

                Hashtable ht5 = new Hashtable();
                // The workbook-level names in calcContext.NamedFormulas go through the same copy,
                // re-resolve and merge steps, using GetCustomName and GetCustomNameComment.
                Hashtable ht9 = new Hashtable(this.calcContext.NamedFormulas);
                foreach (String key in this.calcContext.NamedFormulas.Keys)
                {
                    ht9[key] = GetCustomName(key, 0, 0);

                    ht5[key] = GetCustomNameComment(key);
                }

                if (customNameKeys != null && customNameKeys.Length != 0)
                    for (i = 0; i < customNameKeys.Length; i++)
                    {
                        bool doIt = false;
                        ht5[customNameKeys[i]] = GetCustomNameComment(customNameKeys[i]);

                        // A pending key replaces a live one only if the live name resolves to null
                        // or to a #REF! error. Keys not yet live are always added.
                        if (ht9.Contains(customNameKeys[i]))
                        {
                            if (GetCustomName(customNameKeys[i]) is FarPoint.CalcEngine.ErrorExpression)
                            {
                                if (((FarPoint.CalcEngine.ErrorExpression)GetCustomName(customNameKeys[i])).ErrorValue == FarPoint.CalcEngine.CalcError.Reference)
                                    doIt = true;
                            }
                            else if (GetCustomName(customNameKeys[i]) == null)
                                doIt = true;
                        }
                        else
                            doIt = true;

                        if (doIt)
                        {
                            if (aliasNames != null && aliasNames.Length > i && aliasNames[i] != null)
                                ht9[customNameKeys[i]] = this.aliasNames[i];
                            else if (customNameValues != null && customNameValues.Length > i && customNameValues[i] != null)
                                ht9[customNameKeys[i]] = (string)customNameValues[i];
                        }
                    }


                // Produces the "names", "values" and "comments" arrays with the same key-aligned
                // layout as the model-scope arrays.
                nameKeys = new String[ht9.Count];
                customValues = new Object[ht9.Count];
                comments = new String[ht9.Count];

                ht9.Keys.CopyTo(nameKeys, 0);

                for (i = 0; i < nameKeys.Length; i++)
                {
                    customValues[i] = ht9[nameKeys[i]];
                    comments[i] = (string)ht5[nameKeys[i]];
                }

                // functions stays null when no custom functions are registered, so
                // "customFunctions" is then written as null.
                if (calcContext.functions.Count > 0)
                {
                    functions = new FarPoint.CalcEngine.FunctionInfo[calcContext.functions.Count];
                    calcContext.functions.Values.CopyTo(functions, 0);
                }


                // ht then refers to the rowFormulas2 object itself rather than a copy, so the
                // overlay loop below writes its entries into rowFormulas2.
                if (this.rowFormulas2 != null && !this.rowFormulas2.IsEmpty)
                {
                    ht = this.rowFormulas2;
                }

                if (this.rowFormulas3 != null && !this.rowFormulas3.IsEmpty)
                {
                    // SeekNextNonNull starts from -1 and returns -1 after the last non-null slot.
                    // Each row formula in rowFormulas3 is written as R1C1 text from GetFormula(n,
                    // -1). An entry already in ht is kept when the row's live expression is a
                    // #REF! error. Example: if row 4 has entries in both containers and
                    // GetExpression(4, -1) is #REF!, ht[4] keeps its existing value.
                    int n = -1;
                    this.rowFormulas3.SeekNextNonNull(ref n);
                    while (n != -1)
                    {
                        bool doIt = true;
                        if (ht[n] != null && GetExpression(n, -1) is FarPoint.CalcEngine.ErrorExpression &&
                            ((FarPoint.CalcEngine.ErrorExpression)GetExpression(n, -1)).ErrorValue == FarPoint.CalcEngine.CalcError.Reference)
                            doIt = false;

                        if (doIt)
                            ht[n] = GetFormula(n, -1);
                        this.rowFormulas3.SeekNextNonNull(ref n);
                    }
                }

                // For columns the roles are reversed: columnFormulas3 is the base that gets
                // reused, and columnFormulas2 supplies the formulas written over it. The same
                // #REF! rule applies.
                if (this.columnFormulas3 != null && !this.columnFormulas3.IsEmpty)
                    ht2 = this.columnFormulas3;

                if (this.columnFormulas2 != null && !this.columnFormulas2.IsEmpty)
                {
                    int n = -1;
                    this.columnFormulas2.SeekNextNonNull(ref n);
                    while (n != -1)
                    {
                        bool doIt = true;
                        if (ht2[n] != null && GetExpression(-1, n) is FarPoint.CalcEngine.ErrorExpression &&
                            ((FarPoint.CalcEngine.ErrorExpression)GetExpression(-1, n)).ErrorValue == FarPoint.CalcEngine.CalcError.Reference)
                            doIt = false;

                        if (doIt)
                            ht2[n] = GetFormula(-1, n);
                        this.columnFormulas2.SeekNextNonNull(ref n);
                    }

                }

                // Cell formulas use cellFormulas as the base and walk every non-empty cell of
                // cellFormulas2, row by row and then column by column, until FindNextRow and
                // FindNextColumn return -1.
                if (this.cellFormulas != null && this.cellFormulas.UsedRows > 0)
                    ht4 = this.cellFormulas;

                if (this.cellFormulas2 != null && this.cellFormulas2.UsedRows > 0)
                {
                    int m = this.cellFormulas2.FindNextRow(-1);
                    while (m != -1)
                    {
                        int n = -1;
                        n = cellFormulas2.FindNextColumn(m, n);

                        while (n != -1)
                        {
                            bool doIt = true;
                            // An existing base entry survives only when the cell's live expression
                            // is a #REF! ErrorExpression. Otherwise the R1C1 text from GetFormula
                            // replaces it.
                            if (ht4[m, n] != null && GetExpression(m, n) is FarPoint.CalcEngine.ErrorExpression &&
                                ((FarPoint.CalcEngine.ErrorExpression)GetExpression(m, n)).ErrorValue == FarPoint.CalcEngine.CalcError.Reference)
                                doIt = false;

                            if (doIt)
                                ht4[m, n] = GetFormula(m, n);

                            n = cellFormulas2.FindNextColumn(m, n);
                        }
                        m = cellFormulas2.FindNextRow(m);
                    }
                }

                // The entry names written from here on are the ones a reader of this
                // SerializationInfo must look up.
                info.AddValue("DefaultSheetDataModel_saveVersion", FormatVersion);
                info.AddValue("Name", this.Name);
                info.AddValue("rowCount", rowCount2);
                info.AddValue("columnCount", columnCount2);
                info.AddValue("autoCalculation", this.calcContext.AutoRecalc);
                info.AddValue("autoGenerateColumns", this.autoGenerateColumns);
                info.AddValue("parentRowIndex", this.parentRowIndex);
                info.AddValue("parentRelationName", this.parentRelationName);
                info.AddValue("parentModel", this.parentModel);
                info.AddValue("UnBoundNewRowIndex", unboundNewRowIndex);


                // Because && binds tighter than ||, a DataTable is always handled here, while any
                // other source must be non-null and of a serializable runtime type. Every other
                // case writes a null "dataSource".
                if (dataSource != null && dataSource.GetType().IsSerializable || dataSource is DataTable)
                {
                    // Only component sources are checked against their site. A serializable source
                    // that is not a component is written as it is.
                    IComponent comp = dataSource as IComponent;
                    if (comp != null)
                    {
                        ISite site = comp.Site;
                        // A DataTable that belongs to a DataSet is written as the whole DataSet,
                        // with the table name as dataMember. This assignment changes the model's
                        // own dataSource and dataMember fields, not just the saved copy, and the
                        // design-mode check uses the DataSet's site.
                        if (dataSource is DataTable)
                        {
                            DataTable datatable = dataSource as DataTable;
                            if (datatable.DataSet != null)
                            {
                                site = datatable.DataSet.Site;
                                this.dataMember = datatable.TableName;
                                this.dataSource = datatable.DataSet;
                            }
                        }
                        // A standalone DataTable is first added to a new DataSet. dataSource still
                        // refers to the table itself.
                        if (dataSource is DataTable && ((DataTable)dataSource).DataSet == null)
                        {
                            DataSet ds = new DataSet();
                            ds.Tables.Add((DataTable)dataSource);
                        }

                        // Outside design mode, or with no site at all, the DataSet or DataTable is
                        // switched to binary remoting format and then written. At design time null
                        // is written in its place.
                        if (site == null || !site.DesignMode)
                        {
                            if (dataSource is DataSet)
                            {
                                DataSet ds = dataSource as DataSet;
                                ds.RemotingFormat = System.Data.SerializationFormat.Binary;
                            }
                            else if (dataSource is DataTable)
                            {
                                DataTable dt = dataSource as DataTable;
                                dt.RemotingFormat = System.Data.SerializationFormat.Binary;
                            }
                            info.AddValue("dataSource", dataSource);
                        }
                        else
                            info.AddValue("dataSource", null);
                    }
                    else
                    {
                        info.AddValue("dataSource", dataSource);
                    }

                }
                else
                {
                    info.AddValue("dataSource", null);
                }

                info.AddValue("dataMember", dataMember);
                info.AddValue("itemType", elementType);

                // The reference style the caller had, not the R1C1 style used for the formula
                // text, is stored.
                info.AddValue("referenceStyle", oldRefStyle);
                info.AddValue("iteration", calcContext.EnableIteration);
                info.AddValue("maximumIterations", calcContext.MaxIterations);
                info.AddValue("maximumChange", calcContext.MaximumChange2);
                // Empty or missing containers are written as null rather than as empty objects.
                // The same applies to the cell containers further down, using UsedRows == 0 as the
                // empty test.
                info.AddValue("columnBindings", (columnBindings != null && !columnBindings.IsEmpty) ? columnBindings : null);
                info.AddValue("columnFormulas", (ht2 != null && !ht2.IsEmpty) ? ht2 : null);
                // ht is never null here, because it is either the empty SparseArray2 created above
                // or the non-null rowFormulas2.
                info.AddValue("rowFormulas", (!ht.IsEmpty) ? ht : null);

                info.AddValue("rowErrorTexts", this.rowErrorTexts == null ? null : rowErrorTexts);
                info.AddValue("cellValues", (this.cellValues != null && this.cellValues.UsedRows != 0) ? this.cellValues : null);
                info.AddValue("cellFormulas", (ht4 != null && ht4.UsedRows != 0) ? ht4 : null);
                info.AddValue("cellNotes", this.cellNotes == null || this.cellNotes.UsedRows == 0 ? null : cellNotes);
                info.AddValue("cellTags", this.cellTags == null || this.cellTags.UsedRows == 0 ? null : cellTags);
                info.AddValue("cellErrorTexts", this.cellErrorTexts == null || this.cellErrorTexts.UsedRows == 0 ? null : cellErrorTexts);
                info.AddValue("rowIndexes", this.rowIndexes);
                info.AddValue("customFunctions", functions);
                info.AddValue("names", nameKeys);
                info.AddValue("values", customValues);
                info.AddValue("comments", comments);
                info.AddValue("modelNames", customNewNameKeys);
                info.AddValue("modelValues", customNewNameValues);
                info.AddValue("modelComments", customNewNameComments);

                // Puts the active reference style back once every formula has been turned into
                // R1C1 text.
                calcContext.ActiveReferenceStyle = oldRefStyle;
                info.AddValue("unionedChangeCellRange", this.changeRangeUnioned);
            }
            finally
            {
                // Runs whether or not serialization succeeded, so the parser flag cannot stay
                // forced on.
                Parser.LocalSupport.ignoreLocalSupport = save;
            }
        }

        /// <summary>
        /// Allocates fresh, empty storage for the given size, discarding previous values, formulas,
        /// notes, tags and error texts. ResizeModel, by contrast, keeps existing contents. When
        /// AutoGenerateColumns is off and a data view exists, the existing columnCount2 overrides
        /// the columns argument. The method ends by clearing isSuspended and registering the sheet
        /// with calcContext.
        /// </summary>
        internal void InitializeGrids(int rows, int columns)
        {
            this.rowCount2 = rows;

            if (this.AutoGenerateColumns == false && this.GetDataView() != null)
            {
                columns = this.columnCount2;
            }
            else
                this.columnCount2 = columns;

            this.cellValues = new SparseMatrix(rows, columns);
            this.cellFormulas2 = new SparseMatrix(rows, columns);
            this.rowFormulas3 = new SparseArray2(rows);
            this.rowErrorTexts = new SparseArray2(rows);
            this.columnFormulas2 = new SparseArray2(columns);


            if (!AutoGenerateColumns && this.columnBindings != null)
                this.columnBindings.Length = columns;
            else
                this.columnBindings = new SparseArray2(columns);

            this.cellNotes = new SparseMatrix(rows, columns);
            this.cellTags = new SparseMatrix(rows, columns);
            this.cellErrorTexts = new SparseMatrix(rows, columns);

            // A bound model maps each model row to the data row with the same index. Example: rows
            // = 3 gives rowIndexes [0, 1, 2]. An unbound model leaves the list empty.
            rowIndexes.Clear();

            if (DataSource != null)
            {
                for (int row = 0; row < rows; row++)
                    rowIndexes.Add(row);
            }

            if (DataSource != null && this.AutoGenerateColumns)
            {
                this.columnCount2 = columns;
                System.Data.DataTable dt = GetDataTable();
                if (dt != null)
                    columnCount2 = dt.Columns.Count;
                else
                {
                    IList list = GetListSource();
                    if (list != null)
                        this.columnCount2 = Math.Max(ItemPropertyCount, 1);
                }

                for (int i = 0; i < columnCount2; i++)
                {
                    SetModelDataColumn(i, i);
                }
            }


            isSuspended = false;
            this.calcContext.RegisterSheet(this);
        }

        /// <summary>
        /// Walks an expression tree depth-first and, for each TableReferenceExpression aimed at
        /// tableRange, builds an external reference from the table state captured in calcContext.
        /// It applies that reference at modelRow, modelColumn through ApplyExpressionAt. Unary and
        /// binary operators recurse into their operands. A multi-range expression recurses into its
        /// first and last references only. Expression kinds not listed here are ignored.
        /// </summary>
        private void CollectTableReferences(int modelRow, int modelColumn, Expression expr, ITableRange tableRange)
        {
            if (expr is UnaryOperatorExpression)
            {
                UnaryOperatorExpression unaryExpr = (UnaryOperatorExpression)expr;
                CollectTableReferences(modelRow, modelColumn, unaryExpr.Arg, tableRange);
            }
            else if (expr is BinaryOperatorExpression)
            {
                BinaryOperatorExpression binaryExpr = (BinaryOperatorExpression)expr;
                CollectTableReferences(modelRow, modelColumn, binaryExpr.Arg0, tableRange);
                CollectTableReferences(modelRow, modelColumn, binaryExpr.Arg1, tableRange);
            }
            else if (expr is MultiRangeExpression)
            {
                MultiRangeExpression mulRangeExpr = (MultiRangeExpression)expr;
                CollectTableReferences(modelRow, modelColumn, mulRangeExpr.FirstReference, tableRange);
                CollectTableReferences(modelRow, modelColumn, mulRangeExpr.LastReference, tableRange);
            }
            else if (expr is FunctionExpression)
            {
                FunctionExpression funcExpr = (FunctionExpression)expr;
                FunctionInfo info = funcExpr.Function;

                // Arguments whose values the function ignores are skipped. When the FunctionInfo
                // is null, every argument is visited.
                for (int i = 0; i < funcExpr.ArgCount; i++)
                {
                    if (info == null || !info.IgnoresValues(i))
                        CollectTableReferences(modelRow, modelColumn, funcExpr.GetArg(i), tableRange);
                }
            }
            else if (expr is TableReferenceExpression)
            {
                TableReferenceExpression tableReferenceExpression = expr as TableReferenceExpression;
                ITableRange tableReferenceTableRange = tableReferenceExpression.TableData as ITableRange;
                // Comparing two interface-typed references with == checks object identity, so only
                // references to this exact table object are converted.
                if (tableReferenceTableRange != null && tableRange == tableReferenceTableRange)
                {
                    CellRangeOptions captured = calcContext.GetTableState(tableReferenceTableRange);
                    ExternalReferenceExpression extExpr = TableUtils.CreateExternalReference(
                        modelRow, modelColumn,
                        tableReferenceExpression.FirstColumnIndex, tableReferenceExpression.LastColumnIndex,
                        tableReferenceExpression.Keyword, tableReferenceTableRange.DataSource, captured.Range, captured.IsHeader, captured.IgnoreValues);

                    // A null result from CreateExternalReference leaves the cell's expression
                    // unchanged.
                    if (extExpr != null)
                        ApplyExpressionAt(modelRow, modelColumn, extExpr, false);
                }
            }
        }

        /// <summary>
        /// Visits every formula cell stored in cellFormulas2 within the rectangle from row, column
        /// spanning rowCount rows and columnCount columns, and passes each to
        /// CollectTableReferences. Example: row = 2 and rowCount = 3 covers rows 2 to 4, and the
        /// loop ends at the first stored row at 5 or beyond.
        /// </summary>
        private void CollectRangeTableReferences(int row, int column, int rowCount, int columnCount, ITableRange tableRange)
        {
            int modelRow = cellFormulas2.GetNextRow(row);
            while (modelRow != -1 && modelRow < row + rowCount)
            {
                int modelColumn = cellFormulas2.GetNextColumn(modelRow, column);
                while (modelColumn != -1 && modelColumn < column + columnCount)
                {
                    // The stored object is cast to Expression, so a non-expression value in
                    // cellFormulas2 would throw InvalidCastException.
                    Expression expr = (FarPoint.CalcEngine.Expression)cellFormulas2[modelRow, modelColumn];
                    CollectTableReferences(modelRow, modelColumn, expr, tableRange);

                    modelColumn = cellFormulas2.FindNextColumn(modelRow, modelColumn);
                }

                modelRow = cellFormulas2.FindNextRow(modelRow);
            }
        }

        /// <summary>
        /// Registers a dependency between a table and a calc node. The caller passes true in add
        /// for the All, None and Here keywords and false for the None, Data and DataAndTotals
        /// keywords, and form carries the caller's range flag. A given listener is registered as an
        /// object listener. Otherwise the index shape picks a cell, row or column node, created if
        /// needed. With both indexes -1 and no listener, nothing is registered.
        /// </summary>
        private void AddTableListener(bool add, int rowIndex, int columnIndex, CalcNode listener, ITableRange tableRange, int firstColumnIndex, int lastColumnIndex, bool form)
        {
            // A column span of -1 to -1 means the whole table, expressed as positions relative to
            // its first column. Example: a table spanning columns 3 to 7 gets 0 to 4.
            if (firstColumnIndex == -1 && lastColumnIndex == -1)
            {
                firstColumnIndex = 0;
                lastColumnIndex = tableRange.LastColumnIndex - tableRange.FirstColumnIndex;
            }

            TableDataCalc tableData = this.calcContext.GetTableCalc(tableRange);
            if (listener != null)
            {
                tableData.AddObjectListener(listener, firstColumnIndex, lastColumnIndex, add, form);
                return;
            }

            if (rowIndex >= 0 && columnIndex >= 0)
            {
                CellCalc node = GetCellObject(rowIndex, columnIndex, true);
                tableData.AddCellListener(node, firstColumnIndex, lastColumnIndex, add, form);
            }
            else if (rowIndex >= 0 && columnIndex == -1)
            {
                RowCalc node = GetRowObject(rowIndex, true);
                tableData.AddRowListener(node, firstColumnIndex, lastColumnIndex, add, form);
            }
            else if (rowIndex == -1 && columnIndex >= 0)
            {
                ColumnCalc node = GetColumnObject(columnIndex, true);
                tableData.AddColumnListener(node, firstColumnIndex, lastColumnIndex, add, form);
            }
        }

        /// <summary>
        /// Hands the registered table listeners to the table calc so they are added to the dirty
        /// set. A table with no calc object is ignored.
        /// </summary>
        private void AddDirtyListeners(ITableRange tableRange)
        {
            TableDataCalc tableData = this.calcContext.GetTableCalc(tableRange);
            if (tableData != null)
                tableData.AddListenersToDirty();
        }

        /// <summary>
        /// Same as AddDirtyListeners, but the listeners go to the adjustment pass. A null table
        /// calc is ignored here too.
        /// </summary>
        private void AddAdjustListeners(ITableRange tableRange)
        {
            TableDataCalc tableData = this.calcContext.GetTableCalc(tableRange);
            if (tableData != null)
                tableData.AddListenersToAdjust();
        }

        /// <summary>
        /// Chooses which registrations a structured reference needs from its keyword. All, None and
        /// Here register with the first flag true, gated by addForm. None, Data and DataAndTotals
        /// register with it false, gated by addValue. None is in both groups and can register
        /// twice. Keywords outside both groups register nothing.
        /// </summary>
        private void AddTableReferenceListeners(TableReferenceExpression refExpr, int rowIndex, int columnIndex, CalcNode listener, bool range, bool addForm, bool addValue)
        {
            StructuredTableReferenceKeywordType keyword = refExpr.Keyword;
            if (keyword == StructuredTableReferenceKeywordType.All ||
                keyword == StructuredTableReferenceKeywordType.None ||
                keyword == StructuredTableReferenceKeywordType.Here)
            {
                if (addForm)
                    AddTableListener(true, rowIndex, columnIndex, listener, (ITableRange)refExpr.TableData, refExpr.FirstColumnIndex, refExpr.LastColumnIndex, range);
            }

            if (keyword == StructuredTableReferenceKeywordType.None ||
                keyword == StructuredTableReferenceKeywordType.Data ||
                keyword == StructuredTableReferenceKeywordType.DataAndTotals)
            {
                if (addValue)
                    AddTableListener(false, rowIndex, columnIndex, listener, (ITableRange)refExpr.TableData, refExpr.FirstColumnIndex, refExpr.LastColumnIndex, range);
            }
        }

        /// <summary>
        /// Mirrors AddTableReferenceListeners with the same two keyword groups, so a removal undoes
        /// exactly the registrations that the add made for the same keyword and flags.
        /// </summary>
        private void RemoveTableReferenceListeners(TableReferenceExpression refExpr, int rowIndex, int columnIndex, CalcNode listener, bool removeForm, bool removeValue)
        {
            StructuredTableReferenceKeywordType keyword = refExpr.Keyword;
            if (keyword == StructuredTableReferenceKeywordType.All ||
                keyword == StructuredTableReferenceKeywordType.None ||
                keyword == StructuredTableReferenceKeywordType.Here)
            {
                if (removeForm)
                    RemoveTableListener(true, rowIndex, columnIndex, listener, (ITableRange)refExpr.TableData, refExpr.FirstColumnIndex, refExpr.LastColumnIndex);
            }

            if (keyword == StructuredTableReferenceKeywordType.None ||
                keyword == StructuredTableReferenceKeywordType.Data ||
                keyword == StructuredTableReferenceKeywordType.DataAndTotals)
            {
                if (removeValue)
                    RemoveTableListener(false, rowIndex, columnIndex, listener, (ITableRange)refExpr.TableData, refExpr.FirstColumnIndex, refExpr.LastColumnIndex);
            }
        }

        /// <summary>
        /// Undoes AddTableListener with the same whole-table expansion of a -1 to -1 column span.
        /// Node lookups pass false to the Get*Object methods, where registration passes true. There
        /// is no form argument.
        /// </summary>
        private void RemoveTableListener(bool add, int rowIndex, int columnIndex, CalcNode listener, ITableRange tableRange, int firstColumnIndex, int lastColumnIndex)
        {
            if (firstColumnIndex == -1 && lastColumnIndex == -1)
            {
                firstColumnIndex = 0;
                lastColumnIndex = tableRange.LastColumnIndex - tableRange.FirstColumnIndex;
            }

            TableDataCalc tableData = this.calcContext.GetTableCalc(tableRange);
            if (listener != null)
            {
                tableData.RemoveObjectListener(listener, firstColumnIndex, lastColumnIndex, add);
                return;
            }

            if (rowIndex >= 0 && columnIndex >= 0)
            {
                CellCalc node = GetCellObject(rowIndex, columnIndex, false);
                tableData.RemoveCellListener(node, firstColumnIndex, lastColumnIndex, add);
            }
            else if (rowIndex >= 0 && columnIndex == -1)
            {
                RowCalc node = GetRowObject(rowIndex, false);
                tableData.RemoveRowListener(node, firstColumnIndex, lastColumnIndex, add);
            }
            else if (rowIndex == -1 && columnIndex >= 0)
            {
                ColumnCalc node = GetColumnObject(columnIndex, false);
                tableData.RemoveColumnListener(node, firstColumnIndex, lastColumnIndex, add);
            }
        }

        /// <summary>
        /// Registers a node with the table's non-existing-row listener set instead of a column
        /// span. An explicit listener is used directly. Otherwise o is reused when it is already a
        /// node of the kind the index shape asks for, else that node is looked up with create set
        /// to true.
        /// </summary>
        private void AttachNonExistRowListener(int rowIndex, int columnIndex, CalcNode listener, ITableRange tableRange, object o)
        {
            TableDataCalc tableData = this.calcContext.GetTableCalc(tableRange);
            if (listener != null)
            {
                tableData.AddNonExistTableRowListener(listener);
                return;
            }

            if (rowIndex >= 0 && columnIndex >= 0)
            {
                CellCalc node = o is CellCalc ? (CellCalc)o : GetCellObject(rowIndex, columnIndex, true);
                tableData.AddNonExistTableRowListener(node);
            }
            else if (rowIndex >= 0 && columnIndex == -1)
            {
                RowCalc node = o is RowCalc ? (RowCalc)o : GetRowObject(rowIndex, true);
                tableData.AddNonExistTableRowListener(node);
            }
            else if (rowIndex == -1 && columnIndex >= 0)
            {
                ColumnCalc node = o is ColumnCalc ? (ColumnCalc)o : GetColumnObject(columnIndex, true);
                tableData.AddNonExistTableRowListener(node);
            }
        }

        /// <summary>
        /// Reverses AttachNonExistRowListener with the same choice of node. Lookups here also pass
        /// true to the Get*Object methods.
        /// </summary>
        private void DetachNonExistRowListener(int rowIndex, int columnIndex, CalcNode listener, ITableRange tableRange, object o)
        {
            TableDataCalc tableData = this.calcContext.GetTableCalc(tableRange);
            if (listener != null)
            {
                tableData.RemoveNonExistTableRowListener(listener);
                return;
            }

            if (rowIndex >= 0 && columnIndex >= 0)
            {
                CellCalc node = o is CellCalc ? (CellCalc)o : GetCellObject(rowIndex, columnIndex, true);
                tableData.RemoveNonExistTableRowListener(node);
            }
            else if (rowIndex >= 0 && columnIndex == -1)
            {
                RowCalc node = o is RowCalc ? (RowCalc)o : GetRowObject(rowIndex, true);
                tableData.RemoveNonExistTableRowListener(node);
            }
            else if (rowIndex == -1 && columnIndex >= 0)
            {
                ColumnCalc node = o is ColumnCalc ? (ColumnCalc)o : GetColumnObject(columnIndex, true);
                tableData.RemoveNonExistTableRowListener(node);
            }
        }

        /// <summary>
        /// Fires Changed event of SheetDataModel. 
        /// </summary>
        /// <param name="row">The zero-based row index of the changed data.</param>
        /// <param name="column">The zero-based column index of the changed data.</param>
        /// <param name="rowCount">The number of rows changed.</param>
        /// <param name="columnCount">The number of columns changed.</param>
        /// <param name="type">The type of the SheetDataModelEventArgs.</param>
        protected override void FireChanged(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type)
        {
            // Nothing is queued, collected or raised unless isCalculating is true.
            if (isCalculating)
            {
                // Suspend firing if model updation is suspended.
                if (deferFire)
                {
                    QueuePendingChange(row, column, rowCount, columnCount, type);
                    return;
                }

                // Add event notifications to suspendedEventsList collection if suspendEventFiring is true.
                // Else fire the event normally.
                if (collectFire)
                    AddToSuppendFireList(row, column, rowCount, columnCount, type);
                else
                    base.FireChanged(row, column, rowCount, columnCount, type);
            }
        }

        /// <summary>
        /// Passing -1 for every position and count reports a change to the whole model rather than
        /// to a cell range.
        /// </summary>
        internal void FireModelUpdated()
        {
            FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
        }

        /// <summary>
        /// Fires Changed event of SheetDataModel. 
        /// </summary>
        /// <param name="row">The zero-based row index of the changed data.</param>
        /// <param name="column">The zero-based column index of the changed data.</param>
        /// <param name="rowCount">The number of rows changed.</param>
        /// <param name="columnCount">The number of columns changed. </param>
        protected override void FireChanged(int row, int column, int rowCount, int columnCount)
        {
            // Uses the same isCalculating, deferFire and collectFire checks as the typed overload,
            // and records the change as CellsUpdated.
            if (isCalculating)
            {
                // Suspend firing if model updation is suspended
                if (deferFire)
                {
                    QueuePendingChange(row, column, rowCount, columnCount, SheetDataModelEventType.CellsUpdated);
                    return;
                }

                // Add event notifications to suspendedEventsList collection if suspendEventFiring is true.
                // Else fire the event normally.
                if (collectFire)
                    AddToSuppendFireList(row, column, rowCount, columnCount, SheetDataModelEventType.CellsUpdated);
                else
                    base.FireChanged(row, column, rowCount, columnCount);
            }
        }

        /// <summary>
        /// Fires Changed event of SheetDataModel. 
        /// </summary>
        /// <param name="row">The zero-based row index of the changed data.</param>
        /// <param name="column">The zero-based column index of the changed data.</param>
        protected override void FireChanged(int row, int column)
        {
            // Reports a single cell as a 1 by 1 range, whether the change is queued, collected or
            // raised directly.
            if (isCalculating)
            {
                // Suspend firing if model updation is suspended.
                if (deferFire)
                {
                    QueuePendingChange(row, column, 1, 1, SheetDataModelEventType.CellsUpdated);
                    return;
                }

                // Add event notifications to suspendedEventsList collection if suspendEventFiring is true.
                // Else fire the event normally.
                if (collectFire)
                    AddToSuppendFireList(row, column, 1, 1, SheetDataModelEventType.CellsUpdated);
                else
                    base.FireChanged(row, column);
            }
        }

        /// <summary>
        /// Implements firing the Changed event with the given parameter.
        /// </summary>
        /// <param name="e">SheetDataModelEventArgs containing event data.</param>
        protected override void OnChanged(FarPoint.Win.Spread.SheetDataModelEventArgs e)
        {
            // Applies the same gating to an event-args object: deferred or collected changes are
            // recorded from the fields of e, and only the direct path passes e itself to the base
            // class.
            if (isCalculating)
            {
                // Suspend firing if model updation is suspended.
                if (deferFire)
                {
                    QueuePendingChange(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type);
                    return;
                }

                // Add event notifications to suspendedEventsList collection if suspendEventFiring is true.
                // Else fire the event normally.
                if (collectFire)
                    AddToSuppendFireList(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type);
                else
                    base.OnChanged(e);
            }
        }

        /// <summary>
        /// Resizes every storage grid in place, keeping existing contents, or creates any grid that
        /// is still null. The column count is frozen when AutoGenerateColumns is off and the model
        /// is bound to a data view or a list source. This is wider than the data-view-only test in
        /// InitializeGrids. After rebuilding rowIndexes it either regenerates bound columns or
        /// refreshes existing bindings, and it recalculates everything when AutoRecalc is on.
        /// </summary>
        private void ResizeModel(int rows, int columns)
        {
            this.rowCount2 = rows;
            if (AutoGenerateColumns == false && (GetDataView() != null || GetListSource() != null))
            {
                columns = this.columnCount2;
            }
            else
                this.columnCount2 = columns;

            if (cellValues == null)
                cellValues = new SparseMatrix(rows, columns);
            else
            {
                this.cellValues.Rows = rows;
                this.cellValues.Columns = columns;
            }
            if (cellFormulas2 == null)
                cellFormulas2 = new SparseMatrix(rows, columns);
            else
            {
                this.cellFormulas2.Rows = rows;
                this.cellFormulas2.Columns = columns;
            }

            if (rowFormulas3 == null)
                rowFormulas3 = new SparseArray2(rows);
            else
                this.rowFormulas3.Length = rows;

            if (rowErrorTexts == null)
                rowErrorTexts = new SparseArray2(rows);
            else
                this.rowErrorTexts.Length = rows;

            if (columnFormulas2 == null)
                columnFormulas2 = new SparseArray2(columns);
            else
                this.columnFormulas2.Length = columns;

            if (!AutoGenerateColumns && this.columnBindings != null)
                this.columnBindings.Length = columns;
            else
                this.columnBindings = new SparseArray2(columns);


            if (cellNotes == null)
                cellNotes = new SparseMatrix(rows, columns);
            else
            {
                this.cellNotes.Rows = rows;
                this.cellNotes.Columns = columns;
            }

            if (cellTags == null)
                cellTags = new SparseMatrix(rows, columns);
            else
            {
                this.cellTags.Rows = rows;
                this.cellTags.Columns = columns;
            }

            if (cellErrorTexts == null)
                cellErrorTexts = new SparseMatrix(rows, columns);
            else
            {
                this.cellErrorTexts.Rows = rows;
                this.cellErrorTexts.Columns = columns;
            }


            rowIndexes.Clear();

            if (DataSource != null)
            {
                for (int row = 0; row < rows; row++)
                    rowIndexes.Add(row);
            }

            // RebuildModelColumns runs with suppressChangeEvents set, so its internal changes
            // raise no events. The new-row index is reset to -1 before the single ModelUpdated
            // notification is sent.
            if (DataSource != null && this.AutoGenerateColumns)
            {
                this.suppressChangeEvents = true;
                RebuildModelColumns();
                this.suppressChangeEvents = false;

                this.unboundNewRowIndex = -1;
                // fireEvent holds the caller's ChangeEventsSuspended value. It is restored right
                // after the ModelUpdated call, whatever that call did with the flag.
                bool fireEvent = ChangeEventsSuspended;
                ChangeEventsSuspended = true;

                if (DataSource != null)
                    FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);

                ChangeEventsSuspended = fireEvent;

                // The column count is recomputed after the rebuild, from the DataTable or, for a
                // list source, from ItemPropertyCount with a minimum of 1. Each model column i is
                // then bound to data column i.
                this.columnCount2 = columns;
                System.Data.DataTable dt = GetDataTable();
                if (dt != null)
                    this.columnCount2 = dt.Columns.Count;
                else
                {
                    IList list = GetListSource();
                    if (list != null)
                        this.columnCount2 = Math.Max(ItemPropertyCount, 1);
                }
                for (int i = 0; i < this.columnCount2; i++)
                {
                    BindModelColumn(i, i);
                }
            }
            else if (columnBindings.UsedLength > 0)
            {
                // For an unbound or fixed-column model that already has bindings, only the stored
                // column indexes are refreshed.
                RefreshColumnIndexes();
            }

            // The resize may have changed formula ranges, so with automatic calculation on the
            // whole sheet is recalculated.
            if (this.calcContext.AutoRecalc)
                RecalculateAll();
        }

        /// <summary>
        /// Gets the specified column's index based on the name of the column.
        /// </summary>
        /// <param name="columnName">The name of the column</param>
        /// <returns>The column index value.</returns>
        public int GetColumnIndex(string columnName)
        {
            // Delegates to the virtual GetColumnIndexInternal so derived models can change how
            // names are resolved.
            return GetColumnIndexInternal(columnName);
        }

        /// <summary>
        /// Resolves a name through the bound DataTable first, using Columns.IndexOf, which gives -1
        /// for an unknown name. Without a table it searches the item type's property descriptors,
        /// ignoring case. -1 is returned when neither source knows the name.
        /// </summary>
        internal virtual int GetColumnIndexInternal(string columnName)
        {
            DataTable dataTable = GetDataTable();
            if (dataTable != null)
                return dataTable.Columns.IndexOf(columnName);

            Type type = this.ItemType;
            if (type != null)
            {
                PropertyDescriptorCollection props = GetItemProperties2(type, false);
                PropertyDescriptor prop = props.Find(columnName, true);
                if (prop != null)
                {
                    return props.IndexOf(prop);
                }
            }
            return -1;
        }

        /// <summary>
        /// Instantiates the DefaultSheetDataModel class.
        /// </summary>
        /// <param name="dataSource">A DataTable object.</param> 
        public DefaultSheetDataModel(System.Data.DataTable dataSource)
        {
            // A null table leaves the grids unallocated. Otherwise the grids are sized to the
            // table's row and column counts.
            this.dataSource = dataSource;

            if (dataSource != null)
                InitializeGrids(dataSource.Rows.Count, dataSource.Columns.Count);
        }

        /// <summary>
        /// Instantiates the DefaultSheetDataModel class.
        /// </summary>
        /// <param name="dataSource">A DataSet object.</param>
        public DefaultSheetDataModel(System.Data.DataSet dataSource)
            : this(dataSource, null)
        {
        }

        /// <summary>
        /// Instantiates the DefaultSheetDataModel class.
        /// </summary>
        /// <param name="dataSource">A DataSet object.</param>
        /// <param name="dataMember">Data member of  the DataSet.</param>
        public DefaultSheetDataModel(System.Data.DataSet dataSource, String dataMember)
        {
            // Grids are set up only when GetDataTable returns a table for this source and member.
            // Otherwise the storage stays unallocated.
            this.dataSource = dataSource;
            this.dataMember = dataMember;

            DataTable dataTable = GetDataTable();
            if (dataTable != null)
                InitializeGrids(dataTable.Rows.Count, dataTable.Columns.Count);
        }

        /// <summary>
        /// Instantiates the DefaultSheetDataModel class.
        /// </summary>
        /// <param name="dataSource">An IListSource.</param>
        /// <param name="itemType">Specifies the type of data.</param>
        public DefaultSheetDataModel(System.ComponentModel.IListSource dataSource, Type itemType)
        {
            // The item type and its nullable flag are assigned before GetListSource and
            // ItemPropertyCount are consulted. Math.Max ensures at least one column, so an item
            // type reporting 0 properties still gets a single-column grid.
            this.dataSource = dataSource;
            this.elementType = itemType;
            this.elementNeedsConversion = IsNullableType(itemType);

            IList list = GetListSource();
            if (list != null)
            {
                InitializeGrids(list.Count, Math.Max(this.ItemPropertyCount, 1));
            }
        }

        /// <summary>
        /// Instantiates the DefaultSheetDataModel class.
        /// </summary>
        /// <param name="dataSource"> The data source can be an array instance such as </param>
        /// <param name="itemType">Specifies the type of data. An Object array's type is probably object[][]</param>
        public DefaultSheetDataModel(System.Collections.IList dataSource, Type itemType)
        {
            // Same setup as the IListSource constructor: grids are sized to the list's Count rows
            // and at least one column, and are allocated only when GetListSource returns a list.
            this.dataSource = dataSource;
            this.elementType = itemType;
            this.elementNeedsConversion = IsNullableType(itemType);
            IList list = GetListSource();
            if (list != null)
            {
                InitializeGrids(list.Count, Math.Max(this.ItemPropertyCount, 1));
            }
        }

        #endregion
    }

}
