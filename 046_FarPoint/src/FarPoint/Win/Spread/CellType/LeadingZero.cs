namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Whether a number below one is shown with a zero before the decimal separator.
    /// </summary>
    public enum LeadingZero
    {
        /// <summary>As the regional settings say.</summary>
        UseRegional = 0,
        Yes = 1,
        No = 2
    }
}
