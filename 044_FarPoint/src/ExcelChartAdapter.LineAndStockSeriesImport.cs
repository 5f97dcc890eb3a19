/*
 * Turns cached Excel chart series data (SeriesCache) into FarPoint chart series. It covers XY line
 * series (name, values, categories, series-wide and per-point formatting) and three stock series
 * kinds: high-low-close, open-high-low-close and candlestick. Each Add* method finds the first Y
 * plot area of the chart. It asks a Create* method to split the cached stock value columns into
 * groups of three or four, then appends the resulting series to that plot area. For every data
 * slot, a field built from a reader or formula is preferred over the literal cached list. The
 * largest value count found is then passed on when the category field is built.
 */
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using System;
using System.Collections.Generic;
using System.IO;

internal partial class ExcelChartAdapter : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
{
    /// <summary>
    /// Fills an XY line series from the cache and does nothing if either argument is null. The name
    /// comes from a reader/formula field if one can be built. Otherwise an auto series gets its
    /// cached name as plain SeriesName text, and any other series gets the cached name wrapped in a
    /// literal name field.
    /// </summary>
    private void ApplyXYLineSeriesData(short sheetIndex, SheetView sheet, XYLineSeries series, SeriesCache cache)
    {
        if (series != null && cache != null)
        {
            SeriesDataField seriesDataField = this.CreateNameDataField(sheetIndex, sheet, cache.SeiresNameReader, cache.SeriesNameFormula, SegmentDataType.Text);
            if (seriesDataField != null)
                ((Series)series).SeriesNameDataSource = (object)seriesDataField;
            else if (cache.IsAutoSeries && !string.IsNullOrEmpty(cache.SeriesName))
                ((Series)series).SeriesName = cache.SeriesName;
            else if (!string.IsNullOrEmpty(cache.SeriesName))
                ((Series)series).SeriesNameDataSource = (object)this.CreateLiteralNameField(sheetIndex, sheet, cache.SeriesName);
            // Stays -1 when neither the reader/formula field nor the cached ValueList supplies Y
            // values; whatever it holds is handed to CreateCategoryField below.
            int valueCount = -1;
            // The reader/formula-backed field wins over the cached ValueList, which is only used
            // when no field was built and the list has at least one element.
            SeriesDataField valueField = this.CreateBasicDataField(sheetIndex, sheet, cache.ValueReader, cache.ValueFormula);
            if (valueField != null)
            {
                series.YValues.DataSource = (object)valueField;
                valueCount = valueField.Count;
            }
            else if (cache.ValueList != null && cache.ValueList.Count > 0)
            {
                SeriesDataField valueArrayField = this.CreateValueArrayField(sheetIndex, sheet, cache.ValueList);
                series.YValues.DataSource = (object)valueArrayField;
                valueCount = valueArrayField.Count;
            }
            // X values are taken from exactly one source, in this priority: reader/formula
            // category field, then the numeric CategoryDoubleList, then the string
            // CategoryValueList. Each branch returns early, so when both cached lists are filled
            // the numeric one is used.
            SeriesDataField categoryField = this.CreateCategoryField(sheetIndex, sheet, cache.CategoryReader, cache.CategotyFormula, valueCount, SegmentDataType.AutoIndex);
            if (categoryField != null)
            {
                series.XValues.DataSource = (object)categoryField;
                return;
            }
            if (cache.CategoryDoubleList.Count > 0)
            {
                series.XValues.DataSource = (object)this.CreateNumericCategoryField(sheetIndex, sheet, cache.CategoryDoubleList, SegmentDataType.AutoIndex);
                return;
            }
            // With no category field and both cached category lists empty, XValues keeps whatever
            // data source it already had.
            if (cache.CategoryValueList.Count <= 0)
                return;
            series.XValues.DataSource = (object)this.CreateStringCategoryField(sheetIndex, sheet, cache.CategoryValueList, SegmentDataType.AutoIndex);
        }
    }
    /// <summary>
    /// Applies the series-wide line border and line fill; the per-point overrides are written
    /// separately by ApplyXYLinePointFormat.
    /// </summary>
    private void ApplyXYLineSeriesFormat(XYLineSeries series, BorderLine border, FillInfo fillInfo)
    {
        if (series == null)
            return;
        // The converted border is assigned even if ToDefaultChartLine yields null, so a missing
        // border replaces any earlier LineBorder value.
        series.LineBorder = this.ToDefaultChartLine(border);
        series.LineFill = this.CreateFill(fillInfo);
    }
    /// <summary>
    /// Writes per-point overrides at position index into five parallel collections: LineBorders,
    /// LineFills, PointMarkers, PointBorders and PointFills. Each collection is touched only when
    /// its converted value is non-null, so a pattern that carries only a fill leaves the border and
    /// marker collections alone.
    /// </summary>
    private void ApplyXYLinePointFormat(XYLineSeries series, int index, Pattern pattern)
    {
        if (series == null || pattern == null)
            return;
        FarPoint.Win.Chart.Line line = this.ToDefaultChartLine(pattern.Border);
        if (line != null)
        {
            // Index rule used for all five collections: an index equal to Count appends, a smaller
            // index replaces in place, and a larger index first pads with null entries until Count
            // equals index and then appends. Example: Count 2, index 5 adds nulls at 2, 3 and 4,
            // then the line lands at position 5.
            if (index == series.LineBorders.Count)
                series.LineBorders.Add(line);
            else if (index < series.LineBorders.Count)
                series.LineBorders[index] = line;
            else if (index >= series.LineBorders.Count)
            {
                // Reached only when index is greater than Count, so at least one null pad is
                // always needed and the do-while's first unconditional pass is correct; the loop
                // stops as soon as Count reaches index.
                do
                {
                    series.LineBorders.Add((FarPoint.Win.Chart.Line) null);
                }
                while (series.LineBorders.Count < index);
                series.LineBorders.Add(line);
            }
        }
        // Same placement rule for the line fill of the point; null entries left by padding mean
        // those points keep no override.
        Fill fill = this.CreateFill(pattern.Fill);
        if (fill != null)
        {
            if (index == series.LineFills.Count)
                series.LineFills.Add(fill);
            else if (index < series.LineFills.Count)
                series.LineFills[index] = fill;
            else if (index >= series.LineFills.Count)
            {
                do
                {
                    series.LineFills.Add((Fill) null);
                }
                while (series.LineFills.Count < index);
                series.LineFills.Add(fill);
            }
        }
        // The marker is built from the pattern's marker kind and size; the type pattern skips the
        // block when CreateMarker yields null or a non-Marker object.
        if (this.CreateMarker(pattern.LineMarker, pattern.MarkSize) is Marker marker)
        {
            if (index == series.PointMarkers.Count)
                series.PointMarkers.Add(marker);
            else if (index < series.PointMarkers.Count)
                series.PointMarkers[index] = marker;
            else if (index >= series.PointMarkers.Count)
            {
                do
                {
                    series.PointMarkers.Add((Marker) null);
                }
                while (series.PointMarkers.Count < index);
                series.PointMarkers.Add(marker);
            }
        }
        // Border of the point marker, stored in PointBorders, which is separate from the
        // connecting line border kept in LineBorders.
        if (this.ToDefaultChartLine(pattern.MarkerBorder) is FarPoint.Win.Chart.Line markerLine)
        {
            if (index == series.PointBorders.Count)
                series.PointBorders.Add(markerLine);
            else if (index < series.PointBorders.Count)
                series.PointBorders[index] = markerLine;
            else if (index >= series.PointBorders.Count)
            {
                do
                {
                    series.PointBorders.Add((FarPoint.Win.Chart.Line) null);
                }
                while (series.PointBorders.Count < index);
                series.PointBorders.Add(markerLine);
            }
        }
        // Last of the five collections; returning early here on a null fill skips nothing else,
        // because every other override has already been written.
        Fill markerFill = this.CreateFill(pattern.MarkerFill);
        if (markerFill == null)
            return;
        if (index == series.PointFills.Count)
            series.PointFills.Add(markerFill);
        else if (index < series.PointFills.Count)
            series.PointFills[index] = markerFill;
        else if (index >= series.PointFills.Count)
        {
            do
            {
                series.PointFills.Add((Fill) null);
            }
            while (series.PointFills.Count < index);
            series.PointFills.Add(markerFill);
        }
    }
    /// <summary>
    /// Adds high-low-close series to the first Y plot area of the chart. The result reports whether
    /// such a plot area was found, not whether any series were added: it is true even when the
    /// cache yields no series, and false when the chart, model or plot areas are missing or hold no
    /// Y plot area.
    /// </summary>
    private bool AddHighLowCloseSeries(short sheetIndex, SheetView sheet, SpreadChart chart, bool isNew, SeriesCache cache)
    {
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
        {
            YPlotArea yplotArea = this.FindYPlotArea(chart.Model.PlotAreas);
            if (yplotArea != null)
            {
                // A null or empty list from CreateHighLowCloseSeries leaves the plot area
                // unchanged.
                List<HighLowCloseSeries> lowCloseSeriesList = this.CreateHighLowCloseSeries(sheetIndex, sheet, cache);
                if (lowCloseSeriesList != null && lowCloseSeriesList.Count > 0)
                    yplotArea.Series.AddRange(lowCloseSeriesList.ToArray());
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns null when the cache is null or has neither stock value lists nor stock formulas;
    /// otherwise returns a list, which is empty when GetMaxItemCount yields zero or less. Stock
    /// columns are consumed three at a time: high, low, close.
    /// </summary>
    private List<HighLowCloseSeries> CreateHighLowCloseSeries(short sheetIndex, SheetView sheet, SeriesCache cache)
    {
        List<HighLowCloseSeries> lowCloseSeriesList = (List<HighLowCloseSeries>) null;
        if (cache != null && (cache.StockValueList != null || cache.StockValueFormula != null))
        {
            lowCloseSeriesList = new List<HighLowCloseSeries>();
            // One Line object is built from HighBorderLine and assigned to every series created in
            // this call; it is assigned only when non-null, so series otherwise keep their default
            // line.
            FarPoint.Win.Chart.Line line = this.ToDefaultChartLine(cache.HighBorderLine);
            int valueCount = this.GetMaxItemCount(cache.StockValueList, cache.StockValueFormula);
            int start = 0;
            if (valueCount >= 3)
            {
                // Each full group of three columns becomes one series starting at column start.
                // Example: valueCount 7 builds series at start 0 and 3; the loop then stops with 7
                // - 6 = 1 left, and that trailing column is not used.
                while (valueCount - start >= 3)
                {
                    HighLowCloseSeries highLowCloseSeries = new HighLowCloseSeries();
                    highLowCloseSeries.YAxisId = cache.YAxisID;
                    if (line != null)
                        highLowCloseSeries.Line = line;
                    this.ApplyHighLowCloseData(start, sheetIndex, sheet, highLowCloseSeries, cache);
                    lowCloseSeriesList.Add(highLowCloseSeries);
                    start += 3;
                }
            }
            else if (valueCount > 0)
            {
                // With only one or two columns there is no full high/low/close group, so a single
                // series is built and ApplyPartialHighLowCloseData spreads the available columns
                // over the three slots.
                HighLowCloseSeries highLowCloseSeries = new HighLowCloseSeries();
                highLowCloseSeries.YAxisId = cache.YAxisID;
                if (line != null)
                    highLowCloseSeries.Line = line;
                this.ApplyPartialHighLowCloseData(valueCount, sheetIndex, sheet, highLowCloseSeries, cache);
                lowCloseSeriesList.Add(highLowCloseSeries);
            }
        }
        return lowCloseSeriesList;
    }
    /// <summary>
    /// Binds one high-low-close group starting at column index: high from index, low from index + 1
    /// and close from index + 2. The same offsets select the matching error bars and Build* fields.
    /// The name lookup always uses index, the first column of the group.
    /// </summary>
    private void ApplyHighLowCloseData(int index, short sheetIndex, SheetView sheet, HighLowCloseSeries series, SeriesCache cache)
    {
        if (series == null || cache == null)
            return;
        string seriesName = (string) null;
        // The cached literal name is only a fallback: it is used when BuildStockSeriesName returns
        // null and the name is non-empty, and then it is set both as SeriesName and as a literal
        // name data source.
        cache.StockSeriesName.TryGetValue(index, out seriesName);
        SeriesDataField seriesDataField = this.BuildStockSeriesName(index, sheetIndex, sheet, cache);
        if (seriesDataField != null)
            ((Series)series).SeriesNameDataSource = (object)seriesDataField;
        else if (!string.IsNullOrEmpty(seriesName))
        {
            ((Series)series).SeriesName = seriesName;
            ((Series)series).SeriesNameDataSource = (object)this.CreateLiteralNameField(sheetIndex, sheet, seriesName);
        }
        // Running maximum of the three value counts; it stays -1 when none of high, low or close
        // has a field or a non-empty list, and is then passed to CreateCategoryField.
        int count = -1;
        CT_ErrBars errorBars;
        // Error bars are keyed by absolute column: index feeds component 0, index + 1 component 1
        // and index + 2 component 2. An entry is skipped when it is absent or its errValType value
        // is the enum's zero value.
        cache.StockErrorBars.TryGetValue(index, out errorBars);
        if (errorBars != null && errorBars != null && errorBars.errValType.val != (ST_ErrValType)0)
            this.ApplyErrorBars(((Series)series).m_a(0, true, this.ToErrorBarDirection(errorBars.errDir)), errorBars);
        cache.StockErrorBars.TryGetValue(index + 1, out errorBars);
        if (errorBars != null && errorBars != null && errorBars.errValType.val != (ST_ErrValType)0)
            this.ApplyErrorBars(((Series)series).m_a(1, true, this.ToErrorBarDirection(errorBars.errDir)), errorBars);
        cache.StockErrorBars.TryGetValue(index + 2, out errorBars);
        if (errorBars != null && errorBars != null && errorBars.errValType.val != (ST_ErrValType)0)
            this.ApplyErrorBars(((Series)series).m_a(2, true, this.ToErrorBarDirection(errorBars.errDir)), errorBars);
        // The cached list is fetched before the field is built, but it is only used when
        // BuildHighStockValue returns null and the list has elements.
        cache.StockValueList.TryGetValue(index, out List<double> highList);
        SeriesDataField highField = this.BuildHighStockValue(index, sheetIndex, sheet, cache);
        if (highField != null)
        {
            series.HighValues.DataSource = (object)highField;
            count = Math.Max(highField.Count, count);
        }
        else
        {
            if (highList != null && highList.Count > 0)
            {
                this.ApplyValueCollection(series.HighValues, sheetIndex, sheet, highList);
                count = Math.Max(highList.Count, count);
            }
        }
        // The low slot is read from column index + 1, both for the cached list and for
        // BuildLowStockValue.
        cache.StockValueList.TryGetValue(index + 1, out List<double> lowList);
        SeriesDataField lowField = this.BuildLowStockValue(index + 1, sheetIndex, sheet, cache);
        if (lowField != null)
        {
            series.LowValues.DataSource = (object)lowField;
            count = Math.Max(lowField.Count, count);
        }
        else
        {
            if (lowList != null && lowList.Count > 0)
            {
                this.ApplyValueCollection(series.LowValues, sheetIndex, sheet, lowList);
                count = Math.Max(lowList.Count, count);
            }
        }
        // The close slot is read from column index + 2. Each of the three slots falls back
        // independently, so a group can mix formula fields and literal lists.
        cache.StockValueList.TryGetValue(index + 2, out List<double> closeList);
        SeriesDataField closeField = this.BuildCloseStockValue(index + 2, sheetIndex, sheet, cache);
        if (closeField != null)
        {
            series.CloseValues.DataSource = (object)closeField;
            count = Math.Max(closeField.Count, count);
        }
        else
        {
            if (closeList != null && closeList.Count > 0)
            {
                this.ApplyValueCollection(series.CloseValues, sheetIndex, sheet, closeList);
                count = Math.Max(closeList.Count, count);
            }
        }
        // Categories use SegmentDataType.Text here, unlike the AutoIndex used for XY lines. The
        // cached CategoryValueList is the fallback when no reader/formula category field can be
        // built.
        SeriesDataField categoryField = this.CreateCategoryField(sheetIndex, sheet, cache.CategoryReader, cache.CategotyFormula, count, SegmentDataType.Text);
        if (categoryField != null)
            ((YSeries)series).CategoryNames.DataSource = (object)categoryField;
        else if (cache.CategoryValueList != null && cache.CategoryValueList.Count > 0)
            ((YSeries)series).CategoryNames.DataSource = (object)this.CreateCategoryArrayField(sheetIndex, sheet, cache.CategoryValueList);
        this.ApplyLabelSettings((YSeries)series, cache);
    }
    /// <summary>
    /// Copies label options from the cache onto any Y series. Labels are visible if any one of the
    /// category-name, series-name or value flags is set. The value flag is then spread over every
    /// value part the concrete series type has: high/low, high/low/close, or open/high/low/close.
    /// </summary>
    private void ApplyLabelSettings(YSeries series, SeriesCache cache)
    {
        series.LabelContainsCategoryName = cache.ShowCatogryNameOnLabels;
        ((Series) series).LabelContainsSeriesName = cache.ShowSeriesNameOnLabels;
        ((Series) series).LabelVisible = cache.ShowCatogryNameOnLabels | (cache.ShowSeriesNameOnLabels || cache.ShowValuesOnLabels);
        ((Series) series).LabelTextDirection = this.ToTextDirection(cache.LabelTextDirection);
        ((Series) series).LabelRotationAngle = cache.LabelTextRotationAngle;
        FarPoint.Win.ILabelFormatter formatter;
        bool negativeRed;
        // The formatter replaces the existing LabelFormatter only when FormatLabel returns one,
        // but LabelNegativeRed is always overwritten with the flag it returns.
        this.FormatLabel(cache.LabelNumberFormatID, cache.LabelNumberFormat, out formatter, out negativeRed);
        if (formatter != null)
            ((Series) series).LabelFormatter = formatter;
        ((Series) series).LabelNegativeRed = negativeRed;
        // The compile-time type is YSeries, so each cast goes through object; the first matching
        // type in this chain gets its label flags and any other series type gets none.
        if (series is HighLowAreaSeries)
            ((HighLowAreaSeries) (object) series).LabelContainsHighValue = ((HighLowAreaSeries) (object) series).LabelContainsLowValue = cache.ShowValuesOnLabels;
        else if (series is HighLowBarSeries)
            ((HighLowBarSeries) (object) series).LabelContainsHighValue = ((HighLowBarSeries) (object) series).LabelContainsLowValue = cache.ShowValuesOnLabels;
        else if (series is HighLowCloseSeries)
            ((HighLowCloseSeries) (object) series).LabelContainsHighValue = ((HighLowCloseSeries) (object) series).LabelContainsLowValue = ((HighLowCloseSeries) (object) series).LabelContainsCloseValue = cache.ShowValuesOnLabels;
        else if (series is LineSeries)
            ((LineSeries) (object) series).LabelContainsValue = cache.ShowValuesOnLabels;
        else if (series is OpenHighLowCloseSeries)
            ((OpenHighLowCloseSeries) (object) series).LabelContainsHighValue = ((OpenHighLowCloseSeries) (object) series).LabelContainsCloseValue = ((OpenHighLowCloseSeries) (object) series).LabelContainsLowValue = ((OpenHighLowCloseSeries) (object) series).LabelContainsOpenValue = cache.ShowValuesOnLabels;
        else if (series is CandlestickSeries)
            ((CandlestickSeries) (object) series).LabelContainsHighValue = ((CandlestickSeries) (object) series).LabelContainsCloseValue = ((CandlestickSeries) (object) series).LabelContainsLowValue = ((CandlestickSeries) (object) series).LabelContainsOpenValue = cache.ShowValuesOnLabels;
    }
    /// <summary>
    /// Builds the single stock series used when only one or two value columns exist, always reading
    /// from column 0 onward. Any valueCount other than 1 or 2 leaves count at -1 and binds no
    /// values; CreateHighLowCloseSeries only calls this for 1 or 2.
    /// </summary>
    private void ApplyPartialHighLowCloseData(int valueCount, short sheetIndex, SheetView sheet, HighLowCloseSeries series, SeriesCache cache)
    {
        if (series == null || cache == null)
            return;
        string seriesName = (string) null;
        cache.StockSeriesName.TryGetValue(0, out seriesName);
        SeriesDataField seriesDataField = this.BuildStockSeriesName(0, sheetIndex, sheet, cache);
        if (seriesDataField != null)
            ((Series)series).SeriesNameDataSource = (object)seriesDataField;
        else if (!string.IsNullOrEmpty(seriesName))
        {
            ((Series)series).SeriesName = seriesName;
            ((Series)series).SeriesNameDataSource = (object)this.CreateLiteralNameField(sheetIndex, sheet, seriesName);
        }
        int count = -1;
        if (valueCount == 1)
        {
            // A single column serves as high, low and close at once, so each point collapses to
            // one value.
            count = this.SetAllStockValues(0, sheetIndex, sheet, cache, series);
        }
        else if (valueCount == 2)
        {
            // With two columns, column 0 feeds both low and close and column 1 feeds high. The
            // category count is the larger of the two counts, so a missing column (-1) does not
            // hide the other.
            int lowCount = this.SetLowCloseStockValues(0, sheetIndex, sheet, cache, series);
            int highCount = this.SetHighStockValues(1, sheetIndex, sheet, cache, series);
            count = Math.Max(lowCount, highCount);
        }
        SeriesDataField categoryField = this.CreateCategoryField(sheetIndex, sheet, cache.CategoryReader, cache.CategotyFormula, count, SegmentDataType.Text);
        if (categoryField != null)
            ((YSeries)series).CategoryNames.DataSource = (object)categoryField;
        else if (cache.CategoryValueList != null && cache.CategoryValueList.Count > 0)
            ((YSeries)series).CategoryNames.DataSource = (object)this.CreateCategoryArrayField(sheetIndex, sheet, cache.CategoryValueList);
        this.ApplyLabelSettings((YSeries)series, cache);
    }
    /// <summary>
    /// Binds one field to all three slots. It returns the field's count, or -1 when the cache or
    /// series is null or no field or list exists for that column.
    /// </summary>
    private int SetAllStockValues(int index, short sheetIndex, SheetView sheet, SeriesCache cache, HighLowCloseSeries series)
    {
        int count = -1;
        if (cache != null && series != null)
        {
            SeriesDataField valueField = this.GetStockValueField(index, sheetIndex, sheet, cache);
            if (valueField != null)
            {
                series.HighValues.DataSource = (object)valueField;
                series.LowValues.DataSource = (object)valueField;
                series.CloseValues.DataSource = (object)valueField;
                count = valueField.Count;
            }
        }
        return count;
    }
    /// <summary>
    /// Binds one column to both the low and close slots; it returns -1 under the same conditions as
    /// SetAllStockValues.
    /// </summary>
    private int SetLowCloseStockValues(int index, short sheetIndex, SheetView sheet, SeriesCache cache, HighLowCloseSeries series)
    {
        int count = -1;
        if (cache != null && series != null)
        {
            SeriesDataField valueField = this.GetStockValueField(index, sheetIndex, sheet, cache);
            if (valueField != null)
            {
                series.LowValues.DataSource = (object)valueField;
                series.CloseValues.DataSource = (object)valueField;
                count = valueField.Count;
            }
        }
        return count;
    }
    /// <summary>
    /// Binds one column to the high slot only; it returns the field's count or -1.
    /// </summary>
    private int SetHighStockValues(int index, short sheetIndex, SheetView sheet, SeriesCache cache, HighLowCloseSeries series)
    {
        int count = -1;
        if (cache != null && series != null)
        {
            SeriesDataField valueField = this.GetStockValueField(index, sheetIndex, sheet, cache);
            if (valueField != null)
            {
                series.HighValues.DataSource = (object)valueField;
                count = valueField.Count;
            }
        }
        return count;
    }
    /// <summary>
    /// Builds the data field for one stock column. A reader/formula-backed field is preferred, and
    /// the cached double list is used only if that yields null and the list has elements. It
    /// returns null when the cache is null or neither source produces a field.
    /// </summary>
    private SeriesDataField GetStockValueField(int index, short sheetIndex, SheetView sheet, SeriesCache cache)
    {
        SeriesDataField valueField = (SeriesDataField) null;
        if (cache != null)
        {
            List<double> values = (List<double>) null;
            BinaryReader reader = (BinaryReader) null;
            string formula = string.Empty;
            cache.StockValueList.TryGetValue(index, out values);
            cache.StockValueReader.TryGetValue(index, out reader);
            cache.StockValueFormula.TryGetValue(index, out formula);
            valueField = this.CreateBasicDataField(sheetIndex, sheet, reader, formula);
            if (valueField == null && values != null && values.Count > 0)
                valueField = this.CreateValueArrayField(sheetIndex, sheet, values);
        }
        return valueField;
    }
    /// <summary>
    /// Same flow as AddHighLowCloseSeries but for open-high-low-close series; true means a Y plot
    /// area was found, even if no series were appended.
    /// </summary>
    private bool AddOpenHighLowCloseSeries(short sheetIndex, SheetView sheet, SpreadChart chart, bool isNew, SeriesCache cache)
    {
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
        {
            YPlotArea yplotArea = this.FindYPlotArea(chart.Model.PlotAreas);
            if (yplotArea != null)
            {
                List<OpenHighLowCloseSeries> openHighLowCloseSeriesList = this.CreateOpenHighLowCloseSeries(sheetIndex, sheet, cache);
                if (openHighLowCloseSeriesList != null && openHighLowCloseSeriesList.Count > 0)
                    yplotArea.Series.AddRange(openHighLowCloseSeriesList.ToArray());
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Same grouping as the high-low-close case, but four columns per series: open, high, low,
    /// close. Example: valueCount 9 builds series at start 0 and 4 and leaves column 8 unused; a
    /// count of 1 to 3 yields one series filled by ApplySeriesData.
    /// </summary>
    private List<OpenHighLowCloseSeries> CreateOpenHighLowCloseSeries(short sheetIndex, SheetView sheet, SeriesCache cache)
    {
        List<OpenHighLowCloseSeries> highLowCloseSeriesList = (List<OpenHighLowCloseSeries>) null;
        if (cache != null && (cache.StockValueList != null || cache.StockValueFormula != null))
        {
            highLowCloseSeriesList = new List<OpenHighLowCloseSeries>();
            FarPoint.Win.Chart.Line line = this.ToDefaultChartLine(cache.HighBorderLine);
            int valueCount = this.GetMaxItemCount(cache.StockValueList, cache.StockValueFormula);
            int start = 0;
            if (valueCount >= 4)
            {
                while (valueCount - start >= 4)
                {
                    OpenHighLowCloseSeries highLowCloseSeries = new OpenHighLowCloseSeries();
                    highLowCloseSeries.YAxisId = cache.YAxisID;
                    // UpLine and DownLine share the single Line built from HighBorderLine, and
                    // both are assigned even when that Line is null.
                    highLowCloseSeries.UpLine = line;
                    highLowCloseSeries.DownLine = line;
                    this.ApplyOpenHighLowCloseData(start, sheetIndex, sheet, (YSeries) highLowCloseSeries, cache);
                    highLowCloseSeriesList.Add(highLowCloseSeries);
                    start += 4;
                }
            }
            else if (valueCount > 0)
            {
                OpenHighLowCloseSeries highLowCloseSeries = new OpenHighLowCloseSeries();
                highLowCloseSeries.YAxisId = cache.YAxisID;
                highLowCloseSeries.UpLine = line;
                highLowCloseSeries.DownLine = line;
                this.ApplySeriesData(valueCount, sheetIndex, sheet, (YSeries) highLowCloseSeries, cache);
                highLowCloseSeriesList.Add(highLowCloseSeries);
            }
        }
        return highLowCloseSeriesList;
    }
    private bool AddCandlestickSeries(short sheetIndex, SheetView sheet, SpreadChart chart, bool isNew, SeriesCache cache)
    {
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
        {
            YPlotArea yplotArea = this.FindYPlotArea(chart.Model.PlotAreas);
            if (yplotArea != null)
            {
                List<CandlestickSeries> candlestickSeriesList = this.CreateCandlestickSeries(sheetIndex, sheet, cache);
                if (candlestickSeriesList != null && candlestickSeriesList.Count > 0)
                    yplotArea.Series.AddRange(candlestickSeriesList.ToArray());
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Builds candlestick series in groups of four columns. The up-bar and down-bar border and fill
    /// objects are each converted once and then shared by every series created here. Each is null
    /// when the matching bar info or its DropBarFormat is missing.
    /// </summary>
    private List<CandlestickSeries> CreateCandlestickSeries(short sheetIndex, SheetView sheet, SeriesCache cache)
    {
        List<CandlestickSeries> candlestickSeriesList = (List<CandlestickSeries>) null;
        if (cache != null && (cache.StockValueList != null || cache.StockValueFormula != null))
        {
            candlestickSeriesList = new List<CandlestickSeries>();
            FarPoint.Win.Chart.Line upBorder = (FarPoint.Win.Chart.Line) null;
            Fill upFill = (Fill) null;
            FarPoint.Win.Chart.Line downBorder = (FarPoint.Win.Chart.Line) null;
            Fill downFill = (Fill) null;
            // -1 marks that no bar info supplied a gap. PcGap is divided by 100 and the larger of
            // the up and down values is kept. Example: up PcGap 150 and down PcGap 100 give 1.5.
            float gapWidth = -1f;
            if (cache.UpBarInfo != null && cache.UpBarInfo.DropBarFormat != null)
            {
                upBorder = this.ToDefaultChartLine(cache.UpBarInfo.DropBarFormat.Border);
                upFill = this.CreateFill(cache.UpBarInfo.DropBarFormat.Fill);
                gapWidth = (float) ((double) cache.UpBarInfo.PcGap / 100.0);
            }
            if (cache.DownBarInfo != null && cache.DownBarInfo.DropBarFormat != null)
            {
                downBorder = this.ToDefaultChartLine(cache.DownBarInfo.DropBarFormat.Border);
                downFill = this.CreateFill(cache.DownBarInfo.DropBarFormat.Fill);
                gapWidth = (float) Math.Max((double) gapWidth, (double) cache.DownBarInfo.PcGap / 100.0);
            }
            int valueCount = this.GetMaxItemCount(cache.StockValueList, cache.StockValueFormula);
            int start = 0;
            if (valueCount >= 4)
            {
                while (valueCount - start >= 4)
                {
                    CandlestickSeries candlestickSeries = new CandlestickSeries();
                    candlestickSeries.YAxisId = cache.YAxisID;
                    candlestickSeries.UpBorder = upBorder;
                    candlestickSeries.UpFill = upFill;
                    candlestickSeries.DownBorder = downBorder;
                    candlestickSeries.DownFill = downFill;
                    // GapWidth is only set when at least one bar info supplied a gap; otherwise
                    // the series keeps its default.
                    if ((double) gapWidth >= 0.0)
                        candlestickSeries.GapWidth = gapWidth;
                    this.ApplyOpenHighLowCloseData(start, sheetIndex, sheet, (YSeries) candlestickSeries, cache);
                    candlestickSeriesList.Add(candlestickSeries);
                    start += 4;
                }
            }
            else if (valueCount > 0)
            {
                // With one to three columns a single series is built and ApplySeriesData
                // distributes the columns; this branch assigns the shared up/down border and fill
                // objects but not GapWidth.
                CandlestickSeries candlestickSeries = new CandlestickSeries();
                candlestickSeries.YAxisId = cache.YAxisID;
                candlestickSeries.UpBorder = upBorder;
                candlestickSeries.UpFill = upFill;
                candlestickSeries.DownBorder = downBorder;
                candlestickSeries.DownFill = downFill;
                this.ApplySeriesData(valueCount, sheetIndex, sheet, (YSeries) candlestickSeries, cache);
                candlestickSeriesList.Add(candlestickSeries);
            }
        }
        return candlestickSeriesList;
    }
    /// <summary>
    /// Binds one four-column group to an open-high-low-close or candlestick series: open from
    /// index, high from index + 1, low from index + 2 and close from index + 3. Error bars for all
    /// four offsets go to components 0 through 3, and the name is looked up at index.
    /// </summary>
    private void ApplyOpenHighLowCloseData(int index, short sheetIndex, SheetView sheet, YSeries series, SeriesCache cache)
    {
        if (series == null || cache == null)
            return;
        string seriesName = (string) null;
        cache.StockSeriesName.TryGetValue(index, out seriesName);
        SeriesDataField seriesDataField = this.BuildStockSeriesName(index, sheetIndex, sheet, cache);
        if (seriesDataField != null)
            ((Series) series).SeriesNameDataSource = (object) seriesDataField;
        else if (!string.IsNullOrEmpty(seriesName))
        {
            ((Series) series).SeriesName = seriesName;
            ((Series) series).SeriesNameDataSource = (object) this.CreateLiteralNameField(sheetIndex, sheet, seriesName);
        }
        CT_ErrBars errorBars;
        cache.StockErrorBars.TryGetValue(index, out errorBars);
        // Each error bar entry is applied only when present and its errValType value differs from
        // the enum's zero value; later offsets reuse the same variable.
        if (errorBars != null && errorBars != null && errorBars.errValType.val != (ST_ErrValType)0)
            this.ApplyErrorBars(((Series) series).m_a(0, true, this.ToErrorBarDirection(errorBars.errDir)), errorBars);
        cache.StockErrorBars.TryGetValue(index + 1, out errorBars);
        if (errorBars != null && errorBars != null && errorBars.errValType.val != (ST_ErrValType)0)
            this.ApplyErrorBars(((Series) series).m_a(1, true, this.ToErrorBarDirection(errorBars.errDir)), errorBars);
        cache.StockErrorBars.TryGetValue(index + 2, out errorBars);
        if (errorBars != null && errorBars != null && errorBars.errValType.val != (ST_ErrValType)0)
            this.ApplyErrorBars(((Series) series).m_a(2, true, this.ToErrorBarDirection(errorBars.errDir)), errorBars);
        cache.StockErrorBars.TryGetValue(index + 3, out errorBars);
        if (errorBars != null && errorBars != null && errorBars.errValType.val != (ST_ErrValType)0)
            this.ApplyErrorBars(((Series) series).m_a(3, true, this.ToErrorBarDirection(errorBars.errDir)), errorBars);
        // Running maximum of the counts returned by ApplyOpenValues, ApplyHighValues,
        // ApplyLowValues and ApplyCloseValues, starting from -1. Example: counts 5, 5, -1, 6 end
        // at 6, and that value sizes the category field.
        int val = -1;
        cache.StockValueList.TryGetValue(index, out List<double> openList);
        // Each Build* call receives the absolute column index of its slot; the Apply* helper gets
        // both the built field and the cached list for the fallback.
        SeriesDataField openField = this.BuildOpenStockValue(index, sheetIndex, sheet, cache);
        int openCount = this.ApplyOpenValues(series, sheetIndex, sheet, openField, openList);
        int count1 = Math.Max(val, openCount);
        cache.StockValueList.TryGetValue(index + 1, out List<double> highList);
        SeriesDataField highField = this.BuildHighStockValue(index + 1, sheetIndex, sheet, cache);
        int highCount = this.ApplyHighValues(series, sheetIndex, sheet, highField, highList);
        int count2 = Math.Max(count1, highCount);
        cache.StockValueList.TryGetValue(index + 2, out List<double> lowList);
        SeriesDataField lowField = this.BuildLowStockValue(index + 2, sheetIndex, sheet, cache);
        int lowCount = this.ApplyLowValues(series, sheetIndex, sheet, lowField, lowList);
        int count3 = Math.Max(count2, lowCount);
        cache.StockValueList.TryGetValue(index + 3, out List<double> closeList);
        SeriesDataField closeField = this.BuildCloseStockValue(index + 3, sheetIndex, sheet, cache);
        int closeCount = this.ApplyCloseValues(series, sheetIndex, sheet, closeField, closeList);
        int count = Math.Max(count3, closeCount);
        // Categories are resolved after all four value slots so that the largest count is known;
        // the cached string list is used when no reader/formula field exists.
        SeriesDataField categoryField = this.CreateCategoryField(sheetIndex, sheet, cache.CategoryReader, cache.CategotyFormula, count, SegmentDataType.Text);
        if (categoryField != null)
            ((YSeries) series).CategoryNames.DataSource = (object) categoryField;
        else if (cache.CategoryValueList != null && cache.CategoryValueList.Count > 0)
            ((YSeries) series).CategoryNames.DataSource = (object) this.CreateCategoryArrayField(sheetIndex, sheet, cache.CategoryValueList);
        // Labels are applied last; ApplyLabelSettings picks the open/high/low/close flags by the
        // runtime type, so both OHLC and candlestick series get all four value flags.
        this.ApplyLabelSettings(series, cache);
    }
}
