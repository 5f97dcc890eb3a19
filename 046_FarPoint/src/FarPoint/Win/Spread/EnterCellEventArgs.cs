/*
 * Immutable view, row and column triple; the constructor takes row before column even though the
 * properties list Column first.
 */
namespace FarPoint.Win.Spread;

using System;

public class EnterCellEventArgs : EventArgs
{
	private SpreadView _view;

	private int _row;

	private int _column;

	public SpreadView View => _view;

	public int Column => _column;

	public int Row => _row;

	public EnterCellEventArgs(SpreadView view, int row, int column)
	{
		_view = view;
		_row = row;
		_column = column;
	}
}
