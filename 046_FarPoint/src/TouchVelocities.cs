/// <summary>
/// The speeds of a touch manipulation: linear (pixels per millisecond on each axis), angular and
/// expansion.
/// </summary>
internal sealed class TouchVelocities
{
    public TouchVelocities(double linearX, double linearY, double angular, double expansion)
    {
        Linear = new ManipulationBounds(linearX, linearY);
        Angular = angular;
        Expansion = expansion;
    }

    public ManipulationBounds Linear { get; }

    public double Angular { get; }

    public double Expansion { get; }
}
