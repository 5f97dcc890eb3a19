using System.Globalization;

/// <summary>
/// A point of a touch manipulation (where the fingers are), in client pixels.
/// </summary>
internal struct DoublePoint
{
    public DoublePoint(double x, double y)
    {
        X = x;
        Y = y;
    }

    public double X { get; }

    public double Y { get; }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "{0},{1}", X, Y);
    }
}
