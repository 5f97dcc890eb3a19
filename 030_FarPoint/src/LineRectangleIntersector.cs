/// <summary>
/// Finds where a segment crosses the four edges of a rectangle by building each edge as a
/// LineSegment3 and asking the segment for its crossing, collecting top, left, bottom and right
/// results in that order; a segment passing through a corner can yield that corner twice.
/// </summary>
internal static class LineRectangleIntersector {
    public static System.Collections.Generic.List<System.Drawing.PointF> IntersectRectangle(LineSegment3 segment, System.Drawing.RectangleF rectangle) {
        System.Collections.Generic.List<System.Drawing.PointF> points = new System.Collections.Generic.List<System.Drawing.PointF>();
        AddIntersection(segment, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top, points);
        AddIntersection(segment, rectangle.Left, rectangle.Top, rectangle.Left, rectangle.Bottom, points);
        AddIntersection(segment, rectangle.Left, rectangle.Bottom, rectangle.Right, rectangle.Bottom, points);
        AddIntersection(segment, rectangle.Right, rectangle.Top, rectangle.Right, rectangle.Bottom, points);
        return points;
    }

    private static void AddIntersection(LineSegment3 segment, float x1, float y1, float x2, float y2, System.Collections.Generic.ICollection<System.Drawing.PointF> points) {
        System.Drawing.PointF point = segment.Intersect(new LineSegment3(x1, y1, x2, y2));
        // Intersect returns Empty when there is no crossing or the lines are parallel, so only
        // real hits are kept.
        if (point != System.Drawing.PointF.Empty) {
            points.Add(point);
        }
    }
}
