/*
 * Has the same view, editing control, sub editor, row and column as SubEditorClosedEventArgs. It
 * adds a Cancel flag that the constructor sets to false and that a handler can change afterwards.
 */
namespace FarPoint.Win.Spread;

using System;
using System.Windows.Forms;

public class SubEditorOpeningEventArgs : EventArgs
{
	private SpreadView _view;

	private Control _editingControl;

	private Control _subEditor;

	private int _row;

	private int _column;

	private bool _cancel;

	public SpreadView View => _view;

	public Control EditingControl => _editingControl;

	public Control SubEditor => _subEditor;

	public int Row => _row;

	public int Column => _column;

	public bool Cancel
	{
		get
		{
			return _cancel;
		}
		set
		{
			_cancel = value;
		}
	}

	public SubEditorOpeningEventArgs(SpreadView view, Control editingControl, Control subEditor, int row, int column)
	{
		_view = view;
		_editingControl = editingControl;
		_subEditor = subEditor;
		_row = row;
		_column = column;
		_cancel = false;
	}
}
