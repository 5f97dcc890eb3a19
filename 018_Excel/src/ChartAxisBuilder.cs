using System.Collections.Generic;
using System.Xml;
using FarPoint.Excel;
using EntityClassLibrary = FarPoint.Excel.EntityClassLibrary;

/// <summary>
/// ChartAxisBuilder builds the chart parts used when exporting Excel chart sheets and charts.
/// </summary>
internal partial class ChartAxisBuilder
{
    #region Static

    public const float EmuPerPoint = 12700f;
    public const int PositionScale = 1000;
    public const int PrimaryShapeId = 93104768;
    public const int SecondaryShapeId = 93114768;
    public const int ChartIdOffset = 93124768;
    private const short DefaultLayoutScale = 100;
    public static string DefaultTitleText;
    public static string DefaultTitleFormula;
    public static string DefaultTitleText2;

    /// <summary>
    /// Builds the classic chart space for a chart sheet or an embedded chart. Returns null when
    /// there is no writer or no chart writer, so callers must skip the chart part in that case.
    /// </summary>
    public static EntityClassLibrary.DrawingML.CT_ChartSpace BuildChartSpace(JalneFenWrite writer, short sheetIndex, int chartIndex, ExcelSaveFlags flags)
    {
        if (writer == null || writer.ExcelChartWriter == null)
            return null;

        try
        {
            // supportedProduct is a static field shared by the helpers called below; the finally
            // block clears it even when a helper throws, so a later export never sees this writer.
            supportedProduct = writer as ISupportedProduct;

            var chartSpace = new EntityClassLibrary.DrawingML.CT_ChartSpace();
            chartSpace.lang = new EntityClassLibrary.DrawingML.CT_TextLanguageID();
            // The chart language follows the culture of the exporting thread, not the workbook, so
            // the same workbook saved under another culture gets a different lang value.
            chartSpace.lang.val = System.Globalization.CultureInfo.CurrentCulture.Name;

            #region MS-Excel compatibility: Native OOXML
            // chart sheet or embedded chart
            var chart = BuildChart(writer, sheetIndex, chartIndex);
            if (chart != null)
            {
                chartSpace.chart = chart;

                // exchangeable style name for chart sheet and embedded charts.
                if ((flags & ExcelSaveFlags.Exchangeable) != 0 &&
                    writer.ExcelChartWriter as JalneFenChartDesingTime != null)
                {
                    var designTime = writer.ExcelChartWriter as JalneFenChartDesingTime;
                    var designName = designTime.ExcelGetChartDesignName(sheetIndex, chartIndex);
                    if (!string.IsNullOrEmpty(designName))
                        chart.DesignName = designName;
                }
            }

            // Enhanced shape engine compatible
            var compatibility = writer as IBackwardCompatibility;
            if (compatibility != null && compatibility.EnhancedShapeEngine == true)
            {
                var chartWriter7 = writer.ExcelChartWriter as JalneFenChartWriter7;
                if (chartWriter7 != null &&
                    (chartWriter7.ExcelGetChartUserShapeCount(sheetIndex, chartIndex) > 0))
                {
                    chartSpace.userShapes = new EntityClassLibrary.DrawingML.CT_RelId();
                    // The user shapes part is referenced by a fixed relationship id, so the
                    // relationship written for the drawing part must use this same id.
                    chartSpace.userShapes.id = "rId3";
                }
            }

            var shapeProperties = BuildShapeProperties(writer, sheetIndex, chartIndex, out var roundedCorners);
            if (shapeProperties != null)
            {
                chartSpace.spPr = shapeProperties;
            }

            // Runs after chartSpace.chart is set but before the rounded-corner default below, so
            // anything it sets on the chart or chart space is already in place. chart may be null
            // here when BuildChart returned nothing.
            ApplyHiddenDataSettings(writer.ExcelChartWriter, sheetIndex, chartIndex, chart);

            // Only fills roundedCorners when nothing set it earlier, so the value from BuildShapeProperties is a
            // fallback and never overwrites an existing setting.
            if (chartSpace.roundedCorners == null)
            {
                chartSpace.roundedCorners = new EntityClassLibrary.DrawingML.CT_Boolean();
                chartSpace.roundedCorners.val = roundedCorners;
            }
            #endregion

            return chartSpace;

        }
        finally
        {
            supportedProduct = null;
        }
    }

    /// <summary>
    /// This function will construct the chart space of an extended chart. It describes the chart
    /// object (which may be a chart sheet or an embedded chart), including:
    /// (1) Chart data
    /// (2) Chart
    /// (3) Shape properties
    /// and applies the chart style.
    /// </summary>
    /// <param name="writer">excel write object</param>
    /// <param name="sheetIndex">chart sheet index</param>
    /// <param name="chartIndex">chart object index (-1 if a chart sheet)</param>
    public static void BuildExChartSpace(JalneFenWrite writer, short sheetIndex, int chartIndex, ref EntityClassLibrary.DrawingEx.CT_ChartSpace chartSpace, ref EntityClassLibrary.DrawingEx.CT_ChartStyle chartStyle, ref EntityClassLibrary.DrawingEx.CT_ColorStyle colorStyle, ExcelSaveFlags flags)
    {
        if (writer == null || writer.ExcelChartWriter == null)
            return;

        try
        {
            supportedProduct = writer as ISupportedProduct;

            // categories
            List<SeriesCache> categories = new List<SeriesCache>();
            // XValues
            List<SeriesCache> xValues = new List<SeriesCache>();

            var chartWriter = writer.ExcelChartWriter;
            if (chartWriter != null)
            {
                // chartInfo is fetched but not used further in this method.
                chartWriter.ExcelGetChartInfo(sheetIndex, chartIndex, out var chartInfo);
                // Fills categories and xValues, which are then passed to both the chart data and
                // the chart builders so they refer to the same series caches.
                chartWriter.ExcelGetSeries(sheetIndex, chartIndex, false, categories, xValues);
            }

            var chartData = BuildChartData(writer, sheetIndex, chartIndex, categories);
            if (chartData != null)
                chartSpace.chartData = chartData;

            // chart
            var chart = BuildExChart(writer, sheetIndex, chartIndex, categories, xValues);
            if (chart != null)
            {
                chartSpace.chart = chart;

                // exchangeable style
                if ((flags & ExcelSaveFlags.Exchangeable) != 0 &&
                    writer.ExcelChartWriter as JalneFenChartDesingTime != null)
                {
                    var extensions = new List<FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Extension>();
                    var designTime = writer.ExcelChartWriter as JalneFenChartDesingTime;
                    var designName = designTime.ExcelGetChartDesignName(sheetIndex, chartIndex);
                    if (!string.IsNullOrEmpty(designName))
                    {
                        // design name
                        var document = new XmlDocument();
                        var designElement = document.CreateElement("Spread", "http://schemas.spreadsheet.example/office/spreadsheet/2018/main");
                        designElement.SetAttribute("DesignName", designName);

                        // Existing extensions are copied first so the design name extension is
                        // appended after them instead of replacing them.
                        if (chart.extLst != null &&
                            chart.extLst.Length > 0)
                        {
                            foreach(var extension in chart.extLst)
                            {
                                extensions.Add(extension);
                            }
                        }
                        var designExtension = new FarPoint.Excel.EntityClassLibrary.DrawingEx.CT_Extension();
                        designExtension.Any = designElement;
                        extensions.Add(designExtension);

                        chart.extLst = extensions.ToArray();
                    }
                }
            }

            var shapeProperties = BuildShapeProperties(writer, sheetIndex, chartIndex, out var roundedCorners);
            if (shapeProperties != null)
                chartSpace.spPr = shapeProperties;

            // Default layout when the chart has no series; otherwise the first series' layout
            // picks the style, e.g. a chart whose first series is a pareto line keeps paretoLine.
            var seriesLayout = FarPoint.Excel.EntityClassLibrary.DrawingEx.ST_SeriesLayout.paretoLine;
            if (chart != null && chart.plotArea != null &&
               chart.plotArea.plotAreaRegion != null &&
               chart.plotArea.plotAreaRegion.series != null && chart.plotArea.plotAreaRegion.series.Length > 0)
               seriesLayout = chart.plotArea.plotAreaRegion.series[0].layoutId;

            // exchangeable style.
            InitBaseChartStyle(chartStyle, seriesLayout);

        }
        finally
        {
            supportedProduct = null;
        }
    }
    #endregion

}
