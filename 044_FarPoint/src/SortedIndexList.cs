/*
 * Stores items in one list and their int keys in a parallel list, so index i in both belongs
 * together. The keys are kept in descending order through the binary searches in
 * SortedIndexSearch. CellRange lists can hang under an owner list of lists. SetPosition moves the
 * ranges of one list to a new row or column and re-keys each of them in the owner's matching list.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread.Model;

internal class SortedIndexList<T>
{
	private List<T> _items;
	private List<int> _keys;
	private int _position;
	private bool _isRow;
	private SortedIndexList<SortedIndexList<CellRange>> _owner;
	public int Position
	{
	    get
	    {
	        return _position;
	    }
	}
	public SortedIndexList (int position, SortedIndexList<SortedIndexList<CellRange>> owner, bool isRow) : this ()
	{
	    _position = position;
	    _owner = owner;
	    _isRow = isRow;
	}
	/// <summary>
	/// Acts only for CellRange items and only when position changes. It sets Row for a row list, or
	/// Column otherwise, on each range. Each range is first removed from the owner's list found by
	/// its other coordinate, then added back under the new key.
	/// </summary>
	public void SetPosition (int position)
	{
	    if (typeof (T) == typeof (CellRange))
	    {
	        if (_isRow)
	        {
	            if (_position != position)
	            {
	                _position = position;
	                List<CellRange> ranges = this._items as List<CellRange>;
	                for (int i = 0, n = _items.Count; i < n; i++)
	                {
	                    CellRange range = ranges[i];
	                    SortedIndexList<CellRange> list = _owner.FindItem (range.Column);
	                    list.RemoveByKey (range.Row);
	                    range.Row = position;
	                    list.Add (range.Row, range);
	                }
	                return;
	            }
	        }
	        else
	        {
	            if (_position != position)
	            {
	                _position = position;
	                List<CellRange> ranges = this._items as List<CellRange>;
	                for (int i = 0, n = _items.Count; i < n; i++)
	                {
	                    CellRange range = ranges[i];
	                    SortedIndexList<CellRange> list = _owner.FindItem (range.Row);
	                    list.RemoveByKey (range.Column);
	                    range.Column = position;
	                    list.Add (range.Column, range);
	                }
	            }
	        }
	    }
	}
	public SortedIndexList () : base ()
	{
	    _items = new List<T> ();
	    _keys = new List<int> ();
	}
	public List<int> Keys
	{
	    get
	    {
	        return _keys;
	    }
	}
	public void Clear ()
	{
	    _keys.Clear ();
	    _items.Clear ();
	}
	/// <summary>
	/// A missing key makes BinarySearchExact return -1, which the indexer turns into default(T).
	/// </summary>
	public T FindItem (int key)
	{
	    int index = SortedIndexSearch.BinarySearchExact (key, 0, Count - 1, _keys);
	    return this[index];
	}
	public T this[int index]
	{
	    get
	    {
	        if ((0 <= index) && (index < _items.Count))
	        {
	            return _items[index];
	        }
	        return default (T);
	    }
	}
	public int Count
	{
	    get
	    {
	        return _items.Count;
	    }
	}
	/// <summary>
	/// Example: adding 4 to keys 7, 5, 3 finds index 1 and inserts at 2, giving 7, 5, 4, 3. An
	/// empty list or a key above all others inserts at 0, and a duplicate goes before the equal key
	/// found.
	/// </summary>
	public void Add (int key, T item)
	{
	    int index = SortedIndexSearch.BinarySearchBeforeKey (key, 0, _keys.Count - 1, _keys, true);
	    this._keys.Insert (index < 0 ? 0 : index + 1, key);
	    this._items.Insert (index < 0 ? 0 : index + 1, item);
	}
	public void RemoveAtIndex (int index)
	{
	    if ((index >= 0) && (index < Count))
	    {
	        _items.RemoveAt (index);
	        _keys.RemoveAt (index);
	    }
	}
	/// <summary>
	/// A missing key is ignored, because RemoveAtIndex rejects -1.
	/// </summary>
	public void RemoveByKey (int key)
	{
	    int index = SortedIndexSearch.BinarySearchExact (key, 0, Keys.Count - 1, this._keys);
	    RemoveAtIndex (index);
	}
}
