/*
 * Runs sheet-loading work on the .NET thread pool and defines the data items that work consumes.
 * BackgroundWorkerBase queues each IThreadPoolData item with its own AutoResetEvent and calls the
 * subclass's Execute on a pool thread. After a failure it records the exception and skips items
 * that have not started yet, and WaitAll blocks until every queued item has signalled. SheetReader
 * parses one worksheet stream per SheetLoadState, giving every state the same shared-formula
 * table, locks and formula-group list, then merges each state's counts and highest rows under a
 * lock. CellReader turns one row's CT_Cell array into value, format and formula buffers whose slot
 * 0 holds a running count, and RowBatchWriter pushes row buffers, keyed or packed, into
 * IOptimizedExcel2.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using System.Globalization;
using System.IO;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

/// <summary>
/// Runs an arbitrary delegate on the pool: each queued CallbackData supplies the handler, plus the
/// state and the two integers the handler is called with.
/// </summary>
internal class CallbackWorker : BackgroundWorkerBase
{
    /// <summary>
    /// Fixed after construction except Exception, which RunWorkItem fills in if the callback
    /// throws.
    /// </summary>
    internal class CallbackData : IThreadPoolData
    {
        private CallbackHandler _callback;
        private object _state;
        private int _valueOne;
        private int _valueTwo;
        private Exception _Exception;
        public CallbackHandler Callback
        {
            get { return this._callback; }
        }
        public object State
        {
            get { return _state; }
        }
        public int ValueOne
        {
            get { return this._valueOne; }
        }
        public int ValueTwo
        {
            get { return this._valueTwo; }
        }
        public CallbackData(CallbackHandler callback, object state, int valueOne, int valueTwo)
        {
            this._callback = callback;
            this._state = state;
            this._valueOne = valueOne;
            this._valueTwo = valueTwo;
        }
        #region IThreadPoolData Members

        public Exception Exception
        {
            get
            {
                return _Exception;
            }
            set
            {
                _Exception = value;
            }
        }

        #endregion
    }
    internal delegate void CallbackHandler(object state, int valueOne, int valueTwo);
    /// <summary>
    /// Items of any other IThreadPoolData type, or with a null callback, finish without doing
    /// anything. An exception from the callback propagates to RunWorkItem, which records it.
    /// </summary>
    public override void Execute(IThreadPoolData threadData)
    {
        CallbackData data = threadData as CallbackData;
        if (data != null && data.Callback != null)
        {
            data.Callback(data.State, data.ValueOne, data.ValueTwo);
        }
    }
}
/// <summary>
/// Input and output for one SheetReader.Execute call. Stream, flags and formula setter go in;
/// SheetReader adds the shared tables and locks, and reads the counts and highest rows back once
/// the stream has been deserialized.
/// </summary>
internal class SheetLoadState : IThreadPoolData
{
    private int _valueCount;
    private int _formatCount;
    private int _formulaCount;
    internal float ScaleFactor;
    internal Dictionary<int, int> StyleMap;
    internal ExcelOpenFlags OpenFlags;
    private int _rowsWithValues;
    private int _rowsWithFormats;
    private int _rowsWithFormulas;
    internal Stream Stream;
    internal bool KeepFormulas;
    internal object Context;
    private FormulaSetter _formulaWriter;
    private Exception _Exception;
    internal SheetLoadState Parent;
    /// <summary>
    /// When true, SheetReader rewinds Stream to the start after parsing and does not merge this
    /// state's counts, so the same stream can be parsed again.
    /// </summary>
    internal bool SeekBack;
    /// <summary>
    /// Overwritten by SheetReader.Execute with objects the reader owns, so every state parsed by
    /// one reader shares one shared-formula table, one pair of locks and one formula-group list.
    /// </summary>
    internal Hashtable SharedFormulas;
    internal object SyncRoot;
    internal object SharedLock;
    internal List<FormulaGroup> FormulaGroups;
    private RowElement[] _dataRows;
    private RowElement[] _formatRows;
    private RowElement[] _formulaRows;
    public int ValueCount
    {
        get { return this._valueCount; }
        set { this._valueCount = value; }
    }
    public int FormatCount
    {
        get { return this._formatCount; }
        set { this._formatCount = value; }
    }
    public int FormulaCount
    {
        get { return this._formulaCount; }
        set { this._formulaCount = value; }
    }
    public int RowsWithValues
    {
        get { return _rowsWithValues; }
        set { _rowsWithValues = value; }
    }
    public int RowsWithFormats
    {
        get { return _rowsWithFormats; }
        set { _rowsWithFormats = value; }
    }
    public int RowsWithFormulas
    {
        get { return _rowsWithFormulas; }
        set { _rowsWithFormulas = value; }
    }
    public int MaxValueRow
    {
        get { return _maxValueRow; }
        set { _maxValueRow = value; }
    }
    public int MaxFormatRow
    {
        get { return _maxFormatRow; }
        set { _maxFormatRow = value; }
    }
    public int MaxFormulaRow
    {
        get { return _maxFormulaRow; }
        set { _maxFormulaRow = value; }
    }

    public FormulaSetter FormulaWriter
    {
        get { return _formulaWriter; }
    }

    /// <summary>
    /// -1 means no row of that kind was recorded. SheetReader only raises its own maxima when a
    /// state's value is larger, so -1 never lowers them.
    /// </summary>
    private int _maxValueRow = -1;
    private int _maxFormatRow = -1;
    private int _maxFormulaRow = -1;
    private int _lastRow = -1;

    /// <summary>
    /// Row index mapped to that row's buffer; each dictionary starts empty and can be replaced
    /// through its setter.
    /// </summary>
    private Dictionary<int, Object[]> _rowValues = new Dictionary<int, object[]>();
    private Dictionary<int, Object[]> _rowFormats = new Dictionary<int, object[]>();
    private Dictionary<int, Object[]> _rowFormulas = new Dictionary<int, object[]>();

    /// <summary>
    /// Only stream, formula flag and setter are set here. OpenFlags stays zero, SeekBack false and
    /// the other references null until assigned.
    /// </summary>
    public SheetLoadState(Stream memory, bool keepFormulas, FormulaSetter setter)
    {
        Stream = memory;
        KeepFormulas = keepFormulas;
        _formulaWriter = setter;
    }

    #region IThreadPoolData Members

    public Exception Exception
    {
        get
        {
            return _Exception;
        }
        set
        {
            _Exception = value;
        }
    }

    #endregion

    public int LastRow
    {
        get
        {
            return _lastRow;
        }
        set
        {
            _lastRow = value;
        }
    }

    public RowElement[] DataRows
    {
        get { return _dataRows; }
        set { _dataRows = value; }
    }
    public RowElement[] FormatRows
    {
        get { return _formatRows; }
        set { _formatRows = value; }
    }
    public RowElement[] FormulaRows
    {
        get { return _formulaRows; }
        set { _formulaRows = value; }
    }

    public Dictionary<int, object[]> RowFormulas
    {
        get { return _rowFormulas; }
        set { _rowFormulas = value; }
    }

    public Dictionary<int, object[]> RowFormats
    {
        get { return _rowFormats; }
        set { _rowFormats = value; }
    }

    public Dictionary<int, object[]> RowValues
    {
        get { return _rowValues; }
        set { _rowValues = value; }
    }
}
internal class SheetReader : BackgroundWorkerBase
{
    private JalneFenRead _spreadsheet;
    private CT_Sst _sst;
    private double _excludedCols;
    private bool _dataOnly;
    private bool _dataAndFormulas;
    private Dictionary<int, int> _cellXfs;
    public object Context;

    private IOptimizedExcel2 _optimized;
    private short _SheetIndex;

    private int _valueCount;
    private int _formatCount;
    private int _formulaCount;
    private int _rowsWithValues;
    private int _rowsWithFormats;
    private int _rowsWithFormulas;

    /// <summary>
    /// The new keyword hides BackgroundWorkerBase.Error and IsJoined. Through a SheetReader
    /// reference, Error yields the _error list and IsJoined yields the sheet index; through a
    /// BackgroundWorkerBase reference, the base exception and completion flag are returned.
    /// </summary>
    internal new List<SheetLoadState> Error
    {
        get { return _error; }
    }

    public new short IsJoined
    {
        get { return _SheetIndex; }
    }

    private List<SheetLoadState> _error = new List<SheetLoadState>();
    internal Hashtable SharedFormulas = new Hashtable();
    private List<FormulaGroup> _formulaGroups = new List<FormulaGroup>();

    /// <summary>
    /// Start at -1 and are only raised by the merge in Execute.
    /// </summary>
    private int _maxValueRow = -1;
    private int _maxFormatRow = -1;
    private int _maxFormulaRow = -1;
    /// <summary>
    /// _sharedLock and _syncRoot are only handed on to each SheetLoadState; _resultLock guards the
    /// merge of per-state results at the end of Execute.
    /// </summary>
    private object _sharedLock = new object();
    private object _syncRoot = new object();
    private object _resultLock = new object();

    /// <summary>
    /// Each flag counts as set only when all of its bits are present in openFlags. The cast to
    /// IOptimizedExcel2 yields null when Spreadsheet does not implement that interface.
    /// </summary>
    public SheetReader(JalneFenRead Spreadsheet, CT_Sst sst, short SheetIndex, object book, double excludedCols, ExcelOpenFlags openFlags, Dictionary<int, int> cellXfs)
    {
        this.Context = book;
        this._spreadsheet = Spreadsheet;
        this._sst = sst;
        this._excludedCols = excludedCols;
        this._dataOnly = (openFlags & ExcelOpenFlags.DataOnly) == ExcelOpenFlags.DataOnly;
        this._dataAndFormulas = (openFlags & ExcelOpenFlags.DataAndFormulasOnly) == ExcelOpenFlags.DataAndFormulasOnly;

        this._cellXfs = cellXfs;
        this._optimized = Spreadsheet as IOptimizedExcel2;
        this._SheetIndex = SheetIndex;
    }

    public int MaxValueRow
    {
        get { return _maxValueRow; }
    }

    public int MaxFormatRow
    {
        get { return _maxFormatRow; }
    }

    public int MaxFormulaRow
    {
        get { return _maxFormulaRow; }
    }

    public List<FormulaGroup> FormulaGroups
    {
        get { return _formulaGroups; }
    }

    /// <summary>
    /// Runs on a pool thread once per enqueued SheetLoadState, and several calls can run at once
    /// for the same reader.
    /// </summary>
    public override void Execute(IThreadPoolData threadData)
    {
        // A non-SheetLoadState item gives null here, so the next line throws
        // NullReferenceException, which RunWorkItem records as the worker's failure.
        SheetLoadState data = threadData as SheetLoadState;

        // Assigned before parsing because the serializer receives data and must see the
        // reader-wide objects rather than the state's own.
        data.SharedFormulas = SharedFormulas;
        data.SyncRoot = _syncRoot;
        data.SharedLock = _sharedLock;
        data.FormulaGroups = _formulaGroups;

        // Uses the state's own open flags and formula setter, not the flags decoded in the
        // constructor.
        CT_WorksheetSerializer writter = new CT_WorksheetSerializer(_spreadsheet, _SheetIndex, _sst, data.OpenFlags, data.FormulaWriter,
            true, data);

        writter.Deserialize(data.Stream);

        if (data.SeekBack)
        {
            data.Stream.Seek(0, System.IO.SeekOrigin.Begin);
            return;
        }
        else
        {
            // The state drops its stream once parsed, so it no longer holds the sheet bytes.
            data.Stream.Dispose();
            data.Stream.Close();
            data.Stream = null;
        }

        // Sums counts and keeps the largest row across states, so states reporting MaxValueRow 40
        // and 120 leave 120 in either finishing order. The totals are complete only after WaitAll,
        // once every enqueued state has finished.
        lock (_resultLock)
        {
            _rowsWithValues += data.RowsWithValues;
            _rowsWithFormats += data.RowsWithFormats;
            _rowsWithFormulas += data.RowsWithFormulas;

            if (data.MaxFormatRow > _maxFormatRow)
            {
                _maxFormatRow = data.MaxFormatRow;
            }

            if (data.MaxFormulaRow > _maxFormulaRow)
            {
                _maxFormulaRow = data.MaxFormulaRow;
            }

            if (data.MaxValueRow > _maxValueRow)
            {
                _maxValueRow = data.MaxValueRow;
            }

            this._valueCount += data.ValueCount;
            this._formatCount += data.FormatCount;
            this._formulaCount += data.FormulaCount;
        }
    }

    public int ValueCount
    {
        get { return _valueCount; }
    }

    public int FormatCount
    {
        get { return _formatCount; }
    }

    public int FormulaCount
    {
        get { return _formulaCount; }
    }

    public int RowsWithValues
    {
        get { return _rowsWithValues; }
    }

    public int RowsWithFormats
    {
        get { return _rowsWithFormats; }
    }

    public int RowsWithFormulas
    {
        get { return _rowsWithFormulas; }
    }
}
/// <summary>
/// Base for pool workers: Enqueue items, then WaitAll; Error and IsJoined report the outcome of the
/// batch.
/// </summary>
internal abstract class BackgroundWorkerBase : IDisposable
{
    private Exception _exception = null;
    /// <summary>
    /// _complete marks that WaitAll has returned, so the next Enqueue starts a fresh batch;
    /// _exceptionState stops new work after a failure.
    /// </summary>
    private bool _complete = false;
    private bool _exceptionState = false;

    public abstract void Execute(IThreadPoolData threadData);

    /// <summary>
    /// One event per enqueued item, in enqueue order. The list is not locked, so Enqueue, WaitAll,
    /// Reset and Dispose must not run concurrently with each other.
    /// </summary>
    private List<System.Threading.WaitHandle> _events = new List<System.Threading.WaitHandle>();
    private object _lockCancel = new object();

    public Exception Error
    {
        get { return _exception; }
    }

    private class WorkItem
    {
        internal object Data;
        internal System.Threading.AutoResetEvent Done;
    }

    /// <summary>
    /// Waits for outstanding items before clearing, so no running item is still pending when the
    /// list is emptied, then clears the failure so enqueuing resumes.
    /// </summary>
    public void Reset()
    {
        WaitAll();
        _events.Clear();
        _exceptionState = false;
        _complete = false;
        _exception = null;
    }

    public bool IsJoined
    {
        get { return _complete; }
    }

    /// <summary>
    /// After a joined batch, the first Enqueue resets the worker, which also clears any recorded
    /// failure. While a failure is recorded and the batch is not yet joined, new items are dropped
    /// silently, without an event or an Exception on the item.
    /// </summary>
    public void Enqueue(IThreadPoolData data)
    {
        if (_complete)
        {
            Reset();
        }

        if (_exceptionState)
        {
            return;
        }

        WorkItem obj = new WorkItem();
        obj.Data = data;

        // The event starts unsignalled and only RunWorkItem's finally block sets it, so WaitAll
        // cannot pass an item before it has finished or been skipped.
        AutoResetEvent _event = new AutoResetEvent(false);
        obj.Done = _event;
        ThreadPool.QueueUserWorkItem(new WaitCallback(RunWorkItem), obj);
        _events.Add(_event);
    }

    /// <summary>
    /// Waits on each event in turn; the order doesn't matter because it returns only after all of
    /// them have been signalled.
    /// </summary>
    public void WaitAll()
    {
        foreach (AutoResetEvent waitHandle in _events)
        {
            waitHandle.WaitOne();

            #pragma warning disable 612, 618
            // WaitOne resets an AutoResetEvent, so it is set again to let a later WaitAll over the
            // same list, such as the one inside Reset, pass at once instead of blocking.
            waitHandle.Set();
            #pragma warning restore 612, 618
        }

        _complete = true;
    }

    /// <summary>
    /// Items that start after a failure return straight away, and the finally block still signals
    /// their event, so WaitAll does not hang on a skipped item.
    /// </summary>
    public void RunWorkItem(object obj)
    {
        WorkItem objData = obj as WorkItem;
        IThreadPoolData data = objData.Data as IThreadPoolData;
        try
        {
            lock (_lockCancel)
            {
                if (_exceptionState)
                {
                    return;
                }
            }
            // 线程池执行
            Execute(data);
        }
        catch (Exception ex)
        {
            // A later failure overwrites _exception, so Error holds the most recently recorded
            // exception, while each failing item keeps its own in data.Exception.
            lock (_lockCancel)
            {
                _exceptionState = true;
                _exception = ex;
            }
            data.Exception = ex;
        }
        finally
        {
            #pragma warning disable 612, 618
            objData.Done.Set();
            #pragma warning restore 612, 618
        }
    }

    #region IDisposable 成员

    /// <summary>
    /// Disposes the events without waiting. Call it only after WaitAll, because RunWorkItem sets
    /// its event in its finally block.
    /// </summary>
    public void Dispose()
    {
        foreach (var obj in this._events)
        {
             obj.Dispose();
        }

        this._events.Clear();
    }

    #endregion
}
/// <summary>
/// Row range work item carrying a step, a count and the packed row arrays for that range.
/// </summary>
internal class RowBlock : IndexRange
{
    private int _startIndex;
    private int _endIndex;
    private int _step;
    private int _count;
    private RowElement[] _dataRows;
    private RowElement[] _formatRows;
    private RowElement[] _formulaRows;

    /// <summary>
    /// StartIndex and EndIndex hide IndexRange's and are backed by their own fields, separate from
    /// the ones the base constructor fills; which value a caller gets depends on the reference type
    /// used.
    /// </summary>
    public new int StartIndex
    {
        get
        {
            return _startIndex;
        }
        set
        {
            _startIndex = value;
        }
    }

    public new int EndIndex
    {
        get
        {
            return _endIndex;
        }
        set
        {
            _endIndex = value;
        }
    }

    public int Step
    {
        get
        {
            return _step;
        }
        set
        {
            _step = value;
        }
    }

    public int Count
    {
        get
        {
            return _count;
        }
        set
        {
            _count = value;
        }
    }

    public RowElement[] DataRows
    {
        get
        {
            return _dataRows;
        }
        set
        {
            _dataRows = value;
        }
    }

    public RowElement[] FormatRows
    {
        get
        {
            return _formatRows;
        }
        set
        {
            _formatRows = value;
        }
    }

    public RowElement[] FormulaRows
    {
        get
        {
            return _formulaRows;
        }
        set
        {
            _formulaRows = value;
        }
    }

    /// <summary>
    /// Step and the row arrays keep their defaults (0 and null) until set.
    /// </summary>
    public RowBlock(int startIndex, int endIndex, int count) : base(startIndex, endIndex)
    {
        this._count = count;
    }
}
/// <summary>
/// Start/end pair usable as a pool work item; the bounds are stored exactly as given, with no
/// ordering check.
/// </summary>
internal class IndexRange : IThreadPoolData
{
    private int _startIndex;
    private int _endIndex;

    private Exception _Exception;

    #region IThreadPoolData Members

    public Exception Exception
    {
        get
        {
            return _Exception;
        }
        set
        {
            _Exception = value;
        }
    }

    #endregion

    public IndexRange(int startIndex, int endIndex)
    {
        _endIndex = endIndex;
        _startIndex = startIndex;
    }

    public int StartIndex
    {
        get
        {
            return _startIndex;
        }
    }

    public int EndIndex
    {
        get
        {
            return _endIndex;
        }
    }
}
/// <summary>
/// Work item pairing a name, expected type and label with a Value slot. Only Label is fixed after
/// construction, and Value starts null.
/// </summary>
internal class TypedValueData : IThreadPoolData
{
    private string _name;
    private Type _valueType;
    private string _label;
    private object _value;
    private Exception _Exception;

    #region IThreadPoolData Members

    public Exception Exception
    {
        get
        {
            return _Exception;
        }
        set
        {
            _Exception = value;
        }
    }

    #endregion

    public string Label
    {
        get
        {
            return _label;
        }
    }

    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }

    public Type ValueType
    {
        get
        {
            return _valueType;
        }
        set
        {
            _valueType = value;
        }
    }

    public object Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
        }
    }

    public TypedValueData(string name, Type valueType, string label)
    {
        _name = name;
        _valueType = valueType;
        _label = label;
    }
}
/// <summary>
/// Ties a row number to a list of formula entries; the list is stored by reference, so later
/// changes to it show through Formulas.
/// </summary>
internal class FormulaGroup
{
    private int _row;
    private List<FormulaEntry> _formulas;
    public int Row
    {
        get { return _row; }
    }

    public List<FormulaEntry> Formulas
    {
        get { return _formulas; }
    }

    public FormulaGroup(int row, List<FormulaEntry> formulas)
    {
        this._row = row;
        this._formulas = formulas;
    }
}
/// <summary>
/// Keyed work item for RowBatchWriter: each dictionary maps a row index to that row's buffer, and
/// any of the three may be null.
/// </summary>
internal class RowDataBatch : IThreadPoolData
{
    private object _sheet;
    private Dictionary<int, object[]> _values;
    private Dictionary<int, object[]> _formats;
    private Dictionary<int, object[]> _formulas;
    private Exception _Exception;
    public RowDataBatch(object sheet, Dictionary<int, object[]> values, Dictionary<int, object[]> formats, Dictionary<int, object[]> formulas)
    {
        this._sheet = sheet;
        this._values = values;
        this._formats = formats;
        this._formulas = formulas;
    }
    public object Sheet
    {
        get { return this._sheet; }
    }
    public Dictionary<int, object[]> Values
    {
        get { return this._values; }
    }
    public Dictionary<int, object[]> Formats
    {
        get { return this._formats; }
    }
    public Dictionary<int, object[]> Formulas
    {
        get { return this._formulas; }
    }
    #region IThreadPoolData Members

    public Exception Exception
    {
        get
        {
            return _Exception;
        }
        set
        {
            _Exception = value;
        }
    }

    #endregion
}
/// <summary>
/// Packed work item for RowBatchWriter: row arrays plus the counts forwarded with them to
/// IOptimizedExcel2.
/// </summary>
internal class PackedRowBatch : IThreadPoolData
{
    private object _sheet;
    private int _dataCount;
    private int _formatCount;
    private int _formulaCount;
    private RowElement[] _dataRows;
    private RowElement[] _formatRows;
    private RowElement[] _formulaRows;
    private Exception _Exception;
    public PackedRowBatch(object sheet, int dataCount, int formatCount,
        int formulaCount, RowElement[] dataRows, RowElement[] formatRows, RowElement[] formulaRows)
    {
        this._sheet = sheet;
        this._dataCount = dataCount;
        this._formatCount = formatCount;
        this._formulaCount = formulaCount;
        this._dataRows = dataRows;
        this._formatRows = formatRows;
        this._formulaRows = formulaRows;
    }
    public object Sheet
    {
        get { return this._sheet; }
    }
    public int DataCount
    {
        get { return this._dataCount; }
    }
    public int FormatCount
    {
        get { return this._formatCount; }
    }
    public int FormulaCount
    {
        get { return this._formulaCount; }
    }
    public RowElement[] DataRows
    {
        get { return this._dataRows; }
    }
    public RowElement[] FormatRows
    {
        get { return this._formatRows; }
    }
    public RowElement[] FormulaRows
    {
        get { return this._formulaRows; }
    }
    #region IThreadPoolData Members

    public Exception Exception
    {
        get
        {
            return _Exception;
        }
        set
        {
            _Exception = value;
        }
    }

    #endregion
}
internal class RowBatchWriter : BackgroundWorkerBase
{
    private IOptimizedExcel2 _optimized;

    /// <summary>
    /// Writes all rows of values, then formats, then formulas, with one IOptimizedExcel2 call per
    /// row key; null or empty dictionaries are skipped. Within each kind, dictionary key order
    /// decides the row order.
    /// </summary>
    public void WriteRows(object sheet, Dictionary<int, object[]> values, Dictionary<int, object[]> formats, Dictionary<int, object[]> formulas)
    {
        if (values != null && values.Count > 0)
        {
            foreach (int key in values.Keys)
            {
                this._optimized.SetRowValue(sheet, key, values[key]);
            }
        }
        if (formats != null && formats.Count > 0)
        {
            foreach (int key in formats.Keys)
            {
                this._optimized.SetRowFormat(sheet, key, formats[key]);
            }
        }
        if (formulas != null && formulas.Count > 0)
        {
            foreach (int key in formulas.Keys)
            {
                this._optimized.SetRowFormula(sheet, key, formulas[key]);
            }
        }
    }
    /// <summary>
    /// An array is sent only when it is non-null and non-empty. Its count is forwarded unchanged
    /// and is not checked against the array length here.
    /// </summary>
    public void WritePackedRows(object sheet, RowElement[] dataRows, int dataCount, RowElement[] formatRows, int formatCount, RowElement[] formulaRows, int formulaCount)
    {
        if (dataRows != null && dataRows.Length > 0)
        {
            this._optimized.ExcelSetPackedDataRows(sheet, dataRows, dataCount);
        }
        if (formatRows != null && formatRows.Length > 0)
        {
            this._optimized.ExcelSetPackedFormatRows(sheet, formatRows, formatCount);
        }
        if (formulaRows != null && formulaRows.Length > 0)
        {
            this._optimized.ExcelSetPackedFormulaRows(sheet, formulaRows, formulaCount);
        }
    }

    public RowBatchWriter(IOptimizedExcel2 optimized)
    {
        this._optimized = optimized;
    }

    /// <summary>
    /// Dispatches on the runtime type; any other work item completes with no effect.
    /// </summary>
    public override void Execute(IThreadPoolData threadData)
    {
        if (threadData is RowDataBatch)
        {
            RowDataBatch data = (RowDataBatch)threadData;
            this.WriteRows(data.Sheet, data.Values, data.Formats, data.Formulas);
        }
        else if (threadData is PackedRowBatch)
        {
            PackedRowBatch data = (PackedRowBatch)threadData;
            this.WritePackedRows(data.Sheet, data.DataRows, data.DataCount, data.FormatRows, data.FormatCount, data.FormulaRows, data.FormulaCount);
        }
    }
}
/// <summary>
/// Pairs a position with a formula element; CellReader stores the cell's column in Row.
/// </summary>
internal class FormulaEntry
{
    internal int Row;
    internal CT_CellFormula Formula;
    public FormulaEntry(int row, CT_CellFormula formula)
    {
        this.Row = row;
        this.Formula = formula;
    }
}
/// <summary>
/// Decodes one row's cells at a time: Begin supplies the cells and allocates buffers, ReadCells
/// fills them while pushing each value, format and formula into IOptimizedExcel2, and Reset clears
/// everything between uses.
/// </summary>
internal class CellReader
{
    private CT_Cell[] _cells;
    private object[] _values;
    private object[] _formats;
    private object[] _formulas;
    private JalneFenRead _spreadsheet;
    private CT_Sst _sst;
    private short _SheetIndex;
    private double _excludedCols;
    private bool _dataOnly;
    private bool _dataAndFormulas;
    private int _rowIndex;
    private int _maxRCol;
    private Dictionary<int, int> _cellXfs;
    private object _book;

    /// <summary>
    /// Accepts signs, decimal point, exponent, surrounding white space and group separators; the
    /// text is always parsed with invariant culture.
    /// </summary>
    private const NumberStyles _parseNumberStyle = NumberStyles.Float | NumberStyles.AllowThousands;
    private int _valueCount;
    private int _formatCount;
    private int _formulaCount;
    private List<FormulaEntry> _formulaEntries;
    /// <summary>
    /// Maps a shared-formula index to the columns object returned for its master cell. Because it
    /// is a Hashtable, adding the same index twice throws ArgumentException.
    /// </summary>
    private Hashtable _si;
    private object _result;

    public List<FormulaEntry> FormulaEntries
    {
        get { return _formulaEntries; }
    }
    public object[] Formulas
    {
        get { return this._formulas; }
    }
    public int FormatCount
    {
        get { return this._formatCount; }
    }
    public int ValueCount
    {
        get { return this._valueCount; }
    }
    public object[] Values
    {
        get { return this._values; }
    }
    public object[] Formats
    {
        get { return this._formats; }
    }
    public CellReader(JalneFenRead spreadsheet, CT_Sst sst, double excludedCols, bool dataOnly, bool dataAndFormulas, Dictionary<int, int> cellXfs, object book, Hashtable si, short ExcelSheetIndex)
    {
        this._spreadsheet = spreadsheet;
        this._sst = sst;
        this._excludedCols = excludedCols;
        this._dataOnly = dataOnly;
        this._dataAndFormulas = dataAndFormulas;
        this._cellXfs = cellXfs;
        this._book = book;
        this._si = si;
        this._SheetIndex = ExcelSheetIndex;
    }
    /// <summary>
    /// Counts return to zero here; otherwise they keep accumulating across Begin/ReadCells calls,
    /// because ReadCells adds to them.
    /// </summary>
    public void Reset()
    {
        this._formats = null;
        this._values = null;
        this._formulas = null;
        this._formulaEntries = null;
        this._cells = null;
        this._valueCount = 0;
        this._formatCount = 0;
        this._formulaCount = 0;
    }
    /// <summary>
    /// Each buffer gets two more slots than its default size: slot 0 takes the count, and column c
    /// lives at c+1. A size of 10 gives length 12, holding columns 0 to 10 at slots 1 to 11. A size
    /// of -1 leaves that buffer as it was, which is null after Reset.
    /// </summary>
    public void Begin(CT_Cell[] cells, int index, object result, int maxrCol, int defaultCellValuesBufferSize, int defaultFormatsBufferSize, int defaultFormulaBufferSize)
    {
        this._cells = cells;
        this._rowIndex = index;
        this._maxRCol = maxrCol;
        this._result = result;
        this._formulaEntries = new List<FormulaEntry>();
        if (defaultCellValuesBufferSize > -1)
        {
            this._values = new object[defaultCellValuesBufferSize + 2];
        }
        if (defaultFormatsBufferSize > -1)
        {
            this._formats = new object[defaultFormatsBufferSize + 2];
        }
        if (defaultFormulaBufferSize > -1)
        {
            this._formulas = new object[defaultFormulaBufferSize + 2];
        }
    }
    /// <summary>
    /// Needs Begin first, and writes everything through IOptimizedExcel2, so _spreadsheet must
    /// implement it.
    /// </summary>
    public void ReadCells()
    {
        // Starts at -1 so a first cell without an explicit position lands in column 0.
        int column = -1;
        int styleIndex = 0;
        IOptimizedExcel2 optimizedExcel = this._spreadsheet as IOptimizedExcel2;
        JalneFenXml2 excelXml = this._spreadsheet as JalneFenXml2;
        // Capacity of the values buffer; 0 when none was allocated, which skips value decoding for
        // every cell.
        int num4;
        if (this._values == null)
        {
            num4 = 0;
        }
        else
        {
            num4 = this._values.Length;
        }
        int newValues = 0;
        int newFormats = 0;
        int newFormulas = 0;
        int count = this._cells.Length;
        for (int i = 0; i < count; i++)
        {
            CT_Cell cT_Cell = this._cells[i];
            // A negative position means the column after the previous cell; otherwise the stored
            // position is used. Positions -1, -1, 5, -1 give columns 0, 1, 5, 6.
            if (cT_Cell.p_a < 0)
            {
                column++;
            }
            else
            {
                column = cT_Cell.p_a;
            }
            // Buffer slot for this column, shifted past the count in slot 0.
            int num8 = column + 1;
            object styleItem = null;
            // Unless opened data-only, _formats must be allocated and hold column+1; a style index
            // of 0 writes nothing.
            if (!this._dataOnly)
            {
                styleIndex = (int)cT_Cell.s;
                if (styleIndex > 0)
                {
                    string styleID;
                    optimizedExcel.ExcelSetCellFormat(this._book, this._rowIndex, column, styleIndex, out styleItem, out styleID);
                    this._formats[num8] = styleID;
                    newFormats++;
                }
            }
            object cell = null;
            bool isNumber = false;
            // Cells beyond the values buffer still get their format and formula; only the value is
            // skipped.
            if (num8 < num4)
            {
                switch (cT_Cell.t)
                {
                    // v is parsed as an invariant integer index into the shared string table. A
                    // missing table, a non-numeric v or an out-of-range index keeps the raw v;
                    // with five entries, v "3" picks entry 3.
                    case ST_CellType.s:
                        {
                            int result = 0;
                            string value = cT_Cell.v;
                            if (this._sst != null)
                            {
                                CT_Rst[] items = this._sst.si;
                                if (items != null && int.TryParse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out result))
                                {
                                    if (result < items.Length && result >= 0)
                                    {
                                        CT_Rst obj = this._sst.si[result];
                                        // An entry with empty plain text is rebuilt by joining the
                                        // text of every rich-text run; with no runs the value is
                                        // an empty string.
                                        if (string.IsNullOrEmpty(obj.t.Value))
                                        {
                                            cell = string.Empty;
                                            CT_RElt[] runs = obj.r;
                                            if (runs != null)
                                            {
                                                for (int j = 0; j < runs.Length; j++)
                                                {
                                                    cell = ((cell != null) ? cell.ToString() : null) + runs[j].t;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            cell = obj.t.Value;
                                        }
                                    }
                                    else
                                    {
                                        cell = value;
                                    }
                                }
                                else
                                {
                                    cell = value;
                                }
                            }
                            else
                            {
                                cell = value;
                            }
                            cell = ExcelXMLHelpers.UnescapeXmlChar(cell as string);
                            break;
                        }
                    case ST_CellType.b:
                        {
                            int i2;
                            // Any integer other than 0 is true, so "1" gives true and "0" false;
                            // non-integer text is kept as the string.
                            if (int.TryParse(cT_Cell.v, out i2))
                            {
                                cell = (i2 != 0);
                            }
                            else
                            {
                                cell = cT_Cell.v;
                            }
                            break;
                        }
                    case ST_CellType.inlineStr:
                        cell = ExcelXMLHelpers.UnescapeXmlChar(cT_Cell.@is.t.Value);
                        break;
                    case ST_CellType.str:
                        cell = ExcelXMLHelpers.UnescapeXmlChar(cT_Cell.v);
                        break;
                    case ST_CellType.e:
                        // Error text goes through GetErrorValue only when the spreadsheet is a
                        // JalneFenXml2; otherwise the raw text is kept.
                        if (excelXml != null)
                        {
                            cell = excelXml.GetErrorValue(cT_Cell.v);
                        }
                        else
                        {
                            cell = cT_Cell.v;
                        }
                        break;
                    default:
                        {
                            // Numeric and untyped cells: v "1,234.5" parses to 1234.5 and is
                            // flagged numeric, while unparsable text stays a string. A null v
                            // fails to parse and leaves cell null, so no value is written.
                            double num10 = -1.0;
                            string value = cT_Cell.v;
                            if (double.TryParse(value, _parseNumberStyle, NumberFormatInfo.InvariantInfo, out num10))
                            {
                                cell = num10;
                                isNumber = true;
                            }
                            else
                            {
                                cell = value;
                            }
                            break;
                        }
                }
                // The slot receives the out value returned by ExcelSetCellValue, not the decoded
                // cell; null cells are neither written nor counted.
                if (cell != null)
                {
                    object oldValue;
                    optimizedExcel.ExcelSetCellValue(this._book, this._rowIndex, column, cell, styleItem, this._result, isNumber, out oldValue);
                    this._values[num8] = oldValue;
                    newValues++;
                }
            }
            // Formulas are read unless the workbook is opened data-only, and DataAndFormulasOnly
            // brings them back.
            if (!this._dataOnly || this._dataAndFormulas)
            {
                CT_CellFormula f = cT_Cell.f;
                if (f != null)
                {
                    // True only for a cell in a shared formula that carries a shared index.
                    bool flag = f.t == ST_CellFormulaType.shared && f.siSpecified;
                    // A cell with formula text is a master or a plain formula, and it is set
                    // straight away.
                    if (!string.IsNullOrEmpty(f.Value))
                    {
                        object sharedFormulaColumns;
                        optimizedExcel.ExcelSetCellFormula(this._SheetIndex, this._rowIndex, column, f.Value, flag, f.si, out sharedFormulaColumns, out styleItem);
                        // The out styleItem from ExcelSetCellFormula replaces this cell's value
                        // slot. It counts as a new value only when the slot was empty, so a cell
                        // already given a value is not counted twice.
                        if (styleItem != null && num8 < num4)
                        {
                            if (this._values[column + 1] == null)
                            {
                                newValues++;
                            }
                            this._values[column + 1] = styleItem;
                        }
                        if (sharedFormulaColumns != null)
                        {
                            this._formulas[column + 1] = sharedFormulaColumns;
                            newFormulas++;
                            if (flag)
                            {
                                // The master's columns are registered under its shared index; a
                                // second master with the same index throws, because Hashtable.Add
                                // rejects duplicate keys.
                                this._si.Add(f.si, sharedFormulaColumns);
                            }
                        }
                        this._formulaCount++;
                    }
                    else if (flag)
                    {
                        this._formulaEntries.Add(new FormulaEntry(column, f));
                        this._formulaCount++;
                    }
                }
            }
        }
        // Counts accumulate since the last Reset, so slot 0 holds the running total rather than
        // only this call's. A null or empty buffer gets no count.
        this._valueCount += newValues;
        this._formatCount += newFormats;
        this._formulaCount += newFormulas;
        if (this._values != null && this._values.Length > 0)
        {
            this._values[0] = this._valueCount;
        }
        if (this._formats != null && this._formats.Length > 0)
        {
            this._formats[0] = this._formatCount;
        }
        if (this._formulas != null && this._formulas.Length > 0)
        {
            this._formulas[0] = this._formulaCount;
        }
    }
}
