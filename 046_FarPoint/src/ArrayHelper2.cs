using System;
using System.Collections.Generic;

/// <summary>Row lists of the filters.</summary>
internal static class ArrayHelper2
{
    /// <summary>
    /// The rows of both lists, each once, sorted (rows a filter keeps plus rows that always stay,
    /// such as frozen rows). A null list counts as empty.
    /// </summary>
    internal static int[] Union(int[] rows, int[] moreRows)
    {
        var set = new SortedSet<int>();
        if (rows != null)
            set.UnionWith(rows);
        if (moreRows != null)
            set.UnionWith(moreRows);
        int[] result = new int[set.Count];
        set.CopyTo(result);
        return result;
    }
}
