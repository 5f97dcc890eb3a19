/*
 * Adds a single setter that passes one SeriesCache per call, together with a numberSeries count.
 */
namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface JalneFenChartReader9 : JalneFenChartReader8
    {
        bool ExcelSetSeries(short sheet, int chartIndex, bool isBiff, SeriesCache series, int numberSeries);
    }
}
