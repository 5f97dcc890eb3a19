namespace FarPoint.Excel
{
    /// <summary>
    /// The kind of workbook file that was opened.
    /// </summary>
    public enum ExcelWorkbookType
    {
        /// <summary>Not a workbook, or not yet known.</summary>
        None = 0,
        /// <summary>A BIFF8 (.xls) compound file.</summary>
        BIFF = 1,
        /// <summary>An Office Open XML (.xlsx) package.</summary>
        OOXML = 2,
        /// <summary>An .xlsx package read by the optimized single-sheet load, which takes each value back from the host.</summary>
        SingleSheetEntity = 3,
    }
}
