using FarPoint.Win.Chart;

/// <summary>
/// Page of the series format dialog that edits what a box and whisker series shows and how it
/// computes its quartiles.
/// </summary>
internal class BoxWhiskerOptions : AxisPropertyPage
{
    public BoxWhiskerOptions()
    {
        this.AddCheckBox("ShowInnerPoints", "Show inner points");
        this.AddCheckBox("ShowOutlierPoints", "Show outlier points");
        this.AddCheckBox("ShowMeanMarkers", "Show mean markers");
        this.AddCheckBox("ShowMeanLine", "Show mean line");
        this.AddChoice("QuartileMethod", "Quartile calculation", typeof(QuartileMethodType));
    }

    public void LoadSeries(BoxWhiskerSeries series)
    {
        this.Load(series);
    }
}
