/*
 * Maps chart values on three axes to display positions. For each of X, Y and Z, an axis scale
 * gives a relative position, which is multiplied by that axis's scale factor. All three scales
 * must be set before use. The tick-value lists and range tests forward to the matching scale.
 * Through IChartDataModel, Points and ToDisplayY resolve to the public members here, which read
 * the Z axis. IsReversed, Origin and Interval forward to XAxis, Scale throws, and ToValueX and
 * ToValueY return their input unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
internal class Plot3DTransform : IChartDataModel
{
	private AxisScale2 xAxis;
	private AxisScale2 yAxis;
	private AxisScale2 zAxis;
	private RectangleF plotBounds;
	/// <summary>
	/// Logarithmic scaling is not reported for this transform, so IsLogarithmic returns false.
	/// </summary>
	bool IChartDataModel.IsLogarithmic
	{
		get
		{
			return false;
		}
	}
	AxisScale IChartDataModel.Scale
	{
		get
		{
			throw new NotSupportedException();
		}
	}
	bool IChartDataModel.IsReversed
	{
		get
		{
			return XAxis.RequiresRescale;
		}
	}
	double IChartDataModel.Origin
	{
		get
		{
			return XAxis.Maximum;
		}
	}
	double IChartDataModel.Interval
	{
		get
		{
			return XAxis.Minimum;
		}
	}
	private float xScale = 1f;
	private float yScale = 1f;
	private float zScale = 1f;
	public Plot3DTransform()
	{
	}
	public AxisScale2 XAxis
	{
		get
		{
			return xAxis;
		}
		set
		{
			xAxis = value;
		}
	}
	public AxisScale2 AxisRange
	{
		get
		{
			return yAxis;
		}
		set
		{
			yAxis = value;
		}
	}
	/// <summary>
	/// The Z scale drives ToDisplayY, ZAxisRelative, ContainsPoint, and the ZAxisValues,
	/// ZAxisPoints and Points lists.
	/// </summary>
	public AxisScale2 ZAxis
	{
		get
		{
			return zAxis;
		}
		set
		{
			zAxis = value;
		}
	}
	public float XScale
	{
		get
		{
			return xScale;
		}
		set
		{
			xScale = value;
		}
	}
	public float YScale
	{
		get
		{
			return yScale;
		}
		set
		{
			yScale = value;
		}
	}
	public float ZScale
	{
		get
		{
			return zScale;
		}
		set
		{
			zScale = value;
		}
	}
	public RectangleF PlotBounds
	{
		get
		{
			return plotBounds;
		}
		set
		{
			plotBounds = value;
		}
	}
	public List<double> Minimums
	{
		get
		{
			return xAxis.MajorValues;
		}
	}
	public List<double> XAxisPoints
	{
		get
		{
			return xAxis.MinorValues;
		}
	}
	public List<double> Maximums
	{
		get
		{
			return yAxis.MajorValues;
		}
	}
	public List<double> YAxisPoints
	{
		get
		{
			return yAxis.MinorValues;
		}
	}
	public List<double> ZAxisValues
	{
		get
		{
			return zAxis.MajorValues;
		}
	}
	public List<double> ZAxisPoints
	{
		get
		{
			return zAxis.MinorValues;
		}
	}
	public List<double> Steps
	{
		get
		{
			return xAxis.CustomValues;
		}
	}
	public List<double> Ticks
	{
		get
		{
			return yAxis.CustomValues;
		}
	}
	/// <summary>
	/// This also satisfies IChartDataModel.Points, which returns the Z scale's custom values.
	/// </summary>
	public List<double> Points
	{
		get
		{
			return zAxis.CustomValues;
		}
	}
	/// <summary>
	/// All three coordinates must lie in range. The first axis that fails ends the test.
	/// </summary>
	public bool ContainsPoint(double x, double y, double z)
	{
		return xAxis.IsInRange(x) && yAxis.IsInRange(y) && zAxis.IsInRange(z);
	}
	public bool ContainsRect(double x1, double y1, double z1, double x2, double y2, double z2)
	{
		return xAxis.OverlapsRange(x1, x2) && yAxis.OverlapsRange(y1, y2) && zAxis.OverlapsRange(z1, z2);
	}
	public double XAxisRelative(double value)
	{
		return xAxis.ClampToRange(value);
	}
	public double YAxisRelative(double value)
	{
		return yAxis.ClampToRange(value);
	}
	public double ZAxisRelative(double value)
	{
		return zAxis.ClampToRange(value);
	}
	public float ToDisplayX(double value)
	{
		return ToDisplayX(value, true);
	}
	public float ToPixels(double value)
	{
		return ToPixels(value, true);
	}
	public float ToDisplayY(double value)
	{
		return ToDisplayY(value, true);
	}
	public float ToDisplayX(double value, bool relative)
	{
		if (relative)
		{
			value = xAxis.GetRelativePosition(value);
		}
		return (float)(value * xScale);
	}
	public float ToPixels(double value, bool relative)
	{
		if (relative)
		{
			value = yAxis.GetRelativePosition(value);
		}
		return (float)(value * yScale);
	}
	/// <summary>
	/// The Z mapping works like the X one. Example: a relative position of 0.25 with zScale 80
	/// gives 20. With relative set to false, the value is only multiplied by zScale.
	/// </summary>
	public float ToDisplayY(double value, bool relative)
	{
		if (relative)
		{
			value = zAxis.GetRelativePosition(value);
		}
		return (float)(value * zScale);
	}
	/// <summary>
	/// No conversion is done here: the position is returned as given, unlike the bounds-based
	/// mapping in the 2D transform.
	/// </summary>
	float IChartDataModel.ToValueX(float position)
	{
		return position;
	}
	float IChartDataModel.ToValueY(float position)
	{
		return position;
	}
}
