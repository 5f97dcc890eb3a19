namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>
    /// Format of the image a bar code is rendered to.
    /// </summary>
    public enum ImageFormat
    {
        Png = 0
    }
}
