/*
 * Carries the details of a row or column range group change to event handlers. One constructor
 * takes only the group kind and change type, one adds a start index and count, and one for expand
 * or collapse takes the groups and the changed indexes. Start index and count stay -1 when not
 * supplied. RangeGroupMoveEventArgs is the Move form and adds a target index.
 */
using FarPoint.Win.Spread;
using System;
using System.Collections;
namespace FarPoint.Win.Spread
{
	public class RangeGroupModelEventArgs : EventArgs
	{
		private RangeGroupModelEventType _type;
		private int _startIndex = -1;
		private int _count = -1;
		private ArrayList _groupsToExpand = new ArrayList();
		private bool _expand = true;
		private int[] _changedIndexes;
		private bool _isRowGroup = true;
		internal bool hasChanges;

		public RangeGroupModelEventArgs(bool isRowGroup, RangeGroupModelEventType type)
		{
			_type = type;
			_isRowGroup = isRowGroup;
		}

		public RangeGroupModelEventArgs(int startIndex, int count, bool isRowGroup, RangeGroupModelEventType type) : this(isRowGroup, type)
		{
			_startIndex = startIndex;
			_count = count;
		}

		public RangeGroupModelEventArgs(ArrayList groupsToExpand, bool expand, bool isRowGroup, int[] changedIndexes, RangeGroupModelEventType type) : this(isRowGroup, type)
		{
			_changedIndexes = changedIndexes;
			_groupsToExpand = groupsToExpand;
			_expand = expand;
			// Count comes from the changed indexes, so a null array throws NullReferenceException
			// here.
			_count = changedIndexes.Length;
		}
		public int Count { get { return _count; } }
		public int StartIndex { get { return _startIndex; } }
		public bool IsRowGroup { get { return _isRowGroup; } }
		public bool Expand { get { return _expand; } }
		public RangeGroupInfo[] GroupsToExpand
		{
			// Builds a new array on each read and throws InvalidCastException if the list holds
			// anything other than RangeGroupInfo.
			get { return (RangeGroupInfo[])_groupsToExpand.ToArray(typeof(RangeGroupInfo)); }
		}
		public RangeGroupModelEventType Type
		{
			get { return _type; }
		}
		public int[] ChangedIndexes
		{
			get { return _changedIndexes; }
		}
	}
}


internal class RangeGroupMoveEventArgs : FarPoint.Win.Spread.RangeGroupModelEventArgs
{
	private int _index = -1;
	public RangeGroupMoveEventArgs(int start, int oldLoc, int count, bool isRowGroup) : base(start, count, isRowGroup, FarPoint.Win.Spread.RangeGroupModelEventType.Move)
	{
		_index = oldLoc;
	}
	public int TargetIndex
	{
		get { return _index; }
	}
}
