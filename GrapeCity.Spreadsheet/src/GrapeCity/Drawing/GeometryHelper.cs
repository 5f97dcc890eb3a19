using System;

namespace GrapeCity.Drawing
{
    /// <summary>Rotating points and rectangles, bounds of point sets, and angle conversions of the drawing layer (angles in radians unless said).</summary>
    public static class GeometryHelper
    {
        /// <summary><paramref name="point"/> turned by <paramref name="radians"/> (clockwise on screen) around <paramref name="center"/>.</summary>
        public static Point Rotate(Point center, Point point, double radians)
        {
            if (radians == 0) return point;
            double cos = Math.Cos(radians), sin = Math.Sin(radians);
            double dx = point.X - center.X, dy = point.Y - center.Y;
            return new Point(center.X + dx * cos - dy * sin, center.Y + dx * sin + dy * cos);
        }

        /// <summary>The rectangle moved so its centre turns by <paramref name="radians"/> around <paramref name="center"/> (its size kept).</summary>
        public static Rectangle Rotate(Point center, Rectangle rectangle, double radians)
        {
            var c = Rotate(center, new Point(rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2), radians);
            return new Rectangle(c.X - rectangle.Width / 2, c.Y - rectangle.Height / 2, c.X + rectangle.Width / 2, c.Y + rectangle.Height / 2);
        }

        /// <summary>The four corners of the rectangle (top-left, top-right, bottom-right, bottom-left) turned around its centre.</summary>
        public static Point[] Rotate(Rectangle rectangle, double radians)
            => Rotate(rectangle, radians, rectangle.X + rectangle.Width / 2, rectangle.Y + rectangle.Height / 2);

        /// <summary>The four corners of the rectangle turned around (centerX, centerY).</summary>
        public static Point[] Rotate(Rectangle rectangle, double radians, double centerX, double centerY)
        {
            var center = new Point(centerX, centerY);
            return new[]
            {
                Rotate(center, new Point(rectangle.Left, rectangle.Top), radians),
                Rotate(center, new Point(rectangle.Right, rectangle.Top), radians),
                Rotate(center, new Point(rectangle.Right, rectangle.Bottom), radians),
                Rotate(center, new Point(rectangle.Left, rectangle.Bottom), radians),
            };
        }

        /// <summary>The points turned around <paramref name="center"/>.</summary>
        public static Point[] Rotate(Point center, Point[] points, double radians)
        {
            var result = new Point[points.Length];
            for (int i = 0; i < points.Length; i++) result[i] = Rotate(center, points[i], radians);
            return result;
        }

        /// <summary>The smallest and largest X and Y of the points (all 0 for none).</summary>
        public static void MinMax(Point[] points, out double minX, out double maxX, out double minY, out double maxY)
        {
            if (points == null || points.Length == 0)
            {
                minX = maxX = minY = maxY = 0;
                return;
            }
            minX = maxX = points[0].X;
            minY = maxY = points[0].Y;
            for (int i = 1; i < points.Length; i++)
            {
                minX = Math.Min(minX, points[i].X);
                maxX = Math.Max(maxX, points[i].X);
                minY = Math.Min(minY, points[i].Y);
                maxY = Math.Max(maxY, points[i].Y);
            }
        }

        /// <summary>The bounds of the rectangle turned by <paramref name="radians"/> around its centre.</summary>
        public static Rectangle RotateBounds(Rectangle rectangle, double radians)
        {
            MinMax(Rotate(rectangle, radians), out double l, out double r, out double t, out double b);
            return new Rectangle(l, t, r, b);
        }

        public static double ToRadians(double degrees) => degrees * Math.PI / 180.0;

        public static double ToDegrees(double radians) => radians * 180.0 / Math.PI;

        /// <summary>The angle brought into [0, 360) degrees.</summary>
        public static double ToPositiveDegree(double degrees)
        {
            double d = degrees % 360.0;
            return d < 0 ? d + 360.0 : d;
        }

        /// <summary>The direction from <paramref name="from"/> to <paramref name="to"/> in degrees, [0, 360), 0 pointing right and 90 down.</summary>
        public static double CalculateAngle(Point from, Point to)
        {
            double dx = to.X - from.X, dy = to.Y - from.Y;
            if (dx == 0 && dy == 0) return 0;
            return ToPositiveDegree(ToDegrees(Math.Atan2(dy, dx)));
        }
    }
}
