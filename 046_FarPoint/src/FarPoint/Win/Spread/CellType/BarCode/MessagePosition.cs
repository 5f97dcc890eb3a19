namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>
    /// Where the text under a bar code goes. Default lets each kind place it (most centre it; the
    /// EAN/UPC kinds spread the digits under their bar groups).
    /// </summary>
    public enum MessagePosition
    {
        Default = 0,
        Left = 1,
        Center = 2,
        Right = 3,
        /// <summary>The characters are spread evenly over the width of the bar code.</summary>
        Even = 4
    }
}
