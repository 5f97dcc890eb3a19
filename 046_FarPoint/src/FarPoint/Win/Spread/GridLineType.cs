namespace FarPoint.Win.Spread
{
    /// <summary>
    /// How a grid line is drawn.
    /// </summary>
    public enum GridLineType
    {
        /// <summary>No line.</summary>
        None,
        /// <summary>A flat line in the line's color.</summary>
        Flat,
        /// <summary>A line that looks raised (highlight above, shadow below).</summary>
        Raised,
        /// <summary>A line that looks lowered (shadow above, highlight below).</summary>
        Lowered
    }
}
