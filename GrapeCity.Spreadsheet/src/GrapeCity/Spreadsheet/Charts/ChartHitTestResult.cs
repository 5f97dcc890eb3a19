namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// A part of a chart the user hit or selected: a series (or one of its points), its data labels, its series
    /// lines, or the legend (or one of its entries).
    /// </summary>
    public class ChartHitTestResult
    {
        public ChartHitTestResult(ChartObject chart, ChartHitTestType type, object series, int index)
        {
            Chart = chart;
            Type = type;
            Series = series;
            Index = index;
        }

        public ChartObject Chart { get; }

        public ChartHitTestType Type { get; }

        /// <summary>The series the part belongs to (null for the legend).</summary>
        public object Series { get; }

        /// <summary>The point or legend entry hit, or -1 for the whole part.</summary>
        public int Index { get; }

        /// <summary>The part selected in the chart of a frame (or the chart itself), or null.</summary>
        public static ChartHitTestResult FromElement(Drawing.Shape element) => FromElement(((element as Drawing.GraphicFrame)?.GraphicObject) as ChartObject);

        public static ChartHitTestResult FromElement(ChartObject chart) => chart?.SelectedElement;

        /// <summary>The whole series of this part.</summary>
        public ChartHitTestResult CreateSeriesHitTest() => new ChartHitTestResult(Chart, ChartHitTestType.Series, Series, -1);

        /// <summary>All the data labels of this part's series.</summary>
        public ChartHitTestResult CreateDataLabelHitTest() => new ChartHitTestResult(Chart, ChartHitTestType.DataLabel, Series, -1);

        public ChartHitTestResult CreateSeriesLinesHitTest() => new ChartHitTestResult(Chart, ChartHitTestType.SeriesLines, Series, -1);

        /// <summary>The whole legend.</summary>
        public ChartHitTestResult CreateLegendHitTest() => new ChartHitTestResult(Chart, ChartHitTestType.Legend, null, -1);
    }
}
