using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;

/// <summary>
/// Collects the row or column runs that spans cover (from one or more span models) and tells which
/// run holds an index; runs added with merge join the runs they overlap.
/// </summary>
internal class SpanChangeNotifier
{
    private readonly List<LinearRange> ranges = new List<LinearRange>();

    /// <summary>
    /// Adds the run of count indexes from start (nothing for a count below 1). With merge, every
    /// run it overlaps is joined into it.
    /// </summary>
    public void AddRange(int start, int count, bool merge)
    {
        if (count < 1)
        {
            return;
        }
        int end = start + count - 1;
        if (merge)
        {
            for (int i = this.ranges.Count - 1; i >= 0; i--)
            {
                LinearRange other = this.ranges[i];
                if (other.Start <= end && start <= other.End)
                {
                    start = Math.Min(start, other.Start);
                    end = Math.Max(end, other.End);
                    this.ranges.RemoveAt(i);
                }
            }
        }
        this.ranges.Add(new LinearRange(start, end));
    }

    /// <summary>
    /// The first run added that holds the index; false (and an empty range) when none does.
    /// </summary>
    public bool TryGetRange(int index, out LinearRange range)
    {
        foreach (LinearRange candidate in this.ranges)
        {
            if (candidate.Start <= index && index <= candidate.End)
            {
                range = candidate;
                return true;
            }
        }
        range = LinearRange.Empty;
        return false;
    }
}
