/*
 * Holds an ordered list of ColumnLayout entries and finds them by column number or by horizontal
 * position x. Position lookups scan in list order and return the first entry whose ContainsX
 * accepts x. When no entry accepts x, FindNearX falls back to an end entry, reading left-to-right
 * or right-to-left order from the first and last X. The minimum and maximum searches compare X
 * directly and skip null slots.
 */
using System;
using System.Collections;

namespace FarPoint.Web.Spread
{
	internal class ColumnLayoutModel
	{
		ArrayList items;
		public ColumnLayoutModel()
		{
			items = new ArrayList();
		}
		public ColumnLayout this[int index]
		{
			get
			{
				return (ColumnLayout) items[index];
			}
		}
		public int Count
		{
			get
			{
				return items.Count;
			}
		}
		public void Add(ColumnLayout columnLayout)
		{
			items.Add(columnLayout);
		}
		public ColumnLayout FindColumn(int column)
		{
			for (int i = 0; i < items.Count; i++)
			{
				// Returns the first match in list order, or null if no entry has that column.
				if (((ColumnLayout) items[i]).Column == column) return (ColumnLayout) items[i];
			}
			return null;
		}
		public ColumnLayout FindX(int x)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (((ColumnLayout) items[i]).ContainsX(x)) return (ColumnLayout) items[i];
			}
			return null;
		}
		public ColumnLayout FindNearX(int x)
		{
			int i;
			for (i = 0; i < items.Count; i++)
			{
				if (((ColumnLayout) items[i]).ContainsX(x)) return (ColumnLayout) items[i];
			}
			if (0 < items.Count)
			{
				// Order comes from the ends of the list: with X values 100, 50, 0 the first X is
				// larger, so the list is read as right-to-left.
				bool isRtl = ((ColumnLayout) items[0]).X > ((ColumnLayout) items[items.Count - 1]).X;
				if (isRtl)
				{
					if (x >= ((ColumnLayout) items[items.Count - 1]).X) return (ColumnLayout) items[0];
					else return (ColumnLayout) items[items.Count - 1];
				}
				else
				{
					// With X values 0, 50, 100 and x = 200 outside every entry, x >= 0 returns the
					// last entry; x = -5 returns the first.
					if (x >= ((ColumnLayout) items[0]).X) return (ColumnLayout) items[items.Count - 1];
					else return (ColumnLayout) items[0];
				}
			}
			return null;
		}
		public ColumnLayout FindMinimumColumn()
		{
			int minimumIndex = -1;
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i] != null)
				{
					// Strict less-than keeps the earliest entry when X values tie.
					if (-1 == minimumIndex || ((ColumnLayout) items[i]).X < ((ColumnLayout) items[minimumIndex]).X)
					{
						minimumIndex = i;
					}
				}
			}
			if (-1 == minimumIndex) return null;
			return (ColumnLayout) items[minimumIndex];
		}
		public ColumnLayout FindMaximumColumn()
		{
			int maximumIndex = -1;
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i] != null)
				{
					if (-1 == maximumIndex)
					{
						maximumIndex = i;
					}
					else
					{
						int maximum = ((ColumnLayout) items[maximumIndex]).X;
						int candidate = ((ColumnLayout) items[i]).X;
						// Ties on X go to the larger Column number.
						if (candidate > maximum || (candidate == maximum && ((ColumnLayout) items[i]).Column > ((ColumnLayout) items[maximumIndex]).Column))
						{
							maximumIndex = i;
						}
					}
				}
			}
			if (-1 == maximumIndex) return null;
			return (ColumnLayout) items[maximumIndex];
		}
	}
}
