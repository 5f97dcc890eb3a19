/*
 * Holds the state for one spreadsheet import. It keeps the target spread and sheet view, the sheet
 * index and name, the source path, the open flags and the file version, all supplied by the
 * constructor. It also holds objects that import resolvers fill in as they read the package:
 * window bounds, workbook properties, workbook and sheet protection, and per-sheet dictionaries
 * keyed by sheet name. Those dictionaries collect part URIs, parsed print and page settings, and
 * charts. The warning list is the one passed in, so resolvers report problems into the caller's
 * list.
 */
using System;
using System.Collections.Generic;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;

internal class ImportRequest
{
    private RalraNo spread;
    private SheetView sheetView;
    private bool isSingleSheet;
    private int sheetIndex;
    internal ViewportBounds windowSettings;
    internal WorkbookProperties workbookProperties;
    private string sheetName;
    private int fileVersion;
    private string sourcePath;
    private ExcelOpenFlags openFlags;
    private CT_WorkbookProtection workbookProtection;
    /// <summary>
    /// Each URI map is keyed by sheet name. Dictionary.Add throws ArgumentException if that sheet
    /// name is already present, so each sheet can have at most one entry per map.
    /// </summary>
    internal Dictionary<string, Uri> drawingUris = new Dictionary<string, Uri>();
    internal Dictionary<string, Uri> pictureUris = new Dictionary<string, Uri>();
    internal Dictionary<string, Uri> legacyDrawingUris = new Dictionary<string, Uri>();
    internal Dictionary<string, Uri> legacyDrawingHFUris = new Dictionary<string, Uri>();
    internal Dictionary<string, Uri> worksheetUris = new Dictionary<string, Uri>();
    internal Dictionary<string, CT_PrintOptions> printOptionsBySheet = new Dictionary<string, CT_PrintOptions>();
    internal Dictionary<string, CT_PageSetup> pageSetupsBySheet = new Dictionary<string, CT_PageSetup>();
    internal Dictionary<string, CT_HeaderFooter> headerFootersBySheet = new Dictionary<string, CT_HeaderFooter>();
    internal Dictionary<string, CT_SheetPr> sheetPrsBySheet = new Dictionary<string, CT_SheetPr>();
    internal Dictionary<string, CT_PageBreak> rowBreaksBySheet = new Dictionary<string, CT_PageBreak>();
    internal Dictionary<string, CT_PageBreak> colBreaksBySheet = new Dictionary<string, CT_PageBreak>();
    /// <summary>
    /// Private, unlike the other per-sheet maps. The SheetProtections property exposes it and can
    /// replace the whole dictionary.
    /// </summary>
    private Dictionary<string, CT_SheetProtection> sheetProtections = new Dictionary<string, CT_SheetProtection>();
    /// <summary>
    /// The outer key is the sheet name. The inner int key indexes that sheet's charts.
    /// </summary>
    internal Dictionary<string, Dictionary<int, SpreadChart>> chartsBySheet = new Dictionary<string, Dictionary<int, SpreadChart>>();
    internal ExcelWarningList warnings;
    internal WorkbookWriter workbookInfo;
    internal ImportRequest(RalraNo spread, SheetView sheetView, int sheetIndex, string sheetName, int fileVersion,
        string sourcePath, ExcelOpenFlags flag, ExcelWarningList warningList)
    {
        this.spread = spread;
        this.sheetView = sheetView;
        openFlags = flag;
        SheetIndex = sheetIndex;
        SheetName = sheetName;
        this.fileVersion = fileVersion;
        SourcePath = sourcePath;
        // Each request starts with empty window bounds and workbook properties. ResolveAttribute
        // and ResolveElement then write into these same instances.
        windowSettings = new ViewportBounds();
        workbookProperties = new WorkbookProperties();
        // Always created in Optimized export mode for the OOXML workbook type, whatever the
        // incoming file version is.
        workbookInfo = new WorkbookWriter(SpreadExcelExporter.ExportMode2.Optimized, ExcelWorkbookType.OOXML);
        warnings = warningList;
    }

    /// <summary>
    /// The constructor never sets this, so it stays false until a caller assigns it.
    /// </summary>
    internal bool IsSingleSheet
    {
        get { return this.isSingleSheet; }
        set { this.isSingleSheet = value; }
    }

    internal int SheetIndex
    {
        get { return this.sheetIndex; }
        set { this.sheetIndex = value; }
    }

    internal string SheetName
    {
        get { return this.sheetName; }
        set { this.sheetName = value; }
    }

    internal string SourcePath
    {
        get { return this.sourcePath; }
        set { this.sourcePath = value; }
    }

    internal RalraNo Spread
    {
        get { return this.spread; }
    }

    internal SheetView SheetView
    {
        get { return this.sheetView; }
    }

    internal ExcelOpenFlags OpenFlags
    {
        get { return this.openFlags; }
    }

    internal int FileVersion
    {
        get { return this.fileVersion; }
        set { this.fileVersion = value; }
    }

    internal CT_WorkbookProtection WorkbookProtection
    {
        get { return this.workbookProtection; }
        set { this.workbookProtection = value; }
    }

    internal Dictionary<string, CT_SheetProtection> SheetProtections
    {
        get { return this.sheetProtections; }
        set { this.sheetProtections = value; }
    }
}
