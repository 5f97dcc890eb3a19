/*
 * Lays out, measures and paints the tick labels and the title of a value axis. The work runs
 * through one of two sources. Methods that read _categorySource (PaintLabels, MeasureLabels,
 * PaintTitle) place text with _s and _t on a flat surface. Methods that read _numericSource
 * (GetLayoutDetailed, MeasureLabelExtent, DrawLabels, DrawTitle, MeasureTitleFar) use
 * AxisGeometry.GetWallLayout and add a depth for 3D walls. Each constructor sets only one source,
 * so a caller uses the methods matching the source it passed. Every label method gets a location
 * and sign from AxisGeometry and pushes the text outward from the axis by d_ times the sign times
 * an offset. It then builds one rectangle per value in _ad.
 */
using System;
using System.Drawing;
using FarPoint.Win.Chart;

internal class ValueAxisPainter : AxisPainterBase
{
	private YPlotArea _plotArea;

	private CategorySource _categorySource;

	private NumericSource _numericSource;

	/// <summary>
	/// Chains through the private constructor, which stores the plot area. Only the category source
	/// is set here.
	/// </summary>
	internal ValueAxisPainter(ValueAxis axis, CategorySource source, RenderContext context, YPlotArea plotArea, bool flag)
		: this(axis, context, plotArea, flag)
	{
		_categorySource = source;
	}

	internal ValueAxisPainter(ValueAxis axis, NumericSource source, RenderContext context, YPlotArea plotArea, bool flag)
		: this(axis, context, plotArea, flag)
	{
		_numericSource = source;
		_plotArea = plotArea;
	}

	/// <summary>
	/// Shared by the two constructors that take a caller's RenderContext and flag.
	/// </summary>
	private ValueAxisPainter(ValueAxis axis, RenderContext context, YPlotArea plotArea, bool flag)
		: base(axis, context, flag)
	{
		_plotArea = plotArea;
	}

	/// <summary>
	/// Builds its own RenderContext with the flag false, and calls _i once both fields are set.
	/// </summary>
	internal ValueAxisPainter(ValueAxis axis, YPlotArea plotArea, CategorySource source)
		: base(axis, new RenderContext(), false)
	{
		_plotArea = plotArea;
		_categorySource = source;
		_i();
	}

	internal ValueAxisPainter(ValueAxis axis, YPlotArea plotArea, NumericSource source)
		: base(axis, new RenderContext(), false)
	{
		_plotArea = plotArea;
		_numericSource = source;
		_i();
	}

	/// <summary>
	/// Returns the category source when present and otherwise the numeric source, which may also be
	/// null.
	/// </summary>
	private ValueSource Source
	{
		get
		{
			ValueSource result;
			if (_categorySource != null)
			{
				result = _categorySource;
				return result;
			}
			result = _numericSource;
			return result;
		}
	}

	/// <summary>
	/// Paints at hit point (0, 0). The measured bounds are not used.
	/// </summary>
	public override void Draw(Graphics graphics, float zoom)
	{
		RectangleF bounds;
		PaintLabels(graphics, zoom, 0f, 0f, PaintMode.Paint, out bounds);
	}

	/// <summary>
	/// In Paint mode each label is drawn. In any other mode the label rectangles are unioned into
	/// bounds. In mode b, the first label containing (x, y) ends the call with true and empty
	/// bounds. If no label is hit the result is false.
	/// </summary>
	public bool PaintLabels(Graphics graphics, float zoom, float x, float y, PaintMode mode, out RectangleF bounds)
	{
		base.Draw(graphics, zoom);
		ValueAxis valueAxis = _a as ValueAxis;
		AxisGeometry.GetValueAxisPlacement(valueAxis, _categorySource, out double location, out float direction);
		// The sign decides which edge text sits against. +1 gives alignNear 1 and alignFar 0, and
		// -1 gives the reverse.
		float alignNear = (direction == 1.0) ? 1f : 0f;
		float alignFar = (direction == 1.0) ? 0f : 1f;
		bounds = RectangleF.Empty;
		bool paint = mode == PaintMode.Paint;
		bool hitTest = mode == PaintMode.b;
		bounds = RectangleF.Empty;
		// The axis location goes through _k and is pushed out by d_ times the sign times (_f +
		// _e). The result is then passed through _e.
		float offset = _categorySource._e(_categorySource._k(location, false) + d_ * direction * ((float)_f + _e));
		bool labelNegativeRed = valueAxis.LabelNegativeRed;
		Fill savedFill = _d;
		foreach (double majorTickValue in _categorySource._ad)
		{
			float position = _categorySource._f(_categorySource.yt(majorTickValue));
			string text = LabelFormatter._bc(valueAxis, majorTickValue);
			// A negative value swaps the fill to AxisPainterBase._g for that one label. The saved
			// fill is put back at the end of each pass.
			if (labelNegativeRed && majorTickValue < 0.0)
			{
				_d = AxisPainterBase._g;
			}
			RectangleF rectangleF;
			// A vertical plot places labels at (offset, position), centred vertically. A
			// horizontal plot swaps the coordinates and centres the labels horizontally.
			if (_plotArea.Vertical)
			{
				rectangleF = _s(graphics, offset, position, text, alignFar, 0.5f, -1);
				if (paint)
				{
					_a(graphics, rectangleF, text, zoom, -1);
				}
			}
			else
			{
				rectangleF = _s(graphics, position, offset, text, 0.5f, alignNear, -1);
				if (paint)
				{
					_a(graphics, rectangleF, text, zoom, -1);
				}
			}
			if (!paint)
			{
				if (bounds.IsEmpty)
				{
					bounds = rectangleF;
				}
				else
				{
					bounds = RectangleF.Union(bounds, rectangleF);
				}
				// The fill is restored before returning early, in case a label turned it red.
				if (hitTest && rectangleF.Contains(x, y))
				{
					bounds = RectangleF.Empty;
					_d = savedFill;
					return true;
				}
			}
			_d = savedFill;
		}
		return false;
	}

	/// <summary>
	/// Measures the title at (0, 0) for size only. The sign is fixed at 0, so alignNear is 0 and
	/// alignFar is 1. A 9-point Arial font is created if _y is still null.
	/// </summary>
	internal RectangleF MeasureTitle(Graphics graphics)
	{
		ValueAxis valueAxis = _a as ValueAxis;
		if (valueAxis == null || !valueAxis.TitleVisible || string.IsNullOrEmpty(valueAxis.Title))
		{
			return RectangleF.Empty;
		}
		float direction = 0f;
		float alignFar = (direction < 0f) ? 0f : 1f;
		float alignNear = (direction < 0f) ? 1f : 0f;
		string title = valueAxis.Title;
		if (_y == null)
		{
			_y = new Font("Arial", 9f);
		}
		if (_plotArea.Vertical)
		{
			return _t(graphics, 0f, 0f, title, alignNear, 0.5f);
		}
		return _t(graphics, 0f, 0f, title, 0.5f, alignFar);
	}

	/// <summary>
	/// Uses the same geometry as DrawTitle and returns the title rectangle without drawing it.
	/// </summary>
	internal RectangleF MeasureTitleFar(Graphics graphics)
	{
		ValueAxis valueAxis = _a as ValueAxis;
		if (valueAxis == null || !valueAxis.TitleVisible || string.IsNullOrEmpty(valueAxis.Title))
		{
			return RectangleF.Empty;
		}
		bool flipped = PlotAreaFlags._fc(_plotArea);
		bool mirrored = PlotAreaFlags._ff(_plotArea);
		bool notFar = valueAxis.Location != AxisLocation.Far;
		AxisGeometry.GetWallLayout(_plotArea, _numericSource, valueAxis, out double location, out float direction, out float wallOffset, out double depthLocation, out float depthOffset);
		// Starts at 1 for sign -1 and 0 for +1, and is inverted unless the _ff flag is set. With
		// -1 and the flag unset, the alignment is 0.
		float align = (direction < 0f) ? 1f : 0f;
		if (!mirrored)
		{
			align = 1f - align;
		}
		// Adds wall thickness from GetWallLayout and pushes outward by RulerOffset plus
		// TitleOffset in the sign's direction.
		float offset = _numericSource._k(location) + wallOffset + d_ * direction * (valueAxis.RulerOffset + valueAxis.TitleOffset);
		float position = _numericSource.yt(0.5);
		float depth = _numericSource.rt(depthLocation) + depthOffset;
		string title = valueAxis.Title;
		if (_plotArea.Vertical)
		{
			return @is(offset, position, depth, title, align, 0.5f);
		}
		return @is(position, offset, depth, title, 0.5f, align);
	}

	/// <summary>
	/// Measures the same rectangles PaintLabels would build and returns their union. The axis
	/// location is passed out for the caller.
	/// </summary>
	internal RectangleF MeasureLabels(Graphics graphics, PaintMode mode, out double location)
	{
		ValueAxis valueAxis = _a as ValueAxis;
		location = 0.0;
		if (valueAxis == null || !valueAxis.LabelVisible)
		{
			return RectangleF.Empty;
		}
		AxisGeometry.GetValueAxisPlacement(valueAxis, _categorySource, out double axisLocation, out float direction);
		location = axisLocation;
		float alignNear = (direction == 1.0) ? 1f : 0f;
		float alignFar = (direction == 1.0) ? 0f : 1f;
		bool paint = mode == PaintMode.Paint;
		bool hitTest = mode == PaintMode.b;
		float offset = _categorySource._e(_categorySource._k(axisLocation, false) + d_ * direction * ((float)_f + _e));
		RectangleF bounds = RectangleF.Empty;
		foreach (double majorTickValue in _categorySource._ad)
		{
			float position = _categorySource._f(_categorySource.yt(majorTickValue));
			string text = LabelFormatter._bc(valueAxis, majorTickValue);
			RectangleF rectangleF = (!_plotArea.Vertical) ? _s(graphics, position, offset, text, 0.5f, alignNear, -1) : _s(graphics, offset, position, text, alignFar, 0.5f, -1);
			if (bounds.IsEmpty)
			{
				bounds = rectangleF;
			}
			else
			{
				bounds = RectangleF.Union(bounds, rectangleF);
			}
		}
		return bounds;
	}

	/// <summary>
	/// Measures the 3D labels with the layout from GetLayoutDetailed, replacing the position along
	/// the axis for each value. It returns the union of the rectangles, or empty when labels are
	/// hidden.
	/// </summary>
	internal RectangleF MeasureLabelExtent(Graphics graphics, out double location)
	{
		location = 0.0;
		ValueAxis valueAxis = _a as ValueAxis;
		if (valueAxis == null || !valueAxis.LabelVisible)
		{
			return RectangleF.Empty;
		}
		GetLayoutDetailed(out float offset, out float position, out float depth, out float alignX, out float alignY, out location);
		RectangleF bounds = RectangleF.Empty;
		int i = 0;
		for (int count = _numericSource._ad.Count; i < count; i++)
		{
			double majorTickValue = _numericSource._ad[i];
			position = _numericSource.yt(majorTickValue);
			string text = LabelFormatter._bc(valueAxis, majorTickValue);
			RectangleF rectangleF = (!_plotArea.Vertical) ? qo(position, offset, depth, text, alignX, alignY, -1) : qo(offset, position, depth, text, alignX, alignY, -1);
			if (bounds.IsEmpty)
			{
				bounds = rectangleF;
			}
			else
			{
				bounds = RectangleF.Union(bounds, rectangleF);
			}
		}
		return bounds;
	}

	/// <summary>
	/// Uses the same outward push as the labels, but with base._x in place of _e.
	/// </summary>
	public override void PaintTitle(Graphics graphics, float zoom)
	{
		base.PaintTitle(graphics, zoom);
		ValueAxis valueAxis = _a as ValueAxis;
		AxisGeometry.GetValueAxisPlacement(valueAxis, _categorySource, out double location, out float direction);
		float offset = _categorySource._e(_categorySource._k(location, false) + d_ * direction * ((float)_f + base._x));
		float position = _categorySource._f(_categorySource.yt(0.5));
		float alignFar = (direction < 0f) ? 0f : 1f;
		float alignNear = (direction < 0f) ? 1f : 0f;
		string title = valueAxis.Title;
		if (_plotArea.Vertical)
		{
			RectangleF rectangleF = _t(graphics, offset, position, title, alignNear, 0.5f);
			_o(graphics, rectangleF, title, zoom);
		}
		else
		{
			RectangleF rectangleF2 = _t(graphics, position, offset, title, 0.5f, alignFar);
			_o(graphics, rectangleF2, title, zoom);
		}
	}

	public override void GetLayout(out float offset, out float position, out float depth, out float alignX, out float alignY)
	{
		GetLayoutDetailed(out offset, out position, out depth, out alignX, out alignY, out double _);
	}

	/// <summary>
	/// alignX first receives the sign from GetWallLayout and is used as that sign in the offset. It
	/// is only overwritten with the text alignment afterwards, so the offset line must stay before
	/// the reassignment.
	/// </summary>
	public override void GetLayoutDetailed(out float offset, out float position, out float depth, out float alignX, out float alignY, out double location)
	{
		location = 0.0;
		ValueAxis valueAxis = _a as ValueAxis;
		AxisGeometry.GetWallLayout(_plotArea, _numericSource, valueAxis, out double axisLocation, out alignX, out float wallOffset, out double depthLocation, out float depthOffset);
		location = axisLocation;
		offset = _numericSource._k(axisLocation) + wallOffset + d_ * alignX * (valueAxis.RulerOffset + valueAxis.LabelOffset);
		depth = _numericSource.rt(depthLocation) + depthOffset;
		position = 0f;
		bool flipped = PlotAreaFlags._fc(_plotArea);
		bool mirrored = PlotAreaFlags._ff(_plotArea);
		// A vertical plot chooses from the sign and _fc XOR _ff, and a horizontal plot from the
		// sign alone. Everything is inverted when _fc is unset. For example, vertical, sign -1,
		// _fc set and _ff unset gives 0, which is left unchanged.
		float align = _plotArea.Vertical ? ((alignX < 0f) ? ((PlotAreaFlags._fc(_plotArea) ^ mirrored) ? 0f : 1f) : ((flipped ^ mirrored) ? 1f : 0f)) : ((alignX < 0f) ? 0f : 1f);
		if (!flipped)
		{
			align = 1f - align;
		}
		if (_plotArea.Vertical)
		{
			alignX = align;
			alignY = 0.5f;
		}
		else
		{
			alignX = 0.5f;
			alignY = align;
		}
	}

	/// <summary>
	/// Draws each value in _ad using the layout from GetLayout, with the same temporary red fill
	/// for negatives as PaintLabels.
	/// </summary>
	public override void DrawLabels(float zoom)
	{
		base.DrawLabels(zoom);
		ValueAxis valueAxis = _a as ValueAxis;
		GetLayout(out float offset, out float _, out float depth, out float alignX, out float alignY);
		bool labelNegativeRed = valueAxis.LabelNegativeRed;
		Fill savedFill = _d;
		int i = 0;
		for (int count = _numericSource._ad.Count; i < count; i++)
		{
			double majorTickValue = _numericSource._ad[i];
			string text = LabelFormatter._bc(valueAxis, majorTickValue);
			if (labelNegativeRed && majorTickValue < 0.0)
			{
				_d = AxisPainterBase._g;
			}
			// When the _f flag is set, the label index i is passed to _h._kd and the result is
			// stored in _g before drawing.
			if (((SeriesState)this)._f)
			{
				((SeriesState)this)._g = _h._kd(_plotArea, valueAxis, 288230376151711744uL, i);
			}
			if (_plotArea.Vertical)
			{
				RectangleF rectangleF = qo(offset, _numericSource.yt(majorTickValue), depth, text, alignX, alignY, -1);
				_p(rectangleF, text, _numericSource._n, -1);
			}
			else
			{
				RectangleF rectangleF2 = qo(_numericSource.yt(majorTickValue), offset, depth, text, alignX, alignY, -1);
				_p(rectangleF2, text, _numericSource._n, -1);
			}
			_d = savedFill;
		}
	}

	/// <summary>
	/// Computes the same geometry as MeasureTitleFar, then draws the title with _b.
	/// </summary>
	public override void DrawTitle(float zoom)
	{
		base.DrawTitle(zoom);
		ValueAxis valueAxis = _a as ValueAxis;
		bool flipped = PlotAreaFlags._fc(_plotArea);
		bool mirrored = PlotAreaFlags._ff(_plotArea);
		bool notFar = valueAxis.Location != AxisLocation.Far;
		AxisGeometry.GetWallLayout(_plotArea, _numericSource, valueAxis, out double location, out float direction, out float wallOffset, out double depthLocation, out float depthOffset);
		float align = (direction < 0f) ? 1f : 0f;
		if (!mirrored)
		{
			align = 1f - align;
		}
		float offset = _numericSource._k(location) + wallOffset + d_ * direction * (valueAxis.RulerOffset + valueAxis.TitleOffset);
		float position = _numericSource.yt(0.5);
		float depth = _numericSource.rt(depthLocation) + depthOffset;
		string title = valueAxis.Title;
		if (_plotArea.Vertical)
		{
			RectangleF rectangleF = @is(offset, position, depth, title, align, 0.5f);
			_b(rectangleF, title, _numericSource._n);
		}
		else
		{
			RectangleF rectangleF2 = @is(position, offset, depth, title, 0.5f, align);
			_b(rectangleF2, title, _numericSource._n);
		}
	}
}
