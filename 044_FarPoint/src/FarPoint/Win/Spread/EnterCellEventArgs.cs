using System;
namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the EnterCell event arguments.
	/// </summary>
	public class EnterCellEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
		/// <summary>
		/// These are the indices of the cell being entered. They are read-only, and this event
		/// cannot be cancelled.
		/// </summary>
		private int row;
		private int column;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.EnterCellEventArgs"/> class
		/// using the specified <see cref="FarPoint.Win.Spread.SpreadView"/>, row and column.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="row">The index of the row that raised this event.</param>
		/// <param name="column">The index of the column that raised the this event.</param>
		public EnterCellEventArgs(SpreadView view, int row, int column)
		{
			// The arguments are stored as given.
			this.spreadView = view;
			this.row = row;
			this.column = column;
		}

		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the EnterCell event.
		/// </summary>
		public SpreadView View
		{
			get {return spreadView;}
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
			// This is the row of the entered cell.
			get {return row;}
		}
	}
}
