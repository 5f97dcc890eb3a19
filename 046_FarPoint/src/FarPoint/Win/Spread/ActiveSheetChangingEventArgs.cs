/*
 * Carries the index of the sheet about to become active and a Cancel flag, and a handler can
 * reassign either property after construction.
 */
namespace FarPoint.Win.Spread;

using System;

public class ActiveSheetChangingEventArgs : EventArgs
{
	private int _activatedSheetIndex;

	private bool _cancel;

	public int ActivatedSheetIndex
	{
		get
		{
			return _activatedSheetIndex;
		}
		set
		{
			_activatedSheetIndex = value;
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

	/// <summary>
	/// Only the index is set here, so Cancel starts at its default of false.
	/// </summary>
	public ActiveSheetChangingEventArgs(int newActiveSheetIndex)
	{
		_activatedSheetIndex = newActiveSheetIndex;
	}
}
