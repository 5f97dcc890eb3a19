using System;
using System.Collections.Generic;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A conditional formatting model that tells a filter by color or icon which rows of a column
    /// its conditional formattings cover.
    /// </summary>
    internal interface IOptimizedFilterConditionalFormattingModel1
    {
        /// <summary>
        /// Gets the sorted rows of the column, from firstRow to lastRow, that lie in the ranges of
        /// its conditional formattings (null: none).
        /// </summary>
        List<int> FindIntersection(int column, int firstRow, int lastRow);
    }
}
