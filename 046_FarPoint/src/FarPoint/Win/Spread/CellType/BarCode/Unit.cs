namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>
    /// Units of the bar code sizes. The numbers start at 1 and follow <see cref="BarCodeHelper.UnitNames"/>
    /// ("mm", "inch", "point", "twips", "px").
    /// </summary>
    public enum Unit
    {
        Millimeter = 1,
        Inch = 2,
        Point = 3,
        Twip = 4,
        Pixel = 5
    }
}
