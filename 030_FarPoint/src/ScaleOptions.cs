using System.ComponentModel;
using FarPoint.Win.Chart;

/// <summary>
/// Holds a working copy of one axis's scale (automatic or fixed bounds and units, reverse).
/// Nothing reaches the axis until SetTag is called. The scale properties have the same names on
/// every axis type that has them; an axis without one keeps that setting untouched.
/// </summary>
internal class ScaleOptions : AxisSettingsBase
{
    private bool autoMinimum;
    private bool autoMaximum;
    private bool autoMajorUnit;
    private bool autoMinorUnit;
    private bool reverse;
    private double minimum;
    private double maximum;
    private double majorUnit;
    private double minorUnit;

    public ScaleOptions(Axis axis)
        : base(axis)
    {
    }

    public bool AutoMinimum
    {
        get { return this.autoMinimum; }
        set { this.autoMinimum = value; }
    }

    public bool AutoMaximum
    {
        get { return this.autoMaximum; }
        set { this.autoMaximum = value; }
    }

    public bool AutoMajorUnit
    {
        get { return this.autoMajorUnit; }
        set { this.autoMajorUnit = value; }
    }

    public bool AutoMinorUnit
    {
        get { return this.autoMinorUnit; }
        set { this.autoMinorUnit = value; }
    }

    public bool Reverse
    {
        get { return this.reverse; }
        set { this.reverse = value; }
    }

    public double Minimum
    {
        get { return this.minimum; }
        set { this.minimum = value; }
    }

    public double Maximum
    {
        get { return this.maximum; }
        set { this.maximum = value; }
    }

    public double MajorUnit
    {
        get { return this.majorUnit; }
        set { this.majorUnit = value; }
    }

    public double MinorUnit
    {
        get { return this.minorUnit; }
        set { this.minorUnit = value; }
    }

    protected override void LoadFromAxis()
    {
        if (this.TargetAxis == null)
        {
            return;
        }
        this.autoMinimum = this.Get("AutoMinimum", true);
        this.autoMaximum = this.Get("AutoMaximum", true);
        this.autoMajorUnit = this.Get("AutoMajorUnit", true);
        this.autoMinorUnit = this.Get("AutoMinorUnit", true);
        this.reverse = this.Get("Reverse", false);
        this.minimum = this.Get("Minimum", 0.0);
        this.maximum = this.Get("Maximum", 0.0);
        this.majorUnit = this.Get("MajorUnit", 1.0);
        this.minorUnit = this.Get("MinorUnit", 1.0);
    }

    /// <summary>
    /// Writes the working copy to the axis. The bounds and units are only written where the
    /// matching automatic flag is off, so a value the axis would reject is not written for nothing.
    /// </summary>
    public void SetTag()
    {
        this.ApplyToAxis();
    }

    public override void ApplyToAxis()
    {
        if (this.TargetAxis == null)
        {
            return;
        }
        this.Set("AutoMinimum", this.autoMinimum);
        this.Set("AutoMaximum", this.autoMaximum);
        this.Set("AutoMajorUnit", this.autoMajorUnit);
        this.Set("AutoMinorUnit", this.autoMinorUnit);
        this.Set("Reverse", this.reverse);
        if (!this.autoMinimum)
        {
            this.Set("Minimum", this.minimum);
        }
        if (!this.autoMaximum)
        {
            this.Set("Maximum", this.maximum);
        }
        if (!this.autoMajorUnit)
        {
            this.Set("MajorUnit", this.majorUnit);
        }
        if (!this.autoMinorUnit)
        {
            this.Set("MinorUnit", this.minorUnit);
        }
    }

    private T Get<T>(string name, T missing)
    {
        PropertyDescriptor property = TypeDescriptor.GetProperties(this.TargetAxis)[name];
        return property == null ? missing : (T)property.GetValue(this.TargetAxis);
    }

    private void Set(string name, object value)
    {
        PropertyDescriptor property = TypeDescriptor.GetProperties(this.TargetAxis)[name];
        if (property != null && !property.IsReadOnly && !object.Equals(property.GetValue(this.TargetAxis), value))
        {
            property.SetValue(this.TargetAxis, value);
        }
    }
}
