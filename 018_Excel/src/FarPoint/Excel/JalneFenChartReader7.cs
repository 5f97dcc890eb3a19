/*
 * Adds chart removal, a series index reset that takes no sheet or chart, and manual-layout and
 * overlay flags for the plot area and the title.
 */
namespace FarPoint.Excel
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface JalneFenChartReader7 : JalneFenChartReader4
    {
        void ExcelRemoveChart(short sheet, int chartIndex);

        void ExcelResetSeriesIndex();

        bool ExcelSetChartPlotAreaManualLayout(short sheet, int chartIndex, bool isManualLayout);

        bool ExcelSetChartTitleOverlay(short sheet, int chartIndex, bool isOverlay);
    }
}
