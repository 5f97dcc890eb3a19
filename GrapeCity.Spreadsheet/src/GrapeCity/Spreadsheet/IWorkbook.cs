using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A workbook as programs use it.</summary>
    public interface IWorkbook
    {
        string Name { get; set; }

        IWorksheet ActiveSheet { get; }

        IWorksheets Worksheets { get; }

        INames Names { get; }

        IStyles Styles { get; }

        ITableStyles TableStyles { get; }

        IPivotCaches PivotCaches { get; }

        WorkbookSet WorkbookSet { get; }

        void Calculate();
    }
}
