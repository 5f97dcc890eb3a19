/// <summary>
/// A rectangle with double coordinates: left, top, width and height.
/// </summary>
internal struct RectD
{
    public RectD(double x, double y, double width, double height)
    {
        X = x;
        Y = y;
        Width = width;
        Height = height;
    }

    public double X { get; }

    public double Y { get; }

    public double Width { get; }

    public double Height { get; }
}
