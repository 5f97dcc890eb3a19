namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>
    /// Clockwise angle by which a bar code is turned.
    /// </summary>
    public enum Rotation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
        Rotation270 = 3
    }
}
