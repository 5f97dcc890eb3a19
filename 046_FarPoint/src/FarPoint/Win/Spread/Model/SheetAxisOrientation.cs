namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the enumerated list of code that defines the axis orientation.
    /// </summary>
    public enum SheetAxisOrientation
    {
        /// <summary>
        /// Represents the column axis.
        /// </summary>
        Horizontal,
        /// <summary>
        /// Represents the row axis.
        /// </summary>
        Vertical
    }
}
