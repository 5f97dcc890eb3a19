using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the LeaveCell event arguments.
	/// </summary>
	public class LeaveCellEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
		/// <summary>
		/// These are the indices of the cell being left. They are read-only.
		/// </summary>
		private int row;
		private int column;
		/// <summary>
		/// The initializer is overwritten by the constructor, so the -1 default never reaches a
		/// handler.
		/// </summary>
		private int newRow = -1;
		private int newColumn = -1;
		/// <summary>
		/// This is never set in the constructor, so it starts as false.
		/// </summary>
		private bool cancel;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.LeaveCellEventArgs"/> class using the
		/// specified <see cref="FarPoint.Win.Spread.SpreadView"/>, row, column, a new row and a new column.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="row">The index of the row that raised this event.</param>
		/// <param name="column">The index of the column that raised this event.</param>
		/// <param name="newRow">The index of the new row that was switched to.</param>
		/// <param name="newColumn">The index of the new column that was switched to.</param>
		public LeaveCellEventArgs(SpreadView view, int row, int column, int newRow, int newColumn)
		{
			// The new row and column are not range-checked here.
			this.spreadView = view;
			this.row = row;
			this.column = column;
			this.newRow = newRow;
			this.newColumn = newColumn;
		}

		/// <summary>
		/// Gets the index of the column that raised the event.
		/// </summary>
		public int Column
		{
			get {return column;}
		}

		/// <summary>
		/// Gets the index of the row that raised the event.
		/// </summary>
		public int Row
		{
			get {return row;}
		}

		/// <summary>
		/// Gets or sets a new column that the LeaveCell event should switch to.
		/// </summary>
		public int NewColumn
		{
			get {return newColumn;}
			// A handler can redirect the move to another cell. The value is not validated here.
			set {newColumn = value;}
		}

		/// <summary>
		/// Gets or sets a new row that the LeaveCell event should switch to.
		/// </summary>
		public int NewRow
		{
			get {return newRow;}
			// The target row can be changed together with or apart from NewColumn.
			set {newRow = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the event should be cancelled. Default is false.
		/// </summary>
		public bool Cancel
		{
			get{return cancel;}
			// A handler sets this to true to keep the current cell.
			set{cancel = value;}
		}
	}
}
