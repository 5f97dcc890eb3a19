using System;
using System.Collections;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a range group event.
    /// </summary>
    /// <seealso cref="RangeGroupModel.RangeGroupAdded"/>
    /// <seealso cref="RangeGroupModel.RangeGroupRemoved"/>
    /// <seealso cref="RangeGroupModel.RangeGroupStateChanging"/>
    /// <seealso cref="RangeGroupModel.RangeGroupStateChanged"/>
    /// <seealso cref="RangeGroupModel.RangeGroupVisibleChanged"/>
    public class RangeGroupModelEventArgs : EventArgs
    {
        private RangeGroupModelEventType _type;
        //index could be position index or child Index
        private int _startIndex = -1;
        //count could represent the children number or the number of groups affected depends on the event type
        private int _count = -1;
        /// <summary>
        /// Stays an empty list unless the group-expand constructor supplies one, so GroupsToExpand
        /// returns an empty array rather than failing.
        /// </summary>
        private ArrayList _groupsToExpand = new ArrayList();

        private bool _expand = true;
        internal bool isDirty;

        /// <summary>
        /// Null unless the group-expand constructor is used; that constructor also sets Count from
        /// its length.
        /// </summary>
        private int[] _changedIndexes;
        private bool _isRowGroup = true;

        /// <summary>
        /// Creates an instance of RangeGroupModelEventArgs.
        /// </summary>
        /// <param name="isRowGroup">Row group or column group.</param>
        /// <param name="type">Range group event type.</param>
        public RangeGroupModelEventArgs(bool isRowGroup, RangeGroupModelEventType type)
        {
            _type = type;
            _isRowGroup = isRowGroup;
        }

        /// <summary>
        /// Creates an instance of RangeGroupModelEventArgs.
        /// </summary>
        /// <param name="startIndex">Start index</param>
        /// <param name="count">Count</param>
        /// <param name="isRowGroup">Row group or column group.</param>
        /// <param name="type">Range group event type.</param>
        public RangeGroupModelEventArgs(int startIndex, int count, bool isRowGroup, RangeGroupModelEventType type)
            : this(isRowGroup, type)
        {
            _startIndex = startIndex;
            _count = count;
        }

        /// <summary>
        /// Creates an instance of RangeGroupModelEventArgs.
        /// </summary>
        /// <param name="groupsToExpand">List of groups to expand.</param>
        /// <param name="expand">Indicate if groups to expand or collapse.</param>
        /// <param name="isRowGroup">Row group or column group.</param>
        /// <param name="changedIndexes">List of indexes changed.</param>
        /// <param name="type">Range group event type.</param>
        public RangeGroupModelEventArgs(ArrayList groupsToExpand, bool expand, bool isRowGroup, int[] changedIndexes,
            RangeGroupModelEventType type) : this(isRowGroup, type)
        {
            _changedIndexes = changedIndexes;
            _groupsToExpand = groupsToExpand;
            _expand = expand;
            // Count here is the number of changed indexes, and a null changedIndexes array throws
            // at this line.
            _count = changedIndexes.Length;
        }

        /// <summary>
        /// Gets the count value.
        /// </summary>
        public int Count
        {
            get
            {
                return _count;
            }
        }
        /// <summary>
        /// Gets the start index value.
        /// </summary>
        public int StartIndex
        {
            get
            {
                return _startIndex;
            }
        }
        /// <summary>
        /// Gets if is row group or column group.
        /// </summary>
        public bool IsRowGroup
        {
            get
            {
                return _isRowGroup;
            }
        }
        /// <summary>
        /// Gets if to expand or collapse.
        /// </summary>
        public bool Expand
        {
            get
            {
                return _expand;
            }
        }
        /// <summary>
        /// Gets list of groups.
        /// </summary>
        public RangeGroupInfo[] GroupsToExpand
        {
            get
            {
                // Builds a new typed array on every read, and the cast throws if the list holds
                // anything other than RangeGroupInfo.
                return (RangeGroupInfo[])_groupsToExpand.ToArray(typeof(RangeGroupInfo));
            }
        }
        /// <summary>
        /// Gets event type.
        /// </summary>
        public RangeGroupModelEventType Type
        {
            get
            {
                return _type;
            }
        }
        /// <summary>
        /// Gets changed indexes.
        /// </summary>
        public int[] ChangedIndexes
        {
            get
            {
                return _changedIndexes;
            }
        }
    }
}

/// <summary>
/// Represents a range move event.
/// </summary>
internal class RangeMoveEventArgs : FarPoint.Win.Spread.RangeGroupModelEventArgs
{
    /// <summary>
    /// Stays -1 if never set; the constructor always assigns it from oldIndex.
    /// </summary>
    private int _oldIndex = -1;

    /// <summary>
    /// Creates an instance of RangeMoveEventArgs.
    /// </summary>
    /// <param name="newIndex">Index</param>
    /// <param name="oldIndex">Index</param>
    /// <param name="count">Count</param>
    /// <param name="newRowGroup">Row group or column group.</param>
    public RangeMoveEventArgs(int newIndex, int oldIndex, int count, bool newRowGroup)
        : base(newIndex, count, newRowGroup, FarPoint.Win.Spread.RangeGroupModelEventType.Move)
    {
        _oldIndex = oldIndex;
    }

    /// <summary>
    /// Gets old index.
    /// </summary>
    public int TargetIndex 
    { 
        get
        {
            return _oldIndex; 
        }
    }
}
