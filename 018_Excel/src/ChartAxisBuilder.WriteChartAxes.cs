/*
 * Turns the chart writer's axis models and titles into DrawingML axis elements, and builds numeric
 * data caches for chart series. AddAxisPairs is the shared first step. It asks the writer for
 * category and value axis models and titles for each axis group, adjusts crossing values or
 * locations, and fills a dictionary of group pairs. CreateChartParts walks those pairs to emit
 * classic CT_CatAx, CT_DateAx and CT_ValAx elements through CreateAxisElement and BuildValueAxis,
 * while WriteChartAxes walks them to emit DrawingEx CT_Axis elements through CreatePrimaryAxis and
 * CreateSecondaryAxis. Several methods branch on the static supportedProduct reporting SpreadWin,
 * which makes them pass the paired axis and the plot area's showAll flag down to the fill helpers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using EntityClassLibrary = FarPoint.Excel.EntityClassLibrary;


/// <summary>
/// Excel chart axis writer
/// </summary>
internal partial class ChartAxisBuilder
{
    #region CellRange
    #region double
    /// <summary>
    /// Wraps the values in a data source that has an inline cache and no formula. A null or empty
    /// list gives null, so the caller can leave the element out.
    /// </summary>
    private static CT_NumDataSource CreateNumLiteral(List<double> values, string formatCode)
    {
        CT_NumDataSource ds = null;
        if (values != null && values.Count > 0)
        {
            ds = new CT_NumDataSource();
            ds.Item = CreateNumCache(values, formatCode);
        }
        return ds;
    }

    /// <summary>
    /// Builds a data source backed by a formula. The formula is required, since null or empty gives
    /// null, while the cached values are optional and are attached only when the list has at least
    /// one entry.
    /// </summary>
    private static CT_NumDataSource CreateNumReference(string formula, List<double> values, string formatCode)
    {
        CT_NumDataSource ds = null;
        if (!string.IsNullOrEmpty(formula))
        {
            ds = new CT_NumDataSource();
            CT_NumRef numRef = new CT_NumRef();
            numRef.f = formula;
            if (values != null && values.Count > 0)
            {
                numRef.numCache = CreateNumCache(values, formatCode);
            }
            ds.Item = numRef;
        }
        return ds;
    }

    /// <summary>
    /// Builds the cached point block. ptCount is the list length, formatCode falls back to
    /// "General" when none is given, and the points come from CreateNumPoints; a null or empty list
    /// returns null.
    /// </summary>
    private static CT_NumData CreateNumCache(List<double> values, string formatCode)
    {
        CT_NumData n = null;
        if (values != null && values.Count > 0)
        {
            n = new CT_NumData();
            n.ptCount = new CT_UnsignedInt();
            n.ptCount.val = (uint)values.Count;
            if (string.IsNullOrEmpty(formatCode))
            {
                n.formatCode = "General";
            }
            else
            {
                n.formatCode = formatCode;
            }
            n.pt = CreateNumPoints(values);
        }
        return n;
    }

    /// <summary>
    /// Emits one point per entry, with idx equal to the entry's list position, so indexes run
    /// 0..Count-1 without gaps. NaN entries become the text "#N/A" instead of a number, and a null
    /// list yields an empty array.
    /// </summary>
    private static CT_NumVal[] CreateNumPoints(List<double> values)
    {
        List<CT_NumVal> vals = new List<CT_NumVal>();
        for (int i = 0; values != null && i < values.Count; i++)
        {
            CT_NumVal v = new CT_NumVal();
            v.idx = (uint)i;
            if (!double.IsNaN(values[i]))
            {
                // Invariant culture keeps '.' as the decimal separator, so 1.5 is written "1.5"
                // even where the current culture would write "1,5".
                v.v = values[i].ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
            else
            {
                v.v = "#N/A";

            }
            vals.Add(v);
        }
        return vals.ToArray();
    }
    #endregion
    #endregion

    #region Axis
    /// <summary>
    /// Builds DrawingEx CT_Axis elements and appends them to the caller's axSet. The y axis ids
    /// come from GetAxisIds, so paired Pareto and histogram series get distinct ids, and radar
    /// grouping is always off here. Returns without touching axSet when writer is null.
    /// </summary>
    private static void WriteChartAxes(JalneFenChartWriter writer, List<EntityClassLibrary.DrawingEx.CT_Axis> axSet, short sheetIndex, int plotAreaIndex, SeriesType seriesType, List<SeriesCache> XYAxisSeries, List<SeriesCache> XYAxisSeries1)
    {
        if (writer == null)
        {
            return;
        }

        bool showSecondAxis = false;
        // The writer's answer decides whether AddAxisPairs builds a second axis group.
        writer.ExcelGetShowSecondAxis(sheetIndex, plotAreaIndex, out showSecondAxis);

        // Each entry pairs two one-entry dictionaries: the key holds the BuildValueAxisModel
        // result with its title, and the value holds the BuildCategoryAxisModel result with its
        // title, as filled by AddAxisPairs.
        Dictionary<Dictionary<AxisBase, CellTextFormat>, Dictionary<AxisBase, CellTextFormat>> dicGroupAxis = new Dictionary<Dictionary<AxisBase, CellTextFormat>, Dictionary<AxisBase, CellTextFormat>>();

        List<int> yaxisids = GetAxisIds(XYAxisSeries);
        AddAxisPairs(writer, sheetIndex, plotAreaIndex, dicGroupAxis, seriesType, showSecondAxis, false, XYAxisSeries, XYAxisSeries1, yaxisids);

        //primary x, primary y

        int index = 0;
        // Despite the variable names, groupAxisX receives the dictionary built from
        // BuildValueAxisModel and groupAxisY the one built from BuildCategoryAxisModel.
        foreach (KeyValuePair<Dictionary<AxisBase, CellTextFormat>, Dictionary<AxisBase, CellTextFormat>> pair in dicGroupAxis)
        {
            Dictionary<AxisBase, CellTextFormat> groupAxisX = pair.Key;
            Dictionary<AxisBase, CellTextFormat> groupAxisY = pair.Value;

            // CreatePrimaryAxis reads only the category-model dictionary. Its element is kept only
            // for the first pair enumerated (index 0), so later groups add only a secondary
            // element.
            object primaryX = CreatePrimaryAxis(writer, groupAxisY, groupAxisX, XYAxisSeries);
            if (primaryX != null && index == 0)
            {
                axSet.Add(primaryX as EntityClassLibrary.DrawingEx.CT_Axis);
            }

            //the secondary x and y axis
            object secondary = CreateSecondaryAxis(writer, groupAxisY, groupAxisX, XYAxisSeries);
            // The id preset inside CreateSecondaryAxis is raised by one here. For example, a
            // ValueAxisSettings model gets id 0 there and is written as 1, and a
            // CategoryAxisSettings model with Index 1 is written as 2.
            if (secondary != null)
            {
                (secondary as EntityClassLibrary.DrawingEx.CT_Axis).id = (secondary as EntityClassLibrary.DrawingEx.CT_Axis).id + 1;
                axSet.Add(secondary as EntityClassLibrary.DrawingEx.CT_Axis);
            }
            index++;
        }
    }

    /// <summary>
    /// Returns the two value-axis ids for the primary and secondary groups, {0, 1} by default. Only
    /// when the first series is Pareto or Histogram are they taken from the YAxisID of up to the
    /// first two series. With one series, ids[1] stays 1 unless ids[0] is also 1. The list must not
    /// be null because Count is read directly.
    /// </summary>
    private static List<int> GetAxisIds(List<SeriesCache> XYAxisSeries)
    {
        List<int> ids = new List<int> { 0, 1 };

        if (XYAxisSeries.Count > 0)
        {
            if (XYAxisSeries[0].SeriesType == SeriesType.Pareto || XYAxisSeries[0].SeriesType == SeriesType.Histogram)
            {
                for (int i = 0; i < 2; i++)
                {
                    if (i < XYAxisSeries.Count)
                    {
                        ids[i] = XYAxisSeries[i].YAxisID;
                    }
                }

                //for pareto and histogram, there are two series, but they map to the same yaxis, so remap
                if (ids[0] == ids[1])
                {
                    // ++ids[1] already stores the incremented value, so ids[1] ends one above
                    // ids[0]: both 0 gives {0, 1}, and both 2 gives {2, 3}.
                    ids[1] = ++ids[1];
                }
            }
        }

        return ids;
    }

    /// <summary>
    /// Builds a fallback pair without any writer. It returns a CT_CatAx with id CreateAxisId(0,
    /// false) followed by a CT_ValAx with id CreateAxisId(0, true), in that order.
    /// </summary>
    private static object[] CreateDefaultAxes()
    {
        List<object> axSet = new List<object>();

        EntityClassLibrary.DrawingML.CT_CatAx catAxis = new EntityClassLibrary.DrawingML.CT_CatAx();
        catAxis.axId = CreateAxisId(0, false);

        ValueAxisSettings axis = new ValueAxisSettings();
        // With IsInverted set, ApplyCategoryAxisSkips never takes its CrossesAt branch.
        // tickLblSkip is therefore written only if the fresh settings have IsAutoMinor off and
        // Origin of at least 1.
        axis.IsInverted = true;

        bool IsSpreadWin = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        if (IsSpreadWin)
        {
            // On SpreadWin the same settings object is also passed as the paired axis, with
            // showAll true; on other products no pair is passed.
            FillAxis(catAxis, axis, axis, true);
        }
        else
        {
            FillAxis(catAxis, axis, null, false);
        }

        ApplyCategoryAxisSkips(catAxis, axis);

        //default tick label position
        catAxis.tickLblPos = new EntityClassLibrary.DrawingML.CT_TickLblPos();
        catAxis.tickLblPos.val = EntityClassLibrary.DrawingML.ST_TickLblPos.nextTo;

        //default y axis
        EntityClassLibrary.DrawingML.CT_ValAx valAxis = new EntityClassLibrary.DrawingML.CT_ValAx();
        valAxis.axId = CreateAxisId(0, true);
        // An empty majorGridlines element is enough to give the default value axis major
        // gridlines.
        valAxis.majorGridlines = new EntityClassLibrary.DrawingML.CT_ChartLines();

        if (IsSpreadWin)
        {
            // The value axis is configured from a fresh CategoryAxisSettings; on SpreadWin the
            // category settings object is reused as the pair.
            ConfigureValueAxis(valAxis, new CategoryAxisSettings(), AxisType.ValueAxis, true, axis, true);
        }
        else
        {
            ConfigureValueAxis(valAxis, new CategoryAxisSettings(), AxisType.ValueAxis, true, null, false);
        }

        axSet.Add(catAxis);
        axSet.Add(valAxis);

        return axSet.ToArray();
    }

    /// <summary>
    /// Produces classic DrawingML axis elements for every group from AddAxisPairs. For each pair it
    /// adds the CreateAxisElement result, then the BuildValueAxis result, and, after the first pair
    /// only, the series axis. Unlike WriteChartAxes, the y axis ids are fixed at {0, 1}, so Pareto
    /// and histogram series are not remapped. Returns null when writer is null.
    /// </summary>
    private static object[] CreateChartParts(JalneFenChartWriter writer, short sheetIndex, int plotAreaIndex, bool hasSeriesAxis, SeriesType seriesType, bool hasSecondAxis, bool forRadarSeries, List<SeriesCache> XYAxisSeries, List<SeriesCache> XYAxisSeries1)
    {
        bool IsSpreadWin = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        if (writer == null)
        {
            return null;
        }
        List<object> axSet = new List<object>();

        //get x axis
        Dictionary<Dictionary<AxisBase, CellTextFormat>, Dictionary<AxisBase, CellTextFormat>> dicGroupAxis = new Dictionary<Dictionary<AxisBase, CellTextFormat>, Dictionary<AxisBase, CellTextFormat>>();
        List<int> yaxisids = new List<int> { 0, 1 };
        AddAxisPairs(writer, sheetIndex, plotAreaIndex, dicGroupAxis, seriesType, hasSecondAxis, forRadarSeries, XYAxisSeries, XYAxisSeries1, yaxisids);

        //get plot area info
        bool showAll = true;
        bool hasPlotArea = false;
        // Only JalneFenChartWriter5 writers report showAll. Other writers keep showAll true, which
        // also selects the paths in CreateAxisElement that do not swap titles.
        if (writer is JalneFenChartWriter5)
        {
            ((JalneFenChartWriter5)writer).ExcelGetPlotAreaInfo(sheetIndex, plotAreaIndex, out hasPlotArea, out showAll);
        }
        // Makes sure at most one series axis is added, placed right after the first group's axes.
        bool firstPair = true;

        foreach (KeyValuePair<Dictionary<AxisBase, CellTextFormat>, Dictionary<AxisBase, CellTextFormat>> pair in dicGroupAxis)
        {
            Dictionary<AxisBase, CellTextFormat> groupAxisX = pair.Key;
            Dictionary<AxisBase, CellTextFormat> groupAxisY = pair.Value;

            bool showDefaultAxis;
            //the primary x and y axis
            object primaryX = null;
            if (IsSpreadWin)
            {
                // On SpreadWin the pair's other dictionary and showAll are forwarded, so the fill
                // and title logic can consult the paired axis.
                primaryX = CreateAxisElement(writer, groupAxisY, out showDefaultAxis, groupAxisX, showAll);
            }
            else
            {
                primaryX = CreateAxisElement(writer, groupAxisY, out showDefaultAxis, null, false);
            }

            if (primaryX != null)
            {
                axSet.Add(primaryX);
            }

            //the secondary x and y axis
            object secondaryX = null;
            if (IsSpreadWin)
            {
                // showDefaultAxis is an output of CreateAxisElement and is consumed here, so the
                // two calls must stay in this order.
                secondaryX = BuildValueAxis(writer as JalneFenChart, groupAxisX, showDefaultAxis, groupAxisY, showAll);
            }
            else
            {
                secondaryX = BuildValueAxis(writer as JalneFenChart, groupAxisX, showDefaultAxis, null, false);
            }

            if (secondaryX != null)
            {
                axSet.Add(secondaryX);
            }

            if (hasSeriesAxis && firstPair)
            {
                firstPair = false;
                // The series axis is built from sheet and plot area settings, not from the group
                // dictionaries.
                object area = BuildSeriesAxis(writer, sheetIndex, plotAreaIndex, seriesType);
                if (area != null)
                {
                    axSet.Add(area);
                }
            }
        }

        return axSet.ToArray();
    }
    /// <summary>
    /// Finds the smallest category value of the first series and shifts it by a number of days
    /// </summary>
    /// <param name="seriesCache">Series cache</param>
    /// <param name="days">Days to be added to the minimum value</param>
    /// <param name="ConvertedMinValue">Minimum value after adding the days</param>
    /// <param name="isMinValueless">Whether a minimum value was available</param>
    /// <param name="MinDefaultValue">Minimum value to start with; double.MaxValue when there is none</param>
    private static void ConvertCategoryDates(List<SeriesCache> seriesCache, double days, out double ConvertedMinValue, out bool isMinValueless, double MinDefaultValue)
    {
        int seriesCount = seriesCache.Count;
        ConvertedMinValue = 1; //needs to be returned
        isMinValueless = false;
        // A preset below double.MaxValue counts as an existing minimum. In that case the category
        // scan is skipped and the preset itself is shifted.
        if (MinDefaultValue < double.MaxValue)
        {
            isMinValueless = true;
        }
        if (seriesCount > 0 && !isMinValueless)
        {
            // Only the first series' category strings are scanned.
            var series = seriesCache[0];
            List<string> xValues = series.CategoryValueList;
            int xCount = xValues.Count;
            DateTimeConverter converter = new DateTimeConverter();
            for (int tempPointIndex = 0; tempPointIndex < xCount; tempPointIndex++)
            {
                object tempValue = null;
                // val starts at the running minimum, so a point that yields no usable value can
                // never lower it.
                double val = MinDefaultValue;
                // DateTime type conversion 
                bool continueLoop = true;
                try
                {
                    tempValue = converter.ConvertFromInvariantString(xValues[tempPointIndex]);
                }
                catch
                {
                    try
                    {
                        val = Convert.ToDouble(xValues[tempPointIndex]);
                    }
                    catch
                    {
                        continueLoop = false;
                    }
                }
                finally
                {
                    // Bookkeeping for the success paths. A parsed date becomes its OLE Automation
                    // day number, and a converter result that is not a DateTime leaves val
                    // unchanged, so the minimum stays as it was.
                    if (continueLoop)
                    {
                        if (tempValue is DateTime)
                        {
                            DateTime temp = (DateTime)tempValue;
                            val = temp.ToOADate();
                        }

                        // storing min value
                        if (val < MinDefaultValue)
                        {
                            MinDefaultValue = val;
                            isMinValueless = true;
                        }
                    }
                }
            }
        }
        // With no usable value the base becomes day 1.0, so isMinValueless is true on every return
        // path.
        if (!isMinValueless)
        {
            MinDefaultValue = 1.0;
            isMinValueless = true;
        }
        // The shift is days - 1, so days = 1 keeps the minimum. For example, a minimum of 45000
        // with days 3 gives 45002, and no data with days 1 gives 1.0. DateTime.FromOADate throws
        // ArgumentException for a base outside the OLE Automation range.
        DateTime result = DateTime.FromOADate(MinDefaultValue);
        result = result.AddDays(days - 1);
        ConvertedMinValue = result.ToOADate();
    }

    /// <summary>
    /// Fills dic with axis groups. Group 0 is always added when either of its models exists. After
    /// it comes either group 1, when hasSecondAxis is set and the series type is not Surface, or a
    /// radar group, when forRadarSeries is set. Every key holds a value-axis model with its title
    /// and every value holds a category-axis model with its title; models are adjusted in place
    /// before being stored.
    /// </summary>
    private static void AddAxisPairs(JalneFenChartWriter writer, short sheetIndex, int plotAreaIndex, Dictionary<Dictionary<AxisBase, CellTextFormat>, Dictionary<AxisBase, CellTextFormat>> dic, SeriesType seriesType, bool hasSecondAxis, bool forRadarSeries, List<SeriesCache> XYAxisSeries, List<SeriesCache> XYAxisSeries1, List<int> yaxisIDs)
    {
        // Fewer than two ids falls back to {0, 1}, so yaxisIDs[1] can always be read below.
        if (yaxisIDs == null || yaxisIDs.Count < 2)
        {
            yaxisIDs = new List<int> { 0, 1 }; 
        }
        PlotAreaType plotAreaType = GetPrimaryPlotAreaType();
        // axisX is the category model for group 0; axisY is that axis's title, not an axis.
        AxisBase axisX = BuildCategoryAxisModel(writer, sheetIndex, plotAreaIndex, 0, plotAreaType, seriesType);
        CellTextFormat axisY = BuildAxisTitle(writer, sheetIndex, plotAreaIndex, AxisType.CategoryAxis, 0);
        int axisIndex = 0; //Index by which we determine the x axis
        if (axisX != null)
        {
            // Precision carries the group number. CreateAxisElement turns it into the axis id
            // through CreateAxisId, so groups 0 and 1 get different ids.
            axisX.Precision = axisIndex;
        }

        AxisBase axisY0 = BuildValueAxisModel(writer, sheetIndex, plotAreaIndex, yaxisIDs[0], plotAreaType);
        JalneFenChart chartWriter = writer as JalneFenChart;
     
        // A writer that is not an JalneFenChart is treated as supporting crossing axes.
        if (chartWriter == null || chartWriter.SupportCrossAxis())
        {
            // When crossing is supported and the category model is auto-min (the same test that
            // makes CreateAxisElement write a date axis), the value model's Spacing is replaced by
            // a crossing date. The old Spacing serves as the day offset. The base is the category
            // Maximum when IsAutoMajor is off, otherwise the smallest category of XYAxisSeries,
            // which must not be null.
            if (axisX != null && axisX.IsAutoMin && axisY0 != null && XYAxisSeries.Count > 0)
            {
                //for the datetime type             
                //set the crossing value from the minimum category
                bool hasMaxValue = false;
                double minValue = double.MaxValue;
                if (!axisX.IsAutoMajor)
                {
                    hasMaxValue = true;
                    minValue = axisX.Maximum;
                }
                double minValue0;
                ConvertCategoryDates(XYAxisSeries, axisY0.Spacing, out minValue0, out hasMaxValue, minValue);
                if (!hasMaxValue)
                {
                    minValue0 = 1;
                }
                axisY0.Spacing = minValue0;
            }
        }
        else
        {
            // Without crossing support the locations are toggled instead. A reversed category
            // model toggles the value model's location, and visible value labels toggle the
            // category model's location. Each toggle maps Custom to Auto, Auto to Custom, and any
            // other location to Auto.
            if (axisX != null && axisY0 != null)
            {
                if (axisX.IsReversed)
                {
                    if (axisY0.Location == AxisLocation.Custom)
                    {
                        axisY0.Location = AxisLocation.Auto;
                    }
                    else
                    {
                        axisY0.Location = axisY0.Location == AxisLocation.Auto ? AxisLocation.Custom : AxisLocation.Auto;
                    }
                }
                if (axisY0.IsLabelsVisible)
                {
                    if (axisX.Location == AxisLocation.Custom)
                    {
                        axisX.Location = AxisLocation.Auto;
                    }
                    else
                    {
                        axisX.Location = axisX.Location == AxisLocation.Auto ? AxisLocation.Custom : AxisLocation.Auto;
                    }
                }
            }
        }

        // The value-axis title is looked up by the chosen y axis id, not by the group number.
        CellTextFormat axisY1 = BuildAxisTitle(writer, sheetIndex, plotAreaIndex, AxisType.ValueAxis, yaxisIDs[0]);

        // Key and value are new dictionaries, so dic compares them by reference and never merges
        // two groups.
        if (axisX != null || axisY0 != null)
        {
            Dictionary<AxisBase, CellTextFormat> group0 = new Dictionary<AxisBase, CellTextFormat> { { axisX, axisY }, };
            Dictionary<AxisBase, CellTextFormat> group1 = new Dictionary<AxisBase, CellTextFormat> { { axisY0, axisY1 } };
            dic.Add(group1,group0);
        }

        if (hasSecondAxis && seriesType != SeriesType.Surface)
        {
            // Group number 1 feeds the secondary category model, its title and its Precision,
            // mirroring group 0.
            axisIndex = 1;   // For second axis group it is 1

            AxisBase axisX1 = BuildCategoryAxisModel(writer, sheetIndex, plotAreaIndex, axisIndex, plotAreaType, seriesType);
            CellTextFormat axisY2 = BuildAxisTitle(writer, sheetIndex, plotAreaIndex, AxisType.CategoryAxis, axisIndex);
            // X axis cross=0
            if (axisX1 != null)
            {
                axisX1.Precision = axisIndex;
            }

            AxisBase axisY3 = BuildValueAxisModel(writer, sheetIndex, plotAreaIndex,yaxisIDs[1], plotAreaType);
            // Same crossing-date or location logic as group 0, using XYAxisSeries1 and the second
            // y axis id.
            if (chartWriter == null || chartWriter.SupportCrossAxis())
            {
                if (axisX1 != null && axisX1.IsAutoMin && axisY3 != null && XYAxisSeries1.Count > 0)
                {
                    //for the datetime type             
                    //set the crossing value from the minimum category
                    bool hasMaxValue = false;
                    double minValue = double.MaxValue;
                    if (!axisX1.IsAutoMajor)
                    {
                        hasMaxValue = true;
                        minValue = axisX1.Maximum;
                    }
                    double minValue1;
                    ConvertCategoryDates(XYAxisSeries1, axisY3.Spacing, out minValue1, out hasMaxValue, minValue);
                    if (!hasMaxValue)
                    {
                        minValue1 = 1;
                    }
                    axisY3.Spacing = minValue1;
                }
            }
            else
            {
                if (axisX1 != null && axisY3 != null)
                {
                    if (axisX1.IsReversed)
                    {
                        if (axisY3.Location == AxisLocation.Custom)
                        {
                            axisY3.Location = AxisLocation.Auto;
                        }
                        else
                        {
                            axisY3.Location = axisY3.Location == AxisLocation.Auto ? AxisLocation.Custom : AxisLocation.Auto;
                        }
                    }
                    if (axisY3.IsLabelsVisible)
                    {
                        if (axisX1.Location == AxisLocation.Custom)
                        {
                            axisX1.Location = AxisLocation.Auto;
                        }
                        else
                        {
                            axisX1.Location = axisX1.Location == AxisLocation.Auto ? AxisLocation.Custom : AxisLocation.Auto;
                        }
                    }
                }
            }

            CellTextFormat axisY4 = BuildAxisTitle(writer, sheetIndex, plotAreaIndex, AxisType.ValueAxis, yaxisIDs[1]);

            // Stored with the same key/value layout as group 0, after it.
            if (axisX1 != null || axisY3 != null)
            {
                Dictionary<AxisBase, CellTextFormat> temp = new Dictionary<AxisBase, CellTextFormat>();   // Second Axis Group
                temp.Add(axisX1, axisY2);

                Dictionary<AxisBase, CellTextFormat> temp1 = new Dictionary<AxisBase, CellTextFormat>();  //  First Axis Group
                temp1.Add(axisY3, axisY4);
                dic.Add(temp1, temp);
            }
        }
        else if (forRadarSeries)
        {
            // The radar group is reached only when no second group is built, and both of its
            // models are stored with null titles.
            Dictionary<AxisBase, CellTextFormat> radarAxis = new Dictionary<AxisBase, CellTextFormat>();

            AxisBase radarAxisX = BuildValueAxisModel(writer, sheetIndex, plotAreaIndex, 0, PlotAreaType.RadarPlotArea);
            if (radarAxisX != null)
            {
                // Index 10 here and Precision 10 on the category model below replace the group
                // numbers 0 and 1 used elsewhere. CreateAxisElement builds ids from Precision for
                // a ValueAxisSettings and from Index for a CategoryAxisSettings.
                radarAxisX.Index = 10;
                if (radarAxisX.Format != null)
                {
                    if (radarAxisX.Format.BottomBorder != null)
                    {
                        // The bottom and left borders of the radar value model are hidden, each
                        // only when its format and border are present.
                        radarAxisX.Format.BottomBorder.IsVisible = false;
                    }
                    if (radarAxisX.Format.LeftBorder != null)
                    {
                        radarAxisX.Format.LeftBorder.IsVisible = false;
                    }
                }

                radarAxis.Add(radarAxisX, null);
            }

            Dictionary<AxisBase, CellTextFormat> secondaryAxis = new Dictionary<AxisBase, CellTextFormat>();

            // The group-0 category model is built again for the radar pairing.
            AxisBase axisX2 = BuildCategoryAxisModel(writer, sheetIndex, plotAreaIndex, 0, plotAreaType, seriesType);
            if (axisX2 != null)
            {
                axisX2.Precision = 10;

                secondaryAxis.Add(axisX2, null);
            }

            // The group is added when either side has a model, so one side may be an empty
            // dictionary.
            if (radarAxis.Count > 0 || secondaryAxis.Count > 0)
            {
                dic.Add(radarAxis, secondaryAxis);
            }
        }
    }

    /// <summary>
    /// Picks the plot area type used to build the axis models from the static PlotAreaTypes. None
    /// gives YPlotArea and a single entry gives that entry. Several entries give the first present
    /// in the order Y, XY, XYZ, Radar, Pie, Treemap, Sunburst, falling back to YPlotArea when none
    /// of these is listed.
    /// </summary>
    private static PlotAreaType GetPrimaryPlotAreaType()
    {
        if (PlotAreaTypes == null || PlotAreaTypes.Count == 0)
        {
            return PlotAreaType.YPlotArea;
        }
        else if (PlotAreaTypes.Count == 1)
        {
            return PlotAreaTypes[0];
        }
        else//currently, only YPlotArea and RadarPlotArea can be combination
        {
            if (PlotAreaTypes.Contains(PlotAreaType.YPlotArea))
            {
                return PlotAreaType.YPlotArea;
            }
            else if (PlotAreaTypes.Contains(PlotAreaType.XYPlotArea))
            {
                return PlotAreaType.XYPlotArea;
            }
            else if (PlotAreaTypes.Contains(PlotAreaType.XYZPlotArea))
            {
                return PlotAreaType.XYZPlotArea;
            }
            else if (PlotAreaTypes.Contains(PlotAreaType.RadarPlotArea))
            {
                return PlotAreaType.RadarPlotArea;
            }
            else if (PlotAreaTypes.Contains(PlotAreaType.PiePlotArea))
            {
                return PlotAreaType.PiePlotArea;
            }
            else if (PlotAreaTypes.Contains(PlotAreaType.TreemapPlotArea))
            {
                return PlotAreaType.TreemapPlotArea;
            }
            else if (PlotAreaTypes.Contains(PlotAreaType.SunburstPlotArea))
            {
                return PlotAreaType.SunburstPlotArea;
            }
        }
        return PlotAreaType.YPlotArea;
    }

    /// <summary>
    /// Builds the primary DrawingEx element from groupAxis2 only, returning at the first non-null
    /// model of a known type. A ValueAxisSettings is filled through FillCategoryAxisEx with the
    /// series data, and a CategoryAxisSettings through FillValueAxisEx. Null models and other types
    /// are passed over, and null is returned when nothing matches.
    /// </summary>
    private static object CreatePrimaryAxis(JalneFenChartWriter writer, Dictionary<AxisBase, CellTextFormat> groupAxis2, Dictionary<AxisBase, CellTextFormat> groupAxis1, List<SeriesCache> XYAxisSeries)
    {
        if (groupAxis2 != null)
        {
            foreach (KeyValuePair<AxisBase, CellTextFormat> pair in groupAxis2)
            {
                AxisBase axis = pair.Key;
                CellTextFormat title = pair.Value;

                if (axis != null)
                {
                    if (axis is ValueAxisSettings)
                    {
                        ValueAxisSettings xaxis = (axis as ValueAxisSettings);
                        EntityClassLibrary.DrawingEx.CT_Axis xAxis = new EntityClassLibrary.DrawingEx.CT_Axis();
                        FillCategoryAxisEx(xAxis, xaxis, XYAxisSeries);
                        ApplyAxisFormattingEx(xAxis, xaxis.Format);

                        if (title != null)
                        {
                            xAxis.title = CreateAxisTitle(writer as JalneFenChart, title, false);
                        }
                        return xAxis;
                    }
                    else if (axis is CategoryAxisSettings)
                    {
                        CategoryAxisSettings yaxisX = axis as CategoryAxisSettings;
                        EntityClassLibrary.DrawingEx.CT_Axis yAxis = new EntityClassLibrary.DrawingEx.CT_Axis();
                        FillValueAxisEx(yAxis, yaxisX);
                        ApplyAxisFormattingEx(yAxis, yaxisX.Format);

                        if (title != null)
                        {
                            yAxis.title = CreateAxisTitle(writer as JalneFenChart, title, false);
                        }

                        return yAxis;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Mirrors CreatePrimaryAxis but reads groupAxis1, which is the value-model dictionary in
    /// WriteChartAxes. It presets the id to 0 for a ValueAxisSettings and to the model's Index for
    /// a CategoryAxisSettings; the caller then raises that id by one.
    /// </summary>
    private static object CreateSecondaryAxis(JalneFenChartWriter writer, Dictionary<AxisBase, CellTextFormat> groupAxis2, Dictionary<AxisBase, CellTextFormat> groupAxis1, List<SeriesCache> XYAxisSeries)
    {
        if (groupAxis2 != null)
        {
            foreach (KeyValuePair<AxisBase, CellTextFormat> pair in groupAxis1)
            {
                AxisBase axis = pair.Key;
                CellTextFormat title = pair.Value;

                if (axis != null)
                {
                    if (axis is ValueAxisSettings)
                    {
                        ValueAxisSettings xaxis = (axis as ValueAxisSettings);
                        EntityClassLibrary.DrawingEx.CT_Axis xAxis = new EntityClassLibrary.DrawingEx.CT_Axis();
                        xAxis.id = 0;
                        FillCategoryAxisEx(xAxis, xaxis, XYAxisSeries);
                        ApplyAxisFormattingEx(xAxis, xaxis.Format);

                        if (title != null)
                        {
                            xAxis.title = CreateAxisTitle(writer as JalneFenChart, title, false);
                        }

                        return xAxis;
                    }
                    else if (axis is CategoryAxisSettings)
                    {
                        CategoryAxisSettings yaxisX = axis as CategoryAxisSettings;
                        EntityClassLibrary.DrawingEx.CT_Axis yAxis = new EntityClassLibrary.DrawingEx.CT_Axis();
                        // Convert.ToUInt16 throws OverflowException when Index is negative or
                        // above 65535.
                        yAxis.id = Convert.ToUInt16(yaxisX.Index);
                        FillValueAxisEx(yAxis, yaxisX);
                        ApplyAxisFormattingEx(yAxis, yaxisX.Format);
                        if (title != null)
                        {
                            yAxis.title = CreateAxisTitle(writer as JalneFenChart, title, false);
                        }

                        return yAxis;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Builds one classic axis element from the first usable model in groupAxis1. Through
    /// showDefaultAxis it reports the flag that CreateChartParts hands to BuildValueAxis: IsAutoMax
    /// for a ValueAxisSettings, IsTickMarksVisible for a CategoryAxisSettings, and true when
    /// nothing matched. groupAxis2 and showAll are consulted only on SpreadWin.
    /// </summary>
    private static object CreateAxisElement(JalneFenChartWriter writer, Dictionary<AxisBase, CellTextFormat> groupAxis1, out bool showDefaultAxis, Dictionary<AxisBase, CellTextFormat> groupAxis2, bool showAll)
    {
        showDefaultAxis = true;
        JalneFenChart chart = writer as JalneFenChart;
        bool IsSpreadWin = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        CellTextFormat groupAxis2Second = null;
        AxisBase groupAxis1First = null;
        if (IsSpreadWin && groupAxis2 != null)
        {
            // With one-entry dictionaries this picks that entry; with more entries, the last one
            // enumerated wins.
            foreach (KeyValuePair<AxisBase, CellTextFormat> pair in groupAxis2)
            {
                groupAxis1First = pair.Key;
                groupAxis2Second = pair.Value;
            }
        }
        if (groupAxis1 != null)
        {
            foreach (KeyValuePair<AxisBase, CellTextFormat> pair in groupAxis1)
            {
                AxisBase axis = pair.Key;
                CellTextFormat title = pair.Value;
                if (axis != null)
                {
                    if (axis is ValueAxisSettings)
                    {
                        ValueAxisSettings xaxis = (axis as ValueAxisSettings);
                        showDefaultAxis = axis.IsAutoMax;
                        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_CatAx catAx = null;
                        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_DateAx catAx1 = null;
                        FarPoint.Excel.ICT_Ax xAx = null;
                        // The same IsAutoMin test that lets AddAxisPairs compute a crossing date
                        // selects a date axis here. Otherwise, or without crossing support, a
                        // plain category axis is used. xAx lets the shared settings be written
                        // once for either type.
                        if (xaxis.IsAutoMin && (chart == null || chart.SupportCrossAxis()) )
                        {
                            catAx1 = new CT_DateAx();
                            xAx = catAx1;
                        }
                        else
                        {
                            catAx = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_CatAx();
                            xAx = catAx;
                        }
                        // Precision holds the group number set in AddAxisPairs (0, 1 or 10),
                        // giving each group its own axis id.
                        xAx.axId = CreateAxisId(xaxis.Precision, false);
                        if (IsSpreadWin)
                        {
                            FillAxis(xAx, xaxis, groupAxis1First, showAll);
                        }
                        else
                        {
                            FillAxis(xAx, xaxis, null, false);
                        }
                        // Skip counts apply only to a category axis, and time units only to a date
                        // axis.
                        if (catAx != null)
                        {
                            ApplyCategoryAxisSkips(catAx, xaxis);
                        }
                        else
                        {
                            ApplyDateAxisUnits(catAx1, xaxis);
                        }
                        ApplyAxisFormatting(xAx, xaxis.Format);
                        if (title != null)
                        {
                            // When the pair's title exists and showAll is off, every listed
                            // property of the two titles is exchanged. Both objects are changed in
                            // place, so the dictionaries still held by CreateChartParts, which are
                            // later passed to BuildValueAxis, see the exchanged contents.
                            if (IsSpreadWin && !showAll && groupAxis2Second != null)
                            {
                                //exchange the title settings with those of the paired axis
                                bool flag = title.IsAutoSized;
                                title.IsAutoSized = groupAxis2Second.IsAutoSized;
                                groupAxis2Second.IsAutoSized = flag;
                                flag = title.IsReadOnly;
                                title.IsReadOnly = groupAxis2Second.IsReadOnly;
                                groupAxis2Second.IsReadOnly = flag;
                                int number = title.Padding;
                                title.Padding = groupAxis2Second.Padding;
                                groupAxis2Second.Padding = number;
                                flag = title.IsBold;
                                title.IsBold = groupAxis2Second.IsBold;
                                groupAxis2Second.IsBold = flag;
                                flag = title.IsStrikethrough;
                                title.IsStrikethrough = groupAxis2Second.IsStrikethrough;
                                groupAxis2Second.IsStrikethrough = flag;
                                flag = title.IsMerged;
                                title.IsMerged = groupAxis2Second.IsMerged;
                                groupAxis2Second.IsMerged = flag;
                                flag = title.IsItalic;
                                title.IsItalic = groupAxis2Second.IsItalic;
                                groupAxis2Second.IsItalic = flag;
                                System.Drawing.Font font = title.Font;
                                title.Font = groupAxis2Second.Font;
                                groupAxis2Second.Font = font;
                                System.Drawing.Color foreColor = title.ForeColor;
                                title.ForeColor = groupAxis2Second.ForeColor;
                                groupAxis2Second.ForeColor = foreColor;
                                short defaultIndex = title.DefaultIndex;
                                title.DefaultIndex = groupAxis2Second.DefaultIndex;
                                groupAxis2Second.DefaultIndex = defaultIndex;
                                LinkObject link = title.Link;
                                title.Link = groupAxis2Second.Link;
                                groupAxis2Second.Link = link;
                                ushort span = title.ColumnSpan;
                                title.ColumnSpan = groupAxis2Second.ColumnSpan;
                                groupAxis2Second.ColumnSpan = span;
                                span = title.RowSpan;
                                title.RowSpan = groupAxis2Second.RowSpan;
                                groupAxis2Second.RowSpan = span;
                                string text = title.Caption;
                                title.Caption = groupAxis2Second.Caption;
                                groupAxis2Second.Caption = text;
                                number = title.IndentLevel;
                                title.IndentLevel = groupAxis2Second.IndentLevel;
                                groupAxis2Second.IndentLevel = number;
                                flag = title.IsShrinkToFit;
                                title.IsShrinkToFit = groupAxis2Second.IsShrinkToFit;
                                groupAxis2Second.IsShrinkToFit = flag;
                                CellTextLayout anchor = title.Anchor;
                                title.Anchor = groupAxis2Second.Anchor;
                                groupAxis2Second.Anchor = anchor;
                                TextVerticalType verticalText = title.VerticalText;
                                title.VerticalText = groupAxis2Second.VerticalText;
                                groupAxis2Second.VerticalText = verticalText;
                                number = title.TextRotation;
                                title.TextRotation = groupAxis2Second.TextRotation;
                                groupAxis2Second.TextRotation = number;
                                text = title.FormulaText;
                                title.FormulaText = groupAxis2Second.FormulaText;
                                groupAxis2Second.FormulaText = text;
                                text = title.Tag;
                                title.Tag = groupAxis2Second.Tag;
                                groupAxis2Second.Tag = text;
                                FarPoint.Excel.Pattern pattern = title.Pattern;
                                title.Pattern = groupAxis2Second.Pattern;
                                groupAxis2Second.Pattern = pattern;
                                PositionInfo position = title.Position;
                                title.Position = groupAxis2Second.Position;
                                groupAxis2Second.Position = position;
                                System.IO.BinaryReader reader = title.Reader;
                                title.Reader = groupAxis2Second.Reader;
                                groupAxis2Second.Reader = reader;
                            }
                            if (IsSpreadWin)
                            {
                                // After the exchange the partner title object holds this axis's
                                // former settings, so choosing it when showAll is off writes those
                                // settings. With showAll on, or with no partner, the title is used
                                // unchanged.
                                xAx.title = CreateChartTitle(writer as JalneFenChart, showAll || groupAxis2Second == null ? title : groupAxis2Second, false);
                            }
                            else
                            {
                                xAx.title = CreateChartTitle(writer as JalneFenChart, title, false);
                            }
                        }
                        // The delete flag is the negation of the model's IsLogarithmic, so a model
                        // with IsLogarithmic false yields an axis marked deleted.
                        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean delete = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean();
                        delete.val = !xaxis.IsLogarithmic;
                        xAx.delete = delete;
                        if (catAx != null)
                        {
                            return catAx;
                        }
                        else
                        {
                            return catAx1;
                        }

                    }
                    else if (axis is CategoryAxisSettings)
                    {
                        CategoryAxisSettings yaxisX = axis as CategoryAxisSettings;
                        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ValAx valAx = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_ValAx();
                        // In this branch the id comes from Index rather than Precision.
                        valAx.axId = CreateAxisId(yaxisX.Index, false);
                        // IsTickMarksVisible drives both the third ConfigureValueAxis argument and
                        // the showDefaultAxis output.
                        bool autoExcludeAdditionalHiddenData = yaxisX.IsTickMarksVisible;
                        showDefaultAxis = yaxisX.IsTickMarksVisible;
                        if (IsSpreadWin)
                        {
                            ConfigureValueAxis(valAx, yaxisX, AxisType.CategoryAxis, autoExcludeAdditionalHiddenData, yaxisX, showAll);
                        }
                        else
                        {
                            ConfigureValueAxis(valAx, yaxisX, AxisType.CategoryAxis, autoExcludeAdditionalHiddenData, null, false);
                        }
                        ApplyValueAxisFormatting(valAx, yaxisX.Format);
                        if (title != null)
                        {
                            // Value-axis titles pass true to CreateChartTitle, while category and
                            // date axis titles pass false.
                            valAx.title = CreateChartTitle(writer as JalneFenChart, title, true);
                        }
                        FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean delete = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Boolean();
                        // Here the delete flag is the negation of the model's IsReversed.
                        delete.val = !yaxisX.IsReversed;
                        valAx.delete = delete;

                        return valAx;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Writes centered label alignment and the tick mark skip. tickMarkSkip is Origin when
    /// IsAutoMinor is off and Origin is at least 1, capped at 31999 and truncated by the cast (2.7
    /// becomes 2, 50000 becomes 31999); otherwise it is 1.
    /// </summary>
    private static void ApplyCategoryAxisSkips(EntityClassLibrary.DrawingML.CT_CatAx ctCatAxis, ValueAxisSettings xaxis)
    {
        ctCatAxis.lblAlgn = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_LblAlgn();
        ctCatAxis.lblAlgn.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_LblAlgn.ctr;
        ctCatAxis.tickMarkSkip = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Skip();

        if (!xaxis.IsAutoMinor && xaxis.Origin >= 1)
        {
            ctCatAxis.tickMarkSkip.val = (ushort)Math.Min(31999d, xaxis.Origin);
        }
        else
        {
            ctCatAxis.tickMarkSkip.val = 1;
        }

        // tickLblSkip uses CrossesAt when IsInverted is off, and otherwise Origin under the same
        // condition as tickMarkSkip. Each value is capped at 999999999 and truncated, so CrossesAt
        // 3.9 gives 3. When neither condition holds, tickLblSkip is not assigned here.
        if (!xaxis.IsInverted && xaxis.CrossesAt >= 1)
        {
            ctCatAxis.tickLblSkip = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Skip();
            ctCatAxis.tickLblSkip.val = (uint)Math.Min(999999999d, xaxis.CrossesAt);
        }
        else if (!xaxis.IsAutoMinor && xaxis.Origin >= 1)
        {
            ctCatAxis.tickLblSkip = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Skip();
            ctCatAxis.tickLblSkip.val = (uint)Math.Min(999999999d, xaxis.Origin);
        }
    }

    /// <summary>
    /// majorUnit is taken from Origin when IsAutoMinor is off, and minorUnit from LogBase when
    /// IsCrossingAtMax is off. All three time units are fixed to days, so both unit values count
    /// days.
    /// </summary>
    private static void ApplyDateAxisUnits(EntityClassLibrary.DrawingML.CT_DateAx ctDateAxis, ValueAxisSettings xaxis)
    {
        if (!xaxis.IsAutoMinor)
        {
            ctDateAxis.majorUnit = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxisUnit();
            ctDateAxis.majorUnit.val = xaxis.Origin;
        }
        if (!xaxis.IsCrossingAtMax)
        {
            ctDateAxis.minorUnit = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AxisUnit();
            ctDateAxis.minorUnit.val = xaxis.LogBase;
        }

        ctDateAxis.baseTimeUnit = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TimeUnit();
        ctDateAxis.baseTimeUnit.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TimeUnit.days;
        ctDateAxis.majorTimeUnit = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TimeUnit();
        ctDateAxis.majorTimeUnit.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TimeUnit.days;
        ctDateAxis.minorTimeUnit = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TimeUnit();
        ctDateAxis.minorTimeUnit.val = FarPoint.Excel.EntityClassLibrary.DrawingML.ST_TimeUnit.days;
    }
    #endregion
}
