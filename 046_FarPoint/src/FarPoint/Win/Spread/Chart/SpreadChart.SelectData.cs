using System.Collections.Generic;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>The data ranges chosen in the select-data dialog, applied to the series of the chart.</summary>
    public partial class SpreadChart
    {
        /// <summary>The series whose data range was edited in the select-data dialog, waiting to be applied; null when none.</summary>
        internal List<ChartSelectDataSource.SeriesSelection> PendingDataSelections { get; set; }

        /// <summary>
        /// Applies the data ranges chosen in the select-data dialog: each edited series gets its data
        /// source again with the new range as its first values field (an empty range removes that field).
        /// </summary>
        internal void ApplyDataSource()
        {
            List<ChartSelectDataSource.SeriesSelection> selections = this.PendingDataSelections;
            this.PendingDataSelections = null;
            if (selections == null)
            {
                return;
            }
            SpreadChartExtension extension = SpreadChartExtension.Instance;
            RalraNo spread = this.GetOwnerSpread();
            foreach (ChartSelectDataSource.SeriesSelection selection in selections)
            {
                Series series = selection.Series;
                SeriesDataSource dataSource = extension.CreateSeriesDataSource(series, this) ?? new SeriesDataSource();
                if (dataSource.Data.Count > 0)
                {
                    dataSource.Data._RemoveAt(0);
                }
                if (!string.IsNullOrEmpty(selection.DataFormula))
                {
                    dataSource.InsertData(0, new SeriesDataField(spread, dataSource.GetAvailableDataFieldName(), selection.DataFormula, SegmentDataType.Number));
                }
                extension.AssignDataSource(series, dataSource);
            }
        }
    }
}
