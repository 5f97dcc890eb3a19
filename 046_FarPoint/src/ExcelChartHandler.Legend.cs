using System;
using System.Drawing;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;
using FarPoint.Excel;

/// <summary>The legend's place and size: read from a file, and measured for the writer.</summary>
internal partial class ExcelChartHandler
{
    /// <summary>
    /// The size of a legend as fractions of the chart, as the chart renderer lays it out; empty
    /// for no chart or an empty chart rectangle.
    /// </summary>
    private SizeF GetLegendSize(SpreadChart chart, int legendIndex)
    {
        if (chart == null || chart.Width <= 0 || chart.Height <= 0)
        {
            return SizeF.Empty;
        }
        RectangleF bounds = new RectangleF(chart.Location, chart.Size);
        using (Bitmap bitmap = new Bitmap(1, 1))
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            RectangleF legend = chart.ViewType == ChartViewType.View2D
                ? new Chart2DRenderer().GetLegendAreaRectangle(graphics, bounds, chart.Model, legendIndex)
                : new Chart3DRenderer().GetLegendAreaRectangle(graphics, bounds, chart.Model, legendIndex);
            return new SizeF(legend.Width / bounds.Width, legend.Height / bounds.Height);
        }
    }

    /// <summary>
    /// Places the legend (created when the chart has none): its centre at the location read (the
    /// file gives the left edge), kept inside the chart, at mid height when no height is given; a
    /// manual layout sets the location, an automatic one only the layout's own. Top and bottom
    /// legends are horizontal.
    /// </summary>
    public bool ExcelSetLegendPosition(short sheetIndex, int chartIndex, PointF location, SizeF size, FarPoint.Excel.LegendPosition position, FarPoint.Excel.LegendPositionAlign align, bool vertical, bool manualLayout)
    {
        LegendArea legend = this.GetOrCreateLegendArea(sheetIndex, chartIndex);
        if (legend == null)
        {
            return true;
        }
        legend.Vertical = vertical;
        legend.AlignmentX = 0.5f;
        if (size.IsEmpty)
        {
            size = this.GetLegendSize(this.GetSpreadChart(sheetIndex, chartIndex), 0);
        }
        float width = size.IsEmpty ? 0f : size.Width;
        float x = location.X + width / 2 > 1f ? 1f - width / 2 : location.X + width / 2 > 0f ? location.X + width / 2 : 0.9f;
        float y = location.Y > 0f ? location.Y : 0.5f;
        PointF center;
        try
        {
            center = new PointF(x, y);
            if (manualLayout) legend.Location = center; else legend.LocationInternal = center;
        }
        catch (ArgumentException)
        {
            center = new PointF(0.98f, 0.5f);
            if (manualLayout) legend.Location = center; else legend.LocationInternal = center;
        }
        switch (position)
        {
            case FarPoint.Excel.LegendPosition.Top:
                legend.LegendPos = LegendPos.Top;
                legend.Vertical = false;
                break;
            case FarPoint.Excel.LegendPosition.Bottom:
                legend.LegendPos = LegendPos.Bottom;
                legend.Vertical = false;
                break;
            case FarPoint.Excel.LegendPosition.Left:
                legend.LegendPos = LegendPos.Left;
                break;
            case FarPoint.Excel.LegendPosition.Right:
                legend.LegendPos = LegendPos.Right;
                break;
            case FarPoint.Excel.LegendPosition.TopRight:
                legend.LegendPos = LegendPos.TopRight;
                break;
        }
        return true;
    }
}
