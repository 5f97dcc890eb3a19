/*
 * Computes axis scales and draws XY plot areas: value-axis ranges, the back wall with its stripes
 * and grid lines, axis rulers and labels, and point, line and bubble series with their labels,
 * error bars and hit tests. BuildPanelGrid pairs every X-axis scale with every Y-axis scale in a
 * grid of CoordinateMapper2D objects indexed [x axis, y axis], and the drawing methods take the
 * mapper for the axis pair they draw. Each series type has a Build…Cache method that turns data
 * into pixel rectangles, line pieces, label elements and error bars. The matching draw, label and
 * hit-test methods each call that builder again, so no cache is shared between calls. Points that
 * are not finite or fall outside the mapper's bounds leave null entries, and every consumer skips
 * them.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Chart
{
	public partial class Chart2DRenderer : ChartRenderer
	{
        /// <summary>
        /// Builds the range, tick and label values for one value axis from the Y values of the
        /// series bound to it by YAxisId. First it finds the data range, then it adjusts the
        /// bounds, then it derives the units, and last it snaps the bounds to the major unit. Each
        /// later step reads values from the earlier ones, so the order can't be changed freely.
        /// </summary>
        private AxisScale2 ComputeAxisScale(XYPlotArea plotArea, ValueAxis axis)
        {
            AxisScale2 scale = new AxisScale2();
            bool autoMinimum = axis.AutoMinimum;
            bool autoMaximum = axis.AutoMaximum;
            bool autoMajorUnit = axis.AutoMajorUnit;
            bool autoMinorUnit = axis.AutoMinorUnit;
            bool autoLabelUnit = axis.AutoLabelUnit;
            // Auto bounds start at the opposite extremes, so the first finite value replaces each
            // one. If no series on this axis has a finite value, they reach the adjustment helpers
            // unchanged.
            double minimum = autoMinimum ? double.MaxValue : axis.Minimum;
            double maximum = autoMaximum ? double.MinValue : axis.Maximum;
            // Auto units start at 1.0 as a placeholder. They are replaced further down, after the
            // bounds are final.
            double majorUnit = autoMajorUnit ? 1.0 : axis.MajorUnit;
            double minorUnit = autoMinorUnit ? 1.0 : axis.MinorUnit;
            double labelUnit = autoLabelUnit ? 1.0 : axis.LabelUnit;
            bool logarithmic = axis.Logarithmic;
            double logarithmicBase = axis.LogarithmicBase;
            foreach (XYSeries xyseries in plotArea.Series)
            {
                // The data scan only runs when at least one bound is automatic. Fixed bounds and
                // fixed units never look at the data.
                if (xyseries.YAxisId == axis.AxisId && (autoMinimum || autoMaximum))
                {
                    if (xyseries is XYPointSeries)
                    {
                        XYPointSeries xypointSeries = (XYPointSeries)xyseries;
                        for (int i = 0; i < xypointSeries.Count; i++)
                        {
                            double value = xypointSeries.YValues[i];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum)
                                {
                                    minimum = Math.Min(minimum, value);
                                }
                                if (autoMaximum)
                                {
                                    maximum = Math.Max(maximum, value);
                                }
                            }
                        }
                    }
                    else if (xyseries is XYLineSeries)
                    {
                        XYLineSeries xylineSeries = (XYLineSeries)xyseries;
                        bool smoothedLine = xylineSeries.SmoothedLine;
                        // Smoothed series get the spline pieces built from the same Y values that
                        // the drawing code uses. The curve can pass above or below the points, so
                        // those samples are measured too.
                        ChartHelpers.SplineSegment[] segments = smoothedLine ? ChartHelpers.BuildSplineSegments(xylineSeries.YValues) : null;
                        for (int j = 0; j < xylineSeries.Count; j++)
                        {
                            double value = xylineSeries.YValues[j];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum)
                                {
                                    minimum = Math.Min(minimum, value);
                                }
                                if (autoMaximum)
                                {
                                    maximum = Math.Max(maximum, value);
                                }
                                // Piece j-1 joins point j-1 to point j. It can be null, and then
                                // only the raw point counts toward the range.
                                if (smoothedLine && j > 0 && segments[j - 1] != null)
                                {
                                    // Seven inner samples sit at eighths between the two points,
                                    // the same spacing BuildLineSeriesCache draws with. For j = 3
                                    // the parameters are 2.125, 2.25, … 2.875, so the axis covers
                                    // any overshoot of the drawn curve.
                                    for (int k = 0; k < 7; k++)
                                    {
                                        double smoothValue = segments[j - 1].Evaluate((j - 1) + ((k + 1) / 8.0));
                                        if (ChartHelpers.IsFiniteValue(smoothValue))
                                        {
                                            if (autoMinimum)
                                            {
                                                minimum = Math.Min(minimum, smoothValue);
                                            }
                                            if (autoMaximum)
                                            {
                                                maximum = Math.Max(maximum, smoothValue);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (xyseries is XYBubbleSeries)
                    {
                        XYBubbleSeries xybubbleSeries = (XYBubbleSeries)xyseries;
                        for (int l = 0; l < xybubbleSeries.Count; l++)
                        {
                            double value = xybubbleSeries.YValues[l];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum)
                                {
                                    minimum = Math.Min(minimum, value);
                                }
                                if (autoMaximum)
                                {
                                    maximum = Math.Max(maximum, value);
                                }
                            }
                        }
                    }
                }
            }
            // The raw bounds go through the adjust helpers before any unit is clamped or computed.
            // Both the minimum and the maximum helper receive the already adjusted minimum.
            minimum = ChartHelpers.AdjustAxisMinimum(minimum, maximum, logarithmic, logarithmicBase, autoMinimum, autoMaximum);
            maximum = ChartHelpers.AdjustAxisMaximum(minimum, maximum, logarithmic, logarithmicBase);
            // User-set units are clamped with the same log flag and base as the bounds. Auto units
            // are overwritten just below anyway.
            majorUnit = ChartHelpers.ClampToMinimum(majorUnit, logarithmic, logarithmicBase);
            minorUnit = ChartHelpers.ClampToMinimumForBar(minorUnit, logarithmic, logarithmicBase);
            labelUnit = ChartHelpers.ClampToMinimumForLine(labelUnit, logarithmic, logarithmicBase);
            // Lower and upper bound corrections only apply to automatic sides. A fixed Minimum or
            // Maximum is kept exactly as set.
            if (autoMinimum)
            {
                minimum = ChartHelpers.AdjustLowerBound(minimum, maximum, logarithmic, logarithmicBase);
            }
            if (autoMaximum)
            {
                maximum = ChartHelpers.AdjustUpperBound(minimum, maximum, logarithmic, logarithmicBase);
            }
            // The major unit is derived from the adjusted bounds and receives the minor unit. When
            // the minor unit is fixed, it can shape the major step.
            if (autoMajorUnit)
            {
                majorUnit = ChartHelpers.ComputeMajorUnit(minimum, maximum, autoMinorUnit, minorUnit, logarithmic, logarithmicBase);
            }
            // The minor and label units both depend on the final major unit, so they must be
            // computed after it.
            if (autoMinorUnit)
            {
                minorUnit = ChartHelpers.ComputeMinorUnit(minimum, maximum, majorUnit, logarithmic);
            }
            if (autoLabelUnit)
            {
                labelUnit = ChartHelpers.GetFixedUnit(minimum, maximum, majorUnit);
            }
            // Automatic bounds are snapped out to the major-unit grid last. Moving this step
            // before ComputeMajorUnit would snap to the 1.0 placeholder instead of the real step.
            if (autoMinimum)
            {
                minimum = ChartHelpers.FloorToInterval(minimum, maximum, majorUnit, logarithmic, logarithmicBase);
            }
            if (autoMaximum)
            {
                maximum = ChartHelpers.CeilToInterval(minimum, maximum, majorUnit, logarithmic, logarithmicBase);
            }
            scale.Minimum = minimum;
            scale.Maximum = maximum;
            scale.Inverted = axis.Reverse;
            scale.Logarithmic = logarithmic;
            scale.LogBase = logarithmicBase;
            // Major, minor and label positions are produced from the final bounds with the major,
            // minor and label units respectively. All three helpers get the logarithmic flag, so
            // the same call serves linear axes.
            scale.MajorValues = ChartHelpers.GetLogTickValues(minimum, maximum, majorUnit, logarithmic, logarithmicBase);
            scale.MinorValues = ChartHelpers.GetLogSubTickValues(minimum, maximum, minorUnit, logarithmic, logarithmicBase);
            scale.CustomValues = ChartHelpers.GetLogTickValuesRounded(minimum, maximum, labelUnit, logarithmic, logarithmicBase);
            return scale;
        }

        /// <summary>
        /// Returns one mapper per pairing of X axis and Y axis. Cell [k, l] combines X scale k with
        /// Y scale l. Every cell gets the same ScaleX, ScaleY and plot rectangle, so any cell can
        /// stand in for the shared geometry.
        /// </summary>
        internal CoordinateMapper2D[,] BuildPanelGrid(Graphics g, RectangleF rect, ChartModel model, XYPlotArea plotArea)
        {
            CoordinateMapper2D[,] grid = new CoordinateMapper2D[plotArea.XAxes.Count, plotArea.YAxes.Count];
            AxisScale2[] xScales = new AxisScale2[plotArea.XAxes.Count];
            AxisScale2[] yScales = new AxisScale2[plotArea.YAxes.Count];
            // X scales come from CreateValueAxisRange, while Y scales use ComputeAxisScale above,
            // which scans series Y values by YAxisId.
            for (int i = 0; i < xScales.Length; i++)
            {
                xScales[i] = this.CreateValueAxisRange(plotArea, plotArea.XAxes[i]);
            }
            for (int j = 0; j < yScales.Length; j++)
            {
                yScales[j] = this.ComputeAxisScale(plotArea, plotArea.YAxes[j]);
            }
            for (int k = 0; k < grid.GetLength(0); k++)
            {
                for (int l = 0; l < grid.GetLength(1); l++)
                {
                    grid[k, l] = new CoordinateMapper2D();
                    grid[k, l].PrimaryScale = xScales[k];
                    grid[k, l].AxisRange = yScales[l];
                    // The scale factors multiply the plot area's relative Size by the rect
                    // dimensions converted through FromPointsX and FromPointsY.
                    grid[k, l].ScaleX = plotArea.Size.Width * ChartDrawingHelpers.FromPointsX(g, rect.Width);
                    grid[k, l].ScaleY = plotArea.Size.Height * ChartDrawingHelpers.FromPointsY(g, rect.Height);
                    // GetPlotRectangle is called again for each cell with the same arguments, so
                    // every cell's Bounds describes the same rectangle.
                    grid[k, l].Bounds = this.GetPlotRectangle(g, rect, model, plotArea);
                }
            }
            return grid;
        }

        /// <summary>
        /// Paints the back wall in layers: fill, stripes, minor grid, major grid, border. Each
        /// layer is drawn over the ones before it, so grid lines stay visible on top of stripes and
        /// the border stays on top of everything. Nothing is drawn when the wall is hidden.
        /// </summary>
        private void DrawBackWall(Graphics g, CoordinateMapper2D[,] mappers, XYPlotArea plotArea)
        {
            if (plotArea.BackWall.Visible)
            {
                // The wall corners come from normalized positions 0 and 1 on both directions of
                // mapper [0,0]. All cells share bounds and scale factors, so this one mapper gives
                // the whole plot rectangle.
                float x1 = mappers[0, 0].ToValueY(mappers[0, 0].ToDisplayX(0.0, false));
                float x2 = mappers[0, 0].ToValueY(mappers[0, 0].ToDisplayX(1.0, false));
                float y1 = mappers[0, 0].ToValueX(mappers[0, 0].ToPixels(0.0, false));
                float y2 = mappers[0, 0].ToValueX(mappers[0, 0].ToPixels(1.0, false));
                Fill fill = this.styleProvider.ResolveWallFill(plotArea.BackWall);
                ChartDrawingHelpers.FillRectShape(g, x1, y1, x2, y2, fill);
                // X-axis layers use column i with Y index 0, and Y-axis layers use row 0 with
                // column j. Each of those cells carries the scale of the axis being drawn.
                for (int i = 0; i < plotArea.XAxes.Count; i++)
                {
                    this.DrawXAxisStripes(g, mappers[i, 0], plotArea, plotArea.XAxes[i]);
                }
                for (int j = 0; j < plotArea.YAxes.Count; j++)
                {
                    this.DrawYAxisStripes(g, mappers[0, j], plotArea, plotArea.YAxes[j]);
                }
                for (int k = 0; k < plotArea.XAxes.Count; k++)
                {
                    this.DrawXMinorGridLines(g, mappers[k, 0], plotArea, plotArea.XAxes[k]);
                }
                for (int l = 0; l < plotArea.YAxes.Count; l++)
                {
                    this.DrawYMinorGridLines(g, mappers[0, l], plotArea, plotArea.YAxes[l]);
                }
                for (int m = 0; m < plotArea.XAxes.Count; m++)
                {
                    this.DrawXMajorGridLines(g, mappers[m, 0], plotArea, plotArea.XAxes[m]);
                }
                for (int n = 0; n < plotArea.YAxes.Count; n++)
                {
                    this.DrawYMajorGridLines(g, mappers[0, n], plotArea, plotArea.YAxes[n]);
                }
                ChartDrawingHelpers.DrawRectOutline(g, x1, y1, x2, y2, this.styleProvider.ResolveWallBorder(plotArea.BackWall));
            }
        }

        /// <summary>
        /// Fills one vertical band per stripe across the full plot height. The band's left and
        /// right edges come from the stripe's From and To values on the X scale.
        /// </summary>
        private void DrawXAxisStripes(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, ValueAxis axis)
        {
            float y1 = mapper.ToValueX(mapper.ToPixels(0.0, false));
            float y2 = mapper.ToValueX(mapper.ToPixels(1.0, false));
            // The graphics state is saved before clipping to the plot bounds, so stripes that
            // reach past the axis range are cut off at the plot edge. Restoring afterwards removes
            // the clip for later drawing.
            GraphicsState state = g.Save();
            g.IntersectClip(mapper.Bounds);
            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe stripe = axis.Stripes[i];
                double from = stripe.From;
                double to = stripe.To;
                float x1 = mapper.ToValueY(mapper.ToDisplayX(mapper.PrimaryValueToScale(from)));
                float x2 = mapper.ToValueY(mapper.ToDisplayX(mapper.PrimaryValueToScale(to)));
                Fill fill = this.styleProvider.ResolveStripeFill(stripe);
                ChartDrawingHelpers.FillRectShape(g, x1, y1, x2, y2, fill);
                // Each stripe's fill is released right after use, inside the loop.
                fill.ReleaseResources(this.AntiAlias);
            }
            g.Restore(state);
        }

        /// <summary>
        /// Mirror of DrawXAxisStripes: a horizontal band per stripe across the full plot width,
        /// placed with the Y scale through SecondaryValueToScale and ToPixels.
        /// </summary>
        private void DrawYAxisStripes(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, ValueAxis axis)
        {
            float x1 = mapper.ToValueY(mapper.ToDisplayX(0.0, false));
            float x2 = mapper.ToValueY(mapper.ToDisplayX(1.0, false));
            GraphicsState state = g.Save();
            g.IntersectClip(mapper.Bounds);
            for (int i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe stripe = axis.Stripes[i];
                double from = stripe.From;
                double to = stripe.To;
                float y1 = mapper.ToValueX(mapper.ToPixels(mapper.SecondaryValueToScale(from)));
                float y2 = mapper.ToValueX(mapper.ToPixels(mapper.SecondaryValueToScale(to)));
                Fill fill = this.styleProvider.ResolveStripeFill(stripe);
                ChartDrawingHelpers.FillRectShape(g, x1, y1, x2, y2, fill);
                fill.ReleaseResources(this.AntiAlias);
            }
            g.Restore(state);
        }

        /// <summary>
        /// Draws a full-height vertical line at each value in the mapper's PrimaryTicks, the minor
        /// positions of the X scale. It uses the axis's minor grid line style and draws nothing
        /// when the minor grid is hidden.
        /// </summary>
        private void DrawXMinorGridLines(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, ValueAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line line = this.styleProvider.ResolveValueAxisMinorGridLine(axis);
                float y1 = mapper.ToValueX(mapper.ToPixels(0.0, false));
                float y2 = mapper.ToValueX(mapper.ToPixels(1.0, false));
                foreach (double value in mapper.PrimaryTicks)
                {
                    float x = mapper.ToValueY(mapper.ToDisplayX(value));
                    ChartDrawingHelpers.DrawClippedLine(g, x, y1, x, y2, line);
                }
            }
        }

        /// <summary>
        /// Draws a full-width horizontal line at each of the mapper's SecondaryTicks using the Y
        /// axis's minor grid style. Nothing is drawn when the minor grid is hidden.
        /// </summary>
        private void DrawYMinorGridLines(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, ValueAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line line = this.styleProvider.ResolveValueAxisMinorGridLine(axis);
                float x1 = mapper.ToValueY(mapper.ToDisplayX(0.0, false));
                float x2 = mapper.ToValueY(mapper.ToDisplayX(1.0, false));
                foreach (double value in mapper.SecondaryTicks)
                {
                    float y = mapper.ToValueX(mapper.ToPixels(value));
                    ChartDrawingHelpers.DrawClippedLine(g, x1, y, x2, y, line);
                }
            }
        }

        /// <summary>
        /// Vertical major grid lines for an X axis, placed at the mapper's Minimums collection and
        /// drawn with the axis's major grid line style.
        /// </summary>
        private void DrawXMajorGridLines(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, ValueAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line line = this.styleProvider.ResolveValueAxisMajorGridLine(axis);
                float y1 = mapper.ToValueX(mapper.ToPixels(0.0, false));
                float y2 = mapper.ToValueX(mapper.ToPixels(1.0, false));
                foreach (double value in mapper.Minimums)
                {
                    float x = mapper.ToValueY(mapper.ToDisplayX(value));
                    ChartDrawingHelpers.DrawClippedLine(g, x, y1, x, y2, line);
                }
            }
        }

        /// <summary>
        /// Horizontal major grid lines for a Y axis, placed at the mapper's Maximums collection.
        /// </summary>
        private void DrawYMajorGridLines(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, ValueAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line line = this.styleProvider.ResolveValueAxisMajorGridLine(axis);
                float x1 = mapper.ToValueY(mapper.ToDisplayX(0.0, false));
                float x2 = mapper.ToValueY(mapper.ToDisplayX(1.0, false));
                foreach (double value in mapper.Maximums)
                {
                    float y = mapper.ToValueX(mapper.ToPixels(value));
                    ChartDrawingHelpers.DrawClippedLine(g, x1, y, x2, y, line);
                }
            }
        }

        /// <summary>
        /// Draws a horizontal ruler for an X axis, then its minor and major ticks as short vertical
        /// marks. The ruler sits RulerOffset away from the axis position, scaled by TitleBounds and
        /// signed by direction. Each tick starts on the ruler and runs further out by its tick
        /// length.
        /// </summary>
        private void DrawXRuler(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, ValueAxis axis)
        {
            if (axis.RulerVisible)
            {
                Line line = this.styleProvider.ResolveValueAxisRulerLine(axis);
                double axisValue;
                float direction;
                float x1;
                float x2;
                float y1;
                float y2;
                this.GetXRulerGeometry(mapper, axis, axis.Position, out axisValue, out direction, out x1, out y1, out x2, out y2);
                ChartDrawingHelpers.DrawClippedLine(g, x1, y1, x2, y2, line);
                if (axis.MinorTickVisible)
                {
                    float minorTickLength = axis.MinorTickLength;
                    foreach (double value in mapper.PrimaryTicks)
                    {
                        float x = mapper.ToValueY(mapper.ToDisplayX(value));
                        // Example: axis pixel 200, TitleBounds 1, direction -1, RulerOffset 0,
                        // MinorTickLength 4 gives a tick from 200 to 196, so it grows away from
                        // the plot in whichever direction GetValueAxisPosition reports.
                        float tickStart = mapper.ToValueX(mapper.ToPixels(axisValue, false) + (this.TitleBounds * direction * axis.RulerOffset));
                        float tickEnd = mapper.ToValueX(mapper.ToPixels(axisValue, false) + (this.TitleBounds * direction * (axis.RulerOffset + minorTickLength)));
                        ChartDrawingHelpers.DrawClippedLine(g, x, tickStart, x, tickEnd, line);
                    }
                }
                // Major ticks are drawn after minor ticks with the same ruler line style, so a
                // major tick covers a minor tick at the same value. They are placed at Minimums,
                // the same values the X major grid uses.
                if (axis.MajorTickVisible)
                {
                    float majorTickLength = axis.MajorTickLength;
                    foreach (double value in mapper.Minimums)
                    {
                        float x = mapper.ToValueY(mapper.ToDisplayX(value));
                        float tickStart = mapper.ToValueX(mapper.ToPixels(axisValue, false) + (this.TitleBounds * direction * axis.RulerOffset));
                        float tickEnd = mapper.ToValueX(mapper.ToPixels(axisValue, false) + (this.TitleBounds * direction * (axis.RulerOffset + majorTickLength)));
                        ChartDrawingHelpers.DrawClippedLine(g, x, tickStart, x, tickEnd, line);
                    }
                }
            }
        }

        /// <summary>
        /// Works out the X ruler as a horizontal segment across the full plot width. Its vertical
        /// position is the axis value from GetValueAxisPosition, moved by TitleBounds × direction ×
        /// RulerOffset. The axis value and direction are also returned so DrawXRuler can place its
        /// ticks from the same origin.
        /// </summary>
        private void GetXRulerGeometry(CoordinateMapper2D mapper, ValueAxis axis, AxisPosition position, out double axisValue, out float direction, out float x1, out float y1, out float x2, out float y2)
        {
            AxisLayoutHelper.GetValueAxisPosition(axis, mapper, out axisValue, out direction);
            float left = mapper.ToValueY(mapper.ToDisplayX(0.0, false));
            float right = mapper.ToValueY(mapper.ToDisplayX(1.0, false));
            float y = mapper.ToValueX(mapper.ToPixels(axisValue, false) + (this.TitleBounds * direction * axis.RulerOffset));
            x1 = left;
            x2 = right;
            y2 = y;
            // Both ends share one y, so the ruler is exactly horizontal.
            y1 = y2;
        }

        /// <summary>
        /// Vertical counterpart of DrawXRuler. The ruler runs the full plot height at an offset
        /// horizontal position, and the ticks are horizontal marks at SecondaryTicks (minor) and
        /// Maximums (major).
        /// </summary>
        private void DrawYRuler(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, ValueAxis axis)
        {
            if (axis.RulerVisible)
            {
                Line line = this.styleProvider.ResolveValueAxisRulerLine(axis);
                double axisValue;
                float direction;
                float x1;
                float y1;
                float x2;
                float y2;
                this.GetYRulerGeometry(mapper, axis, out axisValue, out direction, out x1, out y1, out x2, out y2);
                ChartDrawingHelpers.DrawClippedLine(g, x1, y1, x2, y2, line);
                if (axis.MinorTickVisible)
                {
                    float minorTickLength = axis.MinorTickLength;
                    foreach (double value in mapper.SecondaryTicks)
                    {
                        float y = mapper.ToValueX(mapper.ToPixels(value));
                        // Tick ends are measured along the display X direction from the axis
                        // value. The same offset-plus-length rule as the X ruler makes ticks grow
                        // away from the ruler by MinorTickLength × TitleBounds.
                        float tickStart = mapper.ToValueY(mapper.ToDisplayX(axisValue, false) + (this.TitleBounds * direction * axis.RulerOffset));
                        float tickEnd = mapper.ToValueY(mapper.ToDisplayX(axisValue, false) + (this.TitleBounds * direction * (axis.RulerOffset + minorTickLength)));
                        ChartDrawingHelpers.DrawClippedLine(g, tickStart, y, tickEnd, y, line);
                    }
                }
                if (axis.MajorTickVisible)
                {
                    float majorTickLength = axis.MajorTickLength;
                    foreach (double value in mapper.Maximums)
                    {
                        float y = mapper.ToValueX(mapper.ToPixels(value));
                        float tickStart = mapper.ToValueY(mapper.ToDisplayX(axisValue, false) + (this.TitleBounds * direction * axis.RulerOffset));
                        float tickEnd = mapper.ToValueY(mapper.ToDisplayX(axisValue, false) + (this.TitleBounds * direction * (axis.RulerOffset + majorTickLength)));
                        ChartDrawingHelpers.DrawClippedLine(g, tickStart, y, tickEnd, y, line);
                    }
                }
            }
        }

        /// <summary>
        /// Gives the Y ruler as a vertical segment from normalized 0 to 1 on the Y direction, at
        /// the axis position shifted by the ruler offset. It also returns the axis value and
        /// direction that the tick placement reuses.
        /// </summary>
        private void GetYRulerGeometry(CoordinateMapper2D mapper, ValueAxis axis, out double axisValue, out float direction, out float x1, out float y1, out float x2, out float y2)
        {
            AxisLayoutHelper.GetValueAxisPosition(axis, mapper, out axisValue, out direction);
            float x = mapper.ToValueY(mapper.ToDisplayX(axisValue, false) + (this.TitleBounds * direction * axis.RulerOffset));
            float start = mapper.ToValueX(mapper.ToPixels(0.0, false));
            float end = mapper.ToValueX(mapper.ToPixels(1.0, false));
            x1 = x;
            x2 = x;
            y1 = start;
            y2 = end;
        }

        /// <summary>
        /// Paints the labels and title of a horizontal value axis through an XYAxisPainter built
        /// with its orientation flag false. The painter's anti-alias flag and font scale are copied
        /// from this renderer first, and each part is drawn only when visible.
        /// </summary>
        private void DrawHorizontalAxisLabels(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, ValueAxis axis)
        {
            AxisPainterBase painter = new XYAxisPainter(axis, mapper, this.styleProvider, plotArea, false, false);
            painter.IsActive = this.AntiAlias;
            ((LabelTextRenderer)painter).FontScale = this.lineScale;
            if (axis.LabelVisible)
            {
                painter.Paint(g, 1f);
            }
            if (axis.TitleVisible)
            {
                painter.PaintTitle(g, 1f);
            }
        }

        /// <summary>
        /// Same as DrawHorizontalAxisLabels, except the painter is built with the orientation flag
        /// true for a vertical axis.
        /// </summary>
        private void DrawVerticalAxisLabels(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, ValueAxis axis)
        {
            AxisPainterBase painter = new XYAxisPainter(axis, mapper, this.styleProvider, plotArea, true, false);
            painter.IsActive = this.AntiAlias;
            ((LabelTextRenderer)painter).FontScale = this.lineScale;
            if (axis.LabelVisible)
            {
                painter.Paint(g, 1f);
            }
            if (axis.TitleVisible)
            {
                painter.PaintTitle(g, 1f);
            }
        }

        /// <summary>
        /// Turns a point series into pixel marker rectangles, label elements and error bars. Index
        /// i in Points and Labels matches data point i. Points that are not finite or fall outside
        /// the mapper's bounds leave null entries, so draw, hit test and labels all skip them.
        /// </summary>
        private XYPointErrorBars BuildPointSeriesCache(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, XYPointSeries series, int seriesIndex)
        {
            // singleColor holds only when the plot has more than one series and color variation
            // across series is off. It is passed to every style lookup so markers resolve to the
            // series color rather than per-point colors.
            bool singleColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            XYPointErrorBars cache = new XYPointErrorBars(series.Count);
            bool hasXValues = series.XValues.Count > 0;
            for (int i = 0; i < series.Count; i++)
            {
                // Without X values, the point's 1-based position serves as X, so index 2 is
                // plotted at x = 3.
                double x = hasXValues ? series.XValues[i] : i + 1;
                double y = series.YValues[i];
                if (ChartHelpers.IsFiniteValue(x) && ChartHelpers.IsFiniteValue(y) && mapper.IsWithinBounds(x, y))
                {
                    // The marker rectangle is centered on the data point. With marker size 8 and
                    // the point at pixel (100, 50), the box spans 96..104 by 46..54.
                    float markerSize = ChartHelpers.GetMarkerSize(this.styleProvider.ResolveXYPointMarker(series, seriesIndex, i, singleColor));
                    float left = mapper.ToValueY(mapper.ToDisplayX(x) - (markerSize / 2f));
                    float top = mapper.ToValueX(mapper.ToPixels(y) - (markerSize / 2f));
                    float right = mapper.ToValueY(mapper.ToDisplayX(x) + (markerSize / 2f));
                    float bottom = mapper.ToValueX(mapper.ToPixels(y) + (markerSize / 2f));
                    // Only points that pass the finite and bounds checks are added to the
                    // accumulated totals.
                    cache.Accumulate(x, y);
                    cache.Points[i] = new IndexedElement(left, top, right, bottom, i);
                    if (series.LabelVisible)
                    {
                        bool textFlag;
                        // A label element is built only for non-empty text. The label is laid out
                        // against the marker rectangle.
                        string text = ChartHelpers.GetPlotPointText(plotArea, series, i, out textFlag);
                        if (text.Length > 0)
                        {
                            Font font = this.styleProvider.ResolveSeriesLabelFont(series, seriesIndex, i);
                            bool scaledFont = false;
                            // When TitleBounds is not 1, the label font is replaced by a scaled
                            // copy. That copy is disposed right after BarLabelElement is
                            // constructed, while the resolved font itself is never disposed here.
                            if (this.TitleBounds != 1f)
                            {
                                font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
                                scaledFont = true;
                            }
                            cache.Labels[i] = new BarLabelElement(g, base.TitleBounds.Size, left, top, right, bottom, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
                            if (scaledFont)
                            {
                                font.Dispose();
                            }
                        }
                    }
                }
            }
            // Error bars are added once all points are placed, using the same mapper, so they
            // share the markers' coordinates.
            cache.AddErrorBars(series, mapper);
            return cache;
        }

        /// <summary>
        /// Rebuilds the point cache and returns a hit for the first point, in index order, whose
        /// marker rectangle contains (x, y). Overlapping markers therefore report the lowest index.
        /// Returns null when nothing is hit.
        /// </summary>
        private HitTest HitTestPointSeries(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, XYPointSeries series, int seriesIndex, float x, float y)
        {
            XYPointErrorBars cache = this.BuildPointSeriesCache(g, mapper, plotArea, series, seriesIndex);
            for (int i = 0; i < series.Count; i++)
            {
                IndexedElement item = cache.Points[i];
                if (item != null)
                {
                    float left = item.LeftMargin;
                    float top = item.TopMargin;
                    float right = item.RightMargin;
                    float bottom = item.BottomMargin;
                    if (ChartDrawingHelpers.IsPointInRegion(x, y, left, top, right, bottom))
                    {
                        return new SeriesHitTest(plotArea, null, series, i);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Draws error bars clipped to the plot bounds, then fills and outlines each marker after
        /// the clip is restored. Markers near the plot edge stay whole and are drawn on top of the
        /// error bars.
        /// </summary>
        private void DrawPointSeries(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, XYPointSeries series, int seriesIndex)
        {
            bool singleColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            XYPointErrorBars cache = this.BuildPointSeriesCache(g, mapper, plotArea, series, seriesIndex);
            GraphicsState state = g.Save();
            g.IntersectClip(mapper.Bounds);
            ErrorBarElement[] errorBars = cache.ErrorBars.ToArray();
            if (errorBars != null && errorBars.Length != 0)
            {
                ChartDrawingHelpers.DrawErrorBars(g, series, errorBars, true, this.styleProvider);
            }
            g.Restore(state);
            for (int i = 0; i < series.Count; i++)
            {
                IndexedElement item = cache.Points[i];
                if (item != null)
                {
                    float left = item.LeftMargin;
                    float top = item.TopMargin;
                    float right = item.RightMargin;
                    float bottom = item.BottomMargin;
                    // Border, fill and marker shape are resolved per point and with singleColor,
                    // so per-point styles can override the series style. The fill is released
                    // after the marker is drawn.
                    Line line = this.styleProvider.ResolveXYPointBorder(series, seriesIndex, i, singleColor);
                    Fill fill = this.styleProvider.ResolveXYPointFill(series, seriesIndex, i, singleColor);
                    Marker marker = this.styleProvider.ResolveXYPointMarker(series, seriesIndex, i, singleColor);
                    ChartDrawingHelpers.FillMarker(g, left, top, right, bottom, marker, fill);
                    ChartDrawingHelpers.DrawMarker(g, left, top, right, bottom, marker, line);
                    fill.ReleaseResources(this.AntiAlias);
                }
            }
        }

        /// <summary>
        /// Rebuilds the point cache and draws each non-null label element. The point text is
        /// fetched again for its flag, because the cache stores only the laid-out element.
        /// </summary>
        private void DrawPointSeriesLabels(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, XYPointSeries series, int seriesIndex)
        {
            XYPointErrorBars cache = this.BuildPointSeriesCache(g, mapper, plotArea, series, seriesIndex);
            SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(false);
            labelRenderer.IsActive = this.AntiAlias;
            labelRenderer.FontScale = this.lineScale;
            for (int i = 0; i < series.Count; i++)
            {
                PaddedTextElement label = cache.Labels[i];
                if (label != null)
                {
                    bool textFlag;
                    string text = ChartHelpers.GetPlotPointText(plotArea, series, i, out textFlag);
                    labelRenderer.DrawSeriesLabel(g, label, text, this.styleProvider, series, seriesIndex, i, textFlag);
                }
            }
        }

        /// <summary>
        /// Turns a line series into connecting line pieces, marker rectangles, labels and error
        /// bars. The piece stored at Segments[i] joins point i-1 to point i, so index 0 never has
        /// one. With smoothing, each piece holds 8 sub-lines following spline curves for X and Y.
        /// Without smoothing, it holds a single straight line.
        /// </summary>
        private XYLineErrorBars BuildLineSeriesCache(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, XYLineSeries series, int seriesIndex)
        {
            bool singleColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            XYLineErrorBars cache = new XYLineErrorBars(series.Count);
            bool smoothedLine = series.SmoothedLine;
            bool hasXValues = series.XValues.Count > 0;
            // previousX and previousY are updated on every pass, including points that fail the
            // finite check. A non-finite point therefore breaks the line on both sides: the piece
            // ending at it fails the outer check, and the piece starting from it fails the
            // previous-point check.
            double previousX = 0.0;
            double previousY = 0.0;
            // Spline pieces are built separately for X and Y. The same parameter then gives both
            // coordinates of a curve sample.
            ChartHelpers.SplineSegment[] xSegments = smoothedLine ? ChartHelpers.BuildSplineSegments(series.XValues) : null;
            ChartHelpers.SplineSegment[] ySegments = smoothedLine ? ChartHelpers.BuildSplineSegments(series.YValues) : null;
            for (int i = 0; i < series.Count; i++)
            {
                double x = hasXValues ? series.XValues[i] : i + 1;
                double y = series.YValues[i];
                if (ChartHelpers.IsFiniteValue(x) && ChartHelpers.IsFiniteValue(y))
                {
                    // Every finite point adds to the totals, even one outside the bounds. This
                    // differs from the point and bubble builders, which check bounds first.
                    cache.Accumulate(x, y);
                    // A piece is built only when both ends are finite and IsWithinRectangle
                    // accepts the pair, so a line crossing part of the range can still be kept
                    // even if one point is out of bounds.
                    if (i > 0 && ChartHelpers.IsFiniteValue(previousX) && ChartHelpers.IsFiniteValue(previousY) && mapper.IsWithinRectangle(previousX, previousY, x, y))
                    {
                        float startX = mapper.ToValueY(mapper.ToDisplayX(previousX));
                        float startY = mapper.ToValueX(mapper.ToPixels(previousY));
                        float endX = mapper.ToValueY(mapper.ToDisplayX(x));
                        float endY = mapper.ToValueX(mapper.ToPixels(y));
                        if (smoothedLine)
                        {
                            // Eight sub-lines: seven run between successive spline samples at
                            // eighths, and the last one closes onto the exact end point, so the
                            // curve meets the marker position.
                            cache.Segments[i] = new LineSegmentGroup(8);
                            for (int j = 0; j < 7; j++)
                            {
                                // Without X values, the X of a sample is the spline parameter
                                // plus one, matching the 1-based point positions.
                                float nextX = mapper.ToValueY(mapper.ToDisplayX(hasXValues ? xSegments[i - 1].Evaluate((i - 1) + ((j + 1) / 8.0)) : (i + ((j + 1) / 8.0))));
                                float nextY = mapper.ToValueX(mapper.ToPixels(ySegments[i - 1].Evaluate((i - 1) + ((j + 1) / 8.0))));
                                // A sub-line whose ends are not finite is left null, leaving a
                                // small gap in the curve instead of a line to an invalid pixel.
                                // The next sub-line still starts from the failed sample.
                                if (ChartHelpers.IsFiniteValue(startX) && ChartHelpers.IsFiniteValue(startY) && ChartHelpers.IsFiniteValue(nextX) && ChartHelpers.IsFiniteValue(nextY))
                                {
                                    cache.Segments[i].Lines[j] = new LineSegment(startX, startY, nextX, nextY);
                                }
                                startX = nextX;
                                startY = nextY;
                            }
                            if (ChartHelpers.IsFiniteValue(startX) && ChartHelpers.IsFiniteValue(startY) && ChartHelpers.IsFiniteValue(endX) && ChartHelpers.IsFiniteValue(endY))
                            {
                                cache.Segments[i].Lines[7] = new LineSegment(startX, startY, endX, endY);
                            }
                        }
                        else
                        {
                            cache.Segments[i] = new LineSegmentGroup(1);
                            cache.Segments[i].Lines[0] = new LineSegment(startX, startY, endX, endY);
                        }
                    }
                    // Markers and labels need the point itself inside the bounds, which is
                    // stricter than the pair test used for pieces.
                    if (mapper.IsWithinBounds(x, y))
                    {
                        // Marker rectangles are centered like point-series markers, sized from the
                        // line-point marker style.
                        float markerSize = ChartHelpers.GetMarkerSize(this.styleProvider.ResolveXYLinePointMarker(series, seriesIndex, i, singleColor));
                        float left = mapper.ToValueY(mapper.ToDisplayX(x) - (markerSize / 2f));
                        float top = mapper.ToValueX(mapper.ToPixels(y) - (markerSize / 2f));
                        float right = mapper.ToValueY(mapper.ToDisplayX(x) + (markerSize / 2f));
                        float bottom = mapper.ToValueX(mapper.ToPixels(y) + (markerSize / 2f));
                        cache.Points[i] = new IndexedElement(left, top, right, bottom, i);
                        if (series.LabelVisible)
                        {
                            bool textFlag;
                            string text = ChartHelpers.GetPlotPointText(plotArea, series, i, out textFlag);
                            if (text.Length > 0)
                            {
                                Font font = this.styleProvider.ResolveSeriesLabelFont(series, seriesIndex, i);
                                bool scaledFont = false;
                                if (this.TitleBounds != 1f)
                                {
                                    font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
                                    scaledFont = true;
                                }
                                cache.Labels[i] = new BarLabelElement(g, base.TitleBounds.Size, left, top, right, bottom, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
                                if (scaledFont)
                                {
                                    font.Dispose();
                                }
                            }
                        }
                    }
                }
                previousX = x;
                previousY = y;
            }
            // Error bars are computed after the loop, from the same series and mapper.
            cache.AddErrorBars(series, mapper);
            return cache;
        }

        /// <summary>
        /// Rebuilds the line cache and tests line pieces before markers, so a click near a line
        /// returns the index of the piece's end point even when a marker also contains the spot.
        /// Returns null when neither matches.
        /// </summary>
        private HitTest HitTestLineSeries(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, XYLineSeries series, int seriesIndex, float x, float y)
        {
            XYLineErrorBars cache = this.BuildLineSeriesCache(g, mapper, plotArea, series, seriesIndex);
            // Starting at 1 matches the rule that Segments[0] is never set.
            for (int i = 1; i < series.Count; i++)
            {
                LineSegmentGroup group = cache.Segments[i];
                if (group != null)
                {
                    for (int j = 0; j < group.Lines.Length; j++)
                    {
                        LineSegment segment = group.Lines[j];
                        if (segment != null)
                        {
                            float left = segment.Left;
                            float top = segment.Top;
                            float right = segment.Right;
                            float bottom = segment.Bottom;
                            // The four values are the sub-line's start and end coordinates, passed
                            // to the near-segment test, not a bounding box.
                            if (ChartDrawingHelpers.IsPointNearSegment(x, y, left, top, right, bottom))
                            {
                                return new SeriesHitTest(plotArea, null, series, i);
                            }
                        }
                    }
                }
            }
            for (int k = 0; k < series.Count; k++)
            {
                IndexedElement item = cache.Points[k];
                if (item != null)
                {
                    float left = item.LeftMargin;
                    float top = item.TopMargin;
                    float right = item.RightMargin;
                    float bottom = item.BottomMargin;
                    if (ChartDrawingHelpers.IsPointInRegion(x, y, left, top, right, bottom))
                    {
                        return new SeriesHitTest(plotArea, null, series, k);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Draws error bars and line pieces clipped to the plot bounds, then markers unclipped on
        /// top. For EnhancedSolidLine styles, arrowheads are kept only where a visible run of line
        /// starts or ends, not on every sub-line.
        /// </summary>
        private void DrawLineSeries(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, XYLineSeries series, int seriesIndex, Dictionary<Series, ErrorBarElement[]> errorBarMap)
        {
            XYLineErrorBars cache = this.BuildLineSeriesCache(g, mapper, plotArea, series, seriesIndex);
            GraphicsState state = g.Save();
            g.IntersectClip(mapper.Bounds);
            ErrorBarElement[] errorBars = cache.ErrorBars.ToArray();
            if (errorBars != null && errorBars.Length != 0)
            {
                ChartDrawingHelpers.DrawErrorBars(g, series, errorBars, true, this.styleProvider);
            }
            int count = series.Count;
            bool singleColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            for (int i = 1; i < count; i++)
            {
                LineSegmentGroup group = cache.Segments[i];
                if (group != null)
                {
                    for (int j = 0; j < group.Lines.Length; j++)
                    {
                        LineSegment segment = group.Lines[j];
                        if (segment != null)
                        {
                            float left = segment.Left;
                            float top = segment.Top;
                            float right = segment.Right;
                            float bottom = segment.Bottom;
                            bool hasOwnLine = false;
                            bool previousHasOwnLine = false;
                            bool nextHasOwnLine = false;
                            // Styles are resolved for this point and both neighbors. hasOwnLine
                            // tells whether a point has its own line style, which decides if a
                            // neighboring piece counts as a separate run for arrow placement.
                            Line line = this.styleProvider.ResolveXYLineBorderWithFallback(series, seriesIndex, i, false, out hasOwnLine, singleColor);
                            Line previousLine = this.styleProvider.ResolveXYLineBorderWithFallback(series, seriesIndex, i - 1, false, out previousHasOwnLine, singleColor);
                            Line nextLine = this.styleProvider.ResolveXYLineBorderWithFallback(series, seriesIndex, i + 1, false, out nextHasOwnLine, singleColor);
                            if (line is EnhancedSolidLine)
                            {
                                EnhancedSolidLine enhancedSolidLine = line as EnhancedSolidLine;
                                if (j != 0 && j != group.Lines.Length - 1)
                                {
                                    line = new SolidLine(enhancedSolidLine.Color, enhancedSolidLine.Width);
                                }
                                // A fresh EnhancedSolidLine copies every property of the resolved
                                // style. Only this copy has its arrows turned off, so the resolved
                                // style object is left as it was.
                                EnhancedSolidLine enhancedSolidLine2 = new EnhancedSolidLine(enhancedSolidLine.Color, enhancedSolidLine.Width, enhancedSolidLine.CompoundType, enhancedSolidLine.DashType, enhancedSolidLine.CapType, enhancedSolidLine.JoinType, enhancedSolidLine.BeginArrowType, enhancedSolidLine.EndArrowType, enhancedSolidLine.BeginArrowSize, enhancedSolidLine.EndArrowSize);
                                if (hasOwnLine)
                                {
                                    // With its own style, the begin arrow is dropped on inner
                                    // sub-lines unless this is the first piece with a neighbor
                                    // lacking its own style. It is kept on the first sub-line
                                    // unless a styled previous point starts a separate run.
                                    // Example: i = 1, j = 0 keeps the begin arrow because both
                                    // conditions are false.
                                    if (j != 0 && (previousHasOwnLine || i != 1) || (!(i == 1) && previousHasOwnLine))
                                    {
                                        enhancedSolidLine2.BeginArrowType = ArrowType.NoArrow;
                                    }
                                    // End arrows follow the same rule at the other end, using the
                                    // next point's style and the last piece (i = count - 1).
                                    if (j != group.Lines.Length - 1 && (nextHasOwnLine || i != count - 1) || (!(i == count - 1) && nextHasOwnLine))
                                    {
                                        enhancedSolidLine2.EndArrowType = ArrowType.NoArrow;
                                    }
                                }
                                else
                                {
                                    // Without its own style, arrows are kept only on the group's
                                    // outer sub-lines. A straight piece has one sub-line, which is
                                    // both first and last, so every straight piece keeps both
                                    // arrows.
                                    if (j != 0)
                                    {
                                        enhancedSolidLine2.BeginArrowType = ArrowType.NoArrow;
                                    }
                                    if (j != group.Lines.Length - 1)
                                    {
                                        enhancedSolidLine2.EndArrowType = ArrowType.NoArrow;
                                    }
                                }
                                // The copy is always what gets drawn for an enhanced style, so any
                                // earlier reassignment of line in this branch has no effect on
                                // output.
                                line = enhancedSolidLine2;
                            }
                            ChartDrawingHelpers.DrawClippedLine(g, left, top, right, bottom, line);
                        }
                    }
                }
            }
            g.Restore(state);
            // Markers are drawn after the clip is restored and over the lines, using the
            // line-point border, fill and marker styles.
            for (int k = 0; k < series.Count; k++)
            {
                IndexedElement item = cache.Points[k];
                if (item != null)
                {
                    float left = item.LeftMargin;
                    float top = item.TopMargin;
                    float right = item.RightMargin;
                    float bottom = item.BottomMargin;
                    Line line = this.styleProvider.ResolveXYLinePointBorder(series, seriesIndex, k, singleColor);
                    Fill fill = this.styleProvider.ResolveXYLinePointFill(series, seriesIndex, k, singleColor);
                    Marker marker = this.styleProvider.ResolveXYLinePointMarker(series, seriesIndex, k, singleColor);
                    ChartDrawingHelpers.FillMarker(g, left, top, right, bottom, marker, fill);
                    ChartDrawingHelpers.DrawMarker(g, left, top, right, bottom, marker, line);
                    fill.ReleaseResources(this.AntiAlias);
                }
            }
        }

        /// <summary>
        /// Rebuilds the line cache and draws every non-null label, re-reading the point text to get
        /// its flag.
        /// </summary>
        private void DrawLineSeriesLabels(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, XYLineSeries series, int seriesIndex)
        {
            XYLineErrorBars cache = this.BuildLineSeriesCache(g, mapper, plotArea, series, seriesIndex);
            SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(false);
            labelRenderer.IsActive = this.AntiAlias;
            labelRenderer.FontScale = this.lineScale;
            for (int i = 0; i < series.Count; i++)
            {
                PaddedTextElement label = cache.Labels[i];
                if (label != null)
                {
                    bool textFlag;
                    string text = ChartHelpers.GetPlotPointText(plotArea, series, i, out textFlag);
                    labelRenderer.DrawSeriesLabel(g, label, text, this.styleProvider, series, seriesIndex, i, textFlag);
                }
            }
        }

        /// <summary>
        /// Turns a bubble series into circle rectangles, labels and error bars. Sizes are scaled
        /// against the largest size value across every bubble series in the plot area, so bubbles
        /// in different series are comparable. Bubbles holds only drawable entries. BubbleSeries
        /// also keeps zero-size ones whose size is not negative, or any when negatives are visible.
        /// </summary>
        private XYBubbleErrorBars BuildBubbleSeriesCache(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, XYBubbleSeries series, int seriesIndex)
        {
            XYBubbleErrorBars cache = new XYBubbleErrorBars(series.Count);
            bool negativeVisible = series.NegativeVisible;
            bool sizeRepresentsArea = series.SizeRepresentsArea;
            // The largest possible diameter is BubbleSize times the smaller scale factor, so
            // bubbles keep their proportion when the plot is not square.
            float maxBubbleSize = series.BubbleSize * Math.Min(mapper.ScaleX, mapper.ScaleY);
            double maxSizeValue = 0.0;
            bool hasXValues;
            // The maximum magnitude uses this series' NegativeVisible for every bubble series.
            // Zero and non-finite sizes are skipped, and negative ones count as zero when
            // negatives are hidden.
            for (int i = 0; i < plotArea.Series.Count; i++)
            {
                XYBubbleSeries xybubbleSeries = plotArea.Series[i] as XYBubbleSeries;
                if (xybubbleSeries != null)
                {
                    for (int j = 0; j < xybubbleSeries.Count; j++)
                    {
                        // A series without size values treats every point as size 1.0. If no
                        // bubble series has size values, every bubble reaches full size because
                        // the maximum is also 1.
                        double sizeValue = xybubbleSeries.SizeValues.Count > 0 ? xybubbleSeries.SizeValues[j] : 1.0;
                        if (ChartHelpers.IsFiniteValue(sizeValue) && sizeValue != 0.0)
                        {
                            double magnitude = negativeVisible ? Math.Abs(sizeValue) : Math.Max(0.0, sizeValue);
                            maxSizeValue = Math.Max(maxSizeValue, magnitude);
                        }
                    }
                }
            }
            hasXValues = series.XValues.Count > 0;
            for (int k = 0; k < series.Count; k++)
            {
                double x = hasXValues ? series.XValues[k] : k + 1;
                double y = series.YValues[k];
                double sizeValue = series.SizeValues.Count > 0 ? series.SizeValues[k] : 1.0;
                if (ChartHelpers.IsFiniteValue(x) && ChartHelpers.IsFiniteValue(y) && mapper.IsWithinBounds(x, y))
                {
                    cache.Accumulate(x, y);
                    if (ChartHelpers.IsFiniteValue(sizeValue))
                    {
                        double magnitude = negativeVisible ? Math.Abs(sizeValue) : Math.Max(0.0, sizeValue);
                        // Example: largest diameter 40, magnitude 25, maxSizeValue 100. Area mode
                        // gives 40 × √0.25 = 20, diameter mode gives 40 × 0.25 = 10. When
                        // maxSizeValue is 0, every bubble is size 0.
                        float bubbleSize = (maxSizeValue > 0.0) ? (maxBubbleSize * (float)(sizeRepresentsArea ? Math.Sqrt(magnitude / maxSizeValue) : (magnitude / maxSizeValue))) : 0f;
                        float left = mapper.ToValueY(mapper.ToDisplayX(x) - (bubbleSize / 2f));
                        float top = mapper.ToValueX(mapper.ToPixels(y) - (bubbleSize / 2f));
                        float right = mapper.ToValueY(mapper.ToDisplayX(x) + (bubbleSize / 2f));
                        float bottom = mapper.ToValueX(mapper.ToPixels(y) + (bubbleSize / 2f));
                        BubblePoint bubble = new BubblePoint(left, top, right, bottom, k);
                        // Negative sizes are kept in BubbleSeries only when negatives are visible.
                        // Hidden negatives reach this point with magnitude 0 and therefore size 0.
                        if (negativeVisible || sizeValue >= 0.0)
                        {
                            cache.BubbleSeries[k] = bubble;
                        }
                        // Only bubbles with non-zero pixel size and non-zero raw size go into
                        // Bubbles, which drives hit testing, drawing and labels. Hidden negative
                        // and zero-size points get no circle and no label.
                        if (bubbleSize != 0f && ChartHelpers.IsFiniteValue(sizeValue) && sizeValue != 0.0)
                        {
                            cache.Bubbles[k] = bubble;
                            if (series.LabelVisible)
                            {
                                bool textFlag;
                                string text = ChartHelpers.GetPlotPointText(plotArea, series, k, out textFlag);
                                if (text.Length > 0)
                                {
                                    Font font = this.styleProvider.ResolveSeriesLabelFont(series, seriesIndex, k);
                                    bool scaledFont = false;
                                    if (this.TitleBounds != 1f)
                                    {
                                        font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
                                        scaledFont = true;
                                    }
                                    cache.Labels[k] = new BarLabelElement(g, base.TitleBounds.Size, left, top, right, bottom, text, font, series.LabelTextDirection, series.LabelRotationAngle, k).GetOwner();
                                    if (scaledFont)
                                    {
                                        font.Dispose();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Error bars are added for points that passed the finite and bounds checks, after all
            // bubbles are placed.
            cache.AddErrorBars(series, mapper);
            return cache;
        }

        /// <summary>
        /// Rebuilds the bubble cache and returns the first bubble, in index order, whose bounding
        /// square contains (x, y). The test uses the rectangle, not the circle, so corners just
        /// outside the circle still count. Returns null when none match.
        /// </summary>
        private HitTest HitTestBubbleSeries(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, XYBubbleSeries series, int seriesIndex, float x, float y)
        {
            XYBubbleErrorBars cache = this.BuildBubbleSeriesCache(g, mapper, plotArea, series, seriesIndex);
            for (int i = 0; i < series.Count; i++)
            {
                BubblePoint bubble = cache.Bubbles[i];
                if (bubble != null)
                {
                    float left = bubble.Left;
                    float top = bubble.Top;
                    float right = bubble.Right;
                    float bottom = bubble.Bottom;
                    if (ChartDrawingHelpers.IsPointInRegion(x, y, left, top, right, bottom))
                    {
                        return new SeriesHitTest(plotArea, null, series, i);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Draws error bars clipped to the plot bounds, then each bubble as a filled and outlined
        /// circle after the clip is restored. Later indices are painted over earlier ones where
        /// they overlap.
        /// </summary>
        private void DrawBubbleSeries(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, XYBubbleSeries series, int seriesIndex)
        {
            XYBubbleErrorBars cache = this.BuildBubbleSeriesCache(g, mapper, plotArea, series, seriesIndex);
            bool singleColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            GraphicsState state = g.Save();
            g.IntersectClip(mapper.Bounds);
            ErrorBarElement[] errorBars = cache.ErrorBars.ToArray();
            if (errorBars != null && errorBars.Length != 0)
            {
                ChartDrawingHelpers.DrawErrorBars(g, series, errorBars, true, this.styleProvider);
            }
            g.Restore(state);
            for (int i = 0; i < series.Count; i++)
            {
                BubblePoint bubble = cache.Bubbles[i];
                if (bubble != null)
                {
                    float left = bubble.Left;
                    float top = bubble.Top;
                    float right = bubble.Right;
                    float bottom = bubble.Bottom;
                    // Negative is judged from the raw size value, so a negative size shown by
                    // NegativeVisible uses the negative border and fill. Only the positive fill
                    // takes singleColor.
                    bool negative = ((series.SizeValues.Count > 0) ? series.SizeValues[i] : 1.0) < 0.0;
                    Line line = negative ? this.styleProvider.ResolveBubbleNegativeBorder(series, seriesIndex, i) : this.styleProvider.ResolveBubblePositiveBorder(series, seriesIndex, i);
                    Fill fill = negative ? this.styleProvider.ResolveBubbleNegativeFill(series, seriesIndex, i) : this.styleProvider.ResolveBubblePositiveFill(series, seriesIndex, i, singleColor);
                    ChartDrawingHelpers.FillMarkerShape(g, left, top, right, bottom, MarkerShape.Circle, fill);
                    // The final false is passed unchanged to DrawMarkerShape.
                    ChartDrawingHelpers.DrawMarkerShape(g, left, top, right, bottom, MarkerShape.Circle, line, false);
                    fill.ReleaseResources(this.AntiAlias);
                }
            }
        }

        /// <summary>
        /// Rebuilds the bubble cache and draws every non-null label. Only non-zero bubbles that
        /// passed the checks carry labels.
        /// </summary>
        private void DrawBubbleSeriesLabels(Graphics g, CoordinateMapper2D mapper, XYPlotArea plotArea, XYBubbleSeries series, int seriesIndex)
        {
            XYBubbleErrorBars cache = this.BuildBubbleSeriesCache(g, mapper, plotArea, series, seriesIndex);
            SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(false);
            labelRenderer.IsActive = this.AntiAlias;
            labelRenderer.FontScale = this.lineScale;
            for (int i = 0; i < series.Count; i++)
            {
                PaddedTextElement label = cache.Labels[i];
                if (label != null)
                {
                    bool textFlag;
                    string text = ChartHelpers.GetPlotPointText(plotArea, series, i, out textFlag);
                    labelRenderer.DrawSeriesLabel(g, label, text, this.styleProvider, series, seriesIndex, i, textFlag);
                }
            }
        }
	}
}
