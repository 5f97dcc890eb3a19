/*
 * Holds only a sheet tab index, fixed at construction and read through SheetTabIndex.
 */
namespace FarPoint.Win.Spread;

using System;

public class SheetTabClickEventArgs : EventArgs
{
	private int _sheetTabIndex;

	public int SheetTabIndex => _sheetTabIndex;

	public SheetTabClickEventArgs(int sheetTabIndex)
	{
		_sheetTabIndex = sheetTabIndex;
	}
}
