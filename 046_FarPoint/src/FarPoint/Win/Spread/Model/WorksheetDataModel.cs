/*
 * Keeps sheet data in a form that a calculation-engine worksheet can take over. A model built from
 * serialized data holds values, formula text, notes, tags, names and data-binding settings in its
 * own sparse tables and a cached DataBindingManager. AttachWorksheet moves them into the worksheet
 * and drops the caches, and LoadFormulasInternal later parses the cached formula text into live
 * expressions. Nested EnterProcessing/ExitProcessing calls queue change events and fire them once
 * the outermost call exits. The next/previous non-empty row searches merge hits from a bound data
 * source with hits from the worksheet itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
    using System.Linq;
    using FarPoint.Win.Spread.CellType;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Data;
    using GrapeCity.Spreadsheet.Win;
    using Worksheet = GrapeCity.Spreadsheet.Worksheet;

    [
    SerializableAttribute,
    SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")
    ]
    internal partial class WorksheetDataModel : DefaultSheetDataModel, 
        IUnboundRowAddNewRowSupport,
        IUnboundRowSupport,
        IDataSourceSupport1,
        ICellValueQuery,
        ITableModelSupport,
        ISuspendFormulaParsing,
        IExpressionSupport,
        IOptimizedEnumerationSupport6,
        IOptimizedEnumerationSupport5,
        IOptimizedEnumerationSupport3,
        IOptimizedEnumerationSupport2,
        IOptimizedEnumerationSupport,
        ISupportFindFormulaDependent,
        IObjectExpressionSupport,
        IOptimizedEnumerationSupport7,
        IDeserializationCallback,
        ISpreadDataSerializer,
        IRangeFormulaSetter,
        IModelChangeNotifier
    {
        bool ignoreTag = false;
        bool ignoreNote = false;
        bool ignoreErrorText = false;
        internal bool ignoreCreateWorksheetWhenSerialize = false;
        /// <summary>
        /// Raw custom-function objects read from the "customFunctions" entry by the deserialization
        /// constructor; they are kept as plain objects and not interpreted here.
        /// </summary>
        internal object[] loadCustomFuncs;
        /// <summary>
        /// Read from the "Scope" entry only when the saved version is above 6, so it stays null for
        /// older data.
        /// </summary>
        internal string[] scopeNames;

        /// <summary>
        /// Backing field for NotRecalculateDependentFormulas; the property stores and returns it
        /// with no side effects.
        /// </summary>
        bool notRecalculateDependentFormulas;
        /// <summary>
        /// Row and column counts read during deserialization; they size every sparse table the
        /// constructor creates or wraps, and through RowCount/ColumnCount they size the worksheet
        /// in AttachWorksheet.
        /// </summary>
        int rowCount;
        int columnCount;
        /// <summary>
        /// Calculation settings held between deserialization and AttachWorksheet, which pushes them
        /// to the worksheet through the corresponding properties.
        /// </summary>
        bool _autoCalculation;
        ReferenceStyle _refStyle;
        bool _iteration;
        /// <summary>
        /// Cell values read from serialized data. AttachWorksheet copies every populated cell into
        /// the worksheet, then resets and nulls this table, so the copy happens at most once.
        /// </summary>
        SparseMatrix _table;
        internal SpreadWorksheet2 _worksheet;
        /// <summary>
        /// Shared by reference with the worksheet through SetWorksheet and the RowFormulas setter;
        /// not serialized, so a fresh array is assigned on attach.
        /// </summary>
        [NonSerialized]
        GrapeCity.CalcEngine.SparseArray<RowColumnFormulaWrapGCExpression> rowFormulas;
        [NonSerialized]
        GrapeCity.CalcEngine.SparseArray<RowColumnFormulaWrapGCExpression> columnFormulas;
        [NonSerialized]
        bool inClearModelData;

        /// <summary>
        /// Defaults for iteration limits, overwritten by the deserialization constructor and
        /// applied on attach.
        /// </summary>
        int _maximumIterations = 1;
        double _maximumChange = (double)0.001;
        /// <summary>
        /// ApplyExcludeContentsToStates returns the setting that was active before, so the finally
        /// block restores it even if the search throws. Any -1 from the search is passed through
        /// unchanged.
        /// </summary>
        internal override int PreviousNonEmptyRowInternal(int row, ExcludeContents excludeContents)
        {
            ExcludeContents curExcludeContents = ApplyExcludeContentsToStates(excludeContents);
            int retrow = -1;
            try
            {
                retrow = PreviousNonEmptyRow(row, false);
            }
            finally
            {
                ApplyExcludeContentsToStates(curExcludeContents);
            }
            return retrow;
        }

        /// <summary>
        /// Same save/apply/restore pattern as PreviousNonEmptyRowInternal, searching forward
        /// instead of backward.
        /// </summary>
        internal override int NextNonEmptyRowInternal(int row, ExcludeContents excludeContents)
        {
            int retrow = -1;
            ExcludeContents curExcludeContents = ApplyExcludeContentsToStates(excludeContents);
            try
            {
                retrow = NextNonEmptyRow(row, false);
            }
            finally
            {
                ApplyExcludeContentsToStates(curExcludeContents);
            }
            return retrow;
        }

        /// <summary>
        /// Nesting depth of EnterProcessing calls; 0 means no processing block is open.
        /// </summary>
        int _processing = 0;
        /// <summary>
        /// IsRowsChanging as it was before the outermost EnterProcessing call, restored when the
        /// depth returns to 0.
        /// </summary>
        bool tmpsuspendFireChanged = false;
        /// <summary>
        /// Change events queued while processing is open; null until the first event is added.
        /// </summary>
        internal List<Tuple<CellRange, SheetDataModelEventType>> suppendlist;

        /// <summary>
        /// Only the outermost call saves IsRowsChanging and forces it true; nested calls just raise
        /// the depth. Example: Enter, Enter, Exit, Exit moves the depth 1, 2, 1, 0, and only the
        /// last Exit restores the flag and flushes the queue.
        /// </summary>
        internal void EnterProcessing()
        {
            if (_processing == 0)
            {
                tmpsuspendFireChanged = IsRowsChanging;
                IsRowsChanging = true;
            }
            _processing++;
        }

        /// <summary>
        /// A call made while the depth is already 0 does nothing, so extra exits cannot drive the
        /// counter negative.
        /// </summary>
        internal void ExitProcessing()
        {
            if (_processing > 0)
            {
                _processing--;
                if (_processing == 0)
                {
                    IsRowsChanging = tmpsuspendFireChanged;
                    // The queue is flushed only after the saved flag has been put back.
                    FileEventFromSuppendList();
                }
            }
        }

        /// <summary>
        /// Creates the queue on first use. Entries are appended in order with no merging, so a
        /// duplicate range fires its event twice.
        /// </summary>
        internal override void AddToSuppendFireList(int row, int column, int rowCount, int columnCount,
            SheetDataModelEventType type)
        {
            if (suppendlist == null)
            {
                suppendlist = new List<Tuple<CellRange, SheetDataModelEventType>>();
            }
            suppendlist.Add(new Tuple<CellRange, SheetDataModelEventType>(new CellRange(row, column, rowCount, columnCount), type));
        }

        /// <summary>
        /// The list is detached and the field set to null before firing. An event queued from
        /// inside a FireChanged handler therefore goes into a new list and is not fired by this
        /// call.
        /// </summary>
        internal void FileEventFromSuppendList()
        {
            List<Tuple<CellRange, SheetDataModelEventType>> curlist = suppendlist;
            if (curlist != null)
            {
                suppendlist = null;
                int count = curlist.Count;
                for (int i = 0; i < count; i++)
                {
                    this.FireChanged(curlist[i].Item1.Row, curlist[i].Item1.Column, curlist[i].Item1.RowCount, curlist[i].Item1.ColumnCount, curlist[i].Item2);
                }
            }
        }
        /// <summary>
        /// Runs two searches for the first non-empty row after the given row: one over the bound
        /// DataView, skipping DBNull values, and one over the worksheet. It returns the smaller row
        /// that is not -1, and lastStatus comes from that search. Example: data source finds 7 and
        /// worksheet finds 4, so 4 is returned with the worksheet's status. On a tie the
        /// worksheet's result wins.
        /// </summary>
        internal int NextNonEmptyRowInColumn(int column, int row, ref NextNonResult lastStatus)
        {
            int retrow = -1;
            NextNonResult dataSourceStatus = new NextNonResult();
            if (this.DataSource != null)
            {
                DataView dv = this.GetDataView();
                if (dv != null)
                {
                    int rowIndex = NextNonEmptyDataSourceRow(row);
                    while (rowIndex > -1)
                    {
                        // Model row and column are mapped to data-source indexes. If either
                        // mapping fails or the row is past the view's end, the data-source search
                        // ends with -1 and only the worksheet result can be returned.
                        int databasedrow = GetDataRowFromModelRow(rowIndex);
                        int databasedcolumn = GetDataColumnFromModelColumn(column);
                        if (databasedcolumn >= 0 && databasedrow >= 0 && databasedrow < dv.Count)
                        {
                            try
                            {
                                object value = dv[databasedrow][databasedcolumn];
                                if (value != DBNull.Value)
                                {
                                    dataSourceStatus.Value = value;
                                    retrow = rowIndex;
                                    break;
                                }
                                else
                                    rowIndex = NextNonEmptyDataSourceRow(rowIndex);
                            }
                            catch
                            {
                                retrow = -1;
                                break;
                            }
                        }
                        else
                        {
                            retrow = -1;
                            break;
                        }
                    }
                }
            }
            NextNonResult nextNonResult = null;
            // The worksheet search always runs, even when the data source already produced a row.
            int retrow1 = _worksheet.NextNonEmptyDataRowInColumn(column, row, ref nextNonResult, false);
            if (retrow == -1)
            {
                lastStatus = nextNonResult;
                return retrow1;
            }
            if (retrow1 == -1)
            {
                lastStatus = dataSourceStatus;
                return retrow;
            }
            if (retrow < retrow1)
            {
                lastStatus = dataSourceStatus;
                return retrow;
            }
            else
            {
                lastStatus = nextNonResult;
                return retrow1;
            }
        }

        /// <summary>
        /// The worksheet's data manager is cast to DataBindingManager, which finds the next
        /// data-source row after the given one.
        /// </summary>
        private int NextNonEmptyDataSourceRow(int row)
        {
            var cachedata = (DataBindingManager)(object)this._worksheet.DataManager;
            return cachedata.NextNonEmptyDataSourceRow(row);
        }

        internal override bool NotRecalculateDependentFormulas
        {
            get
            {
                return notRecalculateDependentFormulas;
            }
            set
            {
                notRecalculateDependentFormulas = value;
            }
        }

        string name = "";
        /// <summary>
        /// Gives the worksheet this model's row and column formula arrays and registers the model
        /// as its DataModel. Passing null drops the local formula arrays while keeping the old
        /// worksheet reference out of use.
        /// </summary>
        private void SetWorksheet(SpreadWorksheet2 worksheet)
        {
            this._worksheet = worksheet;
            if (worksheet != null)
            {
                worksheet.rowFormulas = this.rowFormulas;
                worksheet.columnFormulas = this.columnFormulas;
                worksheet.DataModel = this;
            }
            else
            {
                rowFormulas = null;
                columnFormulas = null;
            }
        }

        /// <summary>
        /// These accessors each walk from _worksheet, so they can only be used after a worksheet
        /// has been set.
        /// </summary>
        SpreadWorkbookImpl workbook
        {
            get
            {
                return _worksheet.WorkbookImpl;
            }
        }

        CustomWorkbookSet workbookSet
        {
            get
            {
                return (CustomWorkbookSet)(object)workbook.WorkbookSet;
            }
        }

        CalculationEngine calculationEngine
        {
            get
            {
                return workbook.WorkbookSet.CalculationEngine;
            }
        }

        FunctionResolver functionResolver
        {
            get
            {
                return workbook.FormulaResolver;
            }
        }
        /// <summary>
        /// Write-only. It keeps the field and the attached worksheet pointing at the same array, so
        /// both see later changes.
        /// </summary>
        GrapeCity.CalcEngine.SparseArray<RowColumnFormulaWrapGCExpression> RowFormulas
        {
            set
            {
                rowFormulas = value;
                if (_worksheet != null)
                {
                    _worksheet.rowFormulas = value;
                }
            }
        }

        /// <summary>
        /// Same field-plus-worksheet synchronization as RowFormulas, for column formulas.
        /// </summary>
        GrapeCity.CalcEngine.SparseArray<RowColumnFormulaWrapGCExpression> ColumnFormulas
        {
            set
            {
                columnFormulas = value;
                if (_worksheet != null)
                {
                    _worksheet.columnFormulas = value;
                }
            }
        }

        internal bool isNullable = false;
        const int saveVersion = 7;
        /// <summary>
        /// Binding settings read during deserialization before any worksheet exists.
        /// AttachWorksheet hands them to the worksheet and then nulls this field, so they are
        /// applied once.
        /// </summary>
        DataBindingManager cacheDataManager;
        /// <summary>
        /// Column binding entries; each non-null slot holds a ColumnInfo that the deserialization
        /// constructor replays into cacheDataManager.
        /// </summary>
        SparseArray2 _columns;

        /// <summary>
        /// Starts as an empty 0 by 0 model with no worksheet.
        /// </summary>
        internal WorksheetDataModel()
            : base()
        {
            Init(0, 0);
        }
        const string REF_CALC_ERROR_STRING = "#REF!";

        /// <summary>
        /// Clears one cached formula text so it is not parsed later. The call does nothing when no
        /// cache exists or the cell lies outside its bounds.
        /// </summary>
        internal override void SetNullLoadCellFormula(int row, int column)
        {
            if (cellFormulaTexts != null && cellFormulaTexts.RowCount > row && cellFormulaTexts.ColumnCount > column)
            {
                cellFormulaTexts[row, column] = null;
            }
        }

        internal bool loadingFormula = false;
        /// <summary>
        /// SetWorksheet runs before Init so that the row and column counts come from the worksheet
        /// being wrapped.
        /// </summary>
        internal WorksheetDataModel(SpreadWorksheet2 worksheet)
        {
            SetWorksheet(worksheet);
            Init(worksheet.RowCount, worksheet.ColumnCount);
        }

        /// <summary>
        /// Reports -1 when there is no worksheet or it has no owning workbook set. The setter does
        /// not make this check and writes straight to the data manager.
        /// </summary>
        int IUnboundRowAddNewRowSupport.UnBoundNewRowIndex
        {
            get
            {
                if (_worksheet == null || _worksheet.OwnerWorkbookSet == null)
                {
                    return -1;
                }
                return _worksheet.DataManager.UnBoundNewRowIndex;
            }
            set
            {
                _worksheet.DataManager.UnBoundNewRowIndex = value;
            }
        }

        /// <summary>
        /// Reads the versioned serialized state into local caches. Local-format parsing is switched
        /// off for the whole constructor and restored in finally, even if a read throws.
        /// </summary>
        protected WorksheetDataModel(SerializationInfo info, StreamingContext context)
        {
            bool oldIgnoreLocal = Parser.LocalSupport.ignoreLocalSupport;
            Parser.LocalSupport.ignoreLocalSupport = true;
            try
            {
                int version = info.GetInt32("DefaultSheetDataModel_saveVersion");
                // A missing "Name" entry is tolerated and leaves the name empty, which later leads
                // to a null worksheet name.
                try
                {
                    name = info.GetString("Name");
                }
                catch (SerializationException)
                { }

                cacheDataManager = new DataBindingManager(null);

                this.rowCount = info.GetInt32("rowCount");
                this.columnCount = info.GetInt32("columnCount");
                _autoCalculation = info.GetBoolean("autoCalculation");
                cacheDataManager.AutoGenerateColumnsIntenral = info.GetBoolean("autoGenerateColumns");
                cacheDataManager.ParentRowIndex = info.GetInt32("parentRowIndex");
                cacheDataManager.ParentRelationName = info.GetString("parentRelationName");
                // Fields added over time are read only for versions that wrote them: parentModel
                // from version 4, UnBoundNewRowIndex from version 3. A missing index defaults to
                // -1.
                if (version > 3)
                {
                    try
                    {
                        cacheDataManager.ParentModel = (IChildModelSupport)info.GetValue("parentModel", typeof(IChildModelSupport));
                    }
                    catch (SerializationException)
                    { }
                }
                if (version > 2)
                {
                    try
                    {
                        cacheDataManager.UnBoundNewRowIndex = info.GetInt32("UnBoundNewRowIndex");
                    }
                    catch (SerializationException)
                    {
                        cacheDataManager.UnBoundNewRowIndex = -1;
                    }
                }

                cacheDataManager.ItemTypeInternal = (Type)info.GetValue("itemType", typeof(Type));
                DataSource2 = info.GetValue("dataSource", typeof(object));
                cacheDataManager.SetDataMemberInternal(info.GetString("dataMember"));

                this._refStyle = (ReferenceStyle)info.GetValue("referenceStyle", typeof(ReferenceStyle));
                _iteration = info.GetBoolean("iteration");
                _maximumIterations = info.GetInt32("maximumIterations");
                _maximumChange = info.GetDouble("maximumChange");

                // Every formula and name cache is cleared before reading, so a failed read below
                // leaves it null rather than stale.
                cellFormulaTexts = null;
                RowFormulas2 = null;
                ColumnFormulas2 = null;
                CustomNames = null;
                customNameValues = null;
                customNameObjects = null;
                customNameComments = null;
                ModelNameList = null;
                ModelScopeValues = null;
                ModelScopeObjects = null;
                ModelCommentList = null;
                ModelScopeColumnIndexes = null;
                ModelScopeRowIndexes = null;
                CustomNameColumnIndexes = null;
                CustomNameRowIndexes = null;
                // The tables are first read as sparse types. If that fails, they are read again as
                // plain arrays and wrapped to the saved row and column counts. If both fail, the
                // caches stay null.
                try
                {
                    _columns = (SparseArray2)info.GetValue("columnBindings", typeof(SparseArray2));
                    ColumnFormulas2 = (SparseArray2)info.GetValue("columnFormulas", typeof(SparseArray2));
                    RowFormulas2 = (SparseArray2)info.GetValue("rowFormulas", typeof(SparseArray2));
                    _table = (SparseMatrix)info.GetValue("cellValues", typeof(SparseMatrix));
                    cellFormulaTexts = (SparseMatrix)info.GetValue("cellFormulas", typeof(SparseMatrix));
                    cellNotes = (SparseMatrix)info.GetValue("cellNotes", typeof(SparseMatrix));
                    cellTags = (SparseMatrix)info.GetValue("cellTags", typeof(SparseMatrix));
                }
                catch (SerializationException)
                {
                    try
                    {
                        _columns = new SparseArray2(columnCount, (Array)info.GetValue("columnBindings", typeof(object[])));
                        ColumnFormulas2 = new SparseArray2(columnCount, (Array)info.GetValue("columnFormulas", typeof(object[])));
                        RowFormulas2 = new SparseArray2(rowCount, (Array)info.GetValue("rowFormulas", typeof(object[])));
                        _table = new SparseMatrix(rowCount, columnCount, (object[,])info.GetValue("cellValues", typeof(object[,])));
                        cellFormulaTexts = new SparseMatrix(rowCount, columnCount, (object[,])info.GetValue("cellFormulas", typeof(object[,])));
                        cellNotes = new SparseMatrix(rowCount, columnCount, (object[,])info.GetValue("cellNotes", typeof(object[,])));
                        cellTags = new SparseMatrix(rowCount, columnCount, (object[,])info.GetValue("cellTags", typeof(object[,])));
                    }
                    catch (SerializationException)
                    { }
                }
                // Notes and tags are guaranteed non-null after this point, as empty tables sized
                // to the saved counts.
                if (cellNotes == null)
                {
                    cellNotes = new SparseMatrix(this.rowCount, this.columnCount);
                }
                if (cellTags == null)
                {
                    cellTags = new SparseMatrix(this.rowCount, this.columnCount);
                }

                // Walks only the non-null binding slots, starting from -1, and copies each
                // column's name, value type and index into the cached data manager.
                if (_columns != null && _columns.PopulatedEnd > 0)
                {
                    int col = -1;
                    while ((col = _columns.NextNonNullIndexOf(col)) != -1)
                    {
                        global::ColumnInfo columnInfo = (global::ColumnInfo)_columns[col];
                        cacheDataManager.SetColumnInfo(col, columnInfo.Name, columnInfo.ValueType, columnInfo.Index);
                    }
                }

                cacheDataManager.SetRowIndexs(info.GetValue("rowIndexes", typeof(object)));
                loadCustomFuncs = (object[])info.GetValue("customFunctions", typeof(object[]));
                CustomNames = (string[])info.GetValue("names", typeof(string[]));

                // Names, comments, error texts and model values exist only from version 5 on.
                if (version > 4)
                {
                    ModelNameList = (string[])info.GetValue("modelNames", typeof(string[]));
                    ModelCommentList = (string[])info.GetValue("modelComments", typeof(string[]));
                    customNameComments = (string[])info.GetValue("comments", typeof(string[]));

                    // Model values may have been saved as strings or as objects, so string[] is
                    // tried first and object[] on failure; only one of the two fields ends up set.
                    try
                    {
                        ModelScopeValues = (string[])info.GetValue("modelValues", typeof(string[]));
                    }
                    catch (Exception e)
                    {
                        ModelScopeObjects = (object[])info.GetValue("modelValues", typeof(object[]));
                    }
                    cellErrorTexts = (SparseMatrix)info.GetValue("cellErrorTexts", typeof(SparseMatrix));
                    rowErrorTexts = (SparseArray2)info.GetValue("rowErrorTexts", typeof(SparseArray2));
                }

                // Same string-or-object fallback as for model values, applied to custom name
                // values for every version.
                try
                {
                    customNameValues = (string[])info.GetValue("values", typeof(string[]));
                }
                catch (Exception e)
                {
                    customNameObjects = (object[])info.GetValue("values", typeof(object[]));
                }
                if (version > 6)
                {
                    scopeNames = (string[])info.GetValue("Scope", typeof(string[]));
                }
                var comparer = StringComparer.Create(CultureInfo.CurrentCulture, true);

                // Error-text tables are always created when absent, so later code can index them
                // without null checks.
                if (cellErrorTexts == null)
                    cellErrorTexts = new SparseMatrix(rowCount, columnCount);
                if (rowErrorTexts == null)
                    rowErrorTexts = new SparseArray2(rowCount);

                // The unioned-change flag is read only from version 6 on; older data keeps the
                // default.
                if (version > 5)
                {
                    this.UnionedChangeCellRange = info.GetBoolean("unionedChangeCellRange");
                }

                // Unless the saved flag asks to skip it, a new worksheet of the saved size is
                // created and attached at once, which moves all cached data into it. An empty name
                // is passed as null.
                if (!info.GetBoolean("ignoreCreateWorksheet"))
                {
                    AttachWorksheet(WorksheetFactory.CreateWorksheet(this.rowCount, this.columnCount, string.IsNullOrEmpty(this.name) ? null : this.name, FarPoint.Win.Spread.LegacyBehaviors.All));
                }
            }
            finally
            {
                Parser.LocalSupport.ignoreLocalSupport = oldIgnoreLocal;
            }
        }

        /// <summary>
        /// Swaps the worksheet and refreshes the data view without copying cached values or
        /// resizing anything, unlike AttachWorksheet.
        /// </summary>
        internal void ChangeWorksheet(SpreadWorksheet2 worksheet)
        {
            SetWorksheet(worksheet);
            GetDataView();
        }

        /// <summary>
        /// The order matters. The worksheet is resized to the model first, so values copied later
        /// fit. Cached binding settings, data source and values are each handed over once and then
        /// nulled. New empty formula arrays are assigned, and calculation settings are applied
        /// last, after the data view exists.
        /// </summary>
        internal void AttachWorksheet(SpreadWorksheet2 worksheet)
        {
            int r = this.RowCount;
            int c = this.ColumnCount;
            if (worksheet.RowCount != r)
                worksheet.RowCount = r;
            if (worksheet.ColumnCount != c)
                worksheet.ColumnCount = c;
            SetWorksheet(worksheet);
            if (cacheDataManager != null)
            {
                cacheDataManager.AttachWorksheet(worksheet);
                cacheDataManager = null;
            }
            worksheet.DataModel = this;

            if (DataSource2 != null)
            {
                ((GrapeCity.Spreadsheet.Win.SpreadDataManagerBase)(object)_worksheet.DataManager).SetDataSource(DataSource2);
                DataSource2 = null;
            }

            // Cached values are written cell by cell, then the table is reset and dropped, so a
            // second attach copies nothing.
            CopyDatasToWorksheet(_table);
            if (_table != null) _table.Reset();
            _table = null;

            // Empty arrays sized to the current counts replace any earlier ones. The setters also
            // assign them to the worksheet, so both share them.
            this.RowFormulas = new GrapeCity.CalcEngine.SparseArray<RowColumnFormulaWrapGCExpression>(r);
            this.ColumnFormulas = new GrapeCity.CalcEngine.SparseArray<RowColumnFormulaWrapGCExpression>(c);

            this.ReferenceStyleSC = (GrapeCity.Spreadsheet.ReferenceStyle)_refStyle;
            GetDataView();
            SetAutoCalculation(false, _autoCalculation);
            IterationInternal = _iteration;
            MaximumChangeInternal = _maximumChange;
            MaximumIterationsInternal = _maximumIterations;
        }

        void ISpreadDataSerializer.SerializeModelType(System.Xml.XmlTextWriter w)
        {
        }
        bool ignoreAllModelChanges = false;
        /// <summary>
        /// With getValueOnly set, only values are copied, skipping VisualizationData entries.
        /// Otherwise every value is copied and each formula is also turned back into text and
        /// stored in the row, column or cell formula caches. Those caches are created first at the
        /// worksheet's size if absent.
        /// </summary>
        void ISpreadDataSerializer.CopyDatasFromWorksheet(SparseMatrix tableValue, bool getValueOnly)
        {
            if (getValueOnly)
            {
                var enumerator1 = this._worksheet.CreateDataEnumerator(IncludeContents.AllValues);
                while (enumerator1.MoveNext())
                {
                    // An entry with a -1 row or column index ends the copy.
                    if (enumerator1.ColumnIndex == -1 || enumerator1.RowIndex == -1)
                    {
                        return;
                    }

                    var data = enumerator1.Current;
                    if (data is VisualizationData)
                        continue;
                    tableValue[enumerator1.RowIndex, enumerator1.ColumnIndex] = data;
                }
                return;
            }
            var enumerator = this._worksheet.CreateDataEnumerator(IncludeContents.AllValues);
            if (RowFormulas2 == null)
            {
                RowFormulas2 = new SparseArray2(this._worksheet.RowCount);
            }
            if (ColumnFormulas2 == null)
            {
                ColumnFormulas2 = new SparseArray2(this._worksheet.ColumnCount);
            }
            if (cellFormulaTexts == null)
            {
                cellFormulaTexts = new SparseMatrix(this._worksheet.RowCount, this._worksheet.ColumnCount);
            }

            while (enumerator.MoveNext())
            {
                if (enumerator.ColumnIndex == -1 || enumerator.RowIndex == -1)
                {
                    break;
                }

                tableValue[enumerator.RowIndex, enumerator.ColumnIndex] = enumerator.Current;
                Expression exp = enumerator.CurrentExpression;
                if (exp != null)
                {
                    if (exp is RowColumnFormulaWrapGCExpression)
                    {
                        RowColumnFormulaWrapGCExpression rowcolumnexpr = (RowColumnFormulaWrapGCExpression)exp;
                        // A row or column formula covers many cells, but only the first cell met
                        // for a given row or column stores the text, unparsed relative to that
                        // cell.
                        if (rowcolumnexpr.IsRowFormula)
                        {
                            if (RowFormulas2[enumerator.RowIndex] == null)
                                RowFormulas2[enumerator.RowIndex] = _worksheet.UnParseScExpression(rowcolumnexpr.WrapGCExpression, enumerator.RowIndex, enumerator.ColumnIndex);
                        }
                        else
                        {
                            if (ColumnFormulas2[enumerator.ColumnIndex] == null)
                                ColumnFormulas2[enumerator.ColumnIndex] = _worksheet.UnParseScExpression(rowcolumnexpr.WrapGCExpression, enumerator.RowIndex, enumerator.ColumnIndex);
                        }
                    }
                    else if (enumerator.IsArrayFormula)
                    {
                        cellFormulaTexts[enumerator.RowIndex, enumerator.ColumnIndex] = new DefaultSheetDataModel.FormulaEntry(_worksheet.UnParseScExpression(exp, enumerator.RowIndex, enumerator.ColumnIndex), ReferenceStyle, enumerator.IsArrayFormula, enumerator.CurrentRangeApply);
                    }
                    else
                    {
                        cellFormulaTexts[enumerator.RowIndex, enumerator.ColumnIndex] = _worksheet.UnParseScExpression(exp, enumerator.RowIndex, enumerator.ColumnIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Visits populated cells row by row, then column by column within each row, starting each
        /// scan from -1. A null table is a no-op.
        /// </summary>
        void CopyDatasToWorksheet(SparseMatrix table)
        {
            if (table == null)
                return;
            int rowindex = table.GetNextRow(-1);
            while (rowindex > -1)
            {
                int columnindex = table.GetNextColumnAtOrAfter(rowindex, -1);
                while (columnindex > -1)
                {
                    _worksheet.SetValue(rowindex, columnindex, table[rowindex, columnindex], false, true, true);
                    columnindex = table.GetNextColumnAtOrAfter(rowindex, columnindex);
                }
                rowindex = table.GetNextRow(rowindex);
            }
        }

        /// <summary>
        /// Parses cached formula text into expressions in this order: defined names and functions,
        /// cell formulas, row formulas, column formulas, then the saved override values. Each entry
        /// that parses is removed from its cache, and an entry that fails stays for a later call.
        /// Does nothing while formula loading is suspended.
        /// </summary>
        internal override void LoadFormulasInternal(bool recalculate, bool notifyUI = true)
        {
            if (formulaLoadingSuspended)
            {
                return;
            }
            this.loadingFormula = true;
            var oras = Parser.LocalSupport.ignoreLocalSupport;
            Expression exp = null;
            ReferenceStyle refStyle;
            string formulaText;
            // The calculation mode is captured here because AutoCalculation is switched off during
            // loading; finally restores this mode.
            GrapeCity.Spreadsheet.Calculation calcMode = CalculationMode;
            var fe = this.workbook.FormulaEngine;
            // All parsing runs inside a formula-engine context on this sheet, left again in
            // finally.
            fe.EnterContext(_worksheet, 0, 0, false);
            try
            {
                Parser.LocalSupport.ignoreLocalSupport = true;
                parsingSuspended = false;
                this.AutoCalculation = false;
                this.workbook.ParseDefinedNames(false);
                this.LoadNameAndFunction();
                // load each formula string
                SparseMatrix arrayFormulaCells = null;

                int r, c;
                if (cellFormulaTexts != null && cellFormulaTexts.ElementCount > 0)
                {
                    // Holds the current values of cells whose entry overrides a row or column
                    // formula. They are captured before row and column formulas are set and
                    // written back at the end.
                    arrayFormulaCells = new SparseMatrix(RowCount, ColumnCount);
                    r = cellFormulaTexts.GetNextRow(-1);
                    while (r != -1)
                    {
                        int c2 = -1;
                        c2 = cellFormulaTexts.GetNextColumnAtOrAfter(r, c2);
                        while (c2 != -1)
                        {
                            // Entries outside the current row and column counts are skipped and
                            // stay cached.
                            if (r < RowCount && c2 < ColumnCount)
                            {
                                try
                                {
                                    object _exp;
                                    if ((_exp = cellFormulaTexts[r, c2]) is DefaultSheetDataModel.FormulaEntry)
                                    {
                                        var exp1 = (DefaultSheetDataModel.FormulaEntry)_exp;
                                        formulaText = (exp1.formula);
                                        if (exp1.isArrayFormula)
                                        {
                                            // An array formula is parsed relative to its range's
                                            // top-left cell. The A1 flag comes from the entry's
                                            // own reference style.
                                            if ((exp = _worksheet.ParseFormula(formulaText, exp1.rangeReference.Row, exp1.rangeReference.Column, (exp1.referenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1), false)) != null)
                                            {
                                                _worksheet.SetArrayExpression(exp1.rangeReference.Row, exp1.rangeReference.Column, exp1.rangeReference.Row2, exp1.rangeReference.Column2, exp);
                                                cellFormulaTexts[r, c2] = null; //free memory at early stage
                                            }
                                            else
                                            {
                                                // When parsing yields null, the whole range gets a
                                                // #REF! array formula instead, and the cache entry
                                                // is kept.
                                                this.SetFormulaArrayInternal(exp1.rangeReference.Row, exp1.rangeReference.Column, exp1.rangeReference.Row2, exp1.rangeReference.Column2, REF_CALC_ERROR_STRING, false);
                                            }
                                        }
                                        else if (exp1.overrideRowColumnFormula)
                                        {
                                            arrayFormulaCells[r, c2] = this._worksheet.GetValue(r, c2);
                                            cellFormulaTexts[r, c2] = null;
                                        }
                                        else
                                        {
                                            if ((exp = _worksheet.ParseFormula(formulaText, r, c2, (exp1.referenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1), false)) != null)
                                            {
                                                this.SetExpression(r, c2, exp, notifyUI);
                                                cellFormulaTexts[r, c2] = null;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A plain string entry is parsed with the A1 flag false,
                                        // the same choice the row and column branches make for
                                        // R1C1.
                                        formulaText = (string)_exp;
                                        if ((exp = _worksheet.ParseFormula(formulaText, r, c2, false, false)) != null)
                                        {
                                            SetExpression(r, c2, exp, notifyUI);
                                            cellFormulaTexts[r, c2] = null;
                                        }
                                    }

                                }
                                catch
                                {
                                }
                            }
                            c2 = cellFormulaTexts.GetNextColumnAtOrAfter(r, c2);
                        }
                        r = cellFormulaTexts.GetNextRow(r);
                    }
                    // The cell cache is dropped once every entry has been consumed.
                    if (cellFormulaTexts.ElementCount == 0)
                        cellFormulaTexts = null;
                }

                // Row formulas are parsed relative to column 0 and set with column -1, the form
                // used here for a row formula. Plain strings default to R1C1.
                if (RowFormulas2 != null && !RowFormulas2.IsEmpty)
                {
                    r = -1;
                    RowFormulas2.NextNonNullIndex(ref r);
                    while (r != -1)
                    {
                        if (r < RowCount)
                        {
                            try
                            {
                                ReferenceStyle currefStyle;
                                if (RowFormulas2[r] is DefaultSheetDataModel.FormulaEntry)
                                {
                                    var exp2 = (DefaultSheetDataModel.FormulaEntry)RowFormulas2[r];
                                    formulaText = (exp2.formula);
                                    currefStyle = exp2.referenceStyle;
                                }
                                else
                                {
                                    formulaText = (string)RowFormulas2[r];
                                    currefStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                                }
                                if ((exp = _worksheet.ParseFormula(formulaText, r, 0, (currefStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1), false)) != null)
                                {
                                    this.SetExpression(r, -1, exp, notifyUI);
                                    RowFormulas2[r] = null;

                                }
                            }
                            catch
                            {
                            }
                        }
                        RowFormulas2.NextNonNullIndex(ref r);
                    }
                    // The array is dropped once no populated slot remains.
                    if (RowFormulas2.PopulatedEnd == 0)
                        RowFormulas2 = null;
                }

                // Mirrors the row pass: parsed relative to row 0 and set with row -1.
                if (ColumnFormulas2 != null && !ColumnFormulas2.IsEmpty)
                {
                    c = -1;
                    ColumnFormulas2.NextNonNullIndex(ref c);
                    while (c != -1)
                    {
                        if (c < ColumnCount)
                        {
                            try
                            {
                                ReferenceStyle currefStyle;
                                if (ColumnFormulas2[c] is DefaultSheetDataModel.FormulaEntry)
                                {
                                    var exp3 = (DefaultSheetDataModel.FormulaEntry)ColumnFormulas2[c];
                                    formulaText = (exp3.formula);
                                    currefStyle = exp3.referenceStyle;
                                }
                                else
                                {
                                    formulaText = (string)ColumnFormulas2[c];
                                    currefStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                                }
                                if ((exp = _worksheet.ParseFormula(formulaText, 0, c, (currefStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1), false)) != null)
                                {
                                    this.SetExpression(-1, c, exp, notifyUI);
                                    ColumnFormulas2[c] = null;

                                }
                            }
                            catch
                            {
                            }
                        }
                        ColumnFormulas2.NextNonNullIndex(ref c);
                    }
                    if (ColumnFormulas2.PopulatedEnd == 0)
                        ColumnFormulas2 = null;
                }

                // The captured override values are written back after row and column formulas have
                // been applied.
                if (arrayFormulaCells != null && arrayFormulaCells.ElementCount > 0)
                {
                    r = arrayFormulaCells.GetNextRow(-1);
                    while (r != -1)
                    {
                        int c2 = -1;
                        c2 = arrayFormulaCells.GetNextColumnAtOrAfter(r, c2);
                        while (c2 != -1)
                        {
                            if (r < RowCount && c2 < ColumnCount)
                            {
                                _worksheet.SetValue(r, c2, arrayFormulaCells[r, c2], notifyUI, true, true);
                            }
                            c2 = arrayFormulaCells.GetNextColumnAtOrAfter(r, c2);
                        }
                        r = arrayFormulaCells.GetNextRow(r);
                    }
                }
            }
            finally
            {
                // When per-cell UI notification was off, one data-changed resume is pushed through
                // the UI manager for the whole load.
                fe.ExitContext();
                if (!notifyUI)
                {
                    var spreadWinUIManager = this._worksheet.OwnerWorkbookSet.WinUIManager;
                    if (spreadWinUIManager != null)
                    {
                        spreadWinUIManager.SuspendProcessUIManager();
                        spreadWinUIManager.ResumeDataChangedWithFlags(false, true, false);
                        spreadWinUIManager.ResumeProcessUIManager();
                    }
                }
                loadingFormula = false;
                Parser.LocalSupport.ignoreLocalSupport = oras;
                // Restores the captured mode, which also undoes the AutoCalculation change made at
                // the start.
                this.CalculationMode = calcMode;
            }
            // Recalculation runs only when the load finished without an exception, because it sits
            // after the finally block.
            if (recalculate)
                Recalculate();
        }

        bool ignoreListChange = false;
        bool ignoreItemChanged = false;

        int dataLength = 0;
        DataView dataView;

        PropertyDescriptorCollection cachedPropertyDescriptors = null;

        /// <summary>
        /// Checked at the start of LoadFormulasInternal; while true, that method returns
        /// immediately and the caches stay intact.
        /// </summary>
        bool formulaLoadingSuspended = false;
        bool ignorePositionChange = false;
        bool _updateDataSource = false;
        bool _boundRow = false;

        int _tableRowIndex = -1;

        bool unionedChangeCellRange = true;

        bool ignoreUpdateDataSource = true;

        private bool performEndEdit = true;

        private bool ignoreFormula = true;

        private object[,] valuessrc;

        object[,] valuesdest;

        private bool _needSerializeRelations = false;

        private const string WS_NAME = "[0]";

        List<int> rowsSuspendedEndEditing;
        bool parsingSuspended = false;

        ITableRangeManager _tableCollection;
    }
}
