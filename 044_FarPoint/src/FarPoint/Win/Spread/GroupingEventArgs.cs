using System;
using System.Collections;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the RangeGroupingSorting event arguments.
	/// </summary>
	public class GroupingEventArgs : EventArgs
	{
		// Fields
		private IComparer groupComparer;
		/// <summary>
		/// The array is stored by reference, not copied. Changes a handler makes to its elements
		/// show up in the caller's array.
		/// </summary>
		private SortInfo[] sortInf;
		private bool cancel;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.GroupingEventArgs"/> class using 
		/// the specified sort information.
		/// </summary>
		/// <param name="info">An array of <see cref="FarPoint.Win.Spread.SortInfo"/> objects that specify how to sort the table.</param>
		public GroupingEventArgs(SortInfo[] info)
		{
			// The comparer is not set here, so GroupComparer starts out null until a handler
			// assigns one.
			this.sortInf = info;
		}

		/// <summary>
		/// Gets a value that specifies how to sort the table.
		/// </summary>
		public SortInfo[] SortInfo
		{
			get{return sortInf;}
		}

		/// <summary>
		/// Gets or sets a value that specifies how to the groups are placed in order.
		/// </summary>
		public IComparer GroupComparer
		{
			get{return groupComparer;}
			// A null comparer is accepted. What null means is left to the code that raises the
			// event.
			set{groupComparer=value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the event should be cancelled. Default is false.
		/// </summary>
		public bool Cancel
		{
			// This starts as false and is only changed by a handler.
			get{return cancel;}
			set{cancel=value;}
		}
	}
}
