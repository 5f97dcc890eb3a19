/*
 * Stores sizes for a sequence of items numbered 0 to TotalSize-1 as runs of consecutive items that
 * share one per-item size, so positions are found by binary search instead of per-item storage.
 * RunSpan is one run: its first index, its item count and the running total of sizes through its
 * last item. A run's per-item size is derived as its total minus the previous run's total, divided
 * by its count. SpanList's insert, remove and move paths shift the Start and total of every run
 * after the change, and merge equal-sized neighbours where they check for it.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System.Drawing;

/// <summary>
/// One run of items with a shared per-item size; it has no setters, so every change in SpanList
/// builds a replacement value.
/// </summary>
internal struct RunSpan
{
	private int _beginIndex;
	private int _count;
	private int _begin;

	/// <summary>
	/// count must be positive and begin (the running total) non-negative; beginIndex is not checked
	/// here.
	/// </summary>
	public RunSpan(int beginIndex, int count, int begin)
	{
		if (count <= 0 || begin < 0)
		{
			throw new InvalidOperationException();
		}

		this._beginIndex = beginIndex;
		this._count = count;
		this._begin = begin;
	}

	public int Start
	{
		get { return this._beginIndex; }
	}

	public int Count
	{
		get { return this._count; }
	}

	public int End
	{
		// Inclusive last index: Start 3 with Count 2 gives End 4.
		get { return this._beginIndex + this._count - 1; }
	}

	/// <summary>
	/// Running total of all item sizes from index 0 through End, not the size of this run alone;
	/// for runs (0,3) of size 20 and (3,2) of size 5 the values are 60 and 70.
	/// </summary>
	public int Cumulative
	{
		get { return this._begin; }
	}
}

internal class SpanList
{
	/// <summary>
	/// Runs ordered by Start, each starting where the previous one ends and the first at 0; Find
	/// and FindBegin binary-search this order.
	/// </summary>
	internal List<RunSpan> spans = new List<RunSpan>();
	/// <summary>
	/// Default per-item size used by AppendDefault, Append, InsertDefault and InsertCount; changing
	/// it does not touch existing runs.
	/// </summary>
	private int _begin;

	public SpanList()
	{
	}

	/// <summary>
	/// Copies the run list, so the copy's runs change independently of src because RunSpan is a
	/// value type.
	/// </summary>
	public SpanList(SpanList src)
	{
		this._begin = src._begin;
		this.spans = new List<RunSpan>(src.spans);
	}

	public int DefaultSize
	{
		get { return this._begin; }
		set
		{
			if (value < 0)
			{
				throw new InvalidOperationException();
			}
			this._begin = value;
		}
	}

	/// <summary>
	/// Item count, not total size: the last run's end index plus one. The sum of all sizes is the
	/// last run's Cumulative.
	/// </summary>
	public int TotalSize
	{
		get
		{
			if (this.spans.Count == 0)
			{
				return 0;
			}

			RunSpan lastSection = this.spans[this.spans.Count - 1];
			return lastSection.Start + lastSection.Count;
		}
	}

	public void AppendDefault()
	{
		AppendSized(1, this._begin);
	}

	public void Append(int count)
	{
		AppendSized(count, this._begin);
	}

	/// <summary>
	/// Adds count items of size begin after the last item, extending the last run when its size
	/// equals begin. Example with default 20: Append(3) gives (0,3,60); AppendSized(2,5) then adds
	/// (3,2,70) because 5 differs from 20.
	/// </summary>
	public void AppendSized(int count, int begin)
	{
		if (count <= 0 || begin < 0)
		{
			throw new InvalidOperationException();
		}

		if (this.spans.Count == 0)
		{
			this.spans.Add(new RunSpan(0, count, count * begin));
			return;
		}

		int lastIndex = this.spans.Count - 1;
		RunSpan lastSection = this.spans[lastIndex];
		// Per-item size of the last run, recovered from the running totals.
		int lastBegin = this.GetBegin(lastIndex, true);
		if (lastBegin == begin)
		{
			// merge added section to the last section.
			this.spans[lastIndex] = new RunSpan(lastSection.Start, lastSection.Count + count, lastSection.Cumulative + count * begin);
		}
		else
		{
			this.spans.Add(new RunSpan(lastSection.Start + lastSection.Count, count, lastSection.Cumulative + count * begin));				
		}
	}

	public void InsertDefault(int col)
	{
		InsertSpan(col, 1, this._begin);
	}

	public void InsertSized(int index, int begin)
	{
		InsertSpan(index, 1, begin);
	}

	public void InsertCount(int index, int len)
	{
		InsertSpan(index, len, this._begin);
	}

	/// <summary>
	/// Inserts len items of size begin before the item at index, shifting later items up. index may
	/// equal TotalSize only to append; any other index outside the runs raises
	/// IndexOutOfRangeException.
	/// </summary>
	public void InsertSpan(int index, int len, int begin)
	{
		int secIndex = Find(index);
		if (secIndex < 0)
		{
			// Find returned the complement of the insertion point; with an empty list this is 0,
			// which matches TotalSize 0, so the first run is appended.
			secIndex = ~secIndex;
			if (secIndex == this.spans.Count && index == this.TotalSize)
			{
				AppendSized(len, begin);
				return; // return if inserted at the end.
			}
			else
			{
				throw new IndexOutOfRangeException();
			}
		}

		// Reached only for an index inside a run; the append path above relies on AppendSized's
		// own check, which raises InvalidOperationException instead.
		if (len <= 0 || begin < 0)
		{
			throw new ArgumentOutOfRangeException();
		}

		// Total size the insertion adds; every later run's Cumulative grows by it.
		int addedSize = begin * len;
		int secCount = this.spans.Count;
		RunSpan sec = this.spans[secIndex];
		// Per-item size of the run containing index. If it equals begin the run just grows;
		// otherwise the new items become their own run, placed before the run when index is its
		// Start, or the run is split into head, new run and tail. Split example: run (0,5,100) of
		// size 20, inserting 2 items of size 10 at 2 gives head (0,2,40), new (2,2,60), tail
		// (4,3,120), since 100-3*20=40.
		int coefficient = this.GetBegin(secIndex, true);
		int i;

		// insert range in the previous area.
		if (coefficient == begin)
		{
			// just increase the sizes.
			this.spans[secIndex] = new RunSpan(sec.Start, sec.Count + len, sec.Cumulative + addedSize);
			// Later runs move up by len items and addedSize in total; their per-item sizes stay
			// the same because their own total and the previous total grow equally.
			for (i = secIndex + 1; i < secCount; i++)
			{
				sec = this.spans[i];
				this.spans[i] = new RunSpan(sec.Start + len, sec.Count, sec.Cumulative + addedSize);
			}
		}
		else
		{
			// insert added range section.
			if (index == sec.Start)
			{
				// case 1. insert added section before secIndex.

				/* check if added section share the same coefficient with the previous section.
				 * if they share the same coefficient with each other, merge them.
				 * otherwise, just insert a section.
				 */
				if (secIndex > 0 && begin == this.GetBegin(secIndex - 1, true))
				{
					// The previous run already has size begin, so it absorbs the new items and the
					// run at secIndex and all after it shift.
					sec = this.spans[secIndex - 1];
					this.spans[secIndex - 1] = new RunSpan(sec.Start, sec.Count + len, sec.Cumulative + addedSize);
					for (i = secIndex; i < secCount; i++)
					{
						sec = this.spans[i];
						this.spans[i] = new RunSpan(sec.Start + len, sec.Count, sec.Cumulative + addedSize);
					}
				}
				else
				{
					// Opens a slot at secIndex: a shifted copy of the last run is appended, then
					// each run from secCount-2 down to secIndex is copied one place right,
					// backwards so nothing is overwritten before it is read.
					sec = this.spans[secCount - 1];
					this.spans.Add(new RunSpan(sec.Start + len, sec.Count, sec.Cumulative + addedSize));

					for (i = secCount - 2; i >= secIndex; i--)
					{
						sec = this.spans[i];
						this.spans[i + 1] = new RunSpan(sec.Start + len, sec.Count, sec.Cumulative + addedSize);
					}
					// The new run's total is the previous run's total plus addedSize, or just
					// addedSize when it becomes the first run.
					if (secIndex == 0)
					{
						this.spans[secIndex] = new RunSpan(index, len, addedSize);
					}
					else
					{
						RunSpan prevSection = this.spans[secIndex - 1];
						this.spans[secIndex] = new RunSpan(index, len, prevSection.Cumulative + addedSize);
					}
				}
			}
			else
			{
				/* case 2. insert two sections:
				 * one section with the same coefficient and the next section with a different coefficient.
				 */

				RunSpan[] insertSections = new RunSpan[]{
new RunSpan(sec.Start, index - sec.Start, sec.Cumulative - (sec.Start + sec.Count - index) * coefficient),
new RunSpan(index, len, sec.Cumulative - (sec.Start + sec.Count - index) * coefficient + addedSize)
				};

				// adjust the next section.
				this.spans[secIndex] = new RunSpan(index + len, sec.Start + sec.Count - index, sec.Cumulative + addedSize);
				// adjust the rest sections.
				for (i = secIndex + 1; i < secCount; i++)
				{
					// Runs after the split one shift like the rest; the head and the new run are
					// then inserted in front of the tail, which now sits at secIndex.
					sec = this.spans[i];
					this.spans[i] = new RunSpan(sec.Start + len, sec.Count, sec.Cumulative + addedSize);
				}
				// insert added two sections.
				this.spans.InsertRange(secIndex, insertSections);
			}
		}
	}

	public void RemoveAt(int index)
	{
		Remove(index, 1);
	}

	/// <summary>
	/// Removes len items starting at index, shifting later items down. index must lie in a run and
	/// index+len must not exceed TotalSize, otherwise ArgumentOutOfRangeException.
	/// </summary>
	public void Remove(int index, int len)
	{
		if (len <= 0)
		{
			throw new ArgumentOutOfRangeException();
		}

		int secIndex = Find(index);
		if (secIndex < 0)
		{
			throw new ArgumentOutOfRangeException();
		}

		int removeEnd = index + len;
		if (index + len > this.TotalSize)
		{
			throw new ArgumentOutOfRangeException();
		}

		int secCount = this.spans.Count;
		RunSpan sec = this.spans[secIndex];
		// Per-item size of the first affected run; within one run the removed size is this times
		// len.
		int coefficient = this.GetBegin(secIndex, true);
		int size;
		int i;

		if (removeEnd <= sec.Start + sec.Count)
		{
			// remove section only in this section.
			size = coefficient * len;

			// Removing a whole run can leave two neighbours of equal size, which are then joined
			// into one.
			if (index == sec.Start && len == sec.Count)
			{
				// remove the whole section.
				int removeCount = 1;

				// check to see whether it is possible to merge previous section and section after the removed section. If so, merge it.
				if (secIndex > 0 && secIndex < secCount - 1
					&& this.GetBegin(secIndex - 1, true) == this.GetBegin(secIndex + 1, true))
				{
					// The previous run takes the next run's items and its total less the removed
					// size; e.g. runs (0,2,40) size 20, (2,1,45) size 5, (3,3,105) size 20 minus
					// item 2 become (0,5,100).
					sec = this.spans[secIndex - 1];
					RunSpan nextSec = this.spans[secIndex + 1];
					this.spans[secIndex - 1] = new RunSpan(sec.Start, sec.Count + nextSec.Count, nextSec.Cumulative - size);

					removeCount++;
				}

				// Runs after the removed (and merged) ones move left by removeCount slots and down
				// by len items and size; the duplicated slots left at the end are dropped next.
				for (i = secIndex + removeCount; i < secCount; i++)
				{
					sec = this.spans[i];
					this.spans[i - removeCount] =new RunSpan(sec.Start - len, sec.Count, sec.Cumulative - size);
				}
				this.spans.RemoveRange(secCount - removeCount, removeCount);
			}
			else
			{
				// A partial removal inside one run only shrinks its count and total.
				this.spans[secIndex] = new RunSpan(sec.Start, sec.Count - len, sec.Cumulative - size);
				for (i = secIndex + 1; i < secCount; i++)
				{
					sec = this.spans[i];
					this.spans[i] = new RunSpan(sec.Start - len, sec.Count, sec.Cumulative - size);
				}
			}
			return;
		}

		// remove section across the sections.
		int size2;
		// The range starts at the first run's Start, so that run goes entirely; size2 accumulates
		// the size of every removed item.
		if (index == sec.Start)
		{
			size2 = coefficient * sec.Count;
			int secIndex2 = secIndex + 1;

			// Adds each whole run the range covers; stops at the run where the range ends partway,
			// leaving secIndex2 on it, or at secCount when the range reaches the last item.
			do
			{
				sec = this.spans[secIndex2];
				coefficient = this.GetBegin(secIndex2, true);
				if (removeEnd >= sec.Start + sec.Count)
				{
					size2 += coefficient * sec.Count;
					secIndex2++;
				}
				else
				{
					size2 += coefficient * (removeEnd - sec.Start);
					break;
				}
			} while (secIndex2 < secCount);

			// A run with surviving items remains at secIndex2; its remainder is joined to the run
			// before secIndex when their sizes match, or else written at secIndex.
			if (secIndex2 < secCount)
			{
				// case: the last section is not a part of the removed section.

				// if there is a section before the last non-removed section, and it has the same coefficient,
				// merge the two sections. 
				if (secIndex > 0 && coefficient == this.GetBegin(secIndex - 1, true))
				{
					// merge
					RunSpan prevSection = this.spans[secIndex - 1];
					this.spans[secIndex - 1] = new RunSpan(prevSection.Start, prevSection.Count + (sec.Start + sec.Count - index - len), sec.Cumulative - size2);
					secIndex--; // decrease index to remove the last merged section.
				}
				else
				{
					// adjust
					this.spans[secIndex] = new RunSpan(index, sec.Start + sec.Count - index - len, sec.Cumulative - size2);
				}

				// adjust the rest sections.
				for (i = secIndex2 + 1; i < secCount; i++)
				{
					sec = this.spans[i];
					// Moves the runs after secIndex2 left so they follow the slot just written;
					// secIndex2 - secIndex slots are freed.
					this.spans[i - secIndex2 + secIndex] = new RunSpan(sec.Start - len, sec.Count, sec.Cumulative - size2);
				}

			}
			// Drops the duplicated slots at the end; when the range reached the last item this
			// removes runs from secIndex to the end.
			this.spans.RemoveRange(secCount - secIndex2 + secIndex, secIndex2 - secIndex);
		}
		else
		{
			// Removal starts inside the first run, whose head survives. Example: runs (0,3,60)
			// size 20, (3,2,70) size 5, (5,4,110) size 10; Remove(1,5) computes size 40 and size2
			// 60, leaving (0,1,20) and (1,3,50).
			int secIndex2;
			bool sameCoefficientAfterRemoving = false;

			// we do adjust later.

			size = coefficient * (sec.Start + sec.Count - index);
			size2 = size;
			secIndex2 = secIndex + 1;

			do
			{
				sec = this.spans[secIndex2];
				if (removeEnd >= sec.Start + sec.Count)
				{
					size2 += this.GetBegin(secIndex2, true) * sec.Count;
					secIndex2++;
				}
				else
				{
					int coefficient2 = this.GetBegin(secIndex2, true);
					size2 += coefficient2 * (removeEnd - sec.Start);
					// Equal sizes mean the first run's head and the last run's remainder touch
					// after removal and become one run.
					if (coefficient == coefficient2)
					{
						sameCoefficientAfterRemoving = true;
					}
					break;
				}
			} while (secIndex2 < secCount);

			// adjust
			RunSpan firstSec = this.spans[secIndex];
			if (sameCoefficientAfterRemoving)
			{
				// Joined run spans from the first run's Start through the end of the last run's
				// remainder, with the last run's total less size2.
				this.spans[secIndex] = new RunSpan(firstSec.Start, sec.Start + sec.Count - firstSec.Start - len, sec.Cumulative - size2);
				for (i = secIndex2 + 1; i < secCount; i++)
				{
					sec = this.spans[i];
					this.spans[i - secIndex2 + secIndex] = new RunSpan(sec.Start - len, sec.Count, sec.Cumulative - size2);
				}

				this.spans.RemoveRange(secCount - secIndex2 + secIndex, secIndex2 - secIndex);
			}
			else
			{
				// The first run keeps only the items before index; its total loses just the part
				// removed from it.
				this.spans[secIndex] = new RunSpan(firstSec.Start, index - firstSec.Start, firstSec.Cumulative - size);
				if (secIndex2 < secCount)
				{
					// The last run's remainder moves right after the head, starting at index, and
					// runs beyond it shift to follow.
					this.spans[secIndex + 1] = new RunSpan(index, sec.Start + sec.Count - index - len, sec.Cumulative - size2);
					// remove the rest;
					for (i = secIndex2 + 1; i < secCount; i++)
					{
						sec = this.spans[i];
						this.spans[i - secIndex2 + secIndex + 1] = new RunSpan(sec.Start - len, sec.Count, sec.Cumulative - size2);
					}
				}

				// Removes the unused slots; none are freed when the range ends inside the run
				// right after the first.
				if (secIndex2 - secIndex - 1 > 0)
				{
					this.spans.RemoveRange(secCount - secIndex2 + secIndex + 1, secIndex2 - secIndex - 1);	
				}
			}
		}
	}

	public void Clear()
	{
		this.spans.Clear();
	}

	/// <summary>
	/// Returns the per-item size of the item at an index; the argument here is an item index, not a
	/// run index.
	/// </summary>
	public int GetSize(int secIndex)
	{
		return this.GetBegin(secIndex, false);
	}

	/// <summary>
	/// With isIndex true secIndex is a run index, otherwise an item index resolved by Find. Returns
	/// (Cumulative - previous Cumulative) / Count, or throws ArgumentOutOfRangeException outside
	/// the runs.
	/// </summary>
	private int GetBegin(int secIndex, bool isIndex)
	{
		if (!isIndex)
		{
			secIndex = Find(secIndex);
		}

		if (secIndex < 0 || secIndex >= this.spans.Count)
		{
			throw new ArgumentOutOfRangeException();				
		}

		int preBegin=0;
		if (secIndex > 0)
		{
			preBegin = this.spans[secIndex - 1].Cumulative;
		}

		RunSpan sec = this.spans[secIndex];
		return (sec.Cumulative - preBegin) / sec.Count;
	}

	/// <summary>
	/// Total size of len items from index, taken from the end value of GetRange.
	/// </summary>
	public int GetRangeSize(int index, int len)
	{
		int result;
		int result2;
		GetRange(index, len, out result, out result2);
		return result2;
	}

	public void SetSize(int index, int size)
	{
		SetRange(index, 1, size);
	}

	/// <summary>
	/// Replaces sizes by removing the range and reinserting it with the new size; for a range at
	/// the end, InsertSpan's append path runs because index then equals TotalSize.
	/// </summary>
	public void SetRange(int index, int count, int size)
	{
		this.Remove(index, count);
		this.InsertSpan(index, count, size);
	}

	/// <summary>
	/// Position where the item at offset (an item index) begins: previous run's total plus the
	/// per-item size times the items before it in its run. With runs (0,3,60) size 20 and (3,2,70)
	/// size 5, GetPosition(4) is 60 + 5*1 = 65.
	/// </summary>
	public int GetPosition(int offset)
	{
		int begin = 0;
		int result;
		int secIndex = Find(offset);
		if (secIndex < 0 || secIndex >= this.spans.Count)
		{
			throw new ArgumentOutOfRangeException();
		}

		if (secIndex > 0)
		{
			begin = this.spans[secIndex - 1].Cumulative;
		}

		RunSpan sec = this.spans[secIndex];
		int coefficient = (sec.Cumulative - begin) / sec.Count;
		result = begin + coefficient * (offset - sec.Start);
		return result;
	}

	/// <summary>
	/// Same lookup as GetPosition, also returning the item's size.
	/// </summary>
	public void GetSpanInfo(int offset, out int begin, out int size)
	{
		int preBegin = 0;
		int secIndex = this.Find(offset);
		if (secIndex < 0 || secIndex >= this.spans.Count)
		{
			throw new ArgumentOutOfRangeException();
		}

		if (secIndex > 0)
		{
			preBegin = this.spans[secIndex - 1].Cumulative;
		}

		RunSpan sec = this.spans[secIndex];
		size = (sec.Cumulative - preBegin) / sec.Count;
		begin = preBegin + size * (offset - sec.Start);
	}

	/// <summary>
	/// start is the position of index; end receives the extent of the range, not an end position:
	/// the last item's position plus its size minus start. With the runs above, GetRange(2,2) gives
	/// start 40 and end 60+5-40 = 25.
	/// </summary>
	public void GetRange(int index, int len, out int start, out int end)
	{
		if (len <= 0)
		{
			throw new ArgumentOutOfRangeException();
		}

		start = this.GetPosition(index);
		int start2, end2;
		GetSpanInfo(index + len - 1, out start2, out end2);
		end = start2 + end2 - start;
	}

	/// <summary>
	/// Maps a position back to an item: firstIndex is the item containing offset and lastIndex the
	/// distance from that item's start. first picks, at run edges and zero-size runs, between the
	/// earlier and the later candidate.
	/// </summary>
	public void LocateOffset(int offset, bool first, out int firstIndex, out int lastIndex)
	{
		if (offset < 0)
		{
			throw new ArgumentOutOfRangeException();
		}

		// FindBegin treats each run's range [previous total, own total] as inclusive, so a
		// boundary offset may match either neighbour; a miss means offset lies past the last
		// total.
		int secIndex = FindBegin(offset);
		if (secIndex < 0)
		{
			secIndex = ~secIndex;
		}

		int preBegin = 0;
		if (secIndex > 0)
		{
			RunSpan preSec = this.spans[secIndex - 1];
			preBegin = preSec.Cumulative;
		}

		// Beyond all items: report TotalSize and how far past the last total offset lies.
		if (secIndex == this.spans.Count)
		{
			// it is last non-proceeding offset.
			firstIndex = this.TotalSize; // the index of (last offset + 1)
			lastIndex = offset - preBegin; // the last offset - the begin of (last offset + 1)
			return;
		}

		RunSpan sec = this.spans[secIndex];
		int coefficient = (sec.Cumulative - preBegin) / sec.Count;
		// A zero-size run covers a single position, so either its first item or the item after it
		// is reported.
		if (coefficient == 0)
		{
			if (first)
			{
				firstIndex = sec.Start;
			}
			else
			{
				firstIndex = sec.Start + sec.Count;
			}
		}
		else
		{
			// offset on the run's right edge belongs to the item after the run; when not asking
			// for first and not at the last run, the next run is examined, and if it has zero size
			// the item after it is reported, otherwise its first item.
			if (offset == sec.Cumulative)
			{
				if (first || secIndex == this.spans.Count-1)
				{
					firstIndex = sec.Start+sec.Count;
				}
				else
				{
					secIndex++;
					preBegin = offset;
					sec = this.spans[secIndex];
					coefficient = (sec.Cumulative - preBegin) / sec.Count;
					if (coefficient == 0)
					{
						firstIndex = sec.Start + sec.Count;
					}
					else
					{
						firstIndex = sec.Start;
					}
				}
			}
			else
			{
				if (first)
				{
					// A zero previous total at offset 0 means the preceding run has zero size;
					// asking for first then reports that run's start.
					if (offset == 0 && preBegin == 0 && secIndex > 0)
					{
						sec = this.spans[secIndex-1];
					}
				}
				// Example: run (0,3,60) of size 20 and offset 45 give firstIndex 0+45/20 = 2 and
				// lastIndex 45-2*20 = 5.
				firstIndex = sec.Start + (offset - preBegin) / coefficient;
			}
		}

		lastIndex = offset - preBegin - (firstIndex - sec.Start) * coefficient;
	}

	public int GetPreviousNonZero(int idx, bool skipHiddenColumn)
	{
		if (!skipHiddenColumn)
		{
			if (idx == 0)
			{
				return -1;
			}
			return this.GetPreviousNonZero(idx - 1, false);
		}
		if (idx < 0 || idx >= this.TotalSize)
		{
			throw new IndexOutOfRangeException();
		}
		// An item in a zero-size run is replaced by the last item of the run before it, or -1 when
		// its run is the first; an item with a size is returned as is.
		int secIndex = this.Find(idx);
		if (this.GetBegin(secIndex, true) == 0)
		{
			if (secIndex == 0)
			{
				return -1;
			}
			return this.spans[secIndex - 1].End;
		}
		return idx;
	}

	public int GetNextNonZero(int idx, bool skipHiddenColumn)
	{
		if (!skipHiddenColumn)
		{
			if (idx == this.TotalSize - 1)
			{
				return -1;
			}
			return this.GetNextNonZero(idx + 1, false);
		}
		if (idx < 0 || idx >= this.TotalSize)
		{
			throw new IndexOutOfRangeException();
		}
		// An item in a zero-size run is replaced by the first item of the next run, or -1 when its
		// run is the last.
		int secIndex = this.Find(idx);
		if (this.GetBegin(secIndex, true) == 0)
		{
			if (secIndex == this.spans.Count - 1)
			{
				return -1;
			}
			return this.spans[secIndex + 1].Start;
		}
		return idx;
	}

	/// <summary>
	/// Returns idx when its item has a size; otherwise the start of the next run if that lies
	/// inside [idx, idx+width), else -1.
	/// </summary>
	public int GetNonZeroBoundary(int idx, int width)
	{
		if (idx < 0 || width <= 0 || idx + width > this.TotalSize)
		{
			throw new IndexOutOfRangeException();
		}
		int secIndex = this.Find(idx);
		if (this.GetBegin(secIndex, true) == 0)
		{
			if (secIndex == this.spans.Count - 1)
			{
				return -1;
			}
			int nextIndex = this.spans[secIndex + 1].Start;
			if (nextIndex < idx + width)
			{
				return nextIndex;
			}
			return -1;
		}
		return idx;
	}

	/// <summary>
	/// True when idx's item has a size, or when it sits in a zero-size run followed by a sized run
	/// that starts inside the width-item window.
	/// </summary>
	public bool IsNonZeroRange(int idx, int width)
	{
		if (idx < 0 || width <= 0 || idx + width > this.TotalSize)
		{
			throw new IndexOutOfRangeException();
		}
		int startIndex = this.Find(idx);
		if (this.GetBegin(startIndex, true) == 0)
		{
			if (startIndex == this.spans.Count - 1)
			{
				return false;
			}
			return this.spans[startIndex + 1].Start < idx + width && this.GetBegin(startIndex + 1, true) > 0;
		}
		return true;
	}

	private int Find(int index)
	{
		return Find(index, 0, this.spans.Count - 1);
	}

	/// <summary>
	/// Binary search for the run holding an item index; returns its slot, or the complement of the
	/// slot where it would go. With runs (0,3),(3,2), Find(4) is 1 and Find(7) is ~2 = -3.
	/// </summary>
	private int Find(int index, int minIndex, int maxIndex)
	{
		int count = this.spans.Count;

		minIndex = Math.Max(0, minIndex);
		maxIndex = Math.Min(maxIndex, count - 1);

		while (minIndex <= maxIndex)
		{
			int middle = minIndex + ((maxIndex - minIndex) >> 1);
			if (this.spans[middle].Start > index)
			{
				// this index is in between minIndex and middle - 1
				maxIndex = middle - 1;
			}
			else if (this.spans[middle].End < index)
			{
				// this index is in between middle + 1 and maxIndex
				minIndex = middle + 1;
			}
			else
			{
				// found.
				return middle;
			}
		}
		return ~minIndex;
	}

	private int FindBegin(int offset)
	{
		return FindBegin(offset, 0, this.spans.Count - 1);
	}

	/// <summary>
	/// Binary search by position over the runs' running totals; a negative offset returns minIndex
	/// without complementing.
	/// </summary>
	private int FindBegin(int offset, int minIndex, int maxIndex)
	{
		if (offset < 0)
		{
			return minIndex;
		}

		int count = this.spans.Count;

		minIndex = Math.Max(0, minIndex);
		maxIndex = Math.Min(maxIndex, count - 1);

		while (minIndex <= maxIndex)
		{
			int middle = minIndex + ((maxIndex - minIndex) >> 1);
			// This run's range starts at the previous run's total, or 0 for the first run.
			int begin = middle == 0 ? 0 : this.spans[middle - 1].Cumulative;
			if (begin > offset)
			{
				// this offset is in between minIndex and middle-1
				maxIndex = middle - 1;
			}
			else if (this.spans[middle].Cumulative < offset)
			{
				// this offset is in between middle+1 and maxIndex
				minIndex = middle + 1;
			}
			else
			{
				// found.
				return middle;
			}
		}
		return ~minIndex;
	}
	
	/// <summary>
	/// Moves count items from index so they sit before item toIndex of the original order, keeping
	/// each item's size. toIndex may not fall inside the moved block, and arguments outside the
	/// items raise IndexOutOfRangeException.
	/// </summary>
	public void MoveRange(int index, int toIndex, int count)
	{
		if ((index <= toIndex) && (toIndex < (index + count)))
		{
			throw new IndexOutOfRangeException();
		}

		if (index < 0 || (count <= 0) || ((index + count) > this.TotalSize) || (toIndex < 0) || (toIndex > this.TotalSize))
		{
			throw new IndexOutOfRangeException();
		}

		int oldSectionsCount = this.spans.Count;

		int oldSecStartIndex = this.Find(index);
		int oldSecEndIndex = this.Find(index + count - 1);

		// Each entry is a piece of the moved block, Width = item count and Height = per-item size,
		// in order. Example: moving items 1-4 over runs (0,3) size 20 and (3,2) size 5 records
		// (2,20) then (2,5).
		List<Size> sizes = new List<Size>();

		// calculate sizes for restoring intervals after removed.
		for (int i = oldSecStartIndex; i <= oldSecEndIndex; i++)
		{
			if (oldSecStartIndex == oldSecEndIndex)
			{
				sizes.Add(new Size(count, this.GetBegin(oldSecStartIndex, true)));
			}
			else
			{
				RunSpan oldSec = this.spans[i];

				if (i == oldSecStartIndex)
				{
					sizes.Add(new Size(oldSec.Start + oldSec.Count - index, this.GetBegin(i, true)));
				}
				else if (i == oldSecEndIndex)
				{
					sizes.Add(new Size(index + count - oldSec.Start, this.GetBegin(i, true)));
				}
				else
				{
					sizes.Add(new Size(oldSec.Count, this.GetBegin(i, true)));
				}
			}
		}

		// Run holding the destination, or the run count when toIndex equals TotalSize.
		int newSecStartIndex = this.Find(toIndex);
		if (newSecStartIndex < 0)
		{
			newSecStartIndex = ~newSecStartIndex;
		}

		/* delete copied sections */
		RunSpan[] tempSections = null;

		int removeBeginIndex = 0;
		// Runs beyond both source and destination keep the same Start and total after a move,
		// since the count and sizes before them are unchanged, so they are detached here and
		// reattached at the end.
		if (index <= toIndex)
		{
			if (newSecStartIndex == oldSectionsCount)
			{
				removeBeginIndex = oldSectionsCount;
			}
			else
			{
				removeBeginIndex = newSecStartIndex + 1;
			}
		}
		else
		{
			// Moving backwards: keep the run holding the source's end, plus the next one when the
			// source ends exactly at that run's end, so Remove can still see the run after the
			// removed block.
			if (this.spans[oldSecEndIndex].End > index + count - 1)
			{
				removeBeginIndex = oldSecEndIndex + 1;
			}
			else
			{
				removeBeginIndex = oldSecEndIndex + 2;
			}
		}
		if (removeBeginIndex < oldSectionsCount)
		{
			// save sections to be removed.
			tempSections = new RunSpan[oldSectionsCount - removeBeginIndex];
			this.spans.CopyTo(removeBeginIndex, tempSections, 0, oldSectionsCount - removeBeginIndex);

			// remove sections.
			this.spans.RemoveRange(removeBeginIndex, oldSectionsCount - removeBeginIndex);
		}

		// remove moved items
		this.Remove(index, count);

		// adjust toIndex if toIndex is positioned after index.
		if (toIndex > index)
		{
			// Removing the block shifted later items down by count, so a destination after the
			// source shifts too.
			toIndex -= count;
		}

		// restore moved items
		for (int i = 0; i < sizes.Count; i++)
		{
			// Reinserts each piece with its recorded size; consecutive pieces land one after
			// another.
			this.InsertSpan(toIndex, sizes[i].Width, sizes[i].Height);
			toIndex += sizes[i].Width;
		}

		// restore all removed sections
		if (tempSections != null)
		{
			// Detached runs are appended with their saved values, which already fit after the
			// moved items.
			this.spans.AddRange(tempSections);
		}
	}
}
