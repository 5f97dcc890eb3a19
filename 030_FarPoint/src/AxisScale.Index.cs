using System.Collections.Generic;

/// <summary>
/// Scale of an index (category) axis: the numeric range of AxisScale2 plus the tick, label and
/// date positions of the categories and, for date categories, the map from axis slots to data
/// points.
/// </summary>
internal class AxisScale : AxisScale2
{
    private bool tickBetween;
    private bool useDateValues;
    private List<double> dateTickValues;
    private List<int> indexes;
    private List<double> values;
    private bool isStacked;
    private double firstSeriesMinimum;

    /// <summary>Categories sit between the ticks rather than on them.</summary>
    public bool TickBetween
    {
        get { return this.tickBetween; }
        set { this.tickBetween = value; }
    }

    /// <summary>
    /// The categories are dates: the axis runs over day numbers and each slot is mapped to its
    /// data point through <see cref="Indexes"/>.
    /// </summary>
    public bool UseDateValues
    {
        get { return this.useDateValues; }
        set { this.useDateValues = value; }
    }

    /// <summary>The major tick positions: the major values of the scale under its index-axis name.</summary>
    public List<double> MajorTickValues
    {
        get { return this.MajorValues; }
        set { this.MajorValues = value; }
    }

    /// <summary>The minor tick positions: the minor values of the scale.</summary>
    public List<double> MinorTickValues
    {
        get { return this.MinorValues; }
        set { this.MinorValues = value; }
    }

    /// <summary>The label positions: the custom values of the scale, where value scales keep theirs.</summary>
    public List<double> LabelTickValues
    {
        get { return this.CustomValues; }
        set { this.CustomValues = value; }
    }

    /// <summary>One tick a day over the range of a date axis.</summary>
    public List<double> DateTickValues
    {
        get { return this.dateTickValues; }
        set { this.dateTickValues = value; }
    }

    /// <summary>The data point of each axis slot of a date axis; -1 marks a slot without data.</summary>
    public virtual List<int> Indexes
    {
        get { return this.indexes; }
        set { this.indexes = value; }
    }

    /// <summary>The category values of the axis slots.</summary>
    public virtual List<double> Values
    {
        get { return this.values; }
        set { this.values = value; }
    }

    /// <summary>The series on the axis are stacked.</summary>
    public virtual bool IsStacked
    {
        get { return this.isStacked; }
        set { this.isStacked = value; }
    }

    /// <summary>The smallest date of the first series of a date axis.</summary>
    public double FirstSeriesMinimum
    {
        get { return this.firstSeriesMinimum; }
        set { this.firstSeriesMinimum = value; }
    }
}
