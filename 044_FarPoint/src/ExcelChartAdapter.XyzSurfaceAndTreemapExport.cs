/*
 * Turns chart series (XYZ line, XYZ surface, treemap, sunburst, pie and radar point) into
 * SeriesCache records and sorts them into primary and secondary lists that the caller owns. Each
 * Add method filters a series by null checks, data presence, the allowed seriesTypes and
 * registered axis ids, then calls a Create method. The Create method stamps the shared seriesIndex
 * counter, copies data through a Fill helper, builds a series-level Pattern, and layers per-point
 * Patterns and label settings on top. Depending on the chart type, seriesIndex advances in either
 * the Add or the Create method, once per kept cache, so calls must run one after another to keep
 * indices consecutive.
 */
using FarPoint.Excel;
using FarPoint.Win.Chart;
using System;
using System.Collections.Generic;
using BorderLine = FarPoint.Excel.BorderLine;
using FillInfo = FarPoint.Excel.FillInfo;
using LabelOption = FarPoint.Excel.LabelOption;
using Pattern = FarPoint.Excel.Pattern;
using PlotAreaType = FarPoint.Excel.PlotAreaType;
using SeriesType = FarPoint.Excel.SeriesType;

internal partial class ExcelChartAdapter : FarPoint.Excel.JalneFenChartReader2, FarPoint.Excel.JalneFenChartReader, FarPoint.Excel.JalneFenChartWriter2, FarPoint.Excel.JalneFenChartWriter, FarPoint.Excel.JalneFenChartWriter6, FarPoint.Excel.JalneFenChartWriter5, FarPoint.Excel.JalneFenChartWriter4, FarPoint.Excel.JalneFenChartReader4, FarPoint.Excel.JalneFenChartReader3, FarPoint.Excel.JalneFenChartReader7, FarPoint.Excel.JalneFenChartReader8, FarPoint.Excel.JalneFenChartReader9, FarPoint.Excel.JalneFenChartReader6, FarPoint.Excel.JalneFenChartWriter7, FarPoint.Excel.JalneFenChartReaderSetting, FarPoint.Excel.JalneFenChartWriterSupportCustomNames, FarPoint.Excel.JalneFenChartDesingTime
{
        /// <summary>
        /// Builds one cache for an XYZ line series and keeps it only when both its Y axis id is in
        /// yAxisIds and its X axis id is in categoryIndexes. A cache that fails this test is
        /// dropped, and seriesIndex is not advanced, so the next series reuses the same index.
        /// </summary>
        private void AddXyzLineSeries(short sheetIndex, bool applyDefaults, XYZLineSeries series, List<SeriesCache> primaryCaches, List<SeriesCache> secondaryCaches)
        {
            if ((object)series != null)
            {
                SeriesCache cache = CreateXyzLineCache(sheetIndex, applyDefaults, series);
                if ((object)cache != null && yAxisIds.Count > 0 && yAxisIds.Contains(series.YAxisId) && categoryIndexes.Count > 0 && categoryIndexes.Contains(series.XAxisId))
                {
                    // The primary list is chosen when the series sits on the primary Y axis or
                    // when HasSecondaryAxisForXyz returns true. Only a series on another axis,
                    // with that check false, goes to the secondary list.
                    if (series.YAxisId == primaryYAxisId || HasSecondaryAxisForXyz())
                    {
                        primaryCaches.Add(cache);
                    }
                    else
                    {
                        secondaryCaches.Add(cache);
                    }
                    // The index is advanced here rather than in CreateXyzLineCache, so only
                    // accepted caches consume a number.
                    seriesIndex++;
                }
            }
        }

        /// <summary>
        /// 从一个XYZLineSeries中处理波动图
        /// </summary>
        private SeriesCache CreateXyzLineCache(short sheetIndex, bool applyDefaults, XYZLineSeries series)
        {
            SeriesCache cache = null;
            if ((object)series != null)
            {
                cache = new SeriesCache();
                // The type is XYLine for every cache built here; markers and smoothing are carried
                // on the pattern instead.
                cache.SeriesType = SeriesType.XYLine;
                // This reads the counter before AddXyzLineSeries increments it, so the cache gets
                // the index it will hold if accepted.
                cache.SeriesIndex = seriesIndex;
                FillXyzLineData(sheetIndex, applyDefaults, series, cache);
                cache.VaryColors = series.VaryColors;
                // The series pattern gets only the line border, with no fill. The marker settings
                // below are written onto the Pattern object that BuildPattern returns.
                cache.SeriesPattern = BuildPattern(series.LineBorder, null);
                cache.SeriesPattern.SmoothLine = series.SmoothedLine;
                cache.SeriesPattern.MarkerBorder = ConvertBorderLine(series.PointBorder);
                cache.SeriesPattern.MarkerFill = ConvertFill(series.PointFill);
                int markerSize;
                // GetMarkerType returns the marker kind and reports its size through the out
                // parameter; both go into the series pattern.
                cache.SeriesPattern.LineMarker = GetMarkerType(series.PointMarker, out markerSize);
                cache.SeriesPattern.MarkSize = markerSize;
                // Per-point patterns start as clones of the finished series pattern, so it must be
                // fully set up before this call.
                Dictionary<int, Pattern> pointPatterns = BuildLineDataPointPatterns(series, cache.SeriesPattern);
                if (pointPatterns != null && pointPatterns.Count > 0)
                { cache.DataPointPattern = pointPatterns; }
                // When labels are hidden, these four label flags keep the cache's defaults. Text
                // direction, rotation and number format below are copied either way.
                if (series.LabelVisible)
                {
                    cache.ShowValuesOnLabels = series.LabelContainsYValue;
                    cache.ShowSeriesNameOnLabels = series.LabelContainsSeriesName;
                    // The X value of an XY line is written as the category name flag of the cache.
                    cache.ShowCatogryNameOnLabels = series.LabelContainsXValue;
                    cache.LabelSeparator = series.LabelSeparator;
                }
                cache.LabelTextDirection = ToVerticalTextType(series.LabelTextDirection);
                cache.LabelTextRotationAngle = series.LabelRotationAngle;
                SetLabelFormat(series.LabelFormatter, series.LabelNumberFormat, series.LabelNegativeRed, cache);
            }
            return cache;
        }

        /// <summary>
        /// Copies the name, its data source, the X values as categories and the Y values as value
        /// set 0. It does nothing when either argument is null.
        /// </summary>
        private void FillXyzLineData(short sheetIndex, bool applyDefaults, XYZLineSeries series, SeriesCache cache)
        {
            if ((object)cache != null && (object)series != null)
            {
                cache.SeriesName = series.SeriesName;
                SetSeriesNameSource(sheetIndex, applyDefaults, series.SeriesNameDataSource, cache);
                SetCategoryValues(sheetIndex, applyDefaults, series.XValues, cache);
                SetValues(sheetIndex, applyDefaults, 0, series.YValues, cache);
            }
        }

        /// <summary>
        /// Returns null for a null or hidden series, or when none of the four per-point lists has
        /// entries. Otherwise it returns one entry for every point index from 0 to series.Count -
        /// 1.
        /// </summary>
        private Dictionary<int, Pattern> BuildLineDataPointPatterns(XYZLineSeries series, Pattern seriesPattern)
        {
            Dictionary<int, Pattern> patterns = null;
            if ((object)series != null && series.Visible && HasLineStyling(series))
            {
                patterns = new Dictionary<int, Pattern>();
                for (int index = 0; index < series.Count; index++)
                {
                    // Each point starts as a clone of the series pattern, so a change to one point
                    // does not reach the shared series pattern or the other points.
                    Pattern pattern = seriesPattern != null ? seriesPattern.Clone() : new Pattern();
                    BorderLine lineBorder = GetLineBorder(series, index);
                    BorderLine pointBorder = GetPointBorder(series, index);
                    FillInfo pointFill = GetPointFill(series, index);
                    // Each lookup returns null past the end of its list, so shorter lists simply
                    // stop overriding. For example, with 5 points and 2 line borders, points 2 to
                    // 4 keep the series border.
                    BuiltinMarker marker = GetBuiltinMarker(series, index);
                    if ((object)lineBorder != null)
                    { pattern.Border = lineBorder; }
                    if ((object)pointBorder != null)
                    { pattern.MarkerBorder = pointBorder; }
                    if ((object)pointFill != null)
                    {pattern.MarkerFill = pointFill; }
                    if ((object)marker != null)
                    {
                        int markerSize;
                        pattern.LineMarker = GetMarkerType(marker, out markerSize);
                        pattern.MarkSize = markerSize;
                    }
                    // The point is added even when nothing was overridden. This differs from the
                    // treemap and sunburst builders, which skip points that have no override.
                    patterns.Add(index, pattern);
                }
            }
            return patterns;
        }

        /// <summary>
        /// True when at least one of the line border, point border, point fill or point marker
        /// lists is non-empty.
        /// </summary>
        private bool HasLineStyling(XYZLineSeries series)
        {
            if (series.LineBorders.Count > 0 ||series.PointBorders.Count > 0 || series.PointFills.Count > 0 || series.PointMarkers.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the converted line border at the index, or null when the index is past the end
        /// of LineBorders.
        /// </summary>
        private BorderLine GetLineBorder(XYZLineSeries series, int index)
        {
            BorderLine border = null;
            if (index < series.LineBorders.Count)
            {
                border = ConvertBorderLine(series.LineBorders[index]);
            }
            return border;
        }

        /// <summary>
        /// Returns the converted marker border at the index, or null past the end of PointBorders.
        /// </summary>
        private BorderLine GetPointBorder(XYZLineSeries series, int index)
        {
            BorderLine border = null;
            if (index < series.PointBorders.Count)
            {
                border = ConvertBorderLine(series.PointBorders[index]);
            }
            return border;
        }

        /// <summary>
        /// Returns the converted marker fill at the index, or null past the end of PointFills.
        /// </summary>
        private FillInfo GetPointFill(XYZLineSeries series, int index)
        {
            FillInfo fill = null;
            if (index < series.PointFills.Count)
            {
                fill = ConvertFill(series.PointFills[index]);
            }
            return fill;
        }

        /// <summary>
        /// Returns the marker only when the entry exists and is a BuiltinMarker. Any other marker
        /// type yields null, so that point keeps the marker cloned from the series pattern.
        /// </summary>
        private BuiltinMarker GetBuiltinMarker(XYZLineSeries series, int index)
        {
            BuiltinMarker marker = null;
            if (index < series.PointMarkers.Count && (object)series.PointMarkers[index] != null && (object)series.PointMarkers[index] is BuiltinMarker)
            {
                marker = series.PointMarkers[index] as BuiltinMarker;
            }
            return marker;
        }

        /// <summary>
        /// A surface series is split into one cache per row of series.Values. Each row is checked
        /// against the axis ids separately, and an accepted row advances seriesIndex. Three rows
        /// that all pass take three consecutive indices.
        /// </summary>
        private void AddXyzSurfaceSeries(short sheetIndex, bool applyDefaults, XYZSurfaceSeries series, List<SeriesCache> primaryCaches, List<SeriesCache> secondaryCaches)
        {
            if ((object)series != null)
            {
                for (int valueIndex = 0;valueIndex < series.Values.Count;valueIndex++)
                {
                    SeriesCache cache = CreateSurfaceCache(sheetIndex, applyDefaults, valueIndex, series);
                    if ((object)cache != null && yAxisIds.Count > 0 && yAxisIds.Contains(series.YAxisId) && categoryIndexes.Count > 0 && categoryIndexes.Contains(series.XAxisId))
                    {
                        // When show3D is set, every accepted row goes to the primary list,
                        // whatever axis it is on.
                        if (series.YAxisId == primaryYAxisId || show3D)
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

        /// <summary>
        /// Builds the cache for a single row of a surface series, chosen by valueIndex.
        /// </summary>
        private SeriesCache CreateSurfaceCache(short sheetIndex, bool applyDefaults, int valueIndex, XYZSurfaceSeries series)
        {
            SeriesCache cache = null;
            if ((object)series != null)
            {
                cache = new SeriesCache();
                cache.SeriesType = SeriesType.XYSurface;
                cache.SeriesIndex = seriesIndex;
                FillSurfaceData(sheetIndex, applyDefaults, valueIndex, series, cache);
                cache.SeriesPattern = BuildPattern(series.SurfaceLine, series.SurfaceFill);
                // A NoFill surface fill switches the type from XYSurface to SurfaceNoFill,
                // overriding the assignment above.
                if ((object)series.SurfaceFill is NoFill)
                {
                    cache.SeriesType = SeriesType.SurfaceNoFill;
                }
                // Surface labels can carry only the series name; the value and category flags are
                // not set here.
                if (series.LabelVisible)
                {
                    cache.ShowSeriesNameOnLabels = series.LabelContainsSeriesName;
                }
                // Only the first row gets per-point patterns, and only when defaults are applied.
                // Each point index then maps to the same SeriesPattern object rather than to a
                // clone, so the entries share one instance.
                if (applyDefaults && valueIndex == 0 && (object)cache.SeriesPattern != null && (object)series.Values != null && series.Values.Count > 0)
                {
                    cache.DataPointPattern = new Dictionary<int, Pattern>();
                    for (int pointIndex = 0;pointIndex < series.Values[valueIndex].Count;pointIndex++)
                    {
                        cache.DataPointPattern.Add(pointIndex, cache.SeriesPattern);
                    }
                }
                cache.LabelTextDirection = ToVerticalTextType(series.LabelTextDirection);
                cache.LabelTextRotationAngle = series.LabelRotationAngle;
                SetLabelFormat(series.LabelFormatter, series.LabelNumberFormat, series.LabelNegativeRed, cache);
            }
            return cache;
        }

        /// <summary>
        /// Copies the name and its data source, then the values of the chosen row as value set 0.
        /// An index that is out of range leaves the values unset.
        /// </summary>
        private void FillSurfaceData(short sheetIndex, bool applyDefaults, int valueIndex, XYZSurfaceSeries series, SeriesCache cache)
        {
            if ((object)cache != null && (object)series != null)
            {
                cache.SeriesName = series.SeriesName;
                SetSeriesNameSource(sheetIndex, applyDefaults, series.SeriesNameDataSource, cache);
                if ((object)series.Values != null && series.Values.Count > 0 && valueIndex<series.Values.Count)
                {
                    SetValues(sheetIndex, applyDefaults, 0, series.Values[valueIndex], cache);
                }
            }
        }

        /// <summary>
        /// Skips series that are null or have no data. Once seriesTypes lacks Treemap, every series
        /// is skipped.
        /// </summary>
        private void AddTreemapSeries(short sheetIndex, bool applyDefaults, TreemapPlotArea plotArea, List<SeriesCache> primaryCaches, List<SeriesCache> secondaryCaches)
        {
            if ((object)plotArea != null && (object)plotArea.Series != null)
            {
                foreach (TreemapSeries series in plotArea.Series)
                {
                    if ((object)series != null && HasSeriesData(series) && seriesTypes.Contains(SeriesType.Treemap))
                    {
                        AddTreemapSeriesCache(sheetIndex, applyDefaults, series, primaryCaches, secondaryCaches);
                    }
                }
            }
        }

        /// <summary>
        /// Treemap caches always go to the primary list; the secondary list is not used, and no
        /// axis check is made.
        /// </summary>
        private void AddTreemapSeriesCache(short sheetIndex, bool applyDefaults, TreemapSeries series, List<SeriesCache> primaryCaches, List<SeriesCache> secondaryCaches)
        {
            if ((object)series != null)
            {
                SeriesCache cache = CreateTreemapCache(sheetIndex, applyDefaults, series);
                if ((object)cache != null)
                {
                    primaryCaches.Add(cache);
                }
            }
        }

        private SeriesCache CreateTreemapCache(short sheetIndex, bool applyDefaults, TreemapSeries series)
        {
            SeriesCache cache = null;
            if ((object)series != null)
            {
                cache = new SeriesCache();
                cache.SeriesType = SeriesType.Treemap;
                // Unlike the XYZ types, the treemap advances seriesIndex in this method, so every
                // cache built here uses up one index.
                cache.SeriesIndex = seriesIndex;
                FillTreemapData(sheetIndex, applyDefaults, series, cache);
                // With defaults applied, BuildPatternWithDefaultBorder is used. Otherwise the
                // border and fill are copied as given.
                if (applyDefaults)
                {
                    cache.SeriesPattern = BuildPatternWithDefaultBorder(applyDefaults, series.Border, series.Fill);
                }
                else
                {
                    cache.SeriesPattern = BuildPattern(series.Border, series.Fill);
                }
                // Maps the three known label options by name. Any other value leaves the cache's
                // label option unchanged.
                switch (series.LabelOption)
                {
                    case FarPoint.Win.Chart.LabelOption.ShowBanner:
                        cache.LabelOption = LabelOption.ShowBanner;
                        break;
                    case FarPoint.Win.Chart.LabelOption.ShowNone:
                        cache.LabelOption = LabelOption.ShowNone;
                        break;
                    case FarPoint.Win.Chart.LabelOption.ShowOverlappedLabel:
                        cache.LabelOption = LabelOption.ShowOverlappedLabel;
                        break;
                }
                // Treemap point patterns do not start from the series pattern; only points with an
                // explicit border or fill get an entry.
                Dictionary<int, Pattern> pointPatterns = BuildTreemapPointPatterns(series);
                if (pointPatterns != null && pointPatterns.Count > 0)
                { cache.DataPointPattern = pointPatterns; }
                if (series.LabelVisible)
                {
                    cache.ShowValuesOnLabels = series.LabelContainsValue;
                    cache.ShowSeriesNameOnLabels = series.LabelContainsSeriesName;
                    cache.ShowCatogryNameOnLabels = series.LabelContainsCategoryName;
                    cache.LabelSeparator = series.LabelSeparator;
                }
                cache.SeriesLabelFillInfor = ConvertFill(series.LabelFill);
                cache.SeriesLabelBorder = ConvertBorderLine(series.LabelBorder);
                // Only a solid text fill supplies a label fore color; other fill kinds leave the
                // fore color unset.
                if ((object)series.LabelTextFill != null && (object)series.LabelTextFill is SolidFill)
                {
                    cache.SeriesLabelForeColor = ((SolidFill)series.LabelTextFill).Color;
                }
                cache.SeriesLabelFont = series.LabelTextFont;
                cache.LabelTextDirection = ToVerticalTextType(series.LabelTextDirection);
                cache.LabelTextRotationAngle = series.LabelRotationAngle;
                SetLabelFormat(series.LabelFormatter, series.LabelNumberFormat, series.LabelNegativeRed, cache);
                seriesIndex++;
            }
            return cache;
        }

        private void AddSunburstSeries(short sheetIndex, bool applyDefaults, SunburstPlotArea plotArea, List<SeriesCache> primaryCaches, List<SeriesCache> secondaryCaches)
        {
            if ((object)plotArea != null && (object)plotArea.Series != null)
            {
                foreach (SunburstSeries series in plotArea.Series)
                {
                    if ((object)series != null && HasSeriesData(series) && seriesTypes.Contains(SeriesType.Sunburst))
                    {
                        AddSunburstSeriesCache(sheetIndex, applyDefaults, series, primaryCaches, secondaryCaches);
                    }
                }
            }
        }

        private void AddSunburstSeriesCache(short sheetIndex, bool applyDefaults, SunburstSeries series, List<SeriesCache> primaryCaches, List<SeriesCache> secondaryCaches)
        {
            if ((object)series != null)
            {
                SeriesCache cache = CreateSunburstCache(sheetIndex, applyDefaults, series);
                if ((object)cache != null)
                {
                    primaryCaches.Add(cache);
                }
            }
        }

        private SeriesCache CreateSunburstCache(short sheetIndex, bool applyDefaults, SunburstSeries series)
        {
            SeriesCache cache = null;
            if ((object)series != null)
            {
                cache = new SeriesCache();
                cache.SeriesType = SeriesType.Sunburst;
                cache.SeriesIndex = seriesIndex;
                FillSunburstData(sheetIndex, applyDefaults, series, cache);
                if (applyDefaults)
                { cache.SeriesPattern = BuildPatternWithDefaultBorder(applyDefaults, series.Border, series.Fill); }
                else
                { cache.SeriesPattern = BuildPattern(series.Border, series.Fill); }
                Dictionary<int, Pattern> pointPatterns = BuildSunburstPointPatterns(series, cache.SeriesType, cache.SeriesPattern);
                if (pointPatterns != null && pointPatterns.Count > 0)
                { cache.DataPointPattern = pointPatterns; }
                if (series.LabelVisible)
                {
                    cache.ShowValuesOnLabels = series.LabelContainsValue;
                    cache.ShowSeriesNameOnLabels = series.LabelContainsSeriesName;
                    cache.ShowCatogryNameOnLabels = series.LabelContainsCategoryName;
                    cache.LabelSeparator = series.LabelSeparator;
                }
                cache.SeriesLabelFillInfor = ConvertFill(series.LabelFill);
                cache.SeriesLabelBorder = ConvertBorderLine(series.LabelBorder);
                if ((object)series.LabelTextFill != null && (object)series.LabelTextFill is SolidFill)
                {
                    cache.SeriesLabelForeColor = ((SolidFill)series.LabelTextFill).Color;
                }
                cache.SeriesLabelFont = series.LabelTextFont;
                cache.LabelTextDirection = ToVerticalTextType(series.LabelTextDirection);
                cache.LabelTextRotationAngle = series.LabelRotationAngle;
                SetLabelFormat(series.LabelFormatter, series.LabelNumberFormat, series.LabelNegativeRed, cache);
                seriesIndex++;
            }
            return cache;
        }

        /// <summary>
        /// Copies the name, category collections and values through the FromSource and collection
        /// helpers, each called with true as the last argument. The pie and XYZ types use the plain
        /// helpers instead.
        /// </summary>
        private void FillTreemapData(short sheetIndex, bool applyDefaults, TreemapSeries series, SeriesCache cache)
        {
            if ((object)cache != null && (object)series != null)
            {
                cache.SeriesName = series.SeriesName;
                SetSeriesNameFromSource(sheetIndex, applyDefaults, series.SeriesNameDataSource, cache, true);
                SetCategoryCollections(sheetIndex, applyDefaults, series.CategoryNames, cache, true);
                SetValuesFromSource(sheetIndex, applyDefaults, 0, series.Values, cache, true);
            }
        }

        /// <summary>
        /// Loops up to the longer of Borders and Fills. For example, with 3 borders and 5 fills it
        /// covers indices 0 to 4, and indices 3 and 4 get a fill only.
        /// </summary>
        private Dictionary<int, Pattern> BuildTreemapPointPatterns(TreemapSeries series)
        {
            Dictionary<int, Pattern> patterns = null;
            if ((object)series != null && series.Visible && HasTreemapStyling(series))
            {
                int count = series.Borders.Count > series.Fills.Count ? series.Borders.Count : series.Fills.Count;
                patterns = new Dictionary<int, Pattern>();
                for (int index = 0;index < count;index++)
                {
                    // Each entry starts from a new, empty Pattern, so a point pattern holds only
                    // its own border or fill, with no series settings.
                    Pattern pattern = new Pattern();
                    BorderLine border = GetTreemapBorder(series, index);
                    FillInfo fill = GetTreemapFill(series, index);
                    if ((object)border != null)
                    { pattern.Border = border; }
                    if ((object)fill != null)
                    { pattern.Fill = fill; }
                    // A point with neither a border nor a fill is left out, so the dictionary can
                    // have gaps in its keys.
                    if ((object)border != null || (object)fill != null)
                    { patterns.Add(index, pattern);}
                }
            }
            return patterns;
        }

        /// <summary>
        /// True when there is at least one per-point border or fill.
        /// </summary>
        private bool HasTreemapStyling(TreemapSeries series)
        {
            if (series.Borders.Count > 0 || series.Fills.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the converted border at the index, or null past the end of Borders.
        /// </summary>
        private BorderLine GetTreemapBorder(TreemapSeries series, int index)
        {
            BorderLine border = null;
            if (index < series.Borders.Count)
            {
                border = ConvertBorderLine(series.Borders[index]);
            }
            return border;
        }

        /// <summary>
        /// Returns the converted fill at the index, or null past the end of Fills.
        /// </summary>
        private FillInfo GetTreemapFill(TreemapSeries series, int index)
        {
            FillInfo fill = null;
            if (index < series.Fills.Count)
            {
                fill = ConvertFill(series.Fills[index]);
            }
            return fill;
        }

        /// <summary>
        /// Same data path as the treemap: name, category collections and value set 0 through the
        /// FromSource helpers.
        /// </summary>
        private void FillSunburstData(short sheetIndex, bool applyDefaults, SunburstSeries series, SeriesCache cache)
        {
            if ((object)cache != null && (object)series != null)
            {
                cache.SeriesName = series.SeriesName;
                SetSeriesNameFromSource(sheetIndex, applyDefaults, series.SeriesNameDataSource, cache, true);
                SetCategoryCollections(sheetIndex, applyDefaults, series.CategoryNames, cache, true);
                SetValuesFromSource(sheetIndex, applyDefaults, 0, series.Values, cache, true);
            }
        }

        /// <summary>
        /// Loops over series.Count and starts each point from a clone of the series pattern. It
        /// keeps only the points that override a border or fill. The seriesType argument is not
        /// read in this method.
        /// </summary>
        private Dictionary<int, Pattern> BuildSunburstPointPatterns(SunburstSeries series, SeriesType seriesType, Pattern seriesPattern)
        {
            Dictionary<int, Pattern> patterns = null;
            if ((object)series != null && series.Visible && HasSunburstStyling(series))
            {
                patterns = new Dictionary<int, Pattern>();
                for (int index = 0;index < series.Count;index++)
                {
                    // Cloning means an added point keeps the series settings it does not override,
                    // unlike the treemap, which starts from an empty pattern.
                    Pattern pattern = seriesPattern != null ? seriesPattern.Clone() : new Pattern();
                    BorderLine border = GetSunburstBorder(series, index);
                    FillInfo fill = GetSunburstFill(series, index);
                    if ((object)border != null)
                    { pattern.Border = border; }
                    if ((object)fill != null)
                    { pattern.Fill = fill; }
                    if ((object)border != null || (object)fill != null)
                    {patterns.Add(index, pattern); }
                }
            }
            return patterns;
        }

        /// <summary>
        /// True when there is at least one per-point border or fill.
        /// </summary>
        private bool HasSunburstStyling(SunburstSeries series)
        {
            if (series.Borders.Count > 0 || series.Fills.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the converted border at the index, or null past the end of Borders.
        /// </summary>
        private BorderLine GetSunburstBorder(SunburstSeries series, int index)
        {
            BorderLine border = null;
            if (index < series.Borders.Count)
            {
                border = ConvertBorderLine(series.Borders[index]);
            }
            return border;
        }

        /// <summary>
        /// Returns the converted fill at the index, or null past the end of Fills.
        /// </summary>
        private FillInfo GetSunburstFill(SunburstSeries series, int index)
        {
            FillInfo fill = null;
            if (index < series.Fills.Count)
            {
                fill = ConvertFill(series.Fills[index]);
            }
            return fill;
        }

        private void AddPieSeries(short sheetIndex, bool applyDefaults, PiePlotArea plotArea, List<SeriesCache> primaryCaches, List<SeriesCache> secondaryCaches)
        {
            if ((object)plotArea != null && (object)plotArea.Series != null)
            {
                foreach (PieSeries series in plotArea.Series)
                {
                    if ((object)series != null && HasSeriesData(series))
                    {
                        // The start angle is read again for each series; the initial value is
                        // always replaced by one of the two branches below.
                        float startAngle = plotArea.StartAngle;
                        // Changes the angle's reference point and direction. For example, 120
                        // becomes 450 - 120 = 330, and 30 becomes 90 - 30 = 60. The short cast
                        // drops any fraction, so 30.5 gives 59.
                        if (plotArea.StartAngle > 90)
                        {
                            startAngle = (short)(450 - plotArea.StartAngle);
                        }
                        else
                        {
                            startAngle = (short)(90 - plotArea.StartAngle);
                        }
                        // Pie and doughnut are checked together here; CreatePieCache picks between
                        // them by hole size.
                        if (seriesTypes.Contains(SeriesType.Pie) || seriesTypes.Contains(SeriesType.DoghnutPie))
                        {
                            AddPieSeriesCache(sheetIndex, applyDefaults, startAngle, plotArea.HoleSize, series, primaryCaches, secondaryCaches);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pie caches always go to the primary list; the secondary list is not used.
        /// </summary>
        private void AddPieSeriesCache(short sheetIndex, bool applyDefaults, float startAngle, float holeSize, PieSeries series, List<SeriesCache> primaryCaches, List<SeriesCache> secondaryCaches)
        {
            if ((object)series != null)
            {
                SeriesCache cache = CreatePieCache(sheetIndex, applyDefaults, startAngle, holeSize, series);
                if ((object)cache != null)
                {
                    primaryCaches.Add(cache);
                }
            }
        }

        private SeriesCache CreatePieCache(short sheetIndex, bool applyDefaults, float startAngle, float holeSize, PieSeries series)
        {
            SeriesCache cache = null;
            if ((object)series != null)
            {
                cache = new SeriesCache();
                // Any hole size above zero makes the cache a doughnut; zero or less makes it a
                // plain pie.
                cache.SeriesType = holeSize > 0 ? SeriesType.DoghnutPie : SeriesType.Pie;
                cache.VaryColors = series.VaryColors;
                cache.SeriesIndex = seriesIndex;
                FillPieData(sheetIndex, applyDefaults, series, cache);
                if (applyDefaults)
                {
                    cache.SeriesPattern = BuildPatternWithDefaultBorder(applyDefaults, series.PieBorder, series.PieFill);
                }
                else
                {
                    cache.SeriesPattern = BuildPattern(series.PieBorder, series.PieFill);
                }
                // The angle and hole size are set on the series pattern before the point patterns
                // are cloned from it, so every point carries them too.
                cache.SeriesPattern.StartAngle = startAngle;
                cache.SeriesPattern.PieHoleSize = holeSize;
                Dictionary<int, Pattern> pointPatterns = BuildPiePointPatterns(series, cache.SeriesType, cache.SeriesPattern);
                if (pointPatterns != null && pointPatterns.Count > 0)
                { cache.DataPointPattern = pointPatterns; }
                if (series.LabelVisible)
                {
                    cache.ShowValuesOnLabels = series.LabelContainsValue;
                    // Only pie labels expose the percentage flag.
                    cache.ShowPercentageOnLabels = series.LabelContainsPercentage;
                    cache.ShowSeriesNameOnLabels = series.LabelContainsSeriesName;
                    cache.ShowCatogryNameOnLabels = series.LabelContainsCategoryName;
                    cache.LabelSeparator = series.LabelSeparator;
                }
                cache.LabelTextDirection = ToVerticalTextType(series.LabelTextDirection);
                cache.LabelTextRotationAngle = series.LabelRotationAngle;
                SetLabelFormat(series.LabelFormatter, series.LabelNumberFormat, series.LabelNegativeRed, cache);
                // As with treemap and sunburst, the index is advanced when the cache is built, not
                // when it is added.
                seriesIndex++;
            }
            return cache;
        }

        /// <summary>
        /// Copies the name and its data source, the category names, and the values as value set 0
        /// through the plain helpers.
        /// </summary>
        private void FillPieData(short sheetIndex, bool applyDefaults, PieSeries series, SeriesCache cache)
        {
            if ((object)cache != null && (object)series != null)
            {
                cache.SeriesName = series.SeriesName;
                SetSeriesNameSource(sheetIndex, applyDefaults, series.SeriesNameDataSource, cache);
                SetCategoryNames(sheetIndex, applyDefaults, series.CategoryNames, cache);
                SetValues(sheetIndex, applyDefaults, 0, series.Values, cache);
            }
        }

        /// <summary>
        /// Returns one entry for every point from 0 to series.Count - 1, each cloned from the
        /// series pattern, when any border, fill or detachment is listed. The seriesType argument
        /// is not read.
        /// </summary>
        private Dictionary<int, Pattern> BuildPiePointPatterns(PieSeries series, SeriesType seriesType, Pattern seriesPattern)
        {
            Dictionary<int, Pattern> patterns = null;
            if ((object)series != null && series.Visible && HasPieStyling(series))
            {
                patterns = new Dictionary<int, Pattern>();
                for (int index = 0;index < series.Count;index++)
                {
                    Pattern pattern = seriesPattern != null ? seriesPattern.Clone() : new Pattern();
                    BorderLine border = GetPieBorder(series, index);
                    FillInfo fill = GetPieFill(series, index);
                    float explode = GetPieExplode(series, index);
                    if ((object)border != null)
                    { pattern.Border = border; }
                    if ((object)fill != null)
                    { pattern.Fill = fill; }
                    // The explode value is applied when it is zero or more, so a listed detachment
                    // of 0 still overrides. The -1 sentinel, or any negative entry, leaves the
                    // cloned value.
                    if (explode >= 0)
                    { pattern.PieExplode = explode; }
                    // Every point is added, as in the XYZ line builder, even without overrides.
                    patterns.Add(index, pattern);
                }
            }
            return patterns;
        }

        /// <summary>
        /// True when any of the pie border, fill or detachment lists is non-empty.
        /// </summary>
        private bool HasPieStyling(PieSeries series)
        {
            if (series.PieBorders.Count > 0 || series.PieFills.Count > 0 || series.PieDetachments.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the converted border at the index, or null past the end of PieBorders.
        /// </summary>
        private BorderLine GetPieBorder(PieSeries series, int index)
        {
            BorderLine border = null;
            if (index < series.PieBorders.Count)
            {
                border = ConvertBorderLine(series.PieBorders[index]);
            }
            return border;
        }

        /// <summary>
        /// Returns the converted fill at the index, or null past the end of PieFills.
        /// </summary>
        private FillInfo GetPieFill(PieSeries series, int index)
        {
            FillInfo fill = null;
            if (index < series.PieFills.Count)
            {
                fill = ConvertFill(series.PieFills[index]);
            }
            return fill;
        }

        /// <summary>
        /// Returns the detachment at the index, or -1 when the index is past the end of
        /// PieDetachments; -1 is what BuildPiePointPatterns treats as none.
        /// </summary>
        private float GetPieExplode(PieSeries series, int index)
        {
            float explode = -1;
            if (index < series.PieDetachments.Count)
            {
                explode = series.PieDetachments[index];
            }
            return explode;
        }

        private void AddRadarSeries(short sheetIndex, bool applyDefaults, RadarPlotArea plotArea, List<SeriesCache> primaryCaches, List<SeriesCache> secondaryCaches)
        {
            if ((object)plotArea != null && (object)plotArea.Series != null)
            {
                // Runs once, before any series is sent on; the point branch below filters on
                // yAxisIds.
                UpdateRadarAxisIds(plotArea.YAxes, plotArea.Series);
                foreach (RadarSeries series in plotArea.Series)
                {
                    if ((object)series != null && HasSeriesData(series))
                    {
                        // Point and line series both need Radar in seriesTypes, while area series
                        // need RadarArea. A series of any other subtype is skipped.
                        if ((object)series is RadarPointSeries && seriesTypes.Contains(SeriesType.Radar))
                        {
                            RadarPointSeries pointSeries = series as RadarPointSeries;
                            AddRadarPointSeries(sheetIndex, applyDefaults, pointSeries, primaryCaches, secondaryCaches);
                        }
                        else if ((object)series is RadarLineSeries && seriesTypes.Contains(SeriesType.Radar))
                        {
                            RadarLineSeries lineSeries = series as RadarLineSeries;
                            AddRadarLineSeries(sheetIndex, applyDefaults, lineSeries, primaryCaches, secondaryCaches);
                        }
                        else if ((object)series is RadarAreaSeries && seriesTypes.Contains(SeriesType.RadarArea))
                        {
                            RadarAreaSeries areaSeries = series as RadarAreaSeries;
                            AddRadarAreaSeries(sheetIndex, applyDefaults, areaSeries, primaryCaches, secondaryCaches);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when plotAreaTypes is null or empty. It returns true when the set includes
        /// Area3d, ColumnChart3d, Radar or Scatter.
        /// </summary>
        private bool IsRadialPlotArea()
        {
            if (plotAreaTypes == null || plotAreaTypes.Count == 0)
            {
                return false;
            }
            if (plotAreaTypes.Contains(PlotAreaType.Area3d) || plotAreaTypes.Contains(PlotAreaType.ColumnChart3d) || plotAreaTypes.Contains(PlotAreaType.Radar) || plotAreaTypes.Contains(PlotAreaType.Scatter))
            {
                return true;
            }
            return false;
        }

        private void AddRadarPointSeries(short sheetIndex, bool applyDefaults, RadarPointSeries series, List<SeriesCache> primaryCaches, List<SeriesCache> secondaryCaches)
        {
            if ((object)series != null)
            {
                SeriesCache cache = BuildRadarPointSeriesCache(sheetIndex, applyDefaults, series);
                // A radar point series needs only its Y axis id to be registered; there is no X
                // axis check as with the XYZ types.
                if ((object)cache != null && yAxisIds.Count > 0 && yAxisIds.Contains(series.YAxisId))
                {
                    // Any of the plot area types listed in IsRadialPlotArea sends the series to
                    // the primary list, whatever its axis.
                    if (series.YAxisId == primaryYAxisId || IsRadialPlotArea())
                    {
                        primaryCaches.Add(cache);
                    }
                    else
                    {
                        secondaryCaches.Add(cache);
                    }
                    // As with XYZ lines, only an accepted cache advances the index.
                    seriesIndex++;
                }
            }
        }
}
