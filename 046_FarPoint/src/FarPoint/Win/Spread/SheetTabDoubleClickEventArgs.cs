/*
 * Carries a sheet tab index and a Cancel flag, which the constructor sets to false explicitly.
 */
namespace FarPoint.Win.Spread;

using System;

public class SheetTabDoubleClickEventArgs : EventArgs
{
	private int _sheetTabIndex;

	private bool _cancel;

	public int SheetTabIndex => _sheetTabIndex;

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

	public SheetTabDoubleClickEventArgs(int sheetTabIndex)
	{
		_sheetTabIndex = sheetTabIndex;
		_cancel = false;
	}
}
