using System.Collections.Generic;
using FarPoint.Win.Spread;

/// <summary>
/// Values stored against runs of consecutive indexes (rows or columns); a lookup finds the run
/// that holds an index and gives its value and bounds.
/// </summary>
internal class SegmentedTable<T>
{
    private readonly List<KeyValuePair<LinearRange, T>> segments = new List<KeyValuePair<LinearRange, T>>();

    /// <summary>The run holding the index and its value; false when no run holds it.</summary>
    public bool TryGetValue(int index, out LinearRange range, out T value)
    {
        for (int i = 0; i < this.segments.Count; i++)
        {
            LinearRange candidate = this.segments[i].Key;
            if (candidate.Start <= index && index <= candidate.End)
            {
                range = candidate;
                value = this.segments[i].Value;
                return true;
            }
        }
        range = LinearRange.Empty;
        value = default(T);
        return false;
    }
}
