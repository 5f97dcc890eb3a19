/*
 * Draws and hit-tests XYZ plot areas on a GDI+ surface. Scales are computed per X axis and per Y
 * axis from the series bound to each axis. BuildCells combines them into a grid of Plot2DTransform
 * cells, one for each X/Y axis pair. PaintPlot draws in this order: back wall, rulers, series
 * shapes, all series labels, then axis labels. GetHitTest rebuilds the same cells and layouts,
 * tests series from last to first, and then tests the axes. No layout is cached: every paint and
 * hit test recomputes scales and geometry from the current model, styleProvider, AntiAlias,
 * lineScale and TitleBounds.
 */
namespace FarPoint.Win.Chart
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	/// <remarks>
	/// The renderer handles the drawing of charts onto graphics objects.
	/// </remarks>
	public partial class Chart2DRenderer : ChartRenderer
	{
		#region HitTest

        /// <summary>
        /// Returns the first element under (x, y). Series are tested before axes, so a marker or
        /// line drawn over an axis wins. Only point and line series are tested; a series of any
        /// other type never yields a hit. The result is null if nothing is found, or if any of the
        /// X, Y or Z axis collections is empty.
        /// </summary>
        private HitTest GetHitTest(Graphics g, RectangleF rect, ChartModel model, XYZPlotArea plotArea, float x, float y)
        {
            HitTest hitTest = null;
            // The Z axes are only checked for being non-empty. At least one X and one Y axis are
            // required because cells[0, 0] is read below.
            if (plotArea.XAxes.Count > 0 && plotArea.YAxes.Count > 0 && plotArea.ZAxes.Count > 0)
            {
                // The cells are rebuilt for every hit test, so hit geometry follows the current
                // data and size exactly as the last paint would have placed it.
                Plot2DTransform[,] cells = this.BuildCells(g, rect, model, plotArea);
                // The loop counts down from the last series because later series are painted over
                // earlier ones. The loop condition stops as soon as a hit has been found.
                for (int i = plotArea.Series.Count - 1; hitTest == null && i >= 0; i--)
                {
                    XYZSeries xyzSeries = (XYZSeries)plotArea.Series[i];
                    if (GetSeriesVisible(xyzSeries))
                    {
                        for (int xIndex = 0; xIndex < plotArea.XAxes.Count; xIndex++)
                        {
                            // A series is placed in the cell of the first X axis and the first Y
                            // axis whose AxisId matches its own ids.
                            if (xyzSeries.XAxisId == plotArea.XAxes[xIndex].AxisId)
                            {
                                for (int yIndex = 0; yIndex < plotArea.YAxes.Count; yIndex++)
                                {
                                    if (xyzSeries.YAxisId == plotArea.YAxes[yIndex].AxisId)
                                    {
                                        if (xyzSeries is XYZPointSeries)
                                        {
                                            hitTest = this.HitTestPoints(g, cells[xIndex, yIndex], plotArea, (XYZPointSeries)xyzSeries, i, x, y);
                                        }
                                        else if (xyzSeries is XYZLineSeries)
                                        {
                                            hitTest = this.HitTestLines(g, cells[xIndex, yIndex], plotArea, (XYZLineSeries)xyzSeries, i, x, y);
                                        }
                                        // Stops at the first matching Y axis, so duplicate ids on
                                        // later Y axes are never used.
                                        break;
                                    }
                                }
                                // Leaves the X loop after the first matching X axis even when no Y
                                // axis matched. Such a series is then not tested at all.
                                break;
                            }
                        }
                    }
                }
                // Axes are only tested when no series point or segment was hit.
                if (hitTest == null)
                {
                    // Every X axis is tested against the first cell rather than its own column.
                    // The first axis that reports a hit wins.
                    Plot2DTransform firstCell = cells[0, 0];
                    foreach (ValueAxis xAxis in plotArea.XAxes)
                    {
                        hitTest = HitTestXYValueAxis(g, firstCell, plotArea, xAxis, x, y);
                        if (hitTest != null)
                        {
                            break;
                        }
                    }
                    // Y axes are checked only after all X axes have missed, again against the
                    // first cell.
                    if (hitTest == null)
                    {
                        foreach (ValueAxis yAxis in plotArea.YAxes)
                        {
                            hitTest = HitTestValueAxis(g, cells[0, 0], plotArea, yAxis, x, y);
                            if (hitTest != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return hitTest;
        }
        #endregion

		#region Paint

        /// <summary>
        /// Paints the whole plot in layers, each later layer drawn over the earlier ones. Nothing
        /// is drawn unless there is at least one X, one Y and one Z axis.
        /// </summary>
        private void PaintPlot(Graphics g, RectangleF rect, ChartModel model, XYZPlotArea plotArea)
        {
            if (plotArea.XAxes.Count > 0 && plotArea.YAxes.Count > 0 && plotArea.ZAxes.Count > 0)
            {
                // BuildCells must run first. Every later step reads scales and pixel geometry from
                // these cells.
                Plot2DTransform[,] cells = this.BuildCells(g, rect, model, plotArea);
                // The back wall goes down first so that stripes, grids and series all appear on
                // top of it.
                this.PaintBackWall(g, cells, plotArea);
                // Each X axis uses the cell in its own column paired with the first Y axis; this
                // is enough for positions along X.
                for (int i = 0; i < plotArea.XAxes.Count; i++)
                {
                    this.PaintXRuler(g, cells[i, 0], plotArea, plotArea.XAxes[i]);
                }
                // Each Y axis uses the cell in its own row paired with the first X axis.
                for (int j = 0; j < plotArea.YAxes.Count; j++)
                {
                    this.PaintYRuler(g, cells[0, j], plotArea, plotArea.YAxes[j]);
                }
                // First pass: series shapes, in series order, so later series cover earlier ones.
                // Axis matching follows the same first-match rules as GetHitTest.
                for (int k = 0; k < plotArea.Series.Count; k++)
                {
                    XYZSeries xyzSeries = (XYZSeries)plotArea.Series[k];
                    if (GetSeriesVisible(xyzSeries))
                    {
                        for (int xIndex = 0; xIndex < plotArea.XAxes.Count; xIndex++)
                        {
                            if (xyzSeries.XAxisId == plotArea.XAxes[xIndex].AxisId)
                            {
                                for (int yIndex = 0; yIndex < plotArea.YAxes.Count; yIndex++)
                                {
                                    if (xyzSeries.YAxisId == plotArea.YAxes[yIndex].AxisId)
                                    {
                                        if (xyzSeries is XYZPointSeries)
                                        {
                                            this.PaintPoints(g, cells[xIndex, yIndex], plotArea, (XYZPointSeries)xyzSeries, k);
                                        }
                                        else if (xyzSeries is XYZLineSeries)
                                        {
                                            PaintLineSeries(g, cells[xIndex, yIndex], plotArea, (XYZLineSeries)xyzSeries, k);
                                        }
                                        break;
                                    }
                                }
                                // Exits after the first X axis with a matching id, whether or not
                                // a Y axis matched.
                                break;
                            }
                        }
                    }
                }
                // Second pass: labels are drawn only after every series shape. Because of this, a
                // label is never hidden under a series painted later.
                for (int n = 0; n < plotArea.Series.Count; n++)
                {
                    XYZSeries labelSeries = (XYZSeries)plotArea.Series[n];
                    if (GetSeriesVisible(labelSeries))
                    {
                        for (int xIndex = 0; xIndex < plotArea.XAxes.Count; xIndex++)
                        {
                            if (labelSeries.XAxisId == plotArea.XAxes[xIndex].AxisId)
                            {
                                for (int yIndex = 0; yIndex < plotArea.YAxes.Count; yIndex++)
                                {
                                    if (labelSeries.YAxisId == plotArea.YAxes[yIndex].AxisId)
                                    {
                                        if (labelSeries is XYZPointSeries)
                                        {
                                            this.PaintPointLabels(g, cells[xIndex, yIndex], plotArea, (XYZPointSeries)labelSeries, n);
                                        }
                                        else if (labelSeries is XYZLineSeries)
                                        {
                                            PaintLineLabels(g, cells[xIndex, yIndex], plotArea, (XYZLineSeries)labelSeries, n);
                                        }
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
                // Axis labels and titles are painted last so they stay above series labels and
                // shapes.
                for (int p = 0; p < plotArea.XAxes.Count; p++)
                {
                    this.PaintXLabels(g, cells[p, 0], plotArea, plotArea.XAxes[p]);
                }
                for (int q = 0; q < plotArea.YAxes.Count; q++)
                {
                    this.PaintYLabels(g, cells[0, q], plotArea, plotArea.YAxes[q]);
                }
            }
        }

        /// <summary>
        /// Computes the range, ticks and label values for one X axis. Each automatic bound starts
        /// at an extreme: the minimum at double.MaxValue and the maximum at its negative. The first
        /// finite value then replaces it. If no bound series gives a finite value, the minimum is
        /// still above the maximum when it reaches the ChartHelpers adjustments. Manual bounds and
        /// units are taken from the axis unchanged as the starting values.
        /// </summary>
        private AxisScale2 ComputeXScale(XYZPlotArea plotArea, ValueAxis axis)
        {
            AxisScale2 result = new AxisScale2();
            bool autoMinimum = axis.AutoMinimum;
            bool autoMaximum = axis.AutoMaximum;
            bool autoMajorUnit = axis.AutoMajorUnit;
            bool autoMinorUnit = axis.AutoMinorUnit;
            bool autoLabelUnit = axis.AutoLabelUnit;
            // 1.7976931348623157E+308 is double.MaxValue, so any finite data value is smaller.
            double minimum = autoMinimum ? 1.7976931348623157E+308 : axis.Minimum;
            double maximum = autoMaximum ? -1.7976931348623157E+308 : axis.Maximum;
            // Automatic units start at 1.0 as placeholders; they are replaced by computed units
            // further down.
            double majorUnit = autoMajorUnit ? 1.0 : axis.MajorUnit;
            double minorUnit = autoMinorUnit ? 1.0 : axis.MinorUnit;
            double labelUnit = autoLabelUnit ? 1.0 : axis.LabelUnit;
            bool logarithmic = axis.Logarithmic;
            double logarithmicBase = axis.LogarithmicBase;
            // Records whether a surface series is bound to this axis. Only the final maximum snap
            // reads it.
            bool hasSurface = false;
            foreach (XYZSeries xyzSeries in plotArea.Series)
            {
                // Only series bound to this axis by XAxisId are scanned, and only when at least
                // one bound is automatic. With both bounds fixed, the data is ignored entirely.
                if (xyzSeries.XAxisId == axis.AxisId && (autoMinimum || autoMaximum))
                {
                    if (xyzSeries is XYZPointSeries)
                    {
                        XYZPointSeries pointSeries = (XYZPointSeries)xyzSeries;
                        for (int i = 0; i < pointSeries.Count; i++)
                        {
                            double value = pointSeries.XValues[i];
                            // Non-finite X values are skipped, so gaps in the data do not stretch
                            // the axis.
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum)
                                {
                                    minimum = System.Math.Min(minimum, value);
                                }
                                if (autoMaximum)
                                {
                                    maximum = System.Math.Max(maximum, value);
                                }
                            }
                        }
                    }
                    else if (xyzSeries is XYZLineSeries)
                    {
                        XYZLineSeries lineSeries = (XYZLineSeries)xyzSeries;
                        bool smoothed = lineSeries.SmoothedLine;
                        // A smoothed line can curve past its data points. The spline built from
                        // the X values is therefore sampled too, so the range covers the drawn
                        // curve and not just the stored points.
                        ChartHelpers.SplineSegment[] splines = smoothed ? ChartHelpers.BuildSplineSegments(lineSeries.XValues) : null;
                        for (int j = 0; j < lineSeries.Count; j++)
                        {
                            double value = lineSeries.XValues[j];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum)
                                {
                                    minimum = System.Math.Min(minimum, value);
                                }
                                if (autoMaximum)
                                {
                                    maximum = System.Math.Max(maximum, value);
                                }
                                if (smoothed)
                                {
                                    // Segment j - 1 runs from point j - 1 to point j. It is
                                    // sampled only once point j is reached and finite. Null
                                    // segments are skipped.
                                    if (j > 0 && splines[j - 1] != null)
                                    {
                                        // Takes seven interior samples at parameters j - 1 + 1/8
                                        // through j - 1 + 7/8. For example, j = 3 gives 2.125,
                                        // 2.25, … 2.875. The endpoints are already covered by the
                                        // data values themselves. These match the seven
                                        // sub-segments that BuildLineLayout draws.
                                        for (int k = 0; k < 7; k++)
                                        {
                                            // (k + 1) / 8f is computed in float and then widened;
                                            // eighths are exact in float, so no rounding is added.
                                            double splineValue = splines[j - 1].Evaluate(j - 1 + (double)((k + 1) / 8f));
                                            if (ChartHelpers.IsFiniteValue(splineValue))
                                            {
                                                if (autoMinimum)
                                                {
                                                    minimum = System.Math.Min(minimum, splineValue);
                                                }
                                                if (autoMaximum)
                                                {
                                                    maximum = System.Math.Max(maximum, splineValue);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (xyzSeries is XYZSurfaceSeries)
                    {
                        // For a surface series the X axis spans column indices, not stored values.
                        // The minimum is pulled down to 0, and the maximum is raised to the last
                        // column index of each row. For example, rows of 5 and 7 values give a
                        // maximum of 6.
                        hasSurface = true;
                        XYZSurfaceSeries surfaceSeries = (XYZSurfaceSeries)xyzSeries;
                        if (autoMinimum)
                        {
                            minimum = System.Math.Min(minimum, 0.0);
                        }
                        if (autoMaximum)
                        {
                            for (int row = 0; row < surfaceSeries.Values.Count; row++)
                            {
                                maximum = System.Math.Max(maximum, surfaceSeries.Values[row].Count - 1);
                            }
                        }
                    }
                }
            }
            // The order of the steps matters from here on. Bounds are first adjusted as a pair,
            // the manual or placeholder units are then clamped, and the automatic bounds are
            // refined. The units are computed from those bounds, and the bounds are finally
            // snapped to the major unit.
            minimum = ChartHelpers.AdjustAxisMinimum(minimum, maximum, logarithmic, logarithmicBase, autoMinimum, autoMaximum);
            maximum = ChartHelpers.AdjustAxisMaximum(minimum, maximum, logarithmic, logarithmicBase);
            majorUnit = ChartHelpers.ClampToMinimum(majorUnit, logarithmic, logarithmicBase);
            minorUnit = ChartHelpers.ClampToMinimumForBar(minorUnit, logarithmic, logarithmicBase);
            labelUnit = ChartHelpers.ClampToMinimumForLine(labelUnit, logarithmic, logarithmicBase);
            // Only automatic bounds are refined; a bound the user set manually passes through
            // unchanged.
            if (autoMinimum)
            {
                minimum = ChartHelpers.AdjustLowerBound(minimum, maximum, logarithmic, logarithmicBase);
            }
            if (autoMaximum)
            {
                maximum = ChartHelpers.AdjustUpperBound(minimum, maximum, logarithmic, logarithmicBase);
            }
            // The major unit is computed from the refined bounds. When the minor unit is manual,
            // its value is passed in as well.
            if (autoMajorUnit)
            {
                majorUnit = ChartHelpers.ComputeMajorUnit(minimum, maximum, autoMinorUnit, minorUnit, logarithmic, logarithmicBase);
            }
            // ComputeMinorUnit depends on majorUnit, so the major unit must already be final here.
            if (autoMinorUnit)
            {
                minorUnit = ChartHelpers.ComputeMinorUnit(minimum, maximum, majorUnit, logarithmic);
            }
            // The automatic label interval is derived from the bounds and the major unit.
            if (autoLabelUnit)
            {
                labelUnit = ChartHelpers.GetFixedUnit(minimum, maximum, majorUnit);
            }
            // The automatic minimum is snapped using the final major unit. Snapping earlier would
            // use the 1.0 placeholder.
            if (autoMinimum)
            {
                minimum = ChartHelpers.FloorToInterval(minimum, maximum, majorUnit, logarithmic, logarithmicBase);
            }
            if (autoMaximum)
            {
                // This differs from ComputeYScale: the X maximum uses CeilToIntervalWithOffset and
                // passes hasSurface, so surface data can change how the upper bound snaps.
                maximum = ChartHelpers.CeilToIntervalWithOffset(minimum, maximum, majorUnit, logarithmic, logarithmicBase, hasSurface);
            }
            result.Minimum = minimum;
            result.Maximum = maximum;
            // Inverted is copied from axis.Reverse. The bounds themselves are not swapped.
            result.Inverted = axis.Reverse;
            result.Logarithmic = logarithmic;
            result.LogBase = logarithmicBase;
            // Major, minor and label value lists are all generated from the final bounds, each
            // with its own unit.
            result.MajorValues = ChartHelpers.GetLogTickValues(minimum, maximum, majorUnit, logarithmic, logarithmicBase);
            result.MinorValues = ChartHelpers.GetLogSubTickValues(minimum, maximum, minorUnit, logarithmic, logarithmicBase);
            result.CustomValues = ChartHelpers.GetLogTickValuesRounded(minimum, maximum, labelUnit, logarithmic, logarithmicBase);
            return result;
        }

        /// <summary>
        /// Computes the range, ticks and label values for one Y axis. It follows the same pipeline
        /// as ComputeXScale, with two differences. Surface series contribute every finite cell
        /// value instead of column indices. The automatic maximum is snapped with CeilToInterval,
        /// with no surface offset.
        /// </summary>
        private AxisScale2 ComputeYScale(XYZPlotArea plotArea, ValueAxis axis)
        {
            AxisScale2 result = new AxisScale2();
            bool autoMinimum = axis.AutoMinimum;
            bool autoMaximum = axis.AutoMaximum;
            bool autoMajorUnit = axis.AutoMajorUnit;
            bool autoMinorUnit = axis.AutoMinorUnit;
            bool autoLabelUnit = axis.AutoLabelUnit;
            double minimum = autoMinimum ? 1.7976931348623157E+308 : axis.Minimum;
            double maximum = autoMaximum ? -1.7976931348623157E+308 : axis.Maximum;
            double majorUnit = autoMajorUnit ? 1.0 : axis.MajorUnit;
            double minorUnit = autoMinorUnit ? 1.0 : axis.MinorUnit;
            double labelUnit = autoLabelUnit ? 1.0 : axis.LabelUnit;
            bool logarithmic = axis.Logarithmic;
            double logarithmicBase = axis.LogarithmicBase;
            foreach (XYZSeries xyzSeries in plotArea.Series)
            {
                // Only series whose YAxisId matches this axis are scanned, and only when a bound
                // is automatic.
                if (xyzSeries.YAxisId == axis.AxisId && (autoMinimum || autoMaximum))
                {
                    if (xyzSeries is XYZPointSeries)
                    {
                        XYZPointSeries pointSeries = (XYZPointSeries)xyzSeries;
                        for (int i = 0; i < pointSeries.Count; i++)
                        {
                            double value = pointSeries.YValues[i];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum)
                                {
                                    minimum = System.Math.Min(minimum, value);
                                }
                                if (autoMaximum)
                                {
                                    maximum = System.Math.Max(maximum, value);
                                }
                            }
                        }
                    }
                    else if (xyzSeries is XYZLineSeries)
                    {
                        XYZLineSeries lineSeries = (XYZLineSeries)xyzSeries;
                        bool smoothed = lineSeries.SmoothedLine;
                        // The spline is built from the Y values. It is sampled at the same seven
                        // interior parameters used for X, so the range follows the drawn curve.
                        ChartHelpers.SplineSegment[] splines = smoothed ? ChartHelpers.BuildSplineSegments(lineSeries.YValues) : null;
                        for (int j = 0; j < lineSeries.Count; j++)
                        {
                            double value = lineSeries.YValues[j];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum)
                                {
                                    minimum = System.Math.Min(minimum, value);
                                }
                                if (autoMaximum)
                                {
                                    maximum = System.Math.Max(maximum, value);
                                }
                                if (smoothed)
                                {
                                    if (j > 0 && splines[j - 1] != null)
                                    {
                                        for (int k = 0; k < 7; k++)
                                        {
                                            double splineValue = splines[j - 1].Evaluate(j - 1 + (double)((k + 1) / 8f));
                                            if (ChartHelpers.IsFiniteValue(splineValue))
                                            {
                                                if (autoMinimum)
                                                {
                                                    minimum = System.Math.Min(minimum, splineValue);
                                                }
                                                if (autoMaximum)
                                                {
                                                    maximum = System.Math.Max(maximum, splineValue);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (xyzSeries is XYZSurfaceSeries)
                    {
                        // Every finite entry of every row affects the Y range. Rows may have
                        // different lengths, since each row's own Count is used.
                        XYZSurfaceSeries surfaceSeries = (XYZSurfaceSeries)xyzSeries;
                        for (int row = 0; row < surfaceSeries.Values.Count; row++)
                        {
                            for (int column = 0; column < surfaceSeries.Values[row].Count; column++)
                            {
                                double data = surfaceSeries.Values[row][column];
                                if (ChartHelpers.IsFiniteValue(data))
                                {
                                    if (autoMinimum)
                                    {
                                        minimum = System.Math.Min(minimum, data);
                                    }
                                    if (autoMaximum)
                                    {
                                        maximum = System.Math.Max(maximum, data);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Same adjustment order as ComputeXScale: adjust the pair, clamp the units, refine the
            // automatic bounds, compute the units, then snap.
            minimum = ChartHelpers.AdjustAxisMinimum(minimum, maximum, logarithmic, logarithmicBase, autoMinimum, autoMaximum);
            maximum = ChartHelpers.AdjustAxisMaximum(minimum, maximum, logarithmic, logarithmicBase);
            majorUnit = ChartHelpers.ClampToMinimum(majorUnit, logarithmic, logarithmicBase);
            minorUnit = ChartHelpers.ClampToMinimumForBar(minorUnit, logarithmic, logarithmicBase);
            labelUnit = ChartHelpers.ClampToMinimumForLine(labelUnit, logarithmic, logarithmicBase);
            if (autoMinimum)
            {
                minimum = ChartHelpers.AdjustLowerBound(minimum, maximum, logarithmic, logarithmicBase);
            }
            if (autoMaximum)
            {
                maximum = ChartHelpers.AdjustUpperBound(minimum, maximum, logarithmic, logarithmicBase);
            }
            if (autoMajorUnit)
            {
                majorUnit = ChartHelpers.ComputeMajorUnit(minimum, maximum, autoMinorUnit, minorUnit, logarithmic, logarithmicBase);
            }
            if (autoMinorUnit)
            {
                minorUnit = ChartHelpers.ComputeMinorUnit(minimum, maximum, majorUnit, logarithmic);
            }
            if (autoLabelUnit)
            {
                labelUnit = ChartHelpers.GetFixedUnit(minimum, maximum, majorUnit);
            }
            if (autoMinimum)
            {
                minimum = ChartHelpers.FloorToInterval(minimum, maximum, majorUnit, logarithmic, logarithmicBase);
            }
            if (autoMaximum)
            {
                // The upper bound is snapped without the surface flag that the X scale passes.
                maximum = ChartHelpers.CeilToInterval(minimum, maximum, majorUnit, logarithmic, logarithmicBase);
            }
            result.Minimum = minimum;
            result.Maximum = maximum;
            result.Inverted = axis.Reverse;
            result.Logarithmic = logarithmic;
            result.LogBase = logarithmicBase;
            result.MajorValues = ChartHelpers.GetLogTickValues(minimum, maximum, majorUnit, logarithmic, logarithmicBase);
            result.MinorValues = ChartHelpers.GetLogSubTickValues(minimum, maximum, minorUnit, logarithmic, logarithmicBase);
            result.CustomValues = ChartHelpers.GetLogTickValuesRounded(minimum, maximum, labelUnit, logarithmic, logarithmicBase);
            return result;
        }

        /// <summary>
        /// Builds an X-axis-count by Y-axis-count grid of transforms. Cell [k, l] maps data through
        /// X axis k and Y axis l. Each axis scale is computed once and reused for every cell in its
        /// column or row. With an empty axis collection the array has a zero dimension, which is
        /// why the callers check the counts first.
        /// </summary>
        internal Plot2DTransform[,] BuildCells(Graphics g, RectangleF rect, ChartModel model, XYZPlotArea plotArea)
        {
            Plot2DTransform[,] cells = new Plot2DTransform[plotArea.XAxes.Count, plotArea.YAxes.Count];
            AxisScale2[] xScales = new AxisScale2[plotArea.XAxes.Count];
            AxisScale2[] yScales = new AxisScale2[plotArea.YAxes.Count];
            for (int i = 0; i < xScales.Length; i++)
            {
                xScales[i] = this.ComputeXScale(plotArea, plotArea.XAxes[i]);
            }
            for (int j = 0; j < yScales.Length; j++)
            {
                yScales[j] = this.ComputeYScale(plotArea, plotArea.YAxes[j]);
            }
            for (int k = 0; k < cells.GetLength(0); k++)
            {
                for (int l = 0; l < cells.GetLength(1); l++)
                {
                    cells[k, l] = new Plot2DTransform();
                    cells[k, l].XAxis = xScales[k];
                    cells[k, l].AxisRange = yScales[l];
                    // The display scale is the relative plot-area size times the rectangle size
                    // converted through FromPointsX/FromPointsY. Every cell gets the same values.
                    cells[k, l].XScale = plotArea.Size.Width * ChartDrawingHelpers.FromPointsX(g, rect.Width);
                    cells[k, l].YScale = plotArea.Size.Height * ChartDrawingHelpers.FromPointsY(g, rect.Height);
                    // GetPlotRectangle is called once per cell with the same arguments, so all
                    // cells share one plot rectangle.
                    cells[k, l].PlotBounds = GetPlotRectangle(g, rect, model, plotArea);
                }
            }
            return cells;
        }

        /// <summary>
        /// Paints the back wall and everything that lies on it, all inside the wall's fill. The
        /// order is fill, stripes, minor grids, major grids, then the border, so the border stays
        /// on top. Nothing here is painted when the wall is hidden, including stripes and grids.
        /// </summary>
        private void PaintBackWall(Graphics g, Plot2DTransform[,] cells, XYZPlotArea plotArea)
        {
            if (plotArea.BackWall.Visible)
            {
                // The wall corners are relative positions 0 and 1 on both axes of the first cell.
                // Throughout this file, x coordinates come from ToValueY(ToDisplayX(...)) and y
                // coordinates from ToValueX(ToPixels(...)).
                float x1 = cells[0, 0].ToValueY(cells[0, 0].ToDisplayX(0.0, false));
                float x2 = cells[0, 0].ToValueY(cells[0, 0].ToDisplayX(1.0, false));
                float y1 = cells[0, 0].ToValueX(cells[0, 0].ToPixels(0.0, false));
                float y2 = cells[0, 0].ToValueX(cells[0, 0].ToPixels(1.0, false));
                // The wall fill is kept until the border has been drawn and is released at the end
                // of this method.
                Fill fill = this.styleProvider.ResolveWallFill(plotArea.BackWall);
                ChartDrawingHelpers.FillRectShape(g, x1, y1, x2, y2, fill);
                // Stripes for each X axis use that axis's column cell.
                for (int i = 0; i < plotArea.XAxes.Count; i++)
                {
                    this.PaintXStripes(g, cells[i, 0], plotArea, plotArea.XAxes[i]);
                }
                for (int j = 0; j < plotArea.YAxes.Count; j++)
                {
                    this.PaintYStripes(g, cells[0, j], plotArea, plotArea.YAxes[j]);
                }
                // Minor grids are drawn before major grids, so major lines cover minor lines where
                // they coincide.
                for (int k = 0; k < plotArea.XAxes.Count; k++)
                {
                    this.PaintXMinorGrid(g, cells[k, 0], plotArea, plotArea.XAxes[k]);
                }
                for (int l = 0; l < plotArea.YAxes.Count; l++)
                {
                    this.PaintYMinorGrid(g, cells[0, l], plotArea, plotArea.YAxes[l]);
                }
                for (int m = 0; m < plotArea.XAxes.Count; m++)
                {
                    this.PaintXMajorGrid(g, cells[m, 0], plotArea, plotArea.XAxes[m]);
                }
                for (int n = 0; n < plotArea.YAxes.Count; n++)
                {
                    this.PaintYMajorGrid(g, cells[0, n], plotArea, plotArea.YAxes[n]);
                }
                Line line = this.styleProvider.ResolveWallBorder(plotArea.BackWall);
                // The border is drawn last so that stripes and grid lines do not cover it.
                ChartDrawingHelpers.DrawRectOutline(g, x1, y1, x2, y2, line);
                fill.ReleaseResources(this.AntiAlias);
            }
        }

        /// <summary>
        /// Fills one vertical band per stripe. Each band spans the full relative height, from 0 to
        /// 1, and runs horizontally from the stripe's From to To converted by XAxisRelative. The
        /// clip is narrowed to the plot bounds so that out-of-range stripes are cut off. The clip
        /// state is saved first and restored afterwards.
        /// </summary>
        private void PaintXStripes(Graphics g, Plot2DTransform transform, XYZPlotArea plotArea, ValueAxis axis)
        {
            float y1 = transform.ToValueX(transform.ToPixels(0.0, false));
            float y2 = transform.ToValueX(transform.ToPixels(1.0, false));
            GraphicsState gstate = g.Save();
            g.IntersectClip(transform.PlotBounds);
            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe stripe = axis.Stripes[i];
                double from = stripe.From;
                double to = stripe.To;
                // From and To are not ordered here, so a stripe whose To is less than From is
                // passed through as given.
                float x1 = transform.ToValueY(transform.ToDisplayX(transform.XAxisRelative(from)));
                float x2 = transform.ToValueY(transform.ToDisplayX(transform.XAxisRelative(to)));
                Fill fill = this.styleProvider.ResolveStripeFill(stripe);
                ChartDrawingHelpers.FillRectShape(g, x1, y1, x2, y2, fill);
                // Each stripe fill is released right after use, inside the loop.
                fill.ReleaseResources(this.AntiAlias);
            }
            g.Restore(gstate);
        }

        /// <summary>
        /// Fills one horizontal band per stripe across the full relative width. The band runs
        /// vertically between From and To converted by YAxisRelative, and is clipped to the plot
        /// bounds in the same way.
        /// </summary>
        private void PaintYStripes(Graphics g, Plot2DTransform transform, XYZPlotArea plotArea, ValueAxis axis)
        {
            float x1 = transform.ToValueY(transform.ToDisplayX(0.0, false));
            float x2 = transform.ToValueY(transform.ToDisplayX(1.0, false));
            GraphicsState gstate = g.Save();
            g.IntersectClip(transform.PlotBounds);
            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe stripe = axis.Stripes[i];
                double from = stripe.From;
                double to = stripe.To;
                float y1 = transform.ToValueX(transform.ToPixels(transform.YAxisRelative(from)));
                float y2 = transform.ToValueX(transform.ToPixels(transform.YAxisRelative(to)));
                Fill fill = this.styleProvider.ResolveStripeFill(stripe);
                ChartDrawingHelpers.FillRectShape(g, x1, y1, x2, y2, fill);
                fill.ReleaseResources(this.AntiAlias);
            }
            g.Restore(gstate);
        }

        /// <summary>
        /// Draws one vertical line across the full plot height for each value in
        /// transform.XAxisPoints. These are the same positions PaintXRuler uses for minor ticks.
        /// </summary>
        private void PaintXMinorGrid(Graphics g, Plot2DTransform transform, XYZPlotArea plotArea, ValueAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line line = this.styleProvider.ResolveValueAxisMinorGridLine(axis);
                float y1 = transform.ToValueX(transform.ToPixels(0.0, false));
                float y2 = transform.ToValueX(transform.ToPixels(1.0, false));
                foreach (double value in transform.XAxisPoints)
                {
                    float x = transform.ToValueY(transform.ToDisplayX(value));
                    ChartDrawingHelpers.DrawClippedLine(g, x, y1, x, y2, line);
                }
            }
        }

        /// <summary>
        /// Draws one horizontal line across the full plot width for each value in
        /// transform.YAxisPoints, matching the Y minor ticks.
        /// </summary>
        private void PaintYMinorGrid(Graphics g, Plot2DTransform transform, XYZPlotArea plotArea, ValueAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line line = this.styleProvider.ResolveValueAxisMinorGridLine(axis);
                float x1 = transform.ToValueY(transform.ToDisplayX(0.0, false));
                float x2 = transform.ToValueY(transform.ToDisplayX(1.0, false));
                foreach (double value in transform.YAxisPoints)
                {
                    float y = transform.ToValueX(transform.ToPixels(value));
                    ChartDrawingHelpers.DrawClippedLine(g, x1, y, x2, y, line);
                }
            }
        }

        /// <summary>
        /// Vertical major grid lines are placed at transform.Minimums, the same values PaintXRuler
        /// uses for major ticks.
        /// </summary>
        private void PaintXMajorGrid(Graphics g, Plot2DTransform transform, XYZPlotArea plotArea, ValueAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line line = this.styleProvider.ResolveValueAxisMajorGridLine(axis);
                float y1 = transform.ToValueX(transform.ToPixels(0.0, false));
                float y2 = transform.ToValueX(transform.ToPixels(1.0, false));
                foreach (double value in transform.Minimums)
                {
                    float x = transform.ToValueY(transform.ToDisplayX(value));
                    ChartDrawingHelpers.DrawClippedLine(g, x, y1, x, y2, line);
                }
            }
        }

        /// <summary>
        /// Horizontal major grid lines are placed at transform.Maximums, the same values
        /// PaintYRuler uses for major ticks.
        /// </summary>
        private void PaintYMajorGrid(Graphics g, Plot2DTransform transform, XYZPlotArea plotArea, ValueAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line line = this.styleProvider.ResolveValueAxisMajorGridLine(axis);
                float x1 = transform.ToValueY(transform.ToDisplayX(0.0, false));
                float x2 = transform.ToValueY(transform.ToDisplayX(1.0, false));
                foreach (double value in transform.Maximums)
                {
                    float y = transform.ToValueX(transform.ToPixels(value));
                    ChartDrawingHelpers.DrawClippedLine(g, x1, y, x2, y, line);
                }
            }
        }

        /// <summary>
        /// Draws the X ruler line and its tick marks. Ticks start at the ruler's offset from the
        /// axis position and extend by the tick length, both scaled by TitleBounds and signed by
        /// direction. For example, with TitleBounds 2, direction -1, RulerOffset 3 and
        /// MinorTickLength 4, ticks run from -6 to -14 display units past the position.
        /// </summary>
        private void PaintXRuler(Graphics g, Plot2DTransform transform, XYZPlotArea plotArea, ValueAxis axis)
        {
            if (axis.RulerVisible)
            {
                Line line = this.styleProvider.ResolveValueAxisRulerLine(axis);
                double position;
                float direction;
                float x1;
                float x2;
                float y1;
                float y2;
                // ComputeXRuler also returns position and direction, which the tick loops need to
                // place ticks on the same side as the ruler.
                this.ComputeXRuler(transform, axis, out position, out direction, out x1, out y1, out x2, out y2);
                ChartDrawingHelpers.DrawClippedLine(g, x1, y1, x2, y2, line);
                if (axis.MinorTickVisible)
                {
                    float minorTickLength = axis.MinorTickLength;
                    // Minor ticks are placed at XAxisPoints and major ticks at Minimums, so ticks
                    // line up with the X grid lines.
                    foreach (double value in transform.XAxisPoints)
                    {
                        float tickX = transform.ToValueY(transform.ToDisplayX(value));
                        float tickY1 = transform.ToValueX(transform.ToPixels(position, false) + this.TitleBounds * direction * axis.RulerOffset);
                        float tickY2 = transform.ToValueX(transform.ToPixels(position, false) + this.TitleBounds * direction * (axis.RulerOffset + minorTickLength));
                        ChartDrawingHelpers.DrawClippedLine(g, tickX, tickY1, tickX, tickY2, line);
                    }
                }
                if (axis.MajorTickVisible)
                {
                    float majorTickLength = axis.MajorTickLength;
                    foreach (double value in transform.Minimums)
                    {
                        float tickX = transform.ToValueY(transform.ToDisplayX(value));
                        float tickY1 = transform.ToValueX(transform.ToPixels(position, false) + this.TitleBounds * direction * axis.RulerOffset);
                        float tickY2 = transform.ToValueX(transform.ToPixels(position, false) + this.TitleBounds * direction * (axis.RulerOffset + majorTickLength));
                        ChartDrawingHelpers.DrawClippedLine(g, tickX, tickY1, tickX, tickY2, line);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the axis position and direction from AxisLayoutHelper. It returns a horizontal
        /// ruler that spans relative X from 0 to 1. The ruler sits at that position, shifted by
        /// RulerOffset scaled by TitleBounds and signed by direction, so it coincides with the
        /// inner end of the ticks.
        /// </summary>
        private void ComputeXRuler(Plot2DTransform transform, ValueAxis axis, out double position, out float direction, out float x1, out float y1, out float x2, out float y2)
        {
            AxisLayoutHelper.GetValueAxisPosition(axis, transform, out position, out direction);
            float left = transform.ToValueY(transform.ToDisplayX(0.0, false));
            float right = transform.ToValueY(transform.ToDisplayX(1.0, false));
            float y = transform.ToValueX(transform.ToPixels(position, false) + this.TitleBounds * direction * axis.RulerOffset);
            x1 = left;
            x2 = right;
            y1 = (y2 = y);
        }

        /// <summary>
        /// The Y counterpart of PaintXRuler. The ruler is vertical and the ticks are horizontal,
        /// with minor ticks at YAxisPoints and major ticks at Maximums, matching the Y grid lines.
        /// </summary>
        private void PaintYRuler(Graphics g, Plot2DTransform transform, XYZPlotArea plotArea, ValueAxis axis)
        {
            if (axis.RulerVisible)
            {
                Line line = this.styleProvider.ResolveValueAxisRulerLine(axis);
                double position;
                float direction;
                float x1;
                float x2;
                float y1;
                float y2;
                this.ComputeYRuler(transform, axis, out position, out direction, out x1, out y1, out x2, out y2);
                ChartDrawingHelpers.DrawClippedLine(g, x1, y1, x2, y2, line);
                if (axis.MinorTickVisible)
                {
                    float minorTickLength = axis.MinorTickLength;
                    foreach (double value in transform.YAxisPoints)
                    {
                        float tickY = transform.ToValueX(transform.ToPixels(value));
                        float tickX1 = transform.ToValueY(transform.ToDisplayX(position, false) + this.TitleBounds * direction * axis.RulerOffset);
                        float tickX2 = transform.ToValueY(transform.ToDisplayX(position, false) + this.TitleBounds * direction * (axis.RulerOffset + minorTickLength));
                        ChartDrawingHelpers.DrawClippedLine(g, tickX1, tickY, tickX2, tickY, line);
                    }
                }
                if (axis.MajorTickVisible)
                {
                    float majorTickLength = axis.MajorTickLength;
                    foreach (double value in transform.Maximums)
                    {
                        float tickY = transform.ToValueX(transform.ToPixels(value));
                        float tickX1 = transform.ToValueY(transform.ToDisplayX(position, false) + this.TitleBounds * direction * axis.RulerOffset);
                        float tickX2 = transform.ToValueY(transform.ToDisplayX(position, false) + this.TitleBounds * direction * (axis.RulerOffset + majorTickLength));
                        ChartDrawingHelpers.DrawClippedLine(g, tickX1, tickY, tickX2, tickY, line);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a vertical ruler spanning relative Y from 0 to 1. It sits at the axis position
        /// shifted by the scaled, signed RulerOffset, as in ComputeXRuler.
        /// </summary>
        private void ComputeYRuler(Plot2DTransform transform, ValueAxis axis, out double position, out float direction, out float x1, out float y1, out float x2, out float y2)
        {
            AxisLayoutHelper.GetValueAxisPosition(axis, transform, out position, out direction);
            float x = transform.ToValueY(transform.ToDisplayX(position, false) + this.TitleBounds * direction * axis.RulerOffset);
            float top = transform.ToValueX(transform.ToPixels(0.0, false));
            float bottom = transform.ToValueX(transform.ToPixels(1.0, false));
            // Both x values are the same, so the result is a vertical segment.
            x2 = (x1 = x);
            y1 = top;
            y2 = bottom;
        }

        private void PaintXLabels(Graphics g, Plot2DTransform transform, XYZPlotArea plotArea, ValueAxis axis)
        {
            // The fifth constructor argument is false for X axes and true for Y axes. This flag is
            // the only difference from PaintYLabels. The cast below requires ValueAxisRenderer to
            // be a LabelTextRenderer; otherwise it throws InvalidCastException.
            AxisPainterBase iLabelRuler = new ValueAxisRenderer(axis, transform, this.styleProvider, plotArea, false, false);
            iLabelRuler.IsActive = this.AntiAlias;
            ((LabelTextRenderer)iLabelRuler).FontScale = this.lineScale;
            // Tick labels and the axis title are controlled by separate flags, so either can be
            // shown without the other.
            if (axis.LabelVisible)
            {
                iLabelRuler.Paint(g, 1f);
            }
            if (axis.TitleVisible)
            {
                iLabelRuler.PaintTitle(g, 1f);
            }
        }

        private void PaintYLabels(Graphics g, Plot2DTransform transform, XYZPlotArea plotArea, ValueAxis axis)
        {
            // Same as PaintXLabels, but the true flag selects the Y-axis form of the renderer.
            AxisPainterBase iLabelRuler = new ValueAxisRenderer(axis, transform, this.styleProvider, plotArea, true, false);
            iLabelRuler.IsActive = this.AntiAlias;
            ((LabelTextRenderer)iLabelRuler).FontScale = this.lineScale;
            if (axis.LabelVisible)
            {
                iLabelRuler.Paint(g, 1f);
            }
            if (axis.TitleVisible)
            {
                iLabelRuler.PaintTitle(g, 1f);
            }
        }
        #endregion

		#region XYZPointSeries

        /// <summary>
        /// Computes marker rectangles, and label elements where needed, for a point series. Both
        /// arrays are indexed by point index. Points that are non-finite or outside the cell's
        /// range are left unset, and so are labels with empty text. Painting, label drawing and hit
        /// testing all rebuild this layout, so they agree on geometry.
        /// </summary>
        private PointGroup2 BuildPointLayout(Graphics g, Plot2DTransform transform, XYZPlotArea plotArea, XYZPointSeries series, int seriesIndex)
        {
            // Colour variation is turned off only when there are several series and
            // VaryColorMultiSeries is false. The flag is passed to every style lookup.
            bool uniformColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            PointGroup2 layout = new PointGroup2(series.Count);
            for (int i = 0; i < series.Count; i++)
            {
                double xValue = series.XValues[i];
                double yValue = series.YValues[i];
                // A point needs finite X and Y values inside the transform's range. Anything else
                // gets no marker, no label and no hit area.
                if (ChartHelpers.IsFiniteValue(xValue) && ChartHelpers.IsFiniteValue(yValue) && transform.ContainsPoint(xValue, yValue))
                {
                    float size = ChartHelpers.GetMarkerSize(this.styleProvider.ResolveXYZPointMarker(series, seriesIndex, i, uniformColor));
                    // The marker rectangle is centred on the point and is size wide in display
                    // units. For example, display x 100 with size 8 gives left 96 and right 104.
                    float left = transform.ToValueY(transform.ToDisplayX(xValue) - size / 2f);
                    float top = transform.ToValueX(transform.ToPixels(yValue) - size / 2f);
                    float right = transform.ToValueY(transform.ToDisplayX(xValue) + size / 2f);
                    float bottom = transform.ToValueX(transform.ToPixels(yValue) + size / 2f);
                    layout.Points[i] = new IndexedElement(left, top, right, bottom, i);
                    if (series.LabelVisible)
                    {
                        bool labelFlag = false;
                        string text = ChartHelpers.GetPlotPointText(plotArea, series, i, out labelFlag);
                        // Empty text produces no label element, so PaintPointLabels skips that
                        // point.
                        if (text.Length > 0)
                        {
                            Font font = this.styleProvider.ResolveSeriesLabelFont(series, seriesIndex, i);
                            bool scaledFont = false;
                            // When TitleBounds is not 1, a scaled copy of the font is measured.
                            // Only that copy is disposed after the label element is built; the
                            // font from the style provider is left alone.
                            if (this.TitleBounds != 1f)
                            {
                                font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
                                scaledFont = true;
                            }
                            layout.Labels[i] = new BarLabelElement(g, base.TitleBounds.Size, left, top, right, bottom, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
                            if (scaledFont)
                            {
                                font.Dispose();
                            }
                        }
                    }
                }
            }
            return layout;
        }

        /// <summary>
        /// Returns the first point, by index, whose marker rectangle contains (x, y). Positions
        /// outside the cell's plot bounds return null before any layout is built.
        /// </summary>
        private HitTest HitTestPoints(Graphics g, Plot2DTransform transform, XYZPlotArea plotArea, XYZPointSeries series, int seriesIndex, float x, float y)
        {
            if (!ChartDrawingHelpers.IsPointInBounds(x, y, transform.PlotBounds.X, transform.PlotBounds.Y, transform.PlotBounds.Right, transform.PlotBounds.Bottom))
            {
                return null;
            }
            // The layout is rebuilt here so the hit areas match exactly what PaintPoints draws.
            PointGroup2 layout = this.BuildPointLayout(g, transform, plotArea, series, seriesIndex);
            for (int i = 0; i < series.Count; i++)
            {
                IndexedElement point = layout.Points[i];
                if (point != null)
                {
                    float left = point.LeftMargin;
                    float top = point.TopMargin;
                    float right = point.RightMargin;
                    float bottom = point.BottomMargin;
                    if (ChartDrawingHelpers.IsPointInRegion(x, y, left, top, right, bottom))
                    {
                        // The result reports the point index. Only markers are tested, not labels.
                        return new SeriesHitTest(plotArea, null, series, i);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Draws each laid-out marker: the fill first, then the outline, so the border stays
        /// visible. The marker style is resolved again with the same arguments that set its size in
        /// BuildPointLayout.
        /// </summary>
        private void PaintPoints(Graphics g, Plot2DTransform transform, XYZPlotArea plotArea, XYZPointSeries series, int seriesIndex)
        {
            PointGroup2 layout = this.BuildPointLayout(g, transform, plotArea, series, seriesIndex);
            bool uniformColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            for (int i = 0; i < series.Count; i++)
            {
                IndexedElement point = layout.Points[i];
                if (point != null)
                {
                    float left = point.LeftMargin;
                    float top = point.TopMargin;
                    float right = point.RightMargin;
                    float bottom = point.BottomMargin;
                    Line line = this.styleProvider.ResolveXYZPointBorder(series, seriesIndex, i, uniformColor);
                    Fill fill = this.styleProvider.ResolveXYZPointFill(series, seriesIndex, i, uniformColor);
                    Marker marker = this.styleProvider.ResolveXYZPointMarker(series, seriesIndex, i, uniformColor);
                    ChartDrawingHelpers.FillMarker(g, left, top, right, bottom, marker, fill);
                    ChartDrawingHelpers.DrawMarker(g, left, top, right, bottom, marker, line);
                    // Each point's fill is released after that point has been drawn.
                    fill.ReleaseResources(this.AntiAlias);
                }
            }
        }

        /// <summary>
        /// Draws the labels that BuildPointLayout created. The text is fetched again with
        /// GetPlotPointText so that its labelFlag output can be passed to DrawSeriesLabel.
        /// </summary>
        private void PaintPointLabels(Graphics g, Plot2DTransform transform, XYZPlotArea plotArea, XYZPointSeries series, int seriesIndex)
        {
            PointGroup2 layout = this.BuildPointLayout(g, transform, plotArea, series, seriesIndex);
            SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(false)
            {
                IsActive = this.AntiAlias,
                FontScale = this.lineScale
            };
            for (int i = 0; i < series.Count; i++)
            {
                PaddedTextElement label = layout.Labels[i];
                if (label != null)
                {
                    bool labelFlag = false;
                    string text = ChartHelpers.GetPlotPointText(plotArea, series, i, out labelFlag);
                    labelRenderer.DrawSeriesLabel(g, label, text, this.styleProvider, series, seriesIndex, i, labelFlag);
                }
            }
        }
        #endregion

		#region XYZLineSeries

        /// <summary>
        /// Builds connecting segments and markers for a line series. Bars[i] holds the segment that
        /// ends at point i, so Bars[0] is never set. Points[i] and Labels[i] follow the same rules
        /// as BuildPointLayout, using the line-point marker style. A segment needs both its
        /// endpoints to be finite and the rectangle between them to lie within the transform. A
        /// marker only needs its own point to lie within range.
        /// </summary>
        private BarGroup BuildLineLayout(Graphics g, Plot2DTransform transform, XYZPlotArea plotArea, XYZLineSeries series, int seriesIndex)
        {
            bool uniformColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            BarGroup layout = new BarGroup(series.Count);
            bool smoothedLine = series.SmoothedLine;
            // previousX and previousY start at 0.0, but the i > 0 check keeps these starting
            // values from ever being used.
            double previousX = 0.0;
            double previousY = 0.0;
            // When smoothing is on, separate splines are built for X and Y, parameterised by point
            // index. Both are evaluated at the same parameter to trace the curve.
            ChartHelpers.SplineSegment[] xSplines = smoothedLine ? ChartHelpers.BuildSplineSegments(series.XValues) : null;
            ChartHelpers.SplineSegment[] ySplines = smoothedLine ? ChartHelpers.BuildSplineSegments(series.YValues) : null;
            for (int i = 0; i < series.Count; i++)
            {
                double xValue = series.XValues[i];
                double yValue = series.YValues[i];
                if (ChartHelpers.IsFiniteValue(xValue) && ChartHelpers.IsFiniteValue(yValue))
                {
                    // ContainsRect tests the whole box spanned by the two points. A segment with
                    // either end out of range is therefore left out, while the in-range end can
                    // still get a marker below.
                    if (i > 0 && ChartHelpers.IsFiniteValue(previousX) && ChartHelpers.IsFiniteValue(previousY) && transform.ContainsRect(previousX, previousY, xValue, yValue))
                    {
                        float x1 = transform.ToValueY(transform.ToDisplayX(previousX));
                        float y1 = transform.ToValueX(transform.ToPixels(previousY));
                        float x2 = transform.ToValueY(transform.ToDisplayX(xValue));
                        float y2 = transform.ToValueX(transform.ToPixels(yValue));
                        if (smoothedLine)
                        {
                            // A smoothed segment is split into 8 pieces: seven spline samples at
                            // 1/8 through 7/8 of the index interval, then a last piece to the real
                            // point. For example, i = 4 samples the parameters 3.125 through
                            // 3.875.
                            layout.Bars[i] = new BarSeriesItem(8);
                            for (int j = 0; j < 7; j++)
                            {
                                float splineX = transform.ToValueY(transform.ToDisplayX(xSplines[i - 1].Evaluate(i - 1 + (double)((j + 1) / 8f))));
                                float splineY = transform.ToValueX(transform.ToPixels(ySplines[i - 1].Evaluate(i - 1 + (double)((j + 1) / 8f))));
                                // A piece with a non-finite end is left null. The chain still
                                // advances to that sample, so the next piece starts from it.
                                if (ChartHelpers.IsFiniteValue(x1) && ChartHelpers.IsFiniteValue(y1) && ChartHelpers.IsFiniteValue(splineX) && ChartHelpers.IsFiniteValue(splineY))
                                {
                                    layout.Bars[i].Segments[j] = new BarSegment(x1, y1, splineX, splineY);
                                }
                                x1 = splineX;
                                y1 = splineY;
                            }
                            if (ChartHelpers.IsFiniteValue(x1) && ChartHelpers.IsFiniteValue(y1) && ChartHelpers.IsFiniteValue(x2) && ChartHelpers.IsFiniteValue(y2))
                            {
                                layout.Bars[i].Segments[7] = new BarSegment(x1, y1, x2, y2);
                            }
                        }
                        else
                        {
                            // An unsmoothed segment is a single straight piece from the previous
                            // point to this one.
                            layout.Bars[i] = new BarSeriesItem(1);
                            layout.Bars[i].Segments[0] = new BarSegment(x1, y1, x2, y2);
                        }
                    }
                    // Markers and labels are decided independently of the segment, so an isolated
                    // finite point still gets a marker.
                    if (transform.ContainsPoint(xValue, yValue))
                    {
                        float size = ChartHelpers.GetMarkerSize(this.styleProvider.ResolveXYZLinePointMarker(series, seriesIndex, i, uniformColor));
                        float left = transform.ToValueY(transform.ToDisplayX(xValue) - size / 2f);
                        float top = transform.ToValueX(transform.ToPixels(yValue) - size / 2f);
                        float right = transform.ToValueY(transform.ToDisplayX(xValue) + size / 2f);
                        float bottom = transform.ToValueX(transform.ToPixels(yValue) + size / 2f);
                        layout.Points[i] = new IndexedElement(left, top, right, bottom, i);
                        if (series.LabelVisible)
                        {
                            bool labelFlag = false;
                            string text = ChartHelpers.GetPlotPointText(plotArea, series, i, out labelFlag);
                            if (text.Length > 0)
                            {
                                Font font = this.styleProvider.ResolveSeriesLabelFont(series, seriesIndex, i);
                                bool scaledFont = false;
                                if (this.TitleBounds != 1f)
                                {
                                    font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
                                    scaledFont = true;
                                }
                                layout.Labels[i] = new BarLabelElement(g, base.TitleBounds.Size, left, top, right, bottom, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
                                if (scaledFont)
                                {
                                    font.Dispose();
                                }
                            }
                        }
                    }
                }
                // The previous values are updated even when the current point is not finite. A NaN
                // at index 2 therefore blocks the segments ending at both 2 and 3, leaving a gap
                // in the line.
                previousX = xValue;
                previousY = yValue;
            }
            return layout;
        }

        /// <summary>
        /// Tests segments first and then markers; the first match wins, otherwise the result is
        /// null. A hit on the segment between points 2 and 3 reports index 3, the point where that
        /// segment ends. Positions outside the cell's plot bounds return null immediately.
        /// </summary>
        private HitTest HitTestLines(Graphics g, Plot2DTransform transform, XYZPlotArea plotArea, XYZLineSeries series, int seriesIndex, float x, float y)
        {
            if (!ChartDrawingHelpers.IsPointInBounds(x, y, transform.PlotBounds.X, transform.PlotBounds.Y, transform.PlotBounds.Right, transform.PlotBounds.Bottom))
            {
                return null;
            }
            BarGroup layout = this.BuildLineLayout(g, transform, plotArea, series, seriesIndex);
            // Starts at 1 because Bars[0] is never set.
            for (int i = 1; i < series.Count; i++)
            {
                BarSeriesItem item = layout.Bars[i];
                if (item != null)
                {
                    // Every non-null piece of a smoothed segment is tested; pieces left null by
                    // non-finite samples are skipped.
                    for (int j = 0; j < item.Segments.Length; j++)
                    {
                        BarSegment segment = item.Segments[j];
                        if (segment != null)
                        {
                            float left = segment.Left;
                            float top = segment.Top;
                            float right = segment.Right;
                            float bottom = segment.Bottom;
                            if (ChartDrawingHelpers.IsPointNearSegment(x, y, left, top, right, bottom))
                            {
                                return new SeriesHitTest(plotArea, null, series, i);
                            }
                        }
                    }
                }
            }
            // Markers are tested only when no segment is near, so a segment hit takes priority
            // over a marker.
            for (int k = 0; k < series.Count; k++)
            {
                IndexedElement point = layout.Points[k];
                if (point != null)
                {
                    float left = point.LeftMargin;
                    float top = point.TopMargin;
                    float right = point.RightMargin;
                    float bottom = point.BottomMargin;
                    if (ChartDrawingHelpers.IsPointInRegion(x, y, left, top, right, bottom))
                    {
                        return new SeriesHitTest(plotArea, null, series, k);
                    }
                }
            }
            return null;
        }
        #endregion
    }
}
