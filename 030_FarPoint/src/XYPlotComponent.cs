/*
 * Maps chart values to drawing positions for a 2D and a 3D plot through the IChartDataModel
 * interface. Each mapper holds one scale per dimension and a scale factor per dimension. A value
 * is turned into its relative position on the matching scale and then multiplied by that factor.
 * The tick-list properties expose the major, minor and custom value lists of those scales.
 * Interface members that a mapper does not support throw NotSupportedException.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

internal class CoordinateMapper2D : IChartDataModel
{
	public CoordinateMapper2D()
	{
	}

	/// <summary>
	/// Both scales start null, and every list, range and conversion member dereferences them, so
	/// PrimaryScale and AxisRange must be assigned before use.
	/// </summary>
	private AxisScale2 primaryScale;

	public AxisScale2 PrimaryScale
	{
		get { return this.primaryScale; }
		set { this.primaryScale = value; }
	}

	private AxisScale2 axisRange;

	
	public AxisScale2 AxisRange
	{
		get { return this.axisRange; }
		set { this.axisRange = value; }
	}



	/// <summary>
	/// A factor of 1 leaves a converted value equal to the scale's relative position.
	/// </summary>
	private float scaleX = 1;

	
	public float ScaleX
	{
		get { return this.scaleX; }
		set { this.scaleX = value; }
	}

	private float scaleY = 1;

	
	public float ScaleY
	{
		get { return this.scaleY; }
		set { this.scaleY = value; }
	}



	private RectangleF bounds;
	
	public RectangleF Bounds
	{
		get { return this.bounds; }
		set { this.bounds = value; }
	}

	#region Interface
	/// <summary>
	/// X-side lists come from PrimaryScale and Y-side lists from AxisRange: major values, minor
	/// values and custom values respectively.
	/// </summary>
	public List<double> Minimums
	{
		get { return this.primaryScale.MajorValues; }
	}

	public List<double> PrimaryTicks
	{
		get { return this.primaryScale.MinorValues; }
	}

	public List<double> Maximums
	{
		get { return this.axisRange.MajorValues; }
	}

	public List<double> SecondaryTicks
	{
		get { return this.axisRange.MinorValues; }
	}

	public List<double> Steps
	{
		get { return this.primaryScale.CustomValues; }
	}

	public List<double> Ticks
	{
		get { return this.axisRange.CustomValues; }
	}

	/// <summary>
	/// A point is inside only when x is within the primary scale and y within the axis range.
	/// </summary>
	public bool IsWithinBounds(double x, double y)
	{
		return this.primaryScale.IsInRange(x) && this.axisRange.IsInRange(y);
	}

	/// <summary>
	/// Uses overlap rather than containment, so a rectangle that only partly crosses the plotted
	/// range still counts.
	/// </summary>
	public bool IsWithinRectangle(double x1, double y1, double x2, double y2)
	{
		return this.primaryScale.OverlapsRange(x1, x2) && this.axisRange.OverlapsRange(y1, y2);
	}

	public double PrimaryValueToScale(double value)
	{
		return this.primaryScale.ClampToRange(value);
	}

	public double SecondaryValueToScale(double value)
	{
		return this.axisRange.ClampToRange(value);
	}

	public float ToDisplayX(double value)
	{
		return this.ToDisplayX(value, true);
	}

	public float ToPixels(double value)
	{ // get pos
		return this.ToPixels(value, true);
	}

	/// <summary>
	/// When relative is false the value is taken as already relative and only multiplied. For
	/// example, a relative position of 0.5 with ScaleX 400 gives 200.
	/// </summary>
	public float ToDisplayX(double value, bool relative)
	{ // x conversion
		if (relative) value = this.primaryScale.GetRelativePosition(value);
		return (float)(value * this.scaleX);
	}

	public float ToPixels(double value, bool relative)
	{ // y conversion
		if (relative) value = this.axisRange.GetRelativePosition(value);
		return (float)(value * this.scaleY);
	}



	/// <summary>
	/// These explicit members complete the interface. Points and ToDisplayY throw for this 2D
	/// mapper, and Scale returns null.
	/// </summary>
	bool IChartDataModel.IsLogarithmic
	{
		get { return false; }
	}



	List<double> IChartDataModel.Points
	{
		get { throw new NotSupportedException(); }
	}



	float IChartDataModel.ToDisplayY(double value)
	{
		throw new NotSupportedException();
	}



	AxisScale IChartDataModel.Scale
	{
		get { return null; }
	}



	float IChartDataModel.ToDisplayY(double value, bool relative)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// These answers are read from PrimaryScale's RequiresRescale, Maximum and Minimum.
	/// </summary>
	bool IChartDataModel.IsReversed
	{
		get { return this.PrimaryScale.RequiresRescale; }
	}

	double IChartDataModel.Origin
	{
		get { return this.PrimaryScale.Maximum; }
	}

	double IChartDataModel.Interval
	{
		get { return this.PrimaryScale.Minimum; }
	}

	/// <summary>
	/// Maps a scaled value across the width of Bounds. For example, X 10, Width 200, ScaleX 1 and
	/// value 0.5 give 10 + 0.5 × 200 = 110.
	/// </summary>
	public float ToValueY(float value)
	{
		return this.bounds.X + value / this.ScaleX * this.bounds.Width;
	}

	/// <summary>
	/// Measures from the bottom edge of Bounds upward, so larger values give smaller coordinates.
	/// For example, Y 20, Height 100, ScaleY 1 and value 0.25 give 20 + 100 − 25 = 95.
	/// </summary>
	public float ToValueX(float value)
	{
		return this.bounds.Y + this.bounds.Height - value / this.ScaleY * this.bounds.Height;
	}
	#endregion
	
}

/// <summary>
/// The 3D form of the mapper. It adds a depth scale and a third factor, exposes the depth scale's
/// tick lists, and converts through ToDisplayY. It throws for the inverse conversions.
/// </summary>
internal class CoordinateMapper3D : IChartDataModel
{
	public CoordinateMapper3D()
	{
	}

	private AxisScale2 primaryScale;

	public AxisScale2 PrimaryScale
	{
		get { return this.primaryScale; }
		set { this.primaryScale = value; }
	}

	private AxisScale2 axisRange;


	public AxisScale2 AxisRange
	{
		get { return this.axisRange; }
		set { this.axisRange = value; }
	}

	/// <summary>
	/// The depth scale is an AxisScale, unlike the other two. Its lists come from MajorTickValues,
	/// MinorTickValues and LabelTickValues.
	/// </summary>
	private AxisScale depthScale;

	public AxisScale DepthScale
	{
		get { return this.depthScale; }
		set { this.depthScale = value; }
	}



	private float scaleX = 1;

	public float ScaleX
	{
		get { return this.scaleX; }
		set { this.scaleX = value; }
	}

	private float scaleY = 1;

	public float ScaleY
	{
		get { return this.scaleY; }
		set { this.scaleY = value; }
	}

	private float scaleZ = 1;

	public float ScaleZ
	{
		get { return this.scaleZ; }
		set { this.scaleZ = value; }
	}



	private RectangleF bounds;

	public RectangleF Bounds
	{
		get { return this.bounds; }
		set { this.bounds = value; }
	}

	#region Interface
	public List<double> Minimums
	{
		get { return this.primaryScale.MajorValues; }
	}

	public List<double> PrimaryTicks
	{
		get { return this.primaryScale.MinorValues; }
	}

	public List<double> Maximums
	{
		get { return this.axisRange.MajorValues; }
	}

	public List<double> SecondaryTicks
	{
		get { return this.axisRange.MinorValues; }
	}

	public List<double> DepthValues
	{
		get { return this.depthScale.MajorTickValues; }
	}

	public List<double> DepthTicks
	{
		get { return this.depthScale.MinorTickValues; }
	}

	public List<double> Steps
	{
		get { return this.primaryScale.CustomValues; }
	}

	public List<double> Ticks
	{
		get { return this.axisRange.CustomValues; }
	}

	/// <summary>
	/// Here Points is public and returns the depth scale's label tick values, where the 2D mapper
	/// throws.
	/// </summary>
	public List<double> Points
	{
		get { return this.depthScale.LabelTickValues; }
	}

	public bool IsWithinBounds(double x, double y, double z)
	{
		return this.primaryScale.IsInRange(x) && this.axisRange.IsInRange(y) && this.depthScale.IsInRange(z);
	}

	/// <summary>
	/// A box counts when its span overlaps all three scales at once.
	/// </summary>
	public bool IsWithinBox(double x1, double y1, double z1, double x2, double y2, double z2)
	{
		return this.primaryScale.OverlapsRange(x1, x2) && this.axisRange.OverlapsRange(y1, y2) && this.depthScale.OverlapsRange(z1, z2);
	}

	public double PrimaryValueToScale(double value)
	{
		return this.primaryScale.ClampToRange(value);
	}

	public double SecondaryValueToScale(double value)
	{
		return this.axisRange.ClampToRange(value);
	}

	public double DepthValueToScale(double value)
	{
		return this.depthScale.ClampToRange(value);
	}

	public float ToDisplayX(double value)
	{
		return this.ToDisplayX(value, true);
	}

	public float ToPixels(double value)
	{ // get pos
		return this.ToPixels(value, true);
	}

	public float ToDisplayY(double value)
	{
		return this.ToDisplayY(value, true);
	}

	public float ToDisplayX(double value, bool relative)
	{ // x conversion
		if (relative) value = this.primaryScale.GetRelativePosition(value);
		return (float)(value * this.scaleX);
	}

	public float ToPixels(double value, bool relative)
	{ // y conversion
		if (relative) value = this.axisRange.GetRelativePosition(value);
		return (float)(value * this.scaleY);
	}

	/// <summary>
	/// In this mapper ToDisplayY works on the depth dimension, with the depth scale and ScaleZ, not
	/// on Y.
	/// </summary>
	public float ToDisplayY(double value, bool relative)
	{ // z conversion
		if (relative) value = this.depthScale.GetRelativePosition(value);
		return (float)(value * this.scaleZ);
	}

	bool IChartDataModel.IsLogarithmic
	{
		get { return false; }
	}



	AxisScale IChartDataModel.Scale
	{
		get { throw new NotSupportedException(); }
	}

	bool IChartDataModel.IsReversed
	{
		get { return this.PrimaryScale.RequiresRescale; }
	}

	double IChartDataModel.Origin
	{
		get { return this.PrimaryScale.Maximum; }
	}

	double IChartDataModel.Interval
	{
		get { return this.PrimaryScale.Minimum; }
	}

	/// <summary>
	/// The 3D mapper offers no inverse mapping from positions back to values.
	/// </summary>
	float IChartDataModel.ToValueX(float value)
	{
		throw new NotSupportedException();
	}

	float IChartDataModel.ToValueY(float value)
	{
		throw new NotSupportedException();
	}
	#endregion
}
