/*
 * Set operations on ascending int sequences, each done in one merge pass or by binary search.
 * Results stay sorted when the inputs are sorted and free of duplicates. Intersect and Union
 * return one of their inputs unchanged when the other side is empty, so callers may get back a
 * shared array rather than a copy.
 */
using System;
using System.Collections.Generic;


internal static class SortedIntSets
{
    /// <summary>
    /// Two-pointer merge: the smaller side advances, and equal values are emitted once with both
    /// sides advancing. An empty array gives an empty list.
    /// </summary>
    public static List<int> IntersectToList(List<int> list, int[] array)
    {
        List<int> result = new List<int>();
        if (array.Length != 0)
        {
            int count = list.Count;
            int i = 0;
            int j = 0;
            while (i < count && j < array.Length)
            {
                if (list[i] < array[j])
                {
                    i++;
                }
                else if (list[i] > array[j])
                {
                    j++;
                }
                else
                {
                    result.Add(array[j]);
                    j++;
                    i++;
                }
            }
        }
        return result;
    }
    // it is about intersect

    public static int[] Intersect(int[] list, int[] array)
    {
        // A null or empty second array returns list itself, not an empty result.
        if (array == null || array.Length == 0)
        {
            return list;
        }
        List<int> result = new List<int>();
        int count = list.Length;
        int i = 0;
        int j = 0;
        while (i < count && j < array.Length)
        {
            if (list[i] < array[j])
            {
                i++;
            }
            else if (list[i] > array[j])
            {
                j++;
            }
            else
            {
                result.Add(array[j]);
                j++;
                i++;
            }
        }
        return result.ToArray();
    }

    // It is about union 
    public static int[] Union(int[] ar, int[] array)
    {
        // When either side is null or empty, the other array is returned as is, possibly null.
        if (ar == null || ar.Length == 0)
        {
            return array;
        }
        if (array == null || array.Length == 0)
        {
            return ar;
        }
        List<int> outs = new List<int>();
        int n = 0;
        int nm = 0;

        // Whenever one side runs out, the rest of the other side is copied in the same step, so
        // the loop never indexes past either array.
        while (n < ar.Length || nm < array.Length)
        {
            if (ar[n] < array[nm])
            {
                outs.Add(ar[n]);
                n++;
                if (n == ar.Length)
                {
                    for (; nm < array.Length; nm++)
                    {
                        outs.Add(array[nm]);
                    }
                }
            }
            else if (ar[n] > array[nm])
            {
                outs.Add(array[nm]);
                nm++;
                if (nm == array.Length)
                {
                    for (; n < ar.Length; n++)
                    {
                        outs.Add(ar[n]);
                    }
                }
            }
            else
            {
                outs.Add(ar[n]);
                n++;
                nm++;
                if (n == ar.Length)
                {
                    for (; nm < array.Length; nm++)
                    {
                        outs.Add(array[nm]);
                    }
                }
                else if (nm == array.Length)
                {
                    for (; n < ar.Length; n++)
                    {
                        outs.Add(ar[n]);
                    }
                }
            }
        }
        return outs.ToArray();
    }

    // Complement Set 
    public static int[] Except(int[] source, int[] remove)
    {
        // Works on a clone, so source itself is not modified.
        int[] outh = (source == null || source.Length == 0) ? new int[] { } : (int[])source.Clone();

        if (remove != null && remove.Length != 0)
        {
            // start and count bound the window still searched. remove is walked in order, so a
            // missed value moves start to its insertion point: the elements before it are kept but
            // never searched again.
            int start = 0;
            int count = outh.Length;
            for (int i = 0; i < remove.Length; i++)
            {
                int found = Array.BinarySearch(outh, start, count, remove[i]);

                if (found >= 0)
                {
                    if (found < start + count - 1)
                    {
                        // Shifts the tail one slot left. Buffer.BlockCopy takes byte offsets,
                        // hence the shifts by 2 for four-byte ints.
                        Buffer.BlockCopy(outh, ((found + 1) << 2), outh, (found << 2), ((start + count - found) - 1) << 2);
                        count--;
                        continue;
                    }
                    // The value removed was the last one in the window, so any later, larger value
                    // in remove has nothing left to match.
                    count--;
                    break;
                }
                int end = start + count;
                start = ~found;
                count = end - start;
                if (count <= 0)
                {
                    count = 0;
                    break;
                }
            }
            // For source {1,3,5,7} and remove {4,7}: 4 misses, making start 2 and count 2; 7 is
            // found last, count drops to 1, and resizing to 3 leaves {1,3,5}.
            Array.Resize(ref outh, start + count);
        }
        return outh;
    }

    public static void ExceptInPlace(List<int> list, int[] outs)
    {
        // Rebuilds list from the result of Except, keeping the same List instance.
        int[] array = list.ToArray();
        list.Clear();
        list.AddRange(Except(array, outs));
    }

    /// <summary>
    /// Shallow copy: reference elements are shared with the source array.
    /// </summary>
    public static T[] CloneArray<T>(T[] array)
    {
        T[] outh = new T[array.Length];
        Array.Copy(array, outh, array.Length);
        return outh;
    }

}
