using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Provides data for the DragSheetOver event.
	/// </summary>
	public class SheetDragMovingEventArgs : EventArgs
	{
		// Fields
		private int sheetIndex;
		/// <summary>
		/// Cancel and Restrict are separate flags. Both start as false and only handlers change
		/// them.
		/// </summary>
		private bool cancel;
		/// <summary>
		/// This is a read-only snapshot of the drop target at the moment the event is raised.
		/// </summary>
		private int toSheetIndex;
		private bool restrict;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.SheetDragMovingEventArgs"/> 
		/// using the specified sheet index and move-to sheet index.
		/// </summary>
		/// <param name="sheetIndex">The index of the sheet receiving the event as it is dragged.</param>
		/// <param name="toSheetIndex">The index of the sheet where the current sheet is moved.</param>
		public SheetDragMovingEventArgs(int sheetIndex, int toSheetIndex)
		{
			// Neither index is checked. The same value can be passed for both, which would be a
			// move onto itself.
			this.sheetIndex = sheetIndex;
			this.toSheetIndex = toSheetIndex;
		}

		/// <summary>
		/// Gets the index of the sheet that received the DragSheetOver event.
		/// </summary>
		public int SheetIndex
		{
			get{return sheetIndex;}
		}

		/// <summary>
		/// Gets the index of the sheet where the current sheet will be moved if the mouse is released during this event.
		/// </summary>
		public int ToSheetIndex
		{
			get{return toSheetIndex;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the sheet is to be moved if the mouse is released during this event.  
		/// </summary>
		public bool Cancel
		{
			get{return cancel;}
			// This only affects a release that happens during this drag-over event.
			set{cancel = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the sheet's context menu and SheetDragDrop events will be blocked
		/// if the mouse is released during this event. Default is false.
		/// </summary>
		public bool Restrict
		{
			get{return restrict;}
			// This blocks the context menu and the drop events for the release. It does not change
			// Cancel.
			set{restrict = value;}
		}
  
	}
}
