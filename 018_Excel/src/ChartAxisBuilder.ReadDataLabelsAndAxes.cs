/*
 * Reads parsed chart XML from the DrawingML schema and the extended DrawingEx schema into the
 * program's own series and axis objects. Numeric point values, data-label switches and per-point
 * fills are copied onto a SeriesCache. Axes are built as ValueAxisSettings or CategoryAxisSettings
 * plus optional CellTextFormat titles, grouped per plot area by the axis-id lists passed in.
 * ReadAxesWithStyle drives the axis pass: for each plot area it scans every axis element, builds
 * the matching objects and adjusts crossing settings, then writes category-side axes and titles,
 * value-side axes and titles, and finally the series axis. Several methods also read shared static
 * members such as supportedProduct and the default font and color.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using FarPoint.Excel;
using DrawingML = FarPoint.Excel.EntityClassLibrary.DrawingML;
using DrawingEx = FarPoint.Excel.EntityClassLibrary.DrawingEx;

internal partial class ChartAxisBuilder
{
    /// <summary>
    /// Returns one double per point in document order. pointCount comes from ptCount, not from the
    /// list length, so the two can differ. A null level or a null pt array gives an empty list and
    /// a count of 0.
    /// </summary>
    private static List<double> ReadNumericValues(DrawingEx.CT_NumericLevel level, out uint pointCount)
    {
        List<double> values = new List<double>();
        pointCount = 0u;
        if (level != null && level.pt != null)
        {
            pointCount = level.ptCount;
            foreach (DrawingEx.CT_NumericValue point in level.pt)
            {
                // Each value is formatted and parsed back with the invariant culture. A value that
                // fails to parse is stored as NaN rather than dropped, so entry i still lines up
                // with point i.
                string text = point.Value.ToString(CultureInfo.InvariantCulture.NumberFormat);
                double value;
                if (double.TryParse(text, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out value))
                {
                    values.Add(value);
                }
                else
                {
                    values.Add(double.NaN);
                }
            }
        }
        return values;
    }

    /// <summary>
    /// items and choices are parallel arrays in which choices[i] names what items[i] is. If either
    /// array is missing or their lengths differ, nothing is applied. A non-null chart whose
    /// SupportCrossAxis returns false also returns at once, but a null chart still proceeds.
    /// </summary>
    private static void ApplyDataLabelOptions(JalneFenChart chart, object[] items, DrawingML.ItemsChoiceType2[] choices, SeriesCache series)
    {
        if (chart != null && !chart.SupportCrossAxis())
        {
            return;
        }
        if (series != null && items != null && choices != null && items.Length == choices.Length)
        {
            for (int index = 0; index < choices.Length; index++)
            {
                // A boolean element is routed to a label flag by its choice tag. Booleans under
                // any tag not listed below are ignored.
                if (items[index] != null && items[index] is DrawingML.CT_Boolean)
                {
                    DrawingML.CT_Boolean flag = items[index] as DrawingML.CT_Boolean;
                    if (choices[index] == DrawingML.ItemsChoiceType2.showVal)
                    {
                        series.ShowValuesOnLabels = flag.val;
                    }
                    else if (choices[index] == DrawingML.ItemsChoiceType2.showPercent)
                    {
                        series.ShowPercentageOnLabels = flag.val;
                    }
                    else if (choices[index] == DrawingML.ItemsChoiceType2.showSerName)
                    {
                        series.ShowSeriesNameOnLabels = flag.val;
                    }
                    else if (choices[index] == DrawingML.ItemsChoiceType2.showCatName)
                    {
                        series.ShowCatogryNameOnLabels = flag.val;
                    }
                    else if (choices[index] == DrawingML.ItemsChoiceType2.showBubbleSize)
                    {
                        series.ShowBubbleSize = flag.val;
                    }
                }
                else if (items[index] != null && items[index] is string)
                {
                    if (choices[index] == DrawingML.ItemsChoiceType2.separator)
                    {
                        // An empty or null separator string is stored as a single space rather
                        // than left empty.
                        if (!string.IsNullOrEmpty((string)items[index]))
                        {
                            series.LabelSeparator = (string)items[index];
                        }
                        else
                        {
                            series.LabelSeparator = " ";
                        }
                    }
                }
                else if (items[index] != null && items[index] is DrawingML.CT_TextBody)
                {
                    DrawingML.CT_TextBody textBody = items[index] as DrawingML.CT_TextBody;
                    if (textBody.bodyPr != null)
                    {
                        series.LabelTextDirection = ExcelXMLHelpers.IsVerticalText(textBody.bodyPr.vert);
                        // rot is a DrawingML angle in 60000ths of a degree. Dividing it by
                        // RotationUnit gives the unit that LabelTextRotationAngle stores.
                        series.LabelTextRotationAngle = textBody.bodyPr.rot / ExcelXMLHelpers.RotationUnit;
                    }
                }
                else if (items[index] != null && items[index] is DrawingML.CT_NumFmt)
                {
                    DrawingML.CT_NumFmt numberFormat = (DrawingML.CT_NumFmt)items[index];
                    // An empty format code keeps whatever LabelNumberFormat the series already
                    // had.
                    if (!string.IsNullOrEmpty(numberFormat.formatCode))
                    {
                        series.LabelNumberFormat = numberFormat.formatCode;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the extended-schema data-label element to the series. Unlike ApplyDataLabelOptions,
    /// it runs no chart check and sets the three visibility flags together from one visibility
    /// element. The separator is copied as given, null included, with no space substitution. The
    /// number format is copied whenever numFmt exists, even if its code is empty.
    /// </summary>
    private static void ApplyDataLabels(DrawingEx.CT_DataLabels labels, SeriesCache series)
    {
        if (series != null && labels != null)
        {
            DrawingEx.CT_DataLabelVisibilities visibility = labels.visibility;
            if (visibility != null)
            {
                series.ShowValuesOnLabels = visibility.value;
                series.ShowCatogryNameOnLabels = visibility.categoryName;
                series.ShowSeriesNameOnLabels = visibility.seriesName;
            }
            series.LabelSeparator = labels.separator;
            if (labels.numFmt != null)
            {
                series.LabelNumberFormat = labels.numFmt.formatCode;
            }
            if (labels.txPr != null)
            {
                DrawingML.CT_TextBody textBody = labels.txPr;
                if (textBody.bodyPr != null)
                {
                    series.LabelTextDirection = ExcelXMLHelpers.IsVerticalText(textBody.bodyPr.vert);
                    series.LabelTextRotationAngle = textBody.bodyPr.rot / ExcelXMLHelpers.RotationUnit;
                }
            }
        }
    }

    private static void ApplyDataPointPatterns(DrawingML.CT_DPt[] dataPoints, DrawingML.CT_OfficeStyleSheet styleSheet, SeriesCache series)
    {
        // Only the SpreadWin product passes the series' line flag into ReadDataPointPattern. Other
        // products go through GetDataPointPattern, which always passes false.
        bool isSpreadWin = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        // When dataPoints is null or empty, series.DataPointPattern is left untouched. Otherwise
        // it is replaced by a new dictionary, not merged. series.SeriesPattern must be non-null
        // here because it is read for every point.
        if (series != null && dataPoints != null && dataPoints.Length != 0)
        {
            Dictionary<int, Pattern> patterns = new Dictionary<int, Pattern>();
            foreach (DrawingML.CT_DPt dataPoint in dataPoints)
            {
                int index;
                Pattern pattern;
                if (isSpreadWin)
                {
                    ReadDataPointPattern(dataPoint, styleSheet, out pattern, out index, series.SeriesPattern.IsLinePattern);
                }
                else
                {
                    GetDataPointPattern(dataPoint, styleSheet, out pattern, out index);
                }
                // Points without an idx (index -1), or with nothing to style, are skipped. When an
                // idx appears twice, the later point wins.
                if (index != -1 && pattern != null)
                {
                    // For line series, the pattern is flagged as a line pattern and given the
                    // point's marker settings.
                    if (series.SeriesPattern.IsLinePattern)
                    {
                        pattern.IsLinePattern = true;
                        ApplyMarker(dataPoint.marker, styleSheet, pattern);
                    }
                    patterns[index] = pattern;
                }
            }
            series.DataPointPattern = patterns;
        }
    }

    /// <summary>
    /// Merges extended-schema point fills into the series' existing per-point dictionary and
    /// creates it if absent, so earlier DrawingML point patterns survive unless the same index is
    /// overwritten.
    /// </summary>
    private static void ApplyExtendedDataPoints(DrawingEx.CT_DataPoint[] dataPoints, DrawingML.CT_OfficeStyleSheet styleSheet, SeriesCache series, DrawingEx.CT_StyleEntry styleEntry, DrawingEx.CT_ColorStyle colorStyle, SeriesCache styleSeries)
    {
        if (series != null && dataPoints != null && dataPoints.Length != 0)
        {
            Dictionary<int, Pattern> patterns = series.DataPointPattern;
            if (patterns == null)
            {
                patterns = new Dictionary<int, Pattern>();
                series.DataPointPattern = patterns;
            }
            foreach (DrawingEx.CT_DataPoint dataPoint in dataPoints)
            {
                // Convert.ToInt16 throws when idx does not fit in a 16-bit integer.
                int index = Convert.ToInt16(dataPoint.idx);
                // Only points that carry shape properties get an entry. The pattern is built from
                // spPr with styleSeries as the style source.
                if (index != -1 && dataPoint.spPr != null)
                {
                    Pattern pattern;
                    BuildShapePattern(dataPoint.spPr, styleSheet, out pattern, false, styleSeries, true);
                    patterns[index] = pattern;
                }
            }
        }
    }

    /// <summary>
    /// Non-line variant: it always builds the pattern with isLinePattern false.
    /// </summary>
    private static void GetDataPointPattern(DrawingML.CT_DPt dataPoint, DrawingML.CT_OfficeStyleSheet styleSheet, out Pattern pattern, out int index)
    {
        ReadDataPointPattern(dataPoint, styleSheet, out pattern, out index, false);
    }

    /// <summary>
    /// Produces the point's index, or -1 when idx is missing, and a Pattern that stays null when
    /// the point has no spPr, no marker and no explosion. Callers use that null to skip the point.
    /// </summary>
    private static void ReadDataPointPattern(DrawingML.CT_DPt dataPoint, DrawingML.CT_OfficeStyleSheet styleSheet, out Pattern pattern, out int index, bool isLinePattern)
    {
        index = dataPoint.idx != null ? (int)dataPoint.idx.val : -1;
        pattern = null;
        if (dataPoint.spPr != null)
        {
            BuildShapePattern(dataPoint.spPr, styleSheet, out pattern, isLinePattern, null, false);
        }
        else if (dataPoint.marker != null && pattern == null)
        {
            pattern = new Pattern();
        }
        if (dataPoint.explosion != null)
        {
            if (pattern == null)
            {
                pattern = new Pattern();
            }
            // explosion is a percentage, so it is scaled to a fraction: for example, 25 becomes
            // 0.25.
            pattern.PieExplode = dataPoint.explosion.val / 100f;
        }
    }

    /// <summary>
    /// Two independent steps. The symbol block sets the size and marker type only when a symbol
    /// element exists. The spPr block sets the marker border and fill whenever shape properties
    /// exist, whether or not there is a symbol.
    /// </summary>
    private static void ApplyMarker(DrawingML.CT_Marker marker, DrawingML.CT_OfficeStyleSheet styleSheet, Pattern pattern)
    {
        if (pattern != null && marker != null && marker.symbol != null)
        {
            // A missing size element defaults the marker size to 5.
            pattern.MarkSize = marker.size == null ? 5 : marker.size.val;
            // Symbols not listed here leave LineMarker unchanged. picture shares the square
            // marker.
            switch (marker.symbol.val)
            {
                case DrawingML.ST_MarkerStyle.circle:
                    pattern.LineMarker = MarkerType.Circular;
                    break;
                case DrawingML.ST_MarkerStyle.dash:
                    pattern.LineMarker = MarkerType.LongBar;
                    break;
                case DrawingML.ST_MarkerStyle.diamond:
                    pattern.LineMarker = MarkerType.Diamond_shaped;
                    break;
                case DrawingML.ST_MarkerStyle.dot:
                    pattern.LineMarker = MarkerType.ShortBar;
                    break;
                case DrawingML.ST_MarkerStyle.none:
                    pattern.LineMarker = MarkerType.None;
                    break;
                case DrawingML.ST_MarkerStyle.plus:
                    pattern.LineMarker = MarkerType.Square_PlusSign;
                    break;
                case DrawingML.ST_MarkerStyle.picture:
                case DrawingML.ST_MarkerStyle.square:
                    pattern.LineMarker = MarkerType.Square;
                    break;
                case DrawingML.ST_MarkerStyle.star:
                    pattern.LineMarker = MarkerType.Square_Asterisk;
                    break;
                case DrawingML.ST_MarkerStyle.triangle:
                    pattern.LineMarker = MarkerType.Triangular;
                    break;
                case DrawingML.ST_MarkerStyle.x:
                    pattern.LineMarker = MarkerType.Square_X;
                    break;
            }
        }
        if (pattern != null && marker != null && marker.spPr != null)
        {
            BorderLine border;
            bool hasFill;
            FillInfo fill;
            // hasFill is read but not stored. The border and fill replace any previous marker
            // border and fill, even when they come back null.
            GetShapeBorderAndFill(marker.spPr, styleSheet, out border, out hasFill, out fill);
            pattern.MarkerBorder = border;
            pattern.MarkerFill = fill;
        }
    }

    /// <summary>
    /// Unlike ReadExUnsignedIntList, this variant needs a non-null array and dereferences each
    /// element. Each uint is cast to int.
    /// </summary>
    private static List<int> ReadUnsignedIntList(DrawingML.CT_UnsignedInt[] values)
    {
        List<int> result = new List<int>();
        for (int index = 0; index < values.Length; index++)
        {
            DrawingML.CT_UnsignedInt value = values[index];
            result.Add((int)value.val);
        }
        return result;
    }

    /// <summary>
    /// A null array gives an empty list rather than an exception.
    /// </summary>
    private static List<int> ReadExUnsignedIntList(DrawingEx.CT_UnsignedInt[] values)
    {
        List<int> result = new List<int>();
        if (values != null)
        {
            for (int index = 0; index < values.Length; index++)
            {
                DrawingEx.CT_UnsignedInt value = values[index];
                result.Add((int)value.val);
            }
        }
        return result;
    }

    /// <summary>
    /// Only the first two entries count: entry 0 goes to firstIds and entry 1 to secondIds, and ids
    /// already present are not added again. For example, [3, 7] adds 3 to firstIds and 7 to
    /// secondIds. Entries after the second are ignored, and a repeated entry 0 is simply skipped.
    /// </summary>
    private static void CollectUnsignedIds(DrawingML.CT_UnsignedInt[] values, List<uint> firstIds, List<uint> secondIds)
    {
        for (int index = 0; index < values.Length; index++)
        {
            DrawingML.CT_UnsignedInt value = values[index];
            if (index == 0 && !firstIds.Contains(value.val))
            {
                firstIds.Add(value.val);
            }
            else if (index == 1 && !secondIds.Contains(value.val))
            {
                secondIds.Add(value.val);
            }
        }
    }

    /// <summary>
    /// This uses a different rule from CollectUnsignedIds. Entry 0 goes to firstIds only when the
    /// array holds at least two entries, so a single-entry array [5] puts 5 into secondIds. With
    /// [5, 9], 5 goes to firstIds and 9 to secondIds. If firstIds already holds 5, entry 0 falls
    /// through to the else branch and is added to secondIds instead.
    /// </summary>
    private static void CollectExUnsignedIds(DrawingEx.CT_UnsignedInt[] values, List<uint> firstIds, List<uint> secondIds)
    {
        if (values != null)
        {
            for (int index = 0; index < values.Length; index++)
            {
                DrawingEx.CT_UnsignedInt value = values[index];
                if (index == 0 && values.Length > 1 && !firstIds.Contains(value.val))
                {
                    firstIds.Add(value.val);
                }
                else if (index < 2 && !secondIds.Contains(value.val))
                {
                    secondIds.Add(value.val);
                }
            }
        }
    }

    /// <summary>
    /// Rebases a crosses-at value against the smallest category of the first series: baseValue =
    /// crossesAt - minimum + 1. For example, with a smallest parsed category of 2 and crossesAt 5,
    /// the result is 4. An empty series list gives 1. When no category parses, the minimum is taken
    /// as 1, so the result equals crossesAt. seriesList must be non-null.
    /// </summary>
    private static void ComputeBaseCategoryValue(List<SeriesCache> seriesList, out double baseValue, double crossesAt)
    {
        int seriesCount = seriesList.Count;
        baseValue = 1d;
        if (seriesCount > 0)
        {
            SeriesCache firstSeries = seriesList[0];
            List<string> categories = firstSeries.CategoryValueList;
            int categoryCount = categories.Count;
            double minimum = double.MaxValue;
            bool isValid = true;
            bool noValueFound = true;
            double value;
            DateTimeConverter converter = new DateTimeConverter();
            for (int index = 0; index < categoryCount; index++)
            {
                object parsed = null;
                // value starts at the current minimum, so a path that produces no number cannot
                // lower the minimum.
                value = minimum;
                try
                {
                    parsed = converter.ConvertFromInvariantString(categories[index]);
                }
                catch
                {
                    try
                    {
                        value = Convert.ToDouble(categories[index]);
                    }
                    catch
                    {
                        isValid = false;
                    }
                }
                finally
                {
                    if (isValid)
                    {
                        if (parsed is DateTime)
                        {
                            // Dates are compared as OLE Automation serial numbers, so date and
                            // numeric categories share one scale.
                            value = ((DateTime)parsed).ToOADate();
                        }
                        if (value < minimum)
                        {
                            minimum = value;
                            noValueFound = false;
                        }
                    }
                    else
                    {
                        // The flag is reset here so that one unparseable category does not exclude
                        // the categories after it.
                        isValid = true;
                    }
                }
            }
            if (noValueFound)
            {
                minimum = 1d;
            }
            baseValue = crossesAt - minimum + 1d;
        }
    }

    /// <summary>
    /// Convenience overload that passes no chart style, color style or extended-axis id list.
    /// </summary>
    private static void ReadAxes(JalneFenChartReader reader, object[] axes, DrawingML.CT_OfficeStyleSheet styleSheet, short sheetIndex, int chartIndex, SeriesType seriesType, Dictionary<PlotAreaType, List<uint>> categoryAxisIds, Dictionary<PlotAreaType, List<uint>> valueAxisIds, out int secondaryCategoryAxisId, out int secondaryValueAxisId, List<SeriesCache> seriesList)
    {
        ReadAxesWithStyle(reader, axes, styleSheet, sheetIndex, chartIndex, seriesType, categoryAxisIds, valueAxisIds, out secondaryCategoryAxisId, out secondaryValueAxisId, seriesList, null, null, null);
    }

    private static void ReadAxesWithStyle(JalneFenChartReader reader, object[] axes, DrawingML.CT_OfficeStyleSheet styleSheet, short sheetIndex, int chartIndex, SeriesType seriesType, Dictionary<PlotAreaType, List<uint>> categoryAxisIds, Dictionary<PlotAreaType, List<uint>> valueAxisIds, out int secondaryCategoryAxisId, out int secondaryValueAxisId, List<SeriesCache> seriesList, DrawingEx.CT_ChartStyle chartStyle, DrawingEx.CT_ColorStyle colorStyle, List<int> extendedAxisIds)
    {
        // Both outputs stay -1 unless a second category-side axis that is reversed, or a second
        // value-side axis, is written.
        secondaryCategoryAxisId = -1;
        secondaryValueAxisId = -1;
        if (axes != null)
        {
            // This flag is declared outside the plot-area loop. Once any extended axis is seen, it
            // stays true for every later plot area in the same call.
            bool isExtendedChart = false;
            // The outer loop runs once per plot area key in valueAxisIds. categoryAxisIds must
            // hold the same key, or the indexer throws. Every axis element is rescanned for each
            // plot area and kept only if its axId is in that area's lists.
            foreach (KeyValuePair<PlotAreaType, List<uint>> pair in valueAxisIds)
            {
                PlotAreaType plotAreaType = pair.Key;
                List<uint> valueIds = pair.Value;
                List<uint> categoryIds = categoryAxisIds[plotAreaType];
                List<AxisBase> categoryAxes = new List<AxisBase>();
                List<CellTextFormat> categoryTitles = new List<CellTextFormat>();
                List<AxisBase> valueAxes = new List<AxisBase>();
                List<CellTextFormat> valueTitles = new List<CellTextFormat>();
                // Holds the most recent category-side axis. The crossing adjustment below reads
                // it, so it only applies when the category axis comes before the value axis in the
                // array.
                ValueAxisSettings categoryAxis = null;
                CellTextFormat categoryTitle = null;
                CategoryAxisSettings valueAxis = null;
                CellTextFormat valueTitle = null;
                SeriesAxisSettings seriesAxis = null;
                CellTextFormat seriesTitle = null;
                List<uint> extendedValueIds;
                foreach (object item in axes)
                {
                    if (item is DrawingML.CT_CatAx)
                    {
                        DrawingML.CT_CatAx catAx = item as DrawingML.CT_CatAx;
                        if (categoryIds != null && catAx != null && categoryIds.Contains(catAx.axId.val))
                        {
                            ReadCategoryAxis(reader as JalneFenChart, catAx, styleSheet, out categoryAxis, out categoryTitle);
                            categoryAxes.Add(categoryAxis);
                            categoryTitles.Add(categoryTitle);
                        }
                    }
                    else if (item is DrawingML.CT_DateAx)
                    {
                        DrawingML.CT_DateAx dateAx = item as DrawingML.CT_DateAx;
                        if (categoryIds != null && dateAx != null && categoryIds.Contains(dateAx.axId.val))
                        {
                            BuildDateAxis(dateAx, styleSheet, out categoryAxis, out categoryTitle);
                            categoryAxes.Add(categoryAxis);
                            categoryTitles.Add(categoryTitle);
                        }
                    }
                    else if (item is DrawingML.CT_ValAx)
                    {
                        DrawingML.CT_ValAx valAx = item as DrawingML.CT_ValAx;
                        // A value axis whose id appears in the category list is built the same way
                        // but placed on the category side, together with its title.
                        if (categoryIds != null && valAx != null && categoryIds.Contains(valAx.axId.val))
                        {
                            BuildValueAxis(valAx, styleSheet, out valueAxis, out categoryTitle);
                            categoryAxes.Add(valueAxis);
                            categoryTitles.Add(categoryTitle);
                        }
                        else if (valueIds != null && valAx != null && valueIds.Contains(valAx.axId.val))
                        {
                            BuildValueAxis(valAx, styleSheet, out valueAxis, out valueTitle);
                            JalneFenChart chart = reader as JalneFenChart;
                            if (chart == null || chart.SupportCrossAxis())
                            {
                                // When the preceding category axis has automatic minimum and this
                                // value axis crosses at a custom point, Spacing holds the crossing
                                // value. It is rebased through ComputeBaseCategoryValue against
                                // the first series' smallest category.
                                if (categoryAxis != null && categoryAxis.IsAutoMin && valueAxis != null && valueAxis.Location == AxisLocation.Custom)
                                {
                                    JalneFenChart crossChart = reader as JalneFenChart;
                                    if (crossChart == null || crossChart.SupportCrossAxis())
                                    {
                                        double baseValue = 1d;
                                        ComputeBaseCategoryValue(seriesList, out baseValue, valueAxis.Spacing);
                                        valueAxis.Spacing = baseValue;
                                    }
                                }
                            }
                            valueAxes.Add(valueAxis);
                            valueTitles.Add(valueTitle);
                        }
                    }
                    else if (item is DrawingML.CT_SerAx)
                    {
                        DrawingML.CT_SerAx serAx = item as DrawingML.CT_SerAx;
                        // Series axes are not filtered by id. Each one replaces the previous one,
                        // so only the last is written.
                        BuildSeriesAxis(serAx, styleSheet, out seriesAxis, out seriesTitle);
                    }
                    else if (item is DrawingEx.CT_Axis)
                    {
                        isExtendedChart = true;
                        DrawingEx.CT_Axis extAxis = item as DrawingEx.CT_Axis;
                        AxisBase axis = null;
                        CellTextFormat axisTitle = null;
                        ReadExAxis(extAxis, styleSheet, out axis, out axisTitle, seriesList, chartStyle, colorStyle);
                        // The extended reader decides the side: a ValueAxisSettings result goes
                        // with the category axes, and a CategoryAxisSettings result goes with the
                        // value axes.
                        if (axis is ValueAxisSettings)
                        {
                            categoryAxis = axis as ValueAxisSettings;
                            categoryTitle = axisTitle;
                            categoryAxes.Add(categoryAxis);
                            categoryTitles.Add(categoryTitle);
                        }
                        else if (axis is CategoryAxisSettings)
                        {
                            valueAxis = axis as CategoryAxisSettings;
                            valueTitle = axisTitle;
                            valueAxes.Add(valueAxis);
                            valueTitles.Add(valueTitle);
                        }
                    }
                }
                // For every value-side axis, any category-side ValueAxisSettings whose TickCount
                // (the crossAx id stored by ReadCategoryAxis) equals that axis's Index copies its
                // IsTickMarksVisible into IsAutoMax.
                foreach (AxisBase crossingAxis in valueAxes)
                {
                    if (crossingAxis != null)
                    {
                        foreach (AxisBase candidate in categoryAxes)
                        {
                            if (candidate != null && candidate is ValueAxisSettings && ((ValueAxisSettings)candidate).TickCount == crossingAxis.Index)
                            {
                                ((ValueAxisSettings)candidate).IsAutoMax = crossingAxis.IsTickMarksVisible;
                            }
                        }
                    }
                }
                // Only a ValueAxisSettings at position 0 is written through WriteCategoryAxis.
                // CategoryAxisSettings entries at any position are written with WriteAxis and
                // their position index.
                for (int index = 0; index < categoryAxes.Count; index++)
                {
                    AxisBase axis = categoryAxes[index];
                    if (axis is ValueAxisSettings && index == 0)
                    {
                        ValueAxisSettings firstAxis = axis as ValueAxisSettings;
                        // Radar plot areas with exactly two category-side axes merge the second
                        // axis's logarithmic flag and Format.IsMerged into the first axis before
                        // writing it.
                        if (plotAreaType == PlotAreaType.RadarPlotArea && categoryAxes.Count == 2 && categoryAxes[1] is ValueAxisSettings)
                        {
                            ValueAxisSettings secondAxis = categoryAxes[1] as ValueAxisSettings;
                            firstAxis.IsLogarithmic = firstAxis.IsLogarithmic || secondAxis.IsLogarithmic;
                            if (secondAxis.Format != null && firstAxis.Format != null)
                            {
                                firstAxis.Format.IsMerged = firstAxis.Format.IsMerged || secondAxis.Format.IsMerged;
                            }
                        }
                        WriteCategoryAxis(reader, sheetIndex, chartIndex, plotAreaType, firstAxis);
                    }
                    else if (axis is CategoryAxisSettings)
                    {
                        CategoryAxisSettings otherAxis = axis as CategoryAxisSettings;
                        WriteAxis(reader, sheetIndex, chartIndex, otherAxis, plotAreaType, AxisType.CategoryAxis, index);
                        // A reversed CategoryAxisSettings at position 1 supplies the secondary
                        // category axis id. A later plot area can overwrite it.
                        if (index == 1 && otherAxis.IsReversed)
                        {
                            secondaryCategoryAxisId = otherAxis.Index;
                        }
                    }
                }
                // Titles are written by position, null entries included, so title i matches axis
                // i.
                for (int index = 0; index < categoryTitles.Count; index++)
                {
                    CellTextFormat title = categoryTitles[index];
                    WriteAxisTitle(reader, plotAreaType, AxisType.CategoryAxis, sheetIndex, chartIndex, index, title);
                }
                extendedValueIds = null;
                // For extended charts, this plot area's value-axis id list is fetched for the
                // Pareto check below.
                if (isExtendedChart && seriesList != null && valueAxisIds != null && valueAxisIds.Count > 0)
                {
                    valueAxisIds.TryGetValue(plotAreaType, out extendedValueIds);
                }
                for (int index = 0; index < valueAxes.Count; index++)
                {
                    AxisBase axis = valueAxes[index];
                    if (axis is CategoryAxisSettings)
                    {
                        CategoryAxisSettings currentAxis = axis as CategoryAxisSettings;
                        if (index == 1)
                        {
                            JalneFenChart chart = reader as JalneFenChart;
                            // On charts whose SupportCrossAxis returns false, the second value
                            // axis looks for the category-side axis whose Index equals its Count.
                            // If that axis's label visibility differs from the first category
                            // axis, the location toggles: AtMaximum becomes Auto, and anything
                            // else becomes AtMaximum.
                            if (chart != null && !chart.SupportCrossAxis() && categoryAxes.Count > 1)
                            {
                                AxisBase crossedAxis = null;
                                foreach (AxisBase candidate in categoryAxes)
                                {
                                    if (candidate.Index == currentAxis.Count)
                                    {
                                        crossedAxis = candidate;
                                        break;
                                    }
                                }
                                if (crossedAxis != null && crossedAxis.IsLabelsVisible != categoryAxes[0].IsLabelsVisible)
                                {
                                    currentAxis.Location = currentAxis.Location != AxisLocation.AtMaximum ? AxisLocation.AtMaximum : AxisLocation.Auto;
                                }
                            }
                        }
                        if (isExtendedChart)
                        {
                            // When the plot area has more than one value axis, a Pareto series
                            // bound to this axis through YAxisID moves the axis to AtMaximum.
                            if (extendedValueIds != null && extendedValueIds.Count > 1 && extendedValueIds.Contains((uint)valueAxes[index].Index))
                            {
                                for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
                                {
                                    if (seriesList[seriesIndex].SeriesType == SeriesType.Pareto && seriesList[seriesIndex].YAxisID == valueAxes[index].Index)
                                    {
                                        currentAxis.Location = AxisLocation.AtMaximum;
                                    }
                                }
                            }
                            // The caller-owned list collects the Index of every extended
                            // value-side axis written here.
                            if (extendedAxisIds != null)
                            {
                                extendedAxisIds.Add(valueAxes[index].Index);
                            }
                        }
                        WriteAxis(reader, sheetIndex, chartIndex, currentAxis, plotAreaType, AxisType.ValueAxis, index);
                        if (index == 1)
                        {
                            secondaryValueAxisId = axis.Index;
                        }
                    }
                }
                for (int index = 0; index < valueTitles.Count; index++)
                {
                    CellTextFormat title = valueTitles[index];
                    WriteAxisTitle(reader, plotAreaType, AxisType.ValueAxis, sheetIndex, chartIndex, index, title);
                }
                // Called even when no series axis was found, with seriesAxis null. A title is
                // written only when one exists.
                WriteSeriesAxis(reader, sheetIndex, chartIndex, seriesAxis, plotAreaType, AxisType.SeriesAxis, 0);
                if (seriesTitle != null)
                {
                    WriteAxisTitle(reader, plotAreaType, AxisType.SeriesAxis, sheetIndex, chartIndex, 0, seriesTitle);
                }
            }
        }
    }

    /// <summary>
    /// Fills a ValueAxisSettings from a CT_CatAx. Precision holds axId, TickCount holds crossAx (-1
    /// when absent), and MajorUnit and Location hold the crossing. The Format borders carry the
    /// axis line (top), major gridlines (bottom) and minor gridlines (left). A title object exists
    /// only when the axis has a title element.
    /// </summary>
    private static void ReadCategoryAxis(JalneFenChart chart, DrawingML.CT_CatAx catAx, DrawingML.CT_OfficeStyleSheet styleSheet, out ValueAxisSettings axis, out CellTextFormat title)
    {
        bool isSpreadWin = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        axis = null;
        title = null;
        if (catAx != null)
        {
            if (catAx.title != null)
            {
                title = new CellTextFormat();
                title.FormulaText = DefaultTitleText2;
                FontStyle fontStyle;
                // 10 points is the default title size passed in. The font style parsed from the
                // title is returned through fontStyle.
                ReadTitleProperties(catAx.title, styleSheet, title, 10f, out fontStyle);
                if (title.Font == null)
                {
                    if (DefaultFont != null)
                    {
                        // DefaultFont is reused as is for a regular style. Otherwise a new font is
                        // made with its name and size and the parsed style.
                        title.Font = fontStyle == FontStyle.Regular ? DefaultFont : CreateFont(DefaultFont.Name, DefaultFont.Size, fontStyle);
                    }
                    else
                    {
                        title.Font = CreateFont(DefaultFontName, 10f, fontStyle);
                    }
                }
                if (title.ForeColor.IsEmpty)
                {
                    title.ForeColor = DefaultTextColor;
                }
            }
            axis = new ValueAxisSettings();
            axis.Precision = catAx.axId != null ? (int)catAx.axId.val : -1;
            axis.TickCount = catAx.crossAx != null ? (int)catAx.crossAx.val : -1;
            axis.Format = new CellStyle();
            if (isSpreadWin)
            {
                // SpreadWin only: the title overlay flag sets both title.IsLocked and
                // axis.IsOpposite. title is non-null here because catAx.title exists.
                if (catAx.title != null && catAx.title.overlay != null)
                {
                    title.IsLocked = axis.IsOpposite = catAx.title.overlay.val;
                }
                if (catAx.title != null && catAx.title.layout != null && catAx.title.layout.manualLayout != null)
                {
                    axis.IsLabelsVisible = true;
                }
            }
            // A deleted axis sets IsLogarithmic to false. Otherwise it keeps the value the
            // constructor gave it.
            if (catAx.delete != null && catAx.delete.val)
            {
                axis.IsLogarithmic = false;
            }
            if (catAx.Item != null)
            {
                // The current values are passed by ref so that ReadCrossesValue can keep them when
                // Item does not override them.
                double crossesValue = axis.MajorUnit;
                AxisLocation location = axis.Location;
                ReadCrossesValue(catAx.Item, ref location, ref crossesValue);
                axis.MajorUnit = crossesValue;
                axis.Location = location;
            }
            ApplyScaling(catAx.scaling, axis);
            ApplyAutoFlag(catAx.auto, axis);
            ApplyLabelOffset(catAx.lblOffset, axis);
            ApplyAxisNumberFormat(catAx.numFmt, axis);
            ApplyNoMultiLevelLabels(catAx.noMultiLvlLbl, axis);
            axis.CrossesAt = GetTickLabelSkip(catAx.tickLblSkip);
            // A tick-label skip above 1 turns IsInverted off.
            if (axis.CrossesAt > 1d)
            {
                axis.IsInverted = false;
            }
            // For example, tickMarkSkip 2 turns IsInverted and IsAutoMinor off and stores 2 in
            // Origin. A value of 0 or 1 changes nothing.
            if (catAx.tickMarkSkip != null && catAx.tickMarkSkip.val > 1u)
            {
                axis.IsInverted = false;
                axis.IsAutoMinor = false;
                axis.Origin = catAx.tickMarkSkip.val;
            }
            // A missing majorTickMark element sets IsHidden to true directly, without going
            // through ParseTickMark.
            if (catAx.majorTickMark == null)
            {
                axis.Format.IsHidden = true;
            }
            else
            {
                axis.Format.IsHidden = ParseTickMark(catAx.majorTickMark);
            }
            axis.Format.IsLocked = ParseTickMark(catAx.minorTickMark);
            axis.Format.IsMerged = ParseTickLabelVisible(catAx.tickLblPos);
            axis.Format.TopBorder = CreateLineBorder(catAx.spPr, styleSheet);
            if (catAx.majorGridlines != null)
            {
                if (catAx.majorGridlines.spPr != null)
                {
                    axis.Format.BottomBorder = CreateLineBorder(catAx.majorGridlines.spPr, styleSheet);
                }
                else
                {
                    // A gridline element without shape properties still gets a default
                    // CellBorder(true), so the gridline is kept.
                    axis.Format.BottomBorder = new CellBorder(true);
                }
            }
            if (catAx.minorGridlines != null)
            {
                if (catAx.minorGridlines.spPr != null)
                {
                    axis.Format.LeftBorder = CreateLineBorder(catAx.minorGridlines.spPr, styleSheet);
                }
                else
                {
                    axis.Format.LeftBorder = new CellBorder(true);
                }
            }
            // Text properties are applied last, so they can change Format values set above.
            ApplyTextProperties(catAx.txPr, catAx.spPr, styleSheet, axis.Format);
        }
    }

    /// <summary>
    /// chartStyle must be non-null, but any of its entries may be missing (an empty style stands
    /// for a missing chart style part). A title object is always created here, carrying the
    /// style's font and color even when the axis has no title element.
    /// </summary>
    private static void ReadExAxis(DrawingEx.CT_Axis extAxis, DrawingML.CT_OfficeStyleSheet styleSheet, out AxisBase axis, out CellTextFormat title, List<SeriesCache> seriesList, DrawingEx.CT_ChartStyle chartStyle, DrawingEx.CT_ColorStyle colorStyle)
    {
        axis = null;
        title = null;
        if (extAxis != null)
        {
            BorderLine border = null;
            FillInfo fill = null;
            System.Drawing.Font font = null;
            Color foreColor = Color.Empty;
            // The title's font and color come first from the style's axisTitle entry. An explicit
            // title element can override them, and the defaults fill in only what is still empty.
            ReadStyleEntry(styleSheet, chartStyle.axisTitle, colorStyle, out fill, out border, out font, out foreColor);
            title = new CellTextFormat();
            title.Font = font;
            title.ForeColor = foreColor;
            if (extAxis.title != null)
            {
                title.FormulaText = DefaultTitleText2;
                FontStyle fontStyle;
                ReadAxisTitle(extAxis.title, styleSheet, title, 10f, out fontStyle);
                if (title.Font == null)
                {
                    if (DefaultFont != null)
                    {
                        title.Font = fontStyle == FontStyle.Regular ? DefaultFont : CreateFont(DefaultFont.Name, DefaultFont.Size, fontStyle);
                    }
                    else
                    {
                        title.Font = CreateFont(DefaultFontName, 10f, fontStyle);
                    }
                }
                if (title.ForeColor.IsEmpty)
                {
                    title.ForeColor = DefaultTextColor;
                }
            }
            // The scaling type picks the class. Category scaling gives a ValueAxisSettings with
            // TickCount -1. Any other scaling gives a CategoryAxisSettings with Count -1 and a
            // title rotated by -90.
            if (extAxis.Item is DrawingEx.CT_CategoryAxisScaling)
            {
                axis = new ValueAxisSettings();
                ((ValueAxisSettings)axis).TickCount = -1;
            }
            else
            {
                axis = new CategoryAxisSettings();
                ((CategoryAxisSettings)axis).Count = -1;
                title.TextRotation = -90;
            }
            // Convert.ToInt16 throws when the id does not fit in a 16-bit integer.
            axis.Index = Convert.ToInt16(extAxis.id);
            axis.Format = new CellStyle();
            ApplyExtScaling(extAxis.Item, axis, seriesList);
            if (axis is CategoryAxisSettings)
            {
                ApplyExtDisplayUnits(extAxis.units, axis as CategoryAxisSettings);
            }
            ApplyNumberFormat(extAxis.numFmt, axis);
            // Origin receives the result of GetTickLabelSkip with no element.
            axis.Origin = GetTickLabelSkip(null);
            // The axis line comes from the style's seriesAxis entry and is replaced further down
            // when the axis has its own spPr.
            axis.Format.TopBorder = CreateExtLineBorder(chartStyle.seriesAxis?.spPr, styleSheet);
            axis.Format.IsHidden = ParseExtTickMarks(extAxis.majorTickMarks);
            axis.Format.IsLocked = ParseExtTickMarks(extAxis.minorTickMarks);
            if (extAxis.spPr != null)
            {
                axis.Format.TopBorder = CreateLineBorder(extAxis.spPr, styleSheet);
            }
            // Gridline borders come from the style but start hidden. They are forced non-null so
            // that IsVisible can be set, and become visible only if the axis has gridline
            // elements.
            axis.Format.BottomBorder = CreateExtLineBorder(chartStyle.gridlineMajor?.spPr, styleSheet);
            if (axis.Format.BottomBorder == null)
            {
                axis.Format.BottomBorder = new CellBorder();
            }
            axis.Format.BottomBorder.IsVisible = false;
            axis.Format.LeftBorder = CreateExtLineBorder(chartStyle.gridlineMinor?.spPr, styleSheet);
            if (axis.Format.LeftBorder == null)
            {
                axis.Format.LeftBorder = new CellBorder();
            }
            axis.Format.LeftBorder.IsVisible = false;
            if (extAxis.majorGridlines != null)
            {
                // Visibility is switched on before any spPr replacement. A border rebuilt from the
                // gridline's own spPr takes whatever visibility CreateLineBorder gives it.
                axis.Format.BottomBorder.IsVisible = true;
                if (extAxis.majorGridlines.spPr != null)
                {
                    axis.Format.BottomBorder = CreateLineBorder(extAxis.majorGridlines.spPr, styleSheet);
                }
            }
            if (extAxis.minorGridlines != null)
            {
                axis.Format.LeftBorder.IsVisible = true;
                if (extAxis.minorGridlines.spPr != null)
                {
                    axis.Format.LeftBorder = CreateLineBorder(extAxis.minorGridlines.spPr, styleSheet);
                }
            }
            // Fill and fore color come from the style's categoryAxis entry for both axis classes.
            // Text properties applied afterwards can change them.
            ReadStyleEntry(styleSheet, chartStyle.categoryAxis, colorStyle, out fill, out border, out font, out foreColor);
            axis.Format.Fill = fill;
            axis.Format.ForeColor = foreColor;
            ApplyTextProperties(extAxis.txPr, extAxis.spPr, styleSheet, axis.Format);
            // A hidden axis sets IsReversed to false.
            if (extAxis.hidden)
            {
                axis.IsReversed = false;
            }
        }
    }

    /// <summary>
    /// A missing auto element sets IsVisible to false, not to true.
    /// </summary>
    private static void ApplyAutoFlag(DrawingML.CT_Boolean auto, AxisBase axis)
    {
        if (auto != null)
        {
            axis.IsVisible = auto.val;
        }
        else
        {
            axis.IsVisible = false;
        }
    }

    private static void ApplyLabelOffset(DrawingML.CT_LblOffset offset, ValueAxisSettings axis)
    {
        if (offset != null && axis != null)
        {
            // The label offset value is cast to short and stored in TickLabelRotation.
            axis.TickLabelRotation = (short)offset.val;
        }
    }

    private static void ApplyNoMultiLevelLabels(DrawingML.CT_Boolean noMultiLevelLabels, ValueAxisSettings axis)
    {
        if (noMultiLevelLabels != null && axis != null)
        {
            // Inverted: noMultiLvlLbl true gives IsTickMarksVisible false.
            axis.IsTickMarksVisible = !noMultiLevelLabels.val;
        }
    }

    private static void ApplyAxisNumberFormat(DrawingML.CT_NumFmt numberFormat, AxisBase axis)
    {
        if (numberFormat == null || axis == null)
        {
            return;
        }
        // The format code is stored twice: parsed through ChartFormat2.FromFormatCode into
        // LabelSkip, and as raw text in Title.
        axis.LabelSkip = ChartFormat2.FromFormatCode(numberFormat.formatCode);
        axis.Title = numberFormat.formatCode;
    }
}
