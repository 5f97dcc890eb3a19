/*
 * Keeps CellSpan objects in insertion order and looks up the spans that match a cell by calling
 * their m_a or m_b test. FindAllSpans never returns an empty list: it substitutes the NoSpan
 * sentinel when nothing matches. It may also reduce several matches to one when adjacent matches
 * share p_c and p_d.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds a list of cell spans and finds the spans that cover a cell.
/// </summary>
internal class SpanList2
{
    /// <summary>
    /// Shared sentinel returned inside FindAllSpans' result when no span matches, so callers can
    /// read found[0] without a count check.
    /// </summary>
    internal static CellSpan NoSpan = new CellSpan(-1, -1, -1, -1, 0, -1, -1, -1);

    private ArrayList spans;

    public SpanList2()
    {
        this.spans = new ArrayList();
    }

    public CellSpan this[int index]
    {
        get
        {
            return (CellSpan)this.spans[index];
        }
    }

    public int Count
    {
        get
        {
            return this.spans.Count;
        }
    }

    public void Add(CellSpan span)
    {
        this.spans.Add(span);
    }

    public void Remove(CellSpan span)
    {
        // ArrayList.Remove removes only the first element equal to span, and does nothing if there
        // is none.
        this.spans.Remove(span);
    }

    public CellSpan FindFirstSpan(int row, int column)
    {
        // Returns the earliest-added span whose m_a(row, column) is true, or null.
        for (int i = 0; i < this.spans.Count; i++)
        {
            if (((CellSpan)this.spans[i]).m_a(row, column))
            {
                return (CellSpan)this.spans[i];
            }
        }
        return null;
    }

    public List<CellSpan> FindAllSpans(int row, int column)
    {
        List<CellSpan> found = new List<CellSpan>();
        for (int i = 0; i < this.spans.Count; i++)
        {
            if (((CellSpan)this.spans[i]).m_a(row, column))
            {
                found.Add((CellSpan)this.spans[i]);
            }
        }
        if (found.Count == 0)
        {
            found.Add(NoSpan);
        }
        else if (found.Count == 2 && found[0].p_d > found[1].p_d)
        {
            CellSpan swap = found[1];
            found[1] = found[0];
            found[0] = swap;
            return found;
        }
        if (found.Count > 1)
        {
            bool hasDuplicate = false;
            int count = found.Count;
            for (int i = 0; i < count - 1; i++)
            {
                CellSpan current = found[i];
                CellSpan next = found[i + 1];
                // Only adjacent pairs with equal p_c and p_d are considered. When p_r and p_t are
                // both set, current is returned alone if column lies in p_r..p_s and row lies in
                // p_t..p_u. Otherwise, current is returned if whichever of the two is not -1 has
                // its range contain the cell.
                if (current.p_c == next.p_c && current.p_d == next.p_d)
                {
                    hasDuplicate = true;
                    if (current.p_r != -1 && current.p_t != -1)
                    {
                        if (current.p_r <= column && column <= current.p_s && current.p_t <= row && row <= current.p_u)
                        {
                            return new List<CellSpan>() { current };
                        }
                    }
                    else if ((current.p_r != -1 && current.p_r <= column && column <= current.p_s) || (current.p_t != -1 && current.p_t <= row && row <= current.p_u))
                    {
                        return new List<CellSpan>() { current };
                    }
                }
            }
            // If such a pair was seen but no range check picked one, only the last match is
            // returned.
            if (hasDuplicate)
            {
                return new List<CellSpan>() { found[count - 1] };
            }
        }
        return found;
    }

    public CellSpan FindFirstSpanInRange(int row, int column)
    {
        // Same first-match scan as FindFirstSpan, but it tests each span with m_b instead of m_a.
        for (int i = 0; i < this.spans.Count; i++)
        {
            if (((CellSpan)this.spans[i]).m_b(row, column))
            {
                return (CellSpan)this.spans[i];
            }
        }
        return null;
    }
}
