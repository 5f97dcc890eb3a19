using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Provides data for the ColumnViewportWidthChanged event.
	/// </summary>
	public class ColumnViewportWidthChangedEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
		/// <summary>
		/// This is the index of the horizontal viewport that was resized. It is not range-checked.
		/// </summary>
		private int viewportIndex;
		/// <summary>
		/// This is the new width after resizing, and it is read-only.
		/// </summary>
		private int viewportWidth;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.ColumnViewportWidthChangedEventArgs"/> using the specified
		/// <see cref="FarPoint.Win.Spread.SpreadView"/>, index of the horizontal viewport, and new width of the viewport.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
        /// <param name="viewportIndex">The index of the horizontal viewport being resized.</param>
        /// <param name="viewportWidth"> The new width of the horizontal viewport.</param>
		public ColumnViewportWidthChangedEventArgs(SpreadView view, int viewportIndex, int viewportWidth)
		{
			// All values are fixed at construction. Handlers cannot change them.
			this.spreadView = view;
			this.viewportIndex = viewportIndex;
			this.viewportWidth = viewportWidth;
		}

		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the ColumnViewportWidthChanged event.
		/// </summary>
		public SpreadView View
		{
			get{return spreadView;}
		}

		/// <summary>
		/// Gets the index of the horizontal viewport being resized.
		/// </summary>
		public int ViewportIndex
		{
			get{return viewportIndex;}
		}

		/// <summary>
		/// Gets the new width of the horizontal viewport.
		/// </summary>
		public int ViewportWidth
		{
			// The value is not checked, so zero or negative widths pass through.
			get{return viewportWidth;}
		}
	}
}
