/*
 * Converts imported spreadsheet chart series descriptions (SeriesCache) into chart-model series
 * for radar area, histogram and Pareto, treemap and sunburst plot areas. Each TryAdd method finds
 * the matching plot area in the chart model, builds a series and adds it to that plot area. The
 * Create and Bind methods resolve the series name, values and categories from sheet references or
 * cached literal lists. Series-wide styles are applied next, then per-point pattern overrides.
 * Per-point overrides go into index-aligned collections that are padded with nulls, so a list
 * position always equals the data point index. Pareto line styling runs on a later call, when a
 * cache names an existing owner series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Win.Chart;

using System.IO.Compression;

using GrapeCity.CalcEngine;

#region render
partial class ExcelChartAdapter : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter,
    JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartReader4, JalneFenChartReader3,
    JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7,
    JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
{
    /// <summary>
    /// Copies one data point's spreadsheet pattern onto five parallel per-point lists of a radar
    /// line series: line border, line fill, marker, marker border and marker fill. Each list is
    /// written only when its converted value is non-null. A pattern that carries only a fill
    /// therefore leaves both border lists and the marker list untouched. A null series or a null
    /// pattern does nothing.
    /// </summary>
    private void ApplyRadarLinePointPattern(RadarLineSeries xySeriesData, int dataPointIndex, FarPoint.Excel.Pattern pattern)
    {
        if (xySeriesData != null && pattern != null)
        {
            Line l = ToDefaultChartLine(pattern.Border);
            Fill f;
            Marker m;

            if (l != null)
            {
                // Three cases keep list position equal to the point index. The value is appended
                // when the index equals Count, overwritten when the index is below Count, and
                // otherwise the list is padded first. Example: with Count 2 and index 5, nulls
                // fill positions 2 to 4 and l lands at 5.
                if (dataPointIndex == xySeriesData.LineBorders.Count)
                    xySeriesData.LineBorders.Add(l);
                else if (dataPointIndex < xySeriesData.LineBorders.Count)
                    xySeriesData.LineBorders[dataPointIndex] = l;
                else
                {
                    // The null entries only hold positions for the points between the old end of
                    // the list and dataPointIndex, which have no override of their own here.
                    while (xySeriesData.LineBorders.Count < dataPointIndex)
                        xySeriesData.LineBorders.Add(null);
                    xySeriesData.LineBorders.Add(l);
                }
            }

            f = CreateFill(pattern.Fill);

            if (f != null)
            {
                if (dataPointIndex == xySeriesData.LineFills.Count)
                    xySeriesData.LineFills.Add(f);
                else if (dataPointIndex < xySeriesData.LineFills.Count)
                    xySeriesData.LineFills[dataPointIndex] = f;
                else
                {
                    while (xySeriesData.LineFills.Count < dataPointIndex)
                        xySeriesData.LineFills.Add(null);
                    xySeriesData.LineFills.Add(f);
                }
            }

            // The marker is built from both the marker shape and the marker size of the pattern,
            // so CreateMarker decides what a size without a shape produces.
            m = CreateMarker(pattern.LineMarker, pattern.MarkSize);

            if (m != null)
            {
                if (dataPointIndex == xySeriesData.PointMarkers.Count)
                    xySeriesData.PointMarkers.Add(m);
                else if (dataPointIndex < xySeriesData.PointMarkers.Count)
                    xySeriesData.PointMarkers[dataPointIndex] = m;
                else
                {
                    while (xySeriesData.PointMarkers.Count < dataPointIndex)
                        xySeriesData.PointMarkers.Add(null);
                    xySeriesData.PointMarkers.Add(m);
                }
            }

            // l is reused here for the marker outline, which is independent of the line border
            // stored earlier from pattern.Border.
            l = ToDefaultChartLine(pattern.MarkerBorder);
            if (l != null)
            {
                if (dataPointIndex == xySeriesData.PointBorders.Count)
                    xySeriesData.PointBorders.Add(l);
                else if (dataPointIndex < xySeriesData.PointBorders.Count)
                    xySeriesData.PointBorders[dataPointIndex] = l;
                else
                {
                    while (xySeriesData.PointBorders.Count < dataPointIndex)
                        xySeriesData.PointBorders.Add(null);
                    xySeriesData.PointBorders.Add(l);
                }
            }

            // f is reused for the marker interior, which is kept apart from the line fill in
            // LineFills.
            f = CreateFill(pattern.MarkerFill);
            if (f != null)
            {
                if (dataPointIndex == xySeriesData.PointFills.Count)
                    xySeriesData.PointFills.Add(f);
                else if (dataPointIndex < xySeriesData.PointFills.Count)
                    xySeriesData.PointFills[dataPointIndex] = f;
                else
                {
                    while (xySeriesData.PointFills.Count < dataPointIndex)
                        xySeriesData.PointFills.Add(null);
                    xySeriesData.PointFills.Add(f);
                }
            }

        }
    }
    /// <summary>
    /// Returns true as soon as a radar plot area exists, even when no series was created because
    /// seriesCache is null. A false result only means the chart model has no radar plot area to
    /// receive the series.
    /// </summary>
    private bool TryAddRadarAreaSeries(short sheetIndex, FarPoint.Win.Spread.SheetView sheetView, FarPoint.Win.Spread.Chart.SpreadChart spreadChart, bool isAutomatic26, SeriesCache seriesCache)
    {
        if (spreadChart != null && spreadChart.Model != null && spreadChart.Model.PlotAreas != null)
        {
            RadarPlotArea radarPlotArea = FindRadarPlotArea(spreadChart.Model.PlotAreas);

            if (radarPlotArea != null)
            {
                RadarAreaSeries xySeriesData = CreateRadarAreaSeries(sheetIndex, sheetView, isAutomatic26, seriesCache);

                if (xySeriesData != null)
                {
                    radarPlotArea.Series.Add(xySeriesData);
                }
               
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Builds a radar area series in a fixed order: contour and axis first, then data binding, the
    /// series-wide area style, labels, and finally per-point patterns. Because the per-point
    /// patterns come last, they override the series-wide border and fill for their indices. Returns
    /// null only when seriesCache is null.
    /// </summary>
    private RadarAreaSeries CreateRadarAreaSeries(short sheetIndex, FarPoint.Win.Spread.SheetView sheetView, bool isAutomatic26, SeriesCache seriesCache)
    {
        RadarAreaSeries xySeriesData = null;
        if (seriesCache != null)
        {
            xySeriesData = new RadarAreaSeries();               
            xySeriesData.CloseContour = true;
            // The cached axis id is copied unchanged, unlike the histogram bar, which subtracts
            // one.
            xySeriesData.YAxisId = seriesCache.YAxisID;
            BindRadarSeriesData(sheetIndex, sheetView, xySeriesData, seriesCache);
            if (seriesCache.SeriesPattern != null)
            {
                ApplyRadarAreaStyle(xySeriesData, seriesCache.SeriesPattern.Border, seriesCache.SeriesPattern.Fill, isAutomatic26);
            }

            // Labels are applied only when at least one of category name, series name or value is
            // turned on. Separator, direction, rotation and number format are passed through as
            // cached.
            if (seriesCache.ShowCatogryNameOnLabels || seriesCache.ShowSeriesNameOnLabels || seriesCache.ShowValuesOnLabels)
            {
                ApplySeriesLabels(xySeriesData, seriesCache.ShowValuesOnLabels, seriesCache.ShowSeriesNameOnLabels, seriesCache.ShowCatogryNameOnLabels,
                    seriesCache.LabelSeparator, seriesCache.LabelTextDirection, seriesCache.LabelTextRotationAngle, seriesCache.LabelNumberFormatID, seriesCache.LabelNumberFormat);
            }

            // Pattern keys are data point indices. They may arrive in any order because
            // ApplyRadarAreaPointPattern pads its lists as needed.
            if (seriesCache.DataPointPattern != null && seriesCache.DataPointPattern.Count > 0)
            {
                foreach (KeyValuePair<int, FarPoint.Excel.Pattern> p in seriesCache.DataPointPattern)
                {
                    ApplyRadarAreaPointPattern(xySeriesData, p.Key, p.Value);
                }
            }
        }
        return xySeriesData;

    }
    /// <summary>
    /// Resolves the series name in order of preference: a reference-based name field, then a plain
    /// SeriesName for automatic series, then a literal name wrapped in a field. Values come from a
    /// sheet reference, else from the cached literal list. Categories are resolved the same way,
    /// with the value count passed on to CreateCategoryField.
    /// </summary>
    private void BindRadarSeriesData(short sheetIndex, FarPoint.Win.Spread.SheetView sheetView, RadarAreaSeries xySeriesData, SeriesCache seriesCache)
    {
        if (xySeriesData != null && seriesCache != null)
        {
            FarPoint.Win.Spread.Chart.SeriesDataField seriesDataField = CreateNameDataField(sheetIndex,
                sheetView, seriesCache.SeiresNameReader, seriesCache.SeriesNameFormula, FarPoint.Win.Spread.Chart.SegmentDataType.Text);

            xySeriesData.SeriesNameDataSource = seriesDataField;
            // A name field built from a sheet reference or formula takes priority over any literal
            // name stored in the cache.
            if (seriesDataField != null)
            {
                xySeriesData.SeriesNameDataSource = seriesDataField;
            }
            else if (seriesCache.IsAutoSeries && !string.IsNullOrEmpty(seriesCache.SeriesName))
            {
                xySeriesData.SeriesName = seriesCache.SeriesName;
            }
            else if (!string.IsNullOrEmpty(seriesCache.SeriesName))
            {
                xySeriesData.SeriesNameDataSource = CreateLiteralNameField(sheetIndex, sheetView, seriesCache.SeriesName);
            }

            // -1 marks that no value source was bound. It stays -1 when both the reference and the
            // cached list are absent.
            int valueCount = -1;
            FarPoint.Win.Spread.Chart.SeriesDataField valueDataField = CreateBasicDataField(sheetIndex,
                sheetView, seriesCache.ValueReader,
                seriesCache.ValueFormula);

            // Values from a cell reference or formula win over the cached literal list. The list
            // is used only when it has at least one entry.
            if (valueDataField != null)
            {
                xySeriesData.Values.DataSource = valueDataField;
                valueCount = valueDataField.Count;
            }
            else if (seriesCache.ValueList != null && seriesCache.ValueList.Count > 0)
            {
                valueDataField = CreateValueArrayField(sheetIndex, sheetView, seriesCache.ValueList);
                xySeriesData.Values.DataSource = valueDataField;
                valueCount = valueDataField.Count;
            }
            // The value count found above is handed to the category builder together with the
            // category reference and formula.
            FarPoint.Win.Spread.Chart.SeriesDataField catDataField = CreateCategoryField(sheetIndex,
                sheetView, seriesCache.CategoryReader,
                seriesCache.CategotyFormula, valueCount, FarPoint.Win.Spread.Chart.SegmentDataType.Text);
            // When there is no category reference, the cached literal category list is used if it
            // is non-empty. Otherwise categories are left unbound.
            if (catDataField != null)
            {
                xySeriesData.CategoryNames.DataSource = catDataField;
            }
            else if (seriesCache.CategoryValueList != null && seriesCache.CategoryValueList.Count > 0)
            {
                xySeriesData.CategoryNames.DataSource = CreateCategoryArrayField(sheetIndex, sheetView, seriesCache.CategoryValueList);
            }
        }
    }
    /// <summary>
    /// Sets the area outline and interior of a radar area series. When the chart uses automatic
    /// styling and no border was given, a default border is used. Both properties are always
    /// assigned, so a null fillInfo still replaces AreaFill with whatever CreateFill returns for
    /// null.
    /// </summary>
    private void ApplyRadarAreaStyle(RadarAreaSeries xySeriesData, FarPoint.Excel.BorderLine border, FarPoint.Excel.FillInfo fillInfo, bool isAutomatic26)
    {
        if (isAutomatic26 && border == null)
        {
            border = CreateDefaultBorder();
        }
        if (xySeriesData != null)
        {
            xySeriesData.AreaBorder = ToDefaultChartLine(border);
            xySeriesData.AreaFill = CreateFill(fillInfo);
        }
    }
    /// <summary>
    /// Per-point override for radar area series. It follows the same append, overwrite or pad rule
    /// as the line version, but covers only the area border and area fill lists.
    /// </summary>
    private void ApplyRadarAreaPointPattern(RadarAreaSeries xySeriesData, int dataPointIndex, FarPoint.Excel.Pattern pattern)
    {
        if (xySeriesData != null && pattern != null)
        {
            Line l = ToDefaultChartLine(pattern.Border);
            Fill f;

            if (l != null)
            {                   
                if (dataPointIndex == xySeriesData.AreaBorders.Count)
                    xySeriesData.AreaBorders.Add(l);
                else if (dataPointIndex < xySeriesData.AreaBorders.Count)
                    xySeriesData.AreaBorders[dataPointIndex] = l;
                else
                {
                    while (xySeriesData.AreaBorders.Count < dataPointIndex)
                        xySeriesData.AreaBorders.Add(null);
                    xySeriesData.AreaBorders.Add(l);
                }
            }

            f = CreateFill(pattern.Fill);

            if (f != null)
            {
                if (dataPointIndex == xySeriesData.AreaFills.Count)
                    xySeriesData.AreaFills.Add(f);
                else if (dataPointIndex < xySeriesData.AreaFills.Count)
                    xySeriesData.AreaFills[dataPointIndex] = f;
                else
                {
                    while (xySeriesData.AreaFills.Count < dataPointIndex)
                        xySeriesData.AreaFills.Add(null);
                    xySeriesData.AreaFills.Add(f);
                }
            }
        }
    }


    /// <summary>
    /// OwnerIndex -1 means the cache describes a new histogram or Pareto series. Any other value
    /// means it describes the overlay line of an existing series at that position in the Y plot
    /// area. Only a ParetoSeries owner is restyled; an out-of-range or non-Pareto owner is ignored.
    /// Returns true whenever a Y plot area exists.
    /// </summary>
    private bool TryAddHistogramSeries(short sheetIndex, FarPoint.Win.Spread.SheetView sheetView, FarPoint.Win.Spread.Chart.SpreadChart spreadChart, bool isAutomatic26, SeriesCache seriesCache, bool isPareto)
    {
        if (spreadChart != null && spreadChart.Model != null && spreadChart.Model.PlotAreas != null)
        {
            YPlotArea yPlotArea = FindYPlotArea(spreadChart.Model.PlotAreas);

            if (yPlotArea != null)
            {
                if (seriesCache.OwnerIndex == -1)
                {
                    HistogramSeries histogramSeries = CreateHistogramSeries(sheetIndex, sheetView, isAutomatic26, seriesCache, isPareto);

                    if (histogramSeries != null)
                    {
                        // The add is bracketed by BeginInit and EndInit on the plot area.
                        yPlotArea.BeginInit();
                        yPlotArea.Series.Add(histogramSeries);
                        yPlotArea.EndInit();
                    }
                }
                else //overlaied histogram series
                {
                    SeriesCollection series = yPlotArea.Series;
                    // The bounds check keeps a stale or wrong owner index from indexing outside
                    // the series collection.
                    if (seriesCache.OwnerIndex > -1 && seriesCache.OwnerIndex < series.Count)
                    {
                        if (series[seriesCache.OwnerIndex] is ParetoSeries)
                            ApplyParetoLineStyle(series[seriesCache.OwnerIndex] as ParetoSeries, seriesCache);
                    }
                }
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Builds a ParetoSeries when isPareto is set, otherwise a plain HistogramSeries. The whole
    /// setup runs with IgnorePrepairData set to true, which is cleared only after bins, styles,
    /// data and point patterns are in place. The returned series is null only when seriesCache is
    /// null.
    /// </summary>
    private HistogramSeries CreateHistogramSeries(short sheetIndex, FarPoint.Win.Spread.SheetView sheetView, bool isAutomatic26, SeriesCache seriesCache, bool isPareto)
    {
        HistogramSeries histogramSeries = null;
        if (seriesCache != null)
        {
            if (isPareto)
                histogramSeries = new ParetoSeries();
            else
                histogramSeries = new HistogramSeries();
                
            histogramSeries.IgnorePrepairData = true;
 
            // The bar's axis id is the cached id minus one, floored at zero. For example, a cached
            // id of 0 gives 0, 1 gives 0 and 2 gives 1.
            histogramSeries.Bar.YAxisId = Math.Max(0, seriesCache.YAxisID - 1);

            BinOption binOption = histogramSeries.BinOption;

            // The bin type is mapped by member name, so the cached BinType's text must match a
            // HistogramBinType member exactly, or Enum.Parse throws ArgumentException.
            binOption.BinType = (BinOption.HistogramBinType)Enum.Parse(typeof(BinOption.HistogramBinType),
                seriesCache.BinType.ToString());

            // Only the Count and Width bin types take a parameter. Any other type leaves BinCount
            // and BinSize at their defaults.
            if (binOption.BinType == BinOption.HistogramBinType.Count)
            {
                binOption.BinCount = Convert.ToInt32(seriesCache.BinCount);
            }
            else if (binOption.BinType == BinOption.HistogramBinType.Width)
            {
                binOption.BinSize = seriesCache.BinSize;
            }
            // When overflow is on, the overflow bin is enabled and an explicit threshold is copied
            // only for a non-automatic bin. When it is off, only AutoOverFlow is copied and
            // IsOverflowBin is left unchanged.
            if (seriesCache.OverFlow)
            {
                binOption.IsOverflowBin = true;
                binOption.AutoOverFlow = seriesCache.AutoOverFlow;
                if (!seriesCache.AutoOverFlow)
                {
                    binOption.OverFlowValue = seriesCache.OverFlowValue;
                }
            }
            else
            {
                binOption.AutoOverFlow = seriesCache.AutoOverFlow;
            }

            // Underflow follows the same rules as overflow, using the underflow fields.
            if (seriesCache.UnderFlow)
            { 
                binOption.IsUnderflowBin = true;   
                binOption.AutoUnderFlow = seriesCache.AutoUnderFlow;
                if (!seriesCache.AutoUnderFlow)
                {
                    binOption.UnderFlowValue = seriesCache.UnderFlowValue;
                }
            }
            else
            {
                binOption.AutoUnderFlow = seriesCache.AutoUnderFlow;
            }
            
            // The first inner series is cast with as, so a non-bar inner series yields null here.
            BarSeries bar = histogramSeries.Series[0] as BarSeries;

            if (seriesCache.SeriesPattern != null)
            {
                // A negative SeriesIndex is clamped to 0 before it is used as the palette position
                // in GetPointFill and GetColor.
                int idx = seriesCache.SeriesIndex >= 0 ? seriesCache.SeriesIndex : 0;
                // Fill precedence: an explicit fill first. Otherwise, a default fill that converts
                // to NoFill is kept as is, and any other default is replaced by the pattern's
                // point fill for series idx.
                if (seriesCache.SeriesPattern.Fill != null)
                {
                    bar.BarFill = CreateFill(seriesCache.SeriesPattern.Fill);
                }
                else if (seriesCache.SeriesPattern.DefaultFill != null)
                {
                    Fill defaultFill = CreateFill(seriesCache.SeriesPattern.DefaultFill);

                    if (defaultFill is NoFill)
                    {
                        bar.BarFill = defaultFill;
                    }
                    else
                    {
                        var f = seriesCache.SeriesPattern.GetPointFill(1, idx);
                        bar.BarFill = CreateFill(f);
                    }
                }
                // Border precedence: an explicit border first, then the default border. When the
                // default has no line color of its own, the palette color at idx is used; width 0
                // gives NoLine and any other width a solid line of that width.
                if (seriesCache.SeriesPattern.Border != null)
                {
                    bar.BarBorder = ToDefaultChartLine(seriesCache.SeriesPattern.Border);
                }
                else if (seriesCache.SeriesPattern.DefaultBorder != null)
                {
                    FarPoint.Excel.BorderLine defaultBorder = seriesCache.SeriesPattern.DefaultBorder;
                    if (!defaultBorder.IsLineColorSet)
                    {
                        var c = seriesCache.SeriesPattern.GetColor(1, idx);
                        float w = defaultBorder.Width;
                        if (w == 0)
                        {
                            bar.BarBorder = new NoLine();
                        }
                        else
                        {
                            bar.BarBorder = new SolidLine(c, w);
                        }
                    }
                    else
                    {
                        bar.BarBorder = ToDefaultChartLine(defaultBorder);
                    }
                }

            }
            // Label fill and border are always assigned from the converted cache values. Font and
            // text color are set only when present, and Color.Empty counts as "not set".
            bar.LabelFill = CreateFill(seriesCache.SeriesLabelFillInfor);
            bar.LabelBorder = ToDefaultChartLine(seriesCache.SeriesLabelBorder);
            if (seriesCache.SeriesLabelFont != null)
            {
                bar.LabelTextFont = seriesCache.SeriesLabelFont;
            }
            if (seriesCache.SeriesLabelForeColor != Color.Empty)
            {
                bar.LabelTextFill = new SolidFill(seriesCache.SeriesLabelForeColor);
            }
            // Shape, gap width and gap depth are applied together by ApplyBarShape.
            ApplyBarShape(bar, seriesCache.BarShape,
                seriesCache.GapWidth,
                seriesCache.GapDepth);

            if (seriesCache.ShowCatogryNameOnLabels || seriesCache.ShowSeriesNameOnLabels || seriesCache.ShowValuesOnLabels)
            {
                ApplySeriesLabels(bar, seriesCache.ShowValuesOnLabels, seriesCache.ShowSeriesNameOnLabels, seriesCache.ShowCatogryNameOnLabels,
                    seriesCache.LabelSeparator,seriesCache.LabelTextDirection, seriesCache.LabelTextRotationAngle, seriesCache.LabelNumberFormatID, seriesCache.LabelNumberFormat);
            }

            // Data is bound after the series-wide styling but before the per-point patterns and
            // before IgnorePrepairData is cleared.
            BindHistogramSeriesData(sheetIndex, sheetView, histogramSeries, seriesCache);

            if (seriesCache.DataPointPattern != null && seriesCache.DataPointPattern.Count > 0)
            {
                // Point patterns are skipped when the first inner series was not a bar series.
                if (bar != null)
                {
                    foreach (KeyValuePair<int, FarPoint.Excel.Pattern> p in seriesCache.DataPointPattern)
                    {
                        // Each pattern key is a point index into the bar's per-point border and
                        // fill collections.
                        ApplyPatternToCollections(bar.BarBorders, bar.BarFills, p.Key, p.Value);
                    }
                }
            }
            histogramSeries.IgnorePrepairData = false;
        }
         
        return histogramSeries;
    }

    /// <summary>
    /// Styles the cumulative line of an existing Pareto series, which is inner series 1. The
    /// palette position is one past OwnerIndex, so owner 0 gives idx 1 and owner 2 gives idx 3; a
    /// negative owner gives 1. Styling is skipped when the pattern is missing or there is no second
    /// inner series.
    /// </summary>
    private void ApplyParetoLineStyle(ParetoSeries paretoSeries, SeriesCache seriesCache)
    {
        if (seriesCache.SeriesPattern != null && paretoSeries.Series.Count > 1)
        {
            LineSeries lineSeries = paretoSeries.Series[1] as LineSeries;
            if (lineSeries != null)
            {
                int idx = 1 + (seriesCache.OwnerIndex >= 0 ? seriesCache.OwnerIndex : 0);
                // A default fill with no explicit fill becomes a solid fill in the palette color
                // at idx, with no NoFill check as there is for bars.
                if (seriesCache.SeriesPattern.Fill != null)
                {
                    lineSeries.LineFill = CreateFill(seriesCache.SeriesPattern.Fill);
                }
                else if (seriesCache.SeriesPattern.DefaultFill != null)
                {
                    var c = seriesCache.SeriesPattern.GetColor(1, idx);
                    lineSeries.LineFill = new SolidFill(c);
                }
                if (seriesCache.SeriesPattern.Border != null)
                {
                    lineSeries.LineBorder = ToDefaultChartLine(seriesCache.SeriesPattern.Border);
                }
                else if (seriesCache.SeriesPattern.DefaultBorder != null)
                {
                    // A default border without its own color is rebuilt as a border in the palette
                    // color, keeping the default's width, before it is converted to a chart line.
                    if (!seriesCache.SeriesPattern.DefaultBorder.IsLineColorSet)
                    {
                        var c = seriesCache.SeriesPattern.GetColor(1, idx);
                        lineSeries.LineBorder = ToDefaultChartLine(new FarPoint.Excel.BorderLine(c, seriesCache.SeriesPattern.DefaultBorder.Width));
                    }
                    else
                    {
                        lineSeries.LineBorder = ToDefaultChartLine(seriesCache.SeriesPattern.DefaultBorder);
                    }
                }

                // The line keeps the cached axis id without the minus-one shift that the bar
                // applies.
                lineSeries.YAxisId = seriesCache.YAxisID;

            }//series is line series
        }
        // Labels target the line series, inner series 1, and not the bar.
        if (seriesCache.ShowCatogryNameOnLabels || seriesCache.ShowSeriesNameOnLabels || seriesCache.ShowValuesOnLabels)
        {
            ApplySeriesLabels(paretoSeries.Series[1], seriesCache.ShowValuesOnLabels, seriesCache.ShowSeriesNameOnLabels, seriesCache.ShowCatogryNameOnLabels,
                seriesCache.LabelSeparator, seriesCache.LabelTextDirection, seriesCache.LabelTextRotationAngle, seriesCache.LabelNumberFormatID, seriesCache.LabelNumberFormat);
        }

    }
    /// <summary>
    /// The name is resolved with the same priority as for radar series. Categories are bound before
    /// values, using the orientation-aware builder with a count of -1. Values use DataOrientation
    /// and a ChartDataSetting that treats empty cells as gaps, and fall back to the cached literal
    /// list when there is no reference.
    /// </summary>
    private void BindHistogramSeriesData(short sheetIndex, FarPoint.Win.Spread.SheetView sheetView, HistogramSeries histogramSeries, SeriesCache seriesCache)
    {
        if (histogramSeries != null && seriesCache != null)
        {
            FarPoint.Win.Spread.Chart.SeriesDataField seriesDataField = CreateNameDataField(sheetIndex,
                    sheetView, seriesCache.SeiresNameReader, seriesCache.SeriesNameFormula, FarPoint.Win.Spread.Chart.SegmentDataType.Text);

            if (seriesDataField != null)
            {
                histogramSeries.SeriesNameDataSource = seriesDataField;
            }
            else if (seriesCache.IsAutoSeries && !string.IsNullOrEmpty(seriesCache.SeriesName))
            {
                histogramSeries.SeriesName = seriesCache.SeriesName;
            }
            else if (!string.IsNullOrEmpty(seriesCache.SeriesName))
            {
                histogramSeries.SeriesNameDataSource = CreateLiteralNameField(sheetIndex, sheetView, seriesCache.SeriesName);
            }

            FarPoint.Win.Spread.Chart.SeriesDataField catDataField = CreateCategoryFieldWithOrientation(sheetIndex,
               sheetView, seriesCache.CategoryReader,
               seriesCache.CategotyFormula, -1, FarPoint.Win.Spread.Chart.SegmentDataType.Text, seriesCache.CategoryOrientation);
            if (catDataField != null)
            {
                histogramSeries.CategoryNames.DataSource = catDataField;
            }
            else if (seriesCache.CategoryValueList != null && seriesCache.CategoryValueList.Count > 0)
            {
                histogramSeries.CategoryNames.DataSource = CreateCategoryArrayField(sheetIndex, sheetView, seriesCache.CategoryValueList);
            }
            // The setting is built once here and passed only to the value field builder, not to
            // the category field.
            FarPoint.Win.Spread.Chart.ChartDataSetting dataAnalysisSetting =  new  FarPoint.Win.Spread.Chart.ChartDataSetting(
                                    FarPoint.Win.Spread.Chart.EmptyValueStyle.Gaps, false, true);

            int valueCount = -1;
            FarPoint.Win.Spread.Chart.SeriesDataField valueDataField = CreateValueDataField(sheetIndex,
                sheetView, seriesCache.ValueReader,
                seriesCache.ValueFormula, seriesCache.DataOrientation, dataAnalysisSetting);

            if (valueDataField != null)
            {
                histogramSeries.Values.DataSource = valueDataField;
                valueCount = valueDataField.Count;
            }
            else if (seriesCache.ValueList != null && seriesCache.ValueList.Count > 0)
            {
                valueDataField = CreateValueArrayField(sheetIndex, sheetView, seriesCache.ValueList);
                histogramSeries.Values.DataSource = valueDataField;
                valueCount = valueDataField.Count;
            }

        }
    }

    /// <summary>
    /// Looks up the treemap plot area and adds the series returned by m_eg to it. The position and
    /// size outputs of the lookup are not read afterward. The shared seriesIndex counter advances
    /// only when a series was actually added. Returns true whenever a treemap plot area is found.
    /// </summary>
    private bool TryAddTreemapSeries(short sheetIndex, FarPoint.Win.Spread.SheetView sheetView, FarPoint.Win.Spread.Chart.SpreadChart spreadChart, bool isAutomatic26, SeriesCache seriesCache)
    {
        if (spreadChart != null && spreadChart.Model != null && spreadChart.Model.PlotAreas != null)
        {
            System.Drawing.PointF point;
            System.Drawing.SizeF siz;

            TreemapPlotArea radarPlotArea = FindTreemapPlotArea(spreadChart.Model.PlotAreas, out point, out siz);

            if (radarPlotArea != null)
            {
                TreemapSeries xySeriesData = m_eg(sheetIndex, sheetView, isAutomatic26, seriesCache);

                if (xySeriesData != null)
                {
                    radarPlotArea.Series.Add(xySeriesData);
                    this.seriesIndex++;
                }                                        

                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// The sunburst counterpart of TryAddTreemapSeries, with the series built by m_eh. The
    /// seriesIndex counter advances only when a non-null series is added.
    /// </summary>
    private bool TryAddSunburstSeries(short sheetIndex, FarPoint.Win.Spread.SheetView sheetView, FarPoint.Win.Spread.Chart.SpreadChart spreadChart, bool isAutomatic26, SeriesCache seriesCache)
    {
        if (spreadChart != null && spreadChart.Model != null && spreadChart.Model.PlotAreas != null)
        {
            System.Drawing.PointF point;
            System.Drawing.SizeF siz;

            SunburstPlotArea radarPlotArea = FindSunburstPlotArea(spreadChart.Model.PlotAreas, out point, out siz);

            if (radarPlotArea != null)
            {
                SunburstSeries xySeriesData = m_eh(sheetIndex, sheetView, isAutomatic26, seriesCache);

                if (xySeriesData != null)
                {
                    radarPlotArea.Series.Add(xySeriesData);
                    this.seriesIndex++;
                }
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Looks up the fill override stored under a node's PointIndex. When the node has no point
    /// pattern, null goes to CreateFill, so the result is whatever CreateFill returns for null.
    /// </summary>
    private Fill GetTreeNodeFill(SeriesCache seriesCache, ChartTreeNode parentNode)
    {
        FarPoint.Excel.FillInfo fill = null;
        if (seriesCache.DataPointPattern != null && seriesCache.DataPointPattern.ContainsKey(parentNode.PointIndex))
        {
            fill = seriesCache.DataPointPattern[parentNode.PointIndex].Fill;
        }
        return CreateFill(fill);
    }

    /// <summary>
    /// Walks the children of parentNode depth-first. A child whose own point fill counts as empty
    /// (NoFill, or a solid fill with alpha 0) is not written; its subtree is visited instead with
    /// the same fill argument. Any other child has its Fills entry written at its PointIndex. The
    /// recursion stops at nodes that have no children.
    /// </summary>
    private void ApplySunburstNodeFills(SeriesCache seriesCache, SunburstSeries sbSeries, ChartTreeNode parentNode, Fill fill)
    {
        for (int i = 0; i < parentNode.ChildNodes.Count; i++)
        {
            Fill f = GetTreeNodeFill(seriesCache, parentNode.ChildNodes[i]);
            if ((f is NoFill) || (
                 (f is SolidFill) && ((SolidFill)f).Color.A == 0 /*alpha 0 is treated as no fill*/
                ))
            {                   
                ApplySunburstNodeFills(seriesCache, sbSeries, parentNode.ChildNodes[i], fill);

            }
            else
            {
                sbSeries.Fills[parentNode.ChildNodes[i].PointIndex] = fill;
            }
        }
    }
    /// <summary>
    /// Styles only the top-level nodes of the tree, the children of the root, indexing the palette
    /// by their position i among cnt siblings. For example, with 3 top-level nodes, GetColor(3, 0)
    /// to GetColor(3, 2) are used. Defaults are written only when no explicit border or fill is
    /// set. The series-level Border and Fill are then taken from the explicit pattern, and
    /// per-point patterns are applied last, so they override.
    /// </summary>
    private void ApplyTreemapPattern(TreemapSeries treemapSeries, SeriesCache seriesCache)
    {
        if (seriesCache != null && seriesCache.SeriesPattern != null && treemapSeries != null)
        {
            int cnt = treemapSeries.TreeData.Root.ChildNodes.Count;
            for (int i = 0; i < cnt; i++)
            {
                var node = treemapSeries.TreeData.Root.ChildNodes[i];

                if (seriesCache.SeriesPattern.DefaultBorder != null && seriesCache.SeriesPattern.Border == null)
                {
                    var excelBorder = seriesCache.SeriesPattern.DefaultBorder;

                    System.Drawing.Color c = excelBorder.LineColor;
                    // Without an explicit line color, the border uses the node's palette color
                    // darkened by AdjustColor with -0.2.
                    if (!seriesCache.SeriesPattern.DefaultBorder.IsLineColorSet)
                    {
                        c = TableStyleFactory.AdjustColor(seriesCache.SeriesPattern.GetColor(cnt, i), -0.2f);
                    }
                    Line defaultBorder = null;
                    // A zero-width default border becomes a 0.75 solid line when there is no
                    // default fill, and no line when a default fill exists. Any non-zero width is
                    // kept.
                    if (excelBorder.Width == 0)
                    {
                        if (seriesCache.SeriesPattern.DefaultFill == null)
                        {
                            defaultBorder = new SolidLine(c, 0.75f);
                        }
                        else
                        {
                            defaultBorder = new NoLine();
                        }
                    }
                    else
                    {
                        defaultBorder = new SolidLine(c, excelBorder.Width);
                    }

                    // Results are stored by the node's PointIndex, not by its sibling position i.
                    treemapSeries.Borders[node.PointIndex] = defaultBorder;
                }
                // A default fill that converts to NoFill is kept. Otherwise the palette point fill
                // for this sibling position is used.
                if (seriesCache.SeriesPattern.Fill == null && seriesCache.SeriesPattern.DefaultFill != null)
                {
                    Fill defaultFill = CreateFill(seriesCache.SeriesPattern.DefaultFill);

                    if (defaultFill is NoFill)
                    {
                        treemapSeries.Fills[node.PointIndex] = defaultFill;
                    }
                    else
                    {
                        var f = seriesCache.SeriesPattern.GetPointFill(cnt, i);
                        treemapSeries.Fills[node.PointIndex] = CreateFill(f);
                    }
                }
            }
            treemapSeries.Border = ToDefaultChartLine(seriesCache.SeriesPattern.Border);
            treemapSeries.Fill = CreateFill(seriesCache.SeriesPattern.Fill);
        }
        // Per-point fill and border are written separately, each only when the pattern carries it.
        // The key is used directly as the list index.
        if (seriesCache.DataPointPattern != null && seriesCache.DataPointPattern.Count > 0)
        {
            foreach (KeyValuePair<int, FarPoint.Excel.Pattern> p in seriesCache.DataPointPattern)
            {
                if (p.Value.Fill != null)
                {
                    treemapSeries.Fills[p.Key] = CreateFill(p.Value.Fill);
                }
                if (p.Value.Border != null)
                {
                    treemapSeries.Borders[p.Key] = ToDefaultChartLine(p.Value.Border);
                }
            }
        }
    }
    /// <summary>
    /// Per-point override for treemap series. Indices at or beyond the series Count are ignored for
    /// both border and fill. Below that limit, the same append, overwrite or pad rule keeps Borders
    /// and Fills aligned with point indices.
    /// </summary>
    private void ApplyTreemapPointPattern(TreemapSeries treemapSeries, int dataPointIndex, FarPoint.Excel.Pattern pattern)
    {
        if (treemapSeries != null && pattern != null)
        {
            int cnt = treemapSeries.Count;

            Line l = ToDefaultChartLine(pattern.Border);
            Fill f;

            if (l != null && dataPointIndex < cnt)
            {
                if (dataPointIndex == treemapSeries.Borders.Count)
                {
                    treemapSeries.Borders.Add(l);
                }
                else if (dataPointIndex < treemapSeries.Borders.Count)
                {
                    treemapSeries.Borders[dataPointIndex] = l;
                }
                else
                {
                    while (treemapSeries.Borders.Count < dataPointIndex)
                    {
                        treemapSeries.Borders.Add(null);
                    }

                    treemapSeries.Borders.Add(l);
                }
            }

            f = CreateFill(pattern.Fill);

            if (f != null && dataPointIndex < cnt)
            {
                if (dataPointIndex == treemapSeries.Fills.Count)
                {
                    treemapSeries.Fills.Add(f);
                }
                else if (dataPointIndex < treemapSeries.Fills.Count)
                {
                    treemapSeries.Fills[dataPointIndex] = f;
                }
                else
                {
                    while (treemapSeries.Fills.Count < dataPointIndex)
                    {
                        treemapSeries.Fills.Add(null);
                    }

                    treemapSeries.Fills.Add(f);
                }
            }
        }
    }

    /// <summary>
    /// The sunburst counterpart of ApplyTreemapPointPattern. Points at or beyond sbSeries.Count are
    /// skipped, and the lists are padded with nulls up to the target index.
    /// </summary>
    private void ApplySunburstPointPattern(SunburstSeries sbSeries, int dataPointIndex, FarPoint.Excel.Pattern pattern)
    {
        if (sbSeries != null && pattern != null)
        {
            int cnt = sbSeries.Count;

            Line l = ToDefaultChartLine(pattern.Border);
            Fill f;

            if (l != null && dataPointIndex < cnt)
            {
                if (dataPointIndex == sbSeries.Borders.Count)
                {
                    sbSeries.Borders.Add(l);
                }
                else if (dataPointIndex < sbSeries.Borders.Count)
                {
                    sbSeries.Borders[dataPointIndex] = l;
                }
                else
                {
                    while (sbSeries.Borders.Count < dataPointIndex)
                    {
                        sbSeries.Borders.Add(null);
                    }

                    sbSeries.Borders.Add(l);
                }
            }

            f = CreateFill(pattern.Fill);

            if (f != null && dataPointIndex < cnt)
            {
                if (dataPointIndex == sbSeries.Fills.Count)
                {
                    sbSeries.Fills.Add(f);
                }
                else if (dataPointIndex < sbSeries.Fills.Count)
                {
                    sbSeries.Fills[dataPointIndex] = f;
                }
                else
                {
                    while (sbSeries.Fills.Count < dataPointIndex)
                    {
                        sbSeries.Fills.Add(null);
                    }

                    sbSeries.Fills.Add(f);
                }
            }
        }
    }

    /// <summary>
    /// Applies the series-wide sunburst border and fill. Automatic styling supplies a default
    /// border when none was given, and both properties are always overwritten with the converted
    /// results, even when those are null.
    /// </summary>
    private void ApplySunburstStyle(SunburstSeries sbSeries, FarPoint.Excel.BorderLine border, FarPoint.Excel.FillInfo fillInfo, bool isAutomatic26)
    {
        if (isAutomatic26 && border == null)
        {
            border = CreateDefaultBorder();
        }
        if (sbSeries != null)
        {
            sbSeries.Border = ToDefaultChartLine(border);

            sbSeries.Fill = CreateFill(fillInfo);
        }
    }

    /// <summary>
    /// Applies the series-wide treemap border and fill with the same default-border rule. Both
    /// properties are always overwritten with the converted results.
    /// </summary>
    private void ApplyTreemapStyle(TreemapSeries treemapSeries, FarPoint.Excel.BorderLine border, FarPoint.Excel.FillInfo fillInfo, bool isAutomatic26)
    {
        if (isAutomatic26 && border == null)
        {
            border = CreateDefaultBorder();
        }
        if (treemapSeries != null)
        {
            treemapSeries.Border = ToDefaultChartLine(border);

            treemapSeries.Fill = CreateFill(fillInfo);
        }
    }
}
#endregion render
