/*
 * Describes one column's horizontal extent as a start and a size, plus its index. Points and
 * rectangles are tested against the half-open span from Start up to but not including Start plus
 * Size.
 */
using System;

internal class ColumnBand
{
    // Methods
    public ColumnBand(int index, int left, int width)
    {
        this.index = index;
        this.start = left;
        this.size = width;
    }

    // Properties
    public int Index
    {
        get { return this.index; }
    }

    public int Start
    {
        get { return this.start; }
    }

    public int Size
    {
        get { return this.size; }
    }

    public bool ContainsPosition(int x)
    {
        return this.Start <= x && x < this.Start + this.Size;
    }

    public bool IntersectsBounds(System.Drawing.Rectangle a)
    {
        // A band whose size is zero or less never intersects, even if its start lies inside the
        // rectangle. Edges that only touch do not count, so a band ending at 50 misses a rectangle
        // starting at 50.
        return this.size > 0 && (this.start < a.X + a.Width) && (a.X < this.start + this.size);
    }

    // Fields
    private int index;
    private int start;
    private int size;
}
