/*
 * Stores GridRegion objects in insertion order and finds them by point. FindCell and
 * FindAnchorCell return the first region whose rectangle, or anchor rectangle, holds the point, or
 * null if none does. ResolveCells gathers every region holding the point and narrows overlaps to
 * one region where it can. It never returns an empty list.
 */
using System.Collections;
using System.Collections.Generic;

internal class GridRegionCollection
{
    // Methods
    public GridRegionCollection()
    {
        this.items = new ArrayList();
    }

    // Properties
    public GridRegion this[int index]
    {
        get { return (GridRegion)this.items[index]; }
    }

    public int Count
    {
        get { return this.items.Count; }
    }

    public void Add(GridRegion region)
    {
        this.items.Add(region);
    }

    public void Remove(GridRegion region)
    {
        this.items.Remove(region);
    }

    public GridRegion FindCell(int x, int y)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            if (((GridRegion)this.items[i]).ContainsCell(x, y))
            {
                return (GridRegion)this.items[i];
            }
        }
        return null;
    }

    /// <summary>
    /// When nothing holds the point, the result is a one-item list with the shared DefaultRegion.
    /// </summary>
    public List<GridRegion> ResolveCells(int x, int y)
    {
        List<GridRegion> found = new List<GridRegion>();
        for (int i = 0; i < this.items.Count; i++)
        {
            if (((GridRegion)this.items[i]).ContainsCell(x, y))
            {
                found.Add((GridRegion)this.items[i]);
            }
        }
        if (found.Count == 0)
        {
            found.Add(DefaultRegion);
        }
        else if (found.Count == 2 && found[0].Row > found[1].Row)
        {
            GridRegion swap = found[1];
            found[1] = found[0];
            found[0] = swap;
            return found;
        }
        if (found.Count > 1)
        {
            bool sameLogicalCell = false;
            int count = found.Count;
            for (int j = 0; j < count - 1; j++)
            {
                GridRegion current = found[j];
                GridRegion next = found[j + 1];
                // Adjacent hits with the same logical cell are narrowed by their bounds: y is
                // checked against the row bounds and x against the column bounds. When both
                // minimums are set, both ranges must hold; otherwise either set bound is enough.
                if (current.Column == next.Column && current.Row == next.Row)
                {
                    sameLogicalCell = true;
                    if (current.MinRow != -1 && current.MinColumn != -1)
                    {
                        if (current.MinRow <= y && y <= current.MaxRow && current.MinColumn <= x && x <= current.MaxColumn)
                        {
                            return new List<GridRegion> { current };
                        }
                    }
                    else if ((current.MinRow != -1 && current.MinRow <= y && y <= current.MaxRow) || (current.MinColumn != -1 && current.MinColumn <= x && x <= current.MaxColumn))
                    {
                        return new List<GridRegion> { current };
                    }
                }
            }
            // If duplicate logical cells exist but no bounds matched, the last hit wins.
            if (sameLogicalCell)
            {
                return new List<GridRegion> { found[count - 1] };
            }
        }
        return found;
    }

    public GridRegion FindAnchorCell(int x, int y)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            if (((GridRegion)this.items[i]).ContainsAnchorCell(x, y))
            {
                return (GridRegion)this.items[i];
            }
        }
        return null;
    }

    // Fields
    private ArrayList items;
    /// <summary>
    /// Its rectangle and anchor rectangle have width -1, so it holds no cell. It is one static
    /// instance, so every empty lookup hands back the same object.
    /// </summary>
    internal static GridRegion DefaultRegion = new GridRegion(-1, -1, -1, -1, 0, -1, -1, -1);
}
