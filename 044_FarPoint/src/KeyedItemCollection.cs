/*
 * Stores ShapeAnchor items in an ordered list and also indexes them by Name, so they can be found
 * by position, name, or row and column. Add and Insert fill both stores, and the removal and clear
 * hooks keep the name index matching the list.
 */
using System.Collections.Generic;

class KeyedItemCollection : System.Collections.CollectionBase
{
    public virtual void Insert(int index, ShapeAnchor value)
    {
        this.List.Insert(index, value);
        this._a.Add(value.Name, value);
    }

    public virtual void Add(ShapeAnchor value)
    {
        this.List.Add(value);
        this._a.Add(value.Name, value);
    }

    public virtual void Remove(string name)
    {
        // A name not in the index leaves the collection unchanged.
        ShapeAnchor styleEx = GetByKey(name);
        if (styleEx != null)
        {
            List.Remove(styleEx);
            this._a.Remove(name);
        }
    }

    public virtual void Remove(ShapeAnchor value)
    {
        ShapeAnchor styleEx = GetByKey(value.Name);
        if (styleEx != null)
        {
            List.Remove(styleEx);
            this._a.Remove(value.Name);
        }
    }

    public virtual ShapeAnchor GetByKey(string name)
    {
        ShapeAnchor sx = null;
        // A missing name gives null, not an exception.
        if (!this._a.TryGetValue(name, out sx))
        {
            return null;
        }
        return sx;
    }

    public virtual ShapeAnchor FindByPair(int row, int column)
    {
        ShapeAnchor result = null;
        // Scans in list order and returns the first anchor at that cell, or null if none matches.
        foreach (ShapeAnchor x in this)
        {
            if (x.Row == row && x.Column == column)
            {
                result = x;
                break;
            }
        }
        return result;
    }

    public virtual ShapeAnchor this[int index]
    {
        get
        {
            return (ShapeAnchor)this.List[index];
        }
    }

    protected override void OnClearComplete()
    {
        this._a.Clear();
    }

    /// <summary>
    /// Runs after every list removal, including the inherited RemoveAt, so the name index drops the
    /// same item.
    /// </summary>
    protected override void OnRemoveComplete(int index, object value)
    {
        this._a.Remove(((ShapeAnchor)value).Name);
    }

    private Dictionary<string, ShapeAnchor> _a= new Dictionary<string, ShapeAnchor>();
}
