/*
 * Places, measures and draws the category labels and title of a radar index axis, in 2D through
 * RadarCoordinateMapper and in 3D through RadarCoordinateMapper3D. Each category mark is mapped to
 * an angle, and its label is set just past the rim on that spoke. Alignment fractions come from
 * the sine and cosine of the angle, and the text comes from ChartHelpers.GetRadarIndexLabel with
 * the stored series. The 2D members read only _mapper and the 3D members only _mapper3D, so the
 * constructor chosen decides which members can run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Chart;

internal class RadarIndexAxisRenderer : AxisPainterBase
{
	/// <summary>
	/// Passed to GetRadarIndexLabel; it is null when the plot area has no series or its first
	/// series is not a RadarSeries.
	/// </summary>
	private RadarSeries _series;

	/// <summary>
	/// Set only by the 2D constructors and null otherwise; Paint, PaintOrHitTest, MeasureTitle,
	/// MeasureLabels and PaintTitle read it.
	/// </summary>
	private RadarCoordinateMapper _mapper;

	/// <summary>
	/// Set only by the 3D constructors and null otherwise; GetMetrics, PaintLabels,
	/// MeasureLabelsAt, MeasureTitleAt and PaintRotatedTitle read it.
	/// </summary>
	private RadarCoordinateMapper3D _mapper3D;

	private RadarPlotArea _plotArea;

	/// <summary>
	/// Takes the series from the caller and runs the private shared constructor before storing the
	/// 2D mapper.
	/// </summary>
	internal RadarIndexAxisRenderer(RadarIndexAxis axis, RadarCoordinateMapper mapper, ChartStyleResolver styleResolver, RadarPlotArea plotArea, RadarSeries series, bool dimmed)
		: this(axis, styleResolver, plotArea, series, dimmed)
	{
		_mapper = mapper;
	}

	internal RadarIndexAxisRenderer(RadarIndexAxis axis, RadarCoordinateMapper3D mapper, ChartStyleResolver styleResolver, RadarPlotArea plotArea, RadarSeries series, bool dimmed)
		: this(axis, styleResolver, plotArea, series, dimmed)
	{
		_mapper3D = mapper;
	}

	/// <summary>
	/// Private shared base that stores the plot area and series; callers reach it only through the
	/// two constructors above.
	/// </summary>
	private RadarIndexAxisRenderer(RadarIndexAxis axis, ChartStyleResolver styleResolver, RadarPlotArea plotArea, RadarSeries series, bool dimmed)
		: base(axis, styleResolver, dimmed)
	{
		_plotArea = plotArea;
		_series = series;
	}

	/// <summary>
	/// Stand-alone 2D form with a new ChartStyleResolver and dimmed false; it derives the series
	/// from the plot area and calls CaptureAxisStyle last.
	/// </summary>
	internal RadarIndexAxisRenderer(RadarIndexAxis axis, RadarPlotArea plotArea, RadarCoordinateMapper mapper)
		: base(axis, new ChartStyleResolver(), false)
	{
		_plotArea = plotArea;
		// Reads Series[0] only when the collection is non-empty; the as-cast yields null for a
		// non-radar first series.
		_series = ((plotArea.Series.Count > 0) ? (plotArea.Series[0] as RadarSeries) : null);
		_mapper = mapper;
		CaptureAxisStyle();
	}

	internal RadarIndexAxisRenderer(RadarIndexAxis axis, RadarPlotArea plotArea, RadarCoordinateMapper3D mapper)
		: base(axis, new ChartStyleResolver(), false)
	{
		_plotArea = plotArea;
		_series = ((plotArea.Series.Count > 0) ? (plotArea.Series[0] as RadarSeries) : null);
		_mapper3D = mapper;
		CaptureAxisStyle();
	}

	/// <summary>
	/// Paint mode draws each label; the point arguments are ignored and the returned array is
	/// dropped.
	/// </summary>
	public override void Paint(Graphics graphics, float scale)
	{
		RectangleF[] labelBounds;
		PaintOrHitTest(graphics, scale, 0f, 0f, PaintMode.Paint, out labelBounds);
	}

	/// <summary>
	/// Same contract as the polar renderer: Paint draws, Erase returns true with null bounds at the
	/// first label containing (x, y), and other modes return all label rectangles with false.
	/// </summary>
	public bool PaintOrHitTest(Graphics graphics, float scale, float x, float y, PaintMode mode, out RectangleF[] labelBounds)
	{
		base.Paint(graphics, scale);
		RadarIndexAxis axis = base.UseSolidFill as RadarIndexAxis;
		float radius = _mapper.Radius;
		float alignX = 0f;
		float alignY = 0f;
		bool paint = mode == PaintMode.Paint;
		bool hitTest = mode == PaintMode.Erase;
		List<RectangleF> list = new List<RectangleF>();
		foreach (double category in _mapper.CategoryMarks)
		{
			// CategoryToAngle's result goes straight into Math.Sin and Math.Cos with no degree
			// conversion.
			double angle = _mapper.CategoryToAngle(category);
			float sin = (float)Math.Sin(angle);
			float cos = (float)Math.Cos(angle);
			// Radial factor 1 + FontScale·(RulerOffset + LabelOffset)/Radius; with FontScale 1,
			// offsets summing to 8 and Radius 80 it is 1.1.
			float labelX = _mapper.ToDeviceX(_mapper.PolarToX(category, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset) / radius, true, false));
			float labelY = _mapper.ToDeviceY(_mapper.PolarToY(category, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset) / radius, true, false));
			// Sine drives X and cosine drives Y here, the reverse of the polar axis: angle 0 gives
			// alignX 0.5 and alignY 1, and angle π/2 gives alignX 0 and alignY 0.5.
			alignX = 0.5f - sin / 2f;
			alignY = 0.5f + cos / 2f;
			string text = ChartHelpers.GetRadarIndexLabel(axis, category, _series);
			RectangleF rectangleF = MeasureLabel(graphics, labelX, labelY, text, alignX, alignY, -1);
			if (paint)
			{
				DrawLabelText(graphics, rectangleF, text, scale, -1);
				// Skipping the list makes Paint mode return an empty array.
				continue;
			}
			list.Add(rectangleF);
			if (hitTest && rectangleF.Contains(x, y))
			{
				labelBounds = null;
				return true;
			}
		}
		labelBounds = list.ToArray();
		return false;
	}

	internal RectangleF MeasureTitle(Graphics graphics, float scale)
	{
		// Empty when the axis is not a RadarIndexAxis, its title is hidden, or the title is null
		// or empty.
		if (!(base.UseSolidFill is RadarIndexAxis axis) || !axis.TitleVisible || string.IsNullOrEmpty(axis.Title))
		{
			return RectangleF.Empty;
		}
		float radius = _mapper.Radius;
		// The title is anchored at category 0.5, pushed out radially by the ruler and title
		// offsets, and measured with alignment (0.5, 0).
		float titleX = _mapper.ToDeviceX(_mapper.PolarToX(0.5, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + TitleOffset) / radius, false, false));
		float titleY = _mapper.ToDeviceY(_mapper.PolarToY(0.5, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + TitleOffset) / radius, false, false));
		string text = axis.Title;
		return MeasureTitle(graphics, titleX, titleY, text, 0.5f, 0f);
	}

	internal RectangleF MeasureTitleAt(float scale)
	{
		if (!(base.UseSolidFill is RadarIndexAxis radarIndexAxis) || !radarIndexAxis.TitleVisible || string.IsNullOrEmpty(radarIndexAxis.Title))
		{
			return RectangleF.Empty;
		}
		// Facing picks depth 0.0, otherwise 1.0, for the 3D title.
		bool facing = ChartRenderer2.IsRadarPlotAreaFacing(_plotArea);
		float radius = _mapper3D.Radius;
		// This offset uses LabelOffset, and PaintRotatedTitle uses the same value, so measured and
		// drawn positions agree.
		float offset = ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset) / radius;
		float x = _mapper3D.PolarToX(0.5, 1.0 + offset, false, false);
		float y = _mapper3D.PolarToY(0.5, 1.0 + offset, false, false);
		float z = _mapper3D.DepthToDevice(facing ? 0.0 : 1.0, false);
		string title = radarIndexAxis.Title;
		return MeasureTextIfHandle(x, y, z, title, 0.5f, 0f);
	}

	internal RectangleF MeasureLabels(Graphics graphics, PaintMode mode)
	{
		// Empty when the axis is not a RadarIndexAxis or its labels are hidden; the mode argument
		// is not consulted.
		if (!(base.UseSolidFill is RadarIndexAxis radarIndexAxis) || !radarIndexAxis.LabelVisible)
		{
			return RectangleF.Empty;
		}
		float radius = _mapper.Radius;
		float alignX = 0f;
		float alignY = 0f;
		List<RectangleF> list = new List<RectangleF>();
		// minX and minY start at 0, so they stay at 0 unless some label rectangle has a negative
		// corner.
		float minX = 0f;
		float minY = 0f;
		float maxWidth = 0f;
		float maxHeight = 0f;
		foreach (double category in _mapper.CategoryMarks)
		{
			double angle = _mapper.CategoryToAngle(category);
			float sin = (float)Math.Sin(angle);
			float cos = (float)Math.Cos(angle);
			float labelX = _mapper.ToDeviceX(_mapper.PolarToX(category, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset) / radius, true, false));
			float labelY = _mapper.ToDeviceY(_mapper.PolarToY(category, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset) / radius, true, false));
			alignX = 0.5f - sin / 2f;
			alignY = 0.5f + cos / 2f;
			string text = ChartHelpers.GetRadarIndexLabel(radarIndexAxis, category, _series);
			RectangleF rectangleF = MeasureLabel(graphics, labelX, labelY, text, alignX, alignY, -1);
			// The minimum corner and the largest size are tracked independently; the result is not
			// a true union of the label rectangles.
			minX = Math.Min(rectangleF.X, minX);
			minY = Math.Min(rectangleF.Y, minY);
			maxWidth = Math.Max(maxWidth, rectangleF.Width);
			maxHeight = Math.Max(maxHeight, rectangleF.Height);
		}
		// With no category marks this is a zero-size rectangle at the origin.
		return new RectangleF(minX, minY, maxWidth, maxHeight);
	}

	internal RectangleF MeasureLabelsAt(float scale)
	{
		if (!(base.UseSolidFill is RadarIndexAxis radarIndexAxis) || !radarIndexAxis.LabelVisible)
		{
			return RectangleF.Empty;
		}
		bool facing = ChartRenderer2.IsRadarPlotAreaFacing(_plotArea);
		// Only z from GetMetrics is used; x, y and the alignments are overwritten per mark.
		GetMetrics(out var x, out var y, out var z, out var alignX, out var alignY);
		float radius = _mapper3D.Radius;
		// Computed once outside the loop because it does not depend on the category.
		float offset = ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset) / radius;
		float minX = 0f;
		float minY = 0f;
		float maxWidth = 0f;
		float maxHeight = 0f;
		int i = 0;
		for (int count = _mapper3D.CategoryMarks.Count; i < count; i++)
		{
			double category = _mapper3D.CategoryMarks[i];
			double angle = _mapper3D.CategoryToAngle(category);
			float sin = (float)Math.Sin(angle);
			float cos = (float)Math.Cos(angle);
			x = _mapper3D.PolarToX(category, 1.0 + offset, true, false);
			y = _mapper3D.PolarToY(category, 1.0 + offset, true, false);
			string text = ChartHelpers.GetRadarIndexLabel(radarIndexAxis, category, _series);
			// Uses the same facing mirror as PaintLabels: when facing, sin 1 gives 0; otherwise it
			// gives 1.
			alignX = 0.5f + (facing ? (-1f) : 1f) * sin / 2f;
			alignY = 0.5f + cos / 2f;
			RectangleF bounds = MeasureText(x, y, z, text, alignX, alignY, -1);
			minX = Math.Min(bounds.X, minX);
			minY = Math.Min(bounds.Y, minY);
			maxWidth = Math.Max(maxWidth, bounds.Width);
			maxHeight = Math.Max(maxHeight, bounds.Height);
		}
		return new RectangleF(minX, minY, maxWidth, maxHeight);
	}

	public override void PaintTitle(Graphics graphics, float scale)
	{
		base.PaintTitle(graphics, scale);
		RadarIndexAxis radarIndexAxis = base.UseSolidFill as RadarIndexAxis;
		float radius = _mapper.Radius;
		// Same anchor and alignment as MeasureTitle, so the 2D title lands where it was measured.
		float titleX = _mapper.ToDeviceX(_mapper.PolarToX(0.5, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + TitleOffset) / radius, false, false));
		float titleY = _mapper.ToDeviceY(_mapper.PolarToY(0.5, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + TitleOffset) / radius, false, false));
		string title = radarIndexAxis.Title;
		RectangleF bounds = MeasureTitle(graphics, titleX, titleY, title, 0.5f, 0f);
		DrawTitle(graphics, bounds, title, scale);
	}

	public override void GetMetrics(out float x, out float y, out float z, out float alignX, out float alignY)
	{
		double angle = 0.0;
		GetMetrics(out x, out y, out z, out alignX, out alignY, out angle);
	}

	/// <summary>
	/// Only z carries information: depth 0.0 when facing, otherwise 1.0, in device units; x, y,
	/// both alignments and angle come back as zero.
	/// </summary>
	public override void GetMetrics(out float x, out float y, out float z, out float alignX, out float alignY, out double angle)
	{
		angle = 0.0;
		bool facing = ChartRenderer2.IsRadarPlotAreaFacing(_plotArea);
		z = _mapper3D.DepthToDevice(facing ? 0.0 : 1.0, false);
		x = (y = (alignX = (alignY = 0f)));
	}

	public override void PaintLabels(float scale)
	{
		base.PaintLabels(scale);
		RadarIndexAxis radarIndexAxis = base.UseSolidFill as RadarIndexAxis;
		bool facing = ChartRenderer2.IsRadarPlotAreaFacing(_plotArea);
		// Only z is kept; x, y and the alignments are replaced for each category mark.
		GetMetrics(out var x, out var y, out var z, out var alignX, out var alignY);
		float radius = _mapper3D.Radius;
		float offset = ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset) / radius;
		int i = 0;
		// The indexed loop supplies i for the per-label pick color.
		for (int count = _mapper3D.CategoryMarks.Count; i < count; i++)
		{
			double category = _mapper3D.CategoryMarks[i];
			double angle = _mapper3D.CategoryToAngle(category);
			float sin = (float)Math.Sin(angle);
			float cos = (float)Math.Cos(angle);
			x = _mapper3D.PolarToX(category, 1.0 + offset, true, false);
			y = _mapper3D.PolarToY(category, 1.0 + offset, true, false);
			string text = ChartHelpers.GetRadarIndexLabel(radarIndexAxis, category, _series);
			// In solid-fill mode each label's fill color comes from GetAxisLabelPickColor with the
			// label index, so every label gets its own color.
			if (((LabelTextRenderer)this).UseSolidFill)
			{
				((LabelTextRenderer)this).SolidFillColor = ((LabelTextRenderer)this).Renderer3D.GetAxisLabelPickColor(_plotArea, radarIndexAxis, 216172782113783808uL, i);
			}
			alignX = 0.5f + (facing ? (-1f) : 1f) * sin / 2f;
			alignY = 0.5f + cos / 2f;
			RectangleF bounds = MeasureText(x, y, z, text, alignX, alignY, -1);
			DrawLabel(bounds, text, _mapper3D.Bounds, -1);
		}
	}

	public override void PaintRotatedTitle(float scale)
	{
		base.PaintRotatedTitle(scale);
		RadarIndexAxis radarIndexAxis = base.UseSolidFill as RadarIndexAxis;
		bool facing = ChartRenderer2.IsRadarPlotAreaFacing(_plotArea);
		float radius = _mapper3D.Radius;
		float offset = ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset) / radius;
		// Category 0.5 with the label offset, at the facing-dependent depth, matching
		// MeasureTitleAt.
		float x = _mapper3D.PolarToX(0.5, 1.0 + offset, false, false);
		float y = _mapper3D.PolarToY(0.5, 1.0 + offset, false, false);
		float z = _mapper3D.DepthToDevice(facing ? 0.0 : 1.0, false);
		string title = radarIndexAxis.Title;
		RectangleF bounds = MeasureTextIfHandle(x, y, z, title, 0.5f, 0f);
		DrawTitleText(bounds, title, _mapper3D.Bounds);
	}
}
