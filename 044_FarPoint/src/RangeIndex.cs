/*
 * Groups OrderedEntry values into separate lists under integer keys and answers which entries of
 * one key cover an index range. SetEntry and RemoveEntries locate entries with List.BinarySearch,
 * which relies on OrderedEntry's default comparison and on the list being in that order. AddEntry
 * appends at the end without searching. Lookups that find nothing return null rather than an empty
 * list.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps ordered lists of entries by key and finds the entries that fall in a range.
/// </summary>
internal class RangeIndex<T>
{
    /// <summary>
    /// Maps each key to its own list. A key is dropped by RemoveEntries once its list becomes
    /// empty.
    /// </summary>
    private Dictionary<int, List<OrderedEntry<T>>> entries = new Dictionary<int, List<OrderedEntry<T>>>();

    public RangeIndex()
    {
    }

    public bool HasEntries
    {
        get
        {
            return this.entries.Count > 0;
        }
    }

    public void RemoveKey(int key)
    {
        this.entries.Remove(key);
    }

    public void SetEntry(int key, int index1, int index2, int index3, int index4, T value)
    {
        List<OrderedEntry<T>> list = null;
        OrderedEntry<T> entry = new OrderedEntry<T>(value, index1, index2, index3, index4);
        if (this.entries.ContainsKey(key))
        {
            list = this.entries[key];
            // BinarySearch returns the bitwise complement of the insertion point when no equal
            // entry exists. For example, -3 means insert at 2, which keeps the list in comparer
            // order. An equal entry is replaced in place instead.
            int position = list.BinarySearch(entry);
            if (position < 0)
            {
                list.Insert(~position, entry);
                return;
            }
            list[position] = entry;
            return;
        }
        // The first entry for a new key starts a one-element list, which is trivially ordered.
        list = new List<OrderedEntry<T>>();
        this.entries.Add(key, list);
        list.Add(entry);
    }

    public void RemoveEntries(int key, OrderedEntry<T> entry, int count)
    {
        if (this.entries.ContainsKey(key))
        {
            List<OrderedEntry<T>> list = this.entries[key];
            int position = list.BinarySearch(entry);
            if (position >= 0)
            {
                // Removes count entries starting at the match. List.RemoveRange throws
                // ArgumentException if fewer than count entries remain from that position. Nothing
                // is removed when no equal entry is found.
                list.RemoveRange(position, count);
            }
            if (list.Count == 0)
            {
                RemoveKey(key);
            }
        }
    }

    public void AddEntry(int key, int index1, int index2, int index3, int index4, T value)
    {
        List<OrderedEntry<T>> list = null;
        if (this.entries.ContainsKey(key))
        {
            list = this.entries[key];
        }
        else
        {
            list = new List<OrderedEntry<T>>();
            this.entries.Add(key, list);
        }
        // Appends without a BinarySearch, so later SetEntry or RemoveEntries calls on this key
        // depend on callers adding entries in comparer order.
        list.Add(new OrderedEntry<T>(value, index1, index2, index3, index4));
    }

    public List<OrderedEntry<T>> GetEntriesInRange(int key, int start, int length)
    {
        if (this.entries.ContainsKey(key))
        {
            return FilterInRange(this.entries[key], start, length);
        }
        // Null here means the key is unknown. FilterInRange also returns null when the key exists
        // but nothing matches.
        return null;
    }

    public bool HasEntriesInRange(int key, int start, int length)
    {
        return this.entries.ContainsKey(key) && AnyInRange(this.entries[key], start, length);
    }

    private static List<OrderedEntry<T>> FilterInRange(List<OrderedEntry<T>> list, int start, int length)
    {
        List<OrderedEntry<T>> result = new List<OrderedEntry<T>>();
        int count = list.Count;
        // The end is inclusive. An entry is kept when start <= LastIndex and SortKey <= end, which
        // is the overlap test for two closed intervals. For example, start 5 and length 3 give end
        // 7: an entry with SortKey 7 and LastIndex 9 is kept, while one with SortKey 8 is not.
        int end = start + length - 1;
        for (int i = 0; i < count; i++)
        {
            OrderedEntry<T> entry = list[i];
            if (start <= entry.LastIndex && entry.SortKey <= end)
            {
                result.Add(entry);
            }
        }
        if (result.Count == 0)
        {
            result = null;
        }
        return result;
    }

    private static bool AnyInRange(List<OrderedEntry<T>> list, int start, int length)
    {
        int count = list.Count;
        // Uses the same inclusive test as FilterInRange, but stops at the first match without
        // building a list.
        int end = start + length - 1;
        for (int i = 0; i < count; i++)
        {
            OrderedEntry<T> entry = list[i];
            if (start <= entry.LastIndex && entry.SortKey <= end)
            {
                return true;
            }
        }
        return false;
    }

    public List<OrderedEntry<T>> GetEntries(int key)
    {
        if (this.entries.ContainsKey(key))
        {
            // Returns the stored list itself, so changes the caller makes to it change the index.
            return this.entries[key];
        }
        return null;
    }

    public void SetEntries(int key, List<OrderedEntry<T>> list)
    {
        // Replaces any existing list for the key, or adds the key, and stores the caller's list
        // object directly.
        this.entries[key] = list;
    }

    public List<OrderedEntry<T>> GetEntriesOverlapping(int key, int start, int length)
    {
        if (this.entries.ContainsKey(key))
        {
            return FilterOverlapping(this.entries[key], start, length);
        }
        return null;
    }

    public static List<OrderedEntry<T>> FilterOverlapping(List<OrderedEntry<T>> list, int start, int length)
    {
        List<OrderedEntry<T>> result = new List<OrderedEntry<T>>();
        int count = list.Count;
        int end = start + length - 1;
        for (int i = 0; i < count; i++)
        {
            OrderedEntry<T> entry = list[i];
            // Uses the same closed-interval overlap test as FilterInRange, but with FirstIndex and
            // Extent as the bounds in place of SortKey and LastIndex.
            if (start <= entry.Extent && entry.FirstIndex <= end)
            {
                result.Add(entry);
            }
        }
        if (result.Count == 0)
        {
            result = null;
        }
        return result;
    }
}
