using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using System;
using System.Collections.Generic;

internal partial class ChartAxisBuilder
{ 
    /// <summary>
    /// Convert a xcel chart to spreadML.
    /// </summary>
    /// <param name="barSeriesType">A 3D bar series.</param>
    /// <param name="seriesCollection">A series collection.</param>
    private static void PopulateBar3DChart(CT_Bar3DChart barSeriesType, List<SeriesCache> seriesCollection)
    {
        // The direction element exists even when the collection is null. In that case its value is
        // never set.
        barSeriesType.barDir = new CT_BarDir(); 
        
        // For this product, varyColors is taken once from the first entry in the list. For any
        // other product, every non-null series writes it again inside the loop, so the last
        // non-null series decides.
        bool isSupportGapWidth = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;

        if (seriesCollection != null)
        {
            // The chart-level shape defaults to box. Each series may override it in
            // CreateBarSeries.
            barSeriesType.shape = CreateBarShape(BarShape.Box);
            List<CT_BarSer> serArrayList = new List<CT_BarSer>();
            bool fisVertical = false;
            if (isSupportGapWidth)
            {
                if (seriesCollection.Count > 0)
                {
                    barSeriesType.varyColors = new CT_Boolean();
                    barSeriesType.varyColors.val = seriesCollection[0].VaryColors;
                }
            }
            foreach (SeriesCache item in seriesCollection)
            {
                if (item != null)
                {
                    // This is overwritten on every non-null series, so the bar direction follows
                    // the last non-null series in the list.
                    fisVertical = item.Vertical;
                    // write the first series information
                    if (item.IsFirstSeries)
                    {
                        // Gap settings are written only by a series marked IsFirstSeries. If no
                        // series is marked, the chart has no gap elements. If several are marked,
                        // the last one wins.
                        barSeriesType.gapDepth = new CT_GapAmount();
                        SetGapDepth(barSeriesType.gapDepth, item.GapDepth);
                        barSeriesType.gapWidth = new CT_GapAmount();
                        SetGapWidth(barSeriesType.gapWidth, item.GapWidth);
                    }
                    if (!isSupportGapWidth)
                    {
                        barSeriesType.varyColors = new CT_Boolean();
                        barSeriesType.varyColors.val = item.VaryColors;
                    }
                    // This changes the caller's cache, and it must happen before CreateBarSeries,
                    // because that method adds the series shape and the 3D material only when
                    // Show3D is true. The flag stays set on the cache after this call.
                    item.Show3D = true;
                    CT_BarSer ser = CreateBarSeries(item);
                    if (ser != null)
                        serArrayList.Add(ser);
                }
            }
            if (fisVertical)
                barSeriesType.barDir.val = ST_BarDir.col;
            else
                barSeriesType.barDir.val = ST_BarDir.bar;
            // When no series were produced, ser is not assigned, unlike the line and pie charts,
            // which store an empty array.
            if (serArrayList.Count > 0)
            {
                barSeriesType.ser = serArrayList.ToArray();
            }
        }
    }

    /// <summary>
    /// Convert a xcel chart to spreadML.
    /// </summary>
    /// <param name="barSeriesType">A bar chart.</param>
    /// <param name="seriesCollection">A series collection.</param>
    private static void PopulateBarChart(CT_BarChart barSeriesType, List<SeriesCache> seriesCollection)
    {
        bool isSupportGapWidth = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        barSeriesType.barDir = new CT_BarDir();
        if (seriesCollection != null)
        {
            List<CT_BarSer> serList = new List<CT_BarSer>();
            bool isVertical = false;
            if (isSupportGapWidth)
            {
                if (seriesCollection.Count > 0)
                {
                    barSeriesType.varyColors = new CT_Boolean();
                    barSeriesType.varyColors.val = seriesCollection[0].VaryColors;
                }
            }
            foreach (SeriesCache item in seriesCollection)
            {
                if (item != null)
                {
                    if (!isSupportGapWidth)
                    {
                        barSeriesType.varyColors = new CT_Boolean();
                        barSeriesType.varyColors.val = item.VaryColors;
                    }
                    // write the first series information
                    if (item.IsFirstSeries)
                    {
                        // Gap width and overlap are chart-wide and are taken only from the series
                        // marked as first. A later marked series overwrites them.
                        barSeriesType.gapWidth = new CT_GapAmount();
                        SetGapWidth(barSeriesType.gapWidth, item.GapWidth);
                        barSeriesType.overlap = new CT_Overlap();
                        SetOverlap(barSeriesType.overlap, item.PcOverlap);
                    }
                    CT_BarSer ser = CreateBarSeries(item);
                    if (ser != null)
                        serList.Add(ser);
                    // The last non-null series decides between column and bar direction.
                    isVertical = item.Vertical;
                    
                }
            }
            if (isVertical)
                barSeriesType.barDir.val = ST_BarDir.col;
            else
                barSeriesType.barDir.val = ST_BarDir.bar;
            if (serList.Count > 0)
            {
                barSeriesType.ser = serList.ToArray();
            }
        }
    }
    /// <summary>
    /// Converts the specified Spread barseries type to the drawing barseries type.
    /// </summary>
    /// <param name="barSeriesType">The specified Spread barseries type.</param>
    /// <returns>The drawing barseries type.</returns>
    private static CT_BarGrouping CreateBarGrouping(SeriesType barSeriesType)
    {
        CT_BarGrouping dsBarGrouping = new CT_BarGrouping();
        // Any series type other than these three maps to the standard grouping.
        if (barSeriesType == SeriesType.ClusteredBar)
        {
            dsBarGrouping.val = ST_BarGrouping.clustered;
        }
        else if (barSeriesType == SeriesType.StackedBar)
        {
            dsBarGrouping.val = ST_BarGrouping.stacked;
        }
        else if (barSeriesType == SeriesType.StackedBar100)
        {
            dsBarGrouping.val = ST_BarGrouping.percentStacked;
        }
        else
            dsBarGrouping.val = ST_BarGrouping.standard;

        return dsBarGrouping;
    }

    /// <summary>
    /// Sets the drawing overlap from the specified Spread overlap fraction.
    /// </summary>
    /// <param name="overLap">The drawing overlap.</param>
    /// <param name="smlOverlap">The specified Spread overlap fraction.</param>
    private static void SetOverlap(CT_Overlap overLap, float smlOverlap)
    {
        if (overLap != null && smlOverlap >= -1)
        {
            // The overlap fraction becomes a signed percentage, so -0.25 gives -25 and 1 gives
            // 100. A fraction below -1 leaves the value unset on the element that was already
            // created.
            overLap.val = (sbyte)(Math.Round(smlOverlap * 100));
        }
    }

    /// <summary>
    /// Sets the drawing gap depth from the specified Spread gap fraction.
    /// </summary>
    /// <param name="gapAmout">The drawing gap amount.</param>
    /// <param name="smlgapAmount">The specified Spread gap fraction.</param>
    private static void SetGapDepth(CT_GapAmount gapAmout, float smlgapAmount)
    {
        if (gapAmout != null && smlgapAmount >= 0)
        {
            // The gap fraction is written as a percentage, so 1.5 gives 150. A negative fraction
            // leaves the value unset on the element that was already created.
            gapAmout.val = (ushort)(Math.Round(smlgapAmount * 100));
        }
    }

    /// <summary>
    /// Sets the drawing gap width from the specified Spread gap fraction.
    /// </summary>
    /// <param name="gapAmout">The drawing gap amount.</param>
    /// <param name="smlgapAmount">The specified Spread gap fraction.</param>
    private static void SetGapWidth(CT_GapAmount gapAmout, float smlgapAmount)
    {
        if (gapAmout != null && smlgapAmount >= 0)
        {
            // The same scaling applies as for gap depth: 0.75 gives 75. A negative fraction leaves
            // the value unset.
            gapAmout.val = (ushort)(Math.Round(smlgapAmount * 100));
        }
    }

    /// <summary>
    /// Converts the specified Spread bar series cache to the drawing bar series type specific information.
    /// </summary>
    /// <param name="seriesCache">The specified spread bar series cache.</param>
    /// <returns>The drawing bar series.</returns>
    private static CT_BarSer CreateBarSeries(SeriesCache seriesCache)
    {
        if (seriesCache == null)
        {
            return null;
        }

        CT_BarSer dsBarSeries = new CT_BarSer();
        // idx and order both use SeriesIndex, so the plotting order always follows the series
        // index.
        dsBarSeries.idx = CreateUnsignedInt(seriesCache.SeriesIndex);
        dsBarSeries.order = CreateUnsignedInt(seriesCache.SeriesIndex);

        // set series name
        if (!string.IsNullOrEmpty(seriesCache.SeriesName) || !string.IsNullOrEmpty(seriesCache.SeriesNameFormula))
        {
            dsBarSeries.tx = CreateSeriesText(seriesCache.SeriesName, seriesCache.SeriesNameFormula);
        }
        // set category name(xAxis tick labels)
        if (!string.IsNullOrEmpty(seriesCache.CategotyFormula))
        {
            dsBarSeries.cat = CreateCategoryFormulaSource(seriesCache.CategotyFormula, seriesCache.CategoryValueList);
        }
        else
        {
            dsBarSeries.cat = CreateStringSource(seriesCache.CategoryValueList);
        }

        // set series value
        if (!string.IsNullOrEmpty(seriesCache.ValueFormula))
        {
            dsBarSeries.val = CreateNumReference(seriesCache.ValueFormula, seriesCache.ValueList, seriesCache.NumberFormat);
        }
        else
        {
            dsBarSeries.val = CreateNumLiteral(seriesCache.ValueList, seriesCache.NumberFormat);
        }

        // A per-series shape is written only for 3D series, and only when a shape is chosen.
        // Otherwise the chart-level box shape applies.
        if (seriesCache.Show3D && seriesCache.BarShape != BarShape.None)
        {
            dsBarSeries.shape = CreateBarShape( seriesCache.BarShape);
        }
        
        if (seriesCache.SeriesPattern != null)
        {
            dsBarSeries.spPr = new CT_ShapeProperties();
            ApplyPatternFormat(dsBarSeries.spPr, seriesCache.SeriesPattern); 
            if (seriesCache.Show3D && dsBarSeries.spPr != null)
            {
                dsBarSeries.spPr.sp3d = new CT_Shape3D();
                dsBarSeries.spPr.sp3d.prstMaterial = ST_PresetMaterialType.legacyMatte;
            }
            // invertIfNegative is written only when the series has a pattern. Without a pattern
            // the element is left out.
            dsBarSeries.invertIfNegative = new CT_Boolean();
            dsBarSeries.invertIfNegative.val = seriesCache.SeriesPattern.FInvertNeg;
        }

        // test if the series has a dataLable
        // let chart know to show DataLabels
        dsBarSeries.dLbls = CreateDataLabelList(seriesCache.ShowCatogryNameOnLabels, seriesCache.ShowSeriesNameOnLabels,
            seriesCache.ShowValuesOnLabels, seriesCache.LabelSeparator, seriesCache.SeriesType,
            seriesCache.LabelTextDirection, seriesCache.LabelTextRotationAngle, seriesCache.LabelNumberFormat, seriesCache.ShowPercentageOnLabels);

        // test if series has a dataPoint
        if (seriesCache.DataPointPattern != null && seriesCache.DataPointPattern.Count > 0)
        {
            dsBarSeries.dPt = CreateDataPoints(seriesCache.DataPointPattern);
        }

        // Only the first error bar set is emitted, and its direction is cleared on the object that
        // is assigned.
        if (seriesCache.ErrorBars != null && seriesCache.ErrorBars.Length > 0)
        {
            dsBarSeries.errBars = seriesCache.ErrorBars[0];
            dsBarSeries.errBars.errDir = null;
        }

        return dsBarSeries;
    }

    private static CT_Shape CreateBarShape(BarShape shape)
    {
        CT_Shape ctShape = new CT_Shape();            
        switch (shape)
        {
            case BarShape.Box:
                ctShape.val = ST_Shape.box;
                break;
            case BarShape.FullPyramid:
                ctShape.val = ST_Shape.pyramid;
                break;
            case BarShape.PartialPyramid:
                ctShape.val = ST_Shape.pyramidToMax;
                break;                
            case BarShape.Cylinder:
                ctShape.val = ST_Shape.cylinder;
                break;
            case BarShape.FullCone:
                ctShape.val = ST_Shape.cone;
                break;
            case BarShape.PartialCone:
                ctShape.val = ST_Shape.coneToMax;
                break;
            // Any shape that is not listed maps to box.
            default:
                ctShape.val = ST_Shape.box;
                break;
        }
        return ctShape;
    }

    /// <summary>
    /// Converts the specified Excel line series type to the drawing line series type.
    /// </summary>
    /// <param name="isThreeDimension">True setting for 3-dimensional.</param>
    /// <param name="groupAxis">The group axis index.</param>
    /// <param name="lineSeriesType">The specified line series type.</param>
    /// <param name="xlBarSeriesRecordList">The output bar series record list.</param>
    /// <param name="seriesCollection">The specified line series cache list.</param>
    private static void AddLineChart(bool isThreeDimension, int groupAxis, SeriesType lineSeriesType,
        List<object> xlBarSeriesRecordList, List<SeriesCache> seriesCollection)
    {
        // Only a plain line chart becomes a 3D line chart. Stacked and 100% stacked lines stay 2D
        // even when 3D is asked for.
        if (isThreeDimension && lineSeriesType == SeriesType.Line)
        {
            CT_Line3DChart lineSeriesRecord = new CT_Line3DChart();
            lineSeriesRecord.grouping = CreateGrouping(lineSeriesType);
            // A 3D line chart carries three axis ids, while the 2D chart below carries two.
            lineSeriesRecord.axId = CreateThreeAxisIds(groupAxis);
            PopulateLine3DChart(lineSeriesRecord, seriesCollection);
            xlBarSeriesRecordList.Add(lineSeriesRecord);
        }
        else
        {
            CT_LineChart lineSeriesRecord = new CT_LineChart();
            lineSeriesRecord.grouping = CreateGrouping(lineSeriesType);
            lineSeriesRecord.axId = CreateTwoAxisIds(groupAxis);
            PopulateLineChart(lineSeriesRecord, seriesCollection);
            xlBarSeriesRecordList.Add(lineSeriesRecord);
        }
    }
    /// <summary>
    /// Converts the specified liens seriesCache to the drawing lines seriesType.
    /// </summary>
    /// <param name="lineSeriesType">The specified seriesType.</param>
    /// <returns>The drawing line grouping type.</returns>
    private static CT_Grouping CreateGrouping(SeriesType lineSeriesType)
    {
        CT_Grouping grouping = new CT_Grouping();
        // Any other series type leaves the grouping value unset.
        if (lineSeriesType == SeriesType.Line)
        {
            grouping.val = ST_Grouping.standard;
        }
        else if (lineSeriesType == SeriesType.StackedLine)
        {
            grouping.val = ST_Grouping.stacked;
        }
        else if (lineSeriesType == SeriesType.StackedLine100)
        {
            grouping.val = ST_Grouping.percentStacked;
        }
        return grouping;
    }

    /// <summary>
    /// Converts the specified spread line series cache to the drawing line series type specific information.
    /// </summary>
    /// <param name="lineSeriesRecord">The specified excel drawing line chart.</param>
    /// <param name="seriesCacheArrayList">The specified spread line series cache.</param>
    private static void PopulateLine3DChart(CT_Line3DChart lineSeriesRecord, List<SeriesCache> seriesCacheArrayList)
    {
        bool isSupportGapWidth = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        // An empty or null list leaves the chart without a series array or any chart-wide
        // settings.
        if (seriesCacheArrayList != null && seriesCacheArrayList.Count > 0)
        {
            BorderLine dropLineBorder = null;
            bool isDropLine = false;
            bool isPercentChart = false;
            List<CT_LineSer> lineSeriesRecordList = new List<CT_LineSer>();
            // -1 means no first series has been found yet. Gap depth is written only when the
            // chosen series gives a value of 0 or more.
            float gapDepth = -1;
            int firstSeriesIndex = seriesCacheArrayList[0].SeriesIndex;
            if (isSupportGapWidth)
            {
                if (seriesCacheArrayList.Count > 0)
                {
                    lineSeriesRecord.varyColors = new CT_Boolean();
                    lineSeriesRecord.varyColors.val = seriesCacheArrayList[0].VaryColors;
                }
            }
            // write the line series information
            foreach (SeriesCache item in seriesCacheArrayList)
            {
                if (item != null)
                {
                    if (!isSupportGapWidth)
                    {
                        lineSeriesRecord.varyColors = new CT_Boolean();
                        lineSeriesRecord.varyColors.val = item.VaryColors;
                    }
                    // write the first series information
                    if (item.SeriesIndex <= firstSeriesIndex)
                    {
                        dropLineBorder = item.DropLineBorder;
                        isDropLine = item.DropLine;
                        gapDepth = item.GapDepth;
                        isPercentChart = item.Percent;
                        firstSeriesIndex = item.SeriesIndex;
                    }
                    CT_LineSer lineSer = CreateLineSeries(item);
                    if (lineSer != null)
                        lineSeriesRecordList.Add(lineSer);
                }
            }
            if (gapDepth >= 0)
            {
                lineSeriesRecord.gapDepth = new CT_GapAmount();
                SetGapDepth(lineSeriesRecord.gapDepth, gapDepth);
            }
            // Drop lines are emitted only when the chosen first series asks for them. Without a
            // border they get empty shape properties.
            if (isDropLine)
            {
                lineSeriesRecord.dropLines = new CT_ChartLines();
                lineSeriesRecord.dropLines.spPr = new CT_ShapeProperties();
                // A null border leaves the drop lines with default line styling.
                if (dropLineBorder != null)
                {
                    ApplyBorderLine(lineSeriesRecord.dropLines.spPr, dropLineBorder);
                }
            }
            lineSeriesRecord.ser = lineSeriesRecordList.ToArray(); 
        }
    }

    /// <summary>
    /// Converts the specified spread line series cache to the drawing line series type specific information.
    /// </summary>
    /// <param name="lineSeriesRecord">The specified excel drawing line chart.</param>
    /// <param name="seriesCacheArrayList">The specified spread line series cache.</param>
    private static void PopulateLineChart(CT_LineChart lineSeriesRecord, List<SeriesCache> seriesCacheArrayList)
    {
        bool isSupportGapWidth = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        if (seriesCacheArrayList != null && seriesCacheArrayList.Count > 0)
        {
            // Markers are switched on for the whole 2D line chart. Each series then states its own
            // marker.
            lineSeriesRecord.marker = new CT_Boolean();
            lineSeriesRecord.marker.val = true;
            BorderLine dropLineBorder = null;
            bool isDropLine = false;
            int firstSeriesIndex = seriesCacheArrayList[0].SeriesIndex;
            List<CT_LineSer> lineSeriesRecordList = new List<CT_LineSer>();
            if (isSupportGapWidth)
            {
                if (seriesCacheArrayList.Count > 0)
                {
                    lineSeriesRecord.varyColors = new CT_Boolean();
                    lineSeriesRecord.varyColors.val = seriesCacheArrayList[0].VaryColors;
                }
            }
            // write the line series information
            foreach (SeriesCache item in seriesCacheArrayList)
            {
                if (item != null)
                {
                    if (!isSupportGapWidth)
                    {
                        lineSeriesRecord.varyColors = new CT_Boolean();
                        lineSeriesRecord.varyColors.val = item.VaryColors;
                    }
                    // write the first series information
                    if (item.SeriesIndex <= firstSeriesIndex)
                    {
                        dropLineBorder = item.DropLineBorder;
                        isDropLine = item.DropLine;
                        firstSeriesIndex = item.SeriesIndex;
                    }
                    CT_LineSer lineSer = CreateLineSeries(item);
                    if (lineSer != null)
                        lineSeriesRecordList.Add(lineSer);
                }
            }
            if (isDropLine)
            {
                lineSeriesRecord.dropLines = new CT_ChartLines();
                lineSeriesRecord.dropLines.spPr = new CT_ShapeProperties();
                // A null border leaves the drop lines with default line styling.
                if (dropLineBorder != null)
                {
                    ApplyBorderLine(lineSeriesRecord.dropLines.spPr, dropLineBorder);
                }
            }
            lineSeriesRecord.ser = lineSeriesRecordList.ToArray(); 
        }
    }
    /// <summary>
    /// Converts the specified spread lineeries to the ds line ser type.
    /// </summary>
    /// <param name="seriesCache">The specified spread line series.</param>
    /// <returns>The drawing line series.</returns>
    private static CT_LineSer CreateLineSeries(SeriesCache seriesCache)
    {
        if (seriesCache == null)
        {
            return null;
        }
        CT_LineSer dsLineSer = new CT_LineSer();
        dsLineSer.idx = CreateUnsignedInt( seriesCache.SeriesIndex);
        dsLineSer.order = CreateUnsignedInt(seriesCache.SeriesIndex);

        if (seriesCache.SeriesPattern != null)
        {
            dsLineSer.smooth = new CT_Boolean();
            dsLineSer.smooth.val = seriesCache.SeriesPattern.SmoothLine;
        }
        // set series name
        if (!string.IsNullOrEmpty(seriesCache.SeriesName) || !string.IsNullOrEmpty(seriesCache.SeriesNameFormula))
        {
            
            dsLineSer.tx = CreateSeriesText(seriesCache.SeriesName, seriesCache.SeriesNameFormula);
        }
        // set category name(xAxis tick labels)
        if (!string.IsNullOrEmpty(seriesCache.CategotyFormula))
        {
            dsLineSer.cat = CreateCategoryFormulaSource(seriesCache.CategotyFormula, seriesCache.CategoryValueList);
        }
        else
        {
            dsLineSer.cat = CreateStringSource(seriesCache.CategoryValueList);
        }

        // set series value
        if (!string.IsNullOrEmpty(seriesCache.ValueFormula))
        {
            dsLineSer.val = CreateNumReference(seriesCache.ValueFormula, seriesCache.ValueList, seriesCache.NumberFormat);
        }
        else
        {
            dsLineSer.val = CreateNumLiteral(seriesCache.ValueList, seriesCache.NumberFormat);
        }

        dsLineSer.spPr = new CT_ShapeProperties();
        ApplyPatternFormat(dsLineSer.spPr, seriesCache.SeriesPattern);
        // line chart pattern
        dsLineSer.marker = CreateMarker(seriesCache.SeriesPattern.LineMarker, seriesCache.SeriesPattern.MarkSize);
        // CreateMarker may return null. In that case a bare marker is still created below whenever
        // the pattern has a marker border or fill, so those styles are not lost.
        if (dsLineSer.marker != null)
        {
            dsLineSer.marker.spPr = new CT_ShapeProperties();
            ApplyBorderLine(dsLineSer.marker.spPr, seriesCache.SeriesPattern.MarkerBorder);
            ApplyFillToShape(dsLineSer.marker.spPr, seriesCache.SeriesPattern.MarkerFill);
        }
        else if (seriesCache.SeriesPattern.MarkerBorder != null || seriesCache.SeriesPattern.MarkerFill != null)
        {
            dsLineSer.marker = new CT_Marker();
            dsLineSer.marker.spPr = new CT_ShapeProperties();
            ApplyBorderLine(dsLineSer.marker.spPr, seriesCache.SeriesPattern.MarkerBorder);
            ApplyFillToShape(dsLineSer.marker.spPr, seriesCache.SeriesPattern.MarkerFill);
        }
        // This only ever turns smoothing on. An unsmoothed line keeps the value set from the
        // pattern above.
        if (seriesCache.SeriesPattern.SmoothLine)
        { 
            dsLineSer.smooth = new CT_Boolean();
            dsLineSer.smooth.val = true;
        }
        // test if the series has a dataLable
        // let chart know to show DataLabels
        dsLineSer.dLbls = CreateDataLabelList(seriesCache.ShowCatogryNameOnLabels, seriesCache.ShowSeriesNameOnLabels,
            seriesCache.ShowValuesOnLabels, seriesCache.LabelSeparator, seriesCache.SeriesType,
            seriesCache.LabelTextDirection, seriesCache.LabelTextRotationAngle, seriesCache.LabelNumberFormat, seriesCache.ShowPercentageOnLabels);

        // test if series has a dataPoint
        if (seriesCache.DataPointPattern != null)
        {
            dsLineSer.dPt = CreateDataPoints(seriesCache.DataPointPattern);
        }

        if (seriesCache.ErrorBars != null && seriesCache.ErrorBars.Length > 0)
        {
            // Only the first error bar set is used, and its direction is cleared before the series
            // is written.
            dsLineSer.errBars = seriesCache.ErrorBars[0];
            dsLineSer.errBars.errDir = null;
        }

        return dsLineSer;
    }
            
    /// <summary>
    /// Converts the specified Excel pie series type to the drawing pie series type.
    /// </summary>
    /// <param name="isThreeDimension">True setting for 3-dimensional.</param>
    /// <param name="groupAxis">The group axis index.</param>
    /// <param name="xlBarSeriesRecordList">The output bar series record list.</param>
    /// <param name="seriesCollection">The specified pie series cache list.</param>
    private static void AddPieChart(bool isThreeDimension, int groupAxis, List<object> xlBarSeriesRecordList,
        List<SeriesCache> seriesCollection)
    {
            if (isThreeDimension)
            {
                CT_Pie3DChart pieSeriesRecord = new CT_Pie3DChart();
                PopulatePie3DChart(pieSeriesRecord, seriesCollection);
                xlBarSeriesRecordList.Add(pieSeriesRecord);
            }
            else
            {
                CT_PieChart pieSeriesRecord = new CT_PieChart();
                PopulatePieChart(pieSeriesRecord, seriesCollection);
                xlBarSeriesRecordList.Add(pieSeriesRecord);
            }
    }

    /// <summary>
    /// Converts the specified spread pie series cache to the drawing pie series type specific information.
    /// </summary>
    /// <param name="pieSeriesRecord">The specified excel drawing pie chart.</param>
    /// <param name="seriesCacheArrayList">The specified spread pie series cache.</param>
    private static void PopulatePie3DChart(CT_Pie3DChart pieSeriesRecord, List<SeriesCache> seriesCacheArrayList)
    {
        bool isSupportGapWidth = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        if (seriesCacheArrayList != null)
        {
            List<CT_PieSer> pieSeriesRecordList = new List<CT_PieSer>();
            if (isSupportGapWidth)
            {
                if (seriesCacheArrayList.Count > 0)
                {
                    pieSeriesRecord.varyColors = new CT_Boolean();
                    pieSeriesRecord.varyColors.val = seriesCacheArrayList[0].VaryColors;
                }
            }
            // write the pie series information
            foreach (SeriesCache item in seriesCacheArrayList)
            {
                if (item != null)
                {
                    if (!isSupportGapWidth)
                    {
                        pieSeriesRecord.varyColors = new CT_Boolean();
                        pieSeriesRecord.varyColors.val = item.VaryColors;
                    }
                    CT_PieSer pieSer = CreatePieSeries( item);
                    if (pieSer != null)
                        pieSeriesRecordList.Add(pieSer);
                }
            }
            // A non-null empty list still gets an empty series array.
            pieSeriesRecord.ser = pieSeriesRecordList.ToArray(); 
        }
    }

    /// <summary>
    /// Converts the specified spread pie series cache to the drawing pie series type specific information.
    /// </summary>
    /// <param name="pieSeriesRecord">The specified excel drawing pie chart.</param>
    /// <param name="seriesCacheArrayList">The specified spread pie series cache.</param>
    private static void PopulatePieChart(CT_PieChart pieSeriesRecord, List<SeriesCache> seriesCacheArrayList)
    {
        bool isSupportGapWidth = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        if (seriesCacheArrayList != null)
        {
            List<CT_PieSer> pieSeriesRecordList = new List<CT_PieSer>();
            float startAngle = 0;

            if (isSupportGapWidth)
            {
                if (seriesCacheArrayList.Count > 0)
                {
                    pieSeriesRecord.varyColors = new CT_Boolean();
                    pieSeriesRecord.varyColors.val = seriesCacheArrayList[0].VaryColors;
                }
            }
            // write the pie series information
            foreach (SeriesCache item in seriesCacheArrayList)
            {
                if (item != null)
                {
                    if (!isSupportGapWidth)
                    {
                        pieSeriesRecord.varyColors = new CT_Boolean();
                        pieSeriesRecord.varyColors.val = item.VaryColors;
                    }
                    // The chart-wide first slice angle is the largest start angle of any series.
                    // Negative angles never win, because the running value starts at 0.
                    if (item.SeriesPattern.StartAngle > startAngle)
                    {
                        startAngle = item.SeriesPattern.StartAngle;
                    }
                    CT_PieSer pieSer = CreatePieSeries(item);
                    if (pieSer != null)
                        pieSeriesRecordList.Add(pieSer);
                }
            }
            // An angle of 0 writes no element, so the default start is used. Fractions are
            // rounded, so 45.6 gives 46.
            if (startAngle > 0)
            {
                pieSeriesRecord.firstSliceAng = new CT_FirstSliceAng();
                pieSeriesRecord.firstSliceAng.val = (ushort)(Math.Round(startAngle));
            }
            pieSeriesRecord.ser = pieSeriesRecordList.ToArray(); 
        }
    }

    /// <summary>
    /// Converts the specified spread pie series cache to the drawing Pie series type specific information.
    /// </summary>
    /// <param name="seriesCache">The specified spread pie series cache.</param>
    /// <returns>The drawing pie series.</returns>
    private static CT_PieSer CreatePieSeries(SeriesCache seriesCache)
    {
        if (seriesCache == null)
        {
            return null;
        }
        CT_PieSer dsPieSer = new CT_PieSer();

        dsPieSer.idx = CreateUnsignedInt(seriesCache.SeriesIndex);
        dsPieSer.order = CreateUnsignedInt(seriesCache.SeriesIndex);

        // set series name
        if (!string.IsNullOrEmpty(seriesCache.SeriesName) || !string.IsNullOrEmpty(seriesCache.SeriesNameFormula))
        {
            dsPieSer.tx = CreateSeriesText(seriesCache.SeriesName, seriesCache.SeriesNameFormula);
        }
        // set category name(xAxis tick labels)
        if (!string.IsNullOrEmpty(seriesCache.CategotyFormula))
        {
            dsPieSer.cat = CreateCategoryFormulaSource(seriesCache.CategotyFormula, seriesCache.CategoryValueList);
        }
        else
        {
            dsPieSer.cat = CreateStringSource(seriesCache.CategoryValueList);
        }

        // set series value
        if (!string.IsNullOrEmpty(seriesCache.ValueFormula))
        {
            dsPieSer.val = CreateNumReference(seriesCache.ValueFormula, seriesCache.ValueList, seriesCache.NumberFormat);
        }
        else
        {
            dsPieSer.val = CreateNumLiteral(seriesCache.ValueList, seriesCache.NumberFormat);
        }
        dsPieSer.spPr = new CT_ShapeProperties();
        ApplyPatternFormat(dsPieSer.spPr, seriesCache.SeriesPattern);

        // The explosion fraction becomes a percentage, so 0.25 gives 25. Zero or less writes no
        // explosion element.
        if (seriesCache.SeriesPattern.PieExplode > 0)
        {
            dsPieSer.explosion = new CT_UnsignedInt();
            dsPieSer.explosion.val = (uint)(Math.Round(seriesCache.SeriesPattern.PieExplode * 100));
        }
        
        // test if the series has a dataLable
        // let chart know to show DataLabels
        dsPieSer.dLbls = CreateDataLabelList(seriesCache.ShowCatogryNameOnLabels, seriesCache.ShowSeriesNameOnLabels,
            seriesCache.ShowValuesOnLabels, seriesCache.LabelSeparator, seriesCache.SeriesType,
            seriesCache.LabelTextDirection, seriesCache.LabelTextRotationAngle, seriesCache.LabelNumberFormat, seriesCache.ShowPercentageOnLabels);

        // test if series has a dataPoint
        if (seriesCache.DataPointPattern != null && seriesCache.DataPointPattern.Count > 0)
        {
            dsPieSer.dPt = CreateDataPoints(seriesCache.DataPointPattern);
        }

        return dsPieSer;
    }

    /// <summary>
    /// Converts the specified Excel Doughnut series type to the drawing Doughnut series type.
    /// </summary>
    /// <param name="isThreeDimension">True setting for 3-dimensional.</param>
    /// <param name="groupAxis">The group axis index.</param>
    /// <param name="xlBarSeriesRecordList">The output bar series record list.</param>
    /// <param name="seriesCollection">The specified doughnut series cache list.</param>
    private static void AddDoughnutChart(bool isThreeDimension, int groupAxis, List<object> xlBarSeriesRecordList,
                List<SeriesCache> seriesCollection)
    {
            // A doughnut is always emitted as a 2D chart.
            CT_DoughnutChart pieSeriesRecord = new CT_DoughnutChart();
            PopulateDoughnutChart(pieSeriesRecord, seriesCollection);
            xlBarSeriesRecordList.Add(pieSeriesRecord);
    }

    /// <summary>
    /// Converts the specified spread Doughnut series cache to the drawing Doughnut series type specific information.
    /// </summary>
    /// <param name="pieSeriesRecord">The specified excel drawing doughnut chart.</param>
    /// <param name="seriesCacheArrayList">The specified spread Doughnut series cache.</param>
    private static void PopulateDoughnutChart(CT_DoughnutChart pieSeriesRecord, List<SeriesCache> seriesCacheArrayList)
    {
        bool isSupportGapWidth = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        if (seriesCacheArrayList != null)
        {
            List<CT_PieSer> pieSeriesRecordList = new List<CT_PieSer>();
            float startAngle = 0;
            float holesize = 0;

            if (isSupportGapWidth)
            {
                if (seriesCacheArrayList.Count > 0)
                {
                    pieSeriesRecord.varyColors = new CT_Boolean();
                    pieSeriesRecord.varyColors.val = seriesCacheArrayList[0].VaryColors;
                }
            }
            // write series cache in pie
            foreach (SeriesCache item in seriesCacheArrayList)
            {
                if (item != null)
                {
                    if (!isSupportGapWidth)
                    {
                        pieSeriesRecord.varyColors = new CT_Boolean();
                        pieSeriesRecord.varyColors.val = item.VaryColors;
                    }
                    // The doughnut uses the largest start angle and the largest hole size found
                    // across all series.
                    if (item.SeriesPattern.StartAngle > startAngle)
                    {
                        startAngle = item.SeriesPattern.StartAngle;
                    }
                    if (item.SeriesPattern.PieHoleSize > holesize )
                    {
                        holesize = item.SeriesPattern.PieHoleSize;
                    }
                    CT_PieSer pieSer = CreatePieSeries(item);
                    if (pieSer != null)
                        pieSeriesRecordList.Add(pieSer);
                }
            }
            // The angle is written only when it is positive, and it is rounded to whole degrees.
            if (startAngle > 0)
            {
                pieSeriesRecord.firstSliceAng = new CT_FirstSliceAng();
                pieSeriesRecord.firstSliceAng.val = (ushort)(Math.Round(startAngle));
            }
            if (holesize > 0)
            {
                pieSeriesRecord.holeSize = new CT_HoleSize();
                // The hole size is a fraction turned into a percentage and held between 10 and 90.
                // For example, 0.5 gives 50, 0.04 gives 4 and is raised to 10, and 0.95 gives 95
                // and is lowered to 90.
                pieSeriesRecord.holeSize.val = (byte)Math.Round(holesize * 100) > 10 ? ((byte)Math.Round(holesize * 100) >= 90 ? (byte)90 : (byte)Math.Round(holesize * 100)) : (byte)10; 
            }
            pieSeriesRecord.ser = pieSeriesRecordList.ToArray(); 
        }
    }

    /// <summary>
    /// Converts the specified Excel area series type to the drawing area series type.
    /// </summary>
    /// <param name="isThreeDimension">True setting for 3-dimensional.</param>
    /// <param name="groupAxis">The group axis index.</param>
    /// <param name="areaSeriesType">The specified area series type.</param>
    /// <param name="xlBarSeriesRecordList">The output bar series record list.</param>
    /// <param name="seriesCollection">The specified area series cache list.</param>
    private static void AddAreaChart(bool isThreeDimension, int groupAxis, SeriesType areaSeriesType,
                List<object> xlBarSeriesRecordList, List<SeriesCache> seriesCollection)
    {
        // A 3D area chart uses three axis ids, and the 2D one uses two.
        if (isThreeDimension)
        {
            CT_Area3DChart areaSeriesRecord = new CT_Area3DChart();
            areaSeriesRecord.grouping = GetAreaGrouping(areaSeriesType);
            areaSeriesRecord.axId = CreateThreeAxisIds(groupAxis);
            PopulateArea3DChart(areaSeriesRecord, seriesCollection);
            xlBarSeriesRecordList.Add(areaSeriesRecord);
        }
        else
        {
            CT_AreaChart areaSeriesRecord = new CT_AreaChart();
            areaSeriesRecord.grouping = GetAreaGrouping(areaSeriesType);
            areaSeriesRecord.axId = CreateTwoAxisIds(groupAxis);
            FillAreaChart(areaSeriesRecord, seriesCollection);
            xlBarSeriesRecordList.Add(areaSeriesRecord);
        }
    }

    /// <summary>
    /// Converts the specified spread AreaCache to the drawing area series type specific information.
    /// </summary>
    /// <param name="areaSeriesRecord">The specified excel drawing area chart.</param>
    /// <param name="seriesCacheArrayList">The specified spread Area series cache.</param>
    private static void PopulateArea3DChart(CT_Area3DChart areaSeriesRecord, List<SeriesCache> seriesCacheArrayList)
    {
        bool isSupportGapWidth = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        if (seriesCacheArrayList != null && seriesCacheArrayList.Count > 0)
        {
            List<CT_AreaSer> areaSeriesRecordList = new List<CT_AreaSer>();
            bool isDropLine = false;
            BorderLine dropLineBorder = null;
            float gapDepth = -1;
            // The chart-wide settings come from the series with the lowest SeriesIndex. On a tie,
            // the later entry in the list wins.
            int firstSeriesIndex = seriesCacheArrayList[0].SeriesIndex;
            if (isSupportGapWidth)
            {
                if (seriesCacheArrayList.Count > 0)
                {
                    areaSeriesRecord.varyColors = new CT_Boolean();
                    areaSeriesRecord.varyColors.val = seriesCacheArrayList[0].VaryColors;
                }
            }
            // write the area series information
            foreach (SeriesCache item in seriesCacheArrayList)
            {
                if (item != null)
                {
                    if (!isSupportGapWidth)
                    {
                        areaSeriesRecord.varyColors = new CT_Boolean();
                        areaSeriesRecord.varyColors.val = item.VaryColors;
                    }
                    // write the first series information
                    if (item.SeriesIndex <= firstSeriesIndex)
                    {
                        isDropLine = item.DropLine;
                        dropLineBorder = item.DropLineBorder;
                        gapDepth = item.GapDepth;
                        firstSeriesIndex = item.SeriesIndex;
                    }
                    CT_AreaSer areaSer = CreateAreaSeries(item);
                    if (areaSer != null)
                        areaSeriesRecordList.Add(areaSer);
                }
            }
            // Gap depth is written only when the chosen first series gives a value of 0 or more.
            if (gapDepth >= 0)
            {
                areaSeriesRecord.gapDepth = new CT_GapAmount();
                SetGapDepth(areaSeriesRecord.gapDepth, gapDepth);
            }
            // Drop lines are written only when the chosen first series asks for them. A null
            // border leaves the default styling.
            if (isDropLine)
            {
                areaSeriesRecord.dropLines = new CT_ChartLines();
                areaSeriesRecord.dropLines.spPr = new CT_ShapeProperties();
                if (dropLineBorder != null)
                {
                    ApplyBorderLine(areaSeriesRecord.dropLines.spPr, dropLineBorder);
                }
            }
            // The series array is assigned even when every entry was null, which gives an empty
            // array.
            areaSeriesRecord.ser = areaSeriesRecordList.ToArray(); 
        }
    }
}
