/*
 * Provides the export plumbing and the object factory that connect a spreadsheet control to the
 * shared workbook model. Factory builds workbooks, sheets, styles, tables, filters, validations,
 * drawings and images, and it creates the import and export contexts used when a control-backed
 * workbook is read or saved. SpreadExportContext keeps the save flags and turns them into export
 * options. It remaps conditional-format ranges to view positions when asked, and it supplies the
 * cell exporter and the border converter that the base export calls. DataValidationCellExporter
 * decides per cell whether image, rich-text or combo-box cells are written specially before the
 * default export runs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Drawing.Imaging;

using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Win;

/// <summary>
/// Plain mutable holder for four integers and an export format, with no logic in its accessors.
/// </summary>
class StateHolder
{
    int firstValue;
    internal int FirstValue
    {
        get { return firstValue; }
        set { firstValue = value; }
    }

    int secondValue;
    internal int SecondValue
    {
        get { return secondValue; }
        set { secondValue = value; }
    }

    int thirdValue;
    internal int ThirdValue
    {
        get { return thirdValue; }
        set { thirdValue = value; }
    }

    int fourthValue;
    internal int FourthValue
    {
        get { return fourthValue; }
        set { fourthValue = value; }
    }

    ExportFormat payload;
    internal ExportFormat Payload
    {
        get { return payload; }
        set { payload = value; }
    }
}

/// <summary>
/// Export context for control-backed workbooks; the save flags passed in decide which optional
/// behaviors the base export sees.
/// </summary>
class SpreadExportContext : SpreadWinBaseExportContext
{
    /// <summary>
    /// Raw save-flag masks tested with bitwise AND; a mask counts as set when any of its bits is
    /// present in the flags.
    /// </summary>
    internal const ExcelSaveFlags ViewedLayoutFlags = (ExcelSaveFlags)136;
    internal const ExcelSaveFlags DirectStyleFlag = (ExcelSaveFlags)8;
    internal const ExcelSaveFlags CompactFlag = (ExcelSaveFlags)2;
    internal const ExcelSaveFlags FlatInMemoryFlag = (ExcelSaveFlags)int.MinValue;
    internal const ExcelSaveFlags TextCacheFlag = (ExcelSaveFlags)32;
    internal const ExcelSaveFlags CachedFormulaFlag = (ExcelSaveFlags)1;
    internal const ExcelSaveFlags StyleCacheFlag = (ExcelSaveFlags)536870912;
    internal const ExcelSaveFlags DocumentCachingFlag = (ExcelSaveFlags)2048;
    internal const ExcelSaveFlags RetainEditorValidatorFlag = (ExcelSaveFlags)16384;

    /// <summary>
    /// Export option bits that the flag-taking constructor ORs into the base Options.
    /// </summary>
    internal const ExportOptions ResultOnlyFormulaOption = (ExportOptions)1;
    internal const ExportOptions CompactOption = (ExportOptions)2;
    internal const ExportOptions CachedFormulaOption = (ExportOptions)8;
    internal const ExportOptions TextCacheOption = (ExportOptions)12;
    internal const ExportOptions DirectStyleOption = (ExportOptions)16;
    internal const ExportOptions RawTextOption = (ExportOptions)32;
    internal const ExportOptions FlatInMemoryOption = (ExportOptions)128;
    internal const ExportOptions StyleCacheOption = (ExportOptions)256;

    private ExcelSaveFlags saveFlags;
    /// <summary>
    /// Set as a side effect by DataValidationCellExporter.IsImageCellType when an image cell is
    /// found.
    /// </summary>
    internal bool hasImageCells;
    /// <summary>
    /// Owning control; only the GetExportContext path shown here assigns it, and
    /// OnCalculatedBeforeSave skips its work while it is null.
    /// </summary>
    internal RalraNo spread;

    public ExcelSaveFlags SaveFlags { get { return saveFlags; } }
    /// <summary>
    /// Stores the flags only, without translating them into Options, unlike the UnitConverter
    /// constructor below.
    /// </summary>
    public SpreadExportContext(ExcelSaveFlags excelFlags, Func<string> saveComments, bool makeImageTransparent)
        : base((UnitConverter)null, saveComments, makeImageTransparent)
    {
        this.saveFlags = excelFlags;
    }

    public SpreadExportContext(ExportContext exportContext, ExcelSaveFlags excelFlags, Func<string> saveComments, bool makeImageTransparent)
        : base(exportContext, saveComments, makeImageTransparent)
    {
        this.saveFlags = excelFlags;
    }

    internal override Stream FilterSupportedObjects(Stream source)
    {
        return ExcelXMLHelpers.FilterSupportedObjects(source);
    }

    /// <summary>
    /// Returns the references unchanged unless a ViewedLayoutFlags bit is set; otherwise each
    /// range's top-left corner moves from model to view position and its size is kept.
    /// </summary>
    internal override Reference[] AdjustCFRerefences(Reference[] references, Worksheet sheet)
    {
        if ((saveFlags & ViewedLayoutFlags) == 0) return references;

        int count = references.Length;
        SpreadWorksheetAdapter wks = (SpreadWorksheetAdapter)sheet;
        var ret = new Reference[count];
        for (int i = 0; i < count; i++)
        {
            // Every reference is cast to RangeReference, so the remap assumes range references
            // only.
            RangeReference rr = (RangeReference)references[i];
            int c = wks.GetViewColumnFromModelColumn(rr.Column);
            int r = wks.GetViewRowFromModelRow(rr.Row);

            // End row and end column are shifted by the same offset as the start and clamped to
            // the last sheet index. Example: model rows 2 to 5 whose row 2 maps to view row 7 give
            // rows 7 to min(10, RowCount - 1).
            ret[i] = new Reference(r, c, Math.Min(rr.Row2 - rr.Row + r, sheet.RowCount - 1), Math.Min(rr.Column2 - rr.Column + c, sheet.ColumnCount - 1));
        }
        return ret;
    }

    /// <summary>
    /// Runs after calculation and before writing, refreshing each sheet's camera drawings from the
    /// calculated content.
    /// </summary>
    protected override void OnCalculatedBeforeSave()
    {
        if (spread != null)
        {
            foreach (SheetView sv in spread.Sheets)
            {
                if (sv.DrawingContainer != null)
                    sv.DrawingContainer.RefreshCamera();
            }
        }
    }

    /// <summary>
    /// Running counters for the export; formatIndex and styleIndex start at 1, the others at 0.
    /// </summary>
    internal int sheetIndex, rowOffset, columnOffset, formatIndex = 1, pageCount; internal uint styleIndex = 1;

    public SpreadExportContext(UnitConverter unitConverter, ExcelSaveFlags excelFlags, Func<string> saveComments, bool makeImageTransparent)
        : base(unitConverter, saveComments, makeImageTransparent)
    {
        this.saveFlags = excelFlags;
        // Each recognized flag adds its matching option, so several options can be active
        // together.
        if ((excelFlags & DirectStyleFlag) != 0) Options |= DirectStyleOption;
        if ((excelFlags & ExcelSaveFlags.NoFormulas) != 0)
            Options |= ResultOnlyFormulaOption;
        if ((excelFlags & CompactFlag) != 0)
            Options |= CompactOption;
        if ((excelFlags & FlatInMemoryFlag) != 0)
            Options |= FlatInMemoryOption;
        // The text cache takes precedence: when both TextCacheFlag and CachedFormulaFlag are set,
        // only TextCacheOption is added.
        if ((excelFlags & TextCacheFlag) != 0)
            Options |= TextCacheOption;
        else if ((excelFlags & CachedFormulaFlag) != 0)
            Options |= CachedFormulaOption;

        if ((excelFlags & StyleCacheFlag) != 0) Options |= StyleCacheOption;
    }

    /// <summary>
    /// Document caching is on exactly when the DocumentCachingFlag bit is present in the save
    /// flags.
    /// </summary>
    internal override bool isDocumentCaching()
    {
        return (saveFlags & DocumentCachingFlag) != 0;
    }

    internal override bool RequiresCustomizingExport(Worksheet ws)
    {
        // A plain worksheet adapter needs custom export only when it does not need a refresh;
        // other sheet kinds defer to the base rule.
        if (ws is SpreadWorksheetAdapter wks && wks.Type == WorksheetType.Worksheet) return !wks.NeedsRefresh;
        return base.RequiresCustomizingExport(ws);
    }

    /// <summary>
    /// Every border request gets a ComplexBorderConverter; the as-cast yields null if the requested
    /// type argument does not match.
    /// </summary>
    protected override IDataConverter<Border> GetDataConverter<Border>()
    {
        return new ComplexBorderConverter() as IDataConverter<Border>;
    }

    protected override ICellExporter GetCellExporter()
    {
        return new DataValidationCellExporter();
    }
}

/// <summary>
/// Per-cell exporter that special-cases image, rich-text and combo-box cell types and otherwise
/// hands off to the default conversion.
/// </summary>
sealed class DataValidationCellExporter : SpreadWinCellConverter
{
    public override bool IsImageCellType(int rowModelIndex, int columnModelIndex, ExportContext context)
    {
        if (context.Worksheet is SpreadWorksheetAdapter worksheet)
        {
            // Looks up the renderer from the active view's style for the model cell, so a cell
            // counts as an image cell only through its rendered style.
            if (worksheet.ActiveView is SheetView sv && sv.GetStyleInfo(rowModelIndex, columnModelIndex).Renderer is ImageCellType)
            {
                if (context is SpreadExportContext bb) bb.hasImageCells = true;
                return true;
            }
        }
        return false;
    }

    public override bool Export(ExportContext context, int rowIndex, int columnIndex, object value, GrapeCity.CalcEngine.Expression expression, int styleIndex, IPrimitiveValue template)
    {
        SpreadWorksheetAdapter ws = context.Worksheet as SpreadWorksheetAdapter;
        // The special cases apply only when the style index carries direct extend data; otherwise
        // the cell goes straight to base.Export.
        if (ws != null && ws.GetDirectStyleExtendData(styleIndex, out SpreadWinExtendData styleExtendData, out ISpreadWinNumberFormatExtendData numberFormatExtendData, out GrapeCity.Spreadsheet.ICellType cellType, out _))
        {
            IRenderer renderer = ((CellStyleInfo)styleExtendData)?.CellRenderer;
            // The style's renderer wins; the cell type from the extend data is the fallback when
            // the style has no renderer.
            if (renderer == null && cellType is FarPoint.Win.Spread.CellType.ICellType winCellType) renderer = winCellType;
            switch (renderer)
            {
                // Rich-text strings are formatted and written directly, returning without the base
                // export.
                case RichTextCellType rich when value is string str:
                    template.SetValue(rich.Format(str), false);
                    return true; // ignore value converter

                // Image cells holding bytes, or holding strings while RawTextOption is off, are
                // written with a reset template, so the image data is not exported as a cell
                // value.
                case ImageCellType _ when value is byte[] || ((context.Options & SpreadExportContext.RawTextOption) == 0 && value is string):
                    template.Reset();
                    return true;

                case ComboBoxCellType comboboxCellType:
                    // A list validation is added only when the context keeps editor validators and
                    // the workbook styles are flattened; in all other cases the combo box exports
                    // like a normal cell.
                    if (context is SpreadExportContext ss && (ss.SaveFlags & SpreadExportContext.RetainEditorValidatorFlag) != 0 && ss.spread.Workbook.Styles.IsFlattenStyles)
                    {
                        string[] items;
                        items = comboboxCellType.Items;
                        var dv = new BuiltInDataValidation(ws.DataValidations, items);
                        dv.AlertStyle = DataValidationErrorStyle.Stop;
                        dv.IgnoreBlank = true;
                        dv.ShowInput = true;
                        // An editable combo box accepts values outside the list, so the stop alert
                        // is shown only when editing is disabled.
                        dv.ShowError = !comboboxCellType.Editable;
                        context.Add(rowIndex, columnIndex, dv);
                    }
                    break;

                // No renderer means no validation change; the cell falls through to the default
                // export.
                case null:
                    break;

                default:
                    // Any other renderer, while validators are being kept, records a null
                    // validation for the cell.
                    if (context is SpreadExportContext export && (export.SaveFlags & SpreadExportContext.RetainEditorValidatorFlag) != 0)
                        context.Add(rowIndex, columnIndex, (BuiltInDataValidation)null);
                    break;
            }
        }
        // Every case that does not return early, including the combo box and default paths, ends
        // in the base conversion.
        return base.Export(context, rowIndex, columnIndex, value, expression, styleIndex, template);
    }
}

/// <summary>
/// Turns extension-data borders into the model Border by copying each side through ToBorderLine.
/// </summary>
class ComplexBorderConverter : BaseBorderConverter
{
    /// <summary>
    /// Only BorderExtensionData holding a ComplexBorder or TableBorder is converted; extension data
    /// holding anything else returns the incoming value, and non-extension input returns
    /// Border.Empty.
    /// </summary>
    protected override Border ConvertInternal(ref Border value, object border)
    {
        Border conv = Border.Empty;
        switch (border)
        {
            case BorderExtensionData sborder:
                if (sborder.Data is ComplexBorder complex)
                {
                    conv.Top = DifferentialFormatExtensions.ToBorderLine(complex.Top);
                    conv.Right = DifferentialFormatExtensions.ToBorderLine(complex.Right);
                    conv.Bottom = DifferentialFormatExtensions.ToBorderLine(complex.Bottom);
                    conv.Left = DifferentialFormatExtensions.ToBorderLine(complex.Left);
                    conv.Diagonal = DifferentialFormatExtensions.ToBorderLine(complex.Diagonal);
                    // Complex borders carry diagonal lines and their up and down flags; table
                    // borders carry inner vertical and horizontal lines instead.
                    conv.DiagonalDown = complex.DiagonalDown;
                    conv.DiagonalUp = complex.DiagonalUp;
                }
                else if (sborder.Data is TableBorder table)
                {
                    conv.Top = DifferentialFormatExtensions.ToBorderLine(table.Top);
                    conv.Right = DifferentialFormatExtensions.ToBorderLine(table.Right);
                    conv.Bottom = DifferentialFormatExtensions.ToBorderLine(table.Bottom);
                    conv.Left = DifferentialFormatExtensions.ToBorderLine(table.Left);
                    conv.Vertical = DifferentialFormatExtensions.ToBorderLine(table.Vertical);
                    conv.Horizontal = DifferentialFormatExtensions.ToBorderLine(table.Horizontal);
                }
                else
                {
                    conv = value;
                }
                break;

            default:
                break;
        }
        return conv;
    }
}

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Factory for the control's spreadsheet objects, hidden from editor IntelliSense; the base
    /// bridge calls these overrides to build each kind of object.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class Factory : SpreadsheetFactoryBridge
    {
        /// <summary>
        /// Mask handed to FlagExtendDataModifier when a cell type is applied or cleared through
        /// GetStyleExtendModiflers.
        /// </summary>
        private const int CellTypeMask = 67108864;

        /// <summary>
        /// Creates an empty workbook set.
        /// </summary>
        /// <param name="culture">The culture info.</param>
        /// <param name="legacyBehaviors">Legacy behaviors.</param>
        /// <returns>An <see cref="GrapeCity.Spreadsheet.IWorkbookSet"/> instance.</returns>
        public static IWorkbookSet CreateWorkbookSet(CultureInfo culture = null, LegacyBehaviors legacyBehaviors = LegacyBehaviors.All)
        {
            // The set gets the modern calculation engine flag only when the CalculationEngine
            // legacy bit is absent; the default of All therefore keeps the legacy engine, and a
            // null culture falls back to the current culture.
            var workbookSet = new AppWorkbookSet(culture ?? CultureInfo.CurrentCulture,
                (legacyBehaviors & LegacyBehaviors.CalculationEngine) == 0);
            return workbookSet;
        }

        protected override Workbook CreateIOWorkbook(Workbook workbook, WorkbookSet wbSet = null)
        {
            // Builds a fresh RalraNo for I/O. It uses the legacy behaviors and saved feature
            // state of the source control, or of the active sheet's view when the workbook has no
            // control attached.
            if(workbook is RalraNoWorkbook wb)
            {
                RalraNo sp;
                object o = null;
                LegacyBehaviors lb = LegacyBehaviors.None;
                if((sp = wb.SpreadControl) != null)
                {
                    lb = sp.LegacyBehaviors;
                    o = sp.Features.SaveState();
                }
                else
                {
                    var sheet = workbook.ActiveSheet as SpreadWorksheetAdapter;
                    if(sheet is not null && sheet.View is not null)
                    {
                        if((sp = sheet.View.RalraNo) != null)
                        {
                            lb = sp.LegacyBehaviors;
                            o = sp.Features.SaveState();
                        }
                    }
                }
                // The new control starts with the copied legacy behaviors, or None when no source
                // control was found.
                var sp2 = new RalraNo(lb);
                // Without a target set, calculation features are copied from the source workbook's
                // set; with one, the new workbook joins that set instead.
                if(wbSet is null)
                {
                    var wset = workbook.WorkbookSet;
                    if(wset is not null)
                        sp2.AsWorkbook().WorkbookSet.CalculationEngine.CalcFeatures = wset.CalculationEngine.CalcFeatures;
                }
                else
                {
                    wbSet.Workbooks.Add(sp2.AsWorkbook());
                }
                // Saved feature state is restored onto the copy only when a source control was
                // found.
                if(o is not null)
                    sp2.FeatureSet.RestoreState(o, false);

                return sp2.Workbook;
            }

            return base.CreateIOWorkbook(workbook, wbSet);
        }

        protected override ImportContext GetImportContext(Workbook workbook)
        {
            if (workbook is RalraNoWorkbook wb)
            {
                var sp = wb.SpreadControl;
                // Imports at 96 units per inch. Style compatibility is on unless the Style legacy
                // behavior is set. A workbook with no control is treated as having no legacy
                // behaviors.
                var context = new WorkbookImportContext(new UnitConverter(96), new SheetImportState(sp, null, -1, null, -1, null, ExcelOpenFlags.NoFlagsSet, null), sp == null || (sp.LegacyBehaviors & LegacyBehaviors.Style) == 0, null, true);
                return context;
            }
            return base.GetImportContext(workbook);
        }

        protected override ExportContext GetExportContext(Workbook workbook)
        {
            if (workbook is RalraNoWorkbook wwb)
            {
                // Exports always use the OOXML save flag with no comment callback; images are made
                // transparent only when the source control's enhanced shape engine is off.
                var context = new SpreadExportContext(ExcelSaveFlags.UseOOXMLFormat, null, !wwb.SpreadControl.Features.EnhancedShapeEngine);
                // Setting the control lets OnCalculatedBeforeSave refresh camera drawings for this
                // export.
                context.spread = wwb.SpreadControl;
                return context;
            }
            return base.GetExportContext(workbook);
        }

        protected override WorkbookSet GetWorkbookSet(CultureInfo culture)
        {
            // Workbook sets built through the bridge get no legacy behaviors, so they use the
            // modern calculation engine.
            return (WorkbookSet)CreateWorkbookSet(culture, LegacyBehaviors.None);
        }

        protected override Workbook GetWorkbook(WorkbookSet workbookSet, bool legacyMode)
        {
            var workbook = new RalraNoWorkbook((AppWorkbookSet)workbookSet, legacyMode);
            return workbook;
        }

        protected override Worksheet GetWorksheet(string worksheetName, WorksheetType sheetType = WorksheetType.Worksheet,
            Workbook workbook = null)
        {
            // The workbook argument is cast to RalraNoWorkbook, so a workbook of another type
            // makes the cast throw.
            return new SpreadWorksheetAdapter(this, worksheetName, sheetType, (RalraNoWorkbook)workbook);
        }

        internal override DataManager GetDataManager(Worksheet ws)
        {
            return new CustomDataManager(ws);
        }

        internal override Table GetTable()
        {
            return new ViewBoundTable();
        }

        internal override Table GetTable(string name, int row1, int column1, int row2, int column2, bool hasHeader, bool hasTotal)
        {
            return new ViewBoundTable(name, row1, column1, row2, column2, hasHeader, hasTotal);
        }

        internal override Tables GetTables(Worksheet worksheet)
        {
            // Only control-backed worksheet adapters get view-bound tables; other sheets use the
            // base collection.
            if (worksheet is SpreadWorksheetAdapter wksEx)
            {
                return new ViewBoundTables(worksheet);
            }

            return base.GetTables(worksheet);
        }

        internal override AutoFilter GetAutoFilterInternal(Worksheet worksheet, RangeReference rr, IndexBitmap bmp)
        {
            return new RangeAutoFilter(worksheet, rr, bmp);
        }

        internal override AutoFilter GetAutoFilterInternal(Table table, RangeReference rr, IndexBitmap bmp)
        {
            return new RangeAutoFilter(table, rr, bmp);
        }

        internal override DataValidations GetDataValidations(Worksheet worksheet)
        {
            return new DataValidationManager(worksheet);
        }

        protected internal override Styles GetStyles(Workbook workbook, bool legacyMode)
        {
            if(workbook is RalraNoWorkbook wb)
                return new CustomSpreadStyles((RalraNoWorkbook)workbook, legacyMode);
            return base.GetStyles(workbook, legacyMode);
        }

        internal override SpreadNameManager GetNameManager(WorkbookBase workbook)
        {
            // Workbooks that are not SpreadWorkbook get no name manager, and null is returned.
            return workbook is SpreadWorkbook wb ? new SpreadNameManager(wb) : null;
        }

        internal override BuiltInCfRule CreateColorScaleRule()
        {
            // Color scale rules start with two points, and data bar rules are built with a true
            // argument.
            return new ColorScaleCfRuleAdapter(2);
        }

        internal override BuiltInCfRule CreateDataBarRule()
        {
            return new DataBarCfRuleAdapter(true);
        }

        internal override BuiltInCfRule CreateIconSetRule()
        {
            return new IconSetCfRuleBridge();
        }

        internal override BuiltInCfRule CreateClassicRule(ClassicCfRuleType type)
        {
            return new ClassicCfRuleAdapter(type);
        }

        internal override LayoutManager CreateLayoutManager(Worksheet ws)
        {
            var layoutManager = new SpreadWinLayoutManager(ws, this);
            return layoutManager;
        }

        internal override ISpreadWinNumberFormatExtendData CreateNumberFormatExtendData(IFormatProvider format, string formatString)
        {
            ISpreadWinNumberFormatExtendData extendData = new WinNumberFormatExtendData(format, formatString);
            return extendData;
        }

        internal override SpreadWinExtendData CreateExtendData(int edt)
        {
            var extendData = new CellStyleInfo { AlterIndexValue = edt };
            return extendData;
        }

        /// <summary>
        /// Keeps one compositor chain per viewer and model combination, built on first request and
        /// reused afterward by this factory instance.
        /// </summary>
        internal override BaseStyleCompositor[] GetCustomizeStyleCompositors(bool isViewer = false, bool isModelCompositor = true)
        {
            // Maps the two flags to a cache slot: viewer and model give 1, viewer only gives 0,
            // model only gives 2, and neither gives 3.
            var index = isViewer ? (isModelCompositor ? 1 : 0) : (isModelCompositor ? 2 : 3);
            var compositors = compositorCache[index];
            if(compositors == null)
            {
                compositors = new BaseStyleCompositor[]
                {
                    new CellCompositor(isModelCompositor),
                    new RowCompositor(isModelCompositor),
                    new ColumnCompositor(isModelCompositor),
                    new AlternatingRowStyleCompositor(isModelCompositor),
                    new SheetCompositor(isModelCompositor),
                };
                // Viewer chains turn off parent composition on the sheet compositor, the last
                // entry in the array.
                if(isViewer)
                {
                    ((SheetCompositor)compositors[4]).disableComposeParent = true;
                }
                compositorCache[index] = compositors;
            }
            return compositors;
        }

        internal override SubWorksheet GetSubWorksheet(Worksheet worksheet, WorksheetSubType type)
        {
            return new SubWorksheetAdapter(worksheet, type, this);
        }

        /// <summary>
        /// Four slots, one for each combination computed in GetCustomizeStyleCompositors.
        /// </summary>
        BaseStyleCompositor[][] compositorCache = new BaseStyleCompositor[4][];

        internal override IExtendedData CreateRowAxisExtendData()
        {
            return new SheetAxisExtension();
        }

        public override IDrawingVisual CreateDrawingVisual(int width, int height, CopyPictureFormat format, bool compatible, IShape shape, bool makeTransparent = false)
        {
            // The shape argument must be a Shape for the cast to succeed; the fifth argument is
            // always false here.
            return new PictureVisual(width, height, format, (Shape)shape, false, compatible, makeTransparent);
        }

        /// <summary>
        /// Wraps raw 32-bit ARGB pixels and returns them encoded as PNG in a memory stream.
        /// </summary>
        public override Stream CreateImageData(int width, int height, int stride, IntPtr scan0)
        {
            // This Bitmap constructor reads the caller's pixel memory in place, so scan0 must stay
            // valid until Save finishes; the absolute stride is used because the constructor is
            // given a positive row length here.
            var bitmap = new System.Drawing.Bitmap(width, height, Math.Abs(stride), System.Drawing.Imaging.PixelFormat.Format32bppArgb, scan0);
            // A negative stride marks bottom-up rows, and Rotate180FlipX amounts to a vertical
            // flip that puts the rows back in top-down order.
            if (stride < 0)
            {
                bitmap.RotateFlip((System.Drawing.RotateFlipType.Rotate180FlipX));
            }

            var stream = new MemoryStream();
            // After Save the stream's position is left at its end, and callers receive it that
            // way.
            bitmap.Save(stream, ImageFormat.Png);
            bitmap.Dispose();
            return stream;
        }

        public override Stream CreateImageData(IntPtr hBitmap)
        {
            // Copies the GDI bitmap into a managed image, encodes it as PNG, and leaves the handle
            // with the caller.
            var bitmap = System.Drawing.Image.FromHbitmap(hBitmap);
            var stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Png);
            bitmap.Dispose();
            return stream;
        }

        public override WorksheetDrawing CreateWorksheetDrawing(Worksheet worksheet)
        {
            // Control-backed worksheets get a DrawingLayoutEngine; any other sheet uses the base
            // drawing.
            if (worksheet is SpreadWorksheetAdapter)
            {
                return new DrawingLayoutEngine(worksheet);
            }
            return base.CreateWorksheetDrawing(worksheet);
        }

        public override FreeFormBuilder CreateFreeFormBuilder(IShapes shapeContainer)
        {
            return new FreeFormBuilderAdapter(shapeContainer);
        }

        public override FreeFormBuilder CreateFreeFormBuilder(IShapes shapeContainer, EditingType editingType, double x, double y)
        {
            return new FreeFormBuilderAdapter(shapeContainer, editingType, x, y);
        }

        /// <summary>
        /// A null object clears both editor and renderer, and a control cell type becomes both
        /// editor and renderer; either case applies the same CellTypeMask, while any other object
        /// is left to the base method.
        /// </summary>
        public override void GetStyleExtendModiflers(object exendObject, out StyleExtendDataModifier styleExtendDataModifier, out NumberFormatExtendDataModifier numberFormatExtendDataModifier)
        {
            if(exendObject == null)
            {
                var ext = new CellStyleInfo { Editor = null, Renderer = null };
                styleExtendDataModifier = new FlagExtendDataModifier(ext, CellTypeMask);
                numberFormatExtendDataModifier = new FormatterNumberFormatModifier(null);
            }
            else if(exendObject is FarPoint.Win.Spread.CellType.ICellType ict)
            {
                var ext = new CellStyleInfo { Editor = ict, Renderer = ict };
                styleExtendDataModifier = new FlagExtendDataModifier(ext, CellTypeMask);
                // The number-format modifier is built from the cell type, or from null when the
                // type is being cleared.
                numberFormatExtendDataModifier = new FormatterNumberFormatModifier(ict);
            }
            else
            {
                base.GetStyleExtendModiflers(exendObject, out styleExtendDataModifier, out numberFormatExtendDataModifier);
            }
        }

        protected override IGraphicAssociatedObject CreateEmptyChart()
        {
            return new FarPoint.Win.Spread.Chart.SpreadChart();
        }

        internal override IDrawingContext CreateDrawingContext(Workbook workbook, WindowsGraphics gr = null, bool isMeasuring = false)
        {
            // Falls back to the workbook's measuring graphics when no graphics object is supplied.
            if(gr == null) gr = WindowsGraphics.GetMeasuringGraphics(workbook);
            var dc = new SpreadDrawingContext(gr, workbook, 0d, true);
            dc.IsMeasuring = isMeasuring;
            // Measuring contexts are never cacheable; other contexts keep the default the context
            // sets for itself.
            if(isMeasuring)
                dc.Cacheable = false;
            return dc;
        }
    }
}
