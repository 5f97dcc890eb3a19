/*
 * Builds a GDI+ GraphicsPath from move, line, Bézier and arc commands. A current point in
 * currentX/currentY is where each segment starts, and it moves to the segment's end. Most commands
 * also append that new point to the Points array. Commands with NaN coordinates return without
 * drawing, except MoveTo, which replaces NaN with 0. ArcTo places its ellipse so that the arc
 * begins at the current point, and Dispose and the finalizer release the path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using GrapeCity.Spreadsheet.Drawing;

internal class PathGeometry : IGeometry, IDisposable
{
    private System.Drawing.Drawing2D.GraphicsPath graphicsPath;
    /// <summary>
    /// These hold the point in single precision. They are (0,0) until the first MoveTo, and Close
    /// does not change them.
    /// </summary>
    private float currentX, currentY;
    private bool disposed;
    public ShapeVisual owner;
    /// <summary>
    /// Null until the first point is added.
    /// </summary>
    private System.Drawing.PointF[] points;
    private GeometryFillMode fillMode;
    private bool stroke;

    public GeometryFillMode FillMode { get => fillMode; set => fillMode = value; }
    public bool Stroke { get => stroke; set => stroke = value; }
    internal System.Drawing.PointF[] Points => points;

    /// <summary>A geometry built as a path of moves, lines, curves and arcs: a free form.</summary>
    public ShapeType Type => ShapeType.FreeForm;

    public PathGeometry()
    {
        graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        Stroke = true;
    }

    internal System.Drawing.Drawing2D.GraphicsPath Path => graphicsPath;

    /// <summary>
    /// start_x and start_y act as the horizontal and vertical radii, and start_angle and sweep are
    /// in degrees. When exactly one radius is zero or negative, a straight line is drawn instead of
    /// the arc. When both are, nothing is added.
    /// </summary>
    public void ArcTo(double start_x, double start_y, double start_angle, double sweep)
    {
        // ignore invalid arc
        if (double.IsNaN(start_x) || double.IsNaN(start_y) || double.IsNaN(start_angle) || double.IsNaN(sweep))
            return;

        if (start_y <= 0 || start_x <= 0)
        {
            if (start_x <= 0 && start_y <= 0)
                return;
            else if (start_x <= 0)
            {
                // The line length is the remaining radius times min(2, sweep / 90). For example,
                // sweep 90 with start_y 10 gives 10 and sweep 360 gives 20. Its sign depends on
                // the start angle and the sweep direction.
                double redress = Math.Min(2, sweep / 90) * start_y;
                if (sweep > 0)
                {
                    if (start_angle >= 90 && start_angle < 270)
                        redress = -redress;
                }
                else
                {
                    if (start_angle >= 270 || (start_angle >= 0 && start_angle < 90))
                        redress = -redress;
                }
                LineTo(new GrapeCity.Drawing.Point(currentX, currentY + redress));
                return;
            }
            else if (start_y <= 0)
            {
                double redress = Math.Min(2, sweep / 90) * start_x;
                if (sweep > 0)
                {
                    if (start_angle >= 0 && start_angle < 180)
                        redress = -redress;
                }
                else
                {
                    if (start_angle > 0 && start_angle <= 180)
                        redress = -redress;
                }
                LineTo(new GrapeCity.Drawing.Point(currentX + redress, currentY));
                return;
            }
        }

        // Normalizes the angle for the quadrant tests, so -90 becomes 270 and 450 becomes 90.
        if (start_angle < 0)
            start_angle = start_angle % 360 + 360;
        else if (start_angle >= 360)
            start_angle %= 360;

        double x, y, x1, y1, w, h, r, redress_x, redress_y;
        x = currentX;
        y = currentY;
        w = start_x * 2;
        r = start_angle * Math.PI / 180;
        // Horizontal offset from the ellipse centre to the point at start_angle, ab / √(b² +
        // a²tan²θ). It is negated when that point lies left of centre. redress_x then gets the
        // matching vertical offset from the ellipse equation, negated past 180°. Radii 10 and 5
        // give offsets 10 and 0 at 0°, and about 0 and 5 at 90°.
        redress_y = start_x * start_y / Math.Sqrt(start_y * start_y + start_x * start_x * Math.Tan(r) * Math.Tan(r));
        if (r > Math.PI / 2 && r < Math.PI / 2 * 3)
            redress_y = -redress_y;
        redress_x = redress_y / start_x;
        redress_x = Math.Sqrt(Math.Abs(1 - redress_x * redress_x)) * start_y;
        if (r < 0 || r > Math.PI)
            redress_x = -redress_x;

        if (double.IsNaN(redress_y) || double.IsNaN(redress_x)
            || double.IsNaN(start_angle) || double.IsNaN(sweep))
            return;

        // Subtracting the offsets from the current point gives the ellipse centre, which makes the
        // arc start where the path currently ends.
        x1 = x - redress_y;
        y1 = y - redress_x;
        h = start_y * 2;

        // Arcs whose bounding box is 0.001 or smaller in either direction are dropped.
        if (w <= 0.001 || h <= 0.001)
            return;

        System.Drawing.Drawing2D.GraphicsPath path = this.graphicsPath;
        path.AddArc((float)(x1 - start_x), (float)(y1 - start_y), (float)w, (float)h, (float)start_angle, (float)sweep);

        if (path.PointCount > 0)
        {
            System.Drawing.PointF point = path.GetLastPoint();
            currentX = point.X;
            currentY = point.Y;
            // A whole-turn sweep ends where it began, so no new point is recorded.
            if (sweep % 360 != 0)
                AddPoint(new System.Drawing.PointF(currentX, currentY));
        }
    }

    public void Close()
    {
        graphicsPath.CloseFigure();
    }

    /// <summary>
    /// Drawn from the current point. The end read back from the path becomes the new current point.
    /// </summary>
    public void CubicBezierTo(GrapeCity.Drawing.Point cp1, GrapeCity.Drawing.Point cp2, GrapeCity.Drawing.Point end)
    {
        if (double.IsNaN(cp1.X) || double.IsNaN(cp1.Y) || double.IsNaN(cp2.X) || double.IsNaN(cp2.Y)
            || double.IsNaN(end.X) || double.IsNaN(end.Y))
            return;

        double endX = end.X, endY = end.Y;

        System.Drawing.Drawing2D.GraphicsPath path = this.graphicsPath;
        path.AddBezier(currentX, currentY, (float)cp1.X, (float)cp1.Y, (float)cp2.X, (float)cp2.Y, (float)endX, (float)endY);

        if (path.PointCount > 0)
        {
            System.Drawing.PointF point = path.GetLastPoint();
            currentX = point.X;
            currentY = point.Y;
            AddPoint(new System.Drawing.PointF(currentX, currentY));
        }
    }

    public void LineTo(GrapeCity.Drawing.Point p)
    {
        if (double.IsNaN(p.X) || double.IsNaN(p.Y))
            return;

        float px = (float)p.X;
        float py = (float)p.Y;
        graphicsPath.AddLine(currentX, currentY, px, py);
        currentX = px;
        currentY = py;
        AddPoint(new System.Drawing.PointF(currentX, currentY));
    }

    /// <summary>
    /// NaN coordinates become 0. StartFigure keeps the next segment from joining the previous
    /// figure.
    /// </summary>
    public void MoveTo(GrapeCity.Drawing.Point p)
    {
        if (double.IsNaN(p.X))
        {
            if (double.IsNaN(p.Y))
                p = new GrapeCity.Drawing.Point();
            else
                p.X = 0;
        }
        else if (double.IsNaN(p.Y))
        {
            p.Y = 0;
        }
        graphicsPath.StartFigure();
        currentX = (float)p.X;
        currentY = (float)p.Y;
        AddPoint(new System.Drawing.PointF(currentX, currentY));
    }

    /// <summary>
    /// Converts the quadratic curve to a cubic: each cubic control point is two thirds of the
    /// quadratic control point plus one third of the nearer end. For example, from (0,0) with
    /// control (3,3) to (6,0), the cubic controls are (2,2) and (4,2).
    /// </summary>
    public void QuadraticBezierTo(GrapeCity.Drawing.Point cp1, GrapeCity.Drawing.Point end)
    {
        if (double.IsNaN(cp1.X) || double.IsNaN(cp1.Y) || double.IsNaN(end.X) || double.IsNaN(end.Y))
            return;

        double cx = currentX, cy = currentY;
        const float twoThirds = (float)2.0 / 3.0f;
        double cpx = cp1.X * twoThirds, cpy = cp1.Y * twoThirds, endX = end.X, endY = end.Y;
        System.Drawing.Drawing2D.GraphicsPath path = this.graphicsPath;
        path.AddBezier((float)cx, (float)cy, (float)(cpx + cx * 0.3333333333), (float)(cpy + cy * 0.3333333333),
            (float)(cpx + endX * 0.3333333333), (float)(cpy + endY * 0.3333333333), (float)endX, (float)endY);

        if (path.PointCount > 0)
        {
            System.Drawing.PointF point = path.GetLastPoint();
            currentX = point.X;
            currentY = point.Y;
        }

        // Unlike the arc and cubic methods, this appends the point even if the path reports no
        // points.
        AddPoint(new System.Drawing.PointF(currentX, currentY));
    }

    /// <summary>
    /// Each call copies the array into a new one that is one element longer.
    /// </summary>
    private void AddPoint(System.Drawing.PointF point)
    {
        int index;
        if (points == null)
        {
            points = new System.Drawing.PointF[1];
            index = 0;
        }
        else
        {
            index = points.Length;
            System.Array.Resize(ref points, index + 1);
        }

        points[index] = point;
    }

    /// <summary>
    /// The disposed flag turns repeat calls into no-ops, so Dispose and the finalizer never release
    /// the path twice.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (graphicsPath != null)
            {
                graphicsPath.Dispose();
                graphicsPath = null;
            }
            disposed = true;
        }
    }

    ~PathGeometry()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
