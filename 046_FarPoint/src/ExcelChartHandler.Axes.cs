using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;
using FarPoint.Excel;
using PlotArea = FarPoint.Win.Chart.PlotArea;
using Line = FarPoint.Win.Chart.Line;
using Fill = FarPoint.Win.Chart.Fill;

/// <summary>
/// Axes read from a file: grid lines, axis lines, ticks, visibility, label fonts, directions and
/// offsets, set on the axis an Excel plot area kind, axis kind and index name.
/// </summary>
internal partial class ExcelChartHandler
{
    /// <summary>
    /// The axes of the chart's plot areas of that kind that the Excel axis names: in a Y plot area
    /// the category axis (index 0 only), a value axis by index or the series axis; in an XY plot
    /// area the X or Y value axis by index or the series axis; in an XYZ plot area the X, Y or Z
    /// value axis by index; in a radar plot area the category axis (index 0) or a value axis by
    /// index. Each is an IndexAxis, ValueAxis, RadarIndexAxis or RadarValueAxis.
    /// </summary>
    private List<object> FindAxes(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex)
    {
        List<object> axes = new List<object>();
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart == null || chart.Model == null || chart.Model.PlotAreas == null)
        {
            return axes;
        }
        foreach (PlotArea plotArea in chart.Model.PlotAreas)
        {
            object axis = null;
            if (plotArea is YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.YPlotArea)
            {
                YPlotArea y = (YPlotArea)plotArea;
                if (axisType == FarPoint.Excel.AxisType.CategoryAxis && axisIndex == 0) axis = y.XAxis;
                else if (axisType == FarPoint.Excel.AxisType.ValueAxis && axisIndex < y.YAxes.Count) axis = y.YAxes[axisIndex];
                else if (axisType == FarPoint.Excel.AxisType.SeriesAxis) axis = y.ZAxis;
            }
            else if (plotArea is XYPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYPlotArea)
            {
                XYPlotArea xy = (XYPlotArea)plotArea;
                if (axisType == FarPoint.Excel.AxisType.CategoryAxis && axisIndex < xy.XAxes.Count) axis = xy.XAxes[axisIndex];
                else if (axisType == FarPoint.Excel.AxisType.ValueAxis && axisIndex < xy.YAxes.Count) axis = xy.YAxes[axisIndex];
                else if (axisType == FarPoint.Excel.AxisType.SeriesAxis) axis = xy.ZAxis;
            }
            else if (plotArea is XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZPlotArea)
            {
                XYZPlotArea xyz = (XYZPlotArea)plotArea;
                if (axisType == FarPoint.Excel.AxisType.CategoryAxis && axisIndex < xyz.XAxes.Count) axis = xyz.XAxes[axisIndex];
                else if (axisType == FarPoint.Excel.AxisType.ValueAxis && axisIndex < xyz.YAxes.Count) axis = xyz.YAxes[axisIndex];
                else if (axisType == FarPoint.Excel.AxisType.SeriesAxis && axisIndex < xyz.ZAxes.Count) axis = xyz.ZAxes[axisIndex];
            }
            else if (plotArea is RadarPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.RadarPlotArea)
            {
                RadarPlotArea radar = (RadarPlotArea)plotArea;
                if (axisType == FarPoint.Excel.AxisType.CategoryAxis && axisIndex == 0) axis = radar.XAxis;
                else if (axisType == FarPoint.Excel.AxisType.ValueAxis && axisIndex < radar.YAxes.Count) axis = radar.YAxes[axisIndex];
            }
            if (axis != null)
            {
                axes.Add(axis);
            }
        }
        return axes;
    }

    /// <summary>Shows or hides the major grid lines; a null border keeps the current line.</summary>
    public bool ExcelSetAxisMajorGridLine(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, BorderLine borderLine, bool visible)
    {
        Line line = this.CreateLine(borderLine);
        foreach (object axis in this.FindAxes(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex))
        {
            switch (axis)
            {
                case IndexAxis a: a.MajorGridVisible = visible; if (line != null) a.MajorGridLine = line; break;
                case ValueAxis a: a.MajorGridVisible = visible; if (line != null) a.MajorGridLine = line; break;
                case RadarIndexAxis a: a.MajorGridVisible = visible; if (line != null) a.MajorGridLine = line; break;
                case RadarValueAxis a: a.MajorGridVisible = visible; if (line != null) a.MajorGridLine = line; break;
            }
        }
        return true;
    }

    /// <summary>Shows or hides the minor grid lines; a null border keeps the current line.</summary>
    public bool ExcelSetAxisMinorGridLine(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, BorderLine borderLine, bool visible)
    {
        Line line = this.CreateLine(borderLine);
        foreach (object axis in this.FindAxes(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex))
        {
            switch (axis)
            {
                case IndexAxis a: a.MinorGridVisible = visible; if (line != null) a.MinorGridLine = line; break;
                case ValueAxis a: a.MinorGridVisible = visible; if (line != null) a.MinorGridLine = line; break;
                case RadarIndexAxis a: a.MinorGridVisible = visible; if (line != null) a.MinorGridLine = line; break;
                case RadarValueAxis a: a.MinorGridVisible = visible; if (line != null) a.MinorGridLine = line; break;
            }
        }
        return true;
    }

    /// <summary>Shows or hides the axis line; a null border keeps the current line.</summary>
    public bool ExcelSetAxisRuleLine(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, BorderLine borderLine, bool visible)
    {
        Line line = this.CreateLine(borderLine);
        foreach (object axis in this.FindAxes(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex))
        {
            switch (axis)
            {
                case IndexAxis a: a.RulerVisible = visible; if (line != null) a.RulerLine = line; break;
                case ValueAxis a: a.RulerVisible = visible; if (line != null) a.RulerLine = line; break;
                case RadarIndexAxis a: a.RulerVisible = visible; if (line != null) a.RulerLine = line; break;
                case RadarValueAxis a: a.RulerVisible = visible; if (line != null) a.RulerLine = line; break;
            }
        }
        return true;
    }

    /// <summary>The major ticks, minor ticks and labels shown, in that order of the flags.</summary>
    public bool ExcelSetAxisTick(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, bool majorTickVisible, bool minorTickVisible, bool labelVisible)
    {
        foreach (object axis in this.FindAxes(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex))
        {
            switch (axis)
            {
                case IndexAxis a: a.MajorTickVisible = majorTickVisible; a.MinorTickVisible = minorTickVisible; a.LabelVisible = labelVisible; break;
                case ValueAxis a: a.MajorTickVisible = majorTickVisible; a.MinorTickVisible = minorTickVisible; a.LabelVisible = labelVisible; break;
                case RadarIndexAxis a: a.MajorTickVisible = majorTickVisible; a.MinorTickVisible = minorTickVisible; a.LabelVisible = labelVisible; break;
                case RadarValueAxis a: a.MajorTickVisible = majorTickVisible; a.MinorTickVisible = minorTickVisible; a.LabelVisible = labelVisible; break;
            }
        }
        return true;
    }

    /// <summary>A hidden axis hides its labels, ticks and line together.</summary>
    public bool ExcelSetAxisVisible(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, bool visible)
    {
        foreach (object axis in this.FindAxes(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex))
        {
            switch (axis)
            {
                case IndexAxis a: a.LabelVisible = a.MajorTickVisible = a.MinorTickVisible = a.RulerVisible = visible; break;
                case ValueAxis a: a.LabelVisible = a.MajorTickVisible = a.MinorTickVisible = a.RulerVisible = visible; break;
                case RadarIndexAxis a: a.LabelVisible = a.MajorTickVisible = a.MinorTickVisible = a.RulerVisible = visible; break;
                case RadarValueAxis a: a.LabelVisible = a.MajorTickVisible = a.MinorTickVisible = a.RulerVisible = visible; break;
            }
        }
        return true;
    }

    /// <summary>Label font and colour, with horizontal text that is not rotated.</summary>
    public bool ExcelSetAxisLabels(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, Font font, Color foreColor)
    {
        return this.ExcelSetAxisLabels(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex, font, foreColor, FarPoint.Excel.TextVerticalType.horz, 0);
    }

    /// <summary>Label font, colour (one solid fill shared by the axes), direction and rotation angle.</summary>
    public bool ExcelSetAxisLabels(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, Font font, Color foreColor, FarPoint.Excel.TextVerticalType verticalType, int labelAngle)
    {
        Fill fill = this.CreateSolidFill(foreColor);
        TextDirection direction = this.ToTextDirection(verticalType);
        foreach (object axis in this.FindAxes(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex))
        {
            switch (axis)
            {
                case IndexAxis a: a.LabelTextFont = font; a.LabelTextFill = fill; a.LabelTextDirection = direction; a.LabelRotationAngle = labelAngle; break;
                case ValueAxis a: a.LabelTextFont = font; a.LabelTextFill = fill; a.LabelTextDirection = direction; a.LabelRotationAngle = labelAngle; break;
                case RadarIndexAxis a: a.LabelTextFont = font; a.LabelTextFill = fill; a.LabelTextDirection = direction; a.LabelRotationAngle = labelAngle; break;
                case RadarValueAxis a: a.LabelTextFont = font; a.LabelTextFill = fill; a.LabelTextDirection = direction; a.LabelRotationAngle = labelAngle; break;
            }
        }
        return true;
    }

    public bool ExcelSetAxisOffset(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, short offset)
    {
        return this.ExcelSetAxisInfo(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex, offset, false);
    }

    /// <summary>
    /// Only the category axis of a Y plot area takes a label offset (the file's value / 20) and
    /// multi-level labels; other axes are left as they are.
    /// </summary>
    public bool ExcelSetAxisInfo(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, short offset, bool multiLevel)
    {
        if (plotAreaType == FarPoint.Excel.PlotAreaType.YPlotArea && axisType == FarPoint.Excel.AxisType.CategoryAxis)
        {
            foreach (object axis in this.FindAxes(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex))
            {
                IndexAxis a = axis as IndexAxis;
                if (a != null)
                {
                    a.LabelOffset = offset / 20f;
                    a.MultiLevel = multiLevel;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Where an axis crosses, as the chart layer places it: automatic at the origin, at the
    /// maximum or minimum, or at a custom value.
    /// </summary>
    private static FarPoint.Win.Chart.AxisLocation ToChartAxisLocation(FarPoint.Excel.AxisLocation location)
    {
        switch (location)
        {
            case FarPoint.Excel.AxisLocation.AtMaximum: return FarPoint.Win.Chart.AxisLocation.Maximum;
            case FarPoint.Excel.AxisLocation.AtMinimum: return FarPoint.Win.Chart.AxisLocation.Minimum;
            case FarPoint.Excel.AxisLocation.Custom: return FarPoint.Win.Chart.AxisLocation.Value;
            default: return FarPoint.Win.Chart.AxisLocation.Origin;
        }
    }

    public bool ExcelCreateXAxis(short sheetIndex, int chartIndex, int axisIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisLocation location)
    {
        return this.ExcelCreateXAxis(sheetIndex, chartIndex, axisIndex, plotAreaType, location, 1, false, true);
    }

    /// <summary>
    /// Places the category axis of a Y plot area (index 0; an automatic axis unless the file says
    /// dates) or adds the X value axis of an XY or XYZ plot area at the end when it is not there
    /// yet, else places it. The custom value is kept only for a custom crossing.
    /// </summary>
    public bool ExcelCreateXAxis(short sheetIndex, int chartIndex, int axisIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisLocation location, double customValue, bool isDate, bool isAuto)
    {
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart == null || chart.Model == null || chart.Model.PlotAreas == null)
        {
            return true;
        }
        FarPoint.Win.Chart.AxisLocation chartLocation = ToChartAxisLocation(location);
        bool custom = chartLocation == FarPoint.Win.Chart.AxisLocation.Value;
        foreach (PlotArea plotArea in chart.Model.PlotAreas)
        {
            if (plotArea is YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.YPlotArea)
            {
                IndexAxis axis = ((YPlotArea)plotArea).XAxis;
                if (axisIndex == 0 && axis != null)
                {
                    axis.Location = chartLocation;
                    if (custom) axis.LocationCustomValue = customValue;
                    axis.AxisType = isAuto ? IndexAxisType.Automatic : isDate ? IndexAxisType.Date : IndexAxisType.Text;
                }
            }
            else if (plotArea is XYPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYPlotArea)
            {
                this.PlaceValueAxis(((XYPlotArea)plotArea).XAxes, axisIndex, chartLocation, customValue);
            }
            else if (plotArea is XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZPlotArea)
            {
                XYZPlotArea xyz = (XYZPlotArea)plotArea;
                this.PlaceValueAxis(xyz.XAxes, axisIndex, chartLocation, customValue);
                if (xyz.ZAxes.Count == 0)
                {
                    xyz.ZAxes.Add(new ValueAxis());
                }
            }
        }
        return true;
    }

    public bool ExcelCreateYAxis(short sheetIndex, int chartIndex, int axisIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisLocation location)
    {
        return this.ExcelCreateYAxis(sheetIndex, chartIndex, axisIndex, plotAreaType, location, 1);
    }

    /// <summary>
    /// Adds the value axis at the end when the plot area has fewer (its id is the index asked
    /// for), else places the existing one; a radar value axis is only added.
    /// </summary>
    public bool ExcelCreateYAxis(short sheetIndex, int chartIndex, int axisIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisLocation location, double customCrossValue)
    {
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart == null || chart.Model == null || chart.Model.PlotAreas == null)
        {
            return true;
        }
        FarPoint.Win.Chart.AxisLocation chartLocation = ToChartAxisLocation(location);
        foreach (PlotArea plotArea in chart.Model.PlotAreas)
        {
            if (plotArea is YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.YPlotArea)
                this.PlaceValueAxis(((YPlotArea)plotArea).YAxes, axisIndex, chartLocation, customCrossValue);
            else if (plotArea is XYPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYPlotArea)
                this.PlaceValueAxis(((XYPlotArea)plotArea).YAxes, axisIndex, chartLocation, customCrossValue);
            else if (plotArea is XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZPlotArea)
                this.PlaceValueAxis(((XYZPlotArea)plotArea).YAxes, axisIndex, chartLocation, customCrossValue);
            else if (plotArea is RadarPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.RadarPlotArea)
            {
                RadarPlotArea radar = (RadarPlotArea)plotArea;
                if (axisIndex >= radar.YAxes.Count)
                {
                    RadarValueAxis axis = new RadarValueAxis();
                    axis.AxisId = axisIndex;
                    radar.YAxes.Add(axis);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Places the series axis: in a Y plot area at the far side for a maximum crossing, else the
    /// near side; in an XYZ plot area the first Z axis as the crossing says.
    /// </summary>
    public bool ExcelCreateZAxis(short sheetIndex, int chartIndex, int axisIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisLocation location)
    {
        if (axisIndex != 0)
        {
            return true;
        }
        foreach (object axis in this.FindAxes(sheetIndex, chartIndex, plotAreaType, FarPoint.Excel.AxisType.SeriesAxis, axisIndex))
        {
            if (axis is IndexAxis)
                ((IndexAxis)axis).Location = location == FarPoint.Excel.AxisLocation.AtMaximum ? FarPoint.Win.Chart.AxisLocation.Far : FarPoint.Win.Chart.AxisLocation.Near;
            else if (axis is ValueAxis && plotAreaType == FarPoint.Excel.PlotAreaType.XYZPlotArea)
                ((ValueAxis)axis).Location = ToChartAxisLocation(location);
        }
        return true;
    }

    private void PlaceValueAxis(ValueAxisCollection axes, int axisIndex, FarPoint.Win.Chart.AxisLocation location, double customValue)
    {
        ValueAxis axis;
        if (axisIndex >= axes.Count)
        {
            axis = new ValueAxis();
            axis.AxisId = axisIndex;
            axes.Add(axis);
        }
        else
        {
            axis = axes[axisIndex];
        }
        axis.Location = location;
        if (location == FarPoint.Win.Chart.AxisLocation.Value)
        {
            axis.LocationCustomValue = customValue;
        }
    }

    /// <summary>A logarithmic scale (base 10 below 2) and the display units of the value axis.</summary>
    public bool ExcelSetYAxisScale(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, bool logarithmic, double logBase, double displayUnits)
    {
        double logarithmBase = logBase < 2d ? 10d : logBase;
        foreach (object axis in this.FindAxes(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex))
        {
            switch (axis)
            {
                case ValueAxis a: a.Logarithmic = logarithmic; a.LogarithmicBase = logarithmBase; a.DisplayUnits = displayUnits; break;
                case RadarValueAxis a: a.Logarithmic = logarithmic; a.LogarithmicBase = logarithmBase; a.DisplayUnits = displayUnits; break;
            }
        }
        return true;
    }

    public bool ExcelSetAxisLabelFormat(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int index, bool isBiff, int formatId, string formatCode)
    {
        return this.ExcelSetAxisLabelFormat(sheetIndex, chartIndex, plotAreaType, axisType, index, isBiff, formatId, formatCode, false);
    }

    /// <summary>
    /// The number format of the axis labels, by format id or code (false when neither is given);
    /// category axes format dates when the file says the axis holds dates; value axes show
    /// negative numbers red when the format says so.
    /// </summary>
    public bool ExcelSetAxisLabelFormat(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int index, bool isBiff, int formatId, string formatCode, bool isDateAxis)
    {
        if (string.IsNullOrEmpty(formatCode) && formatId < 0)
        {
            return false;
        }
        foreach (object axis in this.FindAxes(sheetIndex, chartIndex, plotAreaType, axisType, index))
        {
            FarPoint.Win.ILabelFormatter formatter;
            bool negativeRed;
            if (axis is IndexAxis)
                this.FormatLabelWithOptions(formatId, formatCode, out formatter, out negativeRed, isDateAxis);
            else
                this.FormatLabel(formatId, formatCode, out formatter, out negativeRed);
            if (formatter != null)
            {
                ((FarPoint.Win.Chart.Axis)axis).LabelFormatter = formatter;
            }
            if (axis is ValueAxis)
                ((ValueAxis)axis).LabelNegativeRed = negativeRed;
            else if (axis is RadarValueAxis)
                ((RadarValueAxis)axis).LabelNegativeRed = negativeRed;
        }
        return true;
    }
}
