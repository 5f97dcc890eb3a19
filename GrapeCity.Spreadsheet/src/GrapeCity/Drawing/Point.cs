using System;

namespace GrapeCity.Drawing
{
    /// <summary>A point of the drawing layer, in device-independent units.</summary>
    [Serializable]
    public struct Point : IEquatable<Point>
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public static readonly Point Empty = default(Point);

        public double X { get; set; }

        public double Y { get; set; }

        public bool IsEmpty => X == 0 && Y == 0;

        public void Offset(double dx, double dy)
        {
            X += dx;
            Y += dy;
        }

        public void Offset(Point offset) => Offset(offset.X, offset.Y);

        public bool Equals(Point other) => X == other.X && Y == other.Y;

        public override bool Equals(object obj) => obj is Point p && Equals(p);

        public override int GetHashCode() => X.GetHashCode() * 397 ^ Y.GetHashCode();

        public static bool operator ==(Point a, Point b) => a.Equals(b);

        public static bool operator !=(Point a, Point b) => !a.Equals(b);

        public override string ToString() => "{X=" + X + ",Y=" + Y + "}";
    }
}
