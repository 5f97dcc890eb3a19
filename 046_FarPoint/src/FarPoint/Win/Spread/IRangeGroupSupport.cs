using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// An object (the sheet) whose rows or columns can be grouped into outlines.
    /// </summary>
    public interface IRangeGroupSupport
    {
        /// <summary>
        /// Groups count rows or columns from startIndex.
        /// </summary>
        void AddRangeGroup(int startIndex, int count, bool isRowGroup);

        /// <summary>
        /// Ungroups count rows or columns from startIndex.
        /// </summary>
        void RemoveRangeGroup(int startIndex, int count, bool isRowGroup);

        /// <summary>
        /// Expands or collapses a group.
        /// </summary>
        void ExpandRangeGroup(RangeGroupInfo group, bool isRowGroup, bool expand);

        /// <summary>
        /// Gets the groups of the level.
        /// </summary>
        RangeGroupInfo[] GetRangeGroupInfo(int level, bool isRowGroup);

        /// <summary>
        /// Gets the number of group levels.
        /// </summary>
        int GetRangeGroupLevels(bool isRowGroup);
    }
}
