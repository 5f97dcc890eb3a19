/*
 * Measures, paints and hit-tests the labels and title of a value axis on a Y plot area, in a flat
 * layout and in a 3D layout. The flat methods (PaintOrHitTest, MeasureLabels, PaintTitle) read
 * plotContext: they anchor text at GetValueAxisPosition pushed out by ruler and label offsets, and
 * walk the context ticks. The 3D methods (GetMetrics, MeasureLabelBounds, PaintLabels,
 * PaintRotatedTitle, GetTitleRectangle) read plotContext2 and start from the side-wall layout,
 * flipping alignment by facing and rotation checks. Each public constructor sets just one of the
 * two context fields. Both layouts swap the x and y roles when the plot area is not Vertical.
 */
using System;
using System.Drawing;
using FarPoint.Win.Chart;

internal class ValueAxisPainter : AxisPainterBase
{
	private YPlotArea plotArea;
	private PlotContext plotContext;
	private PlotContext2 plotContext2;

	/// <summary>
	/// Chains to the private constructor, which stores the plot area, then keeps the flat context.
	/// </summary>
	internal ValueAxisPainter(ValueAxis axis, PlotContext context, ChartStyleResolver resolver, YPlotArea area, bool flag)
		: this(axis, resolver, area, flag)
	{
		this.plotContext = context;
	}

	internal ValueAxisPainter(ValueAxis axis, PlotContext2 context, ChartStyleResolver resolver, YPlotArea area, bool flag)
		: this(axis, resolver, area, flag)
	{
		this.plotContext2 = context;
		this.plotArea = area;
	}

	private ValueAxisPainter(ValueAxis axis, ChartStyleResolver resolver, YPlotArea area, bool flag)
		: base(axis, resolver, flag)
	{
		this.plotArea = area;
	}

	/// <summary>
	/// Uses a fresh ChartStyleResolver with flag false, and calls CaptureAxisStyle only after the
	/// fields are set.
	/// </summary>
	internal ValueAxisPainter(ValueAxis axis, YPlotArea area, PlotContext context)
		: base(axis, new ChartStyleResolver(), false)
	{
		this.plotArea = area;
		this.plotContext = context;
		this.CaptureAxisStyle();
	}

	internal ValueAxisPainter(ValueAxis axis, YPlotArea area, PlotContext2 context)
		: base(axis, new ChartStyleResolver(), false)
	{
		this.plotArea = area;
		this.plotContext2 = context;
		this.CaptureAxisStyle();
	}

	/// <summary>
	/// Returns the flat context when one is set, otherwise the 3D one.
	/// </summary>
	private IChartDataModel DataModel
	{
		get
		{
			if (this.plotContext != null)
			{
				return this.plotContext;
			}
			return this.plotContext2;
		}
	}

	public override void Paint(Graphics g, float scale)
	{
		RectangleF bounds;
		this.PaintOrHitTest(g, scale, 0f, 0f, PaintMode.Paint, out bounds);
	}

	/// <summary>
	/// In Paint mode it draws every label and returns false. In any other mode it only measures,
	/// growing bounds to the union of the label rectangles. In Erase mode it stops at the first
	/// label containing (x, y), restores the fill, resets bounds to Empty and returns true.
	/// </summary>
	public bool PaintOrHitTest(Graphics g, float scale, float x, float y, PaintMode mode, out RectangleF bounds)
	{
		base.Paint(g, scale);
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		double position;
		float direction;
		AxisLayoutHelper.GetValueAxisPosition(axis, this.plotContext, out position, out direction);
		// A direction of exactly +1 gives far alignment 1 and near 0; any other value swaps them.
		float farAlign = direction == 1d ? 1f : 0f;
		float nearAlign = direction == 1d ? 0f : 1f;
		bool painting = mode == PaintMode.Paint;
		bool hitTesting = mode == PaintMode.Erase;
		bounds = RectangleF.Empty;
		// offset is the cross-axis coordinate shared by all labels: the axis position plus
		// (RulerOffset + LabelOffset) times FontScale, signed by direction.
		float offset = this.plotContext.ToValueY(this.plotContext.ToDisplayX(position, false) + ((LabelTextRenderer)this).FontScale * direction * (this.RulerOffset + this.LabelOffset));
		bool negativeRed = axis.LabelNegativeRed;
		// The saved fill lets the red override for a negative tick be undone after every label,
		// including before the early return.
		Fill fill = this.FontScale;
		foreach (double tick in this.plotContext.Ticks)
		{
			float location = this.plotContext.ToValueX(this.plotContext.ToPixels(tick));
			string text = ChartHelpers.GetValueAxisLabel(axis, tick);
			// When LabelNegativeRed is set, ticks below zero are drawn with
			// AxisPainterBase.DefaultFill.
			if (negativeRed && tick < 0d)
			{
				this.FontScale = AxisPainterBase.DefaultFill;
			}
			RectangleF rect;
			// In a Vertical area labels sit at offset across and the tick position along, centred
			// vertically; otherwise the roles swap and they centre horizontally.
			if (this.plotArea.Vertical)
			{
				rect = this.MeasureLabel(g, offset, location, text, nearAlign, 0.5f, -1);
				if (painting)
				{
					this.DrawLabelText(g, rect, text, scale, -1);
				}
			}
			else
			{
				rect = this.MeasureLabel(g, location, offset, text, 0.5f, farAlign, -1);
				if (painting)
				{
					this.DrawLabelText(g, rect, text, scale, -1);
				}
			}
			if (!painting)
			{
				// The first rectangle seeds bounds, because RectangleF.Union with Empty would
				// stretch the result to the origin.
				if (bounds.IsEmpty)
				{
					bounds = rect;
				}
				else
				{
					bounds = RectangleF.Union(bounds, rect);
				}
				if (hitTesting && rect.Contains(x, y))
				{
					this.FontScale = fill;
					bounds = RectangleF.Empty;
					return true;
				}
			}
			this.FontScale = fill;
		}
		return false;
	}

	/// <summary>
	/// Measures the title at the origin only to get its size, or returns Empty for a missing,
	/// hidden or untitled axis. With direction fixed at 0, far alignment is 1 and near alignment is
	/// 0.
	/// </summary>
	internal RectangleF MeasureTitle(Graphics g)
	{
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		if (axis == null || !axis.TitleVisible || string.IsNullOrEmpty(axis.Title))
		{
			return RectangleF.Empty;
		}
		float direction = 0f;
		float farAlign = direction < 0f ? 0f : 1f;
		float nearAlign = direction < 0f ? 1f : 0f;
		string title = axis.Title;
		if (this.TitleFont == null)
		{
			// A title font set here stays on the painter for later measuring and drawing.
			this.TitleFont = new Font("Arial", 9f);
		}
		RectangleF rect = RectangleF.Empty;
		if (this.plotArea.Vertical)
		{
			rect = this.MeasureTitle(g, 0f, 0f, title, nearAlign, 0.5f);
		}
		else
		{
			rect = this.MeasureTitle(g, 0f, 0f, title, 0.5f, farAlign);
		}
		return rect;
	}

	/// <summary>
	/// Computes the same rectangle PaintRotatedTitle draws, without drawing it.
	/// </summary>
	internal RectangleF GetTitleRectangle(Graphics g)
	{
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		if (axis == null || !axis.TitleVisible || string.IsNullOrEmpty(axis.Title))
		{
			return RectangleF.Empty;
		}
		bool facing = ChartRenderer2.IsYPlotAreaFacing(this.plotArea);
		double wallPosition, depth;
		float direction, offset, depthOffset;
		AxisLayoutHelper.GetSideWallLayout(this.plotArea, this.plotContext2, axis, out wallPosition, out direction, out offset, out depth, out depthOffset);
		// The title aligns to 1 when pushed in the negative direction and to 0 otherwise, mirrored
		// when the area is not facing.
		float align = direction < 0f ? 1f : 0f;
		if (!facing)
		{
			align = 1f - align;
		}
		float x = this.plotContext2.ToDisplayX(wallPosition, false) + offset + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.TitleOffset);
		float y = this.plotContext2.ToPixels(0.5, false);
		float z = this.plotContext2.ToDisplayY(depth, false) + depthOffset;
		string title = axis.Title;
		RectangleF rect = RectangleF.Empty;
		if (this.plotArea.Vertical)
		{
			rect = this.MeasureTextIfHandle(x, y, z, title, align, 0.5f);
		}
		else
		{
			// A horizontal area passes y in the x slot and x in the y slot.
			rect = this.MeasureTextIfHandle(y, x, z, title, 0.5f, align);
		}
		return rect;
	}

	/// <summary>
	/// Returns the union of all flat tick label rectangles, with position reporting the axis
	/// position used; Empty when labels are hidden.
	/// </summary>
	internal RectangleF MeasureLabels(Graphics g, PaintMode mode, out double position)
	{
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		position = 0d;
		if (axis == null || !axis.LabelVisible)
		{
			return RectangleF.Empty;
		}
		float direction;
		AxisLayoutHelper.GetValueAxisPosition(axis, this.plotContext, out position, out direction);
		float farAlign = direction == 1d ? 1f : 0f;
		float nearAlign = direction == 1d ? 0f : 1f;
		float offset = this.plotContext.ToValueY(this.plotContext.ToDisplayX(position, false) + ((LabelTextRenderer)this).FontScale * direction * (this.RulerOffset + this.LabelOffset));
		RectangleF bounds = RectangleF.Empty;
		foreach (double tick in this.plotContext.Ticks)
		{
			float location = this.plotContext.ToValueX(this.plotContext.ToPixels(tick));
			string text = ChartHelpers.GetValueAxisLabel(axis, tick);
			RectangleF rect;
			if (this.plotArea.Vertical)
			{
				rect = this.MeasureLabel(g, offset, location, text, nearAlign, 0.5f, -1);
			}
			else
			{
				rect = this.MeasureLabel(g, location, offset, text, 0.5f, farAlign, -1);
			}
			if (bounds.IsEmpty)
			{
				bounds = rect;
			}
			else
			{
				bounds = RectangleF.Union(bounds, rect);
			}
		}
		return bounds;
	}

	/// <summary>
	/// In the 3D form the anchor comes from GetMetrics and only y varies per tick, passed in the x
	/// slot for a horizontal area.
	/// </summary>
	internal RectangleF MeasureLabelBounds(Graphics g, out double position)
	{
		position = 0d;
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		if (axis == null || !axis.LabelVisible)
		{
			return RectangleF.Empty;
		}
		float x, y, z, alignX, alignY;
		this.GetMetrics(out x, out y, out z, out alignX, out alignY, out position);
		RectangleF bounds = RectangleF.Empty;
		for (int i = 0, count = this.plotContext2.Ticks.Count; i < count; i++)
		{
			double tick = this.plotContext2.Ticks[i];
			y = this.plotContext2.ToPixels(tick);
			string text = ChartHelpers.GetValueAxisLabel(axis, tick);
			RectangleF rect = RectangleF.Empty;
			if (this.plotArea.Vertical)
			{
				rect = this.MeasureText(x, y, z, text, alignX, alignY, -1);
			}
			else
			{
				rect = this.MeasureText(y, x, z, text, alignX, alignY, -1);
			}
			if (bounds.IsEmpty)
			{
				bounds = rect;
			}
			else
			{
				bounds = RectangleF.Union(bounds, rect);
			}
		}
		return bounds;
	}

	public override void PaintTitle(Graphics g, float scale)
	{
		base.PaintTitle(g, scale);
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		double position;
		float direction;
		AxisLayoutHelper.GetValueAxisPosition(axis, this.plotContext, out position, out direction);
		float offset = this.plotContext.ToValueY(this.plotContext.ToDisplayX(position, false) + ((LabelTextRenderer)this).FontScale * direction * (this.RulerOffset + this.TitleOffset));
		// The title is centred on the middle of the axis range and pushed out by RulerOffset +
		// TitleOffset rather than LabelOffset.
		float center = this.plotContext.ToValueX(this.plotContext.ToPixels(0.5, false));
		float farAlign = direction < 0f ? 0f : 1f;
		float nearAlign = direction < 0f ? 1f : 0f;
		string title = axis.Title;
		RectangleF rect;
		if (this.plotArea.Vertical)
		{
			rect = this.MeasureTitle(g, offset, center, title, nearAlign, 0.5f);
			this.DrawTitle(g, rect, title, scale);
			return;
		}
		rect = this.MeasureTitle(g, center, offset, title, 0.5f, farAlign);
		this.DrawTitle(g, rect, title, scale);
	}

	public override void GetMetrics(out float x, out float y, out float z, out float alignX, out float alignY)
	{
		double position = 0d;
		this.GetMetrics(out x, out y, out z, out alignX, out alignY, out position);
	}

	public override void GetMetrics(out float x, out float y, out float z, out float alignX, out float alignY, out double position)
	{
		position = 0d;
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		double wallPosition;
		float offset;
		double depth;
		float depthOffset;
		// alignX first receives the push direction, which scales the ruler and label offsets for
		// x, and is only later turned into an alignment.
		AxisLayoutHelper.GetSideWallLayout(this.plotArea, this.plotContext2, axis, out wallPosition, out alignX, out offset, out depth, out depthOffset);
		position = wallPosition;
		x = this.plotContext2.ToDisplayX(wallPosition, false) + offset + ((LabelTextRenderer)this).FontScale * alignX * (axis.RulerOffset + axis.LabelOffset);
		z = this.plotContext2.ToDisplayY(depth, false) + depthOffset;
		y = 0f;
		bool rotationValid = ChartRenderer2.IsYAxisRotationValid(this.plotArea);
		bool facing = ChartRenderer2.IsYPlotAreaFacing(this.plotArea);
		// Example for a Vertical area with negative direction: when rotation is valid and the area
		// is facing, the XOR is false, so align is 1 and stays 1. When rotation is invalid and the
		// area is facing, the XOR gives 0, which the flip below makes 1.
		float align = this.plotArea.Vertical
			? (alignX < 0f ? (rotationValid ^ facing ? 0f : 1f) : (rotationValid ^ facing ? 1f : 0f))
			: (alignX < 0f ? 0f : 1f);
		if (!rotationValid)
		{
			align = 1f - align;
		}
		// y is left at 0; callers set it per tick.
		if (this.plotArea.Vertical)
		{
			alignX = align;
			alignY = 0.5f;
			return;
		}
		alignX = 0.5f;
		alignY = align;
	}

	public override void PaintLabels(float scale)
	{
		base.PaintLabels(scale);
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		float x, y, z, alignX, alignY;
		this.GetMetrics(out x, out y, out z, out alignX, out alignY);
		bool negativeRed = axis.LabelNegativeRed;
		Fill fill = this.FontScale;
		for (int i = 0, count = this.plotContext2.Ticks.Count; i < count; i++)
		{
			double tick = this.plotContext2.Ticks[i];
			y = this.plotContext2.ToPixels(tick);
			string text = ChartHelpers.GetValueAxisLabel(axis, tick);
			if (negativeRed && tick < 0d)
			{
				this.FontScale = AxisPainterBase.DefaultFill;
			}
			// When UseSolidFill is on, each label gets its own colour from GetAxisLabelPickColor,
			// keyed by a fixed constant and the tick index i.
			if (((LabelTextRenderer)this).UseSolidFill)
			{
				((LabelTextRenderer)this).SolidFillColor = ((LabelTextRenderer)this).Renderer3D.GetAxisLabelPickColor(this.plotArea, axis, 288230376151711744ul, i);
			}
			if (this.plotArea.Vertical)
			{
				RectangleF rect = this.MeasureText(x, y, z, text, alignX, alignY, -1);
				this.DrawLabel(rect, text, this.plotContext2.Bounds, -1);
			}
			else
			{
				RectangleF rect = this.MeasureText(y, x, z, text, alignX, alignY, -1);
				this.DrawLabel(rect, text, this.plotContext2.Bounds, -1);
			}
			// The fill is restored after every label so a red negative tick does not carry over to
			// the next one.
			this.FontScale = fill;
		}
	}

	/// <summary>
	/// The placement is the same as GetTitleRectangle; this method also draws the title, clipped to
	/// the context bounds.
	/// </summary>
	public override void PaintRotatedTitle(float scale)
	{
		base.PaintRotatedTitle(scale);
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		bool facing = ChartRenderer2.IsYPlotAreaFacing(this.plotArea);
		double wallPosition, depth;
		float direction, offset, depthOffset;
		AxisLayoutHelper.GetSideWallLayout(this.plotArea, this.plotContext2, axis, out wallPosition, out direction, out offset, out depth, out depthOffset);
		float align = direction < 0f ? 1f : 0f;
		if (!facing)
		{
			align = 1f - align;
		}
		float x = this.plotContext2.ToDisplayX(wallPosition, false) + offset + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.TitleOffset);
		float y = this.plotContext2.ToPixels(0.5, false);
		float z = this.plotContext2.ToDisplayY(depth, false) + depthOffset;
		string title = axis.Title;
		RectangleF rect;
		if (this.plotArea.Vertical)
		{
			rect = this.MeasureTextIfHandle(x, y, z, title, align, 0.5f);
			this.DrawTitleText(rect, title, this.plotContext2.Bounds);
			return;
		}
		rect = this.MeasureTextIfHandle(y, x, z, title, 0.5f, align);
		this.DrawTitleText(rect, title, this.plotContext2.Bounds);
	}
}
