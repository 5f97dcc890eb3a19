/*
 * Places, measures and draws the angle labels and title of a polar angle axis, in 2D through
 * PolarCoordinates and in 3D through PolarCoordinates3D. Each label sits on a ray at its angle
 * value, pushed past the rim by a radial factor scaled by FontScale and the ruler and label
 * offsets. Its alignment fractions come from the sine and cosine of that angle. The 2D members
 * (Paint, PaintOrHitTest, MeasureLabels, MeasureTitle, PaintTitle) read only _coordinates, and the
 * 3D members (GetMetrics, PaintLabels, MeasureLabelsAt, MeasureTitleAt, PaintRotatedTitle) read
 * only _coordinates3D, so the instance must be built with the matching constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Chart;

internal class PolarAngleAxisRenderer : AxisPainterBase
{
	/// <summary>
	/// Set only by the 2D constructors and read by the 2D members; it stays null when a
	/// PolarCoordinates3D constructor was used.
	/// </summary>
	private PolarCoordinates _coordinates;

	/// <summary>
	/// Set only by the 3D constructors and read by the 3D members; it stays null after a 2D
	/// constructor.
	/// </summary>
	private PolarCoordinates3D _coordinates3D;

	/// <summary>
	/// Passed to ChartRenderer2.IsPlotAreaFacing, which picks the 3D depth and mirrors horizontal
	/// alignment, and to the per-label pick-color lookup.
	/// </summary>
	private PolarPlotArea _plotArea;

	/// <summary>
	/// Runs the shared constructor first, then stores the 2D coordinates; CaptureAxisStyle is not
	/// called on this path.
	/// </summary>
	internal PolarAngleAxisRenderer(PolarAngleAxis axis, PolarCoordinates coordinates, ChartStyleResolver styleResolver, PolarPlotArea plotArea, bool dimmed)
		: this(axis, styleResolver, plotArea, dimmed)
	{
		_coordinates = coordinates;
	}

	internal PolarAngleAxisRenderer(PolarAngleAxis axis, PolarCoordinates3D coordinates, ChartStyleResolver styleResolver, PolarPlotArea plotArea, bool dimmed)
		: this(axis, styleResolver, plotArea, dimmed)
	{
		_coordinates3D = coordinates;
	}

	/// <summary>
	/// Shared base for the two constructors above; it stores only the plot area, so the caller must
	/// also set one of the coordinate fields.
	/// </summary>
	internal PolarAngleAxisRenderer(PolarAngleAxis axis, ChartStyleResolver styleResolver, PolarPlotArea plotArea, bool dimmed)
		: base(axis, styleResolver, dimmed)
	{
		_plotArea = plotArea;
	}

	/// <summary>
	/// Stand-alone 2D form: supplies a new ChartStyleResolver and a false dimmed flag, sets both
	/// fields, and only then calls CaptureAxisStyle.
	/// </summary>
	internal PolarAngleAxisRenderer(PolarAngleAxis axis, PolarPlotArea plotArea, PolarCoordinates coordinates)
		: base(axis, new ChartStyleResolver(), false)
	{
		_coordinates = coordinates;
		_plotArea = plotArea;
		CaptureAxisStyle();
	}

	internal PolarAngleAxisRenderer(PolarAngleAxis axis, PolarPlotArea plotArea, PolarCoordinates3D coordinates)
		: base(axis, new ChartStyleResolver(), false)
	{
		_coordinates3D = coordinates;
		_plotArea = plotArea;
		CaptureAxisStyle();
	}

	/// <summary>
	/// Runs the shared loop in Paint mode; the point (0, 0) is ignored in that mode and the
	/// returned array is discarded.
	/// </summary>
	public override void Paint(Graphics graphics, float scale)
	{
		RectangleF[] labelBounds;
		PaintOrHitTest(graphics, scale, 0f, 0f, PaintMode.Paint, out labelBounds);
	}

	/// <summary>
	/// In Paint mode each label is drawn and nothing is collected. In Erase mode the first label
	/// whose rectangle contains (x, y) ends the loop with true and null bounds. In any other mode
	/// every label rectangle is gathered and returned, with false.
	/// </summary>
	public bool PaintOrHitTest(Graphics graphics, float scale, float x, float y, PaintMode mode, out RectangleF[] labelBounds)
	{
		base.Paint(graphics, scale);
		PolarAngleAxis axis = base.UseSolidFill as PolarAngleAxis;
		float radius = _coordinates.Radius;
		float alignX = 0f;
		float alignY = 0f;
		bool paint = mode == PaintMode.Paint;
		bool hitTest = mode == PaintMode.Erase;
		List<RectangleF> list = new List<RectangleF>();
		foreach (double value in _coordinates.AngleLabelValues)
		{
			// Degrees to radians, e.g. 90 gives π/2, so sin is 1 and cos is 0.
			double angle = _coordinates.AngleToDegrees(value) * 2.0 * Math.PI / 360.0;
			float sin = (float)Math.Sin(angle);
			float cos = (float)Math.Cos(angle);
			// The radial factor is 1 plus the offset as a fraction of the radius; with FontScale
			// 1, offsets summing to 10 and Radius 100 it is 1.1. A zero Radius makes this division
			// infinite, or NaN when the offsets are also zero.
			float labelX = _coordinates.XToLocation(_coordinates.PointToX(value, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset) / radius, true, false));
			float labelY = _coordinates.YToLocation(_coordinates.PointToY(value, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset) / radius, true, false));
			// At 0 degrees cos is 1, giving alignX 0 and alignY 0.5; at 180 degrees alignX is 1;
			// at 90 degrees alignX is 0.5 and alignY is 1.
			alignX = 0.5f - cos / 2f;
			alignY = 0.5f + sin / 2f;
			string text = ChartHelpers.GetPolarAngleLabel(axis, value);
			RectangleF rectangleF = MeasureLabel(graphics, labelX, labelY, text, alignX, alignY, -1);
			if (paint)
			{
				DrawLabelText(graphics, rectangleF, text, scale, -1);
				// Skipping the list here means Paint mode always returns an empty array.
				continue;
			}
			list.Add(rectangleF);
			// Only Erase mode tests the point; other non-Paint modes just collect every rectangle.
			if (hitTest && rectangleF.Contains(x, y))
			{
				labelBounds = null;
				return true;
			}
		}
		labelBounds = list.ToArray();
		return false;
	}

	public override void GetMetrics(out float x, out float y, out float z, out float alignX, out float alignY)
	{
		double angle = 0.0;
		GetMetrics(out x, out y, out z, out alignX, out alignY, out angle);
	}

	/// <summary>
	/// Only z carries information: x, y, both alignments and angle come back as zero, and callers
	/// overwrite them per label.
	/// </summary>
	public override void GetMetrics(out float x, out float y, out float z, out float alignX, out float alignY, out double angle)
	{
		angle = 0.0;
		bool facing = ChartRenderer2.IsPlotAreaFacing(_plotArea);
		// Depth 0.0 when the plot area faces, otherwise 1.0, converted to pixels by the 3D
		// coordinates.
		z = _coordinates3D.ValueToHeightPixels(facing ? 0.0 : 1.0, false);
		x = (y = (alignX = (alignY = 0f)));
	}

	public override void PaintLabels(float scale)
	{
		base.PaintLabels(scale);
		PolarAngleAxis axis = base.UseSolidFill as PolarAngleAxis;
		bool facing = ChartRenderer2.IsPlotAreaFacing(_plotArea);
		float radius = _coordinates3D.Radius;
		// Only z from GetMetrics survives the loop; x, y and the alignments are replaced for each
		// label.
		GetMetrics(out var x, out var y, out var z, out var alignX, out var alignY);
		int i = 0;
		// An indexed loop rather than foreach, because i is passed to the pick-color lookup.
		for (int count = _coordinates3D.AngleLabelValues.Count; i < count; i++)
		{
			double value = _coordinates3D.AngleLabelValues[i];
			double angle = _coordinates3D.AngleToDegrees(value) * 2.0 * Math.PI / 360.0;
			float sin = (float)Math.Sin(angle);
			float cos = (float)Math.Cos(angle);
			// The 3D point is passed straight to MeasureText with z, with no XToLocation or
			// YToLocation step as in 2D.
			x = _coordinates3D.PointToX(value, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset) / radius, true, false);
			y = _coordinates3D.PointToY(value, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset) / radius, true, false);
			string text = ChartHelpers.GetPolarAngleLabel(axis, value);
			// When facing, this matches the 2D rule (cos 1 gives 0); otherwise it is mirrored (cos
			// 1 gives 1).
			alignX = 0.5f + (facing ? (-1f) : 1f) * cos / 2f;
			alignY = 0.5f + sin / 2f;
			// In solid-fill mode each label gets its own color from GetAxisLabelPickColor, keyed
			// by plot area, axis, a fixed constant and label index i.
			if (((LabelTextRenderer)this).UseSolidFill)
			{
				((LabelTextRenderer)this).SolidFillColor = ((LabelTextRenderer)this).Renderer3D.GetAxisLabelPickColor(_plotArea, axis, 216172782113783808uL, i);
			}
			RectangleF bounds = MeasureText(x, y, z, text, alignX, alignY, -1);
			DrawLabel(bounds, text, _coordinates3D.Bounds, -1);
		}
	}

	internal RectangleF MeasureTitle(Graphics graphics, float scale)
	{
		// Returns an empty rectangle when the axis is not a PolarAngleAxis, its title is hidden,
		// or the title is null or empty.
		if (!(base.UseSolidFill is PolarAngleAxis axis) || !axis.TitleVisible || string.IsNullOrEmpty(axis.Title))
		{
			return RectangleF.Empty;
		}
		// Assigns a default Arial 9 font only when no title font is set, so measuring has a font
		// to use.
		if (base.TitleFont == null)
		{
			base.TitleFont = new Font("Arial", 9f);
		}
		// Measuring at (0, 0) with no positioning means the result is useful only for its size.
		return MeasureTitle(graphics, 0f, 0f, axis.Title, 0.5f, 0f);
	}

	internal RectangleF MeasureTitleAt(float scale)
	{
		// Same guards as MeasureTitle, returning an empty rectangle.
		if (!(base.UseSolidFill is PolarAngleAxis polarAngleAxis) || !polarAngleAxis.TitleVisible || string.IsNullOrEmpty(polarAngleAxis.Title))
		{
			return RectangleF.Empty;
		}
		bool facing = ChartRenderer2.IsPlotAreaFacing(_plotArea);
		float radius = _coordinates3D.Radius;
		// The title sits at value 0.75, pushed out radially by the ruler and title offsets;
		// alignment (0.5, 0) is fixed and does not depend on the angle.
		float x = _coordinates3D.PointToX(0.75, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + TitleOffset) / radius, false, false);
		float y = _coordinates3D.PointToY(0.75, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + TitleOffset) / radius, false, false);
		float z = _coordinates3D.ValueToHeightPixels(facing ? 0.0 : 1.0, false);
		string title = polarAngleAxis.Title;
		return MeasureTextIfHandle(x, y, z, title, 0.5f, 0f);
	}

	internal RectangleF MeasureLabels(Graphics graphics, float scale)
	{
		// Empty when the axis is not a PolarAngleAxis or its labels are hidden; title visibility
		// is not checked here.
		if (!(base.UseSolidFill is PolarAngleAxis polarAngleAxis) || !polarAngleAxis.LabelVisible)
		{
			return RectangleF.Empty;
		}
		float radius = _coordinates.Radius;
		float alignX = 0f;
		float alignY = 0f;
		List<RectangleF> list = new List<RectangleF>();
		float maxWidth = 0f;
		float maxHeight = 0f;
		foreach (double value in _coordinates.AngleLabelValues)
		{
			double angle = _coordinates.AngleToDegrees(value) * 2.0 * Math.PI / 360.0;
			float sin = (float)Math.Sin(angle);
			float cos = (float)Math.Cos(angle);
			float labelX = _coordinates.XToLocation(_coordinates.PointToX(value, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset) / radius, true, false));
			float labelY = _coordinates.YToLocation(_coordinates.PointToY(value, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset) / radius, true, false));
			alignX = 0.5f - cos / 2f;
			alignY = 0.5f + sin / 2f;
			string text = ChartHelpers.GetPolarAngleLabel(polarAngleAxis, value);
			RectangleF rectangleF = MeasureLabel(graphics, labelX, labelY, text, alignX, alignY, -1);
			// Width and height are tracked independently, so they may come from different labels.
			maxWidth = Math.Max(rectangleF.Width, maxWidth);
			maxHeight = Math.Max(rectangleF.Height, maxHeight);
		}
		// Returns the size of the largest label at the origin, not a union of positions; with no
		// label values it is a zero-size rectangle.
		return new RectangleF(0f, 0f, maxWidth, maxHeight);
	}

	internal RectangleF MeasureLabelsAt(float scale)
	{
		if (!(base.UseSolidFill is PolarAngleAxis polarAngleAxis) || !polarAngleAxis.LabelVisible)
		{
			return RectangleF.Empty;
		}
		bool facing = ChartRenderer2.IsPlotAreaFacing(_plotArea);
		float radius = _coordinates3D.Radius;
		// Only z is kept from GetMetrics, as in PaintLabels.
		GetMetrics(out var x, out var y, out var z, out var alignX, out var alignY);
		float maxWidth = 0f;
		float maxHeight = 0f;
		int i = 0;
		for (int count = _coordinates3D.AngleLabelValues.Count; i < count; i++)
		{
			double value = _coordinates3D.AngleLabelValues[i];
			double angle = _coordinates3D.AngleToDegrees(value) * 2.0 * Math.PI / 360.0;
			float sin = (float)Math.Sin(angle);
			float cos = (float)Math.Cos(angle);
			x = _coordinates3D.PointToX(value, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset) / radius, true, false);
			y = _coordinates3D.PointToY(value, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + LabelOffset) / radius, true, false);
			string text = ChartHelpers.GetPolarAngleLabel(polarAngleAxis, value);
			// The same facing mirror as PaintLabels, so measurements match what is drawn.
			alignX = 0.5f + (facing ? (-1f) : 1f) * cos / 2f;
			alignY = 0.5f + sin / 2f;
			RectangleF bounds = MeasureText(x, y, z, text, alignX, alignY, -1);
			maxWidth = Math.Max(bounds.Width, maxWidth);
			maxHeight = Math.Max(bounds.Height, maxHeight);
		}
		return new RectangleF(0f, 0f, maxWidth, maxHeight);
	}

	public override void PaintTitle(Graphics graphics, float scale)
	{
		base.PaintTitle(graphics, scale);
		PolarAngleAxis polarAngleAxis = base.UseSolidFill as PolarAngleAxis;
		// Unlike the 3D title, the offset is not applied radially: the title is anchored at value
		// 0.75 on the unit radius.
		float titleX = _coordinates.XToLocation(_coordinates.PointToX(0.75, 1.0, false, false));
		// The scaled ruler-plus-title offset is subtracted from Y before YToLocation, which shifts
		// the title straight along Y.
		float titleY = _coordinates.YToLocation(_coordinates.PointToY(0.75, 1.0, false, false) - ((LabelTextRenderer)this).FontScale * (RulerOffset + TitleOffset));
		string title = polarAngleAxis.Title;
		RectangleF bounds = MeasureTitle(graphics, titleX, titleY, title, 0.5f, 0f);
		DrawTitle(graphics, bounds, title, scale);
	}

	public override void PaintRotatedTitle(float scale)
	{
		base.PaintRotatedTitle(scale);
		PolarAngleAxis polarAngleAxis = base.UseSolidFill as PolarAngleAxis;
		bool facing = ChartRenderer2.IsPlotAreaFacing(_plotArea);
		float radius = _coordinates3D.Radius;
		// Same placement as MeasureTitleAt, so the measured and drawn title bounds agree.
		float x = _coordinates3D.PointToX(0.75, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + TitleOffset) / radius, false, false);
		float y = _coordinates3D.PointToY(0.75, 1.0 + ((LabelTextRenderer)this).FontScale * (RulerOffset + TitleOffset) / radius, false, false);
		float z = _coordinates3D.ValueToHeightPixels(facing ? 0.0 : 1.0, false);
		string title = polarAngleAxis.Title;
		RectangleF bounds = MeasureTextIfHandle(x, y, z, title, 0.5f, 0f);
		// Drawing is clipped or positioned against the 3D coordinate bounds passed here.
		DrawTitleText(bounds, title, _coordinates3D.Bounds);
	}
}
