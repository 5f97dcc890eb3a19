/*
 * Immutable old and new sheet indexes; for example, moving the sheet at index 0 to index 2 stores
 * 0 and 2.
 */
namespace FarPoint.Win.Spread;

using System;

public class SheetDragMovedEventArgs : EventArgs
{
	private int _oldSheetIndex;

	private int _newSheetIndex;

	public int OldSheetIndex => _oldSheetIndex;

	public int NewSheetIndex => _newSheetIndex;

	public SheetDragMovedEventArgs(int oldSheetIndex, int newSheetIndex)
	{
		_oldSheetIndex = oldSheetIndex;
		_newSheetIndex = newSheetIndex;
	}
}
