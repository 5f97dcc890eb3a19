using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the SheetTabDoubleClick event argument.
	/// </summary>
	public class SheetTabDoubleClickEventArgs : EventArgs
	{
		// Fields
		private int sheetTabIndex;
		/// <summary>
		/// The constructor sets this explicitly to false.
		/// </summary>
		private bool cancel;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.SheetTabDoubleClickEventArgs"/> 
		/// using the index of the clicked sheet tab.
		/// </summary>
		/// <param name="sheetTabIndex">The index of the sheet tab.</param>
		public SheetTabDoubleClickEventArgs(int sheetTabIndex)
		{
			// The tab index is read-only. Only Cancel can be changed by a handler.
			this.sheetTabIndex = sheetTabIndex;
			this.cancel = false;
		}

		/// <summary>
		/// Gets the index of the clicked sheet's sheet tab.
		/// </summary>
		public int SheetTabIndex
		{
			get{return sheetTabIndex;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the event should be cancelled. Default is false.
		/// </summary>
		public bool Cancel
		{
			get{return cancel;}
			// Handlers set this to true to veto the double-click action.
			set{cancel = value;}
		}
	}
}
