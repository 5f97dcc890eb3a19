namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Specifies in which direction the values of a chart data field run through its cells.
    /// </summary>
    public enum DataOrientation
    {
        /// <summary>Along a row, from left to right.</summary>
        Horizontal,
        /// <summary>Down a column, from top to bottom.</summary>
        Vertical
    }
}
