using System;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Provides the data for the SeriesExpanded event of a chart: the handler may give the series
    /// to use as a template for the new series, and whether it is appended when a series exists.
    /// </summary>
    public class ExpandSeriesEventArgs : EventArgs
    {
        /// <summary>Gets or sets the series the new series is made from, or null for the default.</summary>
        public FarPoint.Win.Chart.Series Series { get; set; }

        /// <summary>Gets or sets whether the new series is appended even when the chart has series already.</summary>
        public bool AppendOnExist { get; set; }
    }
}
