using System.Drawing;

using FarPoint.Win.Chart;

/// <summary>
/// Links a series point to its hit boxes. Unset indexes are -1.
/// </summary>
internal class SeriesHitItem
{
	private Series series;
	private int pointIndex;
	private int subIndex;
	private RectangleF bounds;
	private RectangleF labelBounds;
	private int firstIndex = -1;
	private int secondIndex = -1;
	public SeriesHitItem(Series series, int pointIndex)
	{
		this.series = series;
		this.pointIndex = pointIndex;
		// A sub-index of -1 means no sub-item.
		subIndex = -1;
	}
	public SeriesHitItem(Series series, int pointIndex, int subIndex)
	{
		this.series = series;
		this.pointIndex = pointIndex;
		this.subIndex = subIndex;
	}
	/// <summary>
	/// These overloads add the first and second indexes on top of the shorter constructors.
	/// </summary>
	public SeriesHitItem(Series series, int firstIndex, int secondIndex, int pointIndex)
		: this(series, pointIndex)
	{
		this.firstIndex = firstIndex;
		this.secondIndex = secondIndex;
	}
	public SeriesHitItem(Series series, int firstIndex, int secondIndex, int pointIndex, int subIndex)
		: this(series, pointIndex, subIndex)
	{
		this.firstIndex = firstIndex;
		this.secondIndex = secondIndex;
	}
	public Series Series
	{
		get
		{
			return series;
		}
	}
	public int FirstIndex
	{
		get
		{
			return firstIndex;
		}
	}
	public int SecondIndex
	{
		get
		{
			return secondIndex;
		}
	}
	public int PointIndex
	{
		get
		{
			return pointIndex;
		}
	}
	public int SubIndex
	{
		get
		{
			return subIndex;
		}
	}
	public RectangleF Bounds
	{
		get
		{
			return bounds;
		}
		set
		{
			bounds = value;
		}
	}
	public RectangleF LabelBounds
	{
		get
		{
			return labelBounds;
		}
		set
		{
			labelBounds = value;
		}
	}
	public virtual string DisplayText
	{
		get
		{
			// The sub-index decides which legend text is returned.
			return ChartHelpers.GetLegendItemText(series, subIndex);
		}
	}
}
