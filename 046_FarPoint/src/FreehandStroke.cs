using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// A freehand line drawn with the mouse on the annotation surface: the points it passed
/// through, drawn as connected segments with the pen of the figure.
/// </summary>
internal class FreehandStroke : Figure
{
    private readonly List<Point> points = new List<Point>();

    /// <summary>Starts a stroke at (x1, y1) that already reaches (x2, y2).</summary>
    public FreehandStroke(int x1, int y1, int x2, int y2)
    {
        this.LineColor = Figure.DefaultColor;
        this.PenWidth = Figure.DefaultPenWidth;
        this.points.Add(new Point(x1, y1));
        this.points.Add(new Point(x2, y2));
    }

    /// <summary>Gets the index of the last point.</summary>
    public int LastPointIndex
    {
        get { return this.points.Count - 1; }
    }

    public override int HandleCount
    {
        get { return this.points.Count; }
    }

    /// <summary>Adds a point at the end of the stroke.</summary>
    public void AddPoint(Point point)
    {
        this.points.Add(point);
    }

    /// <summary>Moves the point at the index to the given place.</summary>
    public void MovePoint(Point point, int index)
    {
        if (index >= 0 && index < this.points.Count)
        {
            this.points[index] = point;
        }
    }

    public override Point GetPoint(int index)
    {
        return index >= 0 && index < this.points.Count ? this.points[index] : Point.Empty;
    }

    public override Point[] GetPoints()
    {
        return this.points.ToArray();
    }

    public override Point GetHandleCenter(int index)
    {
        return this.GetPoint(index);
    }

    /// <summary>Gets the smallest rectangle that holds all points.</summary>
    public Rectangle GetBounds()
    {
        if (this.points.Count == 0)
        {
            return Rectangle.Empty;
        }
        int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
        foreach (Point p in this.points)
        {
            left = Math.Min(left, p.X);
            top = Math.Min(top, p.Y);
            right = Math.Max(right, p.X);
            bottom = Math.Max(bottom, p.Y);
        }
        return Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
    }

    public override void ApplyScale(float val)
    {
        this.PenWidth = Math.Max(1f, Figure.DefaultPenWidth * val);
    }

    public override void DrawFigure(Graphics g)
    {
        if (this.points.Count < 2)
        {
            return;
        }
        using (Pen pen = new Pen(this.LineColor, this.PenWidth))
        {
            pen.LineJoin = LineJoin.Round;
            pen.StartCap = LineCap.Round;
            pen.EndCap = LineCap.Round;
            g.DrawLines(pen, this.points.ToArray());
        }
        if (this.ShowHandles)
        {
            this.DrawHandles(g);
        }
    }
}
