using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Excel;
using PlotArea = FarPoint.Win.Chart.PlotArea;
using Line = FarPoint.Win.Chart.Line;
using Fill = FarPoint.Win.Chart.Fill;

/// <summary>
/// The chart as a whole on both sides of the file: chart area, title area, plot area and legend
/// fills and borders, the chart size and title, the charts of a sheet, hidden data and blanks.
/// </summary>
internal partial class ExcelChartHandler
{
    #region Read (import)

    /// <summary>The fill of the chart area goes onto the chart model.</summary>
    public bool ExcelSetChartArea(short sheetIndex, int chartIndex, FillInfo fill)
    {
        if (fill != null)
        {
            Dictionary<string, object> settings = new Dictionary<string, object>();
            settings.Add("Fill", fill);
            this.ApplyChartAreaSettings(sheetIndex, chartIndex, settings);
        }
        return true;
    }

    /// <summary>
    /// The border of the chart area becomes the outline of the chart shape. The chart has no
    /// shadow or rounded corners of its own, so those flags are not kept.
    /// </summary>
    public bool ExcelSetChartBorder(short sheetIndex, int chartIndex, BorderLine border, bool showShadow, bool showRoundCorner)
    {
        if (border != null)
        {
            Dictionary<string, object> settings = new Dictionary<string, object>();
            settings.Add("Border", border);
            this.ApplyChartAreaSettings(sheetIndex, chartIndex, settings);
        }
        return true;
    }

    /// <summary>The fill of the plot area read last (the active one); a null fill leaves it.</summary>
    public bool ExcelSetPlotAreaArea(short sheetIndex, int chartIndex, FillInfo fill)
    {
        Wall wall = GetBackWall(this.GetImportedPlotArea(sheetIndex, chartIndex));
        Fill chartFill = this.CreateFill(fill);
        if (wall != null && chartFill != null)
        {
            wall.Fill = chartFill;
        }
        return true;
    }

    /// <summary>The border of the plot area read last; a null border leaves it.</summary>
    public bool ExcelSetPlotAreaBorder(short sheetIndex, int chartIndex, BorderLine border, bool showShadow)
    {
        Wall wall = GetBackWall(this.GetImportedPlotArea(sheetIndex, chartIndex));
        Line line = this.CreateLine(border);
        if (wall != null && line != null)
        {
            wall.Border = line;
        }
        return true;
    }

    /// <summary>The fill of the legend, created when the chart has none yet; a null fill is kept as no fill set.</summary>
    public bool ExcelSetLegendArea(short sheetIndex, int chartIndex, FillInfo fill)
    {
        LegendArea legend = this.GetOrCreateLegendArea(sheetIndex, chartIndex);
        if (legend != null)
        {
            legend.Fill = this.CreateFill(fill);
        }
        return true;
    }

    /// <summary>The border of the legend, created when the chart has none yet; a null border leaves it.</summary>
    public bool ExcelSetLegendBorder(short sheetIndex, int chartIndex, BorderLine border, bool isAuto)
    {
        LegendArea legend = border != null ? this.GetOrCreateLegendArea(sheetIndex, chartIndex) : null;
        if (legend != null)
        {
            legend.Border = this.CreateLine(border);
        }
        return true;
    }

    /// <summary>The axis title without a direction: horizontal text, not rotated.</summary>
    public bool ExcelSetAxisTitle(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int axisIndex, string title, Font font, Color color)
    {
        return this.ExcelSetAxisTitle(sheetIndex, chartIndex, plotAreaType, axisType, axisIndex, title, font, color, FarPoint.Excel.TextVerticalType.horz, 0);
    }

    private PlotArea GetImportedPlotArea(short sheetIndex, int chartIndex)
    {
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart == null || chart.Model == null || chart.Model.PlotAreas == null || chart.Model.PlotAreas.Count == 0)
        {
            return null;
        }
        return chart.Model.PlotAreas[chart.Model.PlotAreas.Count - 1];
    }

    /// <summary>The wall behind a plot area (its fill and border are the plot area's); null for pie and other plot areas without one.</summary>
    private static Wall GetBackWall(PlotArea plotArea)
    {
        if (plotArea is YPlotArea) return ((YPlotArea)plotArea).BackWall;
        if (plotArea is XYPlotArea) return ((XYPlotArea)plotArea).BackWall;
        if (plotArea is XYZPlotArea) return ((XYZPlotArea)plotArea).BackWall;
        if (plotArea is RadarPlotArea) return ((RadarPlotArea)plotArea).BackWall;
        if (plotArea is SunburstPlotArea) return ((SunburstPlotArea)plotArea).BackWall;
        if (plotArea is TreemapPlotArea) return ((TreemapPlotArea)plotArea).BackWall;
        return null;
    }

    private LegendArea GetOrCreateLegendArea(short sheetIndex, int chartIndex)
    {
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart == null || chart.Model == null || chart.Model.LegendAreas == null)
        {
            return null;
        }
        if (chart.Model.LegendAreas.Count == 0)
        {
            chart.Model.LegendAreas.Add(new LegendArea());
        }
        return chart.Model.LegendAreas[0];
    }

    #endregion Read (import)

    #region Write (export)

    public short ExcelGetChartCount(short sheetIndex)
    {
        SheetView sheetView = this.GetSheetView(sheetIndex);
        return sheetView != null ? (short)sheetView.Charts.Count : (short)0;
    }

    /// <summary>The index of the chart of that name (ordinal, case-sensitive); -1 for none.</summary>
    public short ExcelGetChartIndex(short sheetIndex, string chartName)
    {
        SheetView sheetView = this.GetSheetView(sheetIndex);
        if (sheetView != null)
        {
            for (short i = 0; i < sheetView.Charts.Count; i++)
            {
                if (string.Equals(sheetView.Charts[i].Name, chartName, StringComparison.Ordinal))
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>Position and size of the chart in points (pixels * 72 / dpi).</summary>
    public bool ExcelGetChartSize(short sheetIndex, int chartIndex, out PointF location, out SizeF size)
    {
        location = new PointF();
        size = new SizeF();
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null)
        {
            location = new PointF((float)(chart.Location.X * 72 / this.dpiX), (float)(chart.Location.Y * 72 / this.dpiY));
            size = new SizeF((float)(chart.Width * 72 / this.dpiX), (float)(chart.Height * 72 / this.dpiY));
        }
        return true;
    }

    public bool ExcelGetChartArea(short sheetIndex, int chartIndex, out FillInfo fill)
    {
        fill = null;
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null && chart.Model != null && chart.Model.Fill != null)
        {
            this.ConvertFillToInfo(chart.Model.Fill, out fill);
        }
        return true;
    }

    /// <summary>
    /// The outline of the chart shape as the chart area border (flat caps, mitred joins); a zero
    /// thickness is no line.
    /// </summary>
    public bool ExcelGetChartBorder(short sheetIndex, int chartIndex, out BorderLine border, out bool automatic, out bool autoSize)
    {
        border = null;
        automatic = false;
        autoSize = false;
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null)
        {
            border = new BorderLine(chart.ShapeOutlineColor, chart.ShapeOutlineThickness);
            switch (chart.ShapeOutlineStyle)
            {
                case System.Drawing.Drawing2D.DashStyle.Dash:
                    border.Style = FarPoint.Excel.LineStyle.Dash;
                    border.DashType = LineDashType.dash;
                    break;
                case System.Drawing.Drawing2D.DashStyle.DashDot:
                    border.Style = FarPoint.Excel.LineStyle.Dash_dot;
                    border.DashType = LineDashType.dashDot;
                    break;
                case System.Drawing.Drawing2D.DashStyle.DashDotDot:
                    border.Style = FarPoint.Excel.LineStyle.Dash_dot_dot;
                    border.DashType = LineDashType.sysDashDotDot;
                    break;
                case System.Drawing.Drawing2D.DashStyle.Dot:
                    border.Style = FarPoint.Excel.LineStyle.Dot;
                    border.DashType = LineDashType.sysDot;
                    break;
                default:
                    border.Style = FarPoint.Excel.LineStyle.Solid;
                    border.DashType = LineDashType.solid;
                    break;
            }
            border.CapType = LineCapType.flat;
            border.JoinType = LineJoinType.Miter;
            if (chart.ShapeOutlineThickness == 0)
            {
                border.Style = FarPoint.Excel.LineStyle.None;
            }
        }
        return true;
    }

    /// <summary>
    /// Starts the export of a chart: its state from the chart before is cleared and the plot area
    /// written is chosen (the only one, else the first with series). is3D tells the writer the
    /// chart needs a 3-D view: a 3-D chart, or a 2-D chart that is one surface plot area.
    /// </summary>
    public bool ExcelGetChartInfo(short sheetIndex, int chartIndex, out bool is3D)
    {
        is3D = false;
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null)
        {
            this.plotArea = null;
            this.seriesIndex = 0;
            this.firstRow = -1;
            this.firstColumn = -1;
            this.PlotAreaIndex = -1;
            if (chart.Model != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0)
            {
                PlotAreaCollection plotAreas = chart.Model.PlotAreas;
                is3D = chart.ViewType == ChartViewType.View3D || (plotAreas.Count == 1 && IsSurfacePlotArea(plotAreas[0]));
                if (plotAreas.Count == 1)
                {
                    this.PlotAreaIndex = 0;
                }
                else
                {
                    for (int i = 0; i < plotAreas.Count && this.PlotAreaIndex == -1; i++)
                    {
                        if (plotAreas[i].Series.Count > 0)
                        {
                            this.PlotAreaIndex = i;
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>An XYZ plot area whose series are all surfaces.</summary>
    private static bool IsSurfacePlotArea(PlotArea plotArea)
    {
        XYZPlotArea xyz = plotArea as XYZPlotArea;
        if (xyz == null || xyz.Series.Count == 0)
        {
            return false;
        }
        foreach (FarPoint.Win.Chart.Series series in xyz.Series)
        {
            if (!(series is XYZSurfaceSeries))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>Whether the chart has a title (a first label area).</summary>
    public bool ExcelGetChartTitle(short sheetIndex, int chartIndex)
    {
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        return chart != null && chart.Model != null && chart.Model.LabelAreas != null && chart.Model.LabelAreas.Count > 0;
    }

    public bool ExcelGetChartTitle(short sheetIndex, int chartIndex, out string title, out Font font, out Color textColor)
    {
        FarPoint.Excel.TextVerticalType verticalType;
        int rotationAngle;
        return this.ExcelGetChartTitle(sheetIndex, chartIndex, out title, out font, out textColor, out verticalType, out rotationAngle);
    }

    /// <summary>
    /// The title text, a copy of its font (the default font when it has none), its colour and
    /// direction; the rotation angle only for horizontal text.
    /// </summary>
    public bool ExcelGetChartTitle(short sheetIndex, int chartIndex, out string title, out Font font, out Color textColor, out FarPoint.Excel.TextVerticalType verticalType, out int rotationAngle)
    {
        title = string.Empty;
        font = null;
        textColor = Color.Empty;
        verticalType = FarPoint.Excel.TextVerticalType.horz;
        rotationAngle = 0;
        if (this.ExcelGetChartTitle(sheetIndex, chartIndex))
        {
            LabelArea labelArea = this.GetSpreadChart(sheetIndex, chartIndex).Model.LabelAreas[0];
            title = labelArea.Text;
            font = labelArea.TextFont == null ? TitleFont : this.CloneFont(labelArea.TextFont);
            textColor = this.GetFillColor(labelArea.TextFill);
            verticalType = this.ToTextVerticalType(labelArea.TextDirection);
            rotationAngle = verticalType == FarPoint.Excel.TextVerticalType.horz ? labelArea.TextRotationAngle : 0;
        }
        return true;
    }

    public bool ExcelGetChartTitleArea(short sheetIndex, int chartIndex, out FillInfo fill)
    {
        fill = null;
        if (this.ExcelGetChartTitle(sheetIndex, chartIndex))
        {
            this.ConvertFillToInfo(this.GetSpreadChart(sheetIndex, chartIndex).Model.LabelAreas[0].Fill, out fill);
        }
        return true;
    }

    public bool ExcelGetChartTitleBorder(short sheetIndex, int chartIndex, out BorderLine border, out bool automatic)
    {
        border = null;
        automatic = false;
        if (this.ExcelGetChartTitle(sheetIndex, chartIndex))
        {
            this.ConvertLineToBorder(this.GetSpreadChart(sheetIndex, chartIndex).Model.LabelAreas[0].Border, out border);
        }
        return true;
    }

    /// <summary>Location and size of the active plot area; true only for a manual layout.</summary>
    public bool ExcelGetPlotAreaSize(short sheetIndex, int chartIndex, out PointF location, out SizeF size)
    {
        location = new PointF();
        size = new SizeF();
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null && chart.Model.PlotAreas != null && this.PlotAreaIndex != -1 && this.PlotAreaIndex < chart.Model.PlotAreas.Count)
        {
            PlotArea plotArea = chart.Model.PlotAreas[this.PlotAreaIndex];
            location = plotArea.Location;
            size = plotArea.Size;
            return plotArea.ManualLayout;
        }
        return false;
    }

    /// <summary>
    /// The fill of the active plot area's back wall; no fill for a hidden wall, a wall without a
    /// fill, or a pie; nothing for a treemap wall that has neither fill nor border.
    /// </summary>
    public bool ExcelGetPlotAreaArea(short sheetIndex, int chartIndex, out FillInfo fill)
    {
        fill = null;
        Wall wall;
        if (this.TryGetExportedBackWall(sheetIndex, chartIndex, out wall))
        {
            fill = this.ConvertFill(wall == null || !wall.Visible || wall.Fill == null ? new NoFill() : wall.Fill);
        }
        return true;
    }

    /// <summary>The border of the active plot area's back wall, as ExcelGetPlotAreaArea finds it; no line for a pie.</summary>
    public bool ExcelGetPlotAreaBorder(short sheetIndex, int chartIndex, out BorderLine border, out bool automatic)
    {
        border = null;
        automatic = false;
        Wall wall;
        if (this.TryGetExportedBackWall(sheetIndex, chartIndex, out wall))
        {
            border = this.ConvertLine(wall == null || !wall.Visible || wall.Border == null ? new NoLine() : wall.Border);
        }
        return true;
    }

    /// <summary>False when there is no active plot area or its wall is an empty treemap wall; wall is null for a pie.</summary>
    private bool TryGetExportedBackWall(short sheetIndex, int chartIndex, out Wall wall)
    {
        wall = null;
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart == null || chart.Model == null || chart.Model.PlotAreas == null || this.PlotAreaIndex == -1 || this.PlotAreaIndex >= chart.Model.PlotAreas.Count)
        {
            return false;
        }
        PlotArea plotArea = chart.Model.PlotAreas[this.PlotAreaIndex];
        wall = GetBackWall(plotArea);
        if (plotArea is TreemapPlotArea && wall != null && wall.Border == null && wall.Fill == null)
        {
            return false;
        }
        return wall != null || plotArea is PiePlotArea;
    }

    /// <summary>
    /// The fill of the wall the writer asks for in the active plot area: the back wall, else the
    /// side wall, else the floor, each only when it is visible; an empty fill when none is.
    /// </summary>
    public bool ExcelGetWallArea(short sheetIndex, int chartIndex, FarPoint.Excel.WallType wallType, out FillInfo fill)
    {
        fill = null;
        PlotArea plotArea = this.GetActivePlotArea(sheetIndex, chartIndex);
        if (plotArea != null)
        {
            Wall wall = GetVisibleWall(plotArea, wallType);
            fill = wall != null ? this.ConvertFill(wall.Fill) : new FillInfo();
        }
        return true;
    }

    /// <summary>The border of the wall ExcelGetWallArea takes; null when none is visible.</summary>
    public bool ExcelGetWallBorder(short sheetIndex, int chartIndex, FarPoint.Excel.WallType wallType, out BorderLine border)
    {
        border = null;
        Wall wall = GetVisibleWall(this.GetActivePlotArea(sheetIndex, chartIndex), wallType);
        if (wall != null)
        {
            border = this.ConvertLine(wall.Border);
        }
        return true;
    }

    private static Wall GetVisibleWall(PlotArea plotArea, FarPoint.Excel.WallType wallType)
    {
        Wall side = null, bottom = null;
        Wall back = GetBackWall(plotArea);
        if (plotArea is YPlotArea) { side = ((YPlotArea)plotArea).SideWall; bottom = ((YPlotArea)plotArea).BottomWall; }
        else if (plotArea is XYPlotArea) { side = ((XYPlotArea)plotArea).SideWall; bottom = ((XYPlotArea)plotArea).BottomWall; }
        else if (plotArea is XYZPlotArea) { side = ((XYZPlotArea)plotArea).SideWall; bottom = ((XYZPlotArea)plotArea).BottomWall; }
        if ((wallType & FarPoint.Excel.WallType.BackWall) != 0 && back != null && back.Visible) return back;
        if ((wallType & FarPoint.Excel.WallType.SideWall) != 0 && side != null && side.Visible) return side;
        if (wallType == FarPoint.Excel.WallType.FloorWall && bottom != null && bottom.Visible) return bottom;
        return null;
    }

    /// <summary>
    /// The 3-D view of the active plot area, the reverse of ApplyPlotArea3DView for a single plot
    /// area: elevation as is; a perspective projection gives its angle doubled as the distance
    /// and the rotation mirrored back; any other projection right-angle axes with the rotation
    /// shifted by 180; depth * 200 for bar, line, area and surface series, else * 1000. Null for a
    /// 2-D chart.
    /// </summary>
    public bool ExcelGetPlotArea3DView(short sheetIndex, int chartIndex, bool isChart3D, out View3DInfo view3D)
    {
        view3D = null;
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        PlotArea plotArea = this.GetActivePlotArea(sheetIndex, chartIndex);
        if (chart == null || plotArea == null || (chart.ViewType != ChartViewType.View3D && !isChart3D))
        {
            return true;
        }
        view3D = new View3DInfo();
        view3D.anElev = (short)Math.Round(plotArea.Elevation);
        float rotation = plotArea.Rotation;
        PerspectiveProjection perspective = plotArea.Projection as PerspectiveProjection;
        if (perspective != null)
        {
            view3D.RightAngle = false;
            view3D.FPerspective = 1;
            view3D.pcDist = (short)Math.Round(perspective.PerspectiveAngle * 2f);
            view3D.anRot = (short)Math.Round(rotation <= 0f ? -rotation : 360f - rotation);
        }
        else
        {
            view3D.RightAngle = true;
            view3D.FPerspective = 0;
            float angle = rotation + 180f;
            view3D.anRot = (short)Math.Round(angle >= 360f ? angle - 360f : angle < 0f ? angle + 360f : angle);
        }
        Type seriesType = plotArea.Series.Count > 0 ? plotArea.Series[0].GetType() : null;
        bool deepSeries = seriesType == typeof(BarSeries) || seriesType == typeof(LineSeries) || seriesType == typeof(AreaSeries) || seriesType == typeof(XYZSurfaceSeries);
        view3D.pcDepth = (short)Math.Round(plotArea.Depth * (deepSeries ? 200f : 1000f));
        return true;
    }

    public bool ExcelGetPlotAreaTypes(short sheetIndex, int chartIndex, out List<FarPoint.Excel.PlotAreaType> types)
    {
        types = this.plotAreaTypes;
        return true;
    }

    /// <summary>
    /// Hidden data shown and blanks as gaps (0) without a data setting; else the chart's own,
    /// blanks as the empty value style number (the reverse of ExcelSetShowHiddenData).
    /// </summary>
    public bool ExcelGetShowHiddenData(short sheetIndex, int chartIndex, out bool showHiddenData, out short dispBlanksAs)
    {
        showHiddenData = true;
        dispBlanksAs = 0;
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null && chart.DataSetting != null)
        {
            showHiddenData = chart.DataSetting.ShowHiddenData;
            dispBlanksAs = (short)chart.DataSetting.EmptyValueStyle;
        }
        return true;
    }

    #endregion Write (export)
}
