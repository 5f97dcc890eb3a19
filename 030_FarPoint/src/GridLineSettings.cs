/*
 * Snapshot of an axis's major and minor grid-line visibility and Line values. The base constructor
 * calls LoadFromAxis, which reads the four values from whichever of six axis types the target is;
 * the properties let a caller change them, and ApplyToAxis writes all four back to the same axis.
 * For an axis of none of the six types both methods do nothing, leaving the fields at false and
 * null. The Line objects are stored and assigned exactly as the axis properties return and accept
 * them.
 */
using FarPoint.Win.Chart;

internal class GridLineSettings : AxisSettingsBase
{
    private bool majorGridLineVisible;
    private bool minorGridLineVisible;
    private Line majorGridLine;
    private Line minorGridLine;

    /// <summary>
    /// The body is empty because the base constructor has already stored the axis and run
    /// LoadFromAxis, so the fields are filled before this body runs.
    /// </summary>
    public GridLineSettings(Axis axis) : base(axis)
    {
    }

    /// <summary>
    /// Changing these properties affects the axis only when ApplyToAxis is called.
    /// </summary>
    public bool MajorGridVisible
    {
        get { return this.majorGridLineVisible; }
        set { this.majorGridLineVisible = value; }
    }

    public bool MinorGridVisible
    {
        get { return this.minorGridLineVisible; }
        set { this.minorGridLineVisible = value; }
    }

    public Line MajorGridLine
    {
        get { return this.majorGridLine; }
        set { this.majorGridLine = value; }
    }

    public Line MinorGridLine
    {
        get { return this.minorGridLine; }
        set { this.minorGridLine = value; }
    }

    /// <summary>
    /// Tests the six types in this order and stops at the first match; each branch casts so that
    /// type's own grid properties can be read.
    /// </summary>
    protected override void LoadFromAxis()
    {
        if (base.TargetAxis is IndexAxis)
        {
            IndexAxis axis = base.TargetAxis as IndexAxis;
            this.InitializeProperties(axis.MajorGridVisible, axis.MinorGridVisible, axis.MajorGridLine, axis.MinorGridLine);
        }
        else if (base.TargetAxis is ValueAxis)
        {
            ValueAxis axis2 = base.TargetAxis as ValueAxis;
            this.InitializeProperties(axis2.MajorGridVisible, axis2.MinorGridVisible, axis2.MajorGridLine, axis2.MinorGridLine);
        }
        else if (base.TargetAxis is PolarAngleAxis)
        {
            PolarAngleAxis axis3 = base.TargetAxis as PolarAngleAxis;
            this.InitializeProperties(axis3.MajorGridVisible, axis3.MinorGridVisible, axis3.MajorGridLine, axis3.MinorGridLine);
        }
        else if (base.TargetAxis is PolarRadiusAxis)
        {
            PolarRadiusAxis axis4 = base.TargetAxis as PolarRadiusAxis;
            this.InitializeProperties(axis4.MajorGridVisible, axis4.MinorGridVisible, axis4.MajorGridLine, axis4.MinorGridLine);
        }
        else if (base.TargetAxis is RadarValueAxis)
        {
            RadarValueAxis axis5 = base.TargetAxis as RadarValueAxis;
            this.InitializeProperties(axis5.MajorGridVisible, axis5.MinorGridVisible, axis5.MajorGridLine, axis5.MinorGridLine);
        }
        else if (base.TargetAxis is RadarIndexAxis)
        {
            RadarIndexAxis axis6 = base.TargetAxis as RadarIndexAxis;
            this.InitializeProperties(axis6.MajorGridVisible, axis6.MinorGridVisible, axis6.MajorGridLine, axis6.MinorGridLine);
        }
    }

    /// <summary>
    /// Assigns all four fields together; called at most once per load.
    /// </summary>
    private void InitializeProperties(bool majorGridVisible, bool minorGridVisible, Line majorGridLine, Line minorGridLine)
    {
        this.majorGridLineVisible = majorGridVisible;
        this.minorGridLineVisible = minorGridVisible;
        this.majorGridLine = majorGridLine;
        this.minorGridLine = minorGridLine;
    }

    /// <summary>
    /// Mirrors LoadFromAxis type for type and writes all four values even when only one pair was
    /// edited; e.g. a minor-grid edit on a ValueAxis also reassigns MajorGridVisible and
    /// MajorGridLine with the values read at load.
    /// </summary>
    public override void ApplyToAxis()
    {
        if (base.TargetAxis is IndexAxis)
        {
            IndexAxis axis = base.TargetAxis as IndexAxis;
            axis.MajorGridVisible = this.majorGridLineVisible;
            axis.MinorGridVisible = this.minorGridLineVisible;
            axis.MajorGridLine = this.majorGridLine;
            axis.MinorGridLine = this.minorGridLine;
        }
        else if (base.TargetAxis is ValueAxis)
        {
            ValueAxis axis2 = base.TargetAxis as ValueAxis;
            axis2.MajorGridVisible = this.majorGridLineVisible;
            axis2.MinorGridVisible = this.minorGridLineVisible;
            axis2.MajorGridLine = this.majorGridLine;
            axis2.MinorGridLine = this.minorGridLine;
        }
        else if (base.TargetAxis is PolarAngleAxis)
        {
            PolarAngleAxis axis3 = base.TargetAxis as PolarAngleAxis;
            axis3.MajorGridVisible = this.majorGridLineVisible;
            axis3.MinorGridVisible = this.minorGridLineVisible;
            axis3.MajorGridLine = this.majorGridLine;
            axis3.MinorGridLine = this.minorGridLine;
        }
        else if (base.TargetAxis is PolarRadiusAxis)
        {
            PolarRadiusAxis axis4 = base.TargetAxis as PolarRadiusAxis;
            axis4.MajorGridVisible = this.majorGridLineVisible;
            axis4.MinorGridVisible = this.minorGridLineVisible;
            axis4.MajorGridLine = this.majorGridLine;
            axis4.MinorGridLine = this.minorGridLine;
        }
        else if (base.TargetAxis is RadarValueAxis)
        {
            RadarValueAxis axis5 = base.TargetAxis as RadarValueAxis;
            axis5.MajorGridVisible = this.majorGridLineVisible;
            axis5.MinorGridVisible = this.minorGridLineVisible;
            axis5.MajorGridLine = this.majorGridLine;
            axis5.MinorGridLine = this.minorGridLine;
        }
        else if (base.TargetAxis is RadarIndexAxis)
        {
            RadarIndexAxis axis6 = base.TargetAxis as RadarIndexAxis;
            axis6.MajorGridVisible = this.majorGridLineVisible;
            axis6.MinorGridVisible = this.minorGridLineVisible;
            axis6.MajorGridLine = this.majorGridLine;
            axis6.MinorGridLine = this.minorGridLine;
        }
    }
}
