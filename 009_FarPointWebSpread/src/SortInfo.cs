using System;
using System.Collections;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A sort key: the model column (when rows are sorted) or row (when columns are sorted) whose
	/// values order the others, the direction, and the comparer to use (null for the usual order
	/// of values).
	/// </summary>
	[Serializable]
	public class SortInfo
	{
		private int index;
		private bool ascending;
		private IComparer comparer;

		public SortInfo(int index, bool ascending) : this(index, ascending, null)
		{
		}

		public SortInfo(int index, bool ascending, IComparer comparer)
		{
			this.index = index;
			this.ascending = ascending;
			this.comparer = comparer;
		}

		public int Index
		{
			get { return index; }
		}

		public bool Ascending
		{
			get { return ascending; }
			set { ascending = value; }
		}

		public IComparer Comparer
		{
			get { return comparer; }
		}
	}
}
