using System.Drawing;

/// <summary>
/// One laid-out column of a view pane: the column's index, where it starts (pixels from the left of
/// the control) and its width. A hidden column has width 0.
/// </summary>
internal class ColumnSegment
{
    private readonly int index;
    private readonly int start;
    private readonly int width;

    public ColumnSegment(int index, int start, int width)
    {
        this.index = index;
        this.start = start;
        this.width = width;
    }

    /// <summary>The column index.</summary>
    public int Index
    {
        get { return index; }
    }

    /// <summary>The left edge, in pixels.</summary>
    public int Start
    {
        get { return start; }
    }

    /// <summary>The width, in pixels.</summary>
    public int Width
    {
        get { return width; }
    }

    /// <summary>The right edge (Start + Width), in pixels.</summary>
    public int End
    {
        get { return start + width; }
    }

    /// <summary>
    /// True when the pixel x lies on the column: from its left edge (inclusive) to its right edge
    /// (exclusive); a column of width 0 contains nothing.
    /// </summary>
    public bool Contains(int x)
    {
        return start <= x && x < start + width;
    }

    /// <summary>
    /// True when the column has a width and its horizontal extent overlaps the rectangle's; the
    /// rectangle's vertical extent is not looked at.
    /// </summary>
    public bool Intersects(Rectangle rect)
    {
        return width > 0 && start < rect.Right && rect.Left < start + width;
    }
}
