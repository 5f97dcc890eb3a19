/*
 * Carries the sort settings array plus a replaceable IComparer, which stays null until a handler
 * assigns one, and a Cancel flag that starts false.
 */
namespace FarPoint.Win.Spread;

using System;
using System.Collections;

public class GroupingEventArgs : EventArgs
{
	private IComparer _groupComparer;

	private SortInfo[] _sortInfo;

	private bool _cancel;

	public SortInfo[] SortInfo => _sortInfo;

	public IComparer GroupComparer
	{
		get
		{
			return _groupComparer;
		}
		set
		{
			_groupComparer = value;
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

	public GroupingEventArgs(SortInfo[] info)
	{
		_sortInfo = info;
	}
}
