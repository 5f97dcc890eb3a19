/*
 * Immutable report of an edit error: the view, an EditError value, and the row and column it
 * concerns, all set only by the constructor.
 */
namespace FarPoint.Win.Spread;

using System;

public class EditErrorEventArgs : EventArgs
{
	private SpreadView _view;

	private EditError _editError;

	private int _row;

	private int _column;

	public SpreadView View => _view;

	public EditError EditError => _editError;

	public int Row => _row;

	public int Column => _column;

	public EditErrorEventArgs(SpreadView view, EditError editError, int row, int column)
	{
		_view = view;
		_editError = editError;
		_row = row;
		_column = column;
	}
}
