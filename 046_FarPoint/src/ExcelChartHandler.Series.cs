using FarPoint.Excel;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;

internal partial class ExcelChartHandler
{
    /// <summary>
    /// Older entry point of the series import: the series is taken as the first one written.
    /// </summary>
    public bool ExcelSetSeires(short sheetIndex, int chartIndex, bool is3DPlotArea, SeriesCache series)
    {
        return ExcelSetSeries(sheetIndex, chartIndex, is3DPlotArea, series, 1);
    }

    /// <summary>
    /// Adds one imported series to the chart at chartIndex. Returns true only when the series was
    /// added; a missing chart or cache returns false with nothing changed. A series type the
    /// grid cannot show is reported through the import warnings.
    /// </summary>
    public bool ExcelSetSeries(short sheetIndex, int chartIndex, bool is3DPlotArea, SeriesCache series, int numberSeries)
    {
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart == null || series == null)
        {
            return false;
        }
        SheetView sheet = this.GetSheetView(sheetIndex);
        // Read back by ExcelSetShowHiddenData once the series are in.
        this.seriesType = series.SeriesType;
        if (string.IsNullOrEmpty(series.SeriesName))
        {
            // Series without a name get Excel's "Series<n>" (n one-based) and are marked as named
            // automatically.
            series.SeriesName = "Series" + (series.SeriesIndex + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
            series.IsAutoSeries = true;
        }
        else
        {
            series.IsAutoSeries = false;
        }

        bool added = false;
        switch (series.SeriesType)
        {
            case SeriesType.Waterfall:
                added = this.TryAddWaterfallSeries(sheetIndex, sheet, chart, is3DPlotArea, series);
                break;
            case SeriesType.BoxAndWhisker:
                added = this.TryAddBoxWhiskerSeriesSingle(sheetIndex, sheet, chart, is3DPlotArea, series, numberSeries);
                break;
            case SeriesType.ClusteredBoxWhisker:
                added = this.TryAddBoxWhiskerSeries(sheetIndex, sheet, chart, is3DPlotArea, series, numberSeries);
                break;
            case SeriesType.Surface:
            case SeriesType.SurfaceWireFrame:
                // Surface series are dropped without a warning.
                break;
            default:
                this.AddImportChartWaring(series.SeriesType == SeriesType.VOHLCStock, chart.Name, sheetIndex, chartIndex);
                break;
        }
        if (added)
        {
            this.seriesIndex++;
        }
        return added;
    }

    /// <summary>
    /// Called once the series of an imported chart are in: a series the user adds later is made
    /// like the chart's first imported series. False when the chart is missing or has no series.
    /// </summary>
    public bool ChangedSeriesTypeInSpreadChart(short sheetIndex, int chartIndex)
    {
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart == null)
        {
            return false;
        }
        foreach (FarPoint.Win.Chart.Series series in SpreadChartExtension.Instance.GetAllSeries(chart.Model))
        {
            chart.SetLastModifiedSeries(series);
            return true;
        }
        return false;
    }
}
