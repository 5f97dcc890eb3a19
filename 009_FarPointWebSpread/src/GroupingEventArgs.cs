using System;
using System.Collections;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Provides data for grouping.
	/// </summary>
	public class GroupingEventArgs : EventArgs
	{
        /// <summary>
        /// Left null unless a handler supplies a comparer for ordering groups.
        /// </summary>
        IComparer groupComparer;
        /// <summary>
        /// Sort information given at construction; handlers cannot replace it.
        /// </summary>
        SortInfo info;
        /// <summary>
        /// Starts false; a handler sets it to cancel the comparison.
        /// </summary>
        bool cancel;

        /// <summary>
        /// Initializes a new instance of the GroupingEventArgs class.
        /// </summary>
        /// <param name="info"></param>
        public GroupingEventArgs(SortInfo info)
		{
            this.info = info;
		}

        /// <summary>
        /// Get the sorting information.
        /// </summary>
        public SortInfo SortInfo
        {
            get
            {
                return info;
            }
        }

        /// <summary>
        /// Gets and sets the comparer for the comparison of two groups.
        /// </summary>
        public IComparer GroupComparer
        {
            get
            {
                return groupComparer;
            }
            set
            {
                groupComparer = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the comparison will be canceled.
        /// </summary>
        public bool Cancel
        {
            get
            {
                return cancel;
            }
            set
            {
                cancel = value;
            }
        }
	}
}
