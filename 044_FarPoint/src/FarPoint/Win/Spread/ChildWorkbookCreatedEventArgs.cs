using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the ChildWorkbookCreated event arguments.
	/// </summary>
	public class ChildWorkbookCreatedEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.ChildWorkbookCreatedEventArgs"/> class using
		/// the specified <see cref="FarPoint.Win.Spread.SpreadView"/>.
		/// </summary>
		/// <param name="spreadView">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		public ChildWorkbookCreatedEventArgs(SpreadView spreadView)
		{
			// The view is stored and exposed as Workbook rather than View. A null value is
			// accepted.
			this.spreadView = spreadView;

		}
		
		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/>.
		/// </summary>
		public SpreadView Workbook
		{
			// This is the view passed to the constructor, returned under a different property
			// name.
			get{return spreadView;}
		}
	}
}
