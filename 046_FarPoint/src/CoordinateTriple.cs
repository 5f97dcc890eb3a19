/// <summary>
/// The transformation a touch manipulation made: the translation (Origin), the scale (X), the
/// rotation (Y) and the expansion (Z).
/// </summary>
internal struct CoordinateTriple
{
    public ManipulationBounds Origin { get; set; }

    public double X { get; set; }

    public double Y { get; set; }

    public double Z { get; set; }
}
