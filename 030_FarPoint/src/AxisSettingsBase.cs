/*
 * Base for axis settings snapshots: the constructor stores the axis and calls LoadFromAxis at
 * once, and ApplyToAxis writes the values back.
 */
using FarPoint.Win.Chart;

internal abstract class AxisSettingsBase
{
    private Axis axis;

    protected internal Axis TargetAxis
    {
        get { return axis; }
        set { axis = value; }
    }

    public AxisSettingsBase(Axis axis)
    {
        this.axis = axis;
        this.LoadFromAxis();
    }

    protected AxisSettingsBase() { }

    protected abstract void LoadFromAxis();

    public abstract void ApplyToAxis();
}
