/*
 * Supplies helper routines for a chart designer: it fills empty chart series with fixed sample
 * data, reports whether a series is bound to an external data source, finds the model collection
 * that owns a chart element, and offers reflection, font and number-parsing utilities.
 * FillEmptySeries is the main entry point: it walks every plot area and series in a ChartModel and
 * sends each empty series to a Populate method that matches its type. Most Populate methods copy
 * one of four shared four-value arrays, or a small X/Y/Z table, through Add*Values helpers.
 * Composite series cycle through three of those arrays by child index. The sample arrays are
 * static and shared across all calls, so changing them changes every chart filled afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FarPoint.Win.Chart;
using System.Security.Cryptography;

/// <summary>
/// Every member is static and the class holds no state other than the sample arrays at the bottom,
/// so callers can use any helper in any order.
/// </summary>
internal static class ChartDataHelper
{
    /// <summary>
    /// Message identifier passed to SendMessage by SetComboIndex.
    /// </summary>
    private const int CbSetItemHeight = 0x153;

    // Methods
    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern IntPtr SendMessage(IntPtr handle, uint message, int wParam, int lParam);

    /// <summary>
    /// Sends the message in CbSetItemHeight to the given window with wParam -1 and the caller's
    /// value as lParam. The result of SendMessage is discarded, so the caller gets no sign of
    /// whether the target window accepted the value.
    /// </summary>
    public static void SetComboIndex(IntPtr handle, int value)
    {
        ChartDataHelper.SendMessage(handle, CbSetItemHeight, -1, value);
    }

    /// <summary>
    /// Sets a public property found by name through reflection. If the type has no public property
    /// with that name, GetProperty returns null and the call does nothing, so misspelled names fail
    /// silently. A value of the wrong type makes SetValue throw, and that exception reaches the
    /// caller.
    /// </summary>
    internal static void SetPropertyValue(object target, string propertyName, object value)
    {
        // GetProperty searches public instance and static properties only. It throws
        // AmbiguousMatchException when more than one property has this name, for example when a
        // derived class hides a base property with new.
        PropertyInfo pi = target.GetType().GetProperty(propertyName);
        if (pi != null)
        {
            pi.SetValue(target, value, null);
        }
    }

    /// <summary>
    /// Reads a public property by name through reflection. It returns null both when the property
    /// is missing and when the property's value is null, so callers cannot tell those two cases
    /// apart.
    /// </summary>
    internal static object GetPropertyValue(object target, string propertyName)
    {
        object result = null;
        PropertyInfo pi = target.GetType().GetProperty(propertyName);
        if (pi != null)
        {
            result = pi.GetValue(target, null);
        }
        return result;
    }

    /// <summary>
    /// Calls a public method by name with the given arguments and returns whatever it returns, or
    /// null for a void method. The name must match exactly one public method: a missing name leaves
    /// mi null and makes the Invoke line throw, and an overloaded name makes GetMethod throw
    /// AmbiguousMatchException. Exceptions raised inside the method come back wrapped in
    /// TargetInvocationException.
    /// </summary>
    internal static object InvokeMethodByName(object target, string methodName, object[] args)
    {
        MethodInfo mi = target.GetType().GetMethod(methodName);
        return mi.Invoke(target, args);
    }

    /// <summary>
    /// Creates a Form by type name from the given assembly and returns null on any failure. A null
    /// assembly, an unknown type name, a constructor that throws, or a created object that is not a
    /// Form all end in null, because every exception is caught and the final as-cast turns non-Form
    /// objects into null.
    /// </summary>
    internal static Form CreateForm(Assembly assembly, string typeName, object[] args)
    {
        object obj2 = null;
        try
        {
            if (assembly != null)
            {
                // Assembly.GetType returns null for an unknown name. The next call on type then
                // throws inside the try block, so the method returns null.
                Type type = assembly.GetType(typeName);
                // When arguments are given, a constructor taking exactly two bool parameters is
                // preferred. In that case args must hold two values that convert to bool;
                // otherwise Invoke throws and the catch returns null.
                if (args != null)
                {
                    ConstructorInfo Constructor = type.GetConstructor(new Type[] { typeof(bool), typeof(bool) });
                    if (Constructor != null)
                    {
                        obj2 = Constructor.Invoke(args);
                    }
                    else
                    {
                        // Without a (bool, bool) constructor, Activator chooses a public
                        // constructor whose parameters match the runtime types of args.
                        obj2 = Activator.CreateInstance(type, args);
                    }
                }
                else
                {
                    // A null args array means the type must have a public parameterless
                    // constructor.
                    obj2 = Activator.CreateInstance(type);
                }
            }
        }
        catch
        {
            // The catch swallows every exception, so callers only ever see null and never the
            // cause.
            return null;
        }
        return (obj2 as Form);
    }

    /// <summary>
    /// Fills each series that has no data points with sample values so that a chart can be
    /// previewed before real data is bound. Series that already hold data are left untouched, and
    /// so are series of types that no branch matches. Because the chain checks types in this order
    /// with is, a type that derives from a type tested earlier is filled by the earlier branch.
    /// </summary>
    internal static void FillEmptySeries(ChartModel model)
    {
        foreach (PlotArea area in model.PlotAreas)
        {
            foreach (Series series in area.Series)
            {
                // Only the top-level series Count is checked. Composite series such as stacked or
                // clustered ones pass their empty test here and then fill all of their children.
                if (series.Count == 0)
                {
                    if (series is BarSeries)
                    {
                        ChartDataHelper.PopulateBarSeries((BarSeries)series);
                    }
                    else if (series is ClusteredBarSeries)
                    {
                        ChartDataHelper.PopulateClusteredBarSeries((ClusteredBarSeries)series);
                    }
                    else if (series is StackedBarSeries)
                    {
                        ChartDataHelper.PopulateStackedBarSeries((StackedBarSeries)series);
                    }
                    else if (series is PointSeries)
                    {
                        ChartDataHelper.PopulatePointSeries((PointSeries)series);
                    }
                    else if (series is StackedPointSeries)
                    {
                        ChartDataHelper.PopulateStackedPointSeries((StackedPointSeries)series);
                    }
                    else if (series is LineSeries)
                    {
                        ChartDataHelper.PopulateLineSeries((LineSeries)series);
                    }
                    else if (series is StackedLineSeries)
                    {
                        ChartDataHelper.PopulateStackedLineSeries((StackedLineSeries)series);
                    }
                    else if (series is AreaSeries)
                    {
                        ChartDataHelper.PopulateAreaSeries((AreaSeries)series);
                    }
                    else if (series is StackedAreaSeries)
                    {
                        ChartDataHelper.PopulateStackedAreaSeries((StackedAreaSeries)series);
                    }
                    else if (series is HighLowCloseSeries)
                    {
                        ChartDataHelper.PopulateHighLowCloseSeries((HighLowCloseSeries)series);
                    }
                    else if (series is OpenHighLowCloseSeries)
                    {
                        ChartDataHelper.PopulateOpenHighLowCloseSeries((OpenHighLowCloseSeries)series);
                    }
                    else if (series is CandlestickSeries)
                    {
                        ChartDataHelper.PopulateCandlestickSeries((CandlestickSeries)series);
                    }
                    else if (series is HighLowBarSeries)
                    {
                        ChartDataHelper.PopulateHighLowBarSeries((HighLowBarSeries)series);
                    }
                    else if (series is HighLowAreaSeries)
                    {
                        ChartDataHelper.PopulateHighLowAreaSeries((HighLowAreaSeries)series);
                    }
                    else if (series is XYPointSeries)
                    {
                        ChartDataHelper.PopulateXYPointSeries((XYPointSeries)series);
                    }
                    else if (series is XYLineSeries)
                    {
                        ChartDataHelper.PopulateXYLineSeries((XYLineSeries)series);
                    }
                    else if (series is XYBubbleSeries)
                    {
                        ChartDataHelper.PopulateXYBubbleSeries((XYBubbleSeries)series);
                    }
                    else if (series is XYZPointSeries)
                    {
                        ChartDataHelper.PopulateXYZPointSeries((XYZPointSeries)series);
                    }
                    else if (series is XYZLineSeries)
                    {
                        ChartDataHelper.PopulateXYZLineSeries((XYZLineSeries)series);
                    }
                    else if (series is XYZSurfaceSeries)
                    {
                        ChartDataHelper.PopulateXYZSurfaceSeries((XYZSurfaceSeries)series);
                    }
                    else if (series is PieSeries)
                    {
                        ChartDataHelper.PopulatePieSeries((PieSeries)series);
                    }
                    else if (series is PolarPointSeries)
                    {
                        ChartDataHelper.PopulatePolarPointSeries((PolarPointSeries)series);
                    }
                    else if (series is PolarLineSeries)
                    {
                        ChartDataHelper.PopulatePolarLineSeries((PolarLineSeries)series);
                    }
                    else if (series is PolarAreaSeries)
                    {
                        ChartDataHelper.PopulatePolarAreaSeries((PolarAreaSeries)series);
                    }
                    else if (series is RadarPointSeries)
                    {
                        ChartDataHelper.PopulateRadarPointSeries((RadarPointSeries)series);
                    }
                    else if (series is RadarLineSeries)
                    {
                        ChartDataHelper.PopulateRadarLineSeries((RadarLineSeries)series);
                    }
                    else if (series is RadarAreaSeries)
                    {
                        ChartDataHelper.PopulateRadarAreaSeries((RadarAreaSeries)series);
                    }
                    else if (series is FarPoint.Win.Chart.BoxWhiskerSeries)
                    {
                        ChartDataHelper.PopulateBoxWhiskerSeries((FarPoint.Win.Chart.BoxWhiskerSeries)series);
                    }
                    else if (series is FarPoint.Win.Chart.ClusteredBoxWhiskerSeries)
                    {
                        ChartDataHelper.PopulateClusteredBoxWhiskerSeries((FarPoint.Win.Chart.ClusteredBoxWhiskerSeries)series);
                    }
                    else if (series is TreemapSeries)
                    {
                        ChartDataHelper.PopulateTreemapSeries((TreemapSeries)series);
                    }
                    else if (series is SunburstSeries)
                    {
                        ChartDataHelper.PopulateSunburstSeries((SunburstSeries)series);
                    }
                    else if ((series is HistogramSeries) || (series is ParetoSeries))
                    {
                        ChartDataHelper.PopulateHistogramSeries((HistogramSeries)series);
                    }
                    else if (series is WaterfallSeries)
                    {
                        ChartDataHelper.PopulateWaterfallSeries((WaterfallSeries)series);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds the four values of sampleValues1 (2, 5, 8, 4) as pie slices, in order.
    /// </summary>
    internal static void PopulatePieSeries(PieSeries series)
    {
        for (int i = 0; i < ChartDataHelper.sampleValues1.Length; i++)
        {
            series.Values.Add(sampleValues1[i]);
        }
    }

    internal static void PopulateLineSeries(LineSeries series)
    {
        ChartDataHelper.AddLineValues(series, sampleValues1);
    }

    /// <summary>
    /// Appends every element of values to the series in array order. The array is read and not
    /// changed. AddPointValues, AddBarValues, AddBoxWhiskerValues, AddHistogramValues and
    /// AddAreaValues work the same way for their series types.
    /// </summary>
    private static void AddLineValues(LineSeries series, double[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            series.Values.Add(values[i]);
        }
    }

    /// <summary>
    /// Point series get sampleValues2 (6, 3, 2, 1), which differs from the line data so the two
    /// chart types look different in a preview.
    /// </summary>
    internal static void PopulatePointSeries(PointSeries series)
    {
        ChartDataHelper.AddPointValues(series, sampleValues2);
    }

    private static void AddPointValues(PointSeries series, double[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            series.Values.Add(values[i]);
        }
    }

    /// <summary>
    /// Bar series get sampleValues3 (1, 6, 5, 3).
    /// </summary>
    internal static void PopulateBarSeries(BarSeries series)
    {
        ChartDataHelper.AddBarValues(series, sampleValues3);
    }

    private static void AddBarValues(BarSeries series, double[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            series.Values.Add(values[i]);
        }
    }

    /// <summary>
    /// PopulateBoxWhiskerSeriesDefault and PopulateBoxWhiskerSeries do the same thing: each appends
    /// sampleValues3 to the series.
    /// </summary>
    internal static void PopulateBoxWhiskerSeriesDefault(BoxWhiskerSeries series)
    {
        ChartDataHelper.AddBoxWhiskerValues(series, sampleValues3);
    }

    internal static void PopulateBoxWhiskerSeries(BoxWhiskerSeries series)
    {
        ChartDataHelper.AddBoxWhiskerValues(series, sampleValues3);
    }

    private static void AddBoxWhiskerValues(BoxWhiskerSeries series, double[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            series.Values.Add(values[i]);
        }
    }

    /// <summary>
    /// Fills each child box-whisker series with one of three arrays, chosen by child index modulo
    /// 3. With five children, for example, indices 0 to 4 get sampleValues2, 3, 4, 2 and 3. The
    /// children's own counts are not checked, so values are appended to children that already hold
    /// data.
    /// </summary>
    internal static void PopulateClusteredBoxWhiskerSeries(ClusteredBoxWhiskerSeries series)
    {
        double[][] mainvalues = new double[][] { sampleValues2, sampleValues3, sampleValues4 };
        for (int i = 0; i < series.Series.Count; i++)
        {
            BoxWhiskerSeries mixseries = series.Series[i];
            ChartDataHelper.AddBoxWhiskerValues(mixseries, mainvalues[i % 3]);
        }
    }

    /// <summary>
    /// Treemap, sunburst and waterfall series each get the four values of sampleValues1, the same
    /// data as pie and line series.
    /// </summary>
    internal static void PopulateTreemapSeries(TreemapSeries series)
    {
        for (int i = 0; i < ChartDataHelper.sampleValues1.Length; i++)
        {
            series.Values.Add(sampleValues1[i]);
        }
    }

    internal static void PopulateSunburstSeries(SunburstSeries series)
    {
        for (int i = 0; i < ChartDataHelper.sampleValues1.Length; i++)
        {
            series.Values.Add(sampleValues1[i]);
        }
    }

    internal static void PopulateWaterfallSeries(WaterfallSeries series)
    {
        for (int i = 0; i < ChartDataHelper.sampleValues1.Length; i++)
        {
            series.Values.Add(sampleValues1[i]);
        }
    }

    /// <summary>
    /// Histogram series, and Pareto series routed here by FillEmptySeries, get sampleValues3.
    /// </summary>
    internal static void PopulateHistogramSeries(HistogramSeries series)
    {
        ChartDataHelper.AddHistogramValues(series, sampleValues3);
    }

    private static void AddHistogramValues(HistogramSeries series, double[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            series.Values.Add(values[i]);
        }
    }

    /// <summary>
    /// Area series get sampleValues4 (4, 1, 3, 6).
    /// </summary>
    internal static void PopulateAreaSeries(AreaSeries series)
    {
        ChartDataHelper.AddAreaValues(series, sampleValues4);
    }

    private static void AddAreaValues(AreaSeries series, double[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            series.Values.Add(values[i]);
        }
    }

    /// <summary>
    /// Builds ten high/low/close points, added one triple at a time so the three collections grow
    /// together and stay the same length after each point. The first point is high 31, low 28 and
    /// close 30; every close lies between its high and low.
    /// </summary>
    internal static void PopulateHighLowCloseSeries(HighLowCloseSeries series)
    {
        series.HighValues.Add(31);
        series.LowValues.Add(28);
        series.CloseValues.Add(30);
        series.HighValues.Add(33);
        series.LowValues.Add(29);
        series.CloseValues.Add(31);
        series.HighValues.Add(33);
        series.LowValues.Add(27);
        series.CloseValues.Add(29);
        series.HighValues.Add(31);
        series.LowValues.Add(27);
        series.CloseValues.Add(28);
        series.HighValues.Add(32);
        series.LowValues.Add(26);
        series.CloseValues.Add(30);
        series.HighValues.Add(35);
        series.LowValues.Add(29);
        series.CloseValues.Add(32);
        series.HighValues.Add(37);
        series.LowValues.Add(31);
        series.CloseValues.Add(34);
        series.HighValues.Add(36);
        series.LowValues.Add(32);
        series.CloseValues.Add(33);
        series.HighValues.Add(35);
        series.LowValues.Add(30);
        series.CloseValues.Add(34);
        series.HighValues.Add(37);
        series.LowValues.Add(33);
        series.CloseValues.Add(36);
    }

    /// <summary>
    /// Builds ten open/high/low/close points in step across four collections. The high, low and
    /// close values are the same ten used for the high/low/close series, with an open value before
    /// each; for example, the first point is open 29, high 31, low 28 and close 30.
    /// </summary>
    internal static void PopulateOpenHighLowCloseSeries(OpenHighLowCloseSeries series)
    {
        series.OpenValues.Add(29);
        series.HighValues.Add(31);
        series.LowValues.Add(28);
        series.CloseValues.Add(30);
        series.OpenValues.Add(30);
        series.HighValues.Add(33);
        series.LowValues.Add(29);
        series.CloseValues.Add(31);
        series.OpenValues.Add(32);
        series.HighValues.Add(33);
        series.LowValues.Add(27);
        series.CloseValues.Add(29);
        series.OpenValues.Add(30);
        series.HighValues.Add(31);
        series.LowValues.Add(27);
        series.CloseValues.Add(28);
        series.OpenValues.Add(29);
        series.HighValues.Add(32);
        series.LowValues.Add(26);
        series.CloseValues.Add(30);
        series.OpenValues.Add(30);
        series.HighValues.Add(35);
        series.LowValues.Add(29);
        series.CloseValues.Add(32);
        series.OpenValues.Add(33);
        series.HighValues.Add(37);
        series.LowValues.Add(31);
        series.CloseValues.Add(34);
        series.OpenValues.Add(35);
        series.HighValues.Add(36);
        series.LowValues.Add(32);
        series.CloseValues.Add(33);
        series.OpenValues.Add(32);
        series.HighValues.Add(35);
        series.LowValues.Add(30);
        series.CloseValues.Add(34);
        series.OpenValues.Add(35);
        series.HighValues.Add(37);
        series.LowValues.Add(33);
        series.CloseValues.Add(36);
    }

    /// <summary>
    /// Four high/low pairs, such as high 31 with low 15, added alternately so each index pairs one
    /// high with one low.
    /// </summary>
    internal static void PopulateHighLowBarSeries(HighLowBarSeries series)
    {
        series.HighValues.Add(31);
        series.LowValues.Add(15);
        series.HighValues.Add(25);
        series.LowValues.Add(11);
        series.HighValues.Add(20);
        series.LowValues.Add(18);
        series.HighValues.Add(35);
        series.LowValues.Add(24);
    }

    /// <summary>
    /// Uses the same four high/low pairs as the high/low bar series.
    /// </summary>
    internal static void PopulateHighLowAreaSeries(HighLowAreaSeries series)
    {
        series.HighValues.Add(31);
        series.LowValues.Add(15);
        series.HighValues.Add(25);
        series.LowValues.Add(11);
        series.HighValues.Add(20);
        series.LowValues.Add(18);
        series.HighValues.Add(35);
        series.LowValues.Add(24);
    }

    /// <summary>
    /// Uses the same ten open/high/low/close points as PopulateOpenHighLowCloseSeries, so both
    /// chart types show identical sample prices.
    /// </summary>
    internal static void PopulateCandlestickSeries(CandlestickSeries series)
    {
        series.OpenValues.Add(29);
        series.HighValues.Add(31);
        series.LowValues.Add(28);
        series.CloseValues.Add(30);
        series.OpenValues.Add(30);
        series.HighValues.Add(33);
        series.LowValues.Add(29);
        series.CloseValues.Add(31);
        series.OpenValues.Add(32);
        series.HighValues.Add(33);
        series.LowValues.Add(27);
        series.CloseValues.Add(29);
        series.OpenValues.Add(30);
        series.HighValues.Add(31);
        series.LowValues.Add(27);
        series.CloseValues.Add(28);
        series.OpenValues.Add(29);
        series.HighValues.Add(32);
        series.LowValues.Add(26);
        series.CloseValues.Add(30);
        series.OpenValues.Add(30);
        series.HighValues.Add(35);
        series.LowValues.Add(29);
        series.CloseValues.Add(32);
        series.OpenValues.Add(33);
        series.HighValues.Add(37);
        series.LowValues.Add(31);
        series.CloseValues.Add(34);
        series.OpenValues.Add(35);
        series.HighValues.Add(36);
        series.LowValues.Add(32);
        series.CloseValues.Add(33);
        series.OpenValues.Add(32);
        series.HighValues.Add(35);
        series.LowValues.Add(30);
        series.CloseValues.Add(34);
        series.OpenValues.Add(35);
        series.HighValues.Add(37);
        series.LowValues.Add(33);
        series.CloseValues.Add(36);
    }

    /// <summary>
    /// Each row of xyLineSampleData is an {x, y} pair. The X and Y collections are appended in
    /// step, so index i in both refers to the same point; the first point is (1, 2).
    /// </summary>
    internal static void PopulateXYLineSeries(XYLineSeries series)
    {
        for (int i = 0; i < ChartDataHelper.xyLineSampleData.Length; i++)
        {
            double[] values = xyLineSampleData[i];
            series.XValues.Add(values[0]);
            series.YValues.Add(values[1]);
        }
    }

    /// <summary>
    /// Uses the same row layout as the XY line data, with xyPointSampleData, whose first point is
    /// (1, 1).
    /// </summary>
    internal static void PopulateXYPointSeries(XYPointSeries series)
    {
        for (int i = 0; i < ChartDataHelper.xyPointSampleData.Length; i++)
        {
            double[] values = xyPointSampleData[i];
            series.XValues.Add(values[0]);
            series.YValues.Add(values[1]);
        }
    }

    /// <summary>
    /// Each row of xyzLineSampleData is {x, y, z}, added in step to three collections. The first
    /// point is (5, 2, 4).
    /// </summary>
    internal static void PopulateXYZLineSeries(XYZLineSeries series)
    {
        for (int i = 0; i < ChartDataHelper.xyzLineSampleData.Length; i++)
        {
            double[] values = xyzLineSampleData[i];
            series.XValues.Add(values[0]);
            series.YValues.Add(values[1]);
            series.ZValues.Add(values[2]);
        }
    }

    /// <summary>
    /// Uses the same {x, y, z} layout with xyzPointSampleData, whose first point is (1, 3, 7).
    /// </summary>
    internal static void PopulateXYZPointSeries(XYZPointSeries series)
    {
        for (int i = 0; i < ChartDataHelper.xyzPointSampleData.Length; i++)
        {
            double[] values = xyzPointSampleData[i];
            series.XValues.Add(values[0]);
            series.YValues.Add(values[1]);
            series.ZValues.Add(values[2]);
        }
    }

    /// <summary>
    /// Adds five X/Y pairs with X values 0, 45, 90, 180 and 270 and Y values 4, 3, 1, 2 and 5,
    /// keeping both collections the same length.
    /// </summary>
    internal static void PopulatePolarLineSeries(PolarLineSeries series)
    {
        series.XValues.Add(0);
        series.YValues.Add(4);

        series.XValues.Add(45);
        series.YValues.Add(3);

        series.XValues.Add(90);
        series.YValues.Add(1);

        series.XValues.Add(180);
        series.YValues.Add(2);

        series.XValues.Add(270);
        series.YValues.Add(5);
    }

    /// <summary>
    /// Uses the same five X values as the polar line series, with Y rising steadily from 1 to 5.
    /// </summary>
    internal static void PopulatePolarPointSeries(PolarPointSeries series)
    {
        series.XValues.Add(0);
        series.YValues.Add(1);

        series.XValues.Add(45);
        series.YValues.Add(2);

        series.XValues.Add(90);
        series.YValues.Add(3);

        series.XValues.Add(180);
        series.YValues.Add(4);

        series.XValues.Add(270);
        series.YValues.Add(5);
    }

    /// <summary>
    /// Uses the same five X values with Y values 5, 3, 4, 1 and 2.
    /// </summary>
    internal static void PopulatePolarAreaSeries(PolarAreaSeries series)
    {
        series.XValues.Add(0);
        series.YValues.Add(5);

        series.XValues.Add(45);
        series.YValues.Add(3);

        series.XValues.Add(90);
        series.YValues.Add(4);

        series.XValues.Add(180);
        series.YValues.Add(1);

        series.XValues.Add(270);
        series.YValues.Add(2);
    }

    /// <summary>
    /// The three radar series use different arrays: sampleValues1 for lines, sampleValues2 for
    /// points and sampleValues3 for areas.
    /// </summary>
    internal static void PopulateRadarLineSeries(RadarLineSeries series)
    {
        for (int i = 0; i < ChartDataHelper.sampleValues1.Length; i++)
        {
            series.Values.Add(sampleValues1[i]);
        }
    }

    internal static void PopulateRadarPointSeries(RadarPointSeries series)
    {
        for (int i = 0; i < ChartDataHelper.sampleValues2.Length; i++)
        {
            series.Values.Add(sampleValues2[i]);
        }
    }

    internal static void PopulateRadarAreaSeries(RadarAreaSeries series)
    {
        for (int i = 0; i < ChartDataHelper.sampleValues3.Length; i++)
        {
            series.Values.Add(sampleValues3[i]);
        }
    }

    /// <summary>
    /// Adds four bubbles whose X values run 1 to 4 and whose sizes double each time (1, 2, 4, 8),
    /// so the sizes in the preview are easy to tell apart.
    /// </summary>
    internal static void PopulateXYBubbleSeries(XYBubbleSeries series)
    {
        series.XValues.Add(1);
        series.YValues.Add(2);
        series.SizeValues.Add(1);

        series.XValues.Add(2);
        series.YValues.Add(4);
        series.SizeValues.Add(2);

        series.XValues.Add(3);
        series.YValues.Add(3);
        series.SizeValues.Add(4);

        series.XValues.Add(4);
        series.YValues.Add(5);
        series.SizeValues.Add(8);
    }

    /// <summary>
    /// Computes a 30 by 30 grid of heights z = x² − y² + 200·sin(x/4)·cos(y/4) and stores it in
    /// series.Values as one DoubleCollection per x index. For example, at x = 0 and y = 0 the
    /// height is 0, and at x = 14 and y = 0 it is 196 + 200·sin(3.5) ≈ 196 − 70.2 ≈ 125.8.
    /// </summary>
    internal static void PopulateXYZSurfaceSeries(XYZSurfaceSeries series)
    {
        // Create some sample data.
        double mult = 4.0;

        // Number of grid points in the x and y directions.
        const int nx = 30;
        const int ny = 30;

        // Draw from -15 to 15 in both X and Y directions.
        // Compute the heights.

        double x, y, z;
        // The grid is indexed [x index, y index], which is why the inner loop writes zs[j, i] and
        // not zs[i, j].
        double[,] zs = new double[nx, ny];

        // With 30 points dx is 30.0 / 30 = 1.0. Starting at −15 and stepping nx times, x takes the
        // values −15 through 14, and y does the same through dy.
        double dx = 30.0 / nx;
        double dy = 30.0 / ny;
        y = -15;
        for (int i = 0; i < ny; i++)
        {
            // x is reset at the start of each row; otherwise it would keep growing across rows.
            x = -15;
            for (int j = 0; j < nx; j++)
            {
                z = (x * x - y * y);
                // Dividing by mult (4.0) stretches the sine and cosine, so one full wave spans
                // about 25 units and the ±15 grid shows just over one cycle of ripples.
                z += 200 * Math.Sin(x / mult) * Math.Cos(y / mult);
                zs[j, i] = z;
                x += dx;
            }
            y += dy;
        }

        // GetLength(0) is the x count, so each outer pass adds one DoubleCollection holding the ny
        // heights for that x. The new collection is added first so that Values[i] exists before
        // its values are appended.
        for (int i = 0; i < zs.GetLength(0); i++)
        {
            series.Values.Add(new DoubleCollection());
            for (int j = 0; j < zs.GetLength(1); j++)
            {
                series.Values[i].Add(zs[i, j]);
            }
        }
    }

    /// <summary>
    /// Cycles the children through sampleValues2, 3 and 4 by index modulo 3, so any number of
    /// children gets data; a fourth child reuses sampleValues2.
    /// </summary>
    internal static void PopulateStackedPointSeries(StackedPointSeries series)
    {
        double[][] mainvalues = new double[][] { sampleValues2, sampleValues3, sampleValues4 };
        for (int i = 0; i < series.Series.Count; i++)
        {
            PointSeries mixseries = series.Series[i];
            ChartDataHelper.AddPointValues(mixseries, mainvalues[i % 3]);
        }
    }

    /// <summary>
    /// Uses the same index-modulo-3 cycle over sampleValues2, 3 and 4 as the stacked point series;
    /// child 0 gets 6, 3, 2, 1.
    /// </summary>
    internal static void PopulateClusteredBarSeries(ClusteredBarSeries series)
    {
        double[][] mainvalues = new double[][]
		{
			sampleValues2, sampleValues3, sampleValues4
		};

        for (int i = 0; i < series.Series.Count; i++)
        {
            BarSeries mixseries = series.Series[i];
            ChartDataHelper.AddBarValues(mixseries, mainvalues[i % 3]);
        }
    }

    /// <summary>
    /// Uses the same cycle of three arrays as the clustered bar series, so the stacked and
    /// clustered previews show the same values.
    /// </summary>
    internal static void PopulateStackedBarSeries(StackedBarSeries series)
    {
        double[][] mainvalues = new double[][]
		{
			sampleValues2, sampleValues3, sampleValues4
		};

        for (int i = 0; i < series.Series.Count; i++)
        {
            BarSeries mixseries = series.Series[i];
            ChartDataHelper.AddBarValues(mixseries, mainvalues[i % 3]);
        }
    }

    /// <summary>
    /// Stacked areas use a different order, sampleValues2, 4 and 1; child 1 gets 4, 1, 3, 6 and
    /// child 2 gets 2, 5, 8, 4.
    /// </summary>
    internal static void PopulateStackedAreaSeries(StackedAreaSeries series)
    {
        double[][] mainvalues = new double[][]
		{
			sampleValues2, sampleValues4, sampleValues1
		};

        for (int i = 0; i < series.Series.Count; i++)
        {
            AreaSeries mixseries = series.Series[i];
            ChartDataHelper.AddAreaValues(mixseries, mainvalues[i % 3]);
        }
    }

    /// <summary>
    /// Stacked lines cycle through sampleValues1, 4 and 2, so the first child shows the same data
    /// as a plain line series.
    /// </summary>
    internal static void PopulateStackedLineSeries(StackedLineSeries series)
    {
        double[][] mainvalues = new double[][]
		{
			sampleValues1, sampleValues4, sampleValues2
		};

        for (int i = 0; i < series.Series.Count; i++)
        {
            LineSeries mixseries = series.Series[i];
            ChartDataHelper.AddLineValues(mixseries, mainvalues[i % 3]);
        }
    }

    /// <summary>
    /// Returns true when any data collection of the series, or its category names, has a non-null
    /// DataSource, which means its values come from bound data and not from literal points. It
    /// first splits by base series family and then tests concrete types. A series type that matches
    /// no branch returns false.
    /// </summary>
    internal static bool HasDataSource(Series series)
    {
        // Within the Y-series family the concrete types are tested before the ICategorySeriesData
        // fallback, so multi-collection types such as candlestick check all their value
        // collections and not just Values.
        if (series is FarPoint.Win.Chart.YSeries)
        {
            if (series is BarSeries)
            {
                BarSeries barSeries = series as BarSeries;

                return (barSeries.CategoryNames.DataSource != null || barSeries.Values.DataSource != null);
            }
            else if (series is LineSeries)
            {
                LineSeries lineSeries = series as LineSeries;

                return (lineSeries.CategoryNames.DataSource != null || lineSeries.Values.DataSource != null);
            }
            else if (series is PointSeries)
            {
                PointSeries pointSeries = series as PointSeries;

                return (pointSeries.CategoryNames.DataSource != null || pointSeries.Values.DataSource != null);
            }
            else if (series is AreaSeries)
            {
                AreaSeries areaSeries = series as AreaSeries;

                return (areaSeries.CategoryNames.DataSource != null || areaSeries.Values.DataSource != null);
            }
            else if (series is HighLowAreaSeries)
            {
                HighLowAreaSeries highLowAreaSeries = series as HighLowAreaSeries;

                // For the high/low types, binding any one of the parallel collections is enough to
                // count as data-bound.
                return (highLowAreaSeries.CategoryNames.DataSource != null || highLowAreaSeries.HighValues.DataSource != null || highLowAreaSeries.LowValues.DataSource != null);
            }
            else if (series is HighLowBarSeries)
            {
                HighLowBarSeries highLowBarSeries = series as HighLowBarSeries;

                return (highLowBarSeries.CategoryNames.DataSource != null || highLowBarSeries.HighValues.DataSource != null || highLowBarSeries.LowValues.DataSource != null);
            }
            else if (series is HighLowCloseSeries)
            {
                HighLowCloseSeries highLowCloseSeries = series as HighLowCloseSeries;

                return (highLowCloseSeries.CategoryNames.DataSource != null || highLowCloseSeries.HighValues.DataSource != null || highLowCloseSeries.LowValues.DataSource != null || highLowCloseSeries.CloseValues.DataSource != null);
            }
            else if (series is OpenHighLowCloseSeries)
            {
                OpenHighLowCloseSeries openHighLowCloseSeries = series as OpenHighLowCloseSeries;

                return (openHighLowCloseSeries.CategoryNames.DataSource != null || openHighLowCloseSeries.HighValues.DataSource != null || openHighLowCloseSeries.LowValues.DataSource != null || openHighLowCloseSeries.OpenValues.DataSource != null || openHighLowCloseSeries.CloseValues.DataSource != null);

            }
            else if (series is CandlestickSeries)
            {
                CandlestickSeries candlestickSeries = series as CandlestickSeries;

                return (candlestickSeries.CategoryNames.DataSource != null || candlestickSeries.OpenValues.DataSource != null || candlestickSeries.HighValues.DataSource != null || candlestickSeries.LowValues.DataSource != null || candlestickSeries.CloseValues.DataSource != null);

            }
            else if (series is ICategorySeriesData)
            {
                ICategorySeriesData categoryData = series as ICategorySeriesData;

                return (categoryData.CategoryNames.DataSource != null || categoryData.Values.DataSource != null);
            }
        }
        else if (series is FarPoint.Win.Chart.XYSeries)
        {
            if (series is XYLineSeries)
            {
                XYLineSeries xyLineSeries = series as XYLineSeries;

                return (xyLineSeries.XValues.DataSource != null || xyLineSeries.YValues.DataSource != null);
            }
            else if (series is XYPointSeries)
            {
                XYPointSeries xyPointSeries = series as XYPointSeries;

                return (xyPointSeries.XValues.DataSource != null || xyPointSeries.YValues.DataSource != null);

            }
            else if (series is XYBubbleSeries)
            {
                XYBubbleSeries xyBubbleSeries = series as XYBubbleSeries;

                return (xyBubbleSeries.XValues.DataSource != null || xyBubbleSeries.YValues.DataSource != null || xyBubbleSeries.SizeValues.DataSource != null);
            }
        }
        else if (series is FarPoint.Win.Chart.XYZSeries)
        {
            if (series is XYZLineSeries)
            {
                XYZLineSeries xyzLineSeries = series as XYZLineSeries;

                return (xyzLineSeries.XValues.DataSource != null || xyzLineSeries.YValues.DataSource != null || xyzLineSeries.ZValues.DataSource != null);
            }
            else if (series is XYZPointSeries)
            {
                XYZPointSeries xyzPointSeries = series as XYZPointSeries;

                return (xyzPointSeries.XValues.DataSource != null || xyzPointSeries.YValues.DataSource != null || xyzPointSeries.ZValues.DataSource != null);
            }
            else if (series is XYZSurfaceSeries)
            {
                // A surface keeps one DoubleCollection per row, so the series counts as bound when
                // any one row has a DataSource. An empty Values list returns false.
                XYZSurfaceSeries surfaceSeries = series as XYZSurfaceSeries;

                foreach (DoubleCollection itemList in surfaceSeries.Values)
                {
                    if (itemList.DataSource != null)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        else if (series is FarPoint.Win.Chart.PolarSeries)
        {
            if (series is PolarPointSeries)
            {
                PolarPointSeries polarPointSeries = series as PolarPointSeries;

                return (polarPointSeries.XValues.DataSource != null || polarPointSeries.YValues.DataSource != null);
            }
            else if (series is PolarLineSeries)
            {
                PolarLineSeries polarLineSeries = series as PolarLineSeries;

                return (polarLineSeries.XValues.DataSource != null || polarLineSeries.YValues.DataSource != null);

            }
            else if (series is PolarAreaSeries)
            {
                PolarAreaSeries polarAreaSeries = series as PolarAreaSeries;

                return (polarAreaSeries.XValues.DataSource != null || polarAreaSeries.YValues.DataSource != null);
            }
        }
        else if (series is FarPoint.Win.Chart.RadarSeries)
        {
            if (series is RadarPointSeries)
            {
                RadarPointSeries radarPointSeries = series as RadarPointSeries;

                return (radarPointSeries.CategoryNames.DataSource != null || radarPointSeries.Values.DataSource != null);
            }
            else if (series is RadarAreaSeries)
            {
                RadarAreaSeries radarAreaSeries = series as RadarAreaSeries;

                return (radarAreaSeries.CategoryNames.DataSource != null || radarAreaSeries.Values.DataSource != null);

            }
            else if (series is RadarLineSeries)
            {
                RadarLineSeries radarLineSeries = series as RadarLineSeries;

                return (radarLineSeries.CategoryNames.DataSource != null || radarLineSeries.Values.DataSource != null);
            }
        }
        else
        {
            // Series outside the five families, such as pie, are checked here. Any other type that
            // implements ICategorySeriesData is tested on its category names and Values.
            if (series is PieSeries)
            {
                PieSeries pieSeries = series as PieSeries;

                return (pieSeries.CategoryNames.DataSource != null || pieSeries.Values.DataSource != null);
            }
            else if (series is ICategorySeriesData)
            {
                ICategorySeriesData categoryData = series as ICategorySeriesData;

                return (categoryData.CategoryNames.DataSource != null || categoryData.Values.DataSource != null);
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the object that holds item in the model, usually the collection that contains it, so
    /// a caller can find where the item lives. Label, legend and plot areas are looked up in the
    /// model's top-level lists, and series and axes by walking every plot area. Index-type axes
    /// belong to a plot area and not to a list, so for them the plot area itself is returned. The
    /// loops never break, so if several areas match, the last match wins; when nothing matches, the
    /// result is null.
    /// </summary>
    internal static object FindOwnerCollection(ChartModel model, object item)
    {
        object names = null;
        if (item is LabelArea)
        {
            LabelArea labelArea = item as LabelArea;
            if (model.LabelAreas.Contains(labelArea))
            {
                names = model.LabelAreas;
            }
        }
        else if (item is LegendArea)
        {
            LegendArea legendArea = item as LegendArea;
            if (model.LegendAreas.Contains(legendArea))
            {
                names = model.LegendAreas;
            }
        }
        else if (item is PlotArea)
        {
            PlotArea plotArea = item as PlotArea;
            if (model.PlotAreas.Contains(plotArea))
            {
                names = model.PlotAreas;
            }
        }
        else if (item is Series)
        {
            Series series = item as Series;
            // A child of a composite or mix series resolves to the plot area's Series list that
            // holds the parent, not to the parent's own child list.
            foreach (PlotArea area2 in model.PlotAreas)
            {
                foreach (Series series2 in area2.Series)
                {
                    if ((series2 is ICompositeSeries) || (series2 is IMixSeries))
                    {
                        IList<Series> seriesList;
                        if (series2 is ICompositeSeries)
                        {
                            seriesList = (series2 as ICompositeSeries).Series;
                        }
                        else
                        {
                            seriesList = (series2 as IMixSeries).Series;
                        }

                        // The composite itself also counts as a match through series2 == item, so
                        // searching for the parent and searching for one of its children give the
                        // same collection.
                        if (seriesList.Contains(series) || (series2 == item))
                        {
                            names = area2.Series;
                        }
                    }
                    else if (series2 == item)
                    {
                        names = area2.Series;
                    }
                }
            }
        }
        else if (item is Axis)
        {
            // Value axes can be X, Y or Z axes depending on the plot area type. Within XY and XYZ
            // areas the X list is tested first, then Y, then Z.
            if (item is ValueAxis)
            {
                ValueAxis axis = item as ValueAxis;
                foreach (PlotArea area in model.PlotAreas)
                {
                    if (area is YPlotArea)
                    {
                        YPlotArea area4 = area as YPlotArea;
                        if (area4.YAxes.Contains(axis))
                        {
                            names = area4.YAxes;
                        }
                    }
                    else if (area is XYPlotArea)
                    {
                        XYPlotArea area5 = area as XYPlotArea;
                        if (area5.XAxes.Contains(axis))
                        {
                            names = area5.XAxes;
                        }
                        else if (area5.YAxes.Contains(axis))
                        {
                            names = area5.YAxes;
                        }
                    }
                    else if (area is XYZPlotArea)
                    {
                        XYZPlotArea area6 = area as XYZPlotArea;
                        if (area6.XAxes.Contains(axis))
                        {
                            names = area6.XAxes;
                        }
                        else if (area6.YAxes.Contains(axis))
                        {
                            names = area6.YAxes;
                        }
                        else if (area6.ZAxes.Contains(axis))
                        {
                            names = area6.ZAxes;
                        }
                    }
                }
            }
            else if (item is PolarRadiusAxis)
            {
                PolarRadiusAxis axis2 = item as PolarRadiusAxis;
                foreach (PlotArea area3 in model.PlotAreas)
                {
                    if (area3 is PolarPlotArea)
                    {
                        PolarPlotArea area7 = area3 as PolarPlotArea;
                        if (area7.YAxes.Contains(axis2))
                        {
                            names = area7.YAxes;
                        }
                    }
                }
            }
            else if (item is RadarValueAxis)
            {
                RadarValueAxis axis3 = item as RadarValueAxis;
                foreach (PlotArea area7 in model.PlotAreas)
                {
                    if (area7 is RadarPlotArea)
                    {
                        RadarPlotArea area = area7 as RadarPlotArea;
                        if (area.YAxes.Contains(axis3))
                        {
                            names = area.YAxes;
                        }
                    }
                }
            }
            else if (item is IndexAxis)
            {
                // An index axis is held in the area's XAxis or ZAxis property and not in a
                // collection, so the matching area is returned. For XY areas only ZAxis is
                // compared.
                foreach (PlotArea area7 in model.PlotAreas)
                {
                    if (area7 is YPlotArea)
                    {
                        YPlotArea area = area7 as YPlotArea;
                        if ((area.XAxis == item) || (area.ZAxis == item))
                        {
                            names = area7;
                        }
                    }
                    else if (area7 is XYPlotArea)
                    {
                        XYPlotArea area = area7 as XYPlotArea;
                        if (area.ZAxis == item)
                        {
                            names = area7;
                        }
                    }
                }
            }
            else if (item is RadarIndexAxis)
            {
                foreach (PlotArea area7 in model.PlotAreas)
                {
                    if (area7 is RadarPlotArea)
                    {
                        RadarPlotArea area = area7 as RadarPlotArea;
                        if (area.XAxis == item)
                        {
                            names = area7;
                        }
                    }
                }
            }
            else if (item is PolarAngleAxis)
            {
                foreach (PlotArea area7 in model.PlotAreas)
                {
                    if (area7 is PolarPlotArea)
                    {
                        PolarPlotArea area = area7 as PolarPlotArea;
                        if (area.XAxis == item)
                        {
                            names = area7;
                        }
                    }
                }
            }
        }

        return names;
    }

    /// <summary>
    /// Returns a font of the named family at the given size, using the first style the family
    /// supports. Enum.GetValues returns FontStyle values in ascending order, so Regular (0) is
    /// tried first, then Bold, Italic, Underline and Strikeout. If the family cannot be created or
    /// supports none of them, defaultFont is returned unchanged.
    /// </summary>
    internal static Font GetAvailableFont(string familyName, float size, Font defaultFont)
    {
        // Try to find style available for this font.
        Font newFont = defaultFont;
        try
        {
            // The FontFamily constructor throws ArgumentException when no installed family has
            // this name; the catch then falls back to defaultFont.
            FontFamily fF = new FontFamily(familyName);
            foreach (FontStyle flags in Enum.GetValues(typeof(FontStyle)))
            {
                if (fF.IsStyleAvailable(flags))
                {
                    newFont = new Font(familyName, size, flags);
                    break;
                }
            }
        }
        catch
        {
            newFont = defaultFont;
        }

        return newFont;

    }

    /// <summary>
    /// Like GetAvailableFont, but tries the requested style first. If the family lacks it, the
    /// first supported style in enum order is used instead; for example, a request for Bold in a
    /// family that has only Italic yields Italic. A family that cannot be created yields
    /// defaultFont.
    /// </summary>
    internal static Font GetFontWithStyle(string familyName, float size, FontStyle style, Font defaultFont)
    {
        Font newFont = defaultFont;

        try
        {
            FontFamily fF = new FontFamily(familyName);

            if (fF.IsStyleAvailable(style))
            {
                newFont = new Font(familyName, size, style);
            }
            else
            {
                // Try to find style available for this font.
                foreach (FontStyle flags in Enum.GetValues(typeof(FontStyle)))
                {
                    if (fF.IsStyleAvailable(flags))
                    {
                        newFont = new Font(familyName, size, flags);
                        break;
                    }
                }
            }
        }
        catch
        {
            newFont = defaultFont;
        }

        return newFont;
    }

    /// <summary>
    /// Parses value's text as a decimal and returns defaultValue when parsing fails or when the
    /// result equals a value the caller disallows. For example, with value "0", allowFirstValue
    /// false and firstValue 0 the result is defaultValue, while "2.5" gives 2.5. value must not be
    /// null, because ToString is called on it outside any try block.
    /// </summary>
    internal static decimal ParseDecimalOrDefault(object value, bool allowFirstValue, decimal firstValue, bool allowSecondValue, decimal secondValue, decimal defaultValue)
    {
        decimal dArtialValue;
        // Decimal.TryParse uses the current culture, so the text must use that culture's decimal
        // separator. Both exclusion tests run only after a successful parse, because || stops at
        // the first true condition.
        if (!Decimal.TryParse(value.ToString(), out dArtialValue) || (!allowFirstValue && (dArtialValue == firstValue)) || (!allowSecondValue && (dArtialValue == secondValue)))
        {
            dArtialValue = defaultValue;
        }

        return dArtialValue;
    }

    /// <summary>
    /// Converts a decimal to double by formatting it as text and parsing that text back. Both steps
    /// use the current culture, so for example 2.5m becomes "2.5" and then 2.5. defaultValue is
    /// used only if the parse step fails.
    /// </summary>
    internal static double ToDoubleOrDefault(decimal value, decimal defaultValue)
    {
        double CurrentValue = 0;

        if (!double.TryParse(value.ToString(), out CurrentValue))
        {
            CurrentValue = (double)defaultValue;
        }

        return CurrentValue;
    }

    /// <summary>
    /// Shared sample arrays read by the Populate methods. Each holds four points so that sample
    /// series sharing a category axis line up. They are static and mutable, so any change to them
    /// affects every series filled afterwards.
    /// </summary>
    private static double[] sampleValues1 = new double[] { 2, 5, 8, 4 };
    private static double[] sampleValues2 = new double[] { 6, 3, 2, 1 };
    private static double[] sampleValues3 = new double[] { 1, 6, 5, 3 };
    private static double[] sampleValues4 = new double[] { 4, 1, 3, 6 };
    /// <summary>
    /// Each row is one point: {x, y} in the XY tables and {x, y, z} in the XYZ tables. The Populate
    /// methods read fixed column positions, so every row needs at least that many elements.
    /// </summary>
    private static double[][] xyLineSampleData = new double[][] { new double[] { 1, 2 }, new double[] { 2, 4 }, new double[] { 4, 3 }, new double[] { 8, 5 } };
    private static double[][] xyPointSampleData = new double[][] { new double[] { 1, 1 }, new double[] { 3, 2 }, new double[] { 5, 4 }, new double[] { 7, 8 } };
    private static double[][] xyzLineSampleData = new double[][] { new double[] { 5, 2, 4 }, new double[] { 2, 4, 3 }, new double[] { 4, 1, 5 }, new double[] { 8, 5, 3 } };
    private static double[][] xyzPointSampleData = new double[][] { new double[] { 1, 3, 7 }, new double[] { 6, 2, 5 }, new double[] { 3, 5, 6 }, new double[] { 2, 6, 3 } };
}
