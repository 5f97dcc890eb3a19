/*
 * Builds treemap, sunburst, waterfall and box-and-whisker chart series from a SeriesCache of chart
 * settings read from an Excel file, and attaches them to the chart's Y plot area. Each Create
 * method makes the series and binds its name, value and category sources through the matching
 * Apply*Data method. It then applies the series pattern: an explicit fill or border for the whole
 * series, or per-point or per-kind defaults picked from the pattern's palette. Next come per-point
 * overrides from DataPointPattern, then label settings. The TryAdd methods find the Y plot area,
 * create the series and add it, and may move axes to the origin.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Excel;
using Line = FarPoint.Win.Chart.Line;
using Series = FarPoint.Win.Chart.Series;
using AxisLocation = FarPoint.Win.Chart.AxisLocation;
using Fill = FarPoint.Win.Chart.Fill;

internal partial class ExcelChartHandler : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
{
    #region function
    /// <summary>
    /// Returns null when cache is null. Data is bound first because the styling loop walks the
    /// root's child nodes, which exist only after ApplyTreemapData. The loop styles only the root's
    /// direct children, leaving deeper nodes alone. DataPointPattern entries are written after the
    /// palette defaults, so for the same point index the file's own point style replaces the
    /// default.
    /// </summary>
    TreemapSeries CreateTreemapSeries(short sheetIndex, SheetView sheet, bool flag, SeriesCache cache)
    {
        FarPoint.Win.Chart.TreemapSeries series = null;
        if (cache != null)
        {
            series = new TreemapSeries();
            this.ApplyTreemapData(sheetIndex, sheet, series, cache);
            if (cache.SeriesPattern != null)
            {
                // count is the number of top-level categories, and it is passed as the palette
                // size. With three children, for example, child 1 takes GetColor(3, 1) and
                // GetPointFill(3, 1).
                int count = series.TreeData.Root.ChildNodes.Count;
                for (int index = 0; index < count; index++)
                {
                    ChartTreeNode node = series.TreeData.Root.ChildNodes[index];
                    // The default border is used only when the pattern gives no explicit series
                    // border.
                    if (cache.SeriesPattern.DefaultBorder != null && cache.SeriesPattern.Border == null)
                    {
                        BorderLine defaultBorder = cache.SeriesPattern.DefaultBorder;
                        Color lineColor = defaultBorder.LineColor;
                        if (!cache.SeriesPattern.DefaultBorder.IsLineColorSet)
                        {
                            // With no line color in the file, the border takes the node's palette
                            // color with a brightness adjustment of -0.2.
                            lineColor = ColorHelper.AdjustBrightness(cache.SeriesPattern.GetColor(count, index), -0.2f);
                        }
                        Line line = null;
                        // A zero default width gives a 0.75 solid line when the pattern has no
                        // default fill, and no line when it has one.
                        if (defaultBorder.Width == 0f)
                        {
                            if (cache.SeriesPattern.DefaultFill == null)
                            {
                                line = new SolidLine(lineColor, 0.75f);
                            }
                            else
                            {
                                line = new NoLine();
                            }
                        }
                        else
                        {
                            line = new SolidLine(lineColor, defaultBorder.Width);
                        }
                        // Borders and Fills are indexed by the node's PointIndex, not by the loop
                        // index, so each style reaches that node's own data point.
                        series.Borders[node.PointIndex] = line;
                    }
                    if (cache.SeriesPattern.Fill == null && cache.SeriesPattern.DefaultFill != null)
                    {
                        Fill fill = this.CreateFill(cache.SeriesPattern.DefaultFill);
                        // A NoFill default is applied unchanged to every node. Otherwise each node
                        // gets its own palette fill from GetPointFill(count, index).
                        if (fill is NoFill)
                        {
                            series.Fills[node.PointIndex] = fill;
                        }
                        else
                        {
                            FillInfo pointFill = cache.SeriesPattern.GetPointFill(count, index);
                            fill = this.CreateFill(pointFill);
                            series.Fills[node.PointIndex] = fill;
                        }
                    }
                }
                // The series-wide border and fill come from the explicit pattern values and are
                // set after the per-node loop.
                series.Border = this.CreateLine(cache.SeriesPattern.Border);
                series.Fill = this.CreateFill(cache.SeriesPattern.Fill);
            }
            if (cache.DataPointPattern != null && cache.DataPointPattern.Count > 0)
            {
                // Keys are data point indices. A pattern's fill and border are each written only
                // when present, so a pattern with just a fill keeps the default border for that
                // point.
                foreach (KeyValuePair<int, Pattern> pointPattern in cache.DataPointPattern)
                {
                    if (pointPattern.Value.Fill != null)
                    {
                        series.Fills[pointPattern.Key] = this.CreateFill(pointPattern.Value.Fill);
                    }
                    if (pointPattern.Value.Border != null)
                    {
                        series.Borders[pointPattern.Key] = this.CreateLine(pointPattern.Value.Border);
                    }
                }
            }
            // Label content flags, separator, text direction, rotation and number format are
            // handed to the shared label setup.
            this.ApplySeriesLabels(series, cache.ShowValuesOnLabels, cache.ShowSeriesNameOnLabels, cache.ShowCatogryNameOnLabels, cache.LabelSeparator, cache.LabelTextDirection, cache.LabelTextRotationAngle, cache.LabelNumberFormatID, cache.LabelNumberFormat);
            // The label fill and border are set from the cache every time, while the font and text
            // color below change only when the file supplies them.
            series.LabelFill = this.CreateFill(cache.SeriesLabelFillInfor);
            series.LabelBorder = this.CreateLine(cache.SeriesLabelBorder);
            if (cache.SeriesLabelFont != null)
            {
                series.LabelTextFont = cache.SeriesLabelFont;
            }
            // Color.Empty means no label text color was read, so LabelTextFill keeps its default.
            if (cache.SeriesLabelForeColor != Color.Empty)
            {
                series.LabelTextFill = new SolidFill(cache.SeriesLabelForeColor);
            }
        }
        // The tree is marked dirty once data and styles are attached; its next read rebuilds the
        // layout once with everything in place.
        if (series != null && series.TreeData != null)
        {
            series.TreeData.MarkDirty();
        }
        return series;
    }

    /// <summary>
    /// Follows the same steps as CreateTreemapSeries, with two differences. Only top-level nodes
    /// whose TotalValue is positive get defaults and use up a palette slot. A palette fill is also
    /// passed down to descendants that have no visible fill of their own.
    /// </summary>
    SunburstSeries CreateSunburstSeries(short sheetIndex, SheetView sheet, bool flag, SeriesCache cache)
    {
        FarPoint.Win.Chart.SunburstSeries series = null;
        if (cache != null)
        {
            series = new SunburstSeries();
            this.ApplySunburstData(sheetIndex, sheet, series, cache);
            if (cache.SeriesPattern != null)
            {
                // count still includes nodes with zero or negative totals, so it stays the palette
                // size even when some nodes are skipped.
                int count = series.TreeData.Root.ChildNodes.Count;
                int colorIndex = 0;
                for (int index = 0; index < count; index++)
                {
                    ChartTreeNode node = series.TreeData.Root.ChildNodes[index];
                    // For example, with child totals 5, 0 and 3, node 0 takes palette slot 0 and
                    // node 2 takes slot 1, both from a palette of size 3. Node 1 gets nothing.
                    if (series.TreeData.Root.ChildNodes[index].TotalValue > 0)
                    {
                        if (cache.SeriesPattern.DefaultBorder != null && cache.SeriesPattern.Border == null)
                        {
                            BorderLine defaultBorder = cache.SeriesPattern.DefaultBorder;
                            Color lineColor = defaultBorder.LineColor;
                            if (!cache.SeriesPattern.DefaultBorder.IsLineColorSet)
                            {
                                // The palette position is colorIndex, not index, so skipped nodes
                                // leave no gaps in the colors.
                                lineColor = ColorHelper.AdjustBrightness(cache.SeriesPattern.GetColor(count, colorIndex), -0.2f);
                            }
                            Line line = null;
                            if (defaultBorder.Width == 0f)
                            {
                                if (cache.SeriesPattern.DefaultFill == null)
                                {
                                    line = new SolidLine(lineColor, 0.75f);
                                }
                                else
                                {
                                    line = new NoLine();
                                }
                            }
                            else
                            {
                                line = new SolidLine(lineColor, defaultBorder.Width);
                            }
                            series.Borders[node.PointIndex] = line;
                        }
                        if (cache.SeriesPattern.Fill == null && cache.SeriesPattern.DefaultFill != null)
                        {
                            Fill fill = this.CreateFill(cache.SeriesPattern.DefaultFill);
                            if (fill is NoFill)
                            {
                                series.Fills[node.PointIndex] = fill;
                            }
                            else
                            {
                                FillInfo pointFill = cache.SeriesPattern.GetPointFill(count, colorIndex);
                                fill = this.CreateFill(pointFill);
                                // When the node's own data point has no visible fill in the file
                                // (NoFill or a fully transparent solid color), its inner-ring
                                // descendants inherit the palette fill.
                                Fill nodeFill = this.GetNodeFill(cache, node);
                                if ((nodeFill is NoFill) || (nodeFill is SolidFill && ((SolidFill)nodeFill).Color.A == 0))
                                {
                                    this.ApplyNodeFill(cache, series, node, fill);
                                }
                                // The node itself always takes the palette fill here. A
                                // DataPointPattern entry for the same index replaces it in the
                                // loop below.
                                series.Fills[node.PointIndex] = fill;
                            }
                        }
                        // colorIndex advances only for nodes that were styled, that is, nodes with
                        // a positive total.
                        colorIndex++;
                    }
                }
                series.Border = this.CreateLine(cache.SeriesPattern.Border);
                series.Fill = this.CreateFill(cache.SeriesPattern.Fill);
            }
            // These overrides come after the palette pass and after the inherited fills, so an
            // explicit point fill in the file always wins for its index.
            if (cache.DataPointPattern != null && cache.DataPointPattern.Count > 0)
            {
                foreach (KeyValuePair<int, Pattern> pointPattern in cache.DataPointPattern)
                {
                    if (pointPattern.Value.Fill != null)
                    {
                        series.Fills[pointPattern.Key] = this.CreateFill(pointPattern.Value.Fill);
                    }
                    if (pointPattern.Value.Border != null)
                    {
                        series.Borders[pointPattern.Key] = this.CreateLine(pointPattern.Value.Border);
                    }
                }
            }
            this.ApplySeriesLabels(series, cache.ShowValuesOnLabels, cache.ShowSeriesNameOnLabels, cache.ShowCatogryNameOnLabels, cache.LabelSeparator, cache.LabelTextDirection, cache.LabelTextRotationAngle, cache.LabelNumberFormatID, cache.LabelNumberFormat);
            series.LabelFill = this.CreateFill(cache.SeriesLabelFillInfor);
            series.LabelBorder = this.CreateLine(cache.SeriesLabelBorder);
            if (cache.SeriesLabelFont != null)
            {
                series.LabelTextFont = cache.SeriesLabelFont;
            }
            if (cache.SeriesLabelForeColor != Color.Empty)
            {
                series.LabelTextFill = new SolidFill(cache.SeriesLabelForeColor);
            }
        }
        if (series != null && series.TreeData != null)
        {
            // As for the treemap: the layout is rebuilt once, after all data and styles are applied.
            series.TreeData.MarkDirty();
        }
        return series;
    }

    /// <summary>
    /// The fill the file gives a node's data point, or NoFill when it gives none.
    /// </summary>
    Fill GetNodeFill(SeriesCache cache, ChartTreeNode node)
    {
        // The lookup is by PointIndex. A pattern that exists but has no Fill also yields NoFill,
        // so callers treat it as empty.
        FarPoint.Excel.Pattern pattern;
        if (cache.DataPointPattern != null && cache.DataPointPattern.TryGetValue(node.PointIndex, out pattern) && pattern.Fill != null)
        {
            return this.CreateFill(pattern.Fill);
        }
        return new NoFill();
    }

    /// <summary>
    /// Gives <paramref name="fill"/> to the descendants of a node whose own fill is empty (NoFill
    /// or a fully transparent solid color), so ring segments take their parent's color.
    /// </summary>
    void ApplyNodeFill(SeriesCache cache, SunburstSeries series, ChartTreeNode node, Fill fill)
    {
        // Recursion stops at any child that has its own visible fill, so that child and its whole
        // subtree keep their own colors. The depth of the recursion follows the depth of the tree.
        foreach (ChartTreeNode child in node.ChildNodes)
        {
            Fill childFill = this.GetNodeFill(cache, child);
            // Fully transparent solid fills count as empty, the same test CreateSunburstSeries
            // uses for the parent node.
            if ((childFill is NoFill) || (childFill is SolidFill && ((SolidFill)childFill).Color.A == 0))
            {
                series.Fills[child.PointIndex] = fill;
                this.ApplyNodeFill(cache, series, child, fill);
            }
        }
    }

    /// <summary>
    /// Writes one point's border and fill, and grows the lists with null entries so the style lands
    /// at its point index. Points at or beyond series.Count are ignored. For example, with two
    /// borders stored, pointIndex 4 and a count of 6, nulls are added at 2 and 3 and the line goes
    /// at 4.
    /// </summary>
    void AddTreemapPointPattern(TreemapSeries series, int pointIndex, Pattern pattern)
    {
        if (series != null && pattern != null)
        {
            int pointCount = series.Count;
            FarPoint.Win.Chart.Line line = this.CreateLine(pattern.Border);
            // When CreateLine returns null, the border list is left unchanged.
            if (line != null && pointIndex < pointCount)
            {
                if (pointIndex == series.Borders.Count)
                {
                    series.Borders.Add(line);
                }
                else
                {
                    if (pointIndex < series.Borders.Count)
                    {
                        series.Borders[pointIndex] = line;
                    }
                    else
                    {
                        // Each null added here is a placeholder for a point with no border of its
                        // own.
                        while (series.Borders.Count < pointIndex)
                        {
                            series.Borders.Add(null);
                        }
                        series.Borders.Add(line);
                    }
                }
            }
            Fill fill = this.CreateFill(pattern.Fill);
            // The fill step ends the method on each path, so nothing may be added after it inside
            // this block.
            if (fill != null && pointIndex < pointCount)
            {
                if (pointIndex == series.Fills.Count)
                {
                    series.Fills.Add(fill);
                    return;
                }
                if (pointIndex < series.Fills.Count)
                {
                    series.Fills[pointIndex] = fill;
                    return;
                }
                while (series.Fills.Count < pointIndex)
                {
                    series.Fills.Add(null);
                }
                series.Fills.Add(fill);
            }
        }
    }

    /// <summary>
    /// Works the same way as AddTreemapPointPattern, for a sunburst series: border first, then
    /// fill, padding each list with nulls up to pointIndex and ignoring indices at or beyond
    /// series.Count.
    /// </summary>
    void AddSunburstPointPattern(SunburstSeries series, int pointIndex, Pattern pattern)
    {
        if (series != null && pattern != null)
        {
            int pointCount = series.Count;
            FarPoint.Win.Chart.Line line = this.CreateLine(pattern.Border);
            if (line != null && pointIndex < pointCount)
            {
                if (pointIndex == series.Borders.Count)
                {
                    series.Borders.Add(line);
                }
                else
                {
                    if (pointIndex < series.Borders.Count)
                    {
                        series.Borders[pointIndex] = line;
                    }
                    else
                    {
                        while (series.Borders.Count < pointIndex)
                        {
                            series.Borders.Add(null);
                        }
                        series.Borders.Add(line);
                    }
                }
            }
            Fill fill = this.CreateFill(pattern.Fill);
            if (fill != null && pointIndex < pointCount)
            {
                if (pointIndex == series.Fills.Count)
                {
                    series.Fills.Add(fill);
                    return;
                }
                if (pointIndex < series.Fills.Count)
                {
                    series.Fills[pointIndex] = fill;
                    return;
                }
                while (series.Fills.Count < pointIndex)
                {
                    series.Fills.Add(null);
                }
                series.Fills.Add(fill);
            }
        }
    }

    /// <summary>
    /// When useDefaultBorder is true and no border is given, CreateDefaultBorderLine supplies one.
    /// The fill is taken from fillInfo as given. A null series is skipped, but the default border
    /// is still built first.
    /// </summary>
    void ApplySunburstStyle(SunburstSeries series, BorderLine border, FillInfo fillInfo, bool useDefaultBorder)
    {
        if (useDefaultBorder && border == null)
        {
            border = CreateDefaultBorderLine();
        }
        if (series != null)
        {
            series.Border = this.CreateLine(border);
            series.Fill = this.CreateFill(fillInfo);
        }
    }

    /// <summary>
    /// Identical to ApplySunburstStyle, but for a treemap series.
    /// </summary>
    void ApplyTreemapStyle(TreemapSeries series, BorderLine border, FillInfo fillInfo, bool useDefaultBorder)
    {
        if (useDefaultBorder && border == null)
        {
            border = CreateDefaultBorderLine();
        }
        if (series != null)
        {
            series.Border = this.CreateLine(border);
            series.Fill = this.CreateFill(fillInfo);
        }
    }

    /// <summary>
    /// Series name order: a name field from the reader or formula comes first. Failing that, an
    /// auto series with a cached name sets SeriesName directly. Otherwise a literal name field is
    /// built from the cached name. Values come from the reader or formula field, or else from the
    /// cached numeric list. Categories come from their field, or else from the cached multi-level
    /// lists.
    /// </summary>
    void ApplyTreemapData(short sheetIndex, SheetView sheet, TreemapSeries series, SeriesCache cache)
    {
        if (series != null && cache != null)
        {
            SeriesDataField nameField = this.CreateNameField(sheetIndex, sheet, cache.SeiresNameReader, cache.SeriesNameFormula, SegmentDataType.Text);
            if (nameField != null)
            {
                series.SeriesNameDataSource = nameField;
            }
            else
            {
                if (cache.IsAutoSeries && !string.IsNullOrEmpty(cache.SeriesName))
                {
                    series.SeriesName = cache.SeriesName;
                    // Each data change here marks the tree dirty. ApplySunburstData makes no such
                    // calls; its tree is marked dirty only at the end of CreateSunburstSeries.
                    series.TreeData.MarkDirty();
                }
                else
                {
                    if (!string.IsNullOrEmpty(cache.SeriesName))
                    {
                        series.SeriesNameDataSource = this.CreateLiteralNameField(sheetIndex, sheet, cache.SeriesName);
                        series.TreeData.MarkDirty();
                    }
                }
            }
            // Empty cells are set to EmptyValueStyle.Gaps for the value field.
            ChartDataSetting setting = new ChartDataSetting(EmptyValueStyle.Gaps, false, true);
            // valueCount stays -1 when neither a value field nor a cached list exists. It is
            // passed on when the category field is created.
            int valueCount = -1;
            SeriesDataField valueField = this.CreateDataFieldWithSetting(sheetIndex, sheet, cache.ValueReader, cache.ValueFormula, cache.DataOrientation, setting);
            if (valueField != null)
            {
                series.Values.DataSource = valueField;
                series.TreeData.MarkDirty();
                valueCount = valueField.Count;
            }
            else
            {
                if (cache.ValueList != null && cache.ValueList.Count > 0)
                {
                    valueField = this.CreateNumericListField(sheetIndex, sheet, cache.ValueList);
                    series.Values.DataSource = valueField;
                    series.TreeData.MarkDirty();
                    valueCount = valueField.Count;
                }
            }
            SeriesDataField categoryField = this.CreateOrientedCategoryField(sheetIndex, sheet, cache.CategoryReader, cache.CategotyFormula, valueCount, SegmentDataType.Text, cache.CategoryOrientation);
            if (categoryField != null)
            {
                // A category field takes the place of the cached multi-level lists; the two are
                // never combined.
                series.CategoryNames.DataSource = categoryField;
            }
            else
            {
                if (cache.CategoryCollectionValueList != null && cache.CategoryCollectionValueList.Count > 0)
                {
                    for (int level = 0; level < cache.CategoryCollectionValueList.Count; level++)
                    {
                        StringCollectionItem item = new StringCollectionItem();
                        for (int index = 0; index < cache.CategoryCollectionValueList[level].Count; index++)
                        {
                            item.Add(cache.CategoryCollectionValueList[level][index]);
                        }
                        // Each level is inserted at position 0, so the final order is the reverse
                        // of the cached list. Levels A, B, C end up as C, B, A.
                        series.CategoryNames.Insert(0, item);
                    }
                }
            }
            // Banner shares the assignment after the switch; any option other than Overlapping, None or
            // Banner leaves LabelOption at its default.
            switch (cache.LabelOption)
            {
                case FarPoint.Excel.LabelOption.Overlapping:
                    series.LabelOption = FarPoint.Win.Chart.LabelOption.Overlapping;
                    return;
                case FarPoint.Excel.LabelOption.None:
                    series.LabelOption = FarPoint.Win.Chart.LabelOption.None;
                    return;
                case FarPoint.Excel.LabelOption.Banner:
                    break;
                default:
                    return;
            }
            series.LabelOption = FarPoint.Win.Chart.LabelOption.Banner;
        }
    }

    /// <summary>
    /// Runs the same data binding as ApplyTreemapData, without MarkDirty calls and without setting
    /// LabelOption. It returns as soon as a category field is bound.
    /// </summary>
    void ApplySunburstData(short sheetIndex, SheetView sheet, SunburstSeries series, SeriesCache cache)
    {
        if (series != null && cache != null)
        {
            SeriesDataField nameField = this.CreateNameField(sheetIndex, sheet, cache.SeiresNameReader, cache.SeriesNameFormula, SegmentDataType.Text);
            if (nameField != null)
            {
                series.SeriesNameDataSource = nameField;
            }
            else
            {
                if (cache.IsAutoSeries && !string.IsNullOrEmpty(cache.SeriesName))
                {
                    series.SeriesName = cache.SeriesName;
                }
                else
                {
                    if (!string.IsNullOrEmpty(cache.SeriesName))
                    {
                        // An auto series sets SeriesName directly, while any other named series
                        // gets a literal name data source.
                        series.SeriesNameDataSource = this.CreateLiteralNameField(sheetIndex, sheet, cache.SeriesName);
                    }
                }
            }
            ChartDataSetting setting = new ChartDataSetting(EmptyValueStyle.Gaps, false, true);
            int valueCount = -1;
            SeriesDataField valueField = this.CreateDataFieldWithSetting(sheetIndex, sheet, cache.ValueReader, cache.ValueFormula, cache.DataOrientation, setting);
            if (valueField != null)
            {
                series.Values.DataSource = valueField;
                valueCount = valueField.Count;
            }
            else
            {
                if (cache.ValueList != null && cache.ValueList.Count > 0)
                {
                    valueField = this.CreateNumericListField(sheetIndex, sheet, cache.ValueList);
                    series.Values.DataSource = valueField;
                    valueCount = valueField.Count;
                }
            }
            SeriesDataField categoryField = this.CreateOrientedCategoryField(sheetIndex, sheet, cache.CategoryReader, cache.CategotyFormula, valueCount, SegmentDataType.Text, cache.CategoryOrientation);
            if (categoryField != null)
            {
                series.CategoryNames.DataSource = categoryField;
                return;
            }
            if (cache.CategoryCollectionValueList != null && cache.CategoryCollectionValueList.Count > 0)
            {
                for (int level = 0; level < cache.CategoryCollectionValueList.Count; level++)
                {
                    StringCollectionItem item = new StringCollectionItem();
                    for (int index = 0; index < cache.CategoryCollectionValueList[level].Count; index++)
                    {
                        item.Add(cache.CategoryCollectionValueList[level][index]);
                    }
                    // Inserting at 0 reverses the level order here too, as in ApplyTreemapData.
                    series.CategoryNames.Insert(0, item);
                }
            }
        }
    }

    /// <summary>
    /// Acts only when cache.OwnerIndex is -1. Returns true once a Y plot area is found, even if no
    /// series was created. The axes move to the origin only when a series was actually added.
    /// </summary>
    bool TryAddWaterfallSeries(short sheetIndex, SheetView sheet, SpreadChart chart, bool flag, SeriesCache cache)
    {
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null && cache.OwnerIndex == -1)
        {
            YPlotArea plotArea = this.FindYPlotArea(chart.Model.PlotAreas);
            if (plotArea != null)
            {
                WaterfallSeries series = this.CreateWaterfallSeries(sheetIndex, sheet, flag, cache);
                if (series != null)
                {
                    plotArea.Series.Add(series);
                    // After a waterfall is added, the X axis and every Y axis are reset to the origin
                    // location.
                    plotArea.XAxis.Location = AxisLocation.Origin;
                    foreach (ValueAxis axis in plotArea.YAxes)
                    {
                        axis.Location = AxisLocation.Origin;
                    }
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Fill order: an explicit fill colors the whole series. Otherwise a NoFill default is used for
    /// the increase, decrease and total bars alike. Otherwise each kind takes its palette slot out
    /// of three: 0 for increase, 1 for decrease, 2 for total.
    /// </summary>
    WaterfallSeries CreateWaterfallSeries(short sheetIndex, SheetView sheet, bool flag, SeriesCache cache)
    {
        WaterfallSeries series = null;
        if (cache != null)
        {
            series = new WaterfallSeries();
            // The series keeps the cache's Y axis id and connector line setting before any
            // styling.
            series.YAxisId = cache.YAxisID;
            series.ShowConnectorLine = cache.ShowConnectorLine;
            if (cache.SeriesPattern != null)
            {
                if (cache.SeriesPattern.Fill != null)
                {
                    series.Fill = this.CreateFill(cache.SeriesPattern.Fill);
                }
                else
                {
                    if (cache.SeriesPattern.DefaultFill != null)
                    {
                        Fill defaultFill = this.CreateFill(cache.SeriesPattern.DefaultFill);
                        if (defaultFill is NoFill)
                        {
                            series.IncreaseFill = defaultFill;
                            series.DecreaseFill = defaultFill;
                            series.TotalFill = defaultFill;
                        }
                        else
                        {
                            series.IncreaseFill = this.CreateFill(cache.SeriesPattern.GetPointFill(3, 0));
                            series.DecreaseFill = this.CreateFill(cache.SeriesPattern.GetPointFill(3, 1));
                            series.TotalFill = this.CreateFill(cache.SeriesPattern.GetPointFill(3, 2));
                        }
                    }
                }
                if (cache.SeriesPattern.Border != null)
                {
                    series.Border = this.CreateLine(cache.SeriesPattern.Border);
                }
                else
                {
                    if (cache.SeriesPattern.DefaultBorder != null)
                    {
                        BorderLine defaultBorder = cache.SeriesPattern.DefaultBorder;
                        // With no line color in the file and a positive width, each bar kind gets
                        // a solid line in its palette color, slots 0 to 2 of 3. A zero width with
                        // no color sets no border.
                        if (!defaultBorder.IsLineColorSet)
                        {
                            float width = defaultBorder.Width;
                            if (width > 0f)
                            {
                                series.IncreaseBorder = new SolidLine(cache.SeriesPattern.GetColor(3, 0), width);
                                series.DecreaseBorder = new SolidLine(cache.SeriesPattern.GetColor(3, 1), width);
                                series.TotalBorder = new SolidLine(cache.SeriesPattern.GetColor(3, 2), width);
                            }
                        }
                        else
                        {
                            // A default border with an explicit color applies to the whole series
                            // through CreateLine.
                            series.Border = this.CreateLine(defaultBorder);
                        }
                    }
                }
            }
            series.LabelFill = this.CreateFill(cache.SeriesLabelFillInfor);
            series.LabelBorder = this.CreateLine(cache.SeriesLabelBorder);
            if (cache.SeriesLabelFont != null)
            {
                series.LabelTextFont = cache.SeriesLabelFont;
            }
            if (cache.SeriesLabelForeColor != Color.Empty)
            {
                series.LabelTextFill = new SolidFill(cache.SeriesLabelForeColor);
            }
            // GapWidth is copied as read, with no range check.
            series.GapWidth = cache.GapWidth;
            this.ApplySeriesLabels(series, cache.ShowValuesOnLabels, cache.ShowSeriesNameOnLabels, cache.ShowCatogryNameOnLabels, cache.LabelSeparator, cache.LabelTextDirection, cache.LabelTextRotationAngle, cache.LabelNumberFormatID, cache.LabelNumberFormat);
            // Data is bound after styles and labels. The point patterns below then write into
            // Borders and Fills by their data point index.
            this.ApplyWaterfallData(sheetIndex, sheet, series, cache);
            if (cache.DataPointPattern != null && cache.DataPointPattern.Count > 0)
            {
                foreach (KeyValuePair<int, Pattern> pointPattern in cache.DataPointPattern)
                {
                    this.ApplyPointPattern(series.Borders, series.Fills, pointPattern.Key, pointPattern.Value);
                }
            }
            if (cache.Totals != null)
            {
                // Each Totals entry is cast to int and marks the point at that index as a total
                // bar.
                for (int index = 0, count = cache.Totals.Length; index < count; index++)
                {
                    series.SetTotal((int)cache.Totals[index], true);
                }
            }
        }
        return series;
    }

    /// <summary>
    /// Categories are bound before values, with -1 passed as the value count. The fallback for
    /// categories is a single-level text list, unlike the multi-level lists used for tree series.
    /// The method returns once a value field is bound.
    /// </summary>
    void ApplyWaterfallData(short sheetIndex, SheetView sheet, WaterfallSeries series, SeriesCache cache)
    {
        if (series != null && cache != null)
        {
            SeriesDataField nameField = this.CreateNameField(sheetIndex, sheet, cache.SeiresNameReader, cache.SeriesNameFormula, SegmentDataType.Text);
            if (nameField != null)
            {
                series.SeriesNameDataSource = nameField;
            }
            else
            {
                if (cache.IsAutoSeries && !string.IsNullOrEmpty(cache.SeriesName))
                {
                    series.SeriesName = cache.SeriesName;
                }
                else
                {
                    if (!string.IsNullOrEmpty(cache.SeriesName))
                    {
                        series.SeriesNameDataSource = this.CreateLiteralNameField(sheetIndex, sheet, cache.SeriesName);
                    }
                }
            }
            SeriesDataField categoryField = this.CreateOrientedCategoryField(sheetIndex, sheet, cache.CategoryReader, cache.CategotyFormula, -1, SegmentDataType.Text, cache.CategoryOrientation);
            if (categoryField != null)
            {
                series.CategoryNames.DataSource = categoryField;
            }
            else
            {
                if (cache.CategoryValueList != null && cache.CategoryValueList.Count > 0)
                {
                    series.CategoryNames.DataSource = this.CreateTextListField(sheetIndex, sheet, cache.CategoryValueList);
                }
            }
            // Empty values are set to gaps, the same as for the tree series.
            ChartDataSetting setting = new ChartDataSetting(EmptyValueStyle.Gaps, false, true);
            SeriesDataField valueField = this.CreateDataFieldWithSetting(sheetIndex, sheet, cache.ValueReader, cache.ValueFormula, cache.DataOrientation, setting);
            if (valueField != null)
            {
                series.Values.DataSource = valueField;
                return;
            }
            if (cache.ValueList != null && cache.ValueList.Count > 0)
            {
                valueField = this.CreateNumericListField(sheetIndex, sheet, cache.ValueList);
                series.Values.DataSource = valueField;
            }
        }
    }

    /// <summary>
    /// Returns the first ClusteredBoxWhiskerSeries on the plot area whose YAxisId matches, or null
    /// when there is none or the plot area is null or empty.
    /// </summary>
    ClusteredBoxWhiskerSeries FindClusteredBoxWhiskerSeries(YPlotArea plotArea, int yAxisId)
    {
        ClusteredBoxWhiskerSeries result = null;
        if ((plotArea != null) && (plotArea.Series.Count > 0))
        {
            foreach (Series series in plotArea.Series)
            {
                ICompositeSeries composite = series as ICompositeSeries;
                if ((composite != null) && (series != null) && (composite is ClusteredBoxWhiskerSeries) && ((composite as ClusteredBoxWhiskerSeries).YAxisId == yAxisId))
                {
                    result = composite as ClusteredBoxWhiskerSeries;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Groups box-and-whisker series under one ClusteredBoxWhiskerSeries per Y axis id. The group
    /// is created and added the first time an axis id is seen, and each later cache for that axis
    /// joins the same group.
    /// </summary>
    bool TryAddBoxWhiskerSeries(short sheetIndex, SheetView sheet, SpreadChart chart, bool flag, SeriesCache cache, int seriesCount)
    {
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
        {
            YPlotArea plotArea = this.FindYPlotArea(chart.Model.PlotAreas);
            if (plotArea != null)
            {
                // A Near X axis is switched to the origin; other locations are left as they are.
                if (plotArea.XAxis.Location == AxisLocation.Near)
                {
                    plotArea.XAxis.Location = FarPoint.Win.Chart.AxisLocation.Origin;
                }
                ClusteredBoxWhiskerSeries clustered = this.FindClusteredBoxWhiskerSeries(plotArea, cache.YAxisID);
                if (clustered == null)
                {
                    clustered = new ClusteredBoxWhiskerSeries();
                    clustered.YAxisId = cache.YAxisID;
                    plotArea.Series.Add(clustered);
                }
                // Each cache whose SeriesTypeIndex is not -1 overwrites the group's GapWidth, so
                // the last such cache wins.
                if (cache.SeriesTypeIndex != -1)
                {
                    clustered.GapWidth = cache.GapWidth;
                }
                BoxWhiskerSeries series = CreateBoxWhiskerSeries(sheetIndex, sheet, flag, cache, seriesCount);
                if (series != null)
                {
                    clustered.Series.Add(series);
                }
                // Returns true once a plot area is found, even when CreateBoxWhiskerSeries gave
                // null.
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds the box-and-whisker series straight to the plot area, with no cluster group and no
    /// change to the X axis location.
    /// </summary>
    bool TryAddBoxWhiskerSeriesSingle(short sheetIndex, SheetView sheet, SpreadChart chart, bool flag, SeriesCache cache, int seriesCount)
    {
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
        {
            YPlotArea plotArea = this.FindYPlotArea(chart.Model.PlotAreas);
            if (plotArea != null)
            {
                BoxWhiskerSeries series = CreateBoxWhiskerSeries(sheetIndex, sheet, flag, cache, seriesCount);
                if (series != null)
                {
                    plotArea.Series.Add(series);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Binds data through ApplySeriesData, then styles the series with palette position seriesIndex
    /// out of seriesCount.
    /// </summary>
    BoxWhiskerSeries CreateBoxWhiskerSeries(short sheetIndex, SheetView sheet, bool flag, SeriesCache cache, int seriesCount)
    {
        FarPoint.Win.Chart.BoxWhiskerSeries series = null;
        if (cache != null)
        {
            series = new BoxWhiskerSeries();
            series.YAxisId = cache.YAxisID;
            this.ApplySeriesData(sheetIndex, sheet, series, cache);
            if (cache.SeriesPattern != null)
            {
                // A negative SeriesIndex falls back to palette slot 0. For example, seriesCount 4
                // with SeriesIndex -1 takes GetPointFill(4, 0).
                int seriesIndex = (cache.SeriesIndex >= 0 ? cache.SeriesIndex : 0);
                if (cache.SeriesPattern.Fill != null)
                {
                    series.Fill = this.CreateFill(cache.SeriesPattern.Fill);
                }
                else
                {
                    if (cache.SeriesPattern.DefaultFill != null)
                    {
                        Fill defaultFill = this.CreateFill(cache.SeriesPattern.DefaultFill);
                        if (defaultFill is NoFill)
                        {
                            series.Fill = defaultFill;
                        }
                        else
                        {
                            FillInfo pointFill = cache.SeriesPattern.GetPointFill(seriesCount, seriesIndex);
                            series.Fill = this.CreateFill(pointFill);
                            // When CreateFill gives null for the palette fill, the series gets
                            // NoFill instead. The border step below checks for NoFill.
                            if (series.Fill == null)
                            {
                                series.Fill = new NoFill();
                            }
                        }
                    }
                }
                if (cache.SeriesPattern.Border != null)
                {
                    series.Border = this.CreateLine(cache.SeriesPattern.Border);
                }
                else
                {
                    if (cache.SeriesPattern.DefaultBorder != null)
                    {
                        BorderLine defaultBorder = cache.SeriesPattern.DefaultBorder;
                        Color lineColor = defaultBorder.LineColor;
                        // A zero default width becomes 0.75; any other width is kept.
                        float width = (defaultBorder.Width == 0f ? 0.75f : defaultBorder.Width);
                        if (!defaultBorder.IsLineColorSet)
                        {
                            // With no line color in the file, an unfilled box uses the plain
                            // palette color for its border, while a filled box uses that color
                            // with a -0.2 brightness adjustment.
                            if (series.Fill is NoFill)
                            {
                                lineColor = cache.SeriesPattern.GetColor(seriesCount, seriesIndex);
                            }
                            else
                            {
                                lineColor = ColorHelper.AdjustBrightness(cache.SeriesPattern.GetColor(seriesCount, seriesIndex), -0.2f);
                            }
                        }
                        series.Border = new SolidLine(lineColor, width);
                    }
                }
            }
            series.LabelFill = this.CreateFill(cache.SeriesLabelFillInfor);
            series.LabelBorder = this.CreateLine(cache.SeriesLabelBorder);
            if (cache.SeriesLabelFont != null)
            {
                series.LabelTextFont = cache.SeriesLabelFont;
            }
            if (cache.SeriesLabelForeColor != Color.Empty)
            {
                series.LabelTextFill = new SolidFill(cache.SeriesLabelForeColor);
            }
            // Gap width, point and outlier display, mean marker, mean line and quartile method all
            // come from the cache.
            this.ApplyBoxWhiskerOptions(series, cache.GapWidth, cache.Nonoutliers, cache.Outliers, cache.MeanMarker, cache.MeanLine, cache.QuartileMethod);
            // Unlike the other series types here, labels are set up only when at least one of the
            // value, series name or category name flags is on.
            if (cache.ShowCatogryNameOnLabels || cache.ShowSeriesNameOnLabels || cache.ShowValuesOnLabels)
            {
                this.ApplySeriesLabels(series, cache.ShowValuesOnLabels, cache.ShowSeriesNameOnLabels, cache.ShowCatogryNameOnLabels, cache.LabelSeparator, cache.LabelTextDirection, cache.LabelTextRotationAngle, cache.LabelNumberFormatID, cache.LabelNumberFormat);
            }
        }
        return series;
    }

    #endregion
}
