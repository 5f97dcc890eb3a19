namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// What a colour picker shows for a colour that has no known name.
    /// </summary>
    public enum UnknownTextStyle
    {
        /// <summary>Nothing.</summary>
        Blank = 0,
        /// <summary>The custom unknown text.</summary>
        Custom = 1,
        /// <summary>The name of the colour (its ARGB value).</summary>
        Name = 2
    }
}
