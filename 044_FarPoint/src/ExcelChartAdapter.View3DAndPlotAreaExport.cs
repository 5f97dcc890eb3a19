/*
 * Turns the selected plot area of a spread chart into values for a chart export: 3D view settings,
 * wall and plot-area borders and fills, manual layout, series label formats, series caches and
 * plot area types. The plotAreaIndex field picks the plot area for the wall, plot-area and series
 * readers. ExcelGetSeries and ExcelGetSeriesExcelLableFormat each start by calling
 * CollectSeriesTypes, which rebuilds the shared seriesTypes and plotAreaTypes fields.
 * AddPlotAreaLabelFormats and AddSeriesLabelFormat then filter series against seriesTypes, and
 * ExcelGetPlotAreaTypes hands back plotAreaTypes, so it reflects whichever of those calls ran
 * last. IsView3DSupported yields the series type that ApplyView3DInfo uses to scale depth, and
 * both take an openXml flag that selects one of two encodings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using FarPoint.RTL;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Animations;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Chart.Action;

using FarPoint.Excel;

internal partial class ExcelChartAdapter : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
{
    #region Private
    /// <summary>
    /// Decides whether the plot area can carry 3D view settings, and reports through seriesType the
    /// series type the decision rested on, for use with ApplyView3DInfo. For OpenXml, Y and XYZ
    /// areas pass only when every series shares one runtime type that is not in that branch's
    /// excluded list; an area with no series leaves seriesType null and passes. XY areas never
    /// pass, and plot area kinds other than Y, XY and XYZ pass in neither mode.
    /// </summary>
    private bool IsView3DSupported(PlotArea plotArea, bool openXml, out Type seriesType)
    {
        // Starts as true, so an empty series collection in the OpenXml branches is reported as
        // supported.
        bool supported = true;
        seriesType = null;
        if (plotArea is YPlotArea)
        {
            YPlotArea yPlotArea = plotArea as YPlotArea;
            if (openXml)
            {
                foreach (Series series in yPlotArea.Series)
                {
                    // The first series fixes the expected type; the first differing type stops the
                    // scan with supported false, leaving seriesType at the first series' type.
                    if (seriesType == null)
                    {
                        seriesType = series.GetType();
                    }
                    else if (seriesType != series.GetType())
                    {
                        supported = false;
                        break;
                    }
                }
                // Even a uniform area is rejected when its single type is one of these six series
                // classes.
                if (seriesType == typeof(StackedLineSeries) || seriesType == typeof(PointSeries) || seriesType == typeof(StackedPointSeries) || seriesType == typeof(HighLowCloseSeries) || seriesType == typeof(CandlestickSeries) || seriesType == typeof(OpenHighLowCloseSeries))
                {
                    supported = false;
                }
            }
            else
            {
                // Outside OpenXml a Y plot area is never supported, and seriesType stays null.
                supported = false;
            }
        }
        else if (plotArea is XYPlotArea)
        {
            XYPlotArea xyPlotArea = plotArea as XYPlotArea;
            // XY areas are always unsupported; with OpenXml the loop only records the first series
            // type and exits.
            supported = false;
            if (openXml)
            {
                foreach (Series series in xyPlotArea.Series)
                {
                    if (seriesType == null)
                    {
                        seriesType = series.GetType();
                        break;
                    }
                }
            }
        }
        else if (plotArea is XYZPlotArea)
        {
            XYZPlotArea xyzPlotArea = plotArea as XYZPlotArea;

            if (openXml)
            {
                foreach (Series series in xyzPlotArea.Series)
                {
                    if (seriesType == null)
                    {
                        seriesType = series.GetType();
                    }
                    else if (seriesType != series.GetType())
                    {
                        supported = false;
                        break;
                    }
                }
                // Uniform XYZ point or line areas are rejected for OpenXml.
                if (seriesType == typeof(XYZPointSeries) || seriesType == typeof(XYZLineSeries))
                {
                    supported = false;
                }
            }
            else
            {
                // Outside OpenXml the result starts false and turns true only when the recorded
                // type is XYZSurfaceSeries; the mismatch branch below leaves it false.
                supported = false;
                foreach (Series series in xyzPlotArea.Series)
                {
                    if (seriesType == null)
                    {
                        seriesType = series.GetType();
                    }
                    else if (seriesType != series.GetType())
                    {
                        supported = false;
                        break;
                    }
                }
                if (seriesType == typeof(XYZSurfaceSeries))
                {
                    supported = true;
                }
            }
        }
        else
        {
            supported = false;
        }
        return supported;
    }
    /// <summary>
    /// Fills view3D from the plot area's depth, projection, rotation and elevation, in one of two
    /// encodings picked by openXml. seriesType only chooses the depth scale and is expected to be
    /// the value reported by IsView3DSupported.
    /// </summary>
    private void ApplyView3DInfo(PlotArea plotArea, Type seriesType, View3DInfo view3D, bool openXml)
    {
        // Depth is scaled by 200 for these four types and by 1000 for all others; for example,
        // Depth 0.5 gives pcDepth 100 here and 500 otherwise. A null seriesType takes the 1000
        // branch.
        if (seriesType == typeof(BarSeries) || seriesType == typeof(LineSeries) || seriesType == typeof(AreaSeries) || seriesType == typeof(XYZSurfaceSeries))
        {
            view3D.pcDepth = (short)(plotArea.Depth * 200);
        }
        else
        {
            view3D.pcDepth = (short)(plotArea.Depth * 1000);
        }
        if (openXml)
        {
            // OpenXml encoding: a perspective projection sets the flag and copies the angle into
            // pcDist, an orthogonal one clears the flag, and any other projection also clears it
            // but maps rotation through the oblique table.
            if (plotArea.Projection is PerspectiveProjection)
            {
                view3D.FPerspective = (Byte)1;
                // The Byte cast truncates the float angle toward zero, e.g. 30.7 gives 30; the
                // short cast then only widens.
                view3D.pcDist = (short)(Byte)((plotArea.Projection as PerspectiveProjection).PerspectiveAngle);
                view3D.anRot = this.ConvertRotation(plotArea.Rotation);
            }
            else if (plotArea.Projection is OrthogonalProjection)
            {
                view3D.FPerspective = (Byte)0;
                view3D.anRot = this.ConvertRotation(plotArea.Rotation);
            }
            else
            {
                view3D.FPerspective = (Byte)0;
                view3D.anRot = this.ConvertObliqueRotation(plotArea.Rotation);
            }
        }
        else
        {
            // Non-OpenXml encoding: RightAngle marks non-perspective projections, and the
            // perspective angle is doubled before the Byte cast, e.g. 30 becomes pcDist 60.
            if (plotArea.Projection is PerspectiveProjection)
            {
                view3D.RightAngle = false;
                view3D.pcDist = (short)(Byte)((plotArea.Projection as PerspectiveProjection).PerspectiveAngle * 2);
                // Rotation is mirrored: -30 becomes 30 and 45 becomes 315, while 0 gives 360 here.
                if (plotArea.Rotation < 0)
                {
                    view3D.anRot = (short)(plotArea.Rotation * -1);
                }
                else
                {
                    view3D.anRot = (short)(360 - plotArea.Rotation);
                }
            }
            else
            {
                // Every non-perspective projection takes this branch and shifts rotation by half a
                // turn, e.g. 20 becomes 200 and -90 becomes 90.
                view3D.RightAngle = true;
                view3D.anRot = (short)(plotArea.Rotation + 180);
            }
        }
        // The short cast truncates elevation, so 15.9 is stored as 15.
        view3D.anElev = (short)plotArea.Elevation;
    }

    /// <summary>
    /// Maps a rotation in [-180, 180] to the 0-360 form used by the OpenXml view. Negatives are
    /// negated and the rest are subtracted from 360, rounding with Math.Round's default
    /// midpoint-to-even rule. For example, -30 gives 30, 45 gives 315, 0 gives 360 and 180 gives
    /// 180. Values outside the range, and NaN, fall through to 0.
    /// </summary>
    private short ConvertRotation(float rotation)
    {
        short result = 0;
        if (-180 <= rotation && rotation < 0)
        {
            result = (short)Math.Round(rotation * -1);
        }
        else if (0 <= rotation && rotation <= 180)
        {
            result = (short)Math.Round(360 - rotation);
        }
        return result;
    }

    /// <summary>
    /// Maps a rotation in [-180, 180] for oblique projection through eight bands, each with its own
    /// offset. Traced: -150 gives 30, -100 gives 35, -60 gives 30, -20 gives 20, 30 gives 330, 60
    /// gives 330, 100 gives 325 and 150 gives 330. The exact values -45, -90 and -135 fall outside
    /// every band's strict bounds and reach the final branch, which returns 44. Anything outside
    /// the range, and NaN, returns 0.
    /// </summary>
    private short ConvertObliqueRotation(float rotation)
    {
        short result = 0;
        if (-180 <= rotation && rotation < -135)
        {
            result = (short)Math.Round(180 + rotation);
        }
        else if (-135 < rotation && rotation < -90)
        {
            result = (short)Math.Round(135 + rotation);
        }
        else if (-90 < rotation && rotation < -45)
        {
            result = (short)Math.Round(90 + rotation);
        }
        else if (-45 < rotation && rotation < 0)
        {
            result = (short)Math.Round(rotation * -1);
        }
        else if (0 <= rotation && rotation <= 45)
        {
            result = (short)Math.Round(360 - rotation);
        }
        else if (45 < rotation && rotation < 90)
        {
            result = (short)Math.Round(270 + rotation);
        }
        else if (90 <= rotation && rotation < 135)
        {
            result = (short)Math.Round(225 + rotation);
        }
        else if (135 <= rotation && rotation <= 180)
        {
            result = (short)Math.Round(180 + rotation);
        }
        else if (rotation == -45 || rotation == -90 || rotation == -135)
        {
            result = 44;
        }
        return result;
    }
    #endregion

    #region JalneFenChartReader

    /// <summary>
    /// Reports the border of one wall of the plot area chosen by plotAreaIndex. BackWall and
    /// SideWall are tested as flags, in that order, so a value with both bits yields the back wall
    /// when it is visible and otherwise the side wall; BottomWall must match exactly. A wall that
    /// is missing or hidden yields a BorderLine with LineStyle.None. borderLine stays null when the
    /// chart or index is invalid or the area is none of the listed kinds, and the method returns
    /// true in every case.
    /// </summary>
    public bool ExcelGetWallBorder(short sheetIndex, int chartIndex, WallType wallType, out BorderLine borderLine)
    {
        borderLine = null;
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        // plotAreaIndex is shared adapter state; -1, or an index past the end, skips every lookup.
        if (chart != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0 && this.plotAreaIndex != -1 && this.plotAreaIndex < chart.Model.PlotAreas.Count)
        {
            PlotArea plotArea = chart.Model.PlotAreas[this.plotAreaIndex];
            if (plotArea is YPlotArea)
            {
                YPlotArea yPlotArea = plotArea as YPlotArea;
                if ((wallType & WallType.BackWall) == WallType.BackWall && yPlotArea.BackWall != null && yPlotArea.BackWall.Visible)
                {
                    this.ConvertLine(yPlotArea.BackWall.Border, out borderLine);
                }
                else if ((wallType & WallType.SideWall) == WallType.SideWall && yPlotArea.SideWall != null && yPlotArea.SideWall.Visible)
                {
                    this.ConvertLine(yPlotArea.SideWall.Border, out borderLine);
                }
                else if (wallType == WallType.BottomWall && yPlotArea.BottomWall != null && yPlotArea.BottomWall.Visible)
                {
                    this.ConvertLine(yPlotArea.BottomWall.Border, out borderLine);
                }
                else
                {
                    borderLine = new BorderLine();
                    borderLine.Style = LineStyle.None;
                }
            }
            else if (plotArea is SunburstPlotArea)
            {
                SunburstPlotArea sunburstPlotArea = plotArea as SunburstPlotArea;
                if ((wallType & WallType.BackWall) == WallType.BackWall && sunburstPlotArea.BackWall != null && sunburstPlotArea.BackWall.Visible)
                {
                    this.ConvertLine(sunburstPlotArea.BackWall.Border, out borderLine);
                }
                else
                {
                    borderLine = new BorderLine();
                    borderLine.Style = LineStyle.None;
                }
            }
            else if (plotArea is TreemapPlotArea)
            {
                TreemapPlotArea treemapPlotArea = plotArea as TreemapPlotArea;
                if ((wallType & WallType.BackWall) == WallType.BackWall && treemapPlotArea.BackWall != null && treemapPlotArea.BackWall.Visible)
                {
                    this.ConvertLine(treemapPlotArea.BackWall.Border, out borderLine);
                }
                else
                {
                    borderLine = new BorderLine();
                    borderLine.Style = LineStyle.None;
                }
            }
            else if (plotArea is XYPlotArea)
            {
                XYPlotArea xyPlotArea = plotArea as XYPlotArea;
                if ((wallType & WallType.BackWall) == WallType.BackWall && xyPlotArea.BackWall != null && xyPlotArea.BackWall.Visible)
                {
                    this.ConvertLine(xyPlotArea.BackWall.Border, out borderLine);
                }
                else if ((wallType & WallType.SideWall) == WallType.SideWall && xyPlotArea.SideWall != null && xyPlotArea.SideWall.Visible)
                {
                    this.ConvertLine(xyPlotArea.SideWall.Border, out borderLine);
                }
                else if (wallType == WallType.BottomWall && xyPlotArea.BottomWall != null && xyPlotArea.BottomWall.Visible)
                {
                    this.ConvertLine(xyPlotArea.BottomWall.Border, out borderLine);
                }
                else
                {
                    borderLine = new BorderLine();
                    borderLine.Style = LineStyle.None;
                }
            }
            else if (plotArea is XYZPlotArea)
            {
                XYZPlotArea xyzPlotArea = plotArea as XYZPlotArea;
                if ((wallType & WallType.BackWall) == WallType.BackWall && xyzPlotArea.BackWall != null && xyzPlotArea.BackWall.Visible)
                {
                    this.ConvertLine(xyzPlotArea.BackWall.Border, out borderLine);
                }
                else if ((wallType & WallType.SideWall) == WallType.SideWall && xyzPlotArea.SideWall != null && xyzPlotArea.SideWall.Visible)
                {
                    this.ConvertLine(xyzPlotArea.SideWall.Border, out borderLine);
                }
                else if (wallType == WallType.BottomWall && xyzPlotArea.BottomWall != null && xyzPlotArea.BottomWall.Visible)
                {
                    this.ConvertLine(xyzPlotArea.BottomWall.Border, out borderLine);
                }
                else
                {
                    borderLine = new BorderLine();
                    borderLine.Style = LineStyle.None;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Same lookup as ExcelGetWallBorder but for the wall fill. A missing or hidden wall yields a
    /// default FillInfo instead of a no-line border, and fillInfo stays null under the same
    /// conditions as there.
    /// </summary>
    public bool ExcelGetWallArea(short sheetIndex, int chartIndex, WallType wallType, out FillInfo fillInfo)
    {
        fillInfo = null;
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0 && this.plotAreaIndex != -1 && this.plotAreaIndex < chart.Model.PlotAreas.Count)
        {
            PlotArea plotArea = chart.Model.PlotAreas[this.plotAreaIndex];
            if (plotArea is YPlotArea)
            {
                YPlotArea yPlotArea = plotArea as YPlotArea;
                if ((wallType & WallType.BackWall) == WallType.BackWall && yPlotArea.BackWall != null && yPlotArea.BackWall.Visible)
                {
                    this.ConvertFillOut(yPlotArea.BackWall.Fill, out fillInfo);
                }
                else if ((wallType & WallType.SideWall) == WallType.SideWall && yPlotArea.SideWall != null && yPlotArea.SideWall.Visible)
                {
                    this.ConvertFillOut(yPlotArea.SideWall.Fill, out fillInfo);
                }
                else if (wallType == WallType.BottomWall && yPlotArea.BottomWall != null && yPlotArea.BottomWall.Visible)
                {
                    this.ConvertFillOut(yPlotArea.BottomWall.Fill, out fillInfo);
                }
                else
                {
                    fillInfo = new FillInfo();
                }
            }
            else if (plotArea is SunburstPlotArea)
            {
                SunburstPlotArea sunburstPlotArea = plotArea as SunburstPlotArea;
                if ((wallType & WallType.BackWall) == WallType.BackWall && sunburstPlotArea.BackWall != null && sunburstPlotArea.BackWall.Visible)
                {
                    this.ConvertFillOut(sunburstPlotArea.BackWall.Fill, out fillInfo);
                }
                else
                {
                    fillInfo = new FillInfo();
                }
            }
            else if (plotArea is TreemapPlotArea)
            {
                TreemapPlotArea treemapPlotArea = plotArea as TreemapPlotArea;
                if ((wallType & WallType.BackWall) == WallType.BackWall && treemapPlotArea.BackWall != null && treemapPlotArea.BackWall.Visible)
                {
                    this.ConvertFillOut(treemapPlotArea.BackWall.Fill, out fillInfo);
                }
                else
                {
                    fillInfo = new FillInfo();
                }
            }
            else if (plotArea is XYPlotArea)
            {
                XYPlotArea xyPlotArea = plotArea as XYPlotArea;
                if ((wallType & WallType.BackWall) == WallType.BackWall && xyPlotArea.BackWall != null && xyPlotArea.BackWall.Visible)
                {
                    this.ConvertFillOut(xyPlotArea.BackWall.Fill, out fillInfo);
                }
                else if ((wallType & WallType.SideWall) == WallType.SideWall && xyPlotArea.SideWall != null && xyPlotArea.SideWall.Visible)
                {
                    this.ConvertFillOut(xyPlotArea.SideWall.Fill, out fillInfo);
                }
                else if (wallType == WallType.BottomWall && xyPlotArea.BottomWall != null && xyPlotArea.BottomWall.Visible)
                {
                    this.ConvertFillOut(xyPlotArea.BottomWall.Fill, out fillInfo);
                }
                else
                {
                    fillInfo = new FillInfo();
                }
            }
            else if (plotArea is XYZPlotArea)
            {
                XYZPlotArea xyzPlotArea = plotArea as XYZPlotArea;
                if ((wallType & WallType.BackWall) == WallType.BackWall && xyzPlotArea.BackWall != null && xyzPlotArea.BackWall.Visible)
                {
                    this.ConvertFillOut(xyzPlotArea.BackWall.Fill, out fillInfo);
                }
                else if ((wallType & WallType.SideWall) == WallType.SideWall && xyzPlotArea.SideWall != null && xyzPlotArea.SideWall.Visible)
                {
                    this.ConvertFillOut(xyzPlotArea.SideWall.Fill, out fillInfo);
                }
                else if (wallType == WallType.BottomWall && xyzPlotArea.BottomWall != null && xyzPlotArea.BottomWall.Visible)
                {
                    this.ConvertFillOut(xyzPlotArea.BottomWall.Fill, out fillInfo);
                }
                else
                {
                    fillInfo = new FillInfo();
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Copies the plot area's location and size whenever the area exists, but returns true only
    /// when ManualLayout is set. A false result therefore does not mean the out values are zero;
    /// they start at zero only when the chart, index or area is missing.
    /// </summary>
    public bool ExcelGetPlotAreaSize(short sheetIndex, int chartIndex, out PointF location, out SizeF size)
    {
        location = new PointF();
        size = new SizeF();
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0 && this.plotAreaIndex != -1 && this.plotAreaIndex < chart.Model.PlotAreas.Count)
        {
            PlotArea plotArea = chart.Model.PlotAreas[this.plotAreaIndex];
            if (plotArea != null)
            {
                location = plotArea.Location;
                size = plotArea.Size;
                if (plotArea.ManualLayout)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Reports the plot area border, taken from the area's back wall. Pie areas get a fresh hidden
    /// wall, so they always report a no-line border, and a hidden wall or one without a border
    /// converts a NoLine instead. borderLine stays null when the chart or index is invalid, the
    /// kind is unlisted, or the back wall is null. autoBorder is never set to true, and the method
    /// always returns true.
    /// </summary>
    public bool ExcelGetPlotAreaBorder(short sheetIndex, int chartIndex, out BorderLine borderLine, out bool autoBorder)
    {
        borderLine = null;
        autoBorder = false;
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null && this.plotAreaIndex != -1 && this.plotAreaIndex < chart.Model.PlotAreas.Count)
        {
            PlotArea plotArea = chart.Model.PlotAreas[this.plotAreaIndex];
            Wall wall = null;
            if (plotArea is YPlotArea)
            {
                wall = (plotArea as YPlotArea).BackWall;
            }
            else if (plotArea is XYPlotArea)
            {
                wall = (plotArea as XYPlotArea).BackWall;
            }
            else if (plotArea is XYZPlotArea)
            {
                wall = (plotArea as XYZPlotArea).BackWall;
            }
            else if (plotArea is RadarPlotArea)
            {
                wall = (plotArea as RadarPlotArea).BackWall;
            }
            else if (plotArea is PiePlotArea)
            {
                wall = new Wall();
                wall.Visible = false;
            }
            else if (plotArea is SunburstPlotArea)
            {
                wall = (plotArea as SunburstPlotArea).BackWall;
            }
            else if (plotArea is TreemapPlotArea)
            {
                wall = (plotArea as TreemapPlotArea).BackWall;
                // A treemap back wall with neither fill nor border is treated as absent, leaving
                // borderLine null rather than reporting a no-line border.
                if (wall != null && wall.Fill == null && wall.Border == null)
                {
                    wall = null;
                }
            }
            if (wall != null)
            {
                if (!wall.Visible || wall.Border == null)
                {
                    borderLine = this.ConvertBorderLine(new NoLine());
                }
                else
                {
                    borderLine = this.ConvertBorderLine(wall.Border);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Mirrors ExcelGetPlotAreaBorder for fill. A hidden wall or one with no fill converts a
    /// NoFill, pie areas always do, and a treemap wall with neither border nor fill leaves fillInfo
    /// null.
    /// </summary>
    public bool ExcelGetPlotAreaArea(short sheetIndex, int chartIndex, out FillInfo fillInfo)
    {
        fillInfo = null;
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null && this.plotAreaIndex != -1 && this.plotAreaIndex < chart.Model.PlotAreas.Count)
        {
            PlotArea plotArea = chart.Model.PlotAreas[this.plotAreaIndex];
            Wall wall = null;
            if (plotArea is YPlotArea)
            {
                wall = (plotArea as YPlotArea).BackWall;
            }
            else if (plotArea is XYPlotArea)
            {
                wall = (plotArea as XYPlotArea).BackWall;
            }
            else if (plotArea is XYZPlotArea)
            {
                wall = (plotArea as XYZPlotArea).BackWall;
            }
            else if (plotArea is RadarPlotArea)
            {
                wall = (plotArea as RadarPlotArea).BackWall;
            }
            else if (plotArea is PiePlotArea)
            {
                wall = new Wall();
                wall.Visible = false;
            }
            else if (plotArea is SunburstPlotArea)
            {
                wall = (plotArea as SunburstPlotArea).BackWall;
            }
            else if (plotArea is TreemapPlotArea)
            {
                wall = (plotArea as TreemapPlotArea).BackWall;
                if (wall != null && wall.Border == null && wall.Fill == null)
                {
                    wall = null;
                }
            }
            if (wall != null)
            {
                if (!wall.Visible || wall.Fill == null)
                {
                    fillInfo = this.ConvertFill(new NoFill());
                }
                else
                {
                    fillInfo = this.ConvertFill(wall.Fill);
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Appends one series' label number format to the paired lists, but only when the series class
    /// fits a type already gathered in seriesTypes. Composite bar, line, point and area series
    /// recurse into each child that HasSeriesData accepts, so the children's formats are appended
    /// and the composite itself adds nothing. formats and formatIds always grow together, keeping
    /// entry i of each list tied to the same series.
    /// </summary>
    private void AddSeriesLabelFormat(Series series, List<int> formatIds, List<string> formats)
    {
        int formatId = -1;
        string format = string.Empty;
        if (series != null)
        {
            // Each clause pairs a series class with the gathered series types it may export under;
            // a match asks ResolveLabelFormat for both the id and the format string.
            if (((series is BarSeries)
                && (this.seriesTypes.Contains(SeriesType.Bar2dGrouped) || this.seriesTypes.Contains(SeriesType.Bar2dStacked) || this.seriesTypes.Contains(SeriesType.Bar2dPercentStacked)))
                 || ((series is RadarAreaSeries) && this.seriesTypes.Contains(SeriesType.Area))
                 || ((series is RadarLineSeries) && this.seriesTypes.Contains(SeriesType.Line))
                 || ((series is RadarPointSeries) && this.seriesTypes.Contains(SeriesType.Line))
                 || ((series is PieSeries) && (this.seriesTypes.Contains(SeriesType.Pie) || this.seriesTypes.Contains(SeriesType.Doughnut)))
                 || ((series is XYZLineSeries) && this.seriesTypes.Contains(SeriesType.XYLineScatter))
                 || ((series is XYZPointSeries) && this.seriesTypes.Contains(SeriesType.XYScatter))
                 || ((series is XYLineSeries) && this.seriesTypes.Contains(SeriesType.XYLineScatter))
                 || ((series is XYPointSeries) && this.seriesTypes.Contains(SeriesType.XYScatter))
                 || ((series is PointSeries) && (this.seriesTypes.Contains(SeriesType.Line2D) || this.seriesTypes.Contains(SeriesType.StackedLine2D)))
                 || ((series is AreaSeries) && (this.seriesTypes.Contains(SeriesType.Area2D) || this.seriesTypes.Contains(SeriesType.StackedArea2D)))
                 || ((series is LineSeries) && (this.seriesTypes.Contains(SeriesType.Line2D) || this.seriesTypes.Contains(SeriesType.StackedLine2D)))
                 || ((series is HighLowCloseSeries) && this.seriesTypes.Contains(SeriesType.HighLowClose))
                 || (series is CandlestickSeries && this.seriesTypes.Contains(SeriesType.Candlestick)))
            {
                this.ResolveLabelFormat(series.LabelFormatter, series.LabelNumberFormat, series.LabelNegativeRed, out formatId, out format);
            }
            else if (series is XYBubbleSeries && (this.seriesTypes.Count == 0 || this.seriesTypes.Contains(SeriesType.XYBubble)))
            {
                this.seriesTypes.Add(SeriesType.XYBubble);
                this.ResolveLabelFormat(series.LabelFormatter, series.LabelNumberFormat, series.LabelNegativeRed, out formatId, out format);
            }
            else if (series is ClusteredBarSeries && this.seriesTypes.Contains(SeriesType.Bar2dStacked))
            {
                ClusteredBarSeries clusteredBarSeries = series as ClusteredBarSeries;
                // Null children and those that fail HasSeriesData are skipped; each accepted child
                // runs back through the full type check above.
                foreach (BarSeries barSeries in clusteredBarSeries.Series)
                {
                    if (barSeries != null && this.HasSeriesData(barSeries))
                    {
                        this.AddSeriesLabelFormat(barSeries, formatIds, formats);
                    }
                }
            }
            else if (series is StackedBarSeries && this.seriesTypes.Contains(SeriesType.Bar2dPercentStacked))
            {
                StackedBarSeries stackedBarSeries = series as StackedBarSeries;
                foreach (BarSeries barSeries in stackedBarSeries.Series)
                {
                    if (barSeries != null && this.HasSeriesData(barSeries))
                    {
                        this.AddSeriesLabelFormat(barSeries, formatIds, formats);
                    }
                }
            }
            else if (series is StackedLineSeries && this.seriesTypes.Contains(SeriesType.StackedLine2D))
            {
                StackedLineSeries stackedLineSeries = series as StackedLineSeries;
                foreach (LineSeries lineSeries in stackedLineSeries.Series)
                {
                    if (lineSeries != null && this.HasSeriesData(lineSeries))
                    {
                        this.AddSeriesLabelFormat(lineSeries, formatIds, formats);
                    }
                }
            }
            else if (series is StackedPointSeries && this.seriesTypes.Contains(SeriesType.StackedLine2D))
            {
                StackedPointSeries stackedPointSeries = series as StackedPointSeries;
                foreach (PointSeries pointSeries in stackedPointSeries.Series)
                {
                    if (pointSeries != null && this.HasSeriesData(pointSeries))
                    {
                        this.AddSeriesLabelFormat(pointSeries, formatIds, formats);
                    }
                }
            }
            else if (series is StackedAreaSeries && this.seriesTypes.Contains(SeriesType.StackedArea2D))
            {
                StackedAreaSeries stackedAreaSeries = series as StackedAreaSeries;
                foreach (AreaSeries areaSeries in stackedAreaSeries.Series)
                {
                    if (areaSeries != null && this.HasSeriesData(areaSeries))
                    {
                        this.AddSeriesLabelFormat(areaSeries, formatIds, formats);
                    }
                }
            }
        }

        // format starts empty, so a series that matched no branch, or a composite whose formats
        // went to its children, adds no entry.
        if (!string.IsNullOrEmpty(format))
        {
            formats.Add(format);
            formatIds.Add(formatId);
        }
    }

    /// <summary>
    /// Walks the plot area's series in order and passes each eligible one to AddSeriesLabelFormat.
    /// It needs seriesTypes to be set first, which CollectSeriesTypes does; while seriesTypes is
    /// null nothing is added.
    /// </summary>
    private void AddPlotAreaLabelFormats(PlotArea plotArea, List<int> formatIds, List<string> formats)
    {
        if (plotArea != null && plotArea.Series != null && this.seriesTypes != null)
        {
            foreach (Series series in plotArea.Series)
            {
                if (series != null)
                {
                    // A composite passes without data of its own; any other series needs
                    // HasSeriesData.
                    if (((series is ICompositeSeries) || (this.HasSeriesData(series))))
                    {
                        // A composite must also be visible and hold at least one child.
                        if ((!(series is ICompositeSeries)) || (series.Visible && (series as ICompositeSeries).Series.Count > 0))
                        {
                            // Pie and radar areas also require data on the series itself, so a
                            // composite there passes only when HasSeriesData accepts it too.
                            if ((!((plotArea is PiePlotArea) || (plotArea is RadarPlotArea))) || (series != null && this.HasSeriesData(series)))
                            {
                                this.AddSeriesLabelFormat(series, formatIds, formats);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Fills the paired id and format lists for the selected plot area. It first rebuilds
    /// seriesTypes and plotAreaTypes so that the label filters match the current chart. Null lists,
    /// or a chart with no plot areas, leave the lists untouched. New formats are appended after any
    /// entries the lists already hold.
    /// </summary>
    public void ExcelGetSeriesExcelLableFormat(short sheetIndex, int chartIndex, List<int> formatIds, List<string> formats)
    {
        if (formatIds == null || formats == null)
        {
            return;
        }
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
        {
            this.seriesTypes = this.CollectSeriesTypes(chart.Model.PlotAreas);
            if (this.seriesTypes == null)
            {
                return;
            }
            if (this.plotAreaIndex != -1 && this.plotAreaIndex < chart.Model.PlotAreas.Count)
            {
                PlotArea plotArea = chart.Model.PlotAreas[this.plotAreaIndex];
                this.AddPlotAreaLabelFormats(plotArea, formatIds, formats);
            }
        }
    }

    /// <summary>
    /// Builds the series caches for the selected plot area and warns when the chart cannot be
    /// exported as shown. After rebuilding seriesTypes and plotAreaTypes, it hands the area to the
    /// builder for its kind; only the Y, XY and XYZ builders report support, and the others leave
    /// supported true. It returns false only when the chart has no plot areas. A missing chart or
    /// an out-of-range index still returns true. Both lists must be non-null, because the promotion
    /// step below reads their counts.
    /// </summary>
    public bool ExcelGetSeries(short sheetIndex, int chartIndex, bool openXml, List<SeriesCache> seriesCaches, List<SeriesCache> extraSeriesCaches)
    {
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
        {
            this.seriesTypes = this.CollectSeriesTypes(chart.Model.PlotAreas);
            if (this.seriesTypes == null)
            {
                return false;
            }
            bool supported = true;
            if (this.plotAreaIndex != -1 && this.plotAreaIndex < chart.Model.PlotAreas.Count)
            {
                PlotArea plotArea = chart.Model.PlotAreas[this.plotAreaIndex];
                YPlotArea yPlotArea = plotArea as YPlotArea;
                if (yPlotArea != null)
                {
                    supported = this.BuildYPlotAreaCaches(sheetIndex, openXml, yPlotArea, seriesCaches, extraSeriesCaches);
                }
                XYPlotArea xyPlotArea = plotArea as XYPlotArea;
                if (xyPlotArea != null)
                {
                    supported = this.ConvertXYPlotArea(sheetIndex, openXml, xyPlotArea, seriesCaches, extraSeriesCaches);
                }
                XYZPlotArea xyzPlotArea = plotArea as XYZPlotArea;
                if (xyzPlotArea != null)
                {
                    supported = this.ConvertXYZPlotArea(sheetIndex, openXml, xyzPlotArea, seriesCaches, extraSeriesCaches);
                }
                PiePlotArea piePlotArea = plotArea as PiePlotArea;
                if (piePlotArea != null)
                {
                    this.AddPieSeries(sheetIndex, openXml, piePlotArea, seriesCaches, extraSeriesCaches);
                }
                SunburstPlotArea sunburstPlotArea = plotArea as SunburstPlotArea;
                if (sunburstPlotArea != null)
                {
                    this.AddSunburstSeries(sheetIndex, openXml, sunburstPlotArea, seriesCaches, extraSeriesCaches);
                }
                TreemapPlotArea treemapPlotArea = plotArea as TreemapPlotArea;
                if (treemapPlotArea != null)
                {
                    this.AddTreemapSeries(sheetIndex, openXml, treemapPlotArea, seriesCaches, extraSeriesCaches);
                }
                RadarPlotArea radarPlotArea = plotArea as RadarPlotArea;
                if (radarPlotArea != null)
                {
                    this.AddRadarSeries(sheetIndex, openXml, radarPlotArea, seriesCaches, extraSeriesCaches);
                }
            }
            // A chart with more than one plot area always gets the warning, even when the selected
            // area converted fully; the message text comes from the resource manager.
            if (!supported || chart.Model.PlotAreas.Count > 1)
            {
                string message = resourceManager.GetString("ExportNotSupportCombineChartType");
                this.AddChartWarning(false, message, chart.Name, sheetIndex, chartIndex);
            }
            // With several plot areas, the stored primary Y axis id is reset to -1.
            if (chart.Model.PlotAreas.Count > 1)
            {
                this.primaryYAxisId = -1;
            }
        }
        // When every series went to the extra list, the extras are promoted so that the primary
        // list is not empty; for example, 0 primary and 2 extra caches become 2 primary and 0
        // extra.
        if (seriesCaches.Count == 0 && extraSeriesCaches.Count > 0)
        {
            seriesCaches.AddRange(extraSeriesCaches);
            extraSeriesCaches.Clear();
        }
        return true;
    }

    /// <summary>
    /// Hands out the plotAreaTypes field itself, not a copy, so it reflects the last
    /// CollectSeriesTypes call; the sheet and chart arguments are not used.
    /// </summary>
    public bool ExcelGetPlotAreaTypes(short sheetIndex, int chartIndex, out List<PlotAreaType> types)
    {
        types = this.plotAreaTypes;
        return true;
    }
    /// <summary>
    /// Gathers the series types of the plot area at plotAreaIndex into a new list. It also replaces
    /// plotAreaTypes with a new empty list before the per-kind helper runs. It returns null only
    /// when there are no plot areas; an out-of-range index gives an empty types list and an empty
    /// plotAreaTypes. At the end it drops plot area types that the gathered series types
    /// contradict.
    /// </summary>
    private List<SeriesType> CollectSeriesTypes(PlotAreaCollection plotAreas)
    {
        // This return happens before plotAreaTypes is replaced, so the previous list stays visible
        // through ExcelGetPlotAreaTypes.
        if (plotAreas == null || plotAreas.Count == 0)
        {
            return null;
        }

        List<SeriesType> types = new List<SeriesType>();
        this.plotAreaTypes = new List<PlotAreaType>();

        if (this.plotAreaIndex != -1 && this.plotAreaIndex < plotAreas.Count)
        {
            PlotArea plotArea = plotAreas[this.plotAreaIndex];

            if (plotArea is YPlotArea)
            {
                this.AddYSeriesTypes((YPlotArea)plotArea, types);
            }
            else if (plotArea is XYPlotArea)
            {
                this.AddXYSeriesTypes((XYPlotArea)plotArea, types);
            }
            else if (plotArea is XYZPlotArea)
            {
                this.AddXYZSeriesTypes((XYZPlotArea)plotArea, types);
            }
            else if (plotArea is PiePlotArea)
            {
                this.AddPieSeriesTypes((PiePlotArea)plotArea, types);
            }
            else if (plotArea is SunburstPlotArea)
            {
                this.AddSunburstSeriesTypes((SunburstPlotArea)plotArea, types);
            }
            else if (plotArea is TreemapPlotArea)
            {
                this.AddTreemapSeriesTypes((TreemapPlotArea)plotArea, types);
            }
            else if (plotArea is RadarPlotArea)
            {
                this.AddRadarSeriesTypes((RadarPlotArea)plotArea, types);
            }
        }

        // The clustered bar type is dropped when CanExportSeriesTypes accepts the gathered types;
        // an empty types list keeps it.
        if (this.plotAreaTypes.Contains(PlotAreaType.ClusteredBar) && types.Count > 0 && this.CanExportSeriesTypes(types))
        {
            this.plotAreaTypes.Remove(PlotAreaType.ClusteredBar);
        }
        // Both scatter plot area types are dropped when series types were found but none of them
        // is XYScatter or XYLineScatter.
        if (this.plotAreaTypes.Contains(PlotAreaType.ScatterWithSmoothLinesAndMarkers) && types.Count > 0 && !types.Contains(SeriesType.XYScatter) && !types.Contains(SeriesType.XYLineScatter))
        {
            this.plotAreaTypes.Remove(PlotAreaType.ScatterWithSmoothLinesAndMarkers);
        }
        if (this.plotAreaTypes.Contains(PlotAreaType.ScatterWithLinesAndMarkers) && types.Count > 0 && !types.Contains(SeriesType.XYScatter) && !types.Contains(SeriesType.XYLineScatter))
        {
            this.plotAreaTypes.Remove(PlotAreaType.ScatterWithLinesAndMarkers);
        }

        return types;
    }

    #endregion
}
