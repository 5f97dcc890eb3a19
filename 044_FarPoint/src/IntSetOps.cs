/*
 * Set operations on int sequences that must already be sorted ascending: intersection and union
 * walk two indexes forward in step, while subtraction binary-searches a shrinking window of a
 * copy.
 */
using System;
using System.Collections.Generic;

internal static class IntSetOps
{
  public static List<int> IntersectList(List<int> list, int[] values)
  {
    List<int> result = new List<int>();
    // An empty values array yields an empty list; equal elements are matched pairwise, so a value
    // present twice in both inputs is kept twice.
    if (values.Length != 0)
    {
      int count = list.Count;
      int i = 0;
      int j = 0;
      for (; i < count && j < values.Length; )
      {
        if (list[i] < values[j])
        {
          i++;
        }
        else if (list[i] > values[j])
        {
          j++;
        }
        else
        {
          result.Add(values[j]);
          j++;
          i++;
        }
      }
    }
    return result;
  }

  public static int[] Intersect(int[] first, int[] second)
  {
    // A null or empty second returns first itself, the same array instance with no copy made.
    if (second == null || second.Length == 0)
    {
      return first;
    }
    List<int> result = new List<int>();
    int count = first.Length;
    int i = 0;
    int j = 0;
    for (; i < count && j < second.Length; )
    {
      if (first[i] < second[j])
      {
        i++;
      }
      else if (first[i] > second[j])
      {
        j++;
      }
      else
      {
        result.Add(second[j]);
        j++;
        i++;
      }
    }
    return result.ToArray();
  }

  public static int[] Union(int[] first, int[] second)
  {
    if (first == null || first.Length == 0)
    {
      return second;
    }
    if (second == null || second.Length == 0)
    {
      return first;
    }
    List<int> result = new List<int>();
    int i = 0;
    int j = 0;
    // Once one array is used up, the rest of the other is copied at once, so both indexes reach
    // the end together; e.g. [1,3] and [2,3,5] add 1, then 2, then 3 with i hitting the end, then
    // 5 is copied, giving [1,2,3,5].
    while (i < first.Length || j < second.Length)
    {
      if (first[i] < second[j])
      {
        result.Add(first[i]);
        i++;
        if (i == first.Length)
        {
          for (; j < second.Length; j++)
          {
            result.Add(second[j]);
          }
        }
      }
      else if (first[i] > second[j])
      {
        result.Add(second[j]);
        j++;
        if (j == second.Length)
        {
          for (; i < first.Length; i++)
          {
            result.Add(first[i]);
          }
        }
      }
      else
      {
        result.Add(first[i]);
        i++;
        j++;
        if (i == first.Length)
        {
          for (; j < second.Length; j++)
          {
            result.Add(second[j]);
          }
        }
        else if (j == second.Length)
        {
          for (; i < first.Length; i++)
          {
            result.Add(first[i]);
          }
        }
      }
    }
    return result.ToArray();
  }

  public static int[] Subtract(int[] source, int[] removed)
  {
    // Works on a copy, so source is never altered; a null or empty source gives an empty array.
    int[] result = source == null || source.Length == 0 ? new int[0] : ((int[]) source.Clone());
    if (removed != null && removed.Length != 0)
    {
      int start = 0;
      int length = result.Length;
      for (int i = 0; i < removed.Length; i++)
      {
        // Only the window [start, start+length) is searched; since removed is ascending, nothing
        // before a miss's insertion point can match a later value.
        int index = Array.BinarySearch(result, start, length, removed[i]);
        if (index >= 0)
        {
          if (index < start + length - 1)
          {
            // Shifts the tail left by one int; BlockCopy takes byte counts, hence the shift by 2
            // for four bytes per int.
            Buffer.BlockCopy(result, index + 1 << 2, result, index << 2, start + length - index - 1 << 2);
            length--;
            continue;
          }
          length--;
          break;
        }
        int end = start + length;
        start = ~index;
        length = end - start;
        if (length <= 0)
        {
          length = 0;
          break;
        }
      }
      // E.g. [1,2,3,4] minus [2,5]: 2 is found and the tail shifted, length 3; 5 misses with
      // insertion point 3, leaving length 0, so the array is cut to [1,3,4].
      Array.Resize(ref result, start + length);
    }
    return result;
  }

  public static void SubtractInPlace(List<int> list, int[] removed)
  {
    int[] values = list.ToArray();
    list.Clear();
    // Replaces the list's contents with the result; the list itself must be sorted ascending.
    list.AddRange(Subtract(values, removed));
  }

  public static T[] CloneArray<T>(T[] source)
  {
    T[] copy = new T[source.Length];
    Array.Copy(source, copy, source.Length);
    return copy;
  }
}
