/// <summary>
/// Adds an element index to a series hit test, naming a sub-element of the hit point; unlike
/// SeriesElementHitTest, callers can reassign it after construction.
/// </summary>
internal class SeriesElementIndexHitTest : FarPoint.Win.Chart.SeriesHitTest
{
    private int elementIndex;

    public int ElementIndex
    {
        get
        {
            return this.elementIndex;
        }
        set
        {
            if (this.elementIndex != value)
            {
                this.elementIndex = value;
            }
        }
    }

    /// <summary>
    /// Only the element index is stored here; the plot area, group, series and point index are kept
    /// by the base class.
    /// </summary>
    public SeriesElementIndexHitTest(FarPoint.Win.Chart.PlotArea plotArea, FarPoint.Win.Chart.Series group, FarPoint.Win.Chart.Series series, int pointIndex, int elementIndex) : base(plotArea, group, series, pointIndex)
    {
        this.elementIndex = elementIndex;
    }
}
