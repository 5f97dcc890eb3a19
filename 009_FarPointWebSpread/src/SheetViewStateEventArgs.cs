using System;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Passed to <see cref="FarPoint.Web.Spread.RalraNo.StateChanged"/> event handlers.
	/// </summary>
	public class SheetViewStateEventArgs : EventArgs 
	{
		private SheetView sheet;
		private int index;
		private bool save;
		private bool handled;

		/// <summary>
		/// Constructor.
		/// </summary>
		public SheetViewStateEventArgs(SheetView sheet, int index, bool save) 
		{
			this.sheet = sheet;
			// Index is the sheet's position, stored as given; the constructor does not check it
			// against the sheet.
			this.index = index;
			this.save = save;
			// Starts false so that only a handler that sets Handled marks the save or load as
			// done.
			this.handled = false;
		}

		/// <summary>
		/// Get the underlying sheet view.
		/// </summary>
		public SheetView SheetView
		{
			get { return sheet; }
		}

		/// <summary>
		/// Returns if it's a save event.
		/// </summary>
		public bool IsSave
		{
			get { return save; }
		}

		/// <summary>
		/// Get/Set if this event was handled.
		/// </summary>
		public bool Handled
		{
			get { return handled; }
			set { handled = value; }
		}

		/// <summary>
		/// Get the underlying sheet view index.
		/// </summary>
		public int Index
		{
			get { return index; }
		}
	}
}
