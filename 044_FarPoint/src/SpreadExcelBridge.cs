/*
 * Connects either a RalraNo control or a single SheetView to Excel reading and writing by
 * implementing many reader, writer and support interfaces in one partial class. The constructor
 * binds one of the two targets, and most helpers branch on whichever is set. During a load, list
 * and cache fields collect names, values, styles and deferred items. Finish replays the queued
 * PendingValidations entries, clears those caches and drops per-sheet Excel data; ResetState
 * returns the fields to their starting values. Chart work goes through a lazily created adapter
 * that shares the bridge's warnings and sheet mapping.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;

internal partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Win32 call that copies an enhanced metafile's bytes into the buffer; a null buffer with zero
    /// size returns the size needed.
    /// </summary>
    [DllImport("gdi32.dll")]
    static extern System.UInt32 GetEnhMetaFileBits(IntPtr hemf, uint cbBuffer, [Out] Byte[] lpbBuffer);

    /// <summary>
    /// Frees an enhanced metafile handle once its bits have been read.
    /// </summary>
    [DllImport("gdi32.dll")]
    static extern bool DeleteEnhMetaFile(IntPtr hemf);

    /// <summary>
    /// Set only by the RalraNo constructors; when it is non-null, sheet indexes resolve through its
    /// Sheets collection.
    /// </summary>
    private RalraNo spreadControl;
    /// <summary>
    /// Set only by the SheetView constructor; it is the target whenever no control is bound.
    /// </summary>
    private SheetView sheetView;
    internal ExcelSheetImporter SheetWriter;
    private ExcelSaveFlags saveFlags;
    private ExcelOpenFlags openFlags;
    internal bool IsExporting;
    internal List<StyleInfo> StyleInfos;
    private int[] pendingRows;
    private FormulaLoader formulaContext;
    /// <summary>
    /// Reset to 0 by ResetState.
    /// </summary>
    private int sheetCounter;

    /// <summary>
    /// Any new style (a grow style) string has a prefix, e.g., "x0-1", obtained from the previous style name + "-" followed by a new integer
    /// after "x" prefix.
    /// </summary>
    private string namePrefix;
    /// <summary>
    /// Default style name kept for the current load.
    /// </summary>
    private string defaultStyleName;
    private ArrayList commentObjIds;
    private ArrayList namedRangeList;
    private bool isFinished;
    private int sheetAddCount;

    private Font defaultFont;
    private int defaultRowHeight;
    private bool compatibilityMode;
    private int finishedCount;
    /// <summary>
    /// Default row height, in the control's units.
    /// </summary>
    private const int DefaultRowHeight = 20;
    private const int DefaultColumnWidth = 60;
    /// <summary>
    /// 256 columns and 65536 rows are the sheet limits of the binary .xls (BIFF8) format.
    /// </summary>
    internal const int ExcelMaxColumns = 0x100;
    internal const int ExcelMaxRows = 65536;
    /// <summary>
    /// 16384 columns and 1048576 rows are the sheet limits of the .xlsx format.
    /// </summary>
    internal const int MaxColumns = 16384;
    internal const int MaxRows = 0x100000;
    internal ExcelFormatVersion ExportMode;
    /// <summary>
    /// Backing field for MultiThreading; the value is mirrored into the warning list.
    /// </summary>
    private bool multiThreadingEnabled;
    private ExcelFileHandler fileHandler;
    internal ExcelChartAdapter ChartHandler;
    private bool hasSuffix;
    private string sheetNameSuffix;
    private Hashtable sheetNameMap;
    private NamedStyle currentNamedStyle;
    /// <summary>
    /// Rule code 15; its meaning is not shown here.
    /// </summary>
    private const int ErrorRuleCode = 15;
    private ExcelHelper excelHelper;
    /// <summary>
    /// Built-in Excel defined-name for a sheet's print area; the next constant is the one for
    /// repeated print titles.
    /// </summary>
    private const string PrintAreaName = "_xlnm.Print_Area";
    private const string PrintTitlesName = "_xlnm.Print_Titles";
    private ArrayList pendingShapes;
    private ArrayList columnHeaderRowCounts;
    private ArrayList pendingNotes;
    private ArrayList columnBreaks;
    private ArrayList pageBreaks;
    private static GeneralCellType defaultDateCellType;
    private Dictionary<string, int>[] sheetNameIndexes;
    private Tuple<ITableModelSupport, Hashtable> tableDataCache;
    private Tuple<WorksheetDataModel, Hashtable> customNameCache;
    /// <summary>
    /// Flag recording that screen DPI could not be obtained.
    /// </summary>
    private bool dpiUnavailable;
    private int biffVersion;
    /// <summary>
    /// English Metric Units per inch as used by DrawingML: 914400 EMU = 1 inch, so 1 point = 12700
    /// EMU.
    /// </summary>
    private const long EmuPerInch = 914400L;

    /// <summary>
    /// Changing the value also pushes it to the current warning list. Because ResetState replaces
    /// that list, a setting made before a reset is not carried over to the new list.
    /// </summary>
    public bool MultiThreading
    {
        get
        {
            return multiThreadingEnabled;
        }
        set
        {
            // Assigning the current value does nothing, so the warning list is touched only on a
            // real change.
            if (multiThreadingEnabled != value)
            {
                multiThreadingEnabled = value;
                ISupportMultiThreading support = warnings;
                if (support != null)
                {
                    support.MultiThreading = value;
                }
            }
        }
    }

    void IUnsupportedData.WriteUnsupportedData(XmlWriter w, int sheetIndex)
    {
    }

    /// <summary>
    /// Maps Excel's error literals to CalcError values; any other text comes back unchanged as a
    /// string, so callers can tell a known error from plain text by the returned type.
    /// </summary>
    object JalneFenXml2.GetErrorValue(string errorText)
    {
        switch (errorText)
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
                return errorText;
        }
    }

    /// <summary>
    /// Maps the byte error codes stored in binary workbook cells to CalcError values, for example
    /// 0x07 gives DivideByZero. Any unlisted code returns null instead of a value.
    /// </summary>
    object JalneFenBiffRead3.GetErrorValue(byte errCode)
    {
        switch (errCode)
        {
            case 0x00:
                return CalcError.Null;
            case 0x07:
                return CalcError.DivideByZero;
            case 0x0F:
                return CalcError.Value;
            case 0x17:
                return CalcError.Reference;
            case 0x1D:
                return CalcError.Name;
            case 0x2A:
                return CalcError.NotAvailable;
            case 0x24:
                return CalcError.Number;
            default:
                return null;
        }
    }

    void JalneFenXml2.SetSheetViewColumnCount(int index, int count)
    {
        ApplyColumnCount(index, count);
    }

    /// <summary>
    /// A negative sheetIndex, or the lack of a bound control, sends the change to sheetView.
    /// Otherwise the index goes through MapSheetIndex first.
    /// </summary>
    private void ApplyColumnCount(int sheetIndex, int colCount)
    {
        var sheet = (spreadControl != null && sheetIndex >= 0) ? spreadControl.Sheets[MapSheetIndex(sheetIndex)] : sheetView;
        // Nothing is written when the count already matches, so repeated calls with the same value
        // leave the sheet untouched.
        if (sheet != null && sheet.ColumnCount != colCount)
        {
            // isFreezing is switched off just for the ColumnCount assignment, and its prior value
            // is restored afterwards.
            bool suspend = sheet.isFreezing;
            sheet.isFreezing = false;
            sheet.ColumnCount = colCount;
            sheet.isFreezing = suspend;
        }
    }

    /// <summary>
    /// Lazily builds the chart adapter on first access. If creation returns null, the field stays
    /// null and the next access tries again.
    /// </summary>
    internal ExcelChartAdapter ExportContext
    {
        get
        {
            if (ChartHandler == null)
            {
                ChartHandler = CreateChartHandler();
            }
            return ChartHandler;
        }
    }

    private ExcelChartAdapter CreateChartHandler()
    {
        ExcelChartAdapter chart = null;

        // The SkipVerification permission demand is a gate; if the demand throws, no adapter is
        // made and null is returned.
        try
        {
            System.Security.Permissions.SecurityPermission permission = new System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityPermissionFlag.SkipVerification);
            permission.Demand();
        }
        catch
        {
            return null;
        }
        if (spreadControl != null)
        {
            // The control-bound adapter receives activeSheetIndex and mappedSheetIndex, so charts
            // follow the same sheet remapping as MapSheetIndex.
            chart = new ExcelChartAdapter(spreadControl, (JalneFenBiffRead)this, (JalneFenBiffWrite)this, this.warnings, activeSheetIndex, mappedSheetIndex);
        }
        if (sheetView != null)
        {
            chart = new ExcelChartAdapter(sheetView, (JalneFenBiffRead)this, (JalneFenBiffWrite)this, this.warnings);
        }
        return chart;
    }

    public JalneFenChartReader ExcelChartReader { get { return ExportContext; } }

    public JalneFenChartWriter ExcelChartWriter { get { return ExportContext; } }

    /// <summary>
    /// Passes the load-time name, font, formula and value lists to the chart adapter. It has effect
    /// only after ExportContext has created the adapter; otherwise nothing happens.
    /// </summary>
    public void SetDataSource()
    {
        if (ChartHandler != null)
        {
            ChartHandler.SetImportContext(fontIndexes, rangeNames, customNameList, externNames2, formulaContext, namedRangeList,
                cellValues);
        }
    }

    /// <summary>
    /// Maps each StyleInfo to an index; it is sorted by the StyleInfo key and emptied by both
    /// ResetState and Finish.
    /// </summary>
    internal SortedList<StyleInfo, int> StyleIndex = new SortedList<StyleInfo, int>();
    private List<TriCoordCellData> cellDataList = new List<TriCoordCellData>();
    private List<FormatEntry> pendingItems = new List<FormatEntry>();
    private ArrayList externNames = new ArrayList();
    private ArrayList customNameList = new ArrayList();
    private List<short> nameSheetIndexes = new List<short>();
    private List<object> cellValues = new List<object>();
    private ArrayList rangeNames = new ArrayList();
    private ArrayList externNames2 = new ArrayList();
    private ExcelWarningList warnings = new ExcelWarningList();
    private int currentSheet = -1;
    private int activeSheetIndex = -1;
    private int mappedSheetIndex = -1;
    private ArrayList allSheetDataModels = new ArrayList();
    /// <summary>
    /// The single-letter standard .NET date and time format specifiers, in upper and lower case.
    /// </summary>
    private string dateFormatChars = "dDfFgGmMrRstTuUyY";
    private ListDictionary cellAttributes = new ListDictionary();
    private ArrayList PendingValidations = new ArrayList();
    private List<short> fontIndexes = new List<short>();
    private List<int> deferredIndexes = new List<int>();
    private List<int> columnIndexes = new List<int>();
    private Hashtable sheetCache = new Hashtable();
    private int lastSheetIndex = -1;
    private Dictionary<string, bool> definedNameFlags = new Dictionary<string, bool>();
    private Hashtable shapeCache = new Hashtable();
    private Dictionary<SheetView, bool> layoutSuspended = new Dictionary<SheetView, bool>();
    private Dictionary<SheetView, bool> SheetFlags = new Dictionary<SheetView, bool>();
    /// <summary>
    /// Keys compare case-insensitively under the current culture, so "Sales" and "SALES" find the
    /// same entry.
    /// </summary>
    private Dictionary<string, string> nameReplacements = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
    private List<string> generatedStyleNames = new List<string>();
    private Dictionary<PaperKind, PaperSize> paperSizeCache = new Dictionary<PaperKind, PaperSize>();
    internal Dictionary<SheetView, List<PSShape>> deferredShapesBySheet = new Dictionary<SheetView, List<PSShape>>();
    private bool drawingObjectsVisible = true;
    private Hashtable imageCache = new Hashtable();
    private List<object> anchoredShapes = new List<object>();
    internal Hashtable CameraShapes = new Hashtable();

    /// <summary>
    /// At this point fileHandler is still null, so the sheet importer is created with
    /// ExcelWorkbookType.Undefined and the default ExportMode.
    /// </summary>
    public SpreadExcelBridge()
    {
        resourceManager = ExcelFileHandler.GetResources();
        StyleInfos = new List<StyleInfo>();
        SheetWriter = new ExcelSheetImporter(ExportMode, fileHandler == null ? ExcelWorkbookType.Undefined : fileHandler.OpeningWorkbookType);
    }

    public SpreadExcelBridge(RalraNo spread) : this()
    {
        spreadControl = spread;
        // Gives the control a fresh ExcelSheetContext; Finish sets Core back to null.
        spreadControl.Core = new ExcelSheetContext();
        formulaContext = new FormulaLoader(spread);
    }

    public SpreadExcelBridge(SheetView sheet) : this()
    {
        sheetView = sheet;
        formulaContext = new FormulaLoader(sheet);
    }

    /// <summary>
    /// Runs after the RalraNo constructor chain, so the supplied list replaces the default warning
    /// list created by the field initializer.
    /// </summary>
    internal SpreadExcelBridge(RalraNo spread, ExcelWarningList warningList) : this(spread)
    {
        warnings = warningList;
    }

    /// <summary>
    /// True when the bound control's, or else the bound sheet's, named styles include a
    /// generated-looking name (see HasLegacyNamedStyle).
    /// </summary>
    private bool HasLegacyNamedStyles()
    {
        if (spreadControl != null)
        {
            if (HasLegacyNamedStyle(spreadControl.NamedStyles))
            {
                return true;
            }
        }
        else if (sheetView != null && HasLegacyNamedStyle(sheetView.NamedStyles))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A name counts when it starts with "x", has a "-" after at least one more character, and the
    /// text between them parses as an int. For example "x12-4" gives "12" and matches, while
    /// "x-1-3" has its dash at position 1 and does not. A null collection gives false.
    /// </summary>
    private bool HasLegacyNamedStyle(NamedStyleCollection styles)
    {
        if (styles == null)
        {
            return false;
        }
        foreach (NamedStyle style in styles)
        {
            string name = style.Name;
            if (name.StartsWith("x", StringComparison.Ordinal))
            {
                int dash = name.IndexOf("-", 1);
                if (dash > 1)
                {
                    string number = name.Substring(1, dash - 1);
                    int value;
                    if (int.TryParse(number, out value))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Joins namePrefix, the index in invariant digits and, if hasSuffix, sheetNameSuffix. For
    /// example, prefix "x-1-" with index 3 gives "x-1-3".
    /// </summary>
    private string BuildSheetName(int index)
    {
        if (hasSuffix)
        {
            return namePrefix + index.ToString(CultureInfo.InvariantCulture) + sheetNameSuffix;
        }
        return namePrefix + index.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Returns the bridge to its starting state between operations. Because currentSheet is set to
    /// -1 first, namePrefix becomes "x-1-".
    /// </summary>
    public void ResetState()
    {
        if (StyleInfos != null)
        {
            StyleInfos.Clear();
        }
        saveFlags = ExcelSaveFlags.NoFlagsSet;
        openFlags = ExcelOpenFlags.NoFlagsSet;
        currentSheet = -1;
        namePrefix = "x" + currentSheet.ToString(CultureInfo.InvariantCulture) + "-";
        if (spreadControl != null)
        {
            spreadControl.Core = new ExcelSheetContext();
        }
        StyleIndex.Clear();
        cellDataList.Clear();
        pendingItems.Clear();
        externNames.Clear();
        customNameList.Clear();
        nameSheetIndexes.Clear();
        cellValues.Clear();
        nameReplacements.Clear();
        externNames2.Clear();
        allSheetDataModels.Clear();
        rangeNames.Clear();
        externNames2.Clear();
        formulaContext.Clear();
        // A new warning list is created, so a list passed to the internal constructor stops
        // receiving warnings after a reset.
        warnings = new ExcelWarningList();
        sheetCounter = 0;
        activeSheetIndex = -1;
        mappedSheetIndex = -1;
        commentObjIds = null;
        cellAttributes.Clear();
        namedRangeList = null;
        isFinished = false;
        compatibilityMode = false;
        if (columnHeaderRowCounts != null)
        {
            columnHeaderRowCounts.Clear();
        }
        if (pendingNotes != null)
        {
            pendingNotes.Clear();
        }
        if (pendingShapes != null)
        {
            pendingShapes.Clear();
            pendingShapes = null;
        }
        imageCache.Clear();
        sheetAddCount = 0;
        drawingObjectsVisible = true;
        // Dropping the file handler means the next operation must supply a new one.
        fileHandler = null;
    }

    public ExcelWarningList Warnings
    {
        get
        {
            return warnings;
        }
    }

    public ExcelSaveFlags SaveFlags
    {
        get
        {
            return saveFlags;
        }
        set
        {
            saveFlags = value;
        }
    }

    public ExcelOpenFlags OpenFlags
    {
        get
        {
            return openFlags;
        }
        set
        {
            openFlags = value;
        }
    }

    /// <summary>
    /// The flag helpers each test one bit by masking the int value: 4 and 2 for saving, 8 and 4 for
    /// opening.
    /// </summary>
    protected bool HasSaveFlag4()
    {
        return ((int)saveFlags & 4) == 4;
    }

    protected bool HasSaveFlag2()
    {
        return ((int)saveFlags & 2) == 2;
    }

    protected bool HasOpenFlag8()
    {
        return ((int)openFlags & 8) == 8;
    }

    protected bool HasOpenFlag4()
    {
        return ((int)openFlags & 4) == 4;
    }

    /// <summary>
    /// With no active sheet selected (-1), indexes pass through unchanged. Otherwise every index
    /// resolves to mappedSheetIndex, so all incoming sheet data lands on that one sheet.
    /// </summary>
    internal int MapSheetIndex(int index)
    {
        if (activeSheetIndex == -1)
        {
            return index;
        }
        return mappedSheetIndex;
    }

    /// <summary>
    /// Closes a load by first applying the queued validation entries, which needs the sheets still
    /// to be in place, and then clearing caches and per-sheet state. The queue, caches and sheet
    /// data are left empty afterwards.
    /// </summary>
    public void Finish()
    {
        if (PendingValidations != null)
        {
            for (int i = 0; i < PendingValidations.Count; i++)
            {
                // Each queued entry is an object array holding row, column, item list, value list
                // and a boolean, in that order.
                object[] entry = (object[])PendingValidations[i];
                int row = Convert.ToInt32(entry[0]);
                int column = Convert.ToInt32(entry[1]);
                ArrayList items = (ArrayList)entry[2];
                ArrayList values = (ArrayList)entry[3];
                bool flag = Convert.ToBoolean(entry[4]);
                // An entry is applied only when a control is bound and both values pass the
                // comparison with SheetCount; otherwise it is dropped when the queue is cleared.
                if (spreadControl != null && row <= spreadControl.SheetCount && column <= spreadControl.SheetCount)
                {
                    SheetWriter.ApplyComboBoxItems(row, column, items, null, values, flag, spreadControl, sheetView, this);
                }
            }
            PendingValidations.Clear();
        }
        if (cellAttributes != null)
        {
            cellAttributes.Clear();
        }
        finishedCount = 0;
        if (StyleIndex != null)
        {
            StyleIndex.Clear();
        }
        if (pendingRows != null)
        {
            pendingRows = null;
        }
        if (pendingItems != null)
        {
            pendingItems.Clear();
        }
        if (cellDataList != null)
        {
            cellDataList.Clear();
        }
        if (customNameList != null)
        {
            customNameList.Clear();
        }
        if (nameSheetIndexes != null)
        {
            nameSheetIndexes.Clear();
        }
        cellValues.Clear();
        nameReplacements.Clear();
        if (externNames2 != null)
        {
            externNames2.Clear();
        }
        if (rangeNames != null)
        {
            rangeNames.Clear();
        }
        if (formulaContext != null)
        {
            formulaContext.Clear();
        }
        if (namedRangeList != null)
        {
            namedRangeList.Clear();
        }
        // Every sheet has freezing turned off and its ExcelData released, and the control's Core
        // context is removed.
        if (spreadControl != null)
        {
            foreach (SheetView sheet in spreadControl.Sheets)
            {
                sheet.isFreezing = false;
                sheet.ExcelData = null;
            }
            spreadControl.Core = null;
        }
        else if (sheetView != null)
        {
            sheetView.isFreezing = false;
            sheetView.ExcelData = null;
        }
        // The chart adapter is finished and dropped, so the next ExportContext access builds a new
        // one.
        if (ChartHandler != null)
        {
            ChartHandler.Finish();
            ChartHandler = null;
        }
        fontIndexes.Clear();
        tableDataCache = null;
        customNameCache = null;
    }

    /// <summary>
    /// Uses a temporary file handler to probe the file. A BIFF result sets type to BIFF8, any other
    /// Excel file to Excel2007, and a non-Excel file to Undefined. The return value repeats whether
    /// the file is Excel.
    /// </summary>
    public bool TryDetectExcelFile(string fileName, ref ExcelWorkbookType type, out bool flag)
    {
        ExcelFileHandler handler = new ExcelFileHandler(this, spreadControl == null ? null : spreadControl.Workbook);
        bool isBiff = true;
        bool isExcel = handler.IsExcelFile(fileName, ref isBiff, out flag);
        if (isExcel)
        {
            if (isBiff)
            {
                type = ExcelWorkbookType.BIFF8;
            }
            else
            {
                type = ExcelWorkbookType.Excel2007;
            }
        }
        else
        {
            type = ExcelWorkbookType.Undefined;
        }
        return isExcel;
    }

    /// <summary>
    /// Delegates to OpenFile with a null final argument.
    /// </summary>
    public bool OpenWorkbook(string fileName, int sheetIndex, int excelSheetIndex, ExcelOpenFlags flags)
    {
        return OpenFile(fileName, sheetIndex, excelSheetIndex, flags, null);
    }

    /// <summary>
    /// Only sheets with a background image are processed. One table of created styles is shared
    /// across those sheets for the whole call, then cleared.
    /// </summary>
    private void MakeBackgroundStylesTransparent()
    {
        Hashtable created = new Hashtable();
        if (spreadControl != null)
        {
            foreach (SheetView sheet in spreadControl.Sheets)
            {
                if (sheet.BackgroundImage != null)
                {
                    MakeSheetStylesTransparent(sheet, created);
                }
            }
        }
        else if (sheetView != null && sheetView.BackgroundImage != null)
        {
            MakeSheetStylesTransparent(sheetView, created);
        }
        created.Clear();
    }

    private void MakeSheetStylesTransparent(SheetView sheet, Hashtable created)
    {
        MakeModelStylesTransparent((DefaultSheetStyleModel)sheet.StyleModel, created);
    }

    private void MakeModelStylesTransparent(DefaultSheetStyleModel model, Hashtable created)
    {
        // A WorksheetStyleModel is walked three times: cell styles use both indexes, column styles
        // a row of -1, and row styles a column of -1.
        WorksheetStyleModel worksheetModel = model as WorksheetStyleModel;
        if (worksheetModel != null)
        {
            MakeWorksheetStylesTransparent(worksheetModel, GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter.Cells, true, true, created);
            MakeWorksheetStylesTransparent(worksheetModel, GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter.Columns, false, true, created);
            MakeWorksheetStylesTransparent(worksheetModel, GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter.Rows, true, false, created);
        }
        else
        {
            // Other models are walked through their sparse cell matrix, from FindNextRow(-1) until
            // -1 comes back, with each row's columns walked the same way.
            SparseMatrix cells = model.cellInfo;
            int row = cells.FindNextRow(-1);
            while (row != -1)
            {
                int column = cells.FindNextColumn(row, -1);
                while (column != -1)
                {
                    StyleInfo style = model.GetDirectInfo(row, column, null);
                    // Only styles with an empty BackColor change. Named styles are swapped for a
                    // transparent copy, while unnamed ones are edited in place.
                    if (style.BackColor.IsEmpty)
                    {
                        NamedStyle named = style as NamedStyle;
                        if (named != null)
                        {
                            cells[row, column] = GetTransparentStyle(named, model, created).Name;
                        }
                        else
                        {
                            style.BackColor = Color.Transparent;
                        }
                    }
                    column = cells.FindNextColumn(row, column);
                }
                row = cells.FindNextRow(row);
            }
            MakeHeaderStylesTransparent(model, model.columnInfo, true, created);
            MakeHeaderStylesTransparent(model, model.rowInfo, false, created);
        }
        // Conditional-format styles are processed only when openFlags contains the bit whose value
        // equals MaxColumns (16384).
        if (((int)openFlags & MaxColumns) == MaxColumns)
        {
            SparseMatrix formats = model.conditionalFormatCellInfo;
            if (formats != null)
            {
                int row = formats.FindNextRow(-1);
                while (row != -1)
                {
                    int column = formats.FindNextColumn(row, -1);
                    while (column != -1)
                    {
                        ConditionalFormatCollection collection = formats[row, column] as ConditionalFormatCollection;
                        if (collection != null)
                        {
                            foreach (ConditionalFormat format in collection)
                            {
                                if (format.Style != null && format.Style.BackColor.IsEmpty)
                                {
                                    // The unnamed copy keeps the original style's parent and
                                    // settings, so only the back color differs.
                                    NamedStyle transparent = new NamedStyle(string.Empty, format.Style.Parent, format.Style);
                                    transparent.BackColor = Color.Transparent;
                                    format.Style = transparent;
                                }
                            }
                        }
                        column = formats.FindNextColumn(row, column);
                    }
                    row = formats.FindNextRow(row);
                }
            }
        }
    }

    private static void MakeWorksheetStylesTransparent(WorksheetStyleModel model, GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter filter, bool useRow, bool useColumn, Hashtable created)
    {
        GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator styles = new GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator(model.worksheet, filter);
        while (styles.MoveNext())
        {
            // The enumerator yields either a StyleInfo or a style name; a name is resolved through
            // the model's NamedStyles.
            object current = styles.CurrentStyleInfo;
            StyleInfo style = current as StyleInfo;
            if (style == null)
            {
                style = model.NamedStyles.Find(current as string);
            }
            if (!style.BackColor.IsEmpty)
            {
                continue;
            }
            int row = useRow ? styles.RowIndex : -1;
            int column = useColumn ? styles.ColumnIndex : -1;
            NamedStyle named = style as NamedStyle;
            if (named != null)
            {
                model.SetDirectName(row, column, GetTransparentStyle(named, model, created).Name);
            }
            else
            {
                // An unnamed style is changed and then written back with SetDirectInfo at the same
                // position.
                style.BackColor = Color.Transparent;
                model.SetDirectInfo(row, column, style);
            }
        }
    }

    /// <summary>
    /// Walks every non-null header entry; isColumn decides whether the index is used as the column
    /// (row -1) or as the row (column -1).
    /// </summary>
    private static void MakeHeaderStylesTransparent(DefaultSheetStyleModel model, SparseArray2 infos, bool isColumn, Hashtable created)
    {
        int index = infos.GetNextNonNull(-1);
        while (index != -1)
        {
            StyleInfo style = isColumn ? model.GetDirectInfo(-1, index, null) : model.GetDirectInfo(index, -1, null);
            if (style.BackColor.IsEmpty)
            {
                NamedStyle named = style as NamedStyle;
                if (named != null)
                {
                    infos[index] = GetTransparentStyle(named, model, created).Name;
                }
                else
                {
                    style.BackColor = Color.Transparent;
                }
            }
            index = infos.GetNextNonNull(index);
        }
    }

    /// <summary>
    /// Returns a copy of the named style with a transparent back color, cached by the original name
    /// so each name is copied once per table. For example, "Header" becomes "Header- Transparent"
    /// and is added to the model's NamedStyles.
    /// </summary>
    private static NamedStyle GetTransparentStyle(NamedStyle style, DefaultSheetStyleModel model, Hashtable created)
    {
        string name = style.Name;
        NamedStyle transparent = created[name] as NamedStyle;
        if (transparent == null)
        {
            transparent = new NamedStyle(name + "- Transparent", style.Parent, style);
            transparent.BackColor = Color.Transparent;
            model.NamedStyles.Add(transparent);
            created.Add(name, transparent);
        }
        return transparent;
    }

    /// <summary>
    /// CameraShapes maps sheet names to lists of camera shapes. With a control bound, each name is
    /// looked up in its Sheets; with only a sheet bound, only the entry matching its SheetName is
    /// used. The map is emptied afterwards either way.
    /// </summary>
    internal void HideCameraShapes()
    {
        if (spreadControl != null)
        {
            foreach (string name in CameraShapes.Keys)
            {
                SheetView sheet = spreadControl.Sheets[name];
                if (sheet != null)
                {
                    HideCameraShapes(sheet, (List<SpreadCameraShape>)CameraShapes[name]);
                }
            }
        }
        else if (sheetView != null)
        {
            foreach (string name in CameraShapes.Keys)
            {
                if (name == sheetView.SheetName)
                {
                    HideCameraShapes(sheetView, (List<SpreadCameraShape>)CameraShapes[name]);
                }
            }
        }
        CameraShapes.Clear();
    }

    /// <summary>
    /// Adds each shape to the sheet with AddShapeUniquely. The m_b call is made only when the shape
    /// is non-null, was newly added, is visible, and the sheet's DrawingContainer.m_bk check
    /// returns false.
    /// </summary>
    private static void HideCameraShapes(SheetView sheet, List<SpreadCameraShape> shapes)
    {
        int count = shapes.Count;
        for (int i = 0; i < count; i++)
        {
            PSShape shape = shapes[i];
            bool added = ExcelSheetImporter.AddShapeUniquely(sheet, shape);
            if (shape != null && added && shape.Visible && !sheet.DrawingContainer.m_bk(shape))
            {
                shape.m_b(false);
            }
        }
    }
}
