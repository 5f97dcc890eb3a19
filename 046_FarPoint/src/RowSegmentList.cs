using System.Collections.Generic;

/// <summary>
/// The laid-out rows of a view pane, top to bottom.
/// </summary>
internal class RowSegmentList : List<BandRange>
{
    /// <summary>
    /// The height the rows take: from the start of the first to the end of the last (without the trailing part).
    /// </summary>
    public int Span
    {
        get
        {
            BandRange first = GetFirst();
            BandRange last = GetLast();
            return first == null ? 0 : last.StartPlusCount - first.Start;
        }
    }

    /// <summary>The row with the given index, or null when it is not laid out.</summary>
    public BandRange GetSegment(int index)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i] != null && this[i].Origin == index)
                return this[i];
        }
        return null;
    }

    /// <summary>The row on the pixel y, or null.</summary>
    public BandRange FindSegment(int y)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i] != null && this[i].ContainsIndex(y))
                return this[i];
        }
        return null;
    }

    /// <summary>
    /// The row on the pixel y; unless exact, the nearest row when y falls on none (before
    /// the first or past the last).
    /// </summary>
    public BandRange HitTest(int y, bool exact = false)
    {
        BandRange found = FindSegment(y);
        if (found != null || exact)
            return found;
        BandRange nearest = null;
        int distance = int.MaxValue;
        for (int i = 0; i < Count; i++)
        {
            BandRange segment = this[i];
            if (segment == null)
                continue;
            int d = y < segment.Start ? segment.Start - y : y - segment.StartPlusCount + 1;
            if (d < distance)
            {
                distance = d;
                nearest = segment;
            }
        }
        return nearest;
    }

    /// <summary>The first row in list order.</summary>
    public BandRange GetFirst()
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i] != null)
                return this[i];
        }
        return null;
    }

    /// <summary>The last row in list order.</summary>
    public BandRange GetLast()
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            if (this[i] != null)
                return this[i];
        }
        return null;
    }

    /// <summary>
    /// The topmost row (lowest start); on a tie leadingFirst keeps the earliest in the list,
    /// otherwise the highest index wins.
    /// </summary>
    public BandRange GetTopmost(bool leadingFirst)
    {
        int best = -1;
        for (int i = 0; i < Count; i++)
        {
            if (this[i] == null)
                continue;
            if (best == -1 || this[i].Start < this[best].Start
                || (!leadingFirst && this[i].Start == this[best].Start && this[i].Origin > this[best].Origin))
                best = i;
        }
        return best == -1 ? null : this[best];
    }

    /// <summary>
    /// The bottommost row (highest start); on a tie leadingFirst takes the highest index.
    /// </summary>
    public BandRange GetBottommost(bool leadingFirst)
    {
        int best = -1;
        for (int i = 0; i < Count; i++)
        {
            if (this[i] == null)
                continue;
            if (best == -1 || this[i].Start > this[best].Start
                || (leadingFirst && this[i].Start == this[best].Start && this[i].Origin > this[best].Origin))
                best = i;
        }
        return best == -1 ? null : this[best];
    }

    /// <summary>The first row (in list order) whose index is at least index, or null.</summary>
    public BandRange FindFrom(int index)
    {
        int position;
        return FindFrom(index, out position);
    }

    /// <summary>As <see cref="FindFrom(int)"/>; position gets its place in the list, or -1.</summary>
    public BandRange FindFrom(int index, out int position)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i] != null && this[i].Origin >= index)
            {
                position = i;
                return this[i];
            }
        }
        position = -1;
        return null;
    }

    /// <summary>The last row (in list order) whose index is at most index, or null.</summary>
    public BandRange FindTo(int index)
    {
        int position;
        return FindTo(index, out position);
    }

    /// <summary>As <see cref="FindTo(int)"/>; position gets its place in the list, or -1.</summary>
    public BandRange FindTo(int index, out int position)
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            if (this[i] != null && this[i].Origin <= index)
            {
                position = i;
                return this[i];
            }
        }
        position = -1;
        return null;
    }

    /// <summary>True when a laid-out row has an index from first to last (inclusive).</summary>
    public bool ContainsAny(int first, int last)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i] != null && first <= this[i].Origin && this[i].Origin <= last)
                return true;
        }
        return false;
    }
}
