namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Pattern of a negative percentage (the numbers follow the regional negative percent patterns).
    /// </summary>
    public enum PercentNegativeFormat
    {
        /// <summary>As the regional settings say.</summary>
        UseRegional = -1,
        /// <summary>-n %</summary>
        PercentAfterWithSpace = 0,
        /// <summary>-n%</summary>
        PercentAfter = 1,
        /// <summary>-%n</summary>
        PercentBefore = 2
    }
}
