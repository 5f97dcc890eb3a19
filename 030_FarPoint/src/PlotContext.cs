using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Chart;

/// <summary>
/// Maps the data of one value axis of a 2D YPlotArea to the plot: the index (category) scale and
/// the value scale give relative positions, which are scaled to the plot size in points and then
/// placed inside the plot bounds. Positions are laid out as for a vertical (column) chart: index
/// positions come back from ToValueY and value positions from ToValueX; when the plot area is not
/// Vertical the index runs up the plot and the values to the right, and callers swap the pairs
/// they draw.
/// </summary>
internal class PlotContext : IChartDataModel
{
	private AxisScale indexScale;
	private AxisScale2 valueScale;
	private float valueAxisSize = 1f;
	private float indexAxisSize = 1f;
	private bool vertical = true;
	private RectangleF plotBounds;

	/// <summary>The scale of the index (category) axis, shared by every value axis of the area.</summary>
	public AxisScale IndexScale
	{
		get { return this.indexScale; }
		set { this.indexScale = value; }
	}

	/// <summary>The scale of this context's value axis.</summary>
	public AxisScale2 ValueScale
	{
		get { return this.valueScale; }
		set { this.valueScale = value; }
	}

	/// <summary>The plot width in points: relative positions across the plot are scaled by it.</summary>
	public float ValueAxisSize
	{
		get { return this.valueAxisSize; }
		set { this.valueAxisSize = value; }
	}

	/// <summary>The plot height in points: relative positions up the plot are scaled by it.</summary>
	public float IndexAxisSize
	{
		get { return this.indexAxisSize; }
		set { this.indexAxisSize = value; }
	}

	/// <summary>True when the index runs across the plot and the values up it (columns).</summary>
	public bool Vertical
	{
		get { return this.vertical; }
		set { this.vertical = value; }
	}

	/// <summary>The plot rectangle in device units.</summary>
	public RectangleF PlotBounds
	{
		get { return this.plotBounds; }
		set { this.plotBounds = value; }
	}

	private float IndexSize
	{
		get { return this.vertical ? this.valueAxisSize : this.indexAxisSize; }
	}

	private float ValueSize
	{
		get { return this.vertical ? this.indexAxisSize : this.valueAxisSize; }
	}

	public AxisScale Scale
	{
		get { return this.indexScale; }
	}

	public AxisScale2 AxisRange
	{
		get { return this.valueScale; }
	}

	/// <summary>Major tick values of the index axis.</summary>
	public List<double> Minimums
	{
		get { return this.indexScale.MajorTickValues; }
	}

	/// <summary>Minor tick values of the index axis.</summary>
	public List<double> IndexMinorValues
	{
		get { return this.indexScale.MinorTickValues; }
	}

	/// <summary>Major tick values of the value axis.</summary>
	public List<double> Maximums
	{
		get { return this.valueScale.MajorValues; }
	}

	/// <summary>Minor tick values of the value axis.</summary>
	public List<double> ValueMinorValues
	{
		get { return this.valueScale.MinorValues; }
	}

	/// <summary>Label positions of the index axis.</summary>
	public List<double> Steps
	{
		get { return this.indexScale.LabelTickValues; }
	}

	/// <summary>Label values of the value axis.</summary>
	public List<double> Ticks
	{
		get { return this.valueScale.CustomValues; }
	}

	List<double> IChartDataModel.Points
	{
		get { throw new NotSupportedException(); }
	}

	/// <summary>A YPlotArea context always has an index (category) scale.</summary>
	bool IChartDataModel.IsLogarithmic
	{
		get { return true; }
	}

	bool IChartDataModel.IsReversed
	{
		get { return this.indexScale.RequiresRescale; }
	}

	double IChartDataModel.Origin
	{
		get { return this.indexScale.Maximum; }
	}

	double IChartDataModel.Interval
	{
		get { return this.indexScale.Minimum; }
	}

	/// <summary>Whether an index and value pair lies inside both scales.</summary>
	public bool IsPointVisible(double index, double value)
	{
		return this.indexScale.IsInRange(index) && this.valueScale.IsInRange(value);
	}

	/// <summary>Whether the box between two index and value pairs overlaps both scales.</summary>
	public bool IsSegmentVisible(double index1, double value1, double index2, double value2)
	{
		return this.indexScale.OverlapsRange(index1, index2) && this.valueScale.OverlapsRange(value1, value2);
	}

	/// <summary>Whether a span of index positions in device units overlaps the plot.</summary>
	public bool IsSpanVisible(float position1, float position2)
	{
		float low = Math.Min(position1, position2);
		float high = Math.Max(position1, position2);
		if (this.vertical)
		{
			return low <= this.plotBounds.Right && this.plotBounds.Left <= high;
		}
		return low <= this.plotBounds.Bottom && this.plotBounds.Top <= high;
	}

	/// <summary>An index value clamped into the index scale.</summary>
	public double MapIndex(double value)
	{
		return this.indexScale.ClampToRange(value);
	}

	/// <summary>A value clamped into the value scale.</summary>
	public double MapValue(double value)
	{
		return this.valueScale.ClampToRange(value);
	}

	public float ToDisplayX(double value)
	{
		return this.ToDisplayX(value, true);
	}

	/// <summary>
	/// The position of an index along the plot in points; with relative false the value is taken
	/// as a relative position (0 at the start of the axis, 1 at its end).
	/// </summary>
	public float ToDisplayX(double value, bool relative)
	{
		if (relative)
		{
			value = this.indexScale.GetRelativePosition(value);
		}
		return (float)(value * this.IndexSize);
	}

	public float ToPixels(double value)
	{
		return this.ToPixels(value, true);
	}

	/// <summary>
	/// The position of a value along the plot in points; with relative false the value is taken
	/// as a relative position.
	/// </summary>
	public float ToPixels(double value, bool relative)
	{
		if (relative)
		{
			value = this.valueScale.GetRelativePosition(value);
		}
		return (float)(value * this.ValueSize);
	}

	float IChartDataModel.ToDisplayY(double value)
	{
		throw new NotSupportedException();
	}

	float IChartDataModel.ToDisplayY(double value, bool relative)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Places an index position (from ToDisplayX) in the plot: across from the left edge, or up
	/// from the bottom edge when not Vertical.
	/// </summary>
	public float ToValueY(float position)
	{
		if (this.vertical)
		{
			return this.plotBounds.X + position / this.IndexSize * this.plotBounds.Width;
		}
		return this.plotBounds.Bottom - position / this.IndexSize * this.plotBounds.Height;
	}

	/// <summary>
	/// Places a value position (from ToPixels) in the plot: up from the bottom edge, or across
	/// from the left edge when not Vertical.
	/// </summary>
	public float ToValueX(float position)
	{
		if (this.vertical)
		{
			return this.plotBounds.Bottom - position / this.ValueSize * this.plotBounds.Height;
		}
		return this.plotBounds.X + position / this.ValueSize * this.plotBounds.Width;
	}
}
