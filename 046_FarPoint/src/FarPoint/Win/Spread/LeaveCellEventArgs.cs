/*
 * Describes leaving a cell. The current row and column are fixed, while NewRow, NewColumn and the
 * Cancel flag can be changed by a handler.
 */
namespace FarPoint.Win.Spread;

using System;

public class LeaveCellEventArgs : EventArgs
{
	private SpreadView _view;

	private int _row;

	private int _column;

	/// <summary>
	/// These -1 initialisers never survive, because the only constructor always assigns newRow and
	/// newColumn.
	/// </summary>
	private int _newRow = -1;

	private int _newColumn = -1;

	private bool _cancel;

	public int Column => _column;

	public int Row => _row;

	public int NewColumn
	{
		get
		{
			return _newColumn;
		}
		set
		{
			_newColumn = value;
		}
	}

	public int NewRow
	{
		get
		{
			return _newRow;
		}
		set
		{
			_newRow = value;
		}
	}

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

	public LeaveCellEventArgs(SpreadView view, int row, int column, int newRow, int newColumn)
	{
		_view = view;
		_row = row;
		_column = column;
		_newRow = newRow;
		_newColumn = newColumn;
	}
}
