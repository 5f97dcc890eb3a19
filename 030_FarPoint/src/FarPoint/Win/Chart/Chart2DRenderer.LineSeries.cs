/*
 * Computes, draws and hit-tests 2D line series and stacked line series: point markers, connecting
 * segments (straight, or smoothed into eight spline pieces), drop lines, data labels and error
 * bars. CalculatePoints and CalculateStackedPoints fill per-slot arrays (Labels for marker bounds,
 * Groups for segment pieces, Values for drop lines, PaddedTexts for labels, plus an ErrorBars
 * list). Each hit-test, draw and label method rebuilds that layout from scratch and then walks the
 * arrays, so no layout state is kept between calls. Coordinates are stored in one orientation, and
 * for non-vertical plot areas each consumer swaps the x and y pairs before drawing or testing.
 * Drawing order is error bars, clipped segments, unclipped markers, then clipped drop lines;
 * labels are drawn by a separate call.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

#endregion

namespace FarPoint.Win.Chart
{
	public partial class Chart2DRenderer : ChartRenderer
    {
		#region Methods

		/// <summary>
		/// Builds the layout for one line series. Slot i of every array corresponds to display slot
		/// i, not to the series point index; each stored element carries the point index so callers
		/// can map back.
		/// </summary>
		private ExtendedLayoutData CalculatePoints(Graphics graphics, PlotContext context, YPlotArea plotArea, LineSeries series, Int32 seriesIndex)
		{
			Boolean isMapped = context.Scale.UseDateValues;
			// With date values the slots follow the scale's index table, where an entry may be -1
			// or point past the series end; otherwise there is one slot per series value.
			Int32 count = (isMapped) ? context.Scale.Indexes.Count : series.Count;

			// True only when the plot area holds more than one series and colors are not varied
			// per point; it is passed to the marker style lookup.
			Boolean multiSeries = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;

			ExtendedLayoutData result = new ExtendedLayoutData(count);

			Boolean smoothed = series.SmoothedLine;
			// Drop lines run from this value-axis position to each point.
			Double baseline = context.ValueScale.Position;
			// previousValue and previousPosition describe the last in-range point and the last
			// finite point, which the next segment starts from.
			Double previousValue = 0.0;
			Int32 previousPosition = 0;
			Int32[] segmentIndices = null;
			// Spline segments are built only for smoothed lines; segmentIndices, when returned,
			// maps a point index to its spline segment number.
			ChartHelpers.SplineSegment[] segments = (smoothed) ? ChartHelpers.BuildSplineSegmentsFiltered(series.Values, context.Scale, series.Count, out segmentIndices) : null;
			// Used as an offset for mapped points that have no usable category value.
			Int32 startIndex = ChartHelpers.GetSeriesStartIndex(context.Scale, series);
            List<double> categoryValues = isMapped ? new List<double>() : null;
			if (isMapped)
			{
                // categoryValues is filled only in mapped mode; it stays null otherwise and the
                // position lookup below is then skipped.
                ChartHelpers.GetCategoryValues(out categoryValues, series);
			}

			// Running sum, sum of squares and count of finite values, which are passed to
			// ErrorBarElement.Create.
			Double sum = 0.0;
			Double squareSum = 0.0;
			Int32 validCount = 0;
			for (Int32 i = 0; i < count; i++)
			{
				Int32 pointIndex = (context.Scale.UseDateValues) ? context.Scale.Indexes[i] : i;
				// Slots with index -1 or an index beyond the series produce no elements and leave
				// previousValue untouched, so the line bridges across them.
				if (pointIndex != -1 && pointIndex < series.Count)
				{
					Double value = series.Values[pointIndex];
					// Non-finite values get no marker, segment or drop line.
					if (ChartHelpers.IsFiniteValue(value))
					{
						
						// In unmapped mode the position is the slot number. In mapped mode a
						// category value of 3.7 gives position 3, while a missing or NaN category
						// value gives slot + startIndex, for example 2 + 5 = 7.
						Int32 position = i;
                        if (isMapped)
                        {
                            if (categoryValues != null && categoryValues.Count > pointIndex && !double.IsNaN(categoryValues[pointIndex]))
                            {
                                position = (Int32)Math.Floor(categoryValues[pointIndex]);
                            }
                            else
                            {
                                position += startIndex;
                            }
                        }

						sum = sum + value;						
						squareSum = squareSum + value * value;						
						validCount++;
						
						// No segment is made for slot 0 or when the preceding in-range value was
						// non-finite, so an invalid value splits the line in two.
						if (i > 0 && ChartHelpers.IsFiniteValue(previousValue) && context.IsSegmentVisible(position, previousValue, position, value))
						{
							// Mapped mode starts the segment at the last finite point's position,
							// which may be several slots back; unmapped mode always starts one
							// category to the left.
							Single x1 = (isMapped) ? context.ToValueY(context.ToDisplayX(previousPosition)) : context.ToValueY(context.ToDisplayX(position - 1));

							Single y1 = context.ToValueX(context.ToPixels(previousValue));
							Single x2 = context.ToValueY(context.ToDisplayX(position));
							Single y2 = context.ToValueX(context.ToPixels(value));
						
							if (smoothed)
							{
								// A smoothed segment is split into 8 pieces: 7 intermediate points
								// at eighths of the interval plus a final piece to the real point.
								result.Groups[i] = new PointGroup(8, pointIndex);
                                // Without a segment map the point index itself is used as the
                                // spline segment number, and segment number - 1 is the spline
                                // between the previous point and this one.
                                int segmentIndex = (segmentIndices == null) ? pointIndex : segmentIndices[pointIndex];
								for (Int32 step = 0; step < 7; step++)
								{
									// Step 0 lands at 1/8 of the way, for example previous
									// position 2 and position 6 give 2 + 1 × 4 / 8 = 2.5, and step
									// 6 at 7/8, which is 5.5.
									Single stepX = (isMapped) ? context.ToValueY(context.ToDisplayX(previousPosition + (step + 1) * (Double)(position - previousPosition) / 8.0)) : context.ToValueY(context.ToDisplayX((Double)position - 1 + (step + 1) / 8.0));
									// The spline is evaluated at parameter segmentIndex - 1 +
									// fraction, so 0.125 into segment 3 means evaluating segment
									// index 2 at 2.125.
									Single stepY = context.ToValueX(context.ToPixels(segments[segmentIndex - 1].Evaluate(segmentIndex - 1 + (step + 1) / 8.0)));
									// A piece whose ends are not all finite stays null in the
									// Points array; consumers skip null pieces.
									if (ChartHelpers.IsFiniteValue(x1) && ChartHelpers.IsFiniteValue(y1) && ChartHelpers.IsFiniteValue(stepX) && ChartHelpers.IsFiniteValue(stepY))
									{
										result.Groups[i].Points[step] = new LayoutRectangle(x1,y1,stepX,stepY);
									}
									// Each piece starts where the previous one ended, chaining the
									// eight pieces into one curve.
									x1 = stepX;
									y1 = stepY;
								}
								
								// The last piece joins the seventh intermediate point to the true
								// data point, so the curve always ends exactly on it.
								if (ChartHelpers.IsFiniteValue(x1) && ChartHelpers.IsFiniteValue(y1) && ChartHelpers.IsFiniteValue(x2) && ChartHelpers.IsFiniteValue(y2))
								{
									result.Groups[i].Points[7] = new LayoutRectangle(x1,y1,x2,y2);
								}							
							}
							else
							{
								// Unsmoothed lines use one straight piece per segment; the group
								// order is the point index, which style lookups and hit results
								// use.
								result.Groups[i] = new PointGroup(1, pointIndex);
								result.Groups[i].Points[0] = new LayoutRectangle(x1, y1, x2, y2);	
							}							
						}	
												
						// Marker bounds are created only for visible points. Hit-testing, marker
						// drawing and error bars all key off these entries, so a point outside the
						// visible range has none of them.
						if (context.IsPointVisible(position, value))
						{
							Single markerSize = ChartHelpers.GetMarkerSize(this.styleProvider.ResolveLinePointMarker(series, seriesIndex, pointIndex, false,multiSeries));
							Single centerX = context.ToDisplayX(position);
							Single centerY = context.ToPixels(value);
							// The bounds are a square around the point's display position. For
							// example, a marker size of 8 at center 100 gives 96 to 104 before
							// conversion.
							Single left = context.ToValueY(centerX - markerSize / 2f);
							Single top = context.ToValueX(centerY - markerSize / 2f);
							Single right = context.ToValueY(centerX + markerSize / 2f);
							Single bottom = context.ToValueX(centerY + markerSize / 2f);
							result.Labels[i] = new IndexedElement(left, top, right, bottom, pointIndex);
							if (series.LabelVisible)
							{
								Boolean isCustom;
								String text;
								// Points with empty label text get no label element.
								text = ChartHelpers.GetPlotPointText(plotArea, series, pointIndex, out isCustom);
								if (text.Length > 0)
								{
									Font font = this.styleProvider.ResolveSeriesLabelFont(series, seriesIndex, pointIndex);
									Boolean scaled = false;
									// When the scale factor differs from 1 a scaled copy of the
									// font is used, and that copy is disposed once the label
									// element is built; the resolved font itself is not disposed.
									if (this.TitleBounds != 1f)
									{
										font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
										scaled = true;
									}
									if (plotArea.Vertical)
									{
										// The element is built in plot orientation: vertical areas
										// pass left/top/right/bottom, and horizontal ones pass
										// them swapped.
										result.PaddedTexts[i] = new BarLabelElement(graphics, base.TitleBounds.Size, left, top, right, bottom, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
									}
									else
									{
										result.PaddedTexts[i] = new BarLabelElement(graphics, base.TitleBounds.Size, top, left, bottom, right, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
									}
									if (scaled)
									{
										font.Dispose();
									}
								}
							}
						}
						
						// The drop line is stored as (x, point y, baseline y), and only if the
						// segment from baseline to value is visible.
						if (series.DropLinesVisible && context.IsSegmentVisible(position, baseline, position, value))
						{
							Single dropX = context.ToValueY(context.ToDisplayX(position));
							Single dropTop = context.ToValueX(context.ToPixels(value));
							Single dropBottom = context.ToValueX(context.ToPixels(baseline));
							result.Values[i] = new ValueTriple(dropX, dropTop, dropBottom);
						}
						// Only finite points move previousPosition, so mapped segments skip over
						// invalid slots to the last drawn point.
						previousPosition = position;
					}
						
					// previousValue is updated even for non-finite values, which is what stops the
					// next slot from drawing a segment.
					previousValue = value;
				}
			}
			ErrorBars errorBars = (series.ActiveErrorBars != null) ? series.ActiveErrorBars[-1] : null;
			
			if (errorBars != null)
			{
				// Statistical error bar types need at least two finite values, while fixed and
				// percentage bars need only one.
				if (validCount > 1 || errorBars.ValueType == ErrorBarValueType.FixedValue || errorBars.ValueType == ErrorBarValueType.Percentage)
				{
					for (Int32 i = 0; i < result.Count; i++)
					{
						IndexedElement element = result.Labels[i];
						if (element != null)
						{
							// An error bar is created for each slot that has a marker, centered on
							// the marker's horizontal midpoint, using the raw point value and a
							// scale of 1.
							result.ErrorBars.Add(ErrorBarElement.Create(context,series, errorBars,series.Values[element.TextDirectionValue],sum,squareSum,validCount,(element.LeftMargin + element.RightMargin) / 2f,ErrorBarDirection.Y,1.0));
						}
					}
				}				
			}

			return result;
		}

		/// <summary>
		/// Hit-tests a standalone line series; it reports no parent series.
		/// </summary>
		private HitTest HitTest2(Graphics graphics, PlotContext context, YPlotArea plotArea, LineSeries series, Int32 seriesIndex, Single x, Single y)
		{
			return this.HitTestCore(graphics, context, plotArea, series,null, seriesIndex, x, y);
		}

		/// <summary>
		/// Returns the first marker or segment near (x, y), or null. The parent is passed through
		/// to the result so stacked and standalone series can share this logic.
		/// </summary>
		private HitTest HitTestCore(Graphics graphics, PlotContext context, YPlotArea plotArea, LineSeries series,Series parent, Int32 seriesIndex, Single x, Single y)
		{
			// Points outside the plot bounds are rejected before any layout work.
			if (!ChartDrawingHelpers.IsPointInBounds(x, y, context.PlotBounds.X, context.PlotBounds.Y, context.PlotBounds.Right, context.PlotBounds.Bottom))
			{
				return null;
			}
			// The full layout is recomputed for every hit test.
			ExtendedLayoutData layout = this.CalculatePoints(graphics, context, plotArea, series, seriesIndex);

			// Markers are tested before segments, so a click on a marker resolves to that point
			// even if a segment also passes through it.
			for (int j = 0; j < layout.Count; j++)
			{
				IndexedElement element = layout.Labels[j];
				if (element != null)
				{
					Single left = element.LeftMargin;
					Single top = element.TopMargin;
					Single right = element.RightMargin;
					Single bottom = element.BottomMargin;
					if (plotArea.Vertical)
					{
						if (ChartDrawingHelpers.IsPointInRegion(x, y, left, top, right, bottom))
						{
							return new SeriesHitTest(plotArea, parent, series, element.TextDirectionValue);
						}
					}
					else if (ChartDrawingHelpers.IsPointInRegion(x, y, top, left, bottom, right))
					{
						return new SeriesHitTest(plotArea, parent,series, element.TextDirectionValue);
					}
				}
			}
			// Groups start at slot 1 because slot 0 never receives a segment.
			for (int i = 1; i < layout.Count; i++)
			{
				PointGroup group = layout.Groups[i];
				if (group != null)
				{
					for (int k = 0; k < group.Points.Length; k++)
					{
						LayoutRectangle segment = group.Points[k];
						if (segment != null)
						{
							Single x1 = segment.X;
							Single y1 = segment.Y;
							Single x2 = segment.Width;
							Single y2 = segment.Height;
							if (plotArea.Vertical)
							{
								if (ChartDrawingHelpers.IsPointNearSegment(x, y, x1, y1, x2, y2))
								{
									// For line series the group order is the point index of the
									// segment's end point, so a segment hit reports the point it
									// leads into.
									return new SeriesHitTest(plotArea, parent,series, group.Order);
								}
							}
							else if (ChartDrawingHelpers.IsPointNearSegment(x, y, y1, x1, y2, x2))
							{
								return new SeriesHitTest(plotArea,parent, series, group.Order);
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Draws one line series: error bars, then segments, then markers, then drop lines, all
		/// from a freshly computed layout.
		/// </summary>
		private void DrawLineSeries(Graphics graphics, PlotContext context, YPlotArea plotArea, LineSeries series, Int32 seriesIndex, ValueHolder holder, Dictionary<Series, ErrorBarElement[]> errorBarMap)
		{
			ExtendedLayoutData layout = this.CalculatePoints(graphics, context, plotArea, series, seriesIndex);
            // Segments and error bars are clipped to the plot bounds; the state is restored before
            // markers are drawn.
            GraphicsState gs = graphics.Save();
            graphics.IntersectClip(context.PlotBounds);
			// Error bars are drawn first so lines and markers cover them.
			ErrorBarElement[] errorBarElements = layout.ErrorBars.ToArray();
			if (errorBarElements != null && errorBarElements.Length != 0)
			{
				ChartDrawingHelpers.DrawErrorBars(graphics, series, errorBarElements, plotArea.Vertical, this.styleProvider);
			}

			Int32 count = layout.Count;
			Boolean multiSeries = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            // Used with Pareto groups to decide whether this series should be drawn dimmed.
            Series stackedLineParent = this.GetFirstVisibleSeries(plotArea);
			// Slot 0 never holds a segment, so drawing starts at 1.
			for (int j = 1; j < count; j++)
			{
				PointGroup group = layout.Groups[j];
				if (group != null)
				{
					Int32 order = group.Order;
					for (int k = 0; k < group.Points.Length; k++)
					{
						LayoutRectangle segment = group.Points[k];
						if (segment != null)
						{
							Single x1 = segment.X;
							Single y1 = segment.Y;
							Single x2 = segment.Width;
							Single y2 = segment.Height;
							Boolean hasArrows = false;
							Boolean previousHasArrows = false;
							Boolean nextHasArrows = false;
							// Styles for the previous and next points are resolved only to learn
							// whether those points also have arrows; the dimmed copies of those
							// lines are not drawn.
							Line line = this.styleProvider.ResolveLineBorderWithFallback(series, seriesIndex, order, false, multiSeries, out hasArrows);
							Line previousLine = this.styleProvider.ResolveLineBorderWithFallback(series, seriesIndex, order - 1, false, multiSeries, out previousHasArrows);
							Line nextLine = this.styleProvider.ResolveLineBorderWithFallback(series, seriesIndex, order + 1, false, multiSeries, out nextHasArrows);
							// When the highlighted item is a series inside a Pareto group that is
							// the first visible series, every other series is drawn with dimmed
							// lines.
							if(holder.Value is SeriesInfo)
                            {
                                SeriesInfo info = holder.Value as SeriesInfo;
                                if(info.SeriesGroup is ParetoSeries)
                                {
                                    if (info.Series != series && info.SeriesGroup == stackedLineParent)
                                    {
                                        line = this.styleProvider.DimLine(line);
                                        previousLine = this.styleProvider.DimLine(previousLine);
                                        nextLine = this.styleProvider.DimLine(nextLine);
                                    }
                                }
                            }
							// Only enhanced solid lines carry arrow settings, so arrow trimming
							// applies to them alone.
							if (line is EnhancedSolidLine)
							{
								EnhancedSolidLine enhancedSolidLine = line as EnhancedSolidLine;
                                
                                if (k != 0 && k != group.Points.Length - 1)
								{
									line = new SolidLine(enhancedSolidLine.Color, enhancedSolidLine.Width);
								}
								// The arrow changes are made on a copy so the resolved style
								// object is left unchanged for later lookups.
								EnhancedSolidLine segmentLine = new EnhancedSolidLine(enhancedSolidLine.Color, enhancedSolidLine.Width, enhancedSolidLine.CompoundType, enhancedSolidLine.DashType, enhancedSolidLine.CapType, enhancedSolidLine.JoinType, enhancedSolidLine.BeginArrowType, enhancedSolidLine.EndArrowType, enhancedSolidLine.BeginArrowSize, enhancedSolidLine.EndArrowSize);
								// With arrows, a begin arrow survives only on piece 0 of a segment
								// that is either the first segment or follows a point without
								// arrows; end arrows mirror this. For example, an all-arrowed
								// series shows just one arrow at each end of the whole line.
								if (hasArrows)
								{
									if (k != 0 || (j != 1 && previousHasArrows))
									{
										segmentLine.BeginArrowType = ArrowType.NoArrow;
									}
									if (k != group.Points.Length - 1 || (j != count - 1 && nextHasArrows))
									{
										segmentLine.EndArrowType = ArrowType.NoArrow;
									}
								}
								else
								{
									// Without arrows only the first piece keeps a begin arrow and
									// only the last piece an end arrow; for a smoothed segment
									// that means pieces 0 and 7.
									if (k != 0)
									{
										segmentLine.BeginArrowType = ArrowType.NoArrow;
									}
									if (k != group.Points.Length - 1)
									{
										segmentLine.EndArrowType = ArrowType.NoArrow;
									}
								}
								line = segmentLine;
							}

							if (plotArea.Vertical)
							{
								ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
							}
							else
							{
								// Horizontal plot areas store coordinates swapped, so the pairs
								// are exchanged back here.
								ChartDrawingHelpers.DrawClippedLine(graphics, y1, x1, y2, x2, line);
							}
						}
					}
				}
			}
			// Restoring here leaves markers unclipped, so markers at the plot edge are drawn in
			// full.
			graphics.Restore(gs);
			
			// Each slot with marker bounds gets a fill, then a border, using the point index
			// stored in the element.
			for (int i = 0; i < count; i++)
			{
				IndexedElement element = layout.Labels[i];
				if (element != null)
				{
					Int32 pointIndex = element.TextDirectionValue;
					Line borderLine = this.styleProvider.ResolveLinePointBorder(series, seriesIndex, pointIndex, multiSeries);
					Fill fill = this.styleProvider.ResolveLinePointFill(series, seriesIndex, pointIndex, multiSeries);
					Marker marker = this.styleProvider.ResolveLinePointMarker(series, seriesIndex, pointIndex, false, multiSeries);
					Single left;
					Single top;
					Single right;
					Single bottom;
                    if (holder.Value is SeriesInfo)
                    {
                        SeriesInfo info = holder.Value as SeriesInfo;
                        if (info.SeriesGroup is ParetoSeries)
                        {
                            if (info.Series != series && info.SeriesGroup == stackedLineParent)
                            {
                                
                                // Markers of non-highlighted Pareto series get dimmed borders and
                                // fills; the marker shape itself is kept.
                                borderLine = this.styleProvider.DimLine(borderLine);
                                fill = this.styleProvider.DimFill(fill);
                                
                            }
                        }
                    }
					left = element.LeftMargin;
					top = element.TopMargin;
					right = element.RightMargin;
					bottom = element.BottomMargin;
					if (plotArea.Vertical)
					{
						ChartDrawingHelpers.FillMarker(graphics, left, top, right, bottom, marker, fill);
						ChartDrawingHelpers.DrawMarker(graphics, left, top, right, bottom, marker, borderLine);
					}
					else
					{
						ChartDrawingHelpers.FillMarker(graphics, top, left, bottom, right, marker, fill);
						ChartDrawingHelpers.DrawMarker(graphics, top, left, bottom, right, marker, borderLine);
					}
					// Fill resources are released after each marker because the fill is resolved
					// fresh for every point.
					fill.ReleaseResources(this.AntiAlias);
				}
			}

			// Drop lines are drawn only when enabled, clipped again to the plot bounds.
			if (series.DropLinesVisible)
			{
				Line dropLine = this.styleProvider.ResolveLineDropLine(series);
				gs = graphics.Save();
				graphics.IntersectClip(context.PlotBounds);
				for (Int32 k = 0; k < count; k++)
				{
					ValueTriple drop = layout.Values[k];
					if (drop != null)
					{
						Single dropX = drop.First;
						Single dropTop = drop.Second;
						Single dropBottom = drop.Third;
						if (plotArea.Vertical)
						{
							// Each drop line runs from the baseline to the point.
							ChartDrawingHelpers.DrawClippedLine(graphics, dropX, dropBottom, dropX, dropTop, dropLine);
						}
						else
						{
							ChartDrawingHelpers.DrawClippedLine(graphics, dropBottom, dropX, dropTop, dropX, dropLine);
						}
					}
				}
				graphics.Restore(gs);
			}
		}

		/// <summary>
		/// Draws the data labels of one line series in a separate pass from the geometry,
		/// recomputing the layout.
		/// </summary>
		private void DrawLabels(Graphics graphics, PlotContext context, YPlotArea plotArea, LineSeries series, Int32 seriesIndex)
		{
			ExtendedLayoutData layout = this.CalculatePoints(graphics, context, plotArea, series, seriesIndex);
			SeriesLabelRenderer renderer = new SeriesLabelRenderer(false);
			renderer.IsActive = this.AntiAlias;
			// Label fonts are scaled by lineScale here, and antialiasing follows the renderer
			// setting.
			renderer.FontScale = this.lineScale;
			for (Int32 j = 0; j < layout.Count; j++)
			{
				PaddedTextElement label = layout.PaddedTexts[j];
				if (label != null)
				{
					// The point index is derived from the slot again, through the date index table
					// when values are mapped, and the text is fetched anew for drawing.
					Int32 pointIndex = (context.Scale.UseDateValues) ? context.Scale.Indexes[j] : j;
					Boolean isCustom;
					String text;
					text = ChartHelpers.GetPlotPointText(plotArea, series, pointIndex, out isCustom);
					renderer.DrawSeriesLabel(graphics, label, text, this.styleProvider, series, seriesIndex, pointIndex, isCustom);
				}
			}
		}

		#region Stacked lines

		/// <summary>
		/// Builds one layout per child series of a stacked line group. Points of later series sit
		/// on top of the sum of the earlier visible ones at the same slot, optionally normalized to
		/// a fraction of the slot's total.
		/// </summary>
		private ExtendedLayoutCollection CalculateStackedPoints(Graphics graphics, PlotContext context, YPlotArea plotArea, StackedLineSeries stackedSeries, Int32 seriesIndex)
		{
			// Items has one entry per child series, including hidden ones, so Items[s] always
			// lines up with Series[s].
			ExtendedLayoutCollection result = new ExtendedLayoutCollection(stackedSeries.Series.Count);

			Boolean percent = stackedSeries.Percent;

			Boolean isMapped = context.Scale.UseDateValues;
			Int32 count = isMapped ? context.Scale.Indexes.Count : stackedSeries.Count;
			// Counts the children of the stacked group, not the series of the plot area.
			Boolean multiSeries = false; 
            if (stackedSeries != null)
            {
                multiSeries = stackedSeries.Series.Count > 1 && !plotArea.VaryColorMultiSeries;

            }
            else
            {
                multiSeries = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            }
			// previousPosition and previousStacked are declared once for the whole call, while
			// previousValue is reset for each child series.
			Int32 previousPosition = 0;

			// Per-slot sum of absolute finite values across all visible children, used as the
			// divisor in percent mode.
			Double[] totals = new Double[count];

			// Per-slot running sum of the finite values of the children processed so far, which is
			// the floor the next child stacks on.
			Double[] stackedBase = new Double[count];

			Double previousStacked = 0.0;

			Int32 seriesCount = stackedSeries.Series.Count;

			// The first pass only accumulates totals, so percent values can be computed before any
			// point is laid out.
			for (Int32 s = 0; s < seriesCount; s++)
			{
				LineSeries lineSeries = stackedSeries.Series[s];
				if (GetSeriesVisible(lineSeries))
				{					
					// In unmapped mode each child is walked over its own number of values.
					if (!isMapped)
					{
						count = lineSeries.Count;
					}
					for (Int32 i = 0; i < count; i++)
					{
						Int32 pointIndex = (context.Scale.UseDateValues) ? context.Scale.Indexes[i] : i;
						if (pointIndex != -1 && pointIndex < lineSeries.Count)
						{
							Double value = lineSeries.Values[pointIndex];
							if (ChartHelpers.IsFiniteValue(value))
							{
								// Absolute values are summed so negative values still count toward
								// the percent divisor.
								totals[i] += Math.Abs(value);
							}
						}
					}
				}
			}
			// The slot count is reset for the second pass, which lays out each child in turn.
			count = (isMapped ? context.Scale.Indexes.Count : stackedSeries.Count);
			for (Int32 s = 0; s < seriesCount; s++)
			{
				LineSeries lineSeries = stackedSeries.Series[s];
				if (!isMapped)
				{
					count = lineSeries.Count;
				}
				// Hidden children keep an empty layout of the right size.
				ExtendedLayoutData layout = new ExtendedLayoutData(count);
				Int32 startIndex = ChartHelpers.GetSeriesStartIndex(context.Scale, lineSeries);
				Double previousValue = 0.0;
				result.Items[s] = layout;
				if (GetSeriesVisible(lineSeries))
				{
                    List<double> categoryValues = isMapped ? new List<double>() : null;
					if (isMapped)
					{
                        ChartHelpers.GetCategoryValues(out categoryValues, lineSeries);
					}
					// The stacked value for each slot, kept for the error bars below; slots
					// without a finite value stay 0.
					Double[] stackedValues = new Double[count];

                    Double sum = 0d, squareSum = 0d;
                    Int32 validCount = 0;

					for (Int32 i = 0; i < count; i++)
					{
						Int32 pointIndex = (context.Scale.UseDateValues) ? context.Scale.Indexes[i] : i;
						if (pointIndex != -1 && pointIndex < lineSeries.Count)
						{
							Double value = lineSeries.Values[pointIndex];
							// For example, two series with values 2 and 3 at a slot give a total
							// of 5. In percent mode the first stacks to 2/5 = 0.4 and the second
							// to (3 + 2)/5 = 1.0; otherwise they stack to 2 and 5. A zero total
							// falls back to the unnormalized sum.
							Double stacked = (percent && totals[i] != 0.0) ? ((value + stackedBase[i]) / totals[i]) : (value + stackedBase[i]);
							// The bottom of this point's band, using the same scaling; the second
							// series above has a lowerBound of 0.4 in percent mode, or 2
							// otherwise.
							Double lowerBound = (percent && totals[i] != 0.0) ? (stackedBase[i] / totals[i]) : stackedBase[i];
							Int32 position = i;
							// Mapped positions are resolved as in CalculatePoints: the floored
							// category value, or slot + startIndex when there is none.
							if (isMapped)
							{
								if (categoryValues != null && categoryValues.Count > pointIndex && !double.IsNaN(categoryValues[pointIndex]))
								{
									position = (Int32)Math.Floor(categoryValues[pointIndex]);
								}
								else
								{
									position += startIndex;
								}
							}

							if (ChartHelpers.IsFiniteValue(value))
							{
                                // Markers and labels are placed at the stacked height, not at the
                                // raw value.
                                if (context.IsPointVisible(position, stacked))
								{
									Single markerSize = ChartHelpers.GetMarkerSize(this.styleProvider.ResolveLinePointMarker(lineSeries, s, position, false,multiSeries));
									Single left = context.ToValueY(context.ToDisplayX(position) - markerSize / 2f);
									Single top = context.ToValueX(context.ToPixels(stacked) - markerSize / 2f);
									Single right = context.ToValueY(context.ToDisplayX(position) + markerSize / 2f);
									Single bottom = context.ToValueX(context.ToPixels(stacked) + markerSize / 2f);
									layout.Labels[i] = new IndexedElement(left, top, right, bottom, pointIndex);
									if (lineSeries.LabelVisible)
									{
										Boolean isCustom;
										String text;
										text = ChartHelpers.GetPlotPointText(plotArea, lineSeries, pointIndex, out isCustom);
										if (text.Length > 0)
										{
											Font font = this.styleProvider.ResolveSeriesLabelFont(lineSeries, s, pointIndex);
											Boolean scaled = false;
											if (this.TitleBounds != 1f)
											{
												font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
												scaled = true;
											}
											if (plotArea.Vertical)
											{
												layout.PaddedTexts[i] = new BarLabelElement(graphics, base.TitleBounds.Size, left, top, right, bottom, text, font, lineSeries.LabelTextDirection, lineSeries.LabelRotationAngle, i).GetOwner();
											}
											else
											{
												layout.PaddedTexts[i] = new BarLabelElement(graphics, base.TitleBounds.Size, top, left, bottom, right, text, font, lineSeries.LabelTextDirection, lineSeries.LabelRotationAngle, i).GetOwner();
											}
											if (scaled)
											{
												font.Dispose();
											}
										}
									}
								}

								// A drop triple from this point down to its lower bound is stored
								// for every visible point; whether it is drawn depends on the
								// series' DropLinesVisible at draw time.
								if (context.IsSegmentVisible(position, context.MapValue(lowerBound), position, stacked))
								{
									Single dropX = context.ToValueY(context.ToDisplayX(position));
									Single dropTop = context.ToValueX(context.ToPixels(stacked));
									Single dropBottom = context.ToValueX(context.ToPixels(context.MapValue(lowerBound)));
									layout.Values[i] = new ValueTriple(dropX, dropTop, dropBottom);
								}
								
								// Only finite values raise the base, so an invalid point does not
								// shift the series stacked above it.
								stackedBase[i] += value;
                                stackedValues[i] = stacked;

                                // Error bar statistics use the stacked values, not the raw values.
                                sum += stacked;
                                squareSum += stacked * stacked;
                                validCount++;
							}	
							
							// A segment needs finite current and previous raw values and a slot
							// past 0.
							if (ChartHelpers.IsFiniteValue(previousValue) &&ChartHelpers.IsFiniteValue(value) && i > 0 && context.IsSegmentVisible(position, previousStacked, position, stacked))
							{
								
								Single x1 = (isMapped) ? context.ToValueY(context.ToDisplayX(previousPosition)) : context.ToValueY(context.ToDisplayX(position - 1));
								Single y1 = context.ToValueX(context.ToPixels(previousStacked));
								Single x2 = context.ToValueY(context.ToDisplayX(position));
								Single y2 = context.ToValueX(context.ToPixels(stacked));
								// Stacked segments are always a single straight piece; their order
								// is the slot number, not the point index.
								layout.Groups[i] = new PointGroup(1, i);
								layout.Groups[i].Points[0] = new LayoutRectangle(x1, y1, x2, y2);
							}
							
							// These are updated for every in-range slot, so a non-finite value
							// blocks the next segment.
							previousValue = value;
							previousStacked = stacked;
							previousPosition = position;

						}
					}

                    ErrorBars errorBars = (lineSeries.ActiveErrorBars != null) ? lineSeries.ActiveErrorBars[-1] : null;
                    
                    if (errorBars != null)
                    {
                        // As for single series, statistical error bar types need at least two
                        // finite points.
                        if (validCount >=2  || errorBars.ValueType == ErrorBarValueType.FixedValue || errorBars.ValueType == ErrorBarValueType.Percentage)
                        {
                            for (Int32 i = 0; i < layout.Count; i++)
                            {
                                IndexedElement element = layout.Labels[i];
                                if (element != null)
                                {
                                    Double stackedValue = stackedValues[i];	//the actual value of the stacked point
                                    // In percent mode error bars are scaled by 1/total to match
                                    // the normalized values; with a zero total the value axis
                                    // maximum is used instead, and outside percent mode the scale
                                    // stays 1.
                                    Double scale = 1;
                                    if(percent)
                                    {
                                        if (totals[i] != 0.0)
                                        {
                                            scale = 1 / totals[i];
                                        }
                                        else
                                        {
                                            scale = context.ValueScale.Maximum;
                                        }
                                    }
                                    layout.ErrorBars.Add(ErrorBarElement.Create(context,lineSeries, errorBars,stackedValue,sum,squareSum,validCount,(element.LeftMargin + element.RightMargin)/2f,ErrorBarDirection.Y,scale));
                                }                                
                            }
                        }
                    }
				}
			}
			return result;
		}

		/// <summary>
		/// Hit-tests the children of a stacked line group and reports the group as the parent of
		/// the hit series.
		/// </summary>
		private HitTest HitTestStackedLine(Graphics graphics, PlotContext context, YPlotArea plotArea, StackedLineSeries stackedSeries, Int32 seriesIndex, Single x, Single y)
		{
			if (!ChartDrawingHelpers.IsPointInBounds(x, y, context.PlotBounds.X, context.PlotBounds.Y, context.PlotBounds.Right, context.PlotBounds.Bottom))
			{
				return null;
			}
			
			ExtendedLayoutCollection layouts = this.CalculateStackedPoints(graphics, context, plotArea, stackedSeries, seriesIndex);

			// Children are tested from last to first, so the series drawn on top wins when
			// elements overlap.
			for (Int32 i = stackedSeries.Series.Count - 1; i >= 0; i--)
			{
				LineSeries lineSeries = stackedSeries.Series[i];
				ExtendedLayoutData layout = layouts.Items[i];
				Int32 count = layout.Count;
				if (GetSeriesVisible(lineSeries))
				{					
					// Within one child, markers take priority over its segments, as in
					// HitTestCore.
					for (Int32 k = 0; k < count; k++)
					{
						IndexedElement element = layout.Labels[k];
						if (element != null)
						{
							Single left = element.LeftMargin;
							Single top = element.TopMargin;
							Single right = element.RightMargin;
							Single bottom = element.BottomMargin;
							if (plotArea.Vertical)
							{
								if (ChartDrawingHelpers.IsPointInRegion(x, y, left, top, right, bottom))
								{
									return new SeriesHitTest(plotArea, stackedSeries, lineSeries, element.TextDirectionValue);
								}
							}
							else if (ChartDrawingHelpers.IsPointInRegion(x, y, top, left, bottom, right))
							{
								return new SeriesHitTest(plotArea, stackedSeries, lineSeries, element.TextDirectionValue);
							}
						}
					}
					// Slot 0 never holds a segment, so the search starts at 1.
					for (Int32 j = 1; j < count; j++)
					{
						PointGroup group = layout.Groups[j];
						if (group != null)
						{
							for (Int32 l = 0; l < group.Points.Length; l++)
							{
								LayoutRectangle segment = group.Points[l];
								if (segment != null)
								{
									Single x1 = segment.X;
									Single y1 = segment.Y;
									Single x2 = segment.Width;
									Single y2 = segment.Height;
									if (plotArea.Vertical)
									{
										if (ChartDrawingHelpers.IsPointNearSegment(x, y, x1, y1, x2, y2))
										{
											return new SeriesHitTest(plotArea, stackedSeries, lineSeries, group.Order);
										}
									}
									else if (ChartDrawingHelpers.IsPointNearSegment(x, y, y1, x1, y2, x2))
									{
										return new SeriesHitTest(plotArea, stackedSeries, lineSeries, group.Order);
									}
								}
							}
						}
					}
				}
			}
			return null;
		}

        /// <summary>
        /// Draws a stacked line group: error bars for all visible children first, then each child's
        /// segments, markers and drop lines in series order.
        /// </summary>
        private void DrawStackedLineSeries(Graphics graphics, PlotContext context, YPlotArea plotArea, StackedLineSeries stackedSeries, Int32 seriesIndex, Dictionary<Series, ErrorBarElement[]> errorBarMap)
        {
            ExtendedLayoutCollection layouts = this.CalculateStackedPoints(graphics, context, plotArea, stackedSeries, seriesIndex);

            // Putting all error bars in an earlier pass keeps every child's error bars beneath all
            // lines and markers.
            for (Int32 s = 0; s < stackedSeries.Series.Count; s++)
            {
                LineSeries series = stackedSeries.Series[s];
                ExtendedLayoutData layout = layouts.Items[s];

                if (GetSeriesVisible(series))
                {
                    GraphicsState gs = graphics.Save();
                    graphics.IntersectClip(context.PlotBounds);
                    ErrorBarElement[] errorBarElements = layout.ErrorBars.ToArray();
                    if (errorBarElements != null && errorBarElements.Length != 0)
                    {
                        ChartDrawingHelpers.DrawErrorBars(graphics, series, errorBarElements, plotArea.Vertical, this.styleProvider);
                    }
                    graphics.Restore(gs);
                }
            }


			// Each visible child gets its own clip state for segments and drop lines.
			for (Int32 s = 0; s < stackedSeries.Series.Count; s ++)
            {
                LineSeries series = stackedSeries.Series[s];
                ExtendedLayoutData layout = layouts.Items[s];

                
                if (GetSeriesVisible(series))
                {
                    GraphicsState gs = graphics.Save();
                    graphics.IntersectClip(context.PlotBounds);
                    Int32 count = layout.Count;
                    Boolean multiSeries = false;
                    // Counts the children of the stacked group, matching the value used when the
                    // layout was computed.
                    if (stackedSeries != null)
                    {
                        multiSeries = stackedSeries.Series.Count > 1 && !plotArea.VaryColorMultiSeries;

                    }
                    else
                    {
                        multiSeries = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
                    }
                    // Slot 0 never holds a segment, so drawing starts at 1.
                    for (Int32 j = 1; j < count; j++)
                    {
                        PointGroup group = layout.Groups[j];
                        if (group != null)
                        {
                            Int32 order = group.Order;
                            for (Int32 k = 0; k < group.Points.Length; k++)
                            {
                                LayoutRectangle segment = group.Points[k];
                                if (segment != null)
                                {
                                    Single x1 = segment.X;
                                    Single y1 = segment.Y;
                                    Single x2 = segment.Width;
                                    Single y2 = segment.Height;
                                    Boolean hasArrows = false;
                                    Boolean previousHasArrows = false;
                                    Boolean nextHasArrows = false;
                                    // Orders here are slot numbers, so order - 1 and order + 1
                                    // look up the neighboring slots' styles to decide arrow
                                    // trimming.
                                    Line line = this.styleProvider.ResolveLineBorderWithFallback(series, s, order, false, multiSeries, out hasArrows);
                                    Line previousLine = this.styleProvider.ResolveLineBorderWithFallback(series, s, order - 1, false, multiSeries, out previousHasArrows);
                                    Line nextLine = this.styleProvider.ResolveLineBorderWithFallback(series, s, order + 1, false, multiSeries, out nextHasArrows);
                                    if (line is EnhancedSolidLine)
                                    {
                                        EnhancedSolidLine enhancedSolidLine = line as EnhancedSolidLine;
                                        if (k != 0 && k != group.Points.Length - 1)
                                        {
                                            line = new SolidLine(enhancedSolidLine.Color, enhancedSolidLine.Width);
                                        }
                                        EnhancedSolidLine segmentLine = new EnhancedSolidLine(enhancedSolidLine.Color, enhancedSolidLine.Width, enhancedSolidLine.CompoundType, enhancedSolidLine.DashType, enhancedSolidLine.CapType, enhancedSolidLine.JoinType, enhancedSolidLine.BeginArrowType, enhancedSolidLine.EndArrowType, enhancedSolidLine.BeginArrowSize, enhancedSolidLine.EndArrowSize);
                                        if (hasArrows)
                                        {
                                            // Stacked groups have one piece (k is always 0), so
                                            // this reduces to dropping the begin arrow when the
                                            // segment is not the first and the previous point also
                                            // has arrows. The end test likewise drops the end
                                            // arrow unless this is the last slot or the next point
                                            // has no arrows.
                                            if ((k != 0 && (previousHasArrows || j != 1)) || (j != 1 && previousHasArrows))
                                            {
                                                segmentLine.BeginArrowType = ArrowType.NoArrow;
                                            }
                                            if ((k != group.Points.Length - 1 && (nextHasArrows || j != count - 1)) || (j != count - 1 && nextHasArrows))
                                            {
                                                segmentLine.EndArrowType = ArrowType.NoArrow;
                                            }
                                        }
                                        else
                                        {
                                            // Without arrows, the single piece keeps whatever
                                            // arrow types the copied style carries.
                                            if (k != 0)
                                            {
                                                segmentLine.BeginArrowType = ArrowType.NoArrow;
                                            }
                                            if (k != group.Points.Length - 1)
                                            {
                                                segmentLine.EndArrowType = ArrowType.NoArrow;
                                            }
                                        }
                                        line = segmentLine;
                                    }

                                    if (plotArea.Vertical)
                                    {
                                        ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
                                    }
                                    else
                                    {
                                        // Horizontal plot areas store coordinates swapped, so the
                                        // pairs are exchanged back here.
                                        ChartDrawingHelpers.DrawClippedLine(graphics, y1, x1, y2, x2, line);
                                    }
                                }
                            }
                        }
                    }
                    // Restoring before markers leaves them unclipped, as for single line series.
                    graphics.Restore(gs);
                    for (Int32 l = 0; l < count; l++)
                    {
                        IndexedElement element = layout.Labels[l];
                        if (element != null)
                        {
                            Int32 pointIndex = element.TextDirectionValue;
                            Line borderLine = this.styleProvider.ResolveLinePointBorder(series, s, pointIndex, multiSeries);
                            Fill fill = this.styleProvider.ResolveLinePointFill(series, s, pointIndex, multiSeries);
                            Marker marker = this.styleProvider.ResolveLinePointMarker(series, s, pointIndex, false, multiSeries);
                            Single left;
                            Single top;
                            Single right;
                            Single bottom;
                            left = element.LeftMargin;
                            top = element.TopMargin;
                            right = element.RightMargin;
                            bottom = element.BottomMargin;
                            if (plotArea.Vertical)
                            {
                                ChartDrawingHelpers.FillMarker(graphics, left, top, right, bottom, marker, fill);
                                ChartDrawingHelpers.DrawMarker(graphics, left, top, right, bottom, marker, borderLine);
                            }
                            else
                            {
                                ChartDrawingHelpers.FillMarker(graphics, top, left, bottom, right, marker, fill);
                                ChartDrawingHelpers.DrawMarker(graphics, top, left, bottom, right, marker, borderLine);
                            }
                            // Fill resources are released after each marker because the fill is
                            // resolved fresh for every point.
                            fill.ReleaseResources(this.AntiAlias);
                        }

                    }
                    // Drop lines use the triples computed for every visible point and run from
                    // each point's lower bound up to its stacked value.
                    if (series.DropLinesVisible)
                    {
                        Line dropLine = this.styleProvider.ResolveLineDropLine(series);
                        gs = graphics.Save();
                        graphics.IntersectClip(context.PlotBounds);
                        for (Int32 d = 0; d < count; d++)
                        {
                            ValueTriple drop = layout.Values[d];
                            if (drop != null)
                            {
                                Single dropX = drop.First;
                                Single dropTop = drop.Second;
                                Single dropBottom = drop.Third;
                                if (plotArea.Vertical)
                                {
                                    ChartDrawingHelpers.DrawClippedLine(graphics, dropX, dropBottom, dropX, dropTop, dropLine);
                                }
                                else
                                {
                                    ChartDrawingHelpers.DrawClippedLine(graphics, dropBottom, dropX, dropTop, dropX, dropLine);
                                }
                            }
                        }
                        graphics.Restore(gs);
                    }
                }
            }
        }

		/// <summary>
		/// Draws data labels for each visible child of a stacked line group from a freshly computed
		/// stacked layout.
		/// </summary>
		private void DrawStackedLabels(Graphics graphics, PlotContext context, YPlotArea plotArea, StackedLineSeries stackedSeries, Int32 seriesIndex)
		{
			ExtendedLayoutCollection layouts = this.CalculateStackedPoints(graphics, context, plotArea, stackedSeries, seriesIndex);
			for (Int32 i = 0; i < stackedSeries.Series.Count; i++)
			{
				LineSeries series = stackedSeries.Series[i];
				ExtendedLayoutData layout = layouts.Items[i];
				
				if (GetSeriesVisible(series))
				{					
					// A label renderer is created per visible child, with the same antialias and
					// font scale settings as for single series.
					SeriesLabelRenderer renderer = new SeriesLabelRenderer(false);
					renderer.IsActive = this.AntiAlias;
					renderer.FontScale = this.lineScale;
					for (Int32 j = 0; j < layout.Count; j++)
					{
						PaddedTextElement label = layout.PaddedTexts[j];
						if (label != null)
						{
							// The point index is derived from the slot again, through the date
							// index table when values are mapped, and the label text is fetched
							// anew for drawing.
							Int32 pointIndex = (context.Scale.UseDateValues) ? context.Scale.Indexes[j] : j;
							Boolean isCustom;
							String text;
							text = ChartHelpers.GetPlotPointText(plotArea, series, pointIndex, out isCustom);
							renderer.DrawSeriesLabel(graphics, label, text, this.styleProvider, series, i, pointIndex, isCustom);
						}
					}
				}
			}
		}

        #endregion

		#endregion
	}
}
