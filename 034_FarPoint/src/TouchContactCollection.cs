/*
 * Holds the active touch contacts with unique IDs, found by linear search; the processor adds one
 * at each touch down, removes it at touch up, reads it by ID or position, and empties the set when
 * a manipulation stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class TouchContactCollection : IEnumerable<TouchContact>, IEnumerable
{
    public bool ContainsId(uint id)
    {
        using (List<TouchContact>.Enumerator enumerator = this.items.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.ID == id)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A duplicate ID throws InvalidOperationException, so a second touch down with an ID that is
    /// still tracked fails instead of shadowing the first contact.
    /// </summary>
    public void Add(TouchContact contact)
    {
        if (this.ContainsId(contact.ID))
        {
            throw new InvalidOperationException("不允许加已经存在的ID");
        }
        this.items.Add(contact);
    }

    /// <summary>
    /// Removes only the first match; an unknown ID is ignored.
    /// </summary>
    public void RemoveById(uint id)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            if (this.items[i].ID == id)
            {
                this.items.RemoveAt(i);
                return;
            }
        }
    }

    public int Count
    {
        get
        {
            return this.items.Count;
        }
    }

    /// <summary>
    /// Returns null for an unknown ID, so callers check ContainsId first.
    /// </summary>
    public TouchContact this[uint id]
    {
        get
        {
            foreach (TouchContact contact in this.items)
            {
                if (contact.ID == id)
                {
                    return contact;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Index is the insertion order; an out-of-range index throws from the List.
    /// </summary>
    public TouchContact GetAt(int index)
    {
        return this.items[index];
    }

    public IEnumerator<TouchContact> GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    internal void ClearAll()
    {
        this.items.Clear();
    }

    private List<TouchContact> items = new List<TouchContact>();
}
