using System.ComponentModel;


namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the RowExpansionAnimation event arguments.
	/// </summary>
	public class ExpandEventArgs : CancelEventArgs
	{
		// Fields
		private SpreadView spreadView;
		/// <summary>
		/// This is the expand state given to the constructor. It is read-only, so a handler can
		/// only cancel through the inherited Cancel.
		/// </summary>
		private bool isExpanded;
		/// <summary>
		/// The row index is not range-checked.
		/// </summary>
		private int row;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.ExpandEventArgs"/> class using the
		/// specified <see cref="FarPoint.Win.Spread.SpreadView"/>, a value indicating whether the row
		/// is expanded, and the row.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="expand">A value indicating whether to show the row is expanded.</param>
		/// <param name="row">The index of the row.</param>
		public ExpandEventArgs(SpreadView view, bool expand, int row)
		{
			// The class inherits Cancel from CancelEventArgs, so it has no cancel field of its
			// own.
			this.spreadView = view;
			this.isExpanded = expand;
			this.row = row;
			// This explicit assignment matches the CancelEventArgs default of false.
			Cancel = false;
		}

		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the RowExpansionAnimation event.
		/// </summary>
		public SpreadView View
		{
			get{return spreadView;}
		}

		/// <summary>
		/// Gets whether to show the row is expanded.
		/// </summary>
		public bool Expand
		{
			// True means the row is shown expanded.
			get{return isExpanded;}
		}

		/// <summary>
		/// Gets the index of the row.
		/// </summary>
		public int Row
		{
			get{return row;}
		}
	}
}
