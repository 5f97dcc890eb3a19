using System;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// How a chart or sparkline shows empty cells of its data.
    /// </summary>
    public enum EmptyValueStyle
    {
        /// <summary>A gap in the line.</summary>
        Gaps,
        /// <summary>A zero value.</summary>
        Zero,
        /// <summary>A line connecting the points around the empty cells.</summary>
        Connect
    }
}
