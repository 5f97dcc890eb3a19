/*
 * Draws the 3D radar plot: the wall with its stripes and grids, the rulers and axis labels, and
 * the markers, bands and wedges of radar point, line and area series. It also lays out the legend.
 * Each series type has a Build*Layout method that turns the point values into per-index geometry
 * and label bounds, and both the shape pass and the label pass rebuild that layout on their own,
 * so they agree on which indices have entries. In pick mode, shapes are filled with a solid color
 * from GetPickColor(pickCounter) instead of their styles. pickIdMap maps that counter to bits that
 * pack the series and point index. Label passes draw with an orthographic projection over the
 * mapper bounds and restore both matrices afterwards.
 */
using FarPoint.Win.Chart;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Chart
{
  /// <summary>
  /// Renders chart in 3D.
  /// </summary>
  public partial class Chart3DRenderer : ChartRenderer
  {
		/// <summary>
		/// Draws a polygon with one side per category at unit radius 1.0, then in normal mode
		/// paints stripes, minor grids, major grids and the outline in that order, so each later
		/// layer covers the earlier ones. In pick mode it draws only the fill in the current pick
		/// color and does not advance pickCounter.
		/// </summary>
		private void DrawWall(RadarCoordinateMapper3D[] mappers, RadarPlotArea plotArea, Wall wall)
		{
			if (wall.Visible)
			{
				bool facing = ChartRenderer2.IsRadarPlotAreaFacing(plotArea);
				// The wall's extent comes from the first mapper only and is taken at radius 1.0,
				// with both flags false, unlike the category-index calls used for grids.
				float x1 = mappers[0].PolarToX(0.75, 1.0, false, false);
				float x2 = mappers[0].PolarToX(0.25, 1.0, false, false);
				float y1 = mappers[0].PolarToY(0.0, 1.0, false, false);
				float y2 = mappers[0].PolarToY(0.5, 1.0, false, false);
				// When the plot area is facing, the slab sits at depth 0 and reaches wall.Width
				// toward smaller z. Otherwise it sits at depth 1 and reaches wall.Width toward
				// larger z. Example: a device depth of 10 with width 2 gives z1=8 and z2=10 when
				// facing; a device depth of 50 gives z1=50 and z2=52 when not facing.
				float z1 = mappers[0].DepthToDevice(facing ? 0.0 : 1.0, false) - (facing ? wall.Width : 0f);
				float z2 = mappers[0].DepthToDevice(facing ? 0.0 : 1.0, false) + (facing ? 0f : wall.Width);
				// Categories.Maximum is truncated to int to get the side count, so 6.0 gives a
				// hexagon.
				int sides = (int)mappers[0].Categories.Maximum;
				Fill fill = styles.ResolveWallFill(wall);
				Line line = styles.ResolveWallBorder(wall);
				if (pickMode)
				{
					Color color = GetPickColor(pickCounter);
					ChartRenderer2.DrawFilledCircle(x1, x2, y1, y2, z1, z2, sides, new SolidFill(color));
				}
				else
				{
					ChartRenderer2.DrawFilledCircle(x1, x2, y1, y2, z1, z2, sides, fill);
					// Stripes and value grids run once per Y axis with that axis's mapper, so
					// mappers needs at least as many entries as plotArea.YAxes. Index grids use
					// mapper 0 only.
					for (int i = 0; i < plotArea.YAxes.Count; i++)
					{
						DrawStripes(mappers[i], plotArea, plotArea.YAxes[i], i);
					}
					DrawIndexMinorGrid(mappers[0], plotArea, plotArea.XAxis);
					for (int j = 0; j < plotArea.YAxes.Count; j++)
					{
						DrawValueMinorGrid(mappers[j], plotArea, plotArea.YAxes[j]);
					}
					DrawIndexMajorGrid(mappers[0], plotArea, plotArea.XAxis);
					for (int k = 0; k < plotArea.YAxes.Count; k++)
					{
						DrawValueMajorGrid(mappers[k], plotArea, plotArea.YAxes[k]);
					}
					ChartRenderer2.DrawCircleOutline(x1, x2, y1, y2, z1, z2, sides, line);
				}
			}
		}
		/// <summary>
		/// Visits every spoke from 0 through Categories.Maximum inclusive at both unit radii and
		/// keeps running minima and maxima of x and y. The result is the axis-aligned box around
		/// the whole band, which DrawStripes passes as the shading bounds of every quad in that
		/// stripe.
		/// </summary>
		private RectangleF GetStripeBounds(RadarCoordinateMapper3D mapper, double from, double to)
		{
			float minY = float.MaxValue;
			float minX = float.MaxValue;
			float maxY = float.MinValue;
			float maxX = float.MinValue;
			for (int count = (int)mapper.Categories.Maximum, i = 0; i <= count; i++)
			{
				float fromX = mapper.PolarToX(i, from, true, true);
				float toX = mapper.PolarToX(i, to, true, true);
				minX = Math.Min(Math.Min(fromX, toX), minX);
				maxX = Math.Max(Math.Max(fromX, toX), maxX);
				float fromY = mapper.PolarToY(i, from, true, true);
				float toY = mapper.PolarToY(i, to, true, true);
				minY = Math.Min(Math.Min(fromY, toY), minY);
				maxY = Math.Max(Math.Max(fromY, toY), maxY);
			}
			return new RectangleF(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Each stripe becomes a ring of quads between the unit radii of stripe.From and stripe.To,
		/// one quad per pair of neighbouring spokes, all at the wall's depth. Stripes of every axis
		/// are drawn in stripe order over the wall fill.
		/// </summary>
		private void DrawStripes(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarValueAxis axis, int axisIndex)
		{
			for (int i = 0; i < axis.Stripes.Count; i++)
			{
				Stripe stripe = axis.Stripes[i];
				Fill fill = styles.ResolveStripeFill(stripe);
				bool facing = ChartRenderer2.IsRadarPlotAreaFacing(plotArea);
				double from = stripe.From;
				double to = stripe.To;
				float fromX = mapper.PolarToX(0.0, mapper.ValueToUnit(from), true, true);
				float toX = mapper.PolarToX(0.0, mapper.ValueToUnit(to), true, true);
				float fromY = mapper.PolarToY(0.0, mapper.ValueToUnit(from), true, true);
				float toY = mapper.PolarToY(0.0, mapper.ValueToUnit(to), true, true);
				float z = mapper.DepthToDevice(facing ? 0.0 : 1.0, false);
				// The XOR of the two inversion flags with (to < from) picks the vertex order.
				// Example: no inversions and from=10, to=20 gives false, so the from-side vertices
				// come first. Inverting one axis, or swapping from and to, starts at the to side
				// instead. Inverting both axes cancels out.
				bool reversed = mapper.Categories.Inverted ^ mapper.ValueScale.Inverted;
				int count = (int)mapper.Categories.Maximum;
				RectangleF bounds = GetStripeBounds(mapper, mapper.ValueToUnit(from), mapper.ValueToUnit(to));
				// ApplyDoubleStep receives the axis and stripe positions before the quads are
				// drawn, and SetFourStepOffset follows after them. Keep that pairing around each
				// stripe's quads.
				ApplyDoubleStep(axisIndex, plotArea.YAxes.Count, i, axis.Stripes.Count);
				// Spoke 0 was computed above. Each pass joins the carried previous spoke to spoke
				// j, so Maximum=5 produces five quads, 0-1 through 4-5.
				for (int j = 1; j <= count; j++)
				{
					float nextFromX = mapper.PolarToX(j, mapper.ValueToUnit(from), true, true);
					float nextToX = mapper.PolarToX(j, mapper.ValueToUnit(to), true, true);
					float nextFromY = mapper.PolarToY(j, mapper.ValueToUnit(from), true, true);
					float nextToY = mapper.PolarToY(j, mapper.ValueToUnit(to), true, true);
					if (reversed ^ to < from)
					{
						ChartRenderer2.DrawShadedQuad(toX, nextToX, nextFromX, fromX, toY, nextToY, nextFromY, fromY, z, fill, bounds);
					}
					else
					{
						ChartRenderer2.DrawShadedQuad(fromX, nextFromX, nextToX, toX, fromY, nextFromY, nextToY, toY, z, fill, bounds);
					}
					// Carry spoke j forward so the next quad starts where this one ended.
					fromX = nextFromX;
					toX = nextToX;
					fromY = nextFromY;
					toY = nextToY;
				}
				SetFourStepOffset();
			}
		}

		/// <summary>
		/// Draws a spoke line from radius 0 to radius 1 at each category break, flat at the wall
		/// depth. The major version below has the same shape but uses CategoryStops.
		/// </summary>
		private void DrawIndexMinorGrid(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarIndexAxis axis)
		{
			if (axis.MinorGridVisible)
			{
				bool facing = ChartRenderer2.IsRadarPlotAreaFacing(plotArea);
				float z = mapper.DepthToDevice(facing ? 0.0 : 1.0, false);
				Line line = styles.ResolveRadarIndexAxisMinorGridLine(axis);
				var minorGrids = mapper.CategoryBreaks;
				foreach (double index in minorGrids)
				{
					float x = mapper.PolarToX(index, 0.0, true, false);
					float y = mapper.PolarToY(index, 0.0, true, false);
					float outerX = mapper.PolarToX(index, 1.0, true, false);
					float outerY = mapper.PolarToY(index, 1.0, true, false);
					ChartRenderer2.DrawLine3D(x, y, z, outerX, outerY, z, line);
				}
			}
		}

		/// <summary>
		/// Draws one polygon ring per value break by joining spoke 0 to spoke 1, spoke 1 to spoke
		/// 2, and so on up to Categories.Maximum. Each ring is drawn in the axis's own mapper at
		/// the wall depth.
		/// </summary>
		private void DrawValueMinorGrid(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarValueAxis axis)
		{
			if (axis.MinorGridVisible)
			{
				bool facing = ChartRenderer2.IsRadarPlotAreaFacing(plotArea);
				float z = mapper.DepthToDevice(facing ? 0.0 : 1.0, false);
				double categoryCount = mapper.Categories.Maximum;
				Line line = styles.ResolveRadarValueAxisMinorGridLine(axis);
				var minorGrids = mapper.ValueBreaks;
				foreach (double value in minorGrids)
				{
					float x = mapper.PolarToX(0.0, value, true, true);
					float y = mapper.PolarToY(0.0, value, true, true);
					// With Maximum=5 this draws the segments 0-1, 1-2, 2-3, 3-4 and 4-5. If
					// Maximum is below 1, no segment is drawn.
					for (double category = 1.0; category <= categoryCount; category += 1.0)
					{
						float nextX = mapper.PolarToX(category, value, true, true);
						float nextY = mapper.PolarToY(category, value, true, true);
						ChartRenderer2.DrawLine3D(x, y, z, nextX, nextY, z, line);
						x = nextX;
						y = nextY;
					}
				}
			}
		}
		/// <summary>
		/// Same spoke lines as the minor index grid, but at CategoryStops and with the major line
		/// style. DrawWall draws these after the minor grids, so they lie on top.
		/// </summary>
		private void DrawIndexMajorGrid(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarIndexAxis axis)
		{
			if (axis.MajorGridVisible)
			{
				bool facing = ChartRenderer2.IsRadarPlotAreaFacing(plotArea);
				float z = mapper.DepthToDevice(facing ? 0.0 : 1.0, false);
				Line line = styles.ResolveRadarIndexAxisMajorGridLine(axis);
				var majorGrids = mapper.CategoryStops;
				foreach (double index in majorGrids)
				{
					float x = mapper.PolarToX(index, 0.0, true, false);
					float y = mapper.PolarToY(index, 0.0, true, false);
					float outerX = mapper.PolarToX(index, 1.0, true, false);
					float outerY = mapper.PolarToY(index, 1.0, true, false);
					ChartRenderer2.DrawLine3D(x, y, z, outerX, outerY, z, line);
				}
			}
		}
		/// <summary>
		/// Same rings as the minor value grid, but at ValueStops and with the major style. In
		/// DrawWall they come after all minor grids.
		/// </summary>
		private void DrawValueMajorGrid(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarValueAxis axis)
		{
			if (axis.MajorGridVisible)
			{
				bool facing = ChartRenderer2.IsRadarPlotAreaFacing(plotArea);
				float z = mapper.DepthToDevice(facing ? 0.0 : 1.0, false);
				double categoryCount = mapper.Categories.Maximum;
				Line line = styles.ResolveRadarValueAxisMajorGridLine(axis);
				var majorGrids = mapper.ValueStops;
				foreach (double value in majorGrids)
				{
					float x = mapper.PolarToX(0.0, value, true, true);
					float y = mapper.PolarToY(0.0, value, true, true);
					for (double category = 1.0; category <= categoryCount; category += 1.0)
					{
						float nextX = mapper.PolarToX(category, value, true, true);
						float nextY = mapper.PolarToY(category, value, true, true);
						ChartRenderer2.DrawLine3D(x, y, z, nextX, nextY, z, line);
						x = nextX;
						y = nextY;
					}
				}
			}
		}
		/// <summary>
		/// Draws a polygon just outside the rim at unit radius 1 + offset/radius, then ticks that
		/// point outward from it. Example: RulerOffset 4, scaleFactor 1.5 and radius 120 give
		/// offset 6, so the ruler lies at 1.05. A minor tick of length 5 scales to 7.5 and ends at
		/// 1 + 13.5/120 = 1.1125.
		/// </summary>
		private void DrawIndexRuler(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarIndexAxis axis)
		{
			if (axis.RulerVisible)
			{
				Line line = styles.ResolveRadarIndexAxisRulerLine(axis);
				// x and y come back as the ruler's point on spoke 0 and then serve as the running
				// previous point for the loop.
				ComputeIndexRulerLayout(mapper, plotArea, axis, out var offset, out var radius, out var x, out var y, out var z);
				for (double count = mapper.Categories.Maximum, category = 1.0; category <= count; category += 1.0)
				{
					float nextX = mapper.PolarToX(category, 1.0 + offset / radius, true, false);
					float nextY = mapper.PolarToY(category, 1.0 + offset / radius, true, false);
					ChartRenderer2.DrawLine3D(x, y, z, nextX, nextY, z, line);
					x = nextX;
					y = nextY;
				}
				if (axis.MinorTickVisible)
				{
					float minorLength = scaleFactor * axis.MinorTickLength;
					var minorGrids = mapper.CategoryBreaks;
					foreach (double index in minorGrids)
					{
						float startX = mapper.PolarToX(index, 1.0 + offset / radius, true, false);
						float startY = mapper.PolarToY(index, 1.0 + offset / radius, true, false);
						float endX = mapper.PolarToX(index, 1.0 + (offset + minorLength) / radius, true, false);
						float endY = mapper.PolarToY(index, 1.0 + (offset + minorLength) / radius, true, false);
						ChartRenderer2.DrawLine3D(startX, startY, z, endX, endY, z, line);
					}
				}
				// Returning here skips only the major ticks; the ruler and minor ticks are already
				// drawn.
				if (!axis.MajorTickVisible)
				{
					return;
				}
				float majorLength = scaleFactor * axis.MajorTickLength;
				var majorGrids = mapper.CategoryStops;
				foreach (double index in majorGrids)
				{
					float startX = mapper.PolarToX(index, 1.0 + offset / radius, true, false);
					float startY = mapper.PolarToY(index, 1.0 + offset / radius, true, false);
					float endX = mapper.PolarToX(index, 1.0 + (offset + majorLength) / radius, true, false);
					float endY = mapper.PolarToY(index, 1.0 + (offset + majorLength) / radius, true, false);
					ChartRenderer2.DrawLine3D(startX, startY, z, endX, endY, z, line);
				}
			}
		}
		/// <summary>
		/// The offset is scaled into device units and then divided by mapper.Radius, which turns it
		/// into a fraction of the unit radius. That fraction is added to the rim radius 1.0 for the
		/// ruler's start point on spoke 0.
		/// </summary>
		private void ComputeIndexRulerLayout(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarIndexAxis axis, out float offset, out float radius, out float x, out float y, out float z)
		{
			bool facing = ChartRenderer2.IsRadarPlotAreaFacing(plotArea);
			offset = scaleFactor * axis.RulerOffset;
			radius = mapper.Radius;
			x = mapper.PolarToX(0.0, 1.0 + offset / radius, true, false);
			y = mapper.PolarToY(0.0, 1.0 + offset / radius, true, false);
			z = mapper.DepthToDevice(facing ? 0.0 : 1.0, false);
		}
		/// <summary>
		/// Draws a vertical ruler at the center's x, moved sideways by the scaled offset: toward
		/// smaller x when facing, toward larger x otherwise. It runs from radius 0 to radius 1
		/// along spoke 0. Ticks extend further in the same direction. Example, facing: offset 4 at
		/// scale 1 puts the line at centerX-4, and a major tick of 6 ends at centerX-10.
		/// </summary>
		private void DrawValueRuler(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarValueAxis axis)
		{
			if (axis.RulerVisible)
			{
				Line line = styles.ResolveRadarValueAxisRulerLine(axis);
				bool facing = ChartRenderer2.IsRadarPlotAreaFacing(plotArea);
				float offset = scaleFactor * axis.RulerOffset;
				float x = mapper.PolarToX(0.0, 0.0, false, false) + (facing ? -1f : 1f) * offset;
				float bottom = mapper.PolarToY(0.0, 0.0, false, false);
				float top = mapper.PolarToY(0.0, 1.0, false, false);
				float z = mapper.DepthToDevice(facing ? 0.0 : 1.0, false);
				ChartRenderer2.DrawLine3D(x, bottom, z, x, top, z, line);
				if (axis.MinorTickVisible)
				{
					float minorLength = scaleFactor * axis.MinorTickLength;
					var minorGrids = mapper.ValueBreaks;
					foreach (double value in minorGrids)
					{
						float startX = x;
						float endX = x + (facing ? -1f : 1f) * minorLength;
						// Only y changes per value because the ruler is vertical. The value is
						// mapped on spoke 0.
						float tickY = mapper.PolarToY(0.0, value, false, true);
						ChartRenderer2.DrawLine3D(startX, tickY, z, endX, tickY, z, line);
					}
				}
				if (!axis.MajorTickVisible)
				{
					return;
				}
				float majorLength = scaleFactor * axis.MajorTickLength;
				var majorGrids = mapper.ValueStops;
				foreach (double value in majorGrids)
				{
					float startX = x;
					float endX = x + (facing ? -1f : 1f) * majorLength;
					float tickY = mapper.PolarToY(0.0, value, false, true);
					ChartRenderer2.DrawLine3D(startX, tickY, z, endX, tickY, z, line);
				}
			}
		}

		/// <summary>
		/// The first series of the plot area goes to the painter as a RadarSeries, or null when
		/// there is none. FontScale is set through the LabelTextRenderer cast. In pick mode the
		/// painter also gets this renderer, so labels can take part in picking. Labels are painted
		/// before the title, both at factor 1.
		/// </summary>
		private void DrawIndexLabels(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarIndexAxis axis)
		{
			RadarSeries series = (plotArea.Series.Count > 0) ? ((RadarSeries)plotArea.Series[0]) : null;
			AxisPainterBase painter = new RadarIndexAxisRenderer(axis, mapper, styles, plotArea, series, pickMode);
			((LabelTextRenderer)painter).FontScale = scaleFactor;
			if (pickMode)
			{
				((LabelTextRenderer)painter).Renderer3D = this;
			}
			if (axis.LabelVisible)
			{
				painter.PaintLabels(1f);
			}
			if (axis.TitleVisible)
			{
				painter.PaintRotatedTitle(1f);
			}
		}
		/// <summary>
		/// Same as the index labels, except that the value axis painter takes no series.
		/// </summary>
		private void DrawValueLabels(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarValueAxis axis)
		{
			AxisPainterBase painter = new RadarValueAxisRenderer(axis, mapper, styles, plotArea, pickMode);
			((LabelTextRenderer)painter).FontScale = scaleFactor;
			if (pickMode)
			{
				((LabelTextRenderer)painter).Renderer3D = this;
			}
			if (axis.LabelVisible)
			{
				painter.PaintLabels(1f);
			}
			if (axis.TitleVisible)
			{
				painter.PaintRotatedTitle(1f);
			}
		}
		/// <summary>
		/// For each finite value that the mapper reports in range, builds a marker box centered on
		/// the point and sized by the resolved marker, spanning this series' depth slot. When
		/// labels are visible and the text is not empty, it also stores label bounds. Indices that
		/// are skipped leave their entries unset, and DrawPoints and DrawPointLabels skip null
		/// entries.
		/// </summary>
		private MarkerCollection2 BuildPointLayout(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarPointSeries series, int seriesIndex)
		{
			var result = new MarkerCollection2(series.Count);
			float gapDepth = series.GapDepth;
			// The slot is seriesIndex ± 1/(2(gapDepth+1)) before mapping to device depth. Example:
			// gapDepth 1 gives ±0.25, so series 2 spans 1.75 to 2.25; gapDepth 0 gives ±0.5, so
			// neighbouring slots touch.
			float frontZ = mapper.GetPointDepth(seriesIndex - 1.0 / (2 * (gapDepth + 1.0)));
			float backZ = mapper.GetPointDepth(seriesIndex + 1.0 / (2 * (gapDepth + 1.0)));
			// Series color is used only when there is more than one series and
			// VaryColorMultiSeries is off.
			bool useSeriesColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
			for (int i = 0; i < series.Count; i++)
			{
				double value = series.Values[i];
				if (ChartHelpers.IsFiniteValue(value) && mapper.IsInRange(i, value, seriesIndex))
				{
					float size = ChartHelpers.GetMarkerSize(styles.ResolveRadarPointMarker(series, seriesIndex, i, useSeriesColor));
					float left = mapper.GetPointX(i, value) - size / 2f;
					float bottom = mapper.GetPointY(i, value) - size / 2f;
					float right = mapper.GetPointX(i, value) + size / 2f;
					float top = mapper.GetPointY(i, value) + size / 2f;
					result.Arrows[i] = new Arrow2(left, bottom, frontZ, right, top, backZ, i);
					if (series.LabelVisible)
					{
						bool customText;
						string text = ChartHelpers.GetPlotPointText(plotArea, series, i, out customText);
						if (text.Length > 0)
						{
							Font font = styles.ResolveSeriesLabelFont(series, seriesIndex, i);
							// A scaled font is a new object, and it is disposed once the bounds
							// are computed. At scale 1 the font from styles is used as is and is
							// not disposed here.
							if (scaleFactor != 1f)
							{
								font = ChartDrawingHelpers.ScaleFont(font, scaleFactor);
							}
							// The label box is placed relative to the marker box and stored by
							// point index, so a label exists only where a marker exists.
							result.Items[i] = new PieLabelRight(base.TitleBounds.Size, left, bottom, frontZ, right, top, backZ, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
							if (scaleFactor != 1f)
							{
								font.Dispose();
							}
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Rebuilds the point layout and draws a filled marker with its border for each entry. The
		/// marker style is resolved again here, so it has to match the style used for sizing in
		/// BuildPointLayout.
		/// </summary>
		private void DrawPoints(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarPointSeries series, int seriesIndex)
		{
			MarkerCollection2 layout = BuildPointLayout(mapper, plotArea, series, seriesIndex);
			bool useSeriesColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
			for (int i = 0; i < series.Count; i++)
			{
				Arrow2 arrow = layout.Arrows[i];
				if (arrow != null)
				{
					float x1 = arrow.X1;
					float y1 = arrow.Y1;
					float z1 = arrow.Z1;
					float x2 = arrow.X2;
					float y2 = arrow.Y2;
					float z2 = arrow.Z2;
					Line line = styles.ResolveRadarPointBorder(series, seriesIndex, i, useSeriesColor);
					Fill fill = styles.ResolveRadarPointFill(series, seriesIndex, i, useSeriesColor);
					Marker marker = styles.ResolveRadarPointMarker(series, seriesIndex, i, useSeriesColor);
					if (pickMode)
					{
						// Each picked marker gets its own counter value. Its id is the current
						// pickIdBits with PickIdFlag, seriesIndex shifted by 40 and the point
						// index shifted by 20. Example: series 2, point 3 adds 0x20000300000. The
						// two fields stay apart while the index is below 2^20. pickIdBits is
						// restored afterwards, so these per-point bits don't carry into later
						// entries.
						pickCounter++;
						Color color = GetPickColor(pickCounter);
						ulong savedBits = pickIdBits;
						pickIdBits = pickIdBits | PickIdFlag | ((ulong)seriesIndex << 40) | ((ulong)i << 20);
						pickIdMap.Add(pickCounter, pickIdBits);
						pickIdBits = savedBits;
						ChartRenderer2.FillMarker(x1, y1, z1, x2, y2, z2, marker, new SolidFill(color));
						ChartRenderer2.DrawBuiltinMarker(x1, y1, z1, x2, y2, z2, marker, new SolidLine(color));
					}
					else
					{
						ChartRenderer2.FillMarker(x1, y1, z1, x2, y2, z2, marker, fill);
						ChartRenderer2.DrawBuiltinMarker(x1, y1, z1, x2, y2, z2, marker, line);
					}
				}
			}
		}

		/// <summary>
		/// Labels are drawn in 2D device space. Both matrices are pushed and reset, with an
		/// orthographic projection of 0..Width by 0..Height and depth -100..100, and both are
		/// popped at the end. The blend function and the enable and disable calls are not undone by
		/// those pops and stay in effect after return.
		/// </summary>
		private void DrawPointLabels(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarPointSeries series, int seriesIndex)
		{
			MarkerCollection2 layout = BuildPointLayout(mapper, plotArea, series, seriesIndex);
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glOrtho(0.0, mapper.Bounds.Width, 0.0, mapper.Bounds.Height, -100.0, 100.0);
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glBlendFunc(770u, 771u);
			OpenGlNative.glEnable(3042u);
			OpenGlNative.glDisable(2929u);
			OpenGlNative.glDisable(2896u);
			SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(pickMode);
			labelRenderer.FontScale = this.scaleFactor;
			for (int i = 0; i < series.Count; i++)
			{
				PaddedTextElement label = layout.Items[i];
				if (label != null)
				{
					// The text is fetched again here because the layout keeps only bounds.
					// customText tells the label renderer whether it came from custom text.
					string labelText = ChartHelpers.GetPlotPointText(plotArea, series, i, out bool customText);
					labelRenderer.DrawBoxLabel(label, labelText, styles, series, seriesIndex, i, pickMode, customText);
				}
			}
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPopMatrix();
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPopMatrix();
		}
		/// <summary>
		/// Band i joins point i-1 to point i when both values are finite and the mapper reports the
		/// pair inside its range. Markers and labels follow the same rules as point series.
		/// previous is updated even for non-finite values, so a gap breaks the line on both sides.
		/// Example: for [1, NaN, 3] there is no band at index 1 because its value is NaN, and none
		/// at index 2 because previous is NaN.
		/// </summary>
		private BandCollection BuildLineLayout(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarLineSeries series, int seriesIndex)
		{
			var result = new BandCollection(series.Count);
			float gapDepth = series.GapDepth;
			float frontZ = mapper.GetPointDepth(seriesIndex - 1.0 / (2 * (gapDepth + 1.0)));
			float backZ = mapper.GetPointDepth(seriesIndex + 1.0 / (2 * (gapDepth + 1.0)));
			double previous = 0.0;
			bool useSeriesColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
			for (int i = 0; i < series.Count; i++)
			{
				double value = series.Values[i];
				if (ChartHelpers.IsFiniteValue(value))
				{
					if (i > 0 && ChartHelpers.IsFiniteValue(previous) && mapper.IsRangeInside(i - 1, previous, seriesIndex, i, value, seriesIndex))
					{
						float fromX = mapper.GetPointX(i - 1, previous);
						float fromY = mapper.GetPointY(i - 1, previous);
						float toX = mapper.GetPointX(i, value);
						float toY = mapper.GetPointY(i, value);
						result.Bands[i] = new Band(fromX, fromY, frontZ, toX, toY, backZ);
					}
					if (mapper.IsInRange(i, value, seriesIndex))
					{
						float size = ChartHelpers.GetMarkerSize(styles.ResolveRadarLinePointMarker(series, seriesIndex, i, useSeriesColor));
						float left = mapper.GetPointX(i, value) - size / 2f;
						float bottom = mapper.GetPointY(i, value) - size / 2f;
						float right = mapper.GetPointX(i, value) + size / 2f;
						float top = mapper.GetPointY(i, value) + size / 2f;
						result.Arrows[i] = new Arrow2(left, bottom, frontZ, right, top, backZ, i);
						if (series.LabelVisible)
						{
							bool customText;
							string text = ChartHelpers.GetPlotPointText(plotArea, series, i, out customText);
							if (text.Length > 0)
							{
								Font font = styles.ResolveSeriesLabelFont(series, seriesIndex, i);
								if (scaleFactor != 1f)
								{
									font = ChartDrawingHelpers.ScaleFont(font, scaleFactor);
								}
								result.Items[i] = new PieLabelRight(base.TitleBounds.Size, left, bottom, frontZ, right, top, backZ, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
								if (scaleFactor != 1f)
								{
									font.Dispose();
								}
							}
						}
					}
				}
				previous = value;
			}
			// Index 0 never gets a band in the loop, because that needs i > 0. It therefore holds
			// the closing band from the last point back to the first, which needs at least two
			// points.
			if (series.CloseContour && series.Count > 1)
			{
				double first = series.Values[0];
				if (ChartHelpers.IsFiniteValue(first) && ChartHelpers.IsFiniteValue(previous) && mapper.IsRangeInside(series.Count - 1, previous, seriesIndex, 0.0, first, seriesIndex))
				{
					float fromX = mapper.GetPointX(series.Count - 1, previous);
					float fromY = mapper.GetPointY(series.Count - 1, previous);
					float toX = mapper.GetPointX(0.0, first);
					float toY = mapper.GetPointY(0.0, first);
					result.Bands[0] = new Band(fromX, fromY, frontZ, toX, toY, backZ);
				}
			}
			return result;
		}
		/// <summary>
		/// Bands are drawn inside SetViewport/ResetViewport with shading bounds that cover the
		/// whole layout. Markers are drawn after the reset, so they come out over the bands. A band
		/// and a marker at the same index get the same series and index bits in pickIdMap, and band
		/// 0 is the closing segment.
		/// </summary>
		private void DrawLines(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarLineSeries series, int seriesIndex)
		{
			BandCollection layout = BuildLineLayout(mapper, plotArea, series, seriesIndex);
			RectangleF bounds = layout.GetBounds();
			SetViewport(mapper);
			bool useSeriesColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
			for (int i = 0; i < series.Count; i++)
			{
				Band band = layout.Bands[i];
				if (band != null)
				{
					float x1 = band.X1;
					float y1 = band.Y1;
					float z1 = band.Z1;
					float x2 = band.X2;
					float y2 = band.Y2;
					float z2 = band.Z2;
					Fill fill = styles.ResolveRadarLineFill(series, seriesIndex, i, useSeriesColor);
					// The border is resolved here but only used outside pick mode, where it
					// outlines the band after the fill.
					Line line = styles.ResolveRadarLineBorder(series, seriesIndex, i, true, useSeriesColor);
					if (pickMode && !(fill is NoFill))
					{
						pickCounter++;
						Color color = GetPickColor(pickCounter);
						ulong savedBits = pickIdBits;
						// This uses the same packing as the point markers: series index from bit
						// 40, segment index from bit 20. Segments with NoFill get no pick entry
						// and are not drawn in pick mode.
						pickIdBits = pickIdBits | PickIdFlag | ((ulong)seriesIndex << 40) | ((ulong)i << 20);
						pickIdMap.Add(pickCounter, pickIdBits);
						pickIdBits = savedBits;
						ChartRenderer2.DrawFilledQuad(x1, y1, z1, x2, y2, z2, new SolidFill(color), bounds);
					}
					else if (!pickMode)
					{
						ChartRenderer2.DrawFilledQuad(x1, y1, z1, x2, y2, z2, fill, bounds);
						ChartRenderer2.DrawLineRectangle(x1, y1, z1, x2, y2, z2, line);
					}
				}
			}
			ResetViewport();
			for (int j = 0; j < series.Count; j++)
			{
				Arrow2 arrow = layout.Arrows[j];
				if (arrow != null)
				{
					float x1 = arrow.X1;
					float y1 = arrow.Y1;
					float z1 = arrow.Z1;
					float x2 = arrow.X2;
					float y2 = arrow.Y2;
					float z2 = arrow.Z2;
					Line line = styles.ResolveRadarLinePointBorder(series, seriesIndex, j, useSeriesColor);
					Fill fill = styles.ResolveRadarLinePointFill(series, seriesIndex, j, useSeriesColor);
					Marker marker = styles.ResolveRadarLinePointMarker(series, seriesIndex, j, useSeriesColor);
					if (pickMode)
					{
						pickCounter++;
						Color color = GetPickColor(pickCounter);
						ulong savedBits = pickIdBits;
						pickIdBits = pickIdBits | PickIdFlag | ((ulong)seriesIndex << 40) | ((ulong)j << 20);
						pickIdMap.Add(pickCounter, pickIdBits);
						pickIdBits = savedBits;
						ChartRenderer2.FillMarker(x1, y1, z1, x2, y2, z2, marker, new SolidFill(color));
						ChartRenderer2.DrawBuiltinMarker(x1, y1, z1, x2, y2, z2, marker, new SolidLine(color));
					}
					else
					{
						ChartRenderer2.FillMarker(x1, y1, z1, x2, y2, z2, marker, fill);
						ChartRenderer2.DrawBuiltinMarker(x1, y1, z1, x2, y2, z2, marker, line);
					}
				}
			}
		}
		/// <summary>
		/// The same label pass as DrawPointLabels, over the line layout. Only indices that have a
		/// marker can have a label.
		/// </summary>
		private void DrawLineLabels(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarLineSeries series, int seriesIndex)
		{
			BandCollection layout = BuildLineLayout(mapper, plotArea, series, seriesIndex);
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glOrtho(0.0, mapper.Bounds.Width, 0.0, mapper.Bounds.Height, -100.0, 100.0);
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glBlendFunc(770u, 771u);
			OpenGlNative.glEnable(3042u);
			OpenGlNative.glDisable(2929u);
			OpenGlNative.glDisable(2896u);
			SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(pickMode);
			labelRenderer.FontScale = this.scaleFactor;
			for (int i = 0; i < series.Count; i++)
			{
				PaddedTextElement label = layout.Items[i];
				if (label != null)
				{
					string labelText = ChartHelpers.GetPlotPointText(plotArea, series, i, out var customText);
					labelRenderer.DrawBoxLabel(label, labelText, styles, series, seriesIndex, i, pickMode, customText);
				}
			}
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPopMatrix();
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPopMatrix();
		}
		/// <summary>
		/// Each Range is a wedge from the center through point i-1 to point i. The contour logic
		/// matches lines, but with no IsRangeInside check on the pair. Instead all four projected
		/// coordinates must be finite. Labels need only IsInRange, and their box starts from the
		/// bare point with both corners at (x, y). No markers are built.
		/// </summary>
		private RangeCollection BuildAreaLayout(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarAreaSeries series, int seriesIndex)
		{
			var result = new RangeCollection(series.Count);
			float gapDepth = series.GapDepth;
			// The wedge apex is polar (0, 0), shared by every range in the series.
			float centerX = mapper.PolarToX(0.0, 0.0, false, false);
			float centerY = mapper.PolarToY(0.0, 0.0, false, false);
			float frontZ = mapper.GetPointDepth(seriesIndex - 1.0 / (2 * (gapDepth + 1.0)));
			float backZ = mapper.GetPointDepth(seriesIndex + 1.0 / (2 * (gapDepth + 1.0)));
			double previous = 0.0;
			for (int i = 0; i < series.Count; i++)
			{
				double value = series.Values[i];
				if (ChartHelpers.IsFiniteValue(value))
				{
					if (i > 0 && ChartHelpers.IsFiniteValue(previous))
					{
						float fromX = mapper.GetPointX(i - 1, previous);
						float fromY = mapper.GetPointY(i - 1, previous);
						float toX = mapper.GetPointX(i, value);
						float toY = mapper.GetPointY(i, value);
						if (ChartHelpers.IsFiniteValue(fromX) && ChartHelpers.IsFiniteValue(fromY) && ChartHelpers.IsFiniteValue(toX) && ChartHelpers.IsFiniteValue(toY))
						{
							result.Ranges[i] = new Range(fromX, fromY, frontZ, toX, toY, backZ, centerX, centerY);
						}
					}
					if (series.LabelVisible && mapper.IsInRange(i, value, seriesIndex))
					{
						float x = mapper.GetPointX(i, value);
						float y = mapper.GetPointY(i, value);
						bool customText;
						string text = ChartHelpers.GetPlotPointText(plotArea, series, i, out customText);
						if (text.Length > 0)
						{
							Font font = styles.ResolveSeriesLabelFont(series, seriesIndex, i);
							if (scaleFactor != 1f)
							{
								font = ChartDrawingHelpers.ScaleFont(font, scaleFactor);
							}
							result.Items[i] = new PieLabelRight(base.TitleBounds.Size, x, y, frontZ, x, y, backZ, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetBounds();
							if (scaleFactor != 1f)
							{
								font.Dispose();
							}
						}
					}
				}
				previous = value;
			}
			// As with lines, index 0 holds the closing wedge from the last point to the first, and
			// it is set only when every coordinate is finite.
			if (series.CloseContour && series.Count > 1)
			{
				double first = series.Values[0];
				if (ChartHelpers.IsFiniteValue(first) && ChartHelpers.IsFiniteValue(previous))
				{
					float fromX = mapper.GetPointX(series.Count - 1, previous);
					float fromY = mapper.GetPointY(series.Count - 1, previous);
					float toX = mapper.GetPointX(0.0, first);
					float toY = mapper.GetPointY(0.0, first);
					if (ChartHelpers.IsFiniteValue(fromX) && ChartHelpers.IsFiniteValue(fromY) && ChartHelpers.IsFiniteValue(toX) && ChartHelpers.IsFiniteValue(toY))
					{
						result.Ranges[0] = new Range(fromX, fromY, frontZ, toX, toY, backZ, centerX, centerY);
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Draws every wedge's filled faces, then, outside pick mode, all the outlines in a second
		/// pass, so the outlines sit over every fill. Both passes run inside the viewport. Pick ids
		/// use the same series and index packing as markers.
		/// </summary>
		private void DrawAreas(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarAreaSeries series, int seriesIndex)
		{
			RangeCollection layout = BuildAreaLayout(mapper, plotArea, series, seriesIndex);
			RectangleF bounds = layout.GetBounds();
			bool closeContour = series.CloseContour;
			bool isLinear = mapper.IsLinear;
			SetViewport(mapper);
			for (int i = 0; i < series.Count; i++)
			{
				Range range = layout.Ranges[i];
				if (range != null)
				{
					float x1 = range.X1;
					float y1 = range.Y1;
					float z1 = range.Z1;
					float x2 = range.X2;
					float y2 = range.Y2;
					float z2 = range.Z2;
					float centerX = range.X3;
					float centerY = range.Y3;
					Fill fill = styles.ResolveRadarAreaFill(series, seriesIndex, i);
					// With an open contour, wedge 1 is the first one, since index 0 is empty, and
					// Count-1 is the last. Example: Count 5 gives wedges 1 to 4, with isFirst at 1
					// and isLast at 4. With a closed contour both flags stay false.
					bool isFirst = !closeContour && i == 1;
					bool isLast = !closeContour && i == series.Count - 1;
					if (pickMode)
					{
						pickCounter++;
						Color color = GetPickColor(pickCounter);
						ulong savedBits = pickIdBits;
						pickIdBits = pickIdBits | PickIdFlag | ((ulong)seriesIndex << 40) | ((ulong)i << 20);
						pickIdMap.Add(pickCounter, pickIdBits);
						pickIdBits = savedBits;
						ChartRenderer2.DrawFilledPrismFaces(centerX, x1, x2, centerY, y1, y2, z1, z2, isFirst, isLast, isLinear, new SolidFill(color), bounds);
					}
					else
					{
						ChartRenderer2.DrawFilledPrismFaces(centerX, x1, x2, centerY, y1, y2, z1, z2, isFirst, isLast, isLinear, fill, bounds);
					}
				}
			}
			if (!pickMode)
			{
				for (int j = 0; j < series.Count; j++)
				{
					Range range = layout.Ranges[j];
					if (range != null)
					{
						float x1 = range.X1;
						float y1 = range.Y1;
						float z1 = range.Z1;
						float x2 = range.X2;
						float y2 = range.Y2;
						float z2 = range.Z2;
						float centerX = range.X3;
						float centerY = range.Y3;
						Line line = styles.ResolveRadarAreaBorder(series, seriesIndex, j);
						bool isFirst = !closeContour && j == 1;
						bool isLast = !closeContour && j == series.Count - 1;
						ChartRenderer2.DrawPrismOutline(centerX, x1, x2, centerY, y1, y2, z1, z2, isFirst, isLast, line);
					}
				}
			}
			ResetViewport();
		}
		/// <summary>
		/// The same label pass as for points and lines, over the area layout's label bounds.
		/// </summary>
		private void DrawAreaLabels(RadarCoordinateMapper3D mapper, RadarPlotArea plotArea, RadarAreaSeries series, int seriesIndex)
		{
			RangeCollection layout = BuildAreaLayout(mapper, plotArea, series, seriesIndex);
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glOrtho(0.0, mapper.Bounds.Width, 0.0, mapper.Bounds.Height, -100.0, 100.0);
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPushMatrix();
			OpenGlNative.glLoadIdentity();
			OpenGlNative.glBlendFunc(770u, 771u);
			OpenGlNative.glEnable(3042u);
			OpenGlNative.glDisable(2929u);
			OpenGlNative.glDisable(2896u);
			SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(pickMode);
			labelRenderer.FontScale = this.scaleFactor;
			for (int i = 0; i < series.Count; i++)
			{
				PaddedTextElement label = layout.Items[i];
				if (label != null)
				{
					string labelText = ChartHelpers.GetPlotPointText(plotArea, series, i, out bool customText);
					labelRenderer.DrawBoxLabel(label, labelText, styles, series, seriesIndex, i, pickMode, customText);
				}
			}
			OpenGlNative.glMatrixMode(5889u);
			OpenGlNative.glPopMatrix();
			OpenGlNative.glMatrixMode(5888u);
			OpenGlNative.glPopMatrix();
		}
		/// <summary>
		/// Works in two phases. It first collects legend entries across all plot areas, filtered by
		/// visibility and LegendAreaId. It then measures every label and places the entries in a
		/// row or a column. Entries are inserted at the front while reverse is true, which reverses
		/// their order.
		/// </summary>
		private LayoutFrame BuildLegendLayout(Graphics graphics, RectangleF bounds, ChartModel model, LegendArea legend)
		{
			LayoutFrame result = new LayoutFrame();
			Font font = styles.ResolveLegendAreaTextFont(legend);
			bool reverse = legend.Vertical;
			if (scaleFactor != 1f)
			{
				font = ChartDrawingHelpers.ScaleFont(font, scaleFactor);
			}
			bool vertical = legend.Vertical;
			for (int plotIndex = 0; plotIndex < model.PlotAreas.Count; plotIndex++)
			{
				PlotArea plotArea = model.PlotAreas[plotIndex];
				for (int seriesIndex = 0; seriesIndex < plotArea.Series.Count; seriesIndex++)
				{
					Series series = plotArea.Series[seriesIndex];
					// reverse starts as legend.Vertical and is carried from series to series and
					// across plot areas. It is updated before the visibility and legend-id filter,
					// so series that are skipped still change it.
					reverse = reverse && (
						series is StackedAreaSeries || 
						series is StackedBarSeries || 
						series is StackedLineSeries || 
						series is StackedPointSeries
					);
					if (!reverse && legend.Vertical)
					{
						if (series is ClusteredBarSeries || series is BarSeries)
						{
							if (plotArea is YPlotArea)
							{
								reverse = !((YPlotArea)plotArea).Vertical;
							}
						}
					}
					if (plotArea is YPlotArea & reverse)
					{
						reverse &= ((YPlotArea)plotArea).Vertical;
					}
					if (!GetSeriesVisible(series) || series.LegendAreaId != legend.LegendAreaId)
					{
						continue;
					}
					// Each visible child gets its own entry. Under vary colors, with
					// VaryColorMultiSeries set, a pie or radar-area parent, or fewer than two
					// children, only the first child of the first series adds entries, one per
					// point. Every other child under those conditions adds none.
					if (series is ICompositeSeries)
					{
						IList<Series> children = ((ICompositeSeries)series).Series;
						for (int childIndex = 0; childIndex < children.Count; childIndex++)
						{
							Series child = children[childIndex];
							if (!GetSeriesVisible(child))
							{
								continue;
							}
							// The pie and area test looks at the parent series, not at the child.
							bool isPieOrArea = series is PieSeries || series is RadarAreaSeries;
							if (ChartHelpers.GetVaryColors(child))
							{
								if (plotArea.VaryColorMultiSeries | isPieOrArea || children.Count < 2)
								{
									if (seriesIndex != 0 || childIndex != 0)
									{
										continue;
									}
									for (int pointIndex = 0; pointIndex < child.Count; pointIndex++)
									{
										if (reverse)
										{
											result.Entries.Insert(0, new SeriesPointInfo(child, plotIndex, seriesIndex, childIndex, pointIndex));
										}
										else
										{
											result.Entries.Add(new SeriesPointInfo(child, plotIndex, seriesIndex, childIndex, pointIndex));
										}
									}
									continue;
								}
							}
							if (reverse)
							{
								result.Entries.Insert(0, new SeriesPointInfo(child, plotIndex, seriesIndex, childIndex));
							}
							else
							{
								result.Entries.Add(new SeriesPointInfo(child, plotIndex, seriesIndex, childIndex));
							}
						}
					}
					else
					{
						bool isPieOrArea = series is PieSeries || series is RadarAreaSeries;
						if (ChartHelpers.GetVaryColors(series))
						{
							// A plain series under the same vary-color conditions adds one entry
							// per point, but only when it is series 0; other such series add
							// nothing. The -1 fills the parent-series slot that composite entries
							// use.
							if (plotArea.VaryColorMultiSeries | isPieOrArea || plotArea.Series.Count < 2)
							{
								if (seriesIndex != 0)
								{
									continue;
								}
								for (int pointIndex = 0; pointIndex < series.Count; pointIndex++)
								{
									if (reverse)
									{
										result.Entries.Insert(0, new SeriesPointInfo(series, plotIndex, -1, seriesIndex, pointIndex));
									}
									else
									{
										result.Entries.Add(new SeriesPointInfo(series, plotIndex, -1, seriesIndex, pointIndex));
									}
								}
								continue;
							}
						}
						if (reverse)
						{
							result.Entries.Insert(0, new SeriesPointInfo(series, plotIndex, -1, seriesIndex));
						}
						else
						{
							result.Entries.Add(new SeriesPointInfo(series, plotIndex, -1, seriesIndex));
						}
					}
				}
			}
			PaddingF padding = legend.Padding;
			// Padding is given in points and converted to pixels as DPI/72. Example: 6 pt at 96
			// dpi gives 8 px.
			float paddingLeft = padding.Left * graphics.DpiX / 72f;
			float paddingTop = padding.Top * graphics.DpiY / 72f;
			float paddingRight = padding.Right * graphics.DpiX / 72f;
			float paddingBottom = padding.Bottom * graphics.DpiY / 72f;
			float horizontalGap = 3f;
			float verticalGap = 3f;
			// The marker is a square whose side is the font's size in points, converted to pixels.
			// Example: 9 pt at 96 dpi gives 12 px.
			float markerWidth = font.SizeInPoints * graphics.DpiX / 72f;
			float markerHeight = font.SizeInPoints * graphics.DpiY / 72f;
			float maxWidth = 0f;
			float maxHeight = 0f;
			// The first pass finds the widest entry and the tallest row. In a column every row
			// steps by that maximum height.
			for (int n = 0; n < result.Entries.Count; n++)
			{
				SeriesPointInfo entry = result.Entries[n];
				SizeF textSize = graphics.MeasureString(entry.Label, font);
				float width = markerWidth + textSize.Width;
				float height = Math.Max(markerWidth, textSize.Height);
				maxWidth = Math.Max(maxWidth, width);
				maxHeight = Math.Max(maxHeight, height);
			}
			float x = paddingLeft;
			float y = paddingTop;
			// The second pass puts each marker at the cursor with its label to the right. A column
			// advances y by maxHeight + 3, while a row advances x by that entry's own width + 3.
			for (int entryIndex = 0; entryIndex < result.Entries.Count; entryIndex++)
			{
				SeriesPointInfo entry = result.Entries[entryIndex];
				SizeF textSize = graphics.MeasureString(entry.Label, font);
				float width = markerWidth + textSize.Width;
				float markerX = x;
				float markerY = y;
				float labelX = x + markerWidth;
				float labelY = y;
				entry.Bounds = new RectangleF(markerX, markerY, markerWidth, markerHeight);
				entry.LabelBounds = new RectangleF(labelX, labelY, textSize.Width, textSize.Height);
				if (vertical)
				{
					y += maxHeight + verticalGap;
					continue;
				}
				x += width + horizontalGap;
			}
			// Removes the gap after the last entry. Example, in a row: widths 40 and 50 with
			// padding 5 move x to 48 and then 101, and taking off 3 leaves 98.
			if (0 < result.Entries.Count)
			{
				if (vertical)
				{
					y -= verticalGap;
				}
				else
				{
					x -= horizontalGap;
				}
			}
			// The cross-axis size is added only here, because the stepping loop already summed the
			// main axis: maxWidth for a column and maxHeight for a row.
			float totalWidth = x + (vertical ? maxWidth : 0f) + paddingRight;
			float totalHeight = y + (vertical ? 0f : maxHeight) + paddingBottom;
			// Location.X is a fraction across the bounds, and AlignmentX shifts the legend by that
			// fraction of its own width. Example: X 0, width 400, Location.X 0.5, AlignmentX 0.5
			// and totalWidth 100 give 150. Location.Y is measured up from the bottom edge, and
			// AlignmentY adds that fraction of the height.
			float left = bounds.X + legend.Location.X * bounds.Width - legend.AlignmentX * totalWidth;
			float top = bounds.Y + (1f - legend.Location.Y) * bounds.Height + legend.AlignmentY * totalHeight;
			result.X = left;
			result.Y = left + totalWidth;
			result.Width = top;
			result.Height = top - totalHeight;
			// Dispose only the scaled copy; at scale 1 the font from styles is left alone.
			if (scaleFactor != 1f)
			{
				font.Dispose();
			}
			return result;
		}
	}
}
