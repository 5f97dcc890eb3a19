/*
 * Finishes loading an Excel workbook into a Spread control. It first creates or replaces the
 * control's workbook. After the sheets are read, it reconciles sheet lists, views, page setup,
 * drawings, charts, conditional formats and styles with the control. Overrides of base-class hooks
 * adjust single number formats, alignments, fonts, named styles and page setups. FinalizeImporting
 * then runs, in order, PrepareImportSheets, SetIsFetching, the view and print passes,
 * ApplyDrawingsAndFormatting, ClearIsFetching and CorrectSpreadStyles, with the control's layout
 * suspended. All of them share the SheetImportState in m_param, its open flags, the lazily built
 * SpreadExcelBridge and the drawing maps that are later handed to the document cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.AutoFilter;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

/// <summary>
/// Extends SpreadBaseImportContext with behavior tied to the Spread control held in
/// SheetImportState. Throughout, a SheetIndex of -1 means the whole workbook is imported, and any
/// other value selects one Spread sheet.
/// </summary>
internal class WorkbookImportContext : SpreadBaseImportContext
{
    /// <summary>
    /// Named views of raw bits in SheetImportState.OpenFlags, each tested with a bitwise AND.
    /// DataAndFormulasOnlyFlag spans two bits, so its test needs both: flags 1 pass IsLoadDataOnly
    /// but fail IsLoadDatAndFormulaOnly, while flags 3 pass both.
    /// </summary>
    private const ExcelOpenFlags DataOnlyFlag = (ExcelOpenFlags)1;
    private const ExcelOpenFlags DataAndFormulasOnlyFlag = (ExcelOpenFlags)3;
    private const ExcelOpenFlags RowHeadersFlag = (ExcelOpenFlags)4;
    private const ExcelOpenFlags ColumnHeadersFlag = (ExcelOpenFlags)8;
    private const ExcelOpenFlags DocumentCachingFlag = (ExcelOpenFlags)512;
    private const ExcelOpenFlags TruncateEmptyFlag = (ExcelOpenFlags)8192;
    private const ExcelOpenFlags FlattenConditionalFormatsFlag = (ExcelOpenFlags)16384;
    private const ExcelOpenFlags DataAsComboFlag = (ExcelOpenFlags)32768;
    private const ExcelOpenFlags PreferDateTimeFlag = (ExcelOpenFlags)65536;
    private const ExcelOpenFlags IgnoreGridLinesFlag = (ExcelOpenFlags)0x40000000;
    /// <summary>
    /// Bit tested against base.Options cast to int. When it is set, grid color, print settings and
    /// border collapse are skipped, and CorrectSpreadStyles syncs headers and drawings instead.
    /// </summary>
    private const int SkipStyleImportOption = 16;

    /// <summary>
    /// Feature bit removed from the calculation engine while ApplyDrawingsAndFormatting runs and
    /// restored in its finally block.
    /// </summary>
    private const GrapeCity.Spreadsheet.CalcFeatures ExcludedCalcFeature = (GrapeCity.Spreadsheet.CalcFeatures)4;
    /// <summary>
    /// Attribute bits checked with IsSet to tell whether a conditional-format font explicitly
    /// carries a color or a size.
    /// </summary>
    private const GrapeCity.Spreadsheet.FontAttributes FontColorAttribute = (GrapeCity.Spreadsheet.FontAttributes)1024;
    private const GrapeCity.Spreadsheet.FontAttributes FontSizeAttribute = (GrapeCity.Spreadsheet.FontAttributes)2048;
    /// <summary>
    /// Alignment attributes that CorrectAlignmentCore checks before cloning a cell type. Outside
    /// cell-style mode, an unset attribute leaves that property untouched.
    /// </summary>
    private const GrapeCity.Spreadsheet.AlignmentAttributes WrapTextAttribute = (GrapeCity.Spreadsheet.AlignmentAttributes)8;
    private const GrapeCity.Spreadsheet.AlignmentAttributes ShrinkToFitAttribute = (GrapeCity.Spreadsheet.AlignmentAttributes)16;
    private const GrapeCity.Spreadsheet.AlignmentAttributes TextRotationAttribute = (GrapeCity.Spreadsheet.AlignmentAttributes)32;
    /// <summary>
    /// Only these two classic rule types are flattened; rules of any other type stay on the sheet.
    /// </summary>
    private const GrapeCity.Spreadsheet.ClassicCfRuleType CellValueRuleType = (GrapeCity.Spreadsheet.ClassicCfRuleType)4;
    private const GrapeCity.Spreadsheet.ClassicCfRuleType ExpressionRuleType = (GrapeCity.Spreadsheet.ClassicCfRuleType)9;
    /// <summary>
    /// Orientations chosen by CorrectAlignmentCore from the text rotation value.
    /// </summary>
    private const FarPoint.Win.TextOrientation HorizontalOrientation = (FarPoint.Win.TextOrientation)0;
    private const FarPoint.Win.TextOrientation VerticalOrientation = (FarPoint.Win.TextOrientation)2;
    private const FarPoint.Win.TextOrientation VerticalFlippedOrientation = (FarPoint.Win.TextOrientation)3;
    private const FarPoint.Win.TextOrientation StackedOrientation = (FarPoint.Win.TextOrientation)5;
    private const FarPoint.Win.TextOrientation CustomOrientation = (FarPoint.Win.TextOrientation)6;
    /// <summary>
    /// Sheet type and visibility values used by PrepareImportSheets and SetSpreadSheetViews to
    /// delete, downgrade or skip sheets.
    /// </summary>
    private const GrapeCity.Spreadsheet.WorksheetType StandardSheetType = (GrapeCity.Spreadsheet.WorksheetType)0;
    private const GrapeCity.Spreadsheet.WorksheetType RemovedSheetType = (GrapeCity.Spreadsheet.WorksheetType)6;
    private const GrapeCity.Spreadsheet.SheetVisibility HiddenVisibility = (GrapeCity.Spreadsheet.SheetVisibility)1;
    private const GrapeCity.Spreadsheet.SheetVisibility VeryHiddenVisibility = (GrapeCity.Spreadsheet.SheetVisibility)2;
    /// <summary>
    /// Workbook type given to the sheet writer when ExcelReader is first built.
    /// </summary>
    private const ExcelWorkbookType ImportWorkbookType = (ExcelWorkbookType)2;
    /// <summary>
    /// Codes carried by the ExcelException that PrepareImportSheets throws when a requested Excel
    /// or Spread sheet index or name can't be resolved.
    /// </summary>
    private const ExcelExceptionCode ExcelSheetIndexError = (ExcelExceptionCode)6;
    private const ExcelExceptionCode ExcelSheetNameError = (ExcelExceptionCode)7;
    private const ExcelExceptionCode SpreadSheetIndexError = (ExcelExceptionCode)8;
    private const ExcelExceptionCode SpreadSheetNameError = (ExcelExceptionCode)9;

    /// <summary>
    /// Shared import settings and side tables (URIs, page setups, header/footers, charts) read by
    /// nearly every member. The Is* checks return false when it is null, and FinalizeImporting
    /// returns at once.
    /// </summary>
    private SheetImportState m_param;

    /// <summary>
    /// Value returned by IsFlattenStyle, fixed at construction.
    /// </summary>
    private bool m_bFlattenStyle;

    /// <summary>
    /// Created lazily by ExcelReader. It stays null if nothing asks for the reader, which
    /// ApplyDrawingsAndFormatting and FinalizeImporting check before using it.
    /// </summary>
    private SpreadExcelBridge m_render;

    /// <summary>
    /// Parsed drawing parts keyed by Spread sheet index, filled only under document caching and
    /// handed to the caching store in CorrectSpreadStyles.
    /// </summary>
    private Dictionary<short, CT_Drawing1> m_drawingList;

    /// <summary>
    /// Cleared by PrepareImportSheets when a single-sheet or located import finds that the imported
    /// workbook has no sheets.
    /// </summary>
    private bool hasSheets = true;

    /// <summary>
    /// Passed to SetWorkbook when a whole-workbook import installs the new workbook on the control.
    /// </summary>
    private bool m_bClearDefaultSheets = true;

    /// <summary>
    /// Legacy drawing part URIs keyed by sheet index, recorded only when document caching is on.
    /// CorrectSpreadStyles gives this map to the document cache.
    /// </summary>
    public Dictionary<short, Uri> drawingAndNoteUris = new Dictionary<short, Uri>();

    /// <summary>
    /// Memory copies of drawing part streams keyed by sheet index. They are kept only for drawings
    /// that have at least one anchor, under document caching.
    /// </summary>
    public Dictionary<short, Stream> drawingStreams = new Dictionary<short, Stream>();

    /// <summary>
    /// Drawing part URIs whose keys match the entries of drawingStreams and DrawingsByIndex.
    /// </summary>
    public Dictionary<short, Uri> drawingUris = new Dictionary<short, Uri>();

    public bool HasSheets
    {
        get { return hasSheets; }
    }

    public SheetImportState Settings { get { return m_param; } }

    internal SpreadExcelBridge ExcelReader
    {
        get
        {
            // Built on first use from Settings, so Settings must be non-null before any member
            // reaches ExcelReader. Later calls reuse the same bridge, and changes to
            // Settings.OpenFlags after that are not picked up.
            if (m_render == null)
            {
                m_render = new SpreadExcelBridge(Settings.Spread, Settings.warnings);
                m_render.OpenFlags = Settings.OpenFlags;
                m_render.SheetWriter.FormatVersion = SpreadExcelBridge.ExcelFormatVersion.Custom;
                m_render.SheetWriter.WorkbookType = ImportWorkbookType;
            }
            return m_render;
        }
    }

    /// <summary>
    /// Chooses how the importing workbook is created. For a whole-workbook import into the
    /// control's own workbook set, the control's current workbook is replaced by the new one.
    /// Otherwise a workbook is created in the given set and takes over the control's compatible
    /// features.
    /// </summary>
    internal override GrapeCity.Spreadsheet.Workbook CreateImportingWorkbook(GrapeCity.Spreadsheet.WorkbookSet workbookSet, string excelFileName, bool flattenStyle)
    {
        // The replacement branch applies only when the control already has a workbook in the same
        // workbook set as the one being imported into.
        if (m_param != null && m_param.SheetIndex == -1 && m_param.Spread != null && m_param.Spread.Workbook != null
            && object.ReferenceEquals(m_param.Spread.Workbook.WorkbookSet, workbookSet))
        {
            GrapeCity.Spreadsheet.Workbook oldWorkbook = m_param.Spread.Workbook;
            string oldName = oldWorkbook.Name;
            // When the file name, without its folder, matches the current workbook name ignoring
            // case, the old workbook is detached and closed before creation. oldWorkbook then
            // becomes null, so nothing is copied from it below. For example, importing Book1.xlsx
            // over a workbook named book1.xlsx takes this path.
            if (!string.IsNullOrEmpty(excelFileName) && oldName.Equals(Path.GetFileName(excelFileName), StringComparison.OrdinalIgnoreCase))
            {
                ((RalraNoWorkbook)oldWorkbook).SpreadControl = null;
                oldWorkbook.Close(false, null, true);
                oldWorkbook = null;
            }

            // The flattenStyle argument is ignored on this branch; the control's
            // LegacyBehaviors.Style bit decides instead.
            GrapeCity.Spreadsheet.Workbook created = base.CreateImportingWorkbook(workbookSet, excelFileName,
                (m_param.Spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) != 0);
            RalraNoWorkbook newBook = created as RalraNoWorkbook;
            if (newBook != null)
            {
                // Compatible features and calculation cache options are copied from the workbook
                // being replaced, and only then is it detached and closed.
                if (oldWorkbook != null)
                {
                    created.CompatibleFeatures.CopyFrom(oldWorkbook.CompatibleFeatures);
                    created.WorkbookSet.CalculationEngine.CacheOptions = oldWorkbook.WorkbookSet.CalculationEngine.CacheOptions;
                    ((RalraNoWorkbook)oldWorkbook).SpreadControl = null;
                    oldWorkbook.Close(false, null, true);
                }

                // The control's workbook is cleared before SetWorkbook installs the new one, and
                // the tab strip is forced to show always.
                m_param.Spread.Workbook = null;
                m_param.Spread.TabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.Always;
                m_param.Spread.SetWorkbook(newBook, m_bClearDefaultSheets);
                newBook.SpreadControl = m_param.Spread;
                // An import without a file name gives the new workbook the name of the one it
                // replaced.
                if (string.IsNullOrEmpty(excelFileName))
                {
                    ((GrapeCity.Spreadsheet.Workbook)newBook).Name = oldName;
                }
                return newBook;
            }
            // A created workbook that is not a RalraNoWorkbook is returned without being attached
            // to the control.
            return created;
        }

        GrapeCity.Spreadsheet.CompatibleFeatures features = null;
        if (m_param != null && m_param.Spread != null)
        {
            // Legacy style behavior forces flattened styles whatever the caller passed.
            if ((m_param.Spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) != 0)
            {
                flattenStyle = true;
            }
            // Features are read from the control's current workbook and copied onto the new
            // workbook after it is created.
            features = ((GrapeCity.Spreadsheet.Workbook)m_param.Spread.Workbook).CompatibleFeatures;
        }

        GrapeCity.Spreadsheet.Workbook workbook = base.CreateImportingWorkbook(workbookSet, excelFileName, flattenStyle);
        if (features != null)
        {
            workbook.CompatibleFeatures.CopyFrom(features);
        }
        return workbook;
    }

    internal override void StartImporting(GrapeCity.Spreadsheet.Workbook workbook)
    {
        // The base start-up runs first; after it, only a whole-workbook import links the workbook
        // to the control.
        base.StartImporting(workbook);

        if (m_param != null && m_param.SheetIndex == -1)
        {
            ((RalraNoWorkbook)workbook).SpreadControl = m_param.Spread;
        }
    }

    /// <summary>
    /// This class can be used to convert Excel file to Spread file.
    /// </summary>
    /// <param name="unitConverter">The conversion between Excel sizes and Spread sizes.</param>
    /// <param name="param">The parameter class for importing Excel file.</param>
    /// <param name="flattenStyle">If using style-flatten mode.</param>
    public WorkbookImportContext(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter unitConverter, SheetImportState param, bool flattenStyle, Func<String> excelParseLocaleProvider, bool clearDefaultSheets = true)
        : base(unitConverter, new WorksheetImportResolver(), excelParseLocaleProvider)
    {
        // The base always receives a new WorksheetImportResolver. clearDefaultSheets defaults to
        // true and is used only when a whole-workbook import installs the new workbook.
        m_param = param;
        this.m_bFlattenStyle = flattenStyle;
        this.m_bClearDefaultSheets = clearDefaultSheets;
    }

    /// <summary>
    /// Takes compatible features from the control's workbook when a Spread is set, otherwise from
    /// the target view's workbook, and otherwise from the base.
    /// </summary>
    protected override GrapeCity.Spreadsheet.CompatibleFeatures CompatibleFeatures
    {
        get
        {
            if (m_param != null)
            {
                if (m_param.Spread != null)
                {
                    return ((GrapeCity.Spreadsheet.Workbook)m_param.Spread.Workbook).CompatibleFeatures;
                }
                else if (m_param.View != null)
                {
                    return ((GrapeCity.Spreadsheet.Workbook)m_param.View.Worksheet.SpreadBook).CompatibleFeatures;
                }
            }

            return base.CompatibleFeatures;
        }
    }

    // Methods
    internal override bool IsFlattenStyle()
    {
        return this.m_bFlattenStyle;
    }

    /// <summary>
    /// Post-import pass over the imported sheets, touching only sheets whose active view still has
    /// calculation suspended. It finishes filters, validation combos, tables and drawings, then
    /// passes cached drawing data to the document cache and refreshes scroll bars if no sheet is
    /// active.
    /// </summary>
    private void CorrectSpreadStyles(RalraNoWorkbook wb, Dictionary<FarPoint.Win.Spread.SheetView, int[]> errorCheckBoxCells)
    {
        // Whole-workbook imports work on the new workbook. Single-sheet imports work on the
        // control's own workbook, which received the sheet.
        RalraNoWorkbook targetbook = (Settings.SheetIndex == -1) ? wb : Settings.Spread.Workbook;

        FarPoint.Win.Spread.RalraNo spread = targetbook.SpreadControl;
        // A pending Skin2 is promoted to Skin and then cleared, so a second call leaves the skin
        // unchanged.
        if (spread.Skin2 != null)
        {
            spread.Skin = spread.Skin2;
            spread.Skin2 = null;
        }

        int index = m_param.SheetIndex;
        // A non-negative SheetIndex limits the loop to that one sheet, compared by reference. With
        // -1, filterSheet stays null and every sheet is visited.
        GrapeCity.Spreadsheet.ISheet filterSheet = index < 0 ? null : ((GrapeCity.Spreadsheet.Workbook)targetbook).Sheets[index];

        // The foreach cast requires every sheet in the target workbook to be a
        // SpreadWorksheetAdapter.
        foreach (SpreadWorksheetAdapter sheet in (IEnumerable<GrapeCity.Spreadsheet.ISheet>)((GrapeCity.Spreadsheet.Workbook)targetbook).Sheets)
        {
            if (filterSheet == null || object.ReferenceEquals(filterSheet, sheet))
            {
                FarPoint.Win.Spread.SheetView spreadSheet = sheet.ActiveView;
                if (spreadSheet != null && spreadSheet.IsCalculationSuspended)
                {
                    // Under legacy style behavior, each active filter of a filtered table
                    // autofilter is pointed at this sheet view through its filter item.
                    if ((spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) != 0)
                    {
                        GrapeCity.Spreadsheet.Tables tableCollection = null;
                        if ((tableCollection = ((GrapeCity.Spreadsheet.Worksheet)sheet).Tables) != null)
                        {
                            for (int i = 0; i < tableCollection.Count; i++)
                            {
                                SpreadAutoFilterBase sheetAutoFilter = (SpreadAutoFilterBase)tableCollection[i].AutoFilter;
                                if (sheetAutoFilter != null && sheetAutoFilter.FilterMode)
                                {
                                    // Each column of the autofilter range is checked; for example,
                                    // a range of 4 columns checks filters 0 to 3.
                                    for (int col = 0, colCount = sheetAutoFilter.Range.ColumnCount; col < colCount; col++)
                                    {
                                        GrapeCity.Spreadsheet.Filter filter2 = sheetAutoFilter[col].ActiveFilter;
                                        if (filter2 != null && filter2 is IFilterItemHolder)
                                        {
                                            ((IFilterItemHolder)filter2).FilterItem.SheetView = spreadSheet;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    DataValidationManager dvm = spreadSheet.ValidationsInternal;
                    // Validation lists loaded as combo boxes are finished here. An entry for the
                    // sheet in errorCheckBoxCells supplies the row and column values passed
                    // through; without one, both values are 0.
                    if (dvm != null && dvm.loadDvAsCombo)
                    {
                        int nFetchedRangeRow = 0;
                        int nFetchedRangeCol = 0;
                        if (errorCheckBoxCells.ContainsKey(spreadSheet))
                        {
                            int[] fetchedRange = errorCheckBoxCells[spreadSheet];
                            nFetchedRangeRow = fetchedRange[0];
                            nFetchedRangeCol = fetchedRange[1];
                        }

                        dvm.LoadAfterImportInternal(nFetchedRangeRow, nFetchedRangeCol);
                    }

                    // Tables are initialized after validation and before the sheet autofilter
                    // state is refreshed.
                    spreadSheet.InitializeTables(true);

                    if (((GrapeCity.Spreadsheet.Worksheet)spreadSheet.Worksheet).AutoFilter != null)
                    {
                        spreadSheet.Worksheet.UpdateAutoFilterState(((GrapeCity.Spreadsheet.Worksheet)spreadSheet.Worksheet).AutoFilter);
                    }

                    // With the skip-style option, header sync (skipped under legacy style) and
                    // drawing binding happen here instead of in the style passes.
                    if (((int)base.Options & SkipStyleImportOption) != 0)
                    {
                        if ((spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) == 0)
                        {
                            spreadSheet.SyncDataModelHeaders();
                        }

                        // bind drawing object data of spreadsheet to drawing of spreadview
                        if (spreadSheet.DrawingContainer != null)
                        {
                            spreadSheet.DrawingContainer.UpdateSpreadDrawing(false);
                        }
                    }
                }
            }
        }
        // Under document caching, the store's DXF reference count is raised and the store receives
        // the three drawing maps filled by ApplyDrawingsAndFormatting, along with the legacy
        // drawing URIs.
        if (((Settings.OpenFlags & DocumentCachingFlag) != 0)
            && (targetbook.documentCaching != null))
        {
            targetbook.documentCaching.IncreaseDxfReferenceCount(targetbook);
            targetbook.documentCaching.cacheHaveFilterObjectList = drawingAndNoteUris;
            DocumentCachingStore cachingStore = (DocumentCachingStore)targetbook.documentCaching;
            cachingStore.DrawingsByIndex = m_drawingList;
            cachingStore.StreamsByIndex = drawingStreams;
            cachingStore.UrisByIndex = drawingUris;
        }

        // When the control ends up with no active sheet, the root view's vertical and horizontal
        // scroll bars are updated with false.
        if (spread != null
                && spread.ActiveSheet == null)
        {
            FarPoint.Win.Spread.SpreadView view = spread.GetRootWorkbook();
            view.UpdateVerticalScrollBars(false);
            view.UpdateHorizontalScrollBars(false);
        }
    }

    /// <summary>
    /// Lazily created map of parsed drawings by sheet index. ApplyDrawingsAndFormatting adds to it,
    /// and Dictionary.Add throws if the same sheet index is added twice.
    /// </summary>
    public Dictionary<short, CT_Drawing1> DrawingsByIndex
    {
        get
        {
            if (m_drawingList == null)
            {
                m_drawingList = new Dictionary<short, CT_Drawing1>();
            }

            return m_drawingList;
        }
    }

    /// <summary>
    /// Applies per-sheet objects that need the Spread sheets to exist: legacy drawings and notes,
    /// drawings, headers and footers, grid colors, and, with FlattenConditionalFormatsFlag, classic
    /// conditional formats turned into Spread formats. A non-empty preParseSheetName limits each
    /// pass to that sheet; null or empty means every sheet.
    /// </summary>
    internal void ApplyDrawingsAndFormatting(GrapeCity.Spreadsheet.Workbook wb, string preParseSheetName)
    {
        var calcEngine = wb.WorkbookSet.CalculationEngine;
        var oldStyle = calcEngine.ReferenceStyle;
        // Conditional-format formulas are read back in A1 style with the excluded feature off. The
        // finally block restores both engine settings even if a pass throws.
        wb.WorkbookSet.CalculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.A1;

        var oldFeatures = calcEngine.CalcFeatures;
        calcEngine.CalcFeatures = oldFeatures & ~ExcludedCalcFeature;

        try
        {
            bool isDocumentCaching = this.IsDocumentCaching();

            var sheets = wb.Sheets;
            var importSheets = m_param.Spread.Sheets;
            CT_OfficeStyleSheet theme = null;
            Uri themeUri = null;
            // The theme part is read only when at least one drawing URI exists and the part is
            // present. Otherwise theme stays null and is passed on as null.
            if (m_param.drawingUris.Count > 0)
            {
                themeUri = new Uri(@"/xl/theme/theme1.xml", UriKind.RelativeOrAbsolute);
                if (base.Package.PartExists(themeUri))
                {
                    theme = FarPoint.Excel.ExcelXMLHelpers.CreateObjectFromStream(base.Package.GetPart(themeUri).GetStream(), typeof(CT_OfficeStyleSheet)) as CT_OfficeStyleSheet;
                }
            }

            // Set drawing and note objects
            foreach (string name in m_param.legacyDrawingUris.Keys)
            {
                // Names without a matching Spread sheet are skipped, so a legacy drawing for a
                // sheet that wasn't loaded is ignored.
                if (importSheets.ContainsSheetName(name))
                {
                    short sheetIndex = (short)importSheets.IndexOf(importSheets[name]);

                    if (String.IsNullOrEmpty(preParseSheetName) || preParseSheetName == name)
                    {
                        // Both parts are looked up by the same sheet name. worksheetUris therefore
                        // needs an entry for every name in legacyDrawingUris, because the
                        // Dictionary indexer throws on a missing key.
                        Uri uriDrawing = m_param.legacyDrawingUris[name];
                        PackagePart partDrawing = base.Package.GetPart(uriDrawing);

                        Uri uriVMl = m_param.worksheetUris[name];
                        PackagePart partVml = base.Package.GetPart(uriVMl);

                        FarPoint.Excel.SheetViewSynchronizer.ToSpread_DrawingAndNote(
                                ExcelReader, theme,
                                (short)importSheets.IndexOf(importSheets[name]),
                                m_param.OpenFlags,
                                partDrawing, partVml
                                );

                        if (isDocumentCaching)
                        {
                            // Add throws on a repeated sheet index, so each sheet can record only
                            // one legacy drawing URI.
                            drawingAndNoteUris.Add(sheetIndex, uriDrawing);
                        }
                    }
                }
            }

            // Set drawing of graphic object
            foreach (string name in m_param.drawingUris.Keys)
            {
                if (String.IsNullOrEmpty(preParseSheetName) || preParseSheetName == name)
                {
                    if (importSheets.ContainsSheetName(name))
                    {
                        short sheetIndex = (short)importSheets.IndexOf(importSheets[name]);
                        Uri uri = m_param.drawingUris[name];
                        PackagePart part = base.Package.GetPart(uri);

                        // The part is read twice: once into a memory stream, rewound to its start
                        // and kept for the document cache, and once from a fresh stream for
                        // parsing.
                        Stream partStream = new MemoryStream();

                        part.GetStream().CopyTo(partStream);
                        partStream.Seek(0, SeekOrigin.Begin);

                        CT_Drawing1 drawing =
                            FarPoint.Excel.ExcelXMLHelpers.CreateObjectFromStream(part.GetStream(), typeof(CT_Drawing1)) as CT_Drawing1;

                        // The drawing is passed by ref, so ToSpread may replace it or set it to
                        // null before the caching check below.
                        FarPoint.Excel.DrawingSynchronizer.ToSpread(ExcelReader, theme, sheetIndex, ref drawing, part, isDocumentCaching, this);
                        if (isDocumentCaching)
                        {
                            if (drawing != null)
                            {
                                // Only drawings with at least one anchor list are cached. The
                                // parsed drawing, its stream copy and its URI are stored under the
                                // same sheet index.
                                if (drawing.absoluteAnchor != null ||
                                    drawing.oneCellAnchor != null ||
                                    drawing.twoCellAnchor != null)
                                {
                                    DrawingsByIndex.Add(sheetIndex, drawing);
                                    this.drawingStreams.Add(sheetIndex, partStream);
                                    drawingUris.Add(sheetIndex, uri);
                                }
                            }
                        }
                    }
                }
            }

            short index = -1;

            // Set header and footer
            Dictionary<string, Uri>.KeyCollection sheetNameList = m_param.worksheetUris.Keys;
            foreach (string name in sheetNameList)
            {
                if (String.IsNullOrEmpty(preParseSheetName) || preParseSheetName == name)
                {
                    index = (short)importSheets.IndexOf(importSheets[name]);

                    // A sheet without a collected header/footer gets null, and SetHeaderAndFooter
                    // is still called with it.
                    CT_HeaderFooter headerFooter = m_param.headerFooters.ContainsKey(name) ? m_param.headerFooters[name] : null;
                    FarPoint.Excel.SheetViewSynchronizer.SetHeaderAndFooter(ExcelReader, headerFooter, index);
                }
            }

            // Set sheet grid color
            for (int i = 0, count = sheets.Count; i < count; i++)
            {
                SpreadWorksheetAdapter spreadSheet = sheets[i] as SpreadWorksheetAdapter;
                // Sheets flagged NeedsRefresh keep their grid color.
                if (!spreadSheet.NeedsRefresh)
                {
                    if (String.IsNullOrEmpty(preParseSheetName) || preParseSheetName == spreadSheet.DesignSheetName)
                    {
                        int defaultRowAndColumnHeaderColors = spreadSheet.GetDefaultGridColor();
                        // A zero color value or the skip-style option leaves the grid color alone.
                        // Non-zero values index the workbook palette with an offset of 8: a value
                        // of 10 reads Colors[2]. Values below 8 or past the end of the palette are
                        // ignored.
                        if (defaultRowAndColumnHeaderColors != 0 && ((int)base.Options & SkipStyleImportOption) == 0)
                        {
                            var colors = ((GrapeCity.Spreadsheet.IWorkbook)spreadSheet.SpreadBook).Colors;

                            if (defaultRowAndColumnHeaderColors >= 8 && defaultRowAndColumnHeaderColors - 8 < colors.Count)
                            {
                                int color = ((GrapeCity.Spreadsheet.IWorkbook)spreadSheet.SpreadBook).Colors[defaultRowAndColumnHeaderColors - 8];
                                ExcelReader.ExcelSetRowColGridColor((short)i, System.Drawing.Color.FromArgb(color));
                            }
                        }
                    }
                }
            }

            // Deferred shapes and the chart handler move to the importer only if ExcelReader was
            // ever built.
            if (m_render != null)
            {
                m_param.workbook.shapesBySheet = m_render.deferredShapesBySheet;
                m_param.workbook.freezeTracker = m_render.ChartHandler;
            }

            // Set condition formatting
            bool flattenStyle = (m_param.OpenFlags & FlattenConditionalFormatsFlag) == FlattenConditionalFormatsFlag;

            var allSheets = m_param.Spread.Sheets;

            if (flattenStyle)
            {
                bool showRowHeader = (m_param.OpenFlags & RowHeadersFlag) == RowHeadersFlag;
                bool showColumnHeader = (m_param.OpenFlags & ColumnHeadersFlag) == ColumnHeadersFlag;

                for (int i = 0, count = allSheets.Count; i < count; i++)
                {
                    if (String.IsNullOrEmpty(preParseSheetName) || preParseSheetName == allSheets[i].SheetName)
                    {
                        if (allSheets[i].IsCalculationSuspended)
                        {
                            FarPoint.Win.Spread.SheetView sheet = allSheets[i];
                            foreach (FarPoint.Win.Spread.ConditionalFormatting cf in sheet.ConditionalFormatting.Find(-1, -1, -1, -1)) // all
                            {
                                GrapeCity.Spreadsheet.CfRule[] rules = cf.GetItems();
                                // Rules are read again after each step because a flattened rule is
                                // removed, and --j keeps j on the same slot. For example, with
                                // rules [A,B], flattening A removes it, j returns to 0, and the
                                // refreshed array [B] is read at 0.
                                for (int j = 0; j < rules.Length; j++, rules = cf.GetItems())
                                {
                                    if (rules[j] is ClassicCfRuleAdapter)
                                    {
                                        ClassicCfRuleAdapter r = (ClassicCfRuleAdapter)rules[j];

                                        ArrayList rowStart = new ArrayList();
                                        ArrayList rowEnd = new ArrayList();
                                        ArrayList colStart = new ArrayList();
                                        ArrayList colEnd = new ArrayList();
                                        // Formats without range references keep their rules.
                                        if (CorrectRangeArray(cf.RangeReferences, rowStart, rowEnd, colStart, colEnd))
                                        {
                                            byte type = 0;
                                            // Cell-value rules map their operator through
                                            // CorrectOperator, and expression rules use code 255.
                                            // Any other classic type hits continue, so it is
                                            // neither applied nor removed.
                                            if (r.RuleType == CellValueRuleType)
                                            {
                                                type = CorrectOperator(r.Operator);
                                            }
                                            else if (r.RuleType == ExpressionRuleType)
                                            {
                                                type = 255;
                                            }
                                            else
                                            {
                                                continue;
                                            }
                                            string value1ForImport = null;
                                            string value2ForImport = null;

                                            var calcEngin = wb.FormulaEngine;
                                            int row, col;

                                            // Operand formulas are rendered relative to the
                                            // format's top-left cell. The engine context is
                                            // entered for that cell and exited before the styling
                                            // starts.
                                            cf.FindTopLeft(out row, out col);
                                            calcEngin.EnterContext(sheet.Worksheet, row, col, true);
                                            var valueCount = r.GetValuesCount();
                                            // Zero, one or two operand formulas are read; the
                                            // second is read only when exactly two exist.
                                            if (valueCount >= 1)
                                            {
                                                value1ForImport = r.GetValue(0).GetFormula(calcEngin);
                                            }
                                            if (valueCount == 2)
                                            {
                                                value2ForImport = r.GetValue(1).GetFormula(calcEngin);
                                            }
                                            calcEngin.ExitContext();

                                            // set spreadSheet style info
                                            FarPoint.Win.Spread.StyleInfo afterStyleInfo = new FarPoint.Win.Spread.StyleInfo();
                                            GrapeCity.Spreadsheet.Font font = r.Formatting.Font;
                                            // An empty font means no style: Font stays null and
                                            // fontSize stays 0. Otherwise fontSize is the GDI
                                            // font's point size when a size is explicitly set, or
                                            // -1 when it isn't, and it is truncated to int when
                                            // passed on.
                                            bool hasStyle = !StyleUtils.IsEmptyFont(ref font, false);
                                            var fontSize = 0d;
                                            if (!hasStyle)
                                            {
                                                afterStyleInfo.Font = null;
                                            }
                                            else
                                            {
                                                // set font
                                                afterStyleInfo.Font = font.ToGdiFont(wb, FontExtension.FontCreator, 1f) as System.Drawing.Font;
                                                fontSize = (font.IsSet(FontSizeAttribute)) ? afterStyleInfo.Font.SizeInPoints : -1.0f;
                                            }

                                            var fill = r.Formatting.Fill;

                                            // set BackColor
                                            afterStyleInfo.BackColor = fill.BackgroundColor.ToDrawingColor(wb);

                                            // set ForeColor
                                            if (font.IsSet(FontColorAttribute))
                                            {
                                                afterStyleInfo.ForeColor = font.Color.ToDrawingColor(wb);
                                            }
                                            else
                                            {
                                                afterStyleInfo.ForeColor = System.Drawing.SystemColors.WindowText;
                                            }

                                            // set border
                                            GrapeCity.Spreadsheet.Border ScBorder = r.Formatting.Border;
                                            // A border is set only when it is neither Empty nor
                                            // NoBorder; otherwise the style keeps its default
                                            // border.
                                            if (!ScBorder.Equals(GrapeCity.Spreadsheet.Border.Empty)
                                                && !ScBorder.Equals(GrapeCity.Spreadsheet.Border.NoBorder))
                                            {
                                                afterStyleInfo.Border = StyleBridge.GetBorder(ref ScBorder, wb, false, false);
                                            }

                                            // The flattened style and operand formulas are applied
                                            // across every collected range, and then the rule
                                            // itself is removed from its format.
                                            m_param.workbook.ApplyConditionalFormats(sheet, rowStart, rowEnd, colStart, colEnd,
                                                type, afterStyleInfo, hasStyle,
                                                ((afterStyleInfo.Font != null) ? afterStyleInfo.Font.Style : System.Drawing.FontStyle.Regular),
                                                (int)fontSize,
                                                value1ForImport, value2ForImport, showRowHeader, showColumnHeader);

                                            cf.Remove(r.Rule);
                                            --j;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        finally
        {
            // Set back ref style and calculation setting
            calcEngine.CalcFeatures = oldFeatures;
            wb.WorkbookSet.CalculationEngine.ReferenceStyle = oldStyle;
        }
    }

    /// <summary>
    /// Builds number-format data for format id n by running the format through ExcelFormatConverter
    /// against a scratch StyleInfo. The out editor is the resulting Editor in cell-style mode and
    /// the CellType otherwise. The Formatter is copied only if the conversion set one.
    /// </summary>
    internal override ISpreadWinNumberFormatExtendData CreateNumberFormatExtendData(int n, string format,
        out object editor, bool byCellStyleMode = false)
    {
        ExcelFormatConverter excelStyleModel = new ExcelFormatConverter((IFormattedValueWriter)ExcelReader);
        ExcelXFormat xfsForImport = new FarPoint.Excel.ExcelXFormat();
        xfsForImport.FormatID = (short)n;
        xfsForImport.Format = format;
        FarPoint.Win.Spread.StyleInfo style = new FarPoint.Win.Spread.StyleInfo();

        excelStyleModel.SetFormatterAndCellTypeByNum(xfsForImport, style, byCellStyleMode);

        editor = byCellStyleMode ? (object)style.Editor : style.CellType;
        var numExtendData = new WinNumberFormatExtendData();
        if (style.Formatter != null)
        {
            numExtendData.Formatter = style.Formatter;
        }
        return numExtendData;
    }

    /// <summary>
    /// Adjusts a cell's editor to the given alignment. It returns false with fd null when nothing
    /// is installed. It returns true when the editor branch is taken, with fd carrying the format's
    /// provider and code next to the new cell type.
    /// </summary>
    internal override bool CorrectAlignment(ref ISpreadWinNumberFormatExtendData a,
        SpreadWinExtendData b, GrapeCity.Spreadsheet.Alignment alignment, out ISpreadWinNumberFormatExtendData fd,
        bool byCellStyleMode)
    {
        var format = a as WinNumberFormatExtendData;
        var cell = b as CellStyleInfo;

        // Without an editor, a GeneralCellType is built. If the alignment changes nothing, the
        // call fails. Otherwise the new type becomes editor, renderer and formatter, and provider
        // and code are copied only when a WinNumberFormatExtendData was passed.
        if (cell.Editor == null)
        {
            var gc = this.CorrectAlignmentCore(new GeneralCellType(), alignment, byCellStyleMode) as GeneralCellType;
            if (gc == null)
            {
                fd = null;
                return false;
            }
            else
            {
                cell.Editor = gc;
                cell.Renderer = gc;

                var data = new WinNumberFormatExtendData();
                fd = data;
                if (format != null)
                {
                    data.formatProvider = format.formatProvider;
                    data.formatCode = format.formatCode;
                }
                data.Formatter = gc;
                return true;
            }
        }
        else
        {
            // An existing editor is adjusted only when it supports multiline, is a cell type, and
            // is the same object as both the renderer and the formatter. If no attribute applies,
            // fd is null but the result is still true. The cast throws if the editor is not an
            // EditBaseCellType.
            if (format != null &&
                cell.Editor is IMultilineSupport &&
                cell.Editor is ICellType &&
                (object)cell.Editor == cell.Renderer &&
                (object)cell.Editor == format.Formatter)
            {
                var ct = CorrectAlignmentCore((EditBaseCellType)cell.Editor, alignment, byCellStyleMode);
                if (ct != null)
                {
                    cell.Editor = ct;
                    cell.Renderer = ct;

                    var data = new WinNumberFormatExtendData();
                    fd = data;
                    data.formatProvider = format.formatProvider;
                    data.formatCode = format.formatCode;
                    data.Formatter = ct;
                }
                else
                {
                    fd = null;
                }
                return true;
            }
        }

        fd = null;

        return false;
    }

    /// <summary>
    /// Only whole-workbook imports into a control change its base font. The font is converted at
    /// scale 1 through the workbook being imported.
    /// </summary>
    internal override void CorrectSpreadFont(GrapeCity.Spreadsheet.Font font)
    {
        if (m_param.SheetIndex == -1 && m_param.Spread != null)
        {
            m_param.Spread.ApplyBaseFont(font.ToGdiFont(base.Workbook, FontExtension.FontCreator, 1f) as System.Drawing.Font);
        }
    }

    /// <summary>
    /// Named styles go to the control for whole-workbook imports. For single-sheet imports they go
    /// to the target view's collection, which is created on first use. Each style is added with an
    /// empty parent name.
    /// </summary>
    internal override void AddNamedStyle(BaseStyleInfo style, string name)
    {
        if (m_param.SheetIndex == -1)
        {
            if (m_param.Spread != null)
            {
                m_param.Spread.NamedStyles.Add(new FarPoint.Win.Spread.NamedStyle(name, "", style as FarPoint.Win.Spread.StyleInfo));
            }
        }
        else if (m_param.View != null)
        {
            if (m_param.View.NamedStyles == null)
            {
                m_param.View.NamedStyles = new FarPoint.Win.Spread.NamedStyleCollection();
            }
            m_param.View.NamedStyles.Add(new FarPoint.Win.Spread.NamedStyle(name, "", style as FarPoint.Win.Spread.StyleInfo));
        }
    }

    /// <summary>
    /// Returns a clone of src with wrap, shrink-to-fit and rotation applied. It returns null if src
    /// is null or if, outside cell-style mode, none of the three attributes is set. One clone is
    /// made and shared by all three steps, and src is not modified here.
    /// </summary>
    private EditBaseCellType CorrectAlignmentCore(
        EditBaseCellType src, GrapeCity.Spreadsheet.Alignment alignment, bool byCellStyleMode)
    {
        EditBaseCellType ct = null;

        if (src != null)
        {
            if (byCellStyleMode || alignment.IsSet(WrapTextAttribute))
            {
                // Wrap also drives Multiline when the cell type supports it.
                var wordWrap = alignment.WrapText;
                ct = CloneAsEditCellType(src);

                ct.WordWrap = wordWrap;

                if ((src as IMultilineSupport) != null)
                {
                    (ct as IMultilineSupport).Multiline = wordWrap;
                }
            }

            if (byCellStyleMode || alignment.IsSet(ShrinkToFitAttribute))
            {
                if (ct == null)
                {
                    ct = CloneAsEditCellType(src);
                }
                ct.ShrinkToFit = alignment.ShrinkToFit;
            }

            if (byCellStyleMode || alignment.IsSet(TextRotationAttribute))
            {
                if (ct == null)
                {
                    ct = CloneAsEditCellType(src);
                }

                var t = alignment.TextRotation;
                // Rotation 90 maps to vertical flipped, -90 to vertical, 0 to horizontal and 255
                // to stacked. Any other value becomes a custom angle from
                // TextRotationToRotationAngle; for example, 45 stays 45.
                switch (t)
                {
                    case 90:
                        ct.TextOrientation = VerticalFlippedOrientation;
                        break;
                    case -90:
                        ct.TextOrientation = VerticalOrientation;
                        break;
                    case 0:
                        ct.TextOrientation = HorizontalOrientation;
                        break;
                    case 255:
                        ct.TextOrientation = StackedOrientation;
                        break;
                    default:
                        ct.TextOrientation = CustomOrientation;
                        ct.TextRotationAngle = TextRotationToRotationAngle(t);
                        break;
                }
            }
        }
        return ct;
    }

    /// <summary>
    /// Clones a cell type. For a GeneralCellType whose number or date-time format is null, the same
    /// property is set back to null on the clone so that it matches the source.
    /// </summary>
    EditBaseCellType CloneAsEditCellType(EditBaseCellType pt)
    {
        var ct = pt.Clone() as EditBaseCellType;

        if (pt as GeneralCellType != null)
        {
            if ((pt as GeneralCellType).NumberFormat == null)
            {
                (ct as GeneralCellType).NumberFormat = null;
            }
            if ((pt as GeneralCellType).DateTimeFormat == null)
            {
                (ct as GeneralCellType).DateTimeFormat = null;
            }
        }
        return ct;
    }

    /// <summary>
    /// Folds rotation values beyond ±90. Values above 90 become 90 minus the value, so 135 gives
    /// -45. Values below -90 become -90 minus the value, so -120 gives 30. Values from -90 to 90
    /// pass through unchanged.
    /// </summary>
    double TextRotationToRotationAngle(int t)
    {
        if (t > 90)
        {
            return 90 - t;
        }
        if (t < -90)
        {
            return -90 - t;
        }
        return t;
    }

    /// <summary>
    /// Each of these flag checks returns false when Settings is null and otherwise tests only its
    /// own bits.
    /// </summary>
    internal override bool IsLoadDataOnly()
    {
        var param = Settings;
        if (param == null) return false;

        var flags = param.OpenFlags;
        if ((flags & DataOnlyFlag) == DataOnlyFlag)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The test needs every bit of DataAndFormulasOnlyFlag, so flags 1 return false here and flags
    /// 3 return true.
    /// </summary>
    internal override bool IsLoadDatAndFormulaOnly()
    {
        var param = Settings;
        if (param == null) return false;

        var flags = param.OpenFlags;
        if ((flags & DataAndFormulasOnlyFlag) == DataAndFormulasOnlyFlag)
        {
            return true;
        }

        return false;
    }

    internal override bool IsLoadDataAsCombo()
    {
        var param = Settings;
        if (param == null) return false;

        var flags = param.OpenFlags;
        if ((flags & DataAsComboFlag) == DataAsComboFlag)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The result decides whether ApplyDrawingsAndFormatting records drawing URIs, streams and
    /// parsed drawings for the cache.
    /// </summary>
    internal override bool IsDocumentCaching()
    {
        var param = Settings;
        if (param == null) return false;

        var flags = param.OpenFlags;
        if ((flags & DocumentCachingFlag) == DocumentCachingFlag)
        {
            return true;
        }

        return false;
    }

    internal override bool IsPreferDateTime()
    {
        var param = Settings;
        if (param == null) return false;

        return (param.OpenFlags & PreferDateTimeFlag) == PreferDateTimeFlag;
    }

    /// <summary>
    /// Applies page margins and page setup for one imported sheet. It only does so when page setups
    /// were collected and the sheet has a name. Both page-setup tables are cleared afterwards, so
    /// later calls do nothing until the tables are filled again.
    /// </summary>
    internal override void LoadPageSetupInfo(SpreadWorksheet wbSheetImport)
    {
        if (m_param == null)
        {
            return;
        }

        var n = wbSheetImport.Name;

        FarPoint.Win.Spread.SheetViewCollection spPages = m_param.Spread.Sheets;
        if (m_param.pageSetups.Keys.Count > 0 && !string.IsNullOrEmpty(n))
        {
            short i;
            SpreadWorksheetAdapter importSheet;

            // A SheetCount of -1 targets the Spread sheet of the same name by its index. Otherwise
            // the index is -1, which makes the reader write to the importing sheet's active view.
            if (m_param.SheetCount == -1)
            {
                i = (short)spPages.IndexOf(spPages[n]);
                importSheet = spPages[n].Worksheet;
            }
            else
            {
                i = -1;
                importSheet = (SpreadWorksheetAdapter)wbSheetImport;
            }

            double headerMargin, footerMargin;
            // Margins are applied first, and the header and footer margins are returned for the
            // setup call below.
            LoadPageMarginInfo(ExcelReader, importSheet, i, out headerMargin, out footerMargin);

            // A missing entry gives a null page setup or null sheet properties.
            CT_PageSetup page = m_param.pageSetups.ContainsKey(n) ? m_param.pageSetups[n] : null;
            CT_SheetPr pageSetupPr = m_param.sheetPrs.ContainsKey(n) ? m_param.sheetPrs[n] : null;

            if (i != -1)
            {
                FarPoint.Excel.SheetViewSynchronizer.SetPageSetup(ExcelReader, page, pageSetupPr, i, headerMargin, footerMargin);
            }
            else
            {
                // This path unpacks the collected page setup into the reader's arguments. fitPages
                // stays false unless the sheet properties carry a page-setup element.
                bool fitPages = false;
                if (pageSetupPr != null && pageSetupPr.pageSetUpPr != null)
                {
                    fitPages = pageSetupPr.pageSetUpPr.fitToPage;
                }

                short paper = (short)page.paperSize;
                short scale = (short)page.scale;
                short firstPageNum = (short)page.firstPageNumber;
                short fitToWidth = (short)page.fitToWidth;
                short fitToHeight = (short)page.fitToHeight;
                bool topAndDown = (page.pageOrder == ST_PageOrder.overThenDown);
                bool portrait = (page.orientation == ST_Orientation.portrait);
                bool upDatePrinter = !page.usePrinterDefaults;
                bool isBlackAndWhite = page.blackAndWhite;
                bool colorPrint = false;
                byte note = (byte)page.cellComments;
                bool pageNumberStyleIsAuto = (page.orientation == ST_Orientation.@default);
                bool useFirstPageNumber = page.useFirstPageNumber;
                short startPage = 0;
                short stopPage = 0;
                double leftMargin = headerMargin;
                double topMargin = footerMargin;
                short blackAndWhiteQuality = 0;

                ExcelReader.ApplyPageSetupWithNotes(i, paper, scale, firstPageNum, fitToWidth, fitToHeight,
                    topAndDown, portrait, upDatePrinter,
                    isBlackAndWhite, colorPrint, note, pageNumberStyleIsAuto, useFirstPageNumber,
                    startPage, stopPage, leftMargin, topMargin, blackAndWhiteQuality, fitPages, importSheet.ActiveView);
            }

            m_param.sheetPrs.Clear();
            m_param.pageSetups.Clear();
        }
    }

    /// <summary>
    /// Packs an inset as left, top, right and bottom, with 0 in the fifth slot.
    /// </summary>
    private int[] ImportInsetToInt(FarPoint.Win.Inset margin)
    {
        int[] datum = new int[5];
        datum[0] = margin.Left;
        datum[1] = margin.Top;
        datum[2] = margin.Right;
        datum[3] = margin.Bottom;
        datum[4] = 0;
        return datum;
    }
    /// <summary>
    /// Packs the border side colors in the order left, top, right, bottom, diagonal.
    /// </summary>
    private System.Drawing.Color[] ImportColorToColor(FarPoint.Win.ComplexBorder border)
    {
        System.Drawing.Color[] datum = new System.Drawing.Color[5];
        datum[0] = border.Left.Color;
        datum[1] = border.Top.Color;
        datum[2] = border.Right.Color;
        datum[3] = border.Bottom.Color;
        datum[4] = border.Diagonal.Color;
        return datum;
    }

    /// <summary>
    /// Maps the rule's operator value to the byte code passed to ApplyConditionalFormats. For
    /// example, operator 11 yields 10, 5 yields 5, and any unlisted value yields 0.
    /// </summary>
    private byte CorrectOperator(GrapeCity.Spreadsheet.Operator op)
    {
        switch ((int)op)
        {
            case 11:
                return 10;
            case 1:
                return 6;
            case 9:
                return 8;
            case 12:
                return 11;
            case 3:
                return 2;
            case 5:
                return 5;
            case 7:
                return 4;
            case 8:
                return 1;
            case 2:
                return 7;
            case 10:
                return 9;
            case 4:
                return 3;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Fills four parallel lists so that index k in each list describes the k-th reference: two
    /// references add two entries to each list. Null or empty input returns false and adds nothing.
    /// </summary>
    private bool CorrectRangeArray(GrapeCity.Spreadsheet.Reference[] references,
        ArrayList rowStart, ArrayList rowEnd,
        ArrayList colStart, ArrayList colEnd)
    {
        if (references == null || references.Length == 0)
            return false;

        foreach (GrapeCity.Spreadsheet.Reference reference in references)
        {
            rowStart.Add(reference.Row);
            rowEnd.Add(reference.Row2);
            colStart.Add(reference.Column);
            colEnd.Add(reference.Column2);
        }
        return true;
    }

    /// <summary>
    /// Replaces newPalette with 12 colors: theme colors 0 to 11 at tint 0, resolved to ARGB through
    /// the color manager. The list passed in is discarded.
    /// </summary>
    private void CorrectBuiltInColors(GrapeCity.Spreadsheet.ColorManager cm, GrapeCity.Spreadsheet.Workbook wb, ref ArrayList newPalette)
    {
        newPalette = new ArrayList();

        for (int themeColor = 0; themeColor < 12; themeColor++)
        {
            newPalette.Add(System.Drawing.Color.FromArgb(cm.ToArgbColor(wb,
                GrapeCity.Spreadsheet.Color.FromThemeColor((GrapeCity.Core.ThemeColors)themeColor, 0d)).ToArgb()));
        }
    }

    private void CorrectRgb(int[] indexedColors, CT_RgbColor[] rgb)
    {
        rgb = new CT_RgbColor[indexedColors.Length];

        for (int i = 0; i < indexedColors.Length; i++)
        {
            int bgrArgb = indexedColors[i];
            byte[] datum = new byte[4];
            datum[0] = 0; // Alpha
            datum[1] = System.Convert.ToByte((bgrArgb >> 16) & 0xff); // R
            datum[2] = System.Convert.ToByte((bgrArgb >> 8) & 0xff); // G
            datum[3] = System.Convert.ToByte(bgrArgb & 0xff); // B
            rgb[i] = new CT_RgbColor();
            rgb[i].rgb = datum;
        }
    }

    /// <summary>
    /// Marks the targeted Spread sheets as importing. Each sheet gets a dirty layout, its previous
    /// Importing value is saved in ExcelData.ItemData, and Importing is set to true.
    /// ClearIsFetching restores the saved value, so the two calls must run as a pair over the same
    /// SheetIndex.
    /// </summary>
    private void SetIsFetching()
    {
        if (Settings == null) return;

        FarPoint.Win.Spread.RalraNo spread = Settings.Spread;
        var index = m_param.SheetIndex;
        for (int i = 0, count = spread.Sheets.Count; i < count; i++)
        {
            if (index < 0 || index == i)
            {
                FarPoint.Win.Spread.SheetView sp = spread.Sheets[i];
                sp.isLayoutDirty = true;

                IImportState state = sp;
                if (state != null)
                {
                    ExcelSheetData viewData = sp.ExcelData;
                    viewData.ItemData = state.Importing;
                    state.Importing = true;
                }

                // With TruncateEmptyFlag, one -1 placeholder per targeted sheet is appended to the
                // importer's maximum row and column lists.
                var truncateEmpty = (Settings.OpenFlags & TruncateEmptyFlag) == TruncateEmptyFlag;

                if (truncateEmpty)
                {
                    Settings.workbook.maxColumnsPerSheet.Add(-1);
                    Settings.workbook.maxRowsPerSheet.Add(-1);
                }
            }
        }
    }

    /// <summary>
    /// Undoes SetIsFetching for the same targeted sheets. It restores Importing, clears the
    /// layout-dirty and freezing state, drops the per-sheet Excel data and clears the control's
    /// options cache.
    /// </summary>
    private void ClearIsFetching()
    {
        if (Settings == null) return;

        FarPoint.Win.Spread.RalraNo spread = Settings.Spread;
        if (spread != null)
        {
            var index = m_param.SheetIndex;
            for (int i = 0, count = spread.Sheets.Count; i < count; i++)
            {
                if (index < 0 || index == i)
                {
                    FarPoint.Win.Spread.SheetView sp = spread.Sheets[i];
                    sp.isLayoutDirty = false;

                    // Under legacy style behavior, the default style from the imported workbook is
                    // applied again. Its vertical alignment is set to bottom unless one was
                    // already set.
                    if ((spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) != 0)
                    {
                        FarPoint.Win.Spread.StyleInfo defaultStyle = ((SpreadWorkbook)base.Workbook).GetDefaultStyleInfo(sp.Worksheet) as FarPoint.Win.Spread.StyleInfo;
                        if (defaultStyle != null)
                        {
                            if (!defaultStyle.IsVerticalAlignmentSet())
                            {
                                defaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Bottom;
                            }
                            sp.SetDefaultStyle(false, defaultStyle, false);
                        }
                    }

                    IImportState state = sp;
                    if (state != null)
                    {
                        ExcelSheetData viewData = sp.ExcelData;
                        state.Importing = viewData.ItemData;
                    }

                    // The resizing axis is backed up while the sheet's Excel data is still
                    // present, and the data is set to null right after.
                    sp.CachedLinearRangeAxisManager.BackUpResizingAxis();

                    sp.excelData = null;
                    sp.isFreezing = false;
                }
            }

            spread.OptionsCache = null;

            if (m_param.SheetCount >= 0 && m_param.View != null && !object.ReferenceEquals(this.Workbook, spread.Workbook))
            {
                this.Workbook.Close(false, null, true);
            }
        }
    }

    /// <summary>
    /// Runs the post-import sequence with the control's redraw and layout suspended, calling
    /// suspend and resume through Invoke when the control requires it. The finished flag makes
    /// ClearIsFetching and CorrectSpreadStyles run once: at the end of the try, or in finally if an
    /// exception escapes earlier. base.FinalizeImporting and resume always run.
    /// </summary>
    protected override void FinalizeImporting()
    {
        if (Settings == null) return;

        var spread = Settings.Spread;

        var isInvokeRequired = spread != null && spread.InvokeRequired;

        if (isInvokeRequired)
        {
            spread.Invoke((Action)delegate
            {
                spread.SuspendRedraw();
                spread.SuspendLayout();
            });
        }
        else
        {
            spread.SuspendRedraw();
            spread.SuspendLayout();
        }

        var flags = Settings.OpenFlags;
        var isLoadDataOnly = (flags & DataOnlyFlag) == DataOnlyFlag;
        var truncateEmpty = (flags & TruncateEmptyFlag) == TruncateEmptyFlag;

        // PrepareImportSheets runs with workbook protection cleared, and the backed-up protection
        // is restored as soon as it returns.
        var bgProtection = ((RalraNoWorkbook)Workbook).BackUpProtection();
        ((RalraNoWorkbook)Workbook).ClearProtection();
        PrepareImportSheets(this.Workbook);
        ((RalraNoWorkbook)Workbook).RestoreProtection(bgProtection);

        FarPoint.Win.Spread.SheetViewCollection sheetViews = spread.Sheets;
        // SetIsFetching runs before the try, and every path after it reaches ClearIsFetching.
        SetIsFetching();

        bool finished = false;
        var errorCheckBoxCells = new Dictionary<FarPoint.Win.Spread.SheetView, int[]>();

        try
        {
            var sheetIndex = Settings.SheetIndex;
            // A single-sheet import limits the drawing and formatting pass to that sheet's name.
            var preParseSheetName = (sheetIndex == -1 ? null : sheetViews[sheetIndex].SheetName);
            var importer = Settings.workbook;

            // Data-only imports skip views, print settings, border collapse, drawings, charts and
            // header renderers. They still run the tab strip, reset and cleanup steps below.
            if (false == isLoadDataOnly)
            {
                sheetViews = Settings.Spread.Sheets;

                CorrectWorkbookSheetView(sheetViews, sheetIndex);

                if (((int)base.Options & SkipStyleImportOption) == 0)
                {
                    CorrectSpreadPrintSetting((RalraNoWorkbook)this.Workbook, sheetIndex);

                    // Merged-cell border collapse runs only when the control's border collapse is
                    // not Enhanced, for every sheet or only the selected one.
                    if (spread.BorderCollapse != FarPoint.Win.Spread.BorderCollapse.Enhanced)
                    {
                        if (sheetIndex == -1)
                        {
                            for (int i = 0, count = sheetViews.Count; i < count; i++)
                            {
                                var sheetView = sheetViews[i];
                                CorrectBorderCollapase(sheetView, i, Settings.Spread, truncateEmpty);
                            }
                        }
                        else
                        {
                            CorrectBorderCollapase(sheetViews[sheetIndex], sheetIndex, Settings.Spread, truncateEmpty);
                        }
                    }
                }

                this.ApplyDrawingsAndFormatting(this.Workbook, preParseSheetName);

                // Without the enhanced shape engine, each chart collected per sheet replaces any
                // chart of the same name. It is registered with the sheet's drawing container at
                // its position key, and loadingRange is raised only around the insert.
                if (!spread.Features.EnhancedShapeEngine)
                {
                    // import floating charts to sheetview object
                    foreach (var sheetCharts1 in Settings.chartsBySheet)
                    {
                        FarPoint.Win.Spread.SheetView sheetView = sheetViews[sheetCharts1.Key];

                        foreach (var chartPosition in sheetCharts1.Value)
                        {
                            var chart = chartPosition.Value;
                            var originalChart = sheetView.Charts[chart.Name];

                            if (originalChart != null)
                            {
                                sheetView.Charts.RemoveInternal(originalChart);
                                sheetView.DrawingContainer.RemoveShape(originalChart.Name);
                            }

                            sheetView.Charts.loadingRange = true;
                            sheetView.Charts.Insert(sheetView.Charts.Count, chart);
                            sheetView.Charts.loadingRange = false;
                            chart.SheetView = sheetView;

                            sheetView.DrawingContainer.AddSheetChart(chart, chartPosition.Key);
                        }
                    }
                }

                if ((spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) != 0)
                {
                    // Under legacy style behavior with row or column headers requested, the header
                    // renderers are refreshed from the active skin. Sheet protection is turned off
                    // around the change and restored afterwards.
                    var keepHeaders = (flags & RowHeadersFlag) == RowHeadersFlag
                        || (flags & ColumnHeadersFlag) == ColumnHeadersFlag;

                    if (keepHeaders)
                    {
                        importer.freezeTracker = ExcelReader.ExportContext;
                        var showRowHeader = (flags & RowHeadersFlag) == RowHeadersFlag;
                        var showColumnHeader = (flags & ColumnHeadersFlag) == ColumnHeadersFlag;
                        if (sheetIndex == -1)
                        {
                            for (int i = 0, count = sheetViews.Count; i < count; i++)
                            {
                                FarPoint.Win.Spread.SheetView sheetView = sheetViews[i];
                                IRenderer renderer;
                                var sheetLock = sheetView.Protect;
                                sheetView.Protect = false;
                                if (showColumnHeader)
                                {
                                    renderer = spread.ActiveSkin.ColumnHeaderRenderer;
                                    (sheetView.ColumnHeaderStyleModel as SubDefaultSheetStyleModel).Import_CorrectRenderer(renderer);
                                }
                                if (showRowHeader)
                                {
                                    renderer = spread.ActiveSkin.RowHeaderRenderer;
                                    (sheetView.RowHeaderStyleModel as SubDefaultSheetStyleModel).Import_CorrectRenderer(renderer);
                                }
                                sheetView.Protect = sheetLock;
                            }
                        }
                        else
                        {
                            FarPoint.Win.Spread.SheetView sheetView = sheetViews[sheetIndex];
                            IRenderer renderer;
                            var sheetLock = sheetView.Protect;
                            sheetView.Protect = false;
                            if (showColumnHeader)
                            {
                                renderer = spread.ActiveSkin.ColumnHeaderRenderer;
                                (sheetView.ColumnHeaderStyleModel as SubDefaultSheetStyleModel).Import_CorrectRenderer(renderer);
                            }
                            if (showRowHeader)
                            {
                                renderer = spread.ActiveSkin.RowHeaderRenderer;
                                (sheetView.RowHeaderStyleModel as SubDefaultSheetStyleModel).Import_CorrectRenderer(renderer);
                            }
                            sheetView.Protect = sheetLock;
                        }
                    }
                }
            }

            // Runs for every import mode; afterwards the importer state is reset for the control.
            CorrectTabStripSettings(Settings.Spread, (RalraNoWorkbook)this.Workbook);
            importer.ResetState(spread);

            sheetViews = Settings.Spread.Sheets;

            // Camera shapes are hidden only when legacy drawings exist. For a single-sheet import,
            // only that sheet's camera shape is kept before hiding.
            if (m_render != null && m_render.CameraShapes != null && Settings.legacyDrawingUris.Count > 0)
            {
                if (!string.IsNullOrEmpty(preParseSheetName) && m_render.CameraShapes.ContainsKey(preParseSheetName))
                {
                    object cameraShape = m_render.CameraShapes[preParseSheetName];
                    m_render.CameraShapes.Clear();
                    m_render.CameraShapes.Add(preParseSheetName, cameraShape);
                }

                m_render.HideCameraShapes();
            }

            // With the shape engine off and a single sheet imported, chart objects on that sheet
            // are linked to Spread charts of the same name when those implement
            // IGraphicAssociatedObject.
            if (this.Workbook.CompatibleFeatures.ShapeEngine == false && 0 <= sheetIndex)
            {
                var importSheetView = sheetViews[sheetIndex];
                if (importSheetView.IsCalculationSuspended)
                {
                    var iWs = importSheetView.AsWorksheet();
                    var wsChart = ((GrapeCity.Spreadsheet.Worksheet)importSheetView.Worksheet).Drawing;
                    var count = iWs.ChartObjects.Count;
                    if (0 < count)
                    {
                        for (var i = 0; i < count; i++)
                        {
                            var chartObj = (ChartObject)iWs.ChartObjects[i];
                            var charts = importSheetView.Charts[chartObj.Name];
                            var graphAssociated = charts as IGraphicAssociatedObject;
                            if (graphAssociated != null) chartObj.AssociatedObject = graphAssociated;
                        }
                    }
                }
                else if (importSheetView.HasDefaultStyle)
                {
                    // A sheet with a default style links only the chart found in the first shape
                    // of its drawing.
                    GrapeCity.Spreadsheet.Worksheet ws = importSheetView.Worksheet;
                    var chart = (ChartObject)((GraphicFrame)ws.Drawing.GetShape(0)).GraphicObject;
                    var charts = importSheetView.Charts[chart.Name];
                    var graphAssociated = charts as IGraphicAssociatedObject;
                    if (graphAssociated != null) chart.AssociatedObject = graphAssociated;
                }
            }

            // finished is set right after these two calls so that finally does not repeat them.
            ClearIsFetching();
            CorrectSpreadStyles((RalraNoWorkbook)this.Workbook, errorCheckBoxCells);
            finished = true;

            // With TruncateEmptyFlag, sheets without a default style are trimmed to their used
            // area after styles are corrected.
            if (truncateEmpty)
            {
                if (sheetIndex == -1)
                {
                    for (int i = 0, count = sheetViews.Count; i < count; i++)
                    {
                        FarPoint.Win.Spread.SheetView sheetView = sheetViews[i];
                        if (!sheetView.HasDefaultStyle)
                        {
                            importer.TrimSheetToUsedArea(sheetView, i);
                        }
                    }
                }
                else if (!sheetViews[sheetIndex].HasDefaultStyle)
                {
                    importer.TrimSheetToUsedArea(sheetViews[sheetIndex], sheetIndex);
                }
            }
        }
        finally
        {
            if (!finished)
            {
                ClearIsFetching();
                CorrectSpreadStyles((RalraNoWorkbook)this.Workbook, errorCheckBoxCells);
            }

            // The base finalization runs whether or not the body succeeded, and before layout and
            // redraw resume.
            base.FinalizeImporting();

            if (isInvokeRequired)
            {
                spread.Invoke((Action)delegate
                {
                    spread.ResumeLayout();
                    spread.ResumeRedraw();
                });
            }
            else
            {
                spread.ResumeLayout();
                spread.ResumeRedraw();
            }
        }
    }

    /// <summary>
    /// Queues or applies each merged range within the view's current row and column extent through
    /// the importer, with the sheet index narrowed to short. Sheets without merged cells are left
    /// alone.
    /// </summary>
    private void CorrectBorderCollapase(FarPoint.Win.Spread.SheetView view, int sheetIndex, FarPoint.Win.Spread.RalraNo spread, bool truncateEmpty)
    {
        // border collapse for merged cells
        GrapeCity.Spreadsheet.LayoutManager sheetLayoutModel = view.Worksheet.SpreadLayout;
        if (sheetLayoutModel.IsMergedCellAvailable())
        {
            foreach (GrapeCity.Spreadsheet.Reference rangeInfo in sheetLayoutModel.FindMergedCell(0, 0, view.RowCount - 1, view.ColumnCount - 1))
            {
                m_param.workbook.QueueOrApplyRange((short)sheetIndex,
                    rangeInfo.Row, rangeInfo.Row2, rangeInfo.Column, rangeInfo.Column2, view, spread, truncateEmpty);
            }
        }
    }

    /// <summary>
    /// Applies print settings to every Spread sheet when the index is -1, otherwise only to the
    /// selected sheet.
    /// </summary>
    private void CorrectSpreadPrintSetting(RalraNoWorkbook workbook, int sheetIndex)
    {
        var oldSheets = m_param.Spread.Sheets;
        if (sheetIndex == -1)
        {
            for (int i = 0; i < oldSheets.Count; i++)
            {
                CorrectDocSetting(workbook, oldSheets, oldSheets[i], sheetIndex);
            }
        }
        else
        {
            CorrectDocSetting(workbook, oldSheets, oldSheets[sheetIndex], sheetIndex);
        }
    }

    /// <summary>
    /// Reads print settings from the sheet's own worksheet in whole-workbook imports, and from the
    /// imported workbook's first sheet otherwise. A sheet-scoped Print_Area name is preferred, with
    /// the workbook-scoped one as fallback. A print-area reference switches the view of the same
    /// name to cell-range printing, and gridline printing always maps to ShowBorder.
    /// </summary>
    private void CorrectDocSetting(RalraNoWorkbook book, FarPoint.Win.Spread.SheetViewCollection bookViews, FarPoint.Win.Spread.SheetView sheetView, int sheetIndex)
    {
        GrapeCity.Spreadsheet.Worksheet sheet = sheetIndex == -1 ? sheetView.Worksheet : (GrapeCity.Spreadsheet.Worksheet)((GrapeCity.Spreadsheet.Workbook)book).Sheets[0];

        GrapeCity.Spreadsheet.IName area = book.Names["Print_Area", sheet];
        if (area == null)
        {
            area = book.Names["Print_Area", default(GrapeCity.Spreadsheet.IWorksheet)];
        }

        GrapeCity.Spreadsheet.DefinedName definedName = area as GrapeCity.Spreadsheet.DefinedName;
        if (definedName != null
            && ExpressionUtils.IsPrintAreaRef(definedName))
        {
            FarPoint.Win.Spread.SheetView sheetTargetView = bookViews[((GrapeCity.Spreadsheet.WorksheetBase)sheetView.Worksheet).Name];
            FarPoint.Win.Spread.PrintInfo info = sheetTargetView.PrintInfo;
            info.PrintType = FarPoint.Win.Spread.PrintType.CellRange;
        }

        sheetView.PrintInfo.ShowBorder = sheet.PageSetup.PrintGridlines;
    }

    /// <summary>
    /// Reads the window value from the workbook's tab data and applies tab strip settings with tab
    /// index 0. The window rectangle is filled from viewSettings.
    /// </summary>
    private void CorrectTabStripSettings(FarPoint.Win.Spread.RalraNo spread, RalraNoWorkbook workbook)
    {
        int index = 0;
        bool visibleState = false;
        int windowOne;
        workbook.GetBookViewsTabData(out windowOne);
        visibleState = true;
        ExcelSheetImporter.ApplyTabStripSettings(null, windowOne, index, -1, spread);

        System.Drawing.Rectangle windowRect = System.Drawing.Rectangle.Empty;
        StateHolder set = this.m_param.viewSettings;
        windowRect.X = set.FirstValue;
        windowRect.Y = set.SecondValue;
        windowRect.Height = set.ThirdValue;
        windowRect.Width = set.FourthValue;

        if (visibleState)
        {
            ExcelSheetImporter.ApplyTabStripSettings(null, windowOne, index, -1, spread);
        }
    }

    /// <summary>
    /// An index of -1 applies view settings to every sheet; any other index applies them to that
    /// one sheet.
    /// </summary>
    private void CorrectWorkbookSheetView(FarPoint.Win.Spread.SheetViewCollection spreadSheets, int index)
    {
        if (index == -1)
        {
            for (int i = 0, count = spreadSheets.Count; i < count; i++)
            {
                var view = spreadSheets[i];
                SetSpreadSheetViews(view);
            }

            return;
        }
        FarPoint.Win.Spread.SheetView sheetView = spreadSheets[index];
        SetSpreadSheetViews(sheetView);
    }

    /// <summary>
    /// Only standard sheets are touched, and each one gets the imported view type. Selection
    /// policy, panes, visibility, zoom and R1C1 numbering are applied only when NeedsRefresh is
    /// false.
    /// </summary>
    private void SetSpreadSheetViews(FarPoint.Win.Spread.SheetView sheetView)
    {
        SpreadWorksheetAdapter xlSpreadSheet = sheetView.Worksheet;

        if (((GrapeCity.Spreadsheet.ISheet)xlSpreadSheet).Type == StandardSheetType)
        {
            var xlSheetView = ((GrapeCity.Spreadsheet.Worksheet)xlSpreadSheet).View.Type;

            if (xlSpreadSheet.NeedsRefresh == false)
            {
                bool applyStyles = ((int)base.Options & SkipStyleImportOption) == 0;
                if (applyStyles)
                {
                    sheetView.SelectionModel.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange;
                }

                SetPaneData(xlSpreadSheet, sheetView);
                SetRowColumnVisibility(xlSpreadSheet, sheetView);
                var ralraNo = sheetView.RalraNo;
                // Zoom is skipped when the owning control has the enhanced shape engine. A view
                // with no control still gets zoom.
                if (ralraNo == null || !ralraNo.Features.EnhancedShapeEngine)
                {
                    SetZoom(sheetView, xlSpreadSheet);
                }

                // R1C1 reference style gives numbered column headers, but only when styles are
                // applied.
                if (applyStyles && xlSpreadSheet.BookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.R1C1)
                {
                    sheetView.ColumnHeaderAutoText = FarPoint.Win.Spread.HeaderAutoText.Numbers;
                }
            }

            sheetView.View = xlSheetView;
        }
    }

    /// <summary>
    /// Reads the zoom flag and zoom value from the imported sheet and applies both to the view.
    /// </summary>
    private void SetZoom(FarPoint.Win.Spread.SheetView xlSheetView, SpreadWorksheetAdapter xlSpreadSheet)
    {
        bool q;
        int p;

        xlSpreadSheet.GetZoomScale(out q, out p);
        ExcelSheetImporter.ApplyZoom(xlSheetView, q, p);
    }

    private void SetRowColumnVisibility(SpreadWorksheetAdapter xlSpreadSheet, FarPoint.Win.Spread.SheetView xlSheetView)
    {
        bool rowHeader, columnHeader, colRowHeader;

        xlSpreadSheet.GetShowElements(out rowHeader, out columnHeader, out colRowHeader);

        bool? dataLabel;
        // With IgnoreGridLinesFlag set, null is passed in place of the sheet's second show-element
        // value.
        if ((m_param.OpenFlags & IgnoreGridLinesFlag) == 0)
        {
            dataLabel = columnHeader;
        }
        else
        {
            dataLabel = null;
        }

        ExcelSheetImporter.ApplyGridAndHeaders(rowHeader, dataLabel, null, colRowHeader, xlSheetView);
    }

    /// <summary>
    /// Applies the top, bottom, left and right margins read from the imported sheet. The active
    /// view is passed only when sheetIndex is -1, otherwise null. The header and footer margins are
    /// returned for the caller's page setup.
    /// </summary>
    private void LoadPageMarginInfo(SpreadExcelBridge reader, SpreadWorksheetAdapter sheet, short sheetIndex, out double headerMargin, out double footerMargin)
    {
        double top, left, bottom, right, header, footer;
        sheet.GetPageMarginInfo(out top, out left, out bottom, out right, out header, out footer);
        reader.ApplyTopMargin(sheetIndex, top, sheetIndex == -1 ? sheet.ActiveView : null);
        reader.ApplyBottomMargin(sheetIndex, bottom, sheetIndex == -1 ? sheet.ActiveView : null);
        reader.SetLeftMarginCore(sheetIndex, left, sheetIndex == -1 ? sheet.ActiveView : null);
        reader.ApplyRightMargin(sheetIndex, right, sheetIndex == -1 ? sheet.ActiveView : null);
        headerMargin = header;
        footerMargin = footer;
    }

    /// <summary>
    /// Reads the active cell and selection ranges for the view's Excel sheet index and restores
    /// them on the view.
    /// </summary>
    private void SetSpreadSelections(SpreadWorksheetAdapter xlSpreadSheet, FarPoint.Win.Spread.SheetView xlSheetView)
    {
        byte viewsSheetSelectionType;
        int activeCellRow, activeCellColumn, activeCellOffsetX;
        ArrayList rowStartArray, rowEndArray, colStartArray, colEndArray;

        xlSpreadSheet.GetActiveCellAndSelections(xlSheetView.ExcelData.SheetIndex, out viewsSheetSelectionType, out activeCellRow, out activeCellColumn,
            out activeCellOffsetX, out rowStartArray, out rowEndArray, out colStartArray, out colEndArray);
        ExcelSheetImporter.RestoreSelections(viewsSheetSelectionType, activeCellRow, activeCellColumn,
            activeCellOffsetX, rowStartArray, rowEndArray,
            colStartArray, colEndArray, xlSheetView);
    }

    /// <summary>
    /// Copies split, top-left and frozen-pane data from the imported sheet to the view through the
    /// importer.
    /// </summary>
    private void SetPaneData(SpreadWorksheetAdapter xlSpreadSheet, FarPoint.Win.Spread.SheetView xlSheetView)
    {
        int rowSplit, columnSplit, topRow, leftColumn, activePane;
        bool frozen;

        xlSpreadSheet.GetPaneData(out rowSplit, out columnSplit, out topRow, out leftColumn, out activePane, out frozen);
        m_param.workbook.ApplyViewportLayout(rowSplit, columnSplit, topRow, leftColumn, activePane, frozen, xlSheetView);
    }

    /// <summary>
    /// Cleans the imported workbook's sheet list, then validates and resolves the requested Spread
    /// and Excel sheets in m_param. It then loads the workbook into the control, or into the target
    /// view's control. Invalid indexes or names throw ExcelException.
    /// </summary>
    private void PrepareImportSheets(GrapeCity.Spreadsheet.Workbook workbook)
    {
        RalraNoWorkbook book = workbook as RalraNoWorkbook;
        GrapeCity.Spreadsheet.ISheets sheets = ((GrapeCity.Spreadsheet.Workbook)book).Sheets;
        int count = sheets.Count;
        int activeSheetIndex = workbook.ActiveSheetIndex;
        FarPoint.Win.Spread.RalraNo spread;

        // Walking backwards keeps the indexes of unvisited sheets stable while sheets are deleted.
        for (int i = count - 1; i >= 0; i--)
        {
            GrapeCity.Spreadsheet.IWorksheet worksheet = sheets[i] as GrapeCity.Spreadsheet.IWorksheet;
            if (worksheet != null)
            {
                GrapeCity.Spreadsheet.ISheet sheet = worksheet;
                if (sheet.Type == RemovedSheetType)
                {
                    sheet.Delete();
                }
                else if (sheet.Visible == VeryHiddenVisibility)
                {
                    // An empty very hidden standard sheet (0 columns) is deleted. The active index
                    // moves down if it was at or after that sheet; for example, active 3 becomes 2
                    // when sheet 1 is deleted. Other very hidden sheets become merely hidden.
                    if (sheet.Type == StandardSheetType && worksheet.ColumnCount == 0)
                    {
                        if (activeSheetIndex >= i)
                        {
                            activeSheetIndex--;
                        }
                        sheet.Delete();
                    }
                    else
                    {
                        sheet.Visible = HiddenVisibility;
                    }
                }
            }
        }

        workbook.ActiveSheetIndex = activeSheetIndex;

        if (m_param.Spread != null && book != null)
        {
            int spreadSheetCount = m_param.Spread.Sheets.Count;
            // An explicit Spread sheet index must lie within the control's sheets: with 3 sheets,
            // index 3 throws "not between 0 and 2".
            if (m_param.SheetIndex != -1)
            {
                if (m_param.SheetIndex < -1 || m_param.SheetIndex > spreadSheetCount - 1)
                {
                    string message = "The specified Spread sheet index: " + m_param.SheetIndex.ToString(CultureInfo.InvariantCulture) + " is not between 0 and " + (spreadSheetCount - 1).ToString(CultureInfo.InvariantCulture);
                    throw new ExcelException(message, SpreadSheetIndexError);
                }
            }
            else if (!string.IsNullOrEmpty(m_param.SheetName))
            {
                // A Spread sheet name is matched ignoring case through invariant upper case, and
                // the first match wins. Its index is written back to SheetIndex, and no match
                // throws.
                string upperName = m_param.SheetName.ToUpper(CultureInfo.InvariantCulture);
                for (int i = 0; i < spreadSheetCount; i++)
                {
                    if (m_param.Spread.Sheets[i].SheetName.ToUpper(CultureInfo.InvariantCulture).Equals(upperName))
                    {
                        m_param.SheetIndex = i;
                        break;
                    }
                }
                if (m_param.SheetIndex == -1)
                {
                    string message = "The specified Spread sheet name: " + m_param.SheetName + " is not valid.";
                    throw new ExcelException(message, SpreadSheetNameError);
                }
            }

            // The Excel sheet checks run only for single-sheet imports or when a location name is
            // given.
            if (m_param.SheetIndex != -1 || !string.IsNullOrEmpty(m_param.Location))
            {
                if (m_param.SheetCount < -1)
                {
                    string message = "The specified Excel sheet index: " + m_param.SheetCount.ToString(CultureInfo.InvariantCulture) + " is invalid.";
                    throw new ExcelException(message, ExcelSheetIndexError);
                }

                // An empty workbook only clears hasSheets, and no further Excel checks run.
                if (((GrapeCity.Spreadsheet.Workbook)book).Sheets.Count == 0)
                {
                    hasSheets = false;
                }
                else
                {
                    int excelSheetCount = ((GrapeCity.Spreadsheet.Workbook)book).Sheets.Count;
                    if (m_param.SheetCount != -1)
                    {
                        if (m_param.SheetCount > excelSheetCount - 1)
                        {
                            string message = "The specified Excel sheet index: " + m_param.SheetCount.ToString(CultureInfo.InvariantCulture) + " is not between 0 and " + (excelSheetCount - 1).ToString(CultureInfo.InvariantCulture);
                            throw new ExcelException(message, ExcelSheetIndexError);
                        }
                    }
                    else if (!string.IsNullOrEmpty(m_param.Location))
                    {
                        // Location is stored back in upper case. The first Excel sheet whose
                        // upper-cased name matches sets SheetCount, and no match throws.
                        m_param.Location = m_param.Location.ToUpper(CultureInfo.InvariantCulture);
                        for (int i = 0; i < excelSheetCount; i++)
                        {
                            if (((GrapeCity.Spreadsheet.Workbook)book).Sheets[i].Name.ToUpper(CultureInfo.InvariantCulture).Equals(m_param.Location))
                            {
                                m_param.SheetCount = i;
                                break;
                            }
                        }
                        if (m_param.SheetCount == -1)
                        {
                            string message = "The specified Excel sheet name: " + m_param.Location + " is not valid.";
                            throw new ExcelException(message, ExcelSheetNameError);
                        }
                    }
                }
            }
        }

        spread = m_param.Spread;
        // Without a target view the workbook loads into the control. Otherwise it loads into the
        // view's control if the view has one.
        if (spread != null && book != null && m_param.View == null)
        {
            spread.LoadWorkbookIntoView(book, m_param.SheetIndex, m_param.SheetCount, m_param.OpenFlags);
        }
        else
        {
            FarPoint.Win.Spread.RalraNo viewSpread = m_param.View.RalraNo;
            if (viewSpread != null)
            {
                spread = viewSpread;
                spread.LoadWorkbookIntoView(book, m_param.SheetIndex, m_param.SheetCount, m_param.OpenFlags);
            }
        }

        // The base imports named styles only when no control was resolved or legacy style behavior
        // is on.
        if (spread == null || (spread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) != 0)
        {
            base.ImportNamedStyles();
        }
    }
}
