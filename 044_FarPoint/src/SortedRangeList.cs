/*
 * Keeps items sorted by an integer key in two parallel lists, using BinarySearchHelper to find
 * positions. For CellRange lists linked through a parent list of lists, SetPosition moves every
 * range to a new row or column and re-keys it in the crossing list found through the parent.
 */
using System;
using System.Collections.Generic;

/// <remarks>
/// An ordered collection of items keyed by a number such as a row or column index.
/// Items are found by their key rather than by their index.
/// </remarks>
class SortedRangeList<a>
{
    /// <summary>
    /// Parallel to _keys: the item at index i belongs to the key at index i.
    /// </summary>
    List<a> _items;
    List<int> _keys;
    int _position;
    bool _horizontal;
    /// <summary>
    /// Holds the crossing lists: looked up by column when this list is horizontal, by row
    /// otherwise.
    /// </summary>
    SortedRangeList<SortedRangeList<FarPoint.Win.Spread.Model.CellRange>> _parent;
    public int Position { get { return _position; } }
    public SortedRangeList(int N, SortedRangeList<SortedRangeList<FarPoint.Win.Spread.Model.CellRange>> parent, bool horizontal)
        : this()
    {
        _position = N;
        _parent = parent;
        _horizontal = horizontal;
    }
    /// <summary>
    /// Acts only when a is CellRange and N changes. A horizontal list moves its ranges to row N;
    /// otherwise they move to column N. Example: position 3 to 7 with a range in column 5 removes
    /// key 3 from column 5's list and adds key 7.
    /// </summary>
    public void SetPosition(int N)
    {
        if (typeof(a) == typeof(FarPoint.Win.Spread.Model.CellRange))
        {
            if (_horizontal)
            {
                if (_position != N)
                {
                    _position = N;
                    List<FarPoint.Win.Spread.Model.CellRange> list = (object)this._items as List<FarPoint.Win.Spread.Model.CellRange>;
                    for (int ix = 0, lc = this._items.Count; ix < lc; ix += 1)
                    {
                        FarPoint.Win.Spread.Model.CellRange o = list[ix];
                        SortedRangeList<FarPoint.Win.Spread.Model.CellRange> ri = this._parent.FindItem(o.Column);
                        ri.RemoveByKey(o.Row);
                        o.Row = N;
                        ri.Add(o.Row, o);
                    }
                }
            }
            else
            {
                if (_position != N)
                {
                    _position = N;
                    List<FarPoint.Win.Spread.Model.CellRange> list = (object)this._items as List<FarPoint.Win.Spread.Model.CellRange>;
                    for (int ix = 0, lc = this._items.Count; ix < lc; ix += 1)
                    {
                        FarPoint.Win.Spread.Model.CellRange o = list[ix];
                        SortedRangeList<FarPoint.Win.Spread.Model.CellRange> ri = this._parent.FindItem(o.Row);
                        ri.RemoveByKey(o.Column);
                        o.Column = N;
                        ri.Add(o.Column, o);
                    }
                }
            }
        }
    }

    public SortedRangeList()
    {
        _items = new List<a>();
        _keys = new List<int>();
    }
    public List<int> Keys { get { return _keys; } }
    public void Clear()
    {
        _keys.Clear();
        _items.Clear();
    }
    /// <summary>
    /// An index outside the list yields default(a) through the indexer instead of throwing.
    /// </summary>
    public a FindItem(int N)
    {
        int insertionPoint = BinarySearchHelper.FindIndex(N, 0, this.Count - 1, _keys);
        return this[insertionPoint];
    }
    public a this[int index]
    {
        get
        {
            if ((0 <= index) && (index < _items.Count))
                return _items[index];
            else return default(a);
        }
    }
    public int Count { get { return _items.Count; } }
    public void Add(int N, a S)
    {
        // A negative insertion point puts the entry first; otherwise it goes right after that
        // point, at the same index in both lists.
        int insertionPoint = BinarySearchHelper.FindInsertionPoint(N, 0, _keys.Count - 1, _keys, true);
        _keys.Insert(insertionPoint < 0 ? 0 : insertionPoint + 1, N);
        _items.Insert(insertionPoint < 0 ? 0 : insertionPoint + 1, S);
    }
    public void RemoveAt(int index)
    {
        // Out-of-range indexes are ignored.
        if ((index >= 0) && (index < this.Count))
        {
            _items.RemoveAt(index);
            _keys.RemoveAt(index);
        }
    }
    public void RemoveByKey(int N)
    {
        // The key is mapped to an index by binary search; an out-of-range index removes nothing.
        int index = BinarySearchHelper.FindIndex(N, 0, this.Keys.Count - 1, _keys);
        this.RemoveAt(index);
    }
}
