namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Where a cell or column is brought into view horizontally.
    /// </summary>
    public enum HorizontalPosition
    {
        /// <summary>At the left edge of the viewport.</summary>
        Left,
        /// <summary>In the middle of the viewport.</summary>
        Center,
        /// <summary>At the right edge of the viewport.</summary>
        Right,
        /// <summary>At the nearest edge, scrolling as little as needed.</summary>
        Nearest
    }
}
