namespace FarPoint.Excel
{
    /// <summary>
    /// Optional side of a chart host that keeps the name a chart was given at design time, read
    /// from and written to the file beside the chart's own name.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface JalneFenChartDesingTime
    {
        string ExcelGetChartDesignName(short sheetIndex, int chartIndex);

        void ExcelSetChartDesignrName(short sheetIndex, int chartIndex, string designName);
    }
}
