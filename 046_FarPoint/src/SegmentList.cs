using System;
using System.Collections.Generic;
using System.Drawing;

// Taken from 044_FarPoint/src/Definition.cs (which holds more types that 046 has in files of its own).
/// <summary>
/// The lookups here scan the list in order. Span and GetNearestSegment assume the items are in
/// ascending Origin order.
/// </summary>
class SegmentList : List<SheetSegment>
{
	#region Basic properties
	public int Span
	{
		get
		{
			if (this.Count > 0)
			{
				SheetSegment start = GetFirst();
				if (start != null)
				{
					SheetSegment end = GetLast();
					// Measured from the first origin to the end of the last body. The tail of the
					// last segment is not counted. For origins 0 and 40 with a last size of 20 the
					// span is 60.
					return end.Origin - start.Origin + end.Size;
				}
			}
			return 0;
		}
	}
	#endregion Basic properties

	public SheetSegment FindSegment(int position)
	{
		int index;
		return FindSegmentIndex(position, out index);
	}

	// return the index
	internal SheetSegment FindSegmentIndex(int position, out int i)
	{
		// Returns null and leaves i at -1 when no item has that Index. On duplicates the first
		// match wins.
		i = -1;
		for (int j = 0, count = this.Count; j < count; j++)
		{
			SheetSegment item = this[j];
			if (item.Index == position)
			{
				i = j;
				return item;
			}
		}
		return null;
	}

	internal SheetSegment FindPreviousVisible(int position)
	{
		int index;
		return FindPreviousVisibleSegment(position, out index);
	}

	// Return the previous item that is visible
	// O(N)
	internal SheetSegment FindPreviousVisibleSegment(int position, out int i)
	{
		SheetSegment ret = FindSegmentIndex(position, out i);
		if (i == -1)
		{
			return null;
		}
		else if (ret.Size > 0)
		{
			return ret;
		}
		else if (i - 1 > 0)
		{
			for (int j = i - 1; j >= 0; j--)
			{
				ret = this[j];
				if (ret.Size > 0)
				{
					i = j;
					return ret;
				}
			}
		}
		return null;
	}

	internal SheetSegment FindNextVisible(int position)
	{
		int i;
		return FindNextVisibleSegment(position, out i);
	}

	// Return the next item that is visible
	// O(N)
	internal SheetSegment FindNextVisibleSegment(int position, out int i)
	{
		SheetSegment ret = FindSegmentIndex(position, out i);
		if (i == -1)
		{
			return null;
		}
		if (ret.Size > 0)
		{
			return ret;
		}
		int count = this.Count;
		if (i + 1 < count)
		{
			for (int j = i + 1; j < count; j++)
			{
				ret = this[j];
				if (ret.Size > 0)
				{
					i = j;
					return ret;
				}
			}
		}
		return null;
	}

	// Find item at pixel, only one candidate is returned 
	// O(N)
	public SheetSegment GetSegmentAt(int pixel)
	{
		for (int i = 0, count = this.Count; i < count; i++)
		{
			SheetSegment item = this[i];
			if (item != null && item.ContainsIndex(pixel))
			{
				return item;
			}
		}
		return null;
	}

	public SheetSegment GetNearest(int pixel)
	{
		return GetNearestSegment(pixel, false);
	}

	internal SheetSegment GetNearestSegment(int pixel, bool next)
	{
		int count = this.Count;
		for (int i = 0; i < count; i++)
		{
			SheetSegment item = this[i];
			// First pass: any item whose body or tail covers the pixel. Hidden items with a tail
			// still match here.
			if (item.Origin <= pixel && item.TotalEnd > pixel)
			{
				return item;
			}
		}
		if (0 < count)
		{

			// get the first
			if (pixel < this[0].Origin)
			{
				// Before the first item. With next set, zero-size leading items are skipped, and
				// the result is null when every item is hidden.
				if (next)
				{
					int startIndex = 0;
					while (startIndex < count && this[startIndex].Size == 0)
					{
						startIndex++;
					}
					if (startIndex == count)
					{
						return null;
					}
					return this[startIndex];
				}
				return this[0];
			}
			// get the last
			else if (this[count - 1].Origin + this[count - 1].Size <= pixel)
			{
				if (next)
				{
					int endIndex = count - 1;
					while (endIndex > -1 && this[endIndex].Size == 0)
					{
						endIndex--;
					}
					if (endIndex == -1)
					{
						return null;
					}
					return this[endIndex];
				}
				return this[count - 1];
			}
			return null;
		}
		return null;
	}

	// return null if no such appropriate item
	internal SheetSegment GetFirst()
	{
		for (int i = 0, count = this.Count; i < count; i++)
		{
			if (this[i] != null)
			{
				return this[i];
			}
		}
		return null;
	}

	internal SheetSegment GetLast()
	{
		for (int i = this.Count - 1; i >= 0; i--)
		{
			if (this[i] != null)
			{
				return this[i];
			}
		}
		return null;
	}

	// return the starting item
	public SheetSegment GetFirstByOrigin(bool leadingFirst = true)
	{
		int index = -1;
		for (int i = 0, count = this.Count; i < count; i++)
		{
			// The lowest Origin wins. On a tie, leadingFirst keeps the earliest item in the list,
			// while false picks the highest Index.
			if (-1 == index
				 || this[i].Origin < this[index].Origin
				 || (!leadingFirst && this[i].Origin == this[index].Origin && this[i].Index > this[index].Index))
			{
				index = i;
			}
		}
		if (index == -1)
		{
			return null;
		}
		return this[index];
	}

	public SheetSegment GetLastByOrigin(bool leadingFirst = true)
	{
		int index = -1;
		for (int i = 0, count = this.Count; i < count; i++)
		{
			if (-1 == index
				 || this[i].Origin > this[index].Origin
				 || (leadingFirst && this[i].Origin == this[index].Origin && this[i].Index > this[index].Index))
			{
				index = i;
			}
		}
		if (-1 == index)
		{
			return null;
		}
		return this[index];
	}
}
