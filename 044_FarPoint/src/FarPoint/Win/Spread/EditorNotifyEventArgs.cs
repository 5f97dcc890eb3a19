using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the EditorNotify event arguments.	 
	/// </summary>
	public class EditorNotifyEventArgs : EventArgs
	{
		// Fields
		private SpreadView spreadView;
	    /// <summary>
	    /// This is a reference to the live editing control. A handler can work with it directly.
	    /// </summary>
	    private Control editingControl;
		/// <summary>
		/// Row and column are fixed at construction, and this class has no setters.
		/// </summary>
		private int row;
		private int column;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.EditorNotifyEventArgs"/> class using the
		/// specified <see cref="FarPoint.Win.Spread.SpreadView"/>, the editing cell control, row and column indexes.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="editingControl">A <see cref="System.Windows.Forms.Control"/>.</param>
		/// <param name="row">The row of the editing cell.</param>
		/// <param name="column">The column of the editing cell.</param>
		public EditorNotifyEventArgs(SpreadView view, Control editingControl, int row, int column)
		{
			// A null control is accepted and stored as given.
			this.spreadView = view;
            this.editingControl = editingControl;
			this.row = row;
			this.column = column;
		}
		
		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the EditorNotify event.
		/// </summary>
		public SpreadView View
		{
			get{return spreadView;}

		}

		/// <summary>
		/// Gets a <see cref="System.Windows.Forms.Control"/>.
		/// </summary>
		public Control EditingControl
		{
			// This returns the same control instance that was passed in.
			get{return editingControl;}

		}

		/// <summary>
		/// Gets the row of the editing cell.
		/// </summary>
		public int Row
		{
			get{return row;}
		}

		/// <summary>
		/// Gets the column of the editing cell.
		/// </summary>
		public int Column
		{
			// This is the column of the cell being edited.
			get{return column;}
		}
		
	}
}
