using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Which items the filter list of a column offers and how its values are sorted; the values combine.
    /// </summary>
    [Flags]
    public enum FilterListBehavior
    {
        /// <summary>Values sorted as text, no extra items.</summary>
        SortAlphabetically = 0,
        /// <summary>The default (all) item.</summary>
        DefaultFilter = 1,
        /// <summary>The blanks item.</summary>
        Blank = 2,
        /// <summary>The non-blanks item.</summary>
        NonBlank = 4,
        /// <summary>Values sorted by how often they occur, most first.</summary>
        SortByMostOccurrences = 8,
        /// <summary>Values sorted by how often they occur, least first.</summary>
        SortByLeastOccurrences = 16,
        /// <summary>Values in row order.</summary>
        SortNoSort = 32,
        /// <summary>Values sorted as numbers.</summary>
        SortNumerically = 64,
        /// <summary>Only the items given by the user (table views).</summary>
        Custom = 128,
        /// <summary>The default, blanks and non-blanks items, values sorted as text.</summary>
        Default = DefaultFilter | Blank | NonBlank
    }
}
