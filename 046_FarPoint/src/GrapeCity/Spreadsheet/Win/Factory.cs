using System;
using System.Globalization;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The factory of the grid's workbook sets: the worksheet model makes its workbooks, sheets,
    /// header and footer areas, layouts, data bindings, filters and sorts through it, and gets the
    /// grid's classes (SpreadWorkbookImpl, SpreadWorksheet2, AutoTextSettings,
    /// SpreadWinLayoutManager, DataBindingManager, AutoFilterAdapter).
    /// </summary>
    public sealed class Factory : SpreadsheetFactoryBridge
    {
        /// <summary>
        /// A new workbook set of the grid. A null culture is the current culture; the culture is
        /// attached to the set's formulas unless the calculation engine legacy behaviour is on.
        /// </summary>
        public static IWorkbookSet CreateWorkbookSet(CultureInfo culture = null, FarPoint.Win.Spread.LegacyBehaviors legacyBehaviors = FarPoint.Win.Spread.LegacyBehaviors.All)
        {
            return new CustomWorkbookSet(culture ?? CultureInfo.CurrentCulture, (legacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.CalculationEngine) == 0);
        }

        /// <summary>Sets made through the factory itself apply no legacy behaviour.</summary>
        protected override WorkbookSet GetWorkbookSet(CultureInfo culture)
        {
            return (WorkbookSet)CreateWorkbookSet(culture, FarPoint.Win.Spread.LegacyBehaviors.None);
        }

        protected override Workbook GetWorkbook(WorkbookSet workbookSet, bool legacyMode)
        {
            return new SpreadWorkbookImpl((CustomWorkbookSet)workbookSet, legacyMode);
        }

        protected override Worksheet GetWorksheet(string worksheetName, WorksheetType sheetType = WorksheetType.Worksheet, Workbook workbook = null)
        {
            return new SpreadWorksheet2(this, worksheetName, sheetType, workbook as SpreadWorkbookImpl);
        }

        /// <summary>The header and footer areas of a grid sheet are grid worksheets that know their sheet model.</summary>
        protected internal override Worksheet GetSubWorksheet(Worksheet worksheet, WorksheetSubType type)
        {
            return new AutoTextSettings(worksheet, type);
        }

        internal override LayoutManager CreateLayoutManager(Worksheet worksheet)
        {
            return new SpreadWinLayoutManager(worksheet);
        }

        internal override DataManager GetDataManager(Worksheet worksheet)
        {
            return new DataBindingManager(worksheet);
        }

        internal override GrapeCity.Spreadsheet.AutoFilter GetAutoFilterInternal(Worksheet worksheet, RangeReference range, IndexBitmap hiddenRows)
        {
            return new AutoFilterAdapter(worksheet, range, hiddenRows);
        }

        internal override GrapeCity.Spreadsheet.AutoFilter GetAutoFilterInternal(Table table, RangeReference range, IndexBitmap hiddenRows)
        {
            return new AutoFilterAdapter(table, range, hiddenRows);
        }

        /// <summary>The drawing layer of a sheet view's worksheet is the grid's (it tells the control of selections); others keep the model's.</summary>
        public override GrapeCity.Spreadsheet.Drawing.WorksheetDrawing CreateWorksheetDrawing(Worksheet worksheet)
        {
            if (worksheet is SpreadWorksheet2)
            {
                return new DrawingLayoutEngine(worksheet);
            }
            return base.CreateWorksheetDrawing(worksheet);
        }

        /// <summary>Free-form builders of the grid take the zoom of the pane they are laid out for (FreeFormBuilderAdapter).</summary>
        public override GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder CreateFreeFormBuilder(GrapeCity.Spreadsheet.Drawing.IShapes shapeContainer)
        {
            return new FreeFormBuilderAdapter(shapeContainer);
        }

        public override GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder CreateFreeFormBuilder(GrapeCity.Spreadsheet.Drawing.IShapes shapeContainer, GrapeCity.Spreadsheet.Drawing.EditingType editingType, double x, double y)
        {
            return new FreeFormBuilderAdapter(shapeContainer, editingType, x, y);
        }

        /// <summary>The data validations of a sheet are the grid's (they keep the grid's validators by cell).</summary>
        internal override DataValidations GetDataValidations(Worksheet worksheet)
        {
            return new FarPoint.Win.Spread.DataValidationManager(worksheet);
        }

        /// <summary>The picture of a shape is drawn on a grid picture (a bitmap, on the screen's device context when compatible, or a metafile).</summary>
        public override GrapeCity.Drawing.IDrawingVisual CreateDrawingVisual(int width, int height, GrapeCity.Spreadsheet.Drawing.CopyPictureFormat format, bool compatible, GrapeCity.Spreadsheet.Drawing.IShape shape, bool makeTransparent = false)
        {
            return new PictureVisual(width, height, format, (GrapeCity.Spreadsheet.Drawing.Shape)shape, false, compatible, makeTransparent);
        }

        /// <summary>The tables of a grid sheet.</summary>
        internal override Tables GetTables(Worksheet worksheet)
        {
            return new SpreadTables(worksheet);
        }

        /// <summary>A table of a grid sheet (the worksheet table with the grid's view of it).</summary>
        internal override Table GetTable()
        {
            return new TableHandle();
        }

        internal override Table GetTable(string name, int row1, int column1, int row2, int column2, bool hasHeader, bool hasTotal)
        {
            return new TableHandle(name, row1, column1, row2, column2, hasHeader, hasTotal);
        }

        /// <summary>A sort of a sheet (or of a table or filter that owns one).</summary>
        internal Sort GetSort(Worksheet worksheet)
        {
            return new Sort(worksheet, worksheet);
        }

        /// <summary>A sort owned by a table or a filter, on the owner's sheet; a sheet's own sort is a plain range sort.</summary>
        internal Sort GetSort(ISortOwner owner)
        {
            if (owner is Worksheet worksheet)
                return GetSort(worksheet);
            Worksheet sheet = owner is Table table ? (Worksheet)table.Worksheet : owner is GrapeCity.Spreadsheet.AutoFilter filter ? filter.Worksheet : null;
            return new Sort(sheet, owner);
        }
    }
}
