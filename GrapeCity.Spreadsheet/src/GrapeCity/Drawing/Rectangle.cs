using System;

namespace GrapeCity.Drawing
{
    /// <summary>
    /// A rectangle of the drawing layer. The four-number constructor takes the edges (left, top, right, bottom);
    /// <see cref="Invalid"/> marks a rectangle not measured yet, which a union replaces.
    /// </summary>
    [Serializable]
    public struct Rectangle : IEquatable<Rectangle>
    {
        public Rectangle(double left, double top, double right, double bottom)
        {
            X = left;
            Y = top;
            Width = right - left;
            Height = bottom - top;
        }

        public Rectangle(Point location, Size size)
        {
            X = location.X;
            Y = location.Y;
            Width = size.Width;
            Height = size.Height;
        }

        public static readonly Rectangle Empty = default(Rectangle);

        public static readonly Rectangle Invalid = new Rectangle(double.NaN, double.NaN, double.NaN, double.NaN);

        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public double Left => X;

        public double Top => Y;

        public double Right
        {
            get => X + Width;
            set => Width = value - X;
        }

        public double Bottom
        {
            get => Y + Height;
            set => Height = value - Y;
        }

        public Point Location
        {
            get => new Point(X, Y);
            set { X = value.X; Y = value.Y; }
        }

        public Size Size => new Size(Width, Height);

        public bool IsEmpty => !(Width > 0 && Height > 0);

        public bool IsInvalid => double.IsNaN(X) || double.IsNaN(Y) || double.IsNaN(Width) || double.IsNaN(Height);

        public bool Contains(double x, double y) => x >= X && x < Right && y >= Y && y < Bottom;

        public bool Contains(Rectangle r) => r.X >= X && r.Right <= Right && r.Y >= Y && r.Bottom <= Bottom;

        public bool IntersectsWith(Rectangle r) => r.X < Right && X < r.Right && r.Y < Bottom && Y < r.Bottom;

        public void Offset(double dx, double dy)
        {
            X += dx;
            Y += dy;
        }

        public void Offset(Point offset) => Offset(offset.X, offset.Y);

        /// <summary>Grows each side by (dx, dy): the width by 2*dx, the height by 2*dy.</summary>
        public void Inflate(double dx, double dy)
        {
            X -= dx;
            Y -= dy;
            Width += 2 * dx;
            Height += 2 * dy;
        }

        public void Scale(double sx, double sy)
        {
            X *= sx;
            Y *= sy;
            Width *= sx;
            Height *= sy;
        }

        /// <summary>Widens this rectangle to cover <paramref name="r"/> too; an invalid side takes the other.</summary>
        public void Union(Rectangle r)
        {
            this = Union(this, r);
        }

        public static Rectangle Union(Rectangle a, Rectangle b)
        {
            if (a.IsInvalid) return b;
            if (b.IsInvalid) return a;
            return new Rectangle(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.Right, b.Right), Math.Max(a.Bottom, b.Bottom));
        }

        /// <summary>The common part of two rectangles, or <see cref="Empty"/> when they do not meet.</summary>
        public static Rectangle Intersect(Rectangle a, Rectangle b)
        {
            double l = Math.Max(a.X, b.X), t = Math.Max(a.Y, b.Y), r = Math.Min(a.Right, b.Right), btm = Math.Min(a.Bottom, b.Bottom);
            if (r >= l && btm >= t) return new Rectangle(l, t, r, btm);
            return Empty;
        }

        /// <summary>Snaps the edges to whole units (left and top down, right and bottom up).</summary>
        public void Round()
        {
            double l = Math.Floor(X), t = Math.Floor(Y), r = Math.Ceiling(Right), b = Math.Ceiling(Bottom);
            X = l; Y = t; Width = r - l; Height = b - t;
        }

        public Rect ToRect() => new Rect((int)Math.Floor(X), (int)Math.Floor(Y), (int)Math.Ceiling(Right), (int)Math.Ceiling(Bottom));

        public bool Equals(Rectangle other) => X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;

        public override bool Equals(object obj) => obj is Rectangle r && Equals(r);

        public override int GetHashCode() => ((X.GetHashCode() * 397 ^ Y.GetHashCode()) * 397 ^ Width.GetHashCode()) * 397 ^ Height.GetHashCode();

        public static bool operator ==(Rectangle a, Rectangle b) => a.Equals(b);

        public static bool operator !=(Rectangle a, Rectangle b) => !a.Equals(b);

        public override string ToString() => "{X=" + X + ",Y=" + Y + ",Width=" + Width + ",Height=" + Height + "}";
    }
}
