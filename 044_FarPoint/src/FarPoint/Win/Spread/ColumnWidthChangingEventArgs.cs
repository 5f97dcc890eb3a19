using System;
using System.Collections;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the ColumnWidthChanging event arguments.<see cref="FarPoint.Win.Spread.SpreadView.ColumnWidthChanging"/>
	/// </summary>
	public class ColumnWidthChangingEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
		/// <summary>
		/// The list is held by reference. A handler that adds or removes items changes the caller's
		/// list.
		/// </summary>
		private ArrayList columnList;
		/// <summary>
		/// This starts as false because it is not assigned in the constructor.
		/// </summary>
		private bool cancel;
		private bool colHeader;
		/// <summary>
		/// Width is read-only. A handler can veto the change but cannot choose a different width.
		/// </summary>
		private int width;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.ColumnWidthChangingEventArgs"/> class 
		///	using the <see cref="FarPoint.Win.Spread.SpreadView"/>, list of columns, the column width, and whether 
		/// it is a column header.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="columnList">The list of columns that will have the width changed.</param>
		/// <param name="width">The new width of the columns.</param>
		/// <param name="header">A value indicating whether the width of the column header is being changed.</param>
		public ColumnWidthChangingEventArgs(SpreadView view, ArrayList columnList, int width, bool header)
		{
			this.spreadView = view;
			// A null list is stored as given, so a handler must check for null before iterating.
			this.columnList = columnList;
			// The width is not checked. Zero or negative values pass through unchanged.
			this.width = width;
			this.colHeader = header;
		}

		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the ColumnWidthChanging event.
		/// </summary>
		public SpreadView View
		{
			get
			{
				return spreadView;
			}
		}

		/// <summary>
		/// Gets the list of columns that will have the width changed.
		/// </summary>
		public ArrayList ColumnList
		{
			get
			{
				// This returns the same list instance each time.
				return columnList;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the width of the column header is changing.
		/// </summary>
		public bool Header
		{
			get 
			{
				return colHeader;
			}
		}

		/// <summary>
		/// Gets the new width of the columns.
		/// </summary>
		public int Width
		{
			get
			{
				return width;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the event should be cancelled. Default is false.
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
