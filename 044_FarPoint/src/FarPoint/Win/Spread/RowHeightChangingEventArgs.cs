using System;
using System.Collections;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the RowHeightChanging event arguments.
	/// </summary>
	public class RowHeightChangingEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
		/// <summary>
		/// The list is shared by reference with the caller. Changes made through RowList affect the
		/// caller's list.
		/// </summary>
		private ArrayList rowList;
		/// <summary>
		/// This is never set by either constructor, so it starts as false.
		/// </summary>
		private bool cancel;
		private bool rowHeader;
		/// <summary>
		/// The shorter constructor always sets Footer to false, so only the five-argument overload
		/// can mark a footer resize.
		/// </summary>
		private bool footer;
		/// <summary>
		/// Height is read-only, so a handler can cancel the change but cannot pick another height.
		/// </summary>
		private int height;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.RowHeightChangingEventArgs"/>
		/// class using the specified<see cref="FarPoint.Win.Spread.SpreadView"/>, list of rows to be changed,
		/// the new height, and whether the row header height is to be changed.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="rowList">The list of rows that will have the height changed.</param>
		/// <param name="height">The new height of the rows.</param>
		/// <param name="header">A value indicating whether the height of the row header is being changed.</param>
		public RowHeightChangingEventArgs(SpreadView view, ArrayList rowList, int height, bool header, bool footer )
		{
			// Nothing here stops Header and Footer from both being true.
			spreadView = view;
			this.rowList = rowList;
			// The height is not checked. Zero or negative values are kept as given.
			this.height = height;
			this.rowHeader = header;
			this.footer = footer;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.RowHeightChangingEventArgs"/>
		/// class using the specified<see cref="FarPoint.Win.Spread.SpreadView"/>, list of rows to be changed,
		/// the new height, and whether the row header height is to be changed.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="rowList">The list of rows that will have the height changed.</param>
		/// <param name="height">The new height of the rows.</param>
		/// <param name="header">A value indicating whether the height of the row header is being changed.</param>
		public RowHeightChangingEventArgs(SpreadView view, ArrayList rowList, int height, bool header)
            : this(view, rowList, height, header, false)
		{
		}

		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the RowHeightChanging event.
		/// </summary>
		public SpreadView View
		{
			get {return spreadView;}
		}

		/// <summary> 
		/// Gets the list of rows that will have the height changed.
		/// </summary>
		public ArrayList RowList
		{
			// This returns the stored list, or null if the caller passed null.
			get{return rowList;}
		}

		/// <summary>
		/// Gets a value indicating whether the height of the row header has been changed.
		/// </summary>
		public bool Header
		{
			get{return this.rowHeader;}
		}

		/// <summary>
		/// Gets a value indicating whether the height of the row footer has been changed.
		/// </summary>
		public bool Footer
		{
			// This is false unless the five-argument constructor was used with footer set to true.
			get { return footer; }
		}

		/// <summary>
		/// Gets the new height of the row.
		/// </summary>
		public int Height
		{
			get{return this.height;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the event should be cancelled. Default is false.
		/// </summary>
		public bool Cancel
		{
			// The raiser decides what cancelling means after the handlers have run.
			get{return cancel;}
			set{cancel=value;}
		}
	}
}
