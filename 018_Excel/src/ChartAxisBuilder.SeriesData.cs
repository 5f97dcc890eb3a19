/*
 * Turns parsed chart XML parts into SeriesCache objects for bubble, radar and extended chart
 * layouts such as histogram, waterfall, funnel and sunburst. Each Build*Series entry point reads
 * chart-level settings such as vary-colors and axis ids. Its Build*SeriesList loop then makes one
 * SeriesCache per series element, numbered by position plus the caller's starting order. For each
 * series the shared helpers fill in name, category, value and bubble-size data, then styling from
 * the style sheet, data labels, data points and error bars. The Read* helpers flatten cached point
 * lists into string or double lists and report the declared point count, which the Set*Data
 * helpers store next to the formulas.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Xml.Serialization;

using FarPoint.Excel;
using Microsoft.Win32;
using FarPoint.Excel.EntityClassLibrary.DrawingEx;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using System.Globalization;
using CT_UnsignedInt = FarPoint.Excel.EntityClassLibrary.DrawingML.CT_UnsignedInt;

internal partial class ChartAxisBuilder
{
    /// <summary>
    /// Leaves seriesCaches null when no bubble chart element is given. Otherwise a missing
    /// varyColors element counts as false, and the axis id list is handed on for every series to
    /// share.
    /// </summary>
    private static void BuildBubbleSeries(FarPoint.Excel.JalneFenChart chart, CT_BubbleChart bubbleChart, CT_OfficeStyleSheet styleSheet, int order, out List<SeriesCache> seriesCaches)
    {
        seriesCaches = null;
        if (bubbleChart != null)
        {
            var varyColors = bubbleChart.varyColors != null ? bubbleChart.varyColors.val : false;
            var axisIds = ReadUnsignedIntList(bubbleChart.axId);
            BuildBubbleSeriesList(chart,bubbleChart, bubbleChart.ser, styleSheet, order, SeriesType.Bubble, varyColors, axisIds, out seriesCaches);
        }
    }

    /// <summary>
    /// Builds one SeriesCache per bubble series in array order, with SeriesIndex = i + aiOrder, so
    /// aiOrder 3 gives the first three series 3, 4 and 5. Chart-wide bubble settings (size meaning,
    /// scale, negative bubbles) are copied into each series pattern after its own shape properties,
    /// so every series of one chart carries the same values.
    /// </summary>
    private static void BuildBubbleSeriesList(FarPoint.Excel.JalneFenChart chart, CT_BubbleChart tagBubbleChart, CT_BubbleSer[] series, CT_OfficeStyleSheet styleSheet, int aiOrder, SeriesType aeSeriesType, bool aZVaryColors, List<int> axisIds, out List<SeriesCache> seriesCaches)
    {
        seriesCaches = null;

        // A null series array leaves seriesCaches null rather than an empty list, so callers must
        // handle both outcomes.
        if (series != null)
        {
            seriesCaches = new List<SeriesCache>();
            for (int i = 0; i < series.Length; i++)
            {
                CT_BubbleSer tagSer = series[i];
                SeriesCache seriesCache = new SeriesCache();
                seriesCache.SeriesType = aeSeriesType;
                seriesCache.SeriesIndex = i + aiOrder;

                seriesCache.VaryColors = aZVaryColors;
                // The first two axis ids become the X and Y axis, so the list is expected to hold
                // at least two entries.
                seriesCache.XAxisID = axisIds[0];
                seriesCache.YAxisID = axisIds[1];

                if (tagSer.tx != null)
                {
                    SetSeriesName(tagSer.tx, seriesCache);
                }
                if (tagSer.xVal != null)
                {
                    // Bubble X values go through the category path, so they end up in the category
                    // lists and CategotyFormula.
                    SetCategoryData(tagSer.xVal, seriesCache);
                }
                if (tagSer.yVal != null)
                {
                    SetValueData(tagSer.yVal, seriesCache);
                }

                if (tagSer.bubbleSize != null)
                {
                    // Bubble sizes are kept apart from the Y values in the Bubble* fields of the
                    // cache.
                    SetBubbleSizeData(tagSer.bubbleSize, seriesCache);

                }
                if (tagSer.spPr != null)
                {
                    FarPoint.Excel.Pattern pattern;
                    GetShapePattern(tagSer.spPr, styleSheet, out pattern);
                    seriesCache.SeriesPattern = pattern;
                }
                // Area is the default meaning of bubble size. An explicit sizeRepresents element
                // keeps it true only when its value is ST_SizeRepresents.area.
                seriesCache.SeriesPattern.SizeRepresentArea = true;
                if(tagBubbleChart != null && tagBubbleChart.sizeRepresents != null)
                {
                    seriesCache.SeriesPattern.SizeRepresentArea = (tagBubbleChart.sizeRepresents.val == ST_SizeRepresents.area);
                }

                if(tagBubbleChart != null && tagBubbleChart.bubbleScale != null)
                {
                    // The scale is divided by 400, so a bubbleScale of 100 gives 0.25 and 400
                    // gives 1.0.
                    seriesCache.SeriesPattern.BubbleSize = (float)(tagBubbleChart.bubbleScale.val / 400f);
                }
                if(tagBubbleChart != null && tagBubbleChart.showNegBubbles != null)
                {
                    seriesCache.SeriesPattern.FInvertNeg = tagBubbleChart.showNegBubbles.val;
                }

                // Data labels are applied only when the dLbls element carries both its items and
                // their element names, which are passed on together.
                if (tagSer.dLbls != null && tagSer.dLbls.Items != null && tagSer.dLbls.ItemsElementName != null)
                {
                    ApplyDataLabelOptions(chart, tagSer.dLbls.Items, tagSer.dLbls.ItemsElementName, seriesCache);
                }

                // Per-point overrides are applied only when at least one dPt element exists.
                if (tagSer.dPt != null && tagSer.dPt.Length > 0)
                {
                    ApplyDataPointPatterns(tagSer.dPt, styleSheet, seriesCache);
                }
               
                //ErrorBars
                if (tagSer.errBars != null && tagSer.errBars.Length > 0)
                {
                    // Each error bar resolves its style against the style sheet before the array
                    // is stored on the series as it stands.
                    foreach (var item in tagSer.errBars)
                    {
                        item.ApplyStyleSheet(styleSheet);
                    }

                    seriesCache.ErrorBars = tagSer.errBars;
                }

                seriesCaches.Add(seriesCache);
            }

        }
    }

    /// <summary>
    /// For a reference only the formula is kept, and BubbleCount is set to 0 because iValCount is
    /// never updated on that path. Inline data supplies both the parsed values and the declared
    /// point count. A null source or item changes nothing.
    /// </summary>
    private static void SetBubbleSizeData(CT_NumDataSource tagNumDataSource, SeriesCache seriesCache)
    {
        if (tagNumDataSource != null && tagNumDataSource.Item != null)
        {
            int iValCount = 0;
            if (tagNumDataSource.Item is CT_NumRef)
            {
                CT_NumRef numRef = tagNumDataSource.Item as CT_NumRef;
                seriesCache.BubbleFormula = numRef.f;
                seriesCache.BubbleCount = iValCount;
            }
            else if (tagNumDataSource.Item is CT_NumData)
            {
                CT_NumData numData = tagNumDataSource.Item as CT_NumData;
                seriesCache.BubbleList = ReadNumberValues(numData, out iValCount);
                seriesCache.BubbleCount = iValCount;
            }
        }
    }

    /// <summary>
    /// The radar style picks one SeriesType, shared by every series of this chart, before the
    /// per-series loop runs. An absent varyColors element counts as false, as for bubble charts.
    /// </summary>
    private static void BuildRadarSeries(FarPoint.Excel.JalneFenChart chart, CT_RadarChart radarChart, CT_OfficeStyleSheet styleSheet, int order, out List<SeriesCache> seriesCaches)
    {
        seriesCaches = null;
        if (radarChart != null)
        {
            var type = GetRadarSeriesType(radarChart.radarStyle);
            var varyColors = radarChart.varyColors != null ? radarChart.varyColors.val : false;
            var axisIds = ReadUnsignedIntList(radarChart.axId);
            BuildRadarSeriesList(chart, radarChart.ser, styleSheet, order, type, varyColors, axisIds, out seriesCaches);
        }
    }

    /// <summary>
    /// Maps standard to Radar, marker to RadarMaker and filled to FillRadar. A missing style
    /// element or any other value falls back to Radar.
    /// </summary>
    private static SeriesType GetRadarSeriesType(CT_RadarStyle tagRadarStyle)
    {
        if (tagRadarStyle != null)
        {
            switch (tagRadarStyle.val)
            {
                case ST_RadarStyle.standard:
                    return SeriesType.Radar;
                case ST_RadarStyle.marker:
                    return SeriesType.RadarMaker;
                case ST_RadarStyle.filled:
                    return SeriesType.FillRadar;
            }
        }

        return SeriesType.Radar;
    }

    /// <summary>
    /// SeriesIndex, vary-colors and the X/Y axis ids are assigned as for bubble series, with the
    /// same need for at least two axis ids.
    /// </summary>
    private static void BuildRadarSeriesList(FarPoint.Excel.JalneFenChart chart, CT_RadarSer[] series, CT_OfficeStyleSheet styleSheet, int aiOrder, SeriesType type, bool varyColors, List<int> axisIds, out List<SeriesCache> seriesCaches)
    {
        seriesCaches = null;

        if (series != null)
        {
            seriesCaches = new List<SeriesCache>();
            for (int i = 0; i < series.Length; i++)
            {
                CT_RadarSer tagSer = series[i];
                SeriesCache seriesCache = new SeriesCache();
                seriesCache.SeriesType = type;
                seriesCache.SeriesIndex = i + aiOrder;

                seriesCache.VaryColors = varyColors;
                seriesCache.XAxisID = axisIds[0];
                seriesCache.YAxisID = axisIds[1];

                if (tagSer.tx != null)
                {
                    SetSeriesName(tagSer.tx, seriesCache);
                }
                if (tagSer.cat != null)
                {
                    SetCategoryData(tagSer.cat, seriesCache);
                }

                if (tagSer.val != null)
                {
                    SetValueData(tagSer.val, seriesCache);
                }

                if (tagSer.spPr != null)
                {
                    FarPoint.Excel.Pattern pattern;
                    // Filled radars take the full shape fill. Other radar styles read only the
                    // outline, passing 2.25 to CreateLinePattern. A series that has shape
                    // properties but no outline gets a null pattern.
                    if (type == SeriesType.FillRadar)
                    {
                        GetShapePattern(tagSer.spPr, styleSheet, out pattern);
                    }
                    else if (tagSer.spPr.ln != null)
                    {
                        CreateLinePattern(tagSer.spPr.ln, styleSheet, out pattern, 2.25f, false);
                    }
                    else
                    {
                        pattern = null;
                    }
                    seriesCache.SeriesPattern = pattern;
                }
                // Every radar style is flagged as a line pattern, filled included, and the marker
                // settings are then applied to that same pattern.
                seriesCache.SeriesPattern.IsLinePattern = true;

                // Marker
                ApplyMarker(tagSer.marker, styleSheet, seriesCache.SeriesPattern);

                if (tagSer.dLbls != null && tagSer.dLbls.Items != null && tagSer.dLbls.ItemsElementName != null)
                {
                    ApplyDataLabelOptions(chart, tagSer.dLbls.Items, tagSer.dLbls.ItemsElementName, seriesCache);
                }

                // DataPoint
                if (tagSer.dPt != null && tagSer.dPt.Length > 0)
                {
                    ApplyDataPointPatterns(tagSer.dPt, styleSheet, seriesCache);
                }

                seriesCaches.Add(seriesCache);
            }

        }
    }

    /// <summary>
    /// Resolves one SeriesType for the whole plot area from the series layouts. It then builds a
    /// SeriesCache per series carrying histogram binning, hierarchy label layout, box-and-whisker
    /// statistics, data dimensions and style-derived defaults. tagChartStyle is read without a null
    /// check, so a chart style is required whenever series exist. With no series, seriesCaches
    /// stays null, seriesType stays None and useGap stays true.
    /// </summary>
    private static void BuildChartExSeries(FarPoint.Excel.JalneFenChart chart, CT_PlotAreaRegion tagPlotAreaRegion, CT_ChartData tagChartData, CT_OfficeStyleSheet styleSheet, int aiOrder, out List<SeriesCache> seriesCaches, out SeriesType seriesType, out bool useGap, CT_ChartStyle tagChartStyle, CT_ColorStyle pTagColorStyle)
    {
        seriesCaches = null;
        useGap = true;
        seriesType = SeriesType.None;
        CT_Series[] series = tagPlotAreaRegion.series;
        if (series != null)
        {
            seriesType = GetChartExSeriesType(series);
            // Funnel is the only type that turns the gap off.
            if (seriesType == SeriesType.Funnel)
            {
                useGap = false;
            }
            seriesCaches = new List<SeriesCache>();
            for (int i = 0; i < series.Length; i++)
            {
                CT_Series tagSer = series[i];
                // Axis ids are read per series here, unlike bubble and radar charts, which share
                // one chart-level list.
                var axisIds = ReadExUnsignedIntList(tagSer.axisId);

                SeriesCache seriesCache = new SeriesCache();
                seriesCache.SeriesIndex = i + aiOrder;
                seriesCache.SeriesType = seriesType;
                // Extended series always use X axis id 0. The Y axis is the series' first axisId,
                // or 1 when it lists none.
                seriesCache.XAxisID = 0;
                seriesCache.YAxisID = axisIds.Count > 0 ? axisIds[0] : 1;
                // Hidden is copied straight from the series attribute.
                seriesCache.IsHidden = tagSer.hidden;


                if (tagSer.ownerIdxSpecified)
                {
                    // ownerIdx is used only when its Specified flag is set. Values outside the
                    // Int16 range make Convert.ToInt16 throw an OverflowException.
                    seriesCache.OwnerIndex = System.Convert.ToInt16(tagSer.ownerIdx);
                }

                if (tagSer.layoutPr != null)
                {
                    if (tagSer.layoutPr.Item != null)
                    {
                        if (tagSer.layoutPr.Item is CT_Binning)
                        {
                            CT_Binning binning = tagSer.layoutPr.Item as CT_Binning;
                            // An empty binning element means automatic bins, a double gives a
                            // fixed bin width and an unsigned int gives a fixed number of bins.
                            if (binning.Item == null)
                            {
                                seriesCache.BinType = HistogramBinType.Automatic;
                            }
                            else if (binning.Item is CT_Double)
                            {
                                seriesCache.BinType = HistogramBinType.BinSize;
                                seriesCache.BinSize = (binning.Item as CT_Double).val;
                            }
                            else if (binning.Item is CT_UnsignedInt)
                            {
                                seriesCache.BinType = HistogramBinType.BinCount;
                                seriesCache.BinCount = (binning.Item as CT_UnsignedInt).val;
                            }

                            // Overflow is marked present only when the element exists. Its text
                            // "auto" switches to automatic, and any other text is parsed as an
                            // invariant-culture number, so "10.5" gives an OverFlowValue of 10.5.
                            // Without the element, OverFlow is left unchanged but AutoOverFlow is
                            // still set true.
                            if (binning.overflow != null)
                            {
                                seriesCache.OverFlow = true;
                                if ((binning.overflow).ToString() == "auto")
                                {
                                    seriesCache.AutoOverFlow = true;
                                }
                                else
                                {
                                    seriesCache.AutoOverFlow = false;
                                    seriesCache.OverFlowValue = Double.Parse(binning.overflow.ToString(CultureInfo.InvariantCulture.NumberFormat), CultureInfo.InvariantCulture);
                                }
                            }
                            else
                            {
                                seriesCache.AutoOverFlow = true;
                            }

                            // Underflow follows the same rules as overflow and fills the matching
                            // UnderFlow fields.
                            if (binning.underflow != null)
                            {
                                seriesCache.UnderFlow = true;
                                if ((binning.underflow).ToString() == "auto")
                                {
                                    seriesCache.AutoUnderFlow = true;
                                }
                                else
                                {
                                    seriesCache.AutoUnderFlow = false;
                                    seriesCache.UnderFlowValue = Double.Parse(binning.underflow.ToString(CultureInfo.InvariantCulture.NumberFormat), CultureInfo.InvariantCulture);
                                }
                            }
                            else
                            {
                                seriesCache.AutoUnderFlow = true;
                            }
                        }
                        else if (tagSer.layoutPr.Item is CT_Aggregation)
                        {
                            // Aggregation layout groups by category and treats both tails as
                            // automatic, without touching OverFlow or UnderFlow.
                            seriesCache.BinType = HistogramBinType.ByCategory;
                            seriesCache.AutoOverFlow = true;
                            seriesCache.AutoUnderFlow = true;
                        }
                    }

                    if (tagSer.layoutPr.parentLabelLayout != null)
                    {
                        // Values outside the three handled cases leave LabelOption unchanged.
                        switch (tagSer.layoutPr.parentLabelLayout.val)
                        {
                            case ST_ParentLabelLayout.banner:
                                seriesCache.LabelOption = LabelOption.Banner;
                                break;
                            case ST_ParentLabelLayout.none:
                                seriesCache.LabelOption = LabelOption.None;
                                break;
                            case ST_ParentLabelLayout.overlapping:
                                seriesCache.LabelOption = LabelOption.Overlapping;
                                break;
                        }
                    }

                    // Connector lines are copied only when explicitly specified, so an unspecified
                    // value keeps whatever the cache already holds.
                    if (tagSer.layoutPr.visibility != null && tagSer.layoutPr.visibility.connectorLinesSpecified)
                    {
                        seriesCache.ShowConnectorLine = tagSer.layoutPr.visibility.connectorLines;
                    }

                    if(tagSer.layoutPr.subtotals != null && tagSer.layoutPr.subtotals.idx != null )
                    {
                        // Totals gets one entry per subtotal index, copied in order, so indexes 2
                        // and 5 give Totals {2, 5}.
                        seriesCache.Totals = new uint[tagSer.layoutPr.subtotals.idx.Length];
                        for(int k =0;k<seriesCache.Totals.Length;k++)
                        {
                            seriesCache.Totals[k] = tagSer.layoutPr.subtotals.idx[k].val;

                        }
                    }


                    // These four visibility flags are copied as they stand whenever a visibility
                    // element exists, with no Specified check, unlike connector lines.
                    if (tagSer.layoutPr.visibility != null)
                    {
                        seriesCache.MeanLine = tagSer.layoutPr.visibility.meanLine;
                    }
                    if (tagSer.layoutPr.visibility != null)
                    {
                        seriesCache.MeanMarker = tagSer.layoutPr.visibility.meanMarker;
                    }
                    if (tagSer.layoutPr.visibility != null)
                    {
                        seriesCache.Nonoutliers = tagSer.layoutPr.visibility.nonoutliers;
                    }
                    if (tagSer.layoutPr.visibility != null)
                    {
                        seriesCache.Outliers = tagSer.layoutPr.visibility.outliers;
                    }
                    if (tagSer.layoutPr.statistics != null)
                    {

                        // Only the inclusive quartile method maps to InclusiveMedian. Every other
                        // value, exclusive included, gives ExclusiveMedian.
                        seriesCache.QuartileMethod = (tagSer.layoutPr.statistics.quartileMethod != ST_QuartileMethod.inclusive) ? BoxWhiskerQuartileMethodType.ExclusiveMedian : BoxWhiskerQuartileMethodType.InclusiveMedian;
                    }
                }

                if (tagSer.tx != null)
                {
                    SetSeriesTitleText(tagSer.tx, seriesCache);
                }

                if (tagSer.dataId != null)
                {
                    // This must run after SeriesType is set above, because SetDataDimensions
                    // collects hierarchical category levels only for sunburst and treemap.
                    SetDataDimensions(tagSer.dataId, seriesCache, tagChartData);
                }

                BorderLine border = null;
                FillInfo fillInfo = null;
                Font font = null;
                Color foreColor = System.Drawing.Color.White;
                // ReadStyleEntry fills all four outputs from the chart style's data label entry.
                // Each one is copied to the series only when present, and a Color.Empty fore color
                // counts as absent, so the cache keeps its own values otherwise.
                ReadStyleEntry(styleSheet, tagChartStyle.dataLabel, pTagColorStyle, out fillInfo, out border, out font, out foreColor);

                if (font != null)
                {
                    seriesCache.SeriesLabelFont = font;
                }

                if (fillInfo != null)
                {
                    seriesCache.SeriesLabelFillInfor = fillInfo;
                }

                if (border != null)
                {
                    seriesCache.SeriesLabelBorder = border;
                }
                if (foreColor != Color.Empty)
                {
                    seriesCache.SeriesLabelForeColor = foreColor;
                }

                // DataPoint
                var dataPointStyle = tagChartStyle.dataPoint;
                FarPoint.Excel.Pattern pattern;
                // The pareto-line flag lets BuildShapePattern treat this series as a line. The
                // three style sources are then attached to the pattern so they travel with it.
                BuildShapePattern(tagSer.spPr, styleSheet, out pattern, tagSer.layoutId == ST_SeriesLayout.paretoLine, seriesCache, true);
                seriesCache.SeriesPattern = pattern;

                seriesCache.SeriesPattern.officeStyleSheet = styleSheet;
                seriesCache.SeriesPattern.styleEntry = dataPointStyle;
                seriesCache.SeriesPattern.colorStyle = pTagColorStyle;

                // Get Style -> Border
                if (seriesCache.SeriesPattern.Border == null)
                {
                    BorderLine lineInfo = null;
                    // Because && binds tighter than ||, the data-point line style is used for a
                    // pareto line. It is also used when the data-point style has a gradient fill
                    // but no outline of its own and the layout is funnel, waterfall or clustered
                    // column. Every other series takes its border from the data-point style.
                    if (tagSer.layoutId == ST_SeriesLayout.paretoLine
                        || !(dataPointStyle != null && dataPointStyle.spPr != null && dataPointStyle.spPr.ln != null)
                            && dataPointStyle != null && dataPointStyle.spPr != null && dataPointStyle.spPr.gradFill != null
                            && (tagSer.layoutId == ST_SeriesLayout.funnel
                            || tagSer.layoutId == ST_SeriesLayout.waterfall
                            || tagSer.layoutId == ST_SeriesLayout.clusteredColumn))
                    {
                        GetStyleBorder(styleSheet, tagChartStyle.dataPointLine, out lineInfo, pTagColorStyle, true);
                    }
                    else
                    {

                        GetStyleBorder(styleSheet, dataPointStyle, out lineInfo, pTagColorStyle, true);
                    }

                    // A style border of width 0 is widened to DefaultBorderWidth. The result goes
                    // into DefaultBorder, so Border stays null and explicit and style-derived
                    // borders remain distinguishable.
                    if (lineInfo != null && lineInfo.Width == 0f)
                    {
                        lineInfo.Width = DefaultBorderWidth;
                    }
                    seriesCache.SeriesPattern.DefaultBorder = lineInfo;
                }

                // Get Style -> Fill
                if (seriesCache.SeriesPattern.Fill == null)
                {
                    FillInfo fillInfo2 = null;
                    // As with the border, a style fill is looked up only when the series has no
                    // explicit fill, and it is kept in DefaultFill rather than Fill.
                    GetStyleEntryFill(styleSheet, dataPointStyle, pTagColorStyle, out fillInfo2);
                    seriesCache.SeriesPattern.DefaultFill = fillInfo2;
                }

                // Called whether or not the series has a dataLabels element.
                ApplyDataLabels(tagSer.dataLabels, seriesCache);

                CT_DataPoint[] dPt = tagSer.dataPt;
                if (dPt != null && dPt.Length > 0)
                {
                    // Point overrides get the same data-point style and color style as the series,
                    // so they can fall back to them.
                    ApplyExtendedDataPoints(dPt, styleSheet, seriesCache, dataPointStyle, pTagColorStyle, seriesCache);
                }

                seriesCaches.Add(seriesCache);
            }
        }
    }

    /// <summary>
    /// Scans the series in order and stops at the first box-whisker, sunburst, treemap, waterfall,
    /// pareto-line or funnel layout. A clustered column only records Histogram and keeps scanning,
    /// so [clusteredColumn, paretoLine] yields Pareto while [clusteredColumn] alone yields
    /// Histogram. With no recognized layout the result is None.
    /// </summary>
    private static SeriesType GetChartExSeriesType(CT_Series[] series)
    {
        SeriesType type = SeriesType.None;
        for (int i = 0; i < series.Length; i++)
        {
            if (series[i].layoutId == ST_SeriesLayout.boxWhisker)
            {
                type = SeriesType.ClusteredBoxWhisker;
                break;
            }
            else if (series[i].layoutId == ST_SeriesLayout.sunburst)
            {
                type = SeriesType.Sunburst;
                break;
            }
            else if (series[i].layoutId == ST_SeriesLayout.treemap)
            {
                type = SeriesType.TreeMap;
                break;
            }
            else if (series[i].layoutId == ST_SeriesLayout.waterfall)
            {
                type = SeriesType.Waterfall;
                break;
            }
            else if (series[i].layoutId == ST_SeriesLayout.clusteredColumn)
            {
                type = SeriesType.Histogram;
            }
            else if (series[i].layoutId == ST_SeriesLayout.paretoLine)
            {
                type = SeriesType.Pareto;
                break;
            }
            else if (series[i].layoutId == ST_SeriesLayout.funnel)
            {
                type = SeriesType.Funnel;
                break;
            }
        }

        return type;
    }

    /// <summary>
    /// Marks the name as specified as soon as a text item exists, even when no name string ends up
    /// set. An inline string is used directly as the name.
    /// </summary>
    private static void SetSeriesName(CT_SerTx tagSerTx, SeriesCache seriesCache)
    {
        if (tagSerTx != null && tagSerTx.Item != null && seriesCache != null)
        {
            seriesCache.SeriesNameSpecified = true;

            if (tagSerTx.Item is CT_StrRef)
            {
                int iValCount;
                CT_StrRef strRef = tagSerTx.Item as CT_StrRef;
                seriesCache.SeriesNameFormula = strRef.f;
                List<string> valueList = ReadStringCache(strRef.strCache, out iValCount);
                // iValCount is the declared ptCount, so the cached text becomes the name only when
                // ptCount is exactly 1. With ptCount 2, for example, SeriesName stays unset
                // although the formula is kept.
                if (iValCount == 1)
                {
                    seriesCache.SeriesName = valueList[0];
                }
            }
            else if (tagSerTx.Item is String)
            {
                seriesCache.SeriesName = tagSerTx.Item.ToString();
            }
        }
    }
    /// <summary>
    /// Walks every text-data item: strings set the name and formulas set the name formula, so with
    /// several strings the last one wins. Items of any other type are ignored.
    /// </summary>
    private static void SetSeriesTitleText(CT_Text tagText, SeriesCache seriesCache)
    {
        if (tagText != null && tagText.Item != null && seriesCache != null)
        {
            seriesCache.SeriesNameSpecified = true;

            if (tagText.Item is CT_TextData)
            {
                CT_TextData textData = tagText.Item as CT_TextData;
                if (textData.Items != null && textData.Items.Length > 0)
                {
                    for (int j1 = 0; j1 < textData.Items.Length; j1++)
                    {
                        if (textData.Items[j1] is String)
                        {
                            seriesCache.SeriesName = textData.Items[j1].ToString();
                        }
                        else if (textData.Items[j1] is CT_Formula)
                        {
                            seriesCache.SeriesNameFormula = (textData.Items[j1] as CT_Formula).Value;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Dispatches on the kind of category source. String sources fill only CategoryValueList.
    /// Numeric sources fill both the invariant-culture string list and the parsed double list,
    /// which line up one to one. CategoryCount is the declared ptCount in every case except
    /// multi-level references, which set only the formula.
    /// </summary>
    private static void SetCategoryData(CT_AxDataSource tagAxDataSource, SeriesCache seriesCache)
    {
        if (tagAxDataSource != null && tagAxDataSource.Item != null && seriesCache != null)
        {
            int iValCount;
            if (tagAxDataSource.Item is CT_StrRef)
            {
                CT_StrRef strRef = tagAxDataSource.Item as CT_StrRef;
                seriesCache.CategotyFormula = strRef.f;
                List<string> valueList = ReadStringCache(strRef.strCache, out iValCount);
                seriesCache.CategoryValueList = valueList;
                seriesCache.CategoryCount = iValCount;
            }
            else if (tagAxDataSource.Item is CT_StrData)
            {
                CT_StrData strData = tagAxDataSource.Item as CT_StrData;
                List<string> valueList = ReadStringCache(strData, out iValCount);
                seriesCache.CategoryValueList = valueList;
                seriesCache.CategoryCount = iValCount;
            }
            else if (tagAxDataSource.Item is CT_NumRef)
            {
                CT_NumRef numRef = tagAxDataSource.Item as CT_NumRef;
                seriesCache.CategotyFormula = numRef.f;
                List<string> valueList = ReadNumberStrings(numRef.numCache, out iValCount);
                // Both reads report the same ptCount, so the second assignment to iValCount keeps
                // the same value.
                List<double> numberList = ReadNumberValues(numRef.numCache, out iValCount);
                seriesCache.CategoryValueList = valueList;
                seriesCache.CategoryDoubleList = numberList;
                seriesCache.CategoryCount = iValCount;
            }
            else if (tagAxDataSource.Item is CT_NumData)
            {
                CT_NumData numData = tagAxDataSource.Item as CT_NumData;
                List<string> valueList = ReadNumberStrings(numData, out iValCount);
                List<double> numberList = ReadNumberValues(numData, out iValCount);
                seriesCache.CategoryValueList = valueList;
                seriesCache.CategoryDoubleList = numberList;
                seriesCache.CategoryCount = iValCount;
            }
            else if (tagAxDataSource.Item is CT_MultiLvlStrRef)
            {

                CT_MultiLvlStrRef multiLvlStrRef = tagAxDataSource.Item as CT_MultiLvlStrRef;
                String f = multiLvlStrRef.f;
                // Every parenthesis anywhere in the formula is removed, so "(Sheet1!$A$1:$B$4)"
                // becomes "Sheet1!$A$1:$B$4". No category values or count are stored for
                // multi-level references.
                if (f.Contains("("))
                {
                    f = f.Replace("(", String.Empty);
                }
                if (f.Contains(")"))
                {
                    f = f.Replace(")", String.Empty);
                }

                seriesCache.CategotyFormula = f;


            }
        }
    }
    /// <summary>
    /// Uses only the first data block whose id matches the series dataId and returns once that
    /// block is processed. With no match the series keeps whatever it already had. seriesCache.SeriesType
    /// must already be set, because it decides whether sunburst and treemap levels are read.
    /// </summary>
    private static void SetDataDimensions(CT_DataId tagSerDataId, SeriesCache seriesCache, CT_ChartData tagChartData)
    {
        if (tagChartData != null && tagChartData.data != null && seriesCache != null)
        {
            CT_Data[] data = tagChartData.data;
            for (int dataIndex = 0; dataIndex < data.Length; dataIndex++)
            {
                if (data[dataIndex].id == tagSerDataId.val)
                {
                    // Each dimension is handled with fresh locals and written to the series on its
                    // own, so a later dimension of the same type overwrites an earlier one.
                    for (int j1 = 0; j1 < data[dataIndex].Items.Length; j1++)
                    {

                        object objType = null;
                        object objFormula = null;
                        List<string> lstValueList = null;
                        List<IList<string>> lstCollectionValueList = null;
                        List<double> lstNumberValueList = null;

                        uint vaCount = 0;
                        // Orientation defaults to Horizontal and becomes Vertical only when the
                        // formula direction is col.
                        String orientation = "Horizontal";

                        // Get CategoryFormula
                        if (data[dataIndex].Items[j1] is CT_StringDimension)
                        {
                            CT_StringDimension tagCatDimension = data[dataIndex].Items[j1] as CT_StringDimension;
                            objType = tagCatDimension.type;

                            // Get CategoryFormula
                            if (tagCatDimension.Items[0] is CT_Formula)
                            {
                                // Only the first item decides the kind of dimension, so when it is
                                // a formula, any literal levels after it are not read.
                                objFormula = (tagCatDimension.Items[0] as CT_Formula).Value;
                                var dir = (tagCatDimension.Items[0] as CT_Formula).dir;
                                if (dir == (int)ST_FormulaDirection.col)
                                {
                                    orientation = "Vertical";
                                }
                            }
                            // Get CategoryCollectionValueList
                            else if (seriesCache.SeriesType == SeriesType.Sunburst || seriesCache.SeriesType == SeriesType.TreeMap)
                            {
                                // Sunburst and treemap keep every level as its own list, in item
                                // order. vaCount ends up holding only the last level's count and
                                // is not stored.
                                lstCollectionValueList = new List<IList<string>>();
                                for (int i = 0; i < tagCatDimension.Items.Length; i++)
                                {
                                    lstCollectionValueList.Add(ReadStringLevel(tagCatDimension.Items[i] as CT_StringLevel, out vaCount));
                                }
                            }
                            // Get CategoryValueList
                            else if (tagCatDimension.Items[0] is CT_StringLevel)
                            {
                                // Other chart types read only the first string level.
                                lstValueList = ReadStringLevel(tagCatDimension.Items[0] as CT_StringLevel, out vaCount);
                            }
                        }
                        // Get ValueFormula
                        else if (data[dataIndex].Items[j1] is CT_NumericDimension)
                        {
                            CT_NumericDimension tagValDimension = data[dataIndex].Items[j1] as CT_NumericDimension;
                            objType = tagValDimension.type;

                            // Get ValueFormula
                            if (tagValDimension.Items[0] is CT_Formula)
                            {
                                objFormula = (tagValDimension.Items[0] as CT_Formula).Value;
                                var dir = (tagValDimension.Items[0] as CT_Formula).dir;
                                if (dir == (int)ST_FormulaDirection.col)
                                {
                                    orientation = "Vertical";
                                }
                            }
                            // Get ValueList
                            else if (tagValDimension.Items[0] is CT_NumericLevel)
                            {
                                // Numeric values come only from the first numeric level.
                                lstNumberValueList = ReadNumericValues(tagValDimension.Items[0] as CT_NumericLevel, out vaCount);
                            }
                        }
                        // Value
                        if (objType.ToString() == ST_NumericDimensionType.val.ToString() || objType.ToString() == ST_NumericDimensionType.size.ToString())
                        {
                            // Dimension types are compared by enum name text, so val and size
                            // dimensions both feed ValueFormula and ValueList. When both are
                            // present, the later one wins.
                            if (objFormula != null)
                            {
                                seriesCache.ValueFormula = objFormula.ToString();
                                seriesCache.DataOrientation = orientation;
                            }
                            if (lstNumberValueList != null)
                            {
                                seriesCache.ValueList = lstNumberValueList;
                            }
                        }
                        else if (objType.ToString() == ST_StringDimensionType.cat.ToString())
                        {
                            if (objFormula != null)
                            {
                                // A category formula records CategoryOrientation, which is kept
                                // apart from the DataOrientation used for values.
                                seriesCache.CategotyFormula = objFormula.ToString();
                                seriesCache.CategoryOrientation = orientation;
                            }
                            if (lstValueList != null)
                            {
                                seriesCache.CategoryValueList = lstValueList;
                            }
                            if (lstCollectionValueList != null)
                            {
                                seriesCache.CategoryCollectionValueList = lstCollectionValueList;
                            }
                        }
                    } // end for
                    return;
                }
            } // end for
        }
    }

    /// <summary>
    /// For a reference, this stores the formula, the cached values and, when a cache exists, its
    /// format code as LabelNumberFormat. Inline data supplies the values and format code.
    /// ValueCount is the declared ptCount, or 0 when the cache or its points are missing.
    /// </summary>
    private static void SetValueData(CT_NumDataSource tagNumDataSource, SeriesCache seriesCache)
    {
        if (tagNumDataSource != null && tagNumDataSource.Item != null && seriesCache != null)
        {
            int iValCount;
            if (tagNumDataSource.Item is CT_NumRef)
            {
                CT_NumRef numRef = tagNumDataSource.Item as CT_NumRef;
                seriesCache.ValueFormula = numRef.f;
                seriesCache.ValueList = ReadNumberValues(numRef.numCache, out iValCount);
                if (numRef.numCache != null)
                {
                    seriesCache.LabelNumberFormat = numRef.numCache.formatCode;
                }
                seriesCache.ValueCount = iValCount;
            }
            else if (tagNumDataSource.Item is CT_NumData)
            {
                CT_NumData numData = tagNumDataSource.Item as CT_NumData;
                seriesCache.ValueList = ReadNumberValues(numData, out iValCount);
                seriesCache.LabelNumberFormat = numData.formatCode;
                seriesCache.ValueCount = iValCount;
            }
        }
    }

    /// <summary>
    /// Returns every cached text in array order plus the declared ptCount, and never returns null.
    /// The two are independent: ptCount 5 with three pt elements gives three strings and a count of
    /// 5. A missing pt array gives an empty list and 0 even if ptCount is set.
    /// </summary>
    private static List<String> ReadStringCache(CT_StrData tagStrCache, out int aiValCount)
    {
        List<String> lstValueList = new List<String>();
        aiValCount = 0;
        if (tagStrCache != null && tagStrCache.pt != null)
        {
            // A missing ptCount gives a count of 0 even when points are present.
            aiValCount = tagStrCache.ptCount != null ? (int)tagStrCache.ptCount.val : 0;
            foreach (CT_StrVal tagStrValue in tagStrCache.pt)
            {
                lstValueList.Add(tagStrValue.v);
            }
        }
        return lstValueList;
    }

    /// <summary>
    /// Formats each cached number with the invariant culture, so 1.5 becomes "1.5" whatever the
    /// current culture. The count follows the same ptCount rule as ReadStringCache.
    /// </summary>
    private static List<String> ReadNumberStrings(CT_NumData tagNumCache, out int aiValCount)
    {
        List<String> lstValueList = new List<String>();
        aiValCount = 0;
        if (tagNumCache != null && tagNumCache.pt != null)
        {
            aiValCount = tagNumCache.ptCount != null ? (int)tagNumCache.ptCount.val : 0;
            foreach (CT_NumVal tagNumValue in tagNumCache.pt)
            {
                String v = tagNumValue.v.ToString(CultureInfo.InvariantCulture.NumberFormat);
                lstValueList.Add(v);
            }
        }
        return lstValueList;
    }

    /// <summary>
    /// Produces one double per cached point by formatting it with the invariant culture and parsing
    /// it back with broad NumberStyles. A value that fails to parse becomes NaN instead of being
    /// dropped, so positions stay aligned with ReadNumberStrings.
    /// </summary>
    private static List<double> ReadNumberValues(CT_NumData tagNumCache, out int aiValCount)
    {
        List<double> lstNumberList = new List<double>();
        aiValCount = 0;
        if (tagNumCache != null && tagNumCache.pt != null)
        {
            aiValCount = tagNumCache.ptCount != null ? (int)tagNumCache.ptCount.val : 0;
            foreach (CT_NumVal tagNumValue in tagNumCache.pt)
            {
                String recordValue = tagNumValue.v.ToString(CultureInfo.InvariantCulture.NumberFormat);
                Double p;
                // With these styles and invariant number info, text such as "1,234" parses as
                // 1234, "(5)" as -5 and "1E3" as 1000.
                if (Double.TryParse(
                        recordValue,
                        NumberStyles.AllowDecimalPoint |
                        NumberStyles.AllowExponent |
                        NumberStyles.AllowLeadingSign |
                        NumberStyles.AllowLeadingWhite |
                        NumberStyles.AllowThousands |
                        NumberStyles.AllowParentheses |
                        NumberStyles.AllowTrailingSign |
                        NumberStyles.AllowTrailingWhite |
                        NumberStyles.AllowCurrencySymbol,
                        NumberFormatInfo.InvariantInfo,
                        out p
                        ))
                {
                    lstNumberList.Add(p);
                }
                else
                {
                    lstNumberList.Add(Double.NaN);
                }
            }
        }
        return lstNumberList;
    }
    /// <summary>
    /// Works like ReadStringCache but for extended-chart string levels. ptCount is a plain uint
    /// taken as it stands, and a point with a null value becomes an empty string so every point
    /// keeps its slot.
    /// </summary>
    private static List<String> ReadStringLevel(CT_StringLevel tagStrCache, out UInt32 aiValCount)
    {
        List<String> lstValueList = new List<String>();
        aiValCount = 0;
        if (tagStrCache != null && tagStrCache.pt != null)
        {
            aiValCount = tagStrCache.ptCount;
            foreach (CT_StringValue tagStrValue in tagStrCache.pt)
            {
                if (tagStrValue.Value != null)
                {
                    // Each value is turned into text using the invariant culture's number format.
                    String v = tagStrValue.Value.ToString(CultureInfo.InvariantCulture.NumberFormat);

                    lstValueList.Add(v);
                }
                else
                {
                    lstValueList.Add(String.Empty);
                }
            }
        }
        return lstValueList;
    }
}
