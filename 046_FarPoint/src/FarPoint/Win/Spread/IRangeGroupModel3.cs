using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A range group model that gives its live groups and finds a group by an index in it.
    /// </summary>
    internal interface IRangeGroupModel3
    {
        /// <summary>
        /// Gets the groups of the level themselves (not copies).
        /// </summary>
        RangeGroupInfo[] GetRangeGroupDirectInfo(int level, bool isRowGroup);

        /// <summary>
        /// Finds the group of the level that contains the index.
        /// </summary>
        RangeGroupInfo FindGroupByIndex(int level, int index, bool isRowGroup);
    }
}
