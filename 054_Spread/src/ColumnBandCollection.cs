/*
 * Holds ColumnBand objects in insertion order and finds them by Index, by position or by extreme
 * start. Every search is a linear scan that returns the first match. When no band contains a
 * position, Locate falls back to one end of the list. It decides which end by comparing the first
 * and last bands' starts, so the list may be stored left to right or right to left. FindNearest is
 * Locate without skipping zero-width bands.
 */
using System;
using System.Collections;

internal class ColumnBandCollection
{
    // Methods
    public ColumnBandCollection()
    {
        this.bands = new ArrayList();
    }

    // Properties
    public ColumnBand this[int index]
    {
        get { return (ColumnBand)this.bands[index]; }
    }

    public int Count
    {
        get { return this.bands.Count; }
    }

    public void Add(ColumnBand a)
    {
        this.bands.Add(a);
    }

    /// <summary>
    /// Returns the first band whose Index matches, or null; a later band with the same Index is
    /// never returned.
    /// </summary>
    public ColumnBand FindByIndex(int a)
    {
        for (int i = 0; i < this.bands.Count; i++)
        {
            if (((ColumnBand)this.bands[i]).Index == a)
            {
                return (ColumnBand)this.bands[i];
            }
        }
        return null;
    }

    public ColumnBand FindAt(int a)
    {
        for (int i = 0; i < this.bands.Count; i++)
        {
            if (((ColumnBand)this.bands[i]).ContainsPosition(a))
            {
                return (ColumnBand)this.bands[i];
            }
        }
        return null;
    }

    public ColumnBand FindNearest(int a)
    {
        return this.Locate(a, false);
    }

    /// <summary>
    /// Walks from position c, forward when b is true and backward when false, past bands of size
    /// zero. It returns the first nonempty band, or null when the walk runs off the end. c must be
    /// a valid position or the matching end of the list.
    /// </summary>
    private ColumnBand SkipEmpty(System.Collections.ArrayList a, bool b, int c)
    {
        if (b)
        {
            int num = a.Count;
            while (((c < num) && (((ColumnBand)a[c]).Size == 0)))
            {
                c++;
            }
            if (c == num)
            {
                return null;
            }
            return (ColumnBand)a[c];
        }
        while ((c > -1) && (((ColumnBand)a[c]).Size == 0))
        {
            c--;
        }
        if (c == -1)
        {
            return null;
        }
        return (ColumnBand)a[c];
    }

    /// <summary>
    /// A containing band always wins. Otherwise, with bands stored left to right at starts 0, 50
    /// and 100, each 50 wide: a = 200 returns the band at 100 and a = -10 returns the band at 0.
    /// Any point at or right of the first start, including one in a gap between bands, gets the
    /// last band. With b true, empty bands at the chosen end are skipped.
    /// </summary>
    internal ColumnBand Locate(int a, bool b)
    {
        for (int i = 0; i < this.bands.Count; i++)
        {
            if (((ColumnBand)this.bands[i]).ContainsPosition(a))
            {
                return (ColumnBand)this.bands[i];
            }
        }

        if (0 < this.bands.Count)
        {
            // A first band that starts right of the last means the list is stored right to left,
            // so the last element is the leftmost band.
            bool flag = ((ColumnBand)this.bands[0]).Start > ((ColumnBand)this.bands[this.bands.Count - 1]).Start;
            if (flag)
            {
                if (b)
                {
                    // A point left of the leftmost band walks backward from the last element. Any
                    // other point walks forward from the first element, the rightmost band. Either
                    // way the walk starts at the nearest end and moves inward.
                    bool flag2 = a < ((ColumnBand)this.bands[this.bands.Count - 1]).Start;
                    int c = flag2 ? (this.bands.Count - 1) : 0;
                    return this.SkipEmpty(this.bands, !flag2, c);
                }
                // Without skipping, a point at or right of the leftmost band gets the first
                // element, which is the rightmost band.
                if (a >= ((ColumnBand)this.bands[this.bands.Count - 1]).Start)
                {
                    return (ColumnBand)this.bands[0];
                }
                return (ColumnBand)this.bands[this.bands.Count - 1];
            }
            if (b)
            {
                // In left-to-right order, a point left of the first band walks forward from it,
                // and any other point walks backward from the last.
                bool flag3 = a < ((ColumnBand)this.bands[0]).Start;
                int d = flag3 ? 0 : (this.bands.Count - 1);
                return this.SkipEmpty(this.bands, flag3, d);
            }
            if (a >= ((ColumnBand)this.bands[0]).Start)
            {
                return (ColumnBand)this.bands[this.bands.Count - 1];
            }
            return (ColumnBand)this.bands[0];
        }
        // An empty collection yields null for every position.
        return null;
    }

    /// <summary>
    /// Returns the item with the smallest left coördinate.
    /// </summary>
    /// <returns></returns>
    public ColumnBand FindFirstStart()
    {
        // Only a strictly smaller Start replaces the pick, so ties keep the earliest element. Null
        // slots are skipped, and null is returned when none remain.
        int num = -1;
        for (int i = 0; i < this.bands.Count; i++)
        {
            if (this.bands[i] != null)
            {
                if (((-1 == num) || (((ColumnBand)this.bands[i]).Start < ((ColumnBand)this.bands[num]).Start)))
                {
                    num = i;
                }
            }
        }
        if (-1 == num)
        {
            return null;
        }
        return (ColumnBand)this.bands[num];
    }

    /// <summary>
    /// Returns the item with the largest left coördinate; ties go to the higher index.
    /// </summary>
    /// <returns></returns>
    public ColumnBand FindLastStart()
    {
        int num = -1;
        for (int i = 0; i < this.bands.Count; i++)
        {
            if (this.bands[i] != null)
            {
                if (-1 == num)
                {
                    num = i;
                }
                else
                {
                    int num2 = ((ColumnBand)this.bands[num]).Start;
                    int num3 = ((ColumnBand)this.bands[i]).Start;

                    // The tie-break compares the bands' Index properties, not their positions in
                    // the list.
                    if (num3 > num2 || (num3 == num2 && ((ColumnBand)this.bands[i]).Index > ((ColumnBand)this.bands[num]).Index))
                    {
                        num = i;
                    }
                }
            }
        }
        if (-1 == num)
        {
            return null;
        }
        return (ColumnBand)this.bands[num];
    }

    // Fields
    private ArrayList bands;
}
