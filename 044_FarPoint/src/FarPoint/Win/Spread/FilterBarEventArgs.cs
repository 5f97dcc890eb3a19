using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the FilterButtonClicked event arguments.
	/// </summary>
	public class FilterBarEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
		/// <summary>
		/// The column, coordinates and button are fixed at construction. Only Cancel can be changed
		/// by a handler.
		/// </summary>
		private int column;
		/// <summary>
		/// This field is never set in the constructor, so it starts as the bool default of false.
		/// Handlers set it to true to cancel the action.
		/// </summary>
		private bool cancel;
		private int x;
		private int y;
		private MouseButtons buttons;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.FilterBarEventArgs"/> class using
		/// the specified <see cref="FarPoint.Win.Spread.SpreadView"/>, column index, x and y coordinates,
		/// and mouse buttons.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised this event.</param>
		/// <param name="column">The index of the column that raised this event.</param>
		/// <param name="x">The x-coordinate of the mouse when the event is raised.</param>
		/// <param name="y">The y-coordinate of the mouse when the event is raised.</param>
		/// <param name="button">A <see cref="System.Windows.Forms.MouseButtons"/> that indicates which mouse button was pressed.</param>
		public FilterBarEventArgs(SpreadView view, int column, int x, int y, MouseButtons button)
		{		
			// The view is stored as given. A null view is not rejected here.
			this.spreadView = view;
			this.column = column;			
			this.x = x;
			this.y = y;
			// The button value passes through unchanged. It can hold combined flags if the caller
			// passes them.
			this.buttons = button;
		}

		/// <summary>
		/// Gets <see cref="SpreadView"/> that raised the FilterButtonClicked event.
		/// </summary>
	    public SpreadView View
		{
			get { return spreadView; }
		}

		/// <summary>
		///  Gets the index of the column that raised this event.
		/// </summary>
		public int Column
		{
			get { return column; }
		}

		/// <summary>
		/// Gets the x-coordinate of the mouse when the event occurs.
		/// </summary>
		public int X
		{
			get { return x; }
		}

		/// <summary>
		/// Gets the y-coordinate of the mouse when the event occurs.
		/// </summary>
		public int Y
		{
			get { return y; }
		}

		/// <summary>
		/// Gets which mouse button was pressed.
		/// </summary>
		public MouseButtons Button
		{
			get { return buttons; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the event should be cancelled. Default is false.
		/// </summary>
		public bool Cancel 
		{
			// The raiser reads this after the handlers return. The last handler to set it wins.
			get { return cancel; }
			set { cancel = value; }
		}
	}
}
