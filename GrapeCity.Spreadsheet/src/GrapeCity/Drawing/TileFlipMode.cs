namespace GrapeCity.Drawing
{
    /// <summary>How an image or gradient tile is mirrored when repeated.</summary>
    public enum TileFlipMode
    {
        None = 0,
        X = 1,
        Y = 2,
        XY = 3,
    }
}
