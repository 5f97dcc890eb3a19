/*
 * Lays out and draws three-dimensional stacked line, single area and stacked area series for one
 * depth slot of the plot. Each kind has a builder that turns series values into display-space
 * segments, marker boxes, label bounds and drop lines. Its draw method and its label method each
 * rebuild that layout and then render it. The stacked kinds first sum absolute values per slot,
 * which percent mode divides by, and then walk the series in order, adding each visible value to a
 * per-slot baseline that the next series stands on. In pick mode the three draw methods give each
 * piece they draw a colour from a counter and record its id bits in pickIdMap, then restore
 * pickIdBits afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Public class to render charts with a background and a plot area in 3D.
	/// </summary>
	public partial class Chart3DRenderer : ChartRenderer
	{
		/// <summary>
		/// Builds per-series segments, marker boxes, label bounds and drop lines for a stacked line
		/// group. Each series sits on top of the running sum of the visible series before it.
		/// Hidden series still get an empty LineLayout, so layout.Items stays index-aligned with
		/// stackedSeries.Series.
		/// </summary>
		private StackedLineLayout BuildStackedLineLayout(PlotContext2 plot, YPlotArea plotArea, StackedLineSeries stackedSeries, int depthIndex)
		{
			StackedLineLayout layout = new StackedLineLayout(stackedSeries.Series.Count);
			bool Percent = stackedSeries.Percent;
			float GapDepth = stackedSeries.GapDepth;
			// The slab for this depth slot is centred on depthIndex with a half-width of
			// 1/(2(GapDepth+1)) before conversion. GapDepth 1 gives depthIndex ± 0.25 and GapDepth
			// 0 gives ± 0.5, so a larger gap makes a thinner slab.
			float zFront = plot.ToDisplayY(depthIndex - 1.0 / (2.0 * (GapDepth + 1.0)));
			float zBack = plot.ToDisplayY(depthIndex + 1.0 / (2.0 * (GapDepth + 1.0)));
			// With date values the scale supplies one shared list of point indexes, so every
			// series is walked over the same Indexes.Count slots. Otherwise each series is walked
			// over its own Count.
			bool grouped = plot.Scale.UseDateValues;
			int pointCount = (grouped ? plot.Scale.Indexes.Count : stackedSeries.Count);
			int lastCategory = 0;
			// totals holds the sum of absolute finite values per slot and is used only as the
			// percent divisor. baselines holds the signed running sum of the series already laid
			// out, so each series starts where the earlier ones ended at that slot.
			double[] totals = new double[pointCount];
			double[] baselines = new double[pointCount];
			// previousValue and previousTop are shared across series and are not reset between
			// them. The l > 0 check below keeps the first slot of each series from drawing a
			// segment.
			double previousValue = 0.0;
			double previousTop = 0.0;
			// First pass: totals are taken from visible series only, so hidden series neither
			// stack nor count toward percentages.
			for (int i = 0; i < stackedSeries.Series.Count; i++)
			{
				LineSeries lineSeries = stackedSeries.Series[i];
				if (GetSeriesVisible(lineSeries))
				{
					if (!grouped)
					{
						pointCount = lineSeries.Count;
					}
					for (int j = 0; j < pointCount; j++)
					{
						int pointIndex = (plot.Scale.UseDateValues ? plot.Scale.Indexes[j] : j);
						// An index of -1 marks a slot with no point in this series. Indexes past
						// the series end are skipped as well, and the slot's total stays
						// unchanged.
						if (pointIndex == -1 || pointIndex >= lineSeries.Count)
						{
							continue;
						}
						double value = lineSeries.Values[pointIndex];
						if (ChartHelpers.IsFiniteValue(value))
						{
							// Absolute values keep negative values from cancelling positive ones
							// in the divisor. For values 2, 3 and -5 at one slot, the total is 10.
							totals[j] += Math.Abs(value);
						}
					}
				}
			}
			// pointCount is reset because the first pass may have left it at the count of the last
			// visible series.
			pointCount = (grouped ? plot.Scale.Indexes.Count : stackedSeries.Count);
			for (int k = 0; k < stackedSeries.Series.Count; k++)
			{
				LineSeries lineSeries = stackedSeries.Series[k];
				if (!grouped)
				{
					pointCount = lineSeries.Count;
				}
				bool MultiColors = false;
				if (stackedSeries != null)
				{
					// MultiColors is true when the group has more than one series and per-series
					// colour variation is off. It is passed to the marker and fill style
					// resolvers.
					MultiColors = stackedSeries.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
				}
				else
				{
					MultiColors = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
				}
				LineLayout lineLayout = new LineLayout(pointCount);
				int startIndex = ChartHelpers.GetSeriesStartIndex(plot.Scale, lineSeries);
				// The layout is stored before the visibility check, so a hidden series still
				// occupies its index.
				layout.Items[k] = lineLayout;
				if (!GetSeriesVisible(lineSeries))
				{
					continue;
				}
				// For grouped points, the floor of the series' category value becomes the display
				// category.
				List<double> GroupCategory = (grouped ? new List<double>() : null);
				if (grouped)
				{
					ChartHelpers.GetCategoryValues(out GroupCategory, lineSeries);
				}
				for (int l = 0; l < pointCount; l++)
				{
					int pointIndex = (plot.Scale.UseDateValues ? plot.Scale.Indexes[l] : l);
					if (pointIndex == -1 || pointIndex >= lineSeries.Count)
					{
						continue;
					}
					double value = lineSeries.Values[pointIndex];
					int category = l;
					if (grouped)
					{
						// The floored category value is used when present and not NaN, so 4.7
						// becomes 4. Otherwise the slot number is shifted by the series start
						// index.
						if (GroupCategory != null && GroupCategory.Count > pointIndex && !double.IsNaN(GroupCategory[pointIndex]))
						{
							category = (int)Math.Floor(GroupCategory[pointIndex]);
						}
						else
						{
							category += startIndex;
						}
					}
					// Non-finite values produce no geometry and do not add to the baseline.
					// previousValue still records them, so the next point draws no connecting
					// segment.
					if (ChartHelpers.IsFiniteValue(value))
					{
						// In percent mode top and bottom are fractions of the slot total;
						// otherwise they are raw stacked sums. With values 2, 3 and -5 and a total
						// of 10, the three series get bottom/top pairs of 0/0.2, 0.2/0.5 and
						// 0.5/0. A zero total falls back to the raw sums rather than dividing.
						double top = (Percent && totals[l] != 0.0) ? ((value + baselines[l]) / totals[l]) : (value + baselines[l]);
						double bottom = ((Percent && totals[l] != 0.0) ? (baselines[l] / totals[l]) : baselines[l]);
						// A segment joins the previous top to this top only past the first slot,
						// after a finite previous value, and when the range is at least partly
						// visible. Segments are stored at the index of their end point, so index 0
						// never holds one.
						if (l > 0 && ChartHelpers.IsFiniteValue(previousValue) && plot.IsRangeVisible(category, previousTop, depthIndex, category, top, depthIndex))
						{
							// Grouped categories need not be consecutive, so the start comes from
							// the last category seen. Ungrouped categories are always one apart.
							float startZValue = (grouped ? plot.ToDisplayX(lastCategory) : plot.ToDisplayX(category - 1));
							float startYValue = plot.ToPixels(previousTop);
							float endXValue = plot.ToDisplayX(category);
							float endYValue = plot.ToPixels(top);
							lineLayout.Segments[l] = new LineSegment2(1, pointIndex);
							lineLayout.Segments[l].Curves[0] = new BezierCurve(startZValue, startYValue, zFront, endXValue, endYValue, zBack);
						}
						// The marker box extends half the resolved marker size to each side of the
						// point in display x and y, and its depth spans the slab.
						if (plot.IsPointVisible(category, top, depthIndex))
						{
							float markerSize = ChartHelpers.GetMarkerSize(styles.ResolveLinePointMarker(lineSeries, k, pointIndex, true, MultiColors));
							float left = plot.ToDisplayX(category) - markerSize / 2f;
							float right = plot.ToDisplayX(category) + markerSize / 2f;
							float lower = plot.ToPixels(top) - markerSize / 2f;
							float upper = plot.ToPixels(top) + markerSize / 2f;
							lineLayout.Markers[l] = new Arrow2(left, lower, zFront, right, upper, zBack, pointIndex);
							// Label bounds are computed from the marker box. For horizontal plots,
							// x and y are swapped before the label is built.
							if (lineSeries.LabelVisible)
							{
								string text = ChartHelpers.GetPlotPointText(plotArea, lineSeries, pointIndex, out _);
								if (text.Length > 0)
								{
									Font font = styles.ResolveSeriesLabelFont(lineSeries, k, pointIndex);
									// A scaled copy of the font is made for measuring and disposed
									// once the bounds are taken. The font returned by styles is
									// not disposed here.
									if (scaleFactor != 1f)
									{
										font = ChartDrawingHelpers.ScaleFont(font, scaleFactor);
									}
									if (plotArea.Vertical)
									{
										lineLayout.Labels[l] = new PieLabelRight(base.TitleBounds.Size, left, lower, zFront, right, upper, zBack, text, font, lineSeries.LabelTextDirection, lineSeries.LabelRotationAngle, l).GetBounds();
									}
									else
									{
										lineLayout.Labels[l] = new PieLabelRight(base.TitleBounds.Size, lower, left, zFront, upper, right, zBack, text, font, lineSeries.LabelTextDirection, lineSeries.LabelRotationAngle, l).GetBounds();
									}
									if (scaleFactor != 1f)
									{
										font.Dispose();
									}
								}
							}
						}
						// A drop line runs from the stack top down to this series' bottom passed
						// through ClampY. It sits at the larger of the two slab depth values.
						if (lineSeries.DropLinesVisible && plot.IsRangeVisible(category, plot.ClampY(bottom), depthIndex, category, top, depthIndex))
						{
							float dropX = plot.ToDisplayX(category);
							float dropTop = plot.ToPixels(top);
							float dropZ = Math.Max(zFront, zBack);
							float dropBase = plot.ToPixels(plot.ClampY(bottom));
							lineLayout.DropLines[l] = new DropLine(dropX, dropTop, dropZ, dropBase);
						}
						// previousTop feeds the start of the next segment. Adding the signed value
						// to baselines lifts the next series at this slot.
						previousTop = top;
						baselines[l] += value;
					}
					previousValue = value;
					// lastCategory moves for every slot with a valid index, including non-finite
					// values.
					lastCategory = category;
				}
			}
			return layout;
		}

		/// <summary>
		/// Draws the stacked line group for one depth slot. It rebuilds the layout, then for each
		/// visible series draws the segments as filled and outlined edges, then the markers, then
		/// the drop lines. In pick mode each segment with a fill and each marker is drawn in its
		/// own pick colour instead, and drop lines are skipped.
		/// </summary>
		private void DrawStackedLines(PlotContext2 plot, YPlotArea plotArea, StackedLineSeries stackedSeries, int depthIndex)
		{
			StackedLineLayout layout = BuildStackedLineLayout(plot, plotArea, stackedSeries, depthIndex);
			ulong savedPickIdBits = 0uL;
			if (pickMode)
			{
				savedPickIdBits = pickIdBits;
				// The group bits mark the pieces as a cluster and place depthIndex from bit 40 up.
				// They are restored after the loop so that later drawing does not inherit them.
				pickIdBits |= ClusterPickBit | ((ulong)depthIndex << 40);
			}
			for (int i = 0; i < stackedSeries.Series.Count; i++)
			{
				LineSeries series = stackedSeries.Series[i];
				LineLayout lineLayout = layout.Items[i];
				if (!GetSeriesVisible(series))
				{
					continue;
				}
				RectangleF bounds = lineLayout.GetBounds(plotArea.Vertical);
				// Axis bounds are set from half of this fixed depth before the segments are drawn,
				// and the viewport is reset before the markers are drawn.
				float depth = 0.75f;
				SetAxisBounds(plot, 0f, depth / 2f, 0f);
				int count = lineLayout.Count;
				bool MultiColors = false;
				if (stackedSeries != null)
				{
					MultiColors = stackedSeries.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
				}
				else
				{
					MultiColors = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
				}
				// The loop starts at 1 because the layout never puts a segment at index 0.
				for (int j = 1; j < count; j++)
				{
					LineSegment2 segment = lineLayout.Segments[j];
					if (segment == null)
					{
						continue;
					}
					int pointIndex = segment.PointIndex;
					for (int k = 0; k < segment.Curves.Length; k++)
					{
						BezierCurve curve = segment.Curves[k];
						if (curve != null)
						{
							float x1 = curve.X1;
							float y1 = curve.Y1;
							float z1 = curve.Z1;
							float x2 = curve.X2;
							float y2 = curve.Y2;
							float z2 = curve.Z2;
							Line line = styles.ResolveLineBorderDefault(series, i, pointIndex, true);
							Fill fill = styles.ResolveLineFill(series, i, pointIndex, MultiColors);
							// Segments are keyed by their end point, so pointIndex 1 is the first
							// segment and series.Count - 1 is the last. These flags are handed to
							// the edge-drawing calls.
							bool xBegin = pointIndex == 1;
							bool xEnd = pointIndex == series.Count - 1;
							// Each pick item gets the next counter value. Its id adds PickIdFlag,
							// the series index from bit 20 and the point index in the low bits,
							// and is stored in pickIdMap under that counter. The counter is then
							// turned into the solid colour used in place of the fill. Segments
							// whose fill is NoFill are not drawn in pick mode.
							if (pickMode && !(fill is NoFill))
							{
								pickCounter++;
								ulong previousBits = pickIdBits;
								pickIdBits |= PickIdFlag | ((ulong)i << 20);
								pickIdBits |= (uint)pointIndex;
								pickIdMap.Add(pickCounter, pickIdBits);
								Color color = GetPickColor(pickCounter);
								pickIdBits = previousBits;
								// For horizontal plots the x and y values are swapped and the
								// depth-edge routines are used.
								if (plotArea.Vertical)
								{
									ChartRenderer2.DrawFilledBarEdges(x1, y1, z1, x2, y2, z2, xBegin, xEnd, new SolidFill(color), bounds);
								}
								else
								{
									ChartRenderer2.DrawFilledDepthEdges(y1, x1, z1, y2, x2, z2, xBegin, xEnd, new SolidFill(color), bounds);
								}
							}
							else if (!pickMode && plotArea.Vertical)
							{
								ChartRenderer2.DrawFilledBarEdges(x1, y1, z1, x2, y2, z2, xBegin, xEnd, fill, bounds);
								ChartRenderer2.DrawBarEdges(x1, y1, z1, x2, y2, z2, xBegin, xEnd, line);
							}
							else if (!pickMode)
							{
								ChartRenderer2.DrawFilledDepthEdges(y1, x1, z1, y2, x2, z2, xBegin, xEnd, fill, bounds);
								ChartRenderer2.DrawDepthEdges(y1, x1, z1, y2, x2, z2, xBegin, xEnd, line);
							}
						}
					}
				}
				ResetViewport();
				for (int l = 0; l < count; l++)
				{
					Arrow2 markerBox = lineLayout.Markers[l];
					if (markerBox != null)
					{
						float x1 = markerBox.X1;
						float y1 = markerBox.Y1;
						float z1 = markerBox.Z1;
						float x2 = markerBox.X2;
						float y2 = markerBox.Y2;
						float z2 = markerBox.Z2;
						int pointIndex = markerBox.PointIndex;
						Line line = styles.ResolveLinePointBorder(series, i, pointIndex, MultiColors);
						Fill fill = styles.ResolveLinePointFill(series, i, pointIndex, MultiColors);
						Marker marker = styles.ResolveLinePointMarker(series, i, pointIndex, true, MultiColors);
						// Markers have no fill check, unlike segments, so every marker box gets a
						// pick id. Both its fill and its outline use the pick colour.
						if (pickMode)
						{
							pickCounter++;
							ulong previousBits = pickIdBits;
							pickIdBits |= PickIdFlag | ((ulong)i << 20);
							pickIdBits |= (uint)pointIndex;
							pickIdMap.Add(pickCounter, pickIdBits);
							Color color = GetPickColor(pickCounter);
							pickIdBits = previousBits;
							if (plotArea.Vertical)
							{
								ChartRenderer2.FillMarker(x1, y1, z1, x2, y2, z2, marker, new SolidFill(color));
								ChartRenderer2.DrawBuiltinMarker(x1, y1, z1, x2, y2, z2, marker, new SolidLine(color));
							}
							else
							{
								ChartRenderer2.FillMarker(y1, x1, z1, y2, x2, z2, marker, new SolidFill(color));
								ChartRenderer2.DrawBuiltinMarker(y1, x1, z1, y2, x2, z2, marker, new SolidLine(color));
							}
						}
						else if (plotArea.Vertical)
						{
							ChartRenderer2.FillMarker(x1, y1, z1, x2, y2, z2, marker, fill);
							ChartRenderer2.DrawBuiltinMarker(x1, y1, z1, x2, y2, z2, marker, line);
						}
						else
						{
							ChartRenderer2.FillMarker(y1, x1, z1, y2, x2, z2, marker, fill);
							ChartRenderer2.DrawBuiltinMarker(y1, x1, z1, y2, x2, z2, marker, line);
						}
					}
				}
				// Drop lines have no pick id and are skipped in pick mode.
				if (!series.DropLinesVisible || pickMode)
				{
					continue;
				}
				Line dropLine = styles.ResolveLineDropLine(series);
				// Drop lines are drawn with the default bounds, and the viewport is reset after
				// each series.
				SetDefaultBounds(plot);
				for (int m = 0; m < count; m++)
				{
					DropLine drop = lineLayout.DropLines[m];
					if (drop != null)
					{
						float x = drop.X;
						float top = drop.Y;
						float z = drop.Z;
						float bottom = drop.BaseY;
						if (plotArea.Vertical)
						{
							ChartRenderer2.DrawLine3D(x, bottom, z, x, top, z, dropLine);
						}
						else
						{
							ChartRenderer2.DrawLine3D(bottom, x, z, top, x, z, dropLine);
						}
					}
				}
				ResetViewport();
			}
			if (pickMode)
			{
				pickIdBits = savedPickIdBits;
			}
		}

		/// <summary>
		/// Draws the label boxes of the stacked line group in a flat projection over the plot. It
		/// rebuilds the layout to get the label bounds. It pushes the two matrices selected by the
		/// numeric modes and loads identity, setting an orthographic projection from the plot width
		/// and height with depth -100 to 100, and sets blend and enable states. Only the two
		/// matrices are popped at the end.
		/// </summary>
		private void DrawStackedLineLabels(PlotContext2 plot, YPlotArea plotArea, StackedLineSeries stackedSeries, int depthIndex)
		{
			StackedLineLayout layout = BuildStackedLineLayout(plot, plotArea, stackedSeries, depthIndex);
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glOrtho(0.0, plot.Bounds.Width, 0.0, plot.Bounds.Height, -100.0, 100.0);
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glBlendFunc(770u, 771u);
			OpenGlNative.glEnable(3042u);
			OpenGlNative.glDisable(2929u);
			OpenGlNative.glDisable(2896u);
			for (int i = 0; i < stackedSeries.Series.Count; i++)
			{
				LineSeries lineSeries = stackedSeries.Series[i];
				LineLayout lineLayout = layout.Items[i];
				// Each series gets its own label renderer, scaled by the same factor as the fonts
				// used to measure the bounds.
				SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(pickMode);
				labelRenderer.FontScale = scaleFactor;
				for (int j = 0; j < lineLayout.Count; j++)
				{
					PaddedTextElement label = lineLayout.Labels[j];
					if (label != null)
					{
						// Labels are stored by slot, so in date mode the slot is mapped back to a
						// point index through Scale.Indexes. A label exists only where that index
						// was valid when the layout was built.
						int seriesIndex = (plot.Scale.UseDateValues ? plot.Scale.Indexes[j] : j);
						string text = ChartHelpers.GetPlotPointText(plotArea, lineSeries, seriesIndex, out var SwapAxes);
						labelRenderer.DrawBoxLabel(label, text, styles, lineSeries, i, seriesIndex, pickMode, SwapAxes);
					}
				}
			}
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPopMatrix();
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPopMatrix();
		}

		/// <summary>
		/// Builds the layout for one area series. For each pair of neighbouring finite points it
		/// makes a slab-deep segment group from the previous value to this one, down to the origin,
		/// along with a centred label box and a drop line. A smoothed series splits each span into
		/// eight sub-segments along a spline. Layout indexes match slots, so index 0 never holds a
		/// segment.
		/// </summary>
		private AreaSeriesLayout BuildAreaLayout(PlotContext2 plot, YPlotArea plotArea, AreaSeries series, int depthIndex)
		{
			bool grouped = plot.Scale.UseDateValues;
			int pointCount = (grouped ? plot.Scale.Indexes.Count : series.Count);
			int lastCategory = 0;
			AreaSeriesLayout layout = new AreaSeriesLayout(pointCount);
			int startIndex = ChartHelpers.GetSeriesStartIndex(plot.Scale, series);
			bool smoothedLine = series.SmoothedLine;
			float gapDepth = series.GapDepth;
			float zFront = plot.ToDisplayY(depthIndex - 1.0 / (2.0 * (gapDepth + 1.0)));
			float zBack = plot.ToDisplayY(depthIndex + 1.0 / (2.0 * (gapDepth + 1.0)));
			// The area's base is the axis crossing position when AutoOrigin is set, and the
			// series' own Origin otherwise. Segments, label midpoints and drop lines all use this
			// base.
			double origin = (series.AutoOrigin ? plot.AxisRange.Position : series.Origin);
			double previousValue = 0.0;
			int[] segmentMap = null;
			// Spline pieces are built from the series values as filtered by the scale. segmentMap,
			// when it is returned, maps a point index to its position among those pieces.
			ChartHelpers.SplineSegment[] segments = (smoothedLine ? ChartHelpers.BuildSplineSegmentsFiltered(series.Values, plot.Scale, series.Count, out segmentMap) : null);
			List<double> GroupCategory = (grouped ? new List<double>() : null);
			if (grouped)
			{
				ChartHelpers.GetCategoryValues(out GroupCategory, series);
			}
			for (int i = 0; i < pointCount; i++)
			{
				int pointIndex = (plot.Scale.UseDateValues ? plot.Scale.Indexes[i] : i);
				if (pointIndex == -1 || pointIndex >= series.Count)
				{
					continue;
				}
				double value = series.Values[pointIndex];
				int category = i;
				if (grouped)
				{
					if (GroupCategory != null && GroupCategory.Count > pointIndex && !double.IsNaN(GroupCategory[pointIndex]))
					{
						category = (int)Math.Floor(GroupCategory[pointIndex]);
					}
					else
					{
						category += startIndex;
					}
				}
				if (ChartHelpers.IsFiniteValue(value))
				{
					// The visibility check covers the box from the lowest of the previous value,
					// the value and the origin to the highest, between the previous and the
					// current category. For a previous value of 4, a value of 7 and an origin of
					// 0, it tests 0 to 7.
					if (i > 0 && ChartHelpers.IsFiniteValue(previousValue) && plot.IsRangeVisible(category - 1, Math.Min(value, Math.Min(previousValue, origin)), depthIndex, category, Math.Max(value, Math.Max(previousValue, origin)), depthIndex))
					{
						float startX = (grouped ? plot.ToDisplayX(lastCategory) : plot.ToDisplayX(category - 1));
						float startYValue = plot.ToPixels(previousValue);
						float endX = plot.ToDisplayX(category);
						float endYValue = plot.ToPixels(value);
						// Both base ends use the same origin, so the bottom edge of a single area
						// is flat.
						float baseStartY = plot.ToPixels(origin);
						float baseEndY = plot.ToPixels(origin);
						if (smoothedLine)
						{
							// Each span is cut into eighths: seven intermediate points at 1/8
							// through 7/8, then the real end point. Going from category 2 to 3
							// ungrouped, x steps through 2.125, 2.25 and so on to 2.875, then 3.
							// Each y is the spline piece before segmentIndex evaluated at the same
							// fraction.
							int segmentIndex = ((segmentMap != null) ? segmentMap[pointIndex] : pointIndex);
							layout.Segments[i] = new AreaSegmentGroup(8, pointIndex);
							for (int j = 0; j < 7; j++)
							{
								float stepX = (grouped ? plot.ToDisplayX(lastCategory + (j + 1) * (double)(category - lastCategory) / 8.0) : plot.ToDisplayX(category - 1 + (j + 1) / 8.0));
								float stepY = plot.ToPixels(segments[segmentIndex - 1].Evaluate(segmentIndex - 1 + (j + 1) / 8.0));
								// A sub-segment is left null when any of its coordinates is not
								// finite. The walk still moves on to the new point.
								if (ChartHelpers.IsFiniteValue(startX) && ChartHelpers.IsFiniteValue(startYValue) && ChartHelpers.IsFiniteValue(stepX) && ChartHelpers.IsFiniteValue(stepY))
								{
									layout.Segments[i].Segments[j] = new AreaSegment2(startX, startYValue, zFront, stepX, stepY, zBack, baseStartY, baseEndY);
								}
								startX = stepX;
								startYValue = stepY;
							}
							if (ChartHelpers.IsFiniteValue(startX) && ChartHelpers.IsFiniteValue(startYValue) && ChartHelpers.IsFiniteValue(endX) && ChartHelpers.IsFiniteValue(endYValue))
							{
								layout.Segments[i].Segments[7] = new AreaSegment2(startX, startYValue, zFront, endX, endYValue, zBack, baseStartY, baseEndY);
							}
						}
						else
						{
							layout.Segments[i] = new AreaSegmentGroup(1, pointIndex);
							layout.Segments[i].Segments[0] = new AreaSegment2(startX, startYValue, zFront, endX, endYValue, zBack, baseStartY, baseEndY);
						}
					}
					// The label sits halfway between the origin and the value; a value of 10 with
					// origin 0 centres it at 5. It is placed only when that midpoint and the
					// origin-to-value range are visible.
					if (series.LabelVisible && plot.IsPointVisible(category, (value + origin) / 2.0, depthIndex) && plot.IsRangeVisible(category, origin, depthIndex, category, value, depthIndex))
					{
						float xValue = plot.ToDisplayX(category);
						float yValue = plot.ToPixels((value + origin) / 2.0);
						string text = ChartHelpers.GetPlotPointText(plotArea, series, pointIndex, out _);
						if (text.Length > 0)
						{
							// The series index passed for the label font is depthIndex.
							Font font = styles.ResolveSeriesLabelFont(series, depthIndex, pointIndex);
							if (this.scaleFactor != 1f)
							{
								font = ChartDrawingHelpers.ScaleFont(font, this.scaleFactor);
							}
							if (plotArea.Vertical)
							{
								layout.Labels[i] = new PieLabelCenter(base.TitleBounds.Size, xValue, yValue, zFront, xValue, yValue, zBack, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
							}
							else
							{
								layout.Labels[i] = new PieLabelCenter(base.TitleBounds.Size, yValue, xValue, zFront, yValue, xValue, zBack, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
							}
							if (this.scaleFactor != 1f)
							{
								font.Dispose();
							}
						}
					}
					// The drop line runs from the value down to the origin at the larger slab
					// depth value.
					if (series.DropLinesVisible && plot.IsRangeVisible(category, origin, depthIndex, category, value, depthIndex))
					{
						float dropX = plot.ToDisplayX(category);
						float dropTop = plot.ToPixels(value);
						float dropZ = Math.Max(zFront, zBack);
						float dropBase = plot.ToPixels(origin);
						layout.DropLines[i] = new DropLine(dropX, dropTop, dropZ, dropBase);
					}
				}
				// Here lastCategory and previousValue move for every slot with a valid index,
				// whether or not its value is finite.
				lastCategory = category;
				previousValue = value;
			}
			return layout;
		}

		/// <summary>
		/// Draws one area series. It rebuilds the layout, draws each sub-segment as a filled box
		/// with a wireframe, with axes swapped for horizontal plots, and then draws drop lines
		/// outside pick mode. Bounds taken from the whole layout are passed to every fill call.
		/// </summary>
		private void DrawAreaSeries(PlotContext2 plot, YPlotArea plotArea, AreaSeries series, int depthIndex)
		{
			AreaSeriesLayout layout = BuildAreaLayout(plot, plotArea, series, depthIndex);
			RectangleF bounds = layout.GetBounds(plotArea.Vertical);
			SetDefaultBounds(plot);
			int count = layout.Count;
			for (int i = 1; i < count; i++)
			{
				AreaSegmentGroup segmentGroup = layout.Segments[i];
				if (segmentGroup == null)
				{
					continue;
				}
				for (int j = 0; j < segmentGroup.Segments.Length; j++)
				{
					AreaSegment2 segment = segmentGroup.Segments[j];
					if (segment != null)
					{
						float x1 = segment.X1;
						float y1 = segment.Y1;
						float z1 = segment.Z1;
						float x2 = segment.X2;
						float y2 = segment.Y2;
						float z2 = segment.Z2;
						float base1 = segment.BaseY1;
						float base2 = segment.BaseY2;
						int pointIndex = segmentGroup.PointIndex;
						Line line = styles.ResolveAreaBorder(series, depthIndex, pointIndex);
						Fill fill = styles.ResolveAreaFill(series, depthIndex, pointIndex);
						// xBegin marks the first sub-segment of the span ending at point 1. xEnd
						// marks the last sub-segment of a span that ends the series or that is
						// followed by a slot with no segment, so a gap also ends a run.
						bool xBegin = pointIndex == 1 && j == 0;
						bool xEnd = (pointIndex == series.Count - 1 || (i < layout.Segments.Length - 1 && layout.Segments[i + 1] == null)) && j == segmentGroup.Segments.Length - 1;
						if (pickMode)
						{
							pickCounter++;
							Color color = GetPickColor(pickCounter);
							ulong previousBits = pickIdBits;
							// This pick id places depthIndex from bit 40 and the point index from
							// bit 20. The stacked groups instead place the series index at bit 20
							// and the point index in the low bits.
							pickIdBits |= PickIdFlag | ((ulong)depthIndex << 40) | ((ulong)pointIndex << 20);
							pickIdMap.Add(pickCounter, pickIdBits);
							pickIdBits = previousBits;
							if (plotArea.Vertical)
							{
								ChartRenderer2.DrawFilledBox(x1, x2, y1, y2, base1, base2, z1, z2, xBegin, xEnd, new SolidFill(color), bounds);
							}
							else
							{
								ChartRenderer2.DrawBar3D(y1, y2, base1, base2, x1, x2, z1, z2, xBegin, xEnd, new SolidFill(color), bounds);
							}
						}
						else if (plotArea.Vertical)
						{
							ChartRenderer2.DrawFilledBox(x1, x2, y1, y2, base1, base2, z1, z2, xBegin, xEnd, fill, bounds);
							ChartRenderer2.DrawBoxWireframe(x1, x2, y1, y2, base1, base2, z1, z2, xBegin, xEnd, line);
						}
						else
						{
							ChartRenderer2.DrawBar3D(y1, y2, base1, base2, x1, x2, z1, z2, xBegin, xEnd, fill, bounds);
							ChartRenderer2.DrawBoxWireframeFlipped(y1, y2, base1, base2, x1, x2, z1, z2, xBegin, xEnd, line);
						}
					}
				}
			}
			// Drop lines are drawn only outside pick mode, after all segments. The viewport reset
			// below covers both segments and drop lines.
			if (series.DropLinesVisible && !pickMode)
			{
				Line dropLine = styles.ResolveAreaDropLine(series);
				for (int k = 0; k < count; k++)
				{
					DropLine drop = layout.DropLines[k];
					if (drop != null)
					{
						float x = drop.X;
						float top = drop.Y;
						float z = drop.Z;
						float bottom = drop.BaseY;
						if (plotArea.Vertical)
						{
							ChartRenderer2.DrawLine3D(x, bottom, z, x, top, z, dropLine);
						}
						else
						{
							ChartRenderer2.DrawLine3D(bottom, x, z, top, x, z, dropLine);
						}
					}
				}
			}
			ResetViewport();
		}

		/// <summary>
		/// Runs the same flat label pass as the stacked line labels, for one series. depthIndex is
		/// passed as the series index, matching the font lookup in the builder.
		/// </summary>
		private void DrawAreaLabels(PlotContext2 plot, YPlotArea plotArea, AreaSeries series, int depthIndex)
		{
			AreaSeriesLayout layout = BuildAreaLayout(plot, plotArea, series, depthIndex);
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glOrtho(0.0, plot.Bounds.Width, 0.0, plot.Bounds.Height, -100.0, 100.0);
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glBlendFunc(770u, 771u);
			OpenGlNative.glEnable(3042u);
			OpenGlNative.glDisable(2929u);
			OpenGlNative.glDisable(2896u);
			SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(pickMode);
			labelRenderer.FontScale = scaleFactor;
			for (int i = 0; i < layout.Count; i++)
			{
				PaddedTextElement label = layout.Labels[i];
				if (label != null)
				{
					int seriesIndex = (plot.Scale.UseDateValues ? plot.Scale.Indexes[i] : i);
					string text = ChartHelpers.GetPlotPointText(plotArea, series, seriesIndex, out var SwapAxes);
					labelRenderer.DrawBoxLabel(label, text, styles, series, depthIndex, seriesIndex, pickMode, SwapAxes);
				}
			}
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPopMatrix();
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPopMatrix();
		}

		/// <summary>
		/// Builds one AreaSeriesLayout per series in the group. Layouts are added in series order,
		/// hidden ones included, so Items stays index-aligned with the series. Visible series stack
		/// on the per-slot baselines as in the stacked line builder. Each span becomes one box from
		/// the previous top/bottom pair to the current pair.
		/// </summary>
		private StackedAreaLayout BuildStackedAreaLayout(PlotContext2 plot, YPlotArea plotArea, StackedAreaSeries stackedSeries, int depthIndex)
		{
			StackedAreaLayout layout = new StackedAreaLayout();
			bool percent = stackedSeries.Percent;
			// Only the first series in the group has its base passed through plot.ClampY, as in the
			// stacked line drop base. Later series use the raw previous stack top. The flag is
			// cleared after the first series even if that series is hidden.
			bool firstVisible = true;
			float gapDepth = stackedSeries.GapDepth;
			float zFront = plot.ToDisplayY(depthIndex - 1.0 / (2.0 * (gapDepth + 1.0)));
			float zBack = plot.ToDisplayY(depthIndex + 1.0 / (2.0 * (gapDepth + 1.0)));
			bool grouped = plot.Scale.UseDateValues;
			int pointCount = (grouped ? plot.Scale.Indexes.Count : stackedSeries.Count);
			int lastCategory = 0;
			double[] totals = new double[pointCount];
			double[] baselines = new double[pointCount];
			double previousValue = 0.0;
			double previousTop = 0.0;
			// previousBottom lets a box's base follow the slope of the stack beneath it instead of
			// staying flat.
			double previousBottom = 0.0;
			// First pass: absolute finite values are summed per slot over visible series and used
			// as the percent divisor.
			for (int i = 0; i < stackedSeries.Series.Count; i++)
			{
				AreaSeries areaSeries = stackedSeries.Series[i];
				if (GetSeriesVisible(areaSeries))
				{
					if (!grouped)
					{
						pointCount = areaSeries.Count;
					}
					for (int j = 0; j < pointCount; j++)
					{
						int pointIndex = (plot.Scale.UseDateValues ? plot.Scale.Indexes[j] : j);
						if (pointIndex == -1 || pointIndex >= areaSeries.Count)
						{
							continue;
						}
						double value = areaSeries.Values[pointIndex];
						if (ChartHelpers.IsFiniteValue(value))
						{
							totals[j] += Math.Abs(value);
						}
					}
				}
			}
			// pointCount is reset here and again per series, because the first pass may have left
			// it at another series' count.
			pointCount = (grouped ? plot.Scale.Indexes.Count : stackedSeries.Count);
			for (int k = 0; k < stackedSeries.Series.Count; k++)
			{
				AreaSeries areaSeries = stackedSeries.Series[k];
				pointCount = (grouped ? plot.Scale.Indexes.Count : pointCount);
				List<double> GroupCategory = (grouped ? new List<double>() : null);
				if (grouped)
				{
					ChartHelpers.GetCategoryValues(out GroupCategory, areaSeries);
				}
				if (!grouped)
				{
					pointCount = areaSeries.Count;
				}
				AreaSeriesLayout areaLayout = new AreaSeriesLayout(pointCount);
				int startIndex = ChartHelpers.GetSeriesStartIndex(plot.Scale, areaSeries);
				layout.Items.Add(areaLayout);
				if (!GetSeriesVisible(areaSeries))
				{
					continue;
				}
				for (int l = 0; l < pointCount; l++)
				{
					int pointIndex = (plot.Scale.UseDateValues ? plot.Scale.Indexes[l] : l);
					if (pointIndex == -1 || pointIndex >= areaSeries.Count)
					{
						continue;
					}
					double value = areaSeries.Values[pointIndex];
					if (ChartHelpers.IsFiniteValue(value))
					{
						int category = l;
						if (grouped)
						{
							if (GroupCategory != null && GroupCategory.Count > pointIndex && !double.IsNaN(GroupCategory[pointIndex]))
							{
								category = (int)Math.Floor(GroupCategory[pointIndex]);
							}
							else
							{
								category += startIndex;
							}
						}
						// The same stacking rule as for lines applies: with values 2, 3 and -5 at
						// one slot in percent mode, the bottom/top pairs are 0/0.2, 0.2/0.5 and
						// 0.5/0.
						double top = (percent && totals[l] != 0.0) ? ((value + baselines[l]) / totals[l]) : (value + baselines[l]);
						double bottom = ((percent && totals[l] != 0.0) ? (baselines[l] / totals[l]) : baselines[l]);
						// The tested range spans the previous and current tops and bottoms, with
						// the bottoms clamped for the first series only. For a previous top of 5,
						// a top of 8 and bottoms of 2 and 3, it tests 2 to 8 between the two
						// categories.
						if (l > 0 && ChartHelpers.IsFiniteValue(previousValue) && plot.IsRangeVisible(category - 1, Math.Min(Math.Min(Math.Min(previousTop, top), firstVisible ? plot.ClampY(previousBottom) : previousBottom), firstVisible ? plot.ClampY(bottom) : bottom), depthIndex, category, Math.Max(Math.Max(Math.Max(previousTop, top), firstVisible ? plot.ClampY(previousBottom) : previousBottom), firstVisible ? plot.ClampY(bottom) : bottom), depthIndex))
						{
							float startZValue = (grouped ? plot.ToDisplayX(lastCategory) : plot.ToDisplayX(category - 1));
							float startYValue = plot.ToPixels(previousTop);
							float endZValue = plot.ToDisplayX(category);
							float endYValue = plot.ToPixels(top);
							// The two base ends come from different bottoms, so a box's lower edge
							// can slope.
							float baseStartY = plot.ToPixels(firstVisible ? plot.ClampY(previousBottom) : previousBottom);
							float baseEndY = plot.ToPixels(firstVisible ? plot.ClampY(bottom) : bottom);
							areaLayout.Segments[l] = new AreaSegmentGroup(1, pointIndex);
							areaLayout.Segments[l].Segments[0] = new AreaSegment2(startZValue, startYValue, zFront, endZValue, endYValue, zBack, baseStartY, baseEndY);
						}
						// The label is centred between bottom and top; for a bottom of 0.2 and a
						// top of 0.5, it sits at 0.35.
						if (areaSeries.LabelVisible && plot.IsPointVisible(category, (top + bottom) / 2.0, depthIndex))
						{
							float xValue = plot.ToDisplayX(category);
							float yValue = plot.ToPixels((top + bottom) / 2.0);
							string text = ChartHelpers.GetPlotPointText(plotArea, areaSeries, pointIndex, out _);
							if (text.Length > 0)
							{
								Font font = styles.ResolveSeriesLabelFont(areaSeries, k, pointIndex);
								if (this.scaleFactor != 1f)
								{
									font = ChartDrawingHelpers.ScaleFont(font, this.scaleFactor);
								}
								if (plotArea.Vertical)
								{
									areaLayout.Labels[l] = new PieLabelCenter(base.TitleBounds.Size, xValue, yValue, zFront, xValue, yValue, zBack, text, font, areaSeries.LabelTextDirection, areaSeries.LabelRotationAngle, l).GetBounds();
								}
								else
								{
									areaLayout.Labels[l] = new PieLabelCenter(base.TitleBounds.Size, yValue, xValue, zFront, yValue, xValue, zBack, text, font, areaSeries.LabelTextDirection, areaSeries.LabelRotationAngle, l).GetBounds();
								}
								if (this.scaleFactor != 1f)
								{
									font.Dispose();
								}
							}
						}
						// The drop line runs from this series' top down to its bottom, with the
						// bottom clamped only for the first series.
						if (areaSeries.DropLinesVisible && plot.IsRangeVisible(category, firstVisible ? plot.ClampY(bottom) : bottom, depthIndex, category, top, depthIndex))
						{
							float dropX = plot.ToDisplayX(category);
							float dropTop = plot.ToPixels(top);
							float dropZ = Math.Max(zFront, zBack);
							float dropBase = plot.ToPixels(firstVisible ? plot.ClampY(bottom) : bottom);
							areaLayout.DropLines[l] = new DropLine(dropX, dropTop, dropZ, dropBase);
						}
						previousTop = top;
						previousBottom = bottom;
						baselines[l] += value;
						// In this builder lastCategory moves only on finite values, while
						// previousValue below moves on every slot with a valid index.
						lastCategory = category;
					}
					previousValue = value;
				}
				firstVisible = false;
			}
			return layout;
		}

		/// <summary>
		/// Draws every visible series of the stacked area group for one depth slot, with the
		/// default bounds set once for the whole group. Each segment group is drawn as a filled box
		/// with a wireframe, or in pick mode as a box in its pick colour. Each series' drop lines
		/// follow it outside pick mode. The viewport reset and the restore of the group pick bits
		/// happen only after all series.
		/// </summary>
		private void DrawStackedAreas(PlotContext2 plot, YPlotArea plotArea, StackedAreaSeries stackedSeries, int depthIndex)
		{
			StackedAreaLayout layout = BuildStackedAreaLayout(plot, plotArea, stackedSeries, depthIndex);
			SetDefaultBounds(plot);
			ulong savedPickIdBits = 0uL;
			if (pickMode)
			{
				savedPickIdBits = pickIdBits;
				// Cluster bits and depthIndex from bit 40 apply to every piece in the group until
				// they are restored after the loop.
				pickIdBits |= ClusterPickBit | ((ulong)depthIndex << 40);
			}
			for (int i = 0; i < stackedSeries.Series.Count; i++)
			{
				AreaSeries series = stackedSeries.Series[i];
				AreaSeriesLayout areaLayout = layout.Items[i];
				if (!GetSeriesVisible(series))
				{
					continue;
				}
				RectangleF bounds = areaLayout.GetBounds(plotArea.Vertical);
				int count = areaLayout.Count;
				for (int j = 1; j < count; j++)
				{
					AreaSegmentGroup segmentGroup = areaLayout.Segments[j];
					if (segmentGroup == null)
					{
						continue;
					}
					int pointIndex = segmentGroup.PointIndex;
					Line line = styles.ResolveAreaBorder(series, i, pointIndex);
					Fill fill = styles.ResolveAreaFill(series, i, pointIndex);
					// These are decided per segment group from the point index of its end point.
					// Each group here holds one segment.
					bool xBegin = pointIndex == 1;
					bool xEnd = pointIndex == series.Count - 1;
					for (int k = 0; k < segmentGroup.Segments.Length; k++)
					{
						AreaSegment2 segment = segmentGroup.Segments[k];
						if (segment != null)
						{
							float x1 = segment.X1;
							float y1 = segment.Y1;
							float z1 = segment.Z1;
							float base1 = segment.BaseY1;
							float x2 = segment.X2;
							float y2 = segment.Y2;
							float z2 = segment.Z2;
							float base2 = segment.BaseY2;
							if (pickMode)
							{
								// The id layout matches the stacked line group: series index from
								// bit 20 and point index in the low bits, on top of the cluster
								// bits. Every box is pickable here, whatever its fill.
								pickCounter++;
								ulong previousBits = pickIdBits;
								pickIdBits |= PickIdFlag | ((ulong)i << 20);
								pickIdBits |= (uint)pointIndex;
								pickIdMap.Add(pickCounter, pickIdBits);
								Color color = GetPickColor(pickCounter);
								pickIdBits = previousBits;
								if (plotArea.Vertical)
								{
									ChartRenderer2.DrawFilledBox(x1, x2, y1, y2, base1, base2, z1, z2, xBegin, xEnd, new SolidFill(color), bounds);
								}
								else
								{
									ChartRenderer2.DrawBar3D(y1, y2, base1, base2, x1, x2, z1, z2, xBegin, xEnd, new SolidFill(color), bounds);
								}
							}
							else if (plotArea.Vertical)
							{
								ChartRenderer2.DrawFilledBox(x1, x2, y1, y2, base1, base2, z1, z2, xBegin, xEnd, fill, bounds);
								ChartRenderer2.DrawBoxWireframe(x1, x2, y1, y2, base1, base2, z1, z2, xBegin, xEnd, line);
							}
							else
							{
								ChartRenderer2.DrawBar3D(y1, y2, base1, base2, x1, x2, z1, z2, xBegin, xEnd, fill, bounds);
								ChartRenderer2.DrawBoxWireframeFlipped(y1, y2, base1, base2, x1, x2, z1, z2, xBegin, xEnd, line);
							}
						}
					}
				}
				// Drop lines have no pick id and are skipped in pick mode.
				if (!series.DropLinesVisible || pickMode)
				{
					continue;
				}
				Line dropLine = styles.ResolveAreaDropLine(series);
				for (int l = 0; l < count; l++)
				{
					DropLine drop = areaLayout.DropLines[l];
					if (drop != null)
					{
						float x = drop.X;
						float top = drop.Y;
						float z = drop.Z;
						float bottom = drop.BaseY;
						if (plotArea.Vertical)
						{
							ChartRenderer2.DrawLine3D(x, bottom, z, x, top, z, dropLine);
						}
						else
						{
							ChartRenderer2.DrawLine3D(bottom, x, z, top, x, z, dropLine);
						}
					}
				}
			}
			ResetViewport();
			if (pickMode)
			{
				pickIdBits = savedPickIdBits;
			}
		}

		/// <summary>
		/// Runs the same flat label pass as the stacked line labels over the stacked area layout.
		/// The series index i selects each label's style.
		/// </summary>
		private void DrawStackedAreaLabels(PlotContext2 plot, YPlotArea plotArea, StackedAreaSeries stackedSeries, int depthIndex)
		{
			StackedAreaLayout layout = BuildStackedAreaLayout(plot, plotArea, stackedSeries, depthIndex);
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glOrtho(0.0, plot.Bounds.Width, 0.0, plot.Bounds.Height, -100.0, 100.0);
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glBlendFunc(770u, 771u);
			OpenGlNative.glEnable(3042u);
			OpenGlNative.glDisable(2929u);
			OpenGlNative.glDisable(2896u);
			for (int i = 0; i < stackedSeries.Series.Count; i++)
			{
				AreaSeries areaSeries = stackedSeries.Series[i];
				AreaSeriesLayout areaLayout = layout.Items[i];
				SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(pickMode);
				labelRenderer.FontScale = scaleFactor;
				for (int j = 0; j < areaLayout.Count; j++)
				{
					PaddedTextElement label = areaLayout.Labels[j];
					if (label != null)
					{
						int seriesIndex = (plot.Scale.UseDateValues ? plot.Scale.Indexes[j] : j);
						string text = ChartHelpers.GetPlotPointText(plotArea, areaSeries, seriesIndex, out var SwapAxes);
						labelRenderer.DrawBoxLabel(label, text, styles, areaSeries, i, seriesIndex, pickMode, SwapAxes);
					}
				}
			}
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPopMatrix();
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPopMatrix();
		}
	}
}
