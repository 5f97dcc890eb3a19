// Taken from 044_FarPoint/src/uo.cs (RotatedRun), under the name and member names 046 gives it.
/// <summary>
/// One run of adjacent cells with text drawn at a custom angle, as parallel arrays of Count items
/// (one per rotated cell plus a closing entry): the start column of each cell, the column its
/// leaning edge ends in, the position inside that column, the lean in pixels (Offsets) and the
/// angle in radians; Flags tell which cells have a back colour.
/// </summary>
internal class ColumnSpanLayout
{
    private int[] starts;
    private int[] ends;
    private int[] positions;
    private int[] offsets;
    private bool[] flags;
    private double[] angles;
    private int count;

    public int[] Starts
    {
        get { return starts; }
    }

    public int[] Ends
    {
        get { return ends; }
    }

    public int[] Positions
    {
        get { return positions; }
    }

    public int[] Offsets
    {
        get { return offsets; }
    }

    public bool[] Flags
    {
        get { return flags; }
    }

    public int Count
    {
        get { return count; }
    }

    public double[] Angles
    {
        get { return angles; }
    }

    internal ColumnSpanLayout(int count, int[] starts, int[] ends, int[] positions, int[] offsets, double[] angles, bool[] flags)
    {
        this.count = count;
        this.starts = starts;
        this.ends = ends;
        this.positions = positions;
        this.offsets = offsets;
        this.angles = angles;
        this.flags = flags;
    }
}
