namespace FarPoint.Excel
{
    /// <summary>
    /// Whether a chart is a sheet of its own or embedded in a worksheet.
    /// </summary>
    public enum ChartSheetType
    {
        EmbeddedChartSheet = 0,
        ChartSheet = 1,
    }
}
