using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the bounds of a change in column width.
	/// </summary>
	public class ColumnWidthChangeExtents
	{
		/// <summary>
		/// A holder for two fixed column indices. Their order is not enforced.
		/// </summary>
		private int firstColumn;
		private int lastColumn;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.ColumnWidthChangeExtents"/> 
		/// class using the specified first and last column indices of the column width change.
		/// </summary>
		/// <param name="firstColumn">Index of the first column whose width changed.</param>
		/// <param name="lastColumn">Index of the last column whose width changed.</param>
		public ColumnWidthChangeExtents(int firstColumn, int lastColumn)
		{
			// The indices are stored as given. If a caller swaps them, FirstColumn will be larger
			// than LastColumn.
			this.firstColumn = firstColumn;
			this.lastColumn = lastColumn;
		}

		/// <summary>
		/// Gets the first column in the contiguous block of columns whose width changed. 
		/// </summary>
		public int FirstColumn
		{
			// When a single column changed, this equals LastColumn.
			get {return firstColumn;}
		}

		/// <summary>
		/// Gets the last column in the contiguous block of columns whose width changed. 
		/// </summary>
		public int LastColumn
		{
			// This is the inclusive end of the column block.
			get {return lastColumn;}
		}
	}
}
