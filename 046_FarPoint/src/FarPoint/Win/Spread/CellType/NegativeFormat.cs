namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Where the sign of a negative number goes (the numbers follow the regional negative number patterns).
    /// </summary>
    public enum NegativeFormat
    {
        /// <summary>As the regional settings say.</summary>
        UseRegional = -1,
        /// <summary>(1.1)</summary>
        Parentheses = 0,
        /// <summary>-1.1</summary>
        NegativeSignBefore = 1,
        /// <summary>- 1.1</summary>
        NegativeSignBeforeWithSpace = 2,
        /// <summary>1.1-</summary>
        NegativeSignAfter = 3,
        /// <summary>1.1 -</summary>
        NegativeSignAfterWithSpace = 4
    }
}
