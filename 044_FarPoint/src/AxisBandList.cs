using System;
using System.Collections.Generic;
using System.Drawing;

#pragma warning disable 618

/// <summary>
/// Stores the <see cref="AxisBand">header information</see> for a range of row or column indices and
/// provides methods to perform various types of column or row indexing.
/// </summary>
internal class AxisBandList : List<AxisBand>
{
    /// <summary>
    /// Gets the aggregate extent of all the columns/rows present in this instance.
    /// </summary>
    /// <value>The aggregate extent of all the columns/rows present in this instance.</value>
    public int TotalSize
    {
        get
        {
            if (Count > 0)
            {
                AxisBand first = GetFirstBand();
                if (first != null)
                {
                    AxisBand last = GetLastBand();
                    // This assumes the list is ordered by position; for example, first Start 10
                    // and last Start 50 with Size 20 gives 60.
                    return ((last.Start - first.Start) + last.Size);
                }
            }
            return 0;
        }
    }
    /// <summary>
    /// Finds the <see cref="AxisBand">header information</see> for the column/row with the given index.
    /// </summary>
    /// <param name="pos">The index of interest. </param>
    /// <returns>The <see cref="AxisBand">header information</see> for the column/row with the given index.</returns>
    public AxisBand FindByIndex(int pos)
    {
        int num;
        return FindBandByIndex(pos, out num);
    }

    internal AxisBand FindPreviousVisible(int pos)
    {
        int column;
        return FindPreviousVisibleIndexed(pos, out column);
    }

    internal AxisBand FindPreviousVisibleIndexed(int pos, out int column)
    {
        AxisBand columnRHDI = FindBandByIndex(pos, out column);
        if (column == -1)
        {
            return null;
        }
        if (columnRHDI.Size > 0)
        {
            return columnRHDI;
        }
        // Scan backward from the previous list position, down to list position 0, for a band
        // with a size.
        if ((column - 1) >= 0)
        {
            for (int i = (column - 1); i >= 0; i--)
            {
                columnRHDI = this[i];
                if (columnRHDI.Size > 0)
                {
                    column = i;
                    return columnRHDI;
                }
            }
        }
        return null;
    }

    internal AxisBand FindNextVisible(int pos)
    {
        int row;
        return FindNextVisibleIndexed(pos, out row);
    }

    internal AxisBand FindNextVisibleIndexed(int pos, out int row)
    {
        AxisBand columnRHDI = FindBandByIndex(pos, out row);
        if (row == -1)
        {
            return null;
        }
        if (columnRHDI.Size > 0)
        {
            return columnRHDI;
        }
        int count = Count;
        if ((row + 1) < count)
        {
            for (int i = row + 1; i < count; i++)
            {
                columnRHDI = this[i];
                if (columnRHDI.Size > 0)
                {
                    row = i;
                    return columnRHDI;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on the band's Index, not its place in the list; index returns the list position, or
    /// -1 when nothing matches.
    /// </summary>
    internal AxisBand FindBandByIndex(int pos, out int index)
    {
        index = -1;
        int count = Count;
        for (int i = 0; i < count; i++)
        {
            if (this[i].Index == pos)
            {
                index = i;
                return this[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the <see cref="AxisBand">header information</see> whose extent contains the position.
    /// </summary>
    /// <param name="pos">The position of interest.</param>
    /// <returns>The <see cref="AxisBand">header information</see> whose extent contains the position.</returns>
    public AxisBand FindBandAt(int pos)
    {
        int num = Count;
        for (int i = 0; i < num; i++)
        {
            AxisBand rhdi = this[i];
            if (rhdi != null)
            {
                if (rhdi.Contains(pos))
                {
                    return rhdi;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the <see cref="AxisBand">header information</see> for the column/row at the position, or the nearest one at either end.
    /// </summary>
    /// <param name="pos">The position of interest.</param>
    /// <returns>The <see cref="AxisBand">header information</see> for the column/row at the given position.</returns>
    public AxisBand FindBandOrNearest(int pos)
    {
        return FindNearestBand(pos, false);
    }
    /// <summary>
    /// Starting from curIdx, this moves forward or backward past bands of size 0 and returns the
    /// first band with a size, or null if it runs off either end.
    /// </summary>
    private AxisBand SlideInVisibleCol(bool forward, int curIdx)
    {
        if (forward)
        {
            int count = Count;
            while (curIdx < count)
            {
                if (this[curIdx].Size != 0)
                {
                    break;
                }
                curIdx++;
            }
            if (curIdx == count)
            {
                return null;
            }
            return this[curIdx];
        }
        while (curIdx > -1)
        {
            if (this[curIdx].Size != 0)
            {
                break;
            }
            curIdx--;
        }
        if (curIdx == -1)
        {
            return null;
        }
        return this[curIdx];
    }

    internal AxisBand FindNearestBand(int pos, bool forward)
    {
        int count = Count;
        for (int i = 0; i < count; i++)
        {
            if (this[i].Contains(pos))
            {
                return this[i];
            }
        }
        if (count > 0)
        {
            // The list may be stored in descending position order; in that case the roles of the
            // first and last entries are swapped.
            bool flag = this[0].Start > this[count - 1].Start;
            if (flag)
            {
                if (forward)
                {
                    // Before the first band, the search slides forward from the smallest-position
                    // entry; past the end, it slides back from the largest one.
                    bool flag2 = pos < this[count - 1].Start;
                    int curIdx = flag2 ? (count - 1) : 0;
                    return SlideInVisibleCol(!flag2, curIdx);
                }
                if (pos >= this[count - 1].Start)
                {
                    return this[0];
                }
                return this[count - 1];
            }
            if (forward)
            {
                bool flag3 = pos < this[0].Start;
                int num4 = flag3 ? 0 : (count - 1);
                return SlideInVisibleCol(flag3, num4);
            }
            if (pos >= this[0].Start)
            {
                return this[count - 1];
            }
            return this[0];
        }
        return null;
    }

    /// <summary>
    /// Gets the first row or column extent available as a <see cref="AxisBand">AxisBand</see> object.
    /// </summary>
    /// <returns>The first row or column extent available as a <see cref="AxisBand">AxisBand</see> object.</returns>
    internal AxisBand GetFirstBand()
    {
        if (Count != 0)
        {
            return this[0];
        }
        return null;
    }

    /// <summary>
    /// Gets the last row or column extent available as a <see cref="AxisBand">AxisBand</see> object.
    /// </summary>
    /// <returns>The last row or column extent available as a <see cref="AxisBand">AxisBand</see> object.</returns>
    internal AxisBand GetLastBand()
    {
        int count = Count;
        if (count != 0)
        {
            return this[count - 1];
        }
        return null;
    }

    /// <summary>
    /// Gets the first row or column extent by position.
    /// </summary>
    /// <param name="returnSlideVisible">If false, among extents at the same position the one with the highest index is returned.</param>
    /// <returns>The first row or column extent by position.</returns>
    public AxisBand GetSmallestBand(bool returnSlideVisible = true)
    {
        int num = -1;
        for (int i = 0; i < Count; i++)
        {
            if (num == -1)
            {
                num = i;
            }
            else if (((this[i].Start < this[num].Start) || (!returnSlideVisible && ((this[i].Start == this[num].Start) && (this[i].Index > this[num].Index)))))
            {
                num = i;
            }
        }
        if (num == -1)
        {
            return null;
        }
        return this[num];
    }

    /// <summary>
    /// Gets the last row or column extent by position.
    /// </summary>
    /// <param name="returnSlideVisible">If true, among extents at the same position the one with the highest index is returned.</param>
    /// <returns>The last row or column extent by position.</returns>
    public AxisBand GetLargestBand(bool returnSlideVisible = true)
    {
        int num = -1;
        for (int i = 0; i < Count; i++)
        {
            if (num == -1)
            {
                num = i;
            }
            else if (this[i].Start > this[num].Start || returnSlideVisible && this[i].Start == this[num].Start && this[i].Index > this[num].Index)
            {
                num = i;
            }
        }
        if (num == -1)
        {
            return null;
        }
        return this[num];
    }
}
