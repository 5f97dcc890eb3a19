/*
 * Keeps a worksheet-backed sheet data model sized and filled: it resets per-cell side storage,
 * copies another sheet data model into this one, replays stored defined names and custom functions
 * into the workbook, and builds child models for related data. AttachModel clears the current
 * content, rebuilds storage through Init, then copies the source's names, functions, bindings,
 * values and formulas. It also copies the parallel name arrays (CustomNames, customNameValues or
 * customNameObjects, scopeNames, comments) and loadCustomFuncs that LoadNameAndFunction reads.
 * LoadNameAndFunction registers those entries, keeps only the ones that were not registered, and
 * then asks the workbook to parse defined names. The parent and relation properties read their
 * answers from the worksheet's DataBindingManager, which the private child constructor sets up
 * through CreateChildView.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using System.Security.Permissions;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Data;
using FarPoint.Excel;
using FarPoint.CalcEngine;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Serializable worksheet data model.
    /// </summary>
    internal partial class WorksheetDataModel : DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport, IDataSourceSupport1, ICellValueQuery, ITableModelSupport, ISuspendFormulaParsing, IExpressionSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISupportFindFormulaDependent, IObjectExpressionSupport, IOptimizedEnumerationSupport7, IDeserializationCallback, ISpreadDataSerializer, IRangeFormulaSetter, IModelChangeNotifier
    {
        /// <summary>
        /// Replays pending custom functions, workbook-level names and model-scope names, each kept
        /// as parallel arrays indexed by j. The workbook-level names take one of four paths. A
        /// usable scopeNames array sends each name straight to the workbook through
        /// AddImportCustomName, using string values or else object values. Without usable scopes
        /// each name goes through this model's AddCustomName, again using string values or else
        /// object values. Successful entries are set to null in their slots, and a compaction pass
        /// then keeps only the slots still filled. A final ParseDefinedNames(true) runs once every
        /// name has been added.
        /// </summary>
        private void LoadNameAndFunction()
        {
            int j = 0;
            // Each pending entry is cast to FarPoint.CalcEngine.FunctionInfo; AttachModel fills
            // this array with either the source's own infos or FunctionInfoAdapter wrappers.
            // Setting it to null afterwards stops a second call from adding the same functions
            // again.
            if (this.loadCustomFuncs != null)
            {
                for (int i = 0, cnt = this.loadCustomFuncs.Length; i < cnt; i++)
                    AddCustomFunction((FarPoint.CalcEngine.FunctionInfo)this.loadCustomFuncs[i]);
                this.loadCustomFuncs = null;
            }

            // The scoped path needs scopeNames to be exactly parallel to CustomNames; a length
            // mismatch falls through to the unscoped paths below.
            if (this.scopeNames != null && this.CustomNames != null && this.scopeNames.Length == this.CustomNames.Length)
            {
                // String values take priority, and the object-valued path is used only when
                // customNameValues is missing or not parallel to CustomNames.
                if (this.customNameValues != null && this.CustomNames.Length == this.customNameValues.Length)
                {
                    for (j = 0; j < this.CustomNames.Length; j++)
                    {
                        if (this.CustomNames[j] != null && this.CustomNames[j].Length > 0)
                        {
                            try
                            {
                                string comment = "";
                                // Comments are used only when their array lines up with the names;
                                // otherwise every name gets an empty comment.
                                if (this.customNameComments != null && this.customNameComments.Length == this.CustomNames.Length)
                                    comment = this.customNameComments[j];
                                if (!string.IsNullOrEmpty(this.scopeNames[j]))
                                {
                                    string scopeWorksheetName = this.scopeNames[j];
                                    // A scope equal to WS_NAME is replaced by this model's own
                                    // Name before the sheet is looked up in the workbook.
                                    if (scopeWorksheetName == WS_NAME)
                                        scopeWorksheetName = this.Name;
                                    GrapeCity.Spreadsheet.Worksheet sheet = (GrapeCity.Spreadsheet.Worksheet)this._worksheet.WorkbookImpl.Sheets[scopeWorksheetName];
                                    // When no sheet has that name, the name is not added, but its
                                    // slot is still cleared below, so the compaction pass does not
                                    // keep it.
                                    if (sheet != null)
                                        this._worksheet.WorkbookImpl.AddImportCustomName(this.CustomNames[j], this.customNameValues[j], comment, sheet);
                                }
                                else
                                {
                                    this._worksheet.WorkbookImpl.AddImportCustomName(this.CustomNames[j], this.customNameValues[j], comment, null);
                                }
                                // Clearing the slot marks the entry as handled. An entry whose
                                // call threw skips this line, keeps its slot filled, and survives
                                // the compaction pass.
                                this.CustomNames[j] = null;
                                this.customNameValues[j] = null;
                            }
                            catch
                            {
                                // ignore them
                            }
                        }
                    }
                    // This branch also drops the row and column index lists. In the object-valued
                    // branch below they are left in place, and scopeNames is cleared at the end of
                    // the method.
                    this.CustomNameRowIndexes = null;
                    this.CustomNameColumnIndexes = null;
                    this.scopeNames = null;
                }
                else if (this.customNameObjects != null && this.CustomNames.Length == this.customNameObjects.Length)
                {
                    for (j = 0; j < this.CustomNames.Length; j++)
                    {
                        if (this.CustomNames[j] != null && this.CustomNames[j].Length > 0)
                        {
                            try
                            {
                                string comment = "";
                                if (this.customNameComments != null && this.customNameComments.Length == this.CustomNames.Length)
                                    comment = this.customNameComments[j];
                                // string.IsNullOrEmpty covers both a null and an empty scope, and
                                // either one registers the name at workbook level with a null
                                // sheet.
                                string scopeWorksheetName = this.scopeNames[j];
                                if (string.IsNullOrEmpty(scopeWorksheetName))
                                {
                                    this._worksheet.WorkbookImpl.AddImportCustomName(this.CustomNames[j], (string)this.customNameObjects[j], comment, null);
                                }
                                else
                                {
                                    if (scopeWorksheetName == WS_NAME)
                                        scopeWorksheetName = this.Name;
                                    GrapeCity.Spreadsheet.Worksheet sheet = (GrapeCity.Spreadsheet.Worksheet)this._worksheet.WorkbookImpl.Sheets[scopeWorksheetName];
                                    if (sheet != null)
                                        this._worksheet.WorkbookImpl.AddImportCustomName(this.CustomNames[j], (string)this.customNameObjects[j], comment, sheet);
                                }
                                this.CustomNames[j] = null;
                                this.customNameObjects[j] = null;
                            }
                            catch
                            {
                                // ignore them
                            }
                        }
                    }
                }
            }
            else if (this.CustomNames != null && this.customNameValues != null && this.CustomNames.Length == this.customNameValues.Length)
            {
                for (j = 0; j < this.CustomNames.Length; j++)
                {
                    if (this.CustomNames[j] != null && this.CustomNames[j].Length > 0)
                    {
                        this.AddCustomName(this.CustomNames[j], REF_CALC_ERROR_STRING, 0, 0);
                    }
                }
                for (j = 0; j < this.CustomNames.Length; j++)
                {
                    if (this.CustomNames[j] != null && this.CustomNames[j].Length > 0)
                    {
                        try
                        {
                            // Without both index lists, every name is added with row 0 and column
                            // 0; otherwise the entry's own row and column from the parallel lists
                            // are passed in.
                            if (this.CustomNameRowIndexes == null || this.CustomNameColumnIndexes == null)
                                this.AddCustomName(this.CustomNames[j], this.customNameValues[j], 0, 0, (string)null, false, false);
                            else
                            {
                                int row = this.CustomNameRowIndexes[j];
                                int col = this.CustomNameColumnIndexes[j];
                                this.AddCustomName(this.CustomNames[j], this.customNameValues[j], row, col, (string)null, false, false);
                            }
                            if (this.customNameComments != null && this.customNameComments.Length == this.CustomNames.Length)
                                this.SetCustomNameComment(this.CustomNames[j], this.customNameComments[j]);
                            this.CustomNames[j] = null;
                            this.customNameValues[j] = null;
                        }
                        catch (FarPoint.Win.Spread.Model.InvalidExternalReferenceParseException)
                        {
                            this.AddCustomName(this.CustomNames[j], REF_CALC_ERROR_STRING, 0, 0);
                            if (this.customNameComments != null && this.customNameComments.Length == this.CustomNames.Length)
                                this.SetCustomNameComment(this.CustomNames[j], this.customNameComments[j]);
                        }
                        catch
                        {
                            // ignore them
                        }
                    }
                }
                // The index lists are needed only by this pass, which uses them for the row and
                // column of each name.
                this.CustomNameRowIndexes = null;
                this.CustomNameColumnIndexes = null;
            }
            else if (this.CustomNames != null && this.customNameObjects != null && this.CustomNames.Length == this.customNameObjects.Length)
            {
                // Same two-pass scheme as the string path, but every name is added at row 0 and
                // column 0 with no index lists.
                for (j = 0; j < this.CustomNames.Length; j++)
                {
                    if (this.CustomNames[j] != null && this.CustomNames[j].Length > 0)
                    {
                        this.AddCustomName(this.CustomNames[j], REF_CALC_ERROR_STRING, 0, 0);
                    }
                }
                for (j = 0; j < this.CustomNames.Length; j++)
                {
                    if (this.CustomNames[j] != null && this.CustomNames[j].Length > 0)
                    {
                        try
                        {
                            this.AddCustomName(this.CustomNames[j], (string)this.customNameObjects[j], 0, 0, (string)null, false, false);
                            if (this.customNameComments != null && this.CustomNames.Length == this.customNameComments.Length)
                                this.SetCustomNameComment(this.CustomNames[j], this.customNameComments[j]);
                            this.CustomNames[j] = null;
                            this.customNameObjects[j] = null;
                        }
                        catch (FarPoint.Win.Spread.Model.InvalidExternalReferenceParseException)
                        {
                            this.AddCustomName(this.CustomNames[j], REF_CALC_ERROR_STRING, 0, 0);
                            if (this.customNameComments != null && this.CustomNames.Length == this.customNameComments.Length)
                                this.SetCustomNameComment(this.CustomNames[j], this.customNameComments[j]);
                        }
                        catch
                        {
                            // ignore them
                        }
                    }
                }
            }
            // Compaction keeps only the slots that are still non-null, which are the names that
            // were not registered. For example, names {"A","B","C"} where only B threw become
            // {null,"B",null} and then {"B"}. When every name succeeded, all three arrays end as
            // null rather than empty. Empty-string names are kept because only null is tested.
            var nameList = new System.Collections.ArrayList();
            var formulaList = new System.Collections.ArrayList();
            var formulaList2 = new System.Collections.ArrayList();
            var commentList = new System.Collections.ArrayList();
            if (this.CustomNames != null && this.customNameValues != null && this.CustomNames.Length == this.customNameValues.Length)
            {
                for (j = 0; j < this.CustomNames.Length; j++)
                {
                    if (this.CustomNames[j] != null)
                    {
                        nameList.Add(this.CustomNames[j]);
                        formulaList.Add(this.customNameValues[j]);
                        // When the comment array is not parallel, an empty comment is stored for
                        // each kept name, so the rebuilt comment array always matches the rebuilt
                        // names.
                        if (this.customNameComments != null && this.CustomNames.Length == this.customNameComments.Length)
                            commentList.Add(this.customNameComments[j]);
                        else
                            commentList.Add(string.Empty);
                    }
                }
                this.CustomNames = null;
                this.customNameValues = null;
                this.customNameComments = null;
                if (nameList.Count > 0)
                {
                    // ToArray(typeof(string)) yields a real string[] so the casts succeed; the
                    // object values below use plain ToArray() to stay object[].
                    this.CustomNames = (string[])nameList.ToArray(typeof(string));
                    this.customNameValues = (string[])formulaList.ToArray(typeof(string));
                    this.customNameComments = (string[])commentList.ToArray(typeof(string));
                }
            }
            else if (this.CustomNames != null && this.customNameObjects != null && this.CustomNames.Length == this.customNameObjects.Length)
            {
                for (j = 0; j < this.CustomNames.Length; j++)
                {
                    if (this.CustomNames[j] != null)
                    {
                        nameList.Add(this.CustomNames[j]);
                        formulaList2.Add(this.customNameObjects[j]);
                        if (this.customNameComments != null && this.CustomNames.Length == this.customNameComments.Length)
                            commentList.Add(this.customNameComments[j]);
                        else
                            commentList.Add(string.Empty);
                    }
                }
                this.CustomNames = null;
                this.customNameObjects = null;
                this.customNameComments = null;
                if (nameList.Count > 0)
                {
                    this.CustomNames = (string[])nameList.ToArray(typeof(string));
                    this.customNameObjects = formulaList2.ToArray();
                    this.customNameComments = (string[])commentList.ToArray(typeof(string));
                }
            }

            // Model-scope names are always registered with this worksheet as their scope. The
            // string-valued path prefers ModelScopeValues and falls back to ModelScopeObjects,
            // just as the workbook names do.
            if (this.ModelNameList != null && this.ModelScopeValues != null && this.ModelNameList.Length == this.ModelScopeValues.Length)
            {
                for (j = 0; j < this.ModelNameList.Length; j++)
                {
                    if (this.ModelNameList[j] != null && this.ModelNameList[j].Length > 0)
                    {
                        try
                        {
                            // In this branch slots are not cleared after success, so the
                            // compaction below keeps every non-null entry.
                            this._worksheet.WorkbookImpl.AddImportCustomName(this.ModelNameList[j], this.ModelScopeValues[j], this.ModelCommentList[j], _worksheet);
                        }
                        catch
                        {
                        }
                    }
                }
                // The row and column lists for model-scope names are dropped only on the
                // string-valued path.
                this.ModelScopeRowIndexes = null;
                this.ModelScopeColumnIndexes = null;
            }
            else if (this.ModelNameList != null && this.ModelScopeObjects != null && this.ModelNameList.Length == this.ModelScopeObjects.Length)
            {
                for (j = 0; j < this.ModelNameList.Length; j++)
                {
                    if (this.ModelNameList[j] != null && this.ModelNameList[j].Length > 0)
                    {
                        try
                        {
                            this._worksheet.WorkbookImpl.AddImportCustomName(this.ModelNameList[j], (string)this.ModelScopeObjects[j], this.ModelCommentList[j], _worksheet);
                            // Here a successful entry is cleared, so only failed object-valued
                            // names survive compaction.
                            this.ModelNameList[j] = null;
                            this.ModelScopeObjects[j] = null;
                        }
                        catch
                        {
                        }
                    }
                }
            }

            var nameList2 = new System.Collections.ArrayList();
            var formulaList3 = new System.Collections.ArrayList();
            var formulaList4 = new System.Collections.ArrayList();
            var commentList2 = new System.Collections.ArrayList();
            // Compaction of model-scope names also requires ModelCommentList to be parallel.
            // Otherwise the arrays are left exactly as they are, including their null slots.
            if (this.ModelNameList != null && this.ModelScopeValues != null && this.ModelNameList.Length == this.ModelScopeValues.Length && this.ModelCommentList != null && this.ModelCommentList.Length == this.ModelNameList.Length)
            {
                for (j = 0; j < this.ModelNameList.Length; j++)
                {
                    if (this.ModelNameList[j] != null)
                    {
                        nameList2.Add(this.ModelNameList[j]);
                        formulaList3.Add(this.ModelScopeValues[j]);
                        commentList2.Add(this.ModelCommentList[j]);
                    }
                }
                this.ModelNameList = null;
                this.ModelScopeValues = null;
                this.ModelCommentList = null;
                if (nameList2.Count > 0)
                {
                    this.ModelNameList = (string[])nameList2.ToArray(typeof(string));
                    this.ModelScopeValues = (string[])formulaList3.ToArray(typeof(string));
                    this.ModelCommentList = (string[])commentList2.ToArray(typeof(string));
                }
            }
            else if (this.ModelNameList != null && this.ModelScopeObjects != null && this.ModelNameList.Length == this.ModelScopeObjects.Length && this.ModelCommentList != null && this.ModelCommentList.Length == this.ModelNameList.Length)
            {
                for (j = 0; j < this.ModelNameList.Length; j++)
                {
                    if (this.ModelNameList[j] != null)
                    {
                        nameList2.Add(this.ModelNameList[j]);
                        formulaList4.Add(this.ModelScopeObjects[j]);
                        commentList2.Add(this.ModelCommentList[j]);
                    }
                }
                this.ModelNameList = null;
                this.ModelScopeObjects = null;
                this.ModelCommentList = null;
                if (nameList2.Count > 0)
                {
                    this.ModelNameList = (string[])nameList2.ToArray(typeof(string));
                    this.ModelScopeObjects = formulaList4.ToArray();
                    this.ModelCommentList = (string[])commentList2.ToArray(typeof(string));
                }
            }

            // scopeNames is cleared on every path, because the names it was parallel to have been
            // consumed or rebuilt.
            this.scopeNames = null;

            // Parsing runs only after all functions, workbook names and model-scope names have
            // been added, so each defined name is parsed against the full set.
            this._worksheet.WorkbookImpl.ParseDefinedNames(true);
        }
        /// <summary>
        /// Builds a sparse map from model column index to ColumnInfo by walking the data manager's
        /// non-empty column infos. The walk starts from -1 and stops when -1 comes back. Each entry
        /// records the bound member name, its value type and, in Index, the source column. For
        /// example, model column 2 bound to source column 5 yields columnInfo[2] with Index 5.
        /// </summary>
        internal SparseArray2 GetColumnInfosFromDataSource()
        {
            var columnInfo = new SparseArray2(this.ColumnCount);
            int index = -1;
            string modelColumnName;
            System.Type type;
            DataBindingManager dm = (DataBindingManager)this._worksheet.DataManager;
            int sourceColumnIndex;
            while ((index = dm.NextNonEmptyColumnInfo(index, out modelColumnName, out type, out sourceColumnIndex)) != -1)
            {
                var ci = new ColumnInfo(modelColumnName, type);
                ci.Index = sourceColumnIndex;

                columnInfo[index] = ci;
            }
            return columnInfo;
        }
        /// <summary>
        /// When no worksheet has been attached yet, one is created from the stored rowCount,
        /// columnCount and name, with an empty name passed as null and LegacyBehaviors.All. This
        /// means the serializer is always handed a worksheet.
        /// </summary>
        internal override void GetObjectDataInternal(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (this._worksheet == null)
                this.AttachWorksheet(WorksheetFactory.CreateWorksheet(this.rowCount, this.columnCount, string.IsNullOrEmpty(this.name) ? null : this.name, LegacyBehaviors.All));

            SheetSerializer.WriteSerializationData(this, this._worksheet, info, context);
        }
        /// <summary>
        /// Replaces this model's content with targetModel's. The order is: drop model-scope names,
        /// remember the add-new flag, clear every cell, dispose the old data manager, rebuild
        /// storage at the target's size, and then copy. Only a DefaultSheetDataModel source is
        /// copied; any other target leaves the model cleared and resized. A WorksheetDataModel
        /// source has its worksheet state read directly, while other sources are copied through
        /// their public model API. When needCopyEvent is true, event handlers are copied last.
        /// </summary>
        internal void AttachModel(ISheetDataModel targetModel, string newName = null, bool needCopyEvent = true)
        {
            this.ClearModelScopeCustomName();

            // The add-new flag is read before the data manager is disposed and written back in the
            // finally block, so it survives a reset even when the copy throws.
            bool bUnBoundNewRowSource = ((DataBindingManager)this._worksheet.DataManager).DataAddNewInternal;
            this._worksheet.ClearData(0, 0, this._worksheet.RowCount, this._worksheet.ColumnCount, true, true);
            this._worksheet.DataManager.Dispose();
            this.Init(targetModel.RowCount, targetModel.ColumnCount, true);

            // The data manager is fetched only after Init, which initializes the worksheet's
            // current DataManager, so the disposed instance is never used.
            var dm = (DataBindingManager)this._worksheet.DataManager;

            try
            {
                DefaultSheetDataModel source = targetModel as DefaultSheetDataModel;
                if (source != null)
                {

                    this.ReferenceStyleSC = (GrapeCity.Spreadsheet.ReferenceStyle)source.ReferenceStyle;
                    this.AutoCalculationInternal = source.AutoCalculationInternal;
                    // An explicit newName wins; otherwise the source's name is used; when both are
                    // empty the current name is kept.
                    if (!string.IsNullOrEmpty(newName))
                        this.Name = newName;
                    else if (!string.IsNullOrEmpty(source.Name))
                        this.Name = source.Name;
                    this.formulaLoadingSuspended = source.FormulaLoadingSuspended;
                    this.IgnoreFormulaInternal = source.IgnoreFormulaInternal;
                    this.IterationInternal = source.IterationInternal;
                    // Index lists are copied only when they are non-empty, so an empty source list
                    // leaves this model's list untouched.
                    if (source.CustomNameColumnIndexes != null && source.CustomNameColumnIndexes.Count > 0)
                        this.CustomNameColumnIndexes = source.CustomNameColumnIndexes.GetRange(0, source.CustomNameColumnIndexes.Count);
                    if (source.CustomNameRowIndexes != null && source.CustomNameRowIndexes.Count > 0)
                        this.CustomNameRowIndexes = source.CustomNameRowIndexes.GetRange(0, source.CustomNameRowIndexes.Count);

                    if (source.cellFormulaTexts != null)
                    {
                        // A new matrix with the source's dimensions receives the formula texts, so
                        // later edits to either model do not share storage.
                        this.cellFormulaTexts = new SparseMatrix(source.cellFormulaTexts.RowCountValue, source.cellFormulaTexts.ColumnCountValue);
                        MatrixHelper.Copy(source.cellFormulaTexts, this.cellFormulaTexts);
                    }

                    if(source.customNameComments != null)
                        this.customNameComments = (string[])source.customNameComments.Clone();

                    // Custom functions are staged in loadCustomFuncs for LoadNameAndFunction. A
                    // WorksheetDataModel source's entries are copied as they are, while other
                    // sources' infos are wrapped in FunctionInfoAdapter so that the later cast to
                    // FarPoint.CalcEngine.FunctionInfo works.
                    if (source.CustomFunctionInfos != null)
                    {
                        this.loadCustomFuncs = new object[source.CustomFunctionInfos.Length];
                        if (source is WorksheetDataModel)
                            Array.Copy(source.CustomFunctionInfos, this.loadCustomFuncs, source.CustomFunctionInfos.Length);
                        else
                        {
                            for (int i = 0, cnt = source.CustomFunctionInfos.Length; i < cnt; i++)
                                this.loadCustomFuncs[i] = new FunctionInfoAdapter(source.CustomFunctionInfos[i]);
                        }
                    }
                    // Name scopes exist only on WorksheetDataModel, so other sources leave
                    // scopeNames unchanged.
                    if (source is WorksheetDataModel && ((WorksheetDataModel)source).scopeNames != null)
                        this.scopeNames = (string[])((WorksheetDataModel)source).scopeNames.Clone();

                    if (source.ModelScopeColumnIndexes != null && source.ModelScopeColumnIndexes.Count > 0)
                        this.ModelScopeColumnIndexes = source.ModelScopeColumnIndexes.GetRange(0, source.ModelScopeColumnIndexes.Count);
                    if (source.ModelScopeRowIndexes != null && source.ModelScopeRowIndexes.Count > 0)
                        this.ModelScopeRowIndexes = source.ModelScopeRowIndexes.GetRange(0, source.ModelScopeRowIndexes.Count);
                    if (source.ModelCommentList != null)
                        this.ModelCommentList = (string[])source.ModelCommentList.Clone();
                    if (source.ModelNameList != null)
                        this.ModelNameList = (string[])source.ModelNameList.Clone();
                    if (source.ModelScopeValues != null)
                        this.ModelScopeValues = (string[])source.ModelScopeValues.Clone();
                    if (source.ModelScopeObjects != null)
                    {
                        this.ModelScopeObjects = new object[source.ModelScopeObjects.Length];
                        source.ModelScopeObjects.CopyTo(this.ModelScopeObjects, 0);
                    }
                    if (source.CustomNames != null)
                        this.CustomNames = (string[])source.CustomNames.Clone();

                    // Row and column formula arrays are copied only when something is populated,
                    // and they are sized to the source's length.
                    if (source.RowFormulas2 != null && source.RowFormulas2.PopulatedEnd > 0)
                    {
                        this.RowFormulas2 = new SparseArray2(source.RowFormulas2.Length);
                        SparseArray2.Copy(source.RowFormulas2, this.RowFormulas2, source.RowFormulas2.Length, true);
                    }
                    if (source.ColumnFormulas2 != null && source.ColumnFormulas2.PopulatedEnd > 0)
                    {
                        this.ColumnFormulas2 = new SparseArray2(source.ColumnFormulas2.Length);
                        SparseArray2.Copy(source.ColumnFormulas2, this.ColumnFormulas2, source.ColumnFormulas2.Length, true);
                    }
                    if (source.customNameValues != null)
                        this.customNameValues = (string[])source.customNameValues.Clone();
                    if (source.customNameObjects != null)
                    {
                        this.customNameObjects = new object[source.customNameObjects.Length];
                        source.customNameObjects.CopyTo(this.customNameObjects, 0);
                    }

                    this.MaximumChangeInternal = source.MaximumChangeInternal;
                    this.MaximumIterationsInternal = source.MaximumIterationsInternal;
                    // hasDS decides below whether bound cells are skipped, because their values
                    // come from the data source rather than from stored cell values.
                    bool hasDS = source.DataSource != null;

                    // Walks the populated cells of the source row by row, starting from -1 each
                    // time. A cell is skipped only when both its row and its column are bound. For
                    // example, with a data source, cell (3,1) in a bound row and bound column is
                    // skipped, while (3,4) in an unbound column is copied.
                    if (source.cellValues != null)
                    {
                        if (source.cellValues.DataColumns > 0 || source.cellValues.DataRows > 0)
                        {
                            int i = -1;
                            while ((i = source.cellValues.GetNextRow(i)) >= 0)
                            {
                                bool rowBound = hasDS && source.IsRowBound(i);
                                int j = -1;
                                while ((j = source.cellValues.GetNextColumnAtOrAfter(i, j)) >= 0)
                                {
                                    if (!(rowBound && source.IsColumnBound(j)))
                                        this._worksheet.SetValue(i, j, i, j, source.cellValues[i, j]);
                                }
                            }
                        }
                    }

                    // A WorksheetDataModel source hands over its binding state in one step through
                    // CopyTo. Other sources are replayed piece by piece: parent relation, item
                    // type, data member, data source, per-column bindings and row indexes.
                    if (source is WorksheetDataModel)
                    {
                        var ewsSourceDM = (WorksheetDataModel)source;
                        var sourceEws = ewsSourceDM._worksheet;
                        var sourceEvent = (DataBindingManager)sourceEws.DataManager;
                        sourceEvent.CopyTo(dm);
                    }
                    else
                    {
                        dm.ParentRelationName = source.ParentRelationName;
                        dm.ParentRowIndex = source.ParentRowIndex;
                        dm.ParentModel = source.ParentInternal;
                        this.RowBindings = source.RowBindings;

                        dm.SetItemTypeInternal(source.ItemType);
                        dm.SetDataMemberInternal(source.DataMember);
                        // A DataSet with no tables is rejected with ArgumentException; the finally
                        // block still restores the add-new flag.
                        if ((source.DataSource is DataSet) && ((DataSet)source.DataSource).Tables.Count <= 0)
                        {
                            throw new System.ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.EmptyDataSource"));
                        }
                        dm.AutoGenerateColumnsIntenral = source.AutoGenerateColumns;
                        dm.SetDataSource(source.DataSource);
                        var sourceInfo = source.ColumnBindings;
                        // Only non-null column bindings are applied, each at the same model column
                        // with its name, value type and source index.
                        if (sourceInfo != null && sourceInfo.PopulatedEnd > 0)
                        {
                            int i = -1;
                            while ((i = sourceInfo.NextNonNullIndexOf(i)) != -1)
                            {
                                var info = (ColumnInfo)sourceInfo[i];
                                dm.SetColumnInfo(i, info.Name, info.ValueType, info.Index);
                            }
                        }
                        if (source.RowIndexes != null && source.RowIndexes.Count > 0)
                            dm.SetRowIndexs(source.RowIndexes.Clone());
                    }

                    // The unbound new-row position is carried over only when the source has a data
                    // source.
                    if (hasDS && source != null)
                        dm.UnBoundNewRowIndex = ((IUnboundRowAddNewRowSupport)source).UnBoundNewRowIndex;

                    this.parsingSuspended = source.ParsingSuspendedInternal;

                    // The row error texts are copied only up to the source's populated end. The
                    // destination arrays here were created fresh by Init at the target's size.
                    if (source.rowErrorTexts != null && source.rowErrorTexts.PopulatedEnd > 0)
                        SparseArray2.Copy(source.rowErrorTexts, this.rowErrorTexts, source.rowErrorTexts.PopulatedEnd, true);
                    if (source.cellErrorTexts != null)
                        MatrixHelper.Copy(source.cellErrorTexts, this.cellErrorTexts);
                    if (source.cellTags != null)
                        MatrixHelper.Copy(source.cellTags, this.cellTags);
                    if (source.cellNotes != null)
                        MatrixHelper.Copy(source.cellNotes, this.cellNotes);

                    // Workbook-level names are added one at a time; a name that throws is dropped
                    // and the loop moves on to the next one.
                    var names = source.GetCustomNameEnumerator();
                    while (names.MoveNext())
                    {
                        string name = names.Current.ToString();
                        try
                        {
                            this.AddCustomName(name, source.GetCustomNameInternal(name), source.GetCustomNameComment(name));
                        }
                        catch (Exception)
                        {
                        }
                    }

                    var names2 = source.GetModelScopeNameEnumerator();
                    while (names2.MoveNext())
                    {
                        try
                        {
                            string name = names2.Current.ToString();
                            this.AddModelScopeCustomName(name, source.GetModelScopeCustomName(name), source.GetModelScopeCustomNameComment(name));
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // A WorksheetDataModel source gives its resolver's function infos directly,
                    // skipping null ones. Other sources are enumerated by name and looked up
                    // through GetCustomFunction.
                    if (source is WorksheetDataModel)
                    {
                        WorksheetDataModel w_source = (WorksheetDataModel)source;

                        var funcs = w_source.functionResolver.GetFunctionEnumerator();
                        while (funcs.MoveNext())
                        {
                            var info = funcs.Current;
                            if (info != null)
                                this.functionResolver.AddFunction(info);
                        }
                    }
                    else
                    {
                        var funcs = source.GetCustomFunctionEnumerator();
                        while (funcs.MoveNext())
                        {
                            string name = funcs.Current.ToString();
                            var info = source.GetCustomFunction(name);
                            if (info != null)
                                this.AddCustomFunction(source.GetCustomFunction(name));
                        }
                    }

                    // Row and column formulas use -1 for the missing index: (-1, j) is the formula
                    // of column j and (i, -1) is the formula of row i. NextNonEmptyIndex starts at
                    // -1 and returns -1 when there are no more entries.
                    if (source is WorksheetDataModel)
                    {
                        WorksheetDataModel w_source = (WorksheetDataModel)source;
                        if (w_source.columnFormulas.DataLength > 0)
                        {
                            int j = -1;
                            do
                            {
                                j = w_source.columnFormulas.NextNonEmptyIndex(j);
                                if (j > -1)
                                    this.SetFormula(-1, j, w_source.GetFormula(-1, j));
                            } while (j != -1);

                        }
                        if (w_source.rowFormulas.DataLength > 0)
                        {
                            int i = -1;
                            do
                            {
                                i = w_source.rowFormulas.NextNonEmptyIndex(i);
                                if (i > -1)
                                    this.SetFormula(i, -1, w_source.GetFormula(i, -1));
                            } while (i != -1);
                        }

                        // formulas
                        var iter = w_source._worksheet.CreateDataEnumerator(IncludeContents.Value | IncludeContents.Formula);
                        // Each cell with an expression is written again as formula text, unparsed
                        // at that same cell so its references are correct for it. Cells whose
                        // expression is a RowColumnFormulaWrapGCExpression, along with plain
                        // values, get only their value, because their row or column formula was
                        // already copied above.
                        while (iter.MoveNext())
                        {
                            var exp = iter.CurrentExpression;
                            if (exp != null && !(exp is RowColumnFormulaWrapGCExpression))
                                this._worksheet.SetFormula(iter.RowIndex, iter.ColumnIndex, iter.RowIndex, iter.ColumnIndex, w_source._worksheet.UnParseScExpression(exp, iter.RowIndex, iter.ColumnIndex), false, true);
                            else
                                this._worksheet.SetValue(iter.RowIndex, iter.ColumnIndex, iter.Current);
                        }
                    }
                    else
                    {
                        // loadingFormula stays true while raw expressions are copied from a
                        // non-worksheet source, and it is set back to false after the row and
                        // column formulas.
                        this.loadingFormula = true;
                        if (source.CellExpressions != null)
                        {
                            if (source.CellExpressions.DataColumns > 0 || source.CellExpressions.DataRows > 0)
                            {
                                int i = -1;
                                while ((i = source.CellExpressions.GetNextRow(i)) >= 0)
                                {
                                    int j = -1;
                                    while ((j = source.CellExpressions.GetNextColumnAtOrAfter(i, j)) >= 0)
                                    {
                                        ((DefaultSheetDataModel)this).SetExpression(i, j, (FarPoint.CalcEngine.Expression)source.CellExpressions[i, j]);
                                    }
                                }
                            }
                        }
                        // Column expressions use row -1, and row expressions below use column -1;
                        // only non-null slots are visited.
                        if (source.columnFormulas2 != null && source.columnFormulas2.PopulatedEnd > 0)
                        {
                            int j = -1;
                            while ((j = source.columnFormulas2.NextNonNullIndexOf(j)) >= 0)
                            {
                                ((DefaultSheetDataModel)this).SetExpression(-1, j, source.columnFormulas2[j] as FarPoint.CalcEngine.Expression);
                            }
                        }
                        if (source.rowFormulas2 != null && source.rowFormulas2.PopulatedEnd > 0)
                        {
                            int i = -1;
                            while ((i = source.rowFormulas2.NextNonNullIndexOf(i)) >= 0)
                            {
                                ((DefaultSheetDataModel)this).SetExpression(i, -1, source.rowFormulas2[i] as FarPoint.CalcEngine.Expression);
                            }
                        }

                        this.loadingFormula = false;
                    }

                    if (needCopyEvent)
                        this.CopyHandlersFrom(source);
                }
            }finally
            {
                // Runs whether the copy succeeds or throws, pairing the read made before the data
                // manager was disposed.
                dm.DataAddNewInternal = bUnBoundNewRowSource;
            }
        }
        /// <summary>
        /// Resets storage without the ignoreAutoGenerateColumns option.
        /// </summary>
        private void Init(int rowCount, int columnCount)
        {
            this.Init(rowCount, columnCount, false);
        }
        /// <summary>
        /// Resizes the worksheet and recreates every side array empty, which discards earlier row
        /// and column formulas, error texts, tags and notes. Counts below -1 become 0 while -1
        /// passes through; for example, -5 becomes 0. inClearModelData is set during the worksheet
        /// resize and then restored even on exception. The data manager is reinitialized, and
        /// parsing suspension is turned off.
        /// </summary>
        private void Init(int rowCount, int columnCount, bool ignoreAutoGenerateColumns)
        {
            if (rowCount < -1)
            {
                rowCount = 0;
            }
            if (columnCount < -1)
            {
                columnCount = 0;
            }

            bool flag = this.inClearModelData;
            try
            {
                this.inClearModelData = true;
                if (this._worksheet != null)
                {
                    this._worksheet.RowCount = rowCount;
                    this._worksheet.ColumnCount = columnCount;
                }
            }
            finally
            {
                this.inClearModelData = flag;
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
            this.RowFormulas = new SparseArray<RowColumnFormulaWrapGCExpression>(rowCount);
            this.ColumnFormulas = new SparseArray<RowColumnFormulaWrapGCExpression>(columnCount);
            this.rowErrorTexts = new SparseArray2(rowCount);
            this.cellTags = new SparseMatrix(rowCount, columnCount);
            this.cellNotes = new SparseMatrix(rowCount, columnCount);
            this.cellErrorTexts = new SparseMatrix(rowCount, columnCount);
            if (this._worksheet != null)
            {
                var dm = this._worksheet.DataManager;
                dm.Init();

            }
            this.parsingSuspended = false;
        }
        /// <summary>
        /// Resizes without discarding content. The worksheet only shrinks here, through
        /// Layout.DeleteRows and DeleteColumns on its tail, and rowCount and columnCount are then
        /// read back from it. The side arrays are resized in place, or created when missing, to the
        /// requested counts. For example, a 100-row worksheet with rowCount 40 loses rows 40 to 99,
        /// while a 20-row worksheet keeps 20 rows even though its arrays get length 40.
        /// </summary>
        private void ReInit(int rowCount, int columnCount)
        {
            if (rowCount < -1)
            {
                rowCount = 0;
            }
            if (columnCount < -1)
            {
                columnCount = 0;
            }

            if (!this.AutoGenerateColumns)
            {
                if (this.GetDataView() != null || this.GetListSource() != null)
                {
                    columnCount = this.columnCount;
                }
            }

            // Layout updates are batched and automatic calculation is off while rows and columns
            // are deleted. Both are restored in finally, and EndUpdateLayout is always paired with
            // BeginUpdateLayout.
            bool oldAutoCalc = this.autoCalcEnabled;
            try
            {
                this._worksheet.BeginUpdateLayout();
                this.autoCalcEnabled = false;
                if (this._worksheet.RowCount > rowCount)
                {
                    this._worksheet.Layout.DeleteRows(rowCount, this._worksheet.RowCount - rowCount);
                }
                if (this._worksheet.ColumnCount > columnCount)
                {
                    this._worksheet.Layout.DeleteColumns(columnCount, this._worksheet.ColumnCount - columnCount);
                }
                this.rowCount = this._worksheet.RowCount;
                this.columnCount = this._worksheet.ColumnCount;
            }
            finally
            {
                this.autoCalcEnabled = oldAutoCalc;
                this._worksheet.EndUpdateLayout();
            }

            // Existing arrays are resized through Length, RowCount and ColumnCount instead of
            // being replaced, so values within the new bounds are kept.
            if (this.rowFormulas == null)
            {
                this.RowFormulas = new SparseArray<RowColumnFormulaWrapGCExpression>(rowCount);
            }
            else
            {
                this.rowFormulas.Length = rowCount;
            }
            if (this.columnFormulas == null)
            {
                this.ColumnFormulas = new SparseArray<RowColumnFormulaWrapGCExpression>(columnCount);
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
                this.cellTags.RowCount = rowCount;
                this.cellTags.ColumnCount = columnCount;
            }
            if (this.cellNotes == null)
            {
                this.cellNotes = new SparseMatrix(rowCount, columnCount);
            }
            else
            {
                this.cellNotes.RowCount = rowCount;
                this.cellNotes.ColumnCount = columnCount;
            }
            if (this.cellErrorTexts == null)
            {
                this.cellErrorTexts = new SparseMatrix(rowCount, columnCount);
            }
            else
            {
                this.cellErrorTexts.RowCount = rowCount;
                this.cellErrorTexts.ColumnCount = columnCount;
            }

            if (this.DataSource != null && AutoGenerateColumns)
            {
                bool isModelUpdating = IsModelUpdating;
                IsModelUpdating = true;
                if (this.DataSource != null)
                {
                    this.FireChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
                }
                IsModelUpdating = isModelUpdating;
            }
        }
        /// <summary>
        /// Resolves a column name to its index. A bound DataTable is checked first, where IndexOf
        /// gives -1 for an unknown name. Otherwise the name is matched case-insensitively against
        /// the item type's properties and their position is returned. -1 means no table, no item
        /// type, or no match.
        /// </summary>
        internal override int GetColumnIndexInternal(string columnName)
        {
            DataTable dataTable = this.GetDataTable();
            if (dataTable != null)
            {
                return dataTable.Columns.IndexOf(columnName);
            }
            Type itemType = this.ItemType;
            if (itemType != null)
            {
                PropertyDescriptorCollection properties = this.GetProperties(itemType, false);
                PropertyDescriptor pd = properties.Find((string)columnName, true);
                if (pd != null)
                {
                    return properties.IndexOf(pd);
                }
            }
            return -1;
        }
        /// <summary>
        /// Builds the child model that shows a parent row's related data. Legacy behaviors follow
        /// the parent workbook's control when there is one, then a reduced set in flatten-style
        /// mode, and otherwise All. Storage starts empty at 0 by 0 so that CreateChildView has an
        /// initialized data manager. The model is then resized from the child DataView. Failing
        /// that, it is resized from the list held by the parent item's property whose DisplayName
        /// equals relation.
        /// </summary>
        private WorksheetDataModel(WorksheetDataModel parent, int row, string relation)
        {
            LegacyBehaviors lb;
            SpreadWorkbookImpl tmgr;
            if ((tmgr = parent.workbook) != null)
            {
                if (tmgr.spreadControl != null)
                    lb = tmgr.spreadControl.LegacyBehaviors;
                else if (tmgr.IsFlattenStyleMode())
                    lb = LegacyBehaviors.AutoRowHeight | LegacyBehaviors.CalculationEngine | LegacyBehaviors.PropertyDefaults;
                else
                    lb = LegacyBehaviors.All;
            }
            else
                lb = LegacyBehaviors.All;

            this.SetWorksheet(WorksheetFactory.CreateWorksheet(0, 0, null, lb));

            var dm = (DataBindingManager)this._worksheet.DataManager;
            this.Init(0, 0);
            dm.CreateChildView(parent, row, relation);

            DataView dataView = this.GetDataView();
            if (dataView != null)
            {
                this.Init(dataView.Count, dataView.Table.Columns.Count);
                return;
            }
            IList listSource = parent.GetListSource();
            if (listSource != null)
            {
                // The model row is first translated to an index in the parent's list through
                // GetDataRowFromModelRow.
                object item = listSource[parent.GetDataRowFromModelRow(row)];
                if (item != null)
                {
                    Type type = item.GetType();
                    PropertyDescriptorCollection properties = GetProperties(type, true);
                    // Every property is checked, so if several share the relation's DisplayName,
                    // the last one whose value is non-null decides the data source and size.
                    foreach (PropertyDescriptor pd2 in properties)
                    {
                        if (pd2.DisplayName == relation)
                        {
                            object value = pd2.GetValue(item);
                            dm.DataSourceInternal = value;
                            if (dm.DataSourceInternal != null)
                            {
                                // Math.Max keeps at least one column, so an item type with no
                                // properties still gives a one-column child.
                                this.Init(this.GetListSource().Count, Math.Max(this.ItemPropertyCount, 1));
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns null for a model row that maps to no data row, that is a negative index;
        /// otherwise a new child model is built for the relation each time.
        /// </summary>
        internal override ISheetDataModel GetChildDataModelInternal(int row, string relation)
        {
            if (GetDataRowFromModelRow(row) >= 0)
            {
                return new WorksheetDataModel(this, row, relation);
            }
            return null;
        }
        /// <summary>
        /// Reads and writes the parent stored in the worksheet's data manager; the getter gives
        /// null when no worksheet exists.
        /// </summary>
        internal override IChildModelSupport ParentInternal
        {
            get
            {
                if (this._worksheet != null)
                    return ((DataBindingManager)this._worksheet.DataManager).ParentModel;
                return null;
            }
            set
            {
                IChildModelSupport oldParent = ((DataBindingManager)this._worksheet.DataManager).ParentModel;

                // When the current parent is a sheet data model, assigning null is ignored, so
                // that parent cannot be cleared through this setter.
                if (value != oldParent && oldParent is ISheetDataModel)
                {
                        if (value == null) return;

                        if (value == oldParent)
                            return;
                }
                ((DataBindingManager)this._worksheet.DataManager).ParentModel = value;

                // After the parent changes, GetDataView(true) is called so that the child view is
                // based on the new parent.
                this.GetDataView(true);
            }
        }
        /// <summary>
        /// Each relation accessor here falls back to a neutral value (-1, null or 0) when there is
        /// no worksheet or it has no DataHost.
        /// </summary>
        internal override int ParentRowIndexInternal
        {
            get { return (this._worksheet == null || this._worksheet.DataHost == null) ? -1 : ((DataBindingManager)this._worksheet.DataManager).ParentRowIndex; }
        }
        internal override string ParentRelationNameInternal
        {
            get { return (this._worksheet == null || this._worksheet.DataHost == null) ? null : ((DataBindingManager)this._worksheet.DataManager).ParentRelationName; }
        }
        internal override int ChildRelationCountInternal
        {
            get { return (this._worksheet == null || this._worksheet.DataHost == null) ? 0 : ((DataBindingManager)this._worksheet.DataManager).ChildRelationCount; }
        }
        internal override string GetChildRelationInternal(int index)
        {
            return (this._worksheet == null || this._worksheet.DataHost == null) ? null : ((DataBindingManager)this._worksheet.DataManager).GetChildRelation(index);
        }
    }
}
