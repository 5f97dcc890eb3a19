/*
 * Turns bar, stacked bar, high-low, histogram, Pareto, waterfall, line and point chart series into
 * Excel.SeriesCache records for export, copying names, values, fills, borders, per-point
 * overrides, label settings and error bars onto each record. The Add methods build a cache through
 * a Create or Build helper, then file it in the primary or secondary list depending on the series'
 * y-axis id, the show3D flag and whether a pie or radar area exists. They share the seriesIndex
 * counter: the create helpers here stamp its current value onto a cache, and the Add methods move
 * it forward only after a cache is filed, so dropped series leave no gap. The per-point pattern
 * helpers start each point from a clone of the series pattern and overlay only the overrides found
 * at that index.
 */
using System;
using System.Collections.Generic;
using Chart = FarPoint.Win.Chart;
using DrawingML = FarPoint.Excel.EntityClassLibrary.DrawingML;
using Excel = FarPoint.Excel;

internal partial class ExcelChartAdapter : Excel.JalneFenChartReader2, Excel.JalneFenChartReader, Excel.JalneFenChartWriter2, Excel.JalneFenChartWriter, Excel.JalneFenChartWriter6, Excel.JalneFenChartWriter5, Excel.JalneFenChartWriter4, Excel.JalneFenChartReader4, Excel.JalneFenChartReader3, Excel.JalneFenChartReader7, Excel.JalneFenChartReader8, Excel.JalneFenChartReader9, Excel.JalneFenChartReader6, Excel.JalneFenChartWriter7, Excel.JalneFenChartReaderSetting, Excel.JalneFenChartWriterSupportCustomNames, Excel.JalneFenChartDesingTime
{
    /// <summary>
    /// Exports each member of a visible stacked bar group as its own cache. All members share the
    /// group's stacking type, percent flag and an overlap value of 1. Only the first member that is
    /// actually filed carries IsFirstSeries and the group's gap width and depth.
    /// </summary>
    private void AddStackedBarSeries(short sheetIndex, bool useDefaultStyle, bool vertical, Chart.StackedBarSeries stackedSeries, List<Excel.SeriesCache> primaryCaches, List<Excel.SeriesCache> secondaryCaches)
    {
        if (stackedSeries != null && stackedSeries.Visible)
        {
            bool isFirst = true;
            foreach (Chart.BarSeries barSeries in stackedSeries.Series)
            {
                // Members without data are skipped entirely and do not advance seriesIndex.
                if (barSeries != null && HasSeriesData(barSeries))
                {
                    Excel.SeriesCache cache = CreateBarCache(sheetIndex, useDefaultStyle, vertical, isFirst, barSeries);
                    // The group's y-axis id is used for every member, not each member's own. A
                    // null cache or an axis id missing from yAxisIds drops the member.
                    if (cache != null && yAxisIds.Count > 0 && yAxisIds.Contains(stackedSeries.YAxisId))
                    {
                        // Percent picks the 100% variant, so Percent true gives PercentStackedBar
                        // and false gives StackedBar.
                        cache.SeriesType = stackedSeries.Percent ? Excel.SeriesType.PercentStackedBar : Excel.SeriesType.StackedBar;
                        cache.Percent = stackedSeries.Percent;
                        cache.PcOverlap = 1f;
                        // isFirst is cleared only here, once a member passes every check. If the
                        // first member is dropped, the next member that is filed becomes the first
                        // series.
                        if (isFirst)
                        {
                            cache.IsFirstSeries = isFirst;
                            isFirst = false;
                            cache.GapWidth = stackedSeries.GapWidth;
                            cache.GapDepth = stackedSeries.GapDepth;
                        }
                        // A primary axis id, a 3D chart or a pie or radar area sends the cache to
                        // the primary list. Every other known axis sends it to the secondary list.
                        if (stackedSeries.YAxisId == primaryYAxisId || show3D || HasPieOrRadarArea())
                        {
                            primaryCaches.Add(cache);
                        }
                        else
                        {
                            secondaryCaches.Add(cache);
                        }
                        // The counter advances only after filing, so the next filed cache gets the
                        // following index.
                        seriesIndex++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Exports a high-low bar series as two stacked bar caches, high first and low second, that
    /// take two consecutive series indices. The two caches share one gap, overlap, shape, 3D and
    /// pattern setup. Only the high cache carries the name, the categories and the per-point
    /// patterns.
    /// </summary>
    private void AddHighLowBarSeries(short sheetIndex, bool useDefaultStyle, bool vertical, Chart.HighLowBarSeries highLowSeries, List<Excel.SeriesCache> primaryCaches, List<Excel.SeriesCache> secondaryCaches)
    {
        if (highLowSeries != null)
        {
            Excel.SeriesCache highCache = new Excel.SeriesCache();
            Excel.SeriesCache lowCache = new Excel.SeriesCache();
            highCache.SeriesType = Excel.SeriesType.StackedBar;
            lowCache.SeriesType = Excel.SeriesType.StackedBar;
            // Name and category data are copied to the high cache only. The low cache gets its
            // values and nothing else.
            CopyHighLowBarData(sheetIndex, useDefaultStyle, highCache, lowCache, highLowSeries);
            // The pair is treated as one group, so the high cache is always marked as the first
            // series.
            highCache.IsFirstSeries = true;
            // If seriesIndex is 4, the high cache gets 4 and the low cache gets 5. The counter
            // moves to 6 only if the pair is filed below.
            highCache.SeriesIndex = seriesIndex;
            lowCache.SeriesIndex = seriesIndex + 1;
            highCache.GapWidth = lowCache.GapWidth = highLowSeries.GapWidth;
            highCache.GapDepth = lowCache.GapDepth = highLowSeries.GapDepth;
            highCache.PcOverlap = lowCache.PcOverlap = 1f;
            highCache.Vertical = lowCache.Vertical = vertical;
            highCache.BarShape = lowCache.BarShape = highLowSeries.BarShape;
            highCache.Show3D = lowCache.Show3D = show3D;
            if (useDefaultStyle)
            {
                // The same pattern is assigned to both caches, and it also serves as the base that
                // per-point patterns are cloned from.
                highCache.SeriesPattern = lowCache.SeriesPattern = BuildPatternWithDefaultBorder(useDefaultStyle, highLowSeries.BarBorder, highLowSeries.BarFill);
            }
            else
            {
                highCache.SeriesPattern = lowCache.SeriesPattern = BuildPattern(highLowSeries.BarBorder, highLowSeries.BarFill);
            }
            // Per-point overrides are attached to the high cache only.
            Dictionary<int, Excel.Pattern> patterns = BuildHighLowPatterns(highLowSeries, highCache.SeriesPattern);
            if (patterns != null && patterns.Count > 0)
            {
                highCache.DataPointPattern = patterns;
            }
            if (highLowSeries.LabelVisible)
            {
                // The high cache shows values when the label includes the high value, and the low
                // cache when it includes the low value. Name, category and separator settings are
                // shared by both.
                highCache.ShowValuesOnLabels = highLowSeries.LabelContainsHighValue;
                lowCache.ShowValuesOnLabels = highLowSeries.LabelContainsLowValue;
                highCache.ShowSeriesNameOnLabels = lowCache.ShowSeriesNameOnLabels = highLowSeries.LabelContainsSeriesName;
                highCache.ShowCatogryNameOnLabels = lowCache.ShowCatogryNameOnLabels = highLowSeries.LabelContainsCategoryName;
                highCache.LabelSeparator = lowCache.LabelSeparator = highLowSeries.LabelSeparator;
            }
            // With an unknown axis id, neither cache is filed and seriesIndex stays where it was,
            // even though both caches were fully built.
            if (yAxisIds.Count > 0 && yAxisIds.Contains(highLowSeries.YAxisId))
            {
                if (highLowSeries.YAxisId == primaryYAxisId || show3D || HasPieOrRadarArea())
                {
                    primaryCaches.Add(highCache);
                    primaryCaches.Add(lowCache);
                }
                else
                {
                    secondaryCaches.Add(highCache);
                    secondaryCaches.Add(lowCache);
                }
                // Consumes two indices, matching the SeriesIndex values given to the high and low
                // caches.
                seriesIndex += 2;
            }
        }
    }

    /// <summary>
    /// Resolves the label number format and stores both its id and its text on the cache. With no
    /// formatter and an empty format string, the cache ends up with id -1 and an empty string.
    /// </summary>
    private void SetLabelFormat(FarPoint.Win.ILabelFormatter formatter, string numberFormat, bool negativeRed, Excel.SeriesCache cache)
    {
        int formatId = -1;
        string format = string.Empty;
        ResolveLabelFormat(formatter, numberFormat, negativeRed, out formatId, out format);
        cache.LabelNumberFormatID = formatId;
        cache.LabelNumberFormat = format;
    }

    /// <summary>
    /// A formatter takes precedence over numberFormat. The format string is consulted only when no
    /// formatter is given.
    /// </summary>
    private void ResolveLabelFormat(FarPoint.Win.ILabelFormatter formatter, string numberFormat, bool negativeRed, out int formatId, out string format)
    {
        formatId = -1;
        format = string.Empty;
        if (formatter != null)
        {
            // id starts at -1 and may be overwritten through ref by FormatWithLabelFormatter. The
            // short is then widened into the int output.
            short id = -1;
            format = FormatWithLabelFormatter(formatter, negativeRed, ref id);
            formatId = id;
            return;
        }
        if (!string.IsNullOrEmpty(numberFormat))
        {
            // A non-empty format string is resolved by ResolveSeriesName, which also supplies the
            // id through its out parameter.
            format = ResolveSeriesName(numberFormat, negativeRed, out formatId);
        }
    }

    /// <summary>
    /// Returns null when the series has no error bars. Otherwise it returns one converted entry for
    /// each non-null item, so a collection holding only nulls gives an empty array rather than
    /// null.
    /// </summary>
    private DrawingML.CT_ErrBars[] CreateErrorBars(Chart.XYSeries series)
    {
        if (series.sib != null && !series.sib.IsEmpty)
        {
            List<DrawingML.CT_ErrBars> errorBarsList = new List<DrawingML.CT_ErrBars>();
            foreach (Chart.ErrorBars errorBars in series.sib)
            {
                if (errorBars != null)
                {
                    errorBarsList.Add(ConvertErrorBars(errorBars));
                }
            }
            return errorBarsList.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Builds a new DrawingML error-bar element. Direction, bar type, value type, end-cap flag and
    /// value are copied straight across, each wrapped in its own element object, and the border
    /// line becomes the shape properties. A null input gives null.
    /// </summary>
    private DrawingML.CT_ErrBars ConvertErrorBars(Chart.ErrorBars errorBars)
    {
        if (errorBars == null)
        {
            return null;
        }
        DrawingML.CT_ErrBars result = new DrawingML.CT_ErrBars();
        result.errDir = new DrawingML.CT_ErrDir();
        result.errDir.val = errorBars.Direction;
        result.errBarType = new DrawingML.CT_ErrBarType();
        result.errBarType.val = errorBars.Type;
        result.errValType = new DrawingML.CT_ErrValType();
        result.errValType.val = errorBars.ValueType;
        result.noEndCap = new DrawingML.CT_Boolean();
        result.noEndCap.val = errorBars.NoEndCap;
        result.val = new DrawingML.CT_Double();
        result.val.val = errorBars.Value;
        result.spPr = new DrawingML.CT_ShapeProperties();
        result.spPr.Set(ConvertBorderLine(errorBars.Border));
        return result;
    }

    /// <summary>
    /// Builds the bar cache for a histogram from its first inner series plus the bin options. For a
    /// Pareto series it also appends a line cache built from the second inner series, so the list
    /// holds one or two entries. seriesIndex is read here but never advanced.
    /// </summary>
    private List<Excel.SeriesCache> CreateHistogramCaches(short sheetIndex, bool useDefaultStyle, bool vertical, bool isFirstSeries, Chart.HistogramSeries histogramSeries)
    {
        List<Excel.SeriesCache> caches = new List<Excel.SeriesCache>();
        Excel.SeriesCache cache = null;
        if (histogramSeries != null)
        {
            histogramSeries.m_j();
            cache = new Excel.SeriesCache();
            CopyCommonSeriesData(sheetIndex, cache, histogramSeries);
            // Styling and label settings come from the inner bar series at index 0, not from the
            // histogram object itself.
            Chart.BarSeries barSeries = histogramSeries.Series[0] as Chart.BarSeries;
            cache.Show3D = show3D;
            cache.SeriesIndex = seriesIndex;
            cache.IsFirstSeries = isFirstSeries;
            cache.GapWidth = barSeries.GapWidth;
            cache.GapDepth = barSeries.GapDepth;
            cache.VaryColors = barSeries.VaryColors;
            cache.Vertical = vertical;
            cache.BarShape = barSeries.BarShape;
            if (useDefaultStyle)
            {
                cache.SeriesPattern = BuildPatternWithDefaultBorder(useDefaultStyle, barSeries.BarBorder, barSeries.BarFill);
            }
            else
            {
                cache.SeriesPattern = BuildPattern(barSeries.BarBorder, barSeries.BarFill);
            }
            // Per-point patterns are built only when the inner bar series is visible. A null or
            // empty result leaves DataPointPattern unset.
            Dictionary<int, Excel.Pattern> patterns = barSeries.Visible ? BuildDataPointPatterns(barSeries.BarBorders, barSeries.BarFills, barSeries.Count, cache.SeriesPattern) : null;
            if (patterns != null && patterns.Count > 0)
            {
                cache.DataPointPattern = patterns;
            }
            if (barSeries.LabelVisible)
            {
                cache.ShowValuesOnLabels = barSeries.LabelContainsValue;
                cache.ShowSeriesNameOnLabels = barSeries.LabelContainsSeriesName;
                cache.ShowCatogryNameOnLabels = barSeries.LabelContainsCategoryName;
                cache.LabelSeparator = barSeries.LabelSeparator;
            }
            cache.LabelTextDirection = ToVerticalTextType(barSeries.LabelTextDirection);
            cache.LabelTextRotationAngle = barSeries.LabelRotationAngle;
            SetLabelFormat(barSeries.LabelFormatter, barSeries.LabelNumberFormat, barSeries.LabelNegativeRed, cache);
            cache.SeriesLabelFillInfor = ConvertFill(barSeries.LabelFill);
            cache.SeriesLabelBorder = ConvertBorderLine(barSeries.LabelBorder);
            // Only a solid fill gives a label text color. Other fill types leave
            // SeriesLabelForeColor as it was.
            if (barSeries.LabelTextFill != null && barSeries.LabelTextFill is Chart.SolidFill)
            {
                cache.SeriesLabelForeColor = ((Chart.SolidFill)barSeries.LabelTextFill).Color;
            }
            cache.SeriesLabelFont = barSeries.LabelTextFont;
            Chart.BinOption binOption = histogramSeries.BinOption;
            // The bin type is mapped by enum member name, so both enums must use the same names. A
            // name missing from Excel.HistogramBinType makes Enum.Parse throw.
            cache.BinType = (Excel.HistogramBinType)Enum.Parse(typeof(Excel.HistogramBinType), binOption.BinType.ToString());
            cache.BinSize = binOption.BinSize;
            // Convert.ToUInt32 throws an OverflowException when the bin count is negative.
            cache.BinCount = Convert.ToUInt32(binOption.BinCount);
            cache.OverFlow = binOption.IsOverflowBin;
            cache.UnderFlow = binOption.IsUnderflowBin;
            cache.AutoOverFlow = binOption.AutoOverFlow;
            cache.AutoUnderFlow = binOption.AutoUnderFlow;
            cache.OverFlowValue = binOption.OverFlowValue;
            cache.UnderFlowValue = binOption.UnderFlowValue;
            cache.IsUsedBinOption = true;
            cache.YAxisID = barSeries.YAxisId;
        }
        caches.Add(cache);
        if (histogramSeries is Chart.ParetoSeries)
        {
            // For a Pareto series, the line is the inner series at index 1.
            Chart.LineSeries paretoLine = histogramSeries.Series[1] as Chart.LineSeries;
            Excel.SeriesCache lineCache = CreateLineCache(sheetIndex, useDefaultStyle, paretoLine);
            lineCache.YAxisID = paretoLine.YAxisId;
            // OwnerIndex links the line to the histogram cache by the index that the histogram
            // cache was stamped with.
            lineCache.OwnerIndex = seriesIndex;
            caches.Add(lineCache);
        }
        return caches;
    }

    /// <summary>
    /// Builds one cache for a waterfall series. It takes no useDefaultStyle and always uses
    /// BuildPattern. seriesIndex is read but not advanced, and a null series gives a null cache.
    /// </summary>
    private Excel.SeriesCache CreateWaterfallCache(short sheetIndex, bool vertical, bool isFirstSeries, Chart.WaterfallSeries waterfallSeries)
    {
        Excel.SeriesCache cache = null;
        if (waterfallSeries != null)
        {
            cache = new Excel.SeriesCache();
            CopyCommonSeriesData(sheetIndex, cache, waterfallSeries);
            cache.Show3D = show3D;
            cache.SeriesIndex = seriesIndex;
            cache.IsFirstSeries = isFirstSeries;
            cache.GapWidth = waterfallSeries.GapWidth;
            cache.Vertical = vertical;
            cache.SeriesPattern = BuildPattern(waterfallSeries.Border, waterfallSeries.Fill);
            // Per-point patterns are built only when the series is visible.
            Dictionary<int, Excel.Pattern> patterns = waterfallSeries.Visible ? BuildDataPointPatterns(waterfallSeries.Borders, waterfallSeries.Fills, waterfallSeries.Count, cache.SeriesPattern) : null;
            if (patterns != null && patterns.Count > 0)
            {
                cache.DataPointPattern = patterns;
            }
            if (waterfallSeries.LabelVisible)
            {
                cache.ShowValuesOnLabels = waterfallSeries.LabelContainsValue;
                cache.ShowSeriesNameOnLabels = waterfallSeries.LabelContainsSeriesName;
                cache.ShowCatogryNameOnLabels = waterfallSeries.LabelContainsCategoryName;
                cache.LabelSeparator = waterfallSeries.LabelSeparator;
            }
            cache.LabelTextDirection = ToVerticalTextType(waterfallSeries.LabelTextDirection);
            cache.LabelTextRotationAngle = waterfallSeries.LabelRotationAngle;
            SetLabelFormat(waterfallSeries.LabelFormatter, waterfallSeries.LabelNumberFormat, waterfallSeries.LabelNegativeRed, cache);
            cache.SeriesLabelFillInfor = ConvertFill(waterfallSeries.LabelFill);
            cache.SeriesLabelBorder = ConvertBorderLine(waterfallSeries.LabelBorder);
            if (waterfallSeries.LabelTextFill != null && waterfallSeries.LabelTextFill is Chart.SolidFill)
            {
                cache.SeriesLabelForeColor = ((Chart.SolidFill)waterfallSeries.LabelTextFill).Color;
            }
            cache.SeriesLabelFont = waterfallSeries.LabelTextFont;
            // The text is split on commas and each part is parsed as an unsigned integer, so "2,5"
            // becomes {2, 5}. Null or empty text leaves Totals unset, and a non-numeric or
            // negative part makes Convert.ToUInt32 throw.
            string totalsText = waterfallSeries.m_c();
            if (!string.IsNullOrEmpty(totalsText))
            {
                string[] parts = totalsText.Split(new char[] { ',' });
                uint[] totals = new uint[parts.Length];
                for (int i = 0; i < parts.Length; i++)
                {
                    totals[i] = Convert.ToUInt32(parts[i]);
                }
                cache.Totals = totals;
            }
            cache.ShowConnectorLine = waterfallSeries.ShowConnectorLine;
        }
        return cache;
    }

    /// <summary>
    /// Copies the series name and category names. Values are copied only for waterfall, histogram
    /// and box-whisker series, and any other YSeries gets the name and categories alone.
    /// useDefaultStyle is fixed at false, and the last argument to each setter is true whatever the
    /// caller passes.
    /// </summary>
    private void CopyCommonSeriesData(short sheetIndex, Excel.SeriesCache cache, Chart.YSeries series)
    {
        if (series != null)
        {
            bool useDefaultStyle = false;
            cache.SeriesName = series.SeriesName;
            SetSeriesNameFromSource(sheetIndex, useDefaultStyle, series.SeriesNameDataSource, cache, true);
            SetCategoryNamesFromStrings(sheetIndex, useDefaultStyle, series.CategoryNames, cache, true);
            // Checks run in order and each branch returns early. A Pareto series passes the
            // HistogramSeries check, so its values come from the histogram values.
            if (series is Chart.WaterfallSeries)
            {
                SetValuesFromSource(sheetIndex, useDefaultStyle, 0, ((Chart.WaterfallSeries)series).Values, cache, true);
                return;
            }
            if (series is Chart.HistogramSeries)
            {
                SetValuesFromSource(sheetIndex, useDefaultStyle, 0, ((Chart.HistogramSeries)series).Values, cache, true);
                return;
            }
            if (series is Chart.BoxWhiskerSeries)
            {
                SetValuesFromSource(sheetIndex, useDefaultStyle, 0, ((Chart.BoxWhiskerSeries)series).Values, cache, true);
            }
        }
    }

    /// <summary>
    /// Uses a different set of setters from CopyCommonSeriesData. The series name and categories go
    /// to the high cache only, and each cache receives its own value set, starting at offset 0.
    /// </summary>
    private void CopyHighLowBarData(short sheetIndex, bool useDefaultStyle, Excel.SeriesCache highCache, Excel.SeriesCache lowCache, Chart.HighLowBarSeries highLowSeries)
    {
        highCache.SeriesName = highLowSeries.SeriesName;
        SetSeriesNameSource(sheetIndex, useDefaultStyle, highLowSeries.SeriesNameDataSource, highCache);
        SetCategoryNames(sheetIndex, useDefaultStyle, highLowSeries.CategoryNames, highCache);
        SetValues(sheetIndex, useDefaultStyle, 0, highLowSeries.HighValues, highCache);
        SetValues(sheetIndex, useDefaultStyle, 0, highLowSeries.LowValues, lowCache);
    }

    /// <summary>
    /// Returns null when neither collection has entries. Otherwise it maps point index to pattern,
    /// but only for points that have a border or fill override. For example, with pointCount 4, two
    /// borders and no fills, points 0 and 1 get a clone of the series pattern with the border
    /// replaced, and points 2 and 3 get no entry. Overrides past pointCount are ignored.
    /// </summary>
    private Dictionary<int, Excel.Pattern> BuildDataPointPatterns(Chart.LineCollection borders, Chart.FillCollection fills, int pointCount, Excel.Pattern seriesPattern)
    {
        Dictionary<int, Excel.Pattern> patterns = null;
        if (borders.Count > 0 || fills.Count > 0)
        {
            patterns = new Dictionary<int, Excel.Pattern>();
            for (int index = 0; index < pointCount; index++)
            {
                // Cloning leaves the series pattern itself unchanged while each point inherits its
                // other settings.
                Excel.Pattern pattern = seriesPattern != null ? seriesPattern.Clone() : new Excel.Pattern();
                Excel.BorderLine border = GetBorderAt(borders, index);
                Excel.FillInfo fill = GetFillAt(fills, index);
                if (border != null)
                {
                    pattern.Border = border;
                }
                if (fill != null)
                {
                    pattern.Fill = fill;
                }
                if (border != null || fill != null)
                {
                    // If both converters return null the point is left out, so the map may come
                    // back empty. Callers check Count before using it.
                    patterns.Add(index, pattern);
                }
            }
        }
        return patterns;
    }

    /// <summary>
    /// Returns null past the end of the collection, so a shorter override list leaves later points
    /// on the series pattern.
    /// </summary>
    private Excel.BorderLine GetBorderAt(Chart.LineCollection borders, int index)
    {
        Excel.BorderLine border = null;
        if (index < borders.Count)
        {
            border = ConvertBorderLine(borders[index]);
        }
        return border;
    }

    /// <summary>
    /// Returns null past the end of the fill collection, which means "no fill override" for that
    /// point.
    /// </summary>
    private Excel.FillInfo GetFillAt(Chart.FillCollection fills, int index)
    {
        Excel.FillInfo fill = null;
        if (index < fills.Count)
        {
            fill = ConvertFill(fills[index]);
        }
        return fill;
    }

    /// <summary>
    /// Unlike BuildDataPointPatterns, every point up to Count gets an entry once any bar style
    /// exists, even with no override at its own index. Such a point gets a plain clone of the
    /// series pattern.
    /// </summary>
    private Dictionary<int, Excel.Pattern> BuildHighLowPatterns(Chart.HighLowBarSeries highLowSeries, Excel.Pattern seriesPattern)
    {
        Dictionary<int, Excel.Pattern> patterns = null;
        if (highLowSeries != null && highLowSeries.Visible && HasBarStyles(highLowSeries))
        {
            patterns = new Dictionary<int, Excel.Pattern>();
            for (int index = 0; index < highLowSeries.Count; index++)
            {
                Excel.Pattern pattern = seriesPattern != null ? seriesPattern.Clone() : new Excel.Pattern();
                Excel.BorderLine border = GetBarBorderAt(highLowSeries, index);
                Excel.FillInfo fill = GetBarFillAt(highLowSeries, index);
                if (border != null)
                {
                    pattern.Border = border;
                }
                if (fill != null)
                {
                    pattern.Fill = fill;
                }
                patterns.Add(index, pattern);
            }
        }
        return patterns;
    }

    /// <summary>
    /// True when the series has at least one per-bar border or fill override.
    /// </summary>
    private bool HasBarStyles(Chart.HighLowBarSeries highLowSeries)
    {
        if (highLowSeries.BarBorders.Count > 0 || highLowSeries.BarFills.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Index bounds are checked against BarBorders only. Returns null when the index is past the
    /// end.
    /// </summary>
    private Excel.BorderLine GetBarBorderAt(Chart.HighLowBarSeries highLowSeries, int index)
    {
        Excel.BorderLine border = null;
        if (index < highLowSeries.BarBorders.Count)
        {
            border = ConvertBorderLine(highLowSeries.BarBorders[index]);
        }
        return border;
    }

    /// <summary>
    /// Returns null when the index is past the end of BarFills.
    /// </summary>
    private Excel.FillInfo GetBarFillAt(Chart.HighLowBarSeries highLowSeries, int index)
    {
        Excel.FillInfo fill = null;
        if (index < highLowSeries.BarFills.Count)
        {
            fill = ConvertFill(highLowSeries.BarFills[index]);
        }
        return fill;
    }

    /// <summary>
    /// Files one line cache with type Line. Here a 3D chart also sends the cache to the primary
    /// list, and seriesIndex advances only when the cache is filed.
    /// </summary>
    private void AddLineSeries(short sheetIndex, bool useDefaultStyle, Chart.LineSeries lineSeries, List<Excel.SeriesCache> primaryCaches, List<Excel.SeriesCache> secondaryCaches)
    {
        if (lineSeries != null)
        {
            Excel.SeriesCache cache = CreateLineCache(sheetIndex, useDefaultStyle, lineSeries);
            if (cache != null && yAxisIds.Count > 0 && yAxisIds.Contains(lineSeries.YAxisId))
            {
                cache.SeriesType = Excel.SeriesType.Line;
                if (lineSeries.YAxisId == primaryYAxisId || show3D || HasPieOrRadarArea())
                {
                    primaryCaches.Add(cache);
                }
                else
                {
                    secondaryCaches.Add(cache);
                }
                seriesIndex++;
            }
        }
    }

    /// <summary>
    /// Exports each member of a visible stacked line group with the group's stacking type and
    /// percent flag. Routing ignores show3D: only the primary axis id or a pie or radar area sends
    /// a cache to the primary list. No member is marked as the first series.
    /// </summary>
    private void AddStackedLineSeries(short sheetIndex, bool useDefaultStyle, Chart.StackedLineSeries stackedSeries, List<Excel.SeriesCache> primaryCaches, List<Excel.SeriesCache> secondaryCaches)
    {
        if (stackedSeries != null && stackedSeries.Visible)
        {
            foreach (Chart.LineSeries lineSeries in stackedSeries.Series)
            {
                if (lineSeries != null && HasSeriesData(lineSeries))
                {
                    Excel.SeriesCache cache = CreateLineCache(sheetIndex, useDefaultStyle, lineSeries);
                    if (cache != null && yAxisIds.Count > 0 && yAxisIds.Contains(stackedSeries.YAxisId))
                    {
                        cache.SeriesType = stackedSeries.Percent ? Excel.SeriesType.PercentStackedLine : Excel.SeriesType.StackedLine;
                        cache.Percent = stackedSeries.Percent;
                        if (stackedSeries.YAxisId == primaryYAxisId || HasPieOrRadarArea())
                        {
                            primaryCaches.Add(cache);
                        }
                        else
                        {
                            secondaryCaches.Add(cache);
                        }
                        seriesIndex++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a line cache with its pattern, markers, drop lines, per-point overrides, label
    /// settings and at most one error bar. It stamps the current seriesIndex without advancing it,
    /// so callers must increment the counter after filing.
    /// </summary>
    private Excel.SeriesCache CreateLineCache(short sheetIndex, bool useDefaultStyle, Chart.LineSeries lineSeries)
    {
        Excel.SeriesCache cache = null;
        if (lineSeries != null)
        {
            cache = new Excel.SeriesCache();
            CopyLineData(sheetIndex, useDefaultStyle, cache, lineSeries);
            cache.SeriesIndex = seriesIndex;
            cache.VaryColors = lineSeries.VaryColors;
            cache.GapDepth = lineSeries.GapDepth;
            cache.SeriesPattern = BuildPattern(lineSeries.LineBorder, lineSeries.LineFill);
            // SeriesPattern is used right away, so BuildPattern must return a non-null pattern
            // here.
            cache.SeriesPattern.SmoothLine = lineSeries.SmoothedLine;
            cache.DropLine = lineSeries.DropLinesVisible;
            cache.DropLineBorder = ConvertBorderLine(lineSeries.DropLinesLine);
            cache.SeriesPattern.MarkerBorder = ConvertBorderLine(lineSeries.PointBorder);
            cache.SeriesPattern.MarkerFill = ConvertFill(lineSeries.PointFill);
            int markerSize;
            // The marker type and its size come back together, with the size delivered through the
            // out parameter.
            cache.SeriesPattern.LineMarker = GetMarkerType(lineSeries.PointMarker, out markerSize);
            cache.SeriesPattern.MarkSize = markerSize;
            // Per-point patterns are cloned from the finished series pattern, so they inherit the
            // smoothing and marker settings set above.
            Dictionary<int, Excel.Pattern> patterns = BuildLinePatterns(lineSeries, cache.SeriesPattern);
            if (patterns != null && patterns.Count > 0)
            {
                cache.DataPointPattern = patterns;
            }
            if (lineSeries.LabelVisible)
            {
                cache.ShowValuesOnLabels = lineSeries.LabelContainsValue;
                cache.ShowSeriesNameOnLabels = lineSeries.LabelContainsSeriesName;
                cache.ShowCatogryNameOnLabels = lineSeries.LabelContainsCategoryName;
                cache.LabelSeparator = lineSeries.LabelSeparator;
            }
            cache.LabelTextDirection = ToVerticalTextType(lineSeries.LabelTextDirection);
            cache.LabelTextRotationAngle = lineSeries.LabelRotationAngle;
            SetLabelFormat(lineSeries.LabelFormatter, lineSeries.LabelNumberFormat, lineSeries.LabelNegativeRed, cache);
            if (lineSeries.sib != null && !lineSeries.sib.IsEmpty)
            {
                // Only one error bar entry, read through the indexer with -1, is exported for a
                // line. Its direction element is cleared before storing.
                DrawingML.CT_ErrBars errorBars = ConvertErrorBars(lineSeries.sib[-1]);
                errorBars.errDir = null;
                cache.ErrorBars = new DrawingML.CT_ErrBars[] { errorBars };
            }
        }
        return cache;
    }

    /// <summary>
    /// Copies the name, categories and values. The last argument to each setter is true only when
    /// the line is a HistogramLine.
    /// </summary>
    private void CopyLineData(short sheetIndex, bool useDefaultStyle, Excel.SeriesCache cache, Chart.LineSeries lineSeries)
    {
        if (lineSeries != null)
        {
            bool isHistogramLine = lineSeries is Chart.HistogramLine;
            cache.SeriesName = lineSeries.SeriesName;
            SetSeriesNameFromSource(sheetIndex, useDefaultStyle, lineSeries.SeriesNameDataSource, cache, isHistogramLine);
            SetCategoryNamesFromStrings(sheetIndex, useDefaultStyle, lineSeries.CategoryNames, cache, isHistogramLine);
            SetValuesFromSource(sheetIndex, useDefaultStyle, 0, lineSeries.Values, cache, isHistogramLine);
        }
    }

    /// <summary>
    /// Returns null unless the series is visible and has at least one per-point collection. A point
    /// gets an entry only when one of its five overrides exists at its index. For example, with 3
    /// points and a single BuiltinMarker in PointMarkers, only point 0 gets an entry, with the
    /// marker type and size replaced and everything else taken from the series pattern.
    /// </summary>
    private Dictionary<int, Excel.Pattern> BuildLinePatterns(Chart.LineSeries lineSeries, Excel.Pattern seriesPattern)
    {
        Dictionary<int, Excel.Pattern> patterns = null;
        if (lineSeries != null && lineSeries.Visible && HasLineStyles(lineSeries))
        {
            patterns = new Dictionary<int, Excel.Pattern>();
            for (int index = 0; index < lineSeries.Count; index++)
            {
                Excel.Pattern pattern = seriesPattern != null ? seriesPattern.Clone() : new Excel.Pattern();
                Excel.BorderLine lineBorder = GetLineBorderAt(lineSeries, index);
                Excel.FillInfo lineFill = GetLineFillAt(lineSeries, index);
                Excel.BorderLine pointBorder = GetPointBorderAt(lineSeries, index);
                Excel.FillInfo pointFill = GetPointFillAt(lineSeries, index);
                Chart.BuiltinMarker marker = GetPointMarkerAt(lineSeries, index);
                if (lineBorder != null || lineFill != null || pointBorder != null || pointFill != null || marker != null)
                {
                    if (lineBorder != null)
                    {
                        pattern.Border = lineBorder;
                    }
                    if (lineFill != null)
                    {
                        pattern.Fill = lineFill;
                    }
                    if (pointBorder != null)
                    {
                        pattern.MarkerBorder = pointBorder;
                    }
                    if (pointFill != null)
                    {
                        pattern.MarkerFill = pointFill;
                    }
                    if (marker != null)
                    {
                        int markerSize;
                        pattern.LineMarker = GetMarkerType(marker, out markerSize);
                        pattern.MarkSize = markerSize;
                    }
                    patterns.Add(index, pattern);
                }
            }
        }
        return patterns;
    }

    /// <summary>
    /// True when any of the five per-point collections holds an entry.
    /// </summary>
    private bool HasLineStyles(Chart.LineSeries lineSeries)
    {
        if (lineSeries.LineBorders.Count > 0 || lineSeries.LineFills.Count > 0 || lineSeries.PointBorders.Count > 0 || lineSeries.PointFills.Count > 0 || lineSeries.PointMarkers.Count > 0)
        {
            return true;
        }
        return false;
    }

    private Excel.BorderLine GetLineBorderAt(Chart.LineSeries lineSeries, int index)
    {
        Excel.BorderLine border = null;
        if (index < lineSeries.LineBorders.Count)
        {
            border = ConvertBorderLine(lineSeries.LineBorders[index]);
        }
        return border;
    }

    private Excel.FillInfo GetLineFillAt(Chart.LineSeries lineSeries, int index)
    {
        Excel.FillInfo fill = null;
        if (index < lineSeries.LineFills.Count)
        {
            fill = ConvertFill(lineSeries.LineFills[index]);
        }
        return fill;
    }

    private Excel.BorderLine GetPointBorderAt(Chart.LineSeries lineSeries, int index)
    {
        Excel.BorderLine border = null;
        if (index < lineSeries.PointBorders.Count)
        {
            border = ConvertBorderLine(lineSeries.PointBorders[index]);
        }
        return border;
    }

    private Excel.FillInfo GetPointFillAt(Chart.LineSeries lineSeries, int index)
    {
        Excel.FillInfo fill = null;
        if (index < lineSeries.PointFills.Count)
        {
            fill = ConvertFill(lineSeries.PointFills[index]);
        }
        return fill;
    }

    /// <summary>
    /// Only BuiltinMarker overrides count. A null entry or any other marker type at that index is
    /// treated as no override.
    /// </summary>
    private Chart.BuiltinMarker GetPointMarkerAt(Chart.LineSeries lineSeries, int index)
    {
        Chart.BuiltinMarker marker = null;
        if (index < lineSeries.PointMarkers.Count && lineSeries.PointMarkers[index] != null && lineSeries.PointMarkers[index] is Chart.BuiltinMarker)
        {
            marker = lineSeries.PointMarkers[index] as Chart.BuiltinMarker;
        }
        return marker;
    }

    /// <summary>
    /// A point series is exported as a Line-type cache. Routing ignores show3D, and seriesIndex
    /// advances only when the cache is filed.
    /// </summary>
    private void AddPointSeries(short sheetIndex, bool useDefaultStyle, Chart.PointSeries pointSeries, List<Excel.SeriesCache> primaryCaches, List<Excel.SeriesCache> secondaryCaches)
    {
        if (pointSeries != null)
        {
            Excel.SeriesCache cache = BuildPointSeriesCache(sheetIndex, useDefaultStyle, pointSeries);
            if (cache != null && yAxisIds.Count > 0 && yAxisIds.Contains(pointSeries.YAxisId))
            {
                cache.SeriesType = Excel.SeriesType.Line;
                if (pointSeries.YAxisId == primaryYAxisId || HasPieOrRadarArea())
                {
                    primaryCaches.Add(cache);
                }
                else
                {
                    secondaryCaches.Add(cache);
                }
                seriesIndex++;
            }
        }
    }

    /// <summary>
    /// Requires a visible group with at least one member. The type and percent flag are set before
    /// the axis check, and a cache whose group axis id is unknown is discarded without advancing
    /// seriesIndex.
    /// </summary>
    private void AddStackedPointSeries(short sheetIndex, bool useDefaultStyle, Chart.StackedPointSeries stackedSeries, List<Excel.SeriesCache> primaryCaches, List<Excel.SeriesCache> secondaryCaches)
    {
        if (stackedSeries != null && stackedSeries.Visible && stackedSeries.Count > 0)
        {
            foreach (Chart.PointSeries pointSeries in stackedSeries.Series)
            {
                if (pointSeries != null && HasSeriesData(pointSeries))
                {
                    Excel.SeriesCache cache = BuildPointSeriesCache(sheetIndex, useDefaultStyle, pointSeries);
                    if (cache != null)
                    {
                        // Percent true gives PercentStackedLine and false gives StackedLine, the
                        // same mapping as for stacked lines.
                        cache.SeriesType = stackedSeries.Percent ? Excel.SeriesType.PercentStackedLine : Excel.SeriesType.StackedLine;
                        cache.Percent = stackedSeries.Percent;
                        if (yAxisIds.Count > 0 && yAxisIds.Contains(stackedSeries.YAxisId))
                        {
                            if (stackedSeries.YAxisId == primaryYAxisId || HasPieOrRadarArea())
                            {
                                primaryCaches.Add(cache);
                            }
                            else
                            {
                                secondaryCaches.Add(cache);
                            }
                            seriesIndex++;
                        }
                    }
                }
            }
        }
    }
}
