/*
 * Measures, paints and hit-tests value-axis labels and titles for an XY plot area, where the
 * alternate flag picks which of the two value axes this painter serves. The flat methods use
 * mapper2D: the non-alternate axis walks Steps with labels spread horizontally at a fixed y, and
 * the alternate axis walks Ticks spread vertically at a fixed x. The 3D methods use mapper3D: the
 * alternate axis lies on the bottom wall and walks Steps, and the non-alternate axis lies on the
 * side wall and walks Ticks. GetMetrics gives the 3D anchor that MeasureLabelBounds and
 * PaintLabels vary along one coordinate. Each public constructor sets just one of the two mappers.
 */
using System;
using System.Drawing;
using FarPoint.Win.Chart;

internal class XYAxisPainter : AxisPainterBase
{
	private CoordinateMapper2D mapper2D;
	private CoordinateMapper3D mapper3D;
	private XYPlotArea plotArea;
	private bool alternate;

	internal XYAxisPainter(ValueAxis axis, CoordinateMapper2D mapper, ChartStyleResolver resolver, XYPlotArea area, bool alternate, bool flag)
		: this(axis, resolver, area, alternate, flag)
	{
		this.mapper2D = mapper;
	}

	internal XYAxisPainter(ValueAxis axis, CoordinateMapper3D mapper, ChartStyleResolver resolver, XYPlotArea area, bool alternate, bool flag)
		: this(axis, resolver, area, alternate, flag)
	{
		this.mapper3D = mapper;
	}

	/// <summary>
	/// Shared by the styled constructors; it stores the plot area and the alternate flag but no
	/// mapper.
	/// </summary>
	private XYAxisPainter(ValueAxis axis, ChartStyleResolver resolver, XYPlotArea area, bool alternate, bool flag)
		: base(axis, resolver, flag)
	{
		this.plotArea = area;
		this.alternate = alternate;
	}

	/// <summary>
	/// Uses a fresh ChartStyleResolver with flag false, and calls CaptureAxisStyle only after the
	/// mapper, area and flag are set.
	/// </summary>
	internal XYAxisPainter(ValueAxis axis, XYPlotArea area, CoordinateMapper2D mapper, bool alternate)
		: base(axis, new ChartStyleResolver(), false)
	{
		this.mapper2D = mapper;
		this.plotArea = area;
		this.alternate = alternate;
		this.CaptureAxisStyle();
	}

	internal XYAxisPainter(ValueAxis axis, XYPlotArea area, CoordinateMapper3D mapper, bool alternate)
		: base(axis, new ChartStyleResolver(), false)
	{
		this.mapper3D = mapper;
		this.alternate = alternate;
		this.plotArea = area;
		this.CaptureAxisStyle();
	}

	/// <summary>
	/// Returns the 2D mapper when one is set, otherwise the 3D one.
	/// </summary>
	private IChartDataModel DataModel
	{
		get
		{
			if (this.mapper2D != null)
			{
				return this.mapper2D;
			}
			return this.mapper3D;
		}
	}

	public override void Paint(Graphics g, float scale)
	{
		RectangleF bounds;
		this.PaintOrHitTest(g, scale, 0f, 0f, PaintMode.Paint, out bounds);
	}

	/// <summary>
	/// In Paint mode it draws every label and returns false. In any other mode it accumulates the
	/// union of label rectangles in bounds. In Erase mode it returns true at the first label
	/// containing (x, y), leaving bounds as the union measured so far, hit label included.
	/// </summary>
	public bool PaintOrHitTest(Graphics g, float scale, float x, float y, PaintMode mode, out RectangleF bounds)
	{
		base.Paint(g, scale);
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		bool painting = mode == PaintMode.Paint;
		bool hitTesting = mode == PaintMode.Erase;
		bounds = RectangleF.Empty;
		if (!this.alternate)
		{
			double position;
			float direction;
			// Non-alternate axis: each step goes through ToDisplayX then ToValueY to give the
			// label's x, and every label shares the same y offset.
			AxisLayoutHelper.GetValueAxisPosition(axis, this.mapper2D, out position, out direction);
			bool negativeRed = axis.LabelNegativeRed;
			// A negative direction gives alignment 0 and any other gives 1; labels are centred
			// horizontally.
			float align = direction < 0f ? 0f : 1f;
			// The offset is the axis position pushed outward by (RulerOffset + LabelOffset) times
			// FontScale, in the sign of direction.
			float offset = this.mapper2D.ToValueX(this.mapper2D.ToPixels(position, false) + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.LabelOffset));
			Fill fill = this.FontScale;
			foreach (double step in this.mapper2D.Steps)
			{
				float location = this.mapper2D.ToValueY(this.mapper2D.ToDisplayX(step));
				string text = ChartHelpers.GetValueAxisLabel(axis, step);
				RectangleF rect = this.MeasureLabel(g, location, offset, text, 0.5f, align, -1);
				if (painting)
				{
					// The red fill for a negative step is applied only when painting and is
					// restored right after the draw, so measuring never changes the fill.
					if (negativeRed && step < 0d)
					{
						this.FontScale = AxisPainterBase.DefaultFill;
					}
					this.DrawLabelText(g, rect, text, scale, -1);
					this.FontScale = fill;
				}
				else
				{
					// The first rectangle seeds bounds, because a union with Empty would stretch
					// it to the origin.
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
						return true;
					}
				}
			}
		}
		else
		{
			double position;
			float direction;
			// Alternate axis: labels follow Ticks at a fixed x offset and are centred vertically,
			// with alignment 1 for a negative direction and 0 otherwise.
			AxisLayoutHelper.GetValueAxisPosition(axis, this.mapper2D, out position, out direction);
			float align = direction < 0f ? 1f : 0f;
			float offset = this.mapper2D.ToValueY(this.mapper2D.ToDisplayX(position, false) + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.LabelOffset));
			bool negativeRed = axis.LabelNegativeRed;
			Fill fill = this.FontScale;
			foreach (double tick in this.mapper2D.Ticks)
			{
				float location = this.mapper2D.ToValueX(this.mapper2D.ToPixels(tick));
				string text = ChartHelpers.GetValueAxisLabel(axis, tick);
				RectangleF rect = this.MeasureLabel(g, offset, location, text, align, 0.5f, -1);
				if (painting)
				{
					if (negativeRed && tick < 0d)
					{
						this.FontScale = AxisPainterBase.DefaultFill;
					}
					this.DrawLabelText(g, rect, text, scale, -1);
					this.FontScale = fill;
				}
				else
				{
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
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Measures the title at the origin for its size only, or returns Empty for a missing, hidden
	/// or untitled axis. A title font set here stays on the painter.
	/// </summary>
	internal RectangleF MeasureTitle(Graphics g)
	{
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		if (axis == null || !axis.TitleVisible || string.IsNullOrEmpty(axis.Title))
		{
			return RectangleF.Empty;
		}
		RectangleF rect = RectangleF.Empty;
		if (this.TitleFont == null)
		{
			this.TitleFont = new Font("Arial", 9f);
		}
		if (!this.alternate)
		{
			// direction is fixed at 0, so the non-alternate title aligns vertically at 1 and the
			// alternate one horizontally at 0.
			float direction = 0f;
			float align = direction < 0f ? 0f : 1f;
			string title = axis.Title;
			rect = this.MeasureTitle(g, 0f, 0f, title, 0.5f, align);
		}
		else
		{
			float direction = 0f;
			float align = direction < 0f ? 1f : 0f;
			string title = axis.Title;
			rect = this.MeasureTitle(g, 0f, 0f, title, align, 0.5f);
		}
		return rect;
	}

	/// <summary>
	/// Computes the rectangle PaintRotatedTitle would draw, for either wall, without drawing it.
	/// </summary>
	internal RectangleF GetTitleRectangle(Graphics g)
	{
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		if (this.alternate)
		{
			double position, depth;
			float direction, offset, depthOffset;
			AxisLayoutHelper.GetBottomWallLayout(this.plotArea, this.mapper3D, axis, out position, out direction, out offset, out depth, out depthOffset);
			bool backFacing = ChartRenderer2.IsXYRotationBackFacing(this.plotArea);
			bool facing = ChartRenderer2.IsXYPlotAreaFacing(this.plotArea);
			float align = direction < 0f ? 0f : 1f;
			// A bottom-wall title flips alignment only when the area is not facing and the
			// rotation is back-facing; the non-short-circuit & evaluates both calls.
			if (!facing & backFacing)
			{
				align = 1f - align;
			}
			// The bottom-wall title is centred along the axis at 0.5 and pushed out vertically by
			// RulerOffset + TitleOffset.
			float x = this.mapper3D.ToDisplayX(0.5, false);
			float y = this.mapper3D.ToPixels(position, false) + offset + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.TitleOffset);
			float z = this.mapper3D.ToDisplayY(depth, false) + depthOffset;
			string title = axis.Title;
			return this.MeasureTextIfHandle(x, y, z, title, 0.5f, align);
		}
		else
		{
			bool facing = ChartRenderer2.IsXYPlotAreaFacing(this.plotArea);
			double position, depth;
			float direction, offset, depthOffset;
			AxisLayoutHelper.GetSideWallLayout(this.plotArea, this.mapper3D, axis, out position, out direction, out offset, out depth, out depthOffset);
			float align = direction < 0f ? 1f : 0f;
			if (!facing)
			{
				align = 1f - align;
			}
			float x = this.mapper3D.ToDisplayX(position, false) + offset + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.TitleOffset);
			float y = this.mapper3D.ToPixels(0.5, false);
			float z = this.mapper3D.ToDisplayY(depth, false) + depthOffset;
			string title = axis.Title;
			return this.MeasureTextIfHandle(x, y, z, title, align, 0.5f);
		}
	}

	/// <summary>
	/// Unlike a union, this returns a size at the origin: the largest width and the largest height
	/// of any label. For example, labels of 30x12 and 20x14 give 0,0,30,14. Empty when labels are
	/// hidden.
	/// </summary>
	internal RectangleF MeasureLabels(Graphics g, PaintMode mode)
	{
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		if (axis == null || !axis.LabelVisible)
		{
			return RectangleF.Empty;
		}
		float width = 0f;
		float height = 0f;
		if (!this.alternate)
		{
			double position;
			float direction;
			AxisLayoutHelper.GetValueAxisPosition(axis, this.mapper2D, out position, out direction);
			float align = direction < 0f ? 0f : 1f;
			float offset = this.mapper2D.ToValueX(this.mapper2D.ToPixels(position, false) + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.LabelOffset));
			foreach (double step in this.mapper2D.Steps)
			{
				float location = this.mapper2D.ToValueY(this.mapper2D.ToDisplayX(step));
				string text = ChartHelpers.GetValueAxisLabel(axis, step);
				RectangleF rect = this.MeasureLabel(g, location, offset, text, 0.5f, align, -1);
				width = Math.Max(rect.Width, width);
				height = Math.Max(rect.Height, height);
			}
		}
		else
		{
			double position;
			float direction;
			AxisLayoutHelper.GetValueAxisPosition(axis, this.mapper2D, out position, out direction);
			float align = direction < 0f ? 1f : 0f;
			float offset = this.mapper2D.ToValueY(this.mapper2D.ToDisplayX(position, false) + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.LabelOffset));
			foreach (double tick in this.mapper2D.Ticks)
			{
				float location = this.mapper2D.ToValueX(this.mapper2D.ToPixels(tick));
				string text = ChartHelpers.GetValueAxisLabel(axis, tick);
				RectangleF rect = this.MeasureLabel(g, offset, location, text, align, 0.5f, -1);
				width = Math.Max(rect.Width, width);
				height = Math.Max(rect.Height, height);
			}
		}
		return new RectangleF(0f, 0f, width, height);
	}

	/// <summary>
	/// Returns the 3D union of label rectangles: the alternate axis varies x over Steps, the other
	/// varies y over Ticks, and both start from the GetMetrics anchor.
	/// </summary>
	internal RectangleF MeasureLabelBounds(Graphics g)
	{
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		RectangleF bounds = RectangleF.Empty;
		if (axis == null || !axis.LabelVisible)
		{
			return RectangleF.Empty;
		}
		float x, y, z, alignX, alignY;
		this.GetMetrics(out x, out y, out z, out alignX, out alignY);
		if (this.alternate)
		{
			for (int i = 0, count = this.mapper3D.Steps.Count; i < count; i++)
			{
				double step = this.mapper3D.Steps[i];
				x = this.mapper3D.ToDisplayX(step);
				string text = ChartHelpers.GetValueAxisLabel(axis, step);
				RectangleF rect = this.MeasureText(x, y, z, text, alignX, alignY, -1);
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
		for (int i = 0, count = this.mapper3D.Ticks.Count; i < count; i++)
		{
			double tick = this.mapper3D.Ticks[i];
			y = this.mapper3D.ToPixels(tick);
			string text = ChartHelpers.GetValueAxisLabel(axis, tick);
			RectangleF rect = this.MeasureText(x, y, z, text, alignX, alignY, -1);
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
		// Both branches share this axis position and direction; they differ in which coordinate
		// holds the centre and which holds the pushed-out offset.
		AxisLayoutHelper.GetValueAxisPosition(axis, this.mapper2D, out position, out direction);
		string title = axis.Title;
		RectangleF rect;
		if (!this.alternate)
		{
			float align = direction < 0f ? 0f : 1f;
			// The non-alternate title is centred at 0.5 along x and sits at the offset y, aligned
			// 0 for a negative direction and 1 otherwise.
			float center = this.mapper2D.ToValueY(this.mapper2D.ToDisplayX(0.5, false));
			float offset = this.mapper2D.ToValueX(this.mapper2D.ToPixels(position, false) + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.TitleOffset));
			rect = this.MeasureTitle(g, center, offset, title, 0.5f, align);
			this.DrawTitle(g, rect, title, scale);
			return;
		}
		// The alternate title sits at the offset x, centred vertically, aligned 1 for a negative
		// direction and 0 otherwise.
		float nearAlign = direction < 0f ? 1f : 0f;
		float titleOffset = this.mapper2D.ToValueY(this.mapper2D.ToDisplayX(position, false) + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.TitleOffset));
		float titleCenter = this.mapper2D.ToValueX(this.mapper2D.ToPixels(0.5, false));
		rect = this.MeasureTitle(g, titleOffset, titleCenter, title, nearAlign, 0.5f);
		this.DrawTitle(g, rect, title, scale);
	}

	public override void GetMetrics(out float x, out float y, out float z, out float alignX, out float alignY)
	{
		double position = 0d;
		this.GetMetrics(out x, out y, out z, out alignX, out alignY, out position);
	}

	/// <summary>
	/// position returns the wall position the axis was laid out at. The untouched coordinate (x for
	/// bottom, y for side) is left at 0 for callers to fill per label.
	/// </summary>
	public override void GetMetrics(out float x, out float y, out float z, out float alignX, out float alignY, out double position)
	{
		position = 0d;
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		if (this.alternate)
		{
			double wallPosition, depth;
			float offset, depthOffset;
			// alignY first receives the push direction, which scales the y offset, and is then
			// replaced by 0 for a negative direction or 1 otherwise.
			AxisLayoutHelper.GetBottomWallLayout(this.plotArea, this.mapper3D, axis, out wallPosition, out alignY, out offset, out depth, out depthOffset);
			position = wallPosition;
			float align = alignY < 0f ? 0f : 1f;
			y = this.mapper3D.ToPixels(wallPosition, false) + offset + ((LabelTextRenderer)this).FontScale * alignY * (axis.RulerOffset + axis.LabelOffset);
			z = this.mapper3D.ToDisplayY(depth, false) + depthOffset;
			x = 0f;
			alignX = 0.5f;
			alignY = align;
		}
		else
		{
			double wallPosition, depth;
			float offset, depthOffset;
			// alignX first receives the push direction for the x offset; it then becomes 1 for a
			// negative direction or 0 otherwise, mirrored when the area is not facing.
			AxisLayoutHelper.GetSideWallLayout(this.plotArea, this.mapper3D, axis, out wallPosition, out alignX, out offset, out depth, out depthOffset);
			position = wallPosition;
			bool facing = ChartRenderer2.IsXYPlotAreaFacing(this.plotArea);
			float align = alignX < 0f ? 1f : 0f;
			if (!facing)
			{
				align = 1f - align;
			}
			x = this.mapper3D.ToDisplayX(wallPosition, false) + offset + ((LabelTextRenderer)this).FontScale * alignX * (axis.RulerOffset + axis.LabelOffset);
			z = this.mapper3D.ToDisplayY(depth, false) + depthOffset;
			y = 0f;
			alignX = align;
			alignY = 0.5f;
		}
	}

	/// <summary>
	/// Draws 3D labels clipped to mapper3D.Bounds, from the GetMetrics anchor with one coordinate
	/// moved per label.
	/// </summary>
	public override void PaintLabels(float scale)
	{
		base.PaintLabels(scale);
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		float x, y, z, alignX, alignY;
		this.GetMetrics(out x, out y, out z, out alignX, out alignY);
		if (this.alternate)
		{
			for (int i = 0, count = this.mapper3D.Steps.Count; i < count; i++)
			{
				double step = this.mapper3D.Steps[i];
				x = this.mapper3D.ToDisplayX(step);
				string text = ChartHelpers.GetValueAxisLabel(axis, step);
				// When UseSolidFill is on, each step label gets its own colour from
				// GetAxisLabelPickColor, using a fixed key that differs from the one in the tick
				// loop, plus the step index i.
				if (((LabelTextRenderer)this).UseSolidFill)
				{
					((LabelTextRenderer)this).SolidFillColor = ((LabelTextRenderer)this).Renderer3D.GetAxisLabelPickColor(this.plotArea, axis, 216172782113783808ul, i);
				}
				RectangleF rect = this.MeasureText(x, y, z, text, alignX, alignY, -1);
				this.DrawLabel(rect, text, this.mapper3D.Bounds, -1);
			}
			return;
		}
		for (int i = 0, count = this.mapper3D.Ticks.Count; i < count; i++)
		{
			double tick = this.mapper3D.Ticks[i];
			y = this.mapper3D.ToPixels(tick);
			string text = ChartHelpers.GetValueAxisLabel(axis, tick);
			// Tick labels get a colour keyed by their own fixed constant and the tick index i.
			if (((LabelTextRenderer)this).UseSolidFill)
			{
				((LabelTextRenderer)this).SolidFillColor = ((LabelTextRenderer)this).Renderer3D.GetAxisLabelPickColor(this.plotArea, axis, 288230376151711744ul, i);
			}
			RectangleF rect = this.MeasureText(x, y, z, text, alignX, alignY, -1);
			this.DrawLabel(rect, text, this.mapper3D.Bounds, -1);
		}
	}

	/// <summary>
	/// The placement matches GetTitleRectangle for the same wall; this method also draws the title,
	/// clipped to mapper3D.Bounds.
	/// </summary>
	public override void PaintRotatedTitle(float scale)
	{
		base.PaintRotatedTitle(scale);
		ValueAxis axis = base.UseSolidFill as ValueAxis;
		if (this.alternate)
		{
			double position, depth;
			float direction, offset, depthOffset;
			AxisLayoutHelper.GetBottomWallLayout(this.plotArea, this.mapper3D, axis, out position, out direction, out offset, out depth, out depthOffset);
			bool backFacing = ChartRenderer2.IsXYRotationBackFacing(this.plotArea);
			bool facing = ChartRenderer2.IsXYPlotAreaFacing(this.plotArea);
			float align = direction < 0f ? 0f : 1f;
			if (!facing & backFacing)
			{
				align = 1f - align;
			}
			float x = this.mapper3D.ToDisplayX(0.5, false);
			float y = this.mapper3D.ToPixels(position, false) + offset + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.TitleOffset);
			float z = this.mapper3D.ToDisplayY(depth, false) + depthOffset;
			string title = axis.Title;
			RectangleF rect = this.MeasureTextIfHandle(x, y, z, title, 0.5f, align);
			this.DrawTitleText(rect, title, this.mapper3D.Bounds);
		}
		else
		{
			// The side-wall title is centred at 0.5 along y, aligned 1 for a negative direction
			// and 0 otherwise, mirrored when the area is not facing.
			bool facing = ChartRenderer2.IsXYPlotAreaFacing(this.plotArea);
			double position, depth;
			float direction, offset, depthOffset;
			AxisLayoutHelper.GetSideWallLayout(this.plotArea, this.mapper3D, axis, out position, out direction, out offset, out depth, out depthOffset);
			float align = direction < 0f ? 1f : 0f;
			if (!facing)
			{
				align = 1f - align;
			}
			float x = this.mapper3D.ToDisplayX(position, false) + offset + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.TitleOffset);
			float y = this.mapper3D.ToPixels(0.5, false);
			float z = this.mapper3D.ToDisplayY(depth, false) + depthOffset;
			string title = axis.Title;
			RectangleF rect = this.MeasureTextIfHandle(x, y, z, title, align, 0.5f);
			this.DrawTitleText(rect, title, this.mapper3D.Bounds);
		}
	}
}
