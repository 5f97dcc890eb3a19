using FarPoint.Win.Chart;

/// <summary>
/// Page of the axis format dialog that edits the tick marks: visibility and length of the major
/// and minor ticks.
/// </summary>
internal class TicksControl : AxisPropertyPage
{
    public TicksControl()
    {
        this.AddCheckBox("MajorTickVisible", "Major tick marks");
        this.AddNumber("MajorTickLength", "Major tick length", 0, 1584);
        this.AddCheckBox("MinorTickVisible", "Minor tick marks");
        this.AddNumber("MinorTickLength", "Minor tick length", 0, 1584);
    }

    public void LoadAxis(Axis axis)
    {
        this.Load(axis);
    }
}
