using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The row and column range groups (outline) of a sheet: groups of indexes that can be
    /// collapsed and expanded, nested in levels.
    /// </summary>
    public interface IRangeGroupModel
    {
        /// <summary>
        /// Occurs when the groups or their states change.
        /// </summary>
        event RangeGroupModelEventHandler Changed;

        /// <summary>
        /// Groups count indexes from startIndex.
        /// </summary>
        void AddGroup(int startIndex, int count, bool isRowGroup);

        /// <summary>
        /// Ungroups count indexes from startIndex.
        /// </summary>
        void RemoveGroup(int startIndex, int count, bool isRowGroup);

        /// <summary>
        /// Removes all the row or column groups.
        /// </summary>
        void ClearRangeGroup(bool isRowGroup);

        /// <summary>
        /// Tells whether the index is hidden by a collapsed group.
        /// </summary>
        bool IsCollapsed(int index, bool isRowGroup);

        /// <summary>
        /// Expands or collapses the index.
        /// </summary>
        void Expands(int index, bool isRowGroup, bool expand);

        /// <summary>
        /// Expands or collapses count indexes from startIndex.
        /// </summary>
        void Expands(int startIndex, int count, bool isRowGroup, bool expand);

        /// <summary>
        /// Expands or collapses the group of the level that ends at endIndex.
        /// </summary>
        void ExpandGroup(int level, int endIndex, bool isRowGroup, bool expand);

        /// <summary>
        /// Gets a copy of the groups over count indexes from startIndex, for pasting elsewhere.
        /// </summary>
        RangeGroupInfo GetCopy(int startIndex, int copyCount, bool isRowGroup);

        /// <summary>
        /// Puts copied groups at pasteIndex.
        /// </summary>
        void PasteGroup(RangeGroupInfo group, int pasteIndex, bool isRowGroup);

        /// <summary>
        /// Adjusts the groups for indexes inserted at startIndex.
        /// </summary>
        void AddIndexes(int startIndex, int addCount, bool isRowGroup);

        /// <summary>
        /// Adjusts the groups for indexes removed at startIndex.
        /// </summary>
        void RemoveIndexes(int startIndex, int removeCount, bool isRowGroup);

        /// <summary>
        /// Moves the groups of moveCount indexes from fromIndex to toIndex.
        /// </summary>
        void Move(int fromIndex, int toIndex, int moveCount, bool isRowGroup);

        /// <summary>
        /// Gets the groups of the level (1 is the outermost).
        /// </summary>
        RangeGroupInfo[] GetRangeGroupInfo(int level, bool isRowGroup);

        /// <summary>
        /// Gets the number of group levels.
        /// </summary>
        int GetGroupLevels(bool isRowGroup);

        /// <summary>
        /// Finds the group of the level that ends at end.
        /// </summary>
        RangeGroupInfo FindGroup(int level, int end, bool isRowGroup);

        /// <summary>
        /// Gets the outline level of the index (0: in no group).
        /// </summary>
        byte GetOutLineLevel(bool isRowGroup, int index);
    }
}
