using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the ActiveSheetChanging event arguments.
	/// </summary>
	public class ActiveSheetChangingEventArgs : EventArgs
	{
		// Fields
		private int newActiveSheet;
		/// <summary>
		/// This starts as false because the constructor does not set it.
		/// </summary>
		private bool cancel;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.ActiveSheetChangingEventArgs"/>
		/// using the specified new sheet index and a value indicating whether the event should 
		/// be cancelled. Default is false.
		/// </summary>
		/// <param name="newActiveSheetIndex">The index of the new active sheet.</param> 
		public ActiveSheetChangingEventArgs(int newActiveSheetIndex)
		{
			// The index is not range-checked here. A handler can also overwrite it.
			this.newActiveSheet = newActiveSheetIndex;
		}

		/// <summary>
		/// Gets or sets the index of the new active sheet.
		/// </summary>
		public int ActivatedSheetIndex
		{
			get{return this.newActiveSheet;}
			// A handler can redirect the switch to another sheet. The new index is not checked
			// against the number of sheets.
			set{this.newActiveSheet = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the event should be cancelled. Default is false.
		/// </summary>
		public bool Cancel
		{
			get{return this.cancel;}
			// The raiser reads this after the handlers return.
			set{this.cancel = value;}
		}
	}
}
