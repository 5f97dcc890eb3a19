/*
 * Binds a worksheet adapter to the older sheet data model API, moving cell values, formulas, names
 * and data-binding settings between serialized form and a live worksheet. The deserialization
 * constructor reads saved state into sparse holders and a cache data manager, then AttachWorksheet
 * pushes sizes, data source, values and calculation settings into the worksheet.
 * LoadFormulasInternal then parses the held formula texts into expressions. CopyDatasFromWorksheet
 * goes the other way, turning worksheet values and expressions back into text for saving.
 * EnterProcessing and ExitProcessing nest around batches of changes, and events queued through
 * AddToSuppendFireList are replayed when the outermost batch ends. Next and previous non-empty row
 * queries combine data-source rows with the worksheet's own cells.
 */
using System;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Data;
using System.ComponentModel;
using System.Data;
using GrapeCity.Spreadsheet;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace FarPoint.Win.Spread.Model
{
    [Serializable]
    internal partial class WorksheetDataModel : DefaultSheetDataModel, IUnboundRowAddNewRowSupport, IUnboundRowSupport, IDataSourceSupport1, ICellValueQuery, ITableModelSupport, ISuspendFormulaParsing, IExpressionSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport5, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, ISupportFindFormulaDependent, IObjectExpressionSupport, IOptimizedEnumerationSupport7, IDeserializationCallback, ISerializationHost, IExtendedModelSupport, IModelChangeNotifier
    {
        #region i/f
        /// <summary>
        /// Temporarily applies the exclusion to the shared states and runs PreviousNonEmptyRow. The
        /// finally block restores the old exclusion even when the query throws, so later queries
        /// are not affected. Without that restore, the exclusion would stay in force.
        /// </summary>
        internal override int PreviousNonEmptyRowInternal(int row, ExcludeContents excludeContents)
        {
            // ApplyExcludeContentsToStates returns the exclusion that was in force before, and the
            // finally block puts that value back.
            ExcludeContents oldValue = ApplyExcludeContentsToStates(excludeContents);
            int index = -1;

            try
            {
                index = this.PreviousNonEmptyRow(row, false);
            }
            finally
            {
                ApplyExcludeContentsToStates(oldValue);
            }

            return index;
        }

        /// <summary>
        /// Mirrors PreviousNonEmptyRowInternal. The exclusion applies only for the duration of the
        /// NextNonEmptyRow call and is always restored afterwards.
        /// </summary>
        internal override int NextNonEmptyRowInternal(int row, ExcludeContents excludeContents)
        {
            int index = -1;
            ExcludeContents oldValue = ApplyExcludeContentsToStates(excludeContents);

            try
            {
                index = this.NextNonEmptyRow(row, false);
            }
            finally
            {
                ApplyExcludeContentsToStates(oldValue);
            }

            return index;
        }

        /// <summary>
        /// _processing is the nesting depth of EnterProcessing calls. tmpsuspendFireChanged keeps
        /// the collectFire value from before the outermost call, so it can be restored later.
        /// </summary>
        int _processing = 0;
        bool tmpsuspendFireChanged = false;

        /// <summary>
        /// Only the outermost call, at depth 0, saves collectFire and switches collection on.
        /// Nested calls only raise the depth. Each call must be paired with ExitProcessing, or
        /// queued events are never replayed.
        /// </summary>
        internal void EnterProcessing()
        {
            if (_processing == 0)
            {
                tmpsuspendFireChanged = collectFire;
                collectFire = true;
            }
            _processing++;
        }

        /// <summary>
        /// Extra calls made at depth 0 do nothing. Example: Enter, Enter, Exit, Exit saves
        /// collectFire on the first Enter. Only the second Exit, which brings the depth back to 0,
        /// restores it and replays the queue.
        /// </summary>
        internal void ExitProcessing()
        {
            if (_processing > 0)
            {
                _processing--;
                if (_processing == 0)
                {
                    // collectFire is restored before the queue is replayed, so the replayed
                    // FireChanged calls run under the caller's original setting.
                    collectFire = tmpsuspendFireChanged;
                    FileEventFromSuppendList();
                }
            }
        }

        /// <summary>
        /// Queue of changed ranges with their event types. It is created on the first add and set
        /// back to null when flushed, so null means nothing is queued.
        /// </summary>
        internal System.Collections.Generic.List<Tuple<CellRange, SheetDataModelEventType>> suppendlist = null;

        /// <summary>
        /// Each call appends one entry in call order. Overlapping or repeated ranges are not
        /// merged, so each one is fired separately on replay.
        /// </summary>
        internal override void AddToSuppendFireList(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type)
        {
            if (suppendlist == null)
            {
                suppendlist = new System.Collections.Generic.List<Tuple<CellRange, SheetDataModelEventType>>();
            }
            suppendlist.Add(new Tuple<CellRange, SheetDataModelEventType>(
                new CellRange(row, column, rowCount, columnCount), type
                ));
        }

        /// <summary>
        /// The field is detached before any event fires. Events queued while replaying therefore go
        /// into a new list instead of the one being walked, and they stay queued for a later flush.
        /// The count is read once for the same reason.
        /// </summary>
        internal void FileEventFromSuppendList()
        {
            var l = suppendlist;
            if (l != null)
            {
                suppendlist = null;
                var s = l.Count;
                for (var i = 0; i < s; i++)
                {
                    FireChanged(l[i].Item1.Row, l[i].Item1.Column, l[i].Item1.RowCount, l[i].Item1.ColumnCount, l[i].Item2);
                }
            }
        }

        /// <summary>
        /// Finds the first row after row that has content in column. It checks both the bound data
        /// source and the worksheet's own data, and returns the nearer of the two. lastStatus
        /// receives the result object from whichever side won. Example: the data source finds row 5
        /// and the worksheet finds row 3, so the method returns 3 with the worksheet's result. If
        /// both find row 4, the worksheet wins.
        /// </summary>
        internal int NextNonEmptyRowInColumn(int column, int row, ref NextNonResult lastStatus)
        {
            int modelNext = -1;
            // Carries the found data-source value. It reaches the caller only when the data-source
            // row is the one returned.
            NextNonResult dataSourceResult = new NextNonResult();
            if (this.DataSource != null)
            {
                DataView dataView = GetDataView();
                if (dataView != null)
                {
                    // The data manager supplies candidate rows. Each candidate is then checked
                    // against the DataView for a real value.
                    int dataSourceNext = this.NextNonEmptyDataSourceRow(row);
                    // Walks the data-source rows, skipping DBNull cells. The walk stops without a
                    // match on an unmapped column, a row outside the view, or an exception.
                    while (dataSourceNext > -1)
                    {
                        int dataRow = this.GetDataRowFromModelRow(dataSourceNext);
                        int dataColumn = this.GetDataColumnFromModelColumn(column);
                        // An unmapped column, or a row outside the view, ends the data-source
                        // search with no match, leaving modelNext at -1.
                        if (dataColumn < 0 || dataRow < 0 || dataRow >= dataView.Count)
                        {
                            break;
                        }
                        try
                        {
                            // DataRowView is indexed by column position here. DBNull marks an
                            // empty cell, which moves the search on to the next candidate row.
                            object value = dataView[dataRow][dataColumn];
                            if (value == DBNull.Value)
                            {
                                dataSourceNext = NextNonEmptyDataSourceRow(dataSourceNext);
                            }
                            else
                            {
                                dataSourceResult.Value = value;
                                modelNext = dataSourceNext;
                                break;
                            }
                        }
                        catch
                        {
                            // Any failure reading the view ends the data-source search with no
                            // match, so only the worksheet result is used.
                            break;
                        }
                    }
                }
            }
            NextNonResult modelResult = null;
            // modelResult is filled by reference by the worksheet search. tableNext is -1 when the
            // worksheet has no later row with content in the column.
            int tableNext = ((Worksheet)_worksheet).NextNonEmptyDataRowInColumn(column, row, ref modelResult, false);
            // modelNext holds the data-source row and tableNext the worksheet row. Either side
            // returning -1 means that side found nothing.
            if (modelNext == -1)
            {
                lastStatus = modelResult;
                return tableNext;
            }
            else if (tableNext == -1)
            {
                lastStatus = dataSourceResult;
                return modelNext;
            }
            else if (modelNext < tableNext)
            {
                lastStatus = dataSourceResult;
                return modelNext;
            }
            lastStatus = modelResult;
            return tableNext;
        }

        /// <summary>
        /// The explicit cast requires the worksheet's DataManager to be a CustomDataManager. Any
        /// other type throws InvalidCastException.
        /// </summary>
        private int NextNonEmptyDataSourceRow(int row)
        {
            var manager = (CustomDataManager)((Worksheet)_worksheet).DataManager;
            return manager.NextNonEmptyDataSourceRow(row);
        }

        /// <summary>
        /// Backing flag for NotRecalculateDependentFormulas. This class only stores it; the reads
        /// happen elsewhere.
        /// </summary>
        bool notRecalculateDependentFormulas = false;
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
        #endregion

        #region Init
        /// <summary>
        /// Saved row and column counts. The deserialization constructor uses them to size the
        /// sparse holders, and the worksheet is created from them.
        /// </summary>
        private int rowCount;
        private int columnCount;
        /// <summary>
        /// The calculation settings below are held here until AttachWorksheet applies them to the
        /// attached worksheet.
        /// </summary>
        private bool _autoCalculation;
        private ReferenceStyle _refStyle;
        private bool _iteration;
        private int _maximumIterations = 1;
        private double _maximumChange = 0.001;
        /// <summary>
        /// Cell values read from the stream. They are copied into the worksheet on attach, after
        /// which this field is reset and set to null.
        /// </summary>
        private SparseMatrix _table;
        internal SpreadWorksheetAdapter _worksheet;
        /// <summary>
        /// The row and column formula arrays are not serialized. SetWorksheet hands the same
        /// instances to the worksheet, so both sides share one array.
        /// </summary>
        [NonSerialized]
        private GrapeCity.CalcEngine.SparseArray<RowColumnFormulaWrapGCExpression> rowFormulas;
        [NonSerialized]
        private GrapeCity.CalcEngine.SparseArray<RowColumnFormulaWrapGCExpression> columnFormulas;
        private string name = "";
        bool isNullable = false;
        private bool unionedChangeCellRange = true;
        private int _tableRowIndex = -1;
        private bool ignoreUpdateDataSource = true;
        private bool performEndEdit = true;
        private bool ignoreFormula = true;

        /// <summary>
        /// Links the adapter to this model and shares the formula arrays with it by reference.
        /// Passing null leaves _worksheet null and drops this model's arrays.
        /// </summary>
        private void SetWorksheet(SpreadWorksheetAdapter worksheet)
        {
            _worksheet = worksheet;
            if (worksheet != null)
            {
                worksheet.rowFormulas = rowFormulas;
                worksheet.columnFormulas = columnFormulas;

                worksheet.BoundDataModel = this;
            }
            else
            {
                rowFormulas = null;
                columnFormulas = null;
            }
        }

        /// <summary>
        /// These helper properties dereference _worksheet without a check, so using them before a
        /// worksheet is attached throws NullReferenceException.
        /// </summary>
        private RalraNoWorkbook workbook
        {
            get { return _worksheet.SpreadBook; }
        }

        private AppWorkbookSet workbookSet
        {
            get { return (AppWorkbookSet)_worksheet.SpreadBook.WorkbookSet; }
        }

        private GrapeCity.Spreadsheet.CalculationEngine calculationEngine
        {
            get
            {
                return _worksheet.SpreadBook.WorkbookSet.CalculationEngine;
            }
        }

        private GrapeCity.Spreadsheet.Win.FunctionResolver functionResolver
        {
            get { return workbook.FunctionResolver; }
        }


        /// <summary>
        /// The setter keeps the field and the worksheet's array pointing at the same instance
        /// whenever a worksheet is attached.
        /// </summary>
        private GrapeCity.CalcEngine.SparseArray<RowColumnFormulaWrapGCExpression> RowFormulas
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

        private GrapeCity.CalcEngine.SparseArray<RowColumnFormulaWrapGCExpression> ColumnFormulas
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

        /// <summary>
        /// Creates a model with no worksheet and zero size. A worksheet is supplied later through
        /// AttachWorksheet or ChangeWorksheet.
        /// </summary>
        internal WorksheetDataModel()
        {
            Init(0, 0);
        }

        /// <summary>
        /// Clears one held formula text. Coordinates outside cellFormulas, or a null holder, are
        /// ignored instead of throwing.
        /// </summary>
        internal override void SetNullLoadCellFormula(int row, int column)
        {
            if (cellFormulas != null && cellFormulas.Rows > row && cellFormulas.Columns > column)
            {
                cellFormulas[row, column] = null;
            }
        }

        /// <summary>
        /// Binds to the given worksheet first, then initializes with that worksheet's current size.
        /// A null worksheet would throw at the RowCount read.
        /// </summary>
        internal WorksheetDataModel(SpreadWorksheetAdapter worksheet)
        {
            SetWorksheet(worksheet);
            Init(worksheet.RowCount, worksheet.ColumnCount);
        }

        /// <summary>
        /// The getter returns -1 when there is no worksheet or book set. The setter has no such
        /// check and needs an attached worksheet.
        /// </summary>
        int IUnboundRowAddNewRowSupport.UnBoundNewRowIndex
        {
            get
            {
                var baseView = this._worksheet;
                if (baseView == null || baseView.BookSet == null)
                {
                    return -1;
                }
                return ((Worksheet)_worksheet).DataManager.UnBoundNewRowIndex;
            }
            set
            {
                ((Worksheet)_worksheet).DataManager.UnBoundNewRowIndex = value;
            }
        }

        #endregion
        #region Serialize/Deserialize
        /// <summary>
        /// Version written with saved state. The reader gates later fields on version thresholds
        /// from above 2 to above 6, so older streams skip those reads.
        /// </summary>
        const int saveVersion = 7;
        /// <summary>
        /// Holds data-binding settings read from the stream until AttachWorksheet passes them to a
        /// worksheet and clears this field.
        /// </summary>
        private CustomDataManager cacheDataManager;
        /// <summary>
        /// Saved column bindings, indexed by column and holding ColumnSpec entries. The constructor
        /// copies them into cacheDataManager.
        /// </summary>
        private SparseArray2 _columns;

        /// <summary>
        /// Rebuilds the model from serialized state. Fields missing from older streams get
        /// defaults, and a worksheet is created and attached unless the stream says not to.
        /// </summary>
        protected WorksheetDataModel(SerializationInfo info, StreamingContext context)
        {
            bool savedIgnoreLocalSupport = Parser.LocalSupport.ignoreLocalSupport;
            // Local support is ignored for the whole load, and the finally block restores the
            // caller's setting even when reading fails.
            Parser.LocalSupport.ignoreLocalSupport = true;
            try
            {
                int version = info.GetInt32("DefaultSheetDataModel_saveVersion");
                // A stream without Name leaves name empty, which later makes the created worksheet
                // unnamed.
                try
                {
                    this.name = info.GetString("Name");
                }
                catch (System.Runtime.Serialization.SerializationException)
                {

                }
                this.cacheDataManager = new CustomDataManager(null);
                this.rowCount = info.GetInt32("rowCount");
                this.columnCount = info.GetInt32("columnCount");
                this._autoCalculation = info.GetBoolean("autoCalculation");
                this.cacheDataManager.AutoGenerateColumnsIntenral = info.GetBoolean("autoGenerateColumns");
                this.cacheDataManager.ParentRowIndex = info.GetInt32("parentRowIndex");
                this.cacheDataManager.ParentRelationName = info.GetString("parentRelationName");
                // Only streams above version 3 carry the child model. A missing entry leaves it
                // unset.
                if (version > 3)
                {
                    try
                    {
                        this.cacheDataManager.ChildModel = (IChildModelSupport)info.GetValue("parentModel", typeof(IChildModelSupport));
                    }
                    catch (System.Runtime.Serialization.SerializationException)
                    {

                    }
                }
                // For versions above 2, a missing entry gives -1. Streams of version 2 or lower do
                // not set the value at all.
                if (version > 2)
                {
                    try
                    {
                        this.cacheDataManager.UnBoundNewRowIndex = info.GetInt32("UnBoundNewRowIndex");
                    }
                    catch (System.Runtime.Serialization.SerializationException)
                    {
                        this.cacheDataManager.UnBoundNewRowIndex = -1;
                    }
                }
                this.cacheDataManager.ItemTypeInternal = (Type)info.GetValue("itemType", typeof(Type));
                this.dataSource = info.GetValue("dataSource", typeof(object));
                this.cacheDataManager.SetDataMemberInternal(info.GetString("dataMember"));
                this._refStyle = (ReferenceStyle)info.GetValue("referenceStyle", typeof(ReferenceStyle));
                this._iteration = info.GetBoolean("iteration");
                this._maximumIterations = info.GetInt32("maximumIterations");
                this._maximumChange = info.GetDouble("maximumChange");
                // Resets the formula, name and pending-row holders, so any that the stream lacks
                // stay null instead of keeping earlier contents.
                this.cellFormulas = null;
                this.rowFormulas2 = null;
                this.columnFormulas3 = null;
                this.customNameKeys = null;
                this.aliasNames = null;
                this.customNameValues = null;
                this.customNameComments = null;
                this.modelNameKeys = null;
                this.modelExpressionValues = null;
                this.modelNameValues = null;
                this.modelNameComments = null;
                this.PendingRows = null;
                this.modelNameRows = null;
                this.customNameColumns = null;
                this.customNameRows = null;
                // First tries the sparse container types. If any read throws
                // SerializationException, the fallback reads plain arrays and wraps them using the
                // saved sizes. If the fallback also fails, the holders keep whatever was assigned
                // before the failure.
                try
                {
                    this._columns = (SparseArray2)info.GetValue("columnBindings", typeof(SparseArray2));
                    this.columnFormulas3 = (SparseArray2)info.GetValue("columnFormulas", typeof(SparseArray2));
                    this.rowFormulas2 = (SparseArray2)info.GetValue("rowFormulas", typeof(SparseArray2));
                    this._table = (SparseMatrix)info.GetValue("cellValues", typeof(SparseMatrix));
                    this.cellFormulas = (SparseMatrix)info.GetValue("cellFormulas", typeof(SparseMatrix));
                    this.cellNotes = (SparseMatrix)info.GetValue("cellNotes", typeof(SparseMatrix));
                    this.cellTags = (SparseMatrix)info.GetValue("cellTags", typeof(SparseMatrix));
                }
                catch (System.Runtime.Serialization.SerializationException)
                {
                    try
                    {
                        // Column-indexed arrays are wrapped with columnCount and row-indexed ones
                        // with rowCount. Matrices use both counts.
                        this._columns = new SparseArray2(this.columnCount, (Array)info.GetValue("columnBindings", typeof(object[])));
                        this.columnFormulas3 = new SparseArray2(this.columnCount, (Array)info.GetValue("columnFormulas", typeof(object[])));
                        // Row formulas are wrapped using rowCount, so the row length matches the
                        // saved row count.
                        this.rowFormulas2 = new SparseArray2(this.rowCount, (Array)info.GetValue("rowFormulas", typeof(object[])));
                        this._table = new SparseMatrix(this.rowCount, this.columnCount, (object[,])info.GetValue("cellValues", typeof(object[,])));
                        this.cellFormulas = new SparseMatrix(this.rowCount, this.columnCount, (object[,])info.GetValue("cellFormulas", typeof(object[,])));
                        this.cellNotes = new SparseMatrix(this.rowCount, this.columnCount, (object[,])info.GetValue("cellNotes", typeof(object[,])));
                        this.cellTags = new SparseMatrix(this.rowCount, this.columnCount, (object[,])info.GetValue("cellTags", typeof(object[,])));
                    }
                    catch (System.Runtime.Serialization.SerializationException)
                    {
                    }
                }
                // From here on, notes and tags are never null. Missing ones become empty matrices
                // of the saved size.
                if (this.cellNotes == null)
                {
                    this.cellNotes = new SparseMatrix(this.rowCount, this.columnCount);
                }
                if (this.cellTags == null)
                {
                    this.cellTags = new SparseMatrix(this.rowCount, this.columnCount);
                }
                // Walks each non-null binding. GetNextNonNull(-1) returns the first index and -1
                // ends the walk. Each ColumnSpec's name, type and index is registered with the
                // cache data manager.
                if (_columns != null && _columns.UsedLength > 0)
                {
                    var cc = -1;
                    cc = _columns.GetNextNonNull(cc);
                    while (cc != -1)
                    {
                        var colBinding = (ColumnSpec)_columns[cc];
                        cacheDataManager.SetColumnInfo(cc, colBinding.Name, colBinding.ValueType, colBinding.Index);
                        cc = _columns.GetNextNonNull(cc);
                    }
                }
                this.cacheDataManager.SetRowIndexs(info.GetValue("rowIndexes", typeof(object)));
                this.loadCustomFuncs = (object[])info.GetValue("customFunctions", typeof(object[]));
                this.customNameKeys = (string[])info.GetValue("names", typeof(string[]));
                // Model names, comments and error texts exist only in streams above version 4.
                if (version > 4)
                {
                    this.modelNameKeys = (string[])info.GetValue("modelNames", typeof(string[]));
                    this.modelNameComments = (string[])info.GetValue("modelComments", typeof(string[]));
                    this.customNameComments = (string[])info.GetValue("comments", typeof(string[]));
                    // modelValues was saved either as string[] or as object[]. A failed string[]
                    // read falls back to reading the same entry as object[], which fills
                    // modelNameValues instead.
                    try
                    {
                        this.modelExpressionValues = (string[])info.GetValue("modelValues", typeof(string[]));
                    }
                    catch (Exception)
                    {
                        this.modelNameValues = (object[])info.GetValue("modelValues", typeof(object[]));
                    }
                    this.cellErrorTexts = (SparseMatrix)info.GetValue("cellErrorTexts", typeof(SparseMatrix));
                    this.rowErrorTexts = (SparseArray2)info.GetValue("rowErrorTexts", typeof(SparseArray2));
                }
                // Same two-form read as above: string[] goes to aliasNames, otherwise object[]
                // goes to customNameValues.
                try
                {
                    this.aliasNames = (string[])info.GetValue("values", typeof(string[]));
                }
                catch (Exception)
                {
                    this.customNameValues = (object[])info.GetValue("values", typeof(object[]));
                }
                if (version > 6)
                {
                    this.scopeNames = (string[])info.GetValue("Scope", typeof(string[]));
                }
                // Error-text holders are guaranteed non-null after this point, sized from the
                // saved counts.
                if (this.cellErrorTexts == null)
                {
                    this.cellErrorTexts = new SparseMatrix(this.rowCount, this.columnCount);
                }
                if (this.rowErrorTexts == null)
                {
                    this.rowErrorTexts = new SparseArray2(this.rowCount);
                }
                if (version > 5)
                {
                    this.UnionedChangeCellRange = info.GetBoolean("unionedChangeCellRange");
                }
                // When the flag is false, a worksheet of the saved size is created, named from
                // name or null when name is empty, and attached immediately. When true, the model
                // stays detached and keeps its cached state for a later AttachWorksheet.
                if (!info.GetBoolean("ignoreCreateWorksheet"))
                {
                    AttachWorksheet(WorksheetFactory.CreateSizedWorksheet(this.rowCount, this.columnCount, string.IsNullOrEmpty(name) ? null : name, LegacyBehaviors.All));
                }
            }
            finally
            {
                Parser.LocalSupport.ignoreLocalSupport = savedIgnoreLocalSupport;
            }
        }

        bool ignoreTag = false;
        bool ignoreNote = false;
        bool ignoreErrorText = false;
        internal bool ignoreCreateWorksheetWhenSerialize = false;

        #endregion

        #region Load From Designer
        /// <summary>
        /// Custom functions and scope names read during deserialization and kept here for later
        /// loading.
        /// </summary>
        internal object[] loadCustomFuncs;
        internal string[] scopeNames;

        /// <summary>
        /// Writes nothing for the model type.
        /// </summary>
        void ISerializationHost.SerializeModelType(System.Xml.XmlTextWriter w)
        {
        }

        /// <summary>
        /// Rebinds to another worksheet without the size, value and settings transfer that
        /// AttachWorksheet performs.
        /// </summary>
        internal void ChangeWorksheet(SpreadWorksheetAdapter worksheet)
        {
            this.SetWorksheet(worksheet);
            this.GetDataView();
        }

        /// <summary>
        /// One-shot transfer of the held state into worksheet. The order is: resize the worksheet
        /// to the model's size so copied values fit, bind it, hand over the cache data manager and
        /// data source, copy the values, create fresh formula arrays, and apply the calculation
        /// settings. The cache, data source and table are set to null afterwards, so a second call
        /// does not apply them again.
        /// </summary>
        internal void AttachWorksheet(SpreadWorksheetAdapter worksheet)
        {
            // These locals shadow the rowCount and columnCount fields and take their values from
            // the RowCount and ColumnCount properties.
            int rowCount = this.RowCount;
            int columnCount = this.ColumnCount;
            if (worksheet.RowCount != rowCount)
            {
                worksheet.RowCount = rowCount;
            }
            if (worksheet.ColumnCount != columnCount)
            {
                worksheet.ColumnCount = columnCount;
            }
            SetWorksheet(worksheet);
            if (this.cacheDataManager != null)
            {
                this.cacheDataManager.AttachWorksheet((Worksheet)worksheet);
                this.cacheDataManager = null;
            }
            worksheet.BoundDataModel = this;
            if (dataSource != null)
            {
                ((SpreadDataManagerBase)((Worksheet)this._worksheet).DataManager).SetDataSource(dataSource);
                this.dataSource = null;
            }
            // Values are copied before the table is reset and dropped, so nothing is lost. A null
            // table copies nothing.
            this.CopyDatasToWorksheet(_table);
            if (_table != null)
            {
                _table.Reset();
            }
            this._table = null;
            // New formula arrays sized to the model replace the ones SetWorksheet just shared. The
            // setters hand the new instances to the worksheet as well.
            RowFormulas = new GrapeCity.CalcEngine.SparseArray<RowColumnFormulaWrapGCExpression>(rowCount);
            ColumnFormulas = new GrapeCity.CalcEngine.SparseArray<RowColumnFormulaWrapGCExpression>(columnCount);
            this.ReferenceStyleSC = _refStyle;
            GetDataView();
            // Applies the saved auto-calculation flag that was read from the stream or kept from
            // earlier.
            this.SetAutoCalculation(false, this._autoCalculation);
            this.IterationInternal = this._iteration;
            this.MaximumChangeInternal = this._maximumChange;
            this.MaximumIterationsInternal = this._maximumIterations;
        }

        /// <summary>
        /// Fills tableValue from the worksheet for saving. With getValueOnly, only cell values are
        /// copied and VisualizationData values are skipped. Otherwise each expression is also
        /// turned back into text in the row, column or cell formula holders, which are created at
        /// worksheet size when null.
        /// </summary>
        void ISerializationHost.CopyDatasFromWorksheet(SparseMatrix tableValue, bool getValueOnly)
        {
            if (getValueOnly)
            {
                WorksheetDataEnumerator en = _worksheet.CreateDataEnumerator(IncludeContents.Data);
                while (en.MoveNext())
                {
                    // The enumerator reports the end with a -1 row or column index, which stops
                    // the copy.
                    if (en.ColumnIndex == -1 || en.RowIndex == -1)
                    {
                        break;
                    }
                    var value = en.Current;
                    if (value is GrapeCity.CalcEngine.VisualizationData)
                    {
                        continue;
                    }
                    tableValue[en.RowIndex, en.ColumnIndex] = value;
                }
                return;
            }

            var enFormula = _worksheet.CreateDataEnumerator(IncludeContents.Data);
            if (rowFormulas2 == null)
            {
                rowFormulas2 = new SparseArray2(_worksheet.RowCount);
            }
            if (columnFormulas3 == null)
            {
                columnFormulas3 = new SparseArray2(_worksheet.ColumnCount);
            }
            if (cellFormulas == null)
            {
                cellFormulas = new SparseMatrix(_worksheet.RowCount, _worksheet.ColumnCount);
            }
            // This loop ignores MoveNext's result and stops only on a -1 index, as the value-only
            // branch also does.
            while (true)
            {
                enFormula.MoveNext();
                if (enFormula.ColumnIndex == -1
                    || enFormula.RowIndex == -1)
                {
                    break;
                }
                tableValue[enFormula.RowIndex, enFormula.ColumnIndex] = enFormula.Current;
                var exp = enFormula.CurrentExpression;
                if (exp != null)
                {
                    if (exp is RowColumnFormulaWrapGCExpression)
                    {
                        RowColumnFormulaWrapGCExpression exp2 = (RowColumnFormulaWrapGCExpression)exp;
                        if (exp2.IsRowFormula)
                        {
                            // A row formula appears at every cell of its row, so only the first
                            // occurrence is turned into text. Column formulas are handled the same
                            // way below.
                            if (rowFormulas2[enFormula.RowIndex] == null)
                            {
                                rowFormulas2[enFormula.RowIndex] = _worksheet.UnParseScExpression(exp2.WrapGCExpression, enFormula.RowIndex, enFormula.ColumnIndex);
                            }
                        }
                        else
                        {
                            if (columnFormulas3[enFormula.ColumnIndex] == null)
                            {
                                columnFormulas3[enFormula.ColumnIndex] = _worksheet.UnParseScExpression(exp2.WrapGCExpression, enFormula.RowIndex, enFormula.ColumnIndex);
                            }
                        }
                    }
                    else
                    {
                        // Array formulas keep their reference style, array flag and applied range
                        // in a FormulaEntry, so LoadFormulasInternal can rebuild the array over
                        // the same range.
                        if (enFormula.IsArrayFormula)
                        {
                            cellFormulas[enFormula.RowIndex, enFormula.ColumnIndex] = new DefaultSheetDataModel.FormulaEntry(
                                _worksheet.UnParseScExpression(exp, enFormula.RowIndex, enFormula.ColumnIndex),
                                this.ReferenceStyle, enFormula.IsArrayFormula, enFormula.CurrentRangeApply);
                        }
                        else
                        {
                            cellFormulas[enFormula.RowIndex, enFormula.ColumnIndex] = _worksheet.UnParseScExpression(exp, enFormula.RowIndex, enFormula.ColumnIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each stored cell of table into the worksheet, row by row, visiting only non-empty
        /// entries through FindNextRow and FindNextColumn.
        /// </summary>
        private void CopyDatasToWorksheet(SparseMatrix table)
        {
            if (table == null)
            {
                return;
            }
            for (int r = table.FindNextRow(-1); r > -1; r = table.FindNextRow(r))
            {
                int i = table.FindNextColumn(r, -1);
                while (i > -1)
                {
                    ((Worksheet)_worksheet).SetValue(r, i, table[r, i], false, true, true);
                    i = table.FindNextColumn(r, i);
                }
            }
        }

        /// <summary>
        /// Text written across an array formula's range when its formula cannot be parsed.
        /// </summary>
        private const string REF_CALC_ERROR_STRING = "#REF!";
        private bool loadingFormula = false;
        private bool ignoreAllModelChanges;
        private bool ignoreListChange;
        private bool ignoreItemChanged;
        private int dataLength;
        private DataView dataView;
        private PropertyDescriptorCollection cachedPropertyDescriptors;
        private bool formulaLoadingSuspended;
        private bool ignorePositionChange;
        private bool _updateDataSource;
        private bool _boundRow;
        [NonSerialized]
        private bool inClearModelData;
        private object[,] valuessrc;
        private object[,] valuesdest;
        private bool _needSerializeRelations;
        private const string WS_NAME = "[0]";
        private List<int> rowsSuspendedEndEditing;
        private bool parsingSuspended;
        private ITableRangeManager _tableCollection;

        /// <summary>
        /// Parses held formula texts into expressions in three passes: cell formulas, then row
        /// formulas, then column formulas. Values for override entries are re-applied after those
        /// passes. Each entry that parses is cleared, while failures stay held, and a holder
        /// becomes null only once it is empty. Nothing happens while loading is suspended.
        /// </summary>
        internal override void LoadFormulasInternal(bool recalculate, bool notifyUI = true)
        {
            if (formulaLoadingSuspended)
            {
                return;
            }
            loadingFormula = true;
            var savedIgnoreLocalSupport = Parser.LocalSupport.ignoreLocalSupport;
            GrapeCity.CalcEngine.Expression expression = null;
            ReferenceStyle refStyle;
            string formula;

            // The calculation mode is saved and auto-calculation turned off while loading. The
            // finally block restores the mode even if parsing throws.
            var oldCP = this.CalculationMode;
            GrapeCity.CalcEngine.FormulaEngine fe = _worksheet.SpreadBook.FormulaEngine;
            // The formula engine context entered here is always exited in the finally block.
            fe.EnterContext(this._worksheet, 0, 0, false);
            try
            {
                Parser.LocalSupport.ignoreLocalSupport = true;
                this.parsingSuspended = false;
                this.AutoCalculation = false;
                workbook.ParseDefinedNames(false);
                LoadNameAndFunction();
                int r;
                int c;
                SparseMatrix arrayFormulaData = null;
                if (this.cellFormulas != null && cellFormulas.UsedRows > 0)
                {
                    // Collects the current values of cells whose entry sets
                    // overrideRowColumnFormula. These are written back after the row and column
                    // formulas are applied, so they take precedence.
                    arrayFormulaData = new SparseMatrix(this.RowCount, this.ColumnCount);
                    r = cellFormulas.FindNextRow(-1);
                    while (r != -1)
                    {
                        c = -1;
                        c = cellFormulas.FindNextColumn(r, c);
                        while (c != -1)
                        {
                            // Entries outside the current size are skipped but not cleared, so
                            // cellFormulas stays non-null in that case.
                            if (r < this.RowCount && c < this.ColumnCount)
                            {
                                try
                                {
                                    object formulaObj;
                                    if ((formulaObj = cellFormulas[r, c]) is DefaultSheetDataModel.FormulaEntry)
                                    {
                                        DefaultSheetDataModel.FormulaEntry fp = (DefaultSheetDataModel.FormulaEntry)formulaObj;
                                        formula = fp.formula;
                                        if (fp.isArrayFormula)
                                        {
                                            // The array formula is parsed relative to the top-left
                                            // of its range. The A1 flag comes from the reference
                                            // style stored with the entry.
                                            if ((expression = _worksheet.ParseFormula(formula, fp.rangeReference.Row, fp.rangeReference.Column, fp.referenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1, false)) != null)
                                            {
                                                _worksheet.SetArrayExpression(fp.rangeReference.Row, fp.rangeReference.Column, fp.rangeReference.Row2, fp.rangeReference.Column2, expression);
                                                cellFormulas[r, c] = null;
                                            }
                                            else
                                            {
                                                // On a parse failure, the whole array range gets the
                                                // #REF! text and the entry stays held.
                                                SetFormulaArrayInternal(fp.rangeReference.Row, fp.rangeReference.Column, fp.rangeReference.Row2, fp.rangeReference.Column2, REF_CALC_ERROR_STRING, false);
                                            }
                                        }
                                        else if (fp.overrideRowColumnFormula)
                                        {
                                            // For an override entry, the current value is kept for
                                            // the final pass and the entry is cleared without
                                            // parsing.
                                            arrayFormulaData[r, c] = _worksheet.GetValue(r, c);
                                            cellFormulas[r, c] = null;
                                        }
                                        else
                                        {
                                            if ((expression = _worksheet.ParseFormula(formula, r, c, fp.referenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1, false)) != null)
                                            {
                                                SetExpression(r, c, expression, notifyUI);
                                                cellFormulas[r, c] = null;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A plain string is parsed in R1C1 style. A non-string
                                        // entry throws at the cast, which the empty catch absorbs,
                                        // leaving the entry held.
                                        formula = (string)formulaObj;
                                        if ((expression = _worksheet.ParseFormula(formula, r, c, false, false)) != null)
                                        {
                                            SetExpression(r, c, expression, notifyUI);
                                            cellFormulas[r, c] = null;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                            c = cellFormulas.FindNextColumn(r, c);
                        }
                        r = cellFormulas.FindNextRow(r);
                    }
                    // cellFormulas is set to null only when every entry was consumed.
                    if (cellFormulas.UsedRows == 0)
                    {
                        cellFormulas = null;
                    }
                }
                if (this.rowFormulas2 != null && rowFormulas2.IsEmpty == false)
                {
                    r = -1;
                    // SeekNextNonNull moves r to the next index holding a formula and sets it to
                    // -1 when none remain.
                    this.rowFormulas2.SeekNextNonNull(ref r);
                    while (r != -1)
                    {
                        if (r < this.RowCount)
                        {
                            try
                            {
                                if (this.rowFormulas2[r] is DefaultSheetDataModel.FormulaEntry)
                                {
                                    DefaultSheetDataModel.FormulaEntry fp = (DefaultSheetDataModel.FormulaEntry)this.rowFormulas2[r];
                                    formula = fp.formula;
                                    refStyle = fp.referenceStyle;
                                }
                                else
                                {
                                    formula = (string)this.rowFormulas2[r];
                                    // Plain strings are treated as R1C1. FormulaEntry objects
                                    // carry their own reference style.
                                    refStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                                }
                                // Row formulas are parsed relative to column 0 and set with column
                                // -1, so the expression applies to the whole row.
                                if ((expression = _worksheet.ParseFormula(formula, r, 0, refStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1, false)) != null)
                                {
                                    SetExpression(r, -1, expression, notifyUI);
                                    rowFormulas2[r] = null;
                                }
                            }
                            catch
                            {
                            }
                        }
                        rowFormulas2.SeekNextNonNull(ref r);
                    }
                    if (rowFormulas2.UsedLength == 0)
                    {
                        rowFormulas2 = null;
                    }
                }
                if (this.columnFormulas3 != null && this.columnFormulas3.IsEmpty == false)
                {
                    c = -1;
                    this.columnFormulas3.SeekNextNonNull(ref c);
                    while (c != -1)
                    {
                        if (c < this.ColumnCount)
                        {
                            try
                            {
                                if (this.columnFormulas3[c] is DefaultSheetDataModel.FormulaEntry)
                                {
                                    DefaultSheetDataModel.FormulaEntry fp = (DefaultSheetDataModel.FormulaEntry)this.columnFormulas3[c];
                                    formula = fp.formula;
                                    refStyle = fp.referenceStyle;
                                }
                                else
                                {
                                    formula = (string)this.columnFormulas3[c];
                                    refStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                                }
                                // Column formulas are parsed relative to row 0 and set with row
                                // -1, so the expression applies to the whole column.
                                if ((expression = _worksheet.ParseFormula(formula, 0, c, refStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1, false)) != null)
                                {
                                    SetExpression(-1, c, expression, notifyUI);
                                    columnFormulas3[c] = null;
                                }
                            }
                            catch
                            {
                            }
                        }
                        columnFormulas3.SeekNextNonNull(ref c);
                    }
                    if (columnFormulas3.UsedLength == 0)
                    {
                        columnFormulas3 = null;
                    }
                }
                // Writes back the override values saved during the cell pass, so they replace what
                // the row or column formulas put in those cells.
                if (arrayFormulaData != null && arrayFormulaData.UsedRows > 0)
                {
                    r = arrayFormulaData.FindNextRow(-1);
                    while (r != -1)
                    {
                        c = -1;
                        c = arrayFormulaData.FindNextColumn(r, c);
                        while (c != -1)
                        {
                            if (r < this.RowCount && c < this.ColumnCount)
                            {
                                ((Worksheet)this._worksheet).SetValue(r, c, arrayFormulaData[r, c], notifyUI, true, true);
                            }
                            c = arrayFormulaData.FindNextColumn(r, c);
                        }
                        r = arrayFormulaData.FindNextRow(r);
                    }
                }
            }
            finally
            {
                fe.ExitContext();
                Parser.LocalSupport.ignoreLocalSupport = savedIgnoreLocalSupport;
                // When per-change UI notification was off, a single data-changed notification is
                // sent, bracketed by suspending and resuming the UI manager.
                if (notifyUI == false)
                {
                    var spreadWinUIManager = this._worksheet.BookSet.WinUIManager;
                    if (spreadWinUIManager != null)
                    {
                        spreadWinUIManager.SuspendProcessUIManager();
                        spreadWinUIManager.ResumeDataChangedNotify(false, true, false);
                        spreadWinUIManager.ResumeProcessUIManager();
                    }
                }
                this.loadingFormula = false;
                this.CalculationMode = oldCP;
            }
            // Recalculation runs after the finally block, so it uses the restored calculation mode
            // and only runs when loading did not throw.
            if (recalculate)
            {
                Recalculate();
            }
        }

        #endregion
    }
}
