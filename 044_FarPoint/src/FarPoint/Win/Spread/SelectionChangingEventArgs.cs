using System;
using FarPoint.Win.Spread.Model;


namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the SelectionChanging event arguments.
	/// </summary>
	public class SelectionChangingEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
		/// <summary>
		/// This is the proposed selection range. A handler can read it but cannot replace it.
		/// </summary>
		private CellRange cellRange;
		/// <summary>
		/// This is the current row passed in by the caller. It is kept separate from the range.
		/// </summary>
		private int currentRow;
		private int currentColumn;
		/// <summary>
		/// The constructor sets this explicitly to false.
		/// </summary>
		private bool cancel;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.SelectionChangingEventArgs"/> class using the
		/// specified <see cref="FarPoint.Win.Spread.SpreadView"/>, cell range, previous row, previous column,
		/// and a value indicating whether the event should be cancelled.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="cellRange"><see cref="FarPoint.Win.Spread.Model.CellRange"/> that defines a range of cells.</param>
		/// <param name="currentRow">The index of the current row.</param>
		/// <param name="currentColumn">The index of the current column.</param>
		public SelectionChangingEventArgs(SpreadView view, CellRange cellRange, int currentRow, int currentColumn)
		{
			this.spreadView = view;
			// The range and current cell are not checked against each other.
			this.cellRange = cellRange;
			this.currentRow = currentRow;
			this.currentColumn = currentColumn;

			// default to no cancellation
			this.cancel = false;
		}

		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the SelectionChanging event.
		/// </summary>
		public SpreadView View
		{
			get {return spreadView;}
		}

		/// <summary>
		/// Gets <see cref="FarPoint.Win.Spread.Model.CellRange"/> that defines a range of cells.
		/// </summary>
		public CellRange Range
		{
			get{return cellRange;}
		}

		/// <summary>
		/// Gets the index of the current row.
		/// </summary>
		public int CurrentRow
		{
			get {return currentRow;}
		}

		/// <summary>
		/// Gets the index of the current column.
		/// </summary>
		public int CurrentColumn
		{
			get {return currentColumn;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the event should be cancelled. Default is false.
		/// </summary>
		public bool Cancel
		{
			get{return cancel;}
			// A handler sets this to true to veto the selection change.
			set{cancel = value;}
		}
	}
}
