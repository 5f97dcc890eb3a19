using FarPoint.Excel;

/// <summary>
/// Base of the axis settings of a chart read from or written to a file (value, category and series
/// axes of chartex.cs), so that the readers can keep the axes of a chart in one list. The chart
/// blocks reach every axis through the same slots below; each kind of axis keeps a slot in one of
/// its own properties (for example the category axis of a bar chart keeps its crossing value in
/// MajorUnit, the value axis in Spacing).
/// </summary>
internal abstract class AxisBase
{
    /// <summary>A flag of the axis, per axis kind and caller; see the overrides.</summary>
    internal abstract bool p_g { get; set; }

    /// <summary>A flag of the axis, per axis kind and caller; see the overrides.</summary>
    internal abstract bool p_h { get; set; }

    /// <summary>A flag of the axis, per axis kind and caller; see the overrides.</summary>
    internal abstract bool p_i { get; set; }

    /// <summary>A flag of the axis, per axis kind and caller; see the overrides.</summary>
    internal abstract bool p_j { get; set; }

    /// <summary>A flag of the axis, per axis kind and caller; see the overrides.</summary>
    internal abstract bool fvz { get; set; }

    /// <summary>A flag of the axis (p_k) and the value paired with it (p_l), per axis kind; see the overrides.</summary>
    internal abstract bool p_k { get; set; }

    internal abstract double p_l { get; set; }

    /// <summary>A flag of the axis (p_m) and the value paired with it (p_n), per axis kind; see the overrides.</summary>
    internal abstract bool p_m { get; set; }

    internal abstract double p_n { get; set; }

    /// <summary>A flag of the axis (p_o) and the value paired with it (p_p), per axis kind; see the overrides.</summary>
    internal abstract bool p_o { get; set; }

    internal abstract double p_p { get; set; }

    /// <summary>A flag of the axis (p_q) and the value paired with it (p_r), per axis kind; see the overrides.</summary>
    internal abstract bool p_q { get; set; }

    internal abstract double p_r { get; set; }

    /// <summary>A flag of the axis (p_s) and the value paired with it (p_t), per axis kind; see the overrides.</summary>
    internal abstract bool p_s { get; set; }

    internal abstract double p_t { get; set; }

    /// <summary>The number format id of the labels (p_u) and its format code (p_v).</summary>
    internal abstract int p_u { get; set; }

    internal abstract string p_v { get; set; }

    /// <summary>Where the other axis crosses this one.</summary>
    internal abstract AxisLocation p_w { get; set; }

    /// <summary>The format of the axis (its font index and borders).</summary>
    internal abstract CellStyle p_x { get; set; }

    /// <summary>A value of the axis, per axis kind (the chart group keeps the crossing value in it); see the overrides.</summary>
    internal abstract double kcc { get; set; }

    /// <summary>The axis group of the axis as the axis group writes and reads it: AxisType.Primary or AxisType.Secondary.</summary>
    internal abstract byte oiz { get; set; }

    /// <summary>The number format id of the labels (p_u).</summary>
    public int LabelSkip
    {
        get { return this.p_u; }
        set { this.p_u = value; }
    }

    // The axis settings the Open XML chart builder reads and writes through the base; each kind of
    // axis overrides those it holds, the others keep their value here.
    public virtual double CrossesAt { get; set; }
    public virtual CellStyle Format { get; set; }
    public virtual int Index { get; set; }
    public virtual bool IsAutoMajor { get; set; }
    public virtual bool IsAutoMax { get; set; }
    public virtual bool IsAutoMin { get; set; }
    public virtual bool IsAutoMinor { get; set; }
    public virtual bool IsCrossingAtMax { get; set; }
    public virtual bool IsGridLinesVisible { get; set; }
    public virtual bool IsInverted { get; set; }
    public virtual bool IsLabelsVisible { get; set; }
    public virtual bool IsLogarithmic { get; set; }
    public virtual bool IsReversed { get; set; }
    public virtual bool IsTickMarksVisible { get; set; }
    public virtual bool IsVisible { get; set; }
    public virtual AxisLocation Location { get; set; }
    public virtual double LogBase { get; set; }
    public virtual double MajorUnit { get; set; }
    public virtual double Maximum { get; set; }
    public virtual double Minimum { get; set; }
    public virtual double MinorUnit { get; set; }
    public virtual double Origin { get; set; }
    public virtual int Precision { get; set; }
    public virtual double Spacing { get; set; }
    public virtual string Title { get; set; }
}
