using System;
using System.Globalization;
using System.IO;
using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Makes the objects of the worksheet model. A host derives from it to put its own workbook, sheet, table,
    /// style and drawing kinds in place; the model asks its set's factory whenever it makes one.
    /// </summary>
    public abstract class SpreadsheetFactoryBridge
    {
        /// <summary>A new workbook set of this factory's kind.</summary>
        protected virtual WorkbookSet GetWorkbookSet(CultureInfo culture) => new WorkbookSet(this, culture, false);

        protected virtual Workbook GetWorkbook(WorkbookSet workbookSet, bool legacyMode) => new Workbook(workbookSet, null, legacyMode);

        protected virtual Worksheet GetWorksheet(string worksheetName, WorksheetType sheetType = WorksheetType.Worksheet, Workbook workbook = null)
            => new Worksheet(workbook, worksheetName) { Type = sheetType };

        /// <summary>
        /// A header or footer area of <paramref name="worksheet"/> (its column header, row header or column footer):
        /// a sheet of the host's kind made with the protected sub-sheet constructor of <see cref="Worksheet"/>.
        /// </summary>
        protected internal virtual Worksheet GetSubWorksheet(Worksheet worksheet, WorksheetSubType type) => new SubSheet(worksheet, type);

        /// <summary>A table not yet on a sheet (the host's table kind).</summary>
        internal virtual Table GetTable() => new Table();

        /// <summary>A table over (row1, column1)-(row2, column2) not yet on a sheet (the host's table kind).</summary>
        internal virtual Table GetTable(string name, int row1, int column1, int row2, int column2, bool hasHeader, bool hasTotal)
            => new Table(name, row1, column1, row2, column2, hasHeader, hasTotal);

        /// <summary>A new colour-scale rule (the host's rule kind); three colours, as Excel's default.</summary>
        internal virtual CfRule CreateColorScaleRule() => new ColorScaleCfRule(3);

        /// <summary>A new data-bar rule (the host's rule kind).</summary>
        internal virtual CfRule CreateDataBarRule() => new DatabarCfRule();

        /// <summary>A new icon-set rule (the host's rule kind).</summary>
        internal virtual CfRule CreateIconSetRule() => new IconSetCfRule(IconSetType.ThreeTrafficLights1);

        /// <summary>A new classic rule of <paramref name="type"/> (the host's rule kind).</summary>
        internal virtual CfRule CreateClassicRule(ClassicCfRuleType type) => new ClassicCfRule(type);

        /// <summary>
        /// A picture of a shape <paramref name="width"/> x <paramref name="height"/> pixels painted for copying; the model
        /// paints none (null), a host with a painter gives its own.
        /// </summary>
        public virtual IDrawingVisual CreateDrawingVisual(int width, int height, CopyPictureFormat format, bool compatible, IShape shape, bool makeTransparent = false) => null;

        /// <summary>PNG data of a 32-bit ARGB pixel buffer (a negative stride: the rows go bottom-up).</summary>
        public virtual Stream CreateImageData(int width, int height, int stride, IntPtr scan0)
        {
            using (var bitmap = new System.Drawing.Bitmap(width, height, Math.Abs(stride), System.Drawing.Imaging.PixelFormat.Format32bppArgb, scan0))
            {
                if (stride < 0) bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
                var stream = new MemoryStream();
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                return stream;
            }
        }

        /// <summary>PNG data of a GDI bitmap handle.</summary>
        public virtual Stream CreateImageData(IntPtr hBitmap)
        {
            using (var bitmap = System.Drawing.Image.FromHbitmap(hBitmap))
            {
                var stream = new MemoryStream();
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                return stream;
            }
        }

        /// <summary>
        /// The modifiers that apply a host's cell-type object to styles and number formats (none in the model: both null).
        /// </summary>
        public virtual void GetStyleExtendModiflers(object exendObject, out StyleExtendDataModifier styleExtendDataModifier, out NumberFormatExtendDataModifier numberFormatExtendDataModifier)
        {
            styleExtendDataModifier = null;
            numberFormatExtendDataModifier = null;
        }

        /// <summary>An empty chart of the host's chart kind (the model has none: null).</summary>
        protected virtual IGraphicAssociatedObject CreateEmptyChart() => null;

        /// <summary>A drawing context painting on <paramref name="graphics"/> (the model paints nothing: null).</summary>
        internal virtual IDrawingContext CreateDrawingContext(Workbook workbook, WindowsGraphics graphics = null, bool isMeasuring = false) => null;

        internal Workbook NewWorkbook(WorkbookSet workbookSet, bool legacyMode) => GetWorkbook(workbookSet, legacyMode);

        internal Worksheet NewWorksheet(string worksheetName, WorksheetType sheetType, Workbook workbook) => GetWorksheet(worksheetName, sheetType, workbook);

        internal Worksheet NewSubWorksheet(Worksheet worksheet, WorksheetSubType type) => GetSubWorksheet(worksheet, type) ?? new SubSheet(worksheet, type);

        internal IGraphicAssociatedObject NewEmptyChart() => CreateEmptyChart();

        /// <summary>The model's own header/footer area sheet.</summary>
        private sealed class SubSheet : Worksheet
        {
            public SubSheet(Worksheet owner, WorksheetSubType type) : base(owner, type) { }
        }

        protected internal virtual Styles GetStyles(Workbook workbook, bool legacyMode) => new StyleTable(workbook);

        internal virtual LayoutManager CreateLayoutManager(Worksheet worksheet) => new LayoutManager(worksheet);

        internal virtual DataManager GetDataManager(Worksheet worksheet) => new DataManager(worksheet);

        internal virtual Tables GetTables(Worksheet worksheet) => new Tables(worksheet);

        internal virtual DataValidations GetDataValidations(Worksheet worksheet) => new DataValidations(worksheet);

        /// <summary>The conditional formats of a sheet (a host's own store of them).</summary>
        internal virtual FormatConditions GetFormatConditions(Worksheet worksheet) => new FormatConditions(worksheet);

        internal virtual AutoFilter GetAutoFilterInternal(Worksheet worksheet, RangeReference range, IndexBitmap hiddenRows) => new AutoFilter(worksheet, null, range);

        internal virtual AutoFilter GetAutoFilterInternal(Table table, RangeReference range, IndexBitmap hiddenRows) => new AutoFilter((Worksheet)table.Worksheet, table, range);

        public virtual WorksheetDrawing CreateWorksheetDrawing(Worksheet worksheet) => new WorksheetDrawing(worksheet);

        /// <summary>The builder of a free-form drawn or edited on <paramref name="shapeContainer"/> (a host's own kind).</summary>
        public virtual API.Drawing.FreeFormBuilder CreateFreeFormBuilder(IShapes shapeContainer) => new API.Drawing.FreeFormBuilder(shapeContainer);

        public virtual API.Drawing.FreeFormBuilder CreateFreeFormBuilder(IShapes shapeContainer, EditingType editingType, double x, double y) => new API.Drawing.FreeFormBuilder(shapeContainer, editingType, x, y);

        /// <summary>The workbook a file is read into or written from (the workbook itself by default).</summary>
        protected virtual Workbook CreateIOWorkbook(Workbook workbook, WorkbookSet workbookSet = null) => workbook;

        protected virtual ImportContext GetImportContext(Workbook workbook) => new ImportContext(new UnitConverter(96));

        protected virtual ExportContext GetExportContext(Workbook workbook) => new ExportContext(workbook, null);

        internal WorkbookSet NewWorkbookSet(CultureInfo culture) => GetWorkbookSet(culture);

        internal Workbook NewIOWorkbook(Workbook workbook, WorkbookSet set) => CreateIOWorkbook(workbook, set);

        internal ImportContext NewImportContext(Workbook workbook) => GetImportContext(workbook);

        internal ExportContext NewExportContext(Workbook workbook) => GetExportContext(workbook);
    }
}
