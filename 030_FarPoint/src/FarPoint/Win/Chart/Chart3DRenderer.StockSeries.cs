/*
 * Builds and draws 3D geometry for stock-style series: high-low-close lines, open-high-low-close
 * bars, candlesticks, high-low bars and high-low areas. Each kind has a Create method that turns
 * series values into per-slot display-space primitives plus label bounds. The Draw or Render
 * methods rebuild that geometry on every call and then either draw the shapes or draw the labels.
 * Draw methods run between SetDefaultBounds and ResetViewport. In pick mode they paint each point
 * in a unique colour and record an id for it in pickIdMap, sharing pickCounter and pickIdBits with
 * the rest of the renderer.
 */
namespace FarPoint.Win.Chart
{
	using System;
	using System.Drawing;
	using System.Collections.Generic;
	public partial class Chart3DRenderer : ChartRenderer
	{
		/// <summary>
		/// Returns arrays sized to the number of scale slots, with null wherever a part is hidden
		/// or its data is unusable. Each non-null element stores its display-space endpoints and
		/// the series point index, which DrawHighLowCloseLines uses to resolve styles. Categories
		/// lie along x and values along y; horizontal plots swap the two only when drawing.
		/// </summary>
		private HighLowCloseGeometry CreateHighLowCloseGeometry(PlotContext2 context, YPlotArea plotArea, HighLowCloseSeries series, int seriesIndex)
		{
			// When the scale uses date values, slots come from Scale.Indexes and may reorder or
			// skip series points. Otherwise slot i is simply point i.
			bool mapped = context.Scale.UseDateValues;
			int count = mapped ? context.Scale.Indexes.Count : series.Count;
			List<double> categoryValues = mapped ? new List<double>() : null;
			if (mapped)
			{
				ChartHelpers.GetCategoryValues(out categoryValues, series);
			}
			HighLowCloseGeometry geometry = new HighLowCloseGeometry(count);
			// Used only in mapped mode, as the fallback category offset when a point has no usable
			// category value.
			int startIndex = ChartHelpers.GetSeriesStartIndex(context.Scale, series);
			float gapWidth = series.GapWidth;
			// Every line of this series lies in one depth plane, chosen by the series index.
			float z = context.ToDisplayY(seriesIndex);
			for (int i = 0; i < count; i++)
			{
				// The slot-to-point mapping must match the one in RenderHighLowCloseLabels, which
				// recomputes it to fetch label text.
				int pointIndex = (context.Scale.UseDateValues ? context.Scale.Indexes[i] : i);
				// A slot mapped to -1, or to an index past the end of the series, produces no
				// geometry and stays null.
				if (pointIndex != -1 && pointIndex < series.Count)
				{
					double highValue = series.HighValues[pointIndex];
					double lowValue = series.LowValues[pointIndex];
					double closeValue = series.CloseValues[pointIndex];
					// Unmapped, the category is the slot index. Mapped, it is the floored category
					// value, for example 4.7 gives category 4. If that value is missing or NaN, it
					// falls back to slot index plus start index, so slot 2 with start index 5
					// gives 7.
					int category = i;
					if (mapped)
					{
						if (categoryValues != null && categoryValues.Count > pointIndex && !double.IsNaN(categoryValues[pointIndex]))
						{
							category = (int)Math.Floor(categoryValues[pointIndex]);
						}
						else
						{
							category += startIndex;
						}
					}
					// All three values must pass IsFiniteValue, otherwise the whole point is
					// skipped, including its label.
					if (ChartHelpers.IsFiniteValue(highValue) && ChartHelpers.IsFiniteValue(lowValue) && ChartHelpers.IsFiniteValue(closeValue))
					{
						float x = context.ToDisplayX(category);
						// The close tick reaches right by half of one category divided by
						// (gapWidth + 1). With gapWidth 1 the offset is 0.25, so category 3 ends
						// at 3.25 before conversion to display units.
						float xRight = context.ToDisplayX(category + 1.0 / (2.0 * ((double)gapWidth + 1.0)));
						float yHigh = context.ToPixels(highValue);
						float yLow = context.ToPixels(lowValue);
						float yClose = context.ToPixels(closeValue);
						// Visibility is tested in data coordinates, so the high-low line and the
						// close tick can appear independently of each other.
						if (context.IsRangeVisible(category, lowValue, seriesIndex, category, highValue, seriesIndex))
						{
							geometry.HighLowLines[i] = new BoxPoint(x, yLow, z, x, yHigh, z, pointIndex);
						}
						if (context.IsPointVisible(category, closeValue, seriesIndex))
						{
							geometry.CloseTicks[i] = new BoxPoint(x, yClose, z, xRight, yClose, z, pointIndex);
						}
						// A label is built only when labels are on and the high value is visible.
						// Its bounds are measured now so the later label pass only has to draw it.
						if (series.LabelVisible && context.IsPointVisible(category, highValue, seriesIndex))
						{
							bool textFlag;
							string text = ChartHelpers.GetPlotPointText(plotArea, series, pointIndex, out textFlag);
							// Empty text leaves the label slot null, so no label is drawn for that
							// point.
							if (text.Length > 0)
							{
								// When scaleFactor is not 1, a scaled copy is created and disposed
								// as soon as the bounds are measured. At scale 1 the resolved font
								// is used directly and is not disposed here.
								Font font = this.styles.ResolveSeriesLabelFont(series, seriesIndex, pointIndex);
								if (this.scaleFactor != 1f)
								{
									font = ChartDrawingHelpers.ScaleFont(font, this.scaleFactor);
								}
								// Both label kinds get the line's low and high endpoints. For
								// horizontal plots the coordinates are passed swapped, matching
								// how the lines are drawn.
								if (plotArea.Vertical)
								{
									geometry.Labels[i] = new PieLabelVertical(base.TitleBounds.Size, x, yLow, z, x, yHigh, z, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
								}
								else
								{
									geometry.Labels[i] = new PieLabelSide(base.TitleBounds.Size, yLow, x, z, yHigh, x, z, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
								}
								if (this.scaleFactor != 1f)
								{
									font.Dispose();
								}
							}
						}
					}
				}
			}
			return geometry;
		}
		/// <summary>
		/// Builds the geometry again and draws each slot's high-low line and close tick with one
		/// resolved line style. SetDefaultBounds must come before the drawing and ResetViewport
		/// after it.
		/// </summary>
		private void DrawHighLowCloseLines(PlotContext2 context, YPlotArea plotArea, HighLowCloseSeries series, int seriesIndex)
		{
			HighLowCloseGeometry geometry = this.CreateHighLowCloseGeometry(context, plotArea, series, seriesIndex);
			bool vertical = plotArea.Vertical;
			this.SetDefaultBounds(context);
			for (int i = 0; i < geometry.Count; i++)
			{
				BoxPoint highLow = geometry.HighLowLines[i];
				BoxPoint closeTick = geometry.CloseTicks[i];
				// A slot is skipped only when both parts are null. The point index is read from
				// whichever part exists.
				if (highLow != null || closeTick != null)
				{
					int pointIndex = (highLow != null) ? highLow.PointIndex : closeTick.PointIndex;
					// The style is resolved once per point and shared by both parts, so they
					// always match.
					Line line = this.styles.ResolveHighLowCloseLine(series, seriesIndex, pointIndex);
					// In pick mode, each point gets the next counter value as its colour. The
					// series and point identity are stored under that counter so a colour read
					// back from the screen can be mapped to the point.
					if (this.pickMode)
					{
						this.pickCounter += 1u;
						Color pickColor = GetPickColor(this.pickCounter);
						// The series index is ORed in at bit 40 and the point index at bit 20 on
						// top of the current bits. The original bits are restored afterwards, so
						// these per-point fields do not carry over to the next point.
						ulong savedBits = this.pickIdBits;
						this.pickIdBits |= PickIdFlag;
						this.pickIdBits |= (ulong)seriesIndex << 40;
						this.pickIdBits |= (ulong)pointIndex << 20;
						this.pickIdMap.Add(this.pickCounter, this.pickIdBits);
						this.pickIdBits = savedBits;
						float width = 0f;
						// Pick lines take their width from a SolidLine style. Any other line type
						// gives width 0, and then nothing is drawn for picking.
						if (line is SolidLine)
						{
							width = (line as SolidLine).Width;
						}
						if (width > 0f)
						{
							if (highLow != null)
							{
								float x1 = highLow.X1;
								float y1 = highLow.Y1;
								float z1 = highLow.Z1;
								float x2 = highLow.X2;
								float y2 = highLow.Y2;
								float z2 = highLow.Z2;
								if (vertical)
								{
									// Pick lines are 2 units wider than the visible line but
									// capped at 3. Width 0.5 becomes 2.5, and width 2 becomes 3.
									ChartRenderer2.DrawLine3D(x1, y1, z1, x2, y2, z2, new SolidLine(pickColor, (width + 2f > 3f) ? 3f : (width + 2f)));
								}
								else
								{
									// For a horizontal plot each x and y pair is passed swapped,
									// which turns the category axis vertical.
									ChartRenderer2.DrawLine3D(y1, x1, z1, y2, x2, z2, new SolidLine(pickColor, (width + 2f > 3f) ? 3f : (width + 2f)));
								}
							}
							if (closeTick != null)
							{
								float x1 = closeTick.X1;
								float y1 = closeTick.Y1;
								float z1 = closeTick.Z1;
								float x2 = closeTick.X2;
								float y2 = closeTick.Y2;
								float z2 = closeTick.Z2;
								if (vertical)
								{
									ChartRenderer2.DrawLine3D(x1, y1, z1, x2, y2, z2, new SolidLine(pickColor, (width + 2f > 3f) ? 3f : (width + 2f)));
								}
								else
								{
									ChartRenderer2.DrawLine3D(y1, x1, z1, y2, x2, z2, new SolidLine(pickColor, (width + 2f > 3f) ? 3f : (width + 2f)));
								}
							}
						}
					}
					else
					{
						// Normal drawing uses the resolved style, with the same axis swap for
						// horizontal plots.
						if (highLow != null)
						{
							float x1 = highLow.X1;
							float y1 = highLow.Y1;
							float z1 = highLow.Z1;
							float x2 = highLow.X2;
							float y2 = highLow.Y2;
							float z2 = highLow.Z2;
							if (vertical)
							{
								ChartRenderer2.DrawLine3D(x1, y1, z1, x2, y2, z2, line);
							}
							else
							{
								ChartRenderer2.DrawLine3D(y1, x1, z1, y2, x2, z2, line);
							}
						}
						if (closeTick != null)
						{
							float x1 = closeTick.X1;
							float y1 = closeTick.Y1;
							float z1 = closeTick.Z1;
							float x2 = closeTick.X2;
							float y2 = closeTick.Y2;
							float z2 = closeTick.Z2;
							if (vertical)
							{
								ChartRenderer2.DrawLine3D(x1, y1, z1, x2, y2, z2, line);
							}
							else
							{
								ChartRenderer2.DrawLine3D(y1, x1, z1, y2, x2, z2, line);
							}
						}
					}
				}
			}
			// Pairs with SetDefaultBounds at the start of the method.
			this.ResetViewport();
		}
		/// <summary>
		/// Draws the label boxes measured in CreateHighLowCloseGeometry, in a 2D pass over the 3D
		/// scene. The OpenGL matrix state is saved first and restored at the end.
		/// </summary>
		private void RenderHighLowCloseLabels(PlotContext2 context, YPlotArea plotArea, HighLowCloseSeries series, int seriesIndex)
		{
			HighLowCloseGeometry geometry = this.CreateHighLowCloseGeometry(context, plotArea, series, seriesIndex);
			// Both matrix stacks are pushed, and the projection is replaced with an orthographic
			// one the size of the plot bounds. Label boxes can then be placed in pixels and
			// overlay the 3D scene.
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glOrtho(0.0, (double)context.Bounds.Width, 0.0, (double)context.Bounds.Height, -100.0, 100.0);
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			// Sets the blend function and switches capabilities for the overlay pass. These are
			// not restored when the method ends.
			OpenGlNative.glBlendFunc(770u, 771u);
			OpenGlNative.glEnable(3042u);
			OpenGlNative.glDisable(2929u);
			OpenGlNative.glDisable(2896u);
			// The renderer scales label text by the same factor used when the bounds were
			// measured.
			SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(this.pickMode);
			labelRenderer.FontScale = this.scaleFactor;
			for (int i = 0; i < geometry.Count; i++)
			{
				PaddedTextElement label = geometry.Labels[i];
				if (label != null)
				{
					// Recomputes the slot-to-point mapping exactly as the geometry builder does,
					// so the text matches the label it was measured for.
					int pointIndex = (context.Scale.UseDateValues ? context.Scale.Indexes[i] : i);
					string text = ChartHelpers.GetPlotPointText(plotArea, series, pointIndex, out bool textFlag);
					labelRenderer.DrawBoxLabel(label, text, this.styles, series, seriesIndex, pointIndex, this.pickMode, textFlag);
				}
			}
			// Pops both matrix stacks in the order they were pushed, so later 3D drawing sees the
			// original transforms.
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPopMatrix();
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPopMatrix();
		}
		/// <summary>
		/// Works like CreateHighLowCloseGeometry, with a left-pointing open tick added to each
		/// slot. All four values must pass IsFiniteValue before any part or label is built.
		/// </summary>
		private CandleSeriesModel CreateOhlcGeometry(PlotContext2 context, YPlotArea plotArea, OpenHighLowCloseSeries series, int seriesIndex)
		{
			bool mapped = context.Scale.UseDateValues;
			int count = mapped ? context.Scale.Indexes.Count : series.Count;
			List<double> categoryValues = mapped ? new List<double>() : null;
			if (mapped)
			{
				ChartHelpers.GetCategoryValues(out categoryValues, series);
			}
			CandleSeriesModel geometry = new CandleSeriesModel(count);
			int startIndex = ChartHelpers.GetSeriesStartIndex(context.Scale, series);
			float gapWidth = series.GapWidth;
			float z = context.ToDisplayY(seriesIndex);
			for (int i = 0; i < count; i++)
			{
				int pointIndex = (context.Scale.UseDateValues ? context.Scale.Indexes[i] : i);
				if (pointIndex != -1 && pointIndex < series.Count)
				{
					double openValue = series.OpenValues[pointIndex];
					double highValue = series.HighValues[pointIndex];
					double lowValue = series.LowValues[pointIndex];
					double closeValue = series.CloseValues[pointIndex];
					int category = i;
					if (mapped)
					{
						if (categoryValues != null && categoryValues.Count > pointIndex && !double.IsNaN(categoryValues[pointIndex]))
						{
							category = (int)Math.Floor(categoryValues[pointIndex]);
						}
						else
						{
							category += startIndex;
						}
					}
					if (ChartHelpers.IsFiniteValue(openValue) && ChartHelpers.IsFiniteValue(highValue) && ChartHelpers.IsFiniteValue(lowValue) && ChartHelpers.IsFiniteValue(closeValue))
					{
						float x = context.ToDisplayX(category);
						// The open tick runs from half a category divided by (gapWidth + 1) left
						// of centre to the centre. The close tick mirrors it to the right. With
						// gapWidth 1, category 3 gives ticks spanning 2.75 to 3 and 3 to 3.25.
						float xLeft = context.ToDisplayX(category - 1.0 / (2.0 * ((double)gapWidth + 1.0)));
						float xRight = context.ToDisplayX(category + 1.0 / (2.0 * ((double)gapWidth + 1.0)));
						float yOpen = context.ToPixels(openValue);
						float yHigh = context.ToPixels(highValue);
						float yLow = context.ToPixels(lowValue);
						float yClose = context.ToPixels(closeValue);
						// Each part is kept or hidden separately by its own visibility test, so a
						// bar can be drawn with only some of its three parts.
						if (context.IsPointVisible(category, openValue, seriesIndex))
						{
							geometry.OpenTicks[i] = new BoxPoint(xLeft, yOpen, z, x, yOpen, z, pointIndex);
						}
						if (context.IsRangeVisible(category, lowValue, seriesIndex, category, highValue, seriesIndex))
						{
							geometry.HighLowLines[i] = new BoxPoint(x, yLow, z, x, yHigh, z, pointIndex);
						}
						if (context.IsPointVisible(category, closeValue, seriesIndex))
						{
							geometry.CloseTicks[i] = new BoxPoint(x, yClose, z, xRight, yClose, z, pointIndex);
						}
						// Labels are anchored to the high-low line, the same way as in the
						// high-low-close geometry.
						if (series.LabelVisible && context.IsPointVisible(category, highValue, seriesIndex))
						{
							bool textFlag;
							string text = ChartHelpers.GetPlotPointText(plotArea, series, pointIndex, out textFlag);
							if (text.Length > 0)
							{
								Font font = this.styles.ResolveSeriesLabelFont(series, seriesIndex, pointIndex);
								if (this.scaleFactor != 1f)
								{
									font = ChartDrawingHelpers.ScaleFont(font, this.scaleFactor);
								}
								if (plotArea.Vertical)
								{
									geometry.Labels[i] = new PieLabelVertical(base.TitleBounds.Size, x, yLow, z, x, yHigh, z, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
								}
								else
								{
									geometry.Labels[i] = new PieLabelSide(base.TitleBounds.Size, yLow, x, z, yHigh, x, z, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
								}
								if (this.scaleFactor != 1f)
								{
									font.Dispose();
								}
							}
						}
					}
				}
			}
			return geometry;
		}
		/// <summary>
		/// Draws each slot's open tick, high-low line and close tick with one up or down style.
		/// SetDefaultBounds and ResetViewport bracket the drawing.
		/// </summary>
		private void DrawOhlcBars(PlotContext2 context, YPlotArea plotArea, OpenHighLowCloseSeries series, int seriesIndex)
		{
			CandleSeriesModel geometry = this.CreateOhlcGeometry(context, plotArea, series, seriesIndex);
			this.SetDefaultBounds(context);
			for (int i = 0; i < geometry.Count; i++)
			{
				BoxPoint openTick = geometry.OpenTicks[i];
				BoxPoint highLow = geometry.HighLowLines[i];
				BoxPoint closeTick = geometry.CloseTicks[i];
				if (openTick != null || highLow != null || closeTick != null)
				{
					// The point index comes from the first non-null part, in the order open,
					// high-low, close.
					int index = (openTick != null) ? openTick.PointIndex : ((highLow != null) ? highLow.PointIndex : closeTick.PointIndex);
					// Equal open and close counts as rising. For example, open 10 and close 10
					// uses the up line.
					bool rising = series.OpenValues[index] <= series.CloseValues[index];
					Line line = rising ? this.styles.ResolveOpenHighLowCloseUpLine(series, seriesIndex, index) : this.styles.ResolveOpenHighLowCloseDownLine(series, seriesIndex, index);
					// Pick handling follows DrawHighLowCloseLines: one id per point, and a width
					// taken from a SolidLine style, widened by 2 and capped at 3.
					if (this.pickMode)
					{
						this.pickCounter += 1u;
						Color pickColor = GetPickColor(this.pickCounter);
						ulong savedBits = this.pickIdBits;
						this.pickIdBits |= PickIdFlag;
						this.pickIdBits |= (ulong)seriesIndex << 40;
						this.pickIdBits |= (ulong)index << 20;
						this.pickIdMap.Add(this.pickCounter, this.pickIdBits);
						this.pickIdBits = savedBits;
						float width = 0f;
						if (line is SolidLine)
						{
							width = (line as SolidLine).Width;
						}
						// With a non-solid or zero-width line, nothing is drawn in pick mode, so
						// the point cannot be hit.
						if (width > 0f)
						{
							if (openTick != null)
							{
								float x1 = openTick.X1;
								float y1 = openTick.Y1;
								float z1 = openTick.Z1;
								float x2 = openTick.X2;
								float y2 = openTick.Y2;
								float z2 = openTick.Z2;
								if (plotArea.Vertical)
								{
									ChartRenderer2.DrawLine3D(x1, y1, z1, x2, y2, z2, new SolidLine(pickColor, (width + 2f > 3f) ? 3f : (width + 2f)));
								}
								else
								{
									ChartRenderer2.DrawLine3D(y1, x1, z1, y2, x2, z2, new SolidLine(pickColor, (width + 2f > 3f) ? 3f : (width + 2f)));
								}
							}
							if (highLow != null)
							{
								float x1 = highLow.X1;
								float y1 = highLow.Y1;
								float z1 = highLow.Z1;
								float x2 = highLow.X2;
								float y2 = highLow.Y2;
								float z2 = highLow.Z2;
								if (plotArea.Vertical)
								{
									ChartRenderer2.DrawLine3D(x1, y1, z1, x2, y2, z2, new SolidLine(pickColor, (width + 2f > 3f) ? 3f : (width + 2f)));
								}
								else
								{
									ChartRenderer2.DrawLine3D(y1, x1, z1, y2, x2, z2, new SolidLine(pickColor, (width + 2f > 3f) ? 3f : (width + 2f)));
								}
							}
							if (closeTick != null)
							{
								float x1 = closeTick.X1;
								float y1 = closeTick.Y1;
								float z1 = closeTick.Z1;
								float x2 = closeTick.X2;
								float y2 = closeTick.Y2;
								float z2 = closeTick.Z2;
								if (plotArea.Vertical)
								{
									ChartRenderer2.DrawLine3D(x1, y1, z1, x2, y2, z2, new SolidLine(pickColor, (width + 2f > 3f) ? 3f : (width + 2f)));
								}
								else
								{
									ChartRenderer2.DrawLine3D(y1, x1, z1, y2, x2, z2, new SolidLine(pickColor, (width + 2f > 3f) ? 3f : (width + 2f)));
								}
							}
						}
					}
					else
					{
						// Normal drawing uses the up or down style for all three parts, swapping x
						// and y for horizontal plots.
						if (openTick != null)
						{
							float x1 = openTick.X1;
							float y1 = openTick.Y1;
							float z1 = openTick.Z1;
							float x2 = openTick.X2;
							float y2 = openTick.Y2;
							float z2 = openTick.Z2;
							if (plotArea.Vertical)
							{
								ChartRenderer2.DrawLine3D(x1, y1, z1, x2, y2, z2, line);
							}
							else
							{
								ChartRenderer2.DrawLine3D(y1, x1, z1, y2, x2, z2, line);
							}
						}
						if (highLow != null)
						{
							float x1 = highLow.X1;
							float y1 = highLow.Y1;
							float z1 = highLow.Z1;
							float x2 = highLow.X2;
							float y2 = highLow.Y2;
							float z2 = highLow.Z2;
							if (plotArea.Vertical)
							{
								ChartRenderer2.DrawLine3D(x1, y1, z1, x2, y2, z2, line);
							}
							else
							{
								ChartRenderer2.DrawLine3D(y1, x1, z1, y2, x2, z2, line);
							}
						}
						if (closeTick != null)
						{
							float x1 = closeTick.X1;
							float y1 = closeTick.Y1;
							float z1 = closeTick.Z1;
							float x2 = closeTick.X2;
							float y2 = closeTick.Y2;
							float z2 = closeTick.Z2;
							if (plotArea.Vertical)
							{
								ChartRenderer2.DrawLine3D(x1, y1, z1, x2, y2, z2, line);
							}
							else
							{
								ChartRenderer2.DrawLine3D(y1, x1, z1, y2, x2, z2, line);
							}
						}
					}
				}
			}
			// Restores the viewport set up by SetDefaultBounds.
			this.ResetViewport();
		}
		/// <summary>
		/// Label pass for open-high-low-close bars. It rebuilds the geometry and draws each
		/// measured label in the same orthographic overlay used for the other series kinds.
		/// </summary>
		private void RenderOhlcLabels(PlotContext2 context, YPlotArea plotArea, OpenHighLowCloseSeries series, int seriesIndex)
		{
			CandleSeriesModel geometry = this.CreateOhlcGeometry(context, plotArea, series, seriesIndex);
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glOrtho(0.0, (double)context.Bounds.Width, 0.0, (double)context.Bounds.Height, -100.0, 100.0);
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glBlendFunc(770u, 771u);
			OpenGlNative.glEnable(3042u);
			OpenGlNative.glDisable(2929u);
			OpenGlNative.glDisable(2896u);
			SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(this.pickMode);
			labelRenderer.FontScale = this.scaleFactor;
			for (int i = 0; i < geometry.Count; i++)
			{
				PaddedTextElement label = geometry.Labels[i];
				if (label != null)
				{
					int pointIndex = (context.Scale.UseDateValues ? context.Scale.Indexes[i] : i);
					string text = ChartHelpers.GetPlotPointText(plotArea, series, pointIndex, out bool textFlag);
					labelRenderer.DrawBoxLabel(label, text, this.styles, series, seriesIndex, pointIndex, this.pickMode, textFlag);
				}
			}
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPopMatrix();
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPopMatrix();
		}
		/// <summary>
		/// Builds a wick line in the series depth plane and a body box spanning open to close, with
		/// a width set by gapWidth and a depth set by gapDepth. Slots that are hidden or have
		/// unusable values stay null.
		/// </summary>
		private CandlestickGeometry CreateCandlestickGeometry(PlotContext2 context, YPlotArea plotArea, CandlestickSeries series, int seriesIndex)
		{
			bool mapped = context.Scale.UseDateValues;
			List<double> categoryValues = mapped ? new List<double>() : null;
			if (mapped)
			{
				ChartHelpers.GetCategoryValues(out categoryValues, series);
			}
			// The slot count is taken after the category values are fetched, but the mapping is
			// the same as in the other builders.
			int count = mapped ? context.Scale.Indexes.Count : series.Count;
			CandlestickGeometry geometry = new CandlestickGeometry(count);
			int startIndex = ChartHelpers.GetSeriesStartIndex(context.Scale, series);
			float gapWidth = series.GapWidth;
			float gapDepth = series.GapDepth;
			float z = context.ToDisplayY(seriesIndex);
			// The body extends in depth on each side of the series plane by half a unit divided by
			// (gapDepth + 1). With gapDepth 1 and series index 2, it spans 1.75 to 2.25 before
			// conversion.
			float zFront = context.ToDisplayY(seriesIndex - 1.0 / (2.0 * ((double)gapDepth + 1.0)));
			float zBack = context.ToDisplayY(seriesIndex + 1.0 / (2.0 * ((double)gapDepth + 1.0)));
			for (int i = 0; i < count; i++)
			{
				int pointIndex = (context.Scale.UseDateValues ? context.Scale.Indexes[i] : i);
				if (pointIndex != -1 && pointIndex < series.Count)
				{
					double openValue = series.OpenValues[pointIndex];
					double highValue = series.HighValues[pointIndex];
					double lowValue = series.LowValues[pointIndex];
					double closeValue = series.CloseValues[pointIndex];
					int category = i;
					if (mapped)
					{
						if (categoryValues != null && categoryValues.Count > pointIndex && !double.IsNaN(categoryValues[pointIndex]))
						{
							category = (int)Math.Floor(categoryValues[pointIndex]);
						}
						else
						{
							category += startIndex;
						}
					}
					if (ChartHelpers.IsFiniteValue(openValue) && ChartHelpers.IsFiniteValue(highValue) && ChartHelpers.IsFiniteValue(lowValue) && ChartHelpers.IsFiniteValue(closeValue))
					{
						float x = context.ToDisplayX(category);
						float xLeft = context.ToDisplayX(category - 1.0 / (2.0 * ((double)gapWidth + 1.0)));
						float xRight = context.ToDisplayX(category + 1.0 / (2.0 * ((double)gapWidth + 1.0)));
						float yOpen = context.ToPixels(openValue);
						float yHigh = context.ToPixels(highValue);
						float yLow = context.ToPixels(lowValue);
						float yClose = context.ToPixels(closeValue);
						// The wick is kept when the low-to-high range is visible. The body is
						// tested separately over the open-to-close range.
						if (context.IsRangeVisible(category, lowValue, seriesIndex, category, highValue, seriesIndex))
						{
							geometry.Wicks[i] = new BoxPoint(x, yLow, z, x, yHigh, z, pointIndex);
						}
						if (context.IsRangeVisible(category, openValue, seriesIndex, category, closeValue, seriesIndex))
						{
							// The body corners run from (left, open, front) to (right, close,
							// back). Because open can be above or below close, the box may be
							// specified in either vertical direction.
							geometry.Bodies[i] = new CandleBodySegment(xLeft, yOpen, zFront, xRight, yClose, zBack, pointIndex);
						}
						if (series.LabelVisible && context.IsPointVisible(category, highValue, seriesIndex))
						{
							bool textFlag;
							string text = ChartHelpers.GetPlotPointText(plotArea, series, pointIndex, out textFlag);
							if (text.Length > 0)
							{
								Font font = this.styles.ResolveSeriesLabelFont(series, seriesIndex, pointIndex);
								if (this.scaleFactor != 1f)
								{
									font = ChartDrawingHelpers.ScaleFont(font, this.scaleFactor);
								}
								if (plotArea.Vertical)
								{
									// Unlike the line-based series, candlestick labels span the
									// body's full depth, from zFront to zBack.
									geometry.Labels[i] = new PieLabelVertical(base.TitleBounds.Size, x, yLow, zFront, x, yHigh, zBack, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
								}
								else
								{
									geometry.Labels[i] = new PieLabelSide(base.TitleBounds.Size, yLow, x, zFront, yHigh, x, zBack, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
								}
								if (this.scaleFactor != 1f)
								{
									font.Dispose();
								}
							}
						}
					}
				}
			}
			return geometry;
		}
		/// <summary>
		/// Draws wicks as lines and bodies as filled, outlined boxes. Border and fill are both
		/// chosen from the up or down styles of the point.
		/// </summary>
		private void DrawCandlesticks(PlotContext2 context, YPlotArea plotArea, CandlestickSeries series, int seriesIndex)
		{
			CandlestickGeometry geometry = this.CreateCandlestickGeometry(context, plotArea, series, seriesIndex);
			this.SetDefaultBounds(context);
			for (int i = 0; i < geometry.Count; i++)
			{
				BoxPoint wick = geometry.Wicks[i];
				CandleBodySegment body = geometry.Bodies[i];
				if (wick != null || body != null)
				{
					int index = (wick != null) ? wick.PointIndex : body.PointIndex;
					// Open less than or equal to close selects the up border and fill. Otherwise
					// the down variants are used.
					bool rising = series.OpenValues[index] <= series.CloseValues[index];
					Line line = rising ? this.styles.ResolveCandlestickUpBorder(series, seriesIndex, index) : this.styles.ResolveCandlestickDownBorder(series, seriesIndex, index);
					Fill fill = rising ? this.styles.ResolveCandlestickUpFill(series, seriesIndex, index) : this.styles.ResolveCandlestickDownFill(series, seriesIndex, index);
					if (this.pickMode)
					{
						this.pickCounter += 1u;
						Color pickColor = GetPickColor(this.pickCounter);
						ulong savedBits = this.pickIdBits;
						this.pickIdBits |= PickIdFlag;
						this.pickIdBits |= (ulong)seriesIndex << 40;
						this.pickIdBits |= (ulong)index << 20;
						this.pickIdMap.Add(this.pickCounter, this.pickIdBits);
						this.pickIdBits = savedBits;
						float width = 0f;
						if (line is SolidLine)
						{
							width = (line as SolidLine).Width;
						}
						// In pick mode the wick and body are drawn even when the border width is
						// 0. The wick then gets width 2, from 0 + 2 below the cap of 3.
						if (wick != null)
						{
							float x1 = wick.X1;
							float y1 = wick.Y1;
							float z1 = wick.Z1;
							float x2 = wick.X2;
							float y2 = wick.Y2;
							float z2 = wick.Z2;
							if (plotArea.Vertical)
							{
								ChartRenderer2.DrawLine3D(x1, y1, z1, x2, y2, z2, new SolidLine(pickColor, Math.Min(width + 2f, 3f)));
							}
							else
							{
								ChartRenderer2.DrawLine3D(y1, x1, z1, y2, x2, z2, new SolidLine(pickColor, (width + 2f > 3f) ? 3f : (width + 2f)));
							}
						}
						if (body != null)
						{
							float x1 = body.X1;
							float y1 = body.Y1;
							float z1 = body.Z1;
							float x2 = body.X2;
							float y2 = body.Y2;
							float z2 = body.Z2;
							if (plotArea.Vertical)
							{
								// Pick mode fills the body with the pick colour and outlines it in
								// the same colour, so the whole box maps to one id.
								ChartRenderer2.DrawFilledBox(x1, y1, z1, x2, y2, z2, new SolidFill(pickColor));
								ChartRenderer2.DrawBoxOutline(x1, y1, z1, x2, y2, z2, new SolidLine(pickColor, (width + 2f > 3f) ? 3f : (width + 2f)));
							}
							else
							{
								ChartRenderer2.DrawFilledBox(y1, x1, z1, y2, x2, z2, new SolidFill(pickColor));
								ChartRenderer2.DrawBoxOutline(y1, x1, z1, y2, x2, z2, new SolidLine(pickColor, (width + 2f > 3f) ? 3f : (width + 2f)));
							}
						}
					}
					else
					{
						if (wick != null)
						{
							float x1 = wick.X1;
							float y1 = wick.Y1;
							float z1 = wick.Z1;
							float x2 = wick.X2;
							float y2 = wick.Y2;
							float z2 = wick.Z2;
							if (plotArea.Vertical)
							{
								ChartRenderer2.DrawLine3D(x1, y1, z1, x2, y2, z2, line);
							}
							else
							{
								ChartRenderer2.DrawLine3D(y1, x1, z1, y2, x2, z2, line);
							}
						}
						if (body != null)
						{
							float x1 = body.X1;
							float y1 = body.Y1;
							float z1 = body.Z1;
							float x2 = body.X2;
							float y2 = body.Y2;
							float z2 = body.Z2;
							if (plotArea.Vertical)
							{
								// The fill goes down before the outline so the border stays
								// visible on top of it.
								ChartRenderer2.DrawFilledBox(x1, y1, z1, x2, y2, z2, fill);
								ChartRenderer2.DrawBoxOutline(x1, y1, z1, x2, y2, z2, line);
							}
							else
							{
								ChartRenderer2.DrawFilledBox(y1, x1, z1, y2, x2, z2, fill);
								ChartRenderer2.DrawBoxOutline(y1, x1, z1, y2, x2, z2, line);
							}
						}
					}
				}
			}
			this.ResetViewport();
		}
		/// <summary>
		/// Label pass for candlesticks. It rebuilds the geometry and draws each measured label in
		/// an orthographic overlay, restoring both matrices afterwards.
		/// </summary>
		private void RenderCandlestickLabels(PlotContext2 context, YPlotArea plotArea, CandlestickSeries series, int seriesIndex)
		{
			CandlestickGeometry geometry = this.CreateCandlestickGeometry(context, plotArea, series, seriesIndex);
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glOrtho(0.0, (double)context.Bounds.Width, 0.0, (double)context.Bounds.Height, -100.0, 100.0);
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glBlendFunc(770u, 771u);
			OpenGlNative.glEnable(3042u);
			OpenGlNative.glDisable(2929u);
			OpenGlNative.glDisable(2896u);
			SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(this.pickMode);
			labelRenderer.FontScale = this.scaleFactor;
			for (int i = 0; i < geometry.Count; i++)
			{
				PaddedTextElement label = geometry.Labels[i];
				if (label != null)
				{
					int pointIndex = (context.Scale.UseDateValues ? context.Scale.Indexes[i] : i);
					string text = ChartHelpers.GetPlotPointText(plotArea, series, pointIndex, out bool textFlag);
					labelRenderer.DrawBoxLabel(label, text, this.styles, series, seriesIndex, pointIndex, this.pickMode, textFlag);
				}
			}
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPopMatrix();
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPopMatrix();
		}
		/// <summary>
		/// Produces one box per visible slot, spanning low to high in value, gapWidth-based width
		/// in category and gapDepth-based depth. Label bounds go into Items, keyed by the same
		/// slot.
		/// </summary>
		private ElementCollection CreateHighLowBarGeometry(PlotContext2 context, YPlotArea plotArea, HighLowBarSeries series, int seriesIndex)
		{
			bool mapped = context.Scale.UseDateValues;
			int count = mapped ? context.Scale.Indexes.Count : series.Count;
			ElementCollection geometry = new ElementCollection(count);
			int startIndex = ChartHelpers.GetSeriesStartIndex(context.Scale, series);
			float gapWidth = series.GapWidth;
			float gapDepth = series.GapDepth;
			float zFront = context.ToDisplayY(seriesIndex - 1.0 / (2.0 * ((double)gapDepth + 1.0)));
			float zBack = context.ToDisplayY(seriesIndex + 1.0 / (2.0 * ((double)gapDepth + 1.0)));
			List<double> categoryValues = mapped ? new List<double>() : null;
			if (mapped)
			{
				ChartHelpers.GetCategoryValues(out categoryValues, series);
			}
			for (int i = 0; i < count; i++)
			{
				int pointIndex = (context.Scale.UseDateValues ? context.Scale.Indexes[i] : i);
				if (pointIndex != -1 && pointIndex < series.Count)
				{
					double highValue = series.HighValues[pointIndex];
					double lowValue = series.LowValues[pointIndex];
					int category = i;
					if (mapped)
					{
						if (categoryValues != null && categoryValues.Count > pointIndex && !double.IsNaN(categoryValues[pointIndex]))
						{
							category = (int)Math.Floor(categoryValues[pointIndex]);
						}
						else
						{
							category += startIndex;
						}
					}
					// Both values must pass IsFiniteValue and the low-to-high range must be
					// visible. Otherwise neither the box nor its label is built.
					if (ChartHelpers.IsFiniteValue(highValue) && ChartHelpers.IsFiniteValue(lowValue) && context.IsRangeVisible(category, lowValue, seriesIndex, category, highValue, seriesIndex))
					{
						float xLeft = context.ToDisplayX(category - 1.0 / (2.0 * ((double)gapWidth + 1.0)));
						float xRight = context.ToDisplayX(category + 1.0 / (2.0 * ((double)gapWidth + 1.0)));
						float yLow = context.ToPixels(lowValue);
						float yHigh = context.ToPixels(highValue);
						// The box runs from (left, low, front) to (right, high, back). With
						// gapWidth 1 and category 3, it spans 2.75 to 3.25 before conversion.
						geometry.Elements[i] = new ElementBox(xLeft, yLow, zFront, xRight, yHigh, zBack, pointIndex);
						// Labels here do not need a separate visibility check, because they are
						// only reached after the box's range has passed its check.
						if (series.LabelVisible)
						{
							bool textFlag;
							string text = ChartHelpers.GetPlotPointText(plotArea, series, pointIndex, out textFlag);
							if (text.Length > 0)
							{
								Font font = this.styles.ResolveSeriesLabelFont(series, seriesIndex, pointIndex);
								if (this.scaleFactor != 1f)
								{
									font = ChartDrawingHelpers.ScaleFont(font, this.scaleFactor);
								}
								if (plotArea.Vertical)
								{
									// The label is measured against the box's full extent.
									// Horizontal plots swap the x and y coordinates.
									geometry.Items[i] = new PieLabelVertical(base.TitleBounds.Size, xLeft, yLow, zFront, xRight, yHigh, zBack, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
								}
								else
								{
									geometry.Items[i] = new PieLabelSide(base.TitleBounds.Size, yLow, xLeft, zFront, yHigh, xRight, zBack, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
								}
								if (this.scaleFactor != 1f)
								{
									font.Dispose();
								}
							}
						}
					}
				}
			}
			return geometry;
		}
		/// <summary>
		/// Draws each high-low bar through the shared bar fill and outline routines, using the
		/// series bar shape and per-point bevels. SetDefaultBounds and ResetViewport bracket the
		/// loop.
		/// </summary>
		private void DrawHighLowBars(PlotContext2 context, YPlotArea plotArea, HighLowBarSeries series, int seriesIndex)
		{
			ElementCollection geometry = this.CreateHighLowBarGeometry(context, plotArea, series, seriesIndex);
			BarShape barShape = series.BarShape;
			this.SetDefaultBounds(context);
			// The multi-series flag is true only when the plot area has more than one series and
			// VaryColorMultiSeries is off. It is passed to fill resolution.
			bool multiSeries = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
			for (int i = 0; i < geometry.Count; i++)
			{
				ElementBox box = geometry.Elements[i];
				if (box != null)
				{
					float left = box.Left;
					float top = box.Top;
					float bottom = box.Bottom;
					float centerX = box.CenterX;
					float right = box.Right;
					float centerY = box.CenterY;
					int pointIndex = box.PointIndex;
					// Border, fill and both bevels are resolved per point from the point index
					// stored in the box, not from the slot index.
					Line ln = this.styles.ResolveHighLowBarBorder(series, seriesIndex, pointIndex);
					Fill fl = this.styles.ResolveHighLowBarFill(series, seriesIndex, pointIndex, multiSeries);
					Bevel topBevel = this.styles.ResolveHighLowBarBottomBevel(series, seriesIndex, pointIndex);
					Bevel bottomBevel = this.styles.ResolveHighLowBarTopBevel(series, seriesIndex, pointIndex);
					if (this.pickMode)
					{
						this.pickCounter += 1u;
						Color pickColor = GetPickColor(this.pickCounter);
						ulong savedBits = this.pickIdBits;
						this.pickIdBits |= PickIdFlag;
						this.pickIdBits |= (ulong)seriesIndex << 40;
						this.pickIdBits |= (ulong)pointIndex << 20;
						this.pickIdMap.Add(this.pickCounter, this.pickIdBits);
						this.pickIdBits = savedBits;
						// Pick mode fills only the shape with the pick colour and draws no
						// outline. The id is recorded the same way as for the other series kinds.
						if (plotArea.Vertical)
						{
							ChartRenderer2.FillBar(left, top, right, bottom, centerX, centerY, 1f, 0f, barShape, topBevel, bottomBevel, new SolidFill(pickColor));
						}
						else
						{
							// Horizontal plots use FillBarShaded with the box coordinates passed
							// in a different order from the vertical FillBar call.
							ChartRenderer2.FillBarShaded(top, left, right, centerX, bottom, centerY, 1f, 0f, barShape, topBevel, bottomBevel, new SolidFill(pickColor));
						}
					}
					else if (plotArea.Vertical)
					{
						// Fill first, then outline, so the border is drawn over the bar body.
						ChartRenderer2.FillBar(left, top, right, bottom, centerX, centerY, 1f, 0f, barShape, topBevel, bottomBevel, fl);
						ChartRenderer2.DrawBarOutline(left, top, right, bottom, centerX, centerY, 1f, 0f, barShape, topBevel, bottomBevel, ln);
					}
					else
					{
						// The horizontal path pairs FillBarShaded with DrawBarWireframe, using the
						// same argument order as the pick path.
						ChartRenderer2.FillBarShaded(top, left, right, centerX, bottom, centerY, 1f, 0f, barShape, topBevel, bottomBevel, fl);
						ChartRenderer2.DrawBarWireframe(top, left, right, centerX, bottom, centerY, 1f, 0f, barShape, topBevel, bottomBevel, ln);
					}
				}
			}
			this.ResetViewport();
		}
		/// <summary>
		/// Label pass for high-low bars. Label bounds are read from Items rather than Labels,
		/// because ElementCollection stores them there.
		/// </summary>
		private void RenderHighLowBarLabels(PlotContext2 context, YPlotArea plotArea, HighLowBarSeries series, int seriesIndex)
		{
			ElementCollection geometry = this.CreateHighLowBarGeometry(context, plotArea, series, seriesIndex);
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glOrtho(0.0, (double)context.Bounds.Width, 0.0, (double)context.Bounds.Height, -100.0, 100.0);
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glBlendFunc(770u, 771u);
			OpenGlNative.glEnable(3042u);
			OpenGlNative.glDisable(2929u);
			OpenGlNative.glDisable(2896u);
			SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(this.pickMode);
			labelRenderer.FontScale = this.scaleFactor;
			for (int i = 0; i < geometry.Count; i++)
			{
				PaddedTextElement label = geometry.Items[i];
				if (label != null)
				{
					int pointIndex = (context.Scale.UseDateValues ? context.Scale.Indexes[i] : i);
					string text = ChartHelpers.GetPlotPointText(plotArea, series, pointIndex, out bool textFlag);
					labelRenderer.DrawBoxLabel(label, text, this.styles, series, seriesIndex, pointIndex, this.pickMode, textFlag);
				}
			}
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPopMatrix();
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPopMatrix();
		}
		/// <summary>
		/// Builds one band segment per slot, joining the previous point's high and low to the
		/// current point's. It also builds optional mid-range labels and drop lines. The first slot
		/// can only get a label or a drop line, because a segment needs a preceding point.
		/// </summary>
		private ElementGroup CreateHighLowAreaGeometry(PlotContext2 context, YPlotArea plotArea, HighLowAreaSeries series, int seriesIndex)
		{
			bool mapped = context.Scale.UseDateValues;
			int count = mapped ? context.Scale.Indexes.Count : series.Count;
			// These hold the last valid point's category, high and low. They carry state from one
			// slot to the next, so a segment can join back to it.
			int previousCategory = 0;
			ElementGroup geometry = new ElementGroup(count);
			int startIndex = ChartHelpers.GetSeriesStartIndex(context.Scale, series);
			float gapDepth = series.GapDepth;
			float zFront = context.ToDisplayY(seriesIndex - 1.0 / (2.0 * ((double)gapDepth + 1.0)));
			float zBack = context.ToDisplayY(seriesIndex + 1.0 / (2.0 * ((double)gapDepth + 1.0)));
			double previousHigh = 0.0;
			double previousLow = 0.0;
			List<double> categoryValues = mapped ? new List<double>() : null;
			if (mapped)
			{
				ChartHelpers.GetCategoryValues(out categoryValues, series);
			}
			for (int i = 0; i < count; i++)
			{
				int pointIndex = (context.Scale.UseDateValues ? context.Scale.Indexes[i] : i);
				if (pointIndex != -1 && pointIndex < series.Count)
				{
					double highValue = series.HighValues[pointIndex];
					double lowValue = series.LowValues[pointIndex];
					int category = i;
					if (mapped)
					{
						if (categoryValues != null && categoryValues.Count > pointIndex && !double.IsNaN(categoryValues[pointIndex]))
						{
							category = (int)Math.Floor(categoryValues[pointIndex]);
						}
						else
						{
							category += startIndex;
						}
					}
					// A point whose values fail this check builds no segment, label or drop line.
					// It still becomes the previous point below.
					if (ChartHelpers.IsFiniteValue(highValue) && ChartHelpers.IsFiniteValue(lowValue))
					{
						// A segment needs a slot before this one and a usable previous low. The
						// range from category - 1 to this category, covering the smallest to the
						// largest of the four values, must also be visible.
						if (i > 0 && ChartHelpers.IsFiniteValue(highValue) && ChartHelpers.IsFiniteValue(previousLow) && context.IsRangeVisible(category - 1, Math.Min(previousLow, Math.Min(lowValue, Math.Min(previousHigh, highValue))), seriesIndex, category, Math.Max(previousLow, Math.Max(lowValue, Math.Max(previousHigh, highValue))), seriesIndex))
						{
							// Mapped mode starts the segment at the stored previous category, so
							// gaps in dates are bridged. Unmapped mode uses the category just
							// before.
							float xPrevious = mapped ? context.ToDisplayX(previousCategory) : context.ToDisplayX(category - 1);
							float yPreviousHigh = context.ToPixels(previousHigh);
							float yPreviousLow = context.ToPixels(previousLow);
							float x = context.ToDisplayX(category);
							float yHigh = context.ToPixels(highValue);
							float yLow = context.ToPixels(lowValue);
							// The segment holds previous x with its high and low, current x with
							// its high and low, and front and back depth. So each band spans the
							// series' full depth.
							geometry.Elements[i] = new AreaSegment3(xPrevious, yPreviousHigh, yPreviousLow, zFront, x, yHigh, yLow, zBack, pointIndex);
						}
						// The label sits at the midpoint of low and high, so low 10 and high 20
						// places it at 15. It needs both that midpoint and the whole range to be
						// visible.
						if (series.LabelVisible && context.IsPointVisible(category, (lowValue + highValue) / 2.0, seriesIndex) && context.IsRangeVisible(category, lowValue, seriesIndex, category, highValue, seriesIndex))
						{
							float labelX = context.ToDisplayX(category);
							float labelY = context.ToPixels((lowValue + highValue) / 2.0);
							bool textFlag;
							string text = ChartHelpers.GetPlotPointText(plotArea, series, pointIndex, out textFlag);
							if (text.Length > 0)
							{
								Font font = this.styles.ResolveSeriesLabelFont(series, seriesIndex, pointIndex);
								if (this.scaleFactor != 1f)
								{
									font = ChartDrawingHelpers.ScaleFont(font, this.scaleFactor);
								}
								if (plotArea.Vertical)
								{
									geometry.Items[i] = new PieLabelCenter(base.TitleBounds.Size, labelX, labelY, zFront, labelX, labelY, zBack, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
								}
								else
								{
									geometry.Items[i] = new PieLabelCenter(base.TitleBounds.Size, labelY, labelX, zFront, labelY, labelX, zBack, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
								}
								if (this.scaleFactor != 1f)
								{
									font.Dispose();
								}
							}
						}
						// A drop line at the point's category joins the high to the low. It is
						// built only when drop lines are on and the range is visible.
						if (series.DropLinesVisible && context.IsRangeVisible(category, lowValue, seriesIndex, category, highValue, seriesIndex))
						{
							float dropX = context.ToDisplayX(category);
							float dropTop = context.ToPixels(highValue);
							// The drop line is placed at the larger of the two depth values, so it
							// sits on one face of the band, not its middle.
							float dropZ = Math.Max(zFront, zBack);
							float dropBottom = context.ToPixels(lowValue);
							geometry.Segments[i] = new DropLine(dropX, dropTop, dropZ, dropBottom);
						}
					}
					// This update runs for every slot that maps to a real point, even one skipped
					// above. When its low fails IsFiniteValue, the next slot fails the previousLow
					// check and no band is drawn back to it.
					previousHigh = highValue;
					previousLow = lowValue;
					previousCategory = category;
				}
			}
			return geometry;
		}
	}
}
