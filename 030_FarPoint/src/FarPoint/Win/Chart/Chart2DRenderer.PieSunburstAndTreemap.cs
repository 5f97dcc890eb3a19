/*
 * Lays out, paints and hit-tests pie, sunburst and treemap plot areas for the 2D renderer, and
 * paints XYZ line series with their labels. Each chart kind takes the same path: a layout object
 * is built from the plot-area size and GetPlotRectangle, then geometry is computed from it per
 * series (pie slices, a sunburst arc tree, treemap node boxes). Painting and hit testing rebuild
 * that geometry the same way, so a click resolves to the shape that was drawn. Sunburst and
 * treemap handle only the first visible series. Treemap painting runs in ordered passes (fills,
 * headers, borders, labels, reverse borders), and the highlight state carried in the ValueHolder
 * decides what is dimmed.
 */
using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	public partial class Chart2DRenderer : ChartRenderer
	{
		/// <summary>
		/// Draws an XYZ line series in two phases: the connecting segments, clipped to the plot
		/// bounds, then the point markers without that clip. The geometry comes from
		/// BuildLineLayout, and PaintLineLabels rebuilds the same layout.
		/// </summary>
		private void PaintLineSeries(System.Drawing.Graphics graphics, Plot2DTransform rectangleF, XYZPlotArea plotArea, XYZLineSeries series, int i)
		{
			BarGroup areaPlotSegment = this.BuildLineLayout(graphics, rectangleF, plotArea, series, i);
			// The clip is saved and narrowed only for the segment phase. It is restored before the
			// markers are drawn, so a marker that sits on the edge of the plot is not cut in half.
			System.Drawing.Drawing2D.GraphicsState graphicsState = graphics.Save();
			graphics.IntersectClip(rectangleF.PlotBounds);
			// True only when the plot has more than one series and VaryColorMultiSeries is off.
			// For example, three series with the option off give true.
			bool varyPointColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
			// Starts at 1, so Bars[0] is never drawn here. Any later entry may be null and is then
			// skipped.
			for (int i2 = 1; i2 < series.Count; i2++)
			{
				BarSeriesItem areaPlotSegment2 = areaPlotSegment.Bars[i2];
				if (areaPlotSegment2 != null)
				{
					// The border is resolved once per bar and shared by every segment of that bar.
					Line curve = this.styleProvider.ResolveXYZLineBorder(series, i, i2, varyPointColor);
					for (int j = 0; j < areaPlotSegment2.Segments.Length; j++)
					{
						BarSegment areaPlotPoint = areaPlotSegment2.Segments[j];
						if (areaPlotPoint != null)
						{
							float x = areaPlotPoint.Left;
							float y = areaPlotPoint.Top;
							float x2 = areaPlotPoint.Right;
							float y2 = areaPlotPoint.Bottom;
							// The segment's Left/Top and Right/Bottom values are the two end
							// points of a line, not the corners of a box.
							ChartDrawingHelpers.DrawClippedLine(graphics, x, y, x2, y2, curve);
						}
					}
				}
			}
			graphics.Restore(graphicsState);
			// Marker loop starts at 0, so the first point gets a marker even though it has no
			// segment.
			for (int i3 = 0; i3 < series.Count; i3++)
			{
				IndexedElement linearPlotPoint = areaPlotSegment.Points[i3];
				if (linearPlotPoint != null)
				{
					float x3 = linearPlotPoint.LeftMargin;
					float y3 = linearPlotPoint.TopMargin;
					float x4 = linearPlotPoint.RightMargin;
					float y4 = linearPlotPoint.BottomMargin;
					Line curve2 = this.styleProvider.ResolveXYZLinePointBorder(series, i, i3, varyPointColor);
					Fill fill = this.styleProvider.ResolveXYZLinePointFill(series, i, i3, varyPointColor);
					Marker marker = this.styleProvider.ResolveXYZLinePointMarker(series, i, i3, varyPointColor);
					// The marker is filled before it is outlined, so the outline stays visible
					// over the fill.
					ChartDrawingHelpers.FillMarker(graphics, x3, y3, x4, y4, marker, fill);
					ChartDrawingHelpers.DrawMarker(graphics, x3, y3, x4, y4, marker, curve2);
					// The fill is resolved anew for each point, so its resources are released
					// right after that point is drawn.
					fill.ReleaseResources(this.AntiAlias);
				}
			}
		}

		/// <summary>
		/// Rebuilds the line layout used by PaintLineSeries and draws only its label boxes. Label
		/// positions therefore match the markers. Points whose label box is null get no text.
		/// </summary>
		private void PaintLineLabels(System.Drawing.Graphics graphics, Plot2DTransform rectangleF, XYZPlotArea plotArea, XYZLineSeries series, int i)
		{
			BarGroup areaPlotSegment = this.BuildLineLayout(graphics, rectangleF, plotArea, series, i);
			SeriesLabelRenderer drawLabel = new SeriesLabelRenderer(false);
			// Text antialiasing follows the renderer's AntiAlias setting, and fonts scale by
			// lineScale.
			drawLabel.IsActive = this.AntiAlias;
			drawLabel.FontScale = this.lineScale;
			for (int j = 0; j < series.Count; j++)
			{
				PaddedTextElement labelBox = areaPlotSegment.Labels[j];
				if (labelBox != null)
				{
					bool labelFlag;
					// The flag returned with the text is passed on unchanged to DrawSeriesLabel.
					string label = ChartHelpers.GetPlotPointText(plotArea, series, j, out labelFlag);
					drawLabel.DrawSeriesLabel(graphics, labelBox, label, this.styleProvider, series, i, j, labelFlag);
				}
			}
		}

		/// <summary>
		/// Tests only the first visible sunburst series. The loop breaks after that series even
		/// when it reports no hit, so later series are never tried. Returns null when no series is
		/// visible or nothing is hit.
		/// </summary>
		private HitTest HitTestSunburst(System.Drawing.Graphics graphics, RectangleF rectangleF, ChartModel chartModel, SunburstPlotArea plotArea, float f, float f2)
		{
			HitTest result = null;
			PieLayoutMetrics drawSunburstPlotSegment = this.CreateSunburstLayout(graphics, rectangleF, chartModel, plotArea);
			if (plotArea.Series.Count > 0)
			{
				for (int i = 0; i < plotArea.Series.Count; i++)
				{
					SunburstSeries series = (SunburstSeries)plotArea.Series[i];
					if (this.GetSeriesVisible(series))
					{
						result = this.HitTestSunburstSeries(graphics, drawSunburstPlotSegment, plotArea, series, i, f, f2);
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Tries the visible pie series in order and stops at the first non-null result. The
		/// earliest series whose slice contains the point wins, and null means no slice was hit.
		/// </summary>
		private HitTest HitTestPie(System.Drawing.Graphics graphics, RectangleF rectangleF, ChartModel chartModel, PiePlotArea plotArea, float f, float f2)
		{
			HitTest result = null;
			PieLayoutMetrics drawPlotSegment = this.CreatePieLayout(graphics, rectangleF, chartModel, plotArea);
			for (int i = 0; result == null && i < plotArea.Series.Count; i++)
			{
				PieSeries series = (PieSeries)plotArea.Series[i];
				if (this.GetSeriesVisible(series))
				{
					result = this.HitTestPieSeries(graphics, drawPlotSegment, plotArea, series, i, f, f2);
				}
			}
			return result;
		}

		/// <summary>
		/// Paints in two passes. All slice shapes of every visible series are drawn first, then
		/// DrawPie runs for each series. Whatever DrawPie adds therefore lies over all rings and is
		/// not covered by a later series' fills.
		/// </summary>
		private void PaintPie(System.Drawing.Graphics graphics, RectangleF rectangleF, ChartModel chartModel, PiePlotArea plotArea)
		{
			PieLayoutMetrics drawPlotSegment = this.CreatePieLayout(graphics, rectangleF, chartModel, plotArea);
			for (int i = 0; i < plotArea.Series.Count; i++)
			{
				PieSeries series = (PieSeries)plotArea.Series[i];
				if (this.GetSeriesVisible(series))
				{
					this.PaintPieSeries(graphics, drawPlotSegment, plotArea, series, i);
				}
			}
			for (int i2 = 0; i2 < plotArea.Series.Count; i2++)
			{
				PieSeries series2 = (PieSeries)plotArea.Series[i2];
				if (this.GetSeriesVisible(series2))
				{
					this.DrawPie(graphics, drawPlotSegment, plotArea, series2, i2);
				}
			}
		}

		/// <summary>
		/// Draws the back wall first, then only the first visible series. Its shapes are drawn by
		/// PaintSunburstSeries, and DrawSunburst follows over them.
		/// </summary>
		private void PaintSunburst(System.Drawing.Graphics graphics, RectangleF rectangleF, ChartModel chartModel, SunburstPlotArea plotArea, ValueHolder eventArgs)
		{
			PieLayoutMetrics drawSunburstPlotSegment = this.CreateSunburstLayout(graphics, rectangleF, chartModel, plotArea);
			this.DrawSunburstBackWall(graphics, rectangleF, chartModel, plotArea);
			if (plotArea.Series.Count > 0)
			{
				for (int i = 0; i < plotArea.Series.Count; i++)
				{
					SunburstSeries series = (SunburstSeries)plotArea.Series[i];
					if (this.GetSeriesVisible(series))
					{
						this.PaintSunburstSeries(graphics, drawSunburstPlotSegment, plotArea, series, i, eventArgs);
						this.DrawSunburst(graphics, drawSunburstPlotSegment, plotArea, series, 0);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Builds the treemap layout. ScaleX and ScaleY are the plot-area Size fractions multiplied
		/// by the rectangle's extent after FromPointsX/FromPointsY, and Bounds comes from
		/// GetPlotRectangle.
		/// </summary>
		private PlotScale CreateTreemapLayout(System.Drawing.Graphics graphics, RectangleF rectangleF, ChartModel chartModel, TreemapPlotArea plotArea)
		{
			PlotScale result = new PlotScale();
			result.ScaleX = plotArea.Size.Width * ChartDrawingHelpers.FromPointsX(graphics, rectangleF.Width);
			result.ScaleY = plotArea.Size.Height * ChartDrawingHelpers.FromPointsY(graphics, rectangleF.Height);
			result.Bounds = this.GetPlotRectangle(graphics, rectangleF, chartModel, plotArea);
			return result;
		}

		/// <summary>
		/// Creates the root layout over the plot bounds and then lays out labels. A header gap is
		/// reserved only in Banner label mode with tree depth above 2: DefaultGapSize × lineScale ×
		/// DPI factor. The factor is 1 when isScaleDev1 is set, otherwise DpiX/96; at 144 DPI it is
		/// 1.5. In every other case the gap is 0.
		/// </summary>
		private TreeNodeLayout CreateTreemapRoot(System.Drawing.Graphics graphics, PlotScale drawTreemapPlotSegment, TreemapPlotArea plotArea, TreemapSeries series, int index, bool isScaleDev1)
		{
			TreeNodeLayout result = new TreeNodeLayout(index, drawTreemapPlotSegment.Bounds, series.TreeData.Root, 0f, series.LabelOption == LabelOption.Banner && series.TreeData.Depth > 2 ? (ChartDrawingHelpers.DefaultGapSize * this.lineScale * ((!isScaleDev1) ? (graphics.DpiX / 96f) : 1f)) : 0f);
			this.LayoutTreemapRoots(graphics, drawTreemapPlotSegment, plotArea, series, index, result);
			return result;
		}

		/// <summary>
		/// Does nothing when the root has no nodes. Only top-level nodes with a positive TotalValue
		/// get their labels laid out; nodes with zero or negative totals keep the Bounds they
		/// already have.
		/// </summary>
		private void LayoutTreemapRoots(System.Drawing.Graphics graphics, PlotScale drawTreemapPlotSegment, TreemapPlotArea plotArea, TreemapSeries series, int index, TreeNodeLayout treemapPlotSegment)
		{
			if (treemapPlotSegment.Nodes == null)
			{
				return;
			}
			for (int i = 0; i < treemapPlotSegment.Nodes.Count; i++)
			{
				if (treemapPlotSegment.Nodes[i].TreeNode.TotalValue > 0.0)
				{
					this.LayoutTreemapNode(graphics, plotArea, series, treemapPlotSegment.Nodes[i], index, true);
				}
			}
		}

		/// <summary>
		/// Computes a node's label rectangle into Bounds, then recurses with forceCalculate false.
		/// Top-level calls always compute. Deeper down, only leaves (Children null) are recomputed,
		/// and inner nodes keep their existing Bounds.
		/// </summary>
		private void LayoutTreemapNode(System.Drawing.Graphics graphics, TreemapPlotArea plotArea, TreemapSeries series, TreeNodeBox nodePlotSegment, int index, bool forceCalculate)
		{
			bool labelFlag;
			string text = ChartHelpers.GetPlotPointText(plotArea, series, nodePlotSegment.PointIndex, out labelFlag);
			if (forceCalculate || nodePlotSegment.Children == null)
			{
				Font font = this.styleProvider.ResolveSeriesLabelFont(series, index, nodePlotSegment.PointIndex);
				bool flag = false;
				// TitleBounds acts as a font scale factor here. When it is not 1, a scaled copy of
				// the font is made and flagged, so that copy is disposed after measuring.
				if (this.TitleBounds != 1f)
				{
					font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
					flag = true;
				}
				// Measures the text against the node's content size.
				EmptyTextElement labelMeasurer = new EmptyTextElement(graphics, nodePlotSegment.ContentBounds.Size, text, font, series.LabelTextDirection, nodePlotSegment.PointIndex);
				PaddedTextElement labelBox = null;
				Line line = this.styleProvider.GetTreemapBorder(series, index, nodePlotSegment.PointIndex);
				// With no border style, the default solid line supplies the width used as an inset
				// below. A border that is not a SolidLine counts as width 0.
				if (line == null)
				{
					line = this.styleProvider.CreateDefaultSolidLine();
				}
				float num = 0f;
				if (line is SolidLine)
				{
					num = ((SolidLine)line).Width;
				}
				// A top-level node with children has its text measured again against an unlimited
				// size. Its label box is then not limited to the node's content size.
				if (forceCalculate && nodePlotSegment.Children != null && nodePlotSegment.Children.Count > 0)
				{
					labelBox = labelMeasurer.GetOwner();
					TreeNodeBox nodePlotSegment2 = nodePlotSegment.Children[0];
					while (nodePlotSegment2.Children != null && nodePlotSegment2.Children.Count > 0)
					{
						nodePlotSegment2 = nodePlotSegment2.Children[0];
					}
					float width = nodePlotSegment2.ContentBounds.Width;
					float height = nodePlotSegment2.ContentBounds.Height;
					labelMeasurer = new EmptyTextElement(graphics, new SizeF(float.MaxValue, float.MaxValue), text, font, series.LabelTextDirection, nodePlotSegment.PointIndex);
				}
				labelBox = labelMeasurer.GetOwner();
				// Fixed padding between the label and the node's edges.
				float num2 = 3.5f;
				// Label width and height are rounded up to whole units.
				float width2 = (float)Math.Ceiling((double)(labelBox.RightMargin - ((PositionedItem)labelBox).LeftMargin));
				float height2 = (float)Math.Ceiling((double)(labelBox.BottomMargin - labelBox.TopMargin));
				float val = nodePlotSegment.ContentBounds.X + num2;
				float val2;
				// A leaf's label sits at the bottom, but never above top + padding. With content Y
				// 10, height 100, label height 20 and border 1: 10+100−20−1−3.5 = 85.5, which
				// beats the floor of 13.5. A label 100 high would fall back to 13.5.
				if (nodePlotSegment.Children == null)
				{
					val2 = Math.Max(nodePlotSegment.ContentBounds.Y + nodePlotSegment.ContentBounds.Height - height2 - num - num2, nodePlotSegment.ContentBounds.Y + num2);
				}
				else
				{
					// A node with children gets its label at the top, just inside the border and
					// padding.
					val2 = nodePlotSegment.ContentBounds.Y + num + num2;
				}
				// If the label would run past the content bottom, its height is cut to fit, and it
				// can shrink to 0.
				if (val2 + height2 > nodePlotSegment.ContentBounds.Bottom)
				{
					height2 = Math.Max(0f, nodePlotSegment.ContentBounds.Bottom - val2 - num);
				}
				// Width is clipped against the right edge the same way.
				if (val + width2 > nodePlotSegment.ContentBounds.Right)
				{
					width2 = Math.Max(0f, nodePlotSegment.ContentBounds.Right - val - num);
				}
				nodePlotSegment.Bounds = new RectangleF(val, val2, width2, height2);
				if (flag)
				{
					font.Dispose();
				}
			}
			// Children are always visited, but with forceCalculate false only leaf labels are
			// recomputed.
			if (nodePlotSegment.Children != null)
			{
				for (int i = 0; i < nodePlotSegment.Children.Count; i++)
				{
					this.LayoutTreemapNode(graphics, plotArea, series, nodePlotSegment.Children[i], index, false);
				}
			}
		}

		/// <summary>
		/// Draws the back wall, then paints only the first visible treemap series.
		/// </summary>
		private void PaintTreemap(System.Drawing.Graphics graphics, RectangleF rectangleF, ChartModel chartModel, TreemapPlotArea plotArea, ValueHolder eventArgs)
		{
			PlotScale drawTreemapPlotSegment = this.CreateTreemapLayout(graphics, rectangleF, chartModel, plotArea);
			this.DrawTreemapBackWall(graphics, rectangleF, chartModel, plotArea);
			if (plotArea.Series.Count > 0)
			{
				for (int i = 0; i < plotArea.Series.Count; i++)
				{
					TreemapSeries series = (TreemapSeries)plotArea.Series[i];
					if (this.GetSeriesVisible(series))
					{
						this.PaintTreemapSeries(graphics, drawTreemapPlotSegment, plotArea, series, i, eventArgs);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Paints one treemap series. The first loop goes over the top-level nodes from last to
		/// first and draws, for each, the subtree fills, an optional banner header, the subtree
		/// borders and the labels. The second loop again goes last to first and draws header
		/// outlines and reverse-order borders. These come after every node's fills, so a sibling
		/// painted later cannot cover them.
		/// </summary>
		private void PaintTreemapSeries(System.Drawing.Graphics graphics, PlotScale drawTreemapPlotSegment, TreemapPlotArea plotArea, TreemapSeries s, int index, ValueHolder eventArgs)
		{
			// When the device context reads Stage2, the DPI factor for the header gap is 1 instead
			// of DpiX/96.
			bool isScaleDev = ChartHelpers.ReadDeviceContextObject(graphics) == GdiNative.PixelStage.Stage2;
			TreeNodeLayout treemapPlotSegment = this.CreateTreemapRoot(graphics, drawTreemapPlotSegment, plotArea, s, index, isScaleDev);
			// With no top-level nodes there is nothing to paint.
			if (treemapPlotSegment.Nodes == null)
			{
				return;
			}
			TreeNodeBox levelOnePlotSegment = null;
			Line line = s.Border;
			Line line2 = null;
			Line highlightPenLevel = null;
			Line nodeBorderPen = null;
			Fill nodeFill = null;
			// Banner mode needs the Banner label option and a depth above 2, the same condition
			// CreateTreemapRoot uses to reserve the gap.
			bool flag = s.LabelOption == LabelOption.Banner && s.TreeData.Depth > 2;
			// Header height, computed with the same formula as the gap in CreateTreemapRoot.
			float num = ChartDrawingHelpers.DefaultGapSize * this.lineScale * (isScaleDev ? 1f : (graphics.DpiX / 96f));
			RectangleF empty = RectangleF.Empty;
			SeriesInfo seriesInfo = eventArgs.Value as SeriesInfo;
			// Highlighting is active only when the event value is a SeriesInfo that targets a
			// TreemapSeries.
			bool flag2 = seriesInfo != null && seriesInfo.TargetObject is TreemapSeries;
			line2 = this.styleProvider.CreateDefaultSolidLine();
			for (int i = treemapPlotSegment.Nodes.Count - 1; i >= 0; i--)
			{
				levelOnePlotSegment = treemapPlotSegment.Nodes[i];
				float num2 = 0f;
				Fill fill = s.Fill;
				// The inherited fill is the series fill when one is set. Otherwise it is a default
				// fill keyed by the parent's PointIndex, or by the node's ChildNodeIndex when the
				// parent is missing or has PointIndex −1. Sibling nodes under such a parent
				// therefore get successive default fills.
				Fill parentFill = fill;
				if (parentFill == null)
				{
					if (levelOnePlotSegment.TreeNode.Parent != null && levelOnePlotSegment.TreeNode.Parent.PointIndex != -1)
					{
						parentFill = this.styleProvider.GetTreemapDefaultFill(s, index, levelOnePlotSegment.TreeNode.Parent.PointIndex);
					}
					else
					{
						parentFill = this.styleProvider.GetTreemapDefaultFill(s, index, levelOnePlotSegment.TreeNode.ChildNodeIndex);
					}
				}
				// Fills the whole subtree of this node. It starts with no fill to fall back on for
				// transparent fills and with dimming still allowed.
				this.PaintNodeFills(graphics, plotArea, s, treemapPlotSegment.Nodes[i], index, parentFill, null, eventArgs, false);
				// A header band is drawn only in banner mode and when the node can show children
				// given the gap height.
				if (flag && levelOnePlotSegment.CanShowChildren(graphics, isScaleDev, num))
				{
					// Header fill order: the node's own fill, then the series fill, then a solid
					// DisabledColor fill.
					nodeFill = this.styleProvider.GetTreemapFill(s, levelOnePlotSegment.PointIndex);
					if (nodeFill == null)
					{
						Fill fill2 = new SolidFill(ChartDrawingHelpers.DisabledColor);
						nodeFill = ((fill ?? fill2));
					}
					highlightPenLevel = this.styleProvider.GetTreemapBorder(s, index, treemapPlotSegment.Nodes[i].PointIndex);
					// With no explicit point border and a NoLine series border, the header is
					// inset by half the default line width. This matches the inset PaintNodeFills
					// applies to leaves in that case.
					if (highlightPenLevel == null && s.Border is NoLine)
					{
						num2 = (float)ChartDrawingHelpers.DefaultLineWidth / 2f;
					}
					else
					{
						num2 = 0f;
					}
					if (highlightPenLevel == null)
					{
						highlightPenLevel = s.Border;
					}
					nodeBorderPen = line2;
					// Dim when another series is highlighted, or a specific point is highlighted
					// and this node is not it. A PointIndex of −1 on this series leaves every node
					// at full colour.
					if (flag2 && ((seriesInfo.Series != s) || ((seriesInfo.PointIndex != -1) && (levelOnePlotSegment.PointIndex != seriesInfo.PointIndex))))
					{
						nodeFill = this.styleProvider.DimFill(nodeFill);
						nodeBorderPen = this.styleProvider.DimLine(line2);
					}
					// Grayscale conversion runs after dimming, so it works on the dimmed values.
					nodeFill = ChartDrawingHelpers.ToGrayscaleFill(nodeFill, this.AntiAlias);
					nodeBorderPen = ChartDrawingHelpers.ToGrayscaleLine(nodeBorderPen, this.AntiAlias);
					// The header spans the content width and runs from the content top to top +
					// gap, inset by num2 on each side. The rectangle is kept in empty and handed
					// to PaintTreemapLabels as the clip for labels.
					float num3 = levelOnePlotSegment.ContentBounds.X + num2;
					float num4 = levelOnePlotSegment.ContentBounds.Y + num2;
					float num5 = levelOnePlotSegment.ContentBounds.X + levelOnePlotSegment.ContentBounds.Width - num2;
					float num6 = levelOnePlotSegment.ContentBounds.Y + num - num2;
					empty = new RectangleF(num3, num4, num5 - num3, num6 - num4);
					ChartDrawingHelpers.FillRectShape(graphics, num3, num4, num5, num6, nodeFill);
					if (highlightPenLevel == null)
					{
						ChartDrawingHelpers.DrawRectEdges(graphics, num3, num4, num5, num6, nodeBorderPen);
					}
				}
				// Borders for the subtree. The header's pen is passed as the inherited pen for
				// nodes without a style of their own.
				this.PaintNodeBorders(graphics, plotArea, s, treemapPlotSegment.Nodes[i], index, highlightPenLevel, eventArgs, false);
				// Labels come after fills and borders, so text sits on top.
				this.PaintTreemapLabels(graphics, plotArea, s, treemapPlotSegment.Nodes[i], index, empty, isScaleDev);
			}
			// Second pass over the same nodes, in the same last-to-first order, after every fill
			// has been painted.
			for (int j = treemapPlotSegment.Nodes.Count - 1; j >= 0; j--)
			{
				levelOnePlotSegment = treemapPlotSegment.Nodes[j];
				if (flag && levelOnePlotSegment.CanShowChildren(graphics, isScaleDev, num))
				{
					highlightPenLevel = this.styleProvider.GetTreemapBorder(s, index, treemapPlotSegment.Nodes[j].PointIndex);
					if (highlightPenLevel == null)
					{
						highlightPenLevel = s.Border;
					}
					if (highlightPenLevel != null)
					{
						nodeBorderPen = highlightPenLevel;
						if (flag2 && ((seriesInfo.Series != s) || ((seriesInfo.PointIndex != -1) && (levelOnePlotSegment.PointIndex != seriesInfo.PointIndex))))
						{
							nodeBorderPen = this.styleProvider.DimLine(highlightPenLevel);
						}
						nodeBorderPen = ChartDrawingHelpers.ToGrayscaleLine(nodeBorderPen, this.AntiAlias);
						// Outlines only the header band, from the content top to top + gap.
						ChartDrawingHelpers.DrawRectEdges(graphics, levelOnePlotSegment.ContentBounds.X, levelOnePlotSegment.ContentBounds.Y, levelOnePlotSegment.ContentBounds.X + levelOnePlotSegment.ContentBounds.Width, levelOnePlotSegment.ContentBounds.Y + num, nodeBorderPen);
					}
				}
				// True when no highlight is active, or when this node belongs to the highlighted
				// series and either the whole series or this very point is highlighted. The
				// reverse border pass then leaves the entire subtree undimmed.
				bool forceHighlightOff = !flag2 || (((seriesInfo.Series == s) && ((seriesInfo.PointIndex == -1) || (levelOnePlotSegment.PointIndex == seriesInfo.PointIndex))));
				// Starts from the series border as the inherited pen.
				this.PaintNodeBordersReverse(graphics, plotArea, s, treemapPlotSegment.Nodes[j], s.Border, index, eventArgs, forceHighlightOff);
			}
		}

		/// <summary>
		/// Labels a subtree depth-first. Children are labelled before their parent, so a parent's
		/// text is drawn over its children's. Nothing is drawn when labels are hidden.
		/// </summary>
		private void PaintTreemapLabels(System.Drawing.Graphics graphics, TreemapPlotArea plotArea, TreemapSeries series, TreeNodeBox nodePlotSegment, int curSeriesIndex, RectangleF nodeBounds, bool isScaleDev)
		{
			if (!series.LabelVisible)
			{
				return;
			}
			// Same header-gap height as in PaintTreemapSeries, needed for the CanShowChildren
			// checks.
			float num = ChartDrawingHelpers.DefaultGapSize * this.lineScale * ((!isScaleDev) ? (graphics.DpiX / 96f) : 1f);
			if (nodePlotSegment.Children != null)
			{
				for (int i = 0; i < nodePlotSegment.Children.Count; i++)
				{
					this.PaintTreemapLabels(graphics, plotArea, series, nodePlotSegment.Children[i], curSeriesIndex, nodeBounds, isScaleDev);
				}
			}
			// With LabelOption.None, nodes that have children draw no label. Leaves always get
			// one.
			if ((series.LabelVisible && ((nodePlotSegment.Children != null && series.LabelOption != LabelOption.None) || nodePlotSegment.Children == null)))
			{
				SeriesLabelRenderer drawLabel = new SeriesLabelRenderer(false);
				bool labelFlag;
				string label = ChartHelpers.GetPlotPointText(plotArea, series, nodePlotSegment.PointIndex, out labelFlag);
				drawLabel.FontScale = this.lineScale;
				float x = nodePlotSegment.Bounds.X;
				float y = nodePlotSegment.Bounds.Y;
				float num2 = nodePlotSegment.Bounds.Width;
				float num3 = nodePlotSegment.Bounds.Height;
				// The label box is limited to the node's content size in each dimension.
				if (nodePlotSegment.ContentBounds.Width < nodePlotSegment.Bounds.Width)
				{
					num2 = nodePlotSegment.ContentBounds.Width;
				}
				if (nodePlotSegment.ContentBounds.Height < nodePlotSegment.Bounds.Height)
				{
					num3 = nodePlotSegment.ContentBounds.Height;
				}
				// Leaves and childless nodes always qualify. A node with children qualifies only
				// when its children can be shown under the header gap. Empty text is never drawn.
				bool flag = nodePlotSegment.Children == null || nodePlotSegment.Children.Count == 0 || nodePlotSegment.CanShowChildren(graphics, isScaleDev, num);
				if (flag && !string.IsNullOrEmpty(label))
				{
					// The current clip is remembered so it can be put back after the temporary
					// header clip.
					RectangleF clipBounds = graphics.ClipBounds;
					// Clips to the header band only when one was given and the node can show
					// children. The same test guards the restore, so the clip is restored exactly
					// when it was narrowed.
					if (!nodeBounds.IsEmpty && nodePlotSegment.CanShowChildren(graphics, isScaleDev, num))
					{
						graphics.IntersectClip(nodeBounds);
					}
					drawLabel.DrawSeriesLabel(graphics, new PaddedTextElement(x, y, x + num2, y + num3, new PaddingF(0f), TextDirection.Horizontal, 0, new SizeF(num2, num3), null, nodePlotSegment.PointIndex), label, this.styleProvider, series, curSeriesIndex, nodePlotSegment.PointIndex, labelFlag);
					if (!nodeBounds.IsEmpty && nodePlotSegment.CanShowChildren(graphics, isScaleDev, num))
					{
						graphics.SetClip(clipBounds);
					}
				}
			}
		}

		/// <summary>
		/// A border fits only when both sides are at least the border width plus 1. A width-1
		/// border needs a 2×2 box, and a zero-width border needs 1×1.
		/// </summary>
		private bool CanFitBorder(float width, float height, float borderWidth)
		{
			float num = 1f;
			return width >= borderWidth + num && height >= borderWidth + num;
		}

		/// <summary>
		/// Outlines nodes for which no border style resolves at all, using the default solid line.
		/// The style order is the point's border, then the inherited pen, then the series border.
		/// Children are visited last to first, and each inherits this node's resolved pen.
		/// </summary>
		private void PaintNodeBorders(System.Drawing.Graphics graphics, TreemapPlotArea plotArea, TreemapSeries series, TreeNodeBox nodePlotSegment, int curSeriesIndex, Line highlightPenLevel, ValueHolder eventArgs, bool colored)
		{
			float num = 0f;
			Line line = this.styleProvider.CreateDefaultSolidLine();
			if (line is SolidLine)
			{
				num = ((SolidLine)line).Width;
			}
			Line line2 = this.styleProvider.GetTreemapBorder(series, curSeriesIndex, nodePlotSegment.PointIndex);
			if (line2 == null)
			{
				line2 = highlightPenLevel;
			}
			if (line2 == null)
			{
				line2 = series.Border;
			}
			// The fit test uses the default line's width, since that is the line drawn here.
			bool flag = this.CanFitBorder(nodePlotSegment.ContentBounds.Width, nodePlotSegment.ContentBounds.Height, num);
			if (flag && line != null && line2 == null)
			{
				SeriesInfo seriesInfo = eventArgs.Value as SeriesInfo;
				bool flag2 = seriesInfo != null && seriesInfo.TargetObject is TreemapSeries;
				Line line3 = line;
				// Once a node is drawn undimmed, colored becomes true and is passed down, so
				// nothing in that node's subtree is dimmed either.
				if (!colored && flag2 && ((seriesInfo.Series != series) || ((seriesInfo.PointIndex != -1) && (nodePlotSegment.PointIndex != seriesInfo.PointIndex))))
				{
					line3 = this.styleProvider.DimLine(line);
				}
				else
				{
					colored = true;
				}
				line3 = ChartDrawingHelpers.ToGrayscaleLine(line3, this.AntiAlias);
				ChartDrawingHelpers.DrawRectEdges(graphics, nodePlotSegment.ContentBounds.X, nodePlotSegment.ContentBounds.Y, nodePlotSegment.ContentBounds.X + nodePlotSegment.ContentBounds.Width, nodePlotSegment.ContentBounds.Y + nodePlotSegment.ContentBounds.Height, line3);
			}
			if (nodePlotSegment.Children != null)
			{
				for (int i = nodePlotSegment.Children.Count - 1; i >= 0; i--)
				{
					this.PaintNodeBorders(graphics, plotArea, series, nodePlotSegment.Children[i], curSeriesIndex, line2, eventArgs, colored);
				}
			}
		}

		/// <summary>
		/// Draws the resolved border of every node that fits, visiting children first to last. A
		/// node uses its own border style when it has one, otherwise its parent's resolved line,
		/// and hands that line down. Only a SolidLine contributes a width to the fit test.
		/// </summary>
		private void PaintNodeBordersReverse(System.Drawing.Graphics graphics, TreemapPlotArea plotArea, TreemapSeries series, TreeNodeBox nodePlotSegment, Line parentHighlightPenLevel, int curSeriesIndex, ValueHolder eventArgs, bool forceHighlightOff)
		{
			Line line = this.styleProvider.GetTreemapBorder(series, curSeriesIndex, nodePlotSegment.PointIndex);
			if (line == null)
			{
				line = parentHighlightPenLevel;
			}
			float num = 0f;
			if (line is SolidLine)
			{
				num = ((SolidLine)line).Width;
			}
			bool flag = this.CanFitBorder(nodePlotSegment.ContentBounds.Width, nodePlotSegment.ContentBounds.Height, num);
			if (flag && line != null)
			{
				SeriesInfo seriesInfo = eventArgs.Value as SeriesInfo;
				bool flag2 = seriesInfo != null && seriesInfo.TargetObject is TreemapSeries;
				Line line2 = line;
				// forceHighlightOff, fixed per top-level node, overrides the dimming for the whole
				// subtree.
				if (flag2 && ((seriesInfo.Series != series) || ((seriesInfo.PointIndex != -1) && (nodePlotSegment.PointIndex != seriesInfo.PointIndex))) && !forceHighlightOff)
				{
					line2 = this.styleProvider.DimLine(line2);
				}
				line2 = ChartDrawingHelpers.ToGrayscaleLine(line2, this.AntiAlias);
				ChartDrawingHelpers.DrawRectEdges(graphics, nodePlotSegment.ContentBounds.X, nodePlotSegment.ContentBounds.Y, nodePlotSegment.ContentBounds.X + nodePlotSegment.ContentBounds.Width, nodePlotSegment.ContentBounds.Y + nodePlotSegment.ContentBounds.Height, line2);
			}
			if (nodePlotSegment.Children != null)
			{
				for (int i = 0; i < nodePlotSegment.Children.Count; i++)
				{
					this.PaintNodeBordersReverse(graphics, plotArea, series, nodePlotSegment.Children[i], line, curSeriesIndex, eventArgs, forceHighlightOff);
				}
			}
		}

		/// <summary>
		/// Fills leaf rectangles of a subtree. A node's fill is its own, or the inherited one when
		/// it has none. An explicit NoFill or fully transparent SolidFill falls back to the nearest
		/// ancestor's explicit fill. Each explicit fill becomes the fallback for descendants. Inner
		/// nodes draw nothing and only pass fills down.
		/// </summary>
		private void PaintNodeFills(System.Drawing.Graphics graphics, TreemapPlotArea plotArea, TreemapSeries series, TreeNodeBox nodePlotSegment, int curSeriesIndex, Fill parentFill, Fill setColorOffFill, ValueHolder eventArgs, bool forceColoredOff)
		{
			Line line = this.styleProvider.GetTreemapBorder(series, curSeriesIndex, nodePlotSegment.PointIndex);
			float num = 0f;
			if (line is SolidLine)
			{
				num = ((SolidLine)line).Width;
			}
			Fill fill = this.styleProvider.GetTreemapFill(series, nodePlotSegment.PointIndex);
			if (fill == null)
			{
				fill = parentFill;
			}
			else
			{
				Fill fill2 = fill;
				if ((fill is NoFill || (fill is SolidFill && ((SolidFill)fill).Color.A == 0)) && setColorOffFill != null)
				{
					fill = setColorOffFill;
				}
				setColorOffFill = fill2;
			}
			SeriesInfo seriesInfo = eventArgs.Value as SeriesInfo;
			Fill fill3 = fill;
			// Unlike the border passes, dimming also requires that the highlighted SeriesIndex
			// equal this series index.
			bool flag = seriesInfo != null && seriesInfo.TargetObject is TreemapSeries && curSeriesIndex == seriesInfo.SeriesIndex;
			if (!forceColoredOff && flag && ((seriesInfo.Series != series) || ((seriesInfo.PointIndex != -1) && (nodePlotSegment.PointIndex != seriesInfo.PointIndex))))
			{
				fill3 = this.styleProvider.DimFill(fill);
			}
			else
			{
				// An undimmed node sets forceColoredOff, so all its descendants stay at full
				// colour.
				forceColoredOff = true;
			}
			RectangleF r = nodePlotSegment.ContentBounds;
			// The fill is inset by half the border width on every side. A 100×50 node with a
			// 2-wide border fills 98×48 starting at +1,+1.
			r.Inflate(-num / 2f, -num / 2f);
			// With no point border and a NoLine series border, a further half default line width
			// is removed on each side.
			if (line == null && series.Border is NoLine)
			{
				r.Inflate(-(float)ChartDrawingHelpers.DefaultLineWidth / 2f, -(float)ChartDrawingHelpers.DefaultLineWidth / 2f);
			}
			fill3 = ChartDrawingHelpers.ToGrayscaleFill(fill3, this.AntiAlias);
			// Only leaves of the data tree are filled, and only when the inset rectangle is still
			// valid.
			if (nodePlotSegment.TreeNode.ChildNodes.Count == 0 && ChartDrawingHelpers.IsValidRect(r))
			{
				ChartDrawingHelpers.FillRectShape(graphics, r.X, r.Y, r.X + r.Width, r.Y + r.Height, fill3);
			}
			if (nodePlotSegment.Children != null)
			{
				for (int i = 0; i < nodePlotSegment.Children.Count; i++)
				{
					// Children receive the undimmed fill, so dimming is applied once per node and
					// never compounds down the tree.
					this.PaintNodeFills(graphics, plotArea, series, nodePlotSegment.Children[i], curSeriesIndex, fill, setColorOffFill, eventArgs, forceColoredOff);
				}
			}
		}

		/// <summary>
		/// Any negative index maps to the first default fill.
		/// </summary>
		private Fill GetSeriesFill(int index)
		{
			if (index <= -1)
			{
				return this.styleProvider.GetDefaultFill(0);
			}
			return this.styleProvider.GetDefaultFill(index);
		}

		/// <summary>
		/// Builds the treemap layout and tests only the first visible series. Returns null when
		/// there is no visible series or no hit.
		/// </summary>
		private HitTest HitTestTreemap(System.Drawing.Graphics graphics, RectangleF rectangleF, ChartModel chartModel, TreemapPlotArea plotArea, float f, float f2)
		{
			HitTest result = null;
			PlotScale drawTreemapPlotSegment = this.CreateTreemapLayout(graphics, rectangleF, chartModel, plotArea);
			if (plotArea.Series.Count > 0)
			{
				for (int i = 0; i < plotArea.Series.Count; i++)
				{
					TreemapSeries series = (TreemapSeries)plotArea.Series[i];
					if (this.GetSeriesVisible(series))
					{
						result = this.HitTestTreemapSeries(graphics, drawTreemapPlotSegment, plotArea, series, i, f, f2);
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Rebuilds the node layout exactly as painting does, then tests top-level nodes in order.
		/// The first hit wins.
		/// </summary>
		private HitTest HitTestTreemapSeries(System.Drawing.Graphics graphics, PlotScale drawTreemapPlotSegment, TreemapPlotArea plotArea, TreemapSeries series, int index, float x, float y)
		{
			HitTest result = null;
			bool isScaleDev = ChartHelpers.ReadDeviceContextObject(graphics) == GdiNative.PixelStage.Stage2;
			TreeNodeLayout treemapPlotSegment = this.CreateTreemapRoot(graphics, drawTreemapPlotSegment, plotArea, series, index, isScaleDev);
			if (treemapPlotSegment.Nodes != null)
			{
				for (int i = 0; i < treemapPlotSegment.Nodes.Count; i++)
				{
					result = this.HitTestTreemapNode(graphics, drawTreemapPlotSegment, plotArea, series, x, y, treemapPlotSegment.Nodes[i]);
					if (result != null)
					{
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Children are tested before the node itself, so the deepest node containing the point is
		/// reported. A parent is reported only when none of its children contains the point.
		/// RectangleF.Contains includes the left and top edges but excludes the right and bottom.
		/// </summary>
		private HitTest HitTestTreemapNode(System.Drawing.Graphics graphics, PlotScale drawTreemapPlotSegment, TreemapPlotArea plotArea, TreemapSeries series, float x, float y, TreeNodeBox nodePlotSegment)
		{
			HitTest result = null;
			if (nodePlotSegment.Children != null)
			{
				for (int i = 0; i < nodePlotSegment.Children.Count; i++)
				{
					result = this.HitTestTreemapNode(graphics, drawTreemapPlotSegment, plotArea, series, x, y, nodePlotSegment.Children[i]);
					if (result != null)
					{
						return result;
					}
				}
			}
			if (nodePlotSegment.ContentBounds.Contains(x, y))
			{
				result = new SeriesHitTest(plotArea, null, series, nodePlotSegment.PointIndex);
			}
			return result;
		}

		/// <summary>
		/// Builds the pie layout from the plot-area size fractions and the plot rectangle.
		/// ComputePieSlices later reads CenterX, CenterY, RadiusX and RadiusY from it.
		/// </summary>
		private PieLayoutMetrics CreatePieLayout(System.Drawing.Graphics graphics, RectangleF rectangleF, ChartModel chartModel, PiePlotArea plotArea)
		{
			PieLayoutMetrics result = new PieLayoutMetrics();
			result.Width = plotArea.Size.Width * ChartDrawingHelpers.FromPointsX(graphics, rectangleF.Width);
			result.Height = plotArea.Size.Height * ChartDrawingHelpers.FromPointsY(graphics, rectangleF.Height);
			result.Bounds = this.GetPlotRectangle(graphics, rectangleF, chartModel, plotArea);
			return result;
		}

		/// <summary>
		/// Same computation as CreatePieLayout, applied to a sunburst plot area.
		/// </summary>
		private PieLayoutMetrics CreateSunburstLayout(System.Drawing.Graphics graphics, RectangleF rectangleF, ChartModel chartModel, SunburstPlotArea plotArea)
		{
			PieLayoutMetrics result = new PieLayoutMetrics();
			result.Width = plotArea.Size.Width * ChartDrawingHelpers.FromPointsX(graphics, rectangleF.Width);
			result.Height = plotArea.Size.Height * ChartDrawingHelpers.FromPointsY(graphics, rectangleF.Height);
			result.Bounds = this.GetPlotRectangle(graphics, rectangleF, chartModel, plotArea);
			return result;
		}

		/// <summary>
		/// Computes one series' slices as a ring of the pie. Angles are shares of the sum of
		/// absolute finite values. Each slice's eight values (centre x/y, inner radii, outer radii,
		/// start angle, signed sweep) are read back as FirstValue…EighthValue by the paint and
		/// hit-test code.
		/// </summary>
		private LineGroup ComputePieSlices(System.Drawing.Graphics graphics, PieLayoutMetrics plotSegment, PiePlotArea plotArea, PieSeries series, int i)
		{
			LineGroup result = new LineGroup(series.Count);
			// Only the last, outermost series may have detached slices.
			bool flag = i == plotArea.Series.Count - 1;
			bool clockwise = plotArea.Clockwise;
			float holeSize = plotArea.HoleSize;
			float centerX = plotSegment.CenterX;
			float centerY = plotSegment.CenterY;
			float radiusX = plotSegment.RadiusX;
			float radiusY = plotSegment.RadiusY;
			// Total of absolute finite values. Values 10, −30 and NaN give 40.
			double num = 0.0;
			double num2 = 0.0;
			for (int j = 0; j < series.Count; j++)
			{
				double num3 = series.Values[j];
				if (ChartHelpers.IsFiniteValue(num3))
				{
					num += Math.Abs(num3);
				}
			}
			// Each series gets an equal band between the hole and the full radius: inner = r·(hole
			// + i·(1−hole)/n), outer uses i+1. With hole 0.5, n 2 and i 1, the band runs from
			// 0.75r to r.
			float num4 = radiusX * (holeSize + i * (1f - holeSize) / plotArea.Series.Count);
			float num5 = radiusY * (holeSize + i * (1f - holeSize) / plotArea.Series.Count);
			float num6 = radiusX * (holeSize + (i + 1) * (1f - holeSize) / plotArea.Series.Count);
			float num7 = radiusY * (holeSize + (i + 1) * (1f - holeSize) / plotArea.Series.Count);
			for (int k = 0; k < series.Count; k++)
			{
				double num8 = Math.Abs(series.Values[k]);
				if (ChartHelpers.IsFiniteValue(num8))
				{
					float num9 = flag ? this.styleProvider.GetPieDetachment(series, i, k) : 0f;
					// The start angle moves from StartAngle by SweepAngle × cumulative/total,
					// negated when clockwise. With StartAngle 90, SweepAngle 360, clockwise, and
					// 10 of 40 already used: 90 − 90 = 0.
					float num10 = plotArea.StartAngle + (clockwise ? -1f : 1f) * plotArea.SweepAngle * (float)((0.0 < num) ? (num2 / num) : 0.0);
					// The sweep is the end angle minus the start, so it is negative when
					// clockwise. Continuing the example, the next value 30 ends at −270, giving a
					// sweep of −270.
					float num11 = plotArea.StartAngle + (clockwise ? -1f : 1f) * plotArea.SweepAngle * (float)((0.0 < num) ? ((num2 + Math.Abs(num8)) / num) : 0.0) - num10;
					// A detached slice's centre moves along its mid-angle by detachment × radius.
					// Degrees are converted to radians, and y is negated because screen y grows
					// downward.
					float num12 = num9 * radiusX * (float)Math.Cos((double)(num10 + num11 / 2f) * 3.1415926535897931 / 180.0);
					float num13 = num9 * radiusY * -(float)Math.Sin((double)(num10 + num11 / 2f) * 3.1415926535897931 / 180.0);
					float num14 = centerX + num12;
					float num15 = centerY + num13;
					result.Lines[k] = new LayoutMetrics(num14, num15, num4, num5, num6, num7, num10, num11);
					if (series.LabelVisible)
					{
						bool labelFlag;
						string label = ChartHelpers.GetPlotPointText(plotArea, series, k, out labelFlag);
						if (label.Length > 0)
						{
							Font font = this.styleProvider.ResolveSeriesLabelFont(series, i, k);
							bool flag2 = false;
							if (this.TitleBounds != 1f)
							{
								font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
								flag2 = true;
							}
							// The label is placed at the slice's mid-angle, using the larger of
							// the inner and outer x radius.
							result.Labels[k] = new RadialTextElement(graphics, base.TitleBounds.Size, num14, num15, num10 + num11 / 2f, Math.Max(num4, num6), label, font, series.LabelTextDirection, series.LabelRotationAngle, k).GetOwner();
							if (flag2)
							{
								font.Dispose();
							}
						}
					}
					// Only finite values advance the running total. A non-finite value gets no
					// slice, and its Lines entry stays null.
					num2 += Math.Abs(num8);
				}
			}
			return result;
		}

		/// <summary>
		/// Creates the root entry and lays out the tree from the data root at level 1. AddEntry
		/// registers every child entry by its PointIndex.
		/// </summary>
		private ChartTreeMap ComputeSunburstLayout(System.Drawing.Graphics graphics, PieLayoutMetrics plotSegment, SunburstPlotArea plotArea, SunburstSeries series, int i)
		{
			ChartTreeMap result = new ChartTreeMap();
			result.Root = new TreeEntry(-1, series.TreeData.Root.ChildNodes.Count, 0);
			this.ComputeSunburstNodes(graphics, plotSegment, plotArea, series, series.TreeData.Root, 1, i, result.Root, result);
			return result;
		}

		/// <summary>
		/// Splits the parent's angular range among children in proportion to their TotalValue and
		/// recurses one level outward. The root entry has no Item, so it defaults to start 90 and
		/// sweep 360. Children with a non-finite or non-positive total get no entry.
		/// </summary>
		private void ComputeSunburstNodes(System.Drawing.Graphics graphics, PieLayoutMetrics plotSegment, SunburstPlotArea plotArea, SunburstSeries series, ChartTreeNode node, int level, int index, TreeEntry treeNodePlotSegment, ChartTreeMap allTreeNodePlotSegment)
		{
			treeNodePlotSegment.Node = node;
			float num = (treeNodePlotSegment.Item != null) ? treeNodePlotSegment.Item.SeventhValue : 90f;
			float num2 = (treeNodePlotSegment.Item != null) ? treeNodePlotSegment.Item.EighthValue : 360f;
			bool flag = level == series.TreeData.Depth;
			float centerX = plotSegment.CenterX;
			float centerY = plotSegment.CenterY;
			float radiusX = plotSegment.RadiusX;
			float radiusY = plotSegment.RadiusY;
			double totalValue = node.TotalValue;
			double num3 = 0.0;
			// Ring radii are proportional to depth. The root recursion starts at level 1, so with
			// TreeData.Depth 3 the first ring spans r/3 to 2r/3 and the centre disc stays empty.
			float num4 = radiusX * (level / (float)series.TreeData.Depth);
			float num5 = radiusY * (level / (float)series.TreeData.Depth);
			float num6 = radiusX * ((level + 1) / (float)series.TreeData.Depth);
			float num7 = radiusY * ((level + 1) / (float)series.TreeData.Depth);
			for (int i = 0; i < node.ChildNodes.Count; i++)
			{
				ChartTreeNode chartTreeNode = node.ChildNodes[i];
				double totalValue2 = chartTreeNode.TotalValue;
				if (ChartHelpers.IsFiniteValue(totalValue2) && totalValue2 > 0.0)
				{
					TreeEntry treeNodePlotSegment2 = new TreeEntry(chartTreeNode.PointIndex, chartTreeNode.ChildNodes.Count, chartTreeNode.ChildNodeIndex);
					treeNodePlotSegment.Children.Add(treeNodePlotSegment2);
					allTreeNodePlotSegment.AddEntry(chartTreeNode.PointIndex, treeNodePlotSegment2);
					// With the parent at 90/360 and a total of 100, a child of 25 followed by one
					// of 75 gets start 90 sweep 90, then start 180 sweep 270.
					float num8 = num + Math.Abs(num2) * (float)((0.0 < totalValue) ? (num3 / totalValue) : 0.0);
					float num9 = num + Math.Abs(num2) * (float)((0.0 < totalValue) ? ((num3 + totalValue2) / totalValue) : 0.0) - num8;
					treeNodePlotSegment2.Item = new LayoutMetrics(centerX, centerY, num4, num5, num6, num7, num8, num9);
					if (series.LabelVisible)
					{
						bool labelFlag;
						string label = ChartHelpers.GetPlotPointText(plotArea, series, chartTreeNode.PointIndex, out labelFlag);
						if (label.Length > 0)
						{
							Font font = this.styleProvider.ResolveSeriesLabelFont(series, index, i);
							bool flag2 = false;
							if (this.TitleBounds != 1f)
							{
								font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
								flag2 = true;
							}
							// Text rotation: take mid-angle + 90 modulo 360, fold it into 0…180,
							// then subtract it from 90. Start 90 and sweep 90 give 225 → 45 → 45.
							// The int cast truncates fractions.
							int num10 = (int)(num8 + 90f + num9 / 2f) % 360;
							if (num10 > 180)
							{
								num10 -= 180;
							}
							num10 = 90 - num10;
							// The value passed as innerRadius is |parent sweep| × this child's
							// share, the same quantity as num9.
							float innerRadius = Math.Abs(num2) * (float)((0.0 < totalValue) ? (totalValue2 / totalValue) : 0.0);
							treeNodePlotSegment2.Label = new ArcTextElement(graphics, base.TitleBounds.Size, centerX, centerY, num8 + num9 / 2f, innerRadius, num4, num6, label, font, series.LabelTextDirection, num10, i).GetOwner();
							// The computed rotation is stored in the label's LineCount.
							treeNodePlotSegment2.Label.LineCount = num10;
							if (flag2)
							{
								font.Dispose();
							}
						}
					}
					// The child's Item is set before recursing, so its own children split the
					// child's angles.
					this.ComputeSunburstNodes(graphics, plotSegment, plotArea, series, chartTreeNode, level + 1, index, treeNodePlotSegment2, allTreeNodePlotSegment);
					num3 += Math.Abs(totalValue2);
				}
			}
		}

		/// <summary>
		/// Rebuilds the sunburst tree as painting does and searches it from the root, with
		/// parentIndex −1.
		/// </summary>
		private HitTest HitTestSunburstSeries(System.Drawing.Graphics graphics, PieLayoutMetrics plotSegment, SunburstPlotArea plotArea, SunburstSeries series, int seriesIndex, float x, float y)
		{
			ChartTreeMap allTreeNodePlotSegment = this.ComputeSunburstLayout(graphics, plotSegment, plotArea, series, seriesIndex);
			return this.HitTestSunburstNode(graphics, plotSegment, plotArea, series, x, y, seriesIndex, allTreeNodePlotSegment.Root, -1);
		}

		/// <summary>
		/// Tests an entry's arc before its children, depth-first, and returns the first hit. The
		/// root has no Item and is skipped. The parentIndex passed down becomes this entry's Key
		/// while the incoming value is −1; after that the incoming value is kept. An entry hit with
		/// parentIndex −1 reports its own Key in both index slots.
		/// </summary>
		private HitTest HitTestSunburstNode(System.Drawing.Graphics graphics, PieLayoutMetrics plotSegment, SunburstPlotArea plotArea, SunburstSeries series, float f, float f2, int ring, TreeEntry treeNodePlotSegment, int parentIndex)
		{
			LayoutMetrics metrics = treeNodePlotSegment.Item;
			if (metrics != null)
			{
				float first = metrics.FirstValue;
				float second = metrics.SecondValue;
				float third = metrics.ThirdValue;
				float fourth = metrics.FourthValue;
				float fifth = metrics.FifthValue;
				float sixth = metrics.SixthValue;
				float seventh = metrics.SeventhValue;
				float eighth = metrics.EighthValue;
				if (ChartDrawingHelpers.IsPointInArc(first, second, third, fourth, fifth, sixth, seventh, eighth, f, f2))
				{
					return new SeriesElementIndexHitTest(plotArea, null, series, (parentIndex == -1) ? treeNodePlotSegment.Key : treeNodePlotSegment.Key, (parentIndex == -1) ? treeNodePlotSegment.Key : parentIndex);
				}
			}
			for (int i = 0; i < treeNodePlotSegment.Children.Count; i++)
			{
				HitTest hitTest = this.HitTestSunburstNode(graphics, plotSegment, plotArea, series, f, f2, ring, treeNodePlotSegment.Children[i], (parentIndex == -1) ? treeNodePlotSegment.Key : parentIndex);
				if (hitTest != null)
				{
					return hitTest;
				}
			}
			return null;
		}

		/// <summary>
		/// Rebuilds the slices as painting does and returns the first slice, in point order, whose
		/// arc contains the point. Null slices are skipped.
		/// </summary>
		private HitTest HitTestPieSeries(System.Drawing.Graphics graphics, PieLayoutMetrics plotSegment, PiePlotArea plotArea, PieSeries series, int seriesIndex, float x, float y)
		{
			LineGroup group = this.ComputePieSlices(graphics, plotSegment, plotArea, series, seriesIndex);
			for (int i = 0; i < series.Count; i++)
			{
				LayoutMetrics metrics = group.Lines[i];
				if (metrics != null)
				{
					float first = metrics.FirstValue;
					float second = metrics.SecondValue;
					float third = metrics.ThirdValue;
					float fourth = metrics.FourthValue;
					float fifth = metrics.FifthValue;
					float sixth = metrics.SixthValue;
					float seventh = metrics.SeventhValue;
					float eighth = metrics.EighthValue;
					if (ChartDrawingHelpers.IsPointInArc(first, second, third, fourth, fifth, sixth, seventh, eighth, x, y))
					{
						return new SeriesHitTest(plotArea, null, series, i);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Fills each slice, then draws its border over the fill. The fill's resources are released
		/// right after each slice is drawn.
		/// </summary>
		private void PaintPieSeries(System.Drawing.Graphics graphics, PieLayoutMetrics plotSegment, PiePlotArea plotArea, PieSeries series, int i)
		{
			LineGroup plotSegment2 = this.ComputePieSlices(graphics, plotSegment, plotArea, series, i);
			bool varyPointColor = series.Count > 1 && !plotArea.VaryColorMultiSeries;
			for (int j = 0; j < series.Count; j++)
			{
				LayoutMetrics metrics = plotSegment2.Lines[j];
				if (metrics != null)
				{
					float first = metrics.FirstValue;
					float second = metrics.SecondValue;
					float third = metrics.ThirdValue;
					float fourth = metrics.FourthValue;
					float fifth = metrics.FifthValue;
					float sixth = metrics.SixthValue;
					float seventh = metrics.SeventhValue;
					float eighth = metrics.EighthValue;
					Fill fill = this.styleProvider.ResolvePieFill(series, i, j);
					Line line = this.styleProvider.ResolvePieBorder(series, i, j);
					ChartDrawingHelpers.FillArcPolygon(graphics, first, second, third, fourth, fifth, sixth, seventh, eighth, fill);
					ChartDrawingHelpers.DrawArc(graphics, first, second, third, fourth, fifth, sixth, seventh, eighth, line);
					fill.ReleaseResources(this.AntiAlias);
				}
			}
		}

		/// <summary>
		/// Rebuilds the sunburst tree and draws it from the root with the series border. The flag
		/// passed on stays true unless the event value is an IndexedSeriesInfo for this series with
		/// a point or extra index set.
		/// </summary>
		private void PaintSunburstSeries(System.Drawing.Graphics graphics, PieLayoutMetrics plotSegment, SunburstPlotArea plotArea, SunburstSeries series, int seriesIndex, ValueHolder eventArgs)
		{
			ChartTreeMap treeMap = this.ComputeSunburstLayout(graphics, plotSegment, plotArea, series, seriesIndex);
			bool flag = true;
			if (eventArgs.Value is IndexedSeriesInfo)
			{
				IndexedSeriesInfo seriesInfo = eventArgs.Value as IndexedSeriesInfo;
				if ((seriesInfo.ExtraIndex != -1 || seriesInfo.PointIndex != -1) && seriesInfo.SeriesIndex == seriesIndex)
				{
					flag = false;
				}
			}
			this.DrawSunburstNode(graphics, plotSegment, plotArea, series, seriesIndex, treeMap.Root, null, null, series.Border, null, flag, eventArgs);
		}

	}
}
