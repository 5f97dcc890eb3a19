/*
 * Builds, copies, resizes and serializes a sheet model whose cells, formulas and data binding live
 * in a backing worksheet and its data manager. AttachModel rebuilds this model from another model.
 * It clears the worksheet, resizes it through Init, and copies cell values, formulas, binding
 * settings and error, tag and note stores. It also stages names and functions in pending fields,
 * which LoadNameAndFunction later registers and trims. Init replaces the model's side stores,
 * while ReInit resizes them and keeps their content. The hierarchical members create child models
 * for a data row and read the parent link, row and relations from the data manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Runtime.Serialization;

using FarPoint.Win;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents SheetDataModel backed by a GrapeCity.Spreadsheet Worksheet.
    /// </summary>
    internal partial class WorksheetDataModel : DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport, IDataSourceSupport1, ICellValueQuery, ITableModelSupport, ISuspendFormulaParsing, IExpressionSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISupportFindFormulaDependent, IObjectExpressionSupport, IOptimizedEnumerationSupport7, IDeserializationCallback, ISerializationHost, IExtendedModelSupport, IModelChangeNotifier
    {
        #region Private Methods
        /// <summary>
        /// Registers functions and names staged in the pending fields, such as those AttachModel
        /// fills, then shrinks each staging array to the entries that were not registered. An entry
        /// counts as handled once its key slot is set to null, so every registration branch clears
        /// the key after success, and the compaction steps drop those slots. An entry whose
        /// registration threw keeps its key and stays pending.
        /// </summary>
        private void LoadNameAndFunction()
        {
            int i = 0;
            // custom function
            if (this.loadCustomFuncs != null)
            {
                // Staged functions are added in array order, then the array is dropped so a second
                // call does not add them again.
                for (int n = 0, nn = this.loadCustomFuncs.Length; n < nn; n++)
                {
                    AddCustomFunction((FarPoint.CalcEngine.FunctionInfo)this.loadCustomFuncs[n]);
                }
                this.loadCustomFuncs = null;
            }

            //scope name
            if (scopeNames != null && scopeNames.Length == customNameKeys.Length)
            {

                // Alias text takes precedence: value text is used only when no alias array of
                // matching length exists.
                if (customNameKeys != null && aliasNames != null && customNameKeys.Length == aliasNames.Length)
                {
                    for (i = 0; i < customNameKeys.Length; i++)
                    {
                        if (customNameKeys[i] != null && customNameKeys[i].Length > 0)
                        {
                            try
                            {
                                // The comment array is used only when it lines up one-to-one with
                                // the keys; otherwise every name gets an empty comment.
                                string comment = "";
                                if (this.customNameComments != null && this.customNameComments.Length == customNameKeys.Length)
                                {
                                    comment = this.customNameComments[i];
                                }
                                if (!string.IsNullOrEmpty(scopeNames[i]))
                                {
                                    string sheetName = scopeNames[i];
                                    // WS_NAME stands for this model's own sheet and is replaced by
                                    // its current Name before the workbook lookup.
                                    if (sheetName == WS_NAME)
                                    {
                                        sheetName = this.Name;
                                    }
                                    // The scope sheet is looked up by name in the workbook that
                                    // serves as this worksheet's calc manager; the name is added
                                    // only when that sheet exists.
                                    GrapeCity.Spreadsheet.Worksheet targetSheet = (GrapeCity.Spreadsheet.Worksheet)((GrapeCity.Spreadsheet.Workbook)_worksheet.CalcManager).Sheets[sheetName];
                                    if (targetSheet != null)
                                    {
                                        _worksheet.CalcManager.AddImportCustomName(this.customNameKeys[i], this.aliasNames[i], comment, targetSheet);
                                    }
                                }
                                else
                                {
                                    _worksheet.CalcManager.AddImportCustomName(this.customNameKeys[i], this.aliasNames[i], comment, null);
                                }
                                // This line also runs when the scope sheet was not found, so such
                                // an entry is dropped by the compaction below instead of being
                                // kept. Only an exception skips this line and keeps the entry
                                // pending.
                                this.customNameKeys[i] = null;
                                this.aliasNames[i] = null;
                            }
                            catch { }
                        }
                    }
                    // The scoped path does not use positions, so the position arrays are dropped
                    // together with the scope list.
                    this.customNameRows = null;
                    this.customNameColumns = null;
                    scopeNames = null;
                }


                else if (this.customNameKeys != null && this.customNameValues != null && this.customNameKeys.Length == this.customNameValues.Length)
                {
                    for (i = 0; i < customNameKeys.Length; i++)
                    {
                        if (customNameKeys[i] != null && customNameKeys[i].Length > 0)
                        {
                            try
                            {
                                string comment = "";
                                if (this.customNameComments != null && this.customNameComments.Length == customNameKeys.Length)
                                {
                                    comment = this.customNameComments[i];
                                }
                                // Scope handling here matches the alias branch above: empty means
                                // workbook level, and WS_NAME means this sheet.
                                string s = scopeNames[i];


                                if (string.IsNullOrEmpty(s))
                                {
                                    // The staged value is cast to string; a non-string value
                                    // throws, the bare catch swallows it, and the entry stays
                                    // pending.
                                    _worksheet.CalcManager.AddImportCustomName(this.customNameKeys[i], (string)this.customNameValues[i], comment, null);
                                }
                                else
                                {

                                    if (s == WS_NAME)
                                    {
                                        s = Name;
                                    }
                                    GrapeCity.Spreadsheet.Worksheet targetSheet = (GrapeCity.Spreadsheet.Worksheet)((GrapeCity.Spreadsheet.Workbook)_worksheet.CalcManager).Sheets[s];
                                    if (targetSheet != null)
                                    {
                                        _worksheet.CalcManager.AddImportCustomName(this.customNameKeys[i], (string)this.customNameValues[i], comment, targetSheet);
                                    }
                                }

                                // Clearing both slots marks the entry as handled for the
                                // compaction below.
                                this.customNameKeys[i] = null;
                                this.customNameValues[i] = null;



                            }
                            catch { }
                        }
                    }
                }

            }

            // defined name
            else if (customNameKeys != null && aliasNames != null && customNameKeys.Length == aliasNames.Length)
            {
                // The first pass registers every non-empty key with the error placeholder before
                // any real definition is added. When the second pass parses a definition, every
                // name in the array therefore already exists, whatever its position. For example,
                // with keys A and B where A refers to B, B is already known when A is defined.
                for (i = 0; i < customNameKeys.Length; i++)
                {
                    if (customNameKeys[i] != null && customNameKeys[i].Length > 0)
                    {
                        AddCustomName(customNameKeys[i], REF_CALC_ERROR_STRING, 0, 0);
                    }
                }
                for (i = 0; i < customNameKeys.Length; i++)
                {
                    if (customNameKeys[i] != null && customNameKeys[i].Length > 0)
                    {
                        try
                        {
                            // Entry i uses its stored row and column only when both position
                            // arrays exist; otherwise it is defined at 0,0.
                            if (customNameRows == null || customNameColumns == null)
                            {
                                AddCustomName(customNameKeys[i], aliasNames[i], 0, 0, (string)null, false, false);
                            }
                            else
                            {
                                int row = customNameRows[i];
                                int col = customNameColumns[i];
                                AddCustomName(customNameKeys[i], aliasNames[i], row, col, (string)null, false, false);
                            }
                            // set comment
                            if (customNameComments != null && customNameComments.Length == customNameKeys.Length)
                            {
                                // The comment is set only after the definition replaced the
                                // placeholder, and only when the comment array lines up with the
                                // keys.
                                SetCustomNameComment(customNameKeys[i], customNameComments[i]);
                            }
                            // Reached only on success, so entries that failed keep their key and
                            // alias for the compaction below.
                            customNameKeys[i] = null;
                            aliasNames[i] = null;
                        }
                        catch (InvalidExternalReferenceParseException)
                        {
                            // A definition whose external reference cannot be parsed stays defined
                            // as the error placeholder and still gets its comment. Its key is not
                            // cleared, so it remains among the pending entries. Other exceptions
                            // are swallowed and also leave the entry pending.
                            AddCustomName(customNameKeys[i], REF_CALC_ERROR_STRING, 0, 0);
                            if (customNameComments != null && customNameKeys.Length == customNameComments.Length)
                                SetCustomNameComment(customNameKeys[i], customNameComments[i]);
                        }
                        catch { }
                    }
                }
                // The position arrays are discarded after this pass, including for entries that
                // remain pending.
                this.customNameRows = null;
                this.customNameColumns = null;
            }

            else if (customNameKeys != null && customNameValues != null && customNameKeys.Length == customNameValues.Length)
            {
                // register following custom names
                for (i = 0; i < customNameKeys.Length; i++)
                {
                    if (customNameKeys[i] != null && customNameKeys[i].Length > 0)
                    {
                        // Same two-pass scheme as the alias branch: a placeholder for every name
                        // first, then the real definitions, here without positions.
                        AddCustomName(customNameKeys[i], REF_CALC_ERROR_STRING, 0, 0);
                    }
                }
                for (i = 0; i < customNameKeys.Length; i++)
                {
                    if (customNameKeys[i] != null && customNameKeys[i].Length > 0)
                    {
                        try
                        {
                            // The staged value must be a string; the cast or parse failure falls
                            // into the catch clauses below and leaves the entry pending.
                            AddCustomName(customNameKeys[i], (string)customNameValues[i], 0, 0, (string)null, false, false);
                            // set comment
                            if (customNameComments != null && customNameKeys.Length == customNameComments.Length)
                            {
                                SetCustomNameComment(customNameKeys[i], customNameComments[i]);
                            }
                            customNameKeys[i] = null;
                            customNameValues[i] = null;
                        }
                        catch (InvalidExternalReferenceParseException)
                        {
                            AddCustomName(customNameKeys[i], REF_CALC_ERROR_STRING, 0, 0);
                            if (customNameComments != null && customNameKeys.Length == customNameComments.Length)
                                SetCustomNameComment(customNameKeys[i], customNameComments[i]);
                        }
                        catch { }
                    }
                }
            }


            // Compacts the name arrays to the entries whose key is still non-null. For example,
            // keys A, B and C where only B failed become the single-entry arrays B, alias of B and
            // comment of B. Comments are filled with empty strings when the comment array did not
            // line up, so the three rebuilt arrays always have equal length.
            System.Collections.ArrayList a1 = new System.Collections.ArrayList();
            System.Collections.ArrayList a2 = new System.Collections.ArrayList();
            System.Collections.ArrayList a3 = new System.Collections.ArrayList();
            System.Collections.ArrayList commentList = new System.Collections.ArrayList();
            if (customNameKeys != null && aliasNames != null && customNameKeys.Length == aliasNames.Length)
            {
                for (i = 0; i < customNameKeys.Length; i++)
                {
                    // A non-null empty key is kept as well, because only null marks an entry as
                    // handled.
                    if (customNameKeys[i] != null)
                    {
                        a1.Add(customNameKeys[i]);
                        a2.Add(aliasNames[i]);
                        if (customNameComments != null && customNameKeys.Length == customNameComments.Length)
                        {
                            commentList.Add(customNameComments[i]);
                        }
                        else
                        {
                            commentList.Add(string.Empty);
                        }
                    }
                }
                // When no entry survives, the arrays stay null, which turns off every branch above
                // on a later call.
                customNameKeys = null;
                aliasNames = null;
                customNameComments = null;
                if (a1.Count > 0)
                {
                    customNameKeys = (string[])a1.ToArray(typeof(string));
                    aliasNames = (string[])a2.ToArray(typeof(string));
                    customNameComments = (string[])commentList.ToArray(typeof(string));
                }

            }
            else if (customNameKeys != null && customNameValues != null && customNameKeys.Length == customNameValues.Length)
            {
                // Same compaction for value-based names; values are kept as objects and are not
                // converted to strings.
                for (i = 0; i < customNameKeys.Length; i++)
                {
                    if (customNameKeys[i] != null)
                    {
                        a1.Add(customNameKeys[i]);
                        a3.Add(customNameValues[i]);
                        if (customNameComments != null && customNameKeys.Length == customNameComments.Length)
                        {
                            commentList.Add(customNameComments[i]);
                        }
                        else
                        {
                            commentList.Add(string.Empty);
                        }
                    }
                }
                customNameKeys = null;
                customNameValues = null;
                customNameComments = null;
                if (a1.Count > 0)
                {
                    customNameKeys = (string[])a1.ToArray(typeof(string));
                    customNameValues = a3.ToArray();
                    customNameComments = (string[])commentList.ToArray(typeof(string));
                }
            }

            // model scope name
            if (this.modelNameKeys != null && modelExpressionValues != null && this.modelNameKeys.Length == modelExpressionValues.Length)
            {
                for (i = 0; i < modelNameKeys.Length; i++)
                {
                    if (this.modelNameKeys[i] != null && this.modelNameKeys[i].Length > 0)
                    {
                        // Unlike the value branch below, success here does not clear the key, so
                        // the compaction that follows keeps every non-null expression entry.
                        try
                        {
                            _worksheet.CalcManager.AddImportCustomName(this.modelNameKeys[i], this.modelExpressionValues[i], this.modelNameComments[i], _worksheet);
                        }
                        catch { }
                    }
                }
                // Row lists tied to model-scope names are released once the expressions have been
                // handed to the calc manager.
                modelNameRows = null;
                PendingRows = null;
            }
            else if (this.modelNameKeys != null && this.modelNameValues != null && this.modelNameKeys.Length == this.modelNameValues.Length)
            {
                for (i = 0; i < this.modelNameKeys.Length; i++)
                {
                    if (this.modelNameKeys[i] != null && this.modelNameKeys[i].Length > 0)
                    {
                        try
                        {
                            _worksheet.CalcManager.AddImportCustomName(this.modelNameKeys[i], (string)this.modelNameValues[i], this.modelNameComments[i], _worksheet);
                            // Clearing the key and value marks a registered value-based name as
                            // handled for the compaction below.
                            this.modelNameKeys[i] = null;
                            this.modelNameValues[i] = null;
                        }
                        catch { }
                    }
                }
            }

            System.Collections.ArrayList modelScopeNames = new System.Collections.ArrayList();
            System.Collections.ArrayList comment2 = new System.Collections.ArrayList();
            System.Collections.ArrayList formulaList = new System.Collections.ArrayList();
            System.Collections.ArrayList formulaStringList = new System.Collections.ArrayList();

            // Compaction runs only when the comment array also lines up with the keys; otherwise
            // the model-scope arrays are left exactly as they are.
            if (this.modelNameKeys != null && modelExpressionValues != null && this.modelNameKeys.Length == modelExpressionValues.Length && modelNameComments != null && modelNameComments.Length == this.modelNameKeys.Length)
            {
                for (i = 0; i < this.modelNameKeys.Length; i++)
                {
                    if (this.modelNameKeys[i] != null)
                    {
                        modelScopeNames.Add(this.modelNameKeys[i]);
                        formulaList.Add(modelExpressionValues[i]);
                        comment2.Add(modelNameComments[i]);
                    }
                }
                this.modelNameKeys = null;
                modelExpressionValues = null;
                modelNameComments = null;
                // If no key remains, all three arrays stay null.
                if (modelScopeNames.Count > 0)
                {
                    this.modelNameKeys = (string[])modelScopeNames.ToArray(typeof(string));
                    modelExpressionValues = ((string[])formulaList.ToArray(typeof(string)));
                    modelNameComments = (string[])comment2.ToArray(typeof(string));
                }
            }
            else if (this.modelNameKeys != null && this.modelNameValues != null && this.modelNameKeys.Length == this.modelNameValues.Length && modelNameComments != null && modelNameComments.Length == this.modelNameKeys.Length)
            {
                for (i = 0; i < this.modelNameKeys.Length; i++)
                {
                    if (this.modelNameKeys[i] != null)
                    {
                        modelScopeNames.Add(this.modelNameKeys[i]);
                        formulaStringList.Add(this.modelNameValues[i]);
                        comment2.Add(this.modelNameComments[i]);
                    }
                }
                this.modelNameKeys = null;
                this.modelNameValues = null;
                this.modelNameComments = null;
                if (modelScopeNames.Count > 0)
                {
                    this.modelNameKeys = (string[])modelScopeNames.ToArray(typeof(string));
                    this.modelNameValues = formulaStringList.ToArray();
                    this.modelNameComments = (string[])comment2.ToArray(typeof(string));
                }
            }

            // Scope names apply only to the pass just finished, so they are dropped even when some
            // entries stay pending.
            this.scopeNames = null;
            // The defined names are parsed once, after every name and placeholder has been
            // registered, so a definition can refer to any name registered above.
            _worksheet.CalcManager.ParseDefinedNames(true);
        }

        /// <summary>
        /// Collects the column bindings that the data manager reports, indexed by column. Columns
        /// without binding information stay empty in the sparse array, which is sized to the
        /// current ColumnCount.
        /// </summary>
        internal SparseArray2 GetColumnInfosFromDataSource()
        {
            SparseArray2 infos = new SparseArray2(ColumnCount);

            int c = -1;
            string propertyName;
            Type propertyType;
            int readOnly;
            // The scan starts at -1 and ends when the data manager returns -1; each call returns
            // the next column that carries binding information, together with its property name,
            // type and an extra integer.
            while ((c = ((CustomDataManager)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager).NextNonEmptyColumnInfo(c, out propertyName, out propertyType, out readOnly)) != -1)
            {
                ColumnSpec info = new ColumnSpec(propertyName, propertyType);
                // The extra integer reported by the data manager is stored in Index, the field
                // AttachModel passes back to SetColumnInfo as the fourth argument.
                info.Index = readOnly;
                infos[c] = info;
            }

            return infos;
        }

        #endregion // Private Methods

        #region Internal Methods

        /// <summary>
        /// Serializes the sheet through the worksheet serializer, which needs a worksheet to read
        /// from.
        /// </summary>
        internal override void GetObjectDataInternal(SerializationInfo info, StreamingContext context)
        {
            if (this._worksheet == null)
            {
                // A model with no attached worksheet gets one sized from its stored row and column
                // counts. An empty name becomes null, and all legacy behaviors are turned on.
                AttachWorksheet(WorksheetFactory.CreateSizedWorksheet(this.rowCount, this.columnCount, (string.IsNullOrEmpty(this.name) ? null : this.name), LegacyBehaviors.All));
            }
            WorksheetXmlSerializer.SerializeSheetInfo(this, this._worksheet, info, context);
        }

        /// <summary>
        /// Rebuilds this model from targetModel. The worksheet is cleared, the data manager
        /// disposed and the model resized to the target's counts before anything is copied. When
        /// targetModel is not a DefaultSheetDataModel, only this clearing and resizing happen.
        /// Names and functions are partly staged in the pending fields used by LoadNameAndFunction
        /// and partly registered directly through the enumerators near the end.
        /// </summary>
        internal void AttachModel(ISheetDataModel targetModel, string newName = null, bool needCopyEvent = true)
        {
            DefaultSheetDataModel source = targetModel as DefaultSheetDataModel;
            // Model-scope names are removed first so names of the previous content do not survive
            // into the copy.
            ClearModelScopeCustomName();
            // The add-new flag is saved before the data manager is disposed and reset; the finally
            // block writes it back onto the new manager, even when copying throws.
            bool oldDataAddNew = ((CustomDataManager)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager).DataAddNewInternal;
            // Every cell in the current row and column range is cleared before the resize, so no
            // old value falls inside the new bounds.
            _worksheet.ClearData(0, 0, ((GrapeCity.Spreadsheet.WorksheetBase)_worksheet).RowCount, ((GrapeCity.Spreadsheet.WorksheetBase)_worksheet).ColumnCount, true, true);
            ((GrapeCity.Spreadsheet.Data.DataManagerBase)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager).Dispose();
            // Init sizes the worksheet to the target's counts and recreates the error, tag and
            // note stores at that size; the copies below write into these fresh stores.
            Init(targetModel.RowCount, targetModel.ColumnCount, true);
            // The data manager is fetched after Init reinitialized it, and that instance receives
            // the binding state below.
            CustomDataManager dm = (CustomDataManager)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager;
            try
            {
                if (source != null)
                {
                    this.ReferenceStyleSC = source.ReferenceStyle;
                    this.AutoCalculationInternal = source.AutoCalculationInternal;
                    // A non-empty newName wins; otherwise the source's name is used when it has
                    // one; otherwise the current name stays.
                    if (!string.IsNullOrEmpty(newName))
                        this.Name = newName;
                    else if (!string.IsNullOrEmpty(source.Name))
                        this.Name = source.Name;

                    this.formulaLoadingSuspended = source.FormulaLoadingSuspended;
                    this.IgnoreFormulaInternal = source.IgnoreFormulaInternal;
                    this.IterationInternal = source.IterationInternal;

                    // custom name positions
                    if (source.customNameColumns != null && source.customNameColumns.Count > 0)
                    {
                        // GetRange copies the whole list, so later edits to either model's
                        // position list do not affect the other.
                        this.customNameColumns = source.customNameColumns.GetRange(0, source.customNameColumns.Count);
                    }
                    if (source.customNameRows != null && source.customNameRows.Count > 0)
                    {
                        this.customNameRows = source.customNameRows.GetRange(0, source.customNameRows.Count);
                    }
                    if (source.cellFormulas != null)
                    {
                        // A new matrix with the source's dimensions receives every formula entry,
                        // so the two models do not share this matrix.
                        this.cellFormulas = new SparseMatrix(source.cellFormulas.RowCount, source.cellFormulas.ColumnCount);
                        MatrixUtility.CopyInto(source.cellFormulas, this.cellFormulas);
                    }
                    if (source.customNameComments != null)
                    {
                        this.customNameComments = ((string[])source.customNameComments.Clone());
                    }
                    // custom function
                    if (source.customFunctions != null)
                    {
                        // Functions are staged in loadCustomFuncs for LoadNameAndFunction rather
                        // than registered here.
                        this.loadCustomFuncs = new object[source.customFunctions.Length];
                        if (source is WorksheetDataModel)
                        {
                            // The array elements themselves are shared with the source; only the
                            // array is new.
                            Array.Copy(source.customFunctions, this.loadCustomFuncs, source.customFunctions.Length);
                        }
                        else if (source is FarPoint.Win.Spread.Model.DefaultSheetDataModel)
                        {
                            for (int n = 0, nn = source.customFunctions.Length; n < nn; n++)
                            {
                                // Functions of other model types are wrapped in
                                // CalcFunctionAdapter before being staged, and LoadNameAndFunction
                                // then casts each element to FunctionInfo.
                                this.loadCustomFuncs[n] = new CalcFunctionAdapter(source.customFunctions[n]);
                            }
                        }
                    }
                    // Scope names are kept only by WorksheetDataModel, so other sources stage none
                    // and their names take the unscoped paths in LoadNameAndFunction.
                    if (source is WorksheetDataModel && ((WorksheetDataModel)source).scopeNames != null)
                    {
                        scopeNames = ((string[])((WorksheetDataModel)source).scopeNames.Clone());
                    }

                    // model scope name
                    if (source.PendingRows != null && source.PendingRows.Count > 0)
                    {
                        this.PendingRows = source.PendingRows.GetRange(0, source.PendingRows.Count);
                    }
                    if (source.modelNameRows != null && source.modelNameRows.Count > 0)
                    {
                        this.modelNameRows = source.modelNameRows.GetRange(0, source.modelNameRows.Count);
                    }
                    if (source.modelNameComments != null)
                    {
                        this.modelNameComments = ((string[])source.modelNameComments.Clone());
                    }
                    if (source.modelNameKeys != null)
                    {
                        this.modelNameKeys = ((string[])source.modelNameKeys.Clone());
                    }
                    if (source.modelExpressionValues != null)
                    {
                        this.modelExpressionValues = ((string[])source.modelExpressionValues.Clone());
                    }
                    if (source.modelNameValues != null)
                    {
                        this.modelNameValues = new object[source.modelNameValues.Length];
                        // CopyTo gives this model its own array, but the value objects in it are
                        // the source's objects.
                        source.modelNameValues.CopyTo(this.modelNameValues, 0);
                    }
                    // custom name
                    if (source.customNameKeys != null)
                    {
                        this.customNameKeys = ((string[])source.customNameKeys.Clone());
                    }
                    if (source.rowFormulas2 != null && source.rowFormulas2.UsedLength > 0)
                    {
                        this.rowFormulas2 = new SparseArray2(source.rowFormulas2.Length);
                        // The whole length of the source array is copied, not just its used part,
                        // so the new array matches the source's length.
                        SparseArray2.CopyPrefix(source.rowFormulas2, this.rowFormulas2, source.rowFormulas2.Length, true);
                    }
                    if (source.columnFormulas3 != null && source.columnFormulas3.UsedLength > 0)
                    {
                        this.columnFormulas3 = new SparseArray2(source.columnFormulas3.Length);
                        SparseArray2.CopyPrefix(source.columnFormulas3, this.columnFormulas3, source.columnFormulas3.Length, true);
                    }
                    if (source.aliasNames != null)
                    {
                        this.aliasNames = ((string[])source.aliasNames.Clone());
                    }
                    if (source.customNameValues != null)
                    {
                        this.customNameValues = new object[source.customNameValues.Length];
                        source.customNameValues.CopyTo(this.customNameValues, 0);
                    }

                    this.MaximumChangeInternal = source.MaximumChangeInternal;
                    this.MaximumIterationsInternal = source.MaximumIterationsInternal;
                    // data model part
                    bool sourceHasData = source.DataSource != null;
                    // sourceHasData, computed just above, drives the bound-cell skip below and the
                    // unbound new-row index copied later.
                    if (source.cellValues != null)
                    {
                        if (source.cellValues.UsedColumns > 0 || source.cellValues.UsedRows > 0)
                        {
                            // if source is bound, then don't copy over bound rows/cells as they will be clobbered anyways when
                            // the backing list is set
                            for (int r = -1; (r = source.cellValues.FindNextRow(r)) >= 0; )
                            {
                                // The scan starts at -1 so FindNextRow and FindNextColumn return
                                // the first used row and column; each loop ends when they return a
                                // negative index.
                                bool sourceIsBoundRow = sourceHasData && source.IsRowBound(r);
                                for (int c = -1; (c = source.cellValues.FindNextColumn(r, c)) >= 0;)
                                {
                                    // A cell is copied when its row is unbound or its column is
                                    // unbound; only cells that are bound in both row and column
                                    // are skipped.
                                    if (!sourceIsBoundRow || !source.IsColumnBound(c))
                                    {
                                        _worksheet.SetValue(r, c, r, c, source.cellValues[r, c]);
                                    }
                                }
                            }
                        }
                    }

                    if (source is WorksheetDataModel)
                    {
                        WorksheetDataModel sourceWs = (WorksheetDataModel)source;
                        // finishing copying over the data manager
                        CustomDataManager rowcManager = (CustomDataManager)((GrapeCity.Spreadsheet.Worksheet)sourceWs._worksheet).DataManager;
                        // Between two worksheet models, the source data manager copies its whole
                        // binding state into the new one.
                        rowcManager.CopyTo(dm);
                    }
                    else
                    {
                        // data binding part
                        dm.ParentRelationName = source.ParentRelationName;
                        // For other models, each binding setting is set one by one, ending with
                        // the data source and the column bindings.
                        dm.ParentRowIndex = source.ParentRowIndex;
                        dm.ChildModel = source.ParentInternal;
                        aggregationTypes = source.aggregationTypes;

                        dm.SetItemTypeInternal(source.ItemType);
                        dm.SetDataMemberInternal(source.DataMember);

                        // column info
                        if (source.DataSource is System.Data.DataSet)
                        {
                            System.Data.DataSet ds = (System.Data.DataSet)source.DataSource;
                            // A DataSet without tables throws here, after the worksheet was
                            // already cleared and resized; the finally block still restores the
                            // add-new flag.
                            if (ds.Tables.Count <= 0)
                            {
                                throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.EmptyDataSource"));
                            }
                        }
                        // Auto-generation is set before SetDataSource, so the new data source is
                        // bound with the source's setting.
                        dm.AutoGenerateColumnsIntenral = source.AutoGenerateColumns;
                        dm.SetDataSource(source.DataSource);
                        SparseArray2 colInfos = source.columnBindings;
                        if (colInfos != null && colInfos.UsedLength > 0)
                        {
                            int colIndex = -1;
                            while ((colIndex = colInfos.GetNextNonNull(colIndex)) != -1)
                            {
                                ColumnSpec info = (ColumnSpec)colInfos[colIndex];
                                // Each non-null binding is replayed with its name, value type and
                                // Index, starting from -1 until GetNextNonNull returns -1.
                                dm.SetColumnInfo(colIndex, info.Name, info.ValueType, info.Index);
                            }
                        }
                        if (source.rowIndexes != null && source.rowIndexes.Count > 0)
                        {
                            // Row index mapping is cloned so the two data managers do not share
                            // it.
                            dm.SetRowIndexs(source.rowIndexes.Clone());
                        }

                    }

                    // data model part
                    if (sourceHasData && source != null)
                    {
                        ((GrapeCity.Spreadsheet.Data.DataManager)dm).UnBoundNewRowIndex = ((IUnboundRowAddNewRowSupport)source).UnBoundNewRowIndex;
                    }
                    // The parsing-suspended flag that Init reset is taken back from the source.
                    parsingSuspended = source.ParsingSuspendedInternal;
                    if (source.rowErrorTexts != null && source.rowErrorTexts.UsedLength > 0)
                    {
                        // Copies the used prefix of row error texts into the store Init recreated
                        // at the target's row count.
                        SparseArray2.CopyPrefix(source.rowErrorTexts, rowErrorTexts, source.rowErrorTexts.UsedLength, true);
                    }
                    if (source.cellErrorTexts != null)
                    {
                        MatrixUtility.CopyInto(source.cellErrorTexts, cellErrorTexts);
                    }
                    if (source.cellTags != null)
                    {
                        MatrixUtility.CopyInto(source.cellTags, cellTags);
                    }
                    if (source.cellNotes != null)
                    {
                        MatrixUtility.CopyInto(source.cellNotes, cellNotes);
                    }

                    // custom name
                    IEnumerator eum = source.GetCustomNameEnumerator();
                    // Each name is added inside its own try, so one name that fails to add is
                    // skipped and the loop moves on to the rest.
                    while (eum.MoveNext())
                    {
                        string nameString = eum.Current.ToString();
                        try { AddCustomName(nameString, source.GetCustomNameInternal(nameString), source.GetCustomNameComment(nameString)); }
                        catch (System.Exception) { }
                    }
                    // custom model scope name
                    System.Collections.IEnumerator tableScopeNameEnum = source.GetModelScopeNameEnumerator();
                    // Model-scope names are copied the same way, one guarded add per name.
                    while (tableScopeNameEnum.MoveNext())
                    {
                        try
                        {
                            string nameString = tableScopeNameEnum.Current.ToString();
                            AddModelScopeCustomName(nameString, source.GetModelScopeCustomName(nameString), source.GetModelScopeCustomNameComment(nameString));
                        }
                        catch (System.Exception) { }
                    }

                    if (source is WorksheetDataModel)
                    {
                        WorksheetDataModel wsDM = (WorksheetDataModel)source;
                        // Between worksheet models, every non-null function object in the source
                        // resolver is added to this model's resolver.
                        IEnumerator<GrapeCity.CalcEngine.Function> functionEum = wsDM.functionResolver.GetFunctionEnumerator();
                        while (functionEum.MoveNext())
                        {
                            var current = functionEum.Current;
                            if (current != null)
                            {
                                functionResolver.AddFunction(current);
                            }
                        }
                    }
                    else
                    {
                        // custom function
                        System.Collections.IEnumerator eum1 = source.GetCustomFunctionEnumerator();
                        // For other models, each named custom function is looked up and added only
                        // when the lookup returns a function.
                        while (eum1.MoveNext())
                        {
                            string funcString = eum1.Current.ToString();
                            FarPoint.CalcEngine.FunctionInfo info = source.GetCustomFunction(funcString);
                            if (info != null)
                            {
                                AddCustomFunction(source.GetCustomFunction(funcString));
                            }
                        }
                    }

                    if (source is WorksheetDataModel)
                    {
                        WorksheetDataModel sourceWs = (WorksheetDataModel)source;
                        // Column formulas are set with row -1 and row formulas with column -1;
                        // each do-while starts at -1 and stops when NextNonEmptyIndex returns -1.
                        if (sourceWs.columnFormulas.DataLength > 0)
                        {
                            int c = -1;
                            do
                            {
                                c = sourceWs.columnFormulas.NextNonEmptyIndex(c);
                                if (c > -1)
                                {
                                    SetFormula(-1, c, sourceWs.GetFormula(-1, c));
                                }
                            }
                            while (c != -1);
                        }
                        if (sourceWs.rowFormulas.DataLength > 0)
                        {
                            int r = -1;
                            do
                            {
                                r = sourceWs.rowFormulas.NextNonEmptyIndex(r);
                                if (r > -1)
                                {
                                    SetFormula(r, -1, sourceWs.GetFormula(r, -1));
                                }
                            }
                            while (r != -1);
                        }

                        // Enumerates every cell with content in the source worksheet, which
                        // includes values and expressions.
                        GrapeCity.Spreadsheet.Win.WorksheetDataEnumerator enumeratorNew = GrapeCity.Spreadsheet.Win.WorksheetExtension.CreateDataEnumerator(sourceWs._worksheet, GrapeCity.Spreadsheet.Win.IncludeContents.All);
                        while (enumeratorNew.MoveNext())
                        {
                            GrapeCity.CalcEngine.Expression expr = enumeratorNew.CurrentExpression;
                            // Cell expressions are copied as formula text, unparsed relative to
                            // their own cell so relative references keep their meaning. A wrapper
                            // of a row or column formula, already set by SetFormula above, and a
                            // plain value both fall to the else branch, which copies the cell's
                            // current value.
                            if (expr != null && !(expr is GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression))
                            {
                                _worksheet.SetFormula(enumeratorNew.RowIndex, enumeratorNew.ColumnIndex, enumeratorNew.RowIndex, enumeratorNew.ColumnIndex, GrapeCity.Spreadsheet.Win.WorksheetExtension.UnParseScExpression(sourceWs._worksheet, expr, enumeratorNew.RowIndex, enumeratorNew.ColumnIndex), false, true);
                            }
                            else
                            {
                                _worksheet.SetValue(enumeratorNew.RowIndex, enumeratorNew.ColumnIndex, enumeratorNew.Current);
                            }
                        }
                    }
                    else
                    {
                        // loadingFormula is true while the older expression stores are copied:
                        // cell expressions first, then column expressions at row -1, then row
                        // expressions at column -1.
                        this.loadingFormula = true;
                        if (source.cellFormulas2 != null)
                        {
                            if (source.cellFormulas2.UsedColumns > 0 || source.cellFormulas2.UsedRows > 0)
                            {
                                int r = -1;
                                while ((r = source.cellFormulas2.FindNextRow(r)) >= 0)
                                {
                                    int c = -1;
                                    while ((c = source.cellFormulas2.FindNextColumn(r, c)) >= 0)
                                    {
                                        ((DefaultSheetDataModel)this).SetExpression(r, c, (FarPoint.CalcEngine.Expression)source.cellFormulas2[r, c]);
                                    }
                                }
                            }
                        }
                        if (source.columnFormulas2 != null && source.columnFormulas2.UsedLength > 0)
                        {
                            int c = -1;
                            while ((c = source.columnFormulas2.GetNextNonNull(c)) >= 0)
                            {
                                ((DefaultSheetDataModel)this).SetExpression(-1, c, source.columnFormulas2[c] as FarPoint.CalcEngine.Expression);
                            }
                        }
                        if (source.rowFormulas3 != null && source.rowFormulas3.UsedLength > 0)
                        {
                            int r = -1;
                            while ((r = source.rowFormulas3.GetNextNonNull(r)) >= 0)
                            {
                                ((DefaultSheetDataModel)this).SetExpression(r, -1, source.rowFormulas3[r] as FarPoint.CalcEngine.Expression);
                            }
                        }
                        loadingFormula = false;
                    }

                    // Event handlers are copied last, after all content, only when needCopyEvent
                    // is true.
                    if (needCopyEvent)
                        this.CopyEventHandlersFrom(source);
                }
            }
            finally
            {
                // Runs even when copying throws, so the rebuilt data manager always ends with the
                // saved add-new setting.
                dm.DataAddNewInternal = oldDataAddNew;
            }
        }


        private void Init(int rowCount, int columnCount)
        {
            // The two-argument form passes false for ignoreAutoGenerateColumns.
            Init(rowCount, columnCount, false);
        }
        /// <summary>
        /// Resizes the worksheet and replaces every side store with an empty one, so previous
        /// formulas, error texts, tags and notes are dropped. The data manager is reinitialized and
        /// the parsing-suspended flag is reset.
        /// </summary>
        private void Init(int rowCount, int columnCount, bool ignoreAutoGenerateColumns)
        {
            // Counts below -1 become 0, while -1 itself passes through: for example -5 becomes 0
            // and -1 stays -1.
            if (rowCount < -1)
                rowCount = 0;
            if (columnCount < -1)
                columnCount = 0;

            bool oldInClearModelData = this.inClearModelData;
            try
            {
                // inClearModelData is true while the worksheet is resized and is restored to its
                // previous value afterwards, even when the resize throws.
                this.inClearModelData = true;
                if (_worksheet != null)
                {
                    ((GrapeCity.Spreadsheet.WorksheetBase)_worksheet).RowCount = rowCount;
                    ((GrapeCity.Spreadsheet.WorksheetBase)_worksheet).ColumnCount = columnCount;
                }
            }
            finally
            {
                inClearModelData = oldInClearModelData;
            }

            this.rowCount = rowCount;
            if (!this.AutoGenerateColumns && this.GetDataView() != null)
            {
                columnCount = this.columnCount;
            }
            else
            {
                this.columnCount = columnCount;
            }
            // New arrays replace any earlier ones, so row and column formulas do not survive Init.
            RowFormulas = new GrapeCity.CalcEngine.SparseArray<GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression>(rowCount);
            ColumnFormulas = new GrapeCity.CalcEngine.SparseArray<GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression>(columnCount);


            this.rowErrorTexts = new SparseArray2(rowCount);
            this.cellTags = new SparseMatrix(rowCount, columnCount);
            this.cellNotes = new SparseMatrix(rowCount, columnCount);
            this.cellErrorTexts = new SparseMatrix(rowCount, columnCount);

            if (_worksheet != null)
            {
                // The data manager is reinitialized only when a worksheet is attached; a model
                // without a worksheet just gets its side stores rebuilt.
                CustomDataManager gcdm = (CustomDataManager)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager;
                ((GrapeCity.Spreadsheet.Data.DataManagerBase)gcdm).Init();
            }
            this.parsingSuspended = false;
        }

        /// <summary>
        /// Resizes the model and keeps existing content. The worksheet only shrinks here, and the
        /// side stores are resized in place rather than recreated.
        /// </summary>
        private void ReInit(int rowCount, int columnCount)
        {
            if (rowCount < -1)
                rowCount = 0;
            if (columnCount < -1)
                columnCount = 0;

            if (!this.AutoGenerateColumns)
            {
                if (this.GetDataView() != null || this.GetListSource() != null)
                {
                    columnCount = this.columnCount;
                }
            }

            bool oldTag1 = this.isCalculating;
            try
            {
                // Loading mode and a cleared calculating flag bracket the removals; both are
                // restored in finally, even when a removal throws.
                _worksheet.OnLoading();
                this.isCalculating = false;

                // Remove out of bound cells
                if (((GrapeCity.Spreadsheet.WorksheetBase)_worksheet).RowCount > rowCount)
                {
                    // Only trailing rows are removed: a 100-row worksheet resized to 80 removes 20
                    // rows starting at row 80. Growing does not enlarge the worksheet here.
                    _worksheet.InternalStorage.RemoveRows(rowCount, ((GrapeCity.Spreadsheet.WorksheetBase)_worksheet).RowCount - rowCount);
                }
                if (((GrapeCity.Spreadsheet.WorksheetBase)_worksheet).ColumnCount > columnCount)
                {
                    _worksheet.InternalStorage.RemoveColumns(columnCount, ((GrapeCity.Spreadsheet.WorksheetBase)_worksheet).ColumnCount - columnCount);
                }

                // The stored counts are read back from the worksheet, so after a grow request they
                // keep the worksheet's current size while the stores below take the requested
                // size.
                this.rowCount = ((GrapeCity.Spreadsheet.WorksheetBase)_worksheet).RowCount;
                this.columnCount = ((GrapeCity.Spreadsheet.WorksheetBase)_worksheet).ColumnCount;
            }
            finally
            {
                this.isCalculating = oldTag1;
                _worksheet.OnLoadFinished();
            }


            // Missing formula arrays are created at the new size; existing ones keep their entries
            // within the new length.
            if (this.rowFormulas == null)
            {
                RowFormulas = new GrapeCity.CalcEngine.SparseArray<GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression>(rowCount);
            }
            else
            {
                this.rowFormulas.Length = rowCount;
            }

            if (this.columnFormulas == null)
            {
                ColumnFormulas = new GrapeCity.CalcEngine.SparseArray<GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression>(columnCount);
            }
            else
            {
                this.columnFormulas.Length = columnCount;

            }

            if (this.rowErrorTexts == null)
            {
                this.rowErrorTexts = new SparseArray2(rowCount);
            }
            else
            {
                this.rowErrorTexts.Length = rowCount;
            }
            if (this.cellTags == null)
            {
                this.cellTags = new SparseMatrix(rowCount, columnCount);
            }
            else
            {
                this.cellTags.Rows = rowCount;
                this.cellTags.Columns = columnCount;
            }
            if (this.cellNotes == null)
            {
                this.cellNotes = new SparseMatrix(rowCount, columnCount);
            }
            else
            {
                this.cellNotes.Rows = rowCount;
                this.cellNotes.Columns = columnCount;
            }
            if (this.cellErrorTexts == null)
            {
                this.cellErrorTexts = new SparseMatrix(rowCount, columnCount);
            }
            else
            {
                this.cellErrorTexts.Rows = rowCount;
                this.cellErrorTexts.Columns = columnCount;
            }

            if (this.DataSource != null && this.AutoGenerateColumns)
            {
                bool tmp = this.ChangeEventsSuspended;
                this.ChangeEventsSuspended = true;
                try
                {
                    if (DataSource != null)
                    {
                        FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
                    }
                }
                finally
                {
                    this.ChangeEventsSuspended = tmp;
                }
            }
        }

        #endregion // Internal Methods

        #region Internal Methods (treeview)

        /// <summary>
        /// Looks up a column by name in the bound DataTable, or else among the properties of the
        /// bound item type, and returns -1 when neither source is present.
        /// </summary>
        internal override int GetColumnIndexInternal(string columnName)
        {
            DataTable dt = GetDataTable();
            if (dt != null)
            {
                // DataColumnCollection.IndexOf returns -1 for an unknown column name.
                return dt.Columns.IndexOf(columnName);
            }
            else
            {
                Type itemType = ItemType;
                if (itemType != null)
                {
                    PropertyDescriptorCollection props = GetProperties(itemType, false);
                    // The property lookup ignores case, and the result is the property's position
                    // in the collection returned by GetProperties.
                    PropertyDescriptor pd = props.Find(columnName, true);
                    if (pd != null) return props.IndexOf(pd);
                }
            }
            return -1;
        }

        #endregion // Internal Methods

        #region Private Methods (treeview)

        /// <summary>
        /// Builds a child model for one parent row and relation of a hierarchical view. The child
        /// starts with an empty worksheet and is sized once the relation's data is found.
        /// </summary>
        private WorksheetDataModel(WorksheetDataModel parent, int row, string relation)
        {
            LegacyBehaviors default1;
            // Legacy behaviors come from the parent's control when there is one. A flatten-style
            // workbook without a control gets a fixed subset, and everything else gets all
            // behaviors.
            RalraNoWorkbook book1 = parent.workbook;
            if (book1 != null)
            {
                if (book1.SpreadControl != null)
                {
                    default1 = book1.SpreadControl.LegacyBehaviors;

                }
                else if (book1.IsFlattenStyleMode())
                {
                    default1 = LegacyBehaviors.AutoRowHeight | LegacyBehaviors.CalculationEngine | LegacyBehaviors.PropertyDefaults;
                }
                else
                {
                    default1 = LegacyBehaviors.All;
                }
            }
            else
            {
                default1 = LegacyBehaviors.All;
            }

            this.SetWorksheet(WorksheetFactory.CreateSizedWorksheet(0, 0, null, default1));
            CustomDataManager dataManager = (CustomDataManager)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager;
            // Init at zero size must run before AttachChildModel so the data manager is
            // initialized when the parent link is set.
            Init(0, 0);
            dataManager.AttachChildModel(parent, row, relation);
            // A relation that resolves to a data view sizes the child to that view's row count and
            // its table's column count.
            System.Data.DataView dv = GetDataView();
            if (dv != null)
            {
                Init(dv.Count, dv.Table.Columns.Count);
            }
            else
            {
                System.Collections.IList list = parent.GetListSource();
                if (list != null)
                {
                     // For list binding, the parent's model row is mapped to its data row, and
                     // that list item provides the child data.
                     object v = list[parent.GetDataRowFromModelRow(row)];
                     if (v != null)
                     {
                         Type t = v.GetType();
                         PropertyDescriptorCollection coll = GetProperties(t, true);
                         foreach (PropertyDescriptor pd in coll)
                         {
                             // The property whose display name equals the relation supplies the
                             // child's data source; a matching property with a null value leaves
                             // the child at zero size.
                             if (pd.DisplayName == relation)
                             {
                                 dataManager.DataSourceInternal = pd.GetValue(v);
                                 if (dataManager.DataSourceInternal != null)
                                 {
                                     // The child gets at least one column: an item type with no
                                     // properties still yields one column.
                                     Init(GetListSource().Count, Math.Max(ItemPropertyCount, 1));
                                 }
                             }
                         }
                     }
                }
            }
        }
        #endregion // Private Methods (treeview)

        #region HierachicalView support (Internal)
        internal override ISheetDataModel GetChildDataModelInternal(int row, string relation)
        {
            // A child model exists only for rows that map to a data row; other rows return null.
            // Each call builds a new model.
            if (GetDataRowFromModelRow(row) >= 0)
            {
                WorksheetDataModel wnew = new WorksheetDataModel(this, row, relation);
                return wnew;
            }
            return null;
        }

        internal override IChildModelSupport ParentInternal
        {
            set
            {
                IChildModelSupport tmp = ((CustomDataManager)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager).ChildModel;
                // When the current child model is a sheet model, assigning null is ignored and the
                // link stays. Any other value replaces the link, and the data view is refreshed
                // after the change.
                if (value != tmp && tmp is ISheetDataModel)
                {
                    if (value == null || value == tmp)
                    {
                        return;
                    }
                }
                ((CustomDataManager)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager).ChildModel = value;
                // The data view is fetched again with the true argument after the link changes.
                GetDataView(true);
            }
            get
            {
                // Without a worksheet there is no data manager, so there is no link to return.
                if (_worksheet != null)
                {
                    return ((CustomDataManager)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager).ChildModel;
                }
                return null;
            }
        }
        internal override int ParentRowIndexInternal
        {
            get
            {
                // Each hierarchical property returns a neutral value when no worksheet or data
                // manager exists: -1 for the row, null for names and 0 for the count.
                if (_worksheet == null || _worksheet.SpreadDataManager == null)
                {
                    return -1;
                }
                return ((GrapeCity.Spreadsheet.Win.SpreadDataManagerBase)((CustomDataManager)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager)).ParentRowIndex;
            }
        }
        internal override string ParentRelationNameInternal
        {
            get
            {
                if (_worksheet == null || _worksheet.SpreadDataManager == null)
                {
                    return null;
                }
                return ((GrapeCity.Spreadsheet.Win.SpreadDataManagerBase)((CustomDataManager)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager)).ParentRelationName;
            }
        }
        internal override int ChildRelationCountInternal
        {
            get
            {
                if (_worksheet == null || _worksheet.SpreadDataManager == null)
                {
                    return 0;
                }
                return ((GrapeCity.Spreadsheet.Win.SpreadDataManagerBase)((CustomDataManager)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager)).ChildRelationCount;
            }
        }
        internal override string GetChildRelationInternal(int index)
        {
            if (_worksheet == null || _worksheet.SpreadDataManager == null)
            {
                return null;
            }
            return ((GrapeCity.Spreadsheet.Win.SpreadDataManagerBase)((CustomDataManager)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager)).GetChildRelation(index);
        }

        #endregion HierachicalView support (Internal)

        #region Support public transfer API's(Internal)

        internal override int GetDataRowFromModelRowInternal(int row)
        {
            // The data manager maps the model row to its row in the data source;
            // GetChildDataModelInternal treats a negative result as no data row.
            return ((GrapeCity.Spreadsheet.Data.DataManagerBase)((GrapeCity.Spreadsheet.Worksheet)_worksheet).DataManager).GetDataSourceRow(row);
        }

        #endregion
    }
}
