/*
 * Indexes column spans by row: each row maps to a list of ColumnSpanEntry values, each holding a
 * span range, a cell range and a value of type T. Set keeps a row's list in the entries' own
 * comparison order and replaces an entry that compares equal. Append adds to the end without
 * searching. Queries return the entries whose span range or cell range overlaps an inclusive
 * column window. They return null rather than an empty list when nothing matches. A row is dropped
 * when RemoveRange empties it.
 */
using System;
using System.Collections.Generic;

internal class SpanIndex<T>
{
	public bool HasEntries
	{
		get
		{
			return this.spansByRow.Count > 0;
		}
	}


	public void RemoveRow(int row)
	{
		this.spansByRow.Remove(row);
	}


	public void Set(int row, int spanStart, int spanEnd, int cellStart, int cellEnd, T value)
	{
		List<ColumnSpanEntry<T>> list = null;
		ColumnSpanEntry<T> entry = new ColumnSpanEntry<T>(value, spanStart, spanEnd, cellStart, cellEnd);
		if (this.spansByRow.ContainsKey(row))
		{
			list = this.spansByRow[row];
			// BinarySearch needs the row already sorted, which holds only if it was filled by Set
			// or by Appends made in order. A negative result is the complement of the insertion
			// point.
			int num = list.BinarySearch(entry);
			if (num < 0)
			{
				list.Insert(~num, entry);
				return;
			}
			list[num] = entry;
			return;
		}
		else
		{
			list = new List<ColumnSpanEntry<T>>();
			this.spansByRow.Add(row, list);
			list.Add(entry);
			return;
		}
	}


	public void RemoveRange(int row, ColumnSpanEntry<T> entry, int count)
	{
		if (this.spansByRow.ContainsKey(row))
		{
			List<ColumnSpanEntry<T>> list = this.spansByRow[row];
			int num = list.BinarySearch(entry);
			if (num >= 0)
			{
				// Removes count entries starting at the found one. If the entry is not found,
				// nothing is removed.
				list.RemoveRange(num, count);
			}
			if (list.Count == 0)
			{
				this.RemoveRow(row);
			}
		}
	}


	public void Append(int row, int spanStart, int spanEnd, int cellStart, int cellEnd, T value)
	{
		List<ColumnSpanEntry<T>> list = null;
		if (this.spansByRow.ContainsKey(row))
		{
			list = this.spansByRow[row];
		}
		else
		{
			list = new List<ColumnSpanEntry<T>>();
			this.spansByRow.Add(row, list);
		}
		list.Add(new ColumnSpanEntry<T>(value, spanStart, spanEnd, cellStart, cellEnd));
	}


	public List<ColumnSpanEntry<T>> GetOverlappingSpans(int row, int start, int count)
	{
		if (this.spansByRow.ContainsKey(row))
		{
			return SpanIndex<T>.FindOverlappingSpans(this.spansByRow[row], start, count);
		}
		return null;
	}


	public bool HasOverlappingSpans(int row, int start, int count)
	{
		return this.spansByRow.ContainsKey(row) && SpanIndex<T>.ContainsOverlappingSpan(this.spansByRow[row], start, count);
	}

	private static List<ColumnSpanEntry<T>> FindOverlappingSpans(List<ColumnSpanEntry<T>> entries, int start, int count)
	{
		List<ColumnSpanEntry<T>> list = new List<ColumnSpanEntry<T>>();
		int entryCount = entries.Count;
		// The window is inclusive: start 3 with count 2 gives last 4, so a span from 4 to 6
		// overlaps and a span from 5 to 6 does not.
		int last = start + count - 1;
		for (int i = 0; i < entryCount; i++)
		{
			ColumnSpanEntry<T> entry = entries[i];
			if (start <= entry.SpanEnd && entry.SpanStart <= last)
			{
				list.Add(entry);
			}
		}
		if (list.Count == 0)
		{
			list = null;
		}
		return list;
	}

	private static bool ContainsOverlappingSpan(List<ColumnSpanEntry<T>> entries, int start, int count)
	{
		int entryCount = entries.Count;
		int last = start + count - 1;
		for (int i = 0; i < entryCount; i++)
		{
			ColumnSpanEntry<T> entry = entries[i];
			if (start <= entry.SpanEnd && entry.SpanStart <= last)
			{
				return true;
			}
		}
		return false;
	}


	public List<ColumnSpanEntry<T>> GetSpans(int row)
	{
		if (this.spansByRow.ContainsKey(row))
		{
			// Returns the index's own list, so changes the caller makes to it change the index.
			return this.spansByRow[row];
		}
		return null;
	}


	public void SetSpans(int row, List<ColumnSpanEntry<T>> spans)
	{
		// Adds or replaces the row's list as given, without sorting. An empty list still counts
		// toward HasEntries.
		this.spansByRow[row] = spans;
	}


	public List<ColumnSpanEntry<T>> GetOverlappingCells(int row, int start, int count)
	{
		if (this.spansByRow.ContainsKey(row))
		{
			return SpanIndex<T>.FilterOverlappingCells(this.spansByRow[row], start, count);
		}
		return null;
	}

	public static List<ColumnSpanEntry<T>> FilterOverlappingCells(List<ColumnSpanEntry<T>> entries, int start, int count)
	{
		List<ColumnSpanEntry<T>> list = new List<ColumnSpanEntry<T>>();
		int entryCount = entries.Count;
		int last = start + count - 1;
		for (int i = 0; i < entryCount; i++)
		{
			ColumnSpanEntry<T> entry = entries[i];
			// Same inclusive test as FindOverlappingSpans, but on FirstColumn and LastColumn
			// instead of SpanStart and SpanEnd.
			if (start <= entry.LastColumn && entry.FirstColumn <= last)
			{
				list.Add(entry);
			}
		}
		if (list.Count == 0)
		{
			list = null;
		}
		return list;
	}

	private Dictionary<int, List<ColumnSpanEntry<T>>> spansByRow = new Dictionary<int, List<ColumnSpanEntry<T>>>();
}
