using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Provides data for the SheetDragMoved event.
	/// </summary>
	public class SheetDragMovedEventArgs : EventArgs
	{
		// Fields
		private int oldIndex;
		/// <summary>
		/// Both indices are fixed when the object is built. Handlers can only read them.
		/// </summary>
		private int newIndex;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.SheetDragMovedEventArgs"/> 
		/// class using the specified former and current sheet indices.
		/// </summary>
		/// <param name="oldSheetIndex">The former index of the sheet.</param> 
		/// <param name="newSheetIndex">The current index of the sheet.</param> 
		public SheetDragMovedEventArgs(int oldSheetIndex, int newSheetIndex)
		{
			// The two indices are not compared. Equal values are stored as given.
			this.oldIndex = oldSheetIndex;
			this.newIndex = newSheetIndex;
		}

 
		/// <summary>Gets the former index of the sheet.</summary>
		/// <value>The prior index.</value>
		public int OldSheetIndex
		{
			// This is the sheet's index before the move.
			get{return oldIndex;}
		}

		/// <summary>Gets the current index of the sheet.</summary>
		/// <value>The new index.</value>
		public int NewSheetIndex
		{
			// This is the sheet's index after the move.
			get{return newIndex;}
		}
	}
}
