/*
 * Places, measures and draws the value labels and title of a radar value axis along the spoke at
 * category 0, in 2D through RadarCoordinateMapper and in 3D through RadarCoordinateMapper3D. Each
 * label is anchored right-middle, at alignment (1, 0.5), beside its value mark and shifted
 * sideways by the scaled ruler and label offsets. When the axis asks for red negatives, the base
 * FontScale fill is swapped for DefaultFill around each negative label and then restored.
 */
using System.Drawing;
using FarPoint.Win.Chart;

internal class RadarValueAxisRenderer : AxisPainterBase
{
	/// <summary>
	/// Set only by the 2D constructor and read by Paint, PaintOrHitTest and PaintTitle.
	/// </summary>
	private RadarCoordinateMapper _mapper;

	/// <summary>
	/// Set only by the 3D constructor and read by GetMetrics, PaintLabels and PaintRotatedTitle.
	/// </summary>
	private RadarCoordinateMapper3D _mapper3D;

	private RadarPlotArea _plotArea;

	internal RadarValueAxisRenderer(RadarValueAxis axis, RadarCoordinateMapper mapper, ChartStyleResolver styleResolver, RadarPlotArea plotArea, bool dimmed)
		: this(axis, styleResolver, plotArea, dimmed)
	{
		_mapper = mapper;
	}

	internal RadarValueAxisRenderer(RadarValueAxis axis, RadarCoordinateMapper3D mapper, ChartStyleResolver styleResolver, RadarPlotArea plotArea, bool dimmed)
		: this(axis, styleResolver, plotArea, dimmed)
	{
		_mapper3D = mapper;
	}

	private RadarValueAxisRenderer(RadarValueAxis axis, ChartStyleResolver styleResolver, RadarPlotArea plotArea, bool dimmed)
		: base(axis, styleResolver, dimmed)
	{
		_plotArea = plotArea;
	}

	public override void Paint(Graphics graphics, float scale)
	{
		RectangleF labelBounds;
		PaintOrHitTest(graphics, scale, 0f, 0f, PaintMode.Paint, out labelBounds);
	}

	/// <summary>
	/// Unlike the index and angle renderers, the out value is a single union rectangle rather than
	/// an array, and a hit returns true while keeping the union gathered so far.
	/// </summary>
	public bool PaintOrHitTest(Graphics graphics, float scale, float x, float y, PaintMode mode, out RectangleF labelBounds)
	{
		base.Paint(graphics, scale);
		RadarValueAxis axis = base.UseSolidFill as RadarValueAxis;
		bool paint = mode == PaintMode.Paint;
		bool hitTest = mode == PaintMode.Erase;
		labelBounds = RectangleF.Empty;
		bool labelNegativeRed = axis.LabelNegativeRed;
		// The base FontScale here is a Fill; it is saved so every negative-value swap can be
		// undone.
		Fill fill = base.FontScale;
		foreach (double value in _mapper.ValueMarks)
		{
			// The 2D label is shifted toward smaller X by the scaled offset before device
			// conversion, and the alignment is fixed at (1, 0.5), not derived from an angle.
			float labelX = _mapper.ToDeviceX(_mapper.PolarToX(0.0, value, true, true) - ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset));
			float labelY = _mapper.ToDeviceY(_mapper.PolarToY(0.0, value, true, true));
			string text = ChartHelpers.GetRadarValueLabel(axis, value);
			RectangleF rectangleF = MeasureLabel(graphics, labelX, labelY, text, 1f, 0.5f, -1);
			if (paint)
			{
				// The swap happens only in Paint mode, so measuring modes always use the saved
				// fill.
				if (labelNegativeRed && value < 0.0)
				{
					base.FontScale = AxisPainterBase.DefaultFill;
				}
				DrawLabelText(graphics, rectangleF, text, scale, -1);
				// Restoring after every draw keeps a negative label's fill from carrying over to
				// the next label.
				base.FontScale = fill;
				continue;
			}
			// The first rectangle is taken as is, because RectangleF.Union with an empty rectangle
			// at (0, 0) would stretch the result to the origin; a zero-width or zero-height first
			// label is later replaced.
			if (labelBounds.IsEmpty)
			{
				labelBounds = rectangleF;
			}
			else
			{
				labelBounds = RectangleF.Union(labelBounds, rectangleF);
			}
			if (hitTest && rectangleF.Contains(x, y))
			{
				return true;
			}
		}
		return false;
	}

	public override void PaintTitle(Graphics graphics, float scale)
	{
		base.PaintTitle(graphics, scale);
		RadarValueAxis radarValueAxis = base.UseSolidFill as RadarValueAxis;
		// The title is anchored at value 0.5 on the category-0 spoke, shifted left by the ruler
		// and title offsets, and right-middle aligned.
		float titleX = _mapper.ToDeviceX(_mapper.PolarToX(0.0, 0.5, false, false) - ((LabelTextRenderer)this).FontScale * (RulerOffset + TitleOffset));
		float titleY = _mapper.ToDeviceY(_mapper.PolarToY(0.0, 0.5, false, false));
		string title = radarValueAxis.Title;
		RectangleF bounds = MeasureTitle(graphics, titleX, titleY, title, 1f, 0.5f);
		DrawTitle(graphics, bounds, title, scale);
	}

	public override void GetMetrics(out float x, out float y, out float z, out float alignX, out float alignY)
	{
		double angle = 0.0;
		GetMetrics(out x, out y, out z, out alignX, out alignY, out angle);
	}

	/// <summary>
	/// Unlike the other axes, the alignments come back as (1, 0.5), matching the fixed label
	/// alignment; z is the facing-dependent depth and x, y are 0.
	/// </summary>
	public override void GetMetrics(out float x, out float y, out float z, out float alignX, out float alignY, out double angle)
	{
		angle = 0.0;
		bool facing = ChartRenderer2.IsRadarPlotAreaFacing(_plotArea);
		z = _mapper3D.DepthToDevice(facing ? 0.0 : 1.0, false);
		x = (y = 0f);
		alignX = 1f;
		alignY = 0.5f;
	}

	public override void PaintLabels(float scale)
	{
		base.PaintLabels(scale);
		RadarValueAxis radarValueAxis = base.UseSolidFill as RadarValueAxis;
		bool facing = ChartRenderer2.IsRadarPlotAreaFacing(_plotArea);
		GetMetrics(out var x, out var y, out var z, out var alignX, out var alignY);
		// Not divided by the radius: here the offset is added directly to X rather than used as a
		// radial factor.
		float offset = ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset);
		bool labelNegativeRed = radarValueAxis.LabelNegativeRed;
		Fill fill = base.FontScale;
		int i = 0;
		for (int count = _mapper3D.ValueMarks.Count; i < count; i++)
		{
			double value = _mapper3D.ValueMarks[i];
			// Facing subtracts the offset, as in 2D; otherwise it is added, which mirrors the side
			// the labels sit on.
			x = _mapper3D.PolarToX(0.0, value, true, true) + (facing ? (-1f) : 1f) * offset;
			y = _mapper3D.PolarToY(0.0, value, true, true);
			// In 3D the negative fill is applied before measuring, so it is in effect for both
			// MeasureText and DrawLabel.
			if (labelNegativeRed && value < 0.0)
			{
				base.FontScale = AxisPainterBase.DefaultFill;
			}
			string text = ChartHelpers.GetRadarValueLabel(radarValueAxis, value);
			if (((LabelTextRenderer)this).UseSolidFill)
			{
				((LabelTextRenderer)this).SolidFillColor = ((LabelTextRenderer)this).Renderer3D.GetAxisLabelPickColor(_plotArea, radarValueAxis, 288230376151711744uL, i);
			}
			RectangleF bounds = MeasureText(x, y, z, text, 1f, 0.5f, -1);
			DrawLabel(bounds, text, _mapper3D.Bounds, -1);
			// Restored at the end of every iteration, whether or not it was swapped.
			base.FontScale = fill;
		}
	}

	public override void PaintRotatedTitle(float scale)
	{
		base.PaintRotatedTitle(scale);
		RadarValueAxis radarValueAxis = base.UseSolidFill as RadarValueAxis;
		bool facing = ChartRenderer2.IsRadarPlotAreaFacing(_plotArea);
		// The title offset follows the same facing sign as the labels, so the title stays on their
		// side.
		float x = _mapper3D.PolarToX(0.0, 0.5, false, false) + ((LabelTextRenderer)this).FontScale * (facing ? (-1f) : 1f) * (RulerOffset + TitleOffset);
		float y = _mapper3D.PolarToY(0.0, 0.5, false, false);
		float z = _mapper3D.DepthToDevice(facing ? 0.0 : 1.0, false);
		string title = radarValueAxis.Title;
		RectangleF bounds = MeasureTextIfHandle(x, y, z, title, 1f, 0.5f);
		DrawTitleText(bounds, title, _mapper3D.Bounds);
	}
}
