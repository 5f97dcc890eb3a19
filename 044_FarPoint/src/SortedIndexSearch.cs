/*
 * Binary searches over a List<int> whose keys are in descending order. Each search takes an
 * inclusive low to high window and returns an index or -1. BinarySearchExact finds an equal key,
 * and the others locate a key's neighbours in that order; SortedIndexList uses
 * BinarySearchBeforeKey to pick insertion points. Recursive calls narrow to the half whose end
 * keys bracket key, and pass validate as false because the bounds were already checked.
 */
using System;
using System.Collections.Generic;

internal static class SortedIndexSearch
{
	/// <summary>
	/// Returns the index after which key belongs. That is one less than the index of an equal key,
	/// or the index of the last key greater than key, or -1 when key is above every key or the
	/// window is invalid. Example: in 7, 5, 3, key 4 returns 1 and key 5 returns 0.
	/// </summary>
	internal static int BinarySearchBeforeKey (int key, int low, int high, List<int> keys, bool validate)
	{
	    if (validate && !IsValidRange (low, high, keys))
	    {
	        return -1;
	    }
	    if (keys[low] == key)
	    {
	        return low - 1;
	    }
	    if (keys[high] == key)
	    {
	        return high - 1;
	    }
	    // With two or fewer keys left, the answer comes straight from the ends.
	    if (low + 1 >= high)
	    {
	        if (keys[high] > key)
	        {
	            return high;
	        }
	        if (keys[low] > key)
	        {
	            return low;
	        }
	        return -1;
	    }
	    int middle = ((high + low) / 2);
	    if (keys[middle] == key)
	    {
	        return (middle - 1);
	    }
	    if (keys[middle] < key && keys[low] > key)
	    {
	        return BinarySearchBeforeKey (key, low, middle, keys, false);
	    }
	    else if (keys[high] < key && keys[middle] > key)
	    {
	        return BinarySearchBeforeKey (key, middle, high, keys, false);
	    }
	    else if (keys[high] > key)
	    {
	        return high;
	    }
	    else if (keys[low] > key)
	    {
	        return low;
	    }
	    return -1;
	}
	/// <summary>
	/// Rejects an empty list, bounds outside it, and low above high.
	/// </summary>
	private static bool IsValidRange (int low, int high, List<int> keys)
	{
	    int last = keys.Count - 1;
	    if (keys.Count == 0 || low < 0 || low > last || high < 0 || high > last || low > high)
	    {
	        return false;
	    }
	    return true;
	}
	/// <summary>
	/// Like BinarySearchBeforeKey, but an equal key returns its own index: in 7, 5, 3, key 5 and
	/// key 4 both give 1.
	/// </summary>
	internal static int BinarySearchFloor (int key, int low, int high, List<int> keys, bool validate)
	{
	    if (validate && !IsValidRange (low, high, keys))
	    {
	        return -1;
	    }
	    if (keys[low] == key)
	    {
	        return low;
	    }
	    if (keys[high] == key)
	    {
	        return high;
	    }
	    if (low + 1 >= high)
	    {
	        if (keys[high] > key)
	        {
	            return high;
	        }
	        if (keys[low] > key)
	        {
	            return low;
	        }
	        return -1;
	    }
	    int middle = (high + low) / 2;
	    if (keys[middle] == key)
	    {
	        return middle;
	    }
	    if (keys[middle] <= key && keys[low] >= key)
	    {
	        return BinarySearchFloor (key, low, middle, keys, false);
	    }
	    else if (keys[high] <= key && keys[middle] >= key)
	    {
	        return BinarySearchFloor (key, middle, high, keys, false);
	    }
	    else if (keys[high] > key)
	    {
	        return high;
	    }
	    else if (keys[low] > key)
	    {
	        return low;
	    }
	    return -1;
	}
	/// <summary>
	/// Returns the index of the first key smaller than key, which is the index after an equal key.
	/// It returns -1 when no key is smaller, when the equal key is last, or when the window is
	/// invalid. Example: in 7, 5, 3, key 6 returns 1 and key 5 returns 2.
	/// </summary>
	internal static int BinarySearchAfterKey (int key, int low, int high, List<int> keys, bool validate)
	{
	    if (validate && !IsValidRange (low, high, keys))
	    {
	        return -1;
	    }
	    int middle;
	    if (keys[low] == key)
	    {
	        int next = low + 1;
	        if (next == keys.Count)
	        {
	            return -1;
	        }
	        return next;
	    }
	    if (keys[high] == key)
	    {
	        int next = high + 1;
	        if (next == keys.Count)
	        {
	            return -1;
	        }
	        return next;
	    }
	    if (low + 1 >= high)
	    {
	        if (keys[low] < key)
	        {
	            return low;
	        }
	        if (keys[high] < key)
	        {
	            return high;
	        }
	        return -1;
	    }
	    middle = ((high + low) / 2);
	    if (keys[middle] == key)
	    {
	        int next = middle + 1;
	        if (next == keys.Count)
	        {
	            return -1;
	        }
	        return next;
	    }
	    if (keys[middle] < key && keys[low] > key)
	    {
	        return BinarySearchAfterKey (key, low, middle, keys, false);
	    }
	    else if (keys[high] < key && keys[middle] > key)
	    {
	        return BinarySearchAfterKey (key, middle, high, keys, false);
	    }
	    else if (keys[low] < key)
	    {
	        return low;
	    }
	    else if (keys[high] < key)
	    {
	        return high;
	    }
	    return -1;
	}
	/// <summary>
	/// Like BinarySearchAfterKey, but an equal key returns its own index: key 5 in 7, 5, 3 gives 1.
	/// </summary>
	internal static int BinarySearchCeiling (int key, int low, int high, List<int> keys, bool validate)
	{
	    if (validate && !IsValidRange (low, high, keys))
	    {
	        return -1;
	    }
	    if (keys[low] == key)
	    {
	        return low;
	    }
	    if (keys[high] == key)
	    {
	        return high;
	    }
	    if (low + 1 >= high)
	    {
	        if (keys[low] < key)
	        {
	            return low;
	        }
	        if (keys[high] < key)
	        {
	            return high;
	        }
	        return -1;
	    }
	    int middle = (high + low) / 2;
	    if (keys[middle] == key)
	    {
	        return middle;
	    }
	    if (keys[middle] <= key && keys[low] >= key)
	    {
	        return BinarySearchCeiling (key, low, middle, keys, false);
	    }
	    else if (keys[high] <= key && keys[middle] >= key)
	    {
	        return BinarySearchCeiling (key, middle, high, keys, false);
	    }
	    else if (keys[low] < key)
	    {
	        return low;
	    }
	    else if (keys[high] < key)
	    {
	        return high;
	    }
	    return -1;
	}
	/// <summary>
	/// Returns the index of key, or -1. The first key is the largest and the last the smallest, so
	/// a key above the first or below the last is absent without searching.
	/// </summary>
	internal static int BinarySearchExact (int key, int low, int high, List<int> keys)
	{
	    if (!IsValidRange (low, high, keys))
	    {
	        return -1;
	    }
	    if (keys[low] < key)
	    {
	        return -1;
	    }
	    if (keys[low] == key)
	    {
	        return low;
	    }
	    if (keys[high] > key)
	    {
	        return -1;
	    }
	    if (keys[high] == key)
	        return high;
	    while (low <= high)
	    {
	        int middle = (high + low) / 2;
	        if (keys[middle] == key)
	        {
	            return middle;
	        }
	        // A middle key above key means key lies further on, among the smaller keys.
	        if (keys[middle] > key)
	        {
	            low = middle + 1;
	        }
	        else
	        {
	            high = middle - 1;
	        }
	    }
	    return -1;
	}
}
