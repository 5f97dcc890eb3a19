/// <summary>
/// Holds a 2D segment as four coordinates and finds where it crosses another segment. Intersect
/// writes each segment as the line a*x + b*y + c = 0. It rejects the pair when either segment lies
/// strictly on one side of the other's line, and it rejects parallel lines. Otherwise it solves
/// both line equations for the crossing point, returning PointF.Empty when there is none.
/// </summary>
internal class LineSegment3 {
    private float startX;
    private float startY;
    private float endX;
    private float endY;

    public float StartX {
        get { return startX; }
        set { startX = value; }
    }

    public float StartY {
        get { return startY; }
        set { startY = value; }
    }

    public float EndX {
        get { return endX; }
        set { endX = value; }
    }

    public float EndY {
        get { return endY; }
        set { endY = value; }
    }

    public LineSegment3() {}

    public LineSegment3(float x1, float y1, float x2, float y2) {
        StartX = x1;
        StartY = y1;
        EndX = x2;
        EndY = y2;
    }

    public LineSegment3(System.Drawing.PointF start, System.Drawing.PointF end) : this(start.X, start.Y, end.X, end.Y) {}

    public System.Drawing.PointF Start {
        get { return new System.Drawing.PointF(StartX, StartY); }
    }

    public System.Drawing.PointF End {
        get { return new System.Drawing.PointF(EndX, EndY); }
    }

    public System.Drawing.PointF Intersect(LineSegment3 other) {
        System.Drawing.PointF result = System.Drawing.PointF.Empty;

        float a1 = EndY - StartY;
        float b1 = StartX - EndX;
        float c1 = EndX * StartY - StartX * EndY;

        // Putting the other segment's endpoints into this line's equation gives signed sides; a
        // zero means that endpoint lies on the line, so touching counts as crossing.
        float side1 = a1 * other.StartX + b1 * other.StartY + c1;
        float side2 = a1 * other.EndX + b1 * other.EndY + c1;

        // 2本の線分が交差しているかどうか？
        if ((side1 != 0.0f) && (side2 != 0.0f) && (System.Math.Sign(side1) == System.Math.Sign(side2))) {
            return result;
        }

        float a2 = other.EndY - other.StartY;
        float b2 = other.StartX - other.EndX;
        float c2 = other.EndX * other.StartY - other.StartX * other.EndY;

        float side3 = a2 * StartX + b2 * StartY + c2;
        float side4 = a2 * EndX + b2 * EndY + c2;

        // 2本の線分が交差しているかどうか？
        if ((side3 != 0.0f) && (side4 != 0.0f) && (System.Math.Sign(side3) == System.Math.Sign(side4))) {
            return result;
        }

        // Zero means parallel or collinear lines, so even overlapping collinear segments give
        // Empty.
        float denominator = a1 * b2 - a2 * b1;
        if (denominator == 0.0f) {
            return result;
        }

        // Floating-point division gives the exact crossing, so no rounding offset is applied,
        // e.g. numerator 10, denominator 4 gives 10/4 = 2.5.
        float numerator = b1 * c2 - b2 * c1;

        // For example, (0,0)-(2,2) against (0,2)-(2,0) gives a1=2, b1=-2, c1=0, a2=-2, b2=-2,
        // c2=4, a denominator of -8 and both numerators -8, which yields (1,1).
        float x = numerator / denominator;

        numerator = a2 * c1 - a1 * c2;
        float y = numerator / denominator;

        return new System.Drawing.PointF(x, y);
    }
}
