using System;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the SelectionChanged event arguments.
	/// </summary>
	public class SelectionChangedEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
		/// <summary>
		/// This holds the range given by the caller. Whether the CellRange object can be changed
		/// depends on that type, not on this class.
		/// </summary>
		private CellRange cellRange;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.SelectionChangedEventArgs"/> class using the
		/// specified <see cref="FarPoint.Win.Spread.SpreadView"/> and cell range.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="cellRange"><see cref="FarPoint.Win.Spread.Model.CellRange"/> that defines a range of cells.</param>
		public SelectionChangedEventArgs(SpreadView view, CellRange cellRange)
		{
			// A null range is stored as given.
			this.spreadView = view;
			this.cellRange = cellRange;
		}
		
		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the SelectionChanged event.
		/// </summary>
		public SpreadView View
		{
			get 
			{
				return spreadView;
			}
		}

		/// <summary>
		/// Gets <see cref="FarPoint.Win.Spread.Model.CellRange"/> that defines a range of cells.
		/// </summary>
		public CellRange Range
		{
			// This returns the range object as given, with no copy made.
			get {return cellRange;}
		}
	}
}
