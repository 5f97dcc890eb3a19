/*
 * Builds outline shapes as GraphicsPath objects, each laid along the axis x = 0 with y values
 * running from about -5 up to 100. Every shape is symmetric about x = 0, so a caller can rotate it
 * about the origin with a transform. Each call returns a new path that the caller owns and should
 * dispose. Nothing is shared between calls, so the methods can be called in any order.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

internal class GaugeShapeFactory
{
    internal static GraphicsPath CreateHourHand()
    {
        GraphicsPath path = new GraphicsPath();
        // The last point repeats the first. The outline runs from y = -5 to y = 70 and is widest
        // at y = 10, where it spans x = -10 to 10.
        PointF[] points = new PointF[5] { new PointF(0, 70), new PointF(-10, 10), new PointF(0, -5), new PointF(10, 10), new PointF(0, 70) };
        path.AddPolygon(points);
        return path;
    }
      internal static GraphicsPath CreateMinuteHand()
    {
        GraphicsPath path = new GraphicsPath();
        // This shape is longer and narrower than the one above: it runs from y = -5 to y = 90 and
        // spans x = -5 to 5 at y = 5.
        PointF[] points = new PointF[5] { new PointF(0, 90), new PointF(-5, 5), new PointF(0, -5), new PointF(5, 5), new PointF(0, 90) };
        path.AddPolygon(points);
        return path;
    }
        internal static GraphicsPath CreateStemLine()
    {
        GraphicsPath path = new GraphicsPath();
        // This is a single open line from y = 90 down to the origin, so it has no area to fill and
        // only shows when drawn with a pen.
        path.AddLine(new PointF(0, 90), new PointF(0, 0));
        return path;
    }
internal static GraphicsPath CreateCounterweight()
    {
        GraphicsPath path = new GraphicsPath();
        // AddEllipse takes a bounding box (x, y, width, height), so this is a circle of radius 10
        // centred at (0, 60).
        path.AddEllipse(-10, 50, 20, 20);
        return path;
    }
    internal static GraphicsPath CreateSmallCap()
    {
        GraphicsPath path = new GraphicsPath();
        // This is a circle of radius 5 centred at (0, 85).
        path.AddEllipse(-5, 80, 10, 10);
        return path;
    }
internal static GraphicsPath CreateCapWithStem()
    {
        GraphicsPath path = new GraphicsPath();
        // The circle is centred at (0, 93) with radius 3, and its bottom touches y = 90, where the
        // separate line figure below starts.
        path.AddEllipse(-3, 90, 6, 6);
       path.AddLine(0, 90, 0, 0);
        return path;
    }

    internal static GraphicsPath CreateDiamondMarker()
    {
        GraphicsPath path = new GraphicsPath();
        // The vertex order gives a concave arrowhead rather than a convex outline: the tip is at
        // (0, 60), the barbs at (±10, 40) and the notch at (0, 50).
        PointF[] points = new PointF[5] { new PointF(0, 50), new PointF(10, 40), new PointF(0, 60), new PointF(-10, 40), new PointF(0, 50) };
        path.AddPolygon(points);
        return path;
    }
    internal static GraphicsPath CreateSmallDiamondMarker()
    {
        GraphicsPath path = new GraphicsPath();
        // This is the same arrowhead form as above, with the tip at (0, 86), the barbs at (±5, 72)
        // and the notch at (0, 78).
        PointF[] points = new PointF[5] { new PointF(0, 78), new PointF(5, 72), new PointF(0, 86), new PointF(-5, 72), new PointF(0, 78) };
        path.AddPolygon(points);
        return path;
    }
       internal static GraphicsPath CreateTipMarkerWithLine()
    {
        GraphicsPath path = new GraphicsPath();
        // The arrowhead has its tip at (0, 90) and its notch at (0, 88). The line added below runs
        // from that notch, points[0], to the origin.
        PointF[] points = new PointF[5] { new PointF(0, 88), new PointF(2, 86), new PointF(0, 90), new PointF(-2, 86), new PointF(0, 88) };
        path.AddPolygon(points);
        path.AddLine(points[0], new PointF(0, 0));
        return path;
    }

    internal static GraphicsPath CreateMidDiamondMarker()
    {
        GraphicsPath path = new GraphicsPath();
        // Here the vertices go around in order, so the result is a convex rhombus from y = 40 to y
        // = 60 that is 12 wide at y = 50.
        PointF[] points = new PointF[5] { new PointF(0 , 40) , new PointF(6, 50) , new PointF(0, 60) , new PointF(-6 , 50), new PointF(0, 40) };
        path.AddPolygon(points);
        return path;
    }
 internal static GraphicsPath CreateHighDiamondMarker()
    {
        GraphicsPath path = new GraphicsPath();
        // This is a rhombus from y = 72 to y = 88 that is 8 wide at y = 80.
        PointF[] points = new PointF[5] { new PointF(0 , 72) , new PointF(4, 80) , new PointF(0, 88) , new PointF(-4 , 80), new PointF(0, 72) };
        path.AddPolygon(points);
        return path;
    }
      internal static GraphicsPath CreateDiamondWithStem()
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[5] { new PointF(0 , 86) , new PointF(2, 88) , new PointF(0, 90) , new PointF(-2 , 88), new PointF(0, 86) };
        path.AddPolygon(points);
        path.AddLine(0, 90, 0, 0);

        return path;
    }
    internal static GraphicsPath CreateSparseTickRing()
    {
        GraphicsPath path = new GraphicsPath();
        for ( int i = 1 ; i < 7 ; i++ )
        {
            // Each circle is 10 across, with its top at 10(i-1)+i, giving tops at 1, 12, 23, 34,
            // 45 and 56. That leaves a 1-unit gap between circles, and the last circle ends at 66.
            path.AddEllipse(-5 , 10 * ( i - 1 ) + i , 10 , 10 );
        }
        return path;
    }
           internal static GraphicsPath CreateDenseTickRing()
    {
        GraphicsPath path = new GraphicsPath();
        for ( int i = 1 ; i <= 18 ; i++ )
        {
            // The 18 circles are each 4 across, with tops at 5(i-1)+1: 1, 6, …, 86. They are
            // spaced 1 unit apart, and the last one ends at y = 90.
            path.AddEllipse(-2, 4 * (i - 1) + i, 4, 4);
        }

        return path;
    }
               internal static GraphicsPath CreateTipWithCap()
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[5] { new PointF(0 , 100) , new PointF(4, 94) , new PointF(0, 88) , new PointF(-4 , 94), new PointF(0, 100) };
        path.AddPolygon(points);
       // Under the default alternate fill mode, this circle centred at (0, 94) lies inside the
       // rhombus, so filling the path leaves the circle unfilled.
       path.AddEllipse(-3, 91, 6, 6);

        return path;
    }

}
