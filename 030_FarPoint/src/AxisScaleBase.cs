/// <summary>
/// Common part of the axis scales the renderers build.
/// </summary>
internal class AxisScaleBase
{
    private bool requiresRescale;

    /// <summary>
    /// Set when the plot area holds a series that is drawn as shares of 100 percent (or in a way
    /// that needs the category axis padded by half a unit at both ends).
    /// </summary>
    public bool RequiresRescale
    {
        get { return this.requiresRescale; }
        set { this.requiresRescale = value; }
    }
}
