/// <summary>
/// The size of the area a grid layout spreads its rows and columns over, in pixels.
/// </summary>
internal struct ContentExtent
{
    public ContentExtent(double width, double height)
    {
        Width = width;
        Height = height;
    }

    public double Width { get; }

    public double Height { get; }
}
