using FarPoint.Win.Chart;

/// <summary>
/// The tag of an axis node of the designer's tree: the axis and which axis of its plot area it is
/// (the kind the axis format dialog opens with).
/// </summary>
internal class AxisBinding
{
    private readonly Axis _axis;
    private readonly AxisInfo.AxisType _axisKind;

    public AxisBinding(Axis axis, AxisInfo.AxisType axisKind)
    {
        _axis = axis;
        _axisKind = axisKind;
    }

    /// <summary>
    /// Gets the axis of the node.
    /// </summary>
    public Axis TargetAxis
    {
        get { return _axis; }
    }

    /// <summary>
    /// Gets which axis of the plot area the axis is.
    /// </summary>
    public AxisInfo.AxisType AxisKind
    {
        get { return _axisKind; }
    }
}
