/*
 * Keeps items of type T sorted by an integer key in two parallel lists, keys and items, that are
 * always inserted and removed at the same index. SortedKeySearch methods locate positions for Add,
 * FindByKey and RemoveByKey. CellIndex<CellRange> instances sit inside a
 * CellIndex<CellIndex<CellRange>>, forming a two-level index over rows and columns. Reindex moves
 * every CellRange to a new row or column position and re-keys it in the cross-dimension list found
 * through parentIndex.
 */
using System.Collections.Generic;
using FarPoint.Win.Spread.Model;

internal class CellIndex<T>
{
    private List<T> items;
    private List<int> keys;
    private int position;
    private bool isRowIndex;
    private CellIndex<CellIndex<CellRange>> parentIndex;

    //property
    public int Position { get { return position; } }
    /*
     * Constructor
     * */
    public CellIndex(int position, CellIndex<CellIndex<CellRange>> parentIndex, bool isRowIndex) : this()
    {
        this.position = position;
        this.parentIndex = parentIndex;
        this.isRowIndex = isRowIndex;
    }

    public void Reindex(int newPosition)
    {
        // Reindex does nothing unless T is CellRange and the position actually changes.
        if (typeof(T) == typeof(CellRange))
        {
            if (isRowIndex == true)
            {
                if (position != newPosition)
                {
                    position = newPosition;
                    List<CellRange> sArray = (object)items as List<CellRange>;
                    for (int x = 0, y = (items.Count); x < y; x++)
                    {
                        CellRange objToBeRemoved = sArray[x];
                        // Each range is looked up in the cross list by its column, removed there
                        // under its old row, given the new row and added back under it; the column
                        // branch below mirrors this.
                        CellIndex<CellRange> list = parentIndex.FindByKey(objToBeRemoved.Column);
                        list.RemoveByKey(objToBeRemoved.Row);
                        objToBeRemoved.Row = newPosition;
                        list.Add(objToBeRemoved.Row, objToBeRemoved);
                    }
                    return;
                }
                else return;
            }
            else if (position != newPosition)
            {
                position = newPosition;
                List<CellRange> sArray = (object)items as List<CellRange>;
                for (int x = 0, y = (items.Count); x < y; x++)
                {
                    CellRange objToBeRemoved = sArray[x];
                    CellIndex<CellRange> list = parentIndex.FindByKey(objToBeRemoved.Row);
                    list.RemoveByKey(objToBeRemoved.Column);
                    objToBeRemoved.Column = newPosition;
                    list.Add(objToBeRemoved.Column, objToBeRemoved);
                }
            }
        }
    }

    /*
     *Constructor
     * */
    public CellIndex()
    {
        items = new List<T>();
        keys = new List<int>();
    }
    
    //property
    public List<int> Keys{get{return keys;}}
    
    public void Clear()
    {
        keys.Clear();
        items.Clear();
    }
    
    //method
    public T FindByKey(int key)
    {
        // Any out-of-range index from _f gives default(T) through the indexer rather than an
        // exception.
        int index = SortedKeySearch._f(key, 0, this.Count - 1, this.keys);
        return this[index];
    }
    
    /*indexer*/
    public T this[int index]
    {
        get
        {
            if (index >= 0 && index < (this.items.Count))
            {
                return (this.items[index]);
            }
            return default(T);
        }
    }
    
    //property
    public int Count { get { return items.Count; } }
    
    public void Add(int key, T item)
    {
        int index = SortedKeySearch._a(key, 0, keys.Count - 1, keys,true);
        // A negative result from _a inserts at the front, otherwise just after the returned index;
        // keys and items get the same index so they stay aligned.
        keys.Insert(index < 0 ? 0 : (index + 1), key);
        items.Insert(index < 0 ? 0 : (index + 1), item);
    }
    
    //method
    public void RemoveAt(int index)
    {
        // Out-of-range indexes are ignored, so removing a missing key is a no-op.
        if (index >= 0 && index < this.Count)
        {
            this.items.RemoveAt(index);
            this.keys.RemoveAt(index);
        }
    }
    
    //method
    public void RemoveByKey(int key)
    {
        int index = SortedKeySearch._f(key,0, this.Keys.Count - 1, keys);
        this.RemoveAt(index);
    }
}
