/*
 * Orders row indices for grouping by comparing their cell values from an ISheetDataModel, key by
 * key, through a list of SortInfo entries. Compare returns the first non-zero result of
 * _SortCompare, and GetEqualLevel counts how many leading keys two rows share, so both walk the
 * same keys in the same order.
 */
using System;
using System.Collections;
using System.Globalization;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// This class implements the IComparer interface and overrides the Compare method.
	/// </summary>
	internal class GroupSortComparer : IComparer
	{
		private ISheetDataModel model;
		private SortInfo[] sortInfo;

		public GroupSortComparer(ISheetDataModel model, SortInfo[] sortInfo)
		{
			this.sortInfo = sortInfo;
			this.model = model;
		}

		// -1 - smaller, 0 - equals, 1 - bigger
		public int Compare(Object x, Object y)
		{
			int row = 0, row2 = 0;
			int index;
			int rowLen = model.RowCount;
			int i, sortKey;
			int columnCount = model.ColumnCount;
			row = (int)x;
			row2 = (int)y;


			sortKey = 0;
			// Entries that are null, or whose Index lies outside 0..ColumnCount-1, are skipped.
			// The loop ends at the first key that tells the rows apart.
			for (i = 0; i < sortInfo.Length && sortKey == 0; i++)
			{
				if (sortInfo[i] != null)
				{
					index = sortInfo[i].Index;
					if (0 <= index && index < columnCount)
					{
						sortKey = _SortCompare(index, i, row, row2);
					}
				}
			}
			return sortKey;
		}
		public int GetEqualLevel(int row, int row2)
		{
			int columnCount = model.ColumnCount;
			int i;
			int level = 0;
			for (i = 0; i < sortInfo.Length; i++)
			{
				if (sortInfo[i] != null)
				{
					int index = sortInfo[i].Index;
					if (0 <= index && index < columnCount)
					{
						int sortKey = _SortCompare(index, i, row, row2);
						// paths are not equal
						if (sortKey != 0) break;
						// Only usable keys are counted. For keys A, null, B where the rows match
						// on A but differ on B, the level is 1.
						level ++;
					}
				}
			}
			return level;
		}

		private int _SortCompare(int index, int sortKey, int row, int row2)
		{
			bool ascending = sortInfo[sortKey].Ascending;
			IComparer comparer;
			Object obj1, obj2;
			int result = 0;
			comparer = sortInfo[sortKey].Comparer; 
			obj1 = model.GetValue(row, index);
			obj2 = model.GetValue(row2, index);


			if (comparer == null)
			{
				comparer = Comparer.Default;
				if (obj1 != null && obj2 != null &&
					!obj1.GetType().Equals(obj2.GetType()))
				{
					// Mixed types are aligned before Comparer.Default runs. An int 5 against a
					// double 2.5 becomes 5.0 against 2.5 and yields 1. If neither conversion
					// works, both values are compared as strings.
					if (obj1 is Int32)
					{
						obj1 = Convert.ToDouble(obj1, CultureInfo.InvariantCulture);
					}
					else if (obj2 is Int32)
					{
						obj2 = Convert.ToDouble(obj2, CultureInfo.InvariantCulture);
						try
						{
							obj1 = Convert.ChangeType(obj1, obj2.GetType());
						}
						catch
						{
						}
					}
					// try change obj2
					try
					{
						obj2 = Convert.ChangeType(obj2, obj1.GetType());
					}
					catch
					{
						// obj2 cannot change to obj1, try to change obj1
						try
						{
							obj1 = Convert.ChangeType(obj1, obj2.GetType());
						}
						catch
						{
							obj1 = obj1.ToString();
							obj2 = obj2.ToString();
						}
					}
				}

				// Null or empty values sort after filled ones. These early returns skip the
				// descending negation, so blanks stay last in either order.
				if (obj1 == null || string.Empty.Equals(obj1))
				{
					if (obj2 != null && !string.Empty.Equals(obj2))
					{
						return 1;
					}
				}
				if (obj1 != null && !string.Empty.Equals(obj1))
				{
					if (obj2 == null || string.Empty.Equals(obj2))
					{
						return -1;
					}
				}
				if (obj1 == null || string.Empty.Equals(obj1))
				{
					if (obj2 == null || string.Empty.Equals(obj2))
					{
						return 0;
					}
				}
			}

			// An ArgumentException from the comparer leaves result at 0, so the rows count as
			// equal on this key.
			try
			{
				result = comparer.Compare(obj1, obj2);
			}
			catch (ArgumentException)
			{
			}

			if (!ascending)
			{
				return -result;
			}
			else
			{
				return result;
			}
		}
	}
}
