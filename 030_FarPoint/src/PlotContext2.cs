using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Chart;

/// <summary>
/// Maps the data of one value axis of a 3D YPlotArea into the plot box: the index (category)
/// scale runs along X over Width, the value scale along Y over Height and the series (depth)
/// scale along Z over Depth, all in points. The box is then projected by the renderer.
/// </summary>
internal class PlotContext2 : IChartDataModel
{
	private AxisScale x;
	private AxisScale2 y;
	private AxisScale z;
	private float width = 1f;
	private float height = 1f;
	private float depth = 1f;
	private bool vertical = true;
	private RectangleF bounds;

	/// <summary>The index (category) scale.</summary>
	public AxisScale X
	{
		get { return this.x; }
		set { this.x = value; }
	}

	/// <summary>The value scale.</summary>
	public AxisScale2 Y
	{
		get { return this.y; }
		set { this.y = value; }
	}

	/// <summary>The series (depth) scale.</summary>
	public AxisScale Z
	{
		get { return this.z; }
		set { this.z = value; }
	}

	public float Width
	{
		get { return this.width; }
		set { this.width = value; }
	}

	public float Height
	{
		get { return this.height; }
		set { this.height = value; }
	}

	public float Depth
	{
		get { return this.depth; }
		set { this.depth = value; }
	}

	/// <summary>True when the index runs across the plot and the values up it (columns).</summary>
	public bool Vertical
	{
		get { return this.vertical; }
		set { this.vertical = value; }
	}

	/// <summary>The chart rectangle in device units; labels are clipped to it.</summary>
	public RectangleF Bounds
	{
		get { return this.bounds; }
		set { this.bounds = value; }
	}

	public AxisScale Scale
	{
		get { return this.x; }
	}

	public AxisScale2 AxisRange
	{
		get { return this.y; }
	}

	public List<double> Minimums
	{
		get { return this.x.MajorTickValues; }
	}

	public List<double> XMinorValues
	{
		get { return this.x.MinorTickValues; }
	}

	public List<double> Maximums
	{
		get { return this.y.MajorValues; }
	}

	public List<double> YMinorValues
	{
		get { return this.y.MinorValues; }
	}

	public List<double> ZMajorValues
	{
		get { return this.z.MajorValues; }
	}

	public List<double> ZMinorValues
	{
		get { return this.z.MinorValues; }
	}

	/// <summary>Label positions of the index axis.</summary>
	public List<double> Steps
	{
		get { return this.x.LabelTickValues; }
	}

	/// <summary>Label values of the value axis.</summary>
	public List<double> Ticks
	{
		get { return this.y.CustomValues; }
	}

	/// <summary>Label positions of the series axis.</summary>
	public List<double> Points
	{
		get { return this.z.LabelTickValues; }
	}

	/// <summary>A YPlotArea context always has an index (category) scale.</summary>
	bool IChartDataModel.IsLogarithmic
	{
		get { return true; }
	}

	bool IChartDataModel.IsReversed
	{
		get { return this.x.RequiresRescale; }
	}

	double IChartDataModel.Origin
	{
		get { return this.x.Maximum; }
	}

	double IChartDataModel.Interval
	{
		get { return this.x.Minimum; }
	}

	public bool IsPointVisible(double index, double value, double series)
	{
		return this.x.IsInRange(index) && this.y.IsInRange(value) && this.z.IsInRange(series);
	}

	public bool IsRangeVisible(double index1, double value1, double series1, double index2, double value2, double series2)
	{
		return this.x.OverlapsRange(index1, index2) && this.y.OverlapsRange(value1, value2) && this.z.OverlapsRange(series1, series2);
	}

	/// <summary>Whether a span of index positions in points overlaps the plot box.</summary>
	public bool IsSpanVisible(float position1, float position2)
	{
		return Math.Min(position1, position2) <= this.width && 0f <= Math.Max(position1, position2);
	}

	public double ClampX(double value)
	{
		return this.x.ClampToRange(value);
	}

	public double ClampY(double value)
	{
		return this.y.ClampToRange(value);
	}

	public double ClampZ(double value)
	{
		return this.z.ClampToRange(value);
	}

	public float ToDisplayX(double value)
	{
		return this.ToDisplayX(value, true);
	}

	/// <summary>The X position of an index in points; with relative false the value is a relative position.</summary>
	public float ToDisplayX(double value, bool relative)
	{
		if (relative)
		{
			value = this.x.GetRelativePosition(value);
		}
		return (float)(value * this.width);
	}

	public float ToPixels(double value)
	{
		return this.ToPixels(value, true);
	}

	/// <summary>The Y position of a value in points; with relative false the value is a relative position.</summary>
	public float ToPixels(double value, bool relative)
	{
		if (relative)
		{
			value = this.y.GetRelativePosition(value);
		}
		return (float)(value * this.height);
	}

	public float ToDisplayY(double value)
	{
		return this.ToDisplayY(value, true);
	}

	/// <summary>The Z position of a series in points; with relative false the value is a relative position.</summary>
	public float ToDisplayY(double value, bool relative)
	{
		if (relative)
		{
			value = this.z.GetRelativePosition(value);
		}
		return (float)(value * this.depth);
	}

	float IChartDataModel.ToValueX(float value)
	{
		throw new NotSupportedException();
	}

	float IChartDataModel.ToValueY(float value)
	{
		throw new NotSupportedException();
	}
}
