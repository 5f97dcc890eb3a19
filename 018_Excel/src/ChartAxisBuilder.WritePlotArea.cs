/*
 * Builds a chart's plot area for two output models. In the classic DrawingML chart, series are
 * grouped by type into chart-group items and then given axes. In the DrawingEx chart, each
 * top-level series becomes a layout-specific series (box and whisker, histogram, Pareto,
 * waterfall, funnel, sunburst, treemap), followed by axes. Both paths read layout, style and
 * series data from a JalneFenChartWriter by sheet and chart index and fill the passed plot area
 * object in place. The static PlotAreaTypes list is shared: each ExcelGetPlotAreaTypes call
 * overwrites it and IsRadarCombinationChart reads it, so it must be refreshed for the current
 * chart before the radar test. Cross-axis behaviour, meaning manual layout and kept vary-colors,
 * is on only when supportedProduct is SpreadWin.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using DrawingEx = FarPoint.Excel.EntityClassLibrary.DrawingEx;

partial class ChartAxisBuilder
{
    #region Fields

    /// <summary>
    /// Plot area kinds of the chart most recently queried; every ExcelGetPlotAreaTypes call in this
    /// class overwrites it, so its content belongs to whichever chart was queried last.
    /// </summary>
    public static List<PlotAreaType> PlotAreaTypes;
    /// <summary>
    /// When null or not SpreadWin, cross-axis handling is off: the layout is positioned without the
    /// manual-layout flag, and bar, line, scatter, bubble and radar groups with several series lose
    /// vary-colors.
    /// </summary>
    private static ISupportedProduct supportedProduct;

    #endregion Fields

    #region Methods

    /// <summary>
    /// Fills a DrawingML plot area with layout, style, chart-group items (Items) and axes (Items1).
    /// isEmptyChart stays false when the writer or plot area is null; otherwise it takes the value
    /// BuildChartItems reports.
    /// </summary>
    private static void WriteDrawingMLPlotArea(JalneFenChartWriter chartWriter, CT_PlotArea plotArea, short sheetIndex, int chartIndex, bool is3D, out bool isEmptyChart)
    {
        isEmptyChart = false;
        if (chartWriter == null)
            return;

        if (plotArea != null)
        {
            PointF location;
            SizeF size;
            bool isManualLayout = false;
            // Only SpreadWin uses the size query's return value as the manual-layout flag; other
            // products ignore it and get a plain positioned layout.
            bool supportCrossAxis = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
            if (supportCrossAxis)
                isManualLayout = chartWriter.ExcelGetPlotAreaSize(sheetIndex, chartIndex, out location, out size);
            else
                chartWriter.ExcelGetPlotAreaSize(sheetIndex, chartIndex, out location, out size);

            // The layout is replaced unconditionally, so any layout already on the plot area is
            // discarded.
            plotArea.layout = new CT_Layout();
            if (supportCrossAxis)
                SetManualLayout(plotArea.layout, location, size, true, isManualLayout);
            else
                SetLayoutPosition(plotArea.layout, location, size, true);

            // 3D charts get no plot-area border or fill from this path.
            if (!is3D)
                ApplyDrawingMLPlotAreaStyle(chartWriter, plotArea, sheetIndex, chartIndex);

            SeriesType seriesType;
            bool showSecondAxis;
            bool isRadarCombination;
            List<SeriesCache> firstAxisSeries;
            List<SeriesCache> secondAxisSeries;
            plotArea.Items = BuildChartItems(chartWriter, sheetIndex, chartIndex, is3D, out seriesType, out showSecondAxis, out isEmptyChart, out isRadarCombination, out firstAxisSeries, out secondAxisSeries);
            // For an empty chart CreateChartParts is skipped and default axes are written instead,
            // next to the placeholder bar chart that BuildChartItems added.
            if (isEmptyChart)
            {
                plotArea.Items1 = CreateDefaultAxes();
                return;
            }
            plotArea.Items1 = CreateChartParts(chartWriter, sheetIndex, chartIndex, is3D, seriesType, showSecondAxis, isRadarCombination, firstAxisSeries, secondAxisSeries);
        }
    }

    /// <summary>
    /// Fills a DrawingEx plot area in a fixed order: the region (plot surface and series), then
    /// axes, then border and fill. Unlike the DrawingML path, no layout is written and the style is
    /// applied without a 3D check. The series type produced while building the region is handed to
    /// WriteChartAxes.
    /// </summary>
    static void WriteDrawingExPlotArea(JalneFenChartWriter chartWriter, DrawingEx.CT_PlotArea plotArea, short sheetIndex, int chartIndex, List<SeriesCache> firstAxisSeries, List<SeriesCache> secondAxisSeries)
    {
        if (chartWriter == null)
            return;

        if (plotArea != null)
        {
            SeriesType oSeriesType = SeriesType.None;
            DrawingEx.CT_PlotAreaRegion plotAreaRegion = new DrawingEx.CT_PlotAreaRegion();
            WritePlotAreaRegion(chartWriter, plotAreaRegion, sheetIndex, chartIndex, out oSeriesType, firstAxisSeries);
            plotArea.plotAreaRegion = plotAreaRegion;

            //add axis to plot area
            chartWriter.ExcelGetPlotAreaTypes(sheetIndex, chartIndex, out PlotAreaTypes);
            // PlotAreaTypes was refreshed for this chart by the call just above, so any later
            // reader of the shared field sees this chart's types rather than those left by an
            // earlier chart.
            List<DrawingEx.CT_Axis> axis = new List<DrawingEx.CT_Axis>();
            WriteChartAxes(chartWriter, axis, sheetIndex, chartIndex, oSeriesType, firstAxisSeries, secondAxisSeries);
            plotArea.axis = axis.ToArray();
            ApplyDrawingExPlotAreaStyle(chartWriter, plotArea, sheetIndex, chartIndex);
        }
    }

    /// <summary>
    /// Adds shape properties only when the writer reports a border or a fill; with neither, spPr is
    /// left as it was. The border is applied before the fill on the same spPr.
    /// </summary>
    static void ApplyDrawingMLPlotAreaStyle(JalneFenChartWriter chartWriter, CT_PlotArea plotArea, short sheetIndex, int chartIndex)
    {
        if (plotArea != null)
        {
            BorderLine border;
            bool autoBorder;
            chartWriter.ExcelGetPlotAreaBorder(sheetIndex, chartIndex, out border, out autoBorder);
            FillInfo fillInfo;
            chartWriter.ExcelGetPlotAreaArea(sheetIndex, chartIndex, out fillInfo);
            if (border != null || fillInfo != null)
            {
                plotArea.spPr = new CT_ShapeProperties();
                ApplyBorderLine(plotArea.spPr, border);
                ApplyFillToShape(plotArea.spPr, fillInfo);
            }
        }
    }

    /// <summary>
    /// Same steps as ApplyDrawingMLPlotAreaStyle, applied to the DrawingEx plot area type.
    /// </summary>
    static void ApplyDrawingExPlotAreaStyle(JalneFenChartWriter chartWriter, DrawingEx.CT_PlotArea plotArea, short sheetIndex, int chartIndex)
    {
        if (plotArea != null)
        {
            BorderLine border;
            bool autoBorder;
            chartWriter.ExcelGetPlotAreaBorder(sheetIndex, chartIndex, out border, out autoBorder);
            FillInfo fillInfo;
            chartWriter.ExcelGetPlotAreaArea(sheetIndex, chartIndex, out fillInfo);
            if (border != null || fillInfo != null)
            {
                plotArea.spPr = new CT_ShapeProperties();
                ApplyBorderLine(plotArea.spPr, border);
                ApplyFillToShape(plotArea.spPr, fillInfo);
            }
        }
    }

    /// <summary>
    /// seriesType is None only when the writer is null; otherwise it comes from
    /// BuildDrawingExSeries, which sets it to BoxAndWhisker. The plot surface is built before the
    /// series.
    /// </summary>
    private static void WritePlotAreaRegion(JalneFenChartWriter chartWriter, DrawingEx.CT_PlotAreaRegion plotAreaRegion, short sheetIndex, int chartIndex, out SeriesType seriesType, List<SeriesCache> seriesCaches)
    {
        seriesType = SeriesType.None;
        if (chartWriter == null)
            return;

        plotAreaRegion.plotSurface = BuildPlotSurface(chartWriter, sheetIndex, chartIndex);
        plotAreaRegion.series = BuildDrawingExSeries(chartWriter, sheetIndex, chartIndex, out seriesType, seriesCaches);
    }

    /// <summary>
    /// Asks the writer for the series of both axes and turns them into chart-group items, one per
    /// series type and axis. isEmptyChart starts true and becomes false once either axis adds a
    /// group. seriesType ends as the type of the last group added, so it reflects the second axis
    /// when that axis contributes. Both lists are allocated before the null check, so callers
    /// always get non-null lists even when null is returned.
    /// </summary>
    private static object[] BuildChartItems(JalneFenChartWriter chartWriter, short sheetIndex, int chartIndex, bool is3D, out SeriesType seriesType, out bool showSecondAxis, out bool isEmptyChart, out bool isRadarCombination, out List<SeriesCache> firstAxisSeries, out List<SeriesCache> secondAxisSeries)
    {
        seriesType = SeriesType.None;
        showSecondAxis = false;
        isEmptyChart = true;
        isRadarCombination = false;
        firstAxisSeries = new List<SeriesCache>();
        secondAxisSeries = new List<SeriesCache>();
        if (chartWriter == null)
            return null;

        List<object> items = new List<object>();
        chartWriter.ExcelGetSeries(sheetIndex, chartIndex, false, firstAxisSeries, secondAxisSeries);

        JalneFenChart chart = chartWriter as JalneFenChart;
        // When the writer is a chart that cannot cross axes, all label contents and bubble sizes
        // are cleared on both axes. A writer that is not an JalneFenChart keeps its label settings.
        if (chart != null && !chart.SupportCrossAxis())
        {
            foreach (SeriesCache cache in firstAxisSeries)
            {
                cache.ShowCatogryNameOnLabels = false;
                cache.ShowSeriesNameOnLabels = false;
                cache.ShowValuesOnLabels = false;
                cache.ShowBubbleSize = false;
            }
            foreach (SeriesCache cache in secondAxisSeries)
            {
                cache.ShowCatogryNameOnLabels = false;
                cache.ShowSeriesNameOnLabels = false;
                cache.ShowValuesOnLabels = false;
                cache.ShowBubbleSize = false;
            }
        }

        // Must run before IsRadarCombinationChart, which reads the shared PlotAreaTypes field that
        // this call overwrites.
        chartWriter.ExcelGetPlotAreaTypes(sheetIndex, chartIndex, out PlotAreaTypes);
        isRadarCombination = IsRadarCombinationChart();
        // Axis index 0 is the primary axis; its groups are added first, so they precede any
        // secondary-axis groups in Items.
        if (firstAxisSeries.Count > 0)
        {
            isEmptyChart = false;
            AddChartGroups(is3D, 0, out seriesType, isRadarCombination, items, firstAxisSeries);
        }

        // The second axis counts only when the writer enables it and it has series; otherwise
        // showSecondAxis is forced to false and its series produce no item here.
        chartWriter.ExcelGetShowSecondAxis(sheetIndex, chartIndex, out showSecondAxis);
        if (showSecondAxis && secondAxisSeries.Count > 0)
        {
            isEmptyChart = false;
            AddChartGroups(is3D, 1, out seriesType, isRadarCombination, items, secondAxisSeries);
        }
        else
        {
            showSecondAxis = false;
        }

        // A chart with no series still gets one chart group: a clustered column bar chart without
        // series on the primary axis pair.
        if (isEmptyChart)
        {
            CT_BarChart barChart = new CT_BarChart();
            barChart.barDir = new CT_BarDir();
            barChart.barDir.val = ST_BarDir.col;
            barChart.grouping = CreateBarGrouping(SeriesType.ClusteredBar);
            barChart.axId = CreateTwoAxisIds(0);
            items.Add(barChart);
        }
        return items.ToArray();
    }

    /// <summary>
    /// Builds one DrawingEx series per top-level cache; caches whose OwnerIndex is not -1 are owned
    /// lines and are emitted only through their owner in the Pareto case. The out type is set to
    /// BoxAndWhisker here and not changed below. Output order is all top-level series in cache
    /// order, then all Pareto lines in the same order: caches [P1, L1 owned by P1, P2, L2 owned by
    /// P2] give P1, P2, L1, L2.
    /// </summary>
    private static DrawingEx.CT_Series[] BuildDrawingExSeries(JalneFenChartWriter chartWriter, short sheetIndex, int chartIndex, out SeriesType seriesType, List<SeriesCache> seriesCaches)
    {
        seriesType = SeriesType.BoxAndWhisker;
        if (chartWriter == null)
            return null;

        List<DrawingEx.CT_Series> seriesList = new List<DrawingEx.CT_Series>();
        List<DrawingEx.CT_Series> deferredSeries = new List<DrawingEx.CT_Series>();
        for (int index = 0; index < seriesCaches.Count; index++)
        {
            SeriesCache cache = seriesCaches[index];
            if (cache.OwnerIndex != -1)
                continue;

            DrawingEx.CT_Series series = new DrawingEx.CT_Series();
            DrawingEx.CT_Series paretoLine = null;
            bool deferParetoLine = false;
            // A new GUID per series means the written ids differ on every export of the same
            // chart.
            series.uniqueId = Guid.NewGuid().ToString();
            if (!string.IsNullOrEmpty(cache.SeriesName) || !string.IsNullOrEmpty(cache.SeriesNameFormula))
                series.tx = CreateTextElement(cache.SeriesName, cache.SeriesNameFormula);

            series.dataLabels = CreateExDataLabels(cache.ShowCatogryNameOnLabels, cache.ShowSeriesNameOnLabels, cache.ShowValuesOnLabels, cache.LabelSeparator, cache.SeriesType, cache.LabelNumberFormat);
            // When no data labels element comes back, the label fill, border and text settings
            // below are skipped.
            if (series.dataLabels != null)
            {
                // Fill is applied before border; either one may be null as long as the other is
                // set.
                if (cache.SeriesLabelBorder != null || cache.SeriesLabelFillInfor != null)
                {
                    series.dataLabels.spPr = new CT_ShapeProperties();
                    ApplyFillToShape(series.dataLabels.spPr, cache.SeriesLabelFillInfor);
                    ApplyBorderLine(series.dataLabels.spPr, cache.SeriesLabelBorder);
                }

                // Text properties are written only when a font or a non-empty fore color is set:
                // zero insets, centred anchoring, square wrap and ellipsis on vertical overflow.
                if (cache.SeriesLabelFont != null || cache.SeriesLabelForeColor != Color.Empty)
                {
                    CT_TextBodyProperties bodyProperties = new CT_TextBodyProperties();
                    bodyProperties.spcFirstLastPara = true;
                    bodyProperties.vertOverflow = ST_TextVertOverflowType.ellipsis;
                    bodyProperties.vertOverflowSpecified = true;
                    bodyProperties.wrap = ST_TextWrappingType.square;
                    bodyProperties.wrapSpecified = true;
                    bodyProperties.lIns = 0;
                    bodyProperties.lInsSpecified = true;
                    bodyProperties.tIns = 0;
                    bodyProperties.tInsSpecified = true;
                    bodyProperties.rIns = 0;
                    bodyProperties.rInsSpecified = true;
                    bodyProperties.bIns = 0;
                    bodyProperties.bInsSpecified = true;
                    bodyProperties.anchor = ST_TextAnchoringType.ctr;
                    bodyProperties.anchorSpecified = true;
                    bodyProperties.anchorCtr = true;
                    bodyProperties.anchorCtrSpecified = true;

                    series.dataLabels.txPr = new CT_TextBody();
                    series.dataLabels.txPr.bodyPr = bodyProperties;

                    // Waterfall and Histogram labels go outside the end, Funnel labels are
                    // centred, the two box-and-whisker types get no position, and every other type
                    // uses inside end. The position is set only inside this font-or-color branch,
                    // so labels without either keep no explicit position.
                    if (cache.SeriesType == SeriesType.Waterfall || cache.SeriesType == SeriesType.Histogram)
                    {
                        series.dataLabels.pos = DrawingEx.ST_DataLabelPos.outEnd;
                        series.dataLabels.posSpecified = true;
                    }
                    else if (cache.SeriesType == SeriesType.Funnel)
                    {
                        series.dataLabels.pos = DrawingEx.ST_DataLabelPos.ctr;
                        series.dataLabels.posSpecified = true;
                    }
                    else if (cache.SeriesType != SeriesType.BoxAndWhisker && cache.SeriesType != SeriesType.ClusteredBoxWhisker)
                    {
                        series.dataLabels.pos = DrawingEx.ST_DataLabelPos.inEnd;
                        series.dataLabels.posSpecified = true;
                    }

                    CT_TextParagraph paragraph = new CT_TextParagraph();
                    paragraph.pPr = new CT_TextParagraphProperties();
                    // The fore color is written as the end-of-paragraph run color and is also
                    // passed to SetParagraphFont.
                    if (cache.SeriesLabelForeColor != Color.Empty)
                    {
                        paragraph.endParaRPr = new CT_TextCharacterProperties();
                        paragraph.endParaRPr.solidFill = new CT_SolidColorFillProperties();
                        paragraph.endParaRPr.solidFill.srgbClr = ExcelXMLHelpers.GetDrawingColorByColor(cache.SeriesLabelForeColor);
                    }
                    SetParagraphFont(paragraph.pPr, cache.SeriesLabelFont, cache.SeriesLabelForeColor);
                    series.dataLabels.txPr.p = new CT_TextParagraph[] { paragraph };
                }
            }

            if (cache.SeriesPattern != null)
            {
                series.spPr = new CT_ShapeProperties();
                ApplyPatternFormat(series.spPr, cache.SeriesPattern);
            }
            series.dataPt = CreateExDataPoints(cache.DataPointPattern);

            switch (cache.SeriesType)
            {
                case SeriesType.BoxAndWhisker:
                    series.layoutId = DrawingEx.ST_SeriesLayout.boxWhisker;
                    series.layoutPr = BuildBoxWhiskerLayout(cache);
                    break;
                case SeriesType.Histogram:
                    series.layoutId = DrawingEx.ST_SeriesLayout.clusteredColumn;
                    // Histogram columns bind to axis id YAxisID + 1, so YAxisID 0 gives axis 1.
                    // Convert.ToUInt16 throws OverflowException when the sum is outside the UInt16
                    // range, for example -1.
                    series.axisId = new DrawingEx.CT_UnsignedInt[] { CreateUnsignedInt((uint)Convert.ToUInt16(cache.YAxisID + 1)) };
                    series.layoutPr = new DrawingEx.CT_SeriesLayoutProperties();
                    ApplyHistogramBinning(series.layoutPr, cache);
                    break;
                case SeriesType.Pareto:
                    series.layoutId = DrawingEx.ST_SeriesLayout.clusteredColumn;
                    series.axisId = new DrawingEx.CT_UnsignedInt[] { CreateUnsignedInt((uint)Convert.ToUInt16(cache.YAxisID + 1)) };
                    // The line cache is the one whose OwnerIndex equals this series' SeriesIndex;
                    // when there is none, the Pareto columns are written with no line.
                    SeriesCache lineCache = FindParetoLineSeries(seriesCaches, cache);
                    if (lineCache != null)
                    {
                        paretoLine = new DrawingEx.CT_Series();
                        paretoLine.uniqueId = Guid.NewGuid().ToString();
                        paretoLine.layoutId = DrawingEx.ST_SeriesLayout.paretoLine;
                        // ownerIdx repeats the line cache's OwnerIndex, which by the lookup above
                        // equals the owner's SeriesIndex.
                        paretoLine.ownerIdx = Convert.ToUInt16(lineCache.OwnerIndex);
                        paretoLine.ownerIdxSpecified = true;
                        paretoLine.axisId = new DrawingEx.CT_UnsignedInt[] { CreateUnsignedInt((uint)Convert.ToUInt16(lineCache.YAxisID + 1)) };
                        paretoLine.spPr = new CT_ShapeProperties();
                        ApplyPatternFormat(paretoLine.spPr, lineCache.SeriesPattern);
                        paretoLine.dataLabels = CreateExDataLabels(lineCache.ShowCatogryNameOnLabels, lineCache.ShowSeriesNameOnLabels, lineCache.ShowValuesOnLabels, lineCache.LabelSeparator, lineCache.SeriesType, lineCache.LabelNumberFormat);
                        // Every Pareto line that is built is marked for deferral, so all lines
                        // land after all top-level series.
                        deferParetoLine = true;
                    }
                    series.layoutPr = new DrawingEx.CT_SeriesLayoutProperties();
                    ApplyHistogramBinning(series.layoutPr, cache);
                    break;
                case SeriesType.Waterfall:
                    series.layoutId = DrawingEx.ST_SeriesLayout.waterfall;
                    series.layoutPr = BuildWaterfallLayout(cache);
                    break;
                case SeriesType.Funnel:
                    series.layoutId = DrawingEx.ST_SeriesLayout.funnel;
                    break;
                case SeriesType.Sunburst:
                    series.layoutId = DrawingEx.ST_SeriesLayout.sunburst;
                    break;
                case SeriesType.TreeMap:
                    series.layoutId = DrawingEx.ST_SeriesLayout.treemap;
                    series.layoutPr = new DrawingEx.CT_SeriesLayoutProperties();
                    series.layoutPr.parentLabelLayout = new DrawingEx.CT_ParentLabelLayout();
                    // LabelOption values other than these three leave parentLabelLayout with its
                    // default val.
                    switch (cache.LabelOption)
                    {
                        case LabelOption.Banner:
                            series.layoutPr.parentLabelLayout.val = DrawingEx.ST_ParentLabelLayout.banner;
                            break;
                        case LabelOption.None:
                            series.layoutPr.parentLabelLayout.val = DrawingEx.ST_ParentLabelLayout.none;
                            break;
                        case LabelOption.Overlapping:
                            series.layoutPr.parentLabelLayout.val = DrawingEx.ST_ParentLabelLayout.overlapping;
                            break;
                    }
                    break;
            }

            // dataId is the cache's position in the full list, owned line caches included, so ids
            // can skip numbers: in [P1, L1, P2] the top-level series get 0 and 2.
            series.dataId = new DrawingEx.CT_DataId();
            series.dataId.val = Convert.ToUInt32(index);
            seriesList.Add(series);
            if (paretoLine != null)
            {
                if (!deferParetoLine)
                    seriesList.Add(paretoLine);
                else
                    deferredSeries.Add(paretoLine);
            }
        }

        if (deferredSeries.Count > 0)
            seriesList.AddRange(deferredSeries);

        // The same query runs again in WriteDrawingExPlotArea once the region is built.
        chartWriter.ExcelGetPlotAreaTypes(sheetIndex, chartIndex, out PlotAreaTypes);
        return seriesList.ToArray();
    }

    /// <summary>
    /// Linear scan that returns the first cache whose OwnerIndex matches the owner's SeriesIndex,
    /// or null. A top-level owner has OwnerIndex -1, so it matches itself only if its SeriesIndex
    /// is also -1.
    /// </summary>
    private static SeriesCache FindParetoLineSeries(List<SeriesCache> seriesCaches, SeriesCache ownerCache)
    {
        foreach (SeriesCache cache in seriesCaches)
        {
            if (cache.OwnerIndex == ownerCache.SeriesIndex)
                return cache;
        }
        return null;
    }

    /// <summary>
    /// Connector-line visibility is always written explicitly. Subtotals are added only when Totals
    /// is non-null, and an empty Totals array yields a subtotals element whose idx is null.
    /// </summary>
    private static DrawingEx.CT_SeriesLayoutProperties BuildWaterfallLayout(SeriesCache cache)
    {
        DrawingEx.CT_SeriesLayoutProperties layoutProperties = new DrawingEx.CT_SeriesLayoutProperties();
        DrawingEx.CT_SeriesElementVisibilities visibilities = new DrawingEx.CT_SeriesElementVisibilities();
        visibilities.connectorLines = cache.ShowConnectorLine;
        visibilities.connectorLinesSpecified = true;
        layoutProperties.visibility = visibilities;
        if (cache.Totals != null)
        {
            DrawingEx.CT_Subtotals subtotals = new DrawingEx.CT_Subtotals();
            subtotals.idx = CreateUnsignedIntArray(cache.Totals);
            layoutProperties.subtotals = subtotals;
        }
        return layoutProperties;
    }

    /// <summary>
    /// All four visibility flags are written explicitly from the cache. Only ExclusiveMedian maps
    /// to the exclusive quartile method; every other value becomes inclusive.
    /// </summary>
    private static DrawingEx.CT_SeriesLayoutProperties BuildBoxWhiskerLayout(SeriesCache cache)
    {
        DrawingEx.CT_SeriesLayoutProperties layoutProperties = new DrawingEx.CT_SeriesLayoutProperties();
        DrawingEx.CT_SeriesElementVisibilities visibilities = new DrawingEx.CT_SeriesElementVisibilities();
        visibilities.meanLine = cache.MeanLine;
        visibilities.meanLineSpecified = true;
        visibilities.meanMarker = cache.MeanMarker;
        visibilities.meanMarkerSpecified = true;
        visibilities.nonoutliers = cache.Nonoutliers;
        visibilities.nonoutliersSpecified = true;
        visibilities.outliers = cache.Outliers;
        visibilities.outliersSpecified = true;
        layoutProperties.visibility = visibilities;

        DrawingEx.CT_Statistics statistics = new DrawingEx.CT_Statistics();
        statistics.quartileMethodSpecified = true;
        statistics.quartileMethod = cache.QuartileMethod == BoxWhiskerQuartileMethodType.ExclusiveMedian
            ? DrawingEx.ST_QuartileMethod.exclusive
            : DrawingEx.ST_QuartileMethod.inclusive;
        layoutProperties.statistics = statistics;
        return layoutProperties;
    }

    private static DrawingEx.CT_UnsignedInt CreateUnsignedInt(uint value)
    {
        DrawingEx.CT_UnsignedInt unsignedInt = new DrawingEx.CT_UnsignedInt();
        unsignedInt.val = value;
        return unsignedInt;
    }

    /// <summary>
    /// Returns null for null or empty input; otherwise one element per value, in the same order.
    /// </summary>
    private static DrawingEx.CT_UnsignedInt[] CreateUnsignedIntArray(uint[] values)
    {
        if (values == null || values.Length == 0)
            return null;

        DrawingEx.CT_UnsignedInt[] result = new DrawingEx.CT_UnsignedInt[values.Length];
        for (int i = 0; i < values.Length; i++)
            result[i] = CreateUnsignedInt(values[i]);
        return result;
    }

    /// <summary>
    /// ByCategory replaces binning with an empty aggregation element and ignores overflow,
    /// underflow and bin settings. Otherwise the bins are closed on the right side.
    /// </summary>
    private static void ApplyHistogramBinning(DrawingEx.CT_SeriesLayoutProperties layoutProperties, SeriesCache cache)
    {
        if (cache.BinType == HistogramBinType.ByCategory)
        {
            layoutProperties.Item = new DrawingEx.CT_Aggregation();
            return;
        }

        DrawingEx.CT_Binning binning = new DrawingEx.CT_Binning();
        // Overflow and underflow are written only when enabled, either as the literal auto or as
        // the value formatted with invariant culture. So 12.5 stays 12.5 even where the current
        // culture uses a comma.
        if (cache.OverFlow)
        {
            if (cache.AutoOverFlow)
                binning.overflow = "auto";
            else
                binning.overflow = cache.OverFlowValue.ToString(CultureInfo.InvariantCulture.NumberFormat);
        }
        if (cache.UnderFlow)
        {
            if (cache.AutoUnderFlow)
                binning.underflow = "auto";
            else
                binning.underflow = cache.UnderFlowValue.ToString(CultureInfo.InvariantCulture.NumberFormat);
        }
        binning.intervalClosed = DrawingEx.ST_IntervalClosedSide.r;

        // Bin count and bin size exclude each other; any other bin type leaves the binning choice
        // unset.
        if (cache.BinType == HistogramBinType.BinCount)
        {
            CT_UnsignedInt binCount = new CT_UnsignedInt();
            binCount.val = cache.BinCount;
            binning.Item = binCount;
        }
        else if (cache.BinType == HistogramBinType.BinSize)
        {
            CT_Double binSize = new CT_Double();
            binSize.val = cache.BinSize;
            binning.Item = binSize;
        }
        layoutProperties.Item = binning;
    }

    /// <summary>
    /// True only when the shared PlotAreaTypes holds a radar plot area plus at least one Y, XY or
    /// XYZ plot area. [Radar, Y] is true, while [Radar] and [Radar, Radar] are false. The field
    /// must already be refreshed for the current chart.
    /// </summary>
    private static bool IsRadarCombinationChart()
    {
        if (PlotAreaTypes == null || PlotAreaTypes.Count <= 1)
            return false;

        return PlotAreaTypes.Contains(PlotAreaType.RadarPlotArea) &&
            (PlotAreaTypes.Contains(PlotAreaType.YPlotArea) || PlotAreaTypes.Contains(PlotAreaType.XYPlotArea) || PlotAreaTypes.Contains(PlotAreaType.XYZPlotArea));
    }

    /// <summary>
    /// Groups the caches by series type and appends one chart-group item per type to lstSeries, all
    /// on the given axis index. plotType ends as the key of the last group enumerated, or None when
    /// there are no caches. Types not in the switch, such as the DrawingEx layouts, produce no
    /// item.
    /// </summary>
    static void AddChartGroups(bool is3D, int axisIndex, out SeriesType plotType, bool isRadarCombination, List<object> lstSeries, List<SeriesCache> seriesCaches)
    {
        plotType = SeriesType.None;
        // Recomputed here from the same rule as in WriteDrawingMLPlotArea rather than passed in.
        bool supportCrossAxis = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;

        Dictionary<SeriesType, List<SeriesCache>> seriesByType = GroupSeriesByType(seriesCaches);
        if (seriesByType != null && lstSeries != null)
        {
            foreach (KeyValuePair<SeriesType, List<SeriesCache>> groupSeries in seriesByType)
            {
                plotType = groupSeries.Key;
                List<SeriesCache> caches = groupSeries.Value;
                switch (plotType)
                {
                    case SeriesType.Bar:
                    case SeriesType.ClusteredBar:
                    case SeriesType.StackedBar:
                    case SeriesType.StackedBar100:
                        // Without cross-axis support, bar, line, scatter, bubble and radar groups
                        // lose vary-colors; pie, doughnut, area, stock and surface groups keep it.
                        if (!supportCrossAxis)
                            DisableVaryColors(caches);
                        AddBarChartGroup(is3D, axisIndex, plotType, lstSeries, caches);
                        break;
                    case SeriesType.Line:
                    case SeriesType.StackedLine:
                    case SeriesType.StackedLine100:
                        if (!supportCrossAxis)
                            DisableVaryColors(caches);
                        AddLineChart(is3D, axisIndex, plotType, lstSeries, caches);
                        break;
                    case SeriesType.Pie:
                    case SeriesType.ExplodedPie:
                        AddPieChart(is3D, axisIndex, lstSeries, caches);
                        break;
                    case SeriesType.Doughnut:
                        AddDoughnutChart(is3D, axisIndex, lstSeries, caches);
                        break;
                    case SeriesType.Area:
                    case SeriesType.StackedArea:
                    case SeriesType.StackedArea100:
                        AddAreaChart(is3D, axisIndex, plotType, lstSeries, caches);
                        break;
                    case SeriesType.Scatter:
                    case SeriesType.ScatterLine:
                    case SeriesType.ScatterSmoothLine:
                        if (!supportCrossAxis)
                            DisableVaryColors(caches);
                        AddScatterChart(is3D, axisIndex, plotType, lstSeries, caches);
                        break;
                    case SeriesType.HLCStock:
                    case SeriesType.OHLCStock:
                    case SeriesType.VOHLCStock:
                        AddStockChart(axisIndex, plotType, lstSeries, caches);
                        break;
                    case SeriesType.Surface:
                    case SeriesType.SurfaceWireFrame:
                        AddSurfaceChart(is3D, axisIndex, plotType, lstSeries, caches);
                        break;
                    case SeriesType.Bubble:
                        if (!supportCrossAxis)
                            DisableVaryColors(caches);
                        AddBubbleChart(is3D, axisIndex, lstSeries, caches);
                        break;
                    case SeriesType.Radar:
                    case SeriesType.RadarMaker:
                    case SeriesType.FillRadar:
                        if (!supportCrossAxis)
                            DisableVaryColors(caches);
                        AddRadarChart(axisIndex, plotType, isRadarCombination, lstSeries, caches);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// A group of one series keeps VaryColors. The caches are changed in place, so the flag stays
    /// off on the cache objects the caller holds.
    /// </summary>
    private static void DisableVaryColors(List<SeriesCache> caches)
    {
        if (caches == null || caches.Count <= 1)
            return;

        foreach (SeriesCache cache in caches)
            cache.VaryColors = false;
    }

    /// <summary>
    /// Returns null for null or empty input. Within each group the caches keep their input order.
    /// </summary>
    private static Dictionary<SeriesType, List<SeriesCache>> GroupSeriesByType(List<SeriesCache> caches)
    {
        Dictionary<SeriesType, List<SeriesCache>> groups = null;
        if (caches != null && caches.Count > 0)
        {
            groups = new Dictionary<SeriesType, List<SeriesCache>>();
            foreach (SeriesCache cache in caches)
            {
                List<SeriesCache> group;
                if (!groups.TryGetValue(cache.SeriesType, out group))
                {
                    group = new List<SeriesCache>();
                    groups.Add(cache.SeriesType, group);
                }
                group.Add(cache);
            }
        }
        return groups;
    }

    /// <summary>
    /// 3D bars use three axis ids and take the series type as given; 2D bars use two axis ids and
    /// map None to ClusteredBar.
    /// </summary>
    private static void AddBarChartGroup(bool is3D, int axisIndex, SeriesType seriesType, List<object> items, List<SeriesCache> caches)
    {
        if (is3D)
        {
            CT_Bar3DChart bar3DChart = new CT_Bar3DChart();
            bar3DChart.grouping = CreateBarGrouping(seriesType);
            bar3DChart.axId = CreateThreeAxisIds(axisIndex);
            PopulateBar3DChart(bar3DChart, caches);
            items.Add(bar3DChart);
            return;
        }

        CT_BarChart barChart = new CT_BarChart();
        if (seriesType == SeriesType.None)
            seriesType = SeriesType.ClusteredBar;
        barChart.grouping = CreateBarGrouping(seriesType);
        barChart.axId = CreateTwoAxisIds(axisIndex);
        PopulateBarChart(barChart, caches);
        items.Add(barChart);
    }

    #endregion Methods
}
