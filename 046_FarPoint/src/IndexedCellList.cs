/*
 * Keeps items in two parallel lists, items and their integer positions, in ascending position
 * order so one index addresses both. Searches and inserts go through SortedIndexSearch binary
 * searches over the positions. When T is CellRange, a list can stand for a row or column group
 * whose crossIndex holds the lists of the other direction, and ChangeKey moves each range within
 * those lists when the group key changes.
 */
using System.Collections.Generic;
using FarPoint.Win.Spread.Model;

/// <summary>
/// 位置で昇順に並べた要素のリストを表します。
/// </summary>
/// <typeparam name="T">要素のデータ型を指定します。</typeparam>
internal class IndexedCellList<T>
{
	private List<T> items;
	private List<int> positions;
	private int groupKey;
	private bool byRow;
	private IndexedCellList<IndexedCellList<CellRange>> crossIndex;

	public int GroupKey
	{
		get { return groupKey; }
	}

	public IndexedCellList(int groupKey, IndexedCellList<IndexedCellList<CellRange>> crossIndex, bool byRow) : this()
	{
		this.groupKey = groupKey;
		this.crossIndex = crossIndex;
		this.byRow = byRow;
	}

	public IndexedCellList()
	{
		items = new List<T>();
		positions = new List<int>();
	}

	// グループのキーを変更し、各セル範囲の行または列を更新して他方の索引を並べ直します。
	public void ChangeKey(int key)
	{
		// Only CellRange lists react, and an unchanged key does nothing.
		if (typeof(T) != typeof(CellRange) || groupKey == key)
		{
			return;
		}

		groupKey = key;
		List<CellRange> ranges = (object)items as List<CellRange>;
		for (int i = 0, count = items.Count; i < count; i++)
		{
			CellRange range = ranges[i];
			if (byRow)
			{
				// For a row group each range is removed from its column's list under the old row
				// and reinserted under the new one, keeping that list sorted.
				IndexedCellList<CellRange> other = crossIndex.GetByPosition(range.Column);
				other.RemoveByPosition(range.Row);
				range.Row = key;
				other.InsertSorted(range.Row, range);
			}
			else
			{
				IndexedCellList<CellRange> other = crossIndex.GetByPosition(range.Row);
				other.RemoveByPosition(range.Column);
				range.Column = key;
				other.InsertSorted(range.Column, range);
			}
		}
	}

	public List<int> Positions
	{
		get { return positions; }
	}

	public void Clear()
	{
		positions.Clear();
		items.Clear();
	}

	public T GetByPosition(int position)
	{
		int index = SortedIndexSearch.BinarySearchExact(position, 0, this.Count - 1, positions);
		return this[index];
	}

	public T this[int index]
	{
		get
		{
			// Out-of-range indexes give default(T) instead of throwing.
			if (0 <= index && index < items.Count)
			{
				return items[index];
			}
			return default(T);
		}
	}

	public int Count
	{
		get { return items.Count; }
	}

	public void InsertSorted(int position, T item)
	{
		int index = SortedIndexSearch.BinarySearchBeforeKey(position, 0, positions.Count - 1, positions, true);
		// A negative search result inserts at the front; otherwise the item goes right after the
		// returned index.
		positions.Insert(index < 0 ? 0 : index + 1, position);
		items.Insert(index < 0 ? 0 : index + 1, item);
	}

	public void RemoveAtIndex(int index)
	{
		// Out-of-range indexes are ignored.
		if (index >= 0 && index < this.Count)
		{
			items.RemoveAt(index);
			positions.RemoveAt(index);
		}
	}

	public void RemoveByPosition(int position)
	{
		int index = SortedIndexSearch.BinarySearchExact(position, 0, this.Positions.Count - 1, positions);
		this.RemoveAtIndex(index);
	}
}
