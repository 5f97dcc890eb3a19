/*
 * Converts cached Excel series settings (SeriesCache) into Spread chart series for pie, doughnut,
 * area, stacked area, XY point and XY line charts. Each Add method checks that the chart model has
 * plot areas, finds a matching plot area with a Find helper, builds the series with its Create
 * method and adds it, returning true whenever a matching area was found. The Create methods attach
 * data sources first, then apply border and fill, labels, per-point patterns and, for area and XY
 * series, error bars. Per-point styling writes into index-aligned lists, padding gaps with null or
 * NaN. Pie import keeps state in the seriesIndex and pieSeries fields: the first pie series joins
 * the visible pie area, and each later one goes into its own hidden area laid over it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;

internal partial class ExcelChartAdapter
{
    /// <summary>
    /// Routes a pie series by the seriesIndex field. While it is 0, the series joins the solid pie
    /// area and seriesIndex advances. After that, each call adds a new hidden pie area holding a
    /// hidden series. Returns false only when the chart, its model or its plot areas are null, or
    /// when no solid pie area exists.
    /// </summary>
    private bool AddPieSeriesToPlotArea(short sheetIndex, SheetView sheet, SpreadChart chart, bool defaultBorder, SeriesCache cache)
    {
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
        {
#region "PieSeries"
            PointF pointF;
            SizeF sizeF;
            // A null result means the model has no suitable pie area, so the method falls through
            // to false.
            PiePlotArea plotArea = FindSolidPieArea(chart.Model.PlotAreas, out pointF, out sizeF);
            if (plotArea != null)
            {
                // seriesIndex advances only after a series was actually added, so a null first
                // series lets the next call try the visible area again while this call still
                // returns true.
                if (seriesIndex == 0)
                {
                    // A SeriesTypeIndex of -1 leaves the area's existing start angle as it is.
                    if (cache.SeriesTypeIndex != -1)
                    {
                        SetPieStartAngle(plotArea, cache.SeriesPattern.StartAngle);
                    }
                    PieSeries series = CreatePieSeries(sheetIndex, sheet, defaultBorder, cache);
                    if (series != null)
                    {
                        plotArea.Series.Add(series);
                        seriesIndex++;
                    }
                    return true;
                }
                else
                {
                    // Required in case of MultiPie chart
                    PiePlotArea hiddenArea = new PiePlotArea();
                    // The hidden area copies location, size, start angle, elevation and rotation
                    // from the visible area so its slices line up exactly over it; Clockwise is
                    // set to true rather than copied.
                    hiddenArea.Clockwise = true;
                    hiddenArea.Location = plotArea.Location;
                    hiddenArea.Size = plotArea.Size;
                    hiddenArea.StartAngle = plotArea.StartAngle;
                    hiddenArea.Elevation = plotArea.Elevation;
                    hiddenArea.Rotation = plotArea.Rotation;

                    // The area is added to the model before its series is created, and it stays in
                    // PlotAreas even though its series is invisible.
                    chart.Model.PlotAreas.Add(hiddenArea);
                    PieSeries series = CreatePieSeries(sheetIndex, sheet, defaultBorder, cache);
                    series.Visible = false;
                    hiddenArea.Series.Add(series);
                    // pieSeries is created on first use and collects each hidden series in call
                    // order, starting with the second pie series.
                    if (pieSeries == null)
                    {
                        pieSeries = new List<PieSeries>();
                    }
                    pieSeries.Add(series);
                    return true;
                }
            }
#endregion
        }
        return false;
    }

    /// <summary>
    /// Converts an Excel first-slice angle to StartAngle as 90 minus the angle, adding 360 when the
    /// angle exceeds 90. For example, 0 gives 90, 30 gives 60, 90 gives 0, 120 gives 330 and 270
    /// gives 180. A negative angle or a null area leaves StartAngle unchanged.
    /// </summary>
    private void SetPieStartAngle(PiePlotArea plotArea, float angle)
    {
        if (plotArea != null)
        {
            if (angle >= 0)
            {
                if (angle > 90)
                {
                    plotArea.StartAngle = 450 - angle;
                }
                else
                {
                    plotArea.StartAngle = 90 - angle;
                }
            }
        }
    }

    /// <summary>
    /// This is the doughnut counterpart: every series goes into the one area from FindDonutPieArea,
    /// with no hidden areas and no use of seriesIndex. Start angle and hole size come from the
    /// cache only when SeriesTypeIndex is not -1, and a PieHoleSize of zero or less keeps the
    /// area's current hole size.
    /// </summary>
    private bool AddPieSeriesWithHole(short sheetIndex, SheetView sheet, SpreadChart chart, bool defaultBorder, SeriesCache cache)
    {
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
        {
#region "PieSeries"
            PointF pointF;
            SizeF sizeF;
            PiePlotArea plotArea = FindDonutPieArea(chart.Model.PlotAreas, out pointF, out sizeF);
            if (plotArea != null)
            {
                if (cache.SeriesTypeIndex != -1)
                {
                    SetPieStartAngle(plotArea, cache.SeriesPattern.StartAngle);
                    if (cache.SeriesPattern.PieHoleSize > 0)
                    {
                        plotArea.HoleSize = cache.SeriesPattern.PieHoleSize;
                    }
                }
                PieSeries series = CreatePieSeries(sheetIndex, sheet, defaultBorder, cache);
                if (series != null)
                {
                    plotArea.Series.Add(series);
                }
                return true;
            }
#endregion
        }
        return false;
    }

    /// <summary>
    /// Builds a pie series in a fixed order: data sources, series border and fill, series-wide
    /// explosion, labels, then per-point patterns, so that per-point settings override the series
    /// explosion. Returns null only when cache is null.
    /// </summary>
    private PieSeries CreatePieSeries(short sheetIndex, SheetView sheet, bool defaultBorder, SeriesCache cache)
    {
#region "PieSeries"
        PieSeries series = null;
        if (cache != null)
        {
            series = new PieSeries();
            series.VaryColors = cache.VaryColors;
            // Data is attached first because the explosion and per-point loops below run over
            // series.Count, which is read after this call.
            ApplyPieSeriesData(sheetIndex, sheet, series, cache);
            if (cache.SeriesPattern != null)
            {
                // Border and fill are touched only when a series pattern exists, so defaultBorder
                // has no effect without one.
                ApplyPieSeriesBorderAndFill(series, cache.SeriesPattern.Border, cache.SeriesPattern.Fill, defaultBorder);
            }
            // add explosion for PieSeries
            if (cache.SeriesPattern != null && cache.SeriesPattern.PieExplode > 0)
            {
                // Every point gets the series explosion, capped at 4.0. The inner while pads
                // PieDetachments with NaN up to index j so the indexer stays in range. With 3
                // points and PieExplode 5, the list ends as 4, 4, 4.
                for (int j = 0; j < series.Count; ++j)
                {
                    // resize explode collection
                    while (series.PieDetachments.Count <= j)
                    {
                        series.PieDetachments.Add(float.NaN);
                    }
                    // explosion is limited to 400%
                    series.PieDetachments[j] = Math.Min(4.0F, cache.SeriesPattern.PieExplode);
                }
            }
            // Percentage alone is enough to turn labels on. ApplySeriesLabels gets no percentage
            // flag; that flag goes to SetPieLabelOptions below instead.
            if (cache.ShowCatogryNameOnLabels || cache.ShowSeriesNameOnLabels || cache.ShowValuesOnLabels || cache.ShowPercentageOnLabels)
            {
                ApplySeriesLabels(series, cache.ShowValuesOnLabels, cache.ShowSeriesNameOnLabels, cache.ShowCatogryNameOnLabels, cache.LabelSeparator, cache.LabelTextDirection, cache.LabelTextRotationAngle, cache.LabelNumberFormatID, cache.LabelNumberFormat);
            }
            if (cache.ShowPercentageOnLabels)
            {
                SetPieLabelOptions(series, cache.ShowPercentageOnLabels);
            }
            if (cache.DataPointPattern != null)
            {
                // Once any point has a pattern, every point from 0 to series.Count - 1 is visited,
                // not only the keyed ones. Dictionary keys at or beyond series.Count are never
                // read.
                if (cache.DataPointPattern.Count > 0)
                {
                    int pointIndex = 0;
                    for (pointIndex = 0; pointIndex < series.Count; pointIndex++)
                    {
                        Pattern pattern;
                        if (cache.DataPointPattern.ContainsKey(pointIndex))
                        {
                            pattern = cache.DataPointPattern[pointIndex];
                        }
                        else
                        {
                            // A point without its own pattern gets a blank one carrying the capped
                            // series explosion, or 0. Its detachment is therefore rewritten with
                            // the value the earlier loop set, or cleared to 0 when there is no
                            // series explosion.
                            pattern = new Pattern();
                            if (cache.SeriesPattern != null && cache.SeriesPattern.PieExplode > 0)
                            {
                                pattern.PieExplode = Math.Min(4.0F, cache.SeriesPattern.PieExplode);
                            }
                            else
                            {
                                pattern.PieExplode = 0;
                            }
                        }
                        ApplyPieDataPointPattern(series, pointIndex, pattern);
                    }
                }
            }
        }
#endregion
        return series;
    }

    /// <summary>
    /// Picks the name source in this order: a field built from the name reader or formula; else,
    /// for an auto series, the plain SeriesName text; else a literal name field made from
    /// SeriesName. With no field and an empty name, the series name is left alone.
    /// </summary>
    private void ApplyPieSeriesData(short sheetIndex, SheetView sheet, PieSeries series, SeriesCache cache)
    {
        if (series != null && cache != null)
        {
            SeriesDataField nameField = CreateNameDataField(sheetIndex, sheet, cache.SeiresNameReader, cache.SeriesNameFormula, SegmentDataType.Text);
            if (nameField != null)
            {
                series.SeriesNameDataSource = nameField;
            }
            else if (cache.IsAutoSeries && !string.IsNullOrEmpty(cache.SeriesName))
            {
                series.SeriesName = cache.SeriesName;
            }
            else if (!string.IsNullOrEmpty(cache.SeriesName))
            {
                series.SeriesNameDataSource = CreateLiteralNameField(sheetIndex, sheet, cache.SeriesName);
            }

            // rowCount stays -1 when no values are found; otherwise it carries the value count to
            // CreateCategoryField, for example 5 for a five-cell value range.
            int rowCount = -1;
            SeriesDataField valueField = CreateBasicDataField(sheetIndex, sheet, cache.ValueReader, cache.ValueFormula);
            if (valueField != null)
            {
                (series.Values.DataSource) = valueField;
                rowCount = valueField.Count;
            }
            else if (cache.ValueList != null && cache.ValueList.Count > 0)
            {
                // This is the fallback for values given as a literal list rather than a reader or
                // formula. A null or empty list leaves Values unset.
                valueField = CreateValueArrayField(sheetIndex, sheet, cache.ValueList);
                (series.Values.DataSource) = valueField;
                rowCount = valueField.Count;
            }

            SeriesDataField categoryField = CreateCategoryField(sheetIndex, sheet, cache.CategoryReader, cache.CategotyFormula, rowCount, SegmentDataType.Text);
            if (categoryField != null)
            {
                (series.CategoryNames.DataSource) = categoryField;
            }
            else if (cache.CategoryValueList != null && cache.CategoryValueList.Count > 0)
            {
                // Categories fall back to the literal CategoryValueList in the same way the values
                // do.
                categoryField = CreateCategoryArrayField(sheetIndex, sheet, cache.CategoryValueList);
                (series.CategoryNames.DataSource) = categoryField;
            }
        }
    }

    /// <summary>
    /// A null border becomes the default border only when defaultBorder is true. Both PieBorder and
    /// PieFill are assigned even when their inputs are null, replacing what the series held before.
    /// </summary>
    private void ApplyPieSeriesBorderAndFill(PieSeries series, BorderLine border, FillInfo fill, bool defaultBorder)
    {
        if (defaultBorder && border == null)
        {
            border = CreateDefaultBorder();
        }
        if (series != null)
        {
            series.PieBorder = ToDefaultChartLine(border);
            series.PieFill = CreateFill(fill);
        }
    }

    /// <summary>
    /// Writes one point's border, fill and explosion into the index-aligned PieBorders, PieFills
    /// and PieDetachments lists. Each list is appended to when index equals its count, overwritten
    /// when index is smaller, and padded first otherwise. Indexes at or beyond the series point
    /// count are skipped.
    /// </summary>
    private void ApplyPieDataPointPattern(PieSeries series, int index, Pattern pattern)
    {
        if (series != null && pattern != null)
        {
            int pointCount = series.Count;
            Line border = ToDefaultChartLine(pattern.Border);
            if (border != null && index < pointCount)
            {
                if ((index == series.PieBorders.Count))
                {
                    series.PieBorders.Add(border);
                }
                else if ((index < series.PieBorders.Count))
                {
                    series.PieBorders[index] = border;
                }
                else
                {
                    // Gaps are padded so list position equals point index. For index 3 with one
                    // stored border, nulls go in at positions 1 and 2 and the border lands at 3.
                    while (series.PieBorders.Count < index)
                    {
                        series.PieBorders.Add(null);
                    }
                    series.PieBorders.Add(border);
                }
            }
            Fill fill = CreateFill(pattern.Fill);
            if (fill != null && index < pointCount)
            {
                if ((index == series.PieFills.Count))
                {
                    series.PieFills.Add(fill);
                }
                else if ((index < series.PieFills.Count))
                {
                    series.PieFills[index] = fill;
                }
                else
                {
                    while (series.PieFills.Count < index)
                    {
                        series.PieFills.Add(null);
                    }
                    series.PieFills.Add(fill);
                }
            }
            // A negative PieExplode leaves the detachment untouched, while zero is written and
            // clears any series explosion for this point.
            if (pattern.PieExplode >= 0 && index < pointCount)
            {
                // explosion is limited to 400%
                float explode = Math.Min(4.0F, pattern.PieExplode);
                if ((index == series.PieDetachments.Count))
                {
                    series.PieDetachments.Add(explode);
                    return;
                }
                if ((index < series.PieDetachments.Count))
                {
                    series.PieDetachments[index] = explode;
                    return;
                }
                // Detachment gaps are padded with NaN rather than null, matching the padding in
                // CreatePieSeries.
                while (series.PieDetachments.Count < index)
                {
                    series.PieDetachments.Add(float.NaN);
                }
                series.PieDetachments.Add(explode);
            }
        }
    }

    /// <summary>
    /// Area series that share a YAxisID are collected under one StackedAreaSeries in the Y plot
    /// area, created on first use, so series on different Y axes stack separately. Each cache whose
    /// SeriesTypeIndex is not -1 overwrites GapDepth and Percent on the stack, so the last such
    /// series wins. Returns true whenever a Y plot area exists.
    /// </summary>
    private bool AddStackedAreaSeries(short sheetIndex, SheetView sheet, SpreadChart chart, bool defaultBorder, SeriesCache cache)
    {
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
        {
#region "AreaSeries"
            YPlotArea plotArea = FindYPlotArea(chart.Model.PlotAreas);
            if (plotArea != null)
            {
                // The stack is chosen by cache.YAxisID; for example, caches on axis 0 and axis 1
                // produce two separate stacks.
                StackedAreaSeries stackedSeries = FindStackedAreaSeries(plotArea, cache.YAxisID);
                if (stackedSeries == null)
                {
                    // The new stack is added to the plot area before its first child, so
                    // FindStackedAreaSeries finds it on the next call for the same axis.
                    stackedSeries = new StackedAreaSeries();
                    stackedSeries.YAxisId = cache.YAxisID;
                    plotArea.Series.Add(stackedSeries);
                }
                if (cache.SeriesTypeIndex != -1)
                {
                    stackedSeries.GapDepth = cache.GapDepth;
                    stackedSeries.Percent = cache.Percent;
                }
                AreaSeries series = CreateAreaSeries(sheetIndex, sheet, defaultBorder, cache);
                if (series != null)
                {
                    stackedSeries.Series.Add(series);
                }
                return true;
            }
#endregion
        }
        return false;
    }

    /// <summary>
    /// Adds a non-stacked area series directly to the Y plot area that FindYPlotArea returns. The
    /// method returns true once that area exists, even if no series was built.
    /// </summary>
    private bool AddAreaSeriesToYPlotArea(short sheetIndex, SheetView sheet, SpreadChart chart, bool defaultBorder, SeriesCache cache)
    {
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
        {
#region "AreaSeries"
            YPlotArea plotArea = FindYPlotArea(chart.Model.PlotAreas);
            if (plotArea != null)
            {
                AreaSeries series = CreateAreaSeries(sheetIndex, sheet, defaultBorder, cache);
                if (series != null)
                {
                    plotArea.Series.Add(series);
                }
                return true;
            }
#endregion
        }
        return false;
    }

    /// <summary>
    /// Builds an area series in this order: axis id and gap depth, data sources, border and fill
    /// with smoothing, drop lines, labels, per-point patterns, then at most one set of error bars.
    /// Returns null only for a null cache.
    /// </summary>
    private AreaSeries CreateAreaSeries(short sheetIndex, SheetView sheet, bool defaultBorder, SeriesCache cache)
    {
#region "AreaSeries"
        AreaSeries series = null;
        if (cache != null)
        {
            series = new AreaSeries();
            series.YAxisId = cache.YAxisID;
            series.GapDepth = cache.GapDepth;
            ApplyAreaSeriesData(sheetIndex, sheet, series, cache);
            if (cache.SeriesPattern != null)
            {
                ApplyAreaSeriesBorderAndFill(series, cache.SeriesPattern.Border, cache.SeriesPattern.Fill, defaultBorder);
                series.SmoothedLine = cache.SeriesPattern.SmoothLine;
            }
            // Drop lines are applied when either the flag is set or a drop-line border exists, so
            // a border alone is passed on with DropLine false.
            if (cache.DropLine || cache.DropLineBorder != null)
            {
                ApplyDropLines(series, cache.DropLine, cache.DropLineBorder);
            }
            // set series label
            if (cache.ShowCatogryNameOnLabels || cache.ShowSeriesNameOnLabels || cache.ShowValuesOnLabels)
            {
                // Unlike the pie path, percentage labels play no part in whether labels are shown.
                ApplySeriesLabels(series, cache.ShowValuesOnLabels, cache.ShowSeriesNameOnLabels, cache.ShowCatogryNameOnLabels, cache.LabelSeparator, cache.LabelTextDirection, cache.LabelTextRotationAngle, cache.LabelNumberFormatID, cache.LabelNumberFormat);
            }
            // set point style
            if (cache.DataPointPattern != null)
            {
                if (cache.DataPointPattern.Count > 0)
                {
                    // Only points present in the dictionary are styled. The padding in
                    // ApplyAreaDataPointPattern keeps positions correct whatever order the keys
                    // come in.
                    foreach (KeyValuePair<int, Pattern> pointPattern in cache.DataPointPattern)
                    {
                        ApplyAreaDataPointPattern(series, pointPattern.Key, pointPattern.Value);
                    }
                }
            }
            // add error bars
            if (cache.ErrorBars != null)
            {
                if (cache.ErrorBars.Length > 0)
                {
                    // Only the last entry of ErrorBars is used, and it is always applied in the Y
                    // direction with index 0, whatever its errDir says.
                    CT_ErrBars errBars = cache.ErrorBars[cache.ErrorBars.Length - 1];
                    if (errBars != null)
                    {
                        // An error value type of none means no error bars are created.
                        if (errBars.errValType.val != ST_ErrValType.none)
                        {
                            ErrorBars errorBars = series.m_a(0, true, ErrorBarDirection.Y);
                            ApplyErrorBars(errorBars, errBars);
                        }
                    }
                }
            }
        }
#endregion
        return series;
    }

    /// <summary>
    /// Uses the same name, value and category selection as ApplyPieSeriesData, writing to the area
    /// series' Values and CategoryNames.
    /// </summary>
    private void ApplyAreaSeriesData(short sheetIndex, SheetView sheet, AreaSeries series, SeriesCache cache)
    {
        if (series != null && cache != null)
        {
            SeriesDataField nameField = CreateNameDataField(sheetIndex, sheet, cache.SeiresNameReader, cache.SeriesNameFormula, SegmentDataType.Text);
            if (nameField != null)
            {
                series.SeriesNameDataSource = nameField;
            }
            else if (cache.IsAutoSeries && !string.IsNullOrEmpty(cache.SeriesName))
            {
                series.SeriesName = cache.SeriesName;
            }
            else if (!string.IsNullOrEmpty(cache.SeriesName))
            {
                series.SeriesNameDataSource = CreateLiteralNameField(sheetIndex, sheet, cache.SeriesName);
            }

            // A rowCount of -1 tells CreateCategoryField that no value count is known.
            int rowCount = -1;
            SeriesDataField valueField = CreateBasicDataField(sheetIndex, sheet, cache.ValueReader, cache.ValueFormula);
            if (valueField != null)
            {
                (series.Values.DataSource) = valueField;
                rowCount = valueField.Count;
            }
            else if (cache.ValueList != null && cache.ValueList.Count > 0)
            {
                valueField = CreateValueArrayField(sheetIndex, sheet, cache.ValueList);
                (series.Values.DataSource) = valueField;
                rowCount = valueField.Count;
            }

            SeriesDataField categoryField = CreateCategoryField(sheetIndex, sheet, cache.CategoryReader, cache.CategotyFormula, rowCount, SegmentDataType.Text);
            if (categoryField != null)
            {
                (series.CategoryNames.DataSource) = categoryField;
            }
            else if (cache.CategoryValueList != null && cache.CategoryValueList.Count > 0)
            {
                categoryField = CreateCategoryArrayField(sheetIndex, sheet, cache.CategoryValueList);
                (series.CategoryNames.DataSource) = categoryField;
            }
        }
    }

    /// <summary>
    /// Scans the plot area's series in order and returns the first StackedAreaSeries whose YAxisId
    /// equals yAxisId. Returns null when none matches or when plotArea is null.
    /// </summary>
    private StackedAreaSeries FindStackedAreaSeries(YPlotArea plotArea, int yAxisId)
    {
        StackedAreaSeries result = null;
        if (plotArea != null)
        {
            if (plotArea.Series.Count > 0)
            {
                foreach (FarPoint.Win.Chart.Series series in plotArea.Series)
                {
                    ICompositeSeries composite = series as ICompositeSeries;
                    if (composite != null)
                    {
                        if (series != null)
                        {
                            if (composite is StackedAreaSeries)
                            {
                                if ((composite as StackedAreaSeries).YAxisId == yAxisId)
                                {
                                    result = composite as StackedAreaSeries;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Follows the pie rule: a missing border is replaced by the default only when defaultBorder is
    /// set, and both AreaBorder and AreaFill are always assigned.
    /// </summary>
    private void ApplyAreaSeriesBorderAndFill(AreaSeries series, BorderLine border, FillInfo fill, bool defaultBorder)
    {
        if (defaultBorder && border == null)
        {
            border = CreateDefaultBorder();
        }
        if (series != null)
        {
            series.AreaBorder = ToDefaultChartLine(border);
            series.AreaFill = CreateFill(fill);
        }
    }

    /// <summary>
    /// Stores one point's border and fill at position index in AreaBorders and AreaFills, padding
    /// with nulls when index runs past the list end. Unlike the pie version, index is not compared
    /// with the series point count.
    /// </summary>
    private void ApplyAreaDataPointPattern(AreaSeries series, int index, Pattern pattern)
    {
        if (series != null && pattern != null)
        {
            Line border = ToDefaultChartLine(pattern.Border);
            if (border != null)
            {
                if ((index == series.AreaBorders.Count))
                {
                    series.AreaBorders.Add(border);
                }
                else if ((index < series.AreaBorders.Count))
                {
                    series.AreaBorders[index] = border;
                }
                else
                {
                    while (series.AreaBorders.Count < index)
                    {
                        series.AreaBorders.Add(null);
                    }
                    series.AreaBorders.Add(border);
                }
            }
            // For example, with AreaFills empty and index 2, the list receives null, null and then
            // the fill, giving three entries.
            Fill fill = CreateFill(pattern.Fill);
            if (fill != null)
            {
                if ((index == series.AreaFills.Count))
                {
                    series.AreaFills.Add(fill);
                    return;
                }
                if ((index < series.AreaFills.Count))
                {
                    series.AreaFills[index] = fill;
                    return;
                }
                while (series.AreaFills.Count < index)
                {
                    series.AreaFills.Add(null);
                }
                series.AreaFills.Add(fill);
            }
        }
    }

    /// <summary>
    /// Adds a scatter series with markers to the XY plot area. Returns true once an XY plot area is
    /// found, even if no series was created.
    /// </summary>
    private bool AddXYPointSeries(short sheetIndex, SheetView sheet, SpreadChart chart, bool defaultBorder, SeriesCache cache)
    {
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
        {
#region "XYPointSeries"
            XYPlotArea plotArea = FindXYPlotArea(chart.Model.PlotAreas);
            if (plotArea != null)
            {
                XYPointSeries series = CreateXYPointSeries(sheetIndex, sheet, cache);
                if (series != null)
                {
                    plotArea.Series.Add(series);
                }
                return true;
            }
#endregion
        }
        return false;
    }

    /// <summary>
    /// Builds an XY point series: both axis ids, vary-colors, data sources, the series marker
    /// style, labels, per-point marker patterns and error bars. Returns null only for a null cache.
    /// </summary>
    private XYPointSeries CreateXYPointSeries(short sheetIndex, SheetView sheet, SeriesCache cache)
    {
#region "XYPointSeries"
        XYPointSeries series = null;
        if (cache != null)
        {
            series = new XYPointSeries();
            series.XAxisId = cache.XAxisID;
            series.YAxisId = cache.YAxisID;
            series.VaryColors = cache.VaryColors;
            ApplyXYSeriesData(sheetIndex, sheet, series, cache);
            if (cache.SeriesPattern != null)
            {
                ApplySeriesMarkers(series, cache.SeriesPattern.LineMarker, cache.SeriesPattern.MarkSize, cache.SeriesPattern.MarkerBorder, cache.SeriesPattern.MarkerFill);
            }
            if (cache.ShowCatogryNameOnLabels || cache.ShowSeriesNameOnLabels || cache.ShowValuesOnLabels)
            {
                ApplySeriesLabels(series, cache.ShowValuesOnLabels, cache.ShowSeriesNameOnLabels, cache.ShowCatogryNameOnLabels, cache.LabelSeparator, cache.LabelTextDirection, cache.LabelTextRotationAngle, cache.LabelNumberFormatID, cache.LabelNumberFormat);
            }
            if (cache.DataPointPattern != null)
            {
                if (cache.DataPointPattern.Count > 0)
                {
                    foreach (KeyValuePair<int, Pattern> pointPattern in cache.DataPointPattern)
                    {
                        ApplyXYPointMarkerPattern(series, pointPattern.Key, pointPattern.Value);
                    }
                }
            }
            // Every non-null error-bar entry whose value type is not none is applied in the
            // direction its errDir gives. The integer value of that direction is passed as the
            // first argument to m_a.
            if (cache.ErrorBars != null)
            {
                foreach (CT_ErrBars errBars in cache.ErrorBars)
                {
                    if (errBars != null)
                    {
                        if (errBars.errValType.val != ST_ErrValType.none)
                        {
                            ErrorBarDirection direction = ToErrorBarDirection(errBars.errDir);
                            ErrorBars errorBars = series.m_a((int)direction, true, direction);
                            ApplyErrorBars(errorBars, errBars);
                        }
                    }
                }
            }
        }
#endregion
        return series;
    }

    /// <summary>
    /// Name selection matches the other data methods. Values feed YValues, and the category reader
    /// or formula feeds XValues with AutoIndex as the segment type.
    /// </summary>
    private void ApplyXYSeriesData(short sheetIndex, SheetView sheet, XYPointSeries series, SeriesCache cache)
    {
        if (series != null && cache != null)
        {
            SeriesDataField nameField = CreateNameDataField(sheetIndex, sheet, cache.SeiresNameReader, cache.SeriesNameFormula, SegmentDataType.Text);
            if (nameField != null)
            {
                series.SeriesNameDataSource = nameField;
            }
            else if (cache.IsAutoSeries && !string.IsNullOrEmpty(cache.SeriesName))
            {
                series.SeriesName = cache.SeriesName;
            }
            else if (!string.IsNullOrEmpty(cache.SeriesName))
            {
                series.SeriesNameDataSource = CreateLiteralNameField(sheetIndex, sheet, cache.SeriesName);
            }

            int rowCount = -1;
            SeriesDataField valueField = CreateBasicDataField(sheetIndex, sheet, cache.ValueReader, cache.ValueFormula);
            if (valueField != null)
            {
                (series.YValues.DataSource) = valueField;
                rowCount = valueField.Count;
            }
            else if (cache.ValueList != null && cache.ValueList.Count > 0)
            {
                valueField = CreateValueArrayField(sheetIndex, sheet, cache.ValueList);
                (series.YValues.DataSource) = valueField;
                rowCount = valueField.Count;
            }

            SeriesDataField xField = CreateCategoryField(sheetIndex, sheet, cache.CategoryReader, cache.CategotyFormula, rowCount, SegmentDataType.AutoIndex);
            if (xField != null)
            {
                series.XValues.DataSource = xField;
            }
            else if (cache.CategoryDoubleList.Count > 0)
            {
                // Without a category field, numeric category values take priority over string
                // ones; CategoryValueList is used only when CategoryDoubleList is empty.
                xField = CreateNumericCategoryField(sheetIndex, sheet, cache.CategoryDoubleList, SegmentDataType.AutoIndex);
                series.XValues.DataSource = (xField);
            }
            else if (cache.CategoryValueList.Count > 0)
            {
                xField = CreateStringCategoryField(sheetIndex, sheet, cache.CategoryValueList, SegmentDataType.AutoIndex);
                series.XValues.DataSource = (xField);
            }
        }
    }

    /// <summary>
    /// Stores one point's marker, marker border and marker fill at position index in PointMarkers,
    /// PointBorders and PointFills. It uses the same append, overwrite or null-padding rule as the
    /// other per-point methods. Each of the three is skipped when its created value is null.
    /// </summary>
    private void ApplyXYPointMarkerPattern(XYPointSeries series, int index, Pattern pattern)
    {
        if (series != null && pattern != null)
        {
            Marker marker = CreateMarker(pattern.LineMarker, pattern.MarkSize);
            if (marker != null)
            {
                if ((index == series.PointMarkers.Count))
                {
                    series.PointMarkers.Add(marker);
                }
                else if ((index < series.PointMarkers.Count))
                {
                    series.PointMarkers[index] = marker;
                }
                else
                {
                    while (series.PointMarkers.Count < index)
                    {
                        series.PointMarkers.Add(null);
                    }
                    series.PointMarkers.Add(marker);
                }
            }
            Line border = ToDefaultChartLine(pattern.MarkerBorder);
            if (border != null)
            {
                if ((index == series.PointBorders.Count))
                {
                    series.PointBorders.Add(border);
                }
                else if ((index < series.PointBorders.Count))
                {
                    series.PointBorders[index] = border;
                }
                else
                {
                    while (series.PointBorders.Count < index)
                    {
                        series.PointBorders.Add(null);
                    }
                    series.PointBorders.Add(border);
                }
            }
            Fill fill = CreateFill(pattern.MarkerFill);
            if (fill != null)
            {
                if ((index == series.PointFills.Count))
                {
                    series.PointFills.Add(fill);
                    return;
                }
                if ((index < series.PointFills.Count))
                {
                    series.PointFills[index] = fill;
                    return;
                }
                while (series.PointFills.Count < index)
                {
                    series.PointFills.Add(null);
                }
                series.PointFills.Add(fill);
            }
        }
    }

    /// <summary>
    /// Follows the same flow as AddXYPointSeries but builds an XY line series. Returns false only
    /// when the chart model or its XY plot area is missing.
    /// </summary>
    private bool AddXYLineSeries(short sheetIndex, SheetView sheet, SpreadChart chart, bool defaultBorder, SeriesCache cache)
    {
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
        {
            #region "XYLineSeries"
            XYPlotArea plotArea = FindXYPlotArea(chart.Model.PlotAreas);
            if (plotArea != null)
            {
                XYLineSeries series = CreateXYLineSeries(sheetIndex, sheet, cache);
                if (series != null)
                {
                    plotArea.Series.Add(series);
                }
                return true;
            }
            #endregion
        }
        return false;
    }

    /// <summary>
    /// Builds an XY line series: axis ids, vary-colors, data through m_bw, and smoothing, m_bx and
    /// markers from the series pattern. It then adds labels, per-point patterns through m_by, and
    /// at most two error-bar entries. Returns null only for a null cache.
    /// </summary>
    private XYLineSeries CreateXYLineSeries(short sheetIndex, SheetView sheet, SeriesCache cache)
    {
        #region "XYLineSeries"
        XYLineSeries series = null;
        if (cache != null)
        {
            series = new XYLineSeries();
            series.XAxisId = cache.XAxisID;
            series.YAxisId = cache.YAxisID;
            series.VaryColors = cache.VaryColors;
            m_bw(sheetIndex, sheet, series, cache);
            if (cache.SeriesPattern != null)
            {
                series.SmoothedLine = cache.SeriesPattern.SmoothLine;
                m_bx(series, cache.SeriesPattern.Border, cache.SeriesPattern.Fill);
                ApplySeriesMarkers(series, cache.SeriesPattern.LineMarker, cache.SeriesPattern.MarkSize, cache.SeriesPattern.MarkerBorder, cache.SeriesPattern.MarkerFill);
            }
            if (cache.ShowCatogryNameOnLabels || cache.ShowSeriesNameOnLabels || cache.ShowValuesOnLabels)
            {
                ApplySeriesLabels(series, cache.ShowValuesOnLabels, cache.ShowSeriesNameOnLabels, cache.ShowCatogryNameOnLabels, cache.LabelSeparator, cache.LabelTextDirection, cache.LabelTextRotationAngle, cache.LabelNumberFormatID, cache.LabelNumberFormat);
            }
            if (cache.DataPointPattern != null)
            {
                if (cache.DataPointPattern.Count > 0)
                {
                    foreach (KeyValuePair<int, Pattern> pointPattern in cache.DataPointPattern)
                    {
                        m_by(series, pointPattern.Key, pointPattern.Value);
                    }
                }
            }
            if (cache.ErrorBars != null)
            {
                if (cache.ErrorBars.Length > 0)
                {
                    // Entries 0 and 1 are each applied in their own errDir direction. Entries past
                    // index 1 are ignored, whereas CreateXYPointSeries walks the whole array.
                    CT_ErrBars errBars = cache.ErrorBars[0];
                    if (errBars != null)
                    {
                        if (errBars.errValType.val != ST_ErrValType.none)
                        {
                            ErrorBarDirection direction = ToErrorBarDirection(errBars.errDir);
                            ErrorBars errorBars = series.m_a((int)direction, true, direction);
                            ApplyErrorBars(errorBars, errBars);
                        }
                    }
                }
                if (cache.ErrorBars.Length > 1)
                {
                    CT_ErrBars errBars = cache.ErrorBars[1];
                    if (errBars != null)
                    {
                        if (errBars.errValType.val != ST_ErrValType.none)
                        {
                            ErrorBarDirection direction = ToErrorBarDirection(errBars.errDir);
                            ErrorBars errorBars = series.m_a((int)direction, true, direction);
                            ApplyErrorBars(errorBars, errBars);
                        }
                    }
                }
            }
        }
        #endregion
        return series;
    }

    /// <summary>
    /// A missing errDir defaults to the Y direction; otherwise its val is returned unchanged as the
    /// direction.
    /// </summary>
    private ErrorBarDirection ToErrorBarDirection(CT_ErrDir errDir)
    {
        if (errDir == null)
        {
            return ErrorBarDirection.Y;
        }
        return errDir.val;
    }
}
