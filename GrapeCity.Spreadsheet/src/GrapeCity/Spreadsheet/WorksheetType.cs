namespace GrapeCity.Spreadsheet
{
    /// <summary>The kind of a sheet (the numbers are the ones the grid casts: 4 a chart sheet, 5 a host's own sheet).</summary>
    public enum WorksheetType
    {
        Worksheet = 0,
        /// <summary>An Excel 4 macro sheet.</summary>
        Macro = 1,
        /// <summary>An Excel 4 international macro sheet.</summary>
        Excel4IntlMacroSheet = 2,
        ChartSheet = 4,
        /// <summary>A sheet a host keeps for itself (hidden, after the others).</summary>
        Custom = 5,
    }
}
