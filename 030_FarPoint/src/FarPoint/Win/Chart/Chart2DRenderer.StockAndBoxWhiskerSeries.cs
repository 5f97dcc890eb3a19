/*
 * Lays out, draws, hit-tests and labels four kinds of series: open-high-low-close, candlestick,
 * box-and-whisker (single and clustered) and high-low bar. For the three price kinds, a Build
 * method turns each display position into pixel-space parts (segments, bodies or bars, plus an
 * optional label element), stored in arrays indexed by that position. The HitTest, Draw and Label
 * methods each call the matching Build afresh and walk those arrays. When the scale uses date
 * values, each position maps through Scale.Indexes to a data index, and the series' category
 * values pick the slot. The drawing methods save the graphics state, clip to the plot bounds and
 * restore the state afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Chart
{
	public partial class Chart2DRenderer : ChartRenderer
	{
		#region IO
		/// <summary>
		/// For each display position i, builds up to three SelectableMarker segments and an
		/// optional label element. The open tick runs left of the slot centre, the high-low line
		/// runs through it, and the close tick runs to the right. A slot stays null when its data
		/// index is -1 or past series.Count, when any of the four values is not finite, or when
		/// that part's visibility check fails. Every array in the result is indexed by position i,
		/// not by data index.
		/// </summary>
		private ThreeBarLayoutData BuildOhlcPoints(Graphics graphics, PlotContext pa, YPlotArea yPlotArea, OpenHighLowCloseSeries series, int seriesIndex)
		{
			// In date mode, positions come from Scale.Indexes and the category slot comes from
			// each point's category value rather than from i.
			bool bInIndexMap = pa.Scale.UseDateValues;

			// Use this list to arrange the color column's value : [index => arrangeValue]
			List<double> seriesValueList = bInIndexMap ? new List<double>() : null;
			if (bInIndexMap)
			{
                // GetCategoryValues assigns seriesValueList through its out parameter, so the
                // empty list created just above is replaced.
                ChartHelpers.GetCategoryValues(out seriesValueList, series);
			}

			int pointCount;
			// We won't draw the aggregate point because it was not exists.
			pointCount = bInIndexMap ? pa.Scale.Indexes.Count : series.Count;

			ThreeBarLayoutData renderInfo = new ThreeBarLayoutData(pointCount);
			
			// pointCount map to the Indexes should be groupIndex + arrangeStartIndex
			int arrangeStartIndex = ChartHelpers.GetSeriesStartIndex(pa.Scale, series);
			float gapWidth = series.GapWidth;
			for (int i = 0; i < pointCount; i++)
			{
				// The same mapping is recomputed in the label methods, so both sides agree on
				// which data point sits at position i.
				int dataIndex = pa.Scale.UseDateValues ? pa.Scale.Indexes[i] : i;
				// An index of -1 marks a position with no data, and indexes beyond the series are
				// skipped as well; both leave every slot at i null.
				if ((dataIndex != -1) && (dataIndex < series.Count))
				{
					double open = series.OpenValues[dataIndex]; // Because some series with value may not larger or smaller than others.
					double high = series.HighValues[dataIndex];
					double low = series.LowValues[dataIndex];
					double close = series.CloseValues[dataIndex];


					// Get arrange index.
					int arrangeIndex = i;
					// Example: a category value of 3.7 floors to slot 3. If the value is NaN or
					// the list is too short, with arrangeStartIndex 2 and i 5 the slot is 7.
					if (bInIndexMap)
					{
						if (seriesValueList != null && seriesValueList.Count > dataIndex
							&& !double.IsNaN(seriesValueList[dataIndex]))
						{
							arrangeIndex = (int)Math.Floor(seriesValueList[dataIndex]);
						}
						else
						{
							arrangeIndex = arrangeStartIndex + i;
						}
					}

					// One non-finite value drops the whole point: no parts and no label are built
					// for it.
					if (ChartHelpers.IsFiniteValue(open) && ChartHelpers.IsFiniteValue(high)
						 && ChartHelpers.IsFiniteValue(low) && ChartHelpers.IsFiniteValue(close))
					{
						float xc = pa.ToValueY(pa.ToDisplayX(arrangeIndex));
						// The half-width in category units is 1 / (2 * (gapWidth + 1)). With
						// gapWidth 0 it is 0.5, so the part fills the slot. With gapWidth 1.5 it
						// is 0.2, so the part spans 0.4 of the slot.
						float x1 = pa.ToValueY(pa.ToDisplayX(arrangeIndex - (1.0 / (2.0 * (gapWidth + 1)))));
						float x2 = pa.ToValueY(pa.ToDisplayX(arrangeIndex + (1.0 / (2.0 * (gapWidth + 1)))));
						float yOpen = pa.ToValueX(pa.ToPixels(open));
						float yHigh = pa.ToValueX(pa.ToPixels(high));
						float yLow = pa.ToValueX(pa.ToPixels(low));
						float yClose = pa.ToValueX(pa.ToPixels(close));

						float maxY = 0, minY = 0;
						// maxY and minY span all four pixel values. Together with x1..x2 they give
						// every part of the point the same bounds rectangle.
						ChartHelpers.GetMinMaxValues(new float[] { yOpen, yHigh, yLow, yClose }, ref maxY, ref minY);

						// Line for Up or Down color
						bool isUpClose = (open <= close);
						// open <= close counts as up, so a point whose open equals its close uses
						// the up line. Here the line only feeds the bounds calculation;
						// DrawOhlcLines resolves it again when painting.
						Line line = isUpClose ? styleProvider.ResolveOpenHighLowCloseUpLine(series, seriesIndex, dataIndex)
							: styleProvider.ResolveOpenHighLowCloseDownLine(series, seriesIndex, dataIndex);

						// Renderer infos
						if (pa.IsPointVisible(arrangeIndex, open))
						{
							// The last argument is the data index, which the hit-test and draw
							// methods read back through TextDirectionValue.
							SelectableMarker openRenderer = new SelectableMarker(x1, yOpen, xc, yOpen, dataIndex);
							// Creating the part depends on the value-point check, but IsVisible
							// comes from a separate horizontal span check. Hit testing and drawing
							// skip parts whose IsVisible is false.
							openRenderer.IsVisible = pa.IsSpanVisible(x1, xc);
							openRenderer.Bounds = ChartDrawingHelpers.GetLineClipRect(pa.PlotBounds, x1, minY, x2, maxY, line);
							renderInfo.FirstBars[i] = openRenderer;
						}
						if (pa.IsSegmentVisible(arrangeIndex, low, arrangeIndex, high))
						{
							// The high-low segment is vertical at the slot centre, from the low
							// pixel to the high pixel.
							SelectableMarker hiloRenderer = new SelectableMarker(xc, yLow, xc, yHigh, dataIndex);
							hiloRenderer.IsVisible = pa.IsSpanVisible(xc, xc);
							hiloRenderer.Bounds = ChartDrawingHelpers.GetLineClipRect(pa.PlotBounds, x1, minY, x2, maxY, line);
							renderInfo.SecondBars[i] = hiloRenderer;
						}
						
						if (pa.IsPointVisible(arrangeIndex, close))
						{
							// The close tick runs from the centre to the right edge x2 at the
							// close pixel.
							SelectableMarker closeRenderer = new SelectableMarker(xc, yClose, x2, yClose, dataIndex);
							closeRenderer.IsVisible = pa.IsSpanVisible(xc, x2);
							closeRenderer.Bounds = ChartDrawingHelpers.GetLineClipRect(pa.PlotBounds, x1, minY, x2, maxY, line);
							renderInfo.ThirdBars[i] = closeRenderer;
						}

						// Draw value label
						if (series.LabelVisible && pa.IsPointVisible(arrangeIndex, high))
						{
							bool isAutoString;
							string labelString = ChartHelpers.GetPlotPointText(yPlotArea, series, dataIndex, out isAutoString);
							// Points whose label text is empty get no label element, so
							// DrawOhlcLabels skips them.
							if (labelString.Length > 0)
							{
								Font labelFont = styleProvider.ResolveSeriesLabelFont(series, seriesIndex, dataIndex);
								bool fontChanged = false;
								// When TitleBounds is not 1, the resolved font is replaced by a
								// scaled copy, which this method disposes once the label element
								// is built.
								if (TitleBounds != 1.0f)
								{
									labelFont = ChartDrawingHelpers.ScaleFont(labelFont, TitleBounds);
									fontChanged = true;
								}

								// Vertical plots get a TopLabelElement with (x, y) coordinates;
								// horizontal plots get an EndLabelElement with each pair swapped.
								// The last argument is the position i.
								if (yPlotArea.Vertical)
								{
									// Use yPlotArea width handle high low and InPlotArea
									renderInfo.PaddedTexts[i] = new TopLabelElement(graphics, base.TitleBounds.Size, xc, yLow, xc, yHigh, labelString, labelFont, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
								}
								else
								{
									renderInfo.PaddedTexts[i] = new EndLabelElement(graphics, base.TitleBounds.Size, yLow, xc, yHigh, xc, labelString, labelFont, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
								}

								if (fontChanged)
								{
									// Only the scaled copy made here is disposed; a font returned
									// directly by the style provider is left alone.
									labelFont.Dispose();
								}
							}
						} // End of Label
					}
				} // End of one dataPoint
			} // End of points

			return renderInfo;
		}

		/// <summary>
		/// Returns null for a point outside the plot bounds before doing any layout work. Otherwise
		/// it rebuilds the layout and checks positions in order, testing open, then high-low, then
		/// close at each one. The first part near the point wins, and the result carries that
		/// part's data index.
		/// </summary>
		private HitTest HitTestOhlc(Graphics graphics, PlotContext pa, YPlotArea yPlotArea,
			OpenHighLowCloseSeries series, int seriesIndex, float hitX, float hitY)
		{
			// Rejecting outside points first avoids building the whole layout for clicks that
			// cannot hit anything.
			if (!ChartDrawingHelpers.IsPointInBounds(hitX, hitY, pa.PlotBounds.X, pa.PlotBounds.Y, pa.PlotBounds.Right, pa.PlotBounds.Bottom))
			{
				return null;
			}

			ThreeBarLayoutData renderInfo = BuildOhlcPoints(graphics, pa, yPlotArea, series, seriesIndex);

			for (int i = 0; i < renderInfo.Count; i++)
			{
				SelectableMarker openRenderer = renderInfo.FirstBars[i];
				SelectableMarker hiloRenderer = renderInfo.SecondBars[i];
				SelectableMarker closeRenderer = renderInfo.ThirdBars[i];

				if (openRenderer != null && openRenderer.IsVisible)
				{
					float x1 = openRenderer.LeftMargin;
					float y1 = openRenderer.TopMargin;
					float x2 = openRenderer.RightMargin;
					float y2 = openRenderer.BottomMargin;
					// Stored coordinates are used as-is on vertical plots. On horizontal plots
					// each pair is swapped, so the category runs along screen y.
					if (yPlotArea.Vertical)
					{
						if (ChartDrawingHelpers.IsPointNearSegment(hitX, hitY, x1, y1, x2, y2))
						{
							// The hit reports the data index carried by the part, even when an
							// index map is active.
							return new SeriesHitTest(yPlotArea, null, series, openRenderer.TextDirectionValue);
						}
					}
					else if (ChartDrawingHelpers.IsPointNearSegment(hitX, hitY, y1, x1, y2, x2))
					{
						return new SeriesHitTest(yPlotArea, null, series, openRenderer.TextDirectionValue);
					}
				}
				if (hiloRenderer != null && hiloRenderer.IsVisible)
				{
					float x1 = hiloRenderer.LeftMargin;
					float y1 = hiloRenderer.TopMargin;
					float x2 = hiloRenderer.RightMargin;
					float y2 = hiloRenderer.BottomMargin;
					if (yPlotArea.Vertical)
					{
						if (ChartDrawingHelpers.IsPointNearSegment(hitX, hitY, x1, y1, x2, y2))
						{
							return new SeriesHitTest(yPlotArea, null, series, hiloRenderer.TextDirectionValue);
						}
					}
					else if (ChartDrawingHelpers.IsPointNearSegment(hitX, hitY, y1, x1, y2, x2))
					{
						return new SeriesHitTest(yPlotArea, null, series, hiloRenderer.TextDirectionValue);
					}
				}
				if (closeRenderer != null && closeRenderer.IsVisible)
				{
					float x1 = closeRenderer.LeftMargin;
					float y1 = closeRenderer.TopMargin;
					float x2 = closeRenderer.RightMargin;
					float y2 = closeRenderer.BottomMargin;
					if (yPlotArea.Vertical)
					{
						if (ChartDrawingHelpers.IsPointNearSegment(hitX, hitY, x1, y1, x2, y2))
						{
							return new SeriesHitTest(yPlotArea, null, series, closeRenderer.TextDirectionValue);
						}
					}
					else if (ChartDrawingHelpers.IsPointNearSegment(hitX, hitY, y1, x1, y2, x2))
					{
						return new SeriesHitTest(yPlotArea, null, series, closeRenderer.TextDirectionValue);
					}
				}
			}

			// No visible part lies near the point.
			return null;
		}

		/// <summary>
		/// Paints each position's three segments with the up or down line, clipped to the plot. The
		/// graphics state is restored at the end so the clip does not leak into later drawing.
		/// </summary>
		private void DrawOhlcLines(Graphics graphics, PlotContext pa, YPlotArea yPlotArea, 
			OpenHighLowCloseSeries series, int seriesIndex)
		{
			ThreeBarLayoutData renderInfo = BuildOhlcPoints(graphics, pa, yPlotArea, series, seriesIndex);
			GraphicsState state = graphics.Save();
			// IntersectClip narrows any clip already set by the caller rather than replacing it.
			graphics.IntersectClip(pa.PlotBounds);

			bool vertical = yPlotArea.Vertical;
			for (int i = 0; i < renderInfo.Count; i++)
			{
				SelectableMarker openRenderer = renderInfo.FirstBars[i];
				SelectableMarker hiloRenderer = renderInfo.SecondBars[i];
				SelectableMarker closeRenderer = renderInfo.ThirdBars[i];
				if (openRenderer != null || hiloRenderer != null || closeRenderer != null)
				{
					// All parts at one position were built from the same data index, so the first
					// non-null part supplies it.
					int dataIndex = (openRenderer != null) ? openRenderer.TextDirectionValue : ((hiloRenderer != null) ? hiloRenderer.TextDirectionValue : closeRenderer.TextDirectionValue);
					// The up/down rule is applied again from the raw values and matches the one
					// used while building.
					bool isUpClose = (series.OpenValues[dataIndex] <= series.CloseValues[dataIndex]);
					Line line = isUpClose ? styleProvider.ResolveOpenHighLowCloseUpLine(series, seriesIndex, dataIndex) : styleProvider.ResolveOpenHighLowCloseDownLine(series, seriesIndex, dataIndex);

					if (openRenderer != null && openRenderer.IsVisible)
					{
						// Open
						float x1 = openRenderer.LeftMargin;
						float y1 = openRenderer.TopMargin;
						float x2 = openRenderer.RightMargin;
						float y2 = openRenderer.BottomMargin;
						if (vertical)
						{
							// Vertical plot: draw with the stored coordinates unchanged.
							ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
						}
						else
						{
							// Horizontal plot: each coordinate pair is swapped, as in the hit
							// test.
							ChartDrawingHelpers.DrawClippedLine(graphics, y1, x1, y2, x2, line);
						}
					}
					if (hiloRenderer != null && hiloRenderer.IsVisible)
					{
						// HighLow
						float x1 = hiloRenderer.LeftMargin;
						float y1 = hiloRenderer.TopMargin;
						float x2 = hiloRenderer.RightMargin;
						float y2 = hiloRenderer.BottomMargin;
						if (vertical)
						{
							ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
						}
						else
						{
							ChartDrawingHelpers.DrawClippedLine(graphics, y1, x1, y2, x2, line);
						}
					}
					if (closeRenderer != null && closeRenderer.IsVisible)
					{
						// Close
						float x1 = closeRenderer.LeftMargin;
						float y1 = closeRenderer.TopMargin;
						float x2 = closeRenderer.RightMargin;
						float y2 = closeRenderer.BottomMargin;
						if (vertical)
						{
							ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
						}
						else
						{
							ChartDrawingHelpers.DrawClippedLine(graphics, y1, x1, y2, x2, line);
						}
					}
				}
			}

			graphics.Restore(state);
		}

		/// <summary>
		/// Draws labels built by BuildOhlcPoints, but only for positions with at least one visible
		/// part. The text is fetched again from the series because the layout keeps only the placed
		/// element.
		/// </summary>
		private void DrawOhlcLabels(Graphics graphics, PlotContext pa, YPlotArea yPlotArea,
			OpenHighLowCloseSeries series, int seriesIndex)
		{
			ThreeBarLayoutData renderInfo = BuildOhlcPoints(graphics, pa, yPlotArea, series, seriesIndex);
			// One label renderer serves every point of the series, configured from the renderer's
			// AntiAlias and lineScale.
			SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(false);
            labelRenderer.IsActive = this.AntiAlias;
			labelRenderer.FontScale = this.lineScale;

			for (int i = 0; i < renderInfo.Count; i++)
			{
				PaddedTextElement labelInfo = renderInfo.PaddedTexts[i];
				SelectableMarker hiloRenderer = renderInfo.SecondBars[i];
				SelectableMarker openRenderer = renderInfo.FirstBars[i];
				SelectableMarker closeRenderer = renderInfo.ThirdBars[i];

				if (labelInfo != null)
				{
					if ((hiloRenderer != null && hiloRenderer.IsVisible) || (openRenderer != null && openRenderer.IsVisible) || (closeRenderer != null && closeRenderer.IsVisible))
					{
						// A label element exists only where the data index was valid during the
						// build, so Indexes[i] is not -1 here.
						int dataIndex = pa.Scale.UseDateValues ? pa.Scale.Indexes[i] : i;


						// Note:we must calculated by hiloRenderer endpoint
						// That's not calculate before drawing by SeriesRenderer
						string labelString = ChartHelpers.GetPlotPointText(yPlotArea, series, dataIndex,
							out bool isAutoString);

                        labelRenderer.DrawSeriesLabel(graphics, labelInfo, labelString, styleProvider, series, seriesIndex, dataIndex, isAutoString);
					}
				}
			}
		}
		#endregion

		#region Candlestick
		/// <summary>
		/// Uses the same position-to-slot mapping as BuildOhlcPoints but builds two parts per
		/// point. Bars hold the wick from low to high at the slot centre, and Bodies hold a
		/// SelectableLabel from (x1, open) to (x2, close). Finite values are accumulated into the
		/// layout, and error bars are added once after the loop.
		/// </summary>
		private CandlestickLayoutData BuildCandlestickPoints(Graphics graphics, PlotContext pa, YPlotArea yPlotArea, CandlestickSeries series, int seriesIndex)
		{
			// For index mapping.
			bool bInIndexMap = pa.Scale.UseDateValues;
			// In date mode the position count is the length of Scale.Indexes rather than
			// series.Count.
			int pointCount = bInIndexMap ? pa.Scale.Indexes.Count : series.Count;

			// Use this list to arrange the color column's value : [index => arrangeValue]
			List<double> seriesValueList = bInIndexMap ? new List<double>() : null;
			if (bInIndexMap)
			{
                // Replaces the empty list above through the out parameter.
                ChartHelpers.GetCategoryValues(out seriesValueList, series);
			}

			CandlestickLayoutData renderInfo = new CandlestickLayoutData(pointCount);

			// pointCount map to the Indexes should be groupIndex + arrangeStartIndex
			int arrangeStartIndex = ChartHelpers.GetSeriesStartIndex(pa.Scale, series);
			float gapWidth = series.GapWidth;
			for (int i = 0; i < pointCount; i++)
			{
				// Positions whose index is -1 or beyond the series leave their Bars, Bodies and
				// label slots null.
				int dataIndex = pa.Scale.UseDateValues ? pa.Scale.Indexes[i] : i;
				if ((dataIndex != -1) && (dataIndex < series.Count))
				{
					double open = series.OpenValues[dataIndex];
					double high = series.HighValues[dataIndex];
					double low = series.LowValues[dataIndex];
					double close = series.CloseValues[dataIndex];


					// Get arrange index.
					int arrangeIndex = i;
					// Same slot choice as the OHLC build: the floored category value, or
					// arrangeStartIndex + i when that value is missing or NaN.
					if (bInIndexMap)
					{
						if (seriesValueList != null && seriesValueList.Count > dataIndex
							&& !double.IsNaN(seriesValueList[dataIndex]))
						{
							arrangeIndex = (int)Math.Floor(seriesValueList[dataIndex]);
						}
						else
						{
							arrangeIndex = arrangeStartIndex + i;
						}
					}

					// If any of the four values is not finite, the point is skipped entirely and
					// is not accumulated.
					if (ChartHelpers.IsFiniteValue(open) && ChartHelpers.IsFiniteValue(high)
						&& ChartHelpers.IsFiniteValue(low) && ChartHelpers.IsFiniteValue(close))
					{
						// Add data for calc maxValue and minValue
						renderInfo.Accumulate(open, high, low, close);

						float xc = pa.ToValueY(pa.ToDisplayX(arrangeIndex));
						// The body half-width is 1 / (2 * (gapWidth + 1)) category units; gapWidth
						// 1 gives ±0.25.
						float x1 = pa.ToValueY(pa.ToDisplayX(arrangeIndex - (1.0 / (2.0 * (gapWidth + 1)))));
						float x2 = pa.ToValueY(pa.ToDisplayX(arrangeIndex + (1.0 / (2.0 * (gapWidth + 1)))));
						float yOpen = pa.ToValueX(pa.ToPixels(open));
						float yHigh = pa.ToValueX(pa.ToPixels(high));
						float yLow = pa.ToValueX(pa.ToPixels(low));
						float yClose = pa.ToValueX(pa.ToPixels(close));

						float maxY = 0, minY = 0;
						// The shared pixel extent of the point, used for the bounds of both the
						// wick and the body.
						ChartHelpers.GetMinMaxValues(new float[] { yOpen, yHigh, yLow, yClose }, ref maxY, ref minY);

						// Line for Up or Down color
						bool isUpClose = (open <= close);
						// open <= close picks the up border, so a flat candle is drawn as up.
						Line bodyLine = isUpClose ? styleProvider.ResolveCandlestickUpBorder(series, seriesIndex, dataIndex)
							: styleProvider.ResolveCandlestickDownBorder(series, seriesIndex, dataIndex);

						// Renderer infos
						if (pa.IsSegmentVisible(arrangeIndex, low, arrangeIndex, high))
						{
							SelectableMarker hiloRenderer = new SelectableMarker(xc, yLow, xc, yHigh, dataIndex);
							hiloRenderer.IsVisible = pa.IsSpanVisible(xc, xc);
							hiloRenderer.Bounds = ChartDrawingHelpers.GetLineClipRect(pa.PlotBounds, x1, minY, x2, maxY, bodyLine);
							renderInfo.Bars[i] = hiloRenderer;
						}
						// Body visibility is tested on the open-close span, so a body can exist
						// without its wick and the wick without its body.
						if (pa.IsSegmentVisible(arrangeIndex, open, arrangeIndex, close))
						{
							// The corners are passed as open then close without reordering, so
							// which corner is top depends on the candle's direction.
							SelectableLabel bodyRenderer = new SelectableLabel(x1, yOpen, x2, yClose, dataIndex);
							bodyRenderer.IsVisible = pa.IsSpanVisible(x1, x2);
							bodyRenderer.Bounds = ChartDrawingHelpers.GetLineClipRect(pa.PlotBounds, x1, minY, x2, maxY, bodyLine);
							renderInfo.Bodies[i] = bodyRenderer;
						}

						// Label
						if (series.LabelVisible && pa.IsPointVisible(arrangeIndex, high))
						{
							bool isAutoString;
							string labelString = ChartHelpers.GetPlotPointText(yPlotArea, series, dataIndex, out isAutoString);
							if (labelString.Length > 0)
							{
								Font labelFont = styleProvider.ResolveSeriesLabelFont(series, seriesIndex, dataIndex);
								bool fontChanged = false;
								// A scaled copy of the font replaces the resolved font and is
								// disposed after the label element is built.
								if (TitleBounds != 1.0f)
								{
									labelFont = ChartDrawingHelpers.ScaleFont(labelFont, TitleBounds);
									fontChanged = true;
								}

								if (yPlotArea.Vertical)
								{
									renderInfo.PaddedTexts[i] = new TopLabelElement(graphics, base.TitleBounds.Size, xc, yLow, xc, yHigh, labelString, labelFont, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
								}
								else
								{
									renderInfo.PaddedTexts[i] = new EndLabelElement(graphics, base.TitleBounds.Size, yLow, xc, yHigh, xc, labelString, labelFont, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
								}

								if (fontChanged)
								{
									labelFont.Dispose();
								}
							}
						} // End of Label
					}
				} // End of one dataPoint
			} // End of points

			// Error bars are computed once for the whole series after every point is placed.
			renderInfo.AddErrorBars(series, pa);

			return renderInfo;
		}

		/// <summary>
		/// Returns null outside the plot bounds. Otherwise it tests each position's wick with a
		/// near-segment check, then its body as a box shape, and returns the first hit with that
		/// part's data index.
		/// </summary>
		private HitTest HitTestCandlestick(Graphics graphics, PlotContext pa, YPlotArea yPlotArea, CandlestickSeries series, int seriesIndex, float hitX, float hitY)
		{
			if (!ChartDrawingHelpers.IsPointInBounds(hitX, hitY, pa.PlotBounds.X, pa.PlotBounds.Y, pa.PlotBounds.Right, pa.PlotBounds.Bottom))
			{
				return null;
			}

			CandlestickLayoutData renderInfo = BuildCandlestickPoints(graphics, pa, yPlotArea, series, seriesIndex);

			// Check in DrawingRect - Action and Candlestick
			int renderCount = renderInfo.Count;
			for (int i = 0; i < renderCount; i++)
			{
				SelectableMarker hiloRenderer = renderInfo.Bars[i];
				SelectableLabel bodyRenderer = renderInfo.Bodies[i];

				if (hiloRenderer != null && hiloRenderer.IsVisible)
				{
					float x1 = hiloRenderer.LeftMargin;
					float y1 = hiloRenderer.TopMargin;
					float x2 = hiloRenderer.RightMargin;
					float y2 = hiloRenderer.BottomMargin;
					// On horizontal plots the stored pairs are swapped before testing.
					if (yPlotArea.Vertical)
					{
						if (ChartDrawingHelpers.IsPointNearSegment(hitX, hitY, x1, y1, x2, y2))
						{
							// Candlestick hits report the data index carried by the part.
							return new SeriesHitTest(yPlotArea, null, series, hiloRenderer.TextDirectionValue);
						}
					}
					else if (ChartDrawingHelpers.IsPointNearSegment(hitX, hitY, y1, x1, y2, x2))
					{
						return new SeriesHitTest(yPlotArea, null, series, hiloRenderer.TextDirectionValue);
					}
				}
				if (bodyRenderer != null && bodyRenderer.IsVisible)
				{
					float x1 = bodyRenderer.LeftMargin;
					float y1 = bodyRenderer.TopMargin;
					float x2 = bodyRenderer.RightMargin;
					float y2 = bodyRenderer.BottomMargin;
					if (yPlotArea.Vertical)
					{
						// The body is tested as a filled box, so any point inside it hits, not
						// only its outline.
						if (ChartDrawingHelpers.HitTestBar(hitX, hitY, x1, y1, x2, y2, BarShape.Box))
						{
							return new SeriesHitTest(yPlotArea, null, series, bodyRenderer.TextDirectionValue);
						}
					}
					else if (ChartDrawingHelpers.HitTestBarShape(hitX, hitY, y1, x1, y2, x2, BarShape.Box))
					{
						return new SeriesHitTest(yPlotArea, null, series, bodyRenderer.TextDirectionValue);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Paints error bars first so candles cover them. Then, per point, it paints the wick, the
		/// body fill and the body outline, so the outline stays on top of the fill.
		/// </summary>
		private void DrawCandlesticks(Graphics graphics, PlotContext pa, YPlotArea yPlotArea, CandlestickSeries series, int seriesIndex, Dictionary<Series, ErrorBarElement[]> dicAnchorPoint)
		{
			CandlestickLayoutData renderInfo = BuildCandlestickPoints(graphics, pa, yPlotArea, series, seriesIndex);
			GraphicsState state = graphics.Save();
			graphics.IntersectClip(pa.PlotBounds);

			bool vertical = yPlotArea.Vertical;
			// The error bars are copied into an array; DrawErrorBars is skipped when there are
			// none.
			var list = renderInfo.ErrorBars.ToArray();
			if (list != null && list.Length > 0)
			{
				ChartDrawingHelpers.DrawErrorBars(graphics, series, list, yPlotArea.Vertical, this.styleProvider);
			}
			for (int i = 0; i < renderInfo.Count; i++)
			{
				SelectableMarker hiloRenderer = renderInfo.Bars[i];
				SelectableLabel bodyRenderer = renderInfo.Bodies[i];
				if (hiloRenderer != null || bodyRenderer != null)
				{
					// The wick and body at one position share a data index; the wick is preferred
					// when both exist.
					int dataIndex = (hiloRenderer != null) ? hiloRenderer.TextDirectionValue : bodyRenderer.TextDirectionValue;
					bool isUpClose = (series.OpenValues[dataIndex] <= series.CloseValues[dataIndex]);
					Line bodyLine = isUpClose ? styleProvider.ResolveCandlestickUpBorder(series, seriesIndex, dataIndex) : styleProvider.ResolveCandlestickDownBorder(series, seriesIndex, dataIndex);
					// The fill is resolved per point and released after that point is painted.
					Fill bodyFill = isUpClose ? styleProvider.ResolveCandlestickUpFill(series, seriesIndex, dataIndex) : styleProvider.ResolveCandlestickDownFill(series, seriesIndex, dataIndex);

					if (hiloRenderer != null && hiloRenderer.IsVisible)
					{
						// HighLow
						float x1 = hiloRenderer.LeftMargin;
						float y1 = hiloRenderer.TopMargin;
						float x2 = hiloRenderer.RightMargin;
						float y2 = hiloRenderer.BottomMargin;
						if (vertical)
						{
							ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, bodyLine);
						}
						else
						{
							ChartDrawingHelpers.DrawClippedLine(graphics, y1, x1, y2, x2, bodyLine);
						}
					}
					if (bodyRenderer != null && bodyRenderer.IsVisible)
					{
						// Body
						float x1 = bodyRenderer.LeftMargin;
						float y1 = bodyRenderer.TopMargin;
						float x2 = bodyRenderer.RightMargin;
						float y2 = bodyRenderer.BottomMargin;
						if (vertical)
						{
							// Fill before outline, so the border is not covered by the fill.
							ChartDrawingHelpers.FillRectShape(graphics, x1, y1, x2, y2, bodyFill);
							ChartDrawingHelpers.DrawRectOutline(graphics, x1, y1, x2, y2, bodyLine);
						}
						else
						{
							// Horizontal plot: coordinates are swapped pairwise.
							ChartDrawingHelpers.FillRectShape(graphics, y1, x1, y2, x2, bodyFill);
							ChartDrawingHelpers.DrawRectOutline(graphics, y1, x1, y2, x2, bodyLine);
						}
					}

					// Runs for every position that has a wick or a body, even when neither part is
					// visible.
					bodyFill.ReleaseResources(AntiAlias);
				}
			}

			graphics.Restore(state);
		}

		/// <summary>
		/// Follows the same pattern as DrawOhlcLabels: the layout is rebuilt, and each label is
		/// drawn when its wick or body is visible, with text fetched again from the series.
		/// </summary>
		private void DrawCandlestickLabels(Graphics graphics, PlotContext pa, YPlotArea yPlotArea, CandlestickSeries series, int seriesIndex)
		{
			CandlestickLayoutData renderInfo = BuildCandlestickPoints(graphics, pa, yPlotArea, series, seriesIndex);
			SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(false);
            labelRenderer.IsActive = this.AntiAlias;
			labelRenderer.FontScale = this.lineScale;

			for (int i = 0; i < renderInfo.Count; i++)
			{
				PaddedTextElement labelInfo = renderInfo.PaddedTexts[i];
				SelectableMarker hiloRenderer = renderInfo.Bars[i];
				SelectableLabel bodyRenderer = renderInfo.Bodies[i];
				if (labelInfo != null)
				{
					if ((hiloRenderer != null && hiloRenderer.IsVisible) || (bodyRenderer != null && bodyRenderer.IsVisible))
					{
						// A label element implies a valid data index during the build, so this
						// lookup matches it.
						int dataIndex = pa.Scale.UseDateValues ? pa.Scale.Indexes[i] : i;

						string labelString = ChartHelpers.GetPlotPointText(yPlotArea, series, dataIndex,
							out bool isAutoString);

						labelRenderer.DrawSeriesLabel(graphics, labelInfo, labelString, styleProvider, series, seriesIndex, dataIndex, isAutoString);
					}
				}
			}
		}
		#endregion

		#region BoxWhisker
		/// <summary>
		/// Draws labels for each child series of the cluster using the layouts from
		/// LayoutBoxWhiskerSeries. layouts.Items[i] pairs with series.Series[i], and hidden child
		/// series are skipped.
		/// </summary>
		private void DrawClusteredBoxWhiskerLabels(Graphics graphics, PlotContext pa, YPlotArea yPlotArea, ClusteredBoxWhiskerSeries series, int seriesIndex)
		{
			SeriesLayoutCollection layouts = LayoutBoxWhiskerSeries(graphics, pa, yPlotArea, series, seriesIndex);
			for (int i = 0; i < series.Series.Count; i++)
			{
				BoxWhiskerSeries boxSeries = series.Series[i];
				SeriesLayoutData layout = layouts.Items[i];
				if (GetSeriesVisible(boxSeries))
				{
					SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(false);
					labelRenderer.FontScale = this.lineScale;
					for (int j = 0; j < layout.MarkerCount; j++)
					{
						// A position can carry several labels. Each dictionary value selects which
						// of the point's values the label shows, through GetPlotPointTextAt.
						Dictionary<PaddedTextElement, int> labels = layout.ElementIndexes[j];
						if (labels != null)
						{
							foreach (PaddedTextElement labelInfo in labels.Keys)
							{
								// Every label at position j shares this data index.
								int dataIndex = pa.Scale.UseDateValues ? pa.Scale.Indexes[j] : j;

								string labelString = ChartHelpers.GetPlotPointTextAt(yPlotArea, boxSeries, dataIndex, labels[labelInfo],
									out bool isAutoString);

								// The child index i, not the group's seriesIndex, is passed as the
								// series index so styles resolve per child.
								labelRenderer.DrawSeriesLabel(graphics, labelInfo, labelString, styleProvider, boxSeries, i, dataIndex, isAutoString);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// For each visible child series, paints per position the box, its whiskers, the mean
		/// marker and the outliers, then the series' extra segments. Child series are dimmed when
		/// another child of the same group is selected. Each child gets its own plot clip, and
		/// markers get a slightly larger clip of their own.
		/// </summary>
		private void DrawClusteredBoxWhiskers(Graphics graphics, PlotContext pa, YPlotArea yPlotArea, ClusteredBoxWhiskerSeries series, int seriesIndex, ValueHolder selection)
		{
			SeriesLayoutCollection layouts = LayoutBoxWhiskerSeries(graphics, pa, yPlotArea, series, seriesIndex);
			// Used to recognise a selection that belongs to this plot area's group.
			Series firstSeries = GetFirstVisibleSeries(yPlotArea);
			for (int i = 0; i < series.Series.Count; i++)
			{
				BoxWhiskerSeries boxSeries = series.Series[i];
				SeriesLayoutData layout = layouts.Items[i];
				if (GetSeriesVisible(boxSeries))
				{
					int markerCount = layout.MarkerCount;
					// Series-level styles with point index -1. They are replaced per box below and
					// still apply to the trailing segments when no box is present.
					Line line = styleProvider.ResolveBoxWhiskerBorder(boxSeries, i, -1);
					Fill fill = styleProvider.ResolveBoxWhiskerFill(boxSeries, i, -1);

					// Dim the other series of the group while one of them is selected
					bool dimmed = false;
					// Dimming applies only when the selection is a SeriesInfo targeting a
					// BoxWhiskerSeries in this group with a specific child index other than i.
					if (selection.Value is SeriesInfo)
					{
						SeriesInfo info = selection.Value as SeriesInfo;
						if (info.TargetObject is BoxWhiskerSeries && ReferenceEquals(info.SeriesGroup, firstSeries)
							&& info.SeriesIndex != -1 && i != info.SeriesIndex)
						{
							dimmed = true;
						}
					}

					// The clip is set per child series and restored after that child's segments
					// are drawn.
					GraphicsState state = graphics.Save();
					graphics.IntersectClip(pa.PlotBounds);
					for (int j = 0; j < markerCount; j++)
					{
						MarkerElement box = layout.Markers[j];
						if (box != null)
						{
							List<LayoutRectangle> whiskers = layout.PointLists[j];
							// The box's Order supplies the point index used for per-point styles.
							int pointIndex = box.Order;
							line = styleProvider.ResolveBoxWhiskerBorder(boxSeries, i, pointIndex);
							fill = styleProvider.ResolveBoxWhiskerFill(boxSeries, i, pointIndex);
							if (dimmed)
							{
								fill = styleProvider.DimFill(fill);
								line = styleProvider.DimLine(line);
							}

							// Box
							float left = box.Left;
							float right = box.Right;
							float top = box.Top;
							float bottom = box.Bottom;
							float width = box.Width;
							float height = box.Height;
							if (yPlotArea.Vertical)
							{
								// Vertical plots use FillBarShape with DrawRectEdges; horizontal
								// plots swap the coordinates and use the body and outline helpers.
								ChartDrawingHelpers.FillBarShape(graphics, left, top, right, bottom, width, height, BarShape.Box, fill);
								ChartDrawingHelpers.DrawRectEdges(graphics, left, top, right, bottom, line);
							}
							else
							{
								ChartDrawingHelpers.FillBarShapeBody(graphics, top, left, bottom, right, width, height, BarShape.Box, fill);
								ChartDrawingHelpers.DrawBarShapeOutline(graphics, top, left, bottom, right, width, height, BarShape.Box, line);
							}

							// Whiskers
							if (whiskers != null)
							{
								foreach (LayoutRectangle whisker in whiskers)
								{
									float x1 = whisker.X;
									float y1 = whisker.Y;
									// A LayoutRectangle is reused as a segment here: Width and
									// Height hold the end point x2, y2, not a size.
									float x2 = whisker.Width;
									float y2 = whisker.Height;
									if (yPlotArea.Vertical)
									{
										// A horizontal whisker lying exactly on the box's top or
										// bottom edge is skipped so it does not redraw that edge.
										// For example, y1 = y2 = box.Top is not drawn.
										if (y1 != y2 || (y1 != box.Top && y1 != box.Bottom))
										{
											ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
										}
									}
									else if (x1 != x2 || (x1 != box.Left && x1 != box.Right))
									{
										ChartDrawingHelpers.DrawClippedLine(graphics, y1, x1, y2, x2, line);
									}
								}
							}

							// Markers may exceed the plot area a little
							GraphicsState markerState = graphics.Save();
							graphics.ResetClip();
							RectangleF markerClip = new RectangleF(pa.PlotBounds.Location, pa.PlotBounds.Size);
							markerClip.Inflate(4.5f, 4.5f);
							graphics.IntersectClip(markerClip);

							if (boxSeries.ShowMeanMarkers)
							{
								IndexedElement meanMarker = layout.Indexes[j];
								if (meanMarker != null)
								{
									float x1 = meanMarker.LeftMargin;
									float y1 = meanMarker.TopMargin;
									float x2 = meanMarker.RightMargin;
									float y2 = meanMarker.BottomMargin;
									// The mean is drawn as an X marker of size 9 with the box's
									// border, only when ShowMeanMarkers is set.
									ChartDrawingHelpers.DrawMarker(graphics, x1, y1, x2, y2, new BuiltinMarker(MarkerShape.X, 9f), line);
								}
							}

							// Outliers
							List<IndexedElement> outliers = layout.IndexLists[j];
							if (outliers != null)
							{
								foreach (IndexedElement outlier in outliers)
								{
									if (outlier != null)
									{
										float x1 = outlier.LeftMargin;
										float y1 = outlier.TopMargin;
										float x2 = outlier.RightMargin;
										float y2 = outlier.BottomMargin;
										// Each outlier gets its outline, then its fill, with a
										// marker created again from the style provider for each
										// call.
										ChartDrawingHelpers.DrawMarker(graphics, x1, y1, x2, y2, styleProvider.CreateBoxWhiskerMarker(boxSeries, i, pointIndex), line);
										ChartDrawingHelpers.FillMarker(graphics, x1, y1, x2, y2, styleProvider.CreateBoxWhiskerMarker(boxSeries, i, pointIndex), fill);
									}
								}
							}

							graphics.Restore(markerState);
						}
					}

					// These segments belong to the series rather than to a box. They are drawn
					// under the plot clip with the line last resolved in the loop above.
					foreach (LayoutRectangle segment in layout.Points)
					{
						if (segment != null)
						{
							float x1 = segment.X;
							float y1 = segment.Y;
							float x2 = segment.Width;
							float y2 = segment.Height;
							if (yPlotArea.Vertical)
							{
								ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
							}
							else
							{
								ChartDrawingHelpers.DrawClippedLine(graphics, y1, x1, y2, x2, line);
							}
						}
					}

					graphics.Restore(state);
				}
			}
		}

		/// <summary>
		/// Single-series version of the clustered drawing, using CreateBoxWhiskerLayout. Per
		/// position it paints the box, whiskers, mean marker, outliers and the series segments,
		/// each under its own plot clip.
		/// </summary>
		private void DrawBoxWhiskers(Graphics graphics, PlotContext pa, YPlotArea yPlotArea, BoxWhiskerSeries series, int seriesIndex, ValueHolder selection)
		{
			SeriesLayoutData layout = CreateBoxWhiskerLayout(graphics, pa, yPlotArea, series, seriesIndex);
			for (int i = 0; i < layout.MarkerCount; i++)
			{
				GraphicsState state = graphics.Save();
				graphics.IntersectClip(pa.PlotBounds);
				MarkerElement box = layout.Markers[i];
				List<LayoutRectangle> whiskers = layout.PointLists[i];
				if (box != null)
				{
					// The box's Order gives the point index for per-point border and fill.
					int pointIndex = box.Order;
					Line line = styleProvider.ResolveBoxWhiskerBorder(series, seriesIndex, pointIndex);
					Fill fill = styleProvider.ResolveBoxWhiskerFill(series, seriesIndex, pointIndex);

					// Box
					float left = box.Left;
					float right = box.Right;
					float top = box.Top;
					float bottom = box.Bottom;
					float width = box.Width;
					float height = box.Height;
					// Vertical: rectangle fill and edges. Horizontal: coordinates swapped for the
					// bar-shape helpers.
					if (yPlotArea.Vertical)
					{
						ChartDrawingHelpers.FillBarShape(graphics, left, top, right, bottom, width, height, BarShape.Box, fill);
						ChartDrawingHelpers.DrawRectEdges(graphics, left, top, right, bottom, line);
					}
					else
					{
						ChartDrawingHelpers.FillBarShapeBody(graphics, top, left, bottom, right, width, height, BarShape.Box, fill);
						ChartDrawingHelpers.DrawBarShapeOutline(graphics, top, left, bottom, right, width, height, BarShape.Box, line);
					}

					// Whiskers
					if (whiskers != null)
					{
						foreach (LayoutRectangle whisker in whiskers)
						{
							float x1 = whisker.X;
							float y1 = whisker.Y;
							float x2 = whisker.Width;
							float y2 = whisker.Height;
							if (yPlotArea.Vertical)
							{
								// Skips a flat whisker lying on the box's top or bottom edge, as
								// in the clustered version.
								if (y1 != y2 || (y1 != box.Top && y1 != box.Bottom))
								{
									ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
								}
							}
							else if (x1 != x2 || (x1 != box.Left && x1 != box.Right))
							{
								ChartDrawingHelpers.DrawClippedLine(graphics, y1, x1, y2, x2, line);
							}
						}
					}

					// Markers may exceed the plot area a little
					GraphicsState markerState = graphics.Save();
					// The marker clip is the plot bounds grown by 6 on every side, for example 300
					// × 200 to 312 × 212. It is restored once the outliers are drawn.
					graphics.ResetClip();
					RectangleF markerClip = new RectangleF(pa.PlotBounds.Location, pa.PlotBounds.Size);
					markerClip.Inflate(6f, 6f);
					graphics.IntersectClip(markerClip);

					if (series.ShowMeanMarkers)
					{
						IndexedElement meanMarker = layout.Indexes[i];
						if (meanMarker != null)
						{
							float x1 = meanMarker.LeftMargin;
							float y1 = meanMarker.TopMargin;
							float x2 = meanMarker.RightMargin;
							float y2 = meanMarker.BottomMargin;
							ChartDrawingHelpers.DrawMarker(graphics, x1, y1, x2, y2, new BuiltinMarker(MarkerShape.X, 9f), line);
						}
					}

					// Outliers
					List<IndexedElement> outliers = layout.IndexLists[i];
					if (outliers != null)
					{
						foreach (IndexedElement outlier in outliers)
						{
							float x1 = outlier.LeftMargin;
							float y1 = outlier.TopMargin;
							float x2 = outlier.RightMargin;
							float y2 = outlier.BottomMargin;
							// Each outlier is filled first and then outlined, so the outline stays
							// visible.
							ChartDrawingHelpers.FillMarker(graphics, x1, y1, x2, y2, styleProvider.CreateBoxWhiskerMarker(series, seriesIndex, pointIndex), fill);
							ChartDrawingHelpers.DrawMarker(graphics, x1, y1, x2, y2, styleProvider.CreateBoxWhiskerMarker(series, seriesIndex, pointIndex), line);
						}
					}

					graphics.Restore(markerState);

					// The series segments are drawn inside the per-box loop with the current box's
					// line, still under the plot clip.
					foreach (LayoutRectangle segment in layout.Points)
					{
						if (segment != null)
						{
							float x1 = segment.X;
							float y1 = segment.Y;
							float x2 = segment.Width;
							float y2 = segment.Height;
							if (yPlotArea.Vertical)
							{
								ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
							}
							else
							{
								ChartDrawingHelpers.DrawClippedLine(graphics, y1, x1, y2, x2, line);
							}
						}
					}

					graphics.Restore(state);
				}
			}
		}
		#endregion

		#region HighLowBar
		/// <summary>
		/// Builds one BoxElement per position, spanning x1..x2 across the slot and low..high along
		/// the value axis, plus an optional label. The bar is built only when both values are
		/// finite and the low-high segment is visible. Unlike the OHLC build, the label depends
		/// only on LabelVisible and non-empty text.
		/// </summary>
		private BoxLayoutData BuildHighLowBarPoints(Graphics graphics, PlotContext pa, YPlotArea yPlotArea, HighLowBarSeries series, int seriesIndex)
		{
			// renderInfo and renderInfoSize should consider the Indexes to prevent a 2nd filter, the next aggregate level needs the chart data.
			// Before rendering, the arrangeIndex aggregate should be considered.
			bool bInIndexMap = pa.Scale.UseDateValues;
			// In date mode there is one position per entry of Scale.Indexes.
			int pointCount = bInIndexMap ? pa.Scale.Indexes.Count : series.Count;

			BoxLayoutData renderInfo = new BoxLayoutData(pointCount);
			// Fallback slot base for date-mode points lacking a usable category value.
			int arrangeStartIndex = ChartHelpers.GetSeriesStartIndex(pa.Scale, series);

			// Use this list to arrange the color column's value : [index => arrangeValue]
			List<double> seriesValueList = bInIndexMap ? new List<double>() : null;
			if (bInIndexMap)
			{
				ChartHelpers.GetCategoryValues(out seriesValueList, series);
			}

			float gapWidth = series.GapWidth;
			for (int i = 0; i < pointCount; i++)
			{
				int dataIndex = pa.Scale.UseDateValues ? pa.Scale.Indexes[i] : i;
				// Invalid positions leave the bar and label slots null.
				if ((dataIndex != -1) && (dataIndex < series.Count))
				{
					double high = series.HighValues[dataIndex];
					double low = series.LowValues[dataIndex];

					// Get arrange index.
					int arrangeIndex = i;
					// Floors the category value into a slot, or falls back to arrangeStartIndex +
					// i.
					if (bInIndexMap)
					{
						if (seriesValueList != null && seriesValueList.Count > dataIndex
							&& !double.IsNaN(seriesValueList[dataIndex]))
						{
							arrangeIndex = (int)Math.Floor(seriesValueList[dataIndex]);
						}
						else
						{
							arrangeIndex = arrangeStartIndex + i;
						}
					}

					if (ChartHelpers.IsFiniteValue(high) && ChartHelpers.IsFiniteValue(low) && pa.IsSegmentVisible(arrangeIndex, low, arrangeIndex, high))
					{
						// With gapWidth 1 the bar covers ±0.25 of a slot around arrangeIndex.
						float x1 = pa.ToValueY(pa.ToDisplayX(arrangeIndex - (1.0 / (2.0 * (gapWidth + 1)))));
						float yLow = pa.ToValueX(pa.ToPixels(low));
						float x2 = pa.ToValueY(pa.ToDisplayX(arrangeIndex + (1.0 / (2.0 * (gapWidth + 1)))));
						float yHigh = pa.ToValueX(pa.ToPixels(high));

						BoxElement high_lowRenderer = new BoxElement(x1, yLow, x2, yHigh, dataIndex);
						// Bounds are the bar rectangle intersected with the plot bounds.
						high_lowRenderer.Bounds = ChartDrawingHelpers.IntersectRect(pa.PlotBounds, x1, yLow, x2, yHigh);
						// Hit testing, drawing and labels all skip bars whose horizontal span is
						// not visible.
						high_lowRenderer.IsVisible = pa.IsSpanVisible(x1, x2);
						renderInfo.Items[i] = high_lowRenderer;

						// Draw value label
						if (series.LabelVisible)
						{
							bool isAutoString;
							string labelString = ChartHelpers.GetPlotPointText(yPlotArea, series, dataIndex,
								out isAutoString);
							if (labelString.Length > 0)
							{
								Font labelFont = styleProvider.ResolveSeriesLabelFont(series, seriesIndex, dataIndex);
								bool fontChanged = false;
								// The scaled font copy is owned here and disposed after the label
								// element is built.
								if (TitleBounds != 1.0f)
								{
									labelFont = ChartDrawingHelpers.ScaleFont(labelFont, TitleBounds);
									fontChanged = true;
								}

								if (yPlotArea.Vertical)
								{
									// Use yPlotArea width handle high low and InPlotArea
									renderInfo.PaddedTexts[i] = new TopLabelElement(graphics, base.TitleBounds.Size, x1, yLow, x2, yHigh, labelString, labelFont, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
								}
								else
								{
									renderInfo.PaddedTexts[i] = new EndLabelElement(graphics, base.TitleBounds.Size, yLow, x1, yHigh, x2, labelString, labelFont, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
								}

								if (fontChanged)
								{
									labelFont.Dispose();
								}
							}
						} // End of Label
					}
				} // End of one dataPoint
			} // End of points

			return renderInfo;
		}

		/// <summary>
		/// Returns null outside the plot bounds. Otherwise it tests each visible bar against the
		/// series' bar shape and returns the first hit.
		/// </summary>
		private HitTest HitTestHighLowBar(Graphics graphics, PlotContext pa, YPlotArea yPlotArea, HighLowBarSeries series, int seriesIndex, float hitX, float hitY)
		{
			if (!ChartDrawingHelpers.IsPointInBounds(hitX, hitY, pa.PlotBounds.X, pa.PlotBounds.Y, pa.PlotBounds.Right, pa.PlotBounds.Bottom))
			{
				return null;
			}

			BoxLayoutData renderInfo = BuildHighLowBarPoints(graphics, pa, yPlotArea, series, seriesIndex);

			BarShape barShape = series.BarShape;
			
			int renderCount = renderInfo.Count;
			for (int i = 0; i < renderCount; i++)
			{
				BoxElement barRenderer = renderInfo.Items[i];
				if (barRenderer != null && barRenderer.IsVisible)
				{
					// The left edge is read from BoxElement.Order, which returns left; the base
					// OrderedItem.Order is cast back below as the point index.
					float x1 = barRenderer.Order;
					float y1 = barRenderer.Top;
					float x2 = barRenderer.Right;
					float y2 = barRenderer.Bottom;
					// Vertical plots test the stored corners directly; horizontal plots swap each
					// pair first.
					if (yPlotArea.Vertical)
					{
						if (ChartDrawingHelpers.HitTestBar(hitX, hitY, x1, y1, x2, y2, barShape))
						{
							return new SeriesHitTest(yPlotArea, null, series, ((OrderedItem)barRenderer).Order);
						}
					}
					else if (ChartDrawingHelpers.HitTestBarShape(hitX, hitY, y1, x1, y2, x2, barShape))
					{
						return new SeriesHitTest(yPlotArea, null, series, ((OrderedItem)barRenderer).Order);
					}
				}
			}

			// No visible bar contains the point.
			return null;
		}

		/// <summary>
		/// Paints each visible bar's fill and then its outline, with per-point styles, clipped to
		/// the plot bounds.
		/// </summary>
		private void DrawHighLowBars(Graphics graphics, PlotContext pa, YPlotArea yPlotArea, HighLowBarSeries series, int seriesIndex) // Add varyColors support.
		{
			BoxLayoutData renderInfo = BuildHighLowBarPoints(graphics, pa, yPlotArea, series, seriesIndex);

			BarShape barShape = series.BarShape;
			GraphicsState state = graphics.Save();
			graphics.IntersectClip(pa.PlotBounds);

			// True only when the plot area has more than one series and does not vary colours
			// across them; the fill resolver receives this flag.
			bool isMultiSeries = (yPlotArea.Series.Count > 1) && (!yPlotArea.VaryColorMultiSeries);
			int renderCount = renderInfo.Count;
			for (int i = 0; i < renderCount; i++)
			{
				BoxElement barRenderer = renderInfo.Items[i];
				if (barRenderer != null && barRenderer.IsVisible)
				{
					float x1 = barRenderer.Order;
					float y1 = barRenderer.Top;
					float x2 = barRenderer.Right;
					float y2 = barRenderer.Bottom;
                    // The base OrderedItem.Order carries the point index used for styles.
                    int pointIndex = ((OrderedItem)barRenderer).Order;

                    Line line = styleProvider.ResolveHighLowBarBorder(series, seriesIndex, pointIndex);
					Fill fill = styleProvider.ResolveHighLowBarFill(series, seriesIndex, pointIndex, isMultiSeries);
					if (yPlotArea.Vertical)
					{
						// Fill
						ChartDrawingHelpers.FillBarShape(graphics, x1, y1, x2, y2, 1.0f, 0.0f, barShape, fill);
						// Line
						ChartDrawingHelpers.DrawBarOutline(graphics, x1, y1, x2, y2, 1.0f, 0.0f, barShape, line);
					}
					else
					{
						// Fill
						ChartDrawingHelpers.FillBarShapeBody(graphics, y1, x1, y2, x2, 1.0f, 0.0f, barShape, fill);
						// Line
						ChartDrawingHelpers.DrawBarShapeOutline(graphics, y1, x1, y2, x2, 1.0f, 0.0f, barShape, line);
					}
                    // The fill's resources are released after each bar is painted.
                    fill.ReleaseResources(this.AntiAlias);
				}
			}

			graphics.Restore(state);
		}

		/// <summary>
		/// Draws the label of each bar that was built, is visible and has a label element, with
		/// text fetched again from the series.
		/// </summary>
		private void DrawHighLowBarLabels(Graphics graphics, PlotContext pa, YPlotArea yPlotArea, HighLowBarSeries series, int seriesIndex)
		{
			BoxLayoutData renderInfo = BuildHighLowBarPoints(graphics, pa, yPlotArea, series, seriesIndex);
			SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(false);
            labelRenderer.IsActive = this.AntiAlias;
			labelRenderer.FontScale = this.lineScale;

			int renderCount = renderInfo.Count;
			for (int i = 0; i < renderCount; i++)
			{
				PaddedTextElement labelInfo = renderInfo.PaddedTexts[i];
				BoxElement barRenderer = renderInfo.Items[i];

				if (labelInfo != null && barRenderer != null && barRenderer.IsVisible)
				{
					// A bar exists only for valid data indexes, so this mapping matches the one
					// used while building.
					int dataIndex = pa.Scale.UseDateValues ? pa.Scale.Indexes[i] : i;

					// Note:we must calculated by hiloRenderer endpoint
					// That's not calculate before drawing by SeriesRenderer
					string labelString = ChartHelpers.GetPlotPointText(yPlotArea, series, dataIndex,
						out bool isAutoString);

                    labelRenderer.DrawSeriesLabel(graphics, labelInfo, labelString, styleProvider, series, seriesIndex, dataIndex, isAutoString);
				}
			}
		}
		#endregion
	}
}
