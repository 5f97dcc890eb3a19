/*
 * Holds a sheet's cell data in sparse stores and turns formulas and names read back as text into
 * parsed expressions. The serialization constructor reads counts, calculation settings, sparse
 * stores and name arrays, and accepts several format versions. It parks formulas as text in
 * cellFormulas, rowFormulas2 and columnFormulas3, and names in parallel key/value arrays, leaving
 * the parsed-expression stores empty. LoadFormulasInternal then parses each pending entry with
 * auto calculation off and R1C1 active, rewriting table formulas through changedTables, and
 * finishes with RestoreDeferredNames. Entries that load are cleared, while entries that throw stay
 * pending for a later call. ResetTableState parses the consumers' pending formulas, rewrites table
 * column formulas, and clears changedTables.
 */
using FarPoint.CalcEngine;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System;

namespace FarPoint.Win.Spread.Model
{
	[Serializable()]
	public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, global::IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, global::ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, global::IFormulaParser, IDataSourceSupport1, FarPoint.Win.Spread.Model.IReceiveRowsVisibleStateChangedNotificationSupport, global::IUnionChangeTracker
	{
		internal Parser CalcParser;
		private bool excludeTags;
		private bool excludeNotes;
		private bool excludeErrorText;
		private bool notRecalculateDependents;
		/// <summary>
		/// Row count saved and read by the serialization constructor; it sizes every store that the
		/// constructor creates or rebuilds.
		/// </summary>
		private int rowCount2;
		/// <summary>
		/// Column count saved and read by the serialization constructor; it sizes every store that
		/// the constructor creates or rebuilds.
		/// </summary>
		private int columnCount2;
		internal SparseMatrix cellValues;
		/// <summary>
		/// Parsed cell expressions; LoadFormulasInternal reads each slot as an Expression to decide
		/// whether the pending text in cellFormulas must still be parsed.
		/// </summary>
		internal SparseMatrix cellFormulas2;
		internal SparseMatrix cellNotes;
		internal SparseMatrix cellErrorTexts;
		internal SparseArray2 rowErrorTexts;
		internal SparseMatrix cellTags;
		/// <summary>
		/// Parsed row expressions, paired index by index with the pending row text in rowFormulas2.
		/// </summary>
		internal SparseArray2 rowFormulas3;
		/// <summary>
		/// Parsed column expressions, paired index by index with the pending column text in
		/// columnFormulas3.
		/// </summary>
		internal SparseArray2 columnFormulas2;
		internal SparseArray2 aggregationTypes;
		private IChildModelSupport parentModel;
		internal object dataSource;
		internal string dataMember;
		private Type elementType;
		private bool elementNeedsConversion;
		/// <summary>
		/// Pending row formulas awaiting load, each either a plain string or a FormulaEntry
		/// carrying its own reference style; LoadFormulasInternal clears the entries it loads.
		/// </summary>
		internal SparseArray2 rowFormulas2;
		/// <summary>
		/// Pending column formulas, in the same form as rowFormulas2 and cleared the same way.
		/// </summary>
		internal SparseArray2 columnFormulas3;
		/// <summary>
		/// Pending cell formulas as strings or FormulaEntry objects; LoadFormulasInternal clears
		/// each one it loads, and SetNullLoadCellFormula clears one directly.
		/// </summary>
		internal SparseMatrix cellFormulas;
		/// <summary>
		/// Names awaiting restore, kept in step with either aliasNames (expression text) or
		/// customNameValues (objects cast to string), and with customNameComments, customNameRows
		/// and customNameColumns.
		/// </summary>
		internal string[] customNameKeys;
		internal string[] aliasNames;
		internal object[] customNameValues;
		internal FunctionInfo[] customFunctions;
		/// <summary>
		/// Counts the storage events the serialization constructor subscribes OnCellStorageChanged
		/// to; it is reset to zero first and incremented once per store that was read.
		/// </summary>
		private int handlerCount;
		/// <summary>
		/// Base rows for the pending custom names, indexed like customNameKeys;
		/// RestoreDeferredNames uses them only while customNameColumns is also set.
		/// </summary>
		internal System.Collections.Generic.List<int> customNameRows;
		internal System.Collections.Generic.List<int> customNameColumns;
		internal string[] customNameComments;
		/// <summary>
		/// Model-scope names awaiting restore, kept in step with modelExpressionValues or
		/// modelNameValues and with modelNameComments.
		/// </summary>
		internal string[] modelNameKeys;
		internal string[] modelExpressionValues;
		/// <summary>
		/// Base rows for pending model-scope names, indexed like modelNameKeys.
		/// </summary>
		internal System.Collections.Generic.List<int> modelNameRows;
		/// <summary>
		/// Indexed like modelNameKeys; RestoreDeferredNames passes each element as the column
		/// argument of AddModelScopeCustomName.
		/// </summary>
		internal System.Collections.Generic.List<int> PendingRows;
		internal string[] modelNameComments;
		internal object[] modelNameValues;
		private const int FormatVersion = 7;
		/// <summary>
		/// Table ranges keyed by string; while this is null or empty, AdjustTableFormula hands
		/// every formula back unchanged.
		/// </summary>
		private Dictionary<string, ITableRange> changedTables;
		private bool suppressChangeEvents;
		internal bool SuspendChangeEvents;
		private bool isAddingRow;
		private bool alwaysRecalculate;
		private int parentRowIndex;
		private string parentRelationName;
		private int cachedItemCount;
		private System.Data.DataView dataView;
		/// <summary>
		/// Event delegates are marked NonSerialized so subscribers are not written out with the
		/// model; after deserialization they are null until handlers are attached again.
		/// </summary>
		[NonSerialized]
		private PropertyChangingEventHandler propertyChangingHandler;
		private PropertyDescriptorCollection cachedProperties;
		[NonSerialized]
		private DataModelCellErrorTextEventHandler cellErrorTextHandler;
		[NonSerialized]
		private DataModelRowErrorTextEventHandler rowErrorTextHandler;
		/// <summary>
		/// While true, LoadFormulasInternal returns at once and leaves every pending formula and
		/// name in place.
		/// </summary>
		private bool formulaLoadPaused;
		[NonSerialized]
		private EventHandler changedHandler;
		private bool isDisposed;
		[NonSerialized]
		private EventHandler calculationsUnsharedHandler;
		[NonSerialized]
		private EventHandler columnsChangedHandler;
		[NonSerialized]
		private PropertyChangingEventHandler nameChangingHandler;
		[NonSerialized]
		internal bool deferFire;
		[NonSerialized]
		internal bool firingPendingChanges;
		[NonSerialized]
		internal bool collectFire;
		private bool ignorePositionChange;
		private bool bypassDataView;
		private bool isSerializing;
		internal SparseArray2 columnBindings;
		private DependencyTracker ChangeTracker;
		private System.Collections.Generic.List<int> pendingRowIndexes;
		private bool isSuspended;
		[NonSerialized]
		private AggregateEventHandler aggregateHandler;
		[NonSerialized]
		private CustomNameEventHandle customNameHandler;
		[NonSerialized]
		private ReferenceStyleEventHandle referenceStyleHandler;
		private bool isFormulaParsing;
		private bool allowHeaderEdit;
		private ITableRangeManager tableRangeManager;

        /// <summary>
        /// Public entry that forwards to the virtual PreviousNonEmptyRowInternal so subclasses can
        /// change the search.
        /// </summary>
        public int PreviousNonEmptyRow(int row, ExcludeContents excludeContents)
        {
            return PreviousNonEmptyRowInternal(row, excludeContents);
        }

        /// <summary>
        /// Applies the given exclusions only for one call of the bool overload; the value returned
        /// by the first swap is handed back in the finally block, so the earlier settings return
        /// even if the search throws.
        /// </summary>
        internal virtual int PreviousNonEmptyRowInternal(int row, ExcludeContents excludeContents)
        {
            ExcludeContents excludes = SwapExcludeContents(excludeContents);
            int nextRow = -1;
            try
            {
                nextRow = PreviousNonEmptyRow(row, false);
            }
            finally
            {
                SwapExcludeContents(excludes);
            }
            return nextRow;
        }

        /// <summary>
        /// Public entry that forwards to the virtual NextNonEmptyRowInternal so subclasses can
        /// change the search.
        /// </summary>
        public int NextNonEmptyRow(int row, ExcludeContents excludeContents)
        {
            return NextNonEmptyRowInternal(row, excludeContents);
        }

        /// <summary>
        /// Mirrors PreviousNonEmptyRowInternal: the exclusions apply only for one call of the bool
        /// overload, and the settings in force before the call are put back in the finally block.
        /// </summary>
        internal virtual int NextNonEmptyRowInternal(int row, ExcludeContents excludeContents)
        {
            int nextRow = -1;
            ExcludeContents excludes = SwapExcludeContents(excludeContents);
            try
            {
                nextRow = NextNonEmptyRow(row, false);
            }
            finally
            {
                SwapExcludeContents(excludes);
            }
            return nextRow;
        }



        /// <summary>
        /// Plain accessor over notRecalculateDependents with no side effects on set.
        /// </summary>
        internal virtual bool NotRecalculateDependentFormulas
        {
            get
            {
                return notRecalculateDependents;
            }
            set
            {
                notRecalculateDependents = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="FarPoint.Win.Spread.Model.DefaultSheetDataModel"/> 
        /// class with zero rows and zero columns.
        /// </summary>
        public DefaultSheetDataModel()
            : this(0, 0)
        {
        }

        /// <summary>
        /// Clears one pending cell formula so LoadFormulasInternal will skip it. When cellFormulas
        /// is null or the row or column lies past its size, the call does nothing.
        /// </summary>
        internal virtual void SetNullLoadCellFormula(int row, int column)
        {
            if ((cellFormulas != null) && (cellFormulas.Rows > row) && (cellFormulas.Columns > column))
            {
                cellFormulas[row, column] = null;
            }

        }

        /// <summary>
        /// Write-only hook for the table ranges that AdjustTableFormula uses; set it before
        /// LoadFormulas for table formulas to be rewritten, and note that ResetTableState sets it
        /// back to null.
        /// </summary>
        internal virtual Dictionary<string, ITableRange> changedTablesList { set { changedTables = value; } }



        /// <summary>
        /// Both tables compare keys case-insensitively under the current culture, so "Total" and
        /// "TOTAL" share one entry.
        /// </summary>
        internal System.Collections.Hashtable modelNameTable = new System.Collections.Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
        internal System.Collections.Hashtable nameCommentTable = new System.Collections.Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
        /// <summary>
        /// -1 is the initial value and the value the serialization constructor uses when the stream
        /// has no UnBoundNewRowIndex entry.
        /// </summary>
        private int unboundNewRowIndex = -1;
        internal bool isCalculating = true;
        internal CalcSettings calcContext = new CalcSettings();
        private String name = "";
        private bool changeRangeUnioned = true;
        [NonSerialized]
        internal Dictionary<SheetDataModelEventType, CellRange> eventRanges = new Dictionary<SheetDataModelEventType, CellRange>(Enum.GetValues(typeof(SheetDataModelEventType)).Length);
        private bool autoGenerateColumns = true;
        internal System.Collections.ArrayList rowIndexes = new System.Collections.ArrayList();
        internal Dictionary<IExpressionConsumer, FormulaManager> expressionConsumers = new Dictionary<IExpressionConsumer, FormulaManager>();
        /// <summary>
        /// Index stores are sized to int.MaxValue in each dimension so any row or column index
        /// fits; being sparse, they hold only the used entries.
        /// </summary>
        private SparseMatrix formulaCellIndex = new SparseMatrix(0x7fffffff, 0x7fffffff);
        private SparseArray2 rowFormulaIndex = new SparseArray2(0x7fffffff);
        private SparseArray2 columnFormulaIndex = new SparseArray2(0x7fffffff);
        private List<NameKey> activeNameKeys = new List<NameKey>();
        private List<NameKey> activeNames = new List<NameKey>();
        private bool commitEditsImmediately = true;
        private bool excludeFormulas = true;
        private Dictionary<ITableDataColumn, TableColumnExpressionConsumer> columnConsumers = new Dictionary<ITableDataColumn, TableColumnExpressionConsumer>();
        private Dictionary<ITableDataColumn, TableColumnExpressionConsumer> columnConsumersCopy = new Dictionary<ITableDataColumn, TableColumnExpressionConsumer>();

        int IUnboundRowAddNewRowSupport.UnBoundNewRowIndex
        {
            get
            {
                return unboundNewRowIndex;
            }
            set
            {
                unboundNewRowIndex = value;
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultSheetDataModel"/> class with specified number of rows and columns.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        public DefaultSheetDataModel(int rowCount, int columnCount)
        {
            // All storage allocation for the requested size is left to InitializeGrids.
            InitializeGrids(rowCount, columnCount);
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="FarPoint.Win.Spread.Model.DefaultSheetDataModel"/> 
        /// class with the specified 
        /// serialization and context information.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected DefaultSheetDataModel(SerializationInfo info, StreamingContext context)
        {
            // The static LocalSupport flag is shared by every parser; it is saved, forced to true
            // for the whole read and restored in the finally block, so the value seen afterwards
            // is the same as before, even when reading throws.
            bool oldIgnoreLocalSupport = Parser.LocalSupport.ignoreLocalSupport;
            Parser.LocalSupport.ignoreLocalSupport = true;
            try
            {
                // Starts from the current style, but the stream value read below replaces it, and
                // it is only applied near the end of the constructor.
                ReferenceStyle aaReferenceStyle = calcContext.ActiveReferenceStyle;
                handlerCount = 0;
                // The saved version selects optional entries: above 2 UnBoundNewRowIndex, above 3
                // parentModel, above 4 model names, comments and error texts, above 5
                // unionedChangeCellRange.
                int version = info.GetInt32("DefaultSheetDataModel_saveVersion");
                // A stream without a Name entry leaves the name as its empty initial value.
                try { name = info.GetString("Name"); } catch (SerializationException) { }
                rowCount2 = info.GetInt32("rowCount");
                columnCount2 = info.GetInt32("columnCount");
                calcContext.AutoRecalc = info.GetBoolean("autoCalculation");
                autoGenerateColumns = info.GetBoolean("autoGenerateColumns");
                parentRowIndex = info.GetInt32("parentRowIndex");
                parentRelationName = info.GetString("parentRelationName");
                if (version > 3)
                {
                    try { parentModel = (IChildModelSupport)info.GetValue("parentModel", typeof(IChildModelSupport)); } catch (SerializationException) { }
                }
                if (version > 2)
                {
                    try { unboundNewRowIndex = info.GetInt32("UnBoundNewRowIndex"); } catch (SerializationException) { unboundNewRowIndex = -1; }
                }
                dataSource = info.GetValue("dataSource", typeof(object));
                dataMember = info.GetString("dataMember");
                elementType = (Type)info.GetValue("itemType", typeof(Type));
                // elementNeedsConversion is derived from the deserialized element type through
                // IsNullableType rather than read from the stream.
                elementNeedsConversion = IsNullableType(elementType);
                aaReferenceStyle = (ReferenceStyle)info.GetValue("referenceStyle", typeof(ReferenceStyle));
                calcContext.EnableIteration = info.GetBoolean("iteration");
                calcContext.MaxIterations = info.GetInt32("maximumIterations");
                calcContext.MaximumChange2 = info.GetDouble("maximumChange");
                // Every pending formula and name store starts at null so that an entry that fails
                // to read stays null, which the null checks later in this constructor and in
                // LoadFormulasInternal and RestoreDeferredNames rely on.
                cellFormulas = null;
                rowFormulas2 = null;
                columnFormulas3 = null;
                customNameKeys = null;
                aliasNames = null;
                customNameValues = null;
                customNameComments = null;
                modelNameKeys = null;
                modelExpressionValues = null;
                modelNameValues = null;
                modelNameComments = null;
                PendingRows = null;
                modelNameRows = null;
                customNameColumns = null;
                customNameRows = null;
                // First tries the sparse-store form; when any read throws SerializationException
                // it rereads every entry as plain arrays and wraps them in stores sized by the
                // saved counts. If that also fails, entries read before the failure keep their
                // values and the rest stay null.
                try
                {
                    columnBindings = (SparseArray2)info.GetValue("columnBindings", typeof(SparseArray2));
                    columnFormulas3 = (SparseArray2)info.GetValue("columnFormulas", typeof(SparseArray2));
                    rowFormulas2 = (SparseArray2)info.GetValue("rowFormulas", typeof(SparseArray2));
                    cellValues = (SparseMatrix)info.GetValue("cellValues", typeof(SparseMatrix));
                    cellFormulas = (SparseMatrix)info.GetValue("cellFormulas", typeof(SparseMatrix));
                    cellNotes = (SparseMatrix)info.GetValue("cellNotes", typeof(SparseMatrix));
                    cellTags = (SparseMatrix)info.GetValue("cellTags", typeof(SparseMatrix));
                }
                catch (SerializationException)
                {
                    try
                    {
                        // Columns use columnCount2 and cells use rowCount2 by columnCount2,
                        // matching the sizes the stores had when saved.
                        columnBindings = new SparseArray2(columnCount2,
                            (Array)info.GetValue("columnBindings", typeof(System.Object[])));
                        columnFormulas3 = new SparseArray2(columnCount2,
                            (Array)info.GetValue("columnFormulas", typeof(System.Object[])));
                        // rowFormulas2 is sized here with rowCount2; the
                        // row-formula loop in LoadFormulasInternal still bounds each index by
                        // RowCount.
                        rowFormulas2 = new SparseArray2(rowCount2,
                            (Array)info.GetValue("rowFormulas", typeof(System.Object[])));
                        cellValues = new SparseMatrix(rowCount2, columnCount2,
                            (Object[,])info.GetValue("cellValues", typeof(System.Object[,])));
                        cellFormulas = new SparseMatrix(rowCount2, columnCount2,
                            (Object[,])info.GetValue("cellFormulas", typeof(System.Object[,])));
                        cellNotes = new SparseMatrix(rowCount2, columnCount2,
                            (Object[,])info.GetValue("cellNotes", typeof(System.Object[,])));
                        cellTags = new SparseMatrix(rowCount2, columnCount2,
                            (Object[,])info.GetValue("cellTags", typeof(System.Object[,])));
                    }
                    catch (SerializationException)
                    {
                    }
                }
                // Stores that failed to read are replaced by empty ones of the saved size, with no
                // handler; stores that were read get OnCellStorageChanged attached and are counted
                // in handlerCount.
                if (columnBindings == null)
                {
                    columnBindings = new SparseArray2(columnCount2);
                }
                else
                {
                    columnBindings.Changed += new EventHandler(OnCellStorageChanged);
                    handlerCount++;
                }
                if (cellValues == null)
                {
                    cellValues = new SparseMatrix(rowCount2, columnCount2);
                }
                else
                {
                    cellValues.DataReady += new EventHandler(OnCellStorageChanged);
                    handlerCount++;
                }
                if (cellNotes == null)
                {
                    cellNotes = new SparseMatrix(rowCount2, columnCount2);
                }
                else
                {
                    cellNotes.DataReady += new EventHandler(OnCellStorageChanged);
                    handlerCount++;
                }
                if (cellTags == null)
                {
                    cellTags = new SparseMatrix(rowCount2, columnCount2);
                }
                else
                {
                    cellTags.DataReady += new EventHandler(OnCellStorageChanged);
                    handlerCount++;
                }
                // Pending formula stores stay null when absent; LoadFormulasInternal checks for
                // null before walking them.
                if (rowFormulas2 != null)
                {
                    // The one-dimensional stores raise Changed while the SparseMatrix stores use
                    // DataReady, so each type gets its own event here.
                    rowFormulas2.Changed += new EventHandler(OnCellStorageChanged); handlerCount++;
                }
                if (columnFormulas3 != null)
                {
                    columnFormulas3.Changed += new EventHandler(OnCellStorageChanged);
                    handlerCount++;
                }
                if (cellFormulas != null)
                {
                    cellFormulas.DataReady += new EventHandler(OnCellStorageChanged);
                    handlerCount++;
                }
                // rowIndexes, customFunctions and the custom name keys replace whatever the field
                // initializers set, and may end up null if the stream stored null.
                rowIndexes = (System.Collections.ArrayList)info.GetValue("rowIndexes", typeof(System.Collections.ArrayList));
                customFunctions = (FunctionInfo[])info.GetValue("customFunctions", typeof(FunctionInfo[]));
                customNameKeys = (String[])info.GetValue("names", typeof(String[]));

                if (version > 4)
                {
                    // Model-scope names and their comments exist only from version 5 onward; in
                    // older streams these arrays stay null and RestoreDeferredNames skips them.
                    modelNameKeys = (String[])info.GetValue("modelNames", typeof(String[]));
                    modelNameComments = (String[])info.GetValue("modelComments", typeof(String[]));
                    customNameComments = (String[])info.GetValue("comments", typeof(String[]));

                    // modelValues can hold a string[] of expression text or an object[] of values.
                    // Because a string[] is also an object[], the string[] test must run first;
                    // any other type leaves both arrays null.
                    var temPVal = info.GetValue("modelValues", typeof(object));
                    var tempModelValues = temPVal as string[];
                    if (tempModelValues != null)
                    {
                        modelExpressionValues = tempModelValues;

                    }
                    else
                    {
                        var temp = temPVal as Object[];
                        if (temp != null)
                        {
                            modelNameValues = temp;
                        }
                    }

                    // Error text stores are read only from version 5; the null checks further down
                    // create empty ones otherwise.
                    cellErrorTexts = (SparseMatrix)info.GetValue("cellErrorTexts", typeof(SparseMatrix));
                    rowErrorTexts = (SparseArray2)info.GetValue("rowErrorTexts", typeof(SparseArray2));
                }
                // Same two-form rule as modelValues: a string[] fills aliasNames, another object[]
                // fills customNameValues, and only one of them is set.
                var tempValue = info.GetValue("values", typeof(object));
                var tempValues = tempValue as string[];
                if (tempValues != null)
                {
                    aliasNames = tempValues;

                }
                else
                {
                    var temp = tempValue as Object[];
                    if (temp != null)
                    {
                        customNameValues = temp;
                    }
                }
                // Function, named-formula and sheet-name tables are rebuilt empty with
                // case-insensitive current-culture keys; they are not part of the stream.
                var comparer = StringComparer.Create(CultureInfo.CurrentCulture, true);
                calcContext.functions = new System.Collections.Hashtable(comparer);
                calcContext.NamedFormulas = new System.Collections.Hashtable(comparer);
                calcContext.sheetNames = new System.Collections.Hashtable(comparer);
                // The parsed-expression stores start empty, so until LoadFormulas runs every
                // pending formula counts as not yet loaded.
                rowFormulas3 = new SparseArray2(rowCount2);
                columnFormulas2 = new SparseArray2(columnCount2);
                cellFormulas2 = new SparseMatrix(rowCount2, columnCount2);
                // Streams older than version 5, or failed reads, leave the error text stores null,
                // so empty ones of the saved size are made here.
                if (cellErrorTexts == null) cellErrorTexts = new SparseMatrix(rowCount2, columnCount2);
                if (rowErrorTexts == null) rowErrorTexts = new SparseArray2(rowCount2);

                // Assigning R1C1 first makes the next assignment a real change whenever the saved
                // style differs from R1C1.
                calcContext.ActiveReferenceStyle = ReferenceStyle.R1C1;
                calcContext.ActiveReferenceStyle = aaReferenceStyle;
                // Registration and the data view call come after every store exists, since they
                // follow all the reads above.
                calcContext.RegisterSheet(this);
                GetDataView();
                if (version > 5)
                {
                    // Older streams keep the field's initial value of true.
                    UnionedChangeCellRange = info.GetBoolean("unionedChangeCellRange");
                }
            }
            finally { Parser.LocalSupport.ignoreLocalSupport = oldIgnoreLocalSupport; }
        }

        /// <summary>
        /// The body is empty, so the storage subscriptions made in the constructor trigger no work.
        /// </summary>
        private void OnCellStorageChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Parses the pending formulas of each expression consumer, then rewrites table column
        /// formulas while changedTables is still set; clearing it last makes later
        /// AdjustTableFormula calls pass formulas through unchanged.
        /// </summary>
        internal virtual void ResetTableState()
        {
            if (expressionConsumers != null)
            {
                foreach (FormulaManager item in expressionConsumers.Values)
                {
                    item.ParsePendingFormulas();
                }
            }

            UpdateTableFormulas();
            changedTables = null;
        }

        /// <summary>
        /// For each changed table, every column's data formula is re-anchored at the first data
        /// row, one row below FirstRowIndex when the header row shows, and at column
        /// FirstColumnIndex plus the column's position. Example: FirstRowIndex 4 with a header and
        /// FirstColumnIndex 2 gives column 1 the anchor row 5, column 3.
        /// </summary>
        private void UpdateTableFormulas()
        {
            if (changedTables != null && changedTables.Count > 0)
            {
                foreach (ITableRange tableRange in changedTables.Values)
                {
                    ITableColumnCollection tableColumns = tableRange.Columns;
                    for (int c = 0, TableColumnsLength = tableColumns.Count; c < TableColumnsLength; c++)
                    {
                        string dataFormula = tableColumns[c].Source.DataFormula;
                        if (!string.IsNullOrEmpty(dataFormula))
                        {
                            dataFormula = AdjustTableFormula(dataFormula, tableRange.HeaderRowVisible ? tableRange.FirstRowIndex + 1 : tableRange.FirstRowIndex, c + tableRange.FirstColumnIndex, ReferenceStyle);
                            tableColumns[c].Source.DataFormula = dataFormula;
                        }
                        // Total formulas are rewritten only while the total row is hidden,
                        // anchored one row past LastRowIndex; with LastRowIndex 20 the anchor is
                        // row 21.
                        if (!tableRange.TotalRowVisible)
                        {
                            var totalFormula = tableColumns[c].Source.TotalFormula;
                            if (!string.IsNullOrEmpty(totalFormula))
                            {
                                totalFormula = AdjustTableFormula(totalFormula, tableRange.LastRowIndex + 1, c + tableRange.FirstColumnIndex, ReferenceStyle);
                                tableColumns[c].Source.TotalFormula = totalFormula;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the formula untouched when there are no changed tables; otherwise the rewrite is
        /// done by this model's own ITableModelSupport.AdjustFormulaOnClipboardPaste with the
        /// changed tables, anchor row and column, and style.
        /// </summary>
        private string AdjustTableFormula(string formula, int row, int column, ReferenceStyle style)
        {
            if (changedTables == null || changedTables.Count == 0) return formula;
            return ((FarPoint.Win.Spread.Model.ITableModelSupport)this).AdjustFormulaOnClipboardPaste(formula, changedTables, null, row, column, style);
        }

        /// <summary>
        /// Loads the formulas to the model.
        /// </summary>
        /// <param name="recalculate">[true] to recalculate after the formulas are added to the model. [false] to not recalculate.</param>
        public void LoadFormulas(bool recalculate)
        {
            // Public entry that forwards to the virtual LoadFormulasInternal, keeping its default
            // for the second argument.
            LoadFormulasInternal(recalculate);
        }

        internal virtual void LoadFormulasInternal(bool recalculate, bool clearCalculationSuspendedFlag = true)
        {
            // A paused load changes nothing, so the pending stores stay filled for a later call.
            if (formulaLoadPaused == true)
            {
                return;
            }
            bool oldIgnoreLocalSupport = Parser.LocalSupport.ignoreLocalSupport;
            try
            {
                Parser.LocalSupport.ignoreLocalSupport = true;
                // Auto calculation is saved and turned off so that each SetFormula below does not
                // start a recalculation; the saved value is written back to calcContext after all
                // formulas and names are loaded.
                bool localLoadFormulas = AutoCalculation;
                var oldReferenceStyle = this.ReferenceStyle;
                isSuspended = false;
                AutoCalculation = false;
                // Every load runs with R1C1 active, so plain-string entries below are parsed as
                // R1C1 through the model's ReferenceStyle.
                this.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                if (rowFormulas2 != null && !rowFormulas2.IsEmpty)
                {
                    // SeekNextNonNull starting from -1 moves to the first filled index and sets
                    // the index to -1 after the last one, which ends the loop.
                    int row = -1;
                    rowFormulas2.SeekNextNonNull(ref row);
                    while (row != -1)
                    {
                        // Rows at or past RowCount are skipped and not cleared, so they stay
                        // pending until the sheet grows and the load runs again.
                        if (row < RowCount)
                        {
                            try
                            {
                                // Text is parsed only when no expression exists or the existing
                                // one is a #REF error; a working expression is kept and its
                                // pending text is discarded.
                                bool canLoad = false;
                                Expression expr = (Expression)rowFormulas3[row];
                                if (expr == null )
                                {
                                    canLoad = true;
                                }
                                else if(expr is ErrorExpression && ((ErrorExpression)expr).ErrorValue == CalcError.Reference)
                                {
                                    canLoad = true;
                                }
                                if (canLoad)
                                {
                                    // A FormulaEntry carries the style it was saved in and passes
                                    // its own R1C1 flag; a plain string uses the model's current
                                    // style, which is R1C1 at this point.
                                    if (rowFormulas2[row] is FormulaEntry)
                                    {
                                        FormulaEntry formula = (FormulaEntry)rowFormulas2[row];
                                        string str = formula.formula;
                                        str = AdjustTableFormula(str, row, -1, formula.referenceStyle);
                                        SetFormula(row, -1, str, formula.referenceStyle == ReferenceStyle.R1C1,
                                            true, false, true);
                                    }
                                    else
                                    {
                                        string str = (string)rowFormulas2[row];
                                        str = AdjustTableFormula(str, row, -1, ReferenceStyle);
                                        SetFormula(row, -1, str);
                                    }
                                }
                                // Cleared whether the text was parsed or skipped, so only entries
                                // that threw remain pending.
                                rowFormulas2[row] = null;
                            }
                            catch (InvalidExternalReferenceParseException)
                            {
                                SetRowExpression(row, new ErrorExpression(CalcError.Reference));
                            }
                            catch
                            {
                            }
                        }
                        rowFormulas2.SeekNextNonNull(ref row);
                    }


                }


                // Same walk as the row formulas, passing -1 as the row; columns at or past
                // ColumnCount stay pending.
                if (columnFormulas3 != null && !columnFormulas3.IsEmpty)
                {

                    int column = -1;
                    columnFormulas3.SeekNextNonNull(ref column);
                    while (column != -1)
                    {
                        if (column < ColumnCount)
                        {
                            try
                            {
                                bool canLoad = false;
                                Expression expr = (Expression)columnFormulas2[column];
                                if (expr == null)
                                {
                                    canLoad = true;
                                }
                                else if (expr is ErrorExpression && ((ErrorExpression)expr).ErrorValue == CalcError.Reference)
                                {
                                    canLoad = true;
                                }
                                if (canLoad)
                                {
                                    if (columnFormulas3[column] is FormulaEntry)
                                    {
                                        FormulaEntry formula = (FormulaEntry)columnFormulas3[column];
                                        string str = formula.formula;
                                        str = AdjustTableFormula(str, -1, column, formula.referenceStyle);
                                        SetFormula(-1, column, str, formula.referenceStyle == ReferenceStyle.R1C1,
                                            true, false, true);
                                    }
                                    else
                                    {
                                        string str = (string)columnFormulas3[column];
                                        str = AdjustTableFormula(str, -1, column, ReferenceStyle);
                                        SetFormula(-1, column, str);
                                    }
                                }
                                columnFormulas3[column] = null;
                            }
                            catch (InvalidExternalReferenceParseException)
                            {
                                // As for rows, a bad external reference leaves a #REF error on the
                                // column and keeps its text for the next load.
                                SetColumnExpression(column, new ErrorExpression(CalcError.Reference));
                            }
                            catch
                            {
                            }
                        }
                        columnFormulas3.SeekNextNonNull(ref column);
                    }
                }

                // FindNextRow(-1) gives the first row with a pending cell and FindNextColumn walks
                // that row; both return -1 when nothing is left.
                if (cellFormulas != null && cellFormulas.UsedRows > 0)
                {
                    int row = cellFormulas.FindNextRow(-1);
                    while (row != -1)
                    {
                        int column = -1;
                        column = cellFormulas.FindNextColumn(row, column);
                        while (column != -1)
                        {
                            // Cells outside the current RowCount or ColumnCount are left pending
                            // rather than cleared.
                            if (row < RowCount && column < ColumnCount)
                            {
                                try
                                {
                                    bool canLoad = false;
                                    Expression expr = (Expression)cellFormulas2[row, column];
                                    if (expr == null)
                                    {
                                        canLoad = true;
                                    }
                                    else if (expr is ErrorExpression && ((ErrorExpression)expr).ErrorValue == CalcError.Reference)
                                    {
                                        canLoad = true;
                                    }
                                    if (canLoad)
                                    {
                                        if (cellFormulas[row, column] is FormulaEntry)
                                        {
                                            FormulaEntry formula = (FormulaEntry)cellFormulas[row, column];
                                            string str = formula.formula;

                                            str = AdjustTableFormula(str, row, column, formula.referenceStyle);
                                            SetFormula(row, column, str, formula.referenceStyle == ReferenceStyle.R1C1,
                                                true, false, true);
                                        }
                                        else
                                        {
                                            string str = (string)cellFormulas[row, column];
                                            str = AdjustTableFormula(str, row, column, ReferenceStyle);
                                            SetFormula(row, column, str);
                                        }
                                    }
                                    cellFormulas[row, column] = null;
                                }
                                catch (InvalidExternalReferenceParseException)
                                {
                                    SetExpression(row, column, new ErrorExpression(CalcError.Reference));
                                }
                                catch
                                {
                                }
                            }
                            column = cellFormulas.FindNextColumn(row, column);
                        }
                        row = cellFormulas.FindNextRow(row);
                    }
                }
                // Names and custom functions are restored only after every row, column and cell
                // formula has been handled.
                RestoreDeferredNames();
                // The saved setting is written straight to the calcContext field instead of
                // through the AutoCalculation property used to turn it off.
                calcContext.autoRecalc = localLoadFormulas;
                // The reference style is restored with the static flag briefly false, then the
                // flag is set true again until the finally block puts back the value saved on
                // entry.
                Parser.LocalSupport.ignoreLocalSupport = false;
                this.ReferenceStyle = oldReferenceStyle;
                Parser.LocalSupport.ignoreLocalSupport = true;
                // Without this request no recalculation happens, even when auto calculation was on
                // before the load.
                if (recalculate)
                {
                    Recalculate();
                }
            }
            finally { Parser.LocalSupport.ignoreLocalSupport = oldIgnoreLocalSupport; }
        }

        /// <summary>
        /// Adds pending custom functions and names to the calc context, then shrinks the pending
        /// arrays to the entries that were not cleared. Entries that threw stay pending, so a later
        /// call retries them.
        /// </summary>
        private void RestoreDeferredNames()
        {
            int i = 0;
            ArrayList customNamesTmp;
            ArrayList customFunctionTemp;
            // Custom functions are added once and the array dropped, so a second call adds none
            // again.
            if (customFunctions != null)
            {
                foreach (FarPoint.CalcEngine.FunctionInfo functionInfo in customFunctions)
                {
                    AddCustomFunction(functionInfo);
                }
                customFunctions = null;
            }
            // Custom names come either from aliasNames (expression text) or from customNameValues;
            // aliasNames wins when both match the key count, and arrays of unequal length are
            // ignored.
            if (customNameKeys != null && aliasNames != null && customNameKeys.Length == aliasNames.Length)
            {
                // First pass registers every non-empty key with no expression, so every name is
                // already registered before any expression is parsed in the second pass.
                for (i = 0; i < customNameKeys.Length; i++)
                {
                    if (customNameKeys[i] != null && customNameKeys[i].Length > 0)
                    {
                        AddCustomName(customNameKeys[i], (string)null, 0, 0);
                    }
                }
                for (i = 0; i < customNameKeys.Length; i++)
                {
                    if (customNameKeys[i] != null && customNameKeys[i].Length > 0)
                    {
                        try
                        {
                            bool canLoad = false;
                            // A name still holding the empty expression from the first pass is
                            // null and therefore loadable, as is one holding a #REF error.
                            Expression expr = GetCustomName(customNameKeys[i]);
                            if (expr == null)
                            {
                                canLoad = true;
                            }
                            else if (expr is ErrorExpression && ((ErrorExpression)expr).ErrorValue == CalcError.Reference)
                            {
                                canLoad = true;
                            }
                            if (canLoad)
                            {
                                // Base positions are used only while both position lists exist and
                                // are read at the same index as the key; otherwise the name is
                                // anchored at 0,0.
                                if (customNameColumns == null || customNameRows == null)
                                {
                                    AddCustomName(customNameKeys[i], aliasNames[i],0,0);
                                }
                                else
                                {
                                    int row = customNameRows[i];
                                    int column = customNameColumns[i];
                                    AddCustomName(customNameKeys[i], aliasNames[i], row, column);
                                }
                                // A comment is copied only when the comment array matches the keys
                                // one for one.
                                if (customNameComments != null && customNameComments.Length == customNameKeys.Length)
                                {
                                    SetCustomNameComment(customNameKeys[i], customNameComments[i]);
                                }
                            }

                            // Key and text are cleared after success so the compaction below drops
                            // them.
                            customNameKeys[i] = null;
                            aliasNames[i] = null;
                        }
                        catch (InvalidExternalReferenceParseException)
                        {
                            AddCustomName(customNameKeys[i], new ErrorExpression(CalcError.Reference));
                            if (customNameComments != null && customNameComments.Length == customNameKeys.Length)
                            {
                                SetCustomNameComment(customNameKeys[i], customNameComments[i]);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                // Positions are dropped after this pass, so a retry of a failed name is anchored
                // at 0,0.
                customNameRows = null;
                customNameColumns = null;
            }
            else if (customNameKeys != null && customNameValues != null && customNameKeys.Length == customNameValues.Length)
            {
                for (i = 0; i < customNameKeys.Length; i++)
                {
                    if (customNameKeys[i] != null && customNameKeys[i].Length > 0)
                    {
                        AddCustomName(customNameKeys[i], (string)null, 0, 0);
                    }
                }
                for (i = 0; i < customNameKeys.Length; i++)
                {
                    if (customNameKeys[i] != null && customNameKeys[i].Length > 0)
                    {
                        try
                        {
                            bool canLoad = false;
                            Expression expr = GetCustomName(customNameKeys[i]);
                            if (expr == null)
                            {
                                canLoad = true;
                            }
                            else if (expr is ErrorExpression && ((ErrorExpression)expr).ErrorValue == CalcError.Reference)
                            {
                                canLoad = true;
                            }
                            if (canLoad)
                            {
                                // Each value is cast to string; a value of another type throws
                                // here, and the empty catch keeps that key pending.
                                AddCustomName(customNameKeys[i], (string)customNameValues[i],0,0);
                                if (customNameComments != null && customNameKeys.Length == customNameComments.Length)
                                {
                                    SetCustomNameComment(customNameKeys[i], customNameComments[i]);
                                }
                            }

                            customNameKeys[i] = null;
                            customNameValues[i] = null;
                        }
                        catch (InvalidExternalReferenceParseException)
                        {
                            AddCustomName(customNameKeys[i], new ErrorExpression(CalcError.Reference));
                            if (customNameComments != null && customNameComments.Length == customNameKeys.Length)
                            {
                                SetCustomNameComment(customNameKeys[i], customNameComments[i]);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // Compaction keeps each non-null key with its value and comment, using an empty string
            // when the comment array does not match. Example: keys A, B, C where only B threw
            // become a one-element array holding B. When nothing remains, the arrays stay null.
            ArrayList customNameTemp = new ArrayList(); ;
            ArrayList customValueTemp = new ArrayList();
            customNamesTmp = new ArrayList();
            // In this block customFunctionTemp collects comments, not functions.
            customFunctionTemp = new ArrayList();

            {
                if (customNameKeys != null && aliasNames != null && customNameKeys.Length == aliasNames.Length)
                {
                    for (i = 0; i < customNameKeys.Length; i++)
                    {
                        if (customNameKeys[i] != null)
                        {
                            customNameTemp.Add(customNameKeys[i]);
                            customValueTemp.Add(aliasNames[i]);
                            if (customNameComments != null && customNameKeys.Length == customNameComments.Length)
                            {
                                customFunctionTemp.Add(customNameComments[i]);
                            }
                            else
                            {
                                customFunctionTemp.Add(string.Empty);
                            }
                        }
                    }
                    customNameKeys = null;
                    aliasNames = null;
                    customNameComments = null;
                    if (customNameTemp.Count > 0)
                    {
                        customNameKeys = (string[])customNameTemp.ToArray(typeof(string));
                        aliasNames = (string[])customValueTemp.ToArray(typeof(string));
                        customNameComments = (string[])customFunctionTemp.ToArray(typeof(string));
                    }
                }
                else if (customNameKeys != null && customNameValues != null && customNameKeys.Length == customNameValues.Length)
                {
                    for (i = 0; i < customNameKeys.Length; i++)
                    {
                        if (customNameKeys[i] != null)
                        {
                            customNameTemp.Add(customNameKeys[i]);
                            customNamesTmp.Add(customNameValues[i]);
                            if (customNameComments != null && customNameKeys.Length == customNameComments.Length)
                            {
                                customFunctionTemp.Add(customNameComments[i]);
                            }
                            else
                            {
                                customFunctionTemp.Add(string.Empty);
                            }

                        }
                    }
                    customNameKeys = null;
                    customNameValues = null;
                    customNameComments = null;
                    if (customNameTemp.Count > 0)
                    {
                        customNameKeys = (string[])customNameTemp.ToArray(typeof(string));
                        customNameValues = customNamesTmp.ToArray();
                        customNameComments = (string[])customFunctionTemp.ToArray(typeof(string));
                    }
                }
            }
            // Model-scope names follow the same two passes as custom names, reading expression
            // text from modelExpressionValues or values from modelNameValues, with comments passed
            // to AddModelScopeCustomName.
            if (modelNameKeys != null && modelExpressionValues != null &&
                modelNameKeys.Length == modelExpressionValues.Length)
            {
                for (i = 0; i < modelNameKeys.Length; i++)
                {
                    if (modelNameKeys[i] != null && modelNameKeys[i].Length > 0)
                    {
                        // The first pass registers each key with no expression and an empty
                        // comment; the comment is supplied when the expression is added in the
                        // second pass.
                        AddModelScopeCustomName(modelNameKeys[i], (string)null, 0, 0, "");
                    }
                }

                for (i = 0; i < modelNameKeys.Length; i++)
                {
                    if (modelNameKeys[i] != null && modelNameKeys[i].Length > 0)
                    {
                        try
                        {
                            bool canLoad = false;
                            Expression expr = GetModelScopeCustomName(modelNameKeys[i]);
                            if (expr == null)
                            {
                                canLoad = true;
                            }
                            else if (expr is ErrorExpression && ((ErrorExpression)expr).ErrorValue == CalcError.Reference)
                            {
                                canLoad = true;
                            }
                            if (canLoad)
                            {
                                // Base row comes from modelNameRows and base column from
                                // PendingRows at the same index as the key; when either list is
                                // null the name is anchored at 0,0.
                                if (modelNameRows == null || PendingRows == null)
                                {
                                    AddModelScopeCustomName(modelNameKeys[i], modelExpressionValues[i],0,0,modelNameComments[i]);
                                }
                                else
                                {
                                    var row = modelNameRows[i];
                                    var column = PendingRows[i];
                                    AddModelScopeCustomName(modelNameKeys[i], modelExpressionValues[i], row, column, modelNameComments[i]);
                                }
                            }
                            modelNameKeys[i] = null;
                            modelExpressionValues[i] = null;
                        }
                        catch (InvalidExternalReferenceParseException)
                        {
                            // On a bad external reference the name keeps a #REF error, and its key
                            // and text stay pending for another call.
                            AddModelScopeCustomName(modelNameKeys[i], new ErrorExpression(CalcError.Reference), modelNameComments[i]);
                        }
                        catch
                        {
                        }
                    }
                }
                // Positions are dropped after this pass, so later retries use 0,0.
                modelNameRows = null;
                PendingRows = null;
            }
            else if (modelNameKeys != null && modelNameValues != null && modelNameKeys.Length == modelNameValues.Length)
            {
                for (i = 0; i < modelNameKeys.Length; i++)
                {
                    if (modelNameKeys[i] != null && modelNameKeys[i].Length > 0)
                    {
                        // In this branch the first pass already passes each name's own comment.
                        AddModelScopeCustomName(modelNameKeys[i], (string)null, 0, 0, modelNameComments[i]);
                    }
                }
                for (i = 0; i < modelNameKeys.Length; i++)
                {
                    if (modelNameKeys[i] != null && modelNameKeys[i].Length > 0)
                    {
                        try
                        {
                            bool canLoad = false;
                            Expression expr = GetModelScopeCustomName(modelNameKeys[i]);
                            if (expr == null)
                            {
                                canLoad = true;
                            }
                            else if (expr is ErrorExpression && ((ErrorExpression)expr).ErrorValue == CalcError.Reference)
                            {
                                canLoad = true;
                            }
                            if (canLoad)
                            {
                                AddModelScopeCustomName(modelNameKeys[i], (string)modelNameValues[i], 0,0, modelNameComments[i]);
                            }
                            modelNameKeys[i] = null;
                            modelNameValues[i] = null;
                        }
                        catch (InvalidExternalReferenceParseException)
                        {
                            AddModelScopeCustomName(modelNameKeys[i], new ErrorExpression(CalcError.Reference), modelNameComments[i]);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // Model-name compaction runs only when the comment array matches the keys as well;
            // otherwise the arrays keep their cleared slots as they are.
            customNameTemp = new ArrayList();
            ArrayList valueTemp = new ArrayList();
            var commentTemp = new ArrayList();
            customNamesTmp = new ArrayList();
            if (modelNameKeys != null && modelExpressionValues != null && modelNameKeys.Length == modelExpressionValues.Length
                && modelNameComments != null && modelNameComments.Length == modelNameKeys.Length)
            {
                for (i = 0; i < modelNameKeys.Length; i++)
                {
                    if (modelNameKeys[i] != null)
                    {
                        customNameTemp.Add(modelNameKeys[i]);
                        valueTemp.Add(modelExpressionValues[i]);
                        commentTemp.Add(modelNameComments[i]);
                    }
                }
                // Arrays are rebuilt from the kept entries, or left null when no key remains.
                modelNameKeys = null;
                modelExpressionValues = null;
                modelNameComments = null;
                if (customNameTemp.Count > 0)
                {
                    modelNameKeys = (string[])customNameTemp.ToArray(typeof(string));
                    modelExpressionValues = (string[])valueTemp.ToArray(typeof(string));
                    modelNameComments = (string[])commentTemp.ToArray(typeof(string));
                }
            }
            else if (modelNameKeys != null && modelNameValues != null && modelNameKeys.Length == modelNameValues.Length
                && modelNameComments != null && modelNameComments.Length == modelNameKeys.Length)
            {
                for (i = 0; i < modelNameKeys.Length; i++)
                {
                    if (modelNameKeys[i] != null)
                    {
                        customNameTemp.Add(modelNameKeys[i]);
                        customNamesTmp.Add(modelNameValues[i]);
                        commentTemp.Add(modelNameComments[i]);
                    }
                }
                modelNameKeys = null;
                modelNameValues = null;
                modelNameComments = null;
                if (customNameTemp.Count > 0)
                {
                    modelNameKeys = (string[])customNameTemp.ToArray(typeof(string));
                    modelNameValues = customNamesTmp.ToArray();
                    modelNameComments = (string[])commentTemp.ToArray(typeof(string));
                }
            }
        }


    }
}
