namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents a reference style.
    /// </summary>
    public enum ReferenceStyle
    {
        /// <summary>
        /// A1 style
        /// </summary>
        A1,
        /// <summary>
        /// R1C1 style.
        /// </summary>
        R1C1
    }
}
