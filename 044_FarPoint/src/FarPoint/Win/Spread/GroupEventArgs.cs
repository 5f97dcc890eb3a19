using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides data for the <see cref="RalraNo.RangeGroupStateChanged"/> event of a <seealso cref="RalraNo"/>
    /// </summary>
    public class RangeGroupStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// View, group info and direction are fixed at construction. Unlike
        /// RangeGroupStateChangingEventArgs, there is no cancel.
        /// </summary>
        SpreadView _view;
        RangeGroupInfo _rowGroupInfo;

        /// <summary>
        /// Gets the spread view.
        /// </summary>
        public SpreadView View
        {
            get { return _view; }
        }

        /// <summary>
        /// Gets whether the range group is for rows or columns.
        /// </summary>
        public bool IsRowGroup
        {
            get { return _isRowGroup; }
        }

        /// <summary>
        /// Gets the Group info.
        /// </summary>
        public RangeGroupInfo RangeGroupInfo
        {
            get { return _rowGroupInfo; }
        }

        /// <summary>
        /// This true initializer never survives, because the only constructor overwrites it with
        /// isRowGroup.
        /// </summary>
        bool _isRowGroup = true;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="RangeGroupStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="view">SpreadView.</param>
        /// <param name="rangeGroupInfo">RangeGroupInfo.</param>
        /// <param name="isRowGroup">A value indicating whether the range group is for rows.</param>
        public RangeGroupStateChangedEventArgs(SpreadView view, RangeGroupInfo rangeGroupInfo, bool isRowGroup)
        {
            _view = view;
            this._rowGroupInfo = rangeGroupInfo;
            this._isRowGroup = isRowGroup;
        }

    }



    /// <summary>
    /// Provides data for the <see cref="RalraNo.RangeGroupStateChanging"/> event of a <seealso cref="RalraNo"/>
    /// </summary>
    public class RangeGroupStateChangingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Cancel is inherited from CancelEventArgs and starts false.
        /// </summary>
        SpreadView _view;
        RangeGroupInfo _rowGroupInfo;

        /// <summary>
        /// Gets the spread view.
        /// </summary>
        public SpreadView View
        {
            get { return _view; }
        }

        /// <summary>
        /// Gets whether the range group is for rows or columns.
        /// </summary>
        public bool IsRowGroup
        {
            get { return _isRowGroup; }
        }

        /// <summary>
        /// Gets the Group info. You can change the <see cref="RangeGroupInfo.CollapsedEntries"/> to specify the expanded/collapsed state of group entries.
        /// </summary>
        public RangeGroupInfo RangeGroupInfo
        {
            // Returns the same RangeGroupInfo object passed to the constructor, so changes a
            // handler makes to it are seen by whoever holds that reference.
            get { return _rowGroupInfo; }
        }

        bool _isRowGroup = true;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="RangeGroupStateChangingEventArgs"/> class.
        /// </summary>
        /// <param name="view">SpreadView.</param>
        /// <param name="rangeGroupInfo">RangeGroupInfo.</param>
        /// <param name="isRowGroup">A value indicating whether the range group is for row.</param>
        public RangeGroupStateChangingEventArgs(SpreadView view, RangeGroupInfo rangeGroupInfo, bool isRowGroup)
        {
            _view = view;
            this._rowGroupInfo = rangeGroupInfo;
            this._isRowGroup = isRowGroup;
        }

    }




}
