/*
 * Draws the value-axis ruler, draws and hit-tests axis labels, and builds the layouts for bar-type
 * and box-whisker series in the 2D chart. DrawAxisRuler gets the ruler's end points from
 * ComputeRulerBounds, then draws tick marks that start from the same offset from the axis. Each
 * axis hit test builds the painter that matches the axis and plot area type, sets its FontScale
 * from lineScale, and runs it in PaintMode.Erase at the given point. It returns an AxisHitTest on
 * a hit and null otherwise. The two layout builders walk category slots, mapping each slot to a
 * data point through Scale.Indexes when UseDateValues is set. They fill per-slot arrays of
 * markers, lines, points and labels in SeriesLayoutData or PointLayoutData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Chart
{
	public partial class Chart2DRenderer : ChartRenderer
	{
		#region Draw

		#region Ruler

		/// <summary>
		/// Draws nothing unless RulerVisible is set; otherwise draws the ruler line, then minor
		/// ticks, then major ticks, all with the one Line resolved for the ruler. Ticks run across
		/// the ruler: horizontal when the plot area is vertical, vertical otherwise.
		/// </summary>
		private void DrawAxisRuler(Graphics graphics, PlotContext context, YPlotArea yPlotArea, ValueAxis valueAxis)
		{
			if (valueAxis.RulerVisible)
			{
				Line line = this.styleProvider.ResolveValueAxisRulerLine(valueAxis);
				double axisValue;
				float direction;
				float x1;
				float y1;
				float x2;
				float y2;
				// axisValue and direction come back from the same call that places the ruler, so
				// the ticks below use the ruler's anchor and side.
				this.ComputeRulerBounds(context, valueAxis, valueAxis.Position, yPlotArea.Vertical, out axisValue, out direction, out x1, out y1, out x2, out y2);
				global::ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
				if (valueAxis.MinorTickVisible)
				{
					float minorTickLength = valueAxis.MinorTickLength;
					// Minor ticks are placed at the values in ValueMinorValues, and major ticks at the values
					// in Maximums.
					foreach (double value in context.ValueMinorValues)
					{
						float tickPosition = context.ToValueX(context.ToPixels(value));
						// Each tick starts on the ruler, RulerOffset units from the axis, and ends
						// minorTickLength units further on the side given by direction, both
						// scaled by TitleBounds. With RulerOffset 2, length 3, TitleBounds 1 and
						// direction -1, a tick runs from ToDisplayX(axisValue) - 2 to
						// ToDisplayX(axisValue) - 5 before ToValueY converts it. Neither end
						// depends on the tick value, so every tick spans the same band.
						float tickStart = context.ToValueY(context.ToDisplayX(axisValue, false) + this.TitleBounds * direction * (float)valueAxis.RulerOffset);
						float tickEnd = context.ToValueY(context.ToDisplayX(axisValue, false) + this.TitleBounds * direction * ((float)valueAxis.RulerOffset + minorTickLength));
						// In a vertical plot area the value runs along y, so tickPosition is the y
						// coordinate and the tick spans x; otherwise the roles swap.
						if (yPlotArea.Vertical)
						{
							global::ChartDrawingHelpers.DrawClippedLine(graphics, tickStart, tickPosition, tickEnd, tickPosition, line);
						}
						else
						{
							global::ChartDrawingHelpers.DrawClippedLine(graphics, tickPosition, tickStart, tickPosition, tickEnd, line);
						}
					}
				}
				if (valueAxis.MajorTickVisible)
				{
					float majorTickLength = valueAxis.MajorTickLength;
					foreach (double value2 in context.Maximums)
					{
						// Major ticks start on the ruler just as minor ticks do, and only their
						// length differs.
						float tickPosition2 = context.ToValueX(context.ToPixels(value2));
						float tickStart2 = context.ToValueY(context.ToDisplayX(axisValue, false) + this.TitleBounds * direction * (float)valueAxis.RulerOffset);
						float tickEnd2 = context.ToValueY(context.ToDisplayX(axisValue, false) + this.TitleBounds * direction * ((float)valueAxis.RulerOffset + majorTickLength));
						if (yPlotArea.Vertical)
						{
							global::ChartDrawingHelpers.DrawClippedLine(graphics, tickStart2, tickPosition2, tickEnd2, tickPosition2, line);
						}
						else
						{
							global::ChartDrawingHelpers.DrawClippedLine(graphics, tickPosition2, tickStart2, tickPosition2, tickEnd2, line);
						}
					}
				}
			}
		}

		/// <summary>
		/// One coordinate of the ruler is fixed at RulerOffset (scaled by TitleBounds and
		/// direction) from the axis position. The other runs between the coordinates that
		/// ToPixels(…, false) gives for 0.0 and 1.0. axisValue and direction from AxisLayoutHelper
		/// are passed back for callers that place ticks.
		/// </summary>
		private void ComputeRulerBounds(PlotContext context, ValueAxis valueAxis, AxisPosition axisPosition, bool vertical, out double axisValue, out float direction, out float x1, out float y1, out float x2, out float y2)
		{
			global::AxisLayoutHelper.GetValueAxisPosition(valueAxis, context, out axisValue, out direction);
			float start = context.ToValueX(context.ToPixels(0.0, false));
			float end = context.ToValueX(context.ToPixels(1.0, false));
			// This is the same expression as the tick start in DrawAxisRuler, so the ruler and the
			// tick bases line up exactly.
			float offset = context.ToValueY(context.ToDisplayX(axisValue, false) + this.TitleBounds * direction * (float)valueAxis.RulerOffset);
			// Vertical: x is constant at offset and the line runs from start to end in y;
			// horizontal: y is constant and x runs from start to end.
			if (vertical)
			{
				x1 = (x2 = offset);
				y1 = start;
				y2 = end;
				return;
			}
			x1 = start;
			x2 = end;
			y1 = (y2 = offset);
		}

		#endregion

		#region Axis

		/// <summary>
		/// A seriesIndex of -1 draws nothing, and an index past the end of Series hands the painter
		/// a null series. The painter is built before the flags are checked, and labels and title
		/// are each painted only when their own flag is set.
		/// </summary>
		private void DrawIndexAxisLabels(Graphics graphics, PlotContext context, YPlotArea yPlotArea, IndexAxis indexAxis, int seriesIndex)
		{
			if (seriesIndex == -1)
			{
				return;
			}
			YSeries series = (yPlotArea.Series.Count > seriesIndex) ? (YSeries)yPlotArea.Series[seriesIndex] : null;
			// lineScale is copied to FontScale here and on every hit-test painter below, so label
			// sizes match between drawing and hit testing.
			AxisPainterBase painter = new CategoryAxisRenderer(indexAxis, context, this.styleProvider, yPlotArea, series, false);
			((LabelTextRenderer)painter).FontScale = this.lineScale;
			if (indexAxis.LabelVisible)
			{
				painter.Paint(graphics, 1f);
			}
			if (indexAxis.TitleVisible)
			{
				painter.PaintTitle(graphics, 1f);
			}
		}

		/// <summary>
		/// Only labels are tested; with LabelVisible off the result is always null. The painter
		/// type follows the plot area type. Any area that is neither YPlotArea nor XYPlotArea is
		/// cast to XYZPlotArea, and context must fit the cast each branch makes (PlotContext,
		/// CoordinateMapper2D or Plot2DTransform), or the cast throws InvalidCastException. A hit
		/// on any branch is reported as AxisType.Y.
		/// </summary>
		private HitTest HitTestValueAxis(Graphics graphics, IChartDataModel context, PlotArea plotArea, ValueAxis valueAxis, float x, float y)
		{
			if (valueAxis.LabelVisible)
			{
				if (plotArea is YPlotArea)
				{
					ValueAxisPainter valuePainter = new ValueAxisPainter(valueAxis, (PlotContext)context, this.styleProvider, (YPlotArea)plotArea, false)
					{
						IsActive = this.AntiAlias
					};
					((LabelTextRenderer)valuePainter).FontScale = this.lineScale;
					RectangleF bounds;
					// The bounds from PaintOrHitTest are discarded; only the bool result decides
					// the hit.
					if (valuePainter.PaintOrHitTest(graphics, 1f, x, y, PaintMode.Erase, out bounds))
					{
						return new AxisHitTest(plotArea, AxisInfo.AxisType.Y, valueAxis);
					}
				}
				else if (plotArea is XYPlotArea)
				{
					XYAxisPainter xyPainter = new XYAxisPainter(valueAxis, (CoordinateMapper2D)context, this.styleProvider, (XYPlotArea)plotArea, true, false)
					{
						IsActive = this.AntiAlias
					};
					((LabelTextRenderer)xyPainter).FontScale = this.lineScale;
					RectangleF bounds2;
					if (xyPainter.PaintOrHitTest(graphics, 1f, x, y, PaintMode.Erase, out bounds2))
					{
						return new AxisHitTest(plotArea, AxisInfo.AxisType.Y, valueAxis);
					}
				}
				else
				{
					// The true argument here, against false in HitTestXYValueAxis, selects the
					// axis role the XYZ painter tests.
					ValueAxisRenderer xyzPainter = new ValueAxisRenderer(valueAxis, (Plot2DTransform)context, this.styleProvider, (XYZPlotArea)plotArea, true, false)
					{
						IsActive = this.AntiAlias
					};
					((LabelTextRenderer)xyzPainter).FontScale = this.lineScale;
					RectangleF bounds3;
					if (xyzPainter.PaintOrHitTest(graphics, 1f, x, y, PaintMode.Erase, out bounds3))
					{
						return new AxisHitTest(plotArea, AxisInfo.AxisType.Y, valueAxis);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Same pattern as the value axis test, but for a radar value axis, with a single painter
		/// type and no IsActive setting.
		/// </summary>
		private HitTest HitTestRadarValueAxis(Graphics graphics, RadarCoordinateMapper context, RadarPlotArea radarPlotArea, RadarValueAxis valueAxis, float x, float y)
		{
			if (valueAxis.LabelVisible)
			{
				RadarValueAxisRenderer painter = new RadarValueAxisRenderer(valueAxis, context, this.styleProvider, radarPlotArea, false);
				((LabelTextRenderer)painter).FontScale = this.lineScale;
				RectangleF bounds;
				if (painter.PaintOrHitTest(graphics, 1f, x, y, PaintMode.Erase, out bounds))
				{
					return new AxisHitTest(radarPlotArea, AxisInfo.AxisType.Y, valueAxis);
				}
			}
			return null;
		}

		private HitTest HitTestPolarRadiusAxis(Graphics graphics, PolarCoordinates context, PolarPlotArea polarPlotArea, PolarRadiusAxis radiusAxis, float x, float y)
		{
			if (radiusAxis.LabelVisible)
			{
				PolarRadiusAxisPainter painter = new PolarRadiusAxisPainter(radiusAxis, context, this.styleProvider, polarPlotArea, false)
				{
					IsActive = this.AntiAlias
				};
				((LabelTextRenderer)painter).FontScale = this.lineScale;
				RectangleF bounds;
				if (painter.PaintOrHitTest(graphics, 1f, x, y, PaintMode.Erase, out bounds))
				{
					return new AxisHitTest(polarPlotArea, AxisInfo.AxisType.Y, radiusAxis);
				}
			}
			return null;
		}

		/// <summary>
		/// The category painter gets the first series for which GetSeriesVisible is true, or null
		/// when none is visible. RenderLabels returns per-label bounds, which are ignored; only its
		/// bool result decides the hit, reported as AxisType.X.
		/// </summary>
		private HitTest HitTestIndexAxis(Graphics graphics, PlotContext context, YPlotArea yPlotArea, IndexAxis indexAxis, float x, float y)
		{
			if (indexAxis.LabelVisible)
			{
				YSeries series = null;
				foreach (YSeries candidate in yPlotArea.Series)
				{
					if (this.GetSeriesVisible(candidate))
					{
						series = candidate;
						break;
					}
				}
				CategoryAxisRenderer painter = new CategoryAxisRenderer(indexAxis, context, this.styleProvider, yPlotArea, series, false)
				{
					IsActive = this.AntiAlias
				};
				((LabelTextRenderer)painter).FontScale = this.lineScale;
				RectangleF[] labelBounds;
				if (painter.RenderLabels(graphics, 1f, x, y, PaintMode.Erase, out labelBounds))
				{
					return new AxisHitTest(yPlotArea, AxisInfo.AxisType.X, indexAxis);
				}
			}
			return null;
		}

		/// <summary>
		/// Mirrors the XY and XYZ branches of HitTestValueAxis but passes false where that method
		/// passes true and reports AxisType.X. Any plot area other than XYPlotArea is cast to
		/// XYZPlotArea and must be one.
		/// </summary>
		private HitTest HitTestXYValueAxis(Graphics graphics, IChartDataModel context, PlotArea plotArea, ValueAxis valueAxis, float x, float y)
		{
			if (valueAxis.LabelVisible)
			{
				if (plotArea is XYPlotArea)
				{
					XYAxisPainter xyPainter = new XYAxisPainter(valueAxis, (CoordinateMapper2D)context, this.styleProvider, (XYPlotArea)plotArea, false, false)
					{
						IsActive = this.AntiAlias
					};
					((LabelTextRenderer)xyPainter).FontScale = this.lineScale;
					RectangleF bounds;
					if (xyPainter.PaintOrHitTest(graphics, 1f, x, y, PaintMode.Erase, out bounds))
					{
						return new AxisHitTest(plotArea, AxisInfo.AxisType.X, valueAxis);
					}
				}
				else
				{
					ValueAxisRenderer xyzPainter = new ValueAxisRenderer(valueAxis, (Plot2DTransform)context, this.styleProvider, (XYZPlotArea)plotArea, false, false)
					{
						IsActive = this.AntiAlias
					};
					((LabelTextRenderer)xyzPainter).FontScale = this.lineScale;
					RectangleF bounds2;
					if (xyzPainter.PaintOrHitTest(graphics, 1f, x, y, PaintMode.Erase, out bounds2))
					{
						return new AxisHitTest(plotArea, AxisInfo.AxisType.X, valueAxis);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike HitTestIndexAxis, this uses the first series whatever its visibility, or null
		/// when the area has no series.
		/// </summary>
		private HitTest HitTestRadarIndexAxis(Graphics graphics, RadarCoordinateMapper context, RadarPlotArea radarPlotArea, RadarIndexAxis radarIndexAxis, float x, float y)
		{
			if (radarIndexAxis.LabelVisible)
			{
				RadarSeries series = (radarPlotArea.Series.Count > 0) ? (RadarSeries)radarPlotArea.Series[0] : null;
				RadarIndexAxisRenderer painter = new RadarIndexAxisRenderer(radarIndexAxis, context, this.styleProvider, radarPlotArea, series, false)
				{
					IsActive = this.AntiAlias
				};
				((LabelTextRenderer)painter).FontScale = this.lineScale;
				RectangleF[] labelBounds;
				if (painter.PaintOrHitTest(graphics, 1f, x, y, PaintMode.Erase, out labelBounds))
				{
					return new AxisHitTest(radarPlotArea, AxisInfo.AxisType.X, radarIndexAxis);
				}
			}
			return null;
		}

		/// <summary>
		/// Angle-axis labels are tested against the point and reported as AxisType.X on a hit.
		/// </summary>
		private HitTest HitTestPolarAngleAxis(Graphics graphics, PolarCoordinates context, PolarPlotArea polarPlotArea, PolarAngleAxis angleAxis, float x, float y)
		{
			if (angleAxis.LabelVisible)
			{
				PolarAngleAxisRenderer painter = new PolarAngleAxisRenderer(angleAxis, context, this.styleProvider, polarPlotArea, false)
				{
					IsActive = this.AntiAlias
				};
				((LabelTextRenderer)painter).FontScale = this.lineScale;
				RectangleF[] labelBounds;
				if (painter.PaintOrHitTest(graphics, 1f, x, y, PaintMode.Erase, out labelBounds))
				{
					return new AxisHitTest(polarPlotArea, AxisInfo.AxisType.X, angleAxis);
				}
			}
			return null;
		}

		/// <summary>
		/// The painter is built before the flags are checked; labels and title are each painted
		/// only when their own flag is set.
		/// </summary>
		private void DrawValueAxisLabels(Graphics graphics, PlotContext context, YPlotArea yPlotArea, ValueAxis valueAxis)
		{
			AxisPainterBase painter = new ValueAxisPainter(valueAxis, context, this.styleProvider, yPlotArea, false)
			{
				IsActive = this.AntiAlias
			};
			((LabelTextRenderer)painter).FontScale = this.lineScale;
			if (valueAxis.LabelVisible)
			{
				painter.Paint(graphics, 1f);
			}
			if (valueAxis.TitleVisible)
			{
				painter.PaintTitle(graphics, 1f);
			}
		}

		/// <summary>
		/// For each category slot, builds the box marker, quartile edges, median line, whiskers,
		/// caps, outlier, inner and mean markers, and their labels. PointIndexes records which
		/// statistic key or point index each element stands for. A slot stays empty when its
		/// statistics are null, its mapped index is -1 or past the series end, or IsSegmentVisible
		/// rejects the whisker span. The mean line is built last by joining consecutive mean
		/// points.
		/// </summary>
		private SeriesLayoutData CreateBoxWhiskerLayout(Graphics graphics, PlotContext context, YPlotArea yPlotArea, BoxWhiskerSeries series, int seriesIndex)
		{
			// statistics is read by slot number i, the same index as the layout arrays, so it
			// needs at least count entries or the indexer throws.
			List<BoxWhiskerSeries.BoxStatistics> statistics = series.CalucualtedValues;
			bool hasCategoryMap = context.Scale.UseDateValues;
			// With a category map there is one slot per mapped index, and that count can differ
			// from series.Count. Without one there is one slot per point.
			int count = hasCategoryMap ? context.Scale.Indexes.Count : series.Count;
			SeriesLayoutData layout = new SeriesLayoutData(count);
			// These extremes over all non-null statistics are used only for the taper of each box.
			double maxWhisker = double.MinValue;
			double minWhisker = double.MaxValue;
			foreach (BoxWhiskerSeries.BoxStatistics item in statistics)
			{
				if (item != null)
				{
					maxWhisker = Math.Max(maxWhisker, item.UpperWhisker);
					minWhisker = Math.Min(minWhisker, item.LowerWhisker);
				}
			}
			float gapWidth = series.GapWidth;
			List<PointF> meanPoints = new List<PointF>();
			for (int i = 0; i < count; i++)
			{
				BoxWhiskerSeries.BoxStatistics stats = statistics[i];
				if (stats != null)
				{
					// With a category map, Scale.Indexes maps a slot to a data point index. A value of -1,
					// or an index past the series end, means the slot has no point and is left
					// empty.
					int pointIndex = context.Scale.UseDateValues ? context.Scale.Indexes[i] : i;
					if (pointIndex != -1 && pointIndex < series.Count)
					{
						int position = i;
						Dictionary<ElementKey, int> elementIndexes = new Dictionary<ElementKey, int>();
						if (context.IsSegmentVisible(position, stats.LowerWhisker, position, stats.UpperWhisker))
						{
							Dictionary<PaddedTextElement, int> labels = new Dictionary<PaddedTextElement, int>();
							Font font = this.styleProvider.ResolveSeriesLabelFont(series, seriesIndex, pointIndex);
							bool disposeFont = false;
							// A scaled copy of the label font is made when TitleBounds isn't 1.
							// disposeFont marks that this copy, and not the style provider's font,
							// is disposed once the slot's labels are built.
							if (this.TitleBounds != 1f)
							{
								font = global::ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
								disposeFont = true;
							}
							// The box spans position ± 1/(2(gapWidth+1)) slots. gapWidth 1 gives
							// ±0.25, half the slot; gapWidth 0 gives ±0.5, the whole slot.
							float left = context.ToValueY(context.ToDisplayX(position - 1.0 / (2.0 * ((double)gapWidth + 1.0))));
							float lowerY = context.ToValueX(context.ToPixels(stats.LowerQuartile));
							float right = context.ToValueY(context.ToDisplayX(position + 1.0 / (2.0 * ((double)gapWidth + 1.0))));
							float upperY = context.ToValueX(context.ToPixels(stats.UpperQuartile));
							float width = right - left;
							float depth = 1f;
							// A flat box (equal quartiles) gets taper 1. Otherwise the ratio is
							// measured from the whisker extreme on the side the box opens toward.
							// With maxWhisker 10, lower quartile 2 and upper 6, taper is
							// (10-6)/(10-2) = 0.5.
							float taper = (stats.LowerQuartile == stats.UpperQuartile) ? 1f : ((stats.LowerQuartile < stats.UpperQuartile) ? ((float)((maxWhisker - stats.UpperQuartile) / (maxWhisker - stats.LowerQuartile))) : ((float)((minWhisker - stats.UpperQuartile) / (minWhisker - stats.LowerQuartile))));
							MarkerElement box = new MarkerElement(left, lowerY, right, upperY, depth, taper, pointIndex);
							// Bounds is the box clipped to PlotBounds, while IsVisible depends
							// only on whether the span from left to right is visible.
							box.Bounds = global::ChartDrawingHelpers.IntersectRect(context.PlotBounds, left, lowerY, right, upperY);
							box.IsVisible = context.IsSpanVisible(left, right);
							layout.Markers[i] = box;
							// The box, both quartile edges, the median and the two caps are keyed
							// to their statistic; the two whiskers go into lines with no key.
							elementIndexes.Add(box, BoxWhiskerSeries.BoxStatistics.UpperQuartileKey);
							LayoutRectangle upperEdge = new LayoutRectangle(left, upperY, right, upperY);
							elementIndexes.Add(upperEdge, BoxWhiskerSeries.BoxStatistics.UpperQuartileKey);
							LayoutRectangle lowerEdge = new LayoutRectangle(left, lowerY, right, lowerY);
							elementIndexes.Add(lowerEdge, BoxWhiskerSeries.BoxStatistics.LowerQuartileKey);
							// LeftPoints holds the upper quartile edge and RightPoints the lower
							// one, one entry per slot.
							layout.LeftPoints[i] = upperEdge;
							layout.RightPoints[i] = lowerEdge;
							LayoutRectangle medianLine = new LayoutRectangle(left, context.ToValueX(context.ToPixels(stats.Median)), right, context.ToValueX(context.ToPixels(stats.Median)));
							List<LayoutRectangle> lines = new List<LayoutRectangle>();
							lines.Add(medianLine);
							elementIndexes.Add(medianLine, BoxWhiskerSeries.BoxStatistics.MedianKey);
							// Whiskers run up the box centre, left + width/2, from each quartile
							// to the inlier extreme; caps span the middle third. With left 90 and
							// width 30, whiskers sit at x 105 and caps run from 100 to 110.
							LayoutRectangle upperWhisker = new LayoutRectangle(left + width / 2f, context.ToValueX(context.ToPixels(stats.UpperQuartile)), left + width / 2f, context.ToValueX(context.ToPixels(stats.MaxInlier)));
							lines.Add(upperWhisker);
							LayoutRectangle lowerWhisker = new LayoutRectangle(left + width / 2f, context.ToValueX(context.ToPixels(stats.MinInlier)), left + width / 2f, context.ToValueX(context.ToPixels(stats.LowerQuartile)));
							lines.Add(lowerWhisker);
							LayoutRectangle minCap = new LayoutRectangle(left + width / 3f, context.ToValueX(context.ToPixels(stats.MinInlier)), left + 2f * width / 3f, context.ToValueX(context.ToPixels(stats.MinInlier)));
							lines.Add(minCap);
							elementIndexes.Add(minCap, BoxWhiskerSeries.BoxStatistics.MinInlierKey);
							LayoutRectangle maxCap = new LayoutRectangle(left + width / 3f, context.ToValueX(context.ToPixels(stats.MaxInlier)), left + 2f * width / 3f, context.ToValueX(context.ToPixels(stats.MaxInlier)));
							lines.Add(maxCap);
							elementIndexes.Add(maxCap, BoxWhiskerSeries.BoxStatistics.MaxInlierKey);
							layout.PointLists[i] = lines;
							layout.PointIndexes[i] = elementIndexes;
							List<IndexedElement> points = new List<IndexedElement>();
							float markerSize = global::ChartHelpers.GetFallbackMarkerSize();
							if (series.ShowOutlierPoints)
							{
								// GetStatistic turns each outlier index into a value. Each outlier
								// in view becomes a markerSize square centred on the box axis,
								// keyed and labelled by the outlier index itself.
								System.Collections.Generic.List<int> outlierIndexes = stats.OutlierIndexes;
								foreach (int outlierIndex in outlierIndexes)
								{
									double outlierValue = stats.GetStatistic(outlierIndex);
									if (context.IsPointVisible(position, outlierValue))
									{
										float outlierLeft = left + width / 2f - markerSize / 2f;
										float outlierTop = context.ToValueX(context.ToPixels(outlierValue)) - markerSize / 2f;
										float outlierRight = left + width / 2f + markerSize / 2f;
										float outlierBottom = context.ToValueX(context.ToPixels(outlierValue)) + markerSize / 2f;
										IndexedElement outlier = new IndexedElement(outlierLeft, outlierTop, outlierRight, outlierBottom, pointIndex);
										points.Add(outlier);
										elementIndexes.Add(outlier, outlierIndex);
										if (series.LabelVisible)
										{
											bool outlierHasValue;
											string text = global::ChartHelpers.GetPlotPointTextAt(yPlotArea, series, pointIndex, outlierIndex, out outlierHasValue);
											if (text.Length > 0)
											{
												if (yPlotArea.Vertical)
												{
													// In a vertical area the label is anchored on the
													// marker's right edge from top to bottom. In a
													// horizontal area the same edges are passed in
													// transposed order to match the swapped axes; the
													// other label calls follow this pattern.
													labels.Add(new BarLabelElement(graphics, base.TitleBounds.Size, outlier.RightMargin, outlier.TopMargin, outlier.RightMargin, outlier.BottomMargin, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner(), outlierIndex);
												}
												else
												{
													labels.Add(new BarLabelElement(graphics, base.TitleBounds.Size, outlier.TopMargin, outlier.LeftMargin, outlier.BottomMargin, outlier.RightMargin, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner(), outlierIndex);
												}
											}
										}
									}
								}
							}
							if (series.ShowInnerPoints)
							{
								RectangleF previousRect = RectangleF.Empty;
								System.Collections.Generic.List<int> innerIndexes = stats.InnerPointIndexes;
								foreach (int innerIndex in innerIndexes)
								{
									double innerValue = stats.GetStatistic(innerIndex);
									if (context.IsPointVisible(position, innerValue))
									{
										float innerLeft = left + width / 2f - markerSize / 2f;
										float innerTop = context.ToValueX(context.ToPixels(innerValue)) - markerSize / 2f;
										float innerRight = left + width / 2f + markerSize / 2f;
										float innerBottom = context.ToValueX(context.ToPixels(innerValue)) + markerSize / 2f;
										RectangleF pointRect = new RectangleF(innerLeft, innerTop, Math.Abs(innerRight - innerLeft), Math.Abs(innerBottom - innerTop));
										// An inner point is kept only if its square doesn't
										// overlap the previous point's. With a marker size of 6,
										// centres at 100, 103 and 106 give squares 97–103, 100–106
										// and 103–109. The second overlaps the first and is
										// dropped; the third overlaps the second and is also
										// dropped.
										if (previousRect.IsEmpty || !pointRect.IntersectsWith(previousRect))
										{
											IndexedElement innerPoint = new IndexedElement(innerLeft, innerTop, innerRight, innerBottom, pointIndex);
											points.Add(innerPoint);
											elementIndexes.Add(innerPoint, innerIndex);
											if (series.LabelVisible)
											{
												bool innerHasValue;
												string text2 = global::ChartHelpers.GetPlotPointTextAt(yPlotArea, series, pointIndex, innerIndex, out innerHasValue);
												if (text2.Length > 0)
												{
													if (yPlotArea.Vertical)
													{
														labels.Add(new BarLabelElement(graphics, base.TitleBounds.Size, innerPoint.RightMargin, innerPoint.TopMargin, innerPoint.RightMargin, innerPoint.BottomMargin, text2, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner(), innerIndex);
													}
													else
													{
														labels.Add(new BarLabelElement(graphics, base.TitleBounds.Size, innerPoint.TopMargin, innerPoint.LeftMargin, innerPoint.BottomMargin, innerPoint.RightMargin, text2, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner(), innerIndex);
													}
												}
											}
										}
										// previousRect is updated for every point in view, kept or
										// dropped, so each point is compared only with the one
										// just before it.
										previousRect = pointRect;
									}
								}
							}
							layout.IndexLists[i] = points;
							// A NaN mean adds neither a marker nor a line point. Line points are
							// collected without a visibility check, while the marker needs
							// IsPointVisible. The marker is a fixed 9-unit square, so its edges
							// sit 4.5 from its centre.
							if (series.ShowMeanMarkers || series.ShowMeanLine)
							{
								if (!double.IsNaN(stats.Mean))
								{
									int meanMarkerSize = 9;
									float meanLeft = left + width / 2f - meanMarkerSize / 2f;
									float meanTop = context.ToValueX(context.ToPixels(stats.Mean)) - meanMarkerSize / 2f;
									float meanRight = left + width / 2f + meanMarkerSize / 2f;
									float meanBottom = context.ToValueX(context.ToPixels(stats.Mean)) + meanMarkerSize / 2f;
									if (series.ShowMeanLine)
									{
										meanPoints.Add(new PointF(left + width / 2f, context.ToValueX(context.ToPixels(stats.Mean))));
									}
									if (series.ShowMeanMarkers && context.IsPointVisible(position, stats.Mean))
									{
										IndexedElement meanMarker = new IndexedElement(meanLeft, meanTop, meanRight, meanBottom, pointIndex);
										// layout.Indexes holds the one mean marker per slot,
										// separate from the outlier and inner points in
										// IndexLists.
										layout.Indexes[i] = meanMarker;
										elementIndexes.Add(meanMarker, BoxWhiskerSeries.BoxStatistics.MeanKey);
										if (series.LabelVisible)
										{
											bool meanHasValue;
											string text3 = global::ChartHelpers.GetPlotPointTextAt(yPlotArea, series, pointIndex, BoxWhiskerSeries.BoxStatistics.MeanKey, out meanHasValue);
											if (text3.Length > 0)
											{
												if (yPlotArea.Vertical)
												{
													labels.Add(new BarLabelElement(graphics, base.TitleBounds.Size, meanMarker.RightMargin, meanMarker.TopMargin, meanMarker.RightMargin, meanMarker.BottomMargin, text3, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner(), BoxWhiskerSeries.BoxStatistics.MeanKey);
												}
												else
												{
													labels.Add(new BarLabelElement(graphics, base.TitleBounds.Size, meanMarker.TopMargin, meanMarker.LeftMargin, meanMarker.BottomMargin, meanMarker.RightMargin, text3, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner(), BoxWhiskerSeries.BoxStatistics.MeanKey);
												}
											}
										}
									}
								}
							}
							// In a vertical area the quartile and median labels are added only
							// when their value is in view, while the cap labels are added without
							// that check. The horizontal branch adds all five without visibility
							// checks and passes transposed coordinates.
							if (series.LabelVisible)
							{
								bool labelHasValue;
								if (yPlotArea.Vertical)
								{
									string text4 = string.Empty;
									if (context.IsPointVisible(position, stats.LowerQuartile))
									{
										text4 = global::ChartHelpers.GetPlotPointTextAt(yPlotArea, series, pointIndex, BoxWhiskerSeries.BoxStatistics.LowerQuartileKey, out labelHasValue);
										if (text4.Length > 0)
										{
											labels.Add(new BarLabelElement(graphics, base.TitleBounds.Size, box.Left, box.Top, box.Right, box.Top, text4, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner(), BoxWhiskerSeries.BoxStatistics.LowerQuartileKey);
										}
									}
									if (context.IsPointVisible(position, stats.UpperQuartile))
									{
										text4 = global::ChartHelpers.GetPlotPointTextAt(yPlotArea, series, pointIndex, BoxWhiskerSeries.BoxStatistics.UpperQuartileKey, out labelHasValue);
										if (text4.Length > 0)
										{
											labels.Add(new BarLabelElement(graphics, base.TitleBounds.Size, box.Left, box.Bottom, box.Right, box.Bottom, text4, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner(), BoxWhiskerSeries.BoxStatistics.UpperQuartileKey);
										}
									}
									if (context.IsPointVisible(position, stats.Median))
									{
										text4 = global::ChartHelpers.GetPlotPointTextAt(yPlotArea, series, pointIndex, BoxWhiskerSeries.BoxStatistics.MedianKey, out labelHasValue);
										if (text4.Length > 0)
										{
											// Median and cap labels take the LayoutRectangle's X,
											// Y, Width and Height as their four anchor values.
											labels.Add(new BarLabelElement(graphics, base.TitleBounds.Size, medianLine.X, medianLine.Y, medianLine.Width, medianLine.Height, text4, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner(), BoxWhiskerSeries.BoxStatistics.MedianKey);
										}
									}
									if (minCap != null)
									{
										text4 = global::ChartHelpers.GetPlotPointTextAt(yPlotArea, series, pointIndex, BoxWhiskerSeries.BoxStatistics.MinInlierKey, out labelHasValue);
										if (text4.Length > 0)
										{
											labels.Add(new BarLabelElement(graphics, base.TitleBounds.Size, minCap.X, minCap.Y, minCap.Width, minCap.Height, text4, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner(), BoxWhiskerSeries.BoxStatistics.MinInlierKey);
										}
									}
									if (maxCap != null)
									{
										text4 = global::ChartHelpers.GetPlotPointTextAt(yPlotArea, series, pointIndex, BoxWhiskerSeries.BoxStatistics.MaxInlierKey, out labelHasValue);
										if (text4.Length > 0)
										{
											labels.Add(new BarLabelElement(graphics, base.TitleBounds.Size, maxCap.X, maxCap.Y, maxCap.Width, maxCap.Height, text4, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner(), BoxWhiskerSeries.BoxStatistics.MaxInlierKey);
										}
									}
								}
								else
								{
									string text5 = global::ChartHelpers.GetPlotPointTextAt(yPlotArea, series, pointIndex, BoxWhiskerSeries.BoxStatistics.LowerQuartileKey, out labelHasValue);
									if (text5.Length > 0)
									{
										labels.Add(new BarLabelElement(graphics, base.TitleBounds.Size, box.Top, box.Left, box.Top, box.Right, text5, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner(), BoxWhiskerSeries.BoxStatistics.LowerQuartileKey);
									}
									text5 = global::ChartHelpers.GetPlotPointTextAt(yPlotArea, series, pointIndex, BoxWhiskerSeries.BoxStatistics.UpperQuartileKey, out labelHasValue);
									if (text5.Length > 0)
									{
										labels.Add(new BarLabelElement(graphics, base.TitleBounds.Size, box.Bottom, box.Left, box.Bottom, box.Right, text5, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner(), BoxWhiskerSeries.BoxStatistics.UpperQuartileKey);
									}
									text5 = global::ChartHelpers.GetPlotPointTextAt(yPlotArea, series, pointIndex, BoxWhiskerSeries.BoxStatistics.MedianKey, out labelHasValue);
									if (text5.Length > 0)
									{
										labels.Add(new BarLabelElement(graphics, base.TitleBounds.Size, medianLine.Y, medianLine.X, medianLine.Height, medianLine.Width, text5, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner(), BoxWhiskerSeries.BoxStatistics.MedianKey);
									}
									if (minCap != null)
									{
										text5 = global::ChartHelpers.GetPlotPointTextAt(yPlotArea, series, pointIndex, BoxWhiskerSeries.BoxStatistics.MinInlierKey, out labelHasValue);
										if (text5.Length > 0)
										{
											labels.Add(new BarLabelElement(graphics, base.TitleBounds.Size, minCap.Y, minCap.X, minCap.Height, minCap.Width, text5, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner(), BoxWhiskerSeries.BoxStatistics.MinInlierKey);
										}
									}
									if (maxCap != null)
									{
										text5 = global::ChartHelpers.GetPlotPointTextAt(yPlotArea, series, pointIndex, BoxWhiskerSeries.BoxStatistics.MaxInlierKey, out labelHasValue);
										if (text5.Length > 0)
										{
											labels.Add(new BarLabelElement(graphics, base.TitleBounds.Size, maxCap.Y, maxCap.X, maxCap.Height, maxCap.Width, text5, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner(), BoxWhiskerSeries.BoxStatistics.MaxInlierKey);
										}
									}
								}
							}
							// Only the scaled copy is disposed, after every label in this slot has
							// been created with it.
							if (disposeFont)
							{
								font.Dispose();
							}
							// labels is stored for every slot that was laid out, even when it is
							// empty.
							layout.ElementIndexes[i] = labels;
						}
					}
				}
			}
			// Consecutive mean points are joined into segments at Points[k], so three means give
			// segments 0 and 1, and fewer than two give none. Skipped slots leave no gap; the line
			// runs straight on to the next collected mean.
			int meanPointCount = meanPoints.Count;
			if (meanPointCount > 1)
			{
				for (int k = 0; k < meanPointCount - 1; k++)
				{
					PointF startPoint = meanPoints[k];
					PointF endPoint = meanPoints[k + 1];
					LayoutRectangle value = new LayoutRectangle(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
					layout.Points[k] = value;
				}
			}
			return layout;
		}

		/// <summary>
		/// Works in two passes over the slots. The first finds the smallest and largest finite
		/// values for taper and funnel centring. The second builds each bar marker and its label
		/// and sums the values, their squares and their count for error bars. Error bars are then
		/// added for every marker built.
		/// </summary>
		private PointLayoutData CreateBarLayout(Graphics graphics, PlotContext context, YPlotArea yPlotArea, BarSeries barSeries, int seriesIndex)
		{
			bool hasCategoryMap = context.Scale.UseDateValues;
			int count = hasCategoryMap ? context.Scale.Indexes.Count : barSeries.Count;
			PointLayoutData layout = null;
			// The layout is told whether the series is a HistogramBar.
			layout = new PointLayoutData(count, barSeries is HistogramBar);
			BarShape barShape = barSeries.BarShape;
			// Only the partial pyramid and partial cone shapes get a taper; every other shape gets
			// 0.
			bool isPartial = barShape == BarShape.PartialPyramid || barShape == BarShape.PartialCone;
			// origin is the base every bar grows from: the axis position when AutoOrigin is on,
			// else the series' fixed Origin.
			double origin = barSeries.AutoOrigin ? context.AxisRange.Position : barSeries.Origin;
			double maxValue = double.MinValue;
			double minValue = double.MaxValue;
			float gapWidth = barSeries.GapWidth;
			// startIndex offsets a category-mapped point's position when the point has no usable
			// category value.
			int startIndex = global::ChartHelpers.GetSeriesStartIndex(context.Scale, barSeries);
			// This pass doesn't apply the funnel's positive-value filter, so maxValue and minValue
			// can include values that the second pass skips.
			for (int i = 0; i < count; i++)
			{
				int pointIndex = context.Scale.UseDateValues ? context.Scale.Indexes[i] : i;
				if (pointIndex != -1 && pointIndex < barSeries.Count)
				{
					double value = barSeries.Values[pointIndex];
					if (global::ChartHelpers.IsFiniteValue(value))
					{
						maxValue = Math.Max(maxValue, value);
						minValue = Math.Min(minValue, value);
					}
				}
			}
			List<double> categoryValues = hasCategoryMap ? new List<double>() : null;
			if (hasCategoryMap)
			{
				global::ChartHelpers.GetCategoryValues(out categoryValues, barSeries);
			}
			float previousRight = 0f;
			double sum = 0.0;
			double sumOfSquares = 0.0;
			int validCount = 0;
			for (int j = 0; j < count; j++)
			{
				int pointIndex2 = context.Scale.UseDateValues ? context.Scale.Indexes[j] : j;
				if (pointIndex2 != -1 && pointIndex2 < barSeries.Count)
				{
					double value2 = barSeries.Values[pointIndex2];
					// Funnel series skip zero and negative values. A skipped value gets no marker
					// or label and doesn't count toward the error-bar totals.
					if (global::ChartHelpers.IsFiniteValue(value2) && (!(barSeries is FunnelSeries) || value2 > 0.0))
					{
						validCount++;
						sum += value2;
						sumOfSquares += value2 * value2;
						int position = j;
						// With a category map the position is the floor of the point's category
						// value, so 3.7 gives slot 3. When that value is missing or NaN, the slot
						// number shifted by startIndex is used.
						if (hasCategoryMap)
						{
							if (categoryValues != null && categoryValues.Count > pointIndex2 && !double.IsNaN(categoryValues[pointIndex2]))
							{
								position = (int)Math.Floor(categoryValues[pointIndex2]);
							}
							else
							{
								position += startIndex;
							}
						}
						if (context.IsSegmentVisible(position, origin, position, value2))
						{
							// Same width rule as the box plot: gapWidth 1 gives position ± 0.25
							// slots.
							float left = context.ToValueY(context.ToDisplayX(position - 1.0 / (2.0 * ((double)gapWidth + 1.0))));
							float right = context.ToValueY(context.ToDisplayX(position + 1.0 / (2.0 * ((double)gapWidth + 1.0))));
							// A histogram bar whose left edge comes within 0.3 of the previous
							// bar's right edge is pushed right, unless that would leave it
							// narrower than 0.3. With previousRight 100, left 100 and right 120,
							// left becomes 100.3.
							if (barSeries is HistogramBar && previousRight != 0f)
							{
								float minGap = 0.3f;
								if (left - previousRight < minGap && left < right - minGap)
								{
									left = Math.Max(left + minGap, previousRight + minGap);
								}
							}
							// previousRight tracks only bars whose segment was visible, and while
							// it is 0 no gap is enforced.
							previousRight = right;
							float baseY = 0f;
							float valueY = 0f;
							if (barSeries is FunnelSeries)
							{
								// Funnel segments are centred on maxValue/2 above origin. With
								// origin 0, maxValue 10 and value 4, the segment runs from 3 to 7,
								// centred on 5 like every other segment.
								baseY = context.ToValueX(context.ToPixels(origin + (maxValue - value2) / 2.0));
								valueY = context.ToValueX(context.ToPixels(value2 + (maxValue - value2) / 2.0));
							}
							else
							{
								baseY = context.ToValueX(context.ToPixels(origin));
								valueY = context.ToValueX(context.ToPixels(value2));
							}
							float depth = 1f;
							// For bars below origin the ratio uses minValue instead. With origin
							// 0, value 5 and maxValue 10, taper is (10-5)/(10-0) = 0.5; the
							// largest bar gets 0, and a bar equal to origin gets 1.
							float taper = isPartial ? ((origin == value2) ? 1f : ((float)((origin < value2) ? ((maxValue - value2) / (maxValue - origin)) : ((minValue - value2) / (minValue - origin))))) : 0f;
							MarkerElement bar = null;
							if (barSeries is FunnelSeries)
							{
								// The funnel rectangle is shrunk by half the border width on each
								// side, so a 2-unit SolidLine border moves each edge in by 1. Any
								// other Line type is treated as width 1.
								RectangleF barBounds = new RectangleF(left, baseY, Math.Abs(right - left), Math.Abs(valueY - baseY));
								Line line = this.styleProvider.ResolveBarBorder(barSeries, seriesIndex, position);
								float borderWidth = 1f;
								if (line is SolidLine)
								{
									borderWidth = ((SolidLine)line).Width;
								}
								barBounds.Inflate(-borderWidth / 2f, -borderWidth / 2f);
								bar = new MarkerElement(barBounds.Left, barBounds.Top, barBounds.Right, barBounds.Bottom, depth, taper, pointIndex2);
							}
							else
							{
								bar = new MarkerElement(left, baseY, right, valueY, depth, taper, pointIndex2);
							}
							if (yPlotArea.Vertical)
							{
								bar.Bounds = global::ChartDrawingHelpers.IntersectRect(context.PlotBounds, left, baseY, right, valueY);
							}
							else
							{
								// In a horizontal area left/right and baseY/valueY lie on swapped
								// axes, so they are clipped against PlotBounds with X and Y and
								// width and height exchanged.
								bar.Bounds = global::ChartDrawingHelpers.IntersectRect(new RectangleF(context.PlotBounds.Y, context.PlotBounds.X, context.PlotBounds.Height, context.PlotBounds.Width), left, baseY, right, valueY);
							}
							bar.IsVisible = context.IsSpanVisible(left, right);
							layout.Markers[j] = bar;
							if (barSeries.LabelVisible)
							{
								// Histogram bars get a label even when their value is out of view,
								// so that label can be placed at the plot edge below.
								if (context.IsPointVisible(position, value2) || barSeries is HistogramBar)
								{
									bool hasValue;
									string text = global::ChartHelpers.GetPlotPointText(yPlotArea, barSeries, pointIndex2, out hasValue);
									if (text.Length > 0)
									{
										Font font = this.styleProvider.ResolveSeriesLabelFont(barSeries, seriesIndex, pointIndex2);
										bool disposeFont = false;
										if (this.TitleBounds != 1f)
										{
											font = global::ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
											disposeFont = true;
										}
										if (yPlotArea.Vertical)
										{
											if (barSeries is FunnelSeries)
											{
												SizeF labelSize = new SizeF(right - left, valueY - baseY);
												// The funnel label is centred on the segment and
												// sized to it, and it is removed when it doesn't fit
												// inside the segment's rectangle.
												layout.Labels[j] = new FixedTextElement(graphics, labelSize, (left + right) / 2f, (baseY + valueY) / 2f, text, font, barSeries.LabelTextDirection, barSeries.LabelRotationAngle, j).GetOwner();
												RectangleF barRect = global::ChartDrawingHelpers.NormalizeRect(left, baseY, right, valueY);
												RectangleF labelRect = global::ChartDrawingHelpers.NormalizeRect(((PositionedItem)layout.Labels[j]).LeftMargin, layout.Labels[j].TopMargin, layout.Labels[j].RightMargin, layout.Labels[j].BottomMargin);
												if (!barRect.Contains(labelRect))
												{
													layout.Labels[j] = null;
												}
											}
											else if (!context.IsPointVisible(position, value2) && barSeries is HistogramBar)
											{
												// For an out-of-view histogram value above the axis
												// minimum, the label is anchored at the minimum's
												// coordinate; otherwise it is anchored at the base.
												if (value2 > context.AxisRange.Minimum)
												{
													layout.Labels[j] = new BottomLabelElement(graphics, base.TitleBounds.Size, left, baseY, right, context.ToValueX(context.ToPixels(context.AxisRange.Minimum)), text, font, barSeries.LabelTextDirection, barSeries.LabelRotationAngle, j).GetOwner();
												}
												else
												{
													layout.Labels[j] = new TopLabelElement(graphics, base.TitleBounds.Size, left, baseY, right, baseY, text, font, barSeries.LabelTextDirection, barSeries.LabelRotationAngle, j).GetOwner();
												}
											}
											else
											{
												layout.Labels[j] = new TopLabelElement(graphics, base.TitleBounds.Size, left, baseY, right, valueY, text, font, barSeries.LabelTextDirection, barSeries.LabelRotationAngle, j).GetOwner();
												// For an in-view histogram bar, a top label whose
												// TopMargin lies above PlotBounds.Y is replaced by a
												// BottomLabelElement anchored at the value.
												if (barSeries is HistogramBar && layout.Labels[j].TopMargin < context.PlotBounds.Y)
												{
													layout.Labels[j] = new BottomLabelElement(graphics, base.TitleBounds.Size, left, baseY, right, context.ToValueX(context.ToPixels(value2)), text, font, barSeries.LabelTextDirection, barSeries.LabelRotationAngle, j).GetOwner();
												}
											}
										}
										else if (barSeries is FunnelSeries)
										{
											SizeF size = new SizeF(valueY - baseY, right - left);
											layout.Labels[j] = new FixedTextElement(graphics, size, (baseY + valueY) / 2f, (left + right) / 2f, text, font, barSeries.LabelTextDirection, barSeries.LabelRotationAngle, j).GetOwner();
											RectangleF barRect2 = global::ChartDrawingHelpers.NormalizeRect(left, baseY, right, valueY);
											RectangleF labelRect2 = global::ChartDrawingHelpers.NormalizeRect(layout.Labels[j].TopMargin, ((PositionedItem)layout.Labels[j]).LeftMargin, layout.Labels[j].BottomMargin, layout.Labels[j].RightMargin);
											if (!barRect2.Contains(labelRect2))
											{
												layout.Labels[j] = null;
											}
										}
										else
										{
											// Horizontal bars other than funnels get an
											// EndLabelElement with transposed coordinates; the
											// histogram label handling applies only in vertical
											// areas.
											layout.Labels[j] = new EndLabelElement(graphics, base.TitleBounds.Size, baseY, left, valueY, right, text, font, barSeries.LabelTextDirection, barSeries.LabelRotationAngle, j).GetOwner();
										}
										if (disposeFont)
										{
											font.Dispose();
										}
									}
								}
							}
						}
					}
				}
			}
			// Only the error-bar set returned for index -1 is used.
			ErrorBars errorBars = (barSeries.ActiveErrorBars != null) ? barSeries.ActiveErrorBars[-1] : null;
			// FixedValue and Percentage error bars are built for any number of valid values; other
			// value types need at least two.
			if (errorBars != null && (validCount >= 2 || errorBars.ValueType == ErrorBarValueType.FixedValue || errorBars.ValueType == ErrorBarValueType.Percentage))
			{
				int markerCount = layout.Count;
				for (int k = 0; k < markerCount; k++)
				{
					MarkerElement marker = layout.Markers[k];
					if (marker != null)
					{
						// Each error bar is centred across its bar, reads its value through
						// marker.Order, and receives the sum, sum of squares and count from the
						// second pass.
						layout.ErrorBars.Add(ErrorBarElement.Create(context, barSeries, errorBars, barSeries.Values[marker.Order], sum, sumOfSquares, validCount, (marker.Left + marker.Right) / 2f, ErrorBarDirection.Y, 1.0));
					}
				}
			}
			return layout;
		}

		/// <summary>
		/// Calls the fuller overload with null for its extra argument.
		/// </summary>
		private HitTest HitTestBarSeries(Graphics graphics, PlotContext context, YPlotArea yPlotArea, BarSeries barSeries, int seriesIndex, float x, float y)
		{
			return this.HitTestBarSeries(graphics, context, yPlotArea, barSeries, null, seriesIndex, x, y);
		}

		#endregion

		#endregion
	}
}
