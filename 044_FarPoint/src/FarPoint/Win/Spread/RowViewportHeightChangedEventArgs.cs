using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Provides data for the RowViewportHeightChanged event.
	/// </summary>
	public class RowViewportHeightChangedEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
		/// <summary>
		/// This is the index of the vertical viewport that was resized. It is not checked against
		/// the number of viewports.
		/// </summary>
		private int viewportIndex;
		/// <summary>
		/// This is the new height after resizing. Handlers cannot change it.
		/// </summary>
		private int viewportHeight;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.RowViewportHeightChangedEventArgs"/> using the specified
		/// <see cref="FarPoint.Win.Spread.SpreadView"/>, index of the vertical viewport, and new height of the viewport.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
        /// <param name="viewportIndex">The index of the vertical viewport being resized.</param>
        /// <param name="viewportHeight"> The new height of the vertical viewport.</param>
		public RowViewportHeightChangedEventArgs(SpreadView view, int viewportIndex, int viewportHeight)
		{
			// All three values are fixed at construction, and this class has no setters.
			this.spreadView = view;
			this.viewportIndex = viewportIndex;
			this.viewportHeight = viewportHeight;
		}

		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the RowViewportHeightChanged event.
		/// </summary>
		public SpreadView View
		{
			get{return spreadView;}
		}

		/// <summary>
		/// Gets the index of the vertical viewport being resized.
		/// </summary>
		public int ViewportIndex
		{
			get{return viewportIndex;}
		}

		/// <summary>
		/// Gets the new height of the vertical viewport.
		/// </summary>
		public int ViewportHeight
		{
			// The value is not checked, so zero or negative heights pass through.
			get{return viewportHeight;}
		}
	}
}
