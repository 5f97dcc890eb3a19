/*
 * Lays out, hit-tests and paints four kinds of series on a 2D plot: clustered bars, stacked bars,
 * single point series and stacked point series. Each kind has a layout step
 * (LayoutClusteredBarSeries, ComputeStackedBars, ComputePoints, ComputeStackedPoints) that turns
 * series values into marker rectangles, label elements, drop-line endpoints and, for stacked bars,
 * error bars. The hit-test, paint and label methods each run that layout again and only read its
 * output, so nothing is cached between calls. Positions are kept as category-axis extents
 * (Left/Right) and value-axis extents (Top/Bottom), and the two are swapped when plot.Vertical is
 * false.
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
		/// Rebuilds the cluster layout and returns a SeriesHitTest for the first visible marker
		/// whose rectangle contains (compX, compY), carrying the marker's Order as the point index.
		/// It returns null when nothing matches, and a point outside geom.PlotBounds never matches.
		/// </summary>
		private HitTest HitTestClusteredBars(Graphics g, PlotContext geom, YPlotArea plot, ClusteredBarSeries CBSSeries, int j, float compX, float compY)
		{
			PointLayoutCollection xDataSeriesPrototype = this.LayoutClusteredBarSeries(g, geom, plot, CBSSeries, j);
			// Series are walked from last to first, the reverse of the paint order, so where bars
			// overlap the one painted on top is the one reported.
			for (int i = CBSSeries.Series.Count - 1; i >= 0; i--)
			{
				BarSeries series = CBSSeries.Series[i];
				PointLayoutData prototype = xDataSeriesPrototype.Items[i];
				if (this.GetSeriesVisible(series))
				{
					for (int k = 0; k < prototype.Count; k++)
					{
						MarkerElement xDSDataPoint = prototype.Markers[k];
						if (xDSDataPoint != null && xDSDataPoint.IsVisible)
						{
							float val;
							float val2;
							float num;
							float num2;
							val = xDSDataPoint.Left;
							val2 = xDSDataPoint.Right;
							num = xDSDataPoint.Top;
							num2 = xDSDataPoint.Bottom;
							if (ChartDrawingHelpers.IsPointInBounds(compX, compY, geom.PlotBounds.X, geom.PlotBounds.Y, geom.PlotBounds.Right, geom.PlotBounds.Bottom))
							{
								// In a vertical plot Left/Right bound x and Top/Bottom bound y. In
								// a horizontal plot the value-axis extents become the horizontal
								// bounds, so the rectangle is passed as (Top, Left, Bottom,
								// Right).
								if (plot.Vertical)
								{
									if (ChartDrawingHelpers.IsPointInBounds(compX, compY, val, num, val2, num2))
									{
										return new SeriesHitTest(plot, CBSSeries, series, xDSDataPoint.Order);
									}
								}
								else if (ChartDrawingHelpers.IsPointInBounds(compX, compY, num, val, num2, val2))
								{
									return new SeriesHitTest(plot, CBSSeries, series, xDSDataPoint.Order);
								}
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Paints every visible bar of the cluster inside a clip limited to the plot bounds: fill
		/// first, then outline, so the border sits on top. Afterwards it records each visible
		/// series' error-bar elements in errorBarPrototypes. The graphics state is saved before
		/// clipping and restored at the end, so the clip does not leak to later drawing.
		/// </summary>
		private void PaintClusteredBars(Graphics g, PlotContext geom, YPlotArea plot, ClusteredBarSeries CBSSeries, int paint, Dictionary<Series, ErrorBarElement[]> errorBarPrototypes)
		{
			PointLayoutCollection xDataSeriesPrototype = this.LayoutClusteredBarSeries(g, geom, plot, CBSSeries, paint);
			GraphicsState gs = g.Save();
			g.IntersectClip(geom.PlotBounds);
			for (int i = 0; i < CBSSeries.Series.Count; i++)
			{
				BarSeries series = CBSSeries.Series[i];
				PointLayoutData prototype = xDataSeriesPrototype.Items[i];
				if (this.GetSeriesVisible(series))
				{
					int length = prototype.Count;
					// The flag is passed to ResolveBarFill and is true only when the cluster holds
					// more than one series and the plot does not vary colours across series.
					bool paint2 = false;
					if (CBSSeries != null)
					{
						paint2 = CBSSeries.Series.Count > 1 && !plot.VaryColorMultiSeries;
					}
					else
					{
						paint2 = plot.Series.Count > 1 && !plot.VaryColorMultiSeries;
					}
					for (int k = 0; k < length; k++)
					{
						MarkerElement xDSDataPoint = prototype.Markers[k];
						if (xDSDataPoint != null && xDSDataPoint.IsVisible)
						{
							float val;
							float val2;
							float num;
							float num2;
							float num3;
							float num4;
							val = xDSDataPoint.Left;
							val2 = xDSDataPoint.Right;
							num = xDSDataPoint.Top;
							num2 = xDSDataPoint.Bottom;
							num3 = xDSDataPoint.Width;
							num4 = xDSDataPoint.Height;
							int num5 = xDSDataPoint.Order;
							// Border and fill are resolved per point from the series, the series'
							// position in the cluster and the marker's data index, so individual
							// points can carry their own style.
							Line line = styleProvider.ResolveBarBorder(series, i, num5);
							Fill fill = styleProvider.ResolveBarFill(series, i, num5, paint2);
							BarShape barShape = series.BarShape;
							if (plot.Vertical)
							{
								ChartDrawingHelpers.FillBarShape(g, val, num, val2, num2, num3, num4, barShape, fill);
								ChartDrawingHelpers.DrawBarOutline(g, val, num, val2, num2, num3, num4, barShape, line);
							}
							else
							{
								// Horizontal plots use the body/outline variants with the axis
								// extents swapped, matching the swap used in hit testing.
								ChartDrawingHelpers.FillBarShapeBody(g, num, val, num2, val2, num3, num4, barShape, fill);
								ChartDrawingHelpers.DrawBarShapeOutline(g, num, val, num2, val2, num3, num4, barShape, line);
							}
							// Each resolved fill is released right after its bar is drawn, so
							// brush resources are not kept for the whole loop.
							fill.ReleaseResources(this.AntiAlias);
						}
					}
				}
			}
			// Runs only after all bars are drawn. A series already in the shared dictionary keeps
			// its first entry, so a series met again in a later call is not added twice; invisible
			// series are never added.
			for (int l = 0; l < CBSSeries.Series.Count; l++)
			{
				BarSeries series2 = CBSSeries.Series[l];
				if (!errorBarPrototypes.ContainsKey(series2) && this.GetSeriesVisible(series2))
				{
					PointLayoutData prototype2 = xDataSeriesPrototype.Items[l];
					errorBarPrototypes.Add(series2, prototype2.ErrorBars.ToArray());
				}
			}
			g.Restore(gs);
		}

		/// <summary>
		/// Draws the data labels of a clustered bar group from a fresh layout. A label is drawn
		/// only where the layout produced both a label element and a visible marker for the same
		/// slot.
		/// </summary>
		private void PaintClusteredLabels(Graphics g, PlotContext geom, YPlotArea plot, ClusteredBarSeries CBSSeries, int paint)
		{
			PointLayoutCollection xDataSeriesPrototype = this.LayoutClusteredBarSeries(g, geom, plot, CBSSeries, paint);
			for (int i = 0; i < CBSSeries.Series.Count; i++)
			{
				BarSeries series = CBSSeries.Series[i];
				PointLayoutData prototype = xDataSeriesPrototype.Items[i];
				if (!this.GetSeriesVisible(series))
				{
					continue;
				}
				// Each visible series gets its own renderer, scaled by lineScale and with IsActive
				// taken from the AntiAlias setting.
				SeriesLabelRenderer xDSLabelHandler = new SeriesLabelRenderer(Convert.ToBoolean(false));
				xDSLabelHandler.FontScale = this.lineScale;
				xDSLabelHandler.IsActive = this.AntiAlias;
				for (int j = 0; j < prototype.Count; j++)
				{
					PaddedTextElement prototype2 = prototype.Labels[j];
					MarkerElement prototype3 = prototype.Markers[j];
					if (prototype2 != null && prototype3 != null && prototype3.IsVisible)
					{
						// With date values a layout slot j maps to a data index through
						// geom.Scale.Indexes. Otherwise the slot is the data index. The text and
						// the label style are looked up by that data index.
						int num = (geom.Scale.UseDateValues ? geom.Scale.Indexes[j] : j);
						bool merge;
						string text = ChartHelpers.GetPlotPointText(plot, series, num, out merge);
						xDSLabelHandler.DrawSeriesLabel(g, prototype2, text, styleProvider, series, i, num, merge);
					}
				}
			}
		}

		/// <summary>
		/// Builds stacked bar layouts for every series in the group. A first pass sums each slot's
		/// positive and negative values separately over the visible series. A second pass stacks
		/// each value on a running positive or negative baseline, so positive bars grow up from
		/// zero and negative bars grow down from zero. Each point becomes a MarkerElement with
		/// pixel extents, optionally a label and error bars. Items gets an entry for every series,
		/// invisible ones included, so Items[i] always lines up with Series[i].
		/// </summary>
		private PointLayoutSet ComputeStackedBars(Graphics g, PlotContext geom, YPlotArea plot, StackedBarSeries StackedBarSeries, int p)
		{
			PointLayoutSet xDataSeriesGroupPrototype = new PointLayoutSet(StackedBarSeries.Series.Count);
			bool avx = geom.Scale.UseDateValues;
			// The slot count is the number of scale indexes in date mode. Otherwise it is reset to
			// each series' own Count inside the loops.
			int num = (avx ? geom.Scale.Indexes.Count : StackedBarSeries.Count);
			// array and array2 hold each slot's positive total and negative total; array3 and
			// array4 hold the running positive and negative baselines while bars are stacked.
			double[] array = new double[num];
			double[] array2 = new double[num];
			double[] array3 = new double[num];
			double[] array4 = new double[num];
			int count = StackedBarSeries.Series.Count;
			for (int i = 0; i < count; i++)
			{
				BarSeries barSeries = StackedBarSeries.Series[i];
				if (!this.GetSeriesVisible(barSeries))
				{
					continue;
				}
				if (!avx)
				{
					num = barSeries.Count;
				}
				for (int j = 0; j < num; j++)
				{
					int num2 = (geom.Scale.UseDateValues ? geom.Scale.Indexes[j] : j);
					// A scale index of -1 marks a slot with no data. Indexes past the end of the
					// series and non-finite values are skipped, so they add nothing to the totals.
					if (num2 != -1)
					{
						if (num2 >= barSeries.Count)
						{
							continue;
						}
						double num3 = barSeries.Values[num2];
						if (ChartHelpers.IsFiniteValue(num3))
						{
							if (num3 < 0.0)
							{
								array2[j] += num3;
							}
							else
							{
								array[j] += num3;
							}
						}
					}
				}
			}
			// num5 ends as the largest positive slot total and num4 as the most negative slot
			// total, each starting at zero. For positive totals [3, 7] and negative totals [-2,
			// 0], num5 is 7 and num4 is -2.
			double num4 = 0.0;
			double num5 = 0.0;
			double[] array5 = array;
			foreach (double val in array5)
			{
				num5 = Math.Max(num5, val);
			}
			double[] array6 = array2;
			foreach (double val2 in array6)
			{
				num4 = Math.Min(num4, val2);
			}
			// Stays true until the first visible series has been laid out. Only that series passes
			// its bar base through geom.MapValue; later series use the raw running total as their
			// base.
			bool yAxis = true;
			for (int l = 0; l < StackedBarSeries.Series.Count; l++)
			{
				BarSeries barSeries2 = StackedBarSeries.Series[l];
				if (!avx)
				{
					num = barSeries2.Count;
				}
				PointLayoutData prototype = new PointLayoutData(num);
				int num5s = ChartHelpers.GetSeriesStartIndex(geom.Scale, barSeries2);
				BarShape barShape = barSeries2.BarShape;
				// Partial pyramid and cone shapes in a non-percent stack are sized against the
				// overall extreme over all slots (num5 or num4) rather than against their own
				// slot's total.
				bool pyramidAndConeSeparated = !StackedBarSeries.Percent && (barShape == BarShape.PartialPyramid || barShape == BarShape.PartialCone);
				// The layout is stored before the visibility check, so an invisible series still
				// gets an empty entry.
				xDataSeriesGroupPrototype.Items[l] = prototype;
				if (!this.GetSeriesVisible(barSeries2))
				{
					continue;
				}
				List<double> list = (avx ? new List<double>() : null);
				if (avx)
				{
					ChartHelpers.GetCategoryValues(out list, barSeries2);
				}
				double num6 = 0.0;
				double num7 = 0.0;
				int num8 = 0;
				double[] array7 = new double[num];
				for (int m = 0; m < num; m++)
				{
					array7[m] = double.NaN;
					int num9 = (geom.Scale.UseDateValues ? geom.Scale.Indexes[m] : m);
					if (num9 == -1 || num9 >= barSeries2.Count)
					{
						continue;
					}
					double num10 = barSeries2.Values[num9];
					if (!ChartHelpers.IsFiniteValue(num10))
					{
						continue;
					}
					// The bar's category position is the slot index. In date mode it is the floor
					// of the series' category value when one exists, else the slot plus the series
					// start index.
					int num11 = m;
					if (avx)
					{
						if (list != null && list.Count > num9 && !double.IsNaN(list[num9]))
						{
							num11 = (int)Math.Floor(list[num9]);
						}
						else
						{
							num11 += num5s;
						}
					}
					// Bar edges lie at the category position ± 1/(2·(GapWidth+1)) in axis units,
					// then converted to pixels. With GapWidth 1 that is ±0.25, so the bar covers
					// half a category.
					float val = geom.ToValueY(geom.ToDisplayX(num11 - 1.0 / (2.0 * (StackedBarSeries.GapWidth + 1.0))));
					float val2 = geom.ToValueY(geom.ToDisplayX(num11 + 1.0 / (2.0 * (StackedBarSeries.GapWidth + 1.0))));
					float num12;
					float num13;
					float num14;
					float num15;
					double num16;
					double num17;
					double num18;
					// num19 is the divisor for percent stacks: the slot's positive total minus its
					// negative total, or the overall range for separated pyramids and cones.
					// Totals of 6 and -2 give 8.
					double num19 = (pyramidAndConeSeparated ? (num5 - num4) : (array[m] - array2[m]));
					// num17 is the bar's base, num16 its top and num18 the extreme it is measured
					// against. The running baseline of the matching sign is then moved past this
					// value. Positive values 2 then 3 in one slot give bars 0..2 and 2..5.
					if (num10 < 0.0)
					{
						num17 = array4[m];
						num16 = num10 + array4[m];
						num18 = (pyramidAndConeSeparated ? num4 : array2[m]);
						array4[m] += num10;
					}
					else
					{
						num17 = array3[m];
						num16 = num10 + array3[m];
						num18 = (pyramidAndConeSeparated ? num5 : array[m]);
						array3[m] += num10;
					}
					// In percent mode base, top and extreme are divided by num19. A zero divisor
					// leaves them unscaled.
					if (StackedBarSeries.Percent && num19 != 0.0)
					{
						num17 /= num19;
						num16 /= num19;
						num18 /= num19;
					}
					// These two fractions give how far the base and the top sit below the extreme.
					// With extreme 5 and a bar from 2 to 5 they are 0.6 and 0.
					num14 = (float)((num18 - num17) / num18);
					num15 = (float)((num18 - num16) / num18);
					double num20 = (yAxis ? geom.MapValue(num17) : num17);
					// Bars whose value segment falls outside the visible range get no marker.
					// Their array7 entry stays NaN and they do not count toward the error-bar
					// statistics.
					if (!geom.IsSegmentVisible(num11, num20, num11, num16))
					{
						continue;
					}
					num12 = geom.ToValueX(geom.ToPixels(num20));
					num13 = geom.ToValueX(geom.ToPixels(num16));
					// Running sum, sum of squares and count of the stacked top values. They are
					// handed to ErrorBarElement.Create along with each point's value.
					num6 += num16;
					num7 += num16 * num16;
					num8++;
					array7[m] = num16;
					MarkerElement xDSDataPoint = (prototype.Markers[m] = new MarkerElement(val, num12, val2, num13, num14, num15, num9));
					// Bounds is the bar rectangle cut to the plot area. IsVisible depends only on
					// whether the category span is visible.
					xDSDataPoint.Bounds = ChartDrawingHelpers.IntersectRect(geom.PlotBounds, val, num12, val2, num13);
					xDSDataPoint.IsVisible = geom.IsSpanVisible(val, val2);
					if (!barSeries2.LabelVisible)
					{
						continue;
					}
					bool merge;
					string text = ChartHelpers.GetPlotPointText(plot, barSeries2, num9, out merge);
					if (text.Length <= 0)
					{
						continue;
					}
					// When this.TitleBounds is not 1f the label font is a scaled copy. Only that
					// copy is disposed once the label element has been built; the font from
					// styleProvider is left alone.
					Font font = styleProvider.ResolveSeriesLabelFont(barSeries2, l, num9);
					bool flag = false;
					if (this.TitleBounds != 1f)
					{
						font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
						flag = true;
					}
					// The label is anchored at the bar's centre. The coordinate pair is swapped
					// for horizontal plots.
					if (plot.Vertical)
					{
						prototype.Labels[m] = new FixedTextElement(g, base.TitleBounds.Size, (val + val2) / 2f, (num12 + num13) / 2f, text, font, barSeries2.LabelTextDirection, barSeries2.LabelRotationAngle, num9).GetOwner();
					}
					else
					{
						prototype.Labels[m] = new FixedTextElement(g, base.TitleBounds.Size, (num12 + num13) / 2f, (val + val2) / 2f, text, font, barSeries2.LabelTextDirection, barSeries2.LabelRotationAngle, num9).GetOwner();
					}
					if (flag)
					{
						font.Dispose();
					}
				}
				yAxis = false;
				ErrorBars errorBars = ((barSeries2.ActiveErrorBars != null) ? barSeries2.ActiveErrorBars[-1] : null);
				// No error bars are built without an ErrorBars object. Types other than fixed
				// value and percentage are also skipped unless at least two bars of the series
				// were laid out.
				if (errorBars == null || (num8 < 2 && errorBars.ValueType != ErrorBarValueType.FixedValue && errorBars.ValueType != ErrorBarValueType.Percentage))
				{
					continue;
				}
				for (int n = 0; n < prototype.Markers.Length; n++)
				{
					double scale = 1.0;
					MarkerElement xDSDataPoint2 = prototype.Markers[n];
					if (xDSDataPoint2 == null)
					{
						continue;
					}
					double num21 = array7[n];
					// In percent mode error values are scaled by 1/|slot range|, which matches how
					// the bar values were divided. A zero range falls back to
					// geom.ValueScale.Maximum.
					if (StackedBarSeries.Percent)
					{
						double num22 = array[n] - array2[n];
						if (num22 != 0.0)
						{
							scale = Math.Abs(1.0 / num22);
						}
						else
						{
							scale = geom.ValueScale.Maximum;
						}
					}
					// Each error bar is placed at the centre of its bar along the category axis
					// and runs in the Y direction.
					prototype.ErrorBars.Add(ErrorBarElement.Create(geom, barSeries2, errorBars, num21, num6, num7, num8, (xDSDataPoint2.Left + xDSDataPoint2.Right) / 2f, ErrorBarDirection.Y, scale));
				}
			}
			return xDataSeriesGroupPrototype;
		}

		/// <summary>
		/// Rejects points outside the plot bounds before doing any layout. It then checks visible
		/// stacked bars from the last series to the first and returns the first one containing the
		/// point, or null.
		/// </summary>
		private HitTest HitTestStackedBars(Graphics g, PlotContext geom, YPlotArea plot, StackedBarSeries StackedBarSeries, int p, float compX, float compY)
		{
			if (!ChartDrawingHelpers.IsPointInBounds(compX, compY, geom.PlotBounds.X, geom.PlotBounds.Y, geom.PlotBounds.Right, geom.PlotBounds.Bottom))
			{
				return null;
			}
			PointLayoutSet xDataSeriesGroupPrototype = ComputeStackedBars(g, geom, plot, StackedBarSeries, p);
			for (int num = StackedBarSeries.Series.Count - 1; num >= 0; num--)
			{
				BarSeries series = StackedBarSeries.Series[num];
				PointLayoutData prototype = xDataSeriesGroupPrototype.Items[num];
				int p2 = prototype.Count;
				if (!this.GetSeriesVisible(series))
				{
					continue;
				}
				for (int i = 0; i < p2; i++)
				{
					MarkerElement xDSDataPoint = prototype.Markers[i];
					if (xDSDataPoint != null && xDSDataPoint.IsVisible)
					{
						float val;
						float val2;
						float num2;
						float num3;
						val = xDSDataPoint.Left;
						val2 = xDSDataPoint.Right;
						num2 = xDSDataPoint.Top;
						num3 = xDSDataPoint.Bottom;
						if (plot.Vertical)
						{
							if (ChartDrawingHelpers.IsPointInBounds(compX, compY, val, num2, val2, num3))
							{
								return new SeriesHitTest(plot, StackedBarSeries, series, xDSDataPoint.Order);
							}
						}
						else
						{
							if (ChartDrawingHelpers.IsPointInBounds(compX, compY, num2, val, num3, val2))
							{
								return new SeriesHitTest(plot, StackedBarSeries, series, xDSDataPoint.Order);
							}
							continue;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Paints the stacked bars clipped to the plot area, fill before outline. It then adds each
		/// visible series' error-bar elements to the shared dictionary unless that series is
		/// already present, and restores the saved graphics state.
		/// </summary>
		private void PaintStackedBars(Graphics g, PlotContext geom, YPlotArea plot, StackedBarSeries StackedBarSeries, int paint, Dictionary<Series, ErrorBarElement[]> errorBarPrototypes)
		{
			PointLayoutSet xDataSeriesGroupPrototype = ComputeStackedBars(g, geom, plot, StackedBarSeries, paint);
			GraphicsState gs = g.Save();
			g.IntersectClip(geom.PlotBounds);
			for (int i = 0; i < StackedBarSeries.Series.Count; i++)
			{
				BarSeries series = StackedBarSeries.Series[i];
				PointLayoutData prototype = xDataSeriesGroupPrototype.Items[i];
				if (this.GetSeriesVisible(series))
				{
					int length = prototype.Count;
					bool paint2 = false;
					if (StackedBarSeries != null)
					{
						paint2 = StackedBarSeries.Series.Count > 1 && !plot.VaryColorMultiSeries;
					}
					else
					{
						paint2 = plot.Series.Count > 1 && !plot.VaryColorMultiSeries;
					}
					for (int j = 0; j < length; j++)
					{
						MarkerElement xDSDataPoint = prototype.Markers[j];
						if (xDSDataPoint != null && xDSDataPoint.IsVisible)
						{
							float val;
							float val2;
							float num;
							float num2;
							float num3;
							float num4;
							val = xDSDataPoint.Left;
							val2 = xDSDataPoint.Right;
							num = xDSDataPoint.Top;
							num2 = xDSDataPoint.Bottom;
							num3 = xDSDataPoint.Width;
							num4 = xDSDataPoint.Height;
							int num5 = xDSDataPoint.Order;
							Line line = styleProvider.ResolveBarBorder(series, i, num5);
							Fill fill = styleProvider.ResolveBarFill(series, i, num5, paint2);
							BarShape barShape = series.BarShape;
							if (plot.Vertical)
							{
								ChartDrawingHelpers.FillBarShape(g, val, num, val2, num2, num3, num4, barShape, fill);
								ChartDrawingHelpers.DrawBarOutline(g, val, num, val2, num2, num3, num4, barShape, line);
								fill.ReleaseResources(this.fastRender);
							}
							else
							{
								ChartDrawingHelpers.FillBarShapeBody(g, num, val, num2, val2, num3, num4, barShape, fill);
								ChartDrawingHelpers.DrawBarShapeOutline(g, num, val, num2, val2, num3, num4, barShape, line);
							}
							fill.ReleaseResources(this.AntiAlias);
						}
					}
				}
			}
			for (int k = 0; k < StackedBarSeries.Series.Count; k++)
			{
				BarSeries series2 = StackedBarSeries.Series[k];
				if (!errorBarPrototypes.ContainsKey(series2) && this.GetSeriesVisible(series2))
				{
					PointLayoutData prototype2 = xDataSeriesGroupPrototype.Items[k];
					errorBarPrototypes.Add(series2, prototype2.ErrorBars.ToArray());
				}
			}
			g.Restore(gs);
		}

		/// <summary>
		/// Draws the stacked bar labels from a fresh layout. A label is drawn only where the slot
		/// has both a label element and a visible marker, and its text is looked up by the slot's
		/// data index.
		/// </summary>
		private void PaintStackedLabels(Graphics g, PlotContext geom, YPlotArea plot, StackedBarSeries StackedBarSeries, int paint)
		{
			PointLayoutSet xDataSeriesGroupPrototype = ComputeStackedBars(g, geom, plot, StackedBarSeries, paint);
			for (int i = 0; i < StackedBarSeries.Series.Count; i++)
			{
				BarSeries series = StackedBarSeries.Series[i];
				PointLayoutData prototype = xDataSeriesGroupPrototype.Items[i];
				if (!this.GetSeriesVisible(series))
				{
					continue;
				}
				SeriesLabelRenderer xDSLabelHandler = new SeriesLabelRenderer(Convert.ToBoolean(false));
				xDSLabelHandler.IsActive = this.AntiAlias;
				xDSLabelHandler.FontScale = this.lineScale;
				for (int j = 0; j < prototype.Count; j++)
				{
					PaddedTextElement prototype2 = prototype.Labels[j];
					MarkerElement prototype3 = prototype.Markers[j];
					if (prototype2 != null && prototype3 != null && prototype3.IsVisible)
					{
						int num = (geom.Scale.UseDateValues ? geom.Scale.Indexes[j] : j);
						bool merge;
						string text = ChartHelpers.GetPlotPointText(plot, series, num, out merge);
						xDSLabelHandler.DrawSeriesLabel(g, prototype2, text, styleProvider, series, i, num, merge);
					}
				}
			}
		}

		/// <summary>
		/// Lays out one point series. Each visible, finite point gets a square marker rectangle
		/// centred on its category position and value, with side equal to the resolved marker size;
		/// a size of 8 gives ±4 pixels. Labels holds these rectangles together with the data index,
		/// and PaddedTexts holds the label elements. Values holds drop-line endpoints running from
		/// the point down to the value scale minimum.
		/// </summary>
		private LabelLayoutData ComputePoints(Graphics g, PlotContext geom, YPlotArea plot, PointSeries scatterSeries, int p)
		{
			bool avx = geom.Scale.UseDateValues;
			int num = (avx ? geom.Scale.Indexes.Count : scatterSeries.Count);
			// True when the plot has more than one series and does not vary colours across series.
			// It affects which marker, and so which marker size, is resolved.
			bool paint = plot.Series.Count > 1 && !plot.VaryColorMultiSeries;
			List<double> list = (avx ? new List<double>() : null);
			if (avx)
			{
				ChartHelpers.GetCategoryValues(out list, scatterSeries);
			}
			LabelLayoutData xDataSeriesPrototype = new LabelLayoutData(num);
			double minimum = geom.ValueScale.Minimum;
			int num2 = ChartHelpers.GetSeriesStartIndex(geom.Scale, scatterSeries);
			for (int i = 0; i < num; i++)
			{
				int num3 = (geom.Scale.UseDateValues ? geom.Scale.Indexes[i] : i);
				// Skipped slots keep null entries in every array of the layout, and the later
				// loops rely on those null checks.
				if (num3 == -1 || num3 >= scatterSeries.Count)
				{
					continue;
				}
				double num4 = scatterSeries.Values[num3];
				if (!ChartHelpers.IsFiniteValue(num4))
				{
					continue;
				}
				int num5 = i;
				if (avx)
				{
					if (list != null && list.Count > num3 && !double.IsNaN(list[num3]))
					{
						num5 = (int)Math.Floor(list[num3]);
					}
					else
					{
						num5 += num2;
					}
				}
				if (geom.IsPointVisible(num5, num4))
				{
					float num6 = ChartHelpers.GetMarkerSize(styleProvider.ResolvePointMarker(scatterSeries, p, num3, paint));
					float val = geom.ToValueY(geom.ToDisplayX(num5) - num6 / 2f);
					float val2 = geom.ToValueX(geom.ToPixels(num4) - num6 / 2f);
					float val3 = geom.ToValueY(geom.ToDisplayX(num5) + num6 / 2f);
					float val4 = geom.ToValueX(geom.ToPixels(num4) + num6 / 2f);
					// The last constructor argument is the data index. Hit testing and painting
					// read it back as TextDirectionValue.
					xDataSeriesPrototype.Labels[i] = new IndexedElement(val, val2, val3, val4, num3);
					if (scatterSeries.LabelVisible)
					{
						bool merge;
						string text = ChartHelpers.GetPlotPointText(plot, scatterSeries, num3, out merge);
						if (text.Length > 0)
						{
							Font font = styleProvider.ResolveSeriesLabelFont(scatterSeries, p, i);
							bool flag = false;
							if (this.TitleBounds != 1f)
							{
								font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
								flag = true;
							}
							if (plot.Vertical)
							{
								xDataSeriesPrototype.PaddedTexts[i] = new BarLabelElement(g, base.TitleBounds.Size, val, val2, val3, val4, text, font, scatterSeries.LabelTextDirection, scatterSeries.LabelRotationAngle, i).GetOwner();
							}
							else
							{
								xDataSeriesPrototype.PaddedTexts[i] = new BarLabelElement(g, base.TitleBounds.Size, val2, val, val4, val3, text, font, scatterSeries.LabelTextDirection, scatterSeries.LabelRotationAngle, i).GetOwner();
							}
							if (flag)
							{
								font.Dispose();
							}
						}
					}
				}
				// The drop line depends only on the segment from the minimum to the value being
				// visible. A point whose marker was not laid out can still get one.
				if (scatterSeries.DropLinesVisible && geom.IsSegmentVisible(num5, minimum, num5, num4))
				{
					float val5 = geom.ToValueY(geom.ToDisplayX(num5));
					float val6 = geom.ToValueX(geom.ToPixels(num4));
					float val7 = geom.ToValueX(geom.ToPixels(minimum));
					// Holds the category pixel, the value pixel and the minimum's pixel, in that
					// order.
					xDataSeriesPrototype.Values[i] = new ValueTriple(val5, val6, val7);
				}
			}
			return xDataSeriesPrototype;
		}

		/// <summary>
		/// Rejects points outside the plot bounds, then tests the marker rectangles from the last
		/// slot to the first so a later-drawn marker wins an overlap. The SeriesHitTest has no
		/// group and carries the point's data index.
		/// </summary>
		private HitTest HitTestPoints(Graphics g, PlotContext geom, YPlotArea plot, PointSeries scatterSeries, int p, float compX, float compY)
		{
			if (!ChartDrawingHelpers.IsPointInBounds(compX, compY, geom.PlotBounds.X, geom.PlotBounds.Y, geom.PlotBounds.Right, geom.PlotBounds.Bottom))
			{
				return null;
			}
			LabelLayoutData xDataSeriesPrototype = ComputePoints(g, geom, plot, scatterSeries, p);
			int p2 = xDataSeriesPrototype.Count;
			for (int i = p2 - 1; i >= 0; i--)
			{
				IndexedElement xDSDataPoint = xDataSeriesPrototype.Labels[i];
				if (xDSDataPoint == null)
				{
					continue;
				}
				float val = xDSDataPoint.LeftMargin;
				float val2 = xDSDataPoint.TopMargin;
				float num = xDSDataPoint.RightMargin;
				float num2 = xDSDataPoint.BottomMargin;
				if (plot.Vertical)
				{
					if (ChartDrawingHelpers.IsPointInRegion(compX, compY, val, val2, num, num2))
					{
						return new SeriesHitTest(plot, null, scatterSeries, xDSDataPoint.TextDirectionValue);
					}
				}
				else if (ChartDrawingHelpers.IsPointInRegion(compX, compY, val2, val, num2, num))
				{
					return new SeriesHitTest(plot, null, scatterSeries, xDSDataPoint.TextDirectionValue);
				}
			}
			return null;
		}

		/// <summary>
		/// Draws every laid-out marker, fill then border, without a clip. If drop lines are on, it
		/// then draws them over the markers inside a plot-bounds clip that is restored afterwards.
		/// </summary>
		private void PaintPoints(Graphics g, PlotContext geom, YPlotArea plot, PointSeries scatterSeries, int p)
		{
			LabelLayoutData xDataSeriesPrototype = ComputePoints(g, geom, plot, scatterSeries, p);
			int num = xDataSeriesPrototype.Count;
			bool paint = plot.Series.Count > 1 && !plot.VaryColorMultiSeries;
			for (int i = 0; i < num; i++)
			{
				IndexedElement xDSDataPoint = xDataSeriesPrototype.Labels[i];
				if (xDSDataPoint == null)
				{
					continue;
				}
				int num2 = xDSDataPoint.TextDirectionValue;
				// Styles are resolved by the data index stored in the layout, not by the slot.
				Line line = styleProvider.ResolvePointBorder(scatterSeries, p, num2, paint);
				Fill fill = styleProvider.ResolvePointFill(scatterSeries, p, num2, paint);
				Marker marker = styleProvider.ResolvePointMarker(scatterSeries, p, num2, paint);
				float val = xDSDataPoint.LeftMargin;
				float val2 = xDSDataPoint.TopMargin;
				float num3 = xDSDataPoint.RightMargin;
				float num4 = xDSDataPoint.BottomMargin;
				if (plot.Vertical)
				{
					ChartDrawingHelpers.FillMarker(g, val, val2, num3, num4, marker, fill);
					ChartDrawingHelpers.DrawMarker(g, val, val2, num3, num4, marker, line);
				}
				else
				{
					ChartDrawingHelpers.FillMarker(g, val2, val, num4, num3, marker, fill);
					ChartDrawingHelpers.DrawMarker(g, val2, val, num4, num3, marker, line);
				}
				fill.ReleaseResources(this.AntiAlias);
			}
			if (!scatterSeries.DropLinesVisible)
			{
				return;
			}
			Line line2 = styleProvider.ResolvePointDropLine(scatterSeries);
			GraphicsState gs = g.Save();
			g.IntersectClip(geom.PlotBounds);
			for (int j = 0; j < num; j++)
			{
				ValueTriple xDSDPDropLine = xDataSeriesPrototype.Values[j];
				if (xDSDPDropLine != null)
				{
					float val3 = xDSDPDropLine.First;
					float val4 = xDSDPDropLine.Second;
					float val5 = xDSDPDropLine.Third;
					if (plot.Vertical)
					{
						// A vertical plot gets a vertical line at the point's x, from the
						// minimum's pixel to the value's pixel. A horizontal plot swaps the axes
						// and gets a horizontal line.
						ChartDrawingHelpers.DrawClippedLine(g, val3, val5, val3, val4, line2);
					}
					else
					{
						ChartDrawingHelpers.DrawClippedLine(g, val5, val3, val4, val3, line2);
					}
				}
			}
			g.Restore(gs);
		}

		/// <summary>
		/// Draws a label for each slot that has a label element, with text and style looked up by
		/// the slot's data index.
		/// </summary>
		private void PaintPointLabels(Graphics g, PlotContext geom, YPlotArea plot, PointSeries scatterSeries, int p)
		{
			LabelLayoutData xDataSeriesPrototype = ComputePoints(g, geom, plot, scatterSeries, p);
			SeriesLabelRenderer xDSLabelHandler = new SeriesLabelRenderer(Convert.ToBoolean(false));
			xDSLabelHandler.IsActive = this.AntiAlias;
			xDSLabelHandler.FontScale = this.lineScale;
			for (int i = 0; i < xDataSeriesPrototype.Count; i++)
			{
				PaddedTextElement prototype = xDataSeriesPrototype.PaddedTexts[i];
				if (prototype != null)
				{
					int num = (geom.Scale.UseDateValues ? geom.Scale.Indexes[i] : i);
					bool merge;
					string text = ChartHelpers.GetPlotPointText(plot, scatterSeries, num, out merge);
					xDSLabelHandler.DrawSeriesLabel(g, prototype, text, styleProvider, scatterSeries, p, num, merge);
				}
			}
		}

		/// <summary>
		/// Lays out stacked point series. A first pass sums each slot's absolute values over the
		/// visible series. A second pass plots each point at its value plus the signed sum of the
		/// earlier visible series; in percent mode both are divided by the absolute total. For A =
		/// 2 then B = -1 in one slot the total is 3: A sits at 2 (0.667) and B at 1 (0.333). Drop
		/// lines run from the previous cumulative level to the point.
		/// </summary>
		private LabelLayoutCollection ComputeStackedPoints(Graphics g, PlotContext geom, YPlotArea plot, StackedPointSeries StackedPointSeries, int p)
		{
			LabelLayoutCollection xDataSeriesGroupPrototype = new LabelLayoutCollection(StackedPointSeries.Series.Count);
			bool percent = StackedPointSeries.Percent;
			bool avx = geom.Scale.UseDateValues;
			int num = (avx ? geom.Scale.Indexes.Count : StackedPointSeries.Count);
			double[] array = new double[num];
			double[] array2 = new double[num];
			int count = StackedPointSeries.Series.Count;
			for (int i = 0; i < count; i++)
			{
				PointSeries pointSeries = StackedPointSeries.Series[i];
				if (!avx)
				{
					num = pointSeries.Count;
				}
				if (!this.GetSeriesVisible(pointSeries))
				{
					continue;
				}
				for (int j = 0; j < num; j++)
				{
					int num2 = (geom.Scale.UseDateValues ? geom.Scale.Indexes[j] : j);
					if (num2 != -1)
					{
						if (num2 >= pointSeries.Count)
						{
							continue;
						}
						double num3 = pointSeries.Values[num2];
						if (ChartHelpers.IsFiniteValue(num3))
						{
							array[j] += Math.Abs(num3);
						}
					}
				}
			}
			// Resets the slot count, because the first pass may have left it at the last series'
			// Count.
			num = (avx ? geom.Scale.Indexes.Count : StackedPointSeries.Count);
			for (int k = 0; k < count; k++)
			{
				PointSeries pointSeries2 = StackedPointSeries.Series[k];
				if (!avx)
				{
					num = pointSeries2.Count;
				}
				bool paint = false;
				if (StackedPointSeries != null)
				{
					paint = StackedPointSeries.Series.Count > 1 && !plot.VaryColorMultiSeries;
				}
				else
				{
					paint = plot.Series.Count > 1 && !plot.VaryColorMultiSeries;
				}
				LabelLayoutData prototype = new LabelLayoutData(num);
				int num3s = ChartHelpers.GetSeriesStartIndex(geom.Scale, pointSeries2);
				List<double> list = (avx ? new List<double>() : null);
				if (avx)
				{
					ChartHelpers.GetCategoryValues(out list, pointSeries2);
				}
				// Stored before the visibility check so Items[k] stays aligned with Series[k].
				// Invisible series add nothing to the running sums.
				xDataSeriesGroupPrototype.Items[k] = prototype;
				if (!this.GetSeriesVisible(pointSeries2))
				{
					continue;
				}
				for (int l = 0; l < num; l++)
				{
					int num4 = (geom.Scale.UseDateValues ? geom.Scale.Indexes[l] : l);
					if (num4 == -1 || num4 >= pointSeries2.Count)
					{
						continue;
					}
					double num5 = pointSeries2.Values[num4];
					if (!ChartHelpers.IsFiniteValue(num5))
					{
						continue;
					}
					// Without percent, or when the absolute total is zero, the plotted value is
					// the raw cumulative value.
					double num6 = (percent && array[l] != 0.0) ? (num5 + array2[l]) / array[l] : (num5 + array2[l]);
					double num7 = ((percent && array[l] != 0.0) ? (array2[l] / array[l]) : array2[l]);
					int num8 = l;
					if (avx)
					{
						if (list != null && list.Count > num4 && !double.IsNaN(list[num4]))
						{
							num8 = (int)Math.Floor(list[num4]);
						}
						else
						{
							num8 += num3s;
						}
					}
					if (geom.IsPointVisible(num8, num6))
					{
						float num9 = ChartHelpers.GetMarkerSize(styleProvider.ResolvePointMarker(pointSeries2, k, num4, paint));
						float val = geom.ToValueY(geom.ToDisplayX(num8) - num9 / 2f);
						float val2 = geom.ToValueX(geom.ToPixels(num6) - num9 / 2f);
						float val3 = geom.ToValueY(geom.ToDisplayX(num8) + num9 / 2f);
						float val4 = geom.ToValueX(geom.ToPixels(num6) + num9 / 2f);
						prototype.Labels[l] = new IndexedElement(val, val2, val3, val4, num4);
						if (pointSeries2.LabelVisible)
						{
							bool merge;
							string text = ChartHelpers.GetPlotPointText(plot, pointSeries2, num4, out merge);
							if (text.Length > 0)
							{
								Font font = styleProvider.ResolveSeriesLabelFont(pointSeries2, k, num4);
								bool flag = false;
								if (this.TitleBounds != 1f)
								{
									font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
									flag = true;
								}
								if (plot.Vertical)
								{
									prototype.PaddedTexts[l] = new BarLabelElement(g, base.TitleBounds.Size, val, val2, val3, val4, text, font, pointSeries2.LabelTextDirection, pointSeries2.LabelRotationAngle, l).GetOwner();
								}
								else
								{
									prototype.PaddedTexts[l] = new BarLabelElement(g, base.TitleBounds.Size, val2, val, val4, val3, text, font, pointSeries2.LabelTextDirection, pointSeries2.LabelRotationAngle, l).GetOwner();
								}
								if (flag)
								{
									font.Dispose();
								}
							}
						}
					}
					// The drop line's lower end is the cumulative level before this point, passed
					// through geom.MapValue both for the visibility test and for the pixel.
					if (pointSeries2.DropLinesVisible && geom.IsSegmentVisible(num8, geom.MapValue(num7), num8, num6))
					{
						float val5 = geom.ToValueY(geom.ToDisplayX(num8));
						float val6 = geom.ToValueX(geom.ToPixels(num6));
						float val7 = geom.ToValueX(geom.ToPixels(geom.MapValue(num7)));
						prototype.Values[l] = new ValueTriple(val5, val6, val7);
					}
					// Runs for every finite point whether or not its marker was visible, so later
					// series keep stacking on the correct level.
					array2[l] += num5;
				}
			}
			return xDataSeriesGroupPrototype;
		}

		/// <summary>
		/// Rejects points outside the plot bounds. It then checks visible series from last to first
		/// and returns the first marker rectangle that contains the point, tagged with the group,
		/// the series and the data index.
		/// </summary>
		private HitTest HitTestStackedPoints(Graphics g, PlotContext geom, YPlotArea plot, StackedPointSeries StackedPointSeries, int p, float compX, float compY)
		{
			if (!ChartDrawingHelpers.IsPointInBounds(compX, compY, geom.PlotBounds.X, geom.PlotBounds.Y, geom.PlotBounds.Right, geom.PlotBounds.Bottom))
			{
				return null;
			}
			LabelLayoutCollection xDataSeriesGroupPrototype = ComputeStackedPoints(g, geom, plot, StackedPointSeries, p);
			for (int num = StackedPointSeries.Series.Count - 1; num >= 0; num--)
			{
				PointSeries series = StackedPointSeries.Series[num];
				LabelLayoutData prototype = xDataSeriesGroupPrototype.Items[num];
				int p2 = prototype.Count;
				if (!this.GetSeriesVisible(series))
				{
					continue;
				}
				for (int i = 0; i < p2; i++)
				{
					IndexedElement xDSDataPoint = prototype.Labels[i];
					if (xDSDataPoint == null)
					{
						continue;
					}
					float val = xDSDataPoint.LeftMargin;
					float val2 = xDSDataPoint.TopMargin;
					float num2 = xDSDataPoint.RightMargin;
					float num3 = xDSDataPoint.BottomMargin;
					if (plot.Vertical)
					{
						if (ChartDrawingHelpers.IsPointInRegion(compX, compY, val, val2, num2, num3))
						{
							return new SeriesHitTest(plot, StackedPointSeries, series, xDSDataPoint.TextDirectionValue);
						}
					}
					else if (ChartDrawingHelpers.IsPointInRegion(compX, compY, val2, val, num3, num2))
					{
						return new SeriesHitTest(plot, StackedPointSeries, series, xDSDataPoint.TextDirectionValue);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Paints each visible stacked point series, markers first and then its drop lines. Each
		/// series' drop lines get their own save, clip and restore around the plot bounds.
		/// </summary>
		private void PaintStackedPoints(Graphics g, PlotContext geom, YPlotArea plot, StackedPointSeries StackedPointSeries, int p)
		{
			LabelLayoutCollection xDataSeriesGroupPrototype = ComputeStackedPoints(g, geom, plot, StackedPointSeries, p);
			for (int i = 0; i < StackedPointSeries.Series.Count; i++)
			{
				PointSeries series = StackedPointSeries.Series[i];
				LabelLayoutData prototype = xDataSeriesGroupPrototype.Items[i];
				if (!this.GetSeriesVisible(series))
				{
					continue;
				}
				int num = prototype.Count;
				// True when the group holds more than one series and colours are not varied. It is
				// passed to every style lookup for this series.
				bool paint = false;
				if (StackedPointSeries != null)
				{
					paint = StackedPointSeries.Series.Count > 1 && !plot.VaryColorMultiSeries;
				}
				else
				{
					paint = plot.Series.Count > 1 && !plot.VaryColorMultiSeries;
				}
				for (int j = 0; j < num; j++)
				{
					IndexedElement xDSDataPoint = prototype.Labels[j];
					if (xDSDataPoint == null)
					{
						continue;
					}
					float val = xDSDataPoint.LeftMargin;
					float val2 = xDSDataPoint.TopMargin;
					float num2 = xDSDataPoint.RightMargin;
					float num3 = xDSDataPoint.BottomMargin;
					int p2 = xDSDataPoint.TextDirectionValue;
					Line line = styleProvider.ResolvePointBorder(series, i, p2, paint);
					Fill fill = styleProvider.ResolvePointFill(series, i, p2, paint);
					Marker marker = styleProvider.ResolvePointMarker(series, i, p2, paint);
					if (plot.Vertical)
					{
						ChartDrawingHelpers.FillMarker(g, val, val2, num2, num3, marker, fill);
						ChartDrawingHelpers.DrawMarker(g, val, val2, num2, num3, marker, line);
					}
					else
					{
						ChartDrawingHelpers.FillMarker(g, val2, val, num3, num2, marker, fill);
						ChartDrawingHelpers.DrawMarker(g, val2, val, num3, num2, marker, line);
					}
					fill.ReleaseResources(this.AntiAlias);
				}
				if (!series.DropLinesVisible)
				{
					continue;
				}
				Line line2 = styleProvider.ResolvePointDropLine(series);
				GraphicsState gs = g.Save();
				g.IntersectClip(geom.PlotBounds);
				for (int k = 0; k < num; k++)
				{
					ValueTriple xDSDPDropLine = prototype.Values[k];
					if (xDSDPDropLine != null)
					{
						float val3 = xDSDPDropLine.First;
						float val4 = xDSDPDropLine.Second;
						float val5 = xDSDPDropLine.Third;
						if (plot.Vertical)
						{
							ChartDrawingHelpers.DrawClippedLine(g, val3, val5, val3, val4, line2);
						}
						else
						{
							ChartDrawingHelpers.DrawClippedLine(g, val5, val3, val4, val3, line2);
						}
					}
				}
				g.Restore(gs);
			}
		}

		/// <summary>
		/// Draws the labels of every visible stacked point series, using a new label renderer for
		/// each series and the slot's data index for text and style.
		/// </summary>
		private void PaintStackedPointLabels(Graphics g, PlotContext geom, YPlotArea plot, StackedPointSeries StackedPointSeries, int p)
		{
			LabelLayoutCollection xDataSeriesGroupPrototype = ComputeStackedPoints(g, geom, plot, StackedPointSeries, p);
			for (int i = 0; i < StackedPointSeries.Series.Count; i++)
			{
				PointSeries series = StackedPointSeries.Series[i];
				LabelLayoutData prototype = xDataSeriesGroupPrototype.Items[i];
				if (!this.GetSeriesVisible(series))
				{
					continue;
				}
				SeriesLabelRenderer xDSLabelHandler = new SeriesLabelRenderer(Convert.ToBoolean(false));
				xDSLabelHandler.IsActive = this.AntiAlias;
				xDSLabelHandler.FontScale = this.lineScale;
				for (int j = 0; j < prototype.Count; j++)
				{
					PaddedTextElement prototype2 = prototype.PaddedTexts[j];
					if (prototype2 != null)
					{
						int num = (geom.Scale.UseDateValues ? geom.Scale.Indexes[j] : j);
						bool merge;
						string text = ChartHelpers.GetPlotPointText(plot, series, num, out merge);
						xDSLabelHandler.DrawSeriesLabel(g, prototype2, text, styleProvider, series, i, num, merge);
					}
				}
			}
		}
	}
}
