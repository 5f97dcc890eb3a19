using System.Collections.Generic;

/// <summary>
/// The laid-out columns of a view pane, in layout order (right to left layouts keep them in
/// column order with decreasing starts).
/// </summary>
internal class ColumnSegmentList : List<ColumnSegment>
{
    /// <summary>
    /// The width the columns take: from the start of the first to the end of the last.
    /// </summary>
    public int Span
    {
        get
        {
            ColumnSegment first = GetFirst();
            ColumnSegment last = GetLast();
            return first == null ? 0 : last.End - first.Start;
        }
    }

    /// <summary>The column with the given index, or null when it is not laid out.</summary>
    public ColumnSegment GetSegment(int index)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i] != null && this[i].Index == index)
                return this[i];
        }
        return null;
    }

    /// <summary>The column on the pixel x, or null.</summary>
    public ColumnSegment FindSegment(int x)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i] != null && this[i].Contains(x))
                return this[i];
        }
        return null;
    }

    /// <summary>
    /// The column on the pixel x; unless exact, the nearest column when x falls on none (before
    /// the first or past the last).
    /// </summary>
    public ColumnSegment HitTest(int x, bool exact = false)
    {
        ColumnSegment found = FindSegment(x);
        if (found != null || exact)
            return found;
        ColumnSegment nearest = null;
        int distance = int.MaxValue;
        for (int i = 0; i < Count; i++)
        {
            ColumnSegment segment = this[i];
            if (segment == null)
                continue;
            int d = x < segment.Start ? segment.Start - x : x - segment.End + 1;
            if (d < distance)
            {
                distance = d;
                nearest = segment;
            }
        }
        return nearest;
    }

    /// <summary>The first column in list order.</summary>
    public ColumnSegment GetFirst()
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i] != null)
                return this[i];
        }
        return null;
    }

    /// <summary>The last column in list order.</summary>
    public ColumnSegment GetLast()
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            if (this[i] != null)
                return this[i];
        }
        return null;
    }

    /// <summary>
    /// The leftmost column (lowest start); on a tie leadingFirst keeps the earliest in the list,
    /// otherwise the highest index wins.
    /// </summary>
    public ColumnSegment GetLeftmost(bool leadingFirst)
    {
        int best = -1;
        for (int i = 0; i < Count; i++)
        {
            if (this[i] == null)
                continue;
            if (best == -1 || this[i].Start < this[best].Start
                || (!leadingFirst && this[i].Start == this[best].Start && this[i].Index > this[best].Index))
                best = i;
        }
        return best == -1 ? null : this[best];
    }

    /// <summary>
    /// The rightmost column (highest start); on a tie leadingFirst takes the highest index.
    /// </summary>
    public ColumnSegment GetRightmost(bool leadingFirst)
    {
        int best = -1;
        for (int i = 0; i < Count; i++)
        {
            if (this[i] == null)
                continue;
            if (best == -1 || this[i].Start > this[best].Start
                || (leadingFirst && this[i].Start == this[best].Start && this[i].Index > this[best].Index))
                best = i;
        }
        return best == -1 ? null : this[best];
    }

    /// <summary>The first column (in list order) whose index is at least index, or null.</summary>
    public ColumnSegment FindFrom(int index)
    {
        int position;
        return FindFrom(index, out position);
    }

    /// <summary>As <see cref="FindFrom(int)"/>; position gets its place in the list, or -1.</summary>
    public ColumnSegment FindFrom(int index, out int position)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i] != null && this[i].Index >= index)
            {
                position = i;
                return this[i];
            }
        }
        position = -1;
        return null;
    }

    /// <summary>The last column (in list order) whose index is at most index, or null.</summary>
    public ColumnSegment FindTo(int index)
    {
        int position;
        return FindTo(index, out position);
    }

    /// <summary>As <see cref="FindTo(int)"/>; position gets its place in the list, or -1.</summary>
    public ColumnSegment FindTo(int index, out int position)
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            if (this[i] != null && this[i].Index <= index)
            {
                position = i;
                return this[i];
            }
        }
        position = -1;
        return null;
    }

    /// <summary>True when a laid-out column has an index from first to last (inclusive).</summary>
    public bool ContainsAny(int first, int last)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i] != null && first <= this[i].Index && this[i].Index <= last)
                return true;
        }
        return false;
    }
}
