/*
 * Translates parsed chart parts (series axis, axis and chart titles, 3D view, floor, back and side
 * walls, legend) into calls on a JalneFenChartReader host. Each writer reads an optional source
 * element, fills defaults where the source is silent, and then issues host calls. Richer overloads
 * are reached by testing whether the host also implements JalneFenChartReader2, 5, 6, 7, 8 or
 * JalneFenChartReaderSetting and casting to it. The CT_* writers call typed host methods, while
 * the Ex writers take DrawingEx elements, gather values into a string-keyed dictionary nested
 * under "Title" or "Legend", and pass it through SetChartInfo. Helpers such as ReadTitleProperties
 * and ApplyLegendFill, ApplyLegendText and ApplyLegendPosition fill a CellTextFormat or
 * LegendSettings before the writer sends it, reading the shared supportedProduct and default font,
 * text and colour members.
 */
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using DrawingEx = FarPoint.Excel.EntityClassLibrary.DrawingEx;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class ChartAxisBuilder
{
    /// <summary>
    /// 设置Value Axis(Z Axis Values of xlValue, Y Axis Values of xlCategory)
    ///的信息，包括刻度和刻度标签。
    /// </summary>
    /// <param name="host">Excel控件写入接口</param>
    /// <param name="sheetIndex">Sheet序号</param>
    /// <param name="chartIndex">Chart序号</param>
    /// <param name="axisInfo">Z轴的数据</param>
    /// <param name="plotAreaType">为了绘制3D饼，Z轴设置时，是否使用坐标系</param>
    /// <param name="valueType">Value轴类型</param>
    /// <param name="seriesGroupIndex">SeriesGroup的序号</param>
    private static void WriteSeriesAxis(JalneFenChartReader host, short sheetIndex, int chartIndex,
        SeriesAxisSettings axisInfo, PlotAreaType plotAreaType, AxisType valueType,
        int seriesGroupIndex)
    {
        // A null axisInfo takes the else branch, which sends an explicit "no major gridline, not
        // visible" pair for the series axis instead of skipping the axis.
        if (axisInfo != null)
        {
            // The axis is created before any of its scale, format, gridline, tick or label calls.
            // The third argument is passed as 0, and the axis Location comes from the settings.
            host.ExcelCreateZAxis(sheetIndex, chartIndex, 0, plotAreaType, 
                axisInfo.Location);

            // 设置Z轴刻度范围
            host.ExcelSetAxisScale(sheetIndex, chartIndex, plotAreaType, AxisType.SeriesAxis, seriesGroupIndex,
                axisInfo.IsReversed, axisInfo.IsLabelsVisible, axisInfo.IsInverted, axisInfo.Origin);

            // 设置Z轴Display Units
            host.ExcelSetAxisScale(sheetIndex, chartIndex, plotAreaType, AxisType.SeriesAxis, seriesGroupIndex,
                axisInfo.IsAutoMin, axisInfo.Maximum,
                axisInfo.IsAutoMax, axisInfo.Minimum, axisInfo.IsLogarithmic, axisInfo.MinorUnit,
                axisInfo.IsAutoMajor, axisInfo.MajorUnit);
            // 设置Z轴刻度的数字格式
            host.ExcelSetAxisLabelFormat(sheetIndex, chartIndex, plotAreaType, AxisType.SeriesAxis, seriesGroupIndex,
                false, axisInfo.LabelSkip, axisInfo.Title);
            // Gridlines, tick marks and label fonts are all taken from Format. When Format is
            // null, none of those calls are made, and only the scale and label-format calls above
            // reach the host.
            if (axisInfo.Format != null)
            {
                if (axisInfo.Format != null)
                {
                    // 设置Z轴的Major网格线是否可见和颜色
                    if (axisInfo.Format.BottomBorder != null)
                    {
                        // Border slots are reused to carry axis lines: BottomBorder holds the
                        // major gridline, LeftBorder the minor gridline and TopBorder the axis
                        // line. Each passes its Line and IsVisible through unchanged.
                        CellBorder majorline = axisInfo.Format.BottomBorder;
                        host.ExcelSetAxisMajorGridLine(sheetIndex, chartIndex, plotAreaType, AxisType.SeriesAxis,
                            seriesGroupIndex, majorline.Line, majorline.IsVisible);
                    }
                    else
                    {
                        // With no BottomBorder, the major gridline is switched off explicitly with
                        // a null line and group index 0. A missing LeftBorder or TopBorder, by
                        // contrast, produces no call at all.
                        host.ExcelSetAxisMajorGridLine(sheetIndex, chartIndex, plotAreaType, AxisType.SeriesAxis,
                            0, null, false);
                    }
                    // 设置Z轴的Minor网格线是否可见和颜色
                    if (axisInfo.Format.LeftBorder != null)
                    {
                        CellBorder minorline = axisInfo.Format.LeftBorder;
                        host.ExcelSetAxisMinorGridLine(sheetIndex, chartIndex, plotAreaType, AxisType.SeriesAxis,
                            seriesGroupIndex, minorline.Line, minorline.IsVisible);
                    }
                    // 设置Z轴的坐标线是否可见和颜色
                    if (axisInfo.Format.TopBorder != null)
                    {
                        CellBorder axisline = axisInfo.Format.TopBorder;
                        host.ExcelSetAxisRuleLine(sheetIndex, chartIndex, plotAreaType, AxisType.SeriesAxis,
                            seriesGroupIndex, axisline.Line, axisline.IsVisible);
                    }
                }
                // 设置Z轴的TickMark信息，包括是否显示及位置等
                host.ExcelSetAxisTick(sheetIndex, chartIndex, plotAreaType, AxisType.SeriesAxis, seriesGroupIndex,
                    axisInfo.Format.IsHidden, axisInfo.Format.IsLocked,
                    axisInfo.Format.IsMerged);
                // 设置Z轴的刻度标签信息，包括名称、Rotate等
                if (axisInfo.Format.Font != null)
                {
                    // Hosts that implement JalneFenChartReader2 also take vertical text and
                    // rotation. Older hosts get only font and colour, so rotation is dropped for
                    // them.
                    if (host is JalneFenChartReader2)
                    {
                        ((JalneFenChartReader2)host).ExcelSetAxisLabels(sheetIndex, chartIndex, plotAreaType, AxisType.SeriesAxis,
                            seriesGroupIndex, axisInfo.Format.Font, axisInfo.Format.ForeColor, axisInfo.Format.VerticalText,
                            axisInfo.Format.TextRotation);
                    }
                    else
                        host.ExcelSetAxisLabels(sheetIndex, chartIndex, plotAreaType, AxisType.SeriesAxis,
                            seriesGroupIndex, axisInfo.Format.Font, axisInfo.Format.ForeColor);
                }
            }
            // The visibility call happens only when IsStacked is false, and the value sent is that
            // same false. When IsStacked is true, no visibility call is made.
            if (!axisInfo.IsStacked)
            {
                // 设置Z轴是否可见
                host.ExcelSetAxisVisible(sheetIndex, chartIndex, plotAreaType, AxisType.SeriesAxis,
                    seriesGroupIndex, axisInfo.IsStacked);
            }
        }
        else
        {
            // This is the same gridline-off call used when Format lacks a BottomBorder, paired
            // here with a visibility call that passes the real seriesGroupIndex and false.
            host.ExcelSetAxisMajorGridLine(sheetIndex, chartIndex, plotAreaType, AxisType.SeriesAxis,
                   0, null, false);
            host.ExcelSetAxisVisible(sheetIndex, chartIndex, plotAreaType, AxisType.SeriesAxis,
                seriesGroupIndex, false);
        }
    }
    // 设置Axis Title(Z Axis Values of xlValue, Y Axis Values of xlCategory)
    /// <param name="host">Excel控件写入接口</param>
    /// <param name="plotAreaType">为了绘制3D饼，Z轴设置时，是否使用坐标系</param>
    /// <param name="type">Value轴类型</param>
    /// <param name="sheetIndex">Sheet序号</param>
    /// <param name="chartIndex">Chart序号</param>
    /// <param name="seriesGroupIndex">SeriesGroup的序号</param>
    /// <param name="axisTitle_2">标题信息</param>
    private static void WriteAxisTitle(JalneFenChartReader host,PlotAreaType plotAreaType,
        AxisType type, short sheetIndex, int chartIndex,
        int seriesGroupIndex, CellTextFormat axisTitle_2)
    {
        // A null title writes nothing, and the host receives no axis-title call.
        if (axisTitle_2 != null)
        {
            // Only FormulaText is tested, so an axis title whose FormulaText is empty sends
            // nothing whatever its other fields hold. Order matters: a host implementing both
            // JalneFenChartReader2 and JalneFenChartReader5 takes the JalneFenChartReader2 branch,
            // which sends rotation but no position.
            if (!string.IsNullOrEmpty(axisTitle_2.FormulaText))
            {
                // Hosts are tried from the richest interface down. JalneFenChartReader8 is checked
                // first and always gets a call: with no Position it places the title at (0, 0).
                // JalneFenChartReader6 and JalneFenChartReader5 are used only when a Position exists;
                // otherwise they fall through to the next, less capable overload.
                if (host is JalneFenChartReader8)
                {
                    // Position is dereferenced only when it is present. Its Location X and Y
                    // become the title coordinates, and the constants true and false fill the two
                    // flags that follow them in this overload.
                    if (axisTitle_2.Position != null)
                        ((JalneFenChartReader8)host).ExcelSetAxisTitle(sheetIndex, chartIndex,
                            plotAreaType, type, seriesGroupIndex, axisTitle_2.FormulaText,
                            axisTitle_2.Font, axisTitle_2.ForeColor,
                            axisTitle_2.VerticalText, axisTitle_2.TextRotation, 
                            axisTitle_2.Position.Location.X, axisTitle_2.Position.Location.Y, true, false,
                            axisTitle_2.IsLocked, axisTitle_2.IsHidden);
                    else
                        ((JalneFenChartReader8)host).ExcelSetAxisTitle(sheetIndex, chartIndex,
                           plotAreaType, type, seriesGroupIndex, axisTitle_2.FormulaText,
                           axisTitle_2.Font, axisTitle_2.ForeColor,
                           axisTitle_2.VerticalText, axisTitle_2.TextRotation, 0, 0, true, false,
                           axisTitle_2.IsLocked, axisTitle_2.IsHidden);
                }
                else if (host is JalneFenChartReader6 && axisTitle_2.Position != null)
                {
                    // 兼容xlsx格式，设置Axis Title的Text和Font、Color、旋转度及放置位置
                    ((JalneFenChartReader6)host).ExcelSetAxisTitle(sheetIndex, chartIndex,
                        plotAreaType, type, seriesGroupIndex, axisTitle_2.FormulaText,
                        axisTitle_2.Font, axisTitle_2.ForeColor,
                        axisTitle_2.VerticalText, axisTitle_2.TextRotation, 
                        axisTitle_2.Position.Location.X, axisTitle_2.Position.Location.Y, true, false);
                }
                else if (host is JalneFenChartReader2)
                {
                    ((JalneFenChartReader2)host).ExcelSetAxisTitle(sheetIndex, chartIndex,
                        plotAreaType, type, seriesGroupIndex, axisTitle_2.FormulaText,
                        axisTitle_2.Font, axisTitle_2.ForeColor,
                        axisTitle_2.VerticalText, axisTitle_2.TextRotation);
                }
                else if (host is JalneFenChartReader5 && axisTitle_2.Position != null)
                {
                    // 兼容xls格式，设置Axis Title的Text和Font、Color、旋转度及放置位置
                    ((JalneFenChartReader5)host).ExcelSetAxisTitle(sheetIndex, chartIndex,
                        plotAreaType, type, seriesGroupIndex, axisTitle_2.FormulaText,
                        axisTitle_2.Font, axisTitle_2.ForeColor,
                        axisTitle_2.Position.Location.X, axisTitle_2.Position.Location.Y, true);
                }
                else
                {
                    // 兼容xls格式，设置Axis Title的Text和Font、Color
                    host.ExcelSetAxisTitle(sheetIndex, chartIndex,
                        plotAreaType, type, seriesGroupIndex, axisTitle_2.FormulaText,
                        axisTitle_2.Font, axisTitle_2.ForeColor);
                }
            }
        }
    }
    /// <summary>
    /// 设置Z Axis的View信息
    /// </summary>
    /// <param name="host">Excel控件写入接口</param>
    /// <param name="plot3DView">视图信息</param>
    /// <param name="sheetIndex">Sheet序号</param>
    /// <param name="chartIndex">Chart序号</param>
    private static void WritePlotArea3DView(JalneFenChartReader host, CT_View3D plot3DView,
        short sheetIndex, int chartIndex, SeriesType type)
    {
        // BuildView3DInfo returns null when there is no view element, and then the host receives
        // no 3D view call. The false argument is the same for every call made here.
        View3DInfo saveView = BuildView3DInfo(plot3DView,type);
        if (saveView != null)
        {
            // 设置Z Axis的View信息
            host.ExcelSetPlotArea3DView(sheetIndex, chartIndex, false, saveView);
        }
    }
    // 根据View信息生成能被Save3DInfo使用的View Info
    /// <param name="cT_View3D">View信息</param>
    /// <param name="type">系列类型</param>
    /// <returns>>返回能被Save3DInfo使用的View Info</returns>
    private static View3DInfo BuildView3DInfo(CT_View3D cT_View3D,SeriesType type)
    {
        // The result stays null unless a view element exists. WritePlotArea3DView relies on that
        // null to skip the host call.
        View3DInfo result = null;
        if (cT_View3D != null)
        {
            result = new View3DInfo();
            // Pie and other series differ only in the default rotation used when rotY is missing.
            // Elevation defaults to 15 in both branches.
            if (type == SeriesType.Pie)
            {
                // rotX supplies the elevation directly. For example, rotX 30 with no rotY gives
                // anElev 30 with anRot 0 for a pie, or anRot 20 for any other series type.
                result.anElev = cT_View3D.rotX != null ? cT_View3D.rotX.val : (short)15;
                // rotY's value is cast to short before it is stored. A missing rotY gives 0 for a
                // pie.
                result.anRot = cT_View3D.rotY != null ? (short)cT_View3D.rotY.val : (short)0;
            }
            else
            {
                result.anElev = cT_View3D.rotX != null ? cT_View3D.rotX.val : (short)15;
                // For non-pie series, a missing rotY gives a rotation of 20.
                result.anRot = cT_View3D.rotY != null ? (short)cT_View3D.rotY.val : (short)20;
            }
            // When their elements are absent, the remaining fields default as follows: right-angle
            // axes false, depth 100, height 100 (as ushort) and perspective 15. These apply
            // regardless of series type.
            result.RightAngle = cT_View3D.rAngAx != null ? cT_View3D.rAngAx.val : false;
            // depthPercent's value is cast to short, while hPercent is stored as ushort.
            result.pcDepth = cT_View3D.depthPercent != null ? (short)cT_View3D.depthPercent.val : (short)100;
            result.pcHeigh = cT_View3D.hPercent != null ? cT_View3D.hPercent.val : (ushort)100;
            result.pcDist = cT_View3D.perspective != null ? cT_View3D.perspective.val : (short)15;
        }
        return result;
    }

    /// <summary>
    /// 设置3DChart的地板的信息
    /// </summary>
    /// <param name="host">Excel控件写入接口</param>
    /// <param name="theme">Office主题</param>
    /// <param name="floor">地板的信息</param>
    /// <param name="sheetIndex">Sheet序号</param>
    /// <param name="chartIndex">Chart序号</param>
    private static void WriteFloorWall(JalneFenChartReader host, CT_OfficeStyleSheet theme, CT_Surface floor,
        short sheetIndex, int chartIndex)
    {
        // A null surface sends nothing. Otherwise the border and the fill are both derived from
        // the surface's shape properties, and each is sent only if it was produced.
        if (floor != null)
        {
            // The CellStyle serves only as a holder for the border in its RightBorder slot. The
            // style itself is never passed to the host.
            CellStyle floorWall_2 = new CellStyle();
            // 是否使用BorderLine信息
            floorWall_2.RightBorder = CreateLineBorder(floor.spPr, theme);
            // 是否使用Pattern信息
            FarPoint.Excel.Pattern floorPatter;
            // The pattern is returned through the out parameter. Only its Fill is used for the
            // wall area, and a null pattern means no area call.
            GetShapePattern(floor.spPr, theme, out floorPatter);

            // The border is sent as its Line only, and a null border leaves the floor border
            // untouched by this method.
            if (floorWall_2.RightBorder != null)
            {
                // 设置Floor Border
                host.ExcelSetWallBorder(sheetIndex, chartIndex, WallType.FloorWall, floorWall_2.RightBorder.Line);
            }
            if (floorPatter != null)
            {
                // 设置Floor Area
                host.ExcelSetWallArea(sheetIndex, chartIndex, WallType.FloorWall, floorPatter.Fill);
            }
        }
    }
    /// <summary>
    /// 设置背景墙的信息
    /// </summary>
    /// <param name="host">Excel控件写入接口</param>
    /// <param name="theme">Office主题</param>
    /// <param name="cT_Chart">Chart的信息</param>
    /// <param name="cT_PlotArea">图表区的信息</param>
    /// <param name="sheetIndex">Sheet序号</param>
    /// <param name="chartIndex">Chart序号</param>
    private static void WriteBackWall(JalneFenChartReader host, CT_OfficeStyleSheet theme, CT_Chart cT_Chart,
        CT_PlotArea cT_PlotArea, short sheetIndex, int chartIndex)
    {
        // Whether the chart has a view3D element decides between the 3D back-wall path and the 2D
        // plot-area path.
        if (cT_Chart.view3D != null)
        {
            // 3DChart
            if (cT_Chart.backWall != null)
            {
                // As with the floor, a CellStyle's RightBorder is used only to carry the border
                // built from the back wall's shape properties.
                CellStyle backWall = new CellStyle();
                // 是否使用BorderLine信息
                backWall.RightBorder = CreateLineBorder(cT_Chart.backWall.spPr, theme);
                // 是否使用Pattern信息
                FarPoint.Excel.Pattern backPatter;
                GetShapePattern(cT_Chart.backWall.spPr, theme, out backPatter);

                // Border and area are independent here: either one can be sent without the other.
                if (backWall.RightBorder != null)
                {
                    // 设置Back Border
                    host.ExcelSetWallBorder(sheetIndex, chartIndex, WallType.BackWall,
                        backWall.RightBorder.Line);
                }
                if (backPatter != null)
                {
                    // 设置Back Area
                    host.ExcelSetWallArea(sheetIndex, chartIndex, WallType.BackWall, backPatter.Fill);
                }
            }
        }
        else
        {
            // For 2D charts, the plot area's shape properties stand in for the back wall. With no
            // plot area or no shape properties, the back-wall fill is forced to white.
            if (cT_PlotArea != null && cT_PlotArea.spPr != null)
            {
                // The last argument is false on this path, whereas the DrawingEx path in
                // WritePlotAreaWall passes true to the same helper.
                ApplyPlotAreaStyle(host, sheetIndex, chartIndex, theme, cT_PlotArea.spPr, false);
            }
            else
                // 2DChart
                host.ExcelSetWallArea(sheetIndex, chartIndex, WallType.BackWall, new FillInfo(Color.White));
        }
    }
    /// <summary>
    /// Sets the plot-area background of a DrawingEx chart. The plot surface's own shape properties
    /// take priority; otherwise the fill is read from the chart style's wall entry together with
    /// the colour style and sent as the back-wall area. On the fallback path, chartStyle is
    /// dereferenced without a check.
    /// </summary>
    private static void WritePlotAreaWall(JalneFenChartReader host, CT_OfficeStyleSheet theme,
        DrawingEx.CT_Chart cT_Chart, DrawingEx.CT_PlotArea cT_PlotArea, short sheetIndex, int chartIndex,
        DrawingEx.CT_ChartStyle chartStyle, DrawingEx.CT_ColorStyle colorStyle)
    {
        // Every level of the chain down to plotSurface.spPr is checked, and a null anywhere falls
        // back to the chart style.
        if (cT_PlotArea != null && cT_PlotArea.plotAreaRegion != null
            && cT_PlotArea.plotAreaRegion.plotSurface != null
            && cT_PlotArea.plotAreaRegion.plotSurface.spPr != null)
        {
            ApplyPlotAreaStyle(host, sheetIndex, chartIndex, theme,
                cT_PlotArea.plotAreaRegion.plotSurface.spPr, true);
        }
        else
        {
            BorderLine borderInfo = null;
            FillInfo save_fill = null;
            System.Drawing.Font textFont = null;
            Color textFill = Color.Empty;
            // The style entry yields a fill, a border, a font and a text colour. Of these four
            // values, only the fill is passed on below.
            ReadStyleEntry(theme, chartStyle.wall, colorStyle, out save_fill, out borderInfo,
                out textFont, out textFill);
            host.ExcelSetWallArea(sheetIndex, chartIndex, WallType.BackWall, save_fill);
        }
    }
    /// <summary>
    /// 设置Chart侧面墙的信息
    /// </summary>
    /// <param name="host">Excel控件写入接口</param>
    /// <param name="theme">Office主题</param>
    /// <param name="floor">侧面墙的信息</param>
    /// <param name="sheetIndex">Sheet序号</param>
    /// <param name="chartIndex">Chart序号</param>
    private static void WriteSideWall(JalneFenChartReader host, CT_OfficeStyleSheet theme, CT_Surface floor,
        short sheetIndex, int chartIndex)
    {
        // The flow matches WriteFloorWall exactly, but targets WallType.SideWall. The surface is
        // still named floor.
        if (floor != null)
        {
            // The CellStyle only carries the border in RightBorder and is not sent itself.
            CellStyle floorWall_2 = new CellStyle();
            // 是否使用BorderLine信息
            floorWall_2.RightBorder = CreateLineBorder(floor.spPr, theme);
            // 是否使用Pattern信息
            FarPoint.Excel.Pattern floorPatter;
            GetShapePattern(floor.spPr, theme, out floorPatter);

            if (floorWall_2.RightBorder != null)
            {
                // 设置Side Border
                host.ExcelSetWallBorder(sheetIndex, chartIndex, WallType.SideWall, floorWall_2.RightBorder.Line);
            }
            // Only the pattern's Fill reaches the host, and a null pattern skips the area call.
            if (floorPatter != null)
            {
                // 设置Side Area
                host.ExcelSetWallArea(sheetIndex, chartIndex, WallType.SideWall, floorPatter.Fill);
            }
        }
    }
    /// <summary>
    /// Writes a chart title from a CT_Title. It starts from the default text and formula, overlays
    /// whatever ReadTitleProperties finds, and fills in defaults for font, colour and position. It
    /// then sends the text, position, border and fill, and finally the overlay and manual-layout
    /// flags to hosts that support them. A null title writes nothing.
    /// </summary>
    private static void WriteChartTitle(JalneFenChartReader host, CT_OfficeStyleSheet theme, CT_Title title,
        short sheetIndex, int chartIndex)
    {
        if (title != null)
        {
            // 包含Text、Formula
            // 包含Text和Formula时的旋转角度和其它标题内容
            // 是否显示的标志
            // 包含Text时的Font
            // 包含Text时的Font颜色
            // 位置信息
            // 背景和边线信息
            // 是否覆盖
            // 手动布局
            CellTextFormat title_2 = new CellTextFormat();
            // 设置默认值
            title_2.FormulaText = DefaultTitleText;
            // Tag holds the formula and FormulaText holds the text. Both start at their defaults
            // so that ReadTitleProperties, which clears Tag when the text body changes
            // FormulaText, can tell whether the source supplied text of its own.
            title_2.Tag = DefaultTitleFormula;

            FontStyle textStyle;
            // 18 is the default point size passed for title text. textStyle returns the FontStyle
            // found, which is used below whenever a default font has to be built.
            ReadTitleProperties(title, theme, title_2, 18, out textStyle);
            // 未获取字体则使用默认
            if (title_2.Font == null)
            {
                // 设置默认值
                if (DefaultFont != null)
                {
                    // A Regular style reuses DefaultFont unchanged, and any other style builds a
                    // new font from DefaultFont's name and size. For example, a Bold style with an
                    // 11-point DefaultFont gives an 11-point bold font; with no DefaultFont,
                    // DefaultFontName is used at 18 points.
                    title_2.Font = textStyle == System.Drawing.FontStyle.Regular ? DefaultFont :
                        CreateFont(DefaultFont.Name, DefaultFont.Size, textStyle);
                }
                else
                    title_2.Font = CreateFont(DefaultFontName, 18, textStyle);
            }
            // 未获取颜色则使用默认
            if (title_2.ForeColor.IsEmpty)
            {
                // 设置默认值
                title_2.ForeColor = DefaultTextColor;
            }

            // An empty Location also counts as unset. PointF.IsEmpty is true at (0, 0), so a
            // layout placed exactly at the top-left corner is replaced by the default.
            if (title_2.Position == null || title_2.Position.Location.IsEmpty)
            {
                // 位置未获取则使用默认下
                title_2.Position = new PositionInfo();
                // The fallback values are Location 0.5, 0.02 and Size 0.01 by 0, the same values
                // WriteChartTitleEx uses unconditionally.
                title_2.Position.Location = new PointF(0.5f, 0.02f);
                title_2.Position.Size = new SizeF(0.01f, 0f);
            }

            // Hosts implementing JalneFenChartReader2 also receive VerticalText and TextRotation,
            // while others get text, font and colour only. Position is sent separately below for
            // both kinds of host.
            if (host is JalneFenChartReader2)
            {
                // 设置Chart Title的Text/Formula、Font、Color和显示位置
                ((JalneFenChartReader2)host).ExcelSetChartTitle(sheetIndex, chartIndex,
                    title_2.Tag, title_2.Reader, title_2.FormulaText, title_2.Font,
                    title_2.ForeColor, title_2.VerticalText, title_2.TextRotation);
            }
            else
            {
                // 设置Chart Title的文本、Font、Color
                host.ExcelSetChartTitle(sheetIndex, chartIndex,
                    title_2.Tag, title_2.Reader, title_2.FormulaText, title_2.Font, title_2.ForeColor);
            }

            // 设置Chart Title的显示位置
            host.ExcelSetChartTitlePostion(sheetIndex, chartIndex, title_2.Position.Location, title_2.Position.Size);

            // Pattern is set only when the title had shape properties. Without it, neither the
            // border call nor the area call is made.
            if (title_2.Pattern != null)
            {
                // 设置Chart Title的边线信息
                host.ExcelSetChartTitleBorder(sheetIndex, chartIndex, title_2.Pattern.Border,
                    title_2.Pattern.ShowShadow);
                // 设置Chart Title的其它的背景信息
                host.ExcelSetChartTitleArea(sheetIndex, chartIndex, title_2.Pattern.Fill);
            }

            // IsLocked carries the overlay flag and IsHidden the manual-layout flag.
            // ReadTitleProperties sets them only on SpreadWin and only when a layout element
            // exists.
            if (host is JalneFenChartReader7)
            {
                // 设置Chart Title的Overlay
                ((JalneFenChartReader7)host).ExcelSetChartTitleOverlay(sheetIndex, chartIndex, title_2.IsLocked);
            }
            if (host is JalneFenChartReader8)
            {
                // 设置Chart Title的手动布局
                ((JalneFenChartReader8)host).ExcelSetChartTitleManualLayout(sheetIndex, chartIndex, title_2.IsHidden);
            }
        }
    }
    /// <summary>
    /// 2007Chart设置Chart Title
    /// </summary>
    /// <param name="host">Excel控件写入接口</param>
    /// <param name="theme">Office主题</param>
    /// <param name="title">标题文本的信息</param>
    /// <param name="sheetIndex">Sheet序号</param>
    /// <param name="chartIndex">Chart序号</param>
    private static void WriteChartTitleEx(JalneFenChartReader host, CT_OfficeStyleSheet theme,
        DrawingEx.CT_ChartTitle title, short sheetIndex, int chartIndex, DrawingEx.CT_StyleEntry titlt_style, DrawingEx.CT_ColorStyle colorStyle)
    {
        // Writes a DrawingEx chart title as one keyed dictionary through JalneFenChartReaderSetting.
        // Hosts without that interface receive nothing.
        if (title != null)
        {
            // 包含Text、Formula
            // 包含Text和Formula时的旋转角度和其它标题内容
            // 是否显示的标志
            // 包含Text时的Font
            // 包含Text时的Font颜色
            // 位置信息
            // 背景和边线信息
            // 是否覆盖
            // 手动布局
            CellTextFormat title_2 = new CellTextFormat();
            // These locals receive the style entry's values. Font and text colour seed the title,
            // while the style's fill and border are not used further here.
            BorderLine borderInfo = null;
            FillInfo save_fill = null;
            System.Drawing.Font textFont = null;
            Color textFill = Color.Empty;
            ReadStyleEntry(theme, titlt_style, colorStyle, out save_fill, out borderInfo,
                out textFont, out textFill);

            // Position is set to fixed values and never changes in this method, so the dictionary
            // always carries Location 0.5, 0.02 and Size 0.01 by 0.
            title_2.Position = new PositionInfo();
            title_2.Position.Location = new PointF(0.5f, 0.02f);
            title_2.Position.Size = new SizeF(0.01f, 0f);
            // The overlay boolean is kept in IsLocked and later becomes the IsOverlay entry.
            title_2.IsLocked = title.overlay;
            title_2.Font = textFont;
            title_2.ForeColor = textFill;
            title_2.Anchor = new CellTextLayout();
            // Text properties override the style entry only where they produce a value: a null
            // font or Color.Empty keeps the style-entry value. Only the first paragraph's default
            // run properties are read, with 10 points as the default size.
            if (title.txPr != null && title.txPr.p != null)
            {
                FontStyle font_style = FontStyle.Regular;
                textFont = GetCharacterFont(title.txPr.p[0].pPr.defRPr, theme, 10, out font_style);
                textFill = GetTextColor(title.txPr, theme);
                if (textFont != null)
                    title_2.Font = textFont;
                if (textFill != Color.Empty)
                    title_2.ForeColor = textFill;
            }

            // The title text comes from one of two shapes. A CT_TextData's first item is either a
            // formula, stored in Tag, or a literal string, stored in FormulaText. A CT_TextBody
            // contributes only its first paragraph's first run.
            if (title.tx != null && title.tx.Item != null)
            {
                if (title.tx.Item is DrawingEx.CT_TextData)
                {
                    DrawingEx.CT_TextData textData = title.tx.Item as DrawingEx.CT_TextData;
                    // Only the first item is examined. Any other item type leaves both Tag and
                    // FormulaText unset.
                    if (textData.Items[0] is DrawingEx.CT_Formula)
                    {
                        title_2.Tag = (textData.Items[0] as DrawingEx.CT_Formula).Value;
                    }
                    else if (textData.Items[0] is string)
                    {
                        title_2.FormulaText = textData.Items[0] as string;
                    }
                }
                else if (title.tx.Item is CT_TextBody)
                {
                    CT_TextBody textBody = (CT_TextBody)title.tx.Item;
                    // Every level is checked for null and for length, so an empty text body leaves
                    // FormulaText unset. For example, runs "Sales" and " Total" in one paragraph
                    // yield just "Sales".
                    if (textBody.p != null && textBody.p.Length > 0 && textBody.p[0] != null
                        && textBody.p[0].r != null && textBody.p[0].r.Length > 0 && textBody.p[0].r[0] != null)
                    {
                        title_2.FormulaText = textBody.p[0].r[0].t;
                    }
                }
            }

            // title_2.Pattern starts out unset and is filled only from spPr. Without spPr, no Fill
            // or Border entries are added below.
            if (title.spPr != null)
            {
                FarPoint.Excel.Pattern pattern = null;
                BuildShapePattern(title.spPr, theme, out pattern, false, null, true);
                title_2.Pattern = pattern;
            }
            // Fill and Border are added only when they are present, while IsOverlay, ManualLayout,
            // Size and Location are added unconditionally.
            Dictionary<string, object> dic_Title = new Dictionary<string, object>();
            if (title_2.Pattern != null)
            {
                if (title_2.Pattern.Fill != null)
                {
                    dic_Title.Add("Fill", title_2.Pattern.Fill);
                }
                if (title_2.Pattern.Border != null)
                {
                    dic_Title.Add("Border", title_2.Pattern.Border);
                }
            }
            dic_Title.Add("IsOverlay", title_2.IsLocked);
            // IsHidden is not assigned anywhere in this method, so ManualLayout carries the value
            // CellTextFormat was created with.
            dic_Title.Add("ManualLayout", title_2.IsHidden);
            // Exactly one of TitleFormula or Text is added. A non-empty Tag wins; otherwise the
            // text is used, or DefaultTitleText when it is empty. For example, an empty Tag with a
            // null FormulaText gives Text = DefaultTitleText.
            if (!string.IsNullOrEmpty(title_2.Tag))
            {
                dic_Title.Add("TitleFormula", (string.IsNullOrEmpty(title_2.Tag) ?
                    DefaultTitleFormula : title_2.Tag));
            }
            else
            {
                dic_Title.Add("Text", (string.IsNullOrEmpty(title_2.FormulaText) ?
                    DefaultTitleText : title_2.FormulaText));
            }
            dic_Title.Add("Size", title_2.Position.Size);
            dic_Title.Add("Location", title_2.Position.Location);
            // Colour and font are optional entries, left out when the colour is Color.Empty or the
            // font is null.
            if (title_2.ForeColor != Color.Empty)
            {
                dic_Title.Add("TextFill", title_2.ForeColor);
            }
            if (title_2.Font != null)
            {
                dic_Title.Add("TextFont", title_2.Font);
            }
            Dictionary<string, object> dic_Char = new Dictionary<string, object>();
            // The title dictionary is nested under the "Title" key of an outer dictionary, the
            // same shape WriteLegendEx uses with "Legend".
            dic_Char.Add("Title", dic_Title);
            // Only hosts implementing JalneFenChartReaderSetting receive anything. title_2.Reader
            // is passed along but not assigned in this method.
            if (host is JalneFenChartReaderSetting)
            {
                ((JalneFenChartReaderSetting)host).SetChartInfo(sheetIndex, chartIndex, dic_Char, title_2.Reader);
            }
        }
    }
    /// <summary>
    /// 设置图例的信息
    /// </summary>
    /// <param name="host">Excel控件写入接口</param>
    /// <param name="theme">Office主题</param>
    /// <param name="legend">图例的信息</param>
    /// <param name="sheetIndex">Sheet序号</param>
    /// <param name="chartIndex">Chart序号</param>
    private static void WriteLegend(JalneFenChartReader host, CT_OfficeStyleSheet theme, CT_Legend legend,
        short sheetIndex, int chartIndex)
    {
        // isWin is true only when supportedProduct is set and equals SpreadWin. It gates the
        // overlay and frame flags below.
        bool isWin = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        LegendSettings legendSettings = null;
        // A null legend leaves legendSettings null, which leads to ExcelSetNoLegend at the end.
        if (legend != null)
        {
            legendSettings = new LegendSettings();
            ApplyLegendFill(legend.spPr, theme, legendSettings);
            ApplyLegendText(legend.txPr, theme, legendSettings);
            // Position is applied last. Apart from setting Location and Size, it may set Placement
            // and IsVisible from legendPos.
            ApplyLegendPosition(host, legend.layout, legend.legendPos, legendSettings);
            if (isWin)
            {
                if (legend.overlay != null)
                {
                    // On SpreadWin, the overlay value is stored in IsIncludedInLayout, and the
                    // presence of a manual layout sets IsFrameVisible. Both reach only
                    // JalneFenChartReader8 hosts.
                    legendSettings.IsIncludedInLayout = legend.overlay.val;
                }
                if (legend.layout != null && legend.layout.manualLayout != null)
                {
                    legendSettings.IsFrameVisible = true;
                }
            }
        }
        if (legendSettings != null)
        {
            // Font, colour and position are all sent only inside this block, so without TextFormat
            // the host receives no placement either.
            if (legendSettings.TextFormat != null)
            {
                // 设置图例的Font和颜色
                host.ExcelSetLegendFont(sheetIndex, chartIndex, legendSettings.TextFormat.Font,
                    legendSettings.TextFormat.ForeColor);
                // JalneFenChartReader8 hosts also get the layout flags, and the trailing false is
                // the same on every call. IsVisible holds the value WriteLegendEx sends under its
                // Vertical key.
                if (host is JalneFenChartReader8)
                {
                    ((JalneFenChartReader8)host).ExcelSetLegendPosition(sheetIndex, chartIndex,
                        legendSettings.Position.Location, legendSettings.Position.Size,
                        legendSettings.Placement, legendSettings.IsVisible, false);
                    ((JalneFenChartReader8)host).ExcelSetChartLegendLayoutInfo(sheetIndex, chartIndex,
                        legendSettings.IsIncludedInLayout, legendSettings.IsFrameVisible);
                }
                else
                {
                    host.ExcelSetLegendPosition(sheetIndex, chartIndex,
                        legendSettings.Position.Location, legendSettings.Position.Size,
                        legendSettings.Placement, legendSettings.IsVisible);
                }
            }
            // Border, shadow and fill are sent together whenever a pattern exists. A missing
            // pattern skips both calls.
            if (legendSettings.Pattern != null)
            {
                // 设置图例的边线和背景信息
                host.ExcelSetLegendBorder(sheetIndex, chartIndex, legendSettings.Pattern.Border,
                    legendSettings.Pattern.ShowShadow);
                host.ExcelSetLegendArea(sheetIndex, chartIndex, legendSettings.Pattern.Fill);
            }
        }
        else
        {
            // An absent legend is sent as an explicit no-legend call rather than skipped.
            host.ExcelSetNoLegend(sheetIndex, chartIndex);
        }
    }
    /// <summary>
    /// 2007Chart设置图例
    /// </summary>
    /// <param name="host">Excel控件写入接口</param>
    /// <param name="theme">Office主题</param>
    /// <param name="legend">图例的信息</param>
    /// <param name="sheetIndex">Sheet序号</param>
    /// <param name="chartIndex">Chart序号</param>
    private static void WriteLegendEx(JalneFenChartReader host, CT_OfficeStyleSheet theme,
        DrawingEx.CT_Legend legend, short sheetIndex, int chartIndex, DrawingEx.CT_StyleEntry legendStyle,
        DrawingEx.CT_ColorStyle colorStyle)
    {
        LegendSettings legendSettings = null;
        if (legend != null)
        {
            legendSettings = new LegendSettings();
            BorderLine borderInfo = null;
            FillInfo save_fill = null;
            System.Drawing.Font textFont = null;
            Color textFill = Color.Empty;
            // The style entry provides the base font, text colour, border and fill. Text and shape
            // properties from the legend element can override them below.
            ReadStyleEntry(theme, legendStyle, colorStyle, out save_fill, out borderInfo,
                out textFont, out textFill);
            // TextFormat is written without a null check, so a newly created LegendSettings must
            // already hold one.
            legendSettings.TextFormat.Font = textFont;
            legendSettings.TextFormat.ForeColor = textFill;
            // A pattern is built from the style entry when it has either a border or a fill. The
            // missing half stays null.
            if (borderInfo != null || save_fill != null)
            {
                legendSettings.Pattern = new FarPoint.Excel.Pattern();
                legendSettings.Pattern.Border = borderInfo;
                legendSettings.Pattern.Fill = save_fill;
            }
            // As in WriteChartTitleEx, only non-null fonts and non-empty colours override the
            // style values, with 10 points as the default size.
            if (legend.txPr != null && legend.txPr.p != null)
            {
                FontStyle font_style = FontStyle.Regular;
                textFont = GetCharacterFont(legend.txPr.p[0].pPr.defRPr, theme, 10, out font_style);
                textFill = GetTextColor(legend.txPr, theme);
                if (textFont != null)
                    legendSettings.TextFormat.Font = textFont;
                if (textFill != Color.Empty)
                    legendSettings.TextFormat.ForeColor = textFill;
            }
            // spPr replaces the style-entry pattern entirely: the new pattern comes from spPr
            // alone, so the style's border and fill are dropped whenever spPr exists.
            if (legend.spPr != null)
            {
                FarPoint.Excel.Pattern pattern = null;
                BuildShapePattern(legend.spPr, theme, out pattern, false, null, true);
                legendSettings.Pattern = pattern;
            }
            // Here overlay is a plain boolean, stored directly without SpreadWin gating.
            legendSettings.IsIncludedInLayout = legend.overlay;
            // b and t set IsVisible to false, and l leaves it unchanged. r becomes TopRight when
            // align is min, without touching IsVisible; otherwise it becomes Right with IsVisible
            // true. Any other pos leaves Placement as created.
            switch (legend.pos)
            {
                case DrawingEx.ST_SidePos.b:
                    legendSettings.Placement = LegendPosition.Bottom;
                    legendSettings.IsVisible = false;
                    break;
                case DrawingEx.ST_SidePos.t:
                    legendSettings.Placement = LegendPosition.Top;
                    legendSettings.IsVisible = false;
                    break;
                case DrawingEx.ST_SidePos.l:
                    legendSettings.Placement = LegendPosition.Left;
                    break;
                case DrawingEx.ST_SidePos.r:
                    if (legend.align == DrawingEx.ST_PosAlign.min)
                    {
                        legendSettings.Placement = LegendPosition.TopRight;
                    }
                    else
                    {
                        legendSettings.Placement = LegendPosition.Right;
                        legendSettings.IsVisible = true;
                    }
                    break;
            }
            // Location and Size are zeroed because the DrawingEx legend's layout is not read in
            // this method.
            legendSettings.Position = new PositionInfo();
            legendSettings.Position.Location = default(PointF);
            legendSettings.Position.Size = default(SizeF);
        }
        if (legendSettings != null)
        {
            // Unlike the title, TextFont and TextFill are added even when null or empty, and
            // Border and Fill are added together whenever a pattern exists.
            Dictionary<string, object> dic_Legend = new Dictionary<string, object>();
            if (legendSettings.TextFormat != null)
            {
                dic_Legend.Add("TextFont", legendSettings.TextFormat.Font);
                dic_Legend.Add("TextFill", legendSettings.TextFormat.ForeColor);
            }
            if (legendSettings.Pattern != null)
            {
                dic_Legend.Add("Border", legendSettings.Pattern.Border);
                dic_Legend.Add("Fill", legendSettings.Pattern.Fill);
            }
            dic_Legend.Add("Location", legendSettings.Position.Location);
            dic_Legend.Add("Size", legendSettings.Position.Size);
            dic_Legend.Add("LegendPosition", legendSettings.Placement);
            dic_Legend.Add("Vertical", legendSettings.IsVisible);
            dic_Legend.Add("IsOverlay", legendSettings.IsIncludedInLayout);
            Dictionary<string, object> dic_Char = new Dictionary<string, object>();
            dic_Char.Add("Legend", dic_Legend);
            // The setting call passes null as the last argument, while WriteChartTitleEx passes
            // title_2.Reader.
            if (host is JalneFenChartReaderSetting)
            {
                ((JalneFenChartReaderSetting)host).SetChartInfo(sheetIndex, chartIndex, dic_Char, null);
            }
        }
        else
        {
            // When there is no legend, the typed no-legend call is used even on the dictionary
            // path.
            host.ExcelSetNoLegend(sheetIndex, chartIndex);
        }
    }
    // 根据图例的背景/边线信息设置图例的Pattern
    private static void ApplyLegendFill(CT_ShapeProperties spPr, CT_OfficeStyleSheet theme, LegendSettings legend)
    {
        // Without spPr, the legend's Pattern is left as it was created.
        if (spPr != null)
        {
            FarPoint.Excel.Pattern pattern;
            GetShapePattern(spPr, theme, out pattern);
            legend.Pattern = pattern;
        }
    }
    // 根据图例的文本信息设置图例的Font和颜色，未获取则使用默认
    private static void ApplyLegendText(CT_TextBody txPr, CT_OfficeStyleSheet theme, LegendSettings legend)
    {
        // Fonts fall back in stages. txPr is tried first at 10 points; if it yields no font, one
        // is built from DefaultFont's name and size, or DefaultFontName at 10, keeping the style
        // found. When txPr is absent, GetDefaultFont() is used.
        if (txPr != null)
        {
            FontStyle textStyle;
            ApplyTextBodyStyle(theme, txPr, legend.TextFormat, 10, out textStyle);
            if (legend.TextFormat.Font == null)
            {
                if (DefaultFont != null)
                {
                    legend.TextFormat.Font = CreateFont(DefaultFont.Name, DefaultFont.Size, textStyle);
                }
                else
                {
                    legend.TextFormat.Font = CreateFont(DefaultFontName, 10, textStyle);
                }
            }
        }
        if (legend.TextFormat.Font == null)
        {
            legend.TextFormat.Font = GetDefaultFont();
        }
        // A legend with no colour from txPr gets DefaultTextColor, so TextFormat always ends with
        // a non-empty colour.
        if (legend.TextFormat.ForeColor.IsEmpty)
        {
            legend.TextFormat.ForeColor = DefaultTextColor;
        }
    }
    // 根据布局和图例位置设置图例的放置位置
    private static void ApplyLegendPosition(JalneFenChartReader host, CT_Layout layout, CT_LegendPos legendPos,
        LegendSettings legend)
    {
        PointF location;
        SizeF size;
        // Location and size come from the layout element. The IsEmpty checks below treat a zero
        // point or zero size as having no manual layout.
        GetManualLayout(layout, out location, out size);
        bool isWin = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        // On SpreadWin, the legendPos placement applies for JalneFenChartReader8 hosts even when a
        // full manual layout exists. Elsewhere, and on other products, it applies only when the
        // layout's location or size is empty.
        if (isWin && legendPos != null && (host is JalneFenChartReader8 || location.IsEmpty || size.IsEmpty)
            || !isWin && (location.IsEmpty || size.IsEmpty) && legendPos != null)
        {
            // legendPos values without a case leave Placement and IsVisible unchanged, and l sets
            // only Placement.
            switch (legendPos.val)
            {
                case ST_LegendPos.b:
                    legend.Placement = LegendPosition.Bottom;
                    legend.IsVisible = false;
                    break;
                case ST_LegendPos.t:
                    legend.Placement = LegendPosition.Top;
                    legend.IsVisible = false;
                    break;
                case ST_LegendPos.tr:
                    legend.Placement = LegendPosition.TopRight;
                    legend.IsVisible = true;
                    break;
                case ST_LegendPos.l:
                    legend.Placement = LegendPosition.Left;
                    break;
                case ST_LegendPos.r:
                    legend.Placement = LegendPosition.Right;
                    legend.IsVisible = true;
                    break;
            }
        }
        // Position is replaced every time, even when Placement came from legendPos. The host
        // therefore receives the layout values, possibly zero, alongside Placement.
        legend.Position = new PositionInfo();
        legend.Position.Location = location;
        legend.Position.Size = size;
    }
    // 根据范围标题Info设置标题信息
    /// <param name="title">需要设置的标题信息</param>
    /// <param name="theme">Office主题(可能存在)</param>
    /// <param name="axisTitle_2">标题信息存储在这里面</param>
    private static void ReadTitleProperties(CT_Title title, CT_OfficeStyleSheet theme, CellTextFormat axisTitle_2,
        float defaultPoint, out FontStyle textStyle)
    {
        // Like WriteLegend, this computes isWin so that overlay and manual-layout flags are
        // recorded only on SpreadWin.
        bool isWin = supportedProduct != null && supportedProduct.Product == SupportedProduct.SpreadWin;
        textStyle = FontStyle.Regular;
        System.Drawing.Font font = null;
        // A null target does nothing. title itself is dereferenced without a check, so callers
        // pass a non-null title.
        if (axisTitle_2 != null)
        {
            if (title.tx != null && title.tx.Item != null)
            {
                CT_TextBody textBody = title.tx.Item as CT_TextBody;
                if (textBody != null)
                {
                    // 获取返回标题信息
                    // 返回或已指定的标题信息(如果存在需要指定)
                    // 推荐的字体大小(如果返回的标题信息缺省)
                    string text = axisTitle_2.FormulaText;
                    // FormulaText is compared before and after this call. If the text body changed
                    // it, the formula in Tag is dropped so the literal text wins.
                    ApplyTextBodyStyle(theme, textBody, axisTitle_2, defaultPoint, out textStyle);
                    // The rich-text font is remembered so that txPr, applied afterwards, cannot
                    // replace it, though txPr may still set the colour and other fields.
                    font = axisTitle_2.Font;
                    // 发生变化则清除公式标题信息
                    if (!string.Equals(text, axisTitle_2.FormulaText))
                    {
                        // For example, starting from DefaultTitleText, a text body reading
                        // "Revenue" makes the two strings differ, so Tag becomes empty and
                        // WriteChartTitle sends "Revenue" without the default formula.
                        axisTitle_2.Tag = string.Empty;
                    }
                }
                else if (title.tx.Item is CT_StrRef)
                {
                    CT_StrRef defaultStrRef = title.tx.Item as CT_StrRef;
                    // Tag is not cleared on this path, so whatever ApplyStringReference sets is
                    // what the host receives.
                    ApplyStringReference(defaultStrRef, axisTitle_2);
                }
            }

            if (title.txPr != null)
            {
                // 获取格式化得到的Text和Font
                ApplyTextBodyStyle(theme, title.txPr, axisTitle_2, defaultPoint, out textStyle);
                if (font != null)
                    axisTitle_2.Font = font;
            }

            // Without a layout element, Position stays as it was, and WriteChartTitle then applies
            // its default.
            if (title.layout != null)
            {
                // 位置信息
                PointF location;
                SizeF size;
                GetManualLayout(title.layout, out location, out size);
                axisTitle_2.Position = new PositionInfo();
                axisTitle_2.Position.Location = location;
                axisTitle_2.Position.Size = size;
                if (isWin)
                {
                    if (title.overlay != null)
                    {
                        axisTitle_2.IsLocked = title.overlay.val;
                    }
                    if (title.layout != null && title.layout.manualLayout != null)
                    {
                        // IsHidden is reused to mark a manual layout, and WriteChartTitle forwards
                        // it as the manual-layout flag.
                        axisTitle_2.IsHidden = true;
                    }
                }
            }

            if (title.spPr != null)
            {
                // 指定背景/边线信息
                FarPoint.Excel.Pattern ft_Pattern = null;
                // The title's shape properties produce the pattern used for its border and fill.
                // Without spPr, Pattern is left as it was.
                GetShapePattern(title.spPr, theme, out ft_Pattern);
                axisTitle_2.Pattern = ft_Pattern;
            }
        }
    }
    // 根据范围标题Info设置Axis标题信息
    /// <param name="axisTitle">需要设置的标题信息</param>
    /// <param name="theme">Office主题(可能存在)</param>
    /// <param name="axisTitle_2">标题信息存储在这里面</param>
    private static void ReadAxisTitle(DrawingEx.CT_AxisTitle axisTitle, CT_OfficeStyleSheet theme,
        CellTextFormat axisTitle_2, float defaultPoint, out FontStyle textStyle)
    {
        textStyle = FontStyle.Regular;
        // Like ReadTitleProperties, but it reads neither layout nor overlay, and it uses
        // BuildShapePattern for the shape properties.
        if (axisTitle_2 != null)
        {
            if (axisTitle.tx != null && axisTitle.tx.Item != null)
            {
                CT_TextBody textBody = axisTitle.tx.Item as CT_TextBody;
                if (textBody != null)
                {
                    // 获取返回标题信息
                    // 返回或已指定的标题信息(如果存在需要指定)
                    // 推荐的字体大小(如果返回的标题信息缺省)
                    string text = axisTitle_2.FormulaText;
                    // No font is saved and restored around the later txPr call here, unlike
                    // ReadTitleProperties.
                    ApplyTextBodyStyle(theme, textBody, axisTitle_2, defaultPoint, out textStyle);
                    // 发生变化则清除公式标题信息
                    if (!string.Equals(text, axisTitle_2.FormulaText))
                    {
                        axisTitle_2.Tag = string.Empty;
                    }
                }
                else if (axisTitle.tx.Item is DrawingEx.CT_TextData)
                {
                    DrawingEx.CT_TextData textdata = axisTitle.tx.Item as DrawingEx.CT_TextData;
                    // Only the first item is examined, as a formula into Tag or as literal text
                    // into FormulaText. Any other item type changes neither.
                    if (textdata.Items[0] is DrawingEx.CT_Formula)
                    {
                        axisTitle_2.Tag = (textdata.Items[0] as DrawingEx.CT_Formula).Value;
                    }
                    else if (textdata.Items[0] is string)
                    {
                        axisTitle_2.FormulaText = textdata.Items[0] as string;
                    }
                }
            }

            if (axisTitle.txPr != null)
            {
                // 获取格式化得到的Text和Font
                ApplyTextBodyStyle(theme, axisTitle.txPr, axisTitle_2, defaultPoint, out textStyle);
            }

            if (axisTitle.spPr != null)
            {
                // 指定背景/边线信息
                FarPoint.Excel.Pattern ft_Pattern = null;
                // The arguments match those the Ex writers pass, so axis and chart title patterns
                // are built the same way.
                BuildShapePattern(axisTitle.spPr, theme, out ft_Pattern, false, null, true);
                axisTitle_2.Pattern = ft_Pattern;
            }
        }
    }
    // 根据范围标题Info设置Chart标题信息
    /// <param name="title">需要设置的标题信息</param>
    /// <param name="theme">Office主题(可能存在)</param>
    /// <param name="axisTitle_2">标题信息存储在这里面</param>
    private static void ReadChartTitle(DrawingEx.CT_ChartTitle title, CT_OfficeStyleSheet theme,
        CellTextFormat axisTitle_2, float defaultPoint, out FontStyle textStyle)
    {
        // Follows ReadAxisTitle step for step and adds the overlay flag at the end.
        textStyle = FontStyle.Regular;
        if (axisTitle_2 != null)
        {
            if (title.tx != null && title.tx.Item != null)
            {
                CT_TextBody textBody = title.tx.Item as CT_TextBody;
                if (textBody != null)
                {
                    string text = axisTitle_2.FormulaText;
                    ApplyTextBodyStyle(theme, textBody, axisTitle_2, defaultPoint, out textStyle);
                    // 发生变化则清除公式标题信息
                    if (!string.Equals(text, axisTitle_2.FormulaText))
                    {
                        axisTitle_2.Tag = string.Empty;
                    }
                }
                else if (title.tx.Item is DrawingEx.CT_TextData)
                {
                    DrawingEx.CT_TextData textdata = title.tx.Item as DrawingEx.CT_TextData;
                    // Only the first item of the text data is used, and a formula goes into Tag
                    // while literal text goes into FormulaText.
                    if (textdata.Items[0] is DrawingEx.CT_Formula)
                    {
                        axisTitle_2.Tag = (textdata.Items[0] as DrawingEx.CT_Formula).Value;
                    }
                    else if (textdata.Items[0] is string)
                    {
                        axisTitle_2.FormulaText = textdata.Items[0] as string;
                    }
                }
            }

            if (title.txPr != null)
            {
                ApplyTextBodyStyle(theme, title.txPr, axisTitle_2, defaultPoint, out textStyle);
            }

            if (title.spPr != null)
            {
                // 指定背景/边线信息
                FarPoint.Excel.Pattern ft_Pattern = null;
                BuildShapePattern(title.spPr, theme, out ft_Pattern, false, null, true);
                axisTitle_2.Pattern = ft_Pattern;
            }
            // The overlay boolean is stored in IsLocked regardless of product, whereas
            // ReadTitleProperties stores it only on SpreadWin.
            axisTitle_2.IsLocked = title.overlay;
        }
    }
}
