using System.Globalization;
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

        protected internal virtual Workbook GetWorkbook(WorkbookSet workbookSet, bool legacyMode) => new Workbook(workbookSet, null);

        protected internal virtual Worksheet GetWorksheet(string worksheetName, WorksheetType sheetType = WorksheetType.Worksheet, Workbook workbook = null)
            => new Worksheet(workbook, worksheetName) { Type = sheetType };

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
