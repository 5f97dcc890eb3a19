using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the SheetTabClick event argument.
	/// </summary>
	public class SheetTabClickEventArgs : EventArgs
	{
		// Fields
		private int sheetTabIndex;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.SheetTabClickEventArgs"/> 
		/// using the index of the clicked sheet tab.
		/// </summary>
		/// <param name="sheetTabIndex">The index of the sheet tab.</param>
		public SheetTabClickEventArgs(int sheetTabIndex)
		{
			// This index is stored without a range check and cannot be changed later.
			this.sheetTabIndex = sheetTabIndex;
		}

		/// <summary>
		/// Gets the index of the clicked sheet's sheet tab.
		/// </summary>
		public int SheetTabIndex
		{
			// This is the tab index as passed in. Nothing here converts it to a sheet index.
			get{return sheetTabIndex;}
		}
	}
}
