namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Grid lines a sheet skin shows.
    /// </summary>
    public enum GridLines
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Both = 3
    }
}
