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
    /// <summary>Whether the axis is visible.</summary>
    internal abstract bool p_g { get; set; }

    /// <summary>Whether the axis runs in reverse order.</summary>
    internal abstract bool p_h { get; set; }

    /// <summary>Whether the value axis crosses between categories (CATSERRANGE fBetween).</summary>
    internal abstract bool p_i { get; set; }

    /// <summary>Whether the category axis is a date axis.</summary>
    internal abstract bool p_j { get; set; }

    /// <summary>Whether the date axis type was chosen automatically.</summary>
    internal abstract bool fvz { get; set; }

    /// <summary>Automatic minimum (p_k) and the minimum (p_l).</summary>
    internal abstract bool p_k { get; set; }

    internal abstract double p_l { get; set; }

    /// <summary>Automatic maximum (p_m) and the maximum (p_n).</summary>
    internal abstract bool p_m { get; set; }

    internal abstract double p_n { get; set; }

    /// <summary>Automatic major unit (p_o) and the major unit (p_p).</summary>
    internal abstract bool p_o { get; set; }

    internal abstract double p_p { get; set; }

    /// <summary>Automatic minor unit (p_q) and the minor unit (p_r).</summary>
    internal abstract bool p_q { get; set; }

    internal abstract double p_r { get; set; }

    /// <summary>Automatic label unit (p_s) and the label unit (p_t).</summary>
    internal abstract bool p_s { get; set; }

    internal abstract double p_t { get; set; }

    /// <summary>The number format id of the labels (p_u) and its format code (p_v).</summary>
    internal abstract int p_u { get; set; }

    internal abstract string p_v { get; set; }

    /// <summary>Where this axis crosses the other one (kept in the other axis's record).</summary>
    internal abstract AxisLocation p_w { get; set; }

    /// <summary>Ticks, font, axis line and gridlines of the axis.</summary>
    internal abstract CellStyle p_x { get; set; }

    /// <summary>The value of the other axis at which this axis crosses it (kept in the other axis's record).</summary>
    internal abstract double kcc { get; set; }

    /// <summary>The AXIS record's type: 0 for the primary (category or X) axis, 1 for the secondary one.</summary>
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
