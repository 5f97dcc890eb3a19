/*
 * Holds RowBand objects in insertion order and finds them by Index, by position or by extreme
 * start. Locate tries each band's main span, then each band's extra strip, and only then falls
 * back to an end of the list. The fallback treats the first element as the top band and the last
 * as the bottom one. FindNearest is Locate without skipping zero-height bands.
 */
using System;
using System.Collections;

internal class RowBandCollection
{
    // Methods
    public RowBandCollection()
    {
        this.bands = new ArrayList();
    }

    // Properties
    public RowBand this[int index]
    {
        get { return (RowBand)this.bands[index]; }
    }

    public int Count
    {
        get { return this.bands.Count; }
    }

    public void Add(RowBand a)
    {
        this.bands.Add(a);
    }

    public RowBand FindByIndex(int a)
    {
        for (int i = 0; i < this.bands.Count; i++)
        {
            if (((RowBand)this.bands[i]).Index == a)
            {
                return (RowBand)this.bands[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Only main spans are checked, and null entries are skipped.
    /// </summary>
    public RowBand FindAt(int a)
    {
        for (int i = 0; i < this.bands.Count; i++)
        {
            if ((this.bands[i] != null) && ((RowBand)this.bands[i]).Contains(a))
            {
                return (RowBand)this.bands[i];
            }
        }
        return null;
    }

    public RowBand FindNearest(int a)
    {
        return this.Locate(a, false);
    }

    internal RowBand Locate(int a, bool b)
    {
        for (int i = 0; i < this.bands.Count; i++)
        {
            if ((this.bands[i] != null) && ((RowBand)this.bands[i]).Contains(a))
            {
                return (RowBand)this.bands[i];
            }
        }
        // This pass runs second so a band's main span wins over another band's extra strip at the
        // same y.
        for (int j = 0; j < this.bands.Count; j++)
        {
            if ((this.bands[j] != null) && ((RowBand)this.bands[j]).ContainsExtra(a))
            {
                return (RowBand)this.bands[j];
            }
        }
        // An empty collection yields null.
        if (0 >= this.bands.Count)
        {
            return null;
        }
        // Above the first band, the first band is returned. With b, the scan moves down to the
        // first band of nonzero size, or returns null if all are empty.
        if (a < ((RowBand)this.bands[0]).Start)
        {
            if (b)
            {
                int c = this.bands.Count;
                int k = 0;
                while (((k < c) && (((RowBand)this.bands[k]).Size == 0)))
                {
                    k++;
                }
                if (k == c)
                {
                    return null;
                }
                return (RowBand)this.bands[k];
            }
            return (RowBand)this.bands[0];
        }
        // A point at or above the last band's bottom edge that no band holds, such as one in a
        // gap, gets null. With the last band at Start 100 and Size 20, a = 120 gives null and a =
        // 121 gives that band.
        if ((((RowBand)this.bands[this.bands.Count - 1]).Start + ((RowBand)this.bands[this.bands.Count - 1]).Size) >= a)
        {
            return null;
        }
        // With b, the scan walks up from the last element past zero-height bands.
        if (b)
        {
            int d = this.bands.Count - 1;
            while (((d > -1) && (((RowBand)this.bands[d]).Size == 0)))
            {
                d--;
            }
            if (d == -1)
            {
                return null;
            }
            return (RowBand)this.bands[d];
        }
        return (RowBand)this.bands[this.bands.Count - 1];
    }

    /// <summary>
    /// Returns the item with the smallest top coördinate.
    /// </summary>
    /// <returns></returns>
    public RowBand FindFirstStart()
    {
        // Only a strictly smaller Start replaces the pick, so ties keep the earliest element. Null
        // slots are skipped, and null is returned when none remain.
        int num = -1;
        for (int i = 0; i < this.bands.Count; i++)
        {
            if (this.bands[i] != null)
            {
                if ((-1 == num) || (((RowBand)this.bands[i]).Start < ((RowBand)this.bands[num]).Start))
                {
                    num = i;
                }
            }
        }
        if (num == -1)
        {
            return null;
        }
        return (RowBand)this.bands[num];
    }

    /// <summary>
    /// Returns the item with the largest top coördinate; ties go to the higher index.
    /// </summary>
    /// <returns></returns>
    public RowBand FindLastStart()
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
                    int num2 = ((RowBand)this.bands[num]).Start;
                    int num3 = ((RowBand)this.bands[i]).Start;

                    // The tie-break compares the bands' Index properties, not their positions in
                    // the list.
                    if (num3 > num2 || ((num3 == num2) && ((RowBand)this.bands[i]).Index > ((RowBand)this.bands[num]).Index))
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
        return (RowBand)this.bands[num];
    }

    // Fields
    private ArrayList bands;
}
