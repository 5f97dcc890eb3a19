namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// How a bar code cell shows its value: as the bar code image or as the text.
    /// </summary>
    public enum BarCodeDisplayMode
    {
        /// <summary>The bar code image.</summary>
        Image = 0,
        /// <summary>The text of the value.</summary>
        Text = 1
    }
}
