/*
 * Groups IndexEntry items into buckets keyed by an int and answers which entries in a bucket
 * overlap a span along X or Y. AddSorted keeps a bucket ordered by MinX so that RemoveEntries can
 * binary-search it. Append and SetBucket add without sorting, so mixing them with those searches
 * needs the caller to keep that order.
 */
using System;
using System.Collections.Generic;

internal class SpatialIndex<T>
{
  private Dictionary<int, List<IndexEntry<T>>> buckets = new Dictionary<int, List<IndexEntry<T>>>();

  public bool HasEntries
  {
    get
    {
      return buckets.Count > 0;
    }
  }

  public void Remove(int key)
  {
    buckets.Remove(key);
  }

  public void AddSorted(int key, int minX, int maxX, int minY, int maxY, T value)
  {
    List<IndexEntry<T>> bucket = null;
    IndexEntry<T> entry = new IndexEntry<T>(value, minX, maxX, minY, maxY);
    if (buckets.ContainsKey(key))
    {
      bucket = buckets[key];
      // The search compares MinX only, so an entry with the same MinX as an existing one replaces
      // it instead of being added.
      int index = bucket.BinarySearch(entry);
      if (index < 0)
      {
        bucket.Insert(~index, entry);
      }
      else
      {
        bucket[index] = entry;
      }
    }
    else
    {
      bucket = new List<IndexEntry<T>>();
      buckets.Add(key, bucket);
      bucket.Add(entry);
    }
  }

  public void RemoveEntries(int key, IndexEntry<T> first, int count)
  {
    if (buckets.ContainsKey(key))
    {
      List<IndexEntry<T>> bucket = buckets[key];
      // Finds an entry with the same MinX as first and removes count entries from there; a miss
      // removes nothing, and an emptied bucket is dropped.
      int index = bucket.BinarySearch(first);
      if (index >= 0)
      {
        bucket.RemoveRange(index, count);
      }
      if (bucket.Count == 0)
      {
        this.Remove(key);
      }
    }
  }

  public void Append(int key, int minX, int maxX, int minY, int maxY, T value)
  {
    List<IndexEntry<T>> bucket = null;
    if (buckets.ContainsKey(key))
    {
      bucket = buckets[key];
    }
    else
    {
      bucket = new List<IndexEntry<T>>();
      buckets.Add(key, bucket);
    }
    bucket.Add(new IndexEntry<T>(value, minX, maxX, minY, maxY));
  }

  public List<IndexEntry<T>> FindInSpanX(int key, int start, int count)
  {
    if (buckets.ContainsKey(key))
    {
      return SpatialIndex<T>.FilterSpanX(buckets[key], start, count);
    }
    return null;
  }

  public bool HasEntryInSpanX(int key, int start, int count)
  {
    return buckets.ContainsKey(key) && SpatialIndex<T>.AnyInSpanX(buckets[key], start, count);
  }

  private static List<IndexEntry<T>> FilterSpanX(List<IndexEntry<T>> entries, int start, int count)
  {
    List<IndexEntry<T>> result = new List<IndexEntry<T>>();
    int total = entries.Count;
    // Spans are inclusive: start 5 and count 3 give end 7, so an entry with MinX 7 and MaxX at
    // least 5 overlaps, and one with MinX 8 does not.
    int end = start + count - 1;
    for (int i = 0; i < total; i++)
    {
      IndexEntry<T> entry = entries[i];
      if (start <= entry.MaxX && entry.MinX <= end)
      {
        result.Add(entry);
      }
    }
    // When nothing overlaps the result is null, not an empty list, just as FindInSpanX returns
    // null for a missing bucket.
    if (result.Count == 0)
    {
      result = null;
    }
    return result;
  }

  private static bool AnyInSpanX(List<IndexEntry<T>> entries, int start, int count)
  {
    int total = entries.Count;
    int end = start + count - 1;
    for (int i = 0; i < total; i++)
    {
      IndexEntry<T> entry = entries[i];
      if (start <= entry.MaxX && entry.MinX <= end)
      {
        return true;
      }
    }
    return false;
  }

  public List<IndexEntry<T>> GetBucket(int key)
  {
    if (buckets.ContainsKey(key))
    {
      // Returns the stored list itself, so changes to it change the index.
      return buckets[key];
    }
    return null;
  }

  public void SetBucket(int key, List<IndexEntry<T>> bucket)
  {
    // Adds or replaces the bucket as given; its order is not checked.
    buckets[key] = bucket;
  }

  public List<IndexEntry<T>> FindInSpanY(int key, int start, int count)
  {
    if (buckets.ContainsKey(key))
    {
      return SpatialIndex<T>.FilterSpanY(buckets[key], start, count);
    }
    return null;
  }

  public static List<IndexEntry<T>> FilterSpanY(List<IndexEntry<T>> entries, int start, int count)
  {
    List<IndexEntry<T>> result = new List<IndexEntry<T>>();
    int total = entries.Count;
    int end = start + count - 1;
    for (int i = 0; i < total; i++)
    {
      IndexEntry<T> entry = entries[i];
      // The same inclusive overlap test as along X, using MinY and MaxY.
      if (start <= entry.MaxY && entry.MinY <= end)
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
