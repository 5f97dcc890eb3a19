using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;
using FarPoint.Excel;
using PlotArea = FarPoint.Win.Chart.PlotArea;
using Line = FarPoint.Win.Chart.Line;

/// <summary>
/// Axes given to the writer: axis lines, grid lines, label offsets and the secondary value axis
/// of the active plot area.
/// </summary>
internal partial class ExcelChartHandler
{
    private PlotArea GetActivePlotArea(short sheetIndex, int chartIndex)
    {
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart == null || chart.Model == null || chart.Model.PlotAreas == null || this.PlotAreaIndex == -1 || this.PlotAreaIndex >= chart.Model.PlotAreas.Count)
        {
            return null;
        }
        return chart.Model.PlotAreas[this.PlotAreaIndex];
    }

    /// <summary>
    /// The axis of the active plot area an Excel axis names: the category and series axes as the
    /// plot area holds them (X and Z value axes by index), a value axis as primary (index 0) or
    /// secondary (any other index). Null when the plot area is not of that kind or has no such axis.
    /// </summary>
    private object FindExportedAxis(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int index)
    {
        PlotArea plotArea = this.GetActivePlotArea(sheetIndex, chartIndex);
        if (plotArea is YPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.YPlotArea)
        {
            YPlotArea y = (YPlotArea)plotArea;
            if (axisType == FarPoint.Excel.AxisType.CategoryAxis) return y.XAxis;
            if (axisType == FarPoint.Excel.AxisType.ValueAxis) return this.FindValueAxis(y.YAxes, y.Series, index);
            if (axisType == FarPoint.Excel.AxisType.SeriesAxis) return y.ZAxis;
        }
        else if (plotArea is XYPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYPlotArea)
        {
            XYPlotArea xy = (XYPlotArea)plotArea;
            if (axisType == FarPoint.Excel.AxisType.CategoryAxis) return xy.XAxes != null && index < xy.XAxes.Count ? xy.XAxes[index] : null;
            if (axisType == FarPoint.Excel.AxisType.ValueAxis) return this.FindValueAxis(xy.YAxes, xy.Series, index);
            if (axisType == FarPoint.Excel.AxisType.SeriesAxis) return xy.ZAxis;
        }
        else if (plotArea is XYZPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.XYZPlotArea)
        {
            XYZPlotArea xyz = (XYZPlotArea)plotArea;
            if (axisType == FarPoint.Excel.AxisType.CategoryAxis) return xyz.XAxes != null && index < xyz.XAxes.Count ? xyz.XAxes[index] : null;
            if (axisType == FarPoint.Excel.AxisType.ValueAxis) return this.FindValueAxis(xyz.YAxes, xyz.Series, index);
            if (axisType == FarPoint.Excel.AxisType.SeriesAxis) return xyz.ZAxes != null && index < xyz.ZAxes.Count ? xyz.ZAxes[index] : null;
        }
        else if (plotArea is RadarPlotArea && plotAreaType == FarPoint.Excel.PlotAreaType.RadarPlotArea)
        {
            RadarPlotArea radar = (RadarPlotArea)plotArea;
            if (axisType == FarPoint.Excel.AxisType.CategoryAxis) return radar.XAxis;
            if (axisType == FarPoint.Excel.AxisType.ValueAxis) return this.FindRadarValueAxis(radar.YAxes, radar.Series, index);
        }
        return null;
    }

    /// <summary>The axis line and whether it shows; visible stays true when there is no such axis.</summary>
    public bool ExcelGetAxisLine(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int index, out BorderLine border, out bool visible)
    {
        border = null;
        visible = true;
        switch (this.FindExportedAxis(sheetIndex, chartIndex, plotAreaType, axisType, index))
        {
            case IndexAxis a: visible = a.RulerVisible; border = this.ConvertLine(a.RulerLine); break;
            case ValueAxis a: visible = a.RulerVisible; border = this.ConvertLine(a.RulerLine); break;
            case RadarIndexAxis a: visible = a.RulerVisible; border = this.ConvertLine(a.RulerLine); break;
            case RadarValueAxis a: visible = a.RulerVisible; border = this.ConvertLine(a.RulerLine); break;
        }
        return true;
    }

    /// <summary>The major grid line and whether it shows; visible stays true when there is no such axis.</summary>
    public bool ExcelGetAxisMajorGridLine(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int index, out BorderLine border, out bool visible)
    {
        border = null;
        visible = true;
        switch (this.FindExportedAxis(sheetIndex, chartIndex, plotAreaType, axisType, index))
        {
            case IndexAxis a: visible = a.MajorGridVisible; border = this.ConvertLine(a.MajorGridLine); break;
            case ValueAxis a: visible = a.MajorGridVisible; border = this.ConvertLine(a.MajorGridLine); break;
            case RadarIndexAxis a: visible = a.MajorGridVisible; border = this.ConvertLine(a.MajorGridLine); break;
            case RadarValueAxis a: visible = a.MajorGridVisible; border = this.ConvertLine(a.MajorGridLine); break;
        }
        return true;
    }

    /// <summary>The minor grid line and whether it shows; visible stays true when there is no such axis.</summary>
    public bool ExcelGetAxisMinorGridLine(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int index, out BorderLine border, out bool visible)
    {
        border = null;
        visible = true;
        switch (this.FindExportedAxis(sheetIndex, chartIndex, plotAreaType, axisType, index))
        {
            case IndexAxis a: visible = a.MinorGridVisible; border = this.ConvertLine(a.MinorGridLine); break;
            case ValueAxis a: visible = a.MinorGridVisible; border = this.ConvertLine(a.MinorGridLine); break;
            case RadarIndexAxis a: visible = a.MinorGridVisible; border = this.ConvertLine(a.MinorGridLine); break;
            case RadarValueAxis a: visible = a.MinorGridVisible; border = this.ConvertLine(a.MinorGridLine); break;
        }
        return true;
    }

    public bool ExcelGetAxisOffset(short sheetIndex, int chartIndex, int index, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, out short offset)
    {
        bool multiLevel;
        return this.ExcelGetAxisLabelInfo(sheetIndex, chartIndex, index, plotAreaType, axisType, out offset, out multiLevel);
    }

    /// <summary>
    /// The label offset (the chart's offset * 20, kept to Excel's 0 to 1000) and multi-level
    /// labels of the category axis of a Y plot area, the reverse of ExcelSetAxisInfo; 0 and false
    /// for other axes.
    /// </summary>
    public bool ExcelGetAxisLabelInfo(short sheetIndex, int chartIndex, int index, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, out short offset, out bool multiLevel)
    {
        offset = 0;
        multiLevel = false;
        IndexAxis axis = plotAreaType == FarPoint.Excel.PlotAreaType.YPlotArea ? this.FindExportedAxis(sheetIndex, chartIndex, plotAreaType, axisType, index) as IndexAxis : null;
        if (axis != null && axisType == FarPoint.Excel.AxisType.CategoryAxis)
        {
            offset = (short)Math.Max(0, Math.Min(1000, Math.Round(axis.LabelOffset * 20f)));
            multiLevel = axis.MultiLevel;
        }
        return true;
    }

    /// <summary>Whether the active plot area has a secondary value axis (a second axis whose id follows the primary one).</summary>
    public bool ExcelGetShowSecondAxis(short sheetIndex, int chartIndex, out bool show)
    {
        show = false;
        PlotArea plotArea = this.GetActivePlotArea(sheetIndex, chartIndex);
        if (plotArea is YPlotArea) show = this.HasSecondValueAxis(((YPlotArea)plotArea).YAxes, plotArea.Series);
        else if (plotArea is XYPlotArea) show = this.HasSecondValueAxis(((XYPlotArea)plotArea).YAxes, plotArea.Series);
        else if (plotArea is XYZPlotArea) show = this.HasSecondValueAxis(((XYZPlotArea)plotArea).YAxes, plotArea.Series);
        else if (plotArea is RadarPlotArea)
        {
            RadarValueAxisCollection axes = ((RadarPlotArea)plotArea).YAxes;
            if (axes != null && axes.Count >= 2)
            {
                if (this.firstRow == -1) this.ResolveRadarPrimaryAxis(axes, plotArea.Series);
                show = this.firstColumn > this.firstRow;
            }
        }
        return true;
    }

    private bool HasSecondValueAxis(ValueAxisCollection axes, SeriesCollection series)
    {
        if (axes == null || axes.Count < 2)
        {
            return false;
        }
        if (this.firstRow == -1)
        {
            this.ResolvePrimaryAxis(axes, series);
        }
        return this.firstColumn > this.firstRow;
    }

    /// <summary>
    /// The number format of the labels of the axis written: its label formatter's format code
    /// (a custom format, id -1); a category axis without one that the writer treats as a date axis
    /// while it holds no dates gets General; else no format.
    /// </summary>
    public bool ExcelGetAxisLabelFormat(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int index, bool isPercentStacked, out int formatId, out string formatCode, bool isDateAxis)
    {
        formatId = -1;
        formatCode = string.Empty;
        object axis = this.FindExportedAxis(sheetIndex, chartIndex, plotAreaType, axisType, index);
        FarPoint.Win.ILabelFormatter formatter = axis is FarPoint.Win.Chart.Axis ? ((FarPoint.Win.Chart.Axis)axis).LabelFormatter : null;
        if (formatter != null)
        {
            formatCode = formatter.FormatString;
        }
        else if (isDateAxis && axis is IndexAxis && ((IndexAxis)axis).AxisType != IndexAxisType.Date)
        {
            formatCode = "General";
        }
        return true;
    }

    /// <summary>
    /// The number formats of the data labels of the active plot area's series that hold data, in
    /// series order: each its label formatter's code (custom, id -1), or none.
    /// </summary>
    public void ExcelGetSeriesExcelLableFormat(short sheetIndex, int chartIndex, List<int> formatIds, List<string> formats)
    {
        PlotArea plotArea = this.GetActivePlotArea(sheetIndex, chartIndex);
        if (formatIds == null || formats == null || plotArea == null)
        {
            return;
        }
        foreach (FarPoint.Win.Chart.Series series in plotArea.Series)
        {
            if (series != null && this.HasSeriesData(series))
            {
                formatIds.Add(-1);
                formats.Add(series.LabelFormatter != null ? series.LabelFormatter.FormatString : string.Empty);
            }
        }
    }
}
