/*
 * Exposes the SpreadView given to the constructor as the read-only Workbook property.
 */
namespace FarPoint.Win.Spread;

using System;

public class ChildWorkbookCreatedEventArgs : EventArgs
{
	private SpreadView _workbook;

	public SpreadView Workbook => _workbook;

	public ChildWorkbookCreatedEventArgs(SpreadView spreadView)
	{
		_workbook = spreadView;
	}
}
