using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the bounds of a change in row height.
	/// </summary>
	public class RowHeightChangeExtents
	{
		/// <summary>
		/// A holder for two fixed row indices. Nothing enforces that firstRow is no greater than
		/// lastRow.
		/// </summary>
		private int firstRow;
		private int lastRow;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.RowHeightChangeExtents"/> 
		/// class using the specified first and last row indices of the row height change.
		/// </summary>
		/// <param name="firstRow">Index of the first row whose height changed.</param>
		/// <param name="lastRow">Index of the last row whose height changed.</param>
		public RowHeightChangeExtents(int firstRow, int lastRow)
		{
			// The indices are stored as given. When the rows come in reverse order, FirstRow can
			// be larger than LastRow.
			this.firstRow = firstRow;
			this.lastRow = lastRow;
		}

		/// <summary>
		/// Gets the first row in the contiguous block of rows whose height changed. 
		/// </summary>
		public int FirstRow
		{
			// When a single row changed, FirstRow equals LastRow.
			get {return firstRow;}
		}

		/// <summary>
		/// Gets the last row in the contiguous block of rows whose height changed. 
		/// </summary>
		public int LastRow
		{
			get {return lastRow;}
		}
	}
}
