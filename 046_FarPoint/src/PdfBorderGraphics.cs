using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.PDF;
using FarPoint.Win;

/// <summary>
/// Lets the borders of the grid paint into a PDF page: the border drawing calls (lines, arcs,
/// clips, saved states) go to a PdfGraphics. Arcs are drawn as short line segments along the
/// ellipse, the page having no arc of its own.
/// </summary>
internal sealed class PdfBorderGraphics : IBorderGraphics
{
    // Segments per full turn of an arc.
    private const int SegmentsPerTurn = 72;

    private readonly PdfGraphics pdf;

    internal PdfBorderGraphics(PdfGraphics pdf)
    {
        this.pdf = pdf;
    }

    public void DrawLine(Pen p, float x1, float y1, float x2, float y2)
    {
        pdf.DrawLine(p, x1, y1, x2, y2);
    }

    /// <summary>
    /// The arc of the ellipse in the rectangle, from startAngle through sweepAngle degrees
    /// (clockwise from the x axis, as GDI+ measures them).
    /// </summary>
    public void DrawArc(Pen p, float x, float y, int width, int height, int startAngle, int sweepAngle)
    {
        if (width <= 0 || height <= 0 || sweepAngle == 0)
            return;
        float rx = width / 2f;
        float ry = height / 2f;
        float cx = x + rx;
        float cy = y + ry;
        int segments = Math.Max(1, (int)Math.Ceiling(Math.Abs(sweepAngle) * SegmentsPerTurn / 360.0));
        double start = startAngle * Math.PI / 180.0;
        double step = sweepAngle * Math.PI / 180.0 / segments;
        float px = cx + (float)(rx * Math.Cos(start));
        float py = cy + (float)(ry * Math.Sin(start));
        for (int i = 1; i <= segments; i++)
        {
            double angle = start + step * i;
            float nx = cx + (float)(rx * Math.Cos(angle));
            float ny = cy + (float)(ry * Math.Sin(angle));
            pdf.DrawLine(p, px, py, nx, ny);
            px = nx;
            py = ny;
        }
    }

    public void IntersectClip(Region r)
    {
        pdf.SetClip(r, CombineMode.Intersect);
    }

    public object Save()
    {
        return pdf.Save();
    }

    public void Restore(object gs)
    {
        pdf.Restore(gs);
    }
}
