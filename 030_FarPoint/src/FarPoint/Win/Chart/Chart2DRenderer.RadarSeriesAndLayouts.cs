/*
 * Paints radar line and radar area series, hit-tests radar areas, and answers layout queries about
 * series, axes, legends and label areas. Each paint, label and hit-test method rebuilds its
 * geometry on every call, through CreateLineShapes or BuildRadarAreaLayout, and then walks it by
 * point index. That shared index ties each segment, marker, wedge or label to the style that
 * styleProvider resolves for the same point. The layout queries first build the coordinate objects
 * for the given bounds, then pick a builder by the runtime type of the plot area and series. Axis
 * queries run the axis renderers in PaintMode.Update to collect label rectangles, then merge them
 * with the ruler line's rectangle.
 */
using FarPoint.Win;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace FarPoint.Win.Chart
{
	public partial class Chart2DRenderer : ChartRenderer
	{
		#region drawingfunc
		/// <summary>
		/// Draws one radar line series in two passes: connecting segments first, then point
		/// markers. The geometry comes from CreateLineShapes, and its Segments and Points lists are
		/// indexed by point, so a null entry skips that point.
		/// </summary>
		private void PaintRadarLineSeries(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarLineSeries series, int seriesIndex)
		{
            LabelSeriesGroup group = CreateLineShapes(graphics, mapper, plotArea, series, seriesIndex);
            // Clipping is saved here and restored after the segment pass. Lines are cut at the
            // plot's normalized bounds, while markers drawn later are not clipped there.
            GraphicsState state = graphics.Save();
			graphics.IntersectClip(mapper.NormalizedBounds);
			// singleColor is true only when the plot holds more than one series and
			// VaryColorMultiSeries is off. For example, 3 series with VaryColorMultiSeries false
			// gives true, while a lone series gives false whatever the setting. It is passed to
			// every style lookup for both lines and markers.
			bool singleColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
			for (int i = 0; i < series.Count; i++)
			{
				LabelSegment segment = group.Segments[i];
				if (segment != null)
				{
					float x1 = segment.Left;
					float y1 = segment.Top;
					float x2 = segment.Right;
					float y2 = segment.Bottom;
					// The false argument is passed unchanged to the border lookup. The segment's
					// four edges are used as the line's start and end coordinates.
					Line line = styleProvider.ResolveRadarLineBorder(series, seriesIndex, i, false, singleColor);
					ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
				}
			}
			// Restoring before the marker loop is what lets markers sitting on the plot's edge
			// draw in full.
			graphics.Restore(state);
			for (int i = 0; i < series.Count; i++)
			{
				IndexedElement point = group.Points[i];
				if (point != null)
				{
					float left = point.LeftMargin;
					float top = point.TopMargin;
					float right = point.RightMargin;
					float bottom = point.BottomMargin;
					// Border, fill and marker are resolved per point, so each point can be styled
					// on its own.
					Line border = styleProvider.ResolveRadarLinePointBorder(series, seriesIndex, i, singleColor);
					Fill fill = styleProvider.ResolveRadarLinePointFill(series, seriesIndex, i, singleColor);
					Marker marker = styleProvider.ResolveRadarLinePointMarker(series, seriesIndex, i, singleColor);
                    // Fill comes before outline so the border is painted on top of the marker's
                    // interior.
                    ChartDrawingHelpers.FillMarker(graphics, left, top, right, bottom, marker, fill);
                    ChartDrawingHelpers.DrawMarker(graphics, left, top, right, bottom, marker, border);
					// The fill's resources are released after each point, since a new Fill is
					// resolved on the next pass.
					fill.ReleaseResources(AntiAlias);
				}
			}
		}
		/// <summary>
		/// Draws the data labels of a radar line series. It rebuilds the same layout as
		/// PaintRadarLineSeries and draws only the points whose Labels entry is non-null.
		/// </summary>
		private void PaintRadarLineLabels(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarLineSeries series, int seriesIndex)
		{
            LabelSeriesGroup group = CreateLineShapes(graphics, mapper, plotArea, series, seriesIndex);
			// The renderer takes the renderer's anti-alias flag and lineScale as its font scale,
			// so labels match the rest of the chart's scaling.
			SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(false);
			labelRenderer.IsActive = AntiAlias;
			labelRenderer.FontScale = lineScale;
			for (int i = 0; i < series.Count; i++)
			{
				PaddedTextElement label = group.Labels[i];
				if (label != null)
				{
					string text;
					bool labelFlag;
					// The text is fetched again here rather than taken from the layout. labelFlag,
					// an out value from GetPlotPointText, is forwarded to the label drawer
					// unchanged.
					text = ChartHelpers.GetPlotPointText(plotArea, series, i, out labelFlag);
					labelRenderer.DrawSeriesLabel(graphics, label, text, styleProvider, series, seriesIndex, i, labelFlag);
				}
			}
		}
		/// <summary>
		/// Builds the geometry of a radar area series as wedges. Item i is the triangle formed by
		/// the polar origin, point i-1 and point i; Labels[i] holds the label box of point i. For
		/// values [3, NaN, 5], Items[1] stays null because its own value is not finite, and
		/// Items[2] stays null because its predecessor is not.
		/// </summary>
		private BoundsGroup BuildRadarAreaLayout(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarAreaSeries series, int seriesIndex)
		{
            BoundsGroup layout = new BoundsGroup(series.Count);
            // The origin is the device position of polar coordinate (0, 0). It is computed once
            // and stored in every wedge as the triangle's third corner.
            float originX = mapper.ToDeviceX(mapper.PolarToX(0d, 0d, false, false));
			float originY = mapper.ToDeviceY(mapper.PolarToY(0d, 0d, false, false));
			double previousValue = 0d;
			for (int i = 0; i < series.Count; i++)
			{
				double value = series.Values[i];
				if (ChartHelpers.IsFiniteValue(value))
				{
					// A wedge needs both ends finite, so index 0 never gets a wedge in this loop.
					// Only the closing step below can fill Items[0].
					if (i > 0 && ChartHelpers.IsFiniteValue(previousValue))
					{
						float x1 = mapper.ToDeviceX(mapper.GetPointX(i - 1, previousValue));
						float y1 = mapper.ToDeviceY(mapper.GetPointY(i - 1, previousValue));
						float x2 = mapper.ToDeviceX(mapper.GetPointX(i, value));
						float y2 = mapper.ToDeviceY(mapper.GetPointY(i, value));
						// Device coordinates are checked as well, because a finite data value can
						// still map to a non-finite position. In that case the wedge is left null.
						if (ChartHelpers.IsFiniteValue(x1) && ChartHelpers.IsFiniteValue(y1) && ChartHelpers.IsFiniteValue(x2) && ChartHelpers.IsFiniteValue(y2))
						{
							layout.Items[i] = new BoundsItem(x1, y1, x2, y2, originX, originY);
						}
					}
					// A label is placed only for a finite value that the mapper reports as in
					// range, and only when the series shows labels. Its anchor is the point
					// itself, passed as both corners.
					if (series.LabelVisible && mapper.IsInRange(i, value))
					{
						float x = mapper.ToDeviceX(mapper.GetPointX(i, value));
						float y = mapper.ToDeviceY(mapper.GetPointY(i, value));
						string text;
						bool labelFlag;
						text = ChartHelpers.GetPlotPointText(plotArea, series, i, out labelFlag);
						// An empty text yields no label element, so Labels[i] stays null and the
						// label pass skips it.
						if (text.Length > 0)
						{
							Font font = styleProvider.ResolveSeriesLabelFont(series, seriesIndex, i);
							bool disposeFont = false;
							// When the factor held in TitleBounds differs from 1, a scaled font is
							// created for building the label. That scaled font is disposed right
							// after the element is built; the resolved font itself is never
							// disposed here.
							if (TitleBounds != 1f)
							{
								font = ChartDrawingHelpers.ScaleFont(font, TitleBounds);
								disposeFont = true;
							}
							layout.Labels[i] = new BarLabelElement(graphics, base.TitleBounds.Size, x, y, x, y, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
							if (disposeFont)
							{
								font.Dispose();
							}
						}
					}
				}
				// previousValue is updated even when value is not finite. A gap therefore also
				// drops the wedge that would start at the gap.
				previousValue = value;
			}
			// Closing the contour stores the wedge from the last point back to the first in
			// Items[0], the slot the main loop leaves empty. With values [3, NaN, 5], that is the
			// wedge from index 2 (value 5) to index 0 (value 3). A single-point series never
			// closes.
			if (series.CloseContour && series.Count > 1)
			{
				double firstValue = series.Values[0];
				if (ChartHelpers.IsFiniteValue(firstValue) && ChartHelpers.IsFiniteValue(previousValue))
				{
					float x1 = mapper.ToDeviceX(mapper.GetPointX(series.Count - 1, previousValue));
					float y1 = mapper.ToDeviceY(mapper.GetPointY(series.Count - 1, previousValue));
					float x2 = mapper.ToDeviceX(mapper.GetPointX(0d, firstValue));
					float y2 = mapper.ToDeviceY(mapper.GetPointY(0d, firstValue));
					if (ChartHelpers.IsFiniteValue(x1) && ChartHelpers.IsFiniteValue(y1) && ChartHelpers.IsFiniteValue(x2) && ChartHelpers.IsFiniteValue(y2))
					{
						layout.Items[0] = new BoundsItem(x1, y1, x2, y2, originX, originY);
					}
				}
			}
			return layout;
		}
		/// <summary>
		/// Finds the radar area wedge under the device point (x, y). The layout is rebuilt, and
		/// each non-null wedge is tested in index order with a triangle sign test against origin,
		/// start and end. The first hit wins and is returned as a series hit with that point index;
		/// if nothing matches, the result is null.
		/// </summary>
		private HitTest HitTestRadarArea(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarAreaSeries series, int seriesIndex, float x, float y)
		{
            BoundsGroup layout = BuildRadarAreaLayout(graphics, mapper, plotArea, series, seriesIndex);
			for (int i = 0; i < series.Count; i++)
			{
				BoundsItem item = layout.Items[i];
				if (item != null)
				{
					float x1 = item.FirstValue;
					float y1 = item.SecondValue;
					float x2 = item.ThirdValue;
					float y2 = item.FourthValue;
					float originX = item.FifthValue;
					float originY = item.SixthValue;
					if (ChartDrawingHelpers.TriangleSignTest(x, y, originX, originY, x1, y1, x2, y2))
					{
						return new SeriesHitTest(plotArea, null, series, i);
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Paints a radar area series: all wedge fills first, then all wedge borders. Borders drawn
		/// in the second pass are not covered by a neighbouring wedge's fill. Both passes are
		/// clipped to the plot's normalized bounds, and that clipping is undone at the end.
		/// </summary>
		private void PaintRadarAreaSeries(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarAreaSeries series, int seriesIndex)
		{
            BoundsGroup layout = BuildRadarAreaLayout(graphics, mapper, plotArea, series, seriesIndex);
            // The union bounds of the whole layout are passed to every FillTriangle call, so each
            // wedge's fill receives the same rectangle.
            RectangleF areaBounds = layout.CalculateBounds();
			bool closeContour = series.CloseContour;
			GraphicsState state = graphics.Save();
			graphics.IntersectClip(mapper.NormalizedBounds);
			for (int i = 0; i < series.Count; i++)
			{
				BoundsItem item = layout.Items[i];
				if (item != null)
				{
					// Only the fill pass clamps the wedge corners. The border pass below uses the
					// raw coordinates.
					float x1 = ChartDrawingHelpers.ClampCoordinate(item.FirstValue);
					float x2 = ChartDrawingHelpers.ClampCoordinate(item.ThirdValue);
					float y1 = ChartDrawingHelpers.ClampCoordinate(item.SecondValue);
					float y2 = ChartDrawingHelpers.ClampCoordinate(item.FourthValue);
					float originX = item.FifthValue;
					float originY = item.SixthValue;
					Fill fill = styleProvider.ResolveRadarAreaFill(series, seriesIndex, i);
					// With an open contour the first wedge that can exist is at index 1, since
					// Items[0] is only set when closing, and the last is at Count - 1. These flags
					// mark those two end wedges for the helpers.
					bool isFirstOpen = !closeContour && i == 1;
					bool isLastOpen = !closeContour && i == (series.Count - 1);
					// Fills are drawn without smoothing. Afterwards the mode is set back to
					// AntiAlias rather than to whatever mode was active before.
					graphics.SmoothingMode = SmoothingMode.None;
					ChartDrawingHelpers.FillTriangle(graphics, originX, x1, x2, originY, y1, y2, isFirstOpen, isLastOpen, fill, areaBounds);
					graphics.SmoothingMode = SmoothingMode.AntiAlias;
					fill.ReleaseResources(AntiAlias);
				}
			}
			// The border pass repeats the same end-wedge flags, so edges and fills agree on which
			// sides are open.
			for (int i = 0; i < series.Count; i++)
			{
				BoundsItem item = layout.Items[i];
				if (item != null)
				{
					float x1 = item.FirstValue;
					float y1 = item.SecondValue;
					float x2 = item.ThirdValue;
					float y2 = item.FourthValue;
					float originX = item.FifthValue;
					float originY = item.SixthValue;
					Line line = styleProvider.ResolveRadarAreaBorder(series, seriesIndex, i);
					bool isFirstOpen = !closeContour && i == 1;
					bool isLastOpen = !closeContour && i == (series.Count - 1);
					ChartDrawingHelpers.DrawTriangleEdges(graphics, originX, x1, x2, originY, y1, y2, isFirstOpen, isLastOpen, line);
				}
			}
			graphics.Restore(state);
		}
		/// <summary>
		/// Draws the data labels of a radar area series from the Labels list that
		/// BuildRadarAreaLayout fills. Points without a label box are skipped, and the rest are
		/// drawn through the shared label renderer with anti-alias and lineScale applied.
		/// </summary>
		private void PaintRadarAreaLabels(Graphics graphics, RadarCoordinateMapper mapper, RadarPlotArea plotArea, RadarAreaSeries series, int seriesIndex)
		{
            BoundsGroup layout = BuildRadarAreaLayout(graphics, mapper, plotArea, series, seriesIndex);
			SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(false);
			labelRenderer.IsActive = AntiAlias;
			labelRenderer.FontScale = lineScale;
			for (int i = 0; i < series.Count; i++)
			{
				PaddedTextElement label = layout.Labels[i];
				if (label != null)
				{
					string text;
					bool labelFlag;
					text = ChartHelpers.GetPlotPointText(plotArea, series, i, out labelFlag);
					labelRenderer.DrawSeriesLabel(graphics, label, text, styleProvider, series, seriesIndex, i, labelFlag);
				}
			}
		}
		/// <summary>
		/// Lays out a label area at a fixed scale of 1 by calling LayoutLabelArea.
		/// </summary>
		internal PaddedTextShape CreateLabelLayout(Graphics graphics, RectangleF bounds, LabelArea labelArea)
		{
			float scale = 1f;
            return LayoutLabelArea(graphics, bounds, labelArea, scale);
		}
		/// <summary>
		/// Lays out the legend at a fixed scale of 1 and returns the resulting hit tester.
		/// </summary>
		internal HitTester CreateLegendLayout(Graphics graphics, RectangleF bounds, ChartModel model, LegendArea legendArea)
		{
			float scale = 1f;
            return LayoutLegendArea(graphics, bounds, model, legendArea, scale);
		}
		internal RectangleElement CreatePlotLayout(Graphics graphics, RectangleF bounds, ChartModel model, PlotArea plotArea)
		{
            return ComputePlotBounds(graphics, bounds, model, plotArea);
		}
		/// <summary>
		/// Returns the device positions of the category spokes as interleaved x, y pairs, taken at
		/// polar value 1 on the first mapper. The count comes from the truncated
		/// Categories.Maximum, and indices 0 through count are all included. For Maximum 5 the
		/// array holds 12 floats: x0, y0 up to x5, y5.
		/// </summary>
		internal float[] GetRadarAnglePoints(Graphics graphics, RectangleF bounds, ChartModel model, RadarPlotArea plotArea)
		{
            RadarCoordinateMapper[] mappers = CreateRadarLayouts(graphics, bounds, model, plotArea);
            int count = (int)mappers[0].Categories.Maximum;
			float[] points = new float[2 * (count + 1)];
			for (int i = 0; i <= count; i++)
			{
				float x = mappers[0].ToDeviceX(mappers[0].PolarToX(i, 1d, true, false));
				float y = mappers[0].ToDeviceY(mappers[0].PolarToY(i, 1d, true, false));
				points[2 * i] = x;
				points[2 * i + 1] = y;
			}
			return points;
		}
		/// <summary>
		/// Only Y, sunburst and treemap plot areas are searched; any other plot area type returns
		/// null. The first series in collection order that GetSeriesVisible accepts is returned, or
		/// null if none is visible.
		/// </summary>
		internal Series GetFirstVisibleSeries(PlotArea plotArea)
		{
			SeriesCollection seriesCollection = null;
			if (plotArea is YPlotArea)
            {
                var yPlotArea = (YPlotArea)plotArea;
				seriesCollection = yPlotArea.Series;
			}
			else if (plotArea is SunburstPlotArea)
			{
				seriesCollection = ((SunburstPlotArea)plotArea).Series;
			}
			else if (plotArea is TreemapPlotArea)
			{
				seriesCollection = ((TreemapPlotArea)plotArea).Series;
			}
			if (seriesCollection != null && seriesCollection.Count > 0)
			{
				foreach (Series series in seriesCollection)
				{
					if (GetSeriesVisible(series))
					{
						return series;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Stores the bounds in Area before anything else, then returns null unless the computed
		/// plot rectangle has positive width and height. Otherwise it dispatches on the plot area's
		/// type; the series is cast to the matching series type, and a series of another type makes
		/// the cast throw. Unlisted plot area types return null.
		/// </summary>
		internal ErrorBarHolder GetSeriesLayout(Graphics graphics, RectangleF bounds, ChartModel model, PlotArea plotArea, Series series)
		{
			Area = bounds;
			RectangleF plotRectangle = GetPlotRectangle(graphics, bounds, model, plotArea);
			if (plotRectangle.Width > 0 && plotRectangle.Height > 0)
			{
				if (plotArea is YPlotArea)
				{
					return GetYSeriesLayout(graphics, bounds, model, (YPlotArea)plotArea, (YSeries)series);
				}
				if (plotArea is XYPlotArea)
				{
					return GetXYSeriesLayout(graphics, bounds, model, (XYPlotArea)plotArea, (XYSeries)series);
				}
				if (plotArea is XYZPlotArea)
				{
					return GetXYZSeriesLayout(graphics, bounds, model, (XYZPlotArea)plotArea, (XYZSeries)series);
				}
				if (plotArea is PiePlotArea)
				{
					return GetPieSeriesLayout(graphics, bounds, model, (PiePlotArea)plotArea, (PieSeries)series);
				}
				if (plotArea is SunburstPlotArea)
				{
					return GetSunburstSeriesLayout(graphics, bounds, model, (SunburstPlotArea)plotArea, (SunburstSeries)series);
				}
				if (plotArea is TreemapPlotArea)
				{
					return GetTreemapSeriesLayout(graphics, bounds, model, (TreemapPlotArea)plotArea, (TreemapSeries)series);
				}
				if (plotArea is PolarPlotArea)
				{
					return GetPolarSeriesLayout(graphics, bounds, model, (PolarPlotArea)plotArea, (PolarSeries)series);
				}
				if (plotArea is RadarPlotArea)
				{
					return GetRadarSeriesLayout(graphics, bounds, model, (RadarPlotArea)plotArea, (RadarSeries)series);
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the position used for styling a series, or -1 for unsupported plot areas. For Y
		/// and XY areas with a reversed Z axis, the position is mirrored: with 4 series, index 1
		/// becomes 4 - 1 - 1 = 2.
		/// </summary>
		private int GetSeriesIndex(PlotArea plotArea, Series series)
		{
			if (plotArea is YPlotArea)
			{
				YPlotArea yPlotArea = (YPlotArea)plotArea;
				int index = FindSeriesIndex(yPlotArea.Series, series);
				bool reverse = yPlotArea.ZAxis.Reverse;
				return reverse ? yPlotArea.Series.Count - 1 - index : index;
			}
			if (plotArea is XYPlotArea)
			{
				XYPlotArea xyPlotArea = (XYPlotArea)plotArea;
				int index = FindSeriesIndex(xyPlotArea.Series, series);
				bool reverse = xyPlotArea.ZAxis.Reverse;
				return reverse ? xyPlotArea.Series.Count - 1 - index : index;
			}
			if (plotArea is XYZPlotArea)
			{
				XYZPlotArea xyzPlotArea = (XYZPlotArea)plotArea;
				return FindSeriesIndex(xyzPlotArea.Series, series);
			}
			if (plotArea is PiePlotArea)
			{
				PiePlotArea piePlotArea = (PiePlotArea)plotArea;
				return FindSeriesIndex(piePlotArea.Series, series);
			}
			if (plotArea is PolarPlotArea)
			{
				PolarPlotArea polarPlotArea = (PolarPlotArea)plotArea;
				return FindSeriesIndex(polarPlotArea.Series, series);
			}
			if (plotArea is RadarPlotArea)
			{
				RadarPlotArea radarPlotArea = (RadarPlotArea)plotArea;
				return FindSeriesIndex(radarPlotArea.Series, series);
			}
			return -1;
		}
		/// <summary>
		/// Builds the layout for a category-based series. Its context is the one at the same index
		/// as the first Y axis whose AxisId equals the series' YAxisId. The series type is matched
		/// in the listed order. A matching axis with an unlisted series type returns null, and so
		/// does the case where no axis matches.
		/// </summary>
		private ErrorBarHolder GetYSeriesLayout(Graphics graphics, RectangleF bounds, ChartModel model, YPlotArea plotArea, YSeries series)
		{
			if (plotArea.YAxes.Count > 0)
			{
                PlotContext[] contexts = CreateAxisLayouts(graphics, bounds, model, plotArea);
                int seriesIndex = GetSeriesIndex(plotArea, series);
				for (int i = 0; i < plotArea.YAxes.Count; i++)
				{
					if (series.YAxisId == plotArea.YAxes[i].AxisId)
					{
						if (series is BarSeries)
						{
							return CreateBarLayout(graphics, contexts[i], plotArea, (BarSeries)series, seriesIndex);
						}
						if (series is ClusteredBarSeries)
						{
							return LayoutClusteredBarSeries(graphics, contexts[i], plotArea, (ClusteredBarSeries)series, seriesIndex);
						}
						if (series is StackedBarSeries)
						{
							return ComputeStackedBars(graphics, contexts[i], plotArea, (StackedBarSeries)series, seriesIndex);
						}
						if (series is PointSeries)
						{
							return ComputePoints(graphics, contexts[i], plotArea, (PointSeries)series, seriesIndex);
						}
						if (series is StackedPointSeries)
						{
							return ComputeStackedPoints(graphics, contexts[i], plotArea, (StackedPointSeries)series, seriesIndex);
						}
						if (series is LineSeries)
						{
							return CalculatePoints(graphics, contexts[i], plotArea, (LineSeries)series, seriesIndex);
						}
						if (series is StackedLineSeries)
						{
							return CalculateStackedPoints(graphics, contexts[i], plotArea, (StackedLineSeries)series, seriesIndex);
						}
						if (series is AreaSeries)
						{
							return BuildAreaPoints(graphics, contexts[i], plotArea, (AreaSeries)series, seriesIndex);
						}
						if (series is StackedAreaSeries)
						{
							return BuildStackedAreaPoints(graphics, contexts[i], plotArea, (StackedAreaSeries)series, seriesIndex);
						}
						if (series is HighLowCloseSeries)
						{
							return BuildHighLowClosePoints(graphics, contexts[i], plotArea, (HighLowCloseSeries)series, seriesIndex);
						}
						if (series is OpenHighLowCloseSeries)
						{
							return BuildOhlcPoints(graphics, contexts[i], plotArea, (OpenHighLowCloseSeries)series, seriesIndex);
						}
						if (series is CandlestickSeries)
						{
							return BuildCandlestickPoints(graphics, contexts[i], plotArea, (CandlestickSeries)series, seriesIndex);
						}
						if (series is HighLowBarSeries)
						{
							return BuildHighLowBarPoints(graphics, contexts[i], plotArea, (HighLowBarSeries)series, seriesIndex);
						}
						if (series is HighLowAreaSeries)
						{
							return BuildHighLowPoints(graphics, contexts[i], plotArea, (HighLowAreaSeries)series, seriesIndex);
						}
						if (series is WaterfallSeries)
						{
							return BuildWaterfallData(graphics, contexts[i], plotArea, (WaterfallSeries)series, seriesIndex);
						}
						if (series is BoxWhiskerSeries)
						{
							return CreateBoxWhiskerLayout(graphics, contexts[i], plotArea, (BoxWhiskerSeries)series, seriesIndex);
						}
						if (series is ClusteredBoxWhiskerSeries)
						{
							return LayoutBoxWhiskerSeries(graphics, contexts[i], plotArea, (ClusteredBoxWhiskerSeries)series, seriesIndex);
						}
						return null;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Finds the panel whose X and Y axes both match the series' axis ids. The panel grid is
		/// indexed by X axis first and Y axis second. Only point, line and bubble XY series produce
		/// a layout; anything else falls through to null.
		/// </summary>
		private ErrorBarHolder GetXYSeriesLayout(Graphics graphics, RectangleF bounds, ChartModel model, XYPlotArea plotArea, XYSeries series)
		{
			if (plotArea.XAxes.Count > 0 && plotArea.YAxes.Count > 0)
			{
                CoordinateMapper2D[,] mappers = BuildPanelGrid(graphics, bounds, model, plotArea);
                int seriesIndex = GetSeriesIndex(plotArea, series);
				for (int i = 0; i < plotArea.XAxes.Count; i++)
				{
					if (series.XAxisId == plotArea.XAxes[i].AxisId)
					{
						for (int j = 0; j < plotArea.YAxes.Count; j++)
						{
							if (series.YAxisId == plotArea.YAxes[j].AxisId)
							{
								if (series is XYPointSeries)
								{
									return BuildPointSeriesCache(graphics, mappers[i, j], plotArea, (XYPointSeries)series, seriesIndex);
								}
								if (series is XYLineSeries)
								{
									return BuildLineSeriesCache(graphics, mappers[i, j], plotArea, (XYLineSeries)series, seriesIndex);
								}
								if (series is XYBubbleSeries)
								{
									return BuildBubbleSeriesCache(graphics, mappers[i, j], plotArea, (XYBubbleSeries)series, seriesIndex);
								}
							}
						}
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Requires at least one X, Y and Z axis. The transform is picked by the indexes of the
		/// matching X and Y axes, and only XYZ point and line series produce a layout.
		/// </summary>
		private ErrorBarHolder GetXYZSeriesLayout(Graphics graphics, RectangleF bounds, ChartModel model, XYZPlotArea plotArea, XYZSeries series)
		{
			if (plotArea.XAxes.Count > 0 && plotArea.YAxes.Count > 0 && plotArea.ZAxes.Count > 0)
			{
                Plot2DTransform[,] transforms = BuildCells(graphics, bounds, model, plotArea);
                int seriesIndex = GetSeriesIndex(plotArea, series);
				for (int i = 0; i < plotArea.XAxes.Count; i++)
				{
					if (series.XAxisId == plotArea.XAxes[i].AxisId)
					{
						for (int j = 0; j < plotArea.YAxes.Count; j++)
						{
							if (series.YAxisId == plotArea.YAxes[j].AxisId)
							{
								if (series is XYZPointSeries)
								{
									return BuildPointLayout(graphics, transforms[i, j], plotArea, (XYZPointSeries)series, seriesIndex);
								}
								if (series is XYZLineSeries)
								{
									return BuildLineLayout(graphics, transforms[i, j], plotArea, (XYZLineSeries)series, seriesIndex);
								}
							}
						}
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Builds the radar mappers and returns the layout of a radar point, line or area series
		/// for the Y axis whose id matches. The mapper array is indexed like YAxes. The area case
		/// returns the same wedge layout that painting and hit-testing use.
		/// </summary>
		private ErrorBarHolder GetRadarSeriesLayout(Graphics graphics, RectangleF bounds, ChartModel model, RadarPlotArea plotArea, RadarSeries series)
		{
			if (plotArea.YAxes.Count > 0)
			{
				int seriesIndex = GetSeriesIndex(plotArea, series);
				for (int i = 0; i < plotArea.YAxes.Count; i++)
				{
					RadarCoordinateMapper[] mappers = CreateRadarLayouts(graphics, bounds, model, plotArea);
					if (series.YAxisId == plotArea.YAxes[i].AxisId)
					{
						if (series is RadarPointSeries)
						{
							return CreatePointShapes(graphics, mappers[i], plotArea, (RadarPointSeries)series, seriesIndex);
						}
						if (series is RadarLineSeries)
						{
							return CreateLineShapes(graphics, mappers[i], plotArea, (RadarLineSeries)series, seriesIndex);
						}
						if (series is RadarAreaSeries)
						{
							return BuildRadarAreaLayout(graphics, mappers[i], plotArea, (RadarAreaSeries)series, seriesIndex);
						}
					}
				}
			}
			return null;
		}
		/// <summary>
		/// The polar coordinate array is indexed like YAxes. The first axis whose id matches the
		/// series selects the coordinates for a point, line or area series layout.
		/// </summary>
		private ErrorBarHolder GetPolarSeriesLayout(Graphics graphics, RectangleF bounds, ChartModel model, PolarPlotArea plotArea, PolarSeries series)
		{
			if (plotArea.YAxes.Count > 0)
			{
                PolarCoordinates[] coordinates = CreateScales(graphics, bounds, model, plotArea);
                int seriesIndex = GetSeriesIndex(plotArea, series);
				for (int i = 0; i < plotArea.YAxes.Count; i++)
				{
					if (series.YAxisId == plotArea.YAxes[i].AxisId)
					{
						if (series is PolarPointSeries)
						{
							return CreatePointSeriesItems(graphics, coordinates[i], plotArea, (PolarPointSeries)series, seriesIndex);
						}
                        if (series is PolarLineSeries)
                        {
                            return CreateLineSeriesItems(graphics, coordinates[i], plotArea, (PolarLineSeries)series, seriesIndex);
                        }
                        if (series is PolarAreaSeries)
						{
							return CreatePolarAreaShapes(graphics, coordinates[i], plotArea, (PolarAreaSeries)series, seriesIndex);
						}
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Pie layouts need no axis lookup: the pie metrics are built for the bounds and the slices
		/// are computed for the series' index.
		/// </summary>
		private ErrorBarHolder GetPieSeriesLayout(Graphics graphics, RectangleF bounds, ChartModel model, PiePlotArea plotArea, PieSeries series)
		{
            PieLayoutMetrics metrics = CreatePieLayout(graphics, bounds, model, plotArea);
            int seriesIndex = GetSeriesIndex(plotArea, series);
			return ComputePieSlices(graphics, metrics, plotArea, series, seriesIndex);
		}
		private ErrorBarHolder GetSunburstSeriesLayout(Graphics graphics, RectangleF bounds, ChartModel model, SunburstPlotArea plotArea, SunburstSeries series)
		{
            PieLayoutMetrics metrics = CreateSunburstLayout(graphics, bounds, model, plotArea);
            int seriesIndex = GetSeriesIndex(plotArea, series);
			return ComputeSunburstLayout(graphics, metrics, plotArea, series, seriesIndex);
		}
		/// <summary>
		/// deviceFlag is true only when the device-context stage read from the Graphics equals
		/// PixelStage.Stage2. It is passed on to the treemap root builder.
		/// </summary>
		private ErrorBarHolder GetTreemapSeriesLayout(Graphics graphics, RectangleF bounds, ChartModel model, TreemapPlotArea plotArea, TreemapSeries series)
		{
            PlotScale scale = CreateTreemapLayout(graphics, bounds, model, plotArea);
            int seriesIndex = GetSeriesIndex(plotArea, series);
			bool deviceFlag = ChartHelpers.ReadDeviceContextObject(graphics) == GdiNative.PixelStage.Stage2;
			return CreateTreemapRoot(graphics, scale, plotArea, series, seriesIndex, deviceFlag);
		}
		/// <summary>
		/// Returns the series' position, or -1 when it is not found. Series are compared with
		/// Equals. For a plain series the position is its place in the collection. For a series
		/// held inside an IMixSeries, the position is its place within that mix's own Series list;
		/// the inner break leaves only the mix loop, so the search continues with the next
		/// collection entry.
		/// </summary>
		private int FindSeriesIndex(SeriesCollection seriesCollection, Series series)
		{
			int index = -1;
			for (int i = 0; i < seriesCollection.Count; i++)
			{
				Series current = seriesCollection[i];
				if (current is IMixSeries)
				{
					for (int j = 0; j < ((IMixSeries)current).Series.Count; j++)
					{
						Series child = ((IMixSeries)current).Series[j];
						if (child.Equals(series))
						{
							index = j;
							break;
						}
					}
				}
				else if (current.Equals(series))
				{
					index = i;
					break;
				}
			}
			return index;
		}
		/// <summary>
		/// Measures an axis's labels together with its ruler line and returns their union. It runs
		/// the matching axis renderer in PaintMode.Update to get the label rectangle, then builds a
		/// rectangle from the ruler's end points. A hidden label returns Empty at once. Plot areas
		/// of other types, or ones without the needed axes, fall through with both rectangles
		/// Empty.
		/// </summary>
		internal RectangleF GetAxisLabelBounds(Graphics graphics, RectangleF bounds, ChartModel model, PlotArea plotArea, Axis axis)
		{
			RectangleF labelBounds = RectangleF.Empty;
			RectangleF rulerBounds = RectangleF.Empty;
			if (plotArea is YPlotArea || plotArea is XYPlotArea || plotArea is XYZPlotArea)
			{
				ValueAxis valueAxis = (ValueAxis)axis;
				if (!valueAxis.LabelVisible)
				{
					return RectangleF.Empty;
				}
				IChartDataModel dataModel = null;
				if (plotArea is YPlotArea)
				{
					YPlotArea yPlotArea = plotArea as YPlotArea;
					if (yPlotArea.YAxes.Count > 0)
					{
						// The axis is located by reference among YAxes, so its own layout context
						// is used. If it is not found, the first context (index 0) is used.
						int axisIndex = 0;
						for (int i = 0; i < yPlotArea.YAxes.Count; i++)
						{
							if (yPlotArea.YAxes[i] == valueAxis)
							{
								axisIndex = i;
								break;
							}
						}
						dataModel = CreateAxisLayouts(graphics, bounds, model, yPlotArea)[axisIndex];
						ValueAxisPainter painter = new ValueAxisPainter(valueAxis, (PlotContext)dataModel, styleProvider, yPlotArea, false);
						painter.IsActive = AntiAlias;
						((LabelTextRenderer)painter).FontScale = lineScale;
						// Arguments 1, 0 and 0 are passed to the axis painter; in Update mode the
						// call reports the label rectangle through labelBounds.
						painter.PaintOrHitTest(graphics, 1f, 0f, 0f, PaintMode.Update, out labelBounds);
                        ComputeRulerBounds((PlotContext)dataModel, valueAxis, valueAxis.Position, ((YPlotArea)plotArea).Vertical, out double interval, out float length, out float x1, out float y1, out float x2, out float y2);
                        // The ruler's two end points become a rectangle from (x1, y1) with size
                        // (x2 - x1, y2 - y1). The interval and length outputs are not used.
                        rulerBounds = new RectangleF(x1, y1, x2 - x1, y2 - y1);
					}
				}
				else if (plotArea is XYPlotArea)
				{
					XYPlotArea xyPlotArea = plotArea as XYPlotArea;
					if (xyPlotArea.XAxes.Count > 0 && xyPlotArea.YAxes.Count > 0)
					{
						// XY and XYZ measurements always use the first panel of the grid, [0, 0],
						// whichever axis is passed in.
						dataModel = BuildPanelGrid(graphics, bounds, model, xyPlotArea)[0, 0];
						XYAxisPainter painter = new XYAxisPainter(valueAxis, (CoordinateMapper2D)dataModel, styleProvider, xyPlotArea, true, false);
						painter.IsActive = AntiAlias;
						((LabelTextRenderer)painter).FontScale = lineScale;
						painter.PaintOrHitTest(graphics, 1f, 0f, 0f, PaintMode.Update, out labelBounds);
                        GetYRulerGeometry((CoordinateMapper2D)dataModel, valueAxis, out double interval, out float length, out float x1, out float y1, out float x2, out float y2);
                        rulerBounds = new RectangleF(x1, y1, x2 - x1, y2 - y1);
					}
				}
				else if (plotArea is XYZPlotArea)
				{
					XYZPlotArea xyzPlotArea = plotArea as XYZPlotArea;
					if (xyzPlotArea.XAxes.Count > 0 && xyzPlotArea.YAxes.Count > 0 && xyzPlotArea.ZAxes.Count > 0)
					{
						dataModel = BuildCells(graphics, bounds, model, xyzPlotArea)[0, 0];
						ValueAxisRenderer painter = new ValueAxisRenderer(valueAxis, (Plot2DTransform)dataModel, styleProvider, xyzPlotArea, true, false);
						((LabelTextRenderer)painter).FontScale = lineScale;
						painter.PaintOrHitTest(graphics, 1f, 0f, 0f, PaintMode.Update, out labelBounds);
                        ComputeYRuler((Plot2DTransform)dataModel, valueAxis, out double interval, out float length, out float x1, out float y1, out float x2, out float y2);
                        rulerBounds = new RectangleF(x1, y1, x2 - x1, y2 - y1);
					}
				}
			}
			else if (plotArea is RadarPlotArea)
			{
				RadarPlotArea radarPlotArea = plotArea as RadarPlotArea;
				if (radarPlotArea.YAxes.Count > 0)
				{
					RadarValueAxis radarAxis = (RadarValueAxis)axis;
					if (!radarAxis.LabelVisible)
					{
						return RectangleF.Empty;
					}
					// Radar and polar measurements use the first mapper or coordinate set, and
					// they check label visibility only after confirming there is at least one Y
					// axis.
					RadarCoordinateMapper mapper = CreateRadarLayouts(graphics, bounds, model, (RadarPlotArea)plotArea)[0];
					RadarValueAxisRenderer painter = new RadarValueAxisRenderer(radarAxis, mapper, styleProvider, (RadarPlotArea)plotArea, false);
					painter.IsActive = AntiAlias;
					((LabelTextRenderer)painter).FontScale = lineScale;
					painter.PaintOrHitTest(graphics, 1f, 0f, 0f, PaintMode.Update, out labelBounds);
                    GetValueRulerCoordinates(mapper, radarAxis, out float length, out float x1, out float y1, out float x2, out float y2);
                    rulerBounds = new RectangleF(x1, y1, x2 - x1, y2 - y1);
				}
			}
			else if (plotArea is PolarPlotArea)
			{
				PolarPlotArea polarPlotArea = plotArea as PolarPlotArea;
				if (polarPlotArea.YAxes.Count > 0)
				{
					PolarRadiusAxis radiusAxis = (PolarRadiusAxis)axis;
					if (!radiusAxis.LabelVisible)
					{
						return RectangleF.Empty;
					}
					PolarCoordinates coordinates = CreateScales(graphics, bounds, model, (PolarPlotArea)plotArea)[0];
					PolarRadiusAxisPainter painter = new PolarRadiusAxisPainter(radiusAxis, coordinates, styleProvider, (PolarPlotArea)plotArea, false);
					painter.IsActive = AntiAlias;
					((LabelTextRenderer)painter).FontScale = lineScale;
					painter.PaintOrHitTest(graphics, 1f, 0f, 0f, PaintMode.Update, out labelBounds);
                    ComputeRadiusRulerPoints(coordinates, radiusAxis, out float length, out float x1, out float y1, out float x2, out float y2);
                    rulerBounds = new RectangleF(x1, y1, x2 - x1, y2 - y1);
				}
			}
			// The returned rectangle spans both the label text and the ruler line.
			labelBounds = RectangleF.Union(labelBounds, rulerBounds);
			return labelBounds;
		}
		/// <summary>
		/// Returns the summary form of the axis bounds by passing detailed as false.
		/// </summary>
		internal RectangleF[] GetAxisBounds(Graphics graphics, RectangleF bounds, ChartModel model, PlotArea plotArea, Axis axis)
		{
            return GetAxisBoundsDetailed(graphics, bounds, model, plotArea, axis, false);
		}
		/// <summary>
		/// Returns the bounding rectangles of an index or X axis, or null when its labels are
		/// hidden or the plot area does not qualify. Y, XY and XYZ areas yield one rectangle that
		/// merges the labels with the ruler line. Radar and polar areas return the renderer's label
		/// rectangles as they are. Only the Y branch passes detailed on to its renderer.
		/// </summary>
		internal RectangleF[] GetAxisBoundsDetailed(Graphics graphics, RectangleF bounds, ChartModel model, PlotArea plotArea, Axis axis, bool detailed)
		{
            RectangleF[] result = null;
            if (plotArea is YPlotArea)
			{
				YPlotArea yPlotArea = plotArea as YPlotArea;
				if (yPlotArea.YAxes.Count > 0)
				{
					IndexAxis indexAxis = (IndexAxis)axis;
					if (!indexAxis.LabelVisible)
					{
						return null;
					}
					PlotContext context = CreateAxisLayouts(graphics, bounds, model, yPlotArea)[0];
					// The category renderer receives the first visible series, or null if none is
					// visible. It is found with the same visibility test as GetFirstVisibleSeries.
					YSeries firstVisible = null;
					foreach (YSeries series in plotArea.Series)
					{
						if (GetSeriesVisible(series))
						{
							firstVisible = series;
							break;
						}
					}
					CategoryAxisRenderer painter = new CategoryAxisRenderer(indexAxis, context, styleProvider, yPlotArea, firstVisible, false);
					painter.IsActive = AntiAlias;
					((LabelTextRenderer)painter).FontScale = lineScale;
					painter.RenderOrHitTestLabels(graphics, 1f, 0f, 0f, PaintMode.Update, out result, detailed);
                    // The Y-area ruler lookup also takes TitleBounds and the plot's orientation.
                    // Its rectangle is merged with the first label rectangle into a single-element
                    // result.
                    GetRulerPositions(context, indexAxis, yPlotArea.Vertical, out double interval, out float length, out float x1, out float y1, out float x2, out float y2, TitleBounds);
                    RectangleF axisBounds = new RectangleF(x1, y1, x2 - x1, y2 - y1);
					axisBounds = RectangleF.Union(axisBounds, result[0]);
					result = new RectangleF[] { axisBounds };
				}
			}
			else if (plotArea is XYPlotArea)
			{
				XYPlotArea xyPlotArea = plotArea as XYPlotArea;
				if (xyPlotArea.XAxes.Count > 0 && xyPlotArea.YAxes.Count > 0)
				{
					ValueAxis valueAxis = (ValueAxis)axis;
					if (!valueAxis.LabelVisible)
					{
						return null;
					}
					CoordinateMapper2D mapper = BuildPanelGrid(graphics, bounds, model, xyPlotArea)[0, 0];
					XYAxisPainter painter = new XYAxisPainter(valueAxis, mapper, styleProvider, xyPlotArea, false, false);
					painter.IsActive = AntiAlias;
					((LabelTextRenderer)painter).FontScale = lineScale;
					painter.PaintOrHitTest(graphics, 1f, 0f, 0f, PaintMode.Update, out RectangleF labelBounds);
                    GetXRulerGeometry(mapper, valueAxis, valueAxis.Position, out double interval, out float length, out float x1, out float y1, out float x2, out float y2);
                    RectangleF axisBounds = new RectangleF(x1, y1, x2 - x1, y2 - y1);
					axisBounds = RectangleF.Union(axisBounds, labelBounds);
					result = new RectangleF[] { axisBounds };
				}
			}
			else if (plotArea is XYZPlotArea)
			{
				XYZPlotArea xyzPlotArea = plotArea as XYZPlotArea;
				if (xyzPlotArea.XAxes.Count > 0 && xyzPlotArea.YAxes.Count > 0 && xyzPlotArea.ZAxes.Count > 0)
				{
					ValueAxis valueAxis = (ValueAxis)axis;
					if (!valueAxis.LabelVisible)
					{
						return null;
					}
					Plot2DTransform transform = BuildCells(graphics, bounds, model, (XYZPlotArea)plotArea)[0, 0];
					ValueAxisRenderer painter = new ValueAxisRenderer(valueAxis, transform, styleProvider, (XYZPlotArea)plotArea, false, false);
					painter.IsActive = AntiAlias;
					((LabelTextRenderer)painter).FontScale = lineScale;
					painter.PaintOrHitTest(graphics, 1f, 0f, 0f, PaintMode.Update, out RectangleF labelBounds);
                    ComputeXRuler(transform, valueAxis, out double interval, out float length, out float x1, out float y1, out float x2, out float y2);
                    RectangleF axisBounds = new RectangleF(x1, y1, x2 - x1, y2 - y1);
					axisBounds = RectangleF.Union(axisBounds, labelBounds);
					result = new RectangleF[] { axisBounds };
				}
			}
			else if (plotArea is RadarPlotArea)
			{
				RadarPlotArea radarPlotArea = plotArea as RadarPlotArea;
				if (radarPlotArea.YAxes.Count > 0)
				{
					RadarIndexAxis radarAxis = (RadarIndexAxis)axis;
					if (!radarAxis.LabelVisible)
					{
						return null;
					}
					RadarCoordinateMapper mapper = CreateRadarLayouts(graphics, bounds, model, radarPlotArea)[0];
					// The radar index renderer receives the first series in the collection,
					// whether or not it is visible, or null when the plot has no series.
					RadarSeries firstSeries = plotArea.Series.Count > 0 ? (RadarSeries)plotArea.Series[0] : null;
					RadarIndexAxisRenderer painter = new RadarIndexAxisRenderer(radarAxis, mapper, styleProvider, radarPlotArea, firstSeries, false);
					painter.IsActive = AntiAlias;
					((LabelTextRenderer)painter).FontScale = lineScale;
					painter.PaintOrHitTest(graphics, 1f, 0f, 0f, PaintMode.Update, out result);
				}
			}
			else if (plotArea is PolarPlotArea)
			{
				PolarPlotArea polarPlotArea = plotArea as PolarPlotArea;
				if (polarPlotArea.YAxes.Count > 0)
				{
					PolarAngleAxis angleAxis = (PolarAngleAxis)axis;
					if (!angleAxis.LabelVisible)
					{
						return null;
					}
					PolarCoordinates coordinates = CreateScales(graphics, bounds, model, polarPlotArea)[0];
					PolarAngleAxisRenderer painter = new PolarAngleAxisRenderer(angleAxis, coordinates, styleProvider, polarPlotArea, false);
					painter.IsActive = AntiAlias;
					((LabelTextRenderer)painter).FontScale = lineScale;
					painter.PaintOrHitTest(graphics, 1f, 0f, 0f, PaintMode.Update, out result);
				}
			}
			return result;
		}
		#endregion

		/// <summary>
		/// Pairs an integer index with a double value; both fields are public and set by the
		/// constructor.
		/// </summary>
		private class IndexedValue
		{
			public int Index;
			public double Value;
			public IndexedValue(int index, double value)
			{
				Index = index;
				Value = value;
			}
		}
	}
}
