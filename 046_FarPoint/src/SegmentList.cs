using System;
using System.Collections.Generic;

/// <summary>
/// Sizes of the items of one axis (row heights or column widths) for the indexes 0 .. CachedCount - 1,
/// kept as runs of equal size in index order (see <see cref="SizeSegment"/>). LinearRangeAxisCache
/// appends runs as it computes sizes and asks here for offsets, sizes and the item at a pixel.
/// </summary>
internal class SegmentList
{
	private readonly List<SizeSegment> runs;

	public SegmentList()
	{
		this.runs = new List<SizeSegment>();
	}

	public SegmentList(SegmentList source)
	{
		this.runs = new List<SizeSegment>(source.runs);
	}

	/// <summary>
	/// The runs themselves; a zoomed axis rescales their offsets in place.
	/// </summary>
	internal List<SizeSegment> Runs
	{
		get { return this.runs; }
	}

	/// <summary>
	/// Number of leading indexes whose size is known; the next size to compute is at this index.
	/// </summary>
	public int CachedCount
	{
		get
		{
			if (this.runs.Count == 0)
			{
				return 0;
			}
			SizeSegment last = this.runs[this.runs.Count - 1];
			return last.StartIndex + last.Count;
		}
	}

	public void Clear()
	{
		this.runs.Clear();
	}

	/// <summary>
	/// Adds count items of the given size after the cached ones; joins the last run when it has the
	/// same size.
	/// </summary>
	public void Append(int count, int size)
	{
		if (count <= 0)
		{
			return;
		}
		int last = this.runs.Count - 1;
		if (last >= 0 && this.GetRunSize(last) == size)
		{
			SizeSegment run = this.runs[last];
			this.runs[last] = new SizeSegment(run.StartIndex, run.Count + count, run.EndOffset + count * size);
			return;
		}
		this.runs.Add(new SizeSegment(this.CachedCount, count, this.GetRunStartOffset(this.runs.Count) + count * size));
	}

	public int GetOffset(int index)
	{
		int run = this.FindRun(index);
		return this.GetRunStartOffset(run) + (index - this.runs[run].StartIndex) * this.GetRunSize(run);
	}

	public int GetSize(int index)
	{
		return this.GetRunSize(this.FindRun(index));
	}

	/// <summary>
	/// Total size of the count items from index on; 0 for a count of 0 or less.
	/// </summary>
	public int GetSpan(int index, int count)
	{
		if (count <= 0)
		{
			return 0;
		}
		int last = index + count - 1;
		return this.GetOffset(last) + this.GetSize(last) - this.GetOffset(index);
	}

	public void GetBounds(int index, out int offset, out int size)
	{
		int run = this.FindRun(index);
		size = this.GetRunSize(run);
		offset = this.GetRunStartOffset(run) + (index - this.runs[run].StartIndex) * size;
	}

	public void GetSpanBounds(int index, int count, out int offset, out int size)
	{
		offset = this.GetOffset(index);
		size = this.GetSpan(index, count);
	}

	/// <summary>
	/// Maps a pixel position to the cached item holding it and the offset inside that item. A
	/// position on an item's far edge belongs to the next item; zero-size items are passed over
	/// unless allowBoundary is set and the position falls on their edge. Past the cached items, index
	/// is CachedCount and remainder what is left of the position after them.
	/// </summary>
	public void Find(int position, bool allowBoundary, out int index, out int remainder)
	{
		remainder = position;
		for (int run = 0; run < this.runs.Count; run++)
		{
			SizeSegment segment = this.runs[run];
			int size = this.GetRunSize(run);
			if (size > 0)
			{
				if (remainder < 0)
				{
					index = segment.StartIndex;
					return;
				}
				int step = remainder / size;
				if (step < segment.Count)
				{
					index = segment.StartIndex + step;
					remainder -= step * size;
					return;
				}
				remainder -= segment.Count * size;
			}
			else if (remainder < 0 || (remainder == 0 && allowBoundary))
			{
				index = segment.StartIndex;
				return;
			}
		}
		index = this.CachedCount;
	}

	/// <summary>
	/// First cached index from index on with a size above zero, -1 when the cached items hold none
	/// (the caller then goes on past CachedCount). Not strict: index itself, hidden or not.
	/// </summary>
	public int FindVisibleForward(int index, bool strict)
	{
		if (!strict)
		{
			return index < this.CachedCount ? index : -1;
		}
		for (int run = index < this.CachedCount ? this.FindRun(index) : this.runs.Count; run < this.runs.Count; run++)
		{
			if (this.GetRunSize(run) > 0)
			{
				return Math.Max(index, this.runs[run].StartIndex);
			}
		}
		return -1;
	}

	/// <summary>
	/// Last index at or before index with a size above zero, -1 when there is none. Not strict:
	/// index itself, hidden or not.
	/// </summary>
	public int FindVisibleBackward(int index, bool strict)
	{
		if (!strict)
		{
			return index;
		}
		for (int run = this.FindRun(index); run >= 0; run--)
		{
			if (this.GetRunSize(run) > 0)
			{
				SizeSegment segment = this.runs[run];
				return Math.Min(index, segment.StartIndex + segment.Count - 1);
			}
		}
		return -1;
	}

	/// <summary>
	/// Gives the count items from start on the given size; items past CachedCount join the cache.
	/// </summary>
	public void SetSizes(int start, int count, int size)
	{
		if (count <= 0)
		{
			return;
		}
		this.Rebuild(start, count, size);
	}

	/// <summary>
	/// Takes the count items from start on out of the cache; the later ones move down by count.
	/// </summary>
	public void RemoveRange(int start, int count)
	{
		if (count <= 0)
		{
			return;
		}
		this.Rebuild(start, count, -1);
	}

	/// <summary>
	/// Lays the runs out again with the items [start, start + count) replaced by items of newSize, or
	/// removed when newSize is negative. Runs of equal size that come to touch are joined.
	/// </summary>
	private void Rebuild(int start, int count, int newSize)
	{
		int end = start + count;
		List<int> counts = new List<int>();
		List<int> sizes = new List<int>();
		for (int run = 0; run < this.runs.Count; run++)
		{
			SizeSegment segment = this.runs[run];
			int before = Math.Min(segment.Count, start - segment.StartIndex);
			if (before > 0)
			{
				counts.Add(before);
				sizes.Add(this.GetRunSize(run));
			}
		}
		if (newSize >= 0)
		{
			counts.Add(count);
			sizes.Add(newSize);
		}
		for (int run = 0; run < this.runs.Count; run++)
		{
			SizeSegment segment = this.runs[run];
			int after = Math.Min(segment.Count, segment.StartIndex + segment.Count - end);
			if (after > 0)
			{
				counts.Add(after);
				sizes.Add(this.GetRunSize(run));
			}
		}
		this.runs.Clear();
		for (int i = 0; i < counts.Count; i++)
		{
			this.Append(counts[i], sizes[i]);
		}
	}

	/// <summary>
	/// Run holding index (binary search on the start indexes). An index outside the cached items
	/// throws IndexOutOfRangeException.
	/// </summary>
	private int FindRun(int index)
	{
		if (index < 0 || index >= this.CachedCount)
		{
			throw new IndexOutOfRangeException();
		}
		int low = 0;
		int high = this.runs.Count - 1;
		while (low < high)
		{
			int middle = (low + high + 1) / 2;
			if (this.runs[middle].StartIndex <= index)
			{
				low = middle;
			}
			else
			{
				high = middle - 1;
			}
		}
		return low;
	}

	private int GetRunStartOffset(int run)
	{
		return run == 0 ? 0 : this.runs[run - 1].EndOffset;
	}

	private int GetRunSize(int run)
	{
		SizeSegment segment = this.runs[run];
		return (segment.EndOffset - this.GetRunStartOffset(run)) / segment.Count;
	}
}
