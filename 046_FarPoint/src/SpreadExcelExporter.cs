/*
 * Adapts either a Spread control (RalraNo) or a single SheetView to the Excel reading and writing
 * interfaces it implements, and holds the per-workbook working state those members use. A
 * constructor binds the control or the sheet together with a CalcContext. The chart handler is
 * built lazily through ExportContext, and SetDataSource passes it the shared formula and reference
 * lists. Reset clears the working state between runs, while Finish applies the deferred validation
 * entries and then releases that state. Helper passes make empty cell, row and column backgrounds
 * transparent on sheets with a background image, and hide camera shapes that lie outside their
 * sheet's viewport.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Security.Permissions;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.CellType;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.InteropServices;

#region Excelio classes

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, FarPoint.Excel.IBackwardCompatibility, IOptimizedExcel4 {

    #region members
    /// <summary>
    /// The bound control, set only by the RalraNo constructors. Methods that test both this and
    /// activeSheet check this one first, except CreateChartIo, where a non-null activeSheet
    /// replaces the handler built from the control.
    /// </summary>
    private RalraNo spreadControl;
    /// <summary>
    /// The bound sheet when constructed from a SheetView. ApplyColumnCount also falls back to it
    /// when the sheet index is negative or no control is bound.
    /// </summary>
    private SheetView activeSheet;
    internal WorkbookWriter ExcelLayoutHelper;
    private ExcelSaveFlags saveFlags;
    private ExcelOpenFlags openFlags;
    internal bool IsInitialized;
    internal List<StyleInfo> StyleList;
    /// <summary>
    /// Finish sets this to null rather than clearing it.
    /// </summary>
    private int[] rowHeights;
    /// <summary>
    /// Created from the control or sheet by the non-default constructors. Reset and Finish call its
    /// Reset, and SetDataSource hands it to the chart handler.
    /// </summary>
    private CalcContext SharedFormulas;
    private int XfIndex;
    /// <summary>
    /// Prefix for the names built by BuildSheetName. Reset sets it to "x" + activeSheetIndex + "-",
    /// which gives "x-1-" because activeSheetIndex is -1 at that point.
    /// </summary>
    private string sheetNamePrefix;
    private string DefaultStyleName;
    /// <summary>
    /// Reset sets this to null instead of clearing it.
    /// </summary>
    private ArrayList pendingFormats;
    private ArrayList SupbookNames;
    private bool hasPendingStyles;
    private int sheetCounter;
    private Font DefaultFont;
    private bool compatibilityMode;
    private int pendingCellCount;
    private const int ArrowLineCap = 20;
    private const int DefaultZoomLimit = 60;
    /// <summary>
    /// 256 columns and 65,536 rows are the BIFF8 (.xls) sheet limits. The two Excel 2007 constants
    /// are the OOXML limits of 16,384 columns and 1,048,576 rows.
    /// </summary>
    internal const int ColumnLimit = 256;
    internal const int Excel2003MaxRows = 65536;
    /// <summary>
    /// MakeStyleModelTransparent also uses this value as a bit mask against openFlags.
    /// </summary>
    internal const int Excel2007ColumnCount = 16384;
    internal const int Excel2007MaxRows = 1048576;
    internal ExportMode2 ExportMode;
    private bool multiThreading;
    private ExcelFileHandler fileHandler;
    internal ExcelChartHandler chartHost;
    private bool appendTimestamp;
    private string suffix;
    private Hashtable styleNameMap;
    private NamedStyle pendingNamedStyle;
    private const int DefaultStyleIndex = 15;
    private ExcelHelper HelperCache;
    /// <summary>
    /// Excel's built-in defined names for a sheet's print area and its print titles.
    /// </summary>
    private const string PrintAreaName = "_xlnm.Print_Area";
    private const string PrintTitlesName = "_xlnm.Print_Titles";
    private ArrayList shapeList;
    private ArrayList blipList;
    private ArrayList anchorList;
    private ArrayList chartEntries;
    private ArrayList imageEntries;
    /// <summary>
    /// Static, so every instance of the class shares the same value.
    /// </summary>
    private static GeneralCellType defaultDateCellType;
    private Dictionary<string, int>[] columnIndexMaps;
    /// <summary>
    /// Each cache pairs a model with its lookup table. Finish drops both of them.
    /// </summary>
    private Tuple<ITableModelSupport, Hashtable> tableDataCache;
    private Tuple<WorksheetDataModel, Hashtable> customNameCache;
    private bool graphicsUnavailable;
    private int pageCount;
    /// <summary>
    /// English Metric Units per inch, the unit DrawingML uses for shape positions and sizes.
    /// </summary>
    private const long EmuPerInch = 914400L;

    /// <summary>
    /// Win32 call that copies an enhanced metafile's bytes into buffer. With a null buffer it
    /// returns only the required size in bytes.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "GetEnhMetaFileBits")]
    private static extern uint GetEnhMetaFileBits(IntPtr hemf, uint bufferSize, [Out] byte[] buffer);

    /// <summary>
    /// Frees an enhanced metafile handle; the handle must not be used after this call.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "DeleteEnhMetaFile")]
    private static extern bool DeleteEnhMetaFile(IntPtr hemf);

    /// <summary>
    /// Maps each distinct StyleInfo to an index. As a SortedList built with the default comparer,
    /// it needs StyleInfo keys to be comparable, or adding a key throws.
    /// </summary>
    internal SortedList<StyleInfo, int> StyleIndex = new SortedList<StyleInfo, int>();
    /// <summary>
    /// Cleared by both Reset and Finish.
    /// </summary>
    private List<TriCoordCellData> cellData = new List<TriCoordCellData>();
    private List<ColumnSpan> PendingColumnInfos = new List<ColumnSpan>();
    private ArrayList SharedFormulaRecords = new ArrayList();
    private ArrayList SharedFormulaIndexes = new ArrayList();
    private List<short> columnIndexes = new List<short>();
    private List<object> FormulaObjects = new List<object>();
    /// <summary>
    /// SetDataSource passes ExternSheetIndexes, ExternSheetRanges, SharedFormulaIndexes,
    /// SupbookPlaceholders, SharedFormulas, SupbookNames and FormulaObjects to the chart handler as
    /// one set.
    /// </summary>
    private ArrayList ExternSheetRanges = new ArrayList();
    private ArrayList SupbookPlaceholders = new ArrayList();
    private ExcelWarningList warnings = new ExcelWarningList();
    /// <summary>
    /// These two fields differ only by case. activeSheetIndex feeds sheetNamePrefix in Reset, while
    /// ActiveSheetIndex, together with existingSheetIndex, drives MapSheetIndex and the chart
    /// handler. In both, -1 means unset.
    /// </summary>
    private int activeSheetIndex = -1;
    private int ActiveSheetIndex = -1;
    private int existingSheetIndex = -1;
    private ArrayList dataModels = new ArrayList();
    private string DateFormatChars = "dDfFgGmMrRstTuUyY";
    /// <summary>
    /// Cleared by both Reset and Finish.
    /// </summary>
    private ListDictionary deferredCells = new ListDictionary();
    /// <summary>
    /// Holds object[] entries that Finish applies and then clears.
    /// </summary>
    private ArrayList deferredCalls = new ArrayList();
    private List<short> ExternSheetIndexes = new List<short>();
    private List<int> MergeRowData = new List<int>();
    private List<int> MergeColumnData = new List<int>();
    private Hashtable namedRanges = new Hashtable();
    private int activeStyleIndex = -1;
    private Dictionary<string, bool> drawingSaveFlags = new Dictionary<string, bool>();
    private Hashtable relationshipMap = new Hashtable();
    private Dictionary<SheetView, bool> sheetGridFlags = new Dictionary<SheetView, bool>();
    private Dictionary<SheetView, bool> pendingSheetFlags = new Dictionary<SheetView, bool>();
    /// <summary>
    /// Lookups ignore case under the current culture, so "Sales" and "SALES" share one entry.
    /// </summary>
    private Dictionary<string, string> CustomNameAliases = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
    private List<string> NamedStyleNames = new List<string>();
    private Dictionary<PaperKind, PaperSize> paperSizes = new Dictionary<PaperKind, PaperSize>();
    internal Dictionary<SheetView, List<PSShape>> SheetShapes = new Dictionary<SheetView, List<PSShape>>();
    private bool drawingObjectsVisible = true;
    private Hashtable cachedValues = new Hashtable();
    private List<object> objectItems = new List<object>();
    /// <summary>
    /// Maps a sheet name to a List&lt;SpreadCameraShape&gt;. HideStaleCameraShapes reads the map
    /// and then empties it.
    /// </summary>
    internal Hashtable cameraShapesBySheet = new Hashtable();

    /// <summary>
    /// Gets or sets whether multi-threading is used; the setting is passed on to the warning list.
    /// </summary>
    public bool MultiThreading
    {
        get { return multiThreading; }
        set
        {
            // Only an actual change is forwarded. The warning list converts to
            // ISupportMultiThreading implicitly, so the null check only guards against warnings
            // itself being null.
            if (multiThreading != value)
            {
                multiThreading = value;
                ISupportMultiThreading support = warnings;
                if (support != null)
                    support.MultiThreading = value;
            }
        }
    }

    void FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData.WriteUnsupportedData(XmlWriter writer, int sheetIndex)
    {
    }

    #region JalneFenXml2 メンバ

    /// <summary>
    /// Matches the error literals exactly and case-sensitively. Any other text, such as "#UNKNOWN",
    /// comes back unchanged as a string rather than as a CalcError.
    /// </summary>
    object JalneFenXml2.GetErrorValue(string stringError)
    {
        switch (stringError)
        {
            case "#NULL!":
                return CalcError.Null;
            case "#DIV/0!":
                return CalcError.DivideByZero;
            case "#NAME?":
                return CalcError.Name;
            case "#N/A":
                return CalcError.NotAvailable;
            case "#NUM!":
                return CalcError.Number;
            case "#REF!":
                return CalcError.Reference;
            case "#VALUE!":
                return CalcError.Value;
            default:
                return stringError;
        }
    }

    /// <summary>
    /// Maps the BIFF error bytes 0x00, 0x07, 0x0F, 0x17, 0x1D, 0x24 and 0x2A to the same CalcError
    /// values as the string overload: #NULL!, #DIV/0!, #VALUE!, #REF!, #NAME?, #NUM! and #N/A.
    /// Unlike that overload, an unknown code returns null.
    /// </summary>
    object JalneFenBiffRead3.GetErrorValue(byte errorCode)
    {
        switch (errorCode)
        {
            case 0:
                return CalcError.Null;
            case 7:
                return CalcError.DivideByZero;
            case 15:
                return CalcError.Value;
            case 23:
                return CalcError.Reference;
            case 29:
                return CalcError.Name;
            case 42:
                return CalcError.NotAvailable;
            case 36:
                return CalcError.Number;
            default:
                return null;
        }
    }

    /// <summary>
    /// Sets the column count of the sheet view.
    /// </summary>
    /// <param name="sheetIndex">Index of the sheet.</param>
    /// <param name="colCount">The column count.</param>
    void JalneFenXml2.SetSheetViewColumnCount(int sheetIndex, int colCount)
    {
        // Delegates to ApplyColumnCount, which resolves the target sheet and skips counts that are
        // already set.
        ApplyColumnCount(sheetIndex, colCount);
    }

    /// <summary>
    /// Sets the column count of sheet view.
    /// </summary>
    /// <param name="sheetIndex">Index of the sheet.</param>
    /// <param name="colCount">The col count.</param>
    private void ApplyColumnCount(int sheetIndex, int colCount)
    {
        // With a control and a non-negative index, the sheet comes from MapSheetIndex, so every
        // index resolves to existingSheetIndex once ActiveSheetIndex is set. A negative index, or
        // no control, falls back to activeSheet. If that is also null, nothing happens.
        SheetView view = ((spreadControl != null) && (sheetIndex >= 0)) ? spreadControl.Sheets[MapSheetIndex(sheetIndex)] : activeSheet;
        if ((view != null) && (view.ColumnCount != colCount))
        {
            // The deserializing flag is turned off only for the assignment and then restored.
            // ColumnCount is therefore set with the flag off, and the view keeps whatever flag
            // state it had before.
            bool isPaint = view.deserializing;
            view.deserializing = false;
            view.ColumnCount = colCount;
            view.deserializing = isPaint;
        }
    }

    #endregion JalneFenXml2 メンバ

    #region Chart io

    /// <summary>
    /// Gets the chart handler, creating it on first use.
    /// </summary>
    internal ExcelChartHandler ExportContext
    {
        get
        {
            // Creation is retried on each access while chartHost is null. That includes after
            // CreateChartIo returned null and after Finish dropped the handler.
            if (chartHost == null)
                chartHost = CreateChartIo();
            return chartHost;
        }
    }

    /// <summary>
    /// Creates the chart handler; returns null when the required permission is denied.
    /// </summary>
    private ExcelChartHandler CreateChartIo()
    {
        ExcelChartHandler handler = null;
        try
        {
            // Any exception from the SkipVerification demand, not only a SecurityException, makes
            // this return null, and ExportContext then yields null.
            SecurityPermission permission = new SecurityPermission(SecurityPermissionFlag.SkipVerification);
            permission.Demand();
        }
        catch
        {
            return null;
        }
        // If both the control and the sheet are set, the second assignment wins and the
        // sheet-based handler is used. If neither is set, null is returned. Only the control-based
        // handler receives ActiveSheetIndex and existingSheetIndex.
        if (spreadControl != null)
            handler = new ExcelChartHandler(spreadControl, (JalneFenBiffRead)this, (JalneFenBiffWrite)this, warnings, ActiveSheetIndex, existingSheetIndex);
        if (activeSheet != null)
            handler = new ExcelChartHandler(activeSheet, (JalneFenBiffRead)this, (JalneFenBiffWrite)this, warnings);
        return handler;
    }

    /// <summary>
    /// Gets the excel chart reader.
    /// </summary>
    /// <value>The excel chart reader.</value>
    public JalneFenChartReader ExcelChartReader
    {
        get
        {
            // Reading this property may create the chart handler, and it returns null when
            // creation failed.
            return ExportContext;
        }
    }

    /// <summary>
    /// Gets the excel chart writer.
    /// </summary>
    /// <value>The excel chart writer.</value>
    public JalneFenChartWriter ExcelChartWriter
    {
        get
        {
            return ExportContext;
        }
    }

    /// <summary>
    /// Sets the data source.
    /// </summary>
    public void SetDataSource()
    {
        // This does not create the handler. If no chart property has been read yet, the lists are
        // not passed anywhere.
        if (chartHost != null)
            chartHost.SetChartData(
                ExternSheetIndexes, ExternSheetRanges, SharedFormulaIndexes, SupbookPlaceholders, SharedFormulas, SupbookNames, FormulaObjects);
    }

    #endregion

    #endregion

    #region constructor

    public SpreadExcelExporter()
    {
        // At this point fileHandler is always null, because Reset and the constructors set it no
        // earlier. The layout helper is therefore always built with ExcelWorkbookType.None.
        resourceManager = ExcelFileHandler.GetResources();
        StyleList = new List<StyleInfo>();
        // ExportMode still holds its default value here, since neither a field initializer nor
        // this constructor assigns it.
        ExcelLayoutHelper = new WorkbookWriter(ExportMode, fileHandler == null ? ExcelWorkbookType.None : fileHandler.OpeningWorkbookType);
    }

    public SpreadExcelExporter(RalraNo ss)
        : this()
    {
        // Installs a fresh ExcelContext on the control, a step Reset repeats. Finish later sets
        // ContextState to null.
        spreadControl = ss;
        spreadControl.ContextState = new ExcelContext();
        SharedFormulas = new CalcContext(ss);
    }

    public SpreadExcelExporter(SheetView sv)
        : this()
    {
        activeSheet = sv;
        SharedFormulas = new CalcContext(sv);
    }

    internal SpreadExcelExporter(RalraNo ss, ExcelWarningList warnings)
        : this(ss)
    {
        // Replaces the list from the field initializer so warnings collect into the caller's list.
        // Reset later swaps in a new list again.
        this.warnings = warnings;
    }
    #endregion

    #region private functions

    /// <summary>
    /// Determines whether the spreadsheet or sheetview has named style.
    /// </summary>
    /// <returns></returns>
    private bool HasNumberedNamedStyles()
    {
        // When a control is bound, only the control's styles are checked, even if activeSheet is
        // also set.
        if (spreadControl != null)
        {
            if (HasExcelNamedStyle(spreadControl.NamedStyles))
                return true;
        }
        else if (activeSheet != null)
        {
            if (HasExcelNamedStyle(activeSheet.NamedStyles))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Determines whether the collection holds a style named "x", a number and "-".
    /// </summary>
    /// <param name="collection">The collection.</param>
    /// <returns></returns>
    private bool HasExcelNamedStyle(NamedStyleCollection collection)
    {
        // A name matches when it starts with "x", its first "-" comes after at least one more
        // character, and the text between them parses as an int. "x3-Normal" gives "3" and
        // matches. "x-1-" finds "-" at index 1 and fails, and "xA-B" fails because "A" is not an
        // int.
        if (collection == null)
            return false;
        foreach (NamedStyle ns in collection)
        {
            string name = ns.Name;
            if (name.StartsWith("x", StringComparison.Ordinal))
            {
                int iIndex = name.IndexOf("-", 1);
                if (iIndex > 1)
                {
                    string iSheetID = name.Substring(1, iIndex - 1);
                    int iSheetIndex;
                    if (int.TryParse(iSheetID, out iSheetIndex))
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Gets the name of the file.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns></returns>
    private string BuildSheetName(int index)
    {
        // With index 4 and the prefix "x-1-" from Reset, this yields "x-1-4", followed by suffix
        // when appendTimestamp is set. The index is formatted with the invariant culture, so its
        // digits do not vary by locale.
        if (appendTimestamp)
            return sheetNamePrefix + index.ToString(CultureInfo.InvariantCulture) + suffix;
        return sheetNamePrefix + index.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Clears the working state of this instance.
    /// </summary>
    public void Reset()
    {
        // Returns the instance to a fresh working state without rebinding the control or sheet.
        // Unlike Finish, it also resets the flags, XfIndex, the sheet indexes and fileHandler, and
        // it replaces the warning list.
        if (StyleList != null)
            StyleList.Clear();
        saveFlags = ExcelSaveFlags.NoFlagsSet;
        openFlags = ExcelOpenFlags.NoFlagsSet;

        activeSheetIndex = -1;
        // activeSheetIndex was set to -1 on the line above, so the prefix is always "x-1-" here.
        sheetNamePrefix = "x" + activeSheetIndex.ToString(CultureInfo.InvariantCulture) + "-";
        if (spreadControl != null)
        {
            spreadControl.ContextState = new ExcelContext();
        }
        StyleIndex.Clear();
        if (StyleList != null)
            StyleList.Clear();
        cellData.Clear();
        PendingColumnInfos.Clear();
        SharedFormulaRecords.Clear();
        SharedFormulaIndexes.Clear();
        columnIndexes.Clear();
        FormulaObjects.Clear();
        CustomNameAliases.Clear();
        SupbookPlaceholders.Clear();
        dataModels.Clear();
        ExternSheetRanges.Clear();
        SupbookPlaceholders.Clear();
        SharedFormulas.Reset();
        // A new list replaces the old one, so a reference obtained from Warnings before Reset
        // keeps the earlier warnings.
        warnings = new ExcelWarningList();
        XfIndex = 0;
        ActiveSheetIndex = -1;
        existingSheetIndex = -1;
        pendingFormats = null;
        deferredCells.Clear();
        SupbookNames = null;
        hasPendingStyles = false;
        compatibilityMode = false;
        if (blipList != null)
        {
            blipList.Clear();
        }
        if (anchorList != null)
        {
            anchorList.Clear();
        }
        if (shapeList != null)
        {
            shapeList.Clear();
            // shapeList becomes null while blipList and anchorList stay as empty lists, so code
            // that reads shapeList must handle null.
            shapeList = null;
        }
        cachedValues.Clear();
        sheetCounter = 0;
        drawingObjectsVisible = true;
        fileHandler = null;
    }

    /// <summary>
    /// Gets warnings.
    /// </summary>
    /// <value>The warning.</value>
    public ExcelWarningList Warnings
    {
        get { return warnings; }
    }

    /// <summary>
    /// Gets or sets the Excel save flags.
    /// </summary>
    /// <value>The save flags.</value>
    public ExcelSaveFlags SaveFlags
    {
        get { return saveFlags; }
        set { saveFlags = value; }
    }

    /// <summary>
    /// Gets or sets the Excel open flags.
    /// </summary>
    /// <value>The open flags.</value>
    public ExcelOpenFlags OpenFlags
    {
        get { return openFlags; }
        set { openFlags = value; }
    }

    /// <summary>
    /// Determines whether the save flags hold NoFormulas.
    /// </summary>
    protected bool IsSaveCompatibilityFlagSet()
    {
        // True when NoFormulas is among the save flags, whatever other bits are also set. The
        // three tests below work the same way for their own flags.
        return ((saveFlags & ExcelSaveFlags.NoFormulas) == ExcelSaveFlags.NoFormulas);
    }

    /// <summary>
    /// Determines whether the save flags hold SaveCustomColumnHeaders.
    /// </summary>
    protected bool IsSaveStylesFlagSet()
    {
        return ((saveFlags & ExcelSaveFlags.SaveCustomColumnHeaders) == ExcelSaveFlags.SaveCustomColumnHeaders);
    }

    /// <summary>
    /// Determines whether the open flags hold DataOnly.
    /// </summary>
    protected bool IsOpenFlag8Set()
    {
        return ((openFlags & ExcelOpenFlags.DataOnly) == ExcelOpenFlags.DataOnly);
    }

    /// <summary>
    /// Determines whether the open flags hold RowHeaders.
    /// </summary>
    protected bool IsOpenFlag4Set()
    {
        return ((openFlags & ExcelOpenFlags.RowHeaders) == ExcelOpenFlags.RowHeaders);
    }

    /// <summary>
    /// Maps a sheet index to the existing sheet index when one is set.
    /// </summary>
    /// <param name="rowIndex">Index of the sheet.</param>
    /// <returns></returns>
    internal int MapSheetIndex(int rowIndex)
    {
        // Once ActiveSheetIndex is set, every incoming index maps to existingSheetIndex. For
        // example, with ActiveSheetIndex 0 and existingSheetIndex 2, both 0 and 5 return 2, so all
        // per-sheet calls target that one sheet.
        if (ActiveSheetIndex == -1)
            return rowIndex;
        return existingSheetIndex;
    }

    /// <summary>
    /// Finishes this instance.
    /// </summary>
    public void Finish()
    {
        // Deferred validation entries are applied first, while the control, activeSheet and layout
        // helper are still in place. The rest of the method then discards the working state.
        if (deferredCalls != null)
        {
            for (int i = 0; i < deferredCalls.Count; i++)
            {
                // Convert.ToInt32 and Convert.ToBoolean accept any convertible boxed value. An
                // element that is not an object[], or a non-ArrayList at index 2 or 3, throws.
                int startRowIndex = Convert.ToInt32(((object[])deferredCalls[i])[0]);
                int startColumnIndex = Convert.ToInt32(((object[])deferredCalls[i])[1]);
                ArrayList pivotTableNames = (ArrayList)((object[])deferredCalls[i])[2];
                ArrayList pivotTableViewLocations = (ArrayList)((object[])deferredCalls[i])[3];
                bool isCreatedUsingVersion12 = Convert.ToBoolean(((object[])deferredCalls[i])[4]);
                // Each deferred entry is an object[] of the validation ExcelSetValidationData kept
                // (its two indexes, list items, editable ranges and filter flag). The first two are
                // only compared against SheetCount, so an entry is processed only with a spread
                // control. Entries for a bare SheetView are dropped when deferredCalls is cleared.
                if (spreadControl != null && (startRowIndex <= spreadControl.SheetCount && startColumnIndex <= spreadControl.SheetCount))
                    ExcelLayoutHelper.ApplyComboBoxValidation(startRowIndex, startColumnIndex, pivotTableNames, null, pivotTableViewLocations, isCreatedUsingVersion12, spreadControl, activeSheet, this);
            }
            // Cleared so that a second Finish does not apply the same validations again.
            deferredCalls.Clear();
        }
        if (deferredCells != null)
        {
            deferredCells.Clear();
        }
        pendingCellCount = 0;
        if (StyleIndex != null)
            StyleIndex.Clear();

        if (StyleList != null)
            StyleList.Clear();

        if (rowHeights != null)
            rowHeights = null;

        if (PendingColumnInfos != null)
            PendingColumnInfos.Clear();

        if (cellData != null)
            cellData.Clear();

        if (SharedFormulaIndexes != null)
            SharedFormulaIndexes.Clear();

        if (columnIndexes != null)
            columnIndexes.Clear();
        FormulaObjects.Clear();
        CustomNameAliases.Clear();

        if (SupbookPlaceholders != null)
            SupbookPlaceholders.Clear();

        if (ExternSheetRanges != null)
            ExternSheetRanges.Clear();

        if (SharedFormulas != null)
        {
            SharedFormulas.Reset();
        }

        if (SupbookNames != null)
            SupbookNames.Clear();

        // Each sheet's deserializing flag is turned off and its ExcelData released. The control's
        // ContextState stays null until a constructor or Reset assigns a new ExcelContext.
        if (spreadControl != null)
        {
            foreach (SheetView sheetView in spreadControl.Sheets)
            {
                sheetView.deserializing = false;
                sheetView.ExcelData = null;
            }
            spreadControl.ContextState = null;
        }
        else if (activeSheet != null)
        {
            activeSheet.deserializing = false;
            activeSheet.ExcelData = null;
        }

        // The chart handler is finished and dropped, so the next ExportContext access creates a
        // new one.
        if (chartHost != null)
        {
            chartHost.Finish();
            chartHost = null;
        }
        ExternSheetIndexes.Clear();
        tableDataCache = null;
        customNameCache = null;
    }

    /// <summary>
    /// Determines whether the specified file is an Excel file and of which workbook type.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <param name="workbookType">Type of the workbook.</param>
    /// <param name="isExcelFile">if set to <c>true</c> [is excel file].</param>
    /// <returns>
    /// 	<c>true</c> if [is excel file] [the specified file name]; otherwise, <c>false</c>.
    /// </returns>
    public bool DetectWorkbookType(string fileName, ref ExcelWorkbookType workbookType, out bool isExcelFile)
    {
        // The handler gets the control's Workbook, or null for a bare sheet. It is used only for
        // this check and is not stored in fileHandler.
        ExcelFileHandler CheckXlsxorXlsm = new ExcelFileHandler(this, spreadControl == null ? null : spreadControl.Workbook);
        // isBiffWorkbook starts as true and is updated by IsExcelFile. It only chooses between
        // BIFF and OOXML when IsExcelFile returns true; otherwise workbookType becomes None,
        // whatever isExcelFile reports.
        bool isBiffWorkbook = true;
        bool ret = CheckXlsxorXlsm.IsExcelFile(fileName, ref isBiffWorkbook, out isExcelFile);
        if (ret)
        {
            if (isBiffWorkbook)
                workbookType = ExcelWorkbookType.BIFF;
            else
                workbookType = ExcelWorkbookType.OOXML;
        }
        else
        {
            workbookType = ExcelWorkbookType.None;
        }
        return ret;
    }

    /// <summary>
    /// Opens the excel file.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <param name="defaultColumnWidth">Width of the default column.</param>
    /// <param name="defaultRowHeight">Height of the default row.</param>
    /// <param name="openFlags">The open flags.</param>
    /// <returns></returns>
    public bool OpenFile(string fileName, int defaultColumnWidth, int defaultRowHeight, ExcelOpenFlags openFlags)
    {
        // Forwards to the five-argument overload with null as the last argument.
        return OpenFile(fileName, defaultColumnWidth, defaultRowHeight, openFlags, null);
    }

    #endregion

    #region Background functions

    /// <summary>
    /// Main Background process. It goes through each sheetview, and adjusts the style infos.  Most of them are switched to NamedStyles if they are not already.
    /// </summary>
    private void MakeBackgroundsTransparent()
    {
        // One table is shared by every sheet, so each named style gets a single "- Transparent"
        // copy that all sheets reuse by name. The copy is added only to the style model of the
        // sheet where that name is met first.
        Hashtable transparentBackgroundStyles = new Hashtable();
        if (spreadControl != null)
        {
            foreach (SheetView sheetView in spreadControl.Sheets)
            {
                // Only sheets with a background image are changed; other sheets keep their back
                // colors.
                if (sheetView.BackgroundImage != null)
                    MakeSheetTransparent(sheetView, transparentBackgroundStyles);
            }
        }
        else if (activeSheet != null && activeSheet.BackgroundImage != null)
        {
            MakeSheetTransparent(activeSheet, transparentBackgroundStyles);
        }
        transparentBackgroundStyles.Clear();
    }

    /// <summary>
    /// Handles the background of a sheet by gettting the default sheet model and handling the cells, columns, rows, conditional formatting.
    /// </summary>
    /// <param name="sheetView">The sheet view.</param>
    /// <param name="transparentBackgroundStyles">The transparent background styles.</param>
    private void MakeSheetTransparent(SheetView sheetView, Hashtable transparentBackgroundStyles)
    {
        // The cast requires a DefaultSheetStyleModel; any other style model type throws
        // InvalidCastException.
        MakeStyleModelTransparent((DefaultSheetStyleModel)sheetView.StyleModel, transparentBackgroundStyles);
    }

    /// <summary>
    /// Handles the background.
    /// </summary>
    /// <param name="dsm">The DSM.</param>
    /// <param name="transparentBackgroundStyles">The transparent background styles.</param>
    private void MakeStyleModelTransparent(DefaultSheetStyleModel dsm, Hashtable transparentBackgroundStyles)
    {
        // Handles two storage layouts. A worksheet-backed model is walked with
        // WorksheetStyleEnumerator, while sparse cell, column and row tables are walked by index.
        if (dsm is WorksheetStyleModel)
        {
            WorksheetStyleModel wsm = dsm as WorksheetStyleModel;
            WorksheetStyleEnumerator e = new WorksheetStyleEnumerator(wsm.worksheet, WorksheetStyleEnumerator.Filter.Everything);
            while (e.MoveNext())
            {
                // An entry may be a StyleInfo or the name of a named style; a name is resolved
                // through the model's NamedStyles.
                object _styleName = e.CurrentStyleInfo;
                StyleInfo styleInfo = _styleName as StyleInfo;
                if (styleInfo == null)
                    styleInfo = wsm.NamedStyles.Find(_styleName as string);
                // Only an empty BackColor is replaced, so explicit colors survive. A NamedStyle
                // "Header" gets one copy, "Header- Transparent", with a transparent back color,
                // and each cell that used it is pointed at the copy. A plain StyleInfo is changed
                // in place and written back with SetDirectInfo.
                if (styleInfo.BackColor.IsEmpty)
                {
                    if (styleInfo is NamedStyle)
                    {
                        string name = ((NamedStyle)styleInfo).Name;
                        NamedStyle transparentStyle = transparentBackgroundStyles[name] as NamedStyle;
                        if (transparentStyle == null)
                        {
                            transparentStyle = new NamedStyle(name + "- Transparent", styleInfo.Parent, styleInfo);
                            transparentStyle.BackColor = Color.Transparent;
                            dsm.NamedStyles.Add(transparentStyle);
                            wsm.SetDirectName(e.RowIndex, e.ColumnIndex, transparentStyle.Name);
                            transparentBackgroundStyles.Add(name, transparentStyle);
                        }
                        else
                            wsm.SetDirectName(e.RowIndex, e.ColumnIndex, transparentStyle.Name);   
                    }
                    else
                    {
                        styleInfo.BackColor = Color.Transparent;
                        wsm.SetDirectInfo(e.RowIndex, e.ColumnIndex, styleInfo);
                    }
                }
            }

            // The Row and Column filter passes repeat the cell pass, storing results with one of
            // the two indexes set to -1.
            e = new WorksheetStyleEnumerator(wsm.worksheet, WorksheetStyleEnumerator.Filter.Row);
            while (e.MoveNext())
            {
                object _styleName = e.CurrentStyleInfo;
                StyleInfo styleInfo = _styleName as StyleInfo;
                if (styleInfo == null)
                    styleInfo = wsm.NamedStyles.Find(_styleName as string);
                if (styleInfo.BackColor.IsEmpty)
                {
                    if (styleInfo is NamedStyle)
                    {
                        string name = ((NamedStyle)styleInfo).Name;
                        NamedStyle transparentStyle = transparentBackgroundStyles[name] as NamedStyle;
                        if (transparentStyle == null)
                        {
                            transparentStyle = new NamedStyle(name + "- Transparent", styleInfo.Parent, styleInfo);
                            transparentStyle.BackColor = Color.Transparent;
                            dsm.NamedStyles.Add(transparentStyle);
                            wsm.SetDirectName(-1, e.ColumnIndex, transparentStyle.Name);
                            transparentBackgroundStyles.Add(name, transparentStyle);
                        }
                        else
                            wsm.SetDirectName(-1, e.ColumnIndex, transparentStyle.Name);
                    }
                    else
                    {
                        styleInfo.BackColor = Color.Transparent;
                        wsm.SetDirectInfo(-1, e.ColumnIndex, styleInfo);
                    }
                }
            }

            e = new WorksheetStyleEnumerator(wsm.worksheet, WorksheetStyleEnumerator.Filter.Column);
            while (e.MoveNext())
            {
                object _styleName = e.CurrentStyleInfo;
                StyleInfo styleInfo = _styleName as StyleInfo;
                if (styleInfo == null)
                    styleInfo = wsm.NamedStyles.Find(_styleName as string);
                if (styleInfo.BackColor.IsEmpty)
                {
                    if (styleInfo is NamedStyle)
                    {
                        string name = ((NamedStyle)styleInfo).Name;
                        NamedStyle transparentStyle = transparentBackgroundStyles[name] as NamedStyle;
                        if (transparentStyle == null)
                        {
                            transparentStyle = new NamedStyle(name + "- Transparent", styleInfo.Parent, styleInfo);
                            transparentStyle.BackColor = Color.Transparent;
                            dsm.NamedStyles.Add(transparentStyle);
                            wsm.SetDirectName(e.RowIndex, -1, transparentStyle.Name);
                            transparentBackgroundStyles.Add(name, transparentStyle);
                        }
                        else
                            wsm.SetDirectName(e.RowIndex, -1, transparentStyle.Name); 
                    }
                    else
                    {
                        styleInfo.BackColor = Color.Transparent;
                        wsm.SetDirectInfo(e.RowIndex, -1, styleInfo);
                    }
                }
            }

        }
        else
        {
            #region Sparse storage version
            // GetNextRow and GetNextColumnAtOrAfter start from -1 and return -1 when no further
            // stored entry exists, which ends each loop.
            SparseMatrix sr = dsm.CellInfo;
            int z = -1;
            z = sr.GetNextRow(z);
            while (z != -1)
            {
                int p = -1;
                p = sr.GetNextColumnAtOrAfter(z, p);
                while (p != -1)
                {
                    StyleInfo styleInfo = dsm.GetDirectInfo(z, p, null);
                    if (styleInfo.BackColor.IsEmpty)
                    {
                        if (styleInfo is NamedStyle)
                        {
                            string name = ((NamedStyle)styleInfo).Name;
                            NamedStyle transparentStyle = transparentBackgroundStyles[name] as NamedStyle;
                            if (transparentStyle == null)
                            {
                                transparentStyle = new NamedStyle(name + "- Transparent", styleInfo.Parent, styleInfo);
                                transparentStyle.BackColor = Color.Transparent;
                                dsm.NamedStyles.Add(transparentStyle);
                                // The cell now stores the copy's name rather than a style object.
                                sr[z, p] = transparentStyle.Name;
                                transparentBackgroundStyles.Add(name, transparentStyle);
                            }
                            else
                                sr[z, p] = transparentStyle.Name;
                        }
                        else
                        {
                            // The returned style object is changed directly, and nothing is
                            // assigned back into sr.
                            styleInfo.BackColor = Color.Transparent;
                        }
                    }
                    p = sr.GetNextColumnAtOrAfter(z, p);
                }
                z = sr.GetNextRow(z);
            }

            z = -1;
            // Column styles are read as (-1, column); the row styles that follow are read as (row,
            // -1).
            SparseArray2 cr = dsm.ColumnInfo;
            z = cr.NextNonNullIndexOf(z);
            while (z != -1)
            {
                StyleInfo styleInfo = dsm.GetDirectInfo(-1, z, null);
                if (styleInfo.BackColor.IsEmpty)
                {
                    if (styleInfo is NamedStyle)
                    {
                        string name = ((NamedStyle)styleInfo).Name;
                        NamedStyle transparentStyle = transparentBackgroundStyles[name] as NamedStyle;
                        if (transparentStyle == null)
                        {
                            transparentStyle = new NamedStyle(name + "- Transparent", styleInfo.Parent, styleInfo);
                            transparentStyle.BackColor = Color.Transparent;
                            dsm.NamedStyles.Add(transparentStyle);
                            cr[z] = transparentStyle.Name;
                            transparentBackgroundStyles.Add(name, transparentStyle);
                        }
                        else
                            cr[z] = transparentStyle.Name;
                    }
                    else
                    {
                        styleInfo.BackColor = Color.Transparent;
                    }
                }
                z = cr.NextNonNullIndexOf(z);
            }

            SparseArray2 rr = dsm.RowInfo;
            z = -1;
            z = rr.NextNonNullIndexOf(z);
            while (z != -1)
            {
                StyleInfo styleInfo = dsm.GetDirectInfo(z, -1, null);
                if (styleInfo.BackColor.IsEmpty)
                {
                    if (styleInfo is NamedStyle)
                    {
                        string name = ((NamedStyle)styleInfo).Name;
                        NamedStyle transparentStyle = transparentBackgroundStyles[name] as NamedStyle;
                        if (transparentStyle == null)
                        {
                            transparentStyle = new NamedStyle(name + "- Transparent", styleInfo.Parent, styleInfo);
                            transparentStyle.BackColor = Color.Transparent;
                            dsm.NamedStyles.Add(transparentStyle);
                            rr[z] = transparentStyle.Name;
                            transparentBackgroundStyles.Add(name, transparentStyle);
                        }
                        else
                            rr[z] = transparentStyle.Name;
                    }
                    else
                    {
                        styleInfo.BackColor = Color.Transparent;
                    }
                }
                z = rr.NextNonNullIndexOf(z);
            }
            #endregion
        }
        // Conditional formats are adjusted only when openFlags contains the bit equal to
        // Excel2007ColumnCount (16384).
        if (((int)openFlags & Excel2007ColumnCount) == Excel2007ColumnCount)
        {
            SparseMatrix cfsm = dsm.ConditionalFormatCellInfo;
            if (cfsm != null)
            {
                int z = -1;
                z = cfsm.GetNextRow(z);
                while (z != -1)
                {
                    int p = -1;
                    p = cfsm.GetNextColumnAtOrAfter(z, p);
                    while (p != -1)
                    {
                        ConditionalFormatCollection cfe = cfsm[z, p] as ConditionalFormatCollection;
                        if (cfe != null)
                        {
                            foreach (ConditionalFormat cf in cfe)
                            {
                                if (cf.Style != null)
                                {
                                    if (cf.Style.BackColor.IsEmpty)
                                    {
                                        // Each matching format's style is replaced by a new
                                        // unnamed NamedStyle with a transparent back color. These
                                        // copies are neither cached nor added to NamedStyles, so
                                        // every format gets its own copy.
                                        NamedStyle styleInfo = new NamedStyle(string.Empty, cf.Style.Parent, cf.Style);
                                        styleInfo.BackColor = Color.Transparent;
                                        cf.Style = styleInfo;
                                    }
                                }
                            }
                        }
                        p = cfsm.GetNextColumnAtOrAfter(z, p);
                    }
                    z = cfsm.GetNextRow(z);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Walks the camera shapes recorded per sheet name and passes each one to AddShapeUniquely for
    /// its sheet. Shapes reported as in the sheet that are visible but outside the sheet's viewport
    /// are hidden through SetVisibleSilently.
    /// </summary>
    internal void HideStaleCameraShapes()
    {
        if (spreadControl != null)
        {
            SheetView sv = null;

            foreach (string sheetName in cameraShapesBySheet.Keys)
            {
                // Names that do not resolve to a sheet of the control are skipped.
                sv = spreadControl.Sheets[sheetName];
                if (sv != null)
                {
                    List<SpreadCameraShape> camerashapes = (List<SpreadCameraShape>)cameraShapesBySheet[sheetName];
                    int count = camerashapes.Count;
                    for (int i = 0; i < count; i++)
                    {
                        PSShape shape = camerashapes[i];
                        // The returned flag gates hiding: shapes not reported as in the sheet keep
                        // their visibility.
                        bool isInSheet = WorkbookWriter.AddShapeUniquely(sv, shape); //Shape is in range
                        if (shape != null && isInSheet && shape.Visible && !sv.DrawingContainer.IsShapeWithinViewport(shape))
                            shape.SetVisibleSilently(false);
                    }
                }
            }
        }
        else if (activeSheet != null)
        {
            // With a bare sheet, only the entry whose key equals activeSheet.SheetName under
            // ordinal, case-sensitive comparison is used. Other entries are discarded by the Clear
            // below.
            foreach (string sheetName in cameraShapesBySheet.Keys)
            {
                if (sheetName == activeSheet.SheetName)
                {
                    List<SpreadCameraShape> camerashapes = (List<SpreadCameraShape>)cameraShapesBySheet[sheetName];
                    int count = camerashapes.Count;
                    for (int i = 0; i < count; i++)
                    {
                        PSShape shape = camerashapes[i];
                        bool isInSheet = WorkbookWriter.AddShapeUniquely(activeSheet, shape); //Shape is in range
                        if (shape != null && isInSheet && shape.Visible && !activeSheet.DrawingContainer.IsShapeWithinViewport(shape))
                            shape.SetVisibleSilently(false);
                    }
                }
            }
        }
        // The map is emptied in both branches, so each recorded shape is handled only once.
        cameraShapesBySheet.Clear();
    }

}
#endregion
