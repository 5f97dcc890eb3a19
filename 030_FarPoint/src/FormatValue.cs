/// <summary>
/// SeriesPointInfo identifies one data point of a series by its point index, with an optional value
/// sub-index and group column and row that stay -1 when a constructor doesn't supply them. Its
/// point and label bounds are set after construction, and its Label text is looked up from the
/// series and sub-index. TransposedRectangle is a PositionedItem that hands its corner coordinates
/// to the base in a reordered sequence.
/// </summary>
internal class SeriesPointInfo
{
    private FarPoint.Win.Chart.Series _series;
    private int _pointIndex;
    private int _subIndex;
    private System.Drawing.RectangleF _bounds;
    private System.Drawing.RectangleF _labelBounds;
    private int _groupIndex;
    private int _groupSubIndex;

    public SeriesPointInfo(FarPoint.Win.Chart.Series series, int pointIndex)
    {
        _series = series;
        _pointIndex = pointIndex;

        // -1 marks a point with no sub-index, and Label passes that -1 on unchanged.
        _subIndex = -1;

        _groupIndex = -1;
        _groupSubIndex = -1;
    }

    public SeriesPointInfo(FarPoint.Win.Chart.Series series, int pointIndex, int subIndex)
    {
        _series = series;
        _pointIndex = pointIndex;
        _subIndex = subIndex;

        _groupIndex = -1;
        _groupSubIndex = -1;
    }

    /// <summary>
    /// Chaining to the two-argument constructor leaves SubIndex at -1; for example (s, 2, 0, 5)
    /// gives point 5, GroupIndex 2, GroupSubIndex 0.
    /// </summary>
    public SeriesPointInfo(FarPoint.Win.Chart.Series series, int col, int row, int pointIndex)
        : this(series, pointIndex)
    {
        this._groupIndex = col;
        this._groupSubIndex = row;
    }

    public SeriesPointInfo(FarPoint.Win.Chart.Series series, int col, int row, int pointIndex, int subIndex)
        : this(series, pointIndex, subIndex)
    {
        this._groupIndex = col;
        this._groupSubIndex = row;
    }

    /// <summary>
    /// The series of the label.
    /// </summary>
    public FarPoint.Win.Chart.Series Series {
        get { return this._series; }
    }

    /// <summary>
    /// The group index.
    /// </summary>
    public int GroupIndex
    {
        get { return this._groupIndex; }
    }

    /// <summary>
    /// The index within the group.
    /// </summary>
    public int GroupSubIndex
    {
        get { return this._groupSubIndex; }
    }

    /// <summary>
    /// The index of the point in the series.
    /// </summary>
    public int PointIndex {
        get { return this._pointIndex; }
    }

    /// <summary>
    /// The index of the value in the point.
    /// </summary>
    public int SubIndex {
        get { return this._subIndex; }
    }

    public System.Drawing.RectangleF Bounds {
        get { return this._bounds; }
        set { this._bounds = value; }
    }

    public System.Drawing.RectangleF LabelBounds {
        get { return this._labelBounds; }
        set { this._labelBounds = value; }
    }

    public string Label
    {
        get 
        {
            // Computed on every read, so it follows later changes to the series.
            return ChartHelpers.GetLegendItemText(this._series, this._subIndex);
        }
    }
}

internal class TransposedRectangle : PositionedItem 
{
    /// <summary>
    /// The base receives x1, x2, y1, y2 rather than the x1, y1, x2, y2 order taken here.
    /// </summary>
    public TransposedRectangle(float x1, float y1, float x2, float y2)
        : base(x1, x2, y1, y2)
    {
    }
}
