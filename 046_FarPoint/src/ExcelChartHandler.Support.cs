using System;
using System.Collections;
using System.Globalization;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;
using PlotArea = FarPoint.Win.Chart.PlotArea;

/// <summary>Which charts the writer can export as charts, and which charts this handler already holds.</summary>
internal partial class ExcelChartHandler
{
    /// <summary>Whether the chart is one this handler created or holds for a later step.</summary>
    internal bool ContainsChart(SpreadChart chart)
    {
        return chart != null && ((this.shapes != null && this.shapes.Contains(chart)) || (this.pendingShapes != null && this.pendingShapes.Contains(chart)));
    }

    /// <summary>
    /// Whether the chart can be written as a chart: a chart without plot areas or without any
    /// series can; otherwise the first plot area with series must hold a kind the file has (not
    /// only high-low or open-high-low-close series, not only surfaces; pies unless the radar-reduced
    /// kinds are asked for; polar plot areas never).
    /// </summary>
    internal static bool IsSupportedChartType(SpreadChart chart, bool radarReducedOnly)
    {
        if (chart == null || chart.Model == null || chart.Model.PlotAreas == null)
        {
            return false;
        }
        int seriesCount = 0;
        foreach (PlotArea plotArea in chart.Model.PlotAreas)
        {
            seriesCount += plotArea.Series.Count;
            if (plotArea.Series.Count > 0 && IsPlotAreaWithData(plotArea, radarReducedOnly))
            {
                return true;
            }
        }
        return seriesCount == 0;
    }

    private static bool IsPlotAreaWithData(PlotArea plotArea, bool radarReducedOnly)
    {
        if (plotArea is YPlotArea)
        {
            foreach (FarPoint.Win.Chart.Series series in plotArea.Series)
            {
                if (!(series is HighLowBarSeries || series is HighLowAreaSeries || series is OpenHighLowCloseSeries))
                    return true;
            }
            return false;
        }
        if (plotArea is XYZPlotArea)
        {
            foreach (FarPoint.Win.Chart.Series series in plotArea.Series)
            {
                if (!(series is XYZSurfaceSeries))
                    return true;
            }
            return false;
        }
        if (plotArea is PiePlotArea)
        {
            return !radarReducedOnly;
        }
        return plotArea is XYPlotArea || plotArea is RadarPlotArea || plotArea is SunburstPlotArea || plotArea is TreemapPlotArea;
    }

    /// <summary>
    /// The anchor of a chart placed freely on the sheet: its size in EMU (pixels at the screen's
    /// dpi), position 0,0, printing and locking as the chart says, and its graphic frame; an
    /// unnamed chart is named "Chart n". A chart the writer cannot export (without the enhanced
    /// shape engine) gets a warning and no anchor.
    /// </summary>
    public bool ExcelGetChartAnchor(short sheetIndex, int chartIndex, out string name, out CT_AbsoluteAnchor anchor)
    {
        name = string.Empty;
        anchor = null;
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        if (chart == null)
        {
            return true;
        }
        FarPoint.Win.Spread.SheetView sheetView = this.GetSheetView(sheetIndex);
        bool enhanced = sheetView != null && sheetView.RalraNo != null && sheetView.RalraNo.Features.EnhancedShapeEngine;
        if (!enhanced && !IsSupportedChartType(chart, false))
        {
            this.AddChartWarningIfMissing(false, Resources.GetString("ExcelNotSupportChartType"), chart.Name, sheetIndex, chartIndex);
            return true;
        }
        name = string.IsNullOrEmpty(chart.Name) ? "Chart " + chartIndex.ToString(CultureInfo.InvariantCulture) : chart.Name;
        anchor = new CT_AbsoluteAnchor();
        anchor.clientData = new CT_AnchorClientData();
        anchor.clientData.fPrintsWithSheet = chart.CanPrint;
        anchor.clientData.fLocksWithSheet = chart.Locked;
        anchor.pos = new CT_Point2D();
        anchor.ext = new CT_PositiveSize2D();
        anchor.ext.cx = (long)(chart.Width * EmuPerInch / this.dpiX);
        anchor.ext.cy = (long)(chart.Height * EmuPerInch / this.dpiY);
        anchor.Item = CreateGraphicFrame(chartIndex, name, true);
        return true;
    }

    /// <summary>The frame of a chart in a drawing: drawing id chart index + 1, its name, hidden when not visible, no offset or size of its own.</summary>
    private static CT_GraphicalObjectFrame CreateGraphicFrame(int chartIndex, string name, bool visible)
    {
        CT_GraphicalObjectFrame frame = new CT_GraphicalObjectFrame();
        frame.nvGraphicFramePr = new CT_GraphicalObjectFrameNonVisual();
        frame.nvGraphicFramePr.cNvPr = new CT_NonVisualDrawingProps();
        frame.nvGraphicFramePr.cNvPr.id = (uint)(chartIndex + 1);
        frame.nvGraphicFramePr.cNvPr.name = name;
        frame.nvGraphicFramePr.cNvPr.hidden = !visible;
        frame.nvGraphicFramePr.cNvGraphicFramePr = new CT_NonVisualGraphicFrameProperties();
        frame.xfrm = new CT_Transform2D();
        frame.xfrm.off = new CT_Point2D();
        frame.xfrm.ext = new CT_PositiveSize2D();
        return frame;
    }

    /// <summary>
    /// The anchor of a chart placed on cells: the cells its top-left and bottom-right corners fall
    /// in (with their offsets in EMU) as the chart lies on the sheet, moving and sizing with the
    /// cells as the chart does; name, printing, locking and frame as for the free-floating anchor.
    /// </summary>
    public bool ExcelGetChartAnchor(short sheetIndex, int chartIndex, out string name, out CT_TwoCellAnchor anchor)
    {
        anchor = null;
        CT_AbsoluteAnchor absolute;
        this.ExcelGetChartAnchor(sheetIndex, chartIndex, out name, out absolute);
        SpreadChart chart = this.GetSpreadChart(sheetIndex, chartIndex);
        FarPoint.Win.Spread.SheetView sheetView = this.GetSheetView(sheetIndex);
        if (absolute == null || chart == null || sheetView == null)
        {
            return true;
        }
        anchor = new CT_TwoCellAnchor();
        anchor.editAs = chart.DynamicMove && chart.DynamicSize ? ST_EditAs.twoCell : chart.DynamicMove ? ST_EditAs.oneCell : ST_EditAs.absolute;
        anchor.from = this.ToCellMarker(sheetView, chart.Location.X, chart.Location.Y);
        anchor.to = this.ToCellMarker(sheetView, chart.Location.X + chart.Width, chart.Location.Y + chart.Height);
        anchor.clientData = absolute.clientData;
        anchor.Item = absolute.Item;
        return true;
    }

    /// <summary>The cell a point of the sheet (pixels from its first cell) falls in, and the offset into that cell in EMU.</summary>
    private CT_Marker2 ToCellMarker(FarPoint.Win.Spread.SheetView sheetView, double x, double y)
    {
        CT_Marker2 marker = new CT_Marker2();
        while (marker.col < sheetView.ColumnCount - 1 && x >= sheetView.GetColumnWidth(marker.col))
        {
            x -= sheetView.GetColumnWidth(marker.col);
            marker.col++;
        }
        while (marker.row < sheetView.RowCount - 1 && y >= sheetView.GetRowHeight(marker.row))
        {
            y -= sheetView.GetRowHeight(marker.row);
            marker.row++;
        }
        marker.colOff = (long)(Math.Max(0d, x) * EmuPerInch / this.dpiX);
        marker.rowOff = (long)(Math.Max(0d, y) * EmuPerInch / this.dpiY);
        return marker;
    }

    private ArrayList chartExDefinedNames;

    /// <summary>The defined names extended charts refer to, as read from the workbook.</summary>
    public void SetCustomNamesForChartEx(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_DefinedName[] definedNames)
    {
        this.chartExDefinedNames = definedNames != null ? new ArrayList(definedNames) : null;
    }

    /// <summary>The defined names extended charts refer to, given back for writing; null when none were read.</summary>
    public ArrayList GetCustomNamesForChartEx()
    {
        return this.chartExDefinedNames;
    }
}
