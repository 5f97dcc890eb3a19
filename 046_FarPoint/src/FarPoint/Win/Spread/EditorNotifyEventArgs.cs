/*
 * Read-only bundle of a view, the Windows Forms control used for editing, and a row and column.
 * The constructor stores all four without checks.
 */
namespace FarPoint.Win.Spread;

using System;
using System.Windows.Forms;

public class EditorNotifyEventArgs : EventArgs
{
	private SpreadView _view;

	private Control _editingControl;

	private int _row;

	private int _column;

	public SpreadView View => _view;

	public Control EditingControl => _editingControl;

	public int Row => _row;

	public int Column => _column;

	public EditorNotifyEventArgs(SpreadView view, Control editingControl, int row, int column)
	{
		_view = view;
		_editingControl = editingControl;
		_row = row;
		_column = column;
	}
}
