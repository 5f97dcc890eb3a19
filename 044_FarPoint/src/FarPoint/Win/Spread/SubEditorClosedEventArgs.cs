using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the SubEditorClosed event arguments.
	/// </summary>
	public class SubEditorClosedEventArgs : EventArgs
	{
		// Fields
		private SpreadView _aView;
	    /// <summary>
	    /// This is the cell's main editor. The sub editor that just closed is held separately.
	    /// </summary>
	    private Control _aMainEditor;
	    /// <summary>
	    /// The closed sub editor, held by reference.
	    /// </summary>
	    private Control _aSubEditor;
		/// <summary>
		/// This is the cell's position, which is read-only.
		/// </summary>
		private int _aRow;
		private int _aCol;
		

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.SubEditorClosedEventArgs"/> class 
		/// using the specified <see cref="FarPoint.Win.Spread.SpreadView"/>, the editing cell control, a
		/// sub editor control, row and column indexes.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="editingControl">A <see cref="System.Windows.Forms.Control"/>.</param>
		/// <param name="subEditor">A <see cref="System.Windows.Forms.Control"/>.</param>
		/// <param name="row">The row of the editing cell.</param>
		/// <param name="column">The column of the editing cell.</param>
		public SubEditorClosedEventArgs(SpreadView view, Control editingControl, Control subEditor, int row, int column)
		{
            // Both controls are stored as given. Null is not rejected.
            _aView = view;
			this._aMainEditor = editingControl;
			this._aSubEditor = subEditor;
			this._aRow = row;
			this._aCol = column;
		}
		
		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the SubEditorClosed event.
		/// </summary>
		public SpreadView View
		{
			get{return _aView;}

		}

		/// <summary>
		/// Gets a <see cref="System.Windows.Forms.Control"/>.
		/// </summary>
		public Control EditingControl
		{
			get{return _aMainEditor;}

		}

		/// <summary>
		/// Gets a <see cref="System.Windows.Forms.Control"/>.
		/// </summary>
		public Control SubEditor
		{
			// This returns the sub editor passed to the constructor.
			get{return _aSubEditor;}
		}

		/// <summary>
		/// Gets the row of the editing cell.
		/// </summary>
		public int Row
		{
			// This is the row of the cell being edited.
			get{return _aRow;}

		}

		/// <summary>
		/// Gets the column of the editing cell.
		/// </summary>
		public int Column
		{
			get{return _aCol;}
		}
		
	}
}
