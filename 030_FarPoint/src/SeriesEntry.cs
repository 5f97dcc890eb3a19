/// <summary>
/// One slot of a date axis: the data point placed there (-1 for none) and its day value.
/// </summary>
internal class SeriesEntry
{
    private readonly int pointIndex;
    private readonly double value;

    public SeriesEntry(int pointIndex, double value)
    {
        this.pointIndex = pointIndex;
        this.value = value;
    }

    public int PointIndex
    {
        get { return this.pointIndex; }
    }

    public double Value
    {
        get { return this.value; }
    }
}
