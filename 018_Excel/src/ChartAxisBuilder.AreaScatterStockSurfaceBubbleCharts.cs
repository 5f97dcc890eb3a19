/*
 * Builds the DrawingML plot-area parts for area, scatter, stock, 3D surface and bubble charts from
 * lists of SeriesCache entries. Each Add method creates the chart element, sets its axis ids and
 * any style value, calls the matching Fill method, and appends the element to the shared
 * plotAreaList. Each Fill method walks the caches, turns every non-null one into a series element
 * through a Create…Series method, and sets chart-wide values taken from one chosen cache. The
 * series builders share the same steps: idx and order from SeriesIndex, then text, then categories
 * or x values and values, each from a formula reference with cached data when a formula exists or
 * from literal data otherwise, then shape properties, data labels, data points and error bars. The
 * static supportedProduct field decides how varyColors is picked for area and scatter charts.
 */
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using EntityClassLibrary = FarPoint.Excel.EntityClassLibrary;

internal partial class ChartAxisBuilder
{
    #region AreaChart

    /// <summary>
    /// Fills an area chart element that already exists, setting varyColors, drop lines and the
    /// series array. Nothing is changed when the list is null or empty, so ser keeps whatever value
    /// it had.
    /// </summary>
    static void FillAreaChart(
       EntityClassLibrary.DrawingML.CT_AreaChart areaChart,
       List<SeriesCache> seriesCacheList)
    {
        // For the SpreadWin product, varyColors comes from the first cache only. For any other
        // product, or when supportedProduct is null, each non-null cache overwrites it inside the
        // loop, so the last non-null cache decides.
        bool isNewProduct = (supportedProduct != null &&
            supportedProduct.Product == SupportedProduct.SpreadWin);

        if (seriesCacheList != null && seriesCacheList.Count > 0)
        {
            List<EntityClassLibrary.DrawingML.CT_AreaSer> areaSeriesList = new List<EntityClassLibrary.DrawingML.CT_AreaSer>();
            bool dropLine = false;
            BorderLine dropLineBorder = null;
            // Drop-line settings come from the cache with the lowest SeriesIndex. The search
            // starts from the first cache's index, and because the test below is <=, a later cache
            // with an equal index also overwrites the settings.
            int dropLineIndex = seriesCacheList[0].SeriesIndex;

            if (isNewProduct && seriesCacheList.Count > 0)
            {
                areaChart.varyColors = new EntityClassLibrary.DrawingML.CT_Boolean();
                areaChart.varyColors.val = seriesCacheList[0].VaryColors;
            }

            foreach (var seriesCache in seriesCacheList)
            {
                if (seriesCache != null)
                {
                    if (!isNewProduct)
                    {
                        areaChart.varyColors = new EntityClassLibrary.DrawingML.CT_Boolean();
                        areaChart.varyColors.val = seriesCache.VaryColors;
                    }

                    // Example: indices 3, 1, 2. The cache with index 3 is taken (3 <= 3), then the
                    // one with index 1 is taken and dropLineIndex becomes 1, and 2 is skipped, so
                    // series 1 supplies the drop line and its border.
                    if (seriesCache.SeriesIndex <= dropLineIndex)
                    {
                        dropLine = seriesCache.DropLine;
                        dropLineBorder = seriesCache.DropLineBorder;
                        dropLineIndex = Math.Min(dropLineIndex, seriesCache.SeriesIndex);
                    }
                    var currentAreaSeries = CreateAreaSeries(seriesCache);
                    if (currentAreaSeries != null)
                    {
                        areaSeriesList.Add(currentAreaSeries);
                    }
                }
            }
            // A drop-lines element is written only when the chosen cache asks for one. Its shape
            // properties are always created, but the border is applied only when one is set.
            if (dropLine)
            {
                areaChart.dropLines = new EntityClassLibrary.DrawingML.CT_ChartLines();
                areaChart.dropLines.spPr = new EntityClassLibrary.DrawingML.CT_ShapeProperties();
                if (dropLineBorder != null)
                {
                    ApplyBorderLine(areaChart.dropLines.spPr, dropLineBorder);
                }
            }
            // Null caches and null series are skipped, so the array can be shorter than the input
            // list.
            areaChart.ser = areaSeriesList.ToArray();
        }
    }

    /// <summary>
    /// Turns one cache into an area series. idx and order both equal SeriesIndex, so series keep
    /// the caller's numbering rather than their position in the list.
    /// </summary>
    static EntityClassLibrary.DrawingML.CT_AreaSer CreateAreaSeries(SeriesCache seriesCache)
    {
        if (seriesCache == null)
        {
            return null;
        }
        EntityClassLibrary.DrawingML.CT_AreaSer result = new EntityClassLibrary.DrawingML.CT_AreaSer();
        result.idx = CreateUnsignedInt(seriesCache.SeriesIndex);
        result.order = CreateUnsignedInt(seriesCache.SeriesIndex);

        //Set the text value of series
        if (!string.IsNullOrEmpty(seriesCache.SeriesName) || !string.IsNullOrEmpty(seriesCache.SeriesNameFormula))
        {
            // A text element is added when either the name or the name formula is non-empty, and
            // CreateSeriesText receives both.
            result.tx = CreateSeriesText(seriesCache.SeriesName, seriesCache.SeriesNameFormula);
        }

        // With a category formula, the category source is a reference that also carries
        // CategoryValueList as cached data. Without one, the categories are written as literal
        // strings.
        if (!string.IsNullOrEmpty(seriesCache.CategotyFormula))
        {
            result.cat = CreateCategoryFormulaSource(seriesCache.CategotyFormula, seriesCache.CategoryValueList);
        }
        else
        {
            result.cat = CreateStringSource(seriesCache.CategoryValueList);
        }
        // Values follow the same rule. A ValueFormula gives a number reference with ValueList
        // cached and NumberFormat applied; otherwise ValueList is written as a number literal with
        // that format.
        if (!string.IsNullOrEmpty(seriesCache.ValueFormula))
        {
            result.val = CreateNumReference(seriesCache.ValueFormula, seriesCache.ValueList, seriesCache.NumberFormat);
        }
        else
        {
            result.val = CreateNumLiteral(seriesCache.ValueList, seriesCache.NumberFormat);
        }

        //Set the formatting of the series
        if (seriesCache.SeriesPattern != null)
        {
            result.spPr = new EntityClassLibrary.DrawingML.CT_ShapeProperties();
            ApplyPatternFormat(result.spPr, seriesCache.SeriesPattern);
        }
        // CreateDataLabelList is called for every area series whatever the label flags are. Bubble
        // series, by contrast, build labels only when a flag is set.
        result.dLbls = CreateDataLabelList(
           seriesCache.ShowCatogryNameOnLabels,
           seriesCache.ShowSeriesNameOnLabels,
           seriesCache.ShowValuesOnLabels,
           seriesCache.LabelSeparator,
           seriesCache.SeriesType,
           seriesCache.LabelTextDirection,
           seriesCache.LabelTextRotationAngle,
           seriesCache.LabelNumberFormat,
           seriesCache.ShowPercentageOnLabels);

        // Per-point formatting is added whenever DataPointPattern is non-null, even if it is
        // empty. Scatter and bubble series also require a non-zero Count.
        if (seriesCache.DataPointPattern != null)
        {
            result.dPt = CreateDataPoints(seriesCache.DataPointPattern);
        }

        // Error bars are taken as prepared on the cache, and only when at least one is present, so
        // a null or empty array leaves errBars unset.
        if (seriesCache.ErrorBars != null && seriesCache.ErrorBars.Length>0)
        {
            result.errBars = seriesCache.ErrorBars;
        }

        return result;
    }

    /// <summary>
    /// Maps the area series type to its DrawingML grouping: Area gives standard, StackedArea gives
    /// stacked, and StackedArea100 gives percentStacked. Any other type returns a grouping whose
    /// val is left unassigned.
    /// </summary>
    static EntityClassLibrary.DrawingML.CT_Grouping GetAreaGrouping(SeriesType type)
    {
        EntityClassLibrary.DrawingML.CT_Grouping result = new EntityClassLibrary.DrawingML.CT_Grouping();

        //Set the series type
        if (type == SeriesType.Area)
        {
            result.val = EntityClassLibrary.DrawingML.ST_Grouping.standard;
        }
        else if (type == SeriesType.StackedArea)
        {
            result.val = EntityClassLibrary.DrawingML.ST_Grouping.stacked;
        }
        else if (type == SeriesType.StackedArea100)
        {
            result.val = EntityClassLibrary.DrawingML.ST_Grouping.percentStacked;
        }
        return result;
    }

    #endregion

    #region ScatterChart

    /// <summary>
    /// Creates a scatter chart element, sets its style and its two axis ids, fills its series, and
    /// appends it to plotAreaList. gapWidth is passed to CreateTwoAxisIds as the base for the axis
    /// ids.
    /// </summary>
    static void AddScatterChart(
        bool has3DEffect,
        int gapWidth,
        SeriesType type,
        List<object> plotAreaList,
        List<SeriesCache> seriesCacheList)
    {
        //Add scatter chart part of the plot area
        EntityClassLibrary.DrawingML.CT_ScatterChart scatterChart = new EntityClassLibrary.DrawingML.CT_ScatterChart();

        //Set the scatter chart style
        scatterChart.scatterStyle = GetScatterStyle(type);

        //Set the value of index
        scatterChart.axId = CreateTwoAxisIds(gapWidth);

        //Add other part of the chart part
        FillScatterChart(scatterChart, seriesCacheList);

        //Add the scatter chart in the plot area
        plotAreaList.Add(scatterChart);
    }

    /// <summary>
    /// Scatter and ScatterLine both map to lineMarker, and ScatterSmoothLine maps to smoothMarker.
    /// Plain Scatter still shows no lines because CreateScatterSeries gives those series a no-fill
    /// line. Other types leave val unassigned.
    /// </summary>
    static EntityClassLibrary.DrawingML.CT_ScatterStyle GetScatterStyle(SeriesType type)
    {
        EntityClassLibrary.DrawingML.CT_ScatterStyle scatterStyle = new EntityClassLibrary.DrawingML.CT_ScatterStyle();
        if (type == SeriesType.Scatter)
        {
            scatterStyle.val = EntityClassLibrary.DrawingML.ST_ScatterStyle.lineMarker;
        }
        else if (type == SeriesType.ScatterLine)
        {
            scatterStyle.val = EntityClassLibrary.DrawingML.ST_ScatterStyle.lineMarker;
        }
        else if (type == SeriesType.ScatterSmoothLine)
        {
            scatterStyle.val = EntityClassLibrary.DrawingML.ST_ScatterStyle.smoothMarker;
        }
        return scatterStyle;
    }

    /// <summary>
    /// Unlike FillAreaChart, this also runs for an empty list and then sets ser to an empty array.
    /// varyColors follows the same product rule: the first cache for SpreadWin, and the last
    /// non-null cache otherwise.
    /// </summary>
    static void FillScatterChart(EntityClassLibrary.DrawingML.CT_ScatterChart scatterChart, List<SeriesCache> seriesCacheList)
    {
        bool isNewProduct = (supportedProduct != null &&
            supportedProduct.Product == SupportedProduct.SpreadWin);

        if (seriesCacheList != null)
        {
            List<EntityClassLibrary.DrawingML.CT_ScatterSer> scatterSeriesList = new List<EntityClassLibrary.DrawingML.CT_ScatterSer>();

            if (isNewProduct && seriesCacheList.Count > 0)
            {
                scatterChart.varyColors = new EntityClassLibrary.DrawingML.CT_Boolean();
                scatterChart.varyColors.val = seriesCacheList[0].VaryColors;
            }

            foreach (var seriesCache in seriesCacheList)
            {
                if (seriesCache != null)
                {
                    if (!isNewProduct)
                    {
                        scatterChart.varyColors = new EntityClassLibrary.DrawingML.CT_Boolean();
                        scatterChart.varyColors.val = seriesCache.VaryColors;
                    }

                    // Each non-null cache becomes one scatter series, in list order. No chart-wide
                    // setting is picked from a chosen cache the way drop lines or bubble settings
                    // are.
                    var currentScatterSeries = CreateScatterSeries(seriesCache);
                    if (currentScatterSeries != null)
                    {
                        scatterSeriesList.Add(currentScatterSeries);
                    }
                }
            }
            scatterChart.ser = scatterSeriesList.ToArray();
        }
    }

    /// <summary>
    /// Builds one scatter series. X values come from CategotyFormula with CategoryDoubleList as the
    /// cache, else from CategoryDoubleList as numbers, else from CategoryValueList as strings, and
    /// stay unset when all three are empty. Y values follow the usual formula-or-literal rule.
    /// </summary>
    static EntityClassLibrary.DrawingML.CT_ScatterSer CreateScatterSeries(SeriesCache seriesCache)
    {
        if (seriesCache == null)
        {
            return null;
        }

        EntityClassLibrary.DrawingML.CT_ScatterSer result = new EntityClassLibrary.DrawingML.CT_ScatterSer();

        // smooth is first copied from the pattern. Later a true SmoothLine is written again, so
        // when the pattern exists, the final value matches SeriesPattern.SmoothLine either way.
        if (seriesCache.SeriesPattern != null)
        {
            result.smooth = new EntityClassLibrary.DrawingML.CT_Boolean();
            result.smooth.val = seriesCache.SeriesPattern.SmoothLine;
        }

        //Set the order
        result.idx = CreateUnsignedInt(seriesCache.SeriesIndex);
        result.order = CreateUnsignedInt(seriesCache.SeriesIndex);

        //Set the Text value of series
        if (!string.IsNullOrEmpty(seriesCache.SeriesName) || !string.IsNullOrEmpty(seriesCache.SeriesNameFormula))
        {
            result.tx = CreateSeriesText(seriesCache.SeriesName, seriesCache.SeriesNameFormula);
        }

        //Set the x endvalue of series
        if (!string.IsNullOrEmpty(seriesCache.CategotyFormula))
        {
            // X values get an empty number format, while y values use the cache's NumberFormat.
            result.xVal = CreateNumericSourceRef(seriesCache.CategotyFormula, seriesCache.CategoryDoubleList, string.Empty);
        }
        else if (seriesCache.CategoryDoubleList != null && seriesCache.CategoryDoubleList.Count > 0)
        {
            result.xVal = CreateNumericSource(seriesCache.CategoryDoubleList, string.Empty);
        }
        else if (seriesCache.CategoryValueList != null && seriesCache.CategoryValueList.Count > 0)
        {
            result.xVal = CreateStringSource(seriesCache.CategoryValueList);
        }

        //Set the y endvalue of series
        if (!string.IsNullOrEmpty(seriesCache.ValueFormula))
        {
            result.yVal = CreateNumReference(seriesCache.ValueFormula, seriesCache.ValueList, seriesCache.NumberFormat);
        }
        else
        {
            result.yVal = CreateNumLiteral(seriesCache.ValueList, seriesCache.NumberFormat);
        }

        //Set the pattern of series
        if (seriesCache.SeriesType == SeriesType.Scatter)
        {
            // For plain Scatter, the series line is replaced by a no-fill line, so only markers
            // are drawn and the pattern's border and fill are not used. Other scatter types get
            // the pattern only when it has a border or a fill.
            result.spPr = new EntityClassLibrary.DrawingML.CT_ShapeProperties();
            result.spPr.ln = new EntityClassLibrary.DrawingML.CT_LineProperties();
            result.spPr.ln.noFill = new EntityClassLibrary.DrawingML.CT_NoFillProperties();
        }
        else
        {
            if (seriesCache.SeriesPattern.Border != null || seriesCache.SeriesPattern.Fill != null)
            {
                result.spPr = new EntityClassLibrary.DrawingML.CT_ShapeProperties();
                ApplyPatternFormat(result.spPr, seriesCache.SeriesPattern);
            }
        }
        //markType
        result.marker = CreateMarker(seriesCache.SeriesPattern.LineMarker, seriesCache.SeriesPattern.MarkSize);
        // When CreateMarker returns a marker, its shape properties take the pattern's marker
        // border and fill. When it returns null but a marker border or fill exists, a bare marker
        // is still created to hold that formatting, so the styling is kept.
        if (result.marker != null)
        {
            result.marker.spPr = new EntityClassLibrary.DrawingML.CT_ShapeProperties();
            ApplyBorderLine(result.marker.spPr, seriesCache.SeriesPattern.MarkerBorder);
            ApplyFillToShape(result.marker.spPr, seriesCache.SeriesPattern.MarkerFill);
        }
        else if (seriesCache.SeriesPattern.MarkerBorder != null || seriesCache.SeriesPattern.MarkerFill != null)
        {
            result.marker = new EntityClassLibrary.DrawingML.CT_Marker();
            result.marker.spPr = new EntityClassLibrary.DrawingML.CT_ShapeProperties();
            ApplyBorderLine(result.marker.spPr, seriesCache.SeriesPattern.MarkerBorder);
            ApplyFillToShape(result.marker.spPr, seriesCache.SeriesPattern.MarkerFill);
        }

        //Set the smooth attribute of series
        if (seriesCache.SeriesPattern.SmoothLine)
        {
            result.smooth = new EntityClassLibrary.DrawingML.CT_Boolean();
            result.smooth.val = true;
        }

        //Set the text of the data label
        result.dLbls = CreateDataLabelList(
           seriesCache.ShowCatogryNameOnLabels,
           seriesCache.ShowSeriesNameOnLabels,
           seriesCache.ShowValuesOnLabels,
           seriesCache.LabelSeparator,
           seriesCache.SeriesType,
           seriesCache.LabelTextDirection,
           seriesCache.LabelTextRotationAngle,
           seriesCache.LabelNumberFormat,
           seriesCache.ShowPercentageOnLabels);

        if (seriesCache.DataPointPattern != null && seriesCache.DataPointPattern.Count > 0)
        {
            result.dPt = CreateDataPoints(seriesCache.DataPointPattern);
        }
        
        if (seriesCache.ErrorBars != null && seriesCache.ErrorBars.Length > 0)
        {
            result.errBars = seriesCache.ErrorBars;
        }
        
        return result;
    }

    #endregion

    #region StockChart

    /// <summary>
    /// Creates a stock chart element with two axis ids built from gapWidth, fills its line series
    /// and bars from the caches, and appends it to plotAreaList.
    /// </summary>
    static void AddStockChart(
        int gapWidth,
        SeriesType type,
        List<object> plotAreaList,
        List<SeriesCache> seriesCacheList)
    {
        //Add stock chart part of the plot area
        EntityClassLibrary.DrawingML.CT_StockChart stockChart = new EntityClassLibrary.DrawingML.CT_StockChart();

        //Set the value of index
        stockChart.axId = CreateTwoAxisIds(gapWidth);

        //Add the stock series of the chart
        FillStockChart(stockChart, seriesCacheList, type);

        //Add the stock chart in the plot area
        plotAreaList.Add(stockChart);
    }

    /// <summary>
    /// Each cache expands into several line series, one for each index j found in StockValueFormula
    /// or StockValueList. The loop runs up to the larger of the two counts. Markers and bars are
    /// chosen from each cache's own SeriesType. Because ser, hiLowLines and upDownBars are assigned
    /// on every outer pass, the values built from the last cache in the list are the ones left on
    /// the chart.
    /// </summary>
    static void FillStockChart(EntityClassLibrary.DrawingML.CT_StockChart stockChart, List<SeriesCache> seriesCacheList, SeriesType type)
    {
        for (int i = 0; seriesCacheList != null && i < seriesCacheList.Count; i++)
        {
            List<EntityClassLibrary.DrawingML.CT_LineSer> stockLineSerList = new List<EntityClassLibrary.DrawingML.CT_LineSer>();
            SeriesCache currentSeriesCache = seriesCacheList[i];
            for (int j = 0;
               (currentSeriesCache.StockValueFormula != null && j < currentSeriesCache.StockValueFormula.Count) ||
               (currentSeriesCache.StockValueList != null && j < currentSeriesCache.StockValueList.Count);
               j++)
            {
                EntityClassLibrary.DrawingML.CT_LineSer stockLineSer = new EntityClassLibrary.DrawingML.CT_LineSer();
                //Set the order
                stockLineSer.idx = CreateUnsignedInt(currentSeriesCache.SeriesIndex + j);
                stockLineSer.order = CreateUnsignedInt(currentSeriesCache.SeriesIndex + j);

                //Set the Text value of series
                if (!string.IsNullOrEmpty(currentSeriesCache.SeriesName) || !string.IsNullOrEmpty(currentSeriesCache.SeriesNameFormula))
                {
                    stockLineSer.tx = CreateSeriesText(currentSeriesCache.SeriesName, currentSeriesCache.SeriesNameFormula);
                }

                //Set the category value of series
                if (!string.IsNullOrEmpty(currentSeriesCache.CategotyFormula))
                {
                    stockLineSer.cat = CreateCategoryFormulaSource(currentSeriesCache.CategotyFormula, currentSeriesCache.CategoryValueList);
                }
                else
                {
                    stockLineSer.cat = CreateStringSource(currentSeriesCache.CategoryValueList);
                }

                //Set the value of series
                string stockValueFormula = null;
                List<double> stockValueList = null;
                // Value set j may exist as a formula, a cached list, or both. A non-empty formula
                // gives a reference carrying the list as its cache, even when the list is null. A
                // list alone gives a literal. When neither exists, val is left unset.
                currentSeriesCache.StockValueList.TryGetValue(j, out stockValueList);

                if (currentSeriesCache.StockValueFormula.TryGetValue(j, out stockValueFormula) && !string.IsNullOrEmpty(stockValueFormula))
                {
                    stockLineSer.val = CreateNumReference(stockValueFormula, stockValueList, currentSeriesCache.NumberFormat);
                }
                else if (stockValueList != null)
                {
                    stockLineSer.val = CreateNumLiteral(stockValueList, currentSeriesCache.NumberFormat);
                }

                //Set the style of series
                stockLineSer.spPr = new EntityClassLibrary.DrawingML.CT_ShapeProperties();
                // Every stock series gets the same fixed-width, no-fill line, so the connecting
                // lines are hidden. The high-low lines, up-down bars and markers carry the
                // display.
                stockLineSer.spPr = CreateStockLineProperties();

                //Set the pattern of series
                if (currentSeriesCache.SeriesType == SeriesType.HLCStock && j == 2)
                {
                    // In an HLC stock chart, the third value set (j == 2) gets a short-bar marker
                    // of size 3. Every other series gets an explicit no-marker.
                    stockLineSer.marker = CreateMarker(MarkerType.ShortBar, 3);
                }
                else
                {
                    stockLineSer.marker = CreateMarker(MarkerType.None, 0);
                }
                EntityClassLibrary.DrawingML.CT_ErrBars errbar = null;
                // Error bars are looked up per value set, so each series made from one cache can
                // carry its own.
                if (currentSeriesCache.StockErrorBars.TryGetValue(j, out errbar))
                {
                    stockLineSer.errBars = errbar;
                }

                stockLineSer.dLbls = CreateDataLabelList(
                   currentSeriesCache.ShowCatogryNameOnLabels,
                   currentSeriesCache.ShowSeriesNameOnLabels,
                   currentSeriesCache.ShowValuesOnLabels,
                   currentSeriesCache.LabelSeparator,
                   currentSeriesCache.SeriesType,
                   currentSeriesCache.LabelTextDirection,
                   currentSeriesCache.LabelTextRotationAngle,
                   currentSeriesCache.LabelNumberFormat,
                   currentSeriesCache.ShowPercentageOnLabels);

                stockLineSerList.Add(stockLineSer);
            }
            stockChart.ser = stockLineSerList.ToArray();

            //Set the high low lines
            stockChart.hiLowLines = CreateHiLowLines(currentSeriesCache.HighBorderLine);

            // High-low lines are always written, and styled only when HighBorderLine is set.
            // Up-down bars are added only for OHLCStock and VOHLCStock, using the cache's own
            // GapWidth rather than the axis-id argument.
            if (currentSeriesCache.SeriesType == SeriesType.OHLCStock || currentSeriesCache.SeriesType == SeriesType.VOHLCStock)
            {
                stockChart.upDownBars = CreateUpDownBars(currentSeriesCache.UpBarInfo, currentSeriesCache.DownBarInfo, currentSeriesCache.GapWidth);
            }
        }
    }

    /// <summary>
    /// Builds the shared line format for stock series: a width given in EMUs, with wSpecified set
    /// so the serializer writes the width attribute, and a no-fill line.
    /// </summary>
    static EntityClassLibrary.DrawingML.CT_ShapeProperties CreateStockLineProperties()
    {
        EntityClassLibrary.DrawingML.CT_ShapeProperties spPr = new EntityClassLibrary.DrawingML.CT_ShapeProperties();
        spPr.ln = new EntityClassLibrary.DrawingML.CT_LineProperties();
        spPr.ln.w = 28575;
        spPr.ln.wSpecified = true;
        spPr.ln.noFill = new EntityClassLibrary.DrawingML.CT_NoFillProperties();
        return spPr;
    }

    /// <summary>
    /// Builds up-down bars with the given gap width and both an up and a down bar element. Each bar
    /// gets shape properties only when its DropBarInfo carries a format, so a missing info still
    /// yields an empty bar element.
    /// </summary>
    static EntityClassLibrary.DrawingML.CT_UpDownBars CreateUpDownBars(DropBarInfo upBarInfo, DropBarInfo downBarInfo, float gapWidth)
    {
        EntityClassLibrary.DrawingML.CT_UpDownBars result = new EntityClassLibrary.DrawingML.CT_UpDownBars();
        result.gapWidth = new EntityClassLibrary.DrawingML.CT_GapAmount();
        SetGapWidth(result.gapWidth, gapWidth);

        result.upBars = new EntityClassLibrary.DrawingML.CT_UpDownBar();
        FillUpDownBar(result.upBars, upBarInfo);

        result.downBars = new EntityClassLibrary.DrawingML.CT_UpDownBar();
        FillUpDownBar(result.downBars, downBarInfo);

        return result;
    }

    static void FillUpDownBar(EntityClassLibrary.DrawingML.CT_UpDownBar upDB, DropBarInfo dropBarInfo)
    {
        if (dropBarInfo != null && dropBarInfo.DropBarFormat != null)
        {
            upDB.spPr = new EntityClassLibrary.DrawingML.CT_ShapeProperties();
            ApplyPatternFormat(upDB.spPr, dropBarInfo.DropBarFormat);
        }
    }

    /// <summary>
    /// Always returns a high-low lines element. Shape properties are added only when a border is
    /// given, so a null border leaves spPr unset.
    /// </summary>
    static EntityClassLibrary.DrawingML.CT_ChartLines CreateHiLowLines(BorderLine borderLine)
    {
        EntityClassLibrary.DrawingML.CT_ChartLines result = new EntityClassLibrary.DrawingML.CT_ChartLines();
        if (borderLine != null)
        {
            result.spPr = new EntityClassLibrary.DrawingML.CT_ShapeProperties();
            ApplyBorderLine(result.spPr, borderLine);
        }
        return result;
    }

    /// <summary>
    /// Builds a line series with the same steps as the other series builders, with two differences:
    /// a category formula becomes a plain reference with no cached values, and a line element is
    /// always attempted.
    /// </summary>
    static EntityClassLibrary.DrawingML.CT_LineSer CreateLineSeries2(SeriesCache seriesCache)
    {
        if (seriesCache == null)
        {
            return null;
        }
        EntityClassLibrary.DrawingML.CT_LineSer result = new EntityClassLibrary.DrawingML.CT_LineSer();

        //Set the order
        result.idx = CreateUnsignedInt(seriesCache.SeriesIndex);
        result.order = CreateUnsignedInt(seriesCache.SeriesIndex);

        //Set the text value of the series
        if (!string.IsNullOrEmpty(seriesCache.SeriesName) || !string.IsNullOrEmpty(seriesCache.SeriesNameFormula))
        {
            result.tx = CreateSeriesText(seriesCache.SeriesName, seriesCache.SeriesNameFormula);
        }

        //Set the category value of the series
        if (!string.IsNullOrEmpty(seriesCache.CategotyFormula))
        {
            result.cat = CreateCategoryReference(seriesCache.CategotyFormula);
        }
        else
        {
            result.cat = CreateStringSource(seriesCache.CategoryValueList);
        }

        //Set the value of the series
        if (!string.IsNullOrEmpty(seriesCache.ValueFormula))
        {
            result.val = CreateNumReference(seriesCache.ValueFormula, seriesCache.ValueList, seriesCache.NumberFormat);
        }
        else
        {
            result.val = CreateNumLiteral(seriesCache.ValueList, seriesCache.NumberFormat);
        }

        //Set the pattern of the series
        result.spPr = new EntityClassLibrary.DrawingML.CT_ShapeProperties();
        ApplyBorderLine(result.spPr, seriesCache.SeriesPattern.Border);
        // If applying the pattern's border left ln null, a fallback BorderLine with Color.Empty
        // and width 2.25 is applied instead.
        if (result.spPr.ln == null)
        {
            ApplyBorderLine(result.spPr, new BorderLine(Color.Empty, 2.25F));
        }

        result.dLbls = CreateDataLabelList(
           seriesCache.ShowCatogryNameOnLabels,
           seriesCache.ShowSeriesNameOnLabels,
           seriesCache.ShowValuesOnLabels,
           seriesCache.LabelSeparator,
           seriesCache.SeriesType,
           seriesCache.LabelTextDirection,
           seriesCache.LabelTextRotationAngle,
           seriesCache.LabelNumberFormat,
           seriesCache.ShowPercentageOnLabels);

        if (seriesCache.DataPointPattern != null)
        {
            result.dPt = CreateDataPoints(seriesCache.DataPointPattern);
        }
        return result;
    }

    #endregion

    #region Surface3DChart

    /// <summary>
    /// Creates a 3D surface chart element. Only SurfaceWireFrame sets wireframe to true; other
    /// types leave it unset. The chart then gets three axis ids and its series, and is appended to
    /// plotAreaList.
    /// </summary>
    static void AddSurfaceChart(
        bool has3DEffect,
        int gapWidth,
        SeriesType type,
        List<object> plotAreaList,
        List<SeriesCache> seriesCacheList)
    {
        //Add surface chart part of the plot area
        EntityClassLibrary.DrawingML.CT_Surface3DChart surface3DChart = new EntityClassLibrary.DrawingML.CT_Surface3DChart();

        //Set the wireframe of surface3D chart
        if (type == SeriesType.SurfaceWireFrame)
        {
            surface3DChart.wireframe = new EntityClassLibrary.DrawingML.CT_Boolean();
            surface3DChart.wireframe.val = true;
        }

        surface3DChart.axId = CreateSurfaceAxisIds(gapWidth);
        FillSurfaceChart(surface3DChart, seriesCacheList);

        //Add the surface3DChart in the plot area
        plotAreaList.Add(surface3DChart);
    }

    /// <summary>
    /// A 3D surface chart element references three axes, so this returns three ids. Each id is the
    /// base idx plus one of the PrimaryShapeId, SecondaryShapeId and ChartIdOffset constants, and
    /// the uint cast is applied after the addition.
    /// </summary>
    private static EntityClassLibrary.DrawingML.CT_UnsignedInt[] CreateSurfaceAxisIds(int idx)
    {
        List<EntityClassLibrary.DrawingML.CT_UnsignedInt> result = new List<EntityClassLibrary.DrawingML.CT_UnsignedInt>();
        EntityClassLibrary.DrawingML.CT_UnsignedInt val = new EntityClassLibrary.DrawingML.CT_UnsignedInt();
        val.val = (uint)(idx + PrimaryShapeId);
        result.Add(val);

        EntityClassLibrary.DrawingML.CT_UnsignedInt val1 = new EntityClassLibrary.DrawingML.CT_UnsignedInt();
        val1.val = (uint)(idx + SecondaryShapeId);
        result.Add(val1);

        EntityClassLibrary.DrawingML.CT_UnsignedInt val2 = new EntityClassLibrary.DrawingML.CT_UnsignedInt();
        val2.val = (uint)(idx + ChartIdOffset);
        result.Add(val2);
        return result.ToArray();
    }


    /// <summary>
    /// Converts each non-null cache into a surface series, in list order. A null list leaves ser
    /// untouched, and an empty list gives an empty array. No chart-wide value is taken from the
    /// caches.
    /// </summary>
    static void FillSurfaceChart(EntityClassLibrary.DrawingML.CT_Surface3DChart surface3DChart, List<SeriesCache> seriesCacheList)
    {
        if (seriesCacheList != null)
        {
            List<EntityClassLibrary.DrawingML.CT_SurfaceSer> surface3DSeriesList = new List<EntityClassLibrary.DrawingML.CT_SurfaceSer>();
            foreach (var seriesCache in seriesCacheList)
            {
                if (seriesCache != null)
                {
                    var currentSurface3DSeries = CreateSurfaceSeries(seriesCache);
                    if (currentSurface3DSeries != null)
                    {
                        surface3DSeriesList.Add(currentSurface3DSeries);
                    }
                }
            }
            surface3DChart.ser = surface3DSeriesList.ToArray();
        }
    }

    static EntityClassLibrary.DrawingML.CT_SurfaceSer CreateSurfaceSeries(SeriesCache seriesCache)
    {
        if (seriesCache == null)
        {
            return null;
        }

        EntityClassLibrary.DrawingML.CT_SurfaceSer result = new EntityClassLibrary.DrawingML.CT_SurfaceSer();
        //Set the order
        result.idx = CreateUnsignedInt(seriesCache.SeriesIndex);
        result.order = CreateUnsignedInt(seriesCache.SeriesIndex);

        //Set the text value of the series
        if (!string.IsNullOrEmpty(seriesCache.SeriesName) || !string.IsNullOrEmpty(seriesCache.SeriesNameFormula))
        {
            result.tx = CreateSeriesText(seriesCache.SeriesName, seriesCache.SeriesNameFormula);
        }

        //Set the category value of the series
        if (!string.IsNullOrEmpty(seriesCache.CategotyFormula))
        {
            result.cat = CreateCategoryFormulaSource(seriesCache.CategotyFormula, seriesCache.CategoryValueList);
        }
        else
        {
            result.cat = CreateStringSource(seriesCache.CategoryValueList);
        }

        //Set the y endvalue of series
        if (!string.IsNullOrEmpty(seriesCache.ValueFormula))
        {
            result.val = CreateNumReference(seriesCache.ValueFormula, seriesCache.ValueList, seriesCache.NumberFormat);
        }
        else
        {
            result.val = CreateNumLiteral(seriesCache.ValueList, seriesCache.NumberFormat);
        }

        //Set the pattern of series
        result.spPr = new EntityClassLibrary.DrawingML.CT_ShapeProperties();
        // The Surface type gets the full pattern. Every other type, such as SurfaceWireFrame, gets
        // no fill and at most the pattern's border.
        if (seriesCache.SeriesType == SeriesType.Surface)
        {
            ApplyPatternFormat(result.spPr, seriesCache.SeriesPattern);
        }
        else
        {

            result.spPr.noFill = new EntityClassLibrary.DrawingML.CT_NoFillProperties();
            if (seriesCache.SeriesPattern != null && seriesCache.SeriesPattern.Border != null)
            {
                ApplyBorderLine(result.spPr, seriesCache.SeriesPattern.Border);
            }
        }
        return result;
    }

    #endregion

    #region Bubble Chart

    /// <summary>
    /// Creates a bubble chart element with two axis ids built from gapWidth, fills it, and appends
    /// it to plotAreaList. has3DEffect is passed on to each series builder.
    /// </summary>
    static void AddBubbleChart(
        bool has3DEffect,
        int gapWidth,
        List<object> plotAreaList,
        List<SeriesCache> seriesCacheList)
    {
        //Add bubble chart part of the plot area
        EntityClassLibrary.DrawingML.CT_BubbleChart bubbleChart = new EntityClassLibrary.DrawingML.CT_BubbleChart();

        //Set the index
        bubbleChart.axId = CreateTwoAxisIds(gapWidth);

        FillBubbleChart(bubbleChart, seriesCacheList, has3DEffect);

        //Add the bubble chart in the plot area
        plotAreaList.Add(bubbleChart);
    }

    /// <summary>
    /// Fills the series and the chart-wide bubble settings. varyColors is overwritten by every
    /// non-null cache, whatever the product, so the last one decides. showNegBubbles,
    /// sizeRepresents and the scale come from the cache with the lowest SeriesIndex, and ties go to
    /// the later cache.
    /// </summary>
    static void FillBubbleChart(EntityClassLibrary.DrawingML.CT_BubbleChart bubbleChart, List<SeriesCache> seriesCacheList, bool has3DEffect)
    {
        if (seriesCacheList != null && seriesCacheList.Count > 0)
        {
            List<EntityClassLibrary.DrawingML.CT_BubbleSer> bubbleSeriesList = new List<EntityClassLibrary.DrawingML.CT_BubbleSer>();

            bool showNegBubble = false;
            bool sizeRepresentArea = false;

            // A negative value selects the scale of 100 below. This covers the starting -1 when no
            // non-null cache is seen, as well as a negative BubbleSize.
            float scaleWithPersent = -1;

            int sizeIndex = seriesCacheList[0].SeriesIndex;

            foreach (var seriesCache in seriesCacheList)
            {
                if (seriesCache != null)
                {
                    bubbleChart.varyColors = new EntityClassLibrary.DrawingML.CT_Boolean();
                    bubbleChart.varyColors.val = seriesCache.VaryColors;

                    if (seriesCache.SeriesIndex <= sizeIndex)
                    {
                        sizeIndex = seriesCache.SeriesIndex;
                        showNegBubble = seriesCache.SeriesPattern.FInvertNeg;
                        sizeRepresentArea = seriesCache.SeriesPattern.SizeRepresentArea;
                        scaleWithPersent = seriesCache.SeriesPattern.BubbleSize;
                    }

                    var currentBubbleSeries = CreateBubbleSeries(seriesCache, has3DEffect);
                    if (currentBubbleSeries != null)
                    {
                        bubbleSeriesList.Add(currentBubbleSeries);
                    }
                }
            }

            bubbleChart.ser = bubbleSeriesList.ToArray();
            bubbleChart.bubbleScale = new EntityClassLibrary.DrawingML.CT_BubbleScale();

            // BubbleSize is scaled by 400, capped at 300, and then truncated to uint. Example:
            // 0.25 gives 100, 0.5 gives 200, and 1.0 gives 400, which is capped to 300.
            if (scaleWithPersent >= 0)
            {
                bubbleChart.bubbleScale.val = (uint)Math.Min(300.0, scaleWithPersent * 400.0);
            }
            else
            {
                bubbleChart.bubbleScale.val = 100;
            }

            // showNegBubbles is written only when true; otherwise the element is omitted.
            if (showNegBubble)
            {
                bubbleChart.showNegBubbles = new EntityClassLibrary.DrawingML.CT_Boolean();
                bubbleChart.showNegBubbles.val = true;
            }

            // sizeRepresents is always written: area when the chosen cache's SizeRepresentArea is
            // set, otherwise w, meaning width.
            bubbleChart.sizeRepresents = new EntityClassLibrary.DrawingML.CT_SizeRepresents();
            if (sizeRepresentArea)
            {
                bubbleChart.sizeRepresents.val = EntityClassLibrary.DrawingML.ST_SizeRepresents.area;
            }
            else
            {
                bubbleChart.sizeRepresents.val = EntityClassLibrary.DrawingML.ST_SizeRepresents.w;
            }
        }
    }

    /// <summary>
    /// Builds one bubble series. X values are always numeric: from CategotyFormula with
    /// CategoryDoubleList cached, or from CategoryDoubleList alone, never from string categories as
    /// scatter allows. Y values and bubble sizes each follow the formula-or-literal rule and share
    /// the cache's NumberFormat.
    /// </summary>
    static EntityClassLibrary.DrawingML.CT_BubbleSer CreateBubbleSeries(SeriesCache seriesCache, bool has3DEffect)
    {
        if (seriesCache == null)
        {
            return null;
        }

        EntityClassLibrary.DrawingML.CT_BubbleSer result = new EntityClassLibrary.DrawingML.CT_BubbleSer();
        //Set the order
        result.idx = CreateUnsignedInt(seriesCache.SeriesIndex);
        result.order = CreateUnsignedInt(seriesCache.SeriesIndex);

        //Set the text value of the series
        if (!string.IsNullOrEmpty(seriesCache.SeriesName) || !string.IsNullOrEmpty(seriesCache.SeriesNameFormula))
        {
            result.tx = CreateSeriesText(seriesCache.SeriesName, seriesCache.SeriesNameFormula);
        }

        //Set the x endvalue of series
        if (!string.IsNullOrEmpty(seriesCache.CategotyFormula))
        {
            result.xVal = CreateNumericSourceRef(seriesCache.CategotyFormula, seriesCache.CategoryDoubleList, string.Empty);
        }
        else
        {
            result.xVal = CreateNumericSource(seriesCache.CategoryDoubleList, string.Empty);
        }

        //Set the y endvalue of series
        if (!string.IsNullOrEmpty(seriesCache.ValueFormula))
        {
            result.yVal = CreateNumReference(seriesCache.ValueFormula, seriesCache.ValueList, seriesCache.NumberFormat);
        }
        else
        {
            result.yVal = CreateNumLiteral(seriesCache.ValueList, seriesCache.NumberFormat);
        }

        //Set the bubble size of series
        if (!string.IsNullOrEmpty(seriesCache.BubbleFormula))
        {
            result.bubbleSize = CreateNumReference(seriesCache.BubbleFormula, seriesCache.BubbleList, seriesCache.NumberFormat);
        }
        else
        {
            result.bubbleSize = CreateNumLiteral(seriesCache.BubbleList, seriesCache.NumberFormat);
        }
        //Set the pattern of series
        result.spPr = new EntityClassLibrary.DrawingML.CT_ShapeProperties();
        // The full series pattern is always applied. Scatter, by contrast, applies it only when a
        // border or fill is present.
        ApplyPatternFormat(result.spPr, seriesCache.SeriesPattern);

        //Set the label text of the series
        if (seriesCache.ShowCatogryNameOnLabels || seriesCache.ShowSeriesNameOnLabels || seriesCache.ShowValuesOnLabels)
        {
            // Labels are built only when category, series name or value labels are on.
            // ShowBubbleSize is passed to BuildDataLabels but does not by itself cause labels, and
            // the percentage flag is not passed.
            result.dLbls = BuildDataLabels(
               seriesCache.ShowCatogryNameOnLabels,
               seriesCache.ShowSeriesNameOnLabels,
               seriesCache.ShowValuesOnLabels,
               seriesCache.ShowBubbleSize,
               seriesCache.LabelSeparator,
               seriesCache.LabelTextDirection,
               seriesCache.LabelTextRotationAngle,
               seriesCache.LabelNumberFormat);
        }

        //Set the datapoint
        if (seriesCache.DataPointPattern != null && seriesCache.DataPointPattern.Count > 0)
        {
            result.dPt = CreateDataPoints(seriesCache.DataPointPattern);
        }

        if (seriesCache.ErrorBars != null && seriesCache.ErrorBars.Length > 0)
        {
            result.errBars = seriesCache.ErrorBars;
        }
        return result;
    }

    #endregion
}
