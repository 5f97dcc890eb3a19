/*
 * Static helpers for a chart designer that build chart parts (plot areas, series, axes, lights,
 * label and legend areas), find objects inside a ChartModel, and load images for display. The Add
 * and Create methods build a new object and append it to the collection they are given, so the
 * caller gets back an object that is already attached to the model. FindChartObject and
 * UnwrapChartObject convert between raw chart objects and the SeriesInfo/AxisInfo wrappers and
 * AxisBinding objects, which may sit in designer tree nodes. GetSeriesFromNodes and
 * HasHistogramOnAxis walk a TreeView whose node Tags hold those objects. The image methods chain
 * from loading, through a scale to fit the screen, to a high-quality redraw into a new Bitmap.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.IO;

using System.Collections;
using System.Collections.Generic;

using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Imaging;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design.Source;

/// <summary>
/// Holds no state of its own; every member works only on the arguments it receives.
/// </summary>
static class ChartHelper
{
    internal const string NullText = "NULL";

    #region labelAreas 
    /// <summary>
    /// Creates a label area with the given text, top-anchored and horizontally centred, and appends
    /// it to the model. Each new area is placed 0.05 below the last existing label area, in
    /// relative coordinates from 0 to 1. It also copies that area's Overlay and ManualLayout, so
    /// stacked titles share one layout mode.
    /// </summary>
    internal static LabelArea AddLabelArea(ChartModel model, string name)
    {
        LabelArea labelArea = new LabelArea();
        labelArea.Text = name;
        labelArea.LocationInternal = new PointF(0.5f, 0.02f);
        labelArea.AlignmentX = 0.5f;
        labelArea.AlignmentY = 0.0f;
        
        // With no existing label areas this default is kept, so the first area sits at (0.5,
        // 0.02).
        PointF point = new PointF(0.5f, 0.02f);
        if (model.LabelAreas.Count > 0)
        {
            int count = model.LabelAreas.Count;
            // Only Y moves and X stays at 0.5. For example, a last area at Y 0.02 gives 0.07, and
            // a last area at 0.97 gives 1.02, which is past the bottom, so the next check wraps it
            // to 0.
            point.Y = model.LabelAreas[count - 1].Location.Y + 0.05F;
            if (point.Y > 1.0f)
            {
                point.Y = 0.0f;
            }
            // Inheriting these from the most recent area keeps a newly added title from switching
            // between overlay and manual layout behaviour on its own.
            labelArea.Overlay = model.LabelAreas[count - 1].Overlay;
            labelArea.ManualLayout = model.LabelAreas[count - 1].ManualLayout;

        }
        labelArea.LocationInternal = point;

        model.LabelAreas.Add(labelArea);
        return labelArea;
    }


    /// <summary>
    /// Creates a legend area, right-aligned and vertically centred, and appends it to the model.
    /// Its final location is the point built below: X is 0.98, and Y starts at 0.5 and moves 0.05
    /// below the last legend, wrapping to 0 past 1.0. For example, a last legend at Y 0.5 gives the
    /// new one Y 0.55.
    /// </summary>
    internal static LegendArea AddLegendArea(ChartModel model, string name)
    {
        LegendArea legendArea = new LegendArea();
        if (Resources.LabelPieChart.Equals(name))
        {
            legendArea.LocationInternal = new PointF(0.95f, 0.5f);
        }
        else
        {
            legendArea.LocationInternal = new PointF(1.0f, 0.5f);
        }
        // Alignment 1.0 on X anchors the legend's right edge at its location, and 0.5 on Y centres
        // it vertically on that point.
        legendArea.AlignmentX = 1.0f;
        legendArea.AlignmentY = 0.5f;

        PointF point = new PointF(0.98f, 0.5f);
        if (model.LegendAreas.Count > 0)
        {
            int count = model.LegendAreas.Count;
            point.Y = model.LegendAreas[count - 1].Location.Y + 0.05F;
            if (point.Y > 1.0f)
            {
                point.Y = 0.0f;
            }
        }
        legendArea.LocationInternal = point;
        // The id is the collection size before the add, which equals the new legend's index. For
        // example, with two legends already present the new one gets id 2.
        legendArea.LegendAreaId = model.LegendAreas.Count;
        model.LegendAreas.Add(legendArea);
        return legendArea;
    }

    #endregion

    /// <summary>
    /// Returns the zero-based position of the first item in the sequence that is the same object as
    /// target, or -1 if none is. Because both operands are typed object, == compares references,
    /// not Equals, so an equal but distinct instance is not found.
    /// </summary>
    internal static int IndexOfItem(object target, IEnumerable collection)
    {
        int i = 0;
        foreach (object obj in collection)
        {
            if (obj == target)
            {
                return i;
            }
            i++;
        }
        return -1;
    }

    /// <summary>
    /// Turns each two-character backslash-n sequence into a real newline character, for example
    /// after text is edited on one line. value must not be null, because IndexOf is called on it.
    /// </summary>
    internal static string UnescapeNewlines(string value)
    {
        string strToken = "\n";
        string token = @"\n";
        // The IndexOf guard only skips the Replace when there is nothing to change; the result is
        // the same either way.
        if (value.IndexOf(token) != -1)
        {
            value = value.Replace(token, strToken);
        }
        return value;
    }

    /// <summary>
    /// Reverse of UnescapeNewlines: each real newline becomes the two characters backslash and n,
    /// so multi-line text fits on a single line. value must not be null.
    /// </summary>
    internal static string EscapeNewlines(string value)
    {
        string strToken = "\n";
        string token = @"\n";
        if (value.IndexOf(strToken) != -1)
        {
            value = value.Replace(strToken, token);
        }
        return value;
    }


    /// <summary>
    /// Searches the model for target and returns it in the form the designer works with. Plot
    /// areas, label areas and legend areas come back as-is, series come back as SeriesInfo, and
    /// axes come back as AxisInfo tagged X, Y or Z. It returns null when nothing matches. Plot
    /// areas are searched first, with their series and then their axes, followed by label areas and
    /// then legend areas; the first reference match wins.
    /// </summary>
    internal static object FindChartObject(ChartModel model, object target)
    {
        // An AxisBinding is replaced by the axis it points to, so selecting a binding resolves to
        // that axis's AxisInfo.
        if (target is AxisBinding)
        {
            target = ((AxisBinding)target).TargetAxis;
        }
        // All comparisons in this loop are by reference, so target must be the very instance held
        // in the model.
        foreach (PlotArea area in model.PlotAreas)
        {
            if (area == target) return target;
            foreach (Series series in area.Series)
            {
                // A top-level series is wrapped with a null parent. A composite or mix series is
                // never matched itself; the next block only searches its children.
                if (series == target && !(series is ICompositeSeries) && !(series is IMixSeries))
                {
                    return (new SeriesInfo(area, null, series, -1));
                }
                // Child series are wrapped with their containing series as parent, so a caller can
                // tell a nested series from a top-level one.
                if (series is ICompositeSeries || series is IMixSeries)
                {
                    IList<Series> list;
                    if (series is ICompositeSeries)
                        list = (series as ICompositeSeries).Series;
                    else
                        list = (series as IMixSeries).Series;
                    foreach (Series item in list)
                    {
                        if (item == target)
                        {
                            return (new SeriesInfo(area, series, item, -1));
                        }
                    }
                }
            }
            // A YPlotArea has one X axis, a list of Y axes and one Z axis; the single axes are
            // matched directly, and the Y axes one by one.
            if (area is YPlotArea)
            {
                YPlotArea area2 = (YPlotArea)area;
                if (area2.XAxis == target)
                {
                    // The cast is valid because target has just been found equal by reference to
                    // the area's X axis.
                    return (new AxisInfo(area, AxisInfo.AxisType.X, (FarPoint.Win.Chart.Axis)target));
                }
                foreach (ValueAxis axis in area2.YAxes)
                {
                    if (axis == target)
                    {
                        return (new AxisInfo(area, AxisInfo.AxisType.Y, axis));
                    }
                }
                if (area2.ZAxis == target)
                {
                    return (new AxisInfo(area, AxisInfo.AxisType.Z, (FarPoint.Win.Chart.Axis)target));
                }
            }
            else if (area is XYPlotArea)
            {
                // An XY area has lists of X and Y axes but a single Z axis, so only the Z case is
                // matched directly.
                XYPlotArea area2 = (XYPlotArea)area;
                foreach (ValueAxis axis in area2.XAxes)
                {
                    if (axis == target)
                    {
                        return (new AxisInfo(area, AxisInfo.AxisType.X, axis));
                    }
                }
                foreach (ValueAxis axis in area2.YAxes)
                {
                    if (axis == target)
                    {
                        return (new AxisInfo(area, AxisInfo.AxisType.Y, axis));
                    }
                }
                if (area2.ZAxis == target)
                {
                    return (new AxisInfo(area, AxisInfo.AxisType.Z, (FarPoint.Win.Chart.Axis)target));
                }
            }
            else if (area is XYZPlotArea)
            {
                // An XYZ area keeps a list for each of the three dimensions, so every axis is
                // found by iterating.
                XYZPlotArea area2 = (XYZPlotArea)area;
                foreach (ValueAxis axis in area2.XAxes)
                {
                    if (axis == target)
                    {
                        return (new AxisInfo(area, AxisInfo.AxisType.X, axis));
                    }
                }
                foreach (ValueAxis axis in area2.YAxes)
                {
                    if (axis == target)
                    {
                        return (new AxisInfo(area, AxisInfo.AxisType.Y, axis));
                    }
                }
                foreach (ValueAxis axis in area2.ZAxes)
                {
                    if (axis == target)
                    {
                        return (new AxisInfo(area, AxisInfo.AxisType.Z, axis));
                    }
                }
            }
            else if (area is RadarPlotArea)
            {
                // Radar and polar areas have one angular X axis and a list of Y axes of their own
                // axis types.
                RadarPlotArea area2 = (RadarPlotArea)area;
                if (target == area2.XAxis)
                {
                    return (new AxisInfo(area, AxisInfo.AxisType.X, (FarPoint.Win.Chart.Axis)target));
                }
                foreach (RadarValueAxis axis in area2.YAxes)
                {
                    if (axis == target)
                    {
                        return (new AxisInfo(area, AxisInfo.AxisType.Y, axis));
                    }
                }
            }
            else if (area is PolarPlotArea)
            {
                PolarPlotArea area2 = (PolarPlotArea)area;
                if (target == area2.XAxis)
                {
                    return (new AxisInfo(area, AxisInfo.AxisType.X, (FarPoint.Win.Chart.Axis)target));
                }
                foreach (PolarRadiusAxis axis in area2.YAxes)
                {
                    if (axis == target)
                    {
                        return (new AxisInfo(area, AxisInfo.AxisType.Y, axis));
                    }
                }
            }
        }
        // Label and legend areas are checked only after every plot area has been searched.
        foreach (LabelArea area in model.LabelAreas)
        {
            if (area == target) return target;
        }
        foreach (LegendArea area in model.LegendAreas)
        {
            if (area == target) return target;
        }
        return null;
    }

    /// <summary>
    /// Creates a series and adds it to collection, which is either a plot area or a container
    /// series. For a plot area, the series class is chosen by matching name against resource
    /// strings, and the choice depends on the area's exact type. For example, the point chart name
    /// gives PointSeries in a YPlotArea, XYPointSeries in an XYPlotArea and RadarPointSeries in a
    /// RadarPlotArea. For a container series, name is ignored and the child class is fixed by the
    /// container. Every new series then gets the default resource series name.
    /// </summary>
    internal static Series CreateSeries(object collection, string name)
    {
        Series newSeries = null;
        // The type tests below use GetType() ==, so only these exact plot area classes are
        // matched, not classes derived from them.
        if (collection is PlotArea)
        {
            PlotArea plotArea = (PlotArea)collection;
            if (plotArea.GetType() == typeof(YPlotArea))
            {
                if (Resources.LineChart.Equals(name))
                {
                    newSeries = new LineSeries();
                }
                else if (Resources.StackedLineChart.Equals(name))
                {
                    newSeries = new StackedLineSeries();
                }
                else if (Resources.PointChart.Equals(name))
                {
                    newSeries = new PointSeries();
                }
                else if (Resources.StackedPointChart.Equals(name))
                {
                    newSeries = new StackedPointSeries();
                }
                else if (Resources.BarChart.Equals(name))
                {
                    newSeries = new BarSeries();
                }
                else if (Resources.ClusteredBarChart.Equals(name))
                {
                    newSeries = new ClusteredBarSeries();
                }
                else if (Resources.StackedBarChart.Equals(name))
                {
                    newSeries = new StackedBarSeries();
                }
                else if (Resources.HighLowBarChart.Equals(name))
                {
                    newSeries = new HighLowBarSeries();
                }
                else if (Resources.HighLowCloseChart.Equals(name))
                {
                    newSeries = new HighLowCloseSeries();
                }
                else if (Resources.OpenHighLowCloseChart.Equals(name))
                {
                    newSeries = new OpenHighLowCloseSeries();
                }
                else if (Resources.CandleStickChart.Equals(name))
                {
                    newSeries = new CandlestickSeries();
                }
                else if (Resources.AreaChart.Equals(name))
                {
                    newSeries = new AreaSeries();
                }
                else if (Resources.StackedAreaChart.Equals(name))
                {
                    newSeries = new StackedAreaSeries();
                }
                else if (Resources.HighLowAreaChart.Equals(name))
                {
                    newSeries = new HighLowAreaSeries();
                }
                else if (Resources.ClusterdBoxWhiskerChart.Equals(name))
                {
                    newSeries = new ClusteredBoxWhiskerSeries();
                }
                else if (Resources.BoxWhiskerChart.Equals(name))
                {
                    newSeries = new BoxWhiskerSeries();
                }
                else if (Resources.FunnelChart.Equals(name))
                {
                    newSeries = new FunnelSeries();
                }
                else if (Resources.ParetoChart.Equals(name))
                {
                    newSeries = new ParetoSeries();
                }
                else if (Resources.HistogramChart.Equals(name))
                {
                    newSeries = new HistogramSeries();
                }
                else if (Resources.WaterfallChart.Equals(name))
                {
                    newSeries = new WaterfallSeries();
                }
            }
            else if (plotArea.GetType() == typeof(XYPlotArea))
            {
                if (Resources.PointChart.Equals(name))
                {
                    newSeries = new XYPointSeries();
                }
                else if (Resources.LineChart.Equals(name))
                {
                    newSeries = new XYLineSeries();
                }
                else if (Resources.BubbleChart.Equals(name))
                {
                    newSeries = new XYBubbleSeries();
                }
            }
            else if (plotArea.GetType() == typeof(XYZPlotArea))
            {
                if (Resources.PointChart.Equals(name))
                {
                    newSeries = new XYZPointSeries();
                }
                else if (Resources.LineChart.Equals(name))
                {
                    newSeries = new XYZLineSeries();
                }
                else if (Resources.SurfaceChart.Equals(name))
                {
                    newSeries = new XYZSurfaceSeries();
                }
            }
            else if (plotArea.GetType() == typeof(PiePlotArea))
            {
                // Pie and sunburst areas take a single series kind, so name is not consulted for
                // them.
                newSeries = new PieSeries();
            }
            else if (plotArea.GetType() == typeof(SunburstPlotArea))
            {
                newSeries = new SunburstSeries();
            }
            else if (plotArea.GetType() == typeof(PolarPlotArea))
            {
                if (Resources.PointChart.Equals(name))
                {
                    newSeries = new PolarPointSeries();
                }
                else if (Resources.LineChart.Equals(name))
                {
                    newSeries = new PolarLineSeries();
                }
                else if (Resources.AreaChart.Equals(name))
                {
                    newSeries = new PolarAreaSeries();
                }
            }
            else if (plotArea.GetType() == typeof(RadarPlotArea))
            {
                if (Resources.PointChart.Equals(name))
                {
                    newSeries = new RadarPointSeries();
                }
                else if (Resources.LineChart.Equals(name))
                {
                    newSeries = new RadarLineSeries();
                }
                else if (Resources.AreaChart.Equals(name))
                {
                    newSeries = new RadarAreaSeries();
                }
            }
            else if (plotArea.GetType() == typeof (TreemapPlotArea))
            {
                if (Resources.TreeMapChart.Equals(name))
                {
                    newSeries = new TreemapSeries();
                }
                
            }
            // The series is attached here, once the type-specific branch has built it.
            plotArea.Series.Add(newSeries);

        }
        else if (collection is ClusteredBarSeries)
        {
            // Each container gets one child kind: clustered and stacked bar containers get
            // BarSeries, a box-whisker cluster gets BoxWhiskerSeries, and a stacked line, area or
            // point container gets the matching single series.
            newSeries = new BarSeries();
            ClusteredBarSeries series = (ClusteredBarSeries)collection;
            series.Series.Add((BarSeries)newSeries);

        }
        else if (collection is ClusteredBoxWhiskerSeries)
        {
            newSeries = new BoxWhiskerSeries();
            ClusteredBoxWhiskerSeries series = (ClusteredBoxWhiskerSeries)collection;
            series.Series.Add((BoxWhiskerSeries)newSeries);
        }
        else if (collection is StackedBarSeries)
        {
            newSeries = new BarSeries();
            StackedBarSeries series = (StackedBarSeries)collection;
            series.Series.Add((BarSeries)newSeries);
        }
        else if (collection is StackedLineSeries)
        {
            newSeries = new LineSeries();
            StackedLineSeries series = (StackedLineSeries)collection;
            series.Series.Add((LineSeries)newSeries);
        }
        else if (collection is StackedAreaSeries)
        {
            newSeries = new AreaSeries();
            StackedAreaSeries series = (StackedAreaSeries)collection;
            series.Series.Add((AreaSeries)newSeries);
        }
        else if (collection is StackedPointSeries)
        {
            newSeries = new PointSeries();
            StackedPointSeries series = (StackedPointSeries)collection;
            series.Series.Add((PointSeries)newSeries);
        }
        // This runs for both the plot-area path and the container path, so every created series
        // starts with the same resource name.
        newSeries.SeriesName = Resources.SeriesName;
        return newSeries;
    }

    /// <summary>
    /// Creates the plot area whose resource name equals name, gives it a fixed starting rotation
    /// and elevation, and appends it to the model. If no name matches, it returns null and the
    /// model is not changed.
    /// </summary>
    internal static PlotArea CreatePlotArea(ChartModel model, string name)
    {
        PlotArea plotarea = null; 
        if (Resources.YPlotArea.Equals(name))
        {
            plotarea = new YPlotArea();
        }
        else if (Resources.XYPlotArea.Equals(name))
        {
            plotarea = new XYPlotArea();
        }
        else if (Resources.XYZPlotArea.Equals(name))
        {
            plotarea = new XYZPlotArea();
        }
        else if (Resources.PiePlotArea.Equals(name))
        {
            plotarea = new PiePlotArea();
        }
        else if (Resources.SunburstPlotArea.Equals(name))
        {
            plotarea = new SunburstPlotArea();
        }
        else if (Resources.PolarPlotArea.Equals(name))
        {
            plotarea = new PolarPlotArea();
        }
        else if (Resources.RadarPlotArea.Equals(name))
        {
            plotarea = new RadarPlotArea();
        }
        else if (Resources.TreeMapPlotArea.Equals(name))
        {
            plotarea = new TreemapPlotArea();
        }

        // The view angles are set before the area is added, so the area already carries them when
        // it joins the model's collection.
        if (plotarea!= null)
        {
            plotarea.Rotation = -21;
            plotarea.Elevation = 15;

            model.PlotAreas.Add(plotarea);
        }
        return plotarea;
    }

    /// <summary>
    /// Creates a directional or positional light and adds it to lightcollection. Each kind is
    /// recognised by either its context-menu text or its plain resource name, so menu commands and
    /// other callers can use the same method.
    /// </summary>
    internal static Light CreateLightByName(LightCollection lightcollection, string name)
    {
        Light newlight = null;
        if (name == Resources.ContextMenuTextNewDirectionalLight || name == Resources.DirectionalLight)
        {
            newlight = new DirectionalLight();
        }
        else if (name == Resources.ContextMenuTextNewPositionalLight || name == Resources.PositionalLight)
        {
            newlight = new PositionalLight();
        }
        lightcollection.Add(newlight);
        return newlight;
    }

    /// <summary>
    /// Appends a new axis of the type matching the given axis collection and returns it. The new
    /// axis's AxisId and the index out-parameter are both set to the collection size before the
    /// add, which is the new axis's position. For example, a collection holding two axes gives
    /// AxisId 2 and index 2.
    /// </summary>
    internal static Axis AddAxis(object axisCollection, ref int index)
    {
        Axis newaxis = null;
        // Reset first, so that a collection of any other type leaves index at 0 and the method
        // returns null.
        index = 0;
        if (axisCollection is ValueAxisCollection)
        {
            ValueAxisCollection collection = axisCollection as ValueAxisCollection;
            ValueAxis newaxis2 = new ValueAxis();
            newaxis2.AxisId = collection.Count;
            index = collection.Count;
            newaxis = newaxis2;
            collection.Add(newaxis2);
        }
        else if (axisCollection is PolarRadiusAxisCollection)
        {
            PolarRadiusAxisCollection collection = axisCollection as PolarRadiusAxisCollection;
            PolarRadiusAxis newaxis2 = new PolarRadiusAxis();
            newaxis2.AxisId = collection.Count;
            newaxis = newaxis2;
            index = collection.Count;
            collection.Add(newaxis2);
        }
        else if (axisCollection is RadarValueAxisCollection)
        {
            RadarValueAxisCollection collection = axisCollection as RadarValueAxisCollection;
            RadarValueAxis newaxis2 = new RadarValueAxis();
            newaxis2.AxisId = collection.Count;
            index = collection.Count;
            newaxis = newaxis2;
            collection.Add(newaxis2);
        }

        return newaxis;
    }
 
    /// <summary>
    /// Reports whether any value or category collection of the series is bound to a data source,
    /// that is, whether its DataSource is non-null. Each branch knows which collections its series
    /// type exposes. The first matching branch in each else-if chain decides, and a series type not
    /// listed here yields false.
    /// </summary>
    internal static bool HasDataSource(Series series)
    {
        if (series is YSeries)
        {
            YSeries yseries = series as YSeries;
            // CategoryNames is checked for every YSeries before its type-specific value
            // collections.
            if (yseries.CategoryNames.DataSource != null) return true;
            if (yseries is BarSeries)
            {
                BarSeries bar = yseries as BarSeries;
                if (bar.Values.DataSource != null) return true;
            }
            else if (yseries is BoxWhiskerSeries)
            {
                BoxWhiskerSeries box = yseries as BoxWhiskerSeries;
                if (box.Values.DataSource != null) return true;
            }
            else if (yseries is LineSeries)
            {
                LineSeries line = yseries as LineSeries;
                if (line.Values.DataSource != null) return true;
            }
            else if (yseries is AreaSeries)
            {
                AreaSeries area = yseries as AreaSeries;
                if (area.Values.DataSource != null) return true;
            }
            else if (yseries is CandlestickSeries)
            {
                CandlestickSeries candle = yseries as CandlestickSeries;
                if (candle.OpenValues.DataSource != null ||
                    candle.HighValues.DataSource != null ||
                    candle.LowValues.DataSource != null ||
                    candle.CloseValues.DataSource != null) return true;

            }
            else if (yseries is HighLowBarSeries)
            {
                HighLowBarSeries bar = yseries as HighLowBarSeries;
                if (bar.HighValues.DataSource != null ||
                    bar.LowValues.DataSource != null) return true;
            }
            else if (yseries is HighLowAreaSeries)
            {
                HighLowAreaSeries area = yseries as HighLowAreaSeries;
                if (area.HighValues.DataSource != null ||
                    area.LowValues.DataSource != null) return true;
            }
            else if (yseries is HighLowCloseSeries)
            {
                HighLowCloseSeries close = yseries as HighLowCloseSeries;
                if (close.HighValues.DataSource != null ||
                    close.LowValues.DataSource != null ||
                    close.CloseValues.DataSource != null)
                    return true;
            }
            else if (yseries is OpenHighLowCloseSeries)
            {
                OpenHighLowCloseSeries open = yseries as OpenHighLowCloseSeries;
                if (open.OpenValues.DataSource != null ||
                    open.HighValues.DataSource != null ||
                    open.LowValues.DataSource != null ||
                    open.CloseValues.DataSource != null)
                    return true;
            }

        }
        else if (series is XYSeries)
        {
            if (series is XYPointSeries)
            {
                XYPointSeries xy = series as XYPointSeries;
                if (xy.XValues.DataSource != null ||
                xy.YValues.DataSource != null)
                    return true;
            }
            else if (series is XYLineSeries)
            {
                XYLineSeries line = series as XYLineSeries;
                if (line.XValues.DataSource != null ||
                    line.YValues.DataSource != null)
                    return true;
            }
            else if (series is XYBubbleSeries)
            {
                XYBubbleSeries xyb = series as XYBubbleSeries;
                if (xyb.XValues.DataSource != null ||
                    xyb.YValues.DataSource != null ||
                    xyb.SizeValues.DataSource != null)
                    return true;
            }
        }
        else if (series is XYZSeries)
        {
            if (series is XYZPointSeries)
            {
                XYZPointSeries xyz = series as XYZPointSeries;
                if (xyz.XValues.DataSource != null ||
                    xyz.YValues.DataSource != null ||
                    xyz.ZValues.DataSource != null)
                    return true;
            }
            else if (series is XYZLineSeries)
            {
                XYZLineSeries xyzl = series as XYZLineSeries;
                if (xyzl.XValues.DataSource != null ||
                    xyzl.YValues.DataSource != null ||
                    xyzl.ZValues.DataSource != null)
                    return true;
            }
            else if (series is XYZSurfaceSeries)
            {
                XYZSurfaceSeries xyzs = series as XYZSurfaceSeries;
                // A surface series holds several value collections, one per row, so binding any
                // one of them counts.
                foreach (DoubleCollection values in xyzs.Values)
                {
                    if (values.DataSource != null) return true;
                }
            }
        }
        else if (series is PolarSeries)
        {
            if (series is PolarPointSeries)
            {
                PolarPointSeries polar = series as PolarPointSeries;
                if (polar.XValues.DataSource != null || polar.YValues.DataSource != null)
                    return true;
            }
            else if (series is PolarLineSeries)
            {
                PolarLineSeries polar = series as PolarLineSeries;
                if (polar.XValues.DataSource != null || polar.YValues.DataSource != null)
                    return true;
            }
            else if (series is PolarAreaSeries)
            {
                PolarAreaSeries polar = series as PolarAreaSeries;
                if (polar.XValues.DataSource != null || polar.YValues.DataSource != null)
                    return true;
            }
        }
        else if (series is RadarSeries)
        {
            if (series is RadarPointSeries)
            {
                RadarPointSeries radar = series as RadarPointSeries;
                if (radar.Values.DataSource != null) return true;
            }
            else if (series is RadarLineSeries)
            {
                RadarLineSeries radar = series as RadarLineSeries;
                if (radar.Values.DataSource != null) return true;
            }
            else if (series is RadarAreaSeries)
            {
                RadarAreaSeries radar = series as RadarAreaSeries;
                if (radar.Values.DataSource != null) return true;
            }

        }
        else if (series is PieSeries)
        {
            PieSeries pie = series as PieSeries;
            if (pie.Values.DataSource != null ||
                pie.CategoryNames.DataSource != null) return true;
        }
        else if (series is TreemapSeries)
        {
            TreemapSeries tree = series as TreemapSeries;
            if (tree.Values.DataSource != null ||
                tree.CategoryNames.DataSource != null) return true;
        }
        else if (series is SunburstSeries)
        {
            SunburstSeries sun = series as SunburstSeries;
            if (sun.Values.DataSource != null ||
                sun.CategoryNames.DataSource != null) return true;
        }
        // Reached when the series type has no branch here or none of its checked collections is
        // bound.
        return false;
    }

   

    #region Import Image

    /// <summary>
    /// load the image from the specified file, scaled for display.
    /// </summary>
    /// <param name="srcFile">path of the image</param>
    internal static Image LoadImageFromFile(string srcFile)  
    {
        
        // Loads the image at srcFile, scaled to fit the screen, or returns null after showing an
        // error message box if the file cannot be read or decoded. The caller owns the returned
        // image.
        Image srcImage = null;
        try
        {
            string ext = System.IO.Path.GetExtension(srcFile);                
            // The extension test is case-insensitive, so ".ICO" also takes the icon path.
            if (ext.IndexOf(".ico", 0, StringComparison.OrdinalIgnoreCase) != -1)
            {
                try
                {
                    // If the icon cannot be extracted, the error is swallowed and the file falls
                    // through to the general stream loader below.
                    srcImage = Icon.ExtractAssociatedIcon(srcFile).ToBitmap();
                }
                catch { }
                // An icon that loads is returned as its bitmap without passing through
                // ConvertImageForDisplay, so it is not screen-fitted.
                if (srcImage != null)
                {
                    return srcImage;
                }
            }
            // The stream is opened read-only and disposed when the block ends.
            using (FileStream fs = new FileStream(srcFile, FileMode.Open, FileAccess.Read))
            {
                //create image from file stream
                using (Image image = Image.FromStream(fs))
                {
                    // GDI+ needs the stream to stay open while an image read from it is in use.
                    // Converting into a new bitmap here lets both the decoded image and the stream
                    // be disposed safely.
                    srcImage = ConvertImageForDisplay(image);
                }
                // After everything, close the file stream.
                fs.Close();
            }


        }
        catch
        {
            // Any failure in extension handling, opening, decoding or converting lands here, and
            // srcImage is returned as whatever it held, null if conversion never finished.
            MessageBox.Show(Resources.OpenFileErrorMessage, Resources.OpenFileTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        return srcImage;
    }

    /// <summary>
    /// scale image based on the screen dimension
    /// </summary>
    /// <param name="src">source image</param>
    internal static Image ConvertImageForDisplay(Image src)
    {
        // Returns a new bitmap from src: metafiles are rendered to a raster at their own size, and
        // other images are scaled down to fit the screen's working area. src is not disposed, and
        // result stays null if no PNG encoder is installed.
        Image result = null;
        // WMF and EMF images are recognised by the RawFormat GUID they were loaded with.
        if (src.RawFormat.Guid == ImageFormat.Wmf.Guid || src.RawFormat.Guid == ImageFormat.Emf.Guid)
        {
            #region MetaFile handling
            //convert metafile to png
            ImageCodecInfo[] codecInfos = ImageCodecInfo.GetImageEncoders();

            // The metafile is encoded as PNG into memory and decoded again, turning vector content
            // into pixels.
            foreach (ImageCodecInfo info in codecInfos)
            {
                if (info.FormatID == ImageFormat.Png.Guid)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Passing null encoder parameters uses the encoder's defaults. The stream
                        // is rewound before decoding because Save leaves the position at the end.
                        src.Save(ms, info, null);
                        ms.Seek(0, SeekOrigin.Begin);

                        using (Image img = Image.FromStream(ms))
                        {
                            // The decoded PNG depends on the memory stream, so it is copied into a
                            // new bitmap before the stream is disposed. The break stops at the
                            // first PNG encoder.
                            result = ResizeImage(img, img.Width, img.Height);
                            break;
                        }
                    }
                }
            }
            #endregion
        }
        else
        {
            #region Image
            int width;
            int height;
            // The working area is that of the screen containing point (0, 0), which excludes
            // regions such as the taskbar.
            Rectangle r = Screen.GetWorkingArea(new Point(0, 0));

            // Only images larger than the working area on at least one side are shrunk; smaller
            // ones keep their size but are still copied.
            if (r.Width < src.Width || r.Height < src.Height)
            {
                float xRatio = src.Width / (float)r.Width;
                float yRatio = src.Height / (float)r.Height;
                // The larger ratio fits both sides and keeps the aspect ratio. For example, a
                // 3000x1000 image on a 1920x1040 area gives ratios 1.5625 and about 0.96; dividing
                // by 1.5625 gives 1920x640. The int casts truncate any fraction.
                float ratio = Math.Max(xRatio, yRatio);

                width = (int)(src.Width / ratio);
                height = (int)(src.Height / ratio);
            }
            else
            {
                width = src.Width;
                height = src.Height;
            }

            result = ResizeImage(src, width, height);
            #endregion
        }
        return result;
    }


    /// <summary>
    /// Draws image into a new Bitmap of the given size with high-quality interpolation, smoothing,
    /// pixel offset and compositing. It returns that bitmap, which the caller owns, and leaves the
    /// source image untouched. width and height must be positive, or the Bitmap constructor throws.
    /// </summary>
    internal static Image ResizeImage(Image image, int width, int height)
    {
        Bitmap bitmap = new Bitmap(width, height);
        using (Graphics graph = Graphics.FromImage(bitmap))
        {
            graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            graph.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            graph.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

            // The image is stretched to fill the whole target rectangle, so the caller has to pass
            // proportional sizes to avoid distortion.
            graph.DrawImage(image, 0, 0, width, height);
        }

        return bitmap;
    }

    #endregion



    /// <summary>
    /// Strips one wrapper layer: an AxisBinding becomes its target axis, an AxisInfo becomes its
    /// axis, and anything else, including null, is returned unchanged.
    /// </summary>
    internal static object UnwrapChartObject(object target)
    {
        if (target is AxisBinding)
        {
            target = ((AxisBinding)target).TargetAxis;
        }
        else if (target is AxisInfo)
        {
            target = ((AxisInfo)target).Axis;
        }
        return target;
    }

    /// <summary>
    /// Collects the YSeries held in the Tags of node's descendants, depth first in tree order;
    /// node's own Tag is not examined.
    /// </summary>
    internal static List<YSeries> GetSeriesFromNodes(TreeNode node)
    {
        List<YSeries> list = new List<YSeries>();
        // A null node gives an empty list rather than an exception, so callers can pass a missing
        // node directly.
        if (node == null) return list;
        foreach (TreeNode childNode in node.Nodes)
        {
            object target = ChartHelper.UnwrapChartObject(childNode.Tag);
            // A plain YSeries is collected and its children are not searched. A mix series is not
            // collected; instead, the else branch descends into it so the series nested inside it
            // are gathered.
            if (target is YSeries && !(target is IMixSeries))
            {
                list.Add(target as YSeries);
            }
            else
            {                    
                // Any other Tag, such as a plot area or a wrapper that does not unwrap to a
                // series, is treated as a grouping node and searched recursively.
                list.AddRange(GetSeriesFromNodes(childNode));
            }
        }
        return list;
    }

    /// <summary>
    /// Tells whether the ValueAxis behind node's Tag is used as the Y axis of a histogram-type or
    /// mix series anywhere in node's TreeView. It returns false for a detached node, a non-axis Tag
    /// or an empty tree.
    /// </summary>
    internal static bool HasHistogramOnAxis(TreeNode node)
    {
        if (node != null && node.TreeView != null)
        {
            // The Tag may hold an AxisInfo or AxisBinding, so it is unwrapped first to reach the
            // axis itself.
            object target = ChartHelper.UnwrapChartObject(node.Tag);
            if (target is ValueAxis)
            {
                if (node.TreeView.Nodes != null && node.TreeView.Nodes.Count > 0)
                {
                    List<YSeries> list = new List<YSeries>();
                    // Every root of the tree is searched, so the series list spans all plot areas
                    // shown in the view, not only the axis's own branch.
                    foreach (TreeNode subNode in node.TreeView.Nodes)
                    {
                        list.AddRange(GetSeriesFromNodes(subNode));
                    }                                                                          
                    if (list.Count > 0)
                    {
                        ValueAxis secondAxis = target as ValueAxis;
                        foreach (YSeries series in list)
                        {
                            // The match uses AxisId alone. For example, an axis with AxisId 1
                            // matches a HistogramSeries whose YAxisId is 1.
                            if (series.YAxisId == secondAxis.AxisId)
                                if (series is HistogramSeries ||
                                    series is IMixSeries ||
                                    series is HistogramBar ||
                                    series is HistogramLine ||
                                    series is HistogramSeries)
                                {
                                    return true;
                                }
                        }
                    }
                }
            }
        }
        return false;
    }

}
