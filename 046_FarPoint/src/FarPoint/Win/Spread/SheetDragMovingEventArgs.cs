/*
 * The source and target sheet indexes are fixed, while Cancel and Restrict are writable flags that
 * both start false.
 */
namespace FarPoint.Win.Spread;

using System;

public class SheetDragMovingEventArgs : EventArgs
{
	private int _sheetIndex;

	private int _toSheetIndex;

	private bool _cancel;

	private bool _restrict;

	public int SheetIndex => _sheetIndex;

	public int ToSheetIndex => _toSheetIndex;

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

	public bool Restrict
	{
		get
		{
			return _restrict;
		}
		set
		{
			_restrict = value;
		}
	}

	public SheetDragMovingEventArgs(int sheetIndex, int toSheetIndex)
	{
		_sheetIndex = sheetIndex;
		_toSheetIndex = toSheetIndex;
	}
}
