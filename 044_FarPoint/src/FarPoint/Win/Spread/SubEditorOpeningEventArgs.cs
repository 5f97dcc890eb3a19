using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the SubEditorOpening event arguments.
	/// </summary>
	public class SubEditorOpeningEventArgs : EventArgs
	{
		// Fields
		private SpreadView _aView;
	    /// <summary>
	    /// This is the main editor of the cell. It is held by reference.
	    /// </summary>
	    private Control _aMainEditor;
	    /// <summary>
	    /// This is the sub editor about to open. A handler can use it before it is shown.
	    /// </summary>
	    private Control _aSubEditor;
		private int _aRow;
		private int _aCol;
		/// <summary>
		/// The constructor sets this explicitly to false.
		/// </summary>
		private bool _aCancel;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.SubEditorOpeningEventArgs"/> class 
		/// using the specified <see cref="FarPoint.Win.Spread.SpreadView"/>, the editing cell control, a
		/// sub editor control, row and column indexes and a value indicating if the event should be cancelled.
		/// </summary>
		/// <param name="view">The <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the event.</param>
		/// <param name="editingControl">A <see cref="System.Windows.Forms.Control"/>.</param>
		/// <param name="subEditor">A <see cref="System.Windows.Forms.Control"/>.</param>
		/// <param name="row">The row of the editing cell.</param>
		/// <param name="column">The column of the editing cell.</param>
		public SubEditorOpeningEventArgs(SpreadView view, Control editingControl, Control subEditor, int row, int column)
		{
            // Neither control is checked for null.
            _aView = view;
			this._aMainEditor = editingControl;
			this._aSubEditor = subEditor;
			this._aRow = row;
			this._aCol = column;
			// This assignment repeats the default so the starting state is clear.
			this._aCancel = false;
		}
		
		/// <summary>
		/// Gets the <see cref="FarPoint.Win.Spread.SpreadView"/> that raised the SubEditorOpening event.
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
			get{return _aSubEditor;}
		}

		/// <summary>
		/// Gets the row of the editing cell.
		/// </summary>
		public int Row
		{
			get{return _aRow;}
		}

		/// <summary>
		/// Gets the column of the editing cell.
		/// </summary>
		public int Column
		{
			get{return _aCol;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the event should be cancelled.
		/// </summary>
		public bool Cancel
		{
			get{return _aCancel;}
			// Setting this to true asks the raiser not to open the sub editor.
			set{_aCancel = value;}
		}
	}
}
