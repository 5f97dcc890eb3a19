using System.ComponentModel;
using FarPoint.Win.Spread.Chart;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        /// <summary>
        /// Shows the range outlines of a chart on this view: those of the selected series when a
        /// series of the chart is selected, otherwise the combined data, category and series name
        /// ranges of the whole chart. An indicator shown before is hidden first.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void ShowChartIndicator(SpreadChart spreadChart)
        {
            HideChartIndicator();
            if (spreadChart == null)
                return;

            chart = spreadChart;
            IIndicatorProvider provider;
            FarPoint.Win.Chart.Series series = spreadChart.SelectedObject as FarPoint.Win.Chart.Series;
            if (series != null)
            {
                indicatorSource = new SeriesHolder(series);
                provider = new SeriesIndicatorAdapter(series);
            }
            else
            {
                provider = new ChartIndicatorAdapter(spreadChart);
            }
            ActiveIndicator = provider.CreateIndicator();
            if (ActiveIndicator == null)
            {
                // A series without ranges on a sheet gives no indicator: nothing is outlined.
                chart = null;
                indicatorSource = null;
                return;
            }
            chartContext = provider;
            InvalidateChartRanges(true, true, true);
            spreadControl.RaiseChartIndicatorActivated();
        }
    }
}
