/*
 * Describes one row's vertical extent as Start and Size, plus an optional extra strip directly
 * below it, and tests points and rectangles against them.
 */
using System;

internal class RowBand
{
    // Methods
    public RowBand(int index, int top, int height, int headerHeight)
        : this(index, top, height)
    {
        this.extraSize = headerHeight;
    }

    /// <summary>
    /// This constructor leaves extraSize at 0, so ContainsExtra is then always false.
    /// </summary>
    public RowBand(int index, int top, int height)
    {
        this.index = index;
        this.start = top;
        this.size = height;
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

    public int ExtraSize
    {
        get { return this.extraSize; }
    }

    public bool Contains(int y)
    {
        return this.Start <= y && y < this.Start + this.Size;
    }

    public bool ContainsExtra(int y)
    {
        // The extra strip starts where the main span ends. Start 10, Size 20 and ExtraSize 5 cover
        // y from 30 to 34.
        return this.Start + this.Size <= y && y < this.Start + this.Size + this.ExtraSize;
    }

    /// <summary>
    /// The whole height, including the extra strip, must be positive for any overlap to count.
    /// </summary>
    public bool IntersectsWithExtra(System.Drawing.Rectangle a)
    {
        return (((Size + ExtraSize) > 0) && (Start < (a.Y + a.Height))
                                && (a.Y < (Start + Size + ExtraSize)));
    }

    /// <summary>
    /// The extra strip is ignored here.
    /// </summary>
    public bool IntersectsBounds(System.Drawing.Rectangle a)
    {
        return this.Size > 0 && this.Start < (a.Y + a.Height) && a.Y < this.Start + this.Size;
    }

    // Fields
    private int index;
    private int start;
    private int size;
    private int extraSize;
}
