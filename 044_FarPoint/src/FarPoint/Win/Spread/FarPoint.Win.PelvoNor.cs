/*
 * Keeps sets of integer positions as sorted, disjoint, inclusive ranges and finds positions by
 * binary search over them. RangeSet stores only membership: SetSpan either adds a span (supportRle
 * true) or clears it (false). To keep the list sorted and disjoint, it trims, splits, widens or
 * deletes the ranges next to the span. RangeMap<T> keeps a range list and an object list in step,
 * so the object at a list position belongs to the range at the same position, and every insert or
 * remove touches both lists together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
	[Serializable]
	internal class RangeSet : IEnumerable<int>
	{
		/// <summary>
		/// Kept sorted by Start with no overlaps; every search and edit below depends on that
		/// order.
		/// </summary>
		private List<LinearRange> m_rangeList = new List<LinearRange>();

		public int Count
		{
			get
			{
				return m_rangeList.Count;
			}
		}

		public void Clear()
		{
			m_rangeList.Clear();
		}

		private int BinarySearchIndex(int index)
		{
			return BinarySearchIndex(index, 0, m_rangeList.Count - 1);
		}

		/// <summary>
		/// Returns the position of the range holding index, or ~low, the complement of where such a
		/// range would be inserted. For example, with [2,4],[8,10] and index 6, low becomes 1 and
		/// high 0, giving ~1. Low and high are clamped, so callers may pass a complement or a stale
		/// bound.
		/// </summary>
		private int BinarySearchIndex(int index, int low, int high)
		{
			int count = Count;
			low = Math.Max(0, low);
			high = Math.Min(high, count - 1);
			while (low <= high)
			{
				int addPos = low + ((high - low) >> 1);
				if (m_rangeList[addPos].Start > index)
				{
					high = addPos - 1;
				}
				else if (m_rangeList[addPos].End < index)
				{
					low = addPos + 1;
				}
				else
				{
					return addPos;
				}
			}
			return ~low;
		}

		public bool Contains(int index)
		{
			return BinarySearchIndex(index) >= 0;
		}

		public void SetPosition(int index, bool supportRle)
		{
			SetSpan(index, 1, supportRle);
		}

		public void SetRange(LinearRange range, bool supportRle)
		{
			SetSpan(range.Start, range.Length, supportRle);
		}

		public void SetSpan(int index, int length, bool supportRle)
		{
			if (length < 1)
			{
				return;
			}
			// End is inclusive: index 3 with length 7 gives end 9.
			int end = index + length - 1;
			int startPos = BinarySearchIndex(index);
			// Because ranges are sorted, end is searched only from startPos onward, and a
			// one-position span reuses the first result.
			int endPos = ((length == 1) ? startPos : BinarySearchIndex(end, startPos, Count - 1));
			if (startPos < 0)
			{
				// Index lies in a gap; startPos now names the first range after it.
				startPos = ~startPos;
				if (supportRle)
				{
					if (endPos < 0)
					{
						endPos = ~endPos;
						if (startPos < Count)
						{
							// Ranges from startPos up to endPos lie wholly inside the new span, so
							// the first is reused for it and the rest are removed.
							if (startPos < endPos)
							{
								if (startPos + 1 < endPos)
								{
									m_rangeList.RemoveRange(startPos + 1, endPos - startPos - 1);
								}
								m_rangeList[startPos] = new LinearRange(index, end);
							}
							else
							{
								m_rangeList.Insert(startPos, new LinearRange(index, end));
							}
						}
						else
						{
							m_rangeList.Insert(startPos, new LinearRange(index, end));
						}
					}
					else
					{
						// End falls inside range endPos, so the new range takes that range's End
						// and absorbs the ranges before it.
						if (startPos < endPos)
						{
							m_rangeList.RemoveRange(startPos, endPos - startPos);
						}
						m_rangeList[startPos] = new LinearRange(index, m_rangeList[startPos].End);
					}
				}
				else if (endPos < 0)
				{
					// When clearing from a gap, only ranges wholly inside the span are removed.
					endPos = ~endPos;
					if (startPos < Count && startPos < endPos)
					{
						m_rangeList.RemoveRange(startPos, endPos - startPos);
					}
				}
				else if (m_rangeList[endPos].End == end)
				{
					m_rangeList.RemoveRange(startPos, endPos + 1 - startPos);
				}
				else
				{
					// The range holding end keeps only its part after end.
					m_rangeList[endPos] = new LinearRange(end + 1, m_rangeList[endPos].End);
					if (startPos < endPos)
					{
						m_rangeList.RemoveRange(startPos, endPos - startPos);
					}
				}
			}
			else if (supportRle)
			{
				if (endPos < 0)
				{
					// Index lies inside range startPos, so that range is stretched to end and any
					// ranges it now covers are dropped.
					endPos = ~endPos;
					if (startPos + 1 < endPos)
					{
						m_rangeList.RemoveRange(startPos + 1, endPos - startPos - 1);
					}
					m_rangeList[startPos] = new LinearRange(m_rangeList[startPos].Start, end);
				}
				else
				{
					// For example, [2,4],[8,10] with SetSpan(3,7,true) gives [2,10].
					m_rangeList[startPos] = new LinearRange(m_rangeList[startPos].Start, m_rangeList[endPos].End);
					if (startPos < endPos)
					{
						m_rangeList.RemoveRange(startPos + 1, endPos - startPos);
					}
				}
			}
			else
			{
				if (endPos < 0)
				{
					endPos = ~endPos;
					// The range begins exactly at index, so it disappears along with the covered
					// ranges.
					if (m_rangeList[startPos].Start == index)
					{
						m_rangeList.RemoveRange(startPos, endPos - startPos);
						return;
					}
					if (startPos + 1 < endPos)
					{
						m_rangeList.RemoveRange(startPos + 1, endPos - startPos - 1);
					}
					m_rangeList[startPos] = new LinearRange(m_rangeList[startPos].Start, index - 1);
					return;
				}
				if (m_rangeList[startPos].Start == index)
				{
					if (m_rangeList[endPos].End == end)
					{
						m_rangeList.RemoveRange(startPos, endPos + 1 - startPos);
						return;
					}
					m_rangeList[endPos] = new LinearRange(end + 1, m_rangeList[endPos].End);
					if (startPos < endPos)
					{
						m_rangeList.RemoveRange(startPos, endPos - startPos);
					}
					return;
				}
				// RangeEnd is saved before the range is cut, so a split can rebuild its tail.
				int rangeEnd = m_rangeList[startPos].End;
				m_rangeList[startPos] = new LinearRange(m_rangeList[startPos].Start, index - 1);
				if (m_rangeList[endPos].End == end)
				{
					if (startPos < endPos)
					{
						m_rangeList.RemoveRange(startPos + 1, endPos - startPos);
					}
				}
				else if (startPos < endPos)
				{
					m_rangeList[endPos] = new LinearRange(end + 1, m_rangeList[endPos].End);
					if (startPos + 1 < endPos)
					{
						m_rangeList.RemoveRange(startPos + 1, endPos - startPos - 1);
					}
				}
				else
				{
					// The span sits inside one range, which is split in two: [2,10] with
					// SetSpan(5,2,false) becomes [2,4],[7,10].
					m_rangeList.Insert(startPos + 1, new LinearRange(end + 1, rangeEnd));
				}
			}
		}

		public bool TryGetRange(int index, out LinearRange range)
		{
			int pos = BinarySearchIndex(index);
			if (pos >= 0)
			{
				range = m_rangeList[pos];
				return true;
			}
			range = LinearRange.Empty;
			return false;
		}

		public bool TryGetSpan(int index, out int start, out int length)
		{
			int pos = BinarySearchIndex(index);
			if (pos >= 0)
			{
				start = m_rangeList[pos].Start;
				length = m_rangeList[pos].Length;
				return true;
			}
			// On a miss, start is index and length is 0.
			start = index;
			length = 0;
			return false;
		}

		/// <summary>
		/// Yields each position in ascending order, range by range, so a long range yields every
		/// integer it holds.
		/// </summary>
		IEnumerator<int> IEnumerable<int>.GetEnumerator()
		{
			int listEnd = m_rangeList.Count;
			for (int i = 0; i < listEnd; i++)
			{
				LinearRange range = m_rangeList[i];
				for (int j = range.Start; j <= range.End; j++)
				{
					yield return j;
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<int>)this).GetEnumerator();
		}
	}

	[Serializable]
	internal class RangeMap<T>
	{
		/// <summary>
		/// Entry i of this list is paired with entry i of m_objectList.
		/// </summary>
		protected LinearRangeList m_indexRangeList;

		private List<T> m_objectList;

		public RangeMap()
		{
			m_indexRangeList = new LinearRangeList();
			m_objectList = new List<T>();
		}

		[IndexerName("Item")]
		public T this[int index]
		{
			get
			{
				// A position covered by no range gives default(T).
				int num = m_indexRangeList.FindRangeIndex(index);
				if (num >= 0)
				{
					return m_objectList[num];
				}
				return default(T);
			}
		}

		public bool TryGet(int index, out LinearRange range, out T store)
		{
			int num = m_indexRangeList.FindRangeIndex(index);
			if (num >= 0)
			{
				range = m_indexRangeList[num];
				store = m_objectList[num];
				return true;
			}
			range = LinearRange.Empty;
			store = default(T);
			return false;
		}

		public void Add(LinearRange range, T category)
		{
			int num = m_indexRangeList.FindRangeIndex(range.Start);
			// A negative result is treated as the complement of an insertion point. The range is
			// accepted only if its Start lies in no range and the next range begins after its End;
			// otherwise the method throws and nothing changes.
			if (num < 0 && ((num = ~num) >= m_indexRangeList.Count || m_indexRangeList[num].Start > range.End))
			{
				m_indexRangeList.Insert(num, range);
				m_objectList.Insert(num, category);
				return;
			}
			throw new ArgumentOutOfRangeException();
		}

		public void Remove(LinearRange range)
		{
			int num = m_indexRangeList.BinarySearch(range);
			// Only a non-negative result removes anything, and it removes from both lists
			// together.
			if (num >= 0)
			{
				m_indexRangeList.RemoveAt(num);
				m_objectList.RemoveAt(num);
			}
		}

		public void RemovePosition(int index)
		{
			int num = m_indexRangeList.FindRangeIndex(index);
			if (num >= 0)
			{
				LinearRange linearRange = m_indexRangeList[num];
				// A one-position range is dropped entirely, along with its object.
				if (linearRange.Start == linearRange.End)
				{
					m_indexRangeList.RemoveAt(num);
					m_objectList.RemoveAt(num);
					return;
				}
				else if (linearRange.Start == index)
				{
					linearRange.Start = linearRange.Start + 1;
				}
				else if (linearRange.End == index)
				{
					linearRange.End = linearRange.End - 1;
				}
				else
				{
					// A middle position splits the range: [5,9] without 7 becomes [5,6] and [8,9],
					// and both map to the same object.
					LinearRange range = new LinearRange(index + 1, linearRange.End);
					linearRange.End = index - 1;
					m_indexRangeList.Insert(num + 1, range);
					m_objectList.Insert(num + 1, m_objectList[num]);
				}
				// The adjusted range is written back at num so the list holds the edited bounds.
				m_indexRangeList[num] = linearRange;
			}
		}

		public void Clear()
		{
			m_indexRangeList.Clear();
			m_objectList.Clear();
		}
	}
}
