/*
 * Reads charts from a Spread sheet model and converts them into the values an Excel chart writer
 * asks for. These values include fills, markers, counts and indexes, size, border, chart-area
 * fill, DrawingML anchor, title text and position, blank-cell handling and 3D view angles. Most
 * public Excel* getters find the chart with GetSpreadChart(idxSheet, idxChart), return true, and
 * deliver the result through out parameters, which stay at their defaults when the chart or the
 * needed part is absent. ExcelGetChartInfo resets and fills the shared per-chart fields show3D and
 * plotAreaIndex. ExcelGetPlotArea3DView and the blank-value mapping read those fields, so
 * ExcelGetChartInfo has to run for a chart before them. The private helpers decide which plot area
 * holds data the writer can handle, and they turn row and column sizes into cell positions.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Globalization;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Chart;


internal partial class ExcelChartAdapter : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
{
    /// <summary>
    /// Returns null for an empty color so the caller can tell "no fill given" apart from a real
    /// fill. Any non-empty color, including a transparent one, becomes a SolidFill.
    /// </summary>
    private Fill CreateSolidFill(System.Drawing.Color color)
    {
        Fill fill = null;
        if (color.IsEmpty)
        {
            return fill;
        }

        return new SolidFill(color);
    }

    /// <summary>
    /// The result is null for a null FillInfo and for any image fill. The tests run in order: a
    /// gradient when colors are present and shading is not solid, then NoFill when colors are empty
    /// and shading is solid, then a solid ForeColor fill. Empty colors with a non-solid shading
    /// fall through to the ForeColor test, and they give null when ForeColor is empty.
    /// </summary>
    private Fill CreateFill(FillInfo fillInfo)
    {
        Fill fill = null;

        if (fillInfo != null && fillInfo.Image == null)
        {
            if (!fillInfo.EmptyColors && fillInfo.ShadingStyle != ShadingStyle.Solid)
            {
                GradientStyle gradientStyle = ToGradientStyle(fillInfo.ShadingStyle);
                fill = new GradientFill(fillInfo.ForeColor, fillInfo.BackColor, gradientStyle);
            }
            else if (fillInfo.EmptyColors && fillInfo.ShadingStyle == ShadingStyle.Solid)
            {
                fill = new NoFill();
            }
            else if (!fillInfo.ForeColor.IsEmpty)
            {
                fill = new SolidFill(fillInfo.ForeColor);
            }
        }

        return fill;
    }

    /// <summary>
    /// Uses the same decision order as CreateFill, but every color first passes through
    /// TableStyleFactory.AdjustColor with the given factor. NoFill has no color, so it is not
    /// scaled. Changes to one of these two methods should be mirrored in the other.
    /// </summary>
    private Fill CreateScaledFill(FillInfo fillInfo, double factor)
    {
        Fill fill = null;

        if (fillInfo != null && fillInfo.Image == null)
        {
            if (!fillInfo.EmptyColors && fillInfo.ShadingStyle != ShadingStyle.Solid)
            {
                GradientStyle gradientStyle = ToGradientStyle(fillInfo.ShadingStyle);
                fill = new GradientFill(TableStyleFactory.AdjustColor(fillInfo.ForeColor, factor), TableStyleFactory.AdjustColor(fillInfo.BackColor, factor), gradientStyle);
            }
            else if (fillInfo.EmptyColors && fillInfo.ShadingStyle == ShadingStyle.Solid)
            {
                fill = new NoFill();
            }
            else if (!fillInfo.ForeColor.IsEmpty)
            {
                fill = new SolidFill(TableStyleFactory.AdjustColor(fillInfo.ForeColor, factor));
            }
        }

        return fill;
    }

    /// <summary>
    /// Auto gives null, which leaves the marker to the chart's default. None or a negative size
    /// gives an explicit NoMarker. A size of zero still produces a BuiltinMarker of size 0.
    /// </summary>
    private Marker CreateMarker(MarkerType markerType, int size)
    {
        if (markerType == FarPoint.Excel.MarkerType.Auto)
        {
            return null;
        }

        if (markerType == FarPoint.Excel.MarkerType.None || size < 0)
            return new NoMarker();
        else
        {
            MarkerShape shape = ToMarkerShape(markerType);
            return new BuiltinMarker(shape, (float)size);
        }
    }

    /// <summary>
    /// Several Excel types collapse onto one chart shape: Rectangle and Square both become Square,
    /// and Picture becomes Star. Any type not listed falls back to Diamond, although CreateMarker
    /// handles Auto and None before calling this.
    /// </summary>
    private MarkerShape ToMarkerShape(MarkerType markerType)
    {
        switch (markerType)
        {
            case MarkerType.Circle: return FarPoint.Win.Chart.MarkerShape.Ellipse;
            case MarkerType.Dash: return FarPoint.Win.Chart.MarkerShape.Hyphen;
            case MarkerType.Diamond: return FarPoint.Win.Chart.MarkerShape.Diamond;
            case MarkerType.Dot: return FarPoint.Win.Chart.MarkerShape.Dot;
            case MarkerType.HDash: return FarPoint.Win.Chart.MarkerShape.Dash;
            case MarkerType.Picture: return FarPoint.Win.Chart.MarkerShape.Star;
            case MarkerType.Plus: return FarPoint.Win.Chart.MarkerShape.Plus;
            case MarkerType.Rectangle: return FarPoint.Win.Chart.MarkerShape.Square;
            case MarkerType.Square: return FarPoint.Win.Chart.MarkerShape.Square;
            default: return FarPoint.Win.Chart.MarkerShape.Diamond;
        }
    }

    /// <summary>
    /// Styles that are not listed, Solid among them, return default(GradientStyle), the enum's zero
    /// value. CreateFill and CreateScaledFill only call this for non-solid shading. All three
    /// corner, center and shape origins share Radial.
    /// </summary>
    private GradientStyle ToGradientStyle(ShadingStyle shadingStyle)
    {
        GradientStyle style = default(GradientStyle);
        switch (shadingStyle)
        {
            case ShadingStyle.DiagonalDown:
                style = FarPoint.Win.Chart.GradientStyle.Diagonal45Down;
                break;
            case ShadingStyle.DiagonalUp:
                style = FarPoint.Win.Chart.GradientStyle.Diagonal45Up;
                break;
            case ShadingStyle.Horizontal:
                style = FarPoint.Win.Chart.GradientStyle.Horizontal;
                break;
            case ShadingStyle.From_Corner:
            case ShadingStyle.From_Center:
            case ShadingStyle.From_Shape:
                style = FarPoint.Win.Chart.GradientStyle.Radial;
                break;
        }
        return style;
    }

    /// <summary>
    /// Returns 0 when GetSheetView finds no sheet. The chart count is narrowed to short.
    /// </summary>
    public short ExcelGetChartCount(short idxSheet)
    {
        SheetView sheetView = GetSheetView(idxSheet);
        if (sheetView != null)
        {
            return (short)sheetView.Charts.Count;
        }
        return 0;
    }

    /// <summary>
    /// When a Spread is attached, the sheet is taken by index from its Sheets; otherwise
    /// ActiveSheet is used and idxSheet is not consulted. string.Equals compares ordinally and is
    /// case-sensitive. The first chart with a matching name wins, and -1 means no match.
    /// </summary>
    public short ExcelGetChartIndex(short idxSheet, string chartName)
    {
        short index = -1;
        SheetView sheetView = null;
        if (this.Spread != null)
        {
            sheetView = this.Spread.Sheets[idxSheet];
        }
        else
            sheetView = this.ActiveSheet;

        for (short i = 0; i < sheetView.Charts.Count; i++)
        {
            SpreadChart chart = sheetView.Charts[i];
            if (chart.Name.Equals(chartName))
            {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Must run for each chart before the getters that read the shared fields. When the chart is
    /// not found, the shared state is left untouched and the method still returns true.
    /// </summary>
    public bool ExcelGetChartInfo(short idxSheet, int idxChart, out bool isCustomView)
    {
        isCustomView = false;
        SpreadChart chart = GetSpreadChart(idxSheet, idxChart);
        if (chart != null)
        {
            ResetChartState();
            // show3D and isCustomView both receive the same value. It is true for any 3D chart,
            // and for a 2D chart whose single XYZ plot area holds only XYZSurfaceSeries.
            this.show3D = isCustomView = IsSurfaceChart(chart);
            this.plotAreaIndex = FindPlotAreaIndex(chart);
        }
        return true;
    }

    /// <summary>
    /// A single plot area is chosen at once as index 0, without checking its series. Otherwise the
    /// result is the first area that has series and that IsPlotAreaWithData accepts. For example,
    /// an empty area 0, an area 1 holding only HighLowBarSeries and an XYPlotArea with series at 2
    /// give 2. The result is -1 when none qualifies or PlotAreas is null.
    /// </summary>
    private int FindPlotAreaIndex(SpreadChart chart)
    {
        int plotAreaIndex = -1;
        if (chart != null && chart.Model.PlotAreas != null)
        {
            if (chart.Model.PlotAreas.Count == 1)
            {
                return 0;
            }

            bool is3D = chart.ViewType == ChartViewType.ThreeDimensional;

            for (int i = 0; i < chart.Model.PlotAreas.Count; i++)
            {
                FarPoint.Win.Chart.PlotArea p = chart.Model.PlotAreas[i];
                if (p.Series.Count > 0)
                {
                    if (IsPlotAreaWithData(chart.Model.PlotAreas[i], is3D))
                    {
                        plotAreaIndex = i;
                        break;
                    }
                }
            }
        }

        return plotAreaIndex;
    }

    /// <summary>
    /// Every 3D chart counts. A 2D chart counts only when it has exactly one plot area, that area
    /// is an XYZPlotArea, and all its series share one type that is XYZSurfaceSeries.
    /// </summary>
    private bool IsSurfaceChart(SpreadChart chart)
    {
        if (chart == null || chart.Model == null || chart.Model.PlotAreas == null || chart.Model.PlotAreas.Count == 0)
        {
            return false;
        }

        bool result = false;

        if (chart.ViewType == ChartViewType.TwoDimensional)
        {
            // SurfaceSeries is different from xlWireframe(wire surface chart type)
            if (chart.Model.PlotAreas.Count == 1 && chart.Model.PlotAreas[0] as XYZPlotArea != null)
            {
                XYZPlotArea xYZPlotArea = chart.Model.PlotAreas[0] as XYZPlotArea;
                Type itemType = null;
                foreach (Series series in xYZPlotArea.Series)
                {
                    if (itemType == null)
                        itemType = series.GetType();
                    else if (itemType != series.GetType())
                    {
                        // A second series type clears itemType, so the typeof test below fails and
                        // mixed series give false. An empty series list also leaves itemType null.
                        result = false;
                        itemType = null;
                        break;
                    }
                }
                if (itemType == typeof(XYZSurfaceSeries)) result = true;
            }
        }
        else
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// When the chart or its DataSetting is missing, hidden data counts as shown and blanks map to
    /// code 0, the same code used for gaps.
    /// </summary>
    public bool ExcelGetShowHiddenData(short idxSheet, int idxChart, out bool showHiddenData, out short DispBlanksAs)
    {
        showHiddenData = true;
        DispBlanksAs = 0;
        SpreadChart chart = GetSpreadChart(idxSheet, idxChart);
        if (chart != null && chart.DataSetting != null)
        {
            showHiddenData = chart.DataSetting.ShowHiddenData;
            DispBlanksAs = ToEmptyValueCode(chart.DataSetting.EmptyValueStyle);
        }

        return true;
    }

    /// <summary>
    /// Gaps map to 0 and Zero maps to 1. Connect maps to 2 only when ShouldConnectEmptyValues
    /// agrees; otherwise it becomes 1, so connecting is written as plotting zeros. Any other style
    /// gives 0.
    /// </summary>
    private short ToEmptyValueCode(EmptyValueStyle style)
    {
        short result = 0;
        switch (style)
        {
            case EmptyValueStyle.Gaps:
                result = 0;
                break;
            case EmptyValueStyle.Zero:
                result = 1;
                break;
            case EmptyValueStyle.Connect:
                if (ShouldConnectEmptyValues())
                {
                    result = 2;
                }
                else
                {
                    result = 1;
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// Reads seriesTypes, which is filled elsewhere, and show3D, which is set by ExcelGetChartInfo.
    /// The answer is true only when seriesTypes holds exactly one entry and that entry is Line,
    /// HiLoArea or Ohlc, or Area in a chart that is not 3D.
    /// </summary>
    private bool ShouldConnectEmptyValues()
    {
        if (this.seriesTypes != null && this.seriesTypes.Count == 1)
        {
            if (this.seriesTypes.Contains(SeriesType.Line) || this.seriesTypes.Contains(SeriesType.HiLoArea) || this.seriesTypes.Contains(SeriesType.Ohlc) || (this.seriesTypes.Contains(SeriesType.Area) && !this.show3D))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// plotAreaIndex -1 marks "no plot area chosen", and ExcelGetPlotArea3DView skips its work in
    /// that case.
    /// </summary>
    private void ResetChartState()
    {
        plotArea = null;

        this.seriesIndex = 0;
        this.show3D = false;
        this.plotAreaIndex = -1;
    }

    /// <summary>
    /// Multiplying by 72 and dividing by the resolution turns a length in device units into points
    /// at 72 per inch. For example, X = 96 at dpiX 96 gives 96 * 72 / 96 = 72 points. Horizontal
    /// values use dpiX and vertical values use dpiY.
    /// </summary>
    public bool ExcelGetChartSize(short idxSheet, int idxChart, out PointF location, out SizeF size)
    {
        location = new PointF();
        size = new SizeF();
        SpreadChart chart = GetSpreadChart(idxSheet, idxChart);
        float w = System.Convert.ToSingle(chart.Location.X, System.Globalization.CultureInfo.InvariantCulture) * 72;
        location.X = (float)(w / dpiX);
        float h = System.Convert.ToSingle(chart.Location.Y, System.Globalization.CultureInfo.InvariantCulture) * 72;
        location.Y = (float)(h / dpiY);
        float w1 = System.Convert.ToSingle(chart.Width, System.Globalization.CultureInfo.InvariantCulture) * 72;
        size.Width = (float)(w1 / dpiX);
        float h1 = System.Convert.ToSingle(chart.Height, System.Globalization.CultureInfo.InvariantCulture) * 72;
        size.Height = (float)(h1 / dpiY);
        return true;
    }

    /// <summary>
    /// Dash and DashDot map directly, while DashDotDot and Dot map to the System variants. Every
    /// other dash style, such as Custom, is written as Solid. automatic and autoSize always come
    /// back false, and border stays null when no chart is found.
    /// </summary>
    public bool ExcelGetChartBorder(short idxSheet, int idxChart, out BorderLine border, out bool automatic, out bool autoSize)
    {
        automatic = false;
        autoSize = false;
        border = null;
        SpreadChart chart = GetSpreadChart(idxSheet, idxChart);
        if (chart != null)
        {
            border = new BorderLine(chart.ShapeOutlineColor);
            border.Width = chart.ShapeOutlineThickness;
            switch (chart.ShapeOutlineStyle)
            {
                case System.Drawing.Drawing2D.DashStyle.Dash:
                    border.DashType = LineDashType.Dash;
                    break;
                case System.Drawing.Drawing2D.DashStyle.DashDot:
                    border.DashType = LineDashType.DashDot;
                    break;
                case System.Drawing.Drawing2D.DashStyle.DashDotDot:
                    border.DashType = LineDashType.SystemDashDotDot;
                    break;
                case System.Drawing.Drawing2D.DashStyle.Dot:
                    border.DashType = LineDashType.SystemDot;
                    break;
                case System.Drawing.Drawing2D.DashStyle.Solid:
                    border.DashType = LineDashType.Solid;
                    break;
                default:
                    border.DashType = LineDashType.Solid;
                    break;
            }

            border.CapType = FarPoint.Excel.LineCapType.Flat;
            border.JoinType = FarPoint.Excel.LineJoinType.Miter;

            // An outline thickness of zero additionally sets the line Style to ThickBetween. The
            // Width above is still written as 0.
            if (chart.ShapeOutlineThickness == 0)
            {
                border.Style = FarPoint.Excel.LineStyle.ThickBetween;
            }
        }

        return true;
    }

    /// <summary>
    /// area stays null when the chart, its model or the model fill is missing. ConvertFillOut
    /// performs the actual fill conversion.
    /// </summary>
    public bool ExcelGetChartArea(short idxSheet, int idxChart, out FillInfo area)
    {
        area = null;
        SpreadChart chart = GetSpreadChart(idxSheet, idxChart);
        if (chart != null && chart.Model != null && chart.Model.Fill != null)
        {
            ConvertFillOut(chart.Model.Fill, out area);
        }

        return true;
    }

    /// <summary>
    /// An anchor is produced when the sheet's RalraNo.Features.EnhancedShapeEngine flag is set or
    /// HasVisiblePlotData accepts the chart. Otherwise only a chart warning is added, and name and
    /// anchor stay empty and null.
    /// </summary>
    public bool ExcelGetChartAnchor(short idxSheet, int idxChart, out string name, out CT_AbsoluteAnchor anchor)
    {
        name = string.Empty;
        anchor = null;
        SpreadChart chart = GetSpreadChart(idxSheet, idxChart);
        SheetView sheetView = GetSheetView(idxSheet);
        if (sheetView.RalraNo.Features.EnhancedShapeEngine || HasVisiblePlotData(chart, false))
        {
            name = chart.Name;
            if (string.IsNullOrEmpty(name))
            {
                // An unnamed chart is called "Chart " plus its index, so index 2 gives "Chart 2".
                name = "Chart " + idxChart.ToString(CultureInfo.InvariantCulture.NumberFormat);
            }
            anchor = new CT_AbsoluteAnchor();
            // Assigning to the ChartShape base type exposes CanPrint and Locked, which are copied
            // into the anchor's client data.
            ChartShape chartShape = chart;
            anchor.clientData = new CT_AnchorClientData();
            anchor.clientData.fPrintsWithSheet = chartShape.CanPrint;
            anchor.clientData.fLocksWithSheet = chartShape.Locked;
            anchor.pos = new CT_Point2D();
            anchor.pos.x = (long)0;
            anchor.pos.y = (long)0;
            anchor.ext = new CT_PositiveSize2D();
            // The size is converted from device units to EMUs through the resolution. For example,
            // 480 wide at dpiX 96 is 5 inches, or 5 * EmuPerInch. The position is left at 0,0.
            anchor.ext.cx = (long)(chartShape.Width * EmuPerInch / dpiX);
            anchor.ext.cy = (long)(chartShape.Height * EmuPerInch / dpiY);
            anchor.Item = CreateGraphicFrame(idxChart, name, true);
        }
        else
        {
            AddChartWarning(false, resourceManager.GetString("ExcelNotSupportChartType"), chart.Name, idxSheet, idxChart);
        }
        return true;
    }

    /// <summary>
    /// The drawing id is idxChart + 1, so chart index 0 gets id 1. hidden is set only for invisible
    /// frames. The frame's own offset and extent are zero, because the anchor carries the real
    /// size.
    /// </summary>
    private CT_GraphicalObjectFrame CreateGraphicFrame(int idxChart, string name, bool visible)
    {
        CT_GraphicalObjectFrame frame = new CT_GraphicalObjectFrame();
        frame.nvGraphicFramePr = new CT_GraphicalObjectFrameNonVisual();
        frame.nvGraphicFramePr.cNvPr = new CT_NonVisualDrawingProps();
        frame.nvGraphicFramePr.cNvPr.id = (uint)(idxChart + 1);
        frame.nvGraphicFramePr.cNvPr.name = name;
        if (!visible)
        {
            frame.nvGraphicFramePr.cNvPr.hidden = true;
        }
        frame.nvGraphicFramePr.cNvGraphicFramePr = new CT_NonVisualGraphicFrameProperties();
        frame.xfrm = new CT_Transform2D();
        frame.xfrm.off = new CT_Point2D();
        frame.xfrm.off.x = 0L;
        frame.xfrm.off.y = 0L;
        frame.xfrm.ext = new CT_PositiveSize2D();
        frame.xfrm.ext.cx = 0L;
        frame.xfrm.ext.cy = 0L;
        return frame;
    }

    /// <summary>
    /// The result is true in three cases: there are no plot areas, some area with series is
    /// accepted by IsPlotAreaWithData, or areas exist but hold no series at all. The result is
    /// false for a null chart, model or PlotAreas, and when series exist but no area is accepted.
    /// For example, one YPlotArea holding only an OpenHighLowCloseSeries gives a series sum of 1
    /// with nothing accepted, so the result is false. isRadarReducedType turns off acceptance of
    /// pie areas.
    /// </summary>
    public static bool HasVisiblePlotData(SpreadChart chart, bool isRadarReducedType = false)
    {
        bool isSupportDrawingML = false;
        if (chart != null && chart.Model != null && chart.Model.PlotAreas != null)
        {
            if (chart.Model.PlotAreas.Count == 0)
            {
                isSupportDrawingML = true;
            }
            else
            {
                var sumSeriesCount = 0;
                bool is3D = chart.ViewType == ChartViewType.ThreeDimensional;
                for (int i = 0; i < chart.Model.PlotAreas.Count; i++)
                {
                    FarPoint.Win.Chart.PlotArea p = chart.Model.PlotAreas[i];
                    sumSeriesCount += p.Series.Count;
                    if (p.Series.Count > 0)
                    {
                        isSupportDrawingML = IsPlotAreaWithData(chart.Model.PlotAreas[i], is3D, isRadarReducedType);
                        if (isSupportDrawingML) break;
                    }
                }
                if (sumSeriesCount == 0 && !isSupportDrawingML)
                {
                    isSupportDrawingML = true;
                }
            }
        }
        return isSupportDrawingML;
    }

    /// <summary>
    /// The type tests run one after another, and each matching test overwrites the result, so the
    /// last matching test decides. A polar area starts as false. Pie, sunburst, treemap and radar
    /// areas are accepted whenever they have series, except that pie areas are refused when
    /// isRadarReducedType is set.
    /// </summary>
    private static bool IsPlotAreaWithData(FarPoint.Win.Chart.PlotArea area, bool is3D, bool isRadarReducedType = false)
    {
        bool isOOXMLWriterSupported = false;
        if (area is FarPoint.Win.Chart.PolarPlotArea)
        {
            isOOXMLWriterSupported = false;
        }

        if (area is YPlotArea)
        {
            isOOXMLWriterSupported = HasNonHighLowYSeries(area as YPlotArea, is3D);
        }

        if (area is XYPlotArea)
        {
            isOOXMLWriterSupported = HasXYSeries(area as XYPlotArea, is3D);
        }

        if (area is XYZPlotArea)
        {
            isOOXMLWriterSupported = HasNonSurfaceXYZSeries(area as XYZPlotArea, is3D);
        }

        if (area is PiePlotArea && ((PiePlotArea)area).Series.Count > 0 && !isRadarReducedType)
        {
            isOOXMLWriterSupported = true;
        }

        if (area is SunburstPlotArea && ((SunburstPlotArea)area).Series.Count > 0)
        {
            isOOXMLWriterSupported = true;
        }

        if (area is TreemapPlotArea && ((TreemapPlotArea)area).Series.Count > 0)
        {
            isOOXMLWriterSupported = true;
        }

        if (area is RadarPlotArea && ((RadarPlotArea)area).Series.Count > 0)
        {
            isOOXMLWriterSupported = true;
        }

        return isOOXMLWriterSupported;
    }

    /// <summary>
    /// Returns true as soon as one series is not a high-low bar, high-low area or OHLC series. It
    /// returns false when every series is one of those, or when there are none.
    /// </summary>
    private static bool HasNonHighLowYSeries(YPlotArea area, bool is3D)
    {
        bool isOOXMLWriterSupported = false;

        if (area.Series.Count > 0)
        {
            foreach (YSeries series in area.Series)
            {
                if (series is HighLowBarSeries || series is HighLowAreaSeries || series is OpenHighLowCloseSeries) //// Excel Unsupport
                {
                    isOOXMLWriterSupported = false;
                }
                else
                {
                    isOOXMLWriterSupported = true;
                    break;
                }
            }
        }

        return isOOXMLWriterSupported;
    }

    /// <summary>
    /// Any series at all is enough for an XY plot area.
    /// </summary>
    private static bool HasXYSeries(XYPlotArea area, bool is3D)
    {
        bool isOOXMLWriterSupported = false;

        if (area.Series.Count > 0)
        {
            isOOXMLWriterSupported = true;
        }
        return isOOXMLWriterSupported;
    }

    /// <summary>
    /// Returns true as soon as one series is not an XYZSurfaceSeries. Areas holding only surface
    /// series, or no series, give false.
    /// </summary>
    private static bool HasNonSurfaceXYZSeries(XYZPlotArea area, bool is3D)
    {
        bool isOOXMLWriterSupported = false;

        if (area.Series.Count > 0)
        {
            foreach (XYZSeries series in area.Series)
            {
                if (series is XYZSurfaceSeries)
                {
                    isOOXMLWriterSupported = false;
                }
                else
                {
                    isOOXMLWriterSupported = true;
                    break;
                }
            }
        }
        return isOOXMLWriterSupported;
    }

    /// <summary>
    /// Walks down from row 0, adding row heights while the running total still fits in height.
    /// rowCount is the number of whole rows that fit, and remainder is the space left inside the
    /// next row. For example, rows of 20, 20 and 20 with height 50 give rowCount 2 and remainder
    /// 10. Rows past RowCount use DefaultRowHeight.
    /// </summary>
    private bool CalculateVisibleRows(SheetView sheet, double height, out int rowCount, out double remainder)
    {
        int num1 = 0;
        double num2 = 0.0;

        SpreadExcelBridge xslbiff = (this.biffWriter as SpreadExcelBridge);
        // The flag bits are tested only when biffWriter is a SpreadExcelBridge; any other writer
        // leaves hidePrinted false.
        bool hidePrinted = xslbiff != null ? ((((int)xslbiff.SaveFlags & 0x08) == 0x08) || (((int)xslbiff.SaveFlags & 0x88) == 0x88)) : false;
        for (; ; )
        {
            bool b1 = sheet.IsRowHiddenByFilter(num1);
            bool b2 = sheet.GetRowVisibleInverse(num1, false);
            // A row that is both hidden by a filter and reported by GetRowVisibleInverse uses
            // GetRowHeightInternal(row, false), unless hidePrinted is set. All other rows use
            // GetRowHeight.
            double num3 = num1 < sheet.RowCount ? (b1 && b2 && !hidePrinted ?
                                                         sheet.GetRowHeightInternal(num1, false) :
                                                         sheet.GetRowHeight(num1))
                                            : DefaultRowHeight;
            if (num2 + (double)num3 <= height)
            {
                num2 += num3;
                ++num1;
            }
            else
                break;
        }
        rowCount = num1;
        remainder = height - num2;
        return true;
    }

    /// <summary>
    /// Starts from the incoming row and column, not from 0, and walks down by height and right by
    /// width. On return, row and column name the first cell whose far edge passes the distance, and
    /// the offsets are the space left inside that cell. For example, a start column of 1 with
    /// 64-wide columns and width 100 gives column 2 and columnOffset 36.
    /// </summary>
    private bool CalculateVisibleCells(SheetView sheet, double width, double height, ref int row, ref int column, out double rowOffset, out double columnOffset)
    {
        int num1_Row = row;
        int num1_Column = column;
        row = -1;
        column = -1;
        rowOffset = 0.0;
        columnOffset = 0.0;
        double num2 = 0.0;

        SpreadExcelBridge xslbiff = (this.biffWriter as SpreadExcelBridge);
        bool hidePrinted = xslbiff != null ? (((int)xslbiff.SaveFlags & 0x08) == 0x08) : false;
        for (; ; )
        {
            bool b1 = sheet.IsRowHiddenByFilter(num1_Row);
            bool b2 = sheet.GetRowVisibleInverse(num1_Row, false);

            double heightRow;
            // When SaveFlags has bit 0x1000, the row size comes from SpreadExcelBridge.GetRowSize
            // with the same hidden-state inputs. Otherwise GetRowHeightInternal is called, with
            // its second argument false only for filter-hidden rows that GetRowVisibleInverse
            // reports and hidePrinted does not cover.
            if (xslbiff != null && ((int)xslbiff.SaveFlags & 0x1000) == 0x1000)
            {
                heightRow = ((SpreadExcelBridge.GetRowSize(num1_Row, sheet, hidePrinted, b1, b2)));
            }
            else
                heightRow = num1_Row < sheet.RowCount ? (b1 && b2 && !hidePrinted ?
                                                                                sheet.GetRowHeightInternal(num1_Row, false)
                                                                                 : sheet.GetRowHeightInternal(num1_Row, true))
                                                    : DefaultRowHeight;

            if (num2 + heightRow <= height)
            {
                num2 += heightRow;
                ++num1_Row;
            }
            else
                break;
        }
        row = num1_Row;
        rowOffset = height - num2;
        double num4 = 0.0;
        for (; ; )
        {
            // Columns past ColumnCount use DefaultColumnSize. The width walk does not look at
            // hidden state.
            double num3 = num1_Column < sheet.ColumnCount ? sheet.GetColumnWidth(num1_Column) : DefaultColumnSize;
            if (num4 + (double)num3 <= width)
            {
                num4 += num3;
                ++num1_Column;
            }
            else
                break;
        }
        column = num1_Column;
        columnOffset = width - num4;
        if (row == -1 || column == -1) return false;
        return true;
    }

    /// <summary>
    /// Only checks that at least one label area exists. The overloads below treat the first label
    /// area as the chart title.
    /// </summary>
    public bool ExcelGetChartTitle(short idxSheet, int idxChart)
    {
        SpreadChart chart = GetSpreadChart(idxSheet, idxChart);
        if (chart != null && chart.Model.LabelAreas != null && chart.Model.LabelAreas.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Forwards to the full overload and discards the text direction and rotation.
    /// </summary>
    public bool ExcelGetChartTitle(short idxSheet, int idxChart, out string title, out System.Drawing.Font font, out System.Drawing.Color textColor)
    {
        TextVerticalType textVerticalType;
        int textRotationAngle;
        return ExcelGetChartTitle(idxSheet, idxChart, out title, out font, out textColor, out textVerticalType, out textRotationAngle);
    }

    public bool ExcelGetChartTitle(short idxSheet, int idxChart, out string title, out System.Drawing.Font font, out System.Drawing.Color textColor, out TextVerticalType textVerticalType, out int textRotationAngle)
    {
        title = string.Empty;
        font = null;
        textColor = System.Drawing.Color.Empty;
        textVerticalType = TextVerticalType.Horizontal;
        textRotationAngle = 0;
        SpreadChart chart = GetSpreadChart(idxSheet, idxChart);
        if (chart != null && chart.Model.LabelAreas != null && chart.Model.LabelAreas.Count > 0)
        {
            LabelArea labelArea = chart.Model.LabelAreas[0];
            title = labelArea.Text;
            // A title without its own font gets defaultFont2; otherwise a copy made by
            // CopyFontStyle is returned.
            font = labelArea.TextFont == null ? defaultFont2 : CopyFontStyle(labelArea.TextFont);
            // A size above 4000 only adds a warning, and the font is still returned unchanged.
            if (font.Size > 4000)
            {
                if (this.warningList != null)
                    this.warningList.AddWarning("The size of font is too large in Chart Title", ExcelWarningCode.Undefined);
            }

            textColor = GetFillColor(labelArea.TextFill);
            textVerticalType = ToVerticalTextType(labelArea.TextDirection);
            // The rotation is kept only for horizontal text; vertical text types always report 0.
            textRotationAngle = textVerticalType == TextVerticalType.Horizontal ? labelArea.TextRotationAngle : 0;
        }

        return true;
    }

    /// <summary>
    /// A formula is reported only when the title's TextDataSource is a SeriesDataField with a
    /// non-empty formula that differs from the title text. The comparison strips surrounding double
    /// quotes from both sides, so a formula that only quotes the title text itself gives nothing.
    /// The return value is false on every path, so callers read titleFormula and
    /// titleRecordsReader.
    /// </summary>
    public bool ExcelGetChartTitleFormula(short idxSheet, int idxChart, bool doCreateBinaryReader, out string titleFormula, out BinaryReader titleRecordsReader)
    {
        titleFormula = string.Empty;
        titleRecordsReader = null;
        SpreadChart chart = GetSpreadChart(idxSheet, idxChart);
        if (chart != null && chart.Model.LabelAreas != null && chart.Model.LabelAreas.Count > 0)
        {
            LabelArea labelArea = chart.Model.LabelAreas[0];
            SeriesDataField labelTextDataSource = labelArea.TextDataSource as SeriesDataField;
            if (labelTextDataSource != null && !string.IsNullOrEmpty(labelTextDataSource.Formula))
            {
                string curTitleFormula = labelTextDataSource.Formula.Trim(new char[] { '\"' });
                string defaultTitleString = (!string.IsNullOrEmpty(labelArea.Text)) ? labelArea.Text.Trim(new char[] { '\"' }) : string.Empty;
                if (!curTitleFormula.Equals(defaultTitleString))
                {
                    // doCreateBinaryReader takes priority. In that case only the reader is built
                    // from the range, and titleFormula stays empty.
                    if (doCreateBinaryReader)
                    {
                        titleRecordsReader = ReadRangeReader(idxSheet, labelTextDataSource.Formula);
                    }
                    else if (HasPlotFlagBit2() || HasPlotFlagBit4())
                    {
                        titleFormula = UnparseFormula(idxSheet, labelTextDataSource.Formula);
                    }
                    else
                    {
                        titleFormula = labelTextDataSource.Formula;
                    }
                }
            }
        }

        return false;
    }

    public bool ExcelGetChartTitlePos(short idxSheet, int idxChart, out System.Drawing.PointF position, out System.Drawing.SizeF size)
    {
        position = new System.Drawing.PointF();
        size = new System.Drawing.SizeF();
        SpreadChart chart = GetSpreadChart(idxSheet, idxChart);
        if (chart != null && chart.Model.LabelAreas != null && chart.Model.LabelAreas.Count > 0)
        {
            LabelArea labelArea = chart.Model.LabelAreas[0];
            // With zero alignment, Location is used as it is and size stays empty.
            if (labelArea.AlignmentX == 0 && labelArea.AlignmentY == 0)
            {
                position = labelArea.Location;
            }
            else
            {
                //// Calculate position offset by title alignment in OpenXml Excel file
                size = MeasureChartTitleSize(chart, 0);
                // The measured title size times the alignment moves the anchor point back to the
                // title's corner. For example, Location X 0.5 with AlignmentX 0.5 and width 0.2
                // gives 0.5 - 0.1 = 0.4.
                float x1 = labelArea.Location.X - (size.Width * labelArea.AlignmentX);
                float y1 = labelArea.Location.Y - (size.Height * labelArea.AlignmentY);
                position = new PointF(x1, y1);
            }

            //// Check out of range case
            if (position.X < 0f || position.X >= 1f ||
                position.Y < 0f || position.Y >= 1f)
            {
                // A position outside [0, 1) falls back to a centered title near the top. When no
                // size was measured, X becomes 0.5.
                position.X = 0.5f - (size.Width * 0.5f);
                position.Y = 0.03f;
            }

            // The title's Overlay flag is the return value. Charts without a title return false.
            return labelArea.Overlay;
        }

        return false;
    }

    public bool ExcelGetChartTitleBorder(short idxSheet, int idxChart, out BorderLine border, out bool automatic)
    {
        border = null;
        automatic = false;
        SpreadChart chart = GetSpreadChart(idxSheet, idxChart);
        if (chart != null && chart.Model.LabelAreas != null && chart.Model.LabelAreas.Count > 0)
        {
            LabelArea labelArea = chart.Model.LabelAreas[0];
            // ConvertLine fills the border from the title's Border, and automatic always stays
            // false.
            ConvertLine(labelArea.Border, out border);
        }
        return true;
    }

    public bool ExcelGetChartTitleArea(short idxSheet, int idxChart, out FillInfo area)
    {
        area = null;
        SpreadChart chart = GetSpreadChart(idxSheet, idxChart);
        if (chart != null && chart.Model != null && chart.Model.LabelAreas != null && chart.Model.LabelAreas.Count > 0)
        {
            LabelArea labelArea = chart.Model.LabelAreas[0];
            // area stays null when the chart, model or label areas are missing.
            ConvertFillOut(labelArea.Fill, out area);
        }
        return true;
    }

    public bool ExcelGetPlotArea3DView(short idxSheet, int idxChart, bool isChart3D, out View3DInfo view3D)
    {
        view3D = null;
        SpreadChart chart = GetSpreadChart(idxSheet, idxChart);
        // Depends on plotAreaIndex from ExcelGetChartInfo. Nothing is produced when the index is
        // -1 or past the end of PlotAreas, and view3D then stays null.
        if (chart != null && chart.Model.PlotAreas != null && chart.Model.PlotAreas.Count > 0 && this.plotAreaIndex != -1 && this.plotAreaIndex < chart.Model.PlotAreas.Count)
        {
            PlotArea plotArea = chart.Model.PlotAreas[this.plotAreaIndex];
            bool is3DView = chart.ViewType == ChartViewType.ThreeDimensional;

            // Only a 3D pie without a hole uses the pie-specific angles. Every other area,
            // including 2D pies and doughnuts, goes through TryGet3DViewFieldType.
            if (plotArea is PiePlotArea && is3DView && ((PiePlotArea)plotArea).HoleSize == 0)
            {
                view3D = new View3DInfo();
                Apply3DPieView((PiePlotArea)plotArea, view3D, isChart3D);
            }
            else
            {
                Type fieldType;
                if (TryGet3DViewFieldType(plotArea, is3DView, out fieldType))
                {
                    view3D = new View3DInfo();
                    Apply3DView(plotArea, fieldType, view3D, isChart3D);
                }
                else
                {
                    // When no 3D field type is found, view3D stays null and a downgrade-to-2D
                    // warning is recorded for the chart.
                    string msg = resourceManager.GetString("Downgrade3DViewTo2DView");
                    AddWarning(msg, ExcelWarningCode.UndefinedConversion, chart.Name, idxSheet, idxChart);
                }
            }
        }
        return true;
    }

    private void Apply3DPieView(PiePlotArea area, View3DInfo view3D, bool isChart3D)
    {
        // Pie 3D View perspective default setting
        view3D.pcDepth = 100;
        // A perspective projection stores twice its PerspectiveAngle as the distance, cast to byte
        // before short; an angle of 15 gives 30. Any other projection is written as right-angle
        // axes.
        if (((PiePlotArea)area).Projection is PerspectiveProjection)
        {
            view3D.RightAngle = false;

            view3D.pcDist = (short)(byte)((((PiePlotArea)area).Projection as PerspectiveProjection).PerspectiveAngle * 2f);
        }
        else
        {
            view3D.RightAngle = true;
        }

        // Elevation is measured from the opposite direction. Values at or below zero give 90 +
        // elevation, so -30 gives 60, and positive values give 90 - elevation, so 30 also gives
        // 60.
        if (((PiePlotArea)area).Elevation <= 0)
            view3D.anElev = (short)(90 + ((PiePlotArea)area).Elevation);
        else
            view3D.anElev = (short)(90 - ((PiePlotArea)area).Elevation);

        if (view3D.anElev > 90)
            view3D.anElev = 90;

        // This first value is always replaced by one of the branches below.
        view3D.anRot = (short)((PiePlotArea)area).StartAngle;
        // The start angle is turned into a rotation measured the other way around. 0 gives 90 and
        // 60 gives 30, while angles above 90 wrap through 450, so 120 gives 330.
        if (((PiePlotArea)area).StartAngle > 90)
        {
            view3D.anRot = (short)(450f - ((PiePlotArea)area).StartAngle);
        }
        else
        {
            view3D.anRot = (short)(90 - ((PiePlotArea)area).StartAngle);
        }
    }

}
