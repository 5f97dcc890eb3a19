using System;
using System.Globalization;

/// <summary>
/// A two-dimensional vector of the touch manipulation engine: an offset, a translation, a velocity
/// or an overshoot, in pixels (or pixels per millisecond for velocities).
/// </summary>
internal struct ManipulationBounds : IEquatable<ManipulationBounds>
{
    public double X;
    public double Y;

    public ManipulationBounds(double x, double y)
    {
        X = x;
        Y = y;
    }

    /// <summary>
    /// True when both parts are zero.
    /// </summary>
    public bool IsZero
    {
        get { return X == 0.0 && Y == 0.0; }
    }

    /// <summary>
    /// Squares each part and keeps its sign (the distance a decelerating motion travels grows with
    /// the square of its speed).
    /// </summary>
    public static ManipulationBounds SignedSquare(ManipulationBounds value)
    {
        return new ManipulationBounds(value.X * Math.Abs(value.X), value.Y * Math.Abs(value.Y));
    }

    /// <summary>
    /// Takes the square root of the size of each part and keeps its sign; the inverse of
    /// <see cref="SignedSquare"/>.
    /// </summary>
    public static ManipulationBounds SignedSqrt(ManipulationBounds value)
    {
        return new ManipulationBounds(Math.Sign(value.X) * Math.Sqrt(Math.Abs(value.X)), Math.Sign(value.Y) * Math.Sqrt(Math.Abs(value.Y)));
    }

    public static ManipulationBounds operator +(ManipulationBounds a, ManipulationBounds b)
    {
        return new ManipulationBounds(a.X + b.X, a.Y + b.Y);
    }

    public static ManipulationBounds operator -(ManipulationBounds a, ManipulationBounds b)
    {
        return new ManipulationBounds(a.X - b.X, a.Y - b.Y);
    }

    public static ManipulationBounds operator *(ManipulationBounds a, double factor)
    {
        return new ManipulationBounds(a.X * factor, a.Y * factor);
    }

    public static ManipulationBounds operator /(ManipulationBounds a, double divisor)
    {
        return new ManipulationBounds(a.X / divisor, a.Y / divisor);
    }

    public static bool operator ==(ManipulationBounds a, ManipulationBounds b)
    {
        return a.X == b.X && a.Y == b.Y;
    }

    public static bool operator !=(ManipulationBounds a, ManipulationBounds b)
    {
        return !(a == b);
    }

    public bool Equals(ManipulationBounds other)
    {
        return this == other;
    }

    public override bool Equals(object obj)
    {
        return obj is ManipulationBounds && this == (ManipulationBounds)obj;
    }

    public override int GetHashCode()
    {
        return X.GetHashCode() ^ Y.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "{0},{1}", X, Y);
    }
}
