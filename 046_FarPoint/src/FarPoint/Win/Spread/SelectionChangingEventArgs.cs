/*
 * Holds the view, a CellRange, the current row and column, and a Cancel flag. The constructor sets
 * Cancel to false, and it is the only member a handler can change.
 */
namespace FarPoint.Win.Spread;

using System;
using FarPoint.Win.Spread.Model;

public class SelectionChangingEventArgs : EventArgs
{
	private SpreadView _view;

	private CellRange _range;

	private int _currentRow;

	private int _currentColumn;

	private bool _cancel;

	public SpreadView View => _view;

	public CellRange Range => _range;

	public int CurrentRow => _currentRow;

	public int CurrentColumn => _currentColumn;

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

	public SelectionChangingEventArgs(SpreadView view, CellRange cellRange, int currentRow, int currentColumn)
	{
		_view = view;
		_range = cellRange;
		_currentRow = currentRow;
		_currentColumn = currentColumn;
		_cancel = false;
	}
}
