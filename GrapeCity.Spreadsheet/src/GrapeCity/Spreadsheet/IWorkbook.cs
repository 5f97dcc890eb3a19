using GrapeCity.Core;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Slicers;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A workbook as programs use it.</summary>
    public interface IWorkbook
    {
        string Name { get; set; }

        IWorksheet ActiveSheet { get; }

        IWorksheets Worksheets { get; }

        ISheets Sheets { get; }

        INames Names { get; }

        IStyles Styles { get; }

        ITableStyles TableStyles { get; }

        IPivotCaches PivotCaches { get; }

        ISlicerCaches SlicerCaches { get; }

        WorkbookSet WorkbookSet { get; }

        IColorPalette Colors { get; }

        Theme Theme { get; }

        bool Date1904 { get; set; }

        /// <summary>The file the workbook was opened from or saved to, or null.</summary>
        string FullName { get; }

        /// <summary>The folder of <see cref="FullName"/>.</summary>
        string Path { get; }

        WorkbookFeatures Features { get; }

        bool ProtectStructure { get; }

        DocumentProperties BuiltinDocumentProperties { get; }

        IDocumentProperties CustomDocumentProperties { get; }

        /// <summary>The files the formulas of the workbook refer to.</summary>
        string[] LinkSources { get; }

        /// <summary>The chart of the active chart sheet or selected chart, or null.</summary>
        IChart ActiveChart { get; }

        void ApplyTheme(Theme theme);

        void Calculate();
    }
}
