/*
 * Holds the state of one sheet import, which WorksheetImportResolver reaches through
 * WorkbookImportContext.Settings and fills while reading. It carries the target spread control and
 * sheet view, the sheet's index, name, count and location, the open flags, and collections keyed
 * by sheet name. As the resolver reads drawing, picture and legacy drawing references, page layout
 * elements, sheet properties and protection, it adds their part URIs or deserialized objects under
 * the sheet's name. Window settings and workbook properties go into their own holders. The class
 * runs no import logic of its own.
 */
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using System;
using System.Collections.Generic;

internal class SheetImportState
{
    /// <summary>
    /// Spread, view and open flags are set only by the constructor and exposed read-only, while
    /// sheet index, name, count and location also have setters.
    /// </summary>
    private RalraNo spread;

    private SheetView view;

    private bool isActive;

    private int sheetIndex;

    /// <summary>
    /// Receives window position, size and visibility parsed from workbook view attributes by
    /// ResolveAttribute; each instance gets a fresh holder.
    /// </summary>
    internal StateHolder viewSettings;

    /// <summary>
    /// Filled by ReadWorkbookProperties when a workbookPr element is read; Date1904 stays false
    /// unless that element sets it.
    /// </summary>
    internal WorkbookPropertiesInfo workbookProperties;

    private string sheetName;

    private int sheetCount;

    private string location;

    private ExcelOpenFlags openFlags;

    private CT_WorkbookProtection workbookProtection;

    /// <summary>
    /// The resolver fills most of these dictionaries with Dictionary.Add, so a second entry under
    /// the same sheet name throws ArgumentException; worksheetUris and sheetPrs are checked with
    /// ContainsKey before adding.
    /// </summary>
    internal Dictionary<string, Uri> drawingUris = new Dictionary<string, Uri>();

    internal Dictionary<string, Uri> pictureUris = new Dictionary<string, Uri>();

    internal Dictionary<string, Uri> legacyDrawingUris = new Dictionary<string, Uri>();

    internal Dictionary<string, Uri> legacyDrawingHFUris = new Dictionary<string, Uri>();

    internal Dictionary<string, Uri> worksheetUris = new Dictionary<string, Uri>();

    internal Dictionary<string, CT_PrintOptions> printOptions = new Dictionary<string, CT_PrintOptions>();

    internal Dictionary<string, CT_PageSetup> pageSetups = new Dictionary<string, CT_PageSetup>();

    internal Dictionary<string, CT_HeaderFooter> headerFooters = new Dictionary<string, CT_HeaderFooter>();

    internal Dictionary<string, CT_SheetPr> sheetPrs = new Dictionary<string, CT_SheetPr>();

    internal Dictionary<string, CT_PageBreak> rowBreaks = new Dictionary<string, CT_PageBreak>();

    internal Dictionary<string, CT_PageBreak> colBreaks = new Dictionary<string, CT_PageBreak>();

    /// <summary>
    /// Kept private behind the SheetProtections property, whose setter can swap in a different
    /// dictionary.
    /// </summary>
    private Dictionary<string, CT_SheetProtection> sheetProtections = new Dictionary<string, CT_SheetProtection>();

    internal ExcelWarningList warnings;

    internal ExcelSheetImporter workbook;

    /// <summary>
    /// The outer key is a sheet name, and the inner dictionary holds that sheet's charts keyed by
    /// an int.
    /// </summary>
    internal Dictionary<string, Dictionary<int, SpreadChart>> chartsBySheet = new Dictionary<string, Dictionary<int, SpreadChart>>();

    internal bool IsActive
    {
        get
        {
            return this.isActive;
        }
        set
        {
            this.isActive = value;
        }
    }

    internal int SheetIndex
    {
        get
        {
            return this.sheetIndex;
        }
        set
        {
            this.sheetIndex = value;
        }
    }

    internal string SheetName
    {
        get
        {
            return this.sheetName;
        }
        set
        {
            this.sheetName = value;
        }
    }

    internal string Location
    {
        get
        {
            return this.location;
        }
        set
        {
            this.location = value;
        }
    }

    internal RalraNo Spread
    {
        get
        {
            return this.spread;
        }
    }

    internal SheetView View
    {
        get
        {
            return this.view;
        }
    }

    internal ExcelOpenFlags OpenFlags
    {
        get
        {
            return this.openFlags;
        }
    }

    internal int SheetCount
    {
        get
        {
            return this.sheetCount;
        }
        set
        {
            this.sheetCount = value;
        }
    }

    internal CT_WorkbookProtection WorkbookProtection
    {
        get
        {
            return this.workbookProtection;
        }
        set
        {
            this.workbookProtection = value;
        }
    }

    internal Dictionary<string, CT_SheetProtection> SheetProtections
    {
        get
        {
            return this.sheetProtections;
        }
        set
        {
            this.sheetProtections = value;
        }
    }

    /// <summary>
    /// The warnings list comes from the caller, while the view settings holder, workbook properties
    /// and sheet importer are created new for each state object.
    /// </summary>
    internal SheetImportState(RalraNo spread, SheetView view, int sheetIndex, string sheetName, int sheetCount, string location, ExcelOpenFlags openFlags, ExcelWarningList warnings)
    {
        this.spread = spread;
        this.view = view;
        this.openFlags = openFlags;
        this.SheetIndex = sheetIndex;
        this.SheetName = sheetName;
        this.sheetCount = sheetCount;
        this.Location = location;
        this.viewSettings = new StateHolder();
        this.workbookProperties = new WorkbookPropertiesInfo();
        this.workbook = new ExcelSheetImporter(SpreadExcelBridge.ExcelFormatVersion.Custom, (ExcelWorkbookType)2);
        this.warnings = warnings;
    }
}
