using System;
using System.Collections;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the ColumnWidthChanged event arguments. <see cref="FarPoint.Win.Spread.SpreadView.ColumnWidthChanged"/>
	/// </summary>
	public class ColumnWidthChangedEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
		/// <summary>
		/// This is the list of columns that already changed. It is held by reference, so changes
		/// through it affect the caller.
		/// </summary>
		private ArrayList columnList;
		/// <summary>
		/// Unlike the changing event, there is no width or cancel flag here. The change has already
		/// happened.
		/// </summary>
		private bool header;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.ColumnWidthChangedEventArgs"/> class
		/// using the <see cref="FarPoint.Win.Spread.SpreadView"/>, the list of column indexes for each of the columns 
		/// that had a width change and a value indicating whether the column header was the area that changed.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="columnList">The array list of columns that had the width changed.</param>
		/// <param name="header">A value indicating whether the width of the column header had changed.</param>
		public ColumnWidthChangedEventArgs(SpreadView view, ArrayList columnList, bool header)
		{
			this.spreadView = view;
			// A null list is stored as given.
			this.columnList = columnList;
			this.header = header;
		}

		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the ColumnWidthChanged event.
		/// </summary>
		public SpreadView View
		{
			get
			{
				return spreadView;
			}
		}

		/// <summary>
		/// Gets an array list of columns that had the width change.
		/// </summary>
		public ArrayList ColumnList
		{
			get
			{
				// This returns the same list instance every time.
				return columnList;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the width of the column header changed.
		/// </summary>
		public bool Header
		{
			get 
			{
				return header;
			}
		}
	}
}
