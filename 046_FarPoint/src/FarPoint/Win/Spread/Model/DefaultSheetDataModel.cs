/*
 * Holds a sheet's cell values, notes, tags, error texts, bindings and formulas in sparse stores,
 * and rebuilds them from a serialization stream. The deserialization constructor reads the saved
 * dimensions, calculation settings and stores. It keeps row, column and cell formulas, custom
 * names and custom functions only as text and starts the parsed-expression stores empty.
 * LoadFormulas later walks the row, column and cell formula texts in R1C1 notation. It parses each
 * entry whose expression is missing or a #REF error, clears each text slot it handled, and then
 * loads custom functions, custom names and model-scope names the same way. Formulas of tables in
 * the changed-table list are re-anchored through the clipboard-paste adjustment until
 * ResetTableFormulas drops that list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread.Model
{
    #region DefaultSheetDataModel
    /// <summary>
    /// The DefaultSheetDataModel is an implementation of the <see cref="ISheetDataModel"/> it is used as the default implementation of the datamodel if the user doesn't provide one.
    /// </summary>
    [Serializable]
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
        IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, global::IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, global::ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, global::IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, global::IChangeRangeInfo
    {
        internal Parser FormulaParser;
        private bool excludeTag;
        private bool excludeNote;
        private bool excludeErrorText;
        /// <summary>
        /// Backing field for NotRecalculateDependentFormulas; nothing else in this code reads it.
        /// </summary>
        private bool notRecalcDependents;
        /// <summary>
        /// Saved row and column counts; the deserialization constructor sizes every store it
        /// creates or wraps from these two values.
        /// </summary>
        private int rowCount2;
        private int columnCount2;
        /// <summary>
        /// Cell values by row and column. After deserialization this is either the restored matrix
        /// or an empty one sized rowCount2 by columnCount2, so it is not null.
        /// </summary>
        internal global::SparseMatrix cellValues;
        /// <summary>
        /// Parsed expression per cell. LoadFormulasInternal reads it to decide whether a cell's
        /// saved text must be parsed again, and the deserialization constructor always starts it
        /// empty.
        /// </summary>
        internal global::SparseMatrix CellExpressions;
		internal global::SparseMatrix cellNotes;
        /// <summary>
        /// Error texts per cell and per row. They are read from the stream only when its version is
        /// above 4, and otherwise start as empty stores.
        /// </summary>
        internal global::SparseMatrix cellErrorTexts;
        internal global::SparseArray2 rowErrorTexts;
        internal global::SparseMatrix cellTags;

        /// <summary>
        /// Parsed row and column formulas by index. LoadFormulasInternal reads these slots as
        /// Expression objects, unlike RowFormulas2 and ColumnFormulas2, which hold the unparsed
        /// text.
        /// </summary>
        internal global::SparseArray2 rowFormulas2;
        internal global::SparseArray2 columnFormulas2;
        internal global::SparseArray2 RowBindings;
        /// <summary>
        /// Restored only from streams above version 4 that carry a parentModel entry; otherwise it
        /// stays null.
        /// </summary>
        private IChildModelSupport parentModel;
        internal object DataSource2;
        internal string DataMember2;
        private Type itemType;
        private bool itemTypeIsSimple;
        /// <summary>
        /// Unparsed row and column formula texts waiting to be loaded. Each slot holds a
        /// FormulaEntry with its own reference style, or a plain string. LoadFormulasInternal sets
        /// a slot to null once it has handled it. Both stay null after deserialization when the
        /// stream had none.
        /// </summary>
        internal global::SparseArray2 RowFormulas2;
        internal global::SparseArray2 ColumnFormulas2;
        /// <summary>
        /// Unparsed formula text per cell, in the same FormulaEntry-or-string form as the row and
        /// column texts; a cell's slot is cleared once it is loaded, or by SetNullLoadCellFormula.
        /// </summary>
        internal global::SparseMatrix cellFormulaTexts;
        /// <summary>
        /// Parallel arrays of saved custom names. CustomNames[i] pairs with customNameValues[i]
        /// when the values were saved as strings, and with customNameObjects[i] otherwise. After
        /// deserialization at most one of the two value arrays is set.
        /// </summary>
        internal string[] CustomNames;
        internal string[] customNameValues;
        internal object[] customNameObjects;
        /// <summary>
        /// Saved custom functions; LoadCustomNamesAndFunctions registers each one and then sets
        /// this to null.
        /// </summary>
        internal FarPoint.CalcEngine.FunctionInfo[] CustomFunctionInfos;
        /// <summary>
        /// Counts the stores the deserialization constructor restored from the stream and hooked to
        /// OnStoreChanged, from 0 up to 7.
        /// </summary>
        private int pendingRowCount;
        /// <summary>
        /// Binding row and column for each saved custom name, indexed like CustomNames. When either
        /// list is null, names are bound at row 0, column 0.
        /// </summary>
        internal System.Collections.Generic.List<int> CustomNameRowIndexes;
        internal System.Collections.Generic.List<int> CustomNameColumnIndexes;
        internal string[] customNameComments;
        /// <summary>
        /// Model-scope counterparts of the custom-name arrays. ModelNameList[i] pairs with
        /// ModelScopeValues[i] or ModelScopeObjects[i], with ModelCommentList[i], and with the
        /// optional scope index lists. All of them are read only from streams above version 4.
        /// </summary>
        internal string[] ModelNameList;
        internal string[] ModelScopeValues;
        internal System.Collections.Generic.List<int> ModelScopeRowIndexes;
        internal System.Collections.Generic.List<int> ModelScopeColumnIndexes;
        internal string[] ModelCommentList;
        internal object[] ModelScopeObjects;
        /// <summary>
        /// Layout version for serialization. The deserialization constructor reads the stream's own
        /// version number and reads each later-added entry only when that number is high enough.
        /// </summary>
        private const int SaveVersion = 7;
        /// <summary>
        /// Tables whose formulas need re-anchoring. It is set through changedTablesList, read by
        /// AdjustFormulaForPaste and AdjustTableFormulas, and set to null by ResetTableFormulas.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, ITableRange> changedTables;
        private bool isAutoCreatingColumns;
        internal bool IsLoadingFormulas;
        private bool addingRow;
        private bool alwaysRefresh;
        private int parentRowIndex;
        private string parentRelationName;
        private int dataCount;
        private System.Data.DataView DataView;
        [NonSerialized]
        private PropertyChangingEventHandler propertyChangingHandlers;
        private PropertyDescriptorCollection PropertyDescriptors;
        [NonSerialized]
        private DataModelCellErrorTextEventHandler cellErrorTextHandler;
        [NonSerialized]
        private DataModelRowErrorTextEventHandler rowErrorTextHandler;
        /// <summary>
        /// When true, LoadFormulasInternal returns at once and leaves every saved formula text in
        /// place.
        /// </summary>
        private bool formulaLoadSuspended;
        [NonSerialized]
        private EventHandler unsharingHandler;
        private bool atTargetFlag;
        [NonSerialized]
        private EventHandler rowsChangedHandlers;
        [NonSerialized]
        private EventHandler columnsChangedHandlers;
        [NonSerialized]
        private PropertyChangingEventHandler nameChangingHandler;
        [NonSerialized]
        internal bool IsDataChanging;
        [NonSerialized]
        internal bool IsColumnsChanging;
        [NonSerialized]
        internal bool IsRowsChanging;
        private bool isInitialized;
        private bool formulaParsingSuspended;
        private bool isSheetDisposed;
        internal global::SparseArray2 ColumnBindings;
        private global::FormulaDependencyTracker PendingChanges;
        private System.Collections.Generic.List<int> pendingEditRows;
        /// <summary>
        /// LoadFormulasInternal clears this flag before it starts parsing.
        /// </summary>
        private bool isBatchUpdating;
        [NonSerialized]
        private AggregateEventHandler aggregateHandler;
        [NonSerialized]
        private CustomNameEventHandle customNameChangedHandler;
        [NonSerialized]
        private ReferenceStyleEventHandle referenceStyleChangedHandler;
        private bool insertingColumns;
        private bool allowHeaderEdit;
        private ITableRangeManager tableRangeManager;

        /// <summary>
        /// Public entry point; the search runs through the overridable internal version below.
        /// </summary>
        public int PreviousNonEmptyRow(int row, ExcludeContents excludeContents)
        {
            return PreviousNonEmptyRowInternal(row, excludeContents);
        }
        internal virtual int PreviousNonEmptyRowInternal(int row, ExcludeContents excludeContents)
        {
            // The value ApplyExcludeContents returns is handed back to it in the finally block.
            // The scan runs under the caller's exclusions, and the model then returns to that
            // earlier value even if the scan throws.
            ExcludeContents internalExcludeContents = ApplyExcludeContents(excludeContents);
            int previousNonEmptyRow = -1;
            try
            {
                // The actual search is the two-argument overload, called with false, under the
                // exclusions applied above.
                previousNonEmptyRow = PreviousNonEmptyRow(row, false);
            }
            finally
            {
                ApplyExcludeContents(internalExcludeContents);
            }
            return previousNonEmptyRow;
        }

        public int NextNonEmptyRow(int row, ExcludeContents excludeContents)
        {            
            // Public entry point; the search runs through the overridable internal version below,
            // which brackets it with exclusion settings the same way as the previous-row search.
            return NextNonEmptyRowInternal(row,excludeContents);
        }
        internal virtual int NextNonEmptyRowInternal(int row, ExcludeContents excludeContents)
        {
            int nextNonEmptyRow = -1;
            ExcludeContents internalExcludeContents = ApplyExcludeContents(excludeContents);
            try
            {
                nextNonEmptyRow = NextNonEmptyRow(row, false);
            }
            finally
            {
                ApplyExcludeContents(internalExcludeContents);
            }
            return nextNonEmptyRow;
        }

        /// <summary>
        /// Plain read-write access to notRecalcDependents, with no side effects in this class.
        /// </summary>
        internal virtual bool NotRecalculateDependentFormulas
        {
            get
            {
                return notRecalcDependents;
            }
            set
            {
                notRecalcDependents = value;
            }
        }

        /// <overload>
        /// Initializes a new instance of the DefaultSheetDataModel class.
        /// </overload>
        /// <summary>
        /// Initializes a new instance of the DefaultSheetDataModel class.
        /// </summary>
        public DefaultSheetDataModel():this(0, 0)
        {   
        }
        /// <summary>
        /// Clears one cell's saved formula text so LoadFormulasInternal will not parse it. A null
        /// text matrix or an index outside it is ignored. For example, with a 10 by 5 matrix, row
        /// 10 is skipped because RowCount must exceed the row index.
        /// </summary>
        internal virtual void SetNullLoadCellFormula(int rowIndex, int columnIndex)
        {
            if (cellFormulaTexts != null && cellFormulaTexts.RowCount > rowIndex && cellFormulaTexts.ColumnCount > columnIndex)
            {
                cellFormulaTexts[rowIndex, columnIndex] = null;
            }
        }

        /// <summary>
        /// Both name tables compare keys case-insensitively under the current culture, so "Total"
        /// and "TOTAL" are the same key.
        /// </summary>
        internal System.Collections.Hashtable modelScopeNames = new System.Collections.Hashtable(StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));


        internal System.Collections.Hashtable ModelNameTable = new System.Collections.Hashtable(StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));
        /// <summary>
        /// -1 is also the value the deserialization constructor falls back to when a stream lacks
        /// this index.
        /// </summary>
        private int unboundNewRowIndex = -1;

        internal bool autoCalcEnabled = true;
        /// <summary>
        /// Created by its initializer, so it exists in every constructor, including the
        /// deserialization one, which reads its ReferenceNotation before restoring anything.
        /// </summary>
        internal CalcSettings CalcSettingsStore = new CalcSettings();
        private string sheetName = "";

        private bool changeRangesUnioned = true;
        [NonSerialized]
        internal System.Collections.Generic.Dictionary<SheetDataModelEventType, CellRange> eventRanges = new System.Collections.Generic.Dictionary<SheetDataModelEventType, CellRange>(Enum.GetValues(typeof(SheetDataModelEventType)).Length);

        private bool autoGenerateColumns = true;

        internal System.Collections.ArrayList RowIndexes = new System.Collections.ArrayList();

        internal System.Collections.Generic.Dictionary<IExpressionConsumer, global::DependentFormulaSet> expressionConsumers = new System.Collections.Generic.Dictionary<IExpressionConsumer, global::DependentFormulaSet>();
        /// <summary>
        /// These bound stores are created with int.MaxValue as their size, independent of the
        /// sheet's row and column counts.
        /// </summary>
        private global::SparseMatrix cellBounds = new global::SparseMatrix(int.MaxValue, int.MaxValue);
        private global::SparseArray2 dirtyRows = new global::SparseArray2(int.MaxValue);
        private global::SparseArray2 columnBounds = new global::SparseArray2(int.MaxValue);
        
        private System.Collections.Generic.List<NameEntry> bindingQueue = new System.Collections.Generic.List<NameEntry>();
        private System.Collections.Generic.List<NameEntry> bindingQueueCopy = new System.Collections.Generic.List<NameEntry>();
        private bool immediateEdit = true;
        
        private bool excludeFormula = true;
        private System.Collections.Generic.Dictionary<ITableDataColumn, TableColumnExpressionConsumer> dataFormulaConsumers = new System.Collections.Generic.Dictionary<ITableDataColumn, TableColumnExpressionConsumer>();
        private System.Collections.Generic.Dictionary<ITableDataColumn, TableColumnExpressionConsumer> totalFormulaConsumers = new System.Collections.Generic.Dictionary<ITableDataColumn, TableColumnExpressionConsumer>();
        
        /// <summary>
        /// Initializes a new instance of the DefaultSheetDataModel class with the specified dimensions.
        /// </summary>
        /// <overload>
        /// Initializes a new instance of the DefaultSheetDataModel class.
        /// </overload>
        /// <param name="rowCount">The number of rows in the model.</param>
        /// <param name="columnCount">The number of columns in the model.</param>
        public DefaultSheetDataModel(int rowCount, int columnCount)
        {
            // All sizing goes through ResetDimensions; the parameterless constructor reaches it
            // with 0 rows and 0 columns.
            ResetDimensions(rowCount , columnCount);
        }

        /// <summary>
        /// Explicit implementation over unboundNewRowIndex, with no checks on the assigned value.
        /// </summary>
        int IUnboundRowAddNewRowSupport.UnBoundNewRowIndex
        {
            get { return unboundNewRowIndex; }
            set { unboundNewRowIndex = value; }
        }

        #endregion

        #region SerializationHelp
        /// <summary>
        /// Rebuilds the model from a stream. Only stored data and text are restored here; formulas,
        /// custom names and custom functions become live only when LoadFormulas runs afterwards.
        /// </summary>
        protected DefaultSheetDataModel(SerializationInfo info, StreamingContext context)
        {
            // The parser's local-support flag is saved, forced on for the whole restore, and put
            // back in the finally block even if reading the stream throws.
            bool oldIgnore = Parser.LocalSupport.ignoreLocalSupport;
            Parser.LocalSupport.ignoreLocalSupport = true;

            try
            {
                // This starting value is the default from CalcSettingsStore; it is replaced by the
                // stream's referenceStyle entry below.
                ReferenceStyle oldstyle = CalcSettingsStore.ReferenceNotation;
                // Reset before the restored stores are counted further down.
                pendingRowCount = 0;
                int serializationVersion = info.GetInt32("DefaultSheetDataModel_saveVersion");
                // The sheet name is optional; when the entry is missing the exception is swallowed
                // and sheetName keeps its initial empty value.
                try
                {
                    sheetName = info.GetString("Name");
                }
                catch(SerializationException)
                {
                    ;
                }
                rowCount2 = info.GetInt32("rowCount");
                columnCount2 = info.GetInt32("columnCount");
                CalcSettingsStore.AutoCalculate = info.GetBoolean("autoCalculation");

                autoGenerateColumns = info.GetBoolean("autoGenerateColumns");
                parentRowIndex = info.GetInt32("parentRowIndex");
                parentRelationName = info.GetString("parentRelationName");
                // The parent model exists only in streams above version 3, and even there a
                // missing entry is ignored.
                if (serializationVersion > 3)
                {
                    try
                    {
                        parentModel = (IChildModelSupport)info.GetValue("parentModel", typeof(IChildModelSupport));
                    }
                    catch (SerializationException)
                    {
                        ;
                    }
                }
                // Streams above version 2 may carry the unbound new-row index; if the entry is
                // missing it falls back to -1, and older streams keep the initializer's -1.
                if (serializationVersion > 2)
                {
                    try
                    {
                        unboundNewRowIndex = info.GetInt32("UnBoundNewRowIndex");
                    }
                    catch (SerializationException)
                    {
                        unboundNewRowIndex = -1;
                    }
                }
                this.DataSource2 = info.GetValue("dataSource",typeof(object));
                this.DataMember2 = info.GetString("dataMember");
                this.itemType = (Type)info.GetValue("itemType",typeof(Type));
                // The simple-type flag is not stored; it is recomputed from the restored item
                // type.
                this.itemTypeIsSimple = IsNullableType(this.itemType);
                oldstyle= (ReferenceStyle)info.GetValue("referenceStyle", typeof(ReferenceStyle));
                // The stream's "iteration" entry is stored in IsBatchUpdate, and "maximumChange"
                // in IterationThreshold.
                CalcSettingsStore.IsBatchUpdate = info.GetBoolean("iteration");
                CalcSettingsStore.MaxIterations = info.GetInt32("maximumIterations");
                CalcSettingsStore.IterationThreshold = info.GetDouble("maximumChange");

                // Every text and name store is reset to null first. Whatever the stream lacks
                // stays null and is handled by the null checks below and in
                // LoadCustomNamesAndFunctions.
                this.cellFormulaTexts = null;
                RowFormulas2 = null;
                ColumnFormulas2 = null;
                this.CustomNames = null;
                this.customNameValues = null;
                this.customNameObjects = null;
                this.customNameComments = null;
                this.ModelNameList = null;
                this.ModelScopeValues = null;
                this.ModelScopeObjects = null;
                this.ModelCommentList = null;
                this.ModelScopeColumnIndexes = null;
                this.ModelScopeRowIndexes = null;
                this.CustomNameColumnIndexes = null;
                this.CustomNameRowIndexes = null;

                // Newer streams hold the stores as SparseArray2 and SparseMatrix objects. If any
                // of these reads throws, the whole group is read again in the older layout of
                // plain arrays.
                try
                {

                    ColumnBindings = (global::SparseArray2)info.GetValue("columnBindings",typeof(global::SparseArray2));
                    ColumnFormulas2 = (global::SparseArray2)info.GetValue("columnFormulas",typeof(global::SparseArray2));
                    RowFormulas2 = (global::SparseArray2)info.GetValue("rowFormulas",typeof(global::SparseArray2));

                    cellValues =(global::SparseMatrix)info.GetValue("cellValues",typeof(global::SparseMatrix));
                    cellFormulaTexts =(global::SparseMatrix)info.GetValue("cellFormulas",typeof(global::SparseMatrix));

                    cellNotes =(global::SparseMatrix)info.GetValue("cellNotes",typeof(global::SparseMatrix));
                    cellTags =(global::SparseMatrix)info.GetValue("cellTags",typeof(global::SparseMatrix));

                }
                catch (SerializationException)
                {
                    // Older layout: each array is wrapped in a sparse store sized from rowCount2
                    // or columnCount2. If this also throws, any store not yet reached keeps what
                    // the first attempt assigned, or null.
                    try
                    {

                        ColumnBindings = new global::SparseArray2(columnCount2, (Array)info.GetValue("columnBindings",typeof(object[])));
                        ColumnFormulas2 = new global::SparseArray2(columnCount2,(Array)info.GetValue("columnFormulas",typeof(object[])));
                        // The row formula array is wrapped using rowCount2 as its length.
                        RowFormulas2 = new global::SparseArray2(rowCount2,(Array)info.GetValue("rowFormulas",typeof(object[])));

                        cellValues = new global::SparseMatrix(rowCount2,columnCount2,(object[,])info.GetValue("cellValues",typeof(object[,])));
                        cellFormulaTexts = new global::SparseMatrix(rowCount2,columnCount2,(object[,])info.GetValue("cellFormulas",typeof(object[,])));

                        cellNotes = new global::SparseMatrix(rowCount2,columnCount2,(object[,])info.GetValue("cellNotes",typeof(object[,])));
                        cellTags = new global::SparseMatrix(rowCount2,columnCount2,(object[,])info.GetValue("cellTags",typeof(object[,])));

                    }
                    catch (SerializationException)
                    {
                        ;
                    }
                }

                // Restored binding, value, note and tag stores get a Changed handler and add one
                // to pendingRowCount. Missing ones are replaced by empty stores of the saved size,
                // so these four are never null afterwards. For example, values and notes without
                // bindings or tags add 2 here.
                if (ColumnBindings == null)
                {
                    ColumnBindings = new global::SparseArray2(columnCount2);
                }
                else
                {
                    ColumnBindings.Changed += new EventHandler(OnStoreChanged);
                    pendingRowCount++;
                }
                if (cellValues == null)
                {
                    cellValues = new global::SparseMatrix(rowCount2,columnCount2);
                }
                else
                {
                    cellValues.Changed += new EventHandler(OnStoreChanged);
                    pendingRowCount++;
                }
                if (cellNotes == null)
                {
                    cellNotes = new global::SparseMatrix(rowCount2,columnCount2);
                }
                else
                {
                    cellNotes.Changed += new EventHandler(OnStoreChanged);
                    pendingRowCount++;
                }
                if (cellTags == null)
                {
                    cellTags = new global::SparseMatrix(rowCount2,columnCount2);
                }
                else
                {
                    cellTags.Changed += new EventHandler(OnStoreChanged);
                    pendingRowCount++;
                }
                // The three formula-text stores are hooked and counted only when present. Unlike
                // the stores above they stay null when missing, and LoadFormulasInternal checks
                // for that.
                if (RowFormulas2 != null)
                {
                    RowFormulas2.Changed += new EventHandler(OnStoreChanged);
                    pendingRowCount++;
                }
                if (ColumnFormulas2 != null)
                {
                    ColumnFormulas2.Changed += new EventHandler(OnStoreChanged);
                    pendingRowCount++;
                }
                if (cellFormulaTexts != null)
                {
                    cellFormulaTexts.Changed += new EventHandler(OnStoreChanged);
                    pendingRowCount++;
                }

                // The row index list is replaced wholesale by the stream's ArrayList, dropping the
                // empty list from the initializer.
                RowIndexes = (System.Collections.ArrayList)info.GetValue("rowIndexes",typeof(System.Collections.ArrayList));
                CustomFunctionInfos = (FarPoint.CalcEngine.FunctionInfo[])info.GetValue("customFunctions",typeof(FarPoint.CalcEngine.FunctionInfo[]));
                CustomNames = (string[])info.GetValue("names",typeof(string[]));

                // Model-scope names, their comments, custom-name comments and error texts were
                // added in version 5, so older streams leave them null here.
                if (serializationVersion > 4)
                {
                    ModelNameList = (string[])info.GetValue("modelNames", typeof(string[]));
                    ModelCommentList = (string[])info.GetValue("modelComments", typeof(string[]));
                    customNameComments = (string[])info.GetValue("comments", typeof(string[]));

                    // Model-scope values were saved as either string[] or object[]. The as casts
                    // keep whichever form matches; any other object leaves both arrays null.
                    Object o1 = info.GetValue("modelValues", typeof(object));
                    ModelScopeValues = o1 as string[];
                    if (ModelScopeValues == null)
                    {
                        ModelScopeObjects = o1 as object[];
                    }

                    cellErrorTexts = (global::SparseMatrix)info.GetValue("cellErrorTexts", typeof(global::SparseMatrix));
                    rowErrorTexts = (global::SparseArray2)info.GetValue("rowErrorTexts", typeof(global::SparseArray2));
                }

                // Custom-name values follow the same two forms: strings go to customNameValues and
                // anything stored as object[] goes to customNameObjects.
                Object o2 = info.GetValue("values",typeof(object));
                customNameValues = o2 as string[];
                if (customNameValues == null)
                {
                    customNameObjects = o2 as object[];
                }
                
                // The function, cell and pending-name tables are recreated empty with the same
                // case-insensitive current-culture comparer used by the name tables.
                StringComparer comp =StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true);
                CalcSettingsStore.functions = new System.Collections.Hashtable(comp);
                CalcSettingsStore.cells = new System.Collections.Hashtable(comp);
                CalcSettingsStore.pendingNames = new System.Collections.Hashtable(comp);

                // The parsed formula stores start empty; the texts restored above become
                // expressions only when LoadFormulas runs.
                rowFormulas2 = new global::SparseArray2(rowCount2);
                columnFormulas2 = new global::SparseArray2(columnCount2);
                CellExpressions = new global::SparseMatrix(rowCount2, columnCount2);

                // Error texts from streams at or below version 4, or from streams without them,
                // get empty stores of the saved size.
                if (cellErrorTexts == null)
                {
                    cellErrorTexts = new global::SparseMatrix(rowCount2, columnCount2);
                }
                if (rowErrorTexts == null)
                {
                    rowErrorTexts = new global::SparseArray2(rowCount2);
                }

                // The notation is set to R1C1 and then to the style read from the stream, so the
                // store ends up with the saved style.
                CalcSettingsStore.ReferenceNotation = ReferenceStyle.R1C1;
                CalcSettingsStore.ReferenceNotation = oldstyle;
                // The calc settings are attached to this model only after all stores and names are
                // in place.
                CalcSettingsStore.AttachModel(this);
                GetDataView();
                // Streams above version 5 store the unioned change-range flag; older ones leave
                // the property unassigned here.
                if (serializationVersion > 5)
                {
                    UnionedChangeCellRange = info.GetBoolean("unionedChangeCellRange");
                }
            }
            finally
            {
                // Restores the local-support flag read at the top, whether or not the restore
                // succeeded.
                Parser.LocalSupport.ignoreLocalSupport = oldIgnore;
            }
        }
                
        private void OnStoreChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Parses each consumer's waiting formulas, rewrites the pending table formulas, and then
        /// drops the changed-table list, so each assignment to changedTablesList is applied only
        /// once.
        /// </summary>
        internal virtual void ResetTableFormulas()
        {
            // Each consumer's pending formulas are parsed before the table formulas are rewritten.
            // The rewrite below still sees changedTables, which is set to null only after it.
            if (expressionConsumers != null)
            {
                foreach (global::DependentFormulaSet r in expressionConsumers.Values)
                {
                    r.ParsePendingFormulas();
                }
            }
            // Runs while changedTables is still set, because AdjustFormulaForPaste returns
            // formulas unchanged once the list is null or empty.
            AdjustTableFormulas();
            changedTables = null;
        }

        /// <summary>
        /// Write-only; the list is read by AdjustTableFormulas and AdjustFormulaForPaste and lasts
        /// until the next ResetTableFormulas.
        /// </summary>
        internal virtual System.Collections.Generic.Dictionary<string, ITableRange> changedTablesList { set { changedTables = value; } }
        /// <summary>
        /// Rewrites each column's data formula, anchored at the table's first data row, and its
        /// total formula, anchored one row below the last row. Example: first row 4 with a visible
        /// header, first column 2 and last row 10; column 1 anchors its data formula at row 5,
        /// column 3, and its total at row 11.
        /// </summary>
        private void AdjustTableFormulas()
        {
            if (changedTables != null && changedTables.Count > 0)
            {
                foreach (ITableRange tbl in changedTables.Values)
                {
                    int len = tbl.Columns.Count;
                    for (int i = 0; i < len; i++)
                    {
                        string dataFormula = tbl.Columns[i].Source.DataFormula;
                        if (!string.IsNullOrEmpty(dataFormula))
                        {
                            // When the header row is visible the first data row is one below
                            // FirstRowIndex; the column is the table column's offset plus
                            // FirstColumnIndex.
                            dataFormula = AdjustFormulaForPaste(dataFormula, tbl.HeaderRowVisible ? tbl.FirstRowIndex + 1 : tbl.FirstRowIndex, i + tbl.FirstColumnIndex, this.ReferenceStyle);
                            tbl.Columns[i].Source.DataFormula = dataFormula;
                        }
                        // Total formulas are adjusted only when the total row is hidden; a visible
                        // total row keeps its formula text as it is.
                        if (!tbl.TotalRowVisible)
                        {
                            string fmla = tbl.Columns[i].Source.TotalFormula;
                            if (!string.IsNullOrEmpty(fmla))
                            {
                                fmla = AdjustFormulaForPaste(fmla, tbl.LastRowIndex + 1, i + tbl.FirstColumnIndex, this.ReferenceStyle);
                                tbl.Columns[i].Source.TotalFormula = fmla;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the formula unchanged when there are no changed tables. Otherwise it delegates
        /// to the table clipboard-paste adjustment with the changed tables and the anchor cell; row
        /// or column formulas pass -1 for the unused index.
        /// </summary>
        private string AdjustFormulaForPaste(string fmla, int row, int column, ReferenceStyle referenceStyle)
        {
            if (changedTables == null || changedTables.Count == 0) return fmla;
            return ((ITableModelSupport)this).AdjustFormulaOnClipboardPaste(fmla, changedTables, null, row, column, referenceStyle);
        }
                /// <summary>
                /// Public entry point; the work is done by LoadFormulasInternal.
                /// </summary>
                public void LoadFormulas(bool recalculate)
        {
            LoadFormulasInternal(recalculate);
        }
        /// <summary>
        /// Turns saved formula texts into live formulas in three passes over row, column and cell
        /// formulas, then loads custom names and functions, and recalculates if asked.
        /// </summary>
        internal virtual void LoadFormulasInternal(bool recalculate, bool changeButNotDirty = true)
        {
            // A suspended load leaves every text store untouched, so a later call can still load
            // it.
            if (formulaLoadSuspended) return;
            bool oldIgnore = Parser.LocalSupport.ignoreLocalSupport;

            try
            {
                Parser.LocalSupport.ignoreLocalSupport = true;
                // Automatic calculation and the reference style are saved here and put back after
                // all passes.
                bool automatic = AutoCalculation;
                ReferenceStyle keepstyle = this.ReferenceStyle;

                isBatchUpdating = false;

                // Calculation is off and the notation is R1C1 for the whole load. Plain-string
                // texts below are therefore adjusted and parsed as R1C1, while FormulaEntry texts
                // pass their own saved style.
                AutoCalculation = false;
                this.ReferenceStyle = ReferenceStyle.R1C1;

                int row, column;
                // Row pass: visits each non-null index of RowFormulas2 in ascending order until
                // NextNonNullIndex returns -1.
                if (RowFormulas2 != null && !RowFormulas2.IsEmpty)
                {
                    row = -1;
                    RowFormulas2.NextNonNullIndex(ref row);
                    while (row != -1)
                    {
                        // Rows at or beyond the current RowCount are skipped, and their text stays
                        // in the store.
                        if (row < RowCount)
                        {
                            try
                            {
                                // A row is parsed again only when its expression is missing or is
                                // a #REF error; any other existing expression is kept and just its
                                // text is dropped.
                                bool retry = false;


                                FarPoint.CalcEngine.Expression expr = (FarPoint.CalcEngine.Expression)rowFormulas2[row];
                                if (expr == null)
                                {
                                    retry = true;
                                }
                                else if (expr is FarPoint.CalcEngine.ErrorExpression && ((FarPoint.CalcEngine.ErrorExpression)expr).ErrorValue == FarPoint.CalcEngine.CalcError.Reference)
                                {
                                     retry = true;
                                }
                                
                                if (retry)
                                {

                                    // A FormulaEntry passes its own reference style as the R1C1
                                    // flag together with three fixed options; a plain string uses
                                    // the simple SetFormula overload.
                                    if (RowFormulas2[row] is FormulaEntry)
                                    {
                                        FormulaEntry old = (FormulaEntry)RowFormulas2[row];
                                        string f = old.formula;
                                        f = AdjustFormulaForPaste(f, row, -1, old.referenceStyle);
                                        SetFormula(row, -1, f, old.referenceStyle == ReferenceStyle.R1C1, true, false, true);
                                    }
                                    else
                                    {
                                        string f = (string)RowFormulas2[row];
                                        f = AdjustFormulaForPaste(f, row, -1, this.ReferenceStyle);
                                        SetFormula(row, -1, f);
                                    }
                                }
                                // Reached only after SetFormula returns, so the text slot is
                                // cleared only for rows that loaded or already had a usable
                                // expression.
                                RowFormulas2[row] = null;
                            }
                            catch (InvalidExternalReferenceParseException)
                            {
                                SetRowExpression(row,new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference));
                            }
                            catch
                            {
                                ;
                            }
                        }
                        RowFormulas2.NextNonNullIndex(ref row);
                    }
                }
                // Column pass: mirrors the row pass with -1 as the row index, and skips columns at
                // or beyond ColumnCount.
                if (ColumnFormulas2 != null && !ColumnFormulas2.IsEmpty)
                {
                    column = -1;
                    ColumnFormulas2.NextNonNullIndex(ref column);
                    while (column != -1)
                    {
                        if (column < ColumnCount)
                        {
                            try
                            {
                                bool retry = false;
                                FarPoint.CalcEngine.Expression expr = (FarPoint.CalcEngine.Expression)columnFormulas2[column];

                                if (expr == null)
                                {
                                    retry = true;
                                }
                                else if (expr is FarPoint.CalcEngine.ErrorExpression && ((FarPoint.CalcEngine.ErrorExpression)expr).ErrorValue == FarPoint.CalcEngine.CalcError.Reference)
                                {
                                    retry = true;
                                }

                                if (retry)
                                {

                                    if (ColumnFormulas2[column] is FormulaEntry)
                                    {
                                        FormulaEntry old = (FormulaEntry)ColumnFormulas2[column];
                                        string f = old.formula;
                                        f = AdjustFormulaForPaste(f, -1, column, old.referenceStyle);
                                        SetFormula(-1, column, f, old.referenceStyle == ReferenceStyle.R1C1, true, false, true);
                                    }
                                    else
                                    {
                                        string f = (string)ColumnFormulas2[column];
                                        f = AdjustFormulaForPaste(f, -1, column, this.ReferenceStyle);
                                        SetFormula(-1, column, f);
                                    }
                                }
                                ColumnFormulas2[column] = null;
                            }
                            catch (InvalidExternalReferenceParseException)
                            {
                                SetColumnExpression(column,new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference));
                            }
                            catch
                            {
                                ;
                            }
                        }
                        ColumnFormulas2.NextNonNullIndex(ref column);
                    }
                }
                // Cell pass: walks each row that holds text and, within it, each column, using the
                // same retry rule with CellExpressions as the parsed store.
                if (cellFormulaTexts != null && cellFormulaTexts.DataRows > 0)
                {
                    row = -1;
                    row = cellFormulaTexts.GetNextRow(row);
                    while (row != -1)
                    {
                        column = -1;
                        column = cellFormulaTexts.GetNextColumnAtOrAfter(row, column);
                        while (column != -1)
                        {
                            // Cells outside the current RowCount or ColumnCount are skipped and
                            // keep their text.
                            if (row < RowCount && column < ColumnCount)
                            {
                                try
                                {
                                    bool retry = false;
                                    FarPoint.CalcEngine.Expression expr = (FarPoint.CalcEngine.Expression)CellExpressions[row,column];

                                    if (expr == null)
                                    {
                                        retry = true;
                                    }
                                    else if (expr is FarPoint.CalcEngine.ErrorExpression && ((FarPoint.CalcEngine.ErrorExpression)expr).ErrorValue == FarPoint.CalcEngine.CalcError.Reference)
                                    {
                                        retry = true;
                                    }

                                    if (retry)
                                    {

                                        if (cellFormulaTexts[row, column] is FormulaEntry)
                                        {
                                            FormulaEntry old = (FormulaEntry)cellFormulaTexts[row, column];
                                            string f = old.formula;
                                            f = AdjustFormulaForPaste(f, row,column,old.referenceStyle);
                                            SetFormula(row, column, f, old.referenceStyle == ReferenceStyle.R1C1, true, false, true);
                                        }
                                        else
                                        {
                                            string f = (string)cellFormulaTexts[row, column];
                                            f = AdjustFormulaForPaste(f, row, column, this.ReferenceStyle);

                                            SetFormula(row, column, f);
                                        }
                                    }
                                    // Cleared only after a successful SetFormula or when the cell
                                    // already had a usable expression; failures leave the text in
                                    // place.
                                    cellFormulaTexts[row, column] = null;
                                }
                                catch (InvalidExternalReferenceParseException)
                                {
                                    SetExpression(row, column, new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference));
                                }
                                catch
                                {
                                    ;
                                }
                            }
                            column = cellFormulaTexts.GetNextColumnAtOrAfter(row, column);
                        }
                        row = cellFormulaTexts.GetNextRow(row);
                    }
                }
                // Names and functions are loaded after all row, column and cell formulas and still
                // under R1C1 notation.
                LoadCustomNamesAndFunctions();
                //restore settings
                CalcSettingsStore.autoCalculate = automatic;
                // The reference style is restored with local support enabled, and the flag is
                // forced on again right after.
                Parser.LocalSupport.ignoreLocalSupport = false;
                this.ReferenceStyle = keepstyle;

                Parser.LocalSupport.ignoreLocalSupport = true;
                // Recalculation happens only on request, after all formulas and names are in
                // place.
                if (recalculate) this.Recalculate();

            }
            finally
            {
                Parser.LocalSupport.ignoreLocalSupport = oldIgnore;
            }
        }
        /// <summary>
        /// Registers saved custom functions, then custom names and model-scope names. Each name is
        /// defined from its text only when it has no expression yet or has a #REF error. The arrays
        /// are then compacted so that only entries that threw remain.
        /// </summary>
        private void LoadCustomNamesAndFunctions()
        {
            int index = 0;
            // Functions are registered in array order and the array is dropped, so a second call
            // adds none of them again.
            if (CustomFunctionInfos != null)
            {
                foreach (FarPoint.CalcEngine.FunctionInfo info in CustomFunctionInfos)
                {
                    AddCustomFunction(info);
                }
                CustomFunctionInfos = null;
            }

            // String-valued custom names. This branch is used only when the value array matches
            // the name array in length.
            if (CustomNames != null && customNameValues != null && CustomNames.Length == customNameValues.Length)
            {
                // Every non-empty name is registered first with no definition, at row 0, column 0,
                // so each name exists before any definition is parsed in the next loop.
                for (index = 0; index < CustomNames.Length; index++)
                {
                    if (CustomNames[index] != null && CustomNames[index].Length > 0)
                    {
                        AddCustomName(CustomNames[index], (string)null, 0, 0);
                    }
                }

                // Defines each name from its saved text when GetCustomName returns null or a #REF
                // error.
                for (index = 0; index < CustomNames.Length; index++)
                {
                    if (CustomNames[index] != null && CustomNames[index].Length > 0)
                    {

                        try
                        {
                            bool retry = false;
                            FarPoint.CalcEngine.Expression expr = GetCustomName(CustomNames[index]);

                            if (expr == null)
                            {
                                retry = true;
                            }
                            else if (expr is FarPoint.CalcEngine.ErrorExpression && ((FarPoint.CalcEngine.ErrorExpression)expr).ErrorValue == FarPoint.CalcEngine.CalcError.Reference)
                            {
                                retry = true;
                            }
                            if (retry)
                            {
                                // Saved binding row and column are used when both index lists
                                // exist; otherwise the name is bound at 0, 0.
                                if (CustomNameRowIndexes == null || CustomNameColumnIndexes == null)
                                {
                                    AddCustomName(CustomNames[index], customNameValues[index], 0, 0);
                                }
                                else
                                {
                                    int rowBinding = CustomNameRowIndexes[index];
                                    int columnBinding = CustomNameColumnIndexes[index];
                                    AddCustomName(CustomNames[index], customNameValues[index], rowBinding, columnBinding);
                                }
                                // A comment is applied only when the comment array matches the
                                // name array in length.
                                if (customNameComments != null && customNameComments.Length == CustomNames.Length)
                                {
                                    SetCustomNameComment(CustomNames[index], customNameComments[index]);
                                }
                            }
                            // Clearing both slots marks the name as loaded; the compaction step
                            // below drops cleared entries.
                            CustomNames[index] = null;
                            customNameValues[index] = null;
                        }
                        catch (InvalidExternalReferenceParseException)
                        {
                            AddCustomName(CustomNames[index], (FarPoint.CalcEngine.Expression)new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference));
                            if (customNameComments != null && customNameComments.Length == CustomNames.Length)
                            {
                                SetCustomNameComment(CustomNames[index], customNameComments[index]);
                            }
                        }
                        catch
                        {
                            ;
                        }

                    }
                }
                CustomNameRowIndexes = null;
                CustomNameColumnIndexes = null;
            }
            else if (CustomNames != null && customNameObjects != null && CustomNames.Length == customNameObjects.Length)
            {
                for (index = 0; index < CustomNames.Length; index++)
                {
                    if (CustomNames[index] != null && CustomNames[index].Length > 0)
                    {
                        AddCustomName(CustomNames[index], (string)null, 0, 0);
                    }
                }
                for (index = 0; index < CustomNames.Length; index++)
                {
                    if (CustomNames[index] != null && CustomNames[index].Length > 0)
                    {
                        try
                        {
                            bool retry = false;
                            FarPoint.CalcEngine.Expression expr = GetCustomName(CustomNames[index]);
                            if (expr == null)
                            {
                                retry = true;
                            }
                            else if (expr is FarPoint.CalcEngine.ErrorExpression && ((FarPoint.CalcEngine.ErrorExpression)expr).ErrorValue == FarPoint.CalcEngine.CalcError.Reference)
                            {
                                retry = true;
                            }
                            if (retry)
                            {
                                AddCustomName(CustomNames[index], (string)customNameObjects[index], 0, 0);
                                if (customNameComments != null && CustomNames.Length == customNameComments.Length)
                                {
                                    SetCustomNameComment(CustomNames[index], customNameComments[index]);
                                }
                            }
                            CustomNames[index] = null;
                            customNameObjects[index] = null;
                        }
                        catch (InvalidExternalReferenceParseException)
                        {
                            AddCustomName(CustomNames[index], (FarPoint.CalcEngine.Expression)new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference));
                            if (customNameComments != null && CustomNames.Length == customNameComments.Length)
                            {
                                SetCustomNameComment(CustomNames[index], customNameComments[index]);
                            }
                        }
                        catch
                        {
                            ;
                        }

                    }
                }
            }
            // Compaction: names still set at this point are the ones whose load threw. Example:
            // three names where the second throws leave one-element name, value and comment
            // arrays.
            System.Collections.ArrayList tempNames = new System.Collections.ArrayList();
            System.Collections.ArrayList tempValues = new System.Collections.ArrayList();
            System.Collections.ArrayList tempObjValues = new System.Collections.ArrayList();
            System.Collections.ArrayList tempComments = new System.Collections.ArrayList();
            if (CustomNames != null && customNameValues != null && CustomNames.Length == customNameValues.Length)
            {
                for (index = 0; index < CustomNames.Length; index++)
                {
                    if (CustomNames[index] != null)
                    {
                        tempNames.Add(CustomNames[index]);
                        tempValues.Add(customNameValues[index]);
                        if (customNameComments != null && CustomNames.Length == customNameComments.Length)
                        {
                            tempComments.Add(customNameComments[index]);
                        }
                        else
                        {
                            // When the comment array does not match the names, each kept entry
                            // gets an empty comment so the three arrays stay the same length.
                            tempComments.Add(string.Empty);
                        }
                    }
                }
                // With no entries left, all three arrays stay null.
                CustomNames = null;
                customNameValues = null;
                customNameComments = null;
                if (tempNames.Count > 0)
                {
                    CustomNames = (string[])tempNames.ToArray(typeof(string));
                    customNameValues = (string[])tempValues.ToArray(typeof(string));
                    customNameComments = (string[])tempComments.ToArray(typeof(string));
                }
            }
            else if (CustomNames != null && customNameObjects != null && CustomNames.Length == customNameObjects.Length)
            {
                for (index = 0; index < CustomNames.Length; index++)
                {
                    if (CustomNames[index] != null)
                    {
                        tempNames.Add(CustomNames[index]);
                        tempObjValues.Add(customNameObjects[index]);
                        if (customNameComments != null && CustomNames.Length == customNameComments.Length)
                        {
                            tempComments.Add(customNameComments[index]);
                        }
                        else
                        {
                            tempComments.Add(string.Empty);
                        }
                    }
                }
                CustomNames = null;
                customNameObjects = null;
                customNameComments = null;
                if (tempNames.Count > 0)
                {
                    CustomNames = (string[])tempNames.ToArray(typeof(string));
                    customNameObjects = tempObjValues.ToArray();
                    customNameComments = (string[])tempComments.ToArray(typeof(string));
                }
            }
            // Model-scope names follow the same two-loop scheme through the model-scope add and
            // get calls.
            if (ModelNameList != null && ModelScopeValues != null && ModelNameList.Length == ModelScopeValues.Length)
            {
                for (index = 0; index < ModelNameList.Length; index++)
                {
                    if (ModelNameList[index] != null && ModelNameList[index].Length > 0)
                    {
                        // In this string-valued branch the first registration passes an empty
                        // comment; the object-valued branch below passes the saved comment at
                        // once.
                        AddModelScopeCustomName(ModelNameList[index], (string)null, 0, 0, "");
                    }
                }

                for (index = 0; index < ModelNameList.Length; index++)
                {
                    if (ModelNameList[index] != null && ModelNameList[index].Length > 0)
                    {
                        try
                        {
                            bool retry = false;
                            FarPoint.CalcEngine.Expression expr = GetModelScopeCustomName(ModelNameList[index]);

                            if (expr == null)
                            {
                                retry = true;
                            }
                            else if (expr is FarPoint.CalcEngine.ErrorExpression && ((FarPoint.CalcEngine.ErrorExpression)expr).ErrorValue == FarPoint.CalcEngine.CalcError.Reference)
                            {
                                retry = true;
                            }
                            if (retry)
                            {
                                // Saved scope bindings are used when both index lists exist;
                                // otherwise the name is bound at 0, 0. In both cases the saved
                                // comment is passed directly.
                                if (ModelScopeColumnIndexes == null || ModelScopeRowIndexes == null)
                                {
                                    AddModelScopeCustomName(ModelNameList[index], ModelScopeValues[index], 0, 0, ModelCommentList[index]);
                                }
                                else
                                {
                                    int modelRowBinding = ModelScopeRowIndexes[index];
                                    int modelColumnBinding = ModelScopeColumnIndexes[index];
                                    AddModelScopeCustomName(ModelNameList[index], ModelScopeValues[index], modelRowBinding, modelColumnBinding, ModelCommentList[index]);
                                }
                            }
                            ModelNameList[index] = null;
                            ModelScopeValues[index] = null;

                        }
                        catch (InvalidExternalReferenceParseException)
                        {
                            // An unparsable external reference defines the model-scope name as a
                            // #REF error with its comment; the slot stays set.
                            AddModelScopeCustomName(ModelNameList[index], (FarPoint.CalcEngine.Expression)new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference), ModelCommentList[index]);
                        }
                        catch
                        {
                            ;
                        }

                    }
                }
                // The scope index lists are dropped only in the string-valued branch.
                ModelScopeRowIndexes = null;
                ModelScopeColumnIndexes = null;
            }
            else if (ModelNameList != null && ModelScopeObjects != null && ModelNameList.Length == ModelScopeObjects.Length)
            {
                for (index = 0; index < ModelNameList.Length; index++)
                {
                    if (ModelNameList[index] != null && ModelNameList[index].Length > 0)
                    {
                        AddModelScopeCustomName(ModelNameList[index], (string)null, 0, 0, ModelCommentList[index]);
                    }
                }
                for (index = 0; index < ModelNameList.Length; index++)
                {
                    if (ModelNameList[index] != null && ModelNameList[index].Length > 0)
                    {
                        try
                        {
                            bool retry = false;
                            FarPoint.CalcEngine.Expression expr = GetModelScopeCustomName(ModelNameList[index]);
                            if (expr == null)
                            {
                                retry = true;
                            }
                            else if (expr is FarPoint.CalcEngine.ErrorExpression && ((FarPoint.CalcEngine.ErrorExpression)expr).ErrorValue == FarPoint.CalcEngine.CalcError.Reference)
                            {
                                retry = true;
                            }
                            if (retry)
                            {
                                AddModelScopeCustomName(ModelNameList[index], (string)ModelScopeObjects[index], 0, 0, ModelCommentList[index]);
                            }
                            ModelNameList[index] = null;
                            ModelScopeObjects[index] = null;
                        }
                        catch (InvalidExternalReferenceParseException)
                        {
                            AddModelScopeCustomName(ModelNameList[index], (FarPoint.CalcEngine.Expression)new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference), ModelCommentList[index]);
                        }
                        catch
                        {
                            ;
                        }
                    }
                }
            }
            tempNames = new System.Collections.ArrayList();
            tempValues = new System.Collections.ArrayList();
            tempObjValues = new System.Collections.ArrayList();
            tempComments = new System.Collections.ArrayList();
            // Compaction here also requires a comment list matching the names in length; otherwise
            // the model-scope arrays are left as they are.
            if (ModelNameList != null && ModelScopeValues != null && ModelNameList.Length == ModelScopeValues.Length && ModelCommentList != null && ModelCommentList.Length == ModelNameList.Length)
            {
                for (index = 0; index < ModelNameList.Length; index++)
                {
                    if (ModelNameList[index] != null)
                    {
                        tempNames.Add(ModelNameList[index]);
                        tempValues.Add(ModelScopeValues[index]);
                        tempComments.Add(ModelCommentList[index]);
                    }
                }
                // With no entries left, the name, value and comment arrays all stay null.
                ModelNameList = null;
                ModelScopeValues = null;
                ModelCommentList = null;
                if (tempNames.Count > 0)
                {
                    ModelNameList = (string[])tempNames.ToArray(typeof(string));
                    ModelScopeValues = (string[])tempValues.ToArray(typeof(string));
                    ModelCommentList = (string[])tempComments.ToArray(typeof(string));
                }
            }
            else if (ModelNameList != null && ModelScopeObjects != null && ModelNameList.Length == ModelScopeObjects.Length && ModelCommentList != null && ModelCommentList.Length == ModelNameList.Length)
            {
                for (index = 0; index < ModelNameList.Length; index++)
                {
                    if (ModelNameList[index] != null)
                    {
                        tempNames.Add(ModelNameList[index]);
                        tempObjValues.Add(ModelScopeObjects[index]);
                        tempComments.Add(ModelCommentList[index]);
                    }
                }
                ModelNameList = null;
                ModelScopeObjects = null;
                ModelCommentList = null;
                if (tempNames.Count > 0)
                {
                    ModelNameList = (string[])tempNames.ToArray(typeof(string));
                    ModelScopeObjects = tempObjValues.ToArray();
                    ModelCommentList = (string[])tempComments.ToArray(typeof(string));
                }
            }
        }
    }
    #endregion

}
