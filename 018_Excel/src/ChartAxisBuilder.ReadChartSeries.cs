/*
 * Reads chart series and plot-area types from parsed chart XML into SeriesCache lists and axis-id
 * maps for a JalneFenChartReader. ReadChartSeries walks every chart element of a plot area. It
 * gathers axis ids into the primary and secondary maps for the requested plot-area type, then
 * hands each element through ReadSeries and ReadSeriesByChartType to a builder for that chart
 * type, numbering series continuously across charts with a running offset. ReadChartSpaceSeries
 * does the same for an extended chart space, whose series sit in one plot-area region.
 * GetPlotAreaType classifies each element, and GetPlotAreaTypes, GetExPlotAreaTypes and
 * AddPlotAreaType build a duplicate-free list from it.
 */
using System.Collections.Generic;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingEx;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using DrawingEx = FarPoint.Excel.EntityClassLibrary.DrawingEx;
using DrawingML = FarPoint.Excel.EntityClassLibrary.DrawingML;
using CT_ShapeProperties = FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ShapeProperties;

internal partial class ChartAxisBuilder
{
    /// <summary>
    /// Moves a leading pie entry to the end of the list, so another plot-area type comes first. For
    /// example [PiePlotArea, YPlotArea] becomes [YPlotArea, PiePlotArea]. A pie entry anywhere else
    /// is left where it is, and a list with zero or one entries is never changed.
    /// </summary>
    private static void MovePieToEnd(List<PlotAreaType> plotAreaTypes)
    {
        // The Count > 1 test keeps a list holding only a pie as it is, because moving its only
        // entry would change nothing.
        if (plotAreaTypes != null && plotAreaTypes.Count > 1 && plotAreaTypes[0] == PlotAreaType.PiePlotArea)
        {
            plotAreaTypes.RemoveAt(0);
            plotAreaTypes.Add(PlotAreaType.PiePlotArea);
        }
    }

    /// <summary>
    /// Builds a Pattern from the plot area's shape properties and sends its border, shadow flag and
    /// fill to the reader for the given sheet and chart. Nothing is sent when shapeProperties is
    /// null or no pattern is produced.
    /// </summary>
    private static void ApplyPlotAreaStyle(JalneFenChartReader reader, short sheetIndex, int chartIndex, CT_OfficeStyleSheet styleSheet, CT_ShapeProperties shapeProperties, bool noDefaultFill = false)
    {
        if (shapeProperties != null)
        {
            Pattern pattern;
            BuildShapePattern(shapeProperties, styleSheet, out pattern, false, null, noDefaultFill);
            if (pattern != null)
            {
                reader.ExcelSetPlotAreaBorder(sheetIndex, chartIndex, pattern.Border, pattern.ShowShadow);
                // When the shape properties give no fill, the plot area gets a white fill. Passing
                // noDefaultFill = true skips this, so ExcelSetPlotAreaArea may then receive a null
                // fill.
                if (!noDefaultFill && pattern.Fill == null)
                {
                    pattern.Fill = new FillInfo(System.Drawing.Color.White);
                }
                reader.ExcelSetPlotAreaArea(sheetIndex, chartIndex, pattern.Fill);
            }
        }
    }

    /// <summary>
    /// Reads the series of every chart element in charts into one list and fills the axis-id maps
    /// for plotAreaType. Axis ids come only from elements whose own plot-area type equals
    /// plotAreaType. Series, however, are read from all elements, whatever their type. The
    /// isColumn, is3D and seriesType outputs are first set to their defaults and then taken from
    /// the loop.
    /// </summary>
    private static void ReadChartSeries(JalneFenChartReader reader, object[] charts, CT_OfficeStyleSheet styleSheet, short sheetIndex, int chartIndex, Dictionary<PlotAreaType, List<uint>> primaryAxisIds, Dictionary<PlotAreaType, List<uint>> secondaryAxisIds, PlotAreaType plotAreaType, out bool isColumn, out bool is3D, out SeriesType seriesType, out List<SeriesCache> seriesCaches)
    {
        seriesCaches = new List<SeriesCache>();

        isColumn = true;
        is3D = false;
        seriesType = SeriesType.None;

        // There are separate id lists for the Y (also used for XYZ), XY and radar plot areas. The
        // same list objects are reused for every chart in the loop and are stored by reference in
        // the maps.
        List<uint> yPrimaryIds = new List<uint>();
        List<uint> ySecondaryIds = new List<uint>();
        List<uint> xyPrimaryIds = new List<uint>();
        List<uint> xySecondaryIds = new List<uint>();
        List<uint> radarPrimaryIds = new List<uint>();
        List<uint> radarSecondaryIds = new List<uint>();

        // seriesOffset is the running count of series already read. It makes SeriesIndex
        // continuous across charts. For example, if the first chart yields 3 series (indexes 0 to
        // 2), the second chart's series start at index 3.
        int seriesOffset = 0;
        // typeIndex counts chart elements, not series. It goes up for every element, including
        // ones that produce no series.
        short typeIndex = 0;

        // allPie stays true only while every chart read so far reports SeriesType.Pie. Any chart
        // whose seriesType is anything else clears it, including None for line or area charts.
        bool allPie = true;
        bool firstLineDirection = true;
        bool lineFound = false;

        foreach (object chart in charts)
        {
            PlotAreaType chartAreaType = GetPlotAreaType(chart);

            // The Y and XYZ plot areas share the yPrimaryIds and ySecondaryIds lists.
            if (plotAreaType == PlotAreaType.YPlotArea || plotAreaType == PlotAreaType.XYZPlotArea)
            {
                if (chartAreaType == plotAreaType)
                {
                    CollectSeriesIds(chart, plotAreaType, primaryAxisIds, secondaryAxisIds, yPrimaryIds, ySecondaryIds);
                }
            }
            // This test is a separate if, not an else-if on the Y branch. Only one of the two
            // branches can match a given plotAreaType.
            if (plotAreaType == PlotAreaType.XYPlotArea)
            {
                if (chartAreaType == plotAreaType)
                {
                    CollectSeriesIds(chart, plotAreaType, primaryAxisIds, secondaryAxisIds, xyPrimaryIds, xySecondaryIds);
                }
            }
            else if (plotAreaType == PlotAreaType.RadarPlotArea)
            {
                if (chartAreaType == plotAreaType)
                {
                    CollectSeriesIds(chart, plotAreaType, primaryAxisIds, secondaryAxisIds, radarPrimaryIds, radarSecondaryIds);
                }
            }

            List<FarPoint.Excel.SeriesCache> chartSeries;
            // The reader is passed on with the "as" operator, which gives null when the reader is
            // not a JalneFenChart. Each call overwrites isColumn, is3D and seriesType, so after
            // the loop they describe the last chart element unless changed again below.
            ReadSeries(reader as JalneFenChart, chart, styleSheet, seriesOffset, out chartSeries, out isColumn, out is3D, out seriesType);

            if (seriesType != SeriesType.Pie)
            {
                allPie = false;
            }

            if (chartSeries != null && chartSeries.Count > 0)
            {
                // Only the first series of each chart is stamped with the chart's type index. For
                // example, charts yielding 2, 0 and 1 series stamp type indexes 0 and 2, on the
                // series at positions 0 and 2.
                chartSeries[0].SeriesTypeIndex = typeIndex;
                seriesCaches.AddRange(chartSeries.ToArray());
                seriesOffset += chartSeries.Count;
            }

            // Records the direction of the first chart that reports SeriesType.Bar. A bar element
            // without a barDir reports None and is passed over here.
            if (seriesType == SeriesType.Bar && lineFound == false)
            {
                firstLineDirection = isColumn;
                lineFound = true;
            }

            typeIndex++;
        }

        // Only the first chart that reports SeriesType.Bar decides the returned direction. If no
        // chart does, isColumn is returned as true, even when the last chart was a horizontal bar.
        // is3D and seriesType are left as the last chart in the array set them.
        isColumn = firstLineDirection;
        // A default chart title is taken from the first series' name in two cases: there is
        // exactly one series in total, or every chart was a pie. In the pie case a single pie with
        // several series still qualifies. The first series must also have its name specified.
        if (seriesCaches != null && seriesCaches.Count > 0 && (seriesCaches.Count == 1 || allPie) && seriesCaches[0].SeriesNameSpecified)
        {
            // DefaultTitleText and DefaultTitleFormula are class-level members, so this overwrites
            // any values set by an earlier call.
            DefaultTitleText = seriesCaches[0].SeriesName;
            DefaultTitleFormula = seriesCaches[0].SeriesNameFormula;
        }
    }

    /// <summary>
    /// Reads the series of an extended chart space, which keeps all its series in one plot-area
    /// region and its data in chartSpace.chartData. The method returns at once, with an empty list
    /// and the default outputs, when the region has no series. Axis ids are collected only for the
    /// Y and XYZ plot areas.
    /// </summary>
    private static void ReadChartSpaceSeries(JalneFenChartReader reader, DrawingEx.CT_ChartSpace chartSpace, CT_OfficeStyleSheet styleSheet, short sheetIndex, int chartIndex, Dictionary<PlotAreaType, List<uint>> primaryAxisIds, Dictionary<PlotAreaType, List<uint>> secondaryAxisIds, PlotAreaType plotAreaType, out bool isColumn, out bool is3D, out SeriesType seriesType, out List<SeriesCache> seriesCaches, CT_ChartStyle chartStyle, CT_ColorStyle colorStyle)
    {
        seriesCaches = new List<SeriesCache>();

        isColumn = true;
        is3D = false;
        seriesType = SeriesType.None;

        List<uint> primaryIds = new List<uint>();
        List<uint> secondaryIds = new List<uint>();

        int seriesOffset = 0;
        short typeIndex = 0;

        // This dereferences chart, plotArea and plotAreaRegion without null checks, so the caller
        // must supply a chart space where all three exist.
        CT_PlotAreaRegion region = chartSpace.chart.plotArea.plotAreaRegion;
        CT_ChartData chartData = chartSpace.chartData;

        DrawingEx.CT_Series[] series = region.series;
        if (series == null || series.Length == 0)
        {
            return;
        }
        // The plot-area type of the first series decides whether ids are collected from every
        // series. The type of each later series is not checked.
        PlotAreaType firstAreaType = GetPlotAreaType(series[0]);

        foreach (object item in series)
        {
            if (plotAreaType == PlotAreaType.YPlotArea || plotAreaType == PlotAreaType.XYZPlotArea)
            {
                if (firstAreaType == plotAreaType)
                {
                    CollectSeriesIds(item, plotAreaType, primaryAxisIds, secondaryAxisIds, primaryIds, secondaryIds);
                }
            }
        }

        List<FarPoint.Excel.SeriesCache> regionSeries;
        // The whole region is built in one call. seriesOffset is still 0 here, so the region's
        // series are numbered from the start. is3D keeps its default false because this call does
        // not set it.
        BuildChartExSeries(reader as JalneFenChart, region, chartData, styleSheet, seriesOffset, out regionSeries, out seriesType, out isColumn, chartStyle, colorStyle);

        if (regionSeries != null && regionSeries.Count > 0)
        {
            // As in ReadChartSeries, only the first series carries the type index, which is always
            // 0 here.
            regionSeries[0].SeriesTypeIndex = typeIndex;
            seriesCaches.AddRange(regionSeries.ToArray());
            seriesOffset += regionSeries.Count;
        }

        typeIndex++;
    }

    /// <summary>
    /// Returns the distinct plot-area types of a standard plot area's chart elements, in order of
    /// first appearance. It returns null when the plot area or its Items is null, and it can return
    /// an empty list when every item maps to EmptyPlotArea.
    /// </summary>
    private static List<PlotAreaType> GetPlotAreaTypes(DrawingML.CT_PlotArea plotArea)
    {
        List<PlotAreaType> types = null;

        if (plotArea != null && plotArea.Items != null)
        {
            types = new List<FarPoint.Excel.PlotAreaType>();

            foreach (object item in plotArea.Items)
            {
                AddPlotAreaType(types, item);
            }
        }

        return types;
    }

    /// <summary>
    /// Returns the distinct plot-area types of an extended plot area's series. It returns null when
    /// the plot area or its region is null.
    /// </summary>
    private static List<PlotAreaType> GetExPlotAreaTypes(DrawingEx.CT_PlotArea plotArea)
    {
        List<PlotAreaType> types = null;

        if (plotArea != null && plotArea.plotAreaRegion != null)
        {
            types = new List<FarPoint.Excel.PlotAreaType>();

            if (plotArea.plotAreaRegion.series != null)
            {
                foreach (DrawingEx.CT_Series item in plotArea.plotAreaRegion.series)
                {
                    AddPlotAreaType(types, item);
                }
            }
            else
            {
                // A region with no series array gives the list [EmptyPlotArea]. AddPlotAreaType
                // never adds EmptyPlotArea, so this branch is the only way the value can appear in
                // a returned list. A series array whose layouts are all unrecognised gives an
                // empty list instead.
                types.Add(PlotAreaType.EmptyPlotArea);
            }
        }

        return types;
    }

    /// <summary>
    /// Adds the chart type represented by the object to the list of PlotAreaType passed in
    /// </summary>
    /// <param name="types">A list of chart types from either general chart plot area or extended chart plot area.</param>
    /// <param name="chart">A chart object in the form of an CT_BarChart, CT_Pie3DChart, CT_LineChart, etc.</param>
    private static void AddPlotAreaType(List<PlotAreaType> types, object chart)
    {
        PlotAreaType areaType = GetPlotAreaType(chart);

        // Each type is kept at most once, in first-seen order. EmptyPlotArea is left out, so
        // surface, of-pie and null items add nothing.
        if (types.Contains(areaType) == false && areaType != PlotAreaType.EmptyPlotArea)
        {
            types.Add(areaType);
        }
    }

    /// <summary>
    /// Classifies a chart element or an extended series by plot area, and the order of the tests
    /// matters. Pie, doughnut, radar and XY (bubble, scatter) types are matched first. Surface and
    /// of-pie charts map to EmptyPlotArea. Every other non-null standard chart element, such as
    /// bar, line, area or stock, falls to the final branch and becomes YPlotArea.
    /// </summary>
    private static PlotAreaType GetPlotAreaType(object chart)
    {
        if (chart is CT_PieChart || chart is CT_Pie3DChart)
        {
            return PlotAreaType.PiePlotArea;
        }
        else if (chart is CT_DoughnutChart)
        {
            return PlotAreaType.DoughnutPlotArea;
        }
        else if (chart is CT_RadarChart)
        {
            return PlotAreaType.RadarPlotArea;
        }
        else if (chart is CT_BubbleChart || chart is CT_ScatterChart)
        {
            return PlotAreaType.XYPlotArea;
        }
        else if (chart is CT_Surface3DChart || chart is CT_SurfaceChart || chart is CT_OfPieChart)
        {
            return PlotAreaType.EmptyPlotArea;
        }
        else if (chart is DrawingEx.CT_Series)
        {
            // An extended series is classified by its layoutId. Clustered column, Pareto line,
            // waterfall, funnel and box-whisker count as YPlotArea. A layout not listed here falls
            // through to EmptyPlotArea.
            ST_SeriesLayout layout = (chart as DrawingEx.CT_Series).layoutId;

            if (layout == ST_SeriesLayout.clusteredColumn || layout == ST_SeriesLayout.paretoLine || layout == ST_SeriesLayout.waterfall || layout == ST_SeriesLayout.funnel || layout == ST_SeriesLayout.boxWhisker)
            {
                return PlotAreaType.YPlotArea;
            }
            else if (layout == ST_SeriesLayout.sunburst)
            {
                return PlotAreaType.SunburstPlotArea;
            }
            else if (layout == ST_SeriesLayout.treemap)
            {
                return PlotAreaType.TreemapPlotArea;
            }
        }
        else if (chart != null)
        {
            return PlotAreaType.YPlotArea;
        }

        return PlotAreaType.EmptyPlotArea;
    }

    /// <summary>
    /// Reads the axis ids of a chart element that has them, splits them into primary and secondary
    /// lists, and stores both lists in the maps under plotAreaType. Pie, 3D pie, doughnut and
    /// of-pie elements match no branch, so they leave the maps and lists unchanged.
    /// </summary>
    private static void CollectSeriesIds(object chart, PlotAreaType plotAreaType, Dictionary<PlotAreaType, List<uint>> primaryAxisIds, Dictionary<PlotAreaType, List<uint>> secondaryAxisIds, List<uint> primaryIds, List<uint> secondaryIds)
    {
        if (chart is CT_BarChart)
        {
            CT_BarChart barChart = chart as CT_BarChart;
            CollectUnsignedIds(barChart.axId, primaryIds, secondaryIds);
            StoreSeriesIds(plotAreaType, primaryIds, primaryAxisIds);
            StoreSeriesIds(plotAreaType, secondaryIds, secondaryAxisIds);
        }
        else if (chart is CT_Bar3DChart)
        {
            CT_Bar3DChart bar3DChart = chart as CT_Bar3DChart;
            CollectUnsignedIds(bar3DChart.axId, primaryIds, secondaryIds);
            StoreSeriesIds(plotAreaType, primaryIds, primaryAxisIds);
            StoreSeriesIds(plotAreaType, secondaryIds, secondaryAxisIds);
        }
        else if (chart is CT_LineChart)
        {
            CT_LineChart lineChart = chart as CT_LineChart;
            CollectUnsignedIds(lineChart.axId, primaryIds, secondaryIds);
            StoreSeriesIds(plotAreaType, primaryIds, primaryAxisIds);
            StoreSeriesIds(plotAreaType, secondaryIds, secondaryAxisIds);
        }
        else if (chart is CT_Line3DChart)
        {
            CT_Line3DChart line3DChart = chart as CT_Line3DChart;
            CollectUnsignedIds(line3DChart.axId, primaryIds, secondaryIds);
            StoreSeriesIds(plotAreaType, primaryIds, primaryAxisIds);
            StoreSeriesIds(plotAreaType, secondaryIds, secondaryAxisIds);
        }
        else if (chart is CT_AreaChart)
        {
            CT_AreaChart areaChart = chart as CT_AreaChart;
            CollectUnsignedIds(areaChart.axId, primaryIds, secondaryIds);
            StoreSeriesIds(plotAreaType, primaryIds, primaryAxisIds);
            StoreSeriesIds(plotAreaType, secondaryIds, secondaryAxisIds);
        }
        else if (chart is CT_Area3DChart)
        {
            CT_Area3DChart area3DChart = chart as CT_Area3DChart;
            CollectUnsignedIds(area3DChart.axId, primaryIds, secondaryIds);
            StoreSeriesIds(plotAreaType, primaryIds, primaryAxisIds);
            StoreSeriesIds(plotAreaType, secondaryIds, secondaryAxisIds);
        }
        else if (chart is CT_ScatterChart)
        {
            CT_ScatterChart scatterChart = chart as CT_ScatterChart;
            CollectUnsignedIds(scatterChart.axId, primaryIds, secondaryIds);
            StoreSeriesIds(plotAreaType, primaryIds, primaryAxisIds);
            StoreSeriesIds(plotAreaType, secondaryIds, secondaryAxisIds);
        }
        else if (chart is CT_StockChart)
        {
            CT_StockChart stockChart = chart as CT_StockChart;
            CollectUnsignedIds(stockChart.axId, primaryIds, secondaryIds);
            StoreSeriesIds(plotAreaType, primaryIds, primaryAxisIds);
            StoreSeriesIds(plotAreaType, secondaryIds, secondaryAxisIds);
        }
        else if (chart is CT_SurfaceChart)
        {
            CT_SurfaceChart surfaceChart = chart as CT_SurfaceChart;
            CollectUnsignedIds(surfaceChart.axId, primaryIds, secondaryIds);
            StoreSeriesIds(plotAreaType, primaryIds, primaryAxisIds);
            StoreSeriesIds(plotAreaType, secondaryIds, secondaryAxisIds);
        }
        else if (chart is CT_Surface3DChart)
        {
            CT_Surface3DChart surface3DChart = chart as CT_Surface3DChart;
            CollectUnsignedIds(surface3DChart.axId, primaryIds, secondaryIds);
            StoreSeriesIds(plotAreaType, primaryIds, primaryAxisIds);
            StoreSeriesIds(plotAreaType, secondaryIds, secondaryAxisIds);
        }
        else if (chart is CT_BubbleChart)
        {
            CT_BubbleChart bubbleChart = chart as CT_BubbleChart;
            CollectUnsignedIds(bubbleChart.axId, primaryIds, secondaryIds);
            StoreSeriesIds(plotAreaType, primaryIds, primaryAxisIds);
            StoreSeriesIds(plotAreaType, secondaryIds, secondaryAxisIds);
        }
        else if (chart is CT_RadarChart)
        {
            CT_RadarChart radarChart = chart as CT_RadarChart;
            CollectUnsignedIds(radarChart.axId, primaryIds, secondaryIds);
            StoreSeriesIds(plotAreaType, primaryIds, primaryAxisIds);
            StoreSeriesIds(plotAreaType, secondaryIds, secondaryAxisIds);
        }
        else if (chart is DrawingEx.CT_Series)
        {
            DrawingEx.CT_Series series = chart as DrawingEx.CT_Series;
            // An extended series stores its ids in axisId rather than axId, so it uses
            // CollectExUnsignedIds.
            CollectExUnsignedIds(series.axisId, primaryIds, secondaryIds);
            StoreSeriesIds(plotAreaType, primaryIds, primaryAxisIds);
            StoreSeriesIds(plotAreaType, secondaryIds, secondaryAxisIds);
        }
    }

    /// <summary>
    /// Sends a chart element to the series builder for its type and reports its direction, 3D flag
    /// and series type. seriesType is set only for bar charts that have a barDir and for pies;
    /// every other type returns None. An element of no listed type leaves seriesCaches null.
    /// </summary>
    private static void ReadSeriesByChartType(JalneFenChart chart, object chartItem, CT_OfficeStyleSheet styleSheet, int seriesOffset, out List<FarPoint.Excel.SeriesCache> seriesCaches, out bool isColumn, out bool is3D, out SeriesType seriesType, object context)
    {
        isColumn = true;
        is3D = false;
        seriesType = SeriesType.None;
        seriesCaches = null;

        if (chartItem is CT_BarChart)
        {
            CT_BarChart barChart = chartItem as CT_BarChart;
            if (barChart.barDir != null)
            {
                // isColumn is true only for a barDir of col. A bar chart without barDir keeps
                // isColumn true and seriesType None.
                isColumn = barChart.barDir.val == ST_BarDir.col;
                seriesType = SeriesType.Bar;
            }
            ReadBarSeries(chart, barChart, styleSheet, seriesOffset, out seriesCaches);
        }
        else if (chartItem is CT_Bar3DChart)
        {
            is3D = true;
            CT_Bar3DChart bar3DChart = chartItem as CT_Bar3DChart;
            if (bar3DChart.barDir != null)
            {
                isColumn = bar3DChart.barDir.val == ST_BarDir.col;
                seriesType = SeriesType.Bar;
            }
            ReadBar3DSeries(chart, bar3DChart, styleSheet, seriesOffset, out seriesCaches);
        }
        else if (chartItem is CT_LineChart)
        {
            CT_LineChart lineChart = chartItem as CT_LineChart;
            ReadLineSeries(chart, lineChart, styleSheet, seriesOffset, out seriesCaches);
        }
        else if (chartItem is CT_Line3DChart)
        {
            is3D = true;
            CT_Line3DChart line3DChart = chartItem as CT_Line3DChart;
            ReadLine3DSeries(chart, line3DChart, styleSheet, seriesOffset, out seriesCaches);
        }
        else if (chartItem is CT_PieChart)
        {
            CT_PieChart pieChart = chartItem as CT_PieChart;
            seriesType = SeriesType.Pie;
            CreatePieSeriesCaches(chart, pieChart, styleSheet, seriesOffset, out seriesCaches);
        }
        else if (chartItem is CT_Pie3DChart)
        {
            is3D = true;
            seriesType = SeriesType.Pie;
            CT_Pie3DChart pie3DChart = chartItem as CT_Pie3DChart;
            CreatePie3DSeriesCaches(chart, pie3DChart, styleSheet, seriesOffset, out seriesCaches);
        }
        else if (chartItem is CT_OfPieChart)
        {
            CT_OfPieChart ofPieChart = chartItem as CT_OfPieChart;
            CreateOfPieSeriesCaches(chart, ofPieChart, styleSheet, seriesOffset, out seriesCaches);
        }
        else if (chartItem is CT_AreaChart)
        {
            CT_AreaChart areaChart = chartItem as CT_AreaChart;
            CreateAreaSeriesCaches(chart, areaChart, styleSheet, seriesOffset, out seriesCaches);
        }
        else if (chartItem is CT_Area3DChart)
        {
            is3D = true;
            CT_Area3DChart area3DChart = chartItem as CT_Area3DChart;
            CreateArea3DSeriesCaches(chart, area3DChart, styleSheet, seriesOffset, out seriesCaches);
        }
        else if (chartItem is CT_ScatterChart)
        {
            CT_ScatterChart scatterChart = chartItem as CT_ScatterChart;
            CreateScatterSeriesCaches(chart, scatterChart, styleSheet, seriesOffset, out seriesCaches);
        }
        else if (chartItem is CT_StockChart)
        {
            CT_StockChart stockChart = chartItem as CT_StockChart;
            CreateStockSeriesCaches(chart, stockChart, styleSheet, seriesOffset, out seriesCaches);
        }
        else if (chartItem is CT_SurfaceChart)
        {
            // Both the plain and the 3D surface chart are reported as 3D.
            is3D = true;
            CT_SurfaceChart surfaceChart = chartItem as CT_SurfaceChart;
            CreateSurfaceSeriesCaches(surfaceChart, styleSheet, seriesOffset, out seriesCaches);
        }
        else if (chartItem is CT_Surface3DChart)
        {
            is3D = true;
            CT_Surface3DChart surface3DChart = chartItem as CT_Surface3DChart;
            CreateSurface3DSeriesCaches(surface3DChart, styleSheet, seriesOffset, out seriesCaches);
        }
        else if (chartItem is CT_DoughnutChart)
        {
            CT_DoughnutChart doughnutChart = chartItem as CT_DoughnutChart;
            CreateDoughnutSeriesCaches(chart, doughnutChart, styleSheet, seriesOffset, out seriesCaches);
        }
        else if (chartItem is CT_BubbleChart)
        {
            CT_BubbleChart bubbleChart = chartItem as CT_BubbleChart;
            // For bubbles, 3D comes from the element's bubble3D flag, and it is false when the
            // flag is absent.
            is3D = bubbleChart.bubble3D != null ? bubbleChart.bubble3D.val : false;
            BuildBubbleSeries(chart, bubbleChart, styleSheet, seriesOffset, out seriesCaches);
        }
        else if (chartItem is CT_RadarChart)
        {
            CT_RadarChart radarChart = chartItem as CT_RadarChart;
            BuildRadarSeries(chart, radarChart, styleSheet, seriesOffset, out seriesCaches);
        }
    }

    /// <summary>
    /// Forwards to ReadSeriesByChartType with a null context; the outputs are whatever that method
    /// sets.
    /// </summary>
    private static void ReadSeries(JalneFenChart chart, object chartItem, CT_OfficeStyleSheet styleSheet, int seriesOffset, out List<FarPoint.Excel.SeriesCache> seriesCaches, out bool isColumn, out bool is3D, out SeriesType seriesType)
    {
        isColumn = true;
        is3D = false;
        seriesType = SeriesType.None;
        seriesCaches = null;

        ReadSeriesByChartType(chart, chartItem, styleSheet, seriesOffset, out seriesCaches, out isColumn, out is3D, out seriesType, null);
    }

    /// <summary>
    /// Adds or replaces the map entry for plotAreaType with the given list object itself, not a
    /// copy. A later call for the same type replaces the earlier list.
    /// </summary>
    private static void StoreSeriesIds(PlotAreaType plotAreaType, List<uint> ids, Dictionary<PlotAreaType, List<uint>> idMap)
    {
        if (idMap.ContainsKey(plotAreaType))
        {
            idMap[plotAreaType] = ids;
        }
        else
        {
            idMap.Add(plotAreaType, ids);
        }
    }

    /// <summary>
    /// Reads the chart-level bar settings and builds one cache per series. gapWidth is stored as a
    /// fraction of the XML percentage, so 150 becomes 1.5, with 1.5 used when it is absent. overlap
    /// becomes, for example, -0.25 from -25, and 0 when absent. A 2D bar has no gap depth, so 1.5
    /// is passed in that position.
    /// </summary>
    private static void ReadBarSeries(JalneFenChart chart, CT_BarChart barChart, CT_OfficeStyleSheet styleSheet, int seriesOffset, out List<SeriesCache> seriesCaches)
    {
        seriesCaches = null;

        if (barChart != null)
        {
            bool percent;

            bool varyColors = barChart.varyColors != null ? barChart.varyColors.val : false;
            SeriesType seriesType = GetSeriesGrouping(barChart.grouping, out percent);
            float gapWidth = barChart.gapWidth != null ? barChart.gapWidth.val / 100f : 1.5f;
            float overlap = barChart.overlap != null ? barChart.overlap.val / 100f : 0;
            List<int> axisIds = ReadUnsignedIntList(barChart.axId);

            BuildBarSeriesCaches(chart, barChart.ser, styleSheet, seriesOffset, seriesType, BarShape.Box, percent, varyColors, gapWidth, 1.5f, overlap, axisIds, out seriesCaches);
        }
    }

    /// <summary>
    /// The 3D variant reads gapDepth and the bar shape, and passes an overlap of 0. It returns null
    /// caches when the chart has no series array.
    /// </summary>
    private static void ReadBar3DSeries(JalneFenChart chart, CT_Bar3DChart bar3DChart, CT_OfficeStyleSheet styleSheet, int seriesOffset, out List<SeriesCache> seriesCaches)
    {
        seriesCaches = null;

        if (bar3DChart.ser != null)
        {
            bool percent;

            bool varyColors = bar3DChart.varyColors != null ? bar3DChart.varyColors.val : false;
            SeriesType seriesType = GetSeriesGrouping(bar3DChart.grouping, out percent);
            float gapDepth = bar3DChart.gapDepth != null ? bar3DChart.gapDepth.val / 100f : 1.5f;
            float gapWidth = bar3DChart.gapWidth != null ? bar3DChart.gapWidth.val / 100f : 1.5f;
            List<int> axisIds = ReadUnsignedIntList(bar3DChart.axId);
            // This shape is the chart-wide default. BuildBarSeriesCaches lets a series' own shape
            // element replace it.
            BarShape shape = GetBarShape(bar3DChart.shape);

            BuildBarSeriesCaches(chart, bar3DChart.ser, styleSheet, seriesOffset, seriesType, shape, percent, varyColors, gapWidth, gapDepth, 0, axisIds, out seriesCaches);
        }
    }

    /// <summary>
    /// Maps an XML bar shape to a BarShape. Box is returned both for a null shape and for any value
    /// not listed in the switch.
    /// </summary>
    private static BarShape GetBarShape(CT_Shape shape)
    {
        if (shape != null)
        {
            switch (shape.val)
            {
                case ST_Shape.cone:
                    return BarShape.FullCone;
                case ST_Shape.coneToMax:
                    return BarShape.PartialCone;
                case ST_Shape.box:
                    return BarShape.Box;
                case ST_Shape.cylinder:
                    return BarShape.Cylinder;
                case ST_Shape.pyramid:
                    return BarShape.FullPyramid;
                case ST_Shape.pyramidToMax:
                    return BarShape.PartialPyramid;
            }
        }

        return BarShape.Box;
    }

    /// <summary>
    /// Maps bar grouping to a series type. percentStacked gives StackedBar with percent set to
    /// true. Any other grouping gives percent false, and a null or unlisted grouping gives
    /// SeriesType.None.
    /// </summary>
    private static SeriesType GetSeriesGrouping(CT_BarGrouping grouping, out bool percent)
    {
        percent = false;

        if (grouping != null)
        {
            switch (grouping.val)
            {
                case ST_BarGrouping.percentStacked:
                    percent = true;
                    return SeriesType.StackedBar;
                case ST_BarGrouping.clustered:
                    return SeriesType.ClusteredBar;
                case ST_BarGrouping.stacked:
                    return SeriesType.StackedBar;
                case ST_BarGrouping.standard:
                    return SeriesType.Bar;
                default:
                    break;
            }
        }

        return SeriesType.None;
    }

    /// <summary>
    /// Builds one SeriesCache per bar series, copying the chart-level settings into each. It
    /// returns null when series is null and an empty list when the array is empty.
    /// </summary>
    private static void BuildBarSeriesCaches(JalneFenChart chart, CT_BarSer[] series, CT_OfficeStyleSheet styleSheet, int seriesOffset, SeriesType seriesType, BarShape barShape, bool percent, bool varyColors, float gapWidth, float gapDepth, float overlap, List<int> axisIds, out List<SeriesCache> seriesCaches)
    {
        seriesCaches = null;

        if (series != null)
        {
            seriesCaches = new List<SeriesCache>();

            for (int index = 0; index < series.Length; index++)
            {
                CT_BarSer ser = series[index];
                SeriesCache cache = new SeriesCache();

                // For example, with seriesOffset 3 the series at position 1 gets SeriesIndex 4.
                cache.SeriesIndex = index + seriesOffset;
                cache.SeriesType = seriesType;
                cache.BarShape = ser.shape == null ? barShape : GetBarShape(ser.shape);
                cache.Percent = percent;
                cache.VaryColors = varyColors;
                cache.GapWidth = gapWidth;
                cache.GapDepth = gapDepth;
                cache.PcOverlap = overlap;
                // axisIds must hold at least two entries: the first is used as the X axis id and
                // the second as the Y axis id.
                cache.XAxisID = axisIds[0];
                cache.YAxisID = axisIds[1];

                if (ser.tx != null)
                    SetSeriesName(ser.tx, cache);

                if (ser.cat != null)
                    SetCategoryData(ser.cat, cache);

                if (ser.val != null)
                    SetValueData(ser.val, cache);

                if (ser.spPr != null)
                {
                    Pattern pattern;
                    GetShapePattern(ser.spPr, styleSheet, out pattern);
                    cache.SeriesPattern = pattern;
                }

                // invertIfNegative is false when the element is absent. It is written onto
                // whatever SeriesPattern the cache holds at this point.
                cache.SeriesPattern.FInvertNeg = ser.invertIfNegative != null ? ser.invertIfNegative.val : false;

                if (ser.errBars != null)
                {
                    // The style sheet is applied to the series' own error-bar element, changing it
                    // in place. The cache then keeps that same element in a one-item array.
                    ser.errBars.ApplyStyleSheet(styleSheet);
                    cache.ErrorBars = new CT_ErrBars[] { ser.errBars };
                }

                // Data label options are applied only when the items and their element names are
                // both present. They are read as a pair, so both are needed.
                if (ser.dLbls != null && ser.dLbls.Items != null && ser.dLbls.ItemsElementName != null)
                {
                    ApplyDataLabelOptions(chart, ser.dLbls.Items, ser.dLbls.ItemsElementName, cache);
                }

                if (ser.dPt != null && ser.dPt.Length > 0)
                {
                    ApplyDataPointPatterns(ser.dPt, styleSheet, cache);
                }

                seriesCaches.Add(cache);
            }
        }
    }

    /// <summary>
    /// Reads a 2D line chart's grouping, vary-colors flag, drop-line border and axis ids, then
    /// builds the series caches. When lineChart is null it returns null.
    /// </summary>
    private static void ReadLineSeries(JalneFenChart chart, CT_LineChart lineChart, CT_OfficeStyleSheet styleSheet, int seriesOffset, out List<SeriesCache> seriesCaches)
    {
        seriesCaches = null;

        if (lineChart != null)
        {
            bool varyColors = lineChart.varyColors != null ? lineChart.varyColors.val : false;

            bool percent;
            SeriesType seriesType = GetLineSeriesType(lineChart.grouping, out percent);

            bool showDropLines;
            // The drop-line border and showDropLines flag are both derived from the chart's
            // dropLines element and are passed on to every series.
            BorderLine dropLine = CreateDropLineBorder(lineChart.dropLines, styleSheet, out showDropLines);

            List<int> axisIds = ReadUnsignedIntList(lineChart.axId);

            CreateLineSeriesCaches(chart, lineChart.ser, styleSheet, seriesOffset, seriesType, varyColors, percent, showDropLines, dropLine, axisIds, out seriesCaches);
        }
    }

    /// <summary>
    /// The 3D line variant also reads gapDepth as a fraction of the XML percentage. For example,
    /// 300 becomes 3.0, and 1.5 is used when gapDepth is absent.
    /// </summary>
    private static void ReadLine3DSeries(JalneFenChart chart, CT_Line3DChart line3DChart, CT_OfficeStyleSheet styleSheet, int seriesOffset, out List<SeriesCache> seriesCaches)
    {
        seriesCaches = null;

        if (line3DChart != null)
        {
            bool varyColors = line3DChart.varyColors != null ? line3DChart.varyColors.val : false;

            bool percent;
            SeriesType seriesType = GetLineSeriesType(line3DChart.grouping, out percent);

            bool showDropLines;
            BorderLine dropLine = CreateDropLineBorder(line3DChart.dropLines, styleSheet, out showDropLines);

            float gapDepth = line3DChart.gapDepth != null ? line3DChart.gapDepth.val / 100f : 1.5f;
            List<int> axisIds = ReadUnsignedIntList(line3DChart.axId);

            CreateLineSeriesCachesWithGapDepth(chart, line3DChart.ser, styleSheet, seriesOffset, seriesType, varyColors, percent, showDropLines, dropLine, gapDepth, axisIds, out seriesCaches);
        }
    }
}
