/*
 * Read-only record of the view, the editing control, the sub editor control, and the cell's row
 * and column. The constructor fixes all five with no null checks.
 */
namespace FarPoint.Win.Spread;

using System;
using System.Windows.Forms;

public class SubEditorClosedEventArgs : EventArgs
{
	private SpreadView _view;

	private Control _editingControl;

	private Control _subEditor;

	private int _row;

	private int _column;

	public SpreadView View => _view;

	public Control EditingControl => _editingControl;

	public Control SubEditor => _subEditor;

	public int Row => _row;

	public int Column => _column;

	public SubEditorClosedEventArgs(SpreadView view, Control editingControl, Control subEditor, int row, int column)
	{
		_view = view;
		_editingControl = editingControl;
		_subEditor = subEditor;
		_row = row;
		_column = column;
	}
}
