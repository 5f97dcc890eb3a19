using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using SheetView = FarPoint.Win.Spread.SheetView;
using ConditionalFormatting = FarPoint.Win.Spread.ConditionalFormatting;
using SCConditionFormattingExtensions = GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions;

/// <summary>
/// Holds one import: the request, the flatten-style choice, the lazily built reader and the
/// per-sheet drawing maps that ImportSheetObjects fills and ApplySpreadSetting passes on.
/// </summary>
internal class WorkbookImportContext : SpreadBaseImportContext
{
    /// <summary>
    /// The import request. It may be null: the flag queries and FinalizeImporting then return early
    /// or fall back, but ImportSheetObjects and ApplySpreadSetting read it without a check.
    /// </summary>
    private ImportRequest excelOpenSetting;
    /// <summary>
    /// Starts as the constructor argument. The standalone branch of CreateImportingWorkbook can
    /// switch it to true, and IsFlattenStyle reports the current value.
    /// </summary>
    private bool flattenStyle;
    /// <summary>
    /// Backing field for Reader. It stays null until something reads Reader, and ImportSheetObjects
    /// and FinalizeImporting test it for null to tell whether any reader work happened.
    /// </summary>
    private SpreadExcelExporter presentSheetViewSynchronizer;
    /// <summary>
    /// Drawing models by Spread sheet index, created by DrawingsByIndex on first use.
    /// ApplySpreadSetting hands this field to document caching as it stands, so it can still be
    /// null there if no drawing was cached.
    /// </summary>
    private Dictionary<short, CT_Drawing1> chartDictionary;

    /// <summary>
    /// Reports openOnSheetByName. It starts true, and only RemoveUnImportedSheets sets it to false,
    /// when a sheet index or source path was requested and the imported workbook has no sheets.
    /// </summary>
    public bool HasSheets
    {
        get
        {
            return openOnSheetByName;
        }
    }
    public ImportRequest Request
    {
        get { return excelOpenSetting; }
    }

    /// <summary>
    /// Creates one exporter on first access, bound to the request's Spread and warning list, with
    /// the request's open flags, optimized units and the OOXML format. Later accesses return the
    /// same instance, so every sheet's drawings, page setup and colors go to one object.
    /// </summary>
    internal SpreadExcelExporter Reader
    {
        get
        {
            if (presentSheetViewSynchronizer == null)
            {
                presentSheetViewSynchronizer = new SpreadExcelExporter(Request.Spread, Request.warnings);
                presentSheetViewSynchronizer.OpenFlags = Request.OpenFlags;
                presentSheetViewSynchronizer.ExcelLayoutHelper.Units = SpreadExcelExporter.ExportMode2.Optimized;
                presentSheetViewSynchronizer.ExcelLayoutHelper.WorkbookFormat = ExcelWorkbookType.OOXML;
            }
            return presentSheetViewSynchronizer;
        }
    }

    protected override GrapeCity.Spreadsheet.Workbook CreateImportingWorkbook(GrapeCity.Spreadsheet.WorkbookSet ws, string name, bool flattenStyle)
    {
        // Takes the replace path only when the request covers all sheets (SheetIndex -1) and the
        // control's current workbook belongs to the workbook set the import uses. Otherwise the
        // import gets a workbook of its own.
        if (this.excelOpenSetting != null && this.excelOpenSetting.SheetIndex == -1
            && this.excelOpenSetting.Spread != null && this.excelOpenSetting.Spread.Workbook != null
            && ((GrapeCity.Spreadsheet.WorkbookBase)this.excelOpenSetting.Spread.Workbook).WorkbookSet == ws)
        {
            var bookbase = this.excelOpenSetting.Spread.Workbook;
            string it = bookbase.Name;
            // Only the file-name part of name is compared, ignoring case. With name
            // "C:\data\Book1.xlsx" and a current workbook named "book1.xlsx", the current book is
            // closed now and bookbase becomes null, so nothing is copied from it below.
            if (!string.IsNullOrEmpty(name) && it.Equals(System.IO.Path.GetFileName(name), StringComparison.OrdinalIgnoreCase))
            {
                bookbase.spreadControl = null;
                bookbase.Close(false, null, true);
                bookbase = null;
            }

            // On this path the flatten argument comes from the control's Style legacy behavior,
            // not from the flattenStyle field.
            var wb = base.CreateImportingWorkbook(ws, name, this.excelOpenSetting.Spread.LegacyBehaviors.HasFlag(LegacyBehaviors.Style));
            var workbook = wb as SpreadWorkbookImpl;
            if (workbook != null)
            {
                // A still-open previous workbook gives its compatible features and calc cache
                // options to the new one, and is closed only after they are copied.
                if (bookbase != null)
                {
                    wb.CompatibleFeatures.CopyFrom(bookbase.CompatibleFeatures);
                    wb.WorkbookSet.CalculationEngine.CacheOptions = bookbase.WorkbookSet.CalculationEngine.CacheOptions;

                    bookbase.spreadControl = null;
                    bookbase.Close(false, null, true);
                }
                // Clears the control's workbook before SetWorkbook attaches the new one with
                // openInSpread, forces the tab strip to show, and sets the back link that
                // ApplySpreadSetting later reads through spreadControl.
                this.excelOpenSetting.Spread.Workbook = null;
                this.excelOpenSetting.Spread.TabStripPolicy = TabStripPolicy.Always;
                this.excelOpenSetting.Spread.SetWorkbook(workbook, openInSpread);
                workbook.spreadControl = this.excelOpenSetting.Spread;
                // With no file name, the new workbook keeps the name of the workbook it replaced
                // (it was read before any close).
                if (string.IsNullOrEmpty(name))
                    workbook.Name = it;
                return workbook;
            }
            return wb;
        }
        else
        {
            // Standalone path. When the request has a control, its Style legacy behavior switches
            // flattenStyle on for the whole import, and the control's current workbook supplies
            // the compatible features copied onto the new book.
            GrapeCity.Spreadsheet.CompatibleFeatures cf = null;
            if (this.excelOpenSetting?.Spread != null)
            {
                if ((this.excelOpenSetting.Spread.LegacyBehaviors & LegacyBehaviors.Style) != 0)
                    flattenStyle = true;
                cf = this.excelOpenSetting.Spread.Workbook.CompatibleFeatures;
            }
            var obj = base.CreateImportingWorkbook(ws, name, flattenStyle);
            if (cf != null)
            {
                obj.CompatibleFeatures.CopyFrom(cf);
            }
            return obj;
        }
    }
    /// <summary>
    /// For a whole-workbook import, the workbook being filled is linked to the request's control as
    /// soon as importing starts. Single-sheet imports get no such link here because
    /// ApplySpreadSetting then works on the control's own workbook.
    /// </summary>
    internal override void StartImporting(GrapeCity.Spreadsheet.Workbook workbook)
    {
        base.StartImporting(workbook);
        if (this.excelOpenSetting != null && this.excelOpenSetting.SheetIndex == -1)
        {
            ((SpreadWorkbookImpl)workbook).spreadControl = this.excelOpenSetting.Spread;
        }
    }
    /// <summary>
    /// Cleared only by RemoveUnImportedSheets; read through HasSheets.
    /// </summary>
    private bool openOnSheetByName = true;
    /// <summary>
    /// Passed to SetWorkbook when CreateImportingWorkbook attaches the new workbook to the control.
    /// </summary>
    private bool openInSpread = true;
    /// <summary>
    /// Legacy drawing part URIs by Spread sheet index, added by ImportSheetObjects only when
    /// DocumentCaching is set. Dictionary.Add throws on a repeated index, so each sheet may be
    /// recorded once per import.
    /// </summary>
    public Dictionary<short, Uri> drawingUris = new System.Collections.Generic.Dictionary<short, Uri>();
    /// <summary>
    /// In-memory copies of DrawingML parts, rewound to position 0, under the same sheet index as
    /// DrawingsByIndex. They are handed to the document cache in ApplySpreadSetting.
    /// </summary>
    public Dictionary<short, System.IO.Stream> drawingStreams = new System.Collections.Generic.Dictionary<short, System.IO.Stream>();
    /// <summary>
    /// DrawingML part URIs for the same sheets as drawingStreams. An entry is added only when the
    /// drawing has at least one anchor.
    /// </summary>
    public Dictionary<short, Uri> drawingPartUris = new System.Collections.Generic.Dictionary<short, Uri>();

    /// <summary>
    /// The base context gets a fresh ImportResolverImpl and the name getter. openInSpread defaults
    /// to true, so callers that omit it attach the new workbook to the control normally.
    /// </summary>
    public WorkbookImportContext(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter converter, ImportRequest excelOpenSetting, bool flattenStyle, Func<string> nameGetter, bool openInSpread = true)
        : base(converter, new ImportResolverImpl(), nameGetter)
    {
        this.excelOpenSetting = excelOpenSetting;
        this.flattenStyle = flattenStyle;
        this.openInSpread = openInSpread;
        // The open flags the import steps test (base.Options), the request's.
        base.Options = excelOpenSetting == null ? ExcelOpenFlags.NoFlagsSet : excelOpenSetting.OpenFlags;
    }

    /// <summary>
    /// Features come from the control's workbook first, then from the target sheet view's workbook,
    /// and from the base context only when the request names neither.
    /// </summary>
    protected override GrapeCity.Spreadsheet.CompatibleFeatures CompatibleFeatures
    {
        get
        {
            if (this.excelOpenSetting != null)
            {
                if (this.excelOpenSetting.Spread != null)
                {
                    return this.excelOpenSetting.Spread.Workbook.CompatibleFeatures;
                }
                else if (this.excelOpenSetting.SheetView != null)
                {
                    return this.excelOpenSetting.SheetView.Worksheet.Workbook.CompatibleFeatures;
                }
            }
            return base.CompatibleFeatures;
        }
    }

    internal override bool IsFlattenStyle()
    {
        return this.flattenStyle;
    }

    /// <summary>
    /// Runs as the last step of FinalizeImporting, and again from its finally block if an earlier
    /// step threw. A whole-workbook import works on the newly built workbook, while a single-sheet
    /// import works on the control's existing workbook, which received the sheet.
    /// </summary>
    private void ApplySpreadSetting(SpreadWorkbookImpl workbook, Dictionary<SheetView, int[]> fontTable)
    {
        SpreadWorkbookImpl destinationBook = excelOpenSetting.SheetIndex == -1 ? workbook : excelOpenSetting.Spread.Workbook;

        RalraNo spread = destinationBook.spreadControl;
        // A pending skin override becomes the skin and is cleared, so it is applied once.
        if (spread.SkinOverride != null)
        {
            spread.Skin = spread.SkinOverride;
            spread.SkinOverride = null;
        }

        int excelsheetindex = excelOpenSetting.SheetIndex;
        // With a sheet index of 0 or more, only that sheet of the destination book is processed,
        // and the loop skips the rest. With -1, actvsheet stays null and every sheet is processed.
        GrapeCity.Spreadsheet.ISheet actvsheet = excelsheetindex < 0 ? null : destinationBook.Sheets[excelsheetindex];

        foreach (SpreadWorksheet2 sheet in destinationBook.Sheets)
        {
            if (actvsheet != null && actvsheet != sheet)
                continue;
            SheetView sheetview = sheet.SheetView;
            // Chart sheets and views without a worksheet are skipped entirely.
            if (sheetview != null && sheetview.IsWorksheet)
            {
                // Under the Style legacy behavior, the active filter of each column of a filtering
                // table autofilter is pointed at this sheet view, if the filter provides a filter
                // item.
                if (spread.LegacyBehaviors.HasFlag(LegacyBehaviors.Style))
                {
                    GrapeCity.Spreadsheet.Tables tables = null;
                    if ((tables = ((GrapeCity.Spreadsheet.Worksheet)sheet).Tables) != null)
                        for (int i = 0; i < tables.Count; i++)
                        {
                            var autofilter1 = (GrapeCity.Spreadsheet.Win.AutoFilter.SpreadAutoFilterBase)tables[i].AutoFilter;
                            if (autofilter1 != null && ((GrapeCity.Spreadsheet.AutoFilter)autofilter1).FilterMode)
                            {
                                for (int j = 0, count = ((GrapeCity.Spreadsheet.AutoFilter)autofilter1).Range.ColumnCount; j < count; j++)
                                {
                                    GrapeCity.Spreadsheet.Filter filter = ((GrapeCity.Spreadsheet.AutoFilter)autofilter1)[j].ActiveFilter;
                                    if (filter != null && filter is IFilterItemProvider)
                                    {
                                        ((IFilterItemProvider)filter).FilterItem.SheetView = sheetview;
                                    }
                                }
                            }
                        }
                }
                DataValidationManager dvManager = sheetview.ValidationsInternal;
                if (dvManager != null && IsLoadDataAsCombo())
                {
                    // The row offset and count stay 0 for any sheet view without an entry in the
                    // table.
                    int startRow = 0;
                    int sheetDvCount = 0;
                    if (fontTable.ContainsKey(sheetview))
                    {
                        int[] temp = fontTable[sheetview];
                        startRow = temp[0];
                        sheetDvCount = temp[1];
                    }
                    // The validations finish loading as the manager does after any import; the
                    // table gives no sheet an offset (it is never filled), so none is applied.
                    dvManager.LoadAfterImport(this);
                }
                // Tables are attached before the sheet autofilter settings are built, and those
                // settings come after the cell styles (see below).
                sheetview.AttachTables(true);
                // we must create autofiltersettings after cell styles loaded, because the Comparers use styles to filter cells
                if (sheetview.Worksheet.AutoFilter != null)
                    sheetview.Worksheet.CreateAutoFilterSettings(sheetview.Worksheet.AutoFilter);
                // With TruncateEmptyRowsAndColumns set, header sizes are synced to the sheet
                // unless the Style legacy behavior is on, and all shapes are refreshed so they
                // follow the truncated layout.
                if ((base.Options & ExcelOpenFlags.TruncateEmptyRowsAndColumns) != 0)
                {
                    if (!spread.LegacyBehaviors.HasFlag(LegacyBehaviors.Style))
                    {
                        sheetview.SyncHeaderDimensions();
                    }
                    if (sheetview.DrawingContainer != null)
                        sheetview.DrawingContainer.RefreshAllShapes(false);
                }
            }
        }

        // Hands the per-sheet drawing maps from ImportSheetObjects to the destination book's cache
        // and raises its differential-format reference count. Three of the maps need the
        // DocumentCaching2 view of the cache.
        if ((excelOpenSetting.OpenFlags & ExcelOpenFlags.DocumentCaching) != 0 && destinationBook.documentCaching != null)
        {
            destinationBook.documentCaching.IncreaseDxfReferenceCount((SpreadWorkbook)destinationBook);
            destinationBook.documentCaching.cacheHaveFilterObjectList = drawingUris;
            ((DocumentCaching2)destinationBook.documentCaching).cacheDrawingUriList = chartDictionary;
            ((DocumentCaching2)destinationBook.documentCaching).cacheRawData = drawingStreams;
            ((DocumentCaching2)destinationBook.documentCaching).cacheDrawingChartModelUriList = drawingPartUris;
        }

        // When no sheet ended up active, both scroll bars of the root workbook view are refreshed.
        if (spread != null && spread.ActiveSheet == null)
        {
            var rootView = spread.GetRootWorkbook();
            rootView.UpdateVerticalScrollBars(false);
            rootView.UpdateHorizontalScrollBars(false);
        }
    }

    /// <summary>
    /// Creates the map on first read, so ImportSheetObjects can add to it without a null check.
    /// </summary>
    public Dictionary<short, CT_Drawing1> DrawingsByIndex
    {
        get {
            if (chartDictionary == null)
            {
                chartDictionary = new Dictionary<short, CT_Drawing1>();
            }
            return chartDictionary;
        }
    }

    /// <summary>
    /// Reads drawings, notes, headers, footers, grid colors and, when the designer flag is set,
    /// classic conditional formats for every sheet, or only for sheetName when it is non-empty. The
    /// calc engine is switched to A1 references without the Metadata feature for the duration, and
    /// both settings come back in the finally block even if a step throws.
    /// </summary>
    internal void ImportSheetObjects(GrapeCity.Spreadsheet.Workbook workbook, string sheetName)
    {
        var calc = workbook.WorkbookSet.CalculationEngine;
        var oldstyle = calc.ReferenceStyle;
        workbook.WorkbookSet.CalculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.A1;
        var oldfeature = calc.CalcFeatures;
        calc.CalcFeatures = oldfeature & ~GrapeCity.CalcEngine.CalcFeatures.Metadata;
        try
        {
            var IsDocumentCacheing = IsDocumentCaching();

            var sheets = workbook.Sheets;
            // Sheet positions in the control's sheet collection serve as the reader's sheet index,
            // cast to short.
            var sheets2 = this.excelOpenSetting.Spread.Sheets;

            CT_OfficeStyleSheet Styles = null;
            Uri themeURi = null;
            // The theme part is read only when there is at least one DrawingML drawing. Otherwise
            // Styles stays null and the legacy drawing step receives null.
            if (this.excelOpenSetting.drawingUris.Count > 0)
            {
                themeURi = new Uri("/xl/theme/theme1.xml", UriKind.RelativeOrAbsolute);
                if (Package.PartExists(themeURi))
                {
                    Styles = ExcelXMLHelpers.CreateObjectFromStream(Package.GetPart(themeURi).GetStream(), typeof(CT_OfficeStyleSheet)) as CT_OfficeStyleSheet;
                }
            }
            short presentSheetIndex;
            // Legacy drawings are keyed by sheet name. Names the control doesn't have are skipped,
            // and each name processed must also be in worksheetUris, because the indexer throws on
            // a missing key.
            foreach (string key in this.excelOpenSetting.legacyDrawingUris.Keys)
            {
                if (sheets2.HasSheetName(key))
                {
                    short sheetIndex = (short)sheets2.IndexOf(sheets2[key]);
                    if (string.IsNullOrEmpty(sheetName) || sheetName == key)
                    {
                        Uri uri = this.excelOpenSetting.legacyDrawingUris[key];
                        GrapeCity.IO.Packaging.PackagePart sheetPart = new GrapeCity.IO.Packaging.PackagePart(Package.GetPart(uri));
                        Uri sheetDrawingPropUri = this.excelOpenSetting.worksheetUris[key];
                        GrapeCity.IO.Packaging.PackagePart sheetDrawingPropPart = new GrapeCity.IO.Packaging.PackagePart(Package.GetPart(sheetDrawingPropUri));
                        // The reader gets both the legacy drawing part and the sheet's worksheet
                        // part, so it can place the drawings and notes on the sheet at the
                        // computed index.
                        SheetViewSynchronizer.ToSpread_DrawingAndNote((JalneFenRead)Reader, Styles, (short)sheets2.IndexOf(sheets2[key]), this.excelOpenSetting.OpenFlags, sheetPart, sheetDrawingPropPart);

                        if (IsDocumentCacheing)
                        {
                            drawingUris.Add(sheetIndex, uri);
                        }
                    }
                }
            }
            foreach (string key in this.excelOpenSetting.drawingUris.Keys)
            {
                if (string.IsNullOrEmpty(sheetName) || sheetName == key)
                {
                    if (sheets2.HasSheetName(key))
                    {
                        short sheetIndex = (short)sheets2.IndexOf(sheets2[key]);
                        Uri uri = this.excelOpenSetting.drawingUris[key];
                        GrapeCity.IO.Packaging.PackagePart drawingPart = new GrapeCity.IO.Packaging.PackagePart(Package.GetPart(uri));
                        // A copy of the drawing part is kept in memory for the document cache,
                        // rewound so a later reader starts at byte 0. The model is parsed from a
                        // fresh GetStream instead, which leaves the copy untouched.
                        System.IO.Stream drawingPartStream = new System.IO.MemoryStream();
                        drawingPart.GetStream().CopyTo(drawingPartStream);
                        drawingPartStream.Seek(0, System.IO.SeekOrigin.Begin);
                        var drawing = ExcelXMLHelpers.CreateObjectFromStream(drawingPart.GetStream(), typeof(CT_Drawing1)) as CT_Drawing1;
                        // The shapes and pictures of the drawing go to the reader, with the images its
                        // image relationships point at (charts of the drawing are not read here).
                        List<Blip> blips = new List<Blip>();
                        // Only internal image relationships become blips. Each blip keeps the
                        // relationship id (which the drawing XML points at), the image file name
                        // and a rewound in-memory copy of the image.
                        foreach (System.IO.Packaging.PackageRelationship rel in drawingPart.GetRelationships())
                        {
                            if (rel.TargetMode == System.IO.Packaging.TargetMode.External || rel.RelationshipType != "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image")
                                continue;
                            System.IO.Packaging.PackagePart imagePart = drawingPart.Package.GetPart(System.IO.Packaging.PackUriHelper.ResolvePartUri(drawingPart.Uri, rel.TargetUri));
                            Blip blip = new Blip();
                            blip.Id = rel.Id;
                            blip.Name = System.IO.Path.GetFileName(imagePart.Uri.OriginalString);
                            blip.Stream = new System.IO.MemoryStream();
                            using (System.IO.Stream imageStream = imagePart.GetStream())
                                imageStream.CopyTo(blip.Stream);
                            blip.Stream.Seek(0, System.IO.SeekOrigin.Begin);
                            blips.Add(blip);
                        }
                        ((JalneFenXml)Reader).ExcelSetShapes(sheetIndex, Styles, drawing, blips);

                        // Caching needs DocumentCaching and a parsed drawing with at least one
                        // absolute, one-cell or two-cell anchor. A drawing without anchors is
                        // still given to the reader but is not cached.
                        if (IsDocumentCacheing && drawing != null)
                        {
                            if (drawing.absoluteAnchor != null || drawing.oneCellAnchor != null || drawing.twoCellAnchor != null)
                            {
                                DrawingsByIndex.Add(sheetIndex, drawing);
                                drawingStreams.Add(sheetIndex, drawingPartStream);
                                drawingPartUris.Add(sheetIndex, uri);
                            }
                        }
                    }
                }
            }

            // Headers and footers are set for each worksheet part that passes the sheet-name
            // filter. A sheet with no recorded header/footer gets null, and presentSheetIndex ends
            // as the index of the last sheet processed.
            presentSheetIndex = -1;
            Dictionary<string, Uri>.KeyCollection keyColl = this.excelOpenSetting.worksheetUris.Keys;
            foreach (string str in keyColl)
            {
                if (string.IsNullOrEmpty(sheetName) || sheetName == str)
                {
                    presentSheetIndex = (short)sheets2.IndexOf(sheets2[str]);
                    FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_HeaderFooter originalHeaderAndFooter = this.excelOpenSetting.headerFootersBySheet.ContainsKey(str) ? this.excelOpenSetting.headerFootersBySheet[str] : null;
                    SheetViewSynchronizer.SetHeaderAndFooter((JalneFenRead)Reader, originalHeaderAndFooter, presentSheetIndex);
                }
            }

            var sheetCount = sheets.Count;
            for (int index1 = 0, count = sheetCount; index1 < count; index1++)
            {
                var worksheet = sheets[index1] as SpreadWorksheet2;
                // Sheets that already carry imported grid-line settings are left alone.
                if (worksheet._isImportGridLine)
                    continue;

                if (string.IsNullOrEmpty(sheetName) || sheetName == worksheet.Name)
                {
                    int color = worksheet.GetDefaultGridColor();

                    // A custom grid color is applied only when the stored index is nonzero and
                    // truncation is off. For example, a stored index of 12 reads palette entry 4
                    // and sets that ARGB color on the reader at the workbook's sheet position.
                    if (color != 0 && (base.Options & ExcelOpenFlags.TruncateEmptyRowsAndColumns) == 0)
                    {
                        GrapeCity.Spreadsheet.IColorPalette colorsInternal = ((GrapeCity.Spreadsheet.IWorkbook)worksheet.Workbook).Colors;
                        if (color < colorsInternal.Count)
                        {
                            int colorInt = ((GrapeCity.Spreadsheet.IWorkbook)worksheet.Workbook).Colors[color - 8].ToArgb();
                            Reader.ExcelSetRowColGridColor((short)index1, System.Drawing.Color.FromArgb(colorInt));
                        }
                    }
                }
            }

            // Shapes and the reader's chart host reach the workbook info only when the reader was
            // created during this import.
            if (presentSheetViewSynchronizer != null)
            {
                this.excelOpenSetting.workbookInfo.ShapesBySheet = presentSheetViewSynchronizer.SheetShapes;
                this.excelOpenSetting.workbookInfo.FrozenPanes = presentSheetViewSynchronizer.chartHost;
            }
            bool renderCFInDesigner = (this.excelOpenSetting.OpenFlags & ExcelOpenFlags.RenderCFInDesigner) == ExcelOpenFlags.RenderCFInDesigner;

            var bookviews = this.excelOpenSetting.Spread.Sheets;

            // With RenderCFInDesigner set, classic cell-value and duplicate/unique rules are
            // handed to the workbook info as conditional formats and removed from the sheet. Rules
            // of other types stay on the sheet.
            if (renderCFInDesigner)
            {
                bool rowHeaders = (this.excelOpenSetting.OpenFlags & ExcelOpenFlags.RowHeaders) == ExcelOpenFlags.RowHeaders;
                bool columnHeaders = (this.excelOpenSetting.OpenFlags & ExcelOpenFlags.ColumnHeaders) == ExcelOpenFlags.ColumnHeaders;

                for (int sheet = 0, sheetCount2 = bookviews.Count; sheet < sheetCount2; sheet++)
                {
                    if (string.IsNullOrEmpty(sheetName) || sheetName == bookviews[sheet].SheetName)
                    {
                        if (!bookviews[sheet].IsWorksheet)
                            continue;

                        SheetView sv = bookviews[sheet];
                        foreach (ConditionalFormatting cf in sv.ConditionalFormatting.Find(-1, -1, -1, -1))
                        {
                            GrapeCity.Spreadsheet.CfRule[] rules = SCConditionFormattingExtensions.GetItems(cf);
                            // Rules are fetched again after each step because a converted rule is
                            // removed and index is decremented. With rules [A, B, C], converting A
                            // removes it, index goes to -1 then 0, and the refetched [B, C] yields
                            // B next. A skipped rule stays, so the same refetch and increment
                            // moves past it.
                            for (int index = 0; index < rules.Length; rules = SCConditionFormattingExtensions.GetItems(cf), index++)
                            {
                                if (rules[index] is ClassicRuleWrapper)
                                {
                                    ClassicRuleWrapper crule = (ClassicRuleWrapper)rules[index];
                                    System.Collections.ArrayList rangeAreaListOfUpperRow = new System.Collections.ArrayList();
                                    System.Collections.ArrayList rangeAreaListOfLowerRow = new System.Collections.ArrayList();
                                    System.Collections.ArrayList rangeAreaListOfUpperCol = new System.Collections.ArrayList();
                                    System.Collections.ArrayList rangeAreaListOfLowerCol = new System.Collections.ArrayList();

                                    // Proceeds only when the format has at least one range
                                    // reference. The four lists then hold the row and column
                                    // bounds of each reference at matching positions.
                                    if (GetExConditionalFormatReferences(cf.RangeReferences, rangeAreaListOfUpperRow, rangeAreaListOfLowerRow, rangeAreaListOfUpperCol, rangeAreaListOfLowerCol))
                                    {
                                        // A cell-value rule takes its code from convertCfType and
                                        // a duplicate/unique rule uses 255. The continue for any
                                        // other type leaves that rule where it is.
                                        byte crType = 0;
                                        if (((GrapeCity.Spreadsheet.ClassicCfRule)crule).RuleType == GrapeCity.Spreadsheet.ClassicCfRuleType.CellValueCondition)
                                        {
                                            crType = convertCfType(((GrapeCity.Spreadsheet.ClassicCfRule)crule).Operator);
                                        }
                                        else
                                        {
                                            if (((GrapeCity.Spreadsheet.ClassicCfRule)crule).RuleType != GrapeCity.Spreadsheet.ClassicCfRuleType.DuplicateOrUnique)
                                            {
                                                continue;
                                            }
                                            crType = 255;
                                        }

                                        string cfRuleFormula1 = null;
                                        string cfRuleFormula2 = null;

                                        var engine = workbook.FormulaEngine;

                                        int sheetTopRow, sheetTopCol;
                                        // Formulas are rendered relative to the top-left cell of
                                        // the format's range. The engine enters that
                                        // sheet-and-cell context, so relative references come out
                                        // as seen from that cell, and the context is left right
                                        // after.
                                        SCConditionFormattingExtensions.FindTopLeft(cf, out sheetTopRow, out sheetTopCol);
                                        engine.EnterContext((GrapeCity.CalcEngine.IReferenceSource)sv.Worksheet, sheetTopRow, sheetTopCol, true);
                                        // One value yields only the first formula, two values
                                        // yield both, and zero leaves both null.
                                        int count = SCConditionFormattingExtensions.GetValuesCount(crule);

                                        if (count >= 1)
                                        {
                                            cfRuleFormula1 = ((GrapeCity.Spreadsheet.CfRule)crule).GetValue(0).GetFormula(engine);
                                        }
                                        if (count == 2)
                                        {
                                            cfRuleFormula2 = ((GrapeCity.Spreadsheet.CfRule)crule).GetValue(1).GetFormula(engine);
                                        }
                                        engine.ExitContext();

                                        FarPoint.Win.Spread.StyleInfo fpstyle = new FarPoint.Win.Spread.StyleInfo();
                                        GrapeCity.Spreadsheet.Font excelFont = ((GrapeCity.Spreadsheet.ClassicCfRule)crule).Formatting.Font;
                                        // An empty rule font gives a null font, regular style and
                                        // size 0. A set font is converted to GDI, and its size
                                        // goes in points only if the rule sets a size, otherwise
                                        // -1. A 10.5-point font reaches the call as 10 through the
                                        // int cast.
                                        bool isSetFont = !StyleUtils.IsEmptyFont(ref excelFont, false);
                                        double fontSizeInPoint = 0d;
                                        if (!isSetFont)
                                        {
                                            fpstyle.Font = null;
                                        }
                                        else
                                        {
                                            fpstyle.Font = excelFont.ToGdiFont(workbook, FontExtension.FontCreator, 1f, 0) as System.Drawing.Font;
                                            fontSizeInPoint = excelFont.IsSet(GrapeCity.Spreadsheet.FontAttributes.Size) ? fpstyle.Font.SizeInPoints : -1f;
                                        }

                                        GrapeCity.Spreadsheet.Fill cell_fill = ((GrapeCity.Spreadsheet.ClassicCfRule)crule).Formatting.Fill;
                                        // The back color is always taken from the rule's fill. The
                                        // fore color uses the font color when set and falls back
                                        // to the window text color.
                                        fpstyle.BackColor = cell_fill.BackgroundColor.ToDrawingColor(workbook);

                                        if (excelFont.IsSet(GrapeCity.Spreadsheet.FontAttributes.Color))
                                        {
                                            fpstyle.ForeColor = excelFont.Color.ToDrawingColor(workbook);
                                        }
                                        else
                                        {
                                            fpstyle.ForeColor = SystemColors.WindowText;
                                        }

                                        GrapeCity.Spreadsheet.Border border = ((GrapeCity.Spreadsheet.ClassicCfRule)crule).Formatting.Border;

                                        // A border is attached only when the rule's border is
                                        // neither Empty nor NoBorder.
                                        if (!border.Equals(GrapeCity.Spreadsheet.Border.Empty) && !border.Equals(GrapeCity.Spreadsheet.Border.NoBorder))
                                        {
                                            fpstyle.Border = CellPainter.ToComplexBorder(ref border, workbook, false, false);
                                        }

                                        this.excelOpenSetting.workbookInfo.ApplyConditionalFormats(sv, rangeAreaListOfUpperRow, rangeAreaListOfLowerRow, rangeAreaListOfUpperCol, rangeAreaListOfLowerCol, crType, fpstyle, isSetFont, fpstyle.Font == null ? System.Drawing.FontStyle.Regular : fpstyle.Font.Style, (int)fontSizeInPoint, cfRuleFormula1, cfRuleFormula2, rowHeaders, columnHeaders);

                                        // Removing the converted rule shifts the later rules down
                                        // by one, and the decrement keeps the loop on the rule now
                                        // at this position.
                                        cf.Remove(crule.Rule);
                                        index--;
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
            // Restores the calc features and reference style captured before the try, in reverse
            // order of change.
            calc.CalcFeatures = oldfeature;
            workbook.WorkbookSet.CalculationEngine.ReferenceStyle = oldstyle;
        }
    }

    /// <summary>
    /// Converts a number format id and format string into cell-type data by running them through a
    /// FormatConverter over the reader into a fresh StyleInfo. The out editor receives the
    /// resulting Editor when general number formats are ignored and the CellType otherwise. The
    /// returned data carries only the formatter, when one was produced.
    /// </summary>
    internal override ISpreadWinNumberFormatExtendData CreateNumberFormatExtendData(int result, string format, out object editor, bool isIgnoreGeneralNumberFormat = false)
    {
        FormatConverter re = new FormatConverter((IFormatApplier)Reader);
        FarPoint.Excel.ExcelXFormat eStyle = new FarPoint.Excel.ExcelXFormat();
        eStyle.FormatID = (short)result;
        eStyle.Format = format;

        FarPoint.Win.Spread.StyleInfo sInfo = new FarPoint.Win.Spread.StyleInfo();
        re.ApplyFormat(eStyle, sInfo, isIgnoreGeneralNumberFormat);
        var cellType = isIgnoreGeneralNumberFormat ? sInfo.Editor : sInfo.CellType;

        editor = cellType;

        var extData = new NumberFormatExtendData();

        if (sInfo.Formatter != null)
        {
            extData.Formatter = sInfo.Formatter;
        }
        return extData;
    }

    /// <summary>
    /// Has three outcomes. With no editor, a general cell type is adjusted for the alignment, and
    /// false comes back when nothing applied. With a multiline-capable editor that is also the cell
    /// type and the source formatter, that editor is adjusted and true is returned even if nothing
    /// changed. In every other case false and null are returned.
    /// </summary>
    internal override bool CorrectAlignment(ref ISpreadWinNumberFormatExtendData compatibleExtendData, SpreadWinExtendData spreadWinExtendData, GrapeCity.Spreadsheet.Alignment alignment,out ISpreadWinNumberFormatExtendData newExtendData,bool clearNumberFormat)
    {
        var source = compatibleExtendData as NumberFormatExtendData;
        var data = spreadWinExtendData as StyleExtendData;
        if (data.Editor == null)
        {
            // A fresh general cell type is the starting point. CorrectCellTypeAlignment returns
            // null when clearNumberFormat is false and the alignment sets none of wrap, shrink or
            // rotation.
            GeneralCellType newCT = (GeneralCellType)CorrectCellTypeAlignment(new GeneralCellType(), alignment, clearNumberFormat);
            if (newCT == null)
            {
                newExtendData = null;
                return false;
            }
            // Editor and cell type both point at the new type, and so does the new data's
            // formatter. The font flag and local format id carry over from the source data when
            // there is one.
            data.Editor = newCT;
            data.CellType = newCT;
            var extData = new NumberFormatExtendData();
            newExtendData = extData;
            if (source != null)
            {
                extData.IsSetFont = source.IsSetFont;
                extData.NumberFormatLocalId = source.NumberFormatLocalId;
            }
            extData.Formatter = newCT;
            return true;
        }
        else if (source != null && data.Editor is IMultilineSupport && data.Editor is ICellType && data.Editor == data.CellType && data.Editor == source.Formatter)
        {
            // The editor is adjusted as an EditBaseCellType. When no alignment part applies, the
            // style data is left as is and newExtendData stays null.
            ICellType newCT = CorrectCellTypeAlignment((EditBaseCellType)data.Editor, alignment, clearNumberFormat);
            if (newCT != null)
            {
                data.Editor = newCT;
                data.CellType = newCT;

                var extData = new NumberFormatExtendData();
                newExtendData = extData;
                extData.IsSetFont = source.IsSetFont;
                extData.NumberFormatLocalId = source.NumberFormatLocalId;
                extData.Formatter = newCT;
            }
            else
            {
                newExtendData = null;
            }
            return true;
        }
        else
        {
            newExtendData = null;
            return false;
        }
    }

    /// <summary>
    /// Only a whole-workbook import into a control changes the control's default font. The workbook
    /// font is converted to GDI against the import workbook.
    /// </summary>
    internal override void CorrectSpreadFont(GrapeCity.Spreadsheet.Font workbookFont)
    {
        if (this.excelOpenSetting.SheetIndex == -1 && this.excelOpenSetting.Spread != null)
        {
            this.excelOpenSetting.Spread.SetDefaultFont(workbookFont.ToGdiFont(Workbook, FontExtension.FontCreator, 1f, 0) as System.Drawing.Font);
        }
    }

    // Called before CurrentBook set
    internal override void AddNamedStyle(BaseStyleInfo styleInfo, string name)
    {
        // A whole-workbook import adds named styles to the control (none when there is no
        // control). A single-sheet import adds them to the target sheet view, creating its
        // collection on first use. A single-sheet request without a sheet view adds nothing.
        if (this.excelOpenSetting.SheetIndex == -1)
        {
            if (excelOpenSetting.Spread != null)
            {
                excelOpenSetting.Spread.NamedStyles.Add(new NamedStyle(name, "", styleInfo as FarPoint.Win.Spread.StyleInfo));
            }
        }
        else if (excelOpenSetting.SheetView != null)
        {
            if (excelOpenSetting.SheetView.NamedStyles == null)
            {
                excelOpenSetting.SheetView.NamedStyles = new NamedStyleCollection();
            }
            excelOpenSetting.SheetView.NamedStyles.Add(new NamedStyle(name, "", styleInfo as FarPoint.Win.Spread.StyleInfo));
        }
    }

    /// <summary>
    /// Returns null when ct is null or nothing applies. Wrap, shrink and rotation are each applied
    /// when clearNumberFormat is set or the alignment sets that attribute. The first part that
    /// applies clones ct and later parts reuse the clone, so ct itself is never modified. With
    /// clearNumberFormat set, unset attributes apply whatever values the alignment reports.
    /// </summary>
    private EditBaseCellType CorrectCellTypeAlignment(EditBaseCellType ct, GrapeCity.Spreadsheet.Alignment alignment,bool clearNumberFormat)
    {
        EditBaseCellType newCelltype = null;
        if (ct != null)
        {
            if (clearNumberFormat || alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.WrapText))
            {
                var wordWrap = alignment.WrapText;
                newCelltype = EnsureTractableCellType(ct);
                newCelltype.WordWrap = wordWrap;
                // Multiline follows word wrap only for cell types that support it. The as-cast is
                // on the clone, whose support is taken from ct.
                if (ct is IMultilineSupport)
                {
                    (newCelltype as IMultilineSupport).Multiline = wordWrap;
                }

            }
            if (clearNumberFormat || alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.ShrinkToFit))
            {
                if (newCelltype == null)
                {
                    newCelltype = EnsureTractableCellType(ct);
                }
                newCelltype.ShrinkToFit = alignment.ShrinkToFit;
            }
            if (clearNumberFormat || alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.TextRotation))
            {
                if (newCelltype == null)
                {
                    newCelltype = EnsureTractableCellType(ct);
                }
                var rotation = alignment.TextRotation;
                // Rotations 0, 90, -90 and 255 map to fixed orientations. Any other value becomes
                // a custom angle folded by CorrectTextRotation, so 45 stays 45 and 135 becomes
                // -45.
                switch (rotation)
                {
                    case 0:
                        newCelltype.TextOrientation = FarPoint.Win.TextOrientation.TextHorizontal;
                        break;
                    case 90:
                        newCelltype.TextOrientation = FarPoint.Win.TextOrientation.TextVerticalFlipped;
                        break;
                    case -90:
                        newCelltype.TextOrientation = FarPoint.Win.TextOrientation.TextVertical;
                        break;
                    case 255:
                        newCelltype.TextOrientation = FarPoint.Win.TextOrientation.TextTopDown;
                        break;
                    default:
                        newCelltype.TextOrientation = FarPoint.Win.TextOrientation.TextRotateCustom;
                        newCelltype.TextRotationAngle = CorrectTextRotation(rotation);
                        break;
                }
            }
        }
        return newCelltype;
    }
    /// <summary>
    /// Clones the cell type. For a general cell type, a format that is null on the source is set to
    /// null on the clone as well, so the clone never gains a number or date-time format the source
    /// lacked.
    /// </summary>
    private EditBaseCellType EnsureTractableCellType(EditBaseCellType cellType)
    {
        EditBaseCellType newCelltype =  cellType.Clone() as EditBaseCellType;
        if (cellType is GeneralCellType)
        {
            if (((GeneralCellType)cellType).NumberFormat == null)
            {
                ((GeneralCellType)newCelltype).NumberFormat = null;
            }
            if (((GeneralCellType)cellType).DateTimeFormat == null)
            {
                ((GeneralCellType)newCelltype).DateTimeFormat = null;
            }
        }
        return newCelltype;
    }

    /// <summary>
    /// Folds angles outside -90..90 back into that range: 135 gives 90 - 135 = -45, -135 gives -90
    /// + 135 = 45 and 180 gives -90. Values inside the range pass through unchanged.
    /// </summary>
    private double CorrectTextRotation(int rotation)
    {
        if (rotation > 90)
        {
            return 90 - rotation;
        }
        else if (rotation < -90)
        {
            return -90 - rotation;
        }
        else
        {
            return rotation;
        }
    }

    /// <summary>
    /// False without a request; otherwise true exactly when DataOnly is among the open flags. The
    /// four queries below follow the same pattern, each testing its own flag.
    /// </summary>
    internal override bool IsLoadDataOnly()
    {
        if (this.excelOpenSetting == null)
            return false;
        else
        {
            ExcelOpenFlags openFlag = this.excelOpenSetting.OpenFlags;
            if ((openFlag & ExcelOpenFlags.DataOnly) == ExcelOpenFlags.DataOnly)
                return true;
            else
                return false;
        }
    }
    /// <summary>
    /// True only with DataAndFormulasOnly set.
    /// </summary>
    internal override bool IsLoadDatAndFormulaOnly()
    {
        if (this.excelOpenSetting == null)
            return false;
        else
        {
            ExcelOpenFlags openFlag = this.excelOpenSetting.OpenFlags;
            if ((openFlag & ExcelOpenFlags.DataAndFormulasOnly) == ExcelOpenFlags.DataAndFormulasOnly)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// True only with LoadDataAsCombo set. ApplySpreadSetting needs it before finishing data
    /// validations.
    /// </summary>
    internal override bool IsLoadDataAsCombo()
    {
        if (this.excelOpenSetting == null)
            return false;
        else
        {
            ExcelOpenFlags openFlag = this.excelOpenSetting.OpenFlags;
            if ((openFlag & ExcelOpenFlags.LoadDataAsCombo) == ExcelOpenFlags.LoadDataAsCombo)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// True only with DocumentCaching set. ImportSheetObjects reads it once to decide whether to
    /// record drawing data.
    /// </summary>
    internal override bool IsDocumentCaching()
    {
        if (this.excelOpenSetting == null)
            return false;
        else
        {
            ExcelOpenFlags openFlag = this.excelOpenSetting.OpenFlags;
            if ((openFlag & ExcelOpenFlags.DocumentCaching) == ExcelOpenFlags.DocumentCaching) 
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// True only with PreferDateTime set.
    /// </summary>
    internal override bool IsPreferDateTime()
    {
        if (this.excelOpenSetting == null)
            return false;
        else
        {
            ExcelOpenFlags openFlag = this.excelOpenSetting.OpenFlags;
            if ((openFlag & ExcelOpenFlags.PreferDateTime) == ExcelOpenFlags.PreferDateTime)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// Does work only while pageSetupsBySheet has entries, and it clears both page-setup maps at
    /// the end. After one sheet is processed, later calls do nothing until the maps are filled
    /// again. A sheet without a name returns early and leaves the maps as they are.
    /// </summary>
    internal override void LoadPageSetupInfo(SpreadWorksheet worksheet)
    {
        if (this.excelOpenSetting == null)
            return;
        string sheetName = worksheet.Name;
        var bookviews = this.excelOpenSetting.Spread.Sheets;
        if (this.excelOpenSetting.pageSetupsBySheet.Keys.Count > 0)
        {
            if (string.IsNullOrEmpty(sheetName))
                return;
            short sheetIndex;
            SpreadWorksheet2 sheet;

            // When FileVersion is -1, the sheet is found in the control by name and its position
            // becomes the reader index. Otherwise the index is -1 and the passed worksheet is
            // used, so the settings are written straight to that sheet's view.
            if (excelOpenSetting.FileVersion == -1)
            {
                sheetIndex = (short)bookviews.IndexOf(bookviews[sheetName]);
                sheet = bookviews[sheetName].Worksheet;
            }
            else
            {
                sheetIndex = -1;
                sheet = (SpreadWorksheet2)worksheet;
            }

            // Left, top, right and bottom margins go to the reader. The header and footer margins
            // come back in inches for the calls below.
            double marginHeaderInInch, marginFooterInInch;
            GetChildBookPartInfo(Reader, sheet, sheetIndex, out marginHeaderInInch, out marginFooterInInch);
            FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_PageSetup originPageSetup = this.excelOpenSetting.pageSetupsBySheet.ContainsKey(sheetName) ? this.excelOpenSetting.pageSetupsBySheet[sheetName] : null;
            FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_SheetPr origionSheetPr = this.excelOpenSetting.sheetPrsBySheet.ContainsKey(sheetName) ? this.excelOpenSetting.sheetPrsBySheet[sheetName] : null;
            // With a known index, the synchronizer reads the page setup and sheet properties
            // itself. With -1, the values are pulled field by field from the recorded page setup,
            // which must exist for this sheet name.
            if (sheetIndex != -1)
            {
                SheetViewSynchronizer.SetPageSetup((JalneFenRead)Reader, originPageSetup, origionSheetPr, sheetIndex, marginHeaderInInch, marginFooterInInch);
            }
            else
            {
                bool fitToPage = false;
                if (origionSheetPr != null && origionSheetPr.pageSetUpPr != null)
                {
                    fitToPage = origionSheetPr.pageSetUpPr.fitToPage;
                }
                short paperSize = (short)originPageSetup.paperSize;
                short printQuality = (short)originPageSetup.scale;
                short firstPageNumber = (short)originPageSetup.firstPageNumber;
                short fitWorksheetWidthToPages = (short)originPageSetup.fitToWidth;
                short fitWorksheetHeightToPages = (short)originPageSetup.fitToHeight;
                bool ignorePrintAreasOnPagesAfterFirst = originPageSetup.pageOrder == FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_PageOrder.overThenDown;
                bool landscape = originPageSetup.orientation == FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_Orientation.landscape;
                bool isOnlyUseDefaultPrintSettings = !originPageSetup.usePrinterDefaults;
                bool blackAndWhite = originPageSetup.blackAndWhite;
                bool draft = false;
                byte sheetComments = (byte)(int)originPageSetup.cellComments;
                bool setPortraitOrientation = originPageSetup.orientation == FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_Orientation.portrait;
                bool printFirstPageNumber = originPageSetup.useFirstPageNumber;
                short printHeadings = 0;
                short printGridlinesInSpread = 0;
                double marginHeader = marginHeaderInInch;
                double marginFooter = marginFooterInInch;
                short showRowColumnHeaders = 0;
                // The orientation argument is true only when the recorded orientation is neither
                // landscape nor portrait. Draft, headings, gridlines and row/column headers are
                // passed as false or 0, and fit-to-page comes from the sheet properties when
                // present.
                Reader.SetPageSetup(sheetIndex, paperSize, printQuality, firstPageNumber, fitWorksheetWidthToPages, fitWorksheetHeightToPages, ignorePrintAreasOnPagesAfterFirst, setPortraitOrientation, !isOnlyUseDefaultPrintSettings, blackAndWhite, draft, sheetComments, !landscape && !setPortraitOrientation, printFirstPageNumber, printHeadings, printGridlinesInSpread, marginHeader, marginFooter, showRowColumnHeaders, fitToPage, sheet.SheetView);
            }
            this.excelOpenSetting.sheetPrsBySheet.Clear();
            this.excelOpenSetting.pageSetupsBySheet.Clear();
        }

    }

    /// <summary>
    /// Returns left, top, right and bottom insets, then 0 in the fifth slot, matching the order of
    /// SortColorAccordingToBorderPriority.
    /// </summary>
    private int[] SortMarginAccordingToBorderPriority(FarPoint.Win.Inset inset)
    {
        int[] parameterArray = new int[5];
        parameterArray[0] = inset.Left;
        parameterArray[1] = inset.Top;
        parameterArray[2] = inset.Right;
        parameterArray[3] = inset.Bottom;
        parameterArray[4] = 0;
        return parameterArray;
    }

    /// <summary>
    /// Returns the left, top, right, bottom and diagonal border colors, in that order.
    /// </summary>
    private System.Drawing.Color[] SortColorAccordingToBorderPriority(FarPoint.Win.ComplexBorder complexBorder)
    {
        System.Drawing.Color[] borderColor = new System.Drawing.Color[5];
        borderColor[0] = complexBorder.Left.Color;
        borderColor[1] = complexBorder.Top.Color;
        borderColor[2] = complexBorder.Right.Color;
        borderColor[3] = complexBorder.Bottom.Color;
        borderColor[4] = complexBorder.Diagonal.Color;
        return borderColor;
    }

    /// <summary>
    /// Maps a classic rule operator to the byte code passed to ApplyConditionalFormats. Any
    /// operator not listed gives 0.
    /// </summary>
    private byte convertCfType(GrapeCity.Spreadsheet.Operator op)
    {
        switch (op)
        {
            case GrapeCity.Spreadsheet.Operator.Between:
                return 10;
            case GrapeCity.Spreadsheet.Operator.EqualTo:
                return 6;
            case GrapeCity.Spreadsheet.Operator.Greater:
                return 8;
            case GrapeCity.Spreadsheet.Operator.GreaterOrEqual:
                return 11;
            case GrapeCity.Spreadsheet.Operator.LessOrEqual:
                return 2;
            case GrapeCity.Spreadsheet.Operator.NotBetween:
                return 5;
            case GrapeCity.Spreadsheet.Operator.NotEqualTo:
                return 4;
            case GrapeCity.Spreadsheet.Operator.Less:
                return 1;
            case GrapeCity.Spreadsheet.Operator.Duplicate:
                return 7;
            case GrapeCity.Spreadsheet.Operator.Unique:
                return 9;
            case GrapeCity.Spreadsheet.Operator.OutsideThreshold:
                return 3;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Returns false for a null or empty array and adds nothing. Otherwise it appends each
    /// reference's Row, Row2, Column and Column2 to the four lists in step, so a reference with
    /// rows 1 to 4 and columns 1 to 3 adds 1, 4, 1 and 3 at the same position.
    /// </summary>
    private bool GetExConditionalFormatReferences(GrapeCity.Spreadsheet.Reference[] references, System.Collections.ArrayList upperRow, System.Collections.ArrayList lowerRow, System.Collections.ArrayList upperCol, System.Collections.ArrayList lowerCol)
    {
        if (references == null || references.Length == 0)
        {
            return false;
        }
        else
        {
            foreach (var reference in references)
            {
                upperRow.Add(reference.Row);
                lowerRow.Add(reference.Row2);
                upperCol.Add(reference.Column);
                lowerCol.Add(reference.Column2);
            }
            return true;
        }
    }

    /// <summary>
    /// Replaces the caller's list with a new one holding twelve theme colors resolved against the
    /// book with no tint, in the order Background1, Text1, Background2, Text2, Accent1 to Accent6,
    /// Hyperlink and FollowedHyperlink.
    /// </summary>
    private void GetThemeColor(GrapeCity.Spreadsheet.ColorManager colorMgr, GrapeCity.Spreadsheet.Workbook book, ref System.Collections.ArrayList color2)
    {
        color2 = new System.Collections.ArrayList();
        color2.Add(System.Drawing.Color.FromArgb(colorMgr.ToArgbColor(book, GrapeCity.Spreadsheet.Color.FromThemeColor(GrapeCity.Core.ThemeColors.Background1, 0.0)).ToArgb()));
        color2.Add(System.Drawing.Color.FromArgb(colorMgr.ToArgbColor(book, GrapeCity.Spreadsheet.Color.FromThemeColor(GrapeCity.Core.ThemeColors.Text1, 0.0)).ToArgb()));
        color2.Add(System.Drawing.Color.FromArgb(colorMgr.ToArgbColor(book, GrapeCity.Spreadsheet.Color.FromThemeColor(GrapeCity.Core.ThemeColors.Background2, 0.0)).ToArgb()));
        color2.Add(System.Drawing.Color.FromArgb(colorMgr.ToArgbColor(book, GrapeCity.Spreadsheet.Color.FromThemeColor(GrapeCity.Core.ThemeColors.Text2, 0.0)).ToArgb()));
        color2.Add(System.Drawing.Color.FromArgb(colorMgr.ToArgbColor(book, GrapeCity.Spreadsheet.Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent1, 0.0)).ToArgb()));
        color2.Add(System.Drawing.Color.FromArgb(colorMgr.ToArgbColor(book, GrapeCity.Spreadsheet.Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent2, 0.0)).ToArgb()));
        color2.Add(System.Drawing.Color.FromArgb(colorMgr.ToArgbColor(book, GrapeCity.Spreadsheet.Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent3, 0.0)).ToArgb()));
        color2.Add(System.Drawing.Color.FromArgb(colorMgr.ToArgbColor(book, GrapeCity.Spreadsheet.Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent4, 0.0)).ToArgb()));
        color2.Add(System.Drawing.Color.FromArgb(colorMgr.ToArgbColor(book, GrapeCity.Spreadsheet.Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent5, 0.0)).ToArgb()));
        color2.Add(System.Drawing.Color.FromArgb(colorMgr.ToArgbColor(book, GrapeCity.Spreadsheet.Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent6, 0.0)).ToArgb()));
        color2.Add(System.Drawing.Color.FromArgb(colorMgr.ToArgbColor(book, GrapeCity.Spreadsheet.Color.FromThemeColor(GrapeCity.Core.ThemeColors.Hyperlink, 0.0)).ToArgb()));
        color2.Add(System.Drawing.Color.FromArgb(colorMgr.ToArgbColor(book, GrapeCity.Spreadsheet.Color.FromThemeColor(GrapeCity.Core.ThemeColors.FollowedHyperlink, 0.0)).ToArgb()));
    }
    /// <summary>
    /// Splits each packed color into four bytes: a zero, then red from bits 16-23, green from 8-15
    /// and blue from 0-7. For example, 0x00FF8000 becomes {0, 255, 128, 0}.
    /// </summary>
    private void ConvertRGB(int[] source, FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_RgbColor[] target)
    {
        target = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_RgbColor[source.Length];
        for (int i = 0; i < source.Length; i++)
        {
            int pixel = source[i];
            byte[] bytes = new byte[4];
            bytes[0] = 0;
            bytes[1] = System.Convert.ToByte((pixel >> 16) & 0xff);
            bytes[2] = System.Convert.ToByte((pixel >> 8) & 0xff);
            bytes[3] = System.Convert.ToByte((pixel >> 0) & 0xff);
            target[i] = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_RgbColor();
            target[i].rgb = bytes;
        }
    }
    /// <summary>
    /// Prepares the views before attributes are applied. For each control sheet, or only the
    /// requested one, it pauses grid-line updates and saves the view's previous importing state in
    /// its Excel data before setting it to importing. RestoreViewAttribute undoes this. With
    /// UseStuffNamedStyle, one -1 row and column limit is appended per sheet processed.
    /// </summary>
    private void MemberSetViewAttribute()
    {
        if (this.excelOpenSetting == null)
            return;

        var spread = excelOpenSetting.Spread;
        int excelsheetindex = excelOpenSetting.SheetIndex;

        var count = spread.Sheets.Count;
        for (int i = 0; i < count; i++)
        {
            if (excelsheetindex >= 0 && excelsheetindex != i)
                continue;

            var sheet = spread.Sheets[i];
            sheet.SkipGridLineUpdate = true;

            // do not notify when import
            var imp = sheet as IImportState;
            if (imp != null)
            {
                var impex = sheet.ExcelData;
                impex.WasImporting = imp.Importing;
                imp.Importing = true;
            }

            bool isUseCuStomStyle = (excelOpenSetting.OpenFlags & ExcelOpenFlags.UseStuffNamedStyle) == ExcelOpenFlags.UseStuffNamedStyle;
            if (isUseCuStomStyle)
            {
                excelOpenSetting.workbookInfo.MaxRowsBySheet.Add(-1);
                excelOpenSetting.workbookInfo.MaxColumnsBySheet.Add(-1);
            }
        }
    }

    // must after LoadNamedStyles
    private void RestoreViewAttribute()
    {
        // Undoes MemberSetViewAttribute for the same set of sheets, and also applies the default
        // style under the Style legacy behavior.
        if (this.excelOpenSetting == null)
            return;

        var spread = this.excelOpenSetting.Spread;
        if (spread != null)
        {
            int excelsheetindex = excelOpenSetting.SheetIndex;
            int cnt = spread.Sheets.Count;
            for (int k = 0; k < cnt; k++)
            {
                if (excelsheetindex >= 0 && excelsheetindex != k)
                    continue;

                var sheet = spread.Sheets[k];
                sheet.SkipGridLineUpdate = false;

                if ((spread.LegacyBehaviors & LegacyBehaviors.Style) != 0) // must after LoadNamedStyles called
                {
                    var defStyle = ((SpreadWorkbook)Workbook).GetDefaultStyleInfo((SpreadWorksheet)sheet.Worksheet) as FarPoint.Win.Spread.StyleInfo;
                    if (defStyle != null)
                    {
                        // Fills only unset attributes. Locked becomes true unless the
                        // PropertyDefaults legacy behavior is on, in which case it becomes false,
                        // and vertical alignment becomes bottom.
                        if (!defStyle.IsLockedSet())
                        {
                            if ((spread.LegacyBehaviors & LegacyBehaviors.PropertyDefaults) == 0)
                                defStyle.Locked = true;
                            else
                                defStyle.Locked = false;
                        }
                        if (!defStyle.IsVerticalAlignmentSet())
                            defStyle.VerticalAlignment = CellVerticalAlignment.Bottom;
                        sheet.ApplyDefaultStyle(false, defStyle, false);
                    }
                }

                var importdetector = sheet as IImportState;
                if (importdetector != null)
                {
                    var info = sheet.ExcelData;
                    importdetector.Importing = info.WasImporting;
                }

                // Drops the cached range axis data and row-resize info built during loading, and
                // clears the deserializing mark.
                sheet.CachedLinearRangeAxisManager.Invalidate();
                sheet.resizeRowHeightInfo = null;
                sheet.deserializing = false;
            }
            spread.options = null;

            // When a single Excel sheet (FileVersion 0 or more) went into a sheet view and the
            // import built a workbook other than the control's own, that workbook is closed.
            if (this.excelOpenSetting.FileVersion >= 0 && this.excelOpenSetting.SheetView != null
                && !object.ReferenceEquals(Workbook, spread.Workbook))
            {
                Workbook.Close(false, null, true);
            }
        }
    }

    protected internal override void FinalizeImporting()
    {
        if (this.excelOpenSetting == null)
        {
            return;
        }

        var spread = this.excelOpenSetting.Spread;
        // When called off the control's UI thread, layout suspension is marshalled through Invoke,
        // and the finally block resumes layout the same way.
        bool invoke = spread != null && spread.InvokeRequired;
        if (invoke)
        {
            spread.Invoke(new System.Action(() =>
            {
                spread.BeginUpdate2();
                spread.SuspendLayout();
            }));
        }
        else
        {
            spread.BeginUpdate2();
            spread.SuspendLayout();
        }

        var setting = this.excelOpenSetting;
        bool isOnlyImportData = (setting.OpenFlags & ExcelOpenFlags.DataOnly) == ExcelOpenFlags.DataOnly;
        bool isUseCustomStuffNamedStyle = (setting.OpenFlags & ExcelOpenFlags.UseStuffNamedStyle) == ExcelOpenFlags.UseStuffNamedStyle;

        //Protection backup
        var obj = ((SpreadWorkbookImpl)Workbook).BackUpProtection();
        ((SpreadWorkbookImpl)Workbook).ClearProtection();
        RemoveUnImportedSheets(Workbook);
        ((SpreadWorkbookImpl)Workbook).RestoreProtection(obj);

        var bookviews = spread.Sheets;
        // Runs before the try, and its counterpart RestoreViewAttribute runs either inside the try
        // or in the finally block.
        MemberSetViewAttribute();

        bool isOK = false;
        Dictionary<SheetView, int[]> fontTable = new Dictionary<SheetView, int[]>();
        try
        {
            int currentSheetIndex = setting.SheetIndex;
            // A null sheet name tells ImportSheetObjects to process every sheet.
            string currentSheetName = currentSheetIndex == -1 ? null : bookviews[currentSheetIndex].SheetName;

            WorkbookWriter customInfo = setting.workbookInfo;

            // DataOnly skips view attributes, print areas, merged-cell borders, drawings, charts
            // and header renderers. The tab strip, view restore and spread settings below still
            // run.
            if (!isOnlyImportData)
            {
                bookviews = setting.Spread.Sheets;
                this.SetSheetViewAttributes(bookviews, currentSheetIndex);
                // Print areas and merged-cell borders are handled only without truncation, and the
                // borders only when the control's border collapse is not Enhanced.
                if ((base.Options & ExcelOpenFlags.TruncateEmptyRowsAndColumns) == 0)
                {
                    AddPrintArea((SpreadWorkbookImpl)Workbook, currentSheetIndex);
                    if (spread.BorderCollapse != BorderCollapse.Enhanced)
                    {
                        if (currentSheetIndex == -1)
                        {
                            for (int excelsheetIndex = 0, count = bookviews.Count; excelsheetIndex < count; excelsheetIndex++)
                            {
                                var fp = bookviews[excelsheetIndex];
                                MemberSetMergedCell(fp, excelsheetIndex, setting.Spread, isUseCustomStuffNamedStyle);
                            }
                        }
                        else
                        {
                            MemberSetMergedCell(bookviews[currentSheetIndex], currentSheetIndex, setting.Spread, isUseCustomStuffNamedStyle);
                        }
                    }
                }

                ImportSheetObjects(Workbook, currentSheetName);
                // Without the enhanced shape engine, charts read into chartsBySheet replace any
                // chart of the same name on the view. Each one is inserted at the end of the chart
                // list with the attaching flag set, linked to the view, and added to its drawing
                // container under its key.
                if (!spread.Features.EnhancedShapeEngine)
                {
                    foreach (var item1 in setting.chartsBySheet)
                    {
                        var sheetview = bookviews[item1.Key];
                        foreach (var item2 in item1.Value)
                        {
                            var chart = item2.Value;
                            var oldshape = sheetview.Charts[chart.Name];
                            if (oldshape != null)
                            {
                                sheetview.Charts.RemoveInternal(oldshape);
                                sheetview.DrawingContainer.RemoveShape(oldshape.Name);
                            }
                            sheetview.Charts.m_attaching = true;
                            sheetview.Charts.Insert(sheetview.Charts.Count, chart);
                            sheetview.Charts.m_attaching = false;
                            chart.SheetView = sheetview;
                            sheetview.DrawingContainer.AddShapeInternal(chart, item2.Key);
                        }
                    }
                }
                // Under the Style legacy behavior, the header style models get the active skin's
                // header renderers. Sheet protection is switched off around the change and put
                // back as it was.
                if ((spread.LegacyBehaviors & LegacyBehaviors.Style) != 0)
                {
                    bool rowHeaders = (setting.OpenFlags & ExcelOpenFlags.RowHeaders) == ExcelOpenFlags.RowHeaders;
                    bool columnHeaders = (setting.OpenFlags & ExcelOpenFlags.ColumnHeaders) == ExcelOpenFlags.ColumnHeaders;
                    if (rowHeaders || columnHeaders)
                    {
                        // Reading Reader here creates the exporter if no earlier step did.
                        customInfo.FrozenPanes = Reader.ExportContext;
                        if (currentSheetIndex == -1)
                        {
                            for (short excelsheetIndex = 0, count = (short)bookviews.Count; excelsheetIndex < count; excelsheetIndex++)
                            {
                                var sheetView = bookviews[excelsheetIndex];
                                var oldProt = sheetView.Protect;
                                sheetView.Protect = false;
                                if (columnHeaders)
                                {
                                    var rdr1 = spread.ActiveSkin.ColumnHeaderRenderer;
                                    var model1 = sheetView.ColumnHeaderStyleModel as SubDefaultSheetStyleModel;
                                    model1.Import_CorrectRenderer(rdr1);
                                }

                                if (rowHeaders)
                                {
                                    var rdr1 = spread.ActiveSkin.RowHeaderRenderer;
                                    var model1 = sheetView.RowHeaderStyleModel as SubDefaultSheetStyleModel;
                                    model1.Import_CorrectRenderer(rdr1);
                                }

                                sheetView.Protect = oldProt;
                            }
                        }
                        else
                        {
                            var sheetView = bookviews[currentSheetIndex];
                            var oldProt = sheetView.Protect;
                            sheetView.Protect = false;
                            if (columnHeaders)
                            {
                                var rdr1 = spread.ActiveSkin.ColumnHeaderRenderer;
                                var model1 = sheetView.ColumnHeaderStyleModel as SubDefaultSheetStyleModel;
                                model1.Import_CorrectRenderer(rdr1);
                            }

                            if (rowHeaders)
                            {
                                var rdr1 = spread.ActiveSkin.RowHeaderRenderer;
                                var model1 = sheetView.RowHeaderStyleModel as SubDefaultSheetStyleModel;
                                model1.Import_CorrectRenderer(rdr1);
                            }

                            sheetView.Protect = oldProt;
                        }
                    }
                }
            }

            // Applies the tab strip from the workbook's tab data before the workbook info resets
            // for the control.
            this.MemberSetBookViewAttribute(setting.Spread, (SpreadWorkbookImpl)Workbook);
            customInfo.Reset(spread);
            bookviews = this.excelOpenSetting.Spread.Sheets;

            // For a single-sheet import with legacy drawings, only that sheet's camera shape entry
            // is kept before stale camera shapes are hidden.
            if (presentSheetViewSynchronizer != null && presentSheetViewSynchronizer.cameraShapesBySheet != null && setting.legacyDrawingUris.Count > 0)
            {
                if (!string.IsNullOrEmpty(currentSheetName) && presentSheetViewSynchronizer.cameraShapesBySheet.ContainsKey(currentSheetName))
                {
                    object cached = presentSheetViewSynchronizer.cameraShapesBySheet[currentSheetName];
                    presentSheetViewSynchronizer.cameraShapesBySheet.Clear();
                    presentSheetViewSynchronizer.cameraShapesBySheet.Add(currentSheetName, cached);
                }
                presentSheetViewSynchronizer.HideStaleCameraShapes();
            }

            // Without the shape engine, a single-sheet import links each chart object to the
            // control's chart of the same name. A chart sheet uses the graphic object of its first
            // shape.
            if (!Workbook.CompatibleFeatures.ShapeEngine && currentSheetIndex >= 0)
            {
                var activeView = bookviews[currentSheetIndex];
                if (activeView.IsWorksheet)
                {
                    GrapeCity.Spreadsheet.IWorksheet activeWorksheet = activeView.AsWorksheet();
                    int chartCount = activeWorksheet.ChartObjects.Count;
                    if (chartCount > 0)
                    {
                        for (int j = 0; j < chartCount; j++)
                        {
                            var chartObject = (GrapeCity.Spreadsheet.Charts.ChartObject)activeWorksheet.ChartObjects[j];
                            object chart = activeView.Charts[((GrapeCity.Spreadsheet.Drawing.GraphicObject)chartObject).Name];
                            var associated = chart as GrapeCity.Spreadsheet.Charts.IGraphicAssociatedObject;
                            if (associated != null)
                            {
                                chartObject.AssociatedObject = associated;
                            }
                        }
                    }
                }
                else if (activeView.IsChartsheet)
                {
                    GrapeCity.Spreadsheet.Worksheet chartSheet = activeView.Worksheet;
                    var chartObject = (GrapeCity.Spreadsheet.Charts.ChartObject)((GrapeCity.Spreadsheet.Drawing.GraphicFrame)chartSheet.Drawing.GetShape(0)).GraphicObject;
                    object chart = activeView.Charts[((GrapeCity.Spreadsheet.Drawing.GraphicObject)chartObject).Name];
                    var associated = chart as GrapeCity.Spreadsheet.Charts.IGraphicAssociatedObject;
                    if (associated != null)
                    {
                        chartObject.AssociatedObject = associated;
                    }
                }
            }

            // Restore comes before ApplySpreadSetting, and isOK is set only once both have
            // finished, so the finally block reruns them only when something before this point
            // threw.
            RestoreViewAttribute();
            ApplySpreadSetting((SpreadWorkbookImpl)Workbook, fontTable);
            isOK = true;

            // set sheetview readonly
            if (isUseCustomStuffNamedStyle)
            {
                // Chart sheets are left untrimmed.
                if (currentSheetIndex == -1)
                {
                    for (int i = 0, cnt = bookviews.Count; i < cnt; i++)
                    {
                        var sv = bookviews[i];
                        if (sv.IsChartsheet)
                            continue;
                        customInfo.TrimSheetToData(sv, i);
                    }
                }
                else
                {
                    if (!bookviews[currentSheetIndex].IsChartsheet)
                    {
                        customInfo.TrimSheetToData(bookviews[currentSheetIndex], currentSheetIndex);
                    }
                }
            }
        }
        finally
        {
            // If any step threw, the views still leave their importing state and get the control
            // settings before the base class finishes and layout resumes.
            if (!isOK)
            {
                RestoreViewAttribute();
                ApplySpreadSetting((SpreadWorkbookImpl)Workbook, fontTable);
            }
            base.FinalizeImporting();
            if (invoke)
            {
                spread.Invoke(new System.Action(() =>
                {
                    spread.ResumeLayout();
                    spread.EndUpdate2();
                }));
            }
            else
            {
                spread.ResumeLayout();
                spread.EndUpdate2();
            }
        }
    }

    /// <summary>
    /// Finds every merged range on the whole sheet and records its borders in the workbook info
    /// under the sheet position. The named-style flag is passed in the last argument.
    /// </summary>
    private void MemberSetMergedCell(SheetView sheetview, int excelsheetIndex, RalraNo spread, bool UseMemberCharts)
    {
        var sheet = sheetview.Worksheet;
        var layout = sheet.LayoutManager;
        if (layout.IsMergedCellAvailable())
        {
            var mergedRanges = layout.FindMergedCell(0, 0, sheetview.RowCount - 1, sheetview.ColumnCount - 1);
            foreach (var range in mergedRanges)
            {
                excelOpenSetting.workbookInfo.RecordCellBorders((short)excelsheetIndex, range.Row, range.Row2, range.Column, range.Column2,
                    sheetview, spread, UseMemberCharts);
            }
        }
    }

    /// <summary>
    /// With -1 every control sheet is handled, each with index -1; otherwise only the requested
    /// sheet is.
    /// </summary>
    private void AddPrintArea(SpreadWorkbookImpl workbook, int sheetIndex)
    {
        var bookviews = excelOpenSetting.Spread.Sheets;
        if (sheetIndex == -1)
        {
            for (int i = 0; i < bookviews.Count; i++)
            {
                MemberSetRowColAttribute(workbook, bookviews, bookviews[i], sheetIndex);
            }
            return;
        }
        MemberSetRowColAttribute(workbook, bookviews, bookviews[sheetIndex], sheetIndex);
    }

    /// <summary>
    /// A whole-workbook import looks up the view's own worksheet, while a single-sheet import looks
    /// up the import workbook's first sheet. A sheet-scoped Print_Area is tried before a
    /// workbook-scoped one. The print type becomes a cell range only when that name is a print-area
    /// reference, and gridline printing is copied in every case.
    /// </summary>
    void MemberSetRowColAttribute(SpreadWorkbookImpl workbook, SheetViewCollection bookviews, SheetView shsetView, int sheetIndex)
    {
        GrapeCity.Spreadsheet.Worksheet sheets = sheetIndex == -1 ? shsetView.Worksheet : (GrapeCity.Spreadsheet.Worksheet)workbook.Sheets[0];
        var aname = workbook.Names["Print_Area", sheets];
        if (aname == null)
            aname = workbook.Names["Print_Area", (GrapeCity.Spreadsheet.Worksheet)null];
        var date = aname as GrapeCity.Spreadsheet.DefinedName;

        if (date != null && ExpressionUtils.IsPrintAreaRef(date))
        {
            string value2 = shsetView.Worksheet.Name;
            var bookview = bookviews[value2];

            PrintInfo ExcelWorLSpread_PrintInfo = bookview.PrintInfo;
            ExcelWorLSpread_PrintInfo.PrintType = PrintType.CellRange;
        }
        shsetView.PrintInfo.ShowBorder = sheets.PageSetup.PrintGridlines;
    }

    /// <summary>
    /// Reads the sheet tab count from the workbook and applies the tab strip to the control for the
    /// first sheet position.
    /// </summary>
    private void MemberSetBookViewAttribute(RalraNo ralraNo, SpreadWorkbookImpl workbook)
    {
        int respectiveSheetIndex = 0;
        bool _success = false;

        int bookviewsCountOnExcel;
        workbook.GetBookViewsTabData(out bookviewsCountOnExcel);
        _success = true;
        WorkbookWriter.ApplyTabStrip(null, bookviewsCountOnExcel, respectiveSheetIndex, -1, ralraNo);

        if (_success)
        {
            WorkbookWriter.ApplyTabStrip(null, bookviewsCountOnExcel, respectiveSheetIndex, -1, ralraNo);
        }
    }

    /// <summary>
    /// Applies view attributes to every sheet for -1, or only to the requested sheet.
    /// </summary>
    private void SetSheetViewAttributes(SheetViewCollection bookviews, int sheetIndex)
    {
        if (sheetIndex == -1)
        {
            for (int i = 0, count = bookviews.Count; i < count; i++)
            {
                ShowHideActiveSheetView(bookviews[i]);
            }
            return;
        }
        ShowHideActiveSheetView(bookviews[sheetIndex]);
    }

    /// <summary>
    /// Only worksheets are handled. A sheet with imported grid-line settings gets only its view
    /// type. Others first get multi-range selection (without truncation), panes, shown elements,
    /// zoom (skipped with the enhanced shape engine) and numbered column headers under R1C1
    /// references (without truncation).
    /// </summary>
    void ShowHideActiveSheetView(SheetView sheetView)
    {
        SpreadWorksheet2 sheet = sheetView.Worksheet;
        if (((GrapeCity.Spreadsheet.ISheet)sheet).Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet)
        {
            var viewType = ((GrapeCity.Spreadsheet.Worksheet)sheet).View.Type;
            if (!sheet._isImportGridLine)
            {
                bool applyLayout = (base.Options & ExcelOpenFlags.TruncateEmptyRowsAndColumns) == 0;
                if (applyLayout)
                {
                    sheetView.SelectionModel.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange;
                }
                SetPanes(sheet, sheetView);
                ApplyShowElements(sheet, sheetView);
                RalraNo spread = sheetView.RalraNo;
                if (spread == null || !spread.Features.EnhancedShapeEngine)
                {
                    ApplyZoom(sheetView, sheet);
                }
                if (applyLayout && sheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.R1C1)
                {
                    sheetView.ColumnHeaderAutoText = HeaderAutoText.Numbers;
                }
            }
            sheetView.View = viewType;
        }
    }

    /// <summary>
    /// Passes the sheet's zoom scale and whether it applies to the view on to the workbook writer.
    /// </summary>
    void ApplyZoom(SheetView sheetView, SpreadWorksheet2 sheet)
    {
        bool isZoomInView;
        int zoomFactor;
        sheet.GetZoomScale(out isZoomInView, out zoomFactor);
        WorkbookWriter.ApplyZoom(sheetView, isZoomInView, zoomFactor);
    }

    /// <summary>
    /// IgnoreSelections makes the column header argument null. The row headers and gridlines always
    /// come from the sheet.
    /// </summary>
    void ApplyShowElements(SpreadWorksheet2 sheet, SheetView sheetView)
    {
        bool showRowHeader, showColHeader, showGridLines;
        sheet.GetShowElements(out showRowHeader, out showColHeader, out showGridLines);

        bool? columnHeaders;
        if ((this.excelOpenSetting.OpenFlags & ExcelOpenFlags.IgnoreSelections) == 0)
            columnHeaders = showColHeader;
        else
            columnHeaders = null;

        WorkbookWriter.ApplyGridLinesAndHeaders(showRowHeader, columnHeaders, null, showGridLines, sheetView);
    }

    /// <summary>
    /// Passes the left, top, right and bottom margins to the exporter, together with the sheet view
    /// when the index is -1, and returns the header and footer margins unchanged.
    /// </summary>
    void GetChildBookPartInfo(SpreadExcelExporter synchronizer, SpreadWorksheet2 worksheet, short sheetIndex, out double marginHeader, out double marginFooter)
    {
        double marginLeft, marginRight, marginTop, marginBottom, marginHeaderInInch, marginFooterInInch;

        worksheet.GetPageMarginInfo(out marginLeft, out marginRight, out marginTop, out marginBottom, out marginHeaderInInch, out marginFooterInInch);

        synchronizer.SetLeftMargin(sheetIndex, marginLeft, sheetIndex == -1 ? worksheet.SheetView : null);
        synchronizer.SetTopMargin(sheetIndex, marginTop, sheetIndex == -1 ? worksheet.SheetView : null);
        synchronizer.SetRightMargin(sheetIndex, marginRight, sheetIndex == -1 ? worksheet.SheetView : null);
        synchronizer.SetBottomMargin(sheetIndex, marginBottom, sheetIndex == -1 ? worksheet.SheetView : null);

        marginHeader = marginHeaderInInch;
        marginFooter = marginFooterInInch;
    }

    /// <summary>
    /// Reads the active cell and selections stored for the view and hands them to the workbook
    /// writer to restore.
    /// </summary>
    void ApplySelections(SpreadWorksheet2 sheet, SheetView sheetView)
    {
        byte activePane;
        int activeRow, activeColumn, selectionIndex;
        ArrayList openItems, selections, rowArray, colArray;
        sheet.GetActiveCellAndSelections(sheetView.ExcelData.SelectionReference, out activePane, out activeRow, out activeColumn, out selectionIndex, out openItems, out selections, out rowArray, out colArray);
        WorkbookWriter.RestoreSelectionState(activePane, activeRow, activeColumn, selectionIndex, openItems, selections, rowArray, colArray, sheetView);
    }

    /// <summary>
    /// Passes the sheet's split positions, scroll positions and right-to-left setting to the
    /// workbook info to lay out the panes.
    /// </summary>
    void SetPanes(SpreadWorksheet2 sheet, SheetView sheetView)
    {
        int rowSplit, colSplit, horizontalPosition, verticalPosition, topRowInBottomPane;
        bool rightToLeft;

        sheet.GetPaneData(out rowSplit, out colSplit, out horizontalPosition, out verticalPosition, out topRowInBottomPane, out rightToLeft);
        excelOpenSetting.workbookInfo.ApplyPaneLayout(rowSplit, colSplit, horizontalPosition, verticalPosition, topRowInBottomPane, rightToLeft, sheetView);
    }

    /// <summary>
    /// Drops or hides sheets the control can't show, checks and resolves the requested Spread and
    /// Excel sheet indexes from the request, then loads the workbook into the control or the sheet
    /// view's control. Named styles are imported afterwards when there is no control or the Style
    /// legacy behavior is on.
    /// </summary>
    void RemoveUnImportedSheets(GrapeCity.Spreadsheet.Workbook excelBook)
    {
        var workbook = excelBook as SpreadWorkbookImpl;
        var isheets = workbook.Sheets;
        var count = isheets.Count;
        var oldindex = excelBook.ActiveSheetIndex;
        // Remove unimported sheets
        for (int i = count - 1; i >= 0; i--)
        {
            var sheet = isheets[i] as GrapeCity.Spreadsheet.IWorksheet;

            if (sheet != null)
            {
                // Remove Macro Sheets etc.
                if (sheet.Type == GrapeCity.Spreadsheet.WorksheetType.Macro)
                {
                    sheet.Delete();
                }
                else if (sheet.Visible == GrapeCity.Spreadsheet.SheetVisibility.VeryHidden)
                {
                    // A very hidden worksheet with no columns is deleted, and the active index
                    // moves down when it was at or after that sheet: active 3 with sheet 1 deleted
                    // gives 2. Other very hidden sheets become plain hidden.
                    if (sheet.Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet &&
                        sheet.ColumnCount == 0)
                    {
                        // Remove Columns Empty Sheets
                        if (oldindex >= i)
                            oldindex--;
                        sheet.Delete();
                    }
                    else
                    {
                        // Can not add it to Tab, mark as hidden
                        sheet.Visible = GrapeCity.Spreadsheet.SheetVisibility.Hidden;
                    }
                }
            }
        }

        excelBook.ActiveSheetIndex = oldindex;

        RalraNo spread = this.excelOpenSetting.Spread;
        if (spread != null && workbook != null)
        {
            int sheetCount = spread.Sheets.Count;
            if (this.excelOpenSetting.SheetIndex != -1)
            {
                // With three control sheets, an index of 3 throws "is not between 0 and 2".
                if (this.excelOpenSetting.SheetIndex < -1 ||
                    this.excelOpenSetting.SheetIndex > sheetCount - 1)
                {
                    throw new ExcelException("The specified Spread sheet index: "
                        + this.excelOpenSetting.SheetIndex.ToString(System.Globalization.CultureInfo.InvariantCulture)
                        + " is not between 0 and " + (sheetCount - 1).ToString(System.Globalization.CultureInfo.InvariantCulture),
                        ExcelExceptionCode.SpreadSheetIndexNotValid);
                }
            }
            else if (this.excelOpenSetting.SheetName != null
                                                        && this.excelOpenSetting.SheetName.Length > 0)
            {
                // The sheet name is matched against the control's sheet names case-insensitively
                // (invariant upper case). The first match becomes SheetIndex, and no match throws.
                string upperSheetName = this.excelOpenSetting.SheetName.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                for (int index = 0; index < sheetCount; index++)
                {
                    if (this.excelOpenSetting.Spread.Sheets[index].SheetName.ToUpper(System.Globalization.CultureInfo.InvariantCulture).Equals(upperSheetName))
                    {
                        this.excelOpenSetting.SheetIndex = index;
                        break;
                    }
                }

                if (this.excelOpenSetting.SheetIndex == -1)
                {
                    throw new ExcelException("The specified Spread sheet name: "
                        + this.excelOpenSetting.SheetName
                                                            + " is not valid.", ExcelExceptionCode.SpreadSheetNameNotValid);
                }
            }
            // FileVersion is used as the Excel sheet index: values below -1 throw, and a value at
            // or past the workbook's sheet count throws. A workbook without sheets only clears
            // openOnSheetByName.
            if (this.excelOpenSetting.SheetIndex != -1 ||
            (this.excelOpenSetting.SourcePath != null && this.excelOpenSetting.SourcePath.Length > 0))
            {
                if (this.excelOpenSetting.FileVersion < -1)
                {
                    throw new ExcelException("The specified Excel sheet index: "
                        + this.excelOpenSetting.FileVersion.ToString(System.Globalization.CultureInfo.InvariantCulture)
                        + " is invalid.", ExcelExceptionCode.ExcelSheetIndexNotValid);
                }
                else
                {
                    if (workbook.Sheets.Count == 0)
                    {
                        this.openOnSheetByName = false;
                    }
                    else
                    {
                        int bookviewsCountOnExcel = workbook.Sheets.Count;
                        if (this.excelOpenSetting.FileVersion != -1)
                        {
                            if (this.excelOpenSetting.FileVersion > bookviewsCountOnExcel - 1)
                            {
                                throw new ExcelException("The specified Excel sheet index: "
                                    + this.excelOpenSetting.FileVersion.ToString(System.Globalization.CultureInfo.InvariantCulture)
                                    + " is not between 0 and " + (bookviewsCountOnExcel - 1).ToString(System.Globalization.CultureInfo.InvariantCulture),
                                    ExcelExceptionCode.ExcelSheetIndexNotValid);
                            }
                        }
                        else if (this.excelOpenSetting.SourcePath != null && this.excelOpenSetting.SourcePath.Length > 0)
                        {
                            // SourcePath is upper-cased in the request itself, then matched
                            // against the workbook's sheet names. The first match becomes
                            // FileVersion, and no match throws.
                            this.excelOpenSetting.SourcePath = this.excelOpenSetting.SourcePath.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                            for (int index = 0; index < bookviewsCountOnExcel; index++)
                            {
                                if (workbook.Sheets[index].Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture).Equals(this.excelOpenSetting.SourcePath))
                                {
                                    this.excelOpenSetting.FileVersion = index;
                                    break;
                                }
                            }
                            if (this.excelOpenSetting.FileVersion == -1)
                            {
                                throw new ExcelException("The specified Excel sheet name: "
                                    + this.excelOpenSetting.SourcePath
                                    + " is not valid.", ExcelExceptionCode.ExcelSheetNameNotValid);
                            }
                        }
                    }
                }
            }
        }

        spread = excelOpenSetting.Spread;
        // Without a target sheet view, the request's control loads the workbook. With one, the
        // sheet view's control loads it and becomes spread for the named-style check below.
        if (spread != null && workbook != null && excelOpenSetting.SheetView == null)
        {
            spread.LoadExcelWorkbook(workbook, excelOpenSetting.SheetIndex,
                                                                        excelOpenSetting.FileVersion, excelOpenSetting.OpenFlags);
        }
        else
        {
            RalraNo fp = excelOpenSetting.SheetView.RalraNo;
            if (fp != null)
            {
                spread = fp;
                fp.LoadExcelWorkbook(workbook, excelOpenSetting.SheetIndex,
                                                        excelOpenSetting.FileVersion, excelOpenSetting.OpenFlags);
            }
        }

        if (spread == null || (spread.LegacyBehaviors & LegacyBehaviors.Style) != 0)
        {
            base.ImportNamedStyles();
        }
    }
}
