using FarPoint.Win.Chart;

/// <summary>
/// Page of the series format dialog that picks the shape of the bars.
/// </summary>
internal class ShapeOptions : AxisPropertyPage
{
    public ShapeOptions()
    {
        this.AddChoice("BarShape", "Bar shape", typeof(BarShape));
    }

    public void LoadSeries(Series series)
    {
        this.Load(series);
    }
}
