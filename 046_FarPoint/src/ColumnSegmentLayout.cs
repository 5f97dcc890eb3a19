// Taken from 044_FarPoint/src/uo.cs (ColumnRun), under the name and member names 046 gives it.
/// <summary>
/// Painting details for one column a rotated run's edge leans into: LeadingWidth/LeadingOffset
/// describe an edge leaning back from the run's end, TrailingWidth/TrailingOffset one leaning
/// forward from its start; Padding and Shift widen the area by the run's coloured cells.
/// </summary>
internal class ColumnSegmentLayout
{
    private int index;
    private int width;
    private int padding;
    private int shift;
    private int leadingOffset;
    private int trailingOffset;
    private int trailingWidth;
    private int leadingWidth;

    public int TrailingWidth
    {
        get { return trailingWidth; }
        set { trailingWidth = value; }
    }

    public int LeadingWidth
    {
        get { return leadingWidth; }
        set { leadingWidth = value; }
    }

    public int LeadingOffset
    {
        get { return leadingOffset; }
        set { leadingOffset = value; }
    }

    public int TrailingOffset
    {
        get { return trailingOffset; }
        set { trailingOffset = value; }
    }

    public int Index
    {
        get { return index; }
    }

    public int Padding
    {
        get { return padding; }
    }

    public int Shift
    {
        get { return shift; }
    }

    public int Width
    {
        get { return width; }
    }

    public ColumnSegmentLayout(int index, int width, int padding)
    {
        this.index = index;
        this.width = width;
        this.padding = padding;
        this.shift = 0;
    }

    public void SetShift(int value)
    {
        shift = value;
    }
}
