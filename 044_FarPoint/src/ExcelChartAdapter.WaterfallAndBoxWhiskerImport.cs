/*
 * Turns cached chart-series data read from an Excel workbook into Spread chart series: treemap,
 * sunburst, waterfall and box-and-whisker series. Each series gets its name, values and categories
 * from a SeriesCache, and its fills, borders and labels where the series type uses them. The cache
 * supplies either a binary formula reader, a formula string or literal lists. Literal lists become
 * array formulas through the sheet's data model. The Create…Field helpers at the end turn each of
 * these sources into a SeriesDataField, taking the owning spread from ResolveSpread, which depends
 * on the adapter's Spread, activeSheetIndex and chartIndex state. The TryAdd… methods place
 * finished series into the chart's Y plot area, and box-whisker series are grouped into one
 * clustered series per Y axis.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using System.IO;
using FarPoint.Excel;
using FarPoint.Win.Spread.Chart;
using System.Drawing;
using FarPoint.Win.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows;
using FarPoint.Win;
using FarPoint.Win.Chart;
using System.Resources;
using FarPoint.Win.Spread.Chart.Designer;
using FarPoint.Win.Spread.Design;
using System.IO.Compression;

internal partial class ExcelChartAdapter : JalneFenChartReader2, JalneFenChartReader,
         JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4,
         JalneFenChartReader4, JalneFenChartReader3,
         JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9,
         JalneFenChartReader6,
         JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames,
         JalneFenChartDesingTime
{
    /// <summary>
    /// Fills a treemap series in three steps: name, then values, then categories. The value count
    /// found in the values step is passed to category creation, so the order matters. A null series
    /// or cache leaves everything untouched.
    /// </summary>
    private void ApplyTreemapSeries(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, TreemapSeries series, SeriesCache cache)
    {
        if(series != null && cache != null)
        {
            //name
            SeriesDataField nameField = this.CreateNameDataField(sheetIndex, sheet, cache.SeiresNameReader, cache.SeriesNameFormula, SegmentDataType.Text);
            // A name from a reader or formula wins. Otherwise an auto series keeps its name as
            // plain text, and any other non-empty name becomes a quoted literal formula field. An
            // empty name sets nothing.
            if(nameField != null)
                series.SeriesNameDataSource = nameField;
            else
                if(cache.IsAutoSeries && !string.IsNullOrEmpty(cache.SeriesName))
                {
                    series.SeriesName = cache.SeriesName;
                    // Called each time the name or the value source of a treemap series is set;
                    // the sunburst path makes no such call.
                    series.TreeData.m_a();
                }
                else
                    if(!string.IsNullOrEmpty(cache.SeriesName))
                    {
                        series.SeriesNameDataSource = this.CreateLiteralNameField(sheetIndex, sheet, cache.SeriesName);
                        series.TreeData.m_a();
                    }

            //values
            ChartDataSetting dataSetting = new ChartDataSetting(EmptyValueStyle.Gaps, false, true);
            // Stays at -1 when the cache has neither a value formula nor a value list; that -1 is
            // then handed on to category creation.
            int valueCount = -1;
            SeriesDataField valueField = this.CreateValueDataField(sheetIndex, sheet, cache.ValueReader, cache.ValueFormula, cache.DataOrientation, dataSetting);
            if(valueField != null)
            {
                series.Values.DataSource = valueField;
                series.TreeData.m_a();
                valueCount = valueField.Count;
            }
            else
                if(cache.ValueList != null && cache.ValueList.Count > 0)
                {
                    // With no reader or formula, the literal values become an array formula, and
                    // NaN entries are written as #N/A.
                    valueField = this.CreateValueArrayField(sheetIndex, sheet, cache.ValueList);
                    series.Values.DataSource = valueField;
                    series.TreeData.m_a();
                    valueCount = valueField.Count;
                }

            //categorey
            SeriesDataField categoryField = this.CreateCategoryFieldWithOrientation(sheetIndex, sheet, cache.CategoryReader, cache.CategotyFormula, valueCount, SegmentDataType.Text, cache.CategoryOrientation);
            // A category formula takes precedence. Otherwise each level of the hierarchical
            // category list becomes one StringCollectionItem.
            if(categoryField != null)
                series.CategoryNames.DataSource = categoryField;
            else
                if(cache.CategoryCollectionValueList != null && cache.CategoryCollectionValueList.Count > 0)
                    for(int i = 0; i < cache.CategoryCollectionValueList.Count; i++)
                    {
                        StringCollectionItem item = new StringCollectionItem();
                        for(int j = 0; j < cache.CategoryCollectionValueList[i].Count; j++)
                            item.Add(cache.CategoryCollectionValueList[i][j]);
                        // Each level is inserted at position 0, so the levels end up in reverse
                        // order. For a list of levels [L0, L1, L2] the result is [L2, L1, L0].
                        series.CategoryNames.Insert(0, item);
                    }

            // Only Value, None and Category are mapped. Any other Excel option leaves the series'
            // current LabelOption in place.
            switch(cache.LabelOption)
            {
                case FarPoint.Excel.LabelOption.Value:
                    series.LabelOption = FarPoint.Win.Chart.LabelOption.Value;
                    break;
                case FarPoint.Excel.LabelOption.None:
                    series.LabelOption = FarPoint.Win.Chart.LabelOption.None;
                    break;
                case FarPoint.Excel.LabelOption.Category:
                    series.LabelOption = FarPoint.Win.Chart.LabelOption.Category;
                    break;
            }
        }
    }
    /// <summary>
    /// Follows the treemap path for name, values and hierarchical categories, with no extra call
    /// after a source is set and no label option mapping.
    /// </summary>
    private void ApplySunburstSeries(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, FarPoint.Win.Chart.SunburstSeries series, SeriesCache cache)
    {
        if(series != null && cache != null)
        {
            //name
            SeriesDataField nameField = this.CreateNameDataField(sheetIndex, sheet, cache.SeiresNameReader, cache.SeriesNameFormula, SegmentDataType.Text);
            if(nameField != null)
                series.SeriesNameDataSource = nameField;
            else
                if(cache.IsAutoSeries && !string.IsNullOrEmpty(cache.SeriesName))
                    series.SeriesName = cache.SeriesName;
                else
                    if(!string.IsNullOrEmpty(cache.SeriesName))
                        series.SeriesNameDataSource = this.CreateLiteralNameField(sheetIndex, sheet, cache.SeriesName);

            //values
            ChartDataSetting dataSetting = new ChartDataSetting(EmptyValueStyle.Gaps, false, true);
            int valueCount = -1;
            SeriesDataField valueField = this.CreateValueDataField(sheetIndex, sheet, cache.ValueReader, cache.ValueFormula, cache.DataOrientation, dataSetting);
            if(valueField != null)
            {
                series.Values.DataSource = valueField;
                valueCount = valueField.Count;
            }
            else
                if(cache.ValueList != null && cache.ValueList.Count > 0)
                {
                    valueField = this.CreateValueArrayField(sheetIndex, sheet, cache.ValueList);
                    series.Values.DataSource = valueField;
                    valueCount = valueField.Count;
                }

            //categorey
            SeriesDataField categoryField = this.CreateCategoryFieldWithOrientation(sheetIndex, sheet, cache.CategoryReader, cache.CategotyFormula, valueCount, SegmentDataType.Text, cache.CategoryOrientation);
            if(categoryField != null)
                series.CategoryNames.DataSource = categoryField;
            else
                if(cache.CategoryCollectionValueList != null && cache.CategoryCollectionValueList.Count > 0)
                    for(int i = 0; i < cache.CategoryCollectionValueList.Count; i++)
                    {
                        StringCollectionItem item = new StringCollectionItem();
                        for(int j = 0; j < cache.CategoryCollectionValueList[i].Count; j++)
                            item.Add(cache.CategoryCollectionValueList[i][j]);
                        // Inserting at index 0 reverses the level order here too: the last cached
                        // level becomes the first category level.
                        series.CategoryNames.Insert(0, item);
                    }
        }
    }

    #region Waterfall
    /// <summary>
    /// Returns false only when the chart, its model or its plot areas are missing, when the cache
    /// belongs to an owner (OwnerIndex not -1), or when there is no Y plot area. It returns true
    /// even when no series could be built, because a null cache gives a null series.
    /// </summary>
    private bool TryAddWaterfallSeries(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, SpreadChart chart, bool flag, SeriesCache cache)
    {
        if(chart == null || chart.Model == null || chart.Model.PlotAreas == null || cache.OwnerIndex != -1)
            return false;
        YPlotArea plotArea = FindYPlotArea(chart.Model.PlotAreas);
        if(plotArea == null)
            return false;
        WaterfallSeries waterfall = this.CreateWaterfallSeries(sheetIndex, sheet, flag, cache);
        if(waterfall != null)
        {
            plotArea.Series.Add(waterfall);
            // Once a waterfall series is added, the X axis and every Y axis are moved to the
            // Bottom location.
            plotArea.XAxis.Location = AxisLocation.Bottom;
            foreach(ValueAxis vaAxis in plotArea.YAxes)
                vaAxis.Location = AxisLocation.Bottom;
        }
        return true;
    }
    /// <summary>
    /// Builds the waterfall series in this order: axis and connector, series pattern, label look,
    /// label options, data, per-point patterns, and finally the points marked as totals. Returns
    /// null only when the cache is null.
    /// </summary>
    private WaterfallSeries CreateWaterfallSeries(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, bool flag, SeriesCache cache)
    {
        WaterfallSeries series = null;
        if(cache != null)
        {
            series = new WaterfallSeries();
            series.YAxisId = cache.YAxisID;
            series.ShowConnectorLine = cache.ShowConnectorLine;
            //series pattern
            if(cache.SeriesPattern != null)
            {
                // An explicit fill covers the whole series. With only a default fill, a NoFill
                // result is used for all three roles. Otherwise the increase, decrease and total
                // fills are taken from the pattern's point fills 0, 1 and 2 out of 3.
                if(cache.SeriesPattern.Fill != null)
                    series.Fill = CreateFill(cache.SeriesPattern.Fill);
                else
                    if(cache.SeriesPattern.DefaultFill != null)
                    {
                        Fill fill = CreateFill(cache.SeriesPattern.DefaultFill);
                        if(fill is NoFill)
                        {
                            series.IncreaseFill = fill;
                            series.DecreaseFill = fill;
                            series.TotalFill = fill;
                        }
                        else
                        {
                            series.IncreaseFill = CreateFill(cache.SeriesPattern.GetPointFill(3, 0));
                            series.DecreaseFill = CreateFill(cache.SeriesPattern.GetPointFill(3, 1));
                            series.TotalFill = CreateFill(cache.SeriesPattern.GetPointFill(3, 2));
                        }
                    }
                // An explicit border covers the whole series. A default border with its own color
                // also becomes the single series border. A default border without a color gives
                // one solid line per role, using the palette colors 0, 1 and 2 out of 3 and the
                // border's width.
                if(cache.SeriesPattern.Border != null)
                    series.Border = ToDefaultChartLine(cache.SeriesPattern.Border);
                else
                    if(cache.SeriesPattern.DefaultBorder != null)
                    {
                        FarPoint.Excel.BorderLine border = cache.SeriesPattern.DefaultBorder;
                        if(!border.IsLineColorSet)
                        {
                            float width = border.Width;
                            // With a zero or negative width and no color set, none of the three
                            // role borders is assigned.
                            if(width > 0)
                            {
                                series.IncreaseBorder = new SolidLine(cache.SeriesPattern.GetColor(3, 0), width);
                                series.DecreaseBorder = new SolidLine(cache.SeriesPattern.GetColor(3, 1), width);
                                series.TotalBorder = new SolidLine(cache.SeriesPattern.GetColor(3, 2), width);
                            }
                        }
                        else
                            series.Border = ToDefaultChartLine(border);
                    }
            }

            //label pattern
            series.LabelFill = CreateFill(cache.SeriesLabelFillInfor);
            // The label fill and label border are always assigned from the cache, whether or not
            // it holds label pattern data. The font and text color are set only when present.
            series.LabelBorder = ToDefaultChartLine(cache.SeriesLabelBorder);
            if(cache.SeriesLabelFont != null)
                series.LabelTextFont = cache.SeriesLabelFont;
            if(cache.SeriesLabelForeColor != Color.Empty)
                series.LabelTextFill = new SolidFill(cache.SeriesLabelForeColor);

            //label options
            series.GapWidth = cache.GapWidth;
            // Unlike the box-whisker path, labels are applied here even when no show flag is set.
            this.ApplySeriesLabels(series, cache.ShowValuesOnLabels, cache.ShowSeriesNameOnLabels, cache.ShowCatogryNameOnLabels, cache.LabelSeparator,
                cache.LabelTextDirection, cache.LabelTextRotationAngle, cache.LabelNumberFormatID, cache.LabelNumberFormat);
            //data
            this.ApplyWaterfallData(sheetIndex, sheet, series, cache);
            //datapointpattern
            if(cache.DataPointPattern != null && cache.DataPointPattern.Count > 0)
                foreach(KeyValuePair<int, Pattern> pair in cache.DataPointPattern)
                    ApplyPatternToCollections(series.Borders, series.Fills, pair.Key, pair.Value);
            //totals
            if(cache.Totals != null)
                for(int ix = 0, count = cache.Totals.Length; ix < count; ix++)
                    series.SetTotal(cache.Totals[ix], true);
        }
        return series;
    }
    /// <summary>
    /// Sets the waterfall name, categories and values. Unlike the other series types, categories
    /// are built first and always with a value count of -1, and the fallback is the flat
    /// CategoryValueList, not the hierarchical list.
    /// </summary>
    private void ApplyWaterfallData(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, WaterfallSeries series, SeriesCache cache)
    {
        if(series != null && cache != null)
        {
            //name
            SeriesDataField nameField = this.CreateNameDataField(sheetIndex, sheet, cache.SeiresNameReader, cache.SeriesNameFormula, SegmentDataType.Text);
            if(nameField != null)
                series.SeriesNameDataSource = nameField;
            else
                if(cache.IsAutoSeries && !string.IsNullOrEmpty(cache.SeriesName))
                    series.SeriesName = cache.SeriesName;
                else
                    if(!string.IsNullOrEmpty(cache.SeriesName))
                        series.SeriesNameDataSource = this.CreateLiteralNameField(sheetIndex, sheet, cache.SeriesName);

            //categorey
            SeriesDataField categoryField = this.CreateCategoryFieldWithOrientation(sheetIndex, sheet, cache.CategoryReader, cache.CategotyFormula, -1, SegmentDataType.Text, cache.CategoryOrientation);
            // Falls back to a one-column string array formula built from the flat category list.
            if(categoryField != null)
                series.CategoryNames.DataSource = categoryField;
            else
                if(cache.CategoryValueList != null && cache.CategoryValueList.Count > 0)
                    series.CategoryNames.DataSource = this.CreateCategoryArrayField(sheetIndex, sheet, cache.CategoryValueList);

            //values
            ChartDataSetting dataSetting = new ChartDataSetting(EmptyValueStyle.Gaps, false, true);
            int valueCount = -1;
            // The empty-value settings are copied into the field only when it comes from a formula
            // string (see CreateValueDataField).
            SeriesDataField valueField = this.CreateValueDataField(sheetIndex, sheet, cache.ValueReader, cache.ValueFormula, cache.DataOrientation, dataSetting);
            if(valueField != null)
            {
                series.Values.DataSource = valueField;
                valueCount = valueField.Count;
            }
            else
                if(cache.ValueList != null && cache.ValueList.Count > 0)
                {
                    valueField = this.CreateValueArrayField(sheetIndex, sheet, cache.ValueList);
                    series.Values.DataSource = valueField;
                    valueCount = valueField.Count;
                }
        }
    }
    #endregion
    #region BoxWhisker
    /// <summary>
    /// Returns the first clustered box-whisker series in the plot area whose Y axis id matches, or
    /// null when there is none or the plot area is null or empty.
    /// </summary>
    private ClusteredBoxWhiskerSeries FindClusteredBoxWhiskerSeries(YPlotArea plotArea, int yAxisId)
    {
        ClusteredBoxWhiskerSeries result = null;
        if(plotArea != null && plotArea.Series.Count > 0)
            foreach(Series item in plotArea.Series)
            {
                ICompositeSeries composite = item as ICompositeSeries;
                // Series that are not composite, or that are composite but not clustered
                // box-whisker, are skipped.
                if(composite != null && item != null && composite is ClusteredBoxWhiskerSeries && (composite as ClusteredBoxWhiskerSeries).YAxisId == yAxisId)
                {
                    result = composite as ClusteredBoxWhiskerSeries;
                    break;
                }
            }
        return result;
    }
    /// <summary>
    /// Adds a box-whisker series to the clustered container for its Y axis, creating and adding the
    /// container on first use. Returns true whenever a Y plot area exists, even if no series was
    /// built.
    /// </summary>
    private bool TryAddBoxWhiskerSeriesToGroup(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, SpreadChart chart, bool flag, SeriesCache cache, int seriesCount)
    {
        if(chart == null || chart.Model == null || chart.Model.PlotAreas == null)
            return false;
        YPlotArea plotArea = FindYPlotArea(chart.Model.PlotAreas);
        if(plotArea == null)
            return false;
        // Only an X axis at Top is moved; any other location is kept.
        if(plotArea.XAxis.Location == AxisLocation.Top)
            plotArea.XAxis.Location = AxisLocation.Bottom;
        // Series that share a Y axis id share one cluster, so a second series on axis 0 joins the
        // cluster made for the first.
        ClusteredBoxWhiskerSeries clustered = this.FindClusteredBoxWhiskerSeries(plotArea, cache.YAxisID);
        if(clustered == null)
        {
            clustered = new ClusteredBoxWhiskerSeries();
            clustered.YAxisId = cache.YAxisID;
            plotArea.Series.Add(clustered);
        }
        // The cluster's gap width is overwritten by each cached series whose SeriesTypeIndex is
        // not -1, so the last such series decides it.
        if(cache.SeriesTypeIndex != -1)
            clustered.GapWidth = cache.GapWidth;
        BoxWhiskerSeries boxWhisker = CreateBoxWhiskerSeries(sheetIndex, sheet, flag, cache, seriesCount);
        if(boxWhisker != null)
            clustered.Series.Add(boxWhisker);
        return true;
    }
    /// <summary>
    /// Adds a box-whisker series straight into the Y plot area without a cluster. Returns true
    /// whenever a Y plot area exists.
    /// </summary>
    private bool TryAddStandaloneBoxWhiskerSeries(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, SpreadChart chart, bool flag, SeriesCache cache, int seriesCount)
    {
        if(chart == null || chart.Model == null || chart.Model.PlotAreas == null)
            return false;
        YPlotArea plotArea = FindYPlotArea(chart.Model.PlotAreas);
        if(plotArea == null)
            return false;
        BoxWhiskerSeries boxWhisker = CreateBoxWhiskerSeries(sheetIndex, sheet, flag, cache, seriesCount);
        if(boxWhisker != null)
            plotArea.Series.Add(boxWhisker);
        return true;
    }
    /// <summary>
    /// Attaches the data first, then the series pattern, label look, box-whisker options, and
    /// labels only when at least one show flag is set. seriesCount and the series index pick this
    /// series' palette color among all series.
    /// </summary>
    private BoxWhiskerSeries CreateBoxWhiskerSeries(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, bool flag, SeriesCache cache, int seriesCount)
    {
        BoxWhiskerSeries series = null;
        if(cache != null)
        {
            series = new BoxWhiskerSeries();
            series.YAxisId = cache.YAxisID;
            //SeriesCore
            ApplyBoxWhiskerData(sheetIndex, sheet, series, cache);
            //series pattern
            if(cache.SeriesPattern != null)
            {
                //index
                int index = cache.SeriesIndex >= 0 ? cache.SeriesIndex : 0;
                // A negative SeriesIndex falls back to palette slot 0.
                if(cache.SeriesPattern.Fill != null)
                    series.Fill = CreateFill(cache.SeriesPattern.Fill);
                else
                    if(cache.SeriesPattern.DefaultFill != null)
                    {
                        Fill fill = CreateFill(cache.SeriesPattern.DefaultFill);
                        if(fill is NoFill)
                            series.Fill = fill;
                        else
                        {
                            // Picks this series' slot from a palette of seriesCount entries. If no
                            // fill can be built, NoFill is used, so the NoFill test below sees a
                            // definite value.
                            FillInfo pointFill = cache.SeriesPattern.GetPointFill(seriesCount, index);
                            series.Fill = CreateFill(pointFill);
                            if(series.Fill == null)
                                series.Fill = new NoFill();
                        }
                    }
                // An explicit border is used as it is. A default border becomes a solid line, and
                // a zero width becomes 0.75.
                if(cache.SeriesPattern.Border != null)
                    series.Border = ToDefaultChartLine(cache.SeriesPattern.Border);
                else
                    if(cache.SeriesPattern.DefaultBorder != null)
                    {
                        FarPoint.Excel.BorderLine border = cache.SeriesPattern.DefaultBorder;
                        Color lineColor = border.LineColor;
                        float width = border.Width == 0 ? 0.75f : border.Width;
                        // Without its own color, the border uses the series' palette color. When
                        // the series has a visible fill, that color is darkened by 20% through
                        // AdjustColor(-0.2f) so the outline stands out from the fill.
                        if(!border.IsLineColorSet)
                        {
                            if(series.Fill is NoFill)
                                lineColor = cache.SeriesPattern.GetColor(seriesCount, index);
                            else
                                lineColor = TableStyleFactory.AdjustColor(cache.SeriesPattern.GetColor(seriesCount, index), -0.2f);
                        }
                        series.Border = new SolidLine(lineColor, width);
                    }
            }

            //label pattern
            series.LabelFill = CreateFill(cache.SeriesLabelFillInfor);
            series.LabelBorder = ToDefaultChartLine(cache.SeriesLabelBorder);
            if(cache.SeriesLabelFont != null)
                series.LabelTextFont = cache.SeriesLabelFont;
            if(cache.SeriesLabelForeColor != Color.Empty)
                series.LabelTextFill = new SolidFill(cache.SeriesLabelForeColor);
            //label options
            ApplyBoxWhiskerOptions(series, cache.GapWidth, cache.Nonoutliers, cache.Outliers, cache.MeanMarker, cache.MeanLine, cache.QuartileMethod);
            // Labels are applied only when category, series name or values are to be shown;
            // otherwise the series keeps its label defaults.
            if(cache.ShowCatogryNameOnLabels || cache.ShowSeriesNameOnLabels || cache.ShowValuesOnLabels)
                this.ApplySeriesLabels(series, cache.ShowValuesOnLabels, cache.ShowSeriesNameOnLabels, cache.ShowCatogryNameOnLabels, cache.LabelSeparator,
                    cache.LabelTextDirection, cache.LabelTextRotationAngle, cache.LabelNumberFormatID, cache.LabelNumberFormat);
        }
        return series;
    }
    /// <summary>
    /// Copies the box-whisker display options onto the series; a null series is ignored.
    /// </summary>
    private void ApplyBoxWhiskerOptions(BoxWhiskerSeries series, float gapWidth, bool showInnerPoints, bool showOutlierPoints, bool showMeanMarkers, bool showMeanLine, FarPoint.Excel.BoxWhiskerQuartileMethodType quartileMethod)
    {
        if(series != null)
        {
            series.GapWidth = gapWidth;
            series.ShowInnerPoints = showInnerPoints;
            series.ShowOutlierPoints = showOutlierPoints;
            series.ShowMeanMarkers = showMeanMarkers;
            series.ShowMeanLine = showMeanLine;
            // ExcelDefault maps to the Legacy quartile method, and every other Excel method maps
            // to Standard.
            series.QuartileMethod = quartileMethod == FarPoint.Excel.BoxWhiskerQuartileMethodType.ExcelDefault ? FarPoint.Win.Chart.QuartileMethodType.Legacy : FarPoint.Win.Chart.QuartileMethodType.Standard;
        }
    }
    /// <summary>
    /// Sets the box-whisker name, values and categories with the same precedence as the treemap
    /// path. Categories come from the flat string list and are sized by the value count found just
    /// before.
    /// </summary>
    private void ApplyBoxWhiskerData(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, BoxWhiskerSeries series, SeriesCache cache)
    {
        if(series != null && cache != null)
        {
            //name
            SeriesDataField nameField = this.CreateNameDataField(sheetIndex, sheet, cache.SeiresNameReader, cache.SeriesNameFormula, SegmentDataType.Text);
            if(nameField != null)
                series.SeriesNameDataSource = nameField;
            else
                if(cache.IsAutoSeries && !string.IsNullOrEmpty(cache.SeriesName))
                    series.SeriesName = cache.SeriesName;
                else
                    if(!string.IsNullOrEmpty(cache.SeriesName))
                        series.SeriesNameDataSource = this.CreateLiteralNameField(sheetIndex, sheet, cache.SeriesName);

            //values
            ChartDataSetting dataSetting = new ChartDataSetting(EmptyValueStyle.Gaps, false, true);
            int valueCount = -1;
            SeriesDataField valueField = this.CreateValueDataField(sheetIndex, sheet, cache.ValueReader, cache.ValueFormula, cache.DataOrientation, dataSetting);
            if(valueField != null)
            {
                series.Values.DataSource = valueField;
                valueCount = valueField.Count;
            }
            else
                if(cache.ValueList != null && cache.ValueList.Count > 0)
                {
                    valueField = this.CreateValueArrayField(sheetIndex, sheet, cache.ValueList);
                    series.Values.DataSource = valueField;
                    valueCount = valueField.Count;
                }

            //categorey
            SeriesDataField categoryField = this.CreateCategoryFieldWithOrientation(sheetIndex, sheet, cache.CategoryReader, cache.CategotyFormula, valueCount, SegmentDataType.Text, cache.CategoryOrientation);
            // Without a category formula, the flat category strings become a one-column array
            // formula.
            if(categoryField != null)
                series.CategoryNames.DataSource = categoryField;
            else
                if(cache.CategoryValueList != null && cache.CategoryValueList.Count > 0)
                    series.CategoryNames.DataSource = this.CreateCategoryArrayField(sheetIndex, sheet, cache.CategoryValueList);
        }
    }
    #endregion

    /// <summary>
    /// Returns the adapter's own Spread only when both activeSheetIndex and chartIndex are -1.
    /// Otherwise it returns the sheet's first owner, or null when there is no sheet.
    /// </summary>
    private RalraNo ResolveSpread(FarPoint.Win.Spread.SheetView sheet)
    {
        if(Spread != null && activeSheetIndex == -1 && chartIndex == -1)
            return Spread;
        if(sheet != null)
            return sheet.GetFirstOwner();
        return null;
    }
    // helpers
    private SeriesDataField CreateNameDataField(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, BinaryReader reader, string formula, SegmentDataType dataType)
    {
        SeriesDataField field = null;
        RalraNo spread = this.ResolveSpread(sheet);
        if(reader != null)
        {
            string formulaText = this.GetSeriesFormulaTextFromBinary(sheetIndex, sheet, reader);
            field = new SeriesDataField(spread, ExcelChartAdapter.NameField, formulaText, dataType);
        }
        else
            if(!string.IsNullOrEmpty(formula))
            {
                string formulaText = this.ParseSeriesFormulaText(sheetIndex, sheet, formula);
                field = new SeriesDataField(spread, ExcelChartAdapter.NameField, formulaText, dataType);
            }
        return field;
    }
    /// <summary>
    /// Like CreateNameDataField, but builds a category field, and only when a spread could be
    /// resolved; otherwise it returns null.
    /// </summary>
    private SeriesDataField CreateCategoryDataField(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, BinaryReader reader, string formula, SegmentDataType dataType)
    {
        SeriesDataField field = null;
        RalraNo spread = this.ResolveSpread(sheet);
        if(spread != null)
            if(reader != null)
            {
                string formulaText = this.GetSeriesFormulaTextFromBinary(sheetIndex, sheet, reader);
                field = new SeriesDataField(spread, ExcelChartAdapter.CategoryField, formulaText, dataType);
            }
            else
                if(!string.IsNullOrEmpty(formula))
                {
                    string formulaText = this.ParseSeriesFormulaText(sheetIndex, sheet, formula);
                    field = new SeriesDataField(spread, ExcelChartAdapter.CategoryField, formulaText, dataType);
                }
        return field;
    }
    /// <summary>
    /// A value field from a reader or formula with no orientation and no empty-value settings.
    /// </summary>
    private SeriesDataField CreateBasicDataField(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, BinaryReader reader, string formula)
    {
        return this.CreateValueDataField(sheetIndex, sheet, reader, formula, null, null);
    }
    /// <summary>
    /// A reader-based field uses the formula text decoded from the binary data and nothing else. A
    /// formula-based field also takes orientation and empty-value settings when given.
    /// </summary>
    private SeriesDataField CreateValueDataField(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, BinaryReader reader, string formula, string orientation, ChartDataSetting setting)
    {
        SeriesDataField field = null;
        RalraNo spread = this.ResolveSpread(sheet);
        if(reader != null)
        {
            string formulaText = this.GetSeriesFormulaTextFromBinary(sheetIndex, sheet, reader);
            field = new SeriesDataField(spread, ExcelChartAdapter.DataField, formulaText);
        }
        else
            if(!string.IsNullOrEmpty(formula))
            {
                string formulaText = this.ParseSeriesFormulaText(sheetIndex, sheet, formula);
                field = new SeriesDataField(spread, ExcelChartAdapter.DataField, formulaText);
                if(!string.IsNullOrEmpty(orientation))
                    field.DataOrientation = orientation.Equals(@"Horizontal") ? DataOrientation.Horizontal : DataOrientation.Vertical;
                if(setting != null)
                {
                    field.DataSetting.EmptyValueStyle = setting.EmptyValueStyle;
                    field.DataSetting.NotANumberAsZero = setting.NotANumberAsZero;
                }
            }
        return field;
    }
    /// <summary>
    /// Builds a name field whose formula is the name wrapped in double quotes, a text literal, so
    /// for Sales the formula is "Sales". Returns null when the sheet is null.
    /// </summary>
    private SeriesDataField CreateLiteralNameField(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, string name)
    {
        SeriesDataField field = null;
        RalraNo spread = this.ResolveSpread(sheet);
        if(sheet != null)
        {
            field = new SeriesDataField(spread, ExcelChartAdapter.NameField, @"""" + name + @"""", SegmentDataType.Text);
        }
        return field;
    }
    /// <summary>
    /// Turns literal values into a one-column array formula field. Returns null for a null sheet, a
    /// null or empty list, or a data model that is not a DefaultSheetDataModel.
    /// </summary>
    private SeriesDataField CreateValueArrayField(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, List<double> values)
    {
        SeriesDataField field = null;
        RalraNo spread = this.ResolveSpread(sheet);
        if(sheet != null && values != null && values.Count > 0)
        {
            int count = values.Count;
            object[,] array = new object[count, 1];
            // NaN becomes the error text #N/A. For example, [1, NaN, 3] gives the column 1, #N/A,
            // 3.
            for(int i = 0; i < count; i++)
                if(double.IsNaN(values[i]))
                    array[i, 0] = @"#N/A";
                else
                    array[i, 0] = values[i];
            FarPoint.CalcEngine.ArrayExpression expression = new FarPoint.CalcEngine.ArrayExpression(array);
            FarPoint.Win.Spread.Model.ISheetDataModel dataModel = sheet.Models.Data;
            FarPoint.Win.Spread.Model.IGroupSupport groupSupport = dataModel as FarPoint.Win.Spread.Model.IGroupSupport;
            // A grouping model is unwrapped to its target model so that the type test below can
            // find the default data model.
            if(groupSupport != null)
                dataModel = groupSupport.TargetModel;
            if(dataModel is FarPoint.Win.Spread.Model.DefaultSheetDataModel defaultModel)
            {
                // The array is unparsed relative to cell (0,0). An array constant has no cell
                // references, so the base cell does not change the text.
                string formula = defaultModel.UnparseFormula(0, 0, expression);
                field = new SeriesDataField(spread, ExcelChartAdapter.DataField, formula);
            }
        }
        return field;
    }
    /// <summary>
    /// Builds a text category array field from string categories.
    /// </summary>
    private SeriesDataField CreateCategoryArrayField(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, List<string> values)
    {
        return this.CreateStringCategoryField(sheetIndex, sheet, values, SegmentDataType.Text);
    }
    /// <summary>
    /// Builds a one-column array formula from the strings, in list order. It uses the sheet's data
    /// model as it is, with no unwrapping of a grouping model, and returns null if that model is
    /// not a DefaultSheetDataModel.
    /// </summary>
    private SeriesDataField CreateStringCategoryField(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, List<string> values, SegmentDataType dataType)
    {
        SeriesDataField field = null;
        RalraNo spread = this.ResolveSpread(sheet);
        if(sheet != null && values != null && values.Count > 0)
        {
            int count = values.Count;
            object[,] array = new object[count, 1];
            for(int i = 0; i < count; i++)
                array[i, 0] = values[i];
            FarPoint.CalcEngine.ArrayExpression expression = new FarPoint.CalcEngine.ArrayExpression(array);
            FarPoint.Win.Spread.Model.ISheetDataModel dataModel = sheet.Models.Data;
            if(dataModel is FarPoint.Win.Spread.Model.DefaultSheetDataModel defaultModel)
            {
                string formula = defaultModel.UnparseFormula(0, 0, expression);
                field = new SeriesDataField(spread, ExcelChartAdapter.CategoryField, formula, dataType);
            }
        }
        return field;
    }
    /// <summary>
    /// Same as the string version but for numbers. NaN values are stored as they are, not turned
    /// into #N/A.
    /// </summary>
    private SeriesDataField CreateNumericCategoryField(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, List<double> values, SegmentDataType dataType)
    {
        SeriesDataField field = null;
        RalraNo spread = this.ResolveSpread(sheet);
        if(sheet != null && values != null && values.Count > 0)
        {
            int count = values.Count;
            object[,] array = new object[count, 1];
            for(int i = 0; i < count; i++)
                array[i, 0] = values[i];
            FarPoint.CalcEngine.ArrayExpression expression = new FarPoint.CalcEngine.ArrayExpression(array);
            FarPoint.Win.Spread.Model.ISheetDataModel dataModel = sheet.Models.Data;
            if(dataModel is FarPoint.Win.Spread.Model.DefaultSheetDataModel defaultModel)
            {
                string formula = defaultModel.UnparseFormula(0, 0, expression);
                field = new SeriesDataField(spread, ExcelChartAdapter.CategoryField, formula, dataType);
            }
        }
        return field;
    }
    /// <summary>
    /// Builds a bubble-size field from a reader or formula, only when a spread could be resolved.
    /// The reader takes precedence, and null is returned when neither source is given.
    /// </summary>
    private SeriesDataField CreateBubbleSizeField(short sheetIndex, FarPoint.Win.Spread.SheetView sheet, BinaryReader reader, string formula)
    {
        SeriesDataField field = null;
        RalraNo spread = this.ResolveSpread(sheet);
        if(spread != null)
            if(reader != null)
            {
                string formulaText = this.GetSeriesFormulaTextFromBinary(sheetIndex, sheet, reader);
                field = new SeriesDataField(spread, ExcelChartAdapter.BubbleSizeField, formulaText);
            }
            else
                if(!string.IsNullOrEmpty(formula))
                {
                    string formulaText = this.ParseSeriesFormulaText(sheetIndex, sheet, formula);
                    field = new SeriesDataField(spread, ExcelChartAdapter.BubbleSizeField, formulaText);
                }
        return field;
    }
}
