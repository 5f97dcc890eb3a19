/*
 * Maps chart values on two axes to display positions. An axis scale gives a relative position,
 * which is multiplied by a per-axis scale factor. The XAxis and AxisRange scales must be set
 * before any member that reads them. The tick-value lists and range tests forward to those scales.
 * Of the IChartDataModel members, IsLogarithmic returns false, some forward to XAxis, and Points,
 * Scale and the ToDisplayY overloads throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
internal class Plot2DTransform : IChartDataModel
{
	private AxisScale2 xAxis;
	private AxisScale2 yAxis;
	private RectangleF plotBounds;
	bool IChartDataModel.IsLogarithmic
	{
		get
		{
			return false;
		}
	}
	List<double> IChartDataModel.Points
	{
		get
		{
			throw new NotSupportedException();
		}
	}
	float IChartDataModel.ToDisplayY(double value)
	{
		throw new NotSupportedException();
	}
	AxisScale IChartDataModel.Scale
	{
		get
		{
			throw new NotSupportedException();
		}
	}
	float IChartDataModel.ToDisplayY(double value, bool relative)
	{
		throw new NotSupportedException();
	}
	/// <summary>
	/// This reports the X scale's RequiresRescale value. Origin and Interval below likewise report
	/// XAxis.Maximum and XAxis.Minimum.
	/// </summary>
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
	public Plot2DTransform()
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
	/// <summary>
	/// This holds the Y-axis scale used by ToPixels, YAxisRelative, and the Maximums, YAxisPoints
	/// and Ticks lists.
	/// </summary>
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
	/// <summary>
	/// The major, minor and custom value lists of the two scales are exposed under these names.
	/// </summary>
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
	/// A point counts as contained only when both coordinates are in range on their own axes.
	/// ContainsRect likewise needs an overlap on both axes.
	/// </summary>
	public bool ContainsPoint(double x, double y)
	{
		return xAxis.IsInRange(x) && yAxis.IsInRange(y);
	}
	public bool ContainsRect(double x1, double y1, double x2, double y2)
	{
		return xAxis.OverlapsRange(x1, x2) && yAxis.OverlapsRange(y1, y2);
	}
	public double XAxisRelative(double value)
	{
		return xAxis.ClampToRange(value);
	}
	public double YAxisRelative(double value)
	{
		return yAxis.ClampToRange(value);
	}
	public float ToDisplayX(double value)
	{
		return ToDisplayX(value, true);
	}
	public float ToPixels(double value)
	{
		return ToPixels(value, true);
	}
	/// <summary>
	/// When relative is true, the value is first turned into a relative position by the X scale,
	/// and the result is then multiplied by xScale. Example: a relative position of 0.5 with xScale
	/// 200 gives 100.
	/// </summary>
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
	/// This uses xScale and the bounds' X and Width. Example: X 10, Width 300, xScale 100 and
	/// position 50 give 10 + 0.5 × 300 = 160.
	/// </summary>
	public float ToValueY(float position)
	{
		return plotBounds.X + position / xScale * plotBounds.Width;
	}
	/// <summary>
	/// This measures from the bottom edge of the bounds, so a larger position gives a smaller
	/// result. Example: Y 20, Height 200, yScale 100 and position 25 give 20 + 200 − 50 = 170.
	/// </summary>
	public float ToValueX(float position)
	{
		return plotBounds.Y + plotBounds.Height - position / yScale * plotBounds.Height;
	}
}
