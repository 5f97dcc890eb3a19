using FarPoint.Win.Chart;

/// <summary>
/// Page of the axis format dialog that edits the axis line (ruler): its visibility and offset.
/// </summary>
internal class RulerControl : AxisPropertyPage
{
    public RulerControl()
    {
        this.AddCheckBox("RulerVisible", "Axis line");
        this.AddNumber("RulerOffset", "Axis line offset", 0, 1584);
    }

    public void LoadAxis(Axis axis)
    {
        this.Load(axis);
    }
}
